/*
 * Writes small drum files with DrumFile, loads them the way the host program does, and checks the
 * bars, the beat timeline in milliseconds and how notes fall into the plain, rest, tuplet and
 * grace lists. One case reads notes by their lengths on the beat grid, another by 0x61 note-type
 * events; the rest cover tempo rescaling, empty input, tempo and signature changes and the
 * defaults.
 */
using System.Collections.Generic;
using System.Linq;
using AnasysSheet;
using Xunit;

namespace DrumSheet.Tests
{
    public class LoadMidiTests
    {
        /// <summary>
        /// Two 4/4 bars at tempo 500000: hi-hat eighths in bar 1 and on bar 2's third beat, kick
        /// quarters on beats 1 and 3, snare quarters on beats 2 and 4 of bar 1 and beat 2 of bar 2,
        /// an eighth-note snare triplet on bar 2's first beat and a grace note 20 ticks before 960.
        /// </summary>
        private static DrumFile Groove()
        {
            DrumFile file = new DrumFile().Name("Groove").Tempo(0, 500000).TimeSignature(0, 4, 2);
            // Hi-hat eighths every 240 ticks fill bar 1, which is 4 × 480 = 1920 ticks long.
            for (int t = 0; t < 1920; t += 240)
                file.Note(t, 42, 240);
            file.Note(2880, 42, 240).Note(3120, 42, 240);
            for (int t = 0; t < 3840; t += 960)
                file.Note(t, 36, 480);
            file.Note(480, 38, 480).Note(1440, 38, 480).Note(2400, 38, 480);
            // Three 160-tick snares split the 480-tick beat at 1920 into a triplet.
            file.Note(1920, 38, 160).Note(2080, 38, 160).Note(2240, 38, 160);
            // The grace note is 20 ticks long and ends exactly on the beat at 960.
            return file.Note(940, 38, 20);
        }

        [Fact]
        public void PlainDrumFileIsSplitByLengthsAndGrid()
        {
            Anasyssheet sheet = Load(Groove());

            Assert.Equal("Groove", sheet.Name);
            Assert.Equal(480, sheet.Out_Ticks);
            // 3250 ms is tick 3120, the last note start, at 500 ms per 480-tick beat: 3120 / 480 ×
            // 500.
            Assert.Equal(3250, sheet.Time_Length);
            Assert.Equal(new[] { 0, 1920 }, sheet.Bars_List.Select(b => b.StartTime));
            Assert.All(sheet.Bars_List, b => Assert.Equal("4/4", b.Numerator + "/" + b.Denominator));
            // Eight beats over two bars, each 500000 µs = 500 ms apart.
            Assert.Equal(Enumerable.Range(0, 8).Select(i => i * 500.0), sheet.TimesignalList.Select(t => t.Absolutetime), new RoundedEquality());

            Assert.All(sheet.Out_Normal_Foots, n => Assert.Equal((36, NoteType.QuarterNote), (n.Noteid, n.Type)));
            Assert.Equal(new[] { 0, 960, 1920, 2880 }, sheet.Out_Normal_Foots.Select(n => n.Starttime));
            Assert.All(sheet.Out_Normal_Hands.Where(n => n.Noteid == 42), n => Assert.Equal(NoteType.EightNote, n.Type));
            Assert.Equal(NoteType.QuarterNote, sheet.Out_Normal_Hands.Single(n => n.Starttime == 2400).Type);
            Assert.DoesNotContain(sheet.Out_Normal_Hands, n => n.Starttime == 940);

            var triplet = Assert.Single(sheet.Out_Legato_Hands);
            Assert.Equal(new[] { 1920, 2080, 2240 }, triplet.Select(n => n.Starttime));
            Assert.All(triplet, n => Assert.Equal((38, NoteType.Eight3), (n.Noteid, n.Type)));
            // The one hand grace group is expected to start at 960, the beat the 940 grace note
            // leads into, while the grace note itself stays out of the plain hand notes.
            Assert.Equal(960, Assert.Single(sheet.Out_YY_Hands)[0].Starttime);

            // Bar 2's fourth beat, 3360 to 3840, has no hand note, so it needs a quarter rest.
            Assert.Contains(sheet.Out_Normal_Hands_Restsymbol, r => r.Starttime == 3360 && r.Type == NoteType.NullQuarterNote);
            // Kicks on 0, 960, 1920 and 2880 leave each off beat 480 ticks later empty, each a
            // quarter rest.
            Assert.Equal(new[] { 480, 1440, 2400, 3360 }, sheet.Out_Normal_Foots_Restsymbol.Select(r => r.Starttime));
            Assert.All(sheet.Out_Normal_Foots_Restsymbol, r => Assert.Equal(NoteType.NullQuarterNote, r.Type));
        }

        [Fact]
        public void NoteTypeEventsPlaceNotesRestsAndGroups()
        {
            // Note type bytes: drum, NoteType, beat, bar, numerator, denominator, LR, velocity, ticks / 2.
            DrumFile file = Groove()
                .Meta(0x61, 0, 42, 5, 0, 1, 4, 4, 0, 100, 240).Meta(0x61, 240, 42, 5, 0, 1, 4, 4, 0, 100, 240)
                .Meta(0x61, 480, 38, 2, 1, 1, 4, 4, 0, 100, 240).Meta(0x61, 960, 42, 35, 2, 1, 4, 4, 0, 0, 240)
                .Meta(0x61, 0, 36, 2, 0, 1, 4, 4, 0, 100, 240).Meta(0x61, 480, 36, 35, 1, 1, 4, 4, 0, 0, 240)
                .Meta(0x61, 1920, 38, 12, 4, 2, 4, 4, 0, 100, 240).Meta(0x61, 2080, 0, 12, 4, 2, 4, 4, 0, 0, 240)
                .Meta(0x61, 2240, 38, 12, 4, 2, 4, 4, 0, 100, 240)
                .Meta(0x61, 2870, 38, 46, 6, 2, 4, 4, 0, 60, 240).Meta(0x61, 2880, 38, 46, 6, 2, 4, 4, 1, 100, 240)
                .Meta(0x60, 480, 1, 38).Meta(0x62, 0, 7, 8, 9);
            // With note-type events present, the expected lists hold only what those events
            // describe, not the other Groove notes.
            Anasyssheet sheet = Load(file);

            Assert.Equal(new[] { (42, NoteType.EightNote, 0), (42, NoteType.EightNote, 240), (38, NoteType.QuarterNote, 480) },
                sheet.Out_Normal_Hands.Select(n => (n.Noteid, n.Type, n.Starttime)));
            // The snare's note-type event carries LR 0, yet 1 is expected: the hand-tip event at
            // the same tick sets it.
            Assert.Equal(new[] { 0, 0, 1 }, sheet.Out_Normal_Hands.Select(n => n.LR));
            Assert.Equal((36, 0), sheet.Out_Normal_Foots.Select(n => (n.Noteid, n.Starttime)).Single());
            Assert.Equal((NoteType.NullQuarterNote, 960), sheet.Out_Normal_Hands_Restsymbol.Select(r => (r.Type, r.Starttime)).Single());
            Assert.Equal((NoteType.NullQuarterNote, 480), sheet.Out_Normal_Foots_Restsymbol.Select(r => (r.Type, r.Starttime)).Single());

            var triplet = Assert.Single(sheet.Out_Legato_Hands);
            // The middle triplet event has drum 0 and velocity 0 and is expected as a rest with id
            // -1 at that point.
            Assert.Equal(new[] { (38, NoteType.Eight3), (-1, NoteType.NullEightNote), (38, NoteType.Eight3) }, triplet.Select(n => (n.Noteid, n.Type)));
            // The events at 2870 and 2880 form one grace group, the first 10 ticks early with
            // velocity 60.
            Assert.Equal(new[] { 2870, 2880 }, Assert.Single(sheet.Out_YY_Hands).Select(n => n.Starttime));
            Assert.Equal(new byte[] { 7, 8, 9 }, sheet.Out_OtherInfo[0]);
        }
        [Fact]
        public void ChangeTempoRescalesFromTheOriginalTimes()
        {
            Anasyssheet sheet = Load(Groove());
            double[] first = sheet.TimesignalList.Select(t => t.Absolutetime).ToArray();

            // Scale 2 doubles every time, for example 500 ms to 1000 ms; scaling with 1 then gives
            // back the first times, so each call works from the loaded times.
            sheet.ChangeTempo(2);
            Assert.Equal(first.Select(t => t * 2), sheet.TimesignalList.Select(t => t.Absolutetime), new RoundedEquality());
            sheet.ChangeTempo(1);
            Assert.Equal(first, sheet.TimesignalList.Select(t => t.Absolutetime), new RoundedEquality());
        }

        [Fact]
        public void EmptyPathLoadsNothing()
        {
            Anasyssheet sheet = new Anasyssheet();
            // For an empty path the sheet is expected to stay empty, with null Midinotes and an
            // empty name, rather than throw.
            sheet.LoadMidi("");

            Assert.Empty(sheet.Bars_List);
            Assert.Null(sheet.Midinotes);
            Assert.Equal("", sheet.Name);
        }

        [Fact]
        public void FileWithoutDrumNotesLoadsAnEmptySheet()
        {
            // The only note is on channel 1, which the reader drops, so no drum notes exist and
            // ChangeTempo must still leave the timeline empty.
            Anasyssheet sheet = Load(new DrumFile().Tempo(0, 500000).Note(0, 60, 480, channel: 1));

            Assert.Empty(sheet.Bars_List);
            Assert.Empty(sheet.TimesignalList);
            Assert.Equal(0, sheet.Time_Length);
            sheet.ChangeTempo(2);
            Assert.Empty(sheet.TimesignalList);
        }

        [Fact]
        public void QuarterTripletWhoseThirdPointIsTheLastNoteIsGrouped()
        {
            // Without tempo or signature the file reads as 4/4 at 480 ticks; 320-tick notes at 0
            // and 640 split 960 ticks into thirds, and the empty middle point at 320 is filled
            // with a -2 rest.
            Anasyssheet sheet = Load(new DrumFile().Note(0, 38, 320).Note(640, 38, 320));

            Assert.Equal(new[] { (38, 0), (-2, 320), (38, 640) }, Assert.Single(sheet.Out_Legato_Hands).Select(n => (n.Noteid, n.Starttime)));
        }

        [Fact]
        public void TempoChangeGivesLaterBeatsTheNewSpacing()
        {
            DrumFile file = new DrumFile().Tempo(0, 500000).Tempo(1920, 250000).TimeSignature(0, 4, 2);
            for (int t = 0; t < 3840; t += 480)
                file.Note(t, 36, 480);
            Anasyssheet sheet = Load(file);

            // Four beats at 500 ms reach 2000 ms at tick 1920; after the change to 250000 µs each
            // 480-tick beat adds 250 ms.
            Assert.Equal(new double[] { 0, 500, 1000, 1500, 2000, 2250, 2500, 2750 },
                sheet.TimesignalList.Select(t => t.Absolutetime), new RoundedEquality());
        }

        [Fact]
        public void TimeSignatureChangeStartsBarsOfTheNewLength()
        {
            // A 3/4 bar is 3 × 480 = 1440 ticks; from 1440, 6/8 bars are 6 × 480 × 4 / 8 = 1440
            // ticks with 240 ticks per beat, so the third bar starts at 2880.
            DrumFile file = new DrumFile().Tempo(0, 500000).TimeSignature(0, 3, 2).TimeSignature(1440, 6, 3);
            file.Note(0, 36, 480).Note(480, 38, 480).Note(1440, 36, 240).Note(1680, 38, 240).Note(2880, 36, 240);
            Anasyssheet sheet = Load(file);

            // Changetimesigl is expected true on the first bar and where the signature changes,
            // false on the repeated 6/8 bar.
            Assert.Equal(new[] { (0, 3, 4, 480, true), (1440, 6, 8, 240, true), (2880, 6, 8, 240, false) },
                sheet.Bars_List.Select(b => (b.StartTime, b.Numerator, b.Denominator, b.Quarternote, b.Changetimesigl)));
        }

        [Fact]
        public void FootTupletIsFoundOnItsOwnBarsGrid()
        {
            // A kick triplet on beat 5 of a 6/4 bar, with the hands only in the 4/4 bar after it.
            DrumFile file = new DrumFile().Tempo(0, 500000).TimeSignature(0, 6, 2).TimeSignature(2880, 4, 2);
            // The 6/4 bar lasts 2880 ticks, so 1920 is its fifth beat; the hands only start at
            // 2880, in the 4/4 bar.
            file.Note(0, 36, 480).Note(1920, 36, 160).Note(2080, 36, 160).Note(2240, 36, 160).Note(2880, 42, 480);
            Anasyssheet sheet = Load(file);

            Assert.Equal(new[] { 1920, 2080, 2240 }, Assert.Single(sheet.Out_Legato_Foots).Select(n => n.Starttime));
        }

        [Fact]
        public void FileWithoutTempoOrSignatureReadsAsDefaultsAndDrumChannelOnly()
        {
            // The channel 1 note at 480 is dropped; the missing tempo and signature default to
            // 500000 µs and 4/4.
            DrumFile file = new DrumFile().Note(0, 36, 480).Note(480, 38, 480).Note(480, 60, 480, channel: 1);
            Anasyssheet sheet = Load(file);

            Assert.Equal((0, 500000f), sheet.Tempolist.Select(t => (t.Starttime, t.Tempo)).Single());
            Assert.Equal((4, 4), sheet.Bars_List.Select(b => (b.Numerator, b.Denominator)).Single());
            Assert.Equal(new[] { 36, 38 }, sheet.Midinotes.Select(n => n.Number));
        }

        /// <summary>
        /// Loads the written file the way the host program does.
        /// </summary>
        private static Anasyssheet Load(DrumFile file)
        {
            Anasyssheet sheet = new Anasyssheet();
            sheet.LoadMidi(file.Save());
            return sheet;
        }

        /// <summary>
        /// Absolute times in ms are sums of doubles: compare them within 1e-6 ms.
        /// </summary>
        private class RoundedEquality : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => System.Math.Abs(x - y) < 1e-6;
            /// <summary>
            /// Every value hashes to 0 so near-equal doubles always reach Equals.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
