/*
 * Collects events through chained calls that each append one event and return the builder; Save
 * then writes them all as track 0 of a format 1 file at 480 ticks per quarter note to a new
 * temporary path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Midi;

namespace DrumSheet.Tests
{
    /// <summary>
    /// Writes the one-track MIDI files that the tests read, through NAudio.Midi.
    /// </summary>
    class DrumFile
    {
        public const int Ticks = 480;
        private readonly List<MidiEvent> events = new List<MidiEvent>();

        public DrumFile Name(string name) => Add(new TextEvent(name, MetaEventType.SequenceTrackName, 0));
        public DrumFile Tempo(int time, int tempo) => Add(new TempoEvent(tempo, time));
        /// <summary>
        /// The denominator is written as MIDI stores it, a power of two: 2 for a quarter, 3 for an eighth.
        /// </summary>
        public DrumFile TimeSignature(int time, int numerator, int denominatorpower) => Add(new TimeSignatureEvent(time, numerator, denominatorpower, 24, 8));
        /// <summary>
        /// Each int is cast to a byte, so a value above 255 keeps only its low eight bits.
        /// </summary>
        public DrumFile Meta(int type, int time, params int[] bytes) => Add(new RawMetaEvent((MetaEventType)type, time, System.Array.ConvertAll(bytes, b => (byte)b)));

        /// <summary>
        /// Channel is 1-based as NAudio counts it, so the default 10 is the percussion channel the
        /// reader keeps; the note-on gets velocity 100 and its note-off comes length ticks later.
        /// </summary>
        public DrumFile Note(int time, int number, int length, int channel = 10)
        {
            NoteOnEvent on = new NoteOnEvent(time, channel, number, 100, length);
            return Add(on).Add(on.OffEvent);
        }

        private DrumFile Add(MidiEvent e)
        {
            events.Add(e);
            return this;
        }

        public string Save()
        {
            MidiEventCollection collection = new MidiEventCollection(1, Ticks);
            foreach (MidiEvent e in events)
                collection.AddEvent(e, 0);
            // The end-of-track marker goes at the latest event time, so Save needs at least one
            // added event for Max.
            collection.AddEvent(new MetaEvent(MetaEventType.EndTrack, 0, events.Max(e => e.AbsoluteTime)), 0);
            collection.PrepareForExport();
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mid");
            MidiFile.Export(path, collection);
            return path;
        }
    }
}
