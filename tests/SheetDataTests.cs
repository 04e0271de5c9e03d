/*
 * Checks the canvas height formula, the three groups Get_NoteType returns and when two LY_Ticks
 * compare equal.
 */
using System.Collections.Generic;
using AnasysSheet;
using Xunit;

namespace DrumSheet.Tests
{
    public class SheetDataTests
    {
        [Fact]
        public void CanvasHeightGrowsOneBlockEveryTwoLines()
        {
            // From 1 to 2 lines and from 2 to 4 lines the height grows by 190 each time.
            Assert.Equal(570, MusicSheetMode.Canvas_Height(1));
            Assert.Equal(760, MusicSheetMode.Canvas_Height(2));
            Assert.Equal(950, MusicSheetMode.Canvas_Height(4));
        }

        [Fact]
        public void GetNoteTypeGroupsPlainTupletAndRest()
        {
            // 0 is a plain note, 1 a tuplet note, 2 a rest.
            Assert.Equal(0, new Note_Struct(0, NoteType.QuarterNote).Get_NoteType());
            Assert.Equal(1, new Note_Struct(0, NoteType.Eight3).Get_NoteType());
            Assert.Equal(2, new Note_Struct(0, NoteType.NullQuarterNote).Get_NoteType());
        }

        [Fact]
        public void LyTicksCompareNeedsSameTypeAndTimes()
        {
            // Compare needs the same note type and the same times; a shorter list or null gives
            // false.
            LY_Ticks ticks = new LY_Ticks { notetype = NoteType.Eight3, times = new List<int> { 0, 160, 320 } };

            Assert.True(ticks.Compare(new LY_Ticks { notetype = NoteType.Eight3, times = new List<int> { 0, 160, 320 } }));
            Assert.False(ticks.Compare(new LY_Ticks { notetype = NoteType.Sixteen3, times = new List<int> { 0, 160, 320 } }));
            Assert.False(ticks.Compare(new LY_Ticks { notetype = NoteType.Eight3, times = new List<int> { 0, 160 } }));
            Assert.False(ticks.Compare(null));
        }
    }
}
