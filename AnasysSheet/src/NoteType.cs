namespace AnasysSheet
{
    /// <summary>
    /// The duration of the note in pulses (The length of a quarter note is 480 pulses)
    /// </summary>
    public enum NoteType
    {
        /// <summary>
        /// Values 0 to 10 are plain notes, 11 to 32 are tuplets, 33 to 44 are rests, 45 to 48 are
        /// Yiyin kinds and 49 is NullNote; Get_NoteType relies on these groups.
        /// </summary>
        WholeNote = 0,
        /// <summary>
        /// Half <param>二分音符</param>
        /// </summary>
        HalfNote = 1,
        /// <summary>
        /// Quarter <param>四分音符</param>
        /// </summary>
        QuarterNote = 2,
        /// <summary>
        /// Quarter Dot<param>附点四分音符</param>
        /// </summary>
        QuarterDotNote = 3,
        /// <summary>
        /// Quarter Dot Dot<param>复附点四分音符</param>
        /// </summary>
        QuarterDotDotNote = 4,
        /// <summary>
        /// Eight<param>八分音符</param>
        /// </summary>
        EightNote = 5,
        /// <summary>
        /// Eight Dot<param>附点八分音符</param>
        /// </summary>
        EightDotNote = 6,
        /// <summary>
        /// Eight Dot Dot<param>复附点八分音符</param>
        /// </summary>
        EightDotDotNote = 7,
        /// <summary>
        /// Sixteen<param>十六分音符</param>
        /// </summary>
        SixteenNote = 8,
        /// <summary>
        /// Sixteen Dot<param>附点十六分音符</param>
        /// </summary>
        SixteenDotNote = 9,
        /// <summary>
        /// Thirty<param>三十二分音符</param>
        /// </summary>
        ThirtytwoNote = 10,
        #region 连音，1/4连音，1/8连音，1/16连音，1/32连音
        /// <summary>
        /// Quarter 3
        /// </summary>
        Quarter3 = 11,
        /// <summary>
        /// Eight 3<param>1/8连音</param>
        /// </summary>
        Eight3 = 12,
        /// <summary>
        /// Sixteen 3<param>1/16连音</param>
        /// </summary>
        Sixteen3 = 13,
        /// <summary>
        /// Thirty 3<param>1/32连音</param>
        /// </summary>
        Thirtytwo3 = 14,
        /// <summary>
        /// Eight 5
        /// </summary>
        Eight5 = 15,
        /// <summary>
        /// Sixteen 5<param>1/16连音</param>
        /// </summary>
        Sixteen5 = 16,
        /// <summary>
        /// Thirty 5<param>1/32连音</param>
        /// </summary>
        Thirtytwo5 = 17,
        /// <summary>
        /// Eight 6<param>1/8连音</param>
        /// </summary>
        Eight6 = 18,
        /// <summary>
        /// Sixteen 6<param>1/16连音</param>
        /// </summary>
        Sixteen6 = 19,
        /// <summary>
        /// Thirty 6<param>1/32连音</param>
        /// </summary>
        Thirtytwo6 = 20,
        /// <summary>
        /// Eight 7<param>1/8连音</param>
        /// </summary>
        Eight7 = 21,
        /// <summary>
        /// Sixteenth and thirty-second septuplets, with no separate comments.
        /// </summary>
        Sixteen7 = 22,
        Thirtytwo7 = 23,
        /// <summary>
        /// Eight 9<param>1/8连音</param>
        /// </summary>
        Eight9 = 24,
        /// <summary>
        /// Sixteen 9<param>1/16连音</param>
        /// </summary>
        Sixteen9 = 25,
        /// <summary>
        /// Thirty 9<param>三十二分音符连音</param>
        /// </summary>
        Thirtytwo9 = 26,
        /// <summary>
        /// Eight 10<param>1/8连音</param>
        /// </summary>
        Eight10 = 27,
        /// <summary>
        /// Sixteen 10<param>1/16连音</param>
        /// </summary>
        Sixteen10 = 28,
        /// <summary>
        /// Thirty 10<param>三十二分音符连音</param>
        /// </summary>
        Thirtytwo10 = 29,
        /// <summary>
        /// Eight 11<param>1/8连音</param>
        /// </summary>
        Eight11 = 30,
        /// <summary>
        /// Sixteen 11<param>1/16连音</param>
        /// </summary>
        Sixteen11 = 31,
        /// <summary>
        /// Thirty 11<param>三十二分音符连音</param>
        /// </summary>
        Thirtytwo11 = 32,
        #endregion 


        #region 休止符，数量为33 ~ 44
        /// <summary>
        /// Rest whole note<param>全休止符</param>
        /// </summary>
        NullWholeNote = 33,
        /// <summary>
        /// Rest kinds follow a different order from the plain notes, so NullQuarterNote is 35 and
        /// not the plain value plus 33.
        /// </summary>
        NullHalfNote = 34,
        NullQuarterNote = 35,
        NullEightNote = 36,
        NullEightDotNote = 37,
        NullEightDotDotNote = 38,
        NullSixteenNote = 39,
        NullSixteenDotNote = 40,
        NullThirtytwoNote = 41,
        NullThirtytwoDotNote = 42,
        /// <summary>
        /// The dotted quarter rests come last and are not next to NullQuarterNote.
        /// </summary>
        NullQuarterDotNote = 43,
        NullQuarterDotDotNote = 44,
        #endregion


        /// <summary>
        /// 大鼓两个
        /// </summary>
        YiyinNote = 45,
        YiyinNote2 = 46,
        YiyinNote3 = 47,
        YiyinNote4 = 48,
        /// <summary>
        /// Default for Note_Struct and LY_Ticks, meaning no note type has been set.
        /// </summary>
        NullNote = 49,
    }
}
