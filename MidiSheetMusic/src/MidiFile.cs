using System.Collections.Generic;
using System.Linq;
using NAudio.Midi;

namespace MidiSheetMusic {
    /* MidiFile reads a Standard Midi File, format 0 or 1 with all its tracks, through
     * NAudio.Midi, and keeps what the drum sheet needs:<br/>
     * <br/>
     * Quarternote     - the pulses per quarter note, from the header. <br/>
     * Name            - the text of the first sequence/track name, "" when there is none.<br/>
     * Tempolist       - the tempo changes in pulse order, 500000 at 0 when there is none.<br/>
     * Timel           - the time signatures in pulse order, 4/4 at 0 when there is none.<br/>
     * Drumnotes       - the notes of the percussion channel, sorted by start time and pitch.<br/>
     * HandTip, Notetypeinfo, OtherInfo - the meta events 0x60, 0x61 and 0x62.<br/>
     */
    public class MidiFile {

        const int DrumChannel = 9;  //General Midi percussion, channel 10
        const int HandTipType = 0x60;   //[LR, drum number]
        const int NoteTypeType = 0x61;  //[drum, NoteType, beat, bar, numerator, denominator, LR, velocity, ticks / 2]
        const int OtherInfoType = 0x62; //any bytes, one event per tick

        int quarternote;    //pulses per quarter note
        string name;    //first sequence/track name
        List<TempoSignature> tempolist = new List<TempoSignature>();
        List<TimeSignature> timel = new List<TimeSignature>();
        List<MidiNote> drumnotes = new List<MidiNote>();
        Dictionary<int, List<MidiEvent>> metaevents = new Dictionary<int, List<MidiEvent>> {
            { HandTipType, new List<MidiEvent>() },
            { NoteTypeType, new List<MidiEvent>() },
            { OtherInfoType, new List<MidiEvent>() } };   //the drum sheet's meta events by type

        public MidiFile(string path) {
            NAudio.Midi.MidiFile file = new NAudio.Midi.MidiFile(path, false);
            quarternote = file.DeltaTicksPerQuarterNote;
            List<NoteOnEvent> noteons = new List<NoteOnEvent>();
            IEnumerable<NAudio.Midi.MidiEvent> events = Enumerable.Range(0, file.Tracks)
                .SelectMany(t => file.Events[t]).OrderBy(e => e.AbsoluteTime);
            foreach (NAudio.Midi.MidiEvent e in events) {
                int time = (int)e.AbsoluteTime;
                if (e is TempoEvent tempo)
                    tempolist.Add(new TempoSignature(time, tempo.MicrosecondsPerQuarterNote));
                else if (e is TimeSignatureEvent ts)
                    timel.Add(new TimeSignature(time, ts.Numerator, 1 << ts.Denominator));
                else if (e is TextEvent text && text.MetaEventType == MetaEventType.SequenceTrackName && name == null)
                    name = text.Text;
                else if (e is RawMetaEvent raw && metaevents.ContainsKey((int)raw.MetaEventType))
                    metaevents[(int)raw.MetaEventType].Add(new MidiEvent(time, raw.Data));
                else if (e is NoteOnEvent on && on.Channel - 1 == DrumChannel && on.Velocity > 0)
                    noteons.Add(on);
            }
            if (tempolist.Count == 0)
                tempolist.Add(new TempoSignature(0, 500000));
            if (timel.Count == 0)
                timel.Add(new TimeSignature(0, 4, 4));

            foreach (NoteOnEvent on in noteons) {
                int time = (int)on.AbsoluteTime;
                TimeSignature sig = timel.LastOrDefault(t => t.Starttime <= time) ?? timel[0];
                TempoSignature tempo = tempolist.LastOrDefault(t => t.Starttime <= time) ?? tempolist[0];
                int duration = on.OffEvent == null ? 0 : on.NoteLength;
                MidiNote note = new MidiNote(time, DrumChannel, on.NoteNumber, duration,
                    sig.Numerator, sig.Denominator, tempo.Tempo, veloc: on.Velocity);
                note.Barid = GetBarid(time);
                drumnotes.Add(note);
            }
            drumnotes.Sort(new MidiNote());
        }

        /** The 1-based bar of a pulse time: each time signature starts a new bar,
         *  and a bar lasts Numerator * Quarternote * 4 / Denominator pulses.
         */
        int GetBarid(int time) {
            int barid = 1;
            int start = 0;
            for (int i = 0; ; i++) {
                int barlength = timel[i].Numerator * quarternote * 4 / timel[i].Denominator;
                if (i + 1 == timel.Count || time < timel[i + 1].Starttime)
                    return barid + (time - start) / barlength;
                int end = timel[i + 1].Starttime;
                barid += (end - start + barlength - 1) / barlength;
                start = end;
            }
        }

        public int Quarternote { get => quarternote; }
        public string Name { get => name ?? ""; }
        public List<TempoSignature> Tempolist { get => tempolist; }
        public List<TimeSignature> Timel { get => timel; }
        public List<MidiNote> Drumnotes { get => drumnotes; }
        public List<MidiEvent> HandTip { get => metaevents[HandTipType]; }
        public List<MidiEvent> Notetypeinfo { get => metaevents[NoteTypeType]; }
        public List<MidiEvent> OtherInfo { get => metaevents[OtherInfoType]; }
    }
}
