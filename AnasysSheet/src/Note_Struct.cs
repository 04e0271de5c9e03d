/*
 * Defines data holders for drum-sheet rendering: Note_Struct groups MidiNote objects that share a
 * start time and NoteType, SheetParamas copies the layout constants into adjustable fields, and
 * LY_Ticks pairs a time list with a NoteType and compares instances by value.
 */
using MidiSheetMusic;
using System;
using System.Collections.Generic;

namespace AnasysSheet
{
    /// <summary>
    /// 单个音符结构，包含开始时间，音符类型，音符列表
    /// </summary>
    public class Note_Struct
    {
        public int Starttime = 0;
        /// <summary>
        /// Private, so it is set only by the initializer or the constructor and read only through
        /// Get_NoteType.
        /// </summary>
        NoteType notetype = NoteType.NullNote;

        public List<MidiNote> Notes = new List<MidiNote>();

        public Note_Struct(int starttime = 0, NoteType ntype=NoteType.NullNote)
        {
            this.Starttime = starttime;
            this.notetype = ntype;
        }

        /// <summary>
        /// Sorts the stored NoteType into 0 for the listed plain lengths and 1 for the grouped
        /// kinds Quarter3 through Eight10. Everything else returns 2, including rests, NullNote,
        /// the Yiyin values, Sixteen10 onward and the unlisted dotted kinds. For example, Eight3
        /// gives 1, and a default-constructed instance gives 2.
        /// </summary>
        public int Get_NoteType()
        {
            int type = 0;

            switch (this.notetype)
            {
                case NoteType.WholeNote:
                case NoteType.HalfNote:
                case NoteType.QuarterNote:
                case NoteType.EightNote:
                case NoteType.EightDotNote:
                case NoteType.SixteenNote:
                case NoteType.SixteenDotNote:
                case NoteType.ThirtytwoNote:
                    type = 0;
                    break;
                case NoteType.Quarter3:
                case NoteType.Eight3:
                case NoteType.Sixteen3:
                case NoteType.Thirtytwo3:
                case NoteType.Eight5:
                case NoteType.Sixteen5:
                case NoteType.Thirtytwo5:
                case NoteType.Eight6:
                case NoteType.Sixteen6:
                case NoteType.Thirtytwo6:
                case NoteType.Eight7:
                case NoteType.Sixteen7:
                case NoteType.Thirtytwo7:
                case NoteType.Eight9:
                case NoteType.Sixteen9:
                case NoteType.Thirtytwo9:
                case NoteType.Eight10:
                    type = 1;
                    break;
                default:
                    type = 2;
                    break;
            }
            return type;
        }
    }
    /// <summary>
    /// 鼓谱渲染数据
    /// </summary>
    public class SheetParamas
    {
        /// <summary>
        /// These are instance copies of the MusicSheetMode constants, so one SheetParamas can be
        /// changed without affecting the constants.
        /// </summary>
        public int Top = MusicSheetMode.Top;
        public int Left = MusicSheetMode.Left;
        public int Width = MusicSheetMode.Width;
        public int Height = MusicSheetMode.Height;
        public int Bars_per_line = MusicSheetMode.Bars_per_line;

        public int Drum_tip_left = MusicSheetMode.Drum_tip_left;
        public int Drum_tip_width = MusicSheetMode.Drum_tip_width;
        public int Draw_Area_X = MusicSheetMode.Draw_Area_X;
        public int Draw_Fugan_Top_y = MusicSheetMode.Draw_Fugan_Top_y;
        public int Draw_Fugan_Botton_y = MusicSheetMode.Draw_Fugan_Botton_y;
        /// <summary>
        /// These defaults differ from StaffMode's, where line_padding_top is 100, and Canvas_Height
        /// reads StaffMode's values instead of these.
        /// </summary>
        public int line_padding_top = 50;
        public int line_border = 2;
        public int in_line_padding_top = 20;

        public int padding_left = 50;
    }

    /// <summary>
    /// 节拍
    /// </summary>
    public class LY_Ticks
    {
        public List<int> times = new List<int>();
        public NoteType notetype = NoteType.NullNote;

        /// <summary>
        /// Returns true only for a non-null n with the same notetype and the same times in the same
        /// order; two empty lists count as equal.
        /// </summary>
        public bool Compare(LY_Ticks n)
        {
            if (n == null)return false;

            if (n.notetype == this.notetype)
            {
                if(n.times.Count != this.times.Count)return false;
                for(int i =0;i< n.times.Count; i++)
                {
                    if (n.times[i]!=this.times[i])return false;
                }
                return true;
            }
            return false;
        }
    }
}
