/*
 * Checks the order MidiNote sorts by, how Copy and Clone differ, and how NoteOff sets the
 * duration.
 */
using System.Collections.Generic;
using System.Linq;
using MidiSheetMusic;
using Xunit;

namespace DrumSheet.Tests
{
    public class MidiNoteTests
    {
        [Fact]
        public void CompareSortsByStartTimeThenPitch()
        {
            List<MidiNote> notes = new List<MidiNote> {
                new MidiNote(480, 9, 38, 240, 4, 4, 500000), new MidiNote(0, 9, 42, 240, 4, 4, 500000),
                new MidiNote(0, 9, 36, 240, 4, 4, 500000) };
            // A fresh MidiNote serves as the comparer: start time first, then note number, so 36
            // comes before 42 at tick 0.
            notes.Sort(new MidiNote());

            Assert.Equal(new[] { (0, 36), (0, 42), (480, 38) }, notes.Select(n => (n.StartTime, n.Number)));
        }

        [Fact]
        public void CopyKeepsBarAndHandDataThatCloneDrops()
        {
            MidiNote note = new MidiNote(480, 9, 38, 240, 4, 4, 500000) { Barid = 2, Quarterid = 3, Handorfoot = "hand" };

            Assert.Equal((2, 3, "hand"), (note.Copy().Barid, note.Copy().Quarterid, note.Copy().Handorfoot));
            // Clone is expected to reset Barid, Quarterid and Handorfoot to 0, 0 and null, while
            // Copy keeps them.
            Assert.Equal((0, 0, null), (note.Clone().Barid, note.Clone().Quarterid, note.Clone().Handorfoot));
        }

        [Fact]
        public void NoteOffSetsTheDuration()
        {
            MidiNote note = new MidiNote(480, 9, 38, 0, 4, 4, 500000);
            // Duration is the off time minus the start: 960 − 480 = 480.
            note.NoteOff(960);

            Assert.Equal(480, note.Duration);
        }
    }
}
