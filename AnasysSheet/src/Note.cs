namespace AnasysSheet
{
    /// <summary>
    /// 音符
    /// 
    /// One note or rest of the drum sheet. A rest has the note id -1; a rest that fills an empty
    /// point of a tuplet has -2.
    /// </summary>
    public class Note
    {
        private int noteid;
        private NoteType type = NoteType.NullNote;
        private int starttime = 0;
        /// <summary>
        /// The beat position of the note in the whole piece.
        /// </summary>
        private int q_id = 0;
        private int bar_id;
        private int numerator = 0;
        /// <summary>
        /// Ticks of one beat of the note's bar.
        /// </summary>
        private int quarternote = 0;
        private double absolutetime = 0;
        /// <summary>
        /// Left = 0, right = 1.
        /// </summary>
        private int lr = 0;
        private int velocity = 0;
        private int denominator = 0;

        public Note(int noteid, NoteType type, int starttime, int q_id, int bar_id, int numerator,
            int quarternote, double absolutetime, int lr, int velocity, int denominator)
        {
            this.noteid = noteid;
            this.type = type;
            this.starttime = starttime;
            this.q_id = q_id;
            this.bar_id = bar_id;
            this.numerator = numerator;
            this.quarternote = quarternote;
            this.absolutetime = absolutetime;
            this.lr = lr;
            this.velocity = velocity;
            this.denominator = denominator;
        }

        /// <summary>
        /// 鼓的编号
        /// </summary>
        public int Noteid { get => noteid; set => noteid = value; }
        /// <summary>
        /// 音符类型
        /// </summary>
        public NoteType Type { get => type; set => type = value; }
        /// <summary>
        /// 以tick为单位的开始时间
        /// </summary>
        public int Starttime { get => starttime; set => starttime = value; }
        /// <summary>
        /// 拍子序号
        /// </summary>
        public int Q_id { get => q_id; set => q_id = value; }
        /// <summary>
        /// 小节序号
        /// </summary>
        public int Bar_id { get => bar_id; set => bar_id = value; }
        /// <summary>
        /// 一拍的ticks
        /// </summary>
        public int Quarternote { get => quarternote; set => quarternote = value; }
        /// <summary>
        /// 左右手
        /// </summary>
        public int LR { get => lr; set => lr = value; }

        public Note Clone()
        {
            return new Note(noteid, type, starttime, q_id, bar_id, numerator, quarternote, absolutetime, lr, velocity, denominator);
        }
    }
}
