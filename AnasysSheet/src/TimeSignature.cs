namespace AnasysSheet
{
    /// <summary>
    /// 小节
    /// 
    /// The numerator is the number of beats in a measure.
    /// The denominator determines the note that gets one beat (1=whole, 2=half, 4=quarter, 8=eighth).
    /// </summary>
    public class Bar
    {
        private int bar_id;
        private int numerator = 0;
        private int denominator = 0;
        /// <summary>
        /// Used with Quarternote to turn tick times into beats.
        /// </summary>
        private int starttime = 0;
        private float absolutetime = 0;
        /// <summary>
        /// Ticks per quarter note, as in the 480 example above.
        /// </summary>
        private int quarternote = 0;
        /// <summary>
        /// Stored as microseconds per quarter note; at 500000 one beat lasts 0.5 seconds.
        /// </summary>
        private float tempo = 0;
        private bool changetimesigl = false;

        /// <summary>
        /// 小节序号
        /// </summary>
        public int Bar_id { get => bar_id; set => bar_id = value; }
        /// <summary>
        /// 节拍分子
        /// </summary>
        public int Numerator { get => numerator; set => numerator = value; }
        /// <summary>
        /// 节拍分母
        /// </summary>
        public int Denominator { get => denominator; set => denominator = value; }
        /// <summary>
        /// 以tick为单位的开始时间
        /// </summary>
        public int StartTime { get => starttime; set => starttime = value; }
        /// <summary>
        /// 以秒为单位的开始时间
        /// </summary>
        public float Absolutetime { get => absolutetime; set => absolutetime = value; }
        /// <summary>
        /// 1拍一个音符时为 480 ,2拍一个音符时为 960，
        /// </summary>
        public int Quarternote { get => quarternote; set => quarternote = value; }
        /// <summary>
        /// 曲速 MSPQ (microseconds per quarter-note)
        /// </summary>
        public float Tempo { get => tempo; set => tempo = value; }
        /// <summary>
        /// 该节拍是否和上一个节拍时间型号不同
        /// </summary>
        public bool Changetimesigl { get => changetimesigl; set => changetimesigl = value; }

        public override string ToString()
        {
            return string.Format("Bar id={0} n/d={1}/{2} starttime={3} tempo={4} changetimesigl={5}", bar_id, numerator, denominator,starttime,tempo, changetimesigl);
        }

    }

    /// <summary>
    /// 鼓谱显示的时间线，根据节拍随曲速变化
    /// </summary>
    public class Timesignal
    {
        /// <summary>
        /// 小节序号
        /// </summary>
        private int bar_id;
        /// <summary>
        /// 拍子在Bar中的序号
        /// </summary>
        private int bquartid = 0;
        /// <summary>
        /// 拍子序号
        /// </summary>
        private int quartid = 0;
        /// <summary>
        /// 开始时间
        /// </summary>
        private int starttime = 0;
        /// <summary>
        /// 以秒为单位的绝对时间
        /// </summary>
        private double absolutetime = 0;
        /// <summary>
        /// 节拍分子
        /// </summary>
        private int numerator = 0;
        /// <summary>
        /// 和节拍有关系，和分母相同
        /// </summary>
        private int quarternote = 0;

        /// <summary>
        /// 小节序号
        /// </summary>
        public int Bar_id { get => bar_id; set => bar_id = value; }
        /// <summary>
        /// Beat index inside its own bar.
        /// </summary>
        public int Bquartid { get => bquartid; set => bquartid = value; }
        /// <summary>
        /// Beat index counted over the whole piece, not reset at each bar.
        /// </summary>
        public int Quartid { get => quartid; set => quartid = value; }
        /// <summary>
        /// 以tick为单位的开始时间
        /// </summary>
        public int StartTime { get => starttime; set => starttime = value; }
        /// <summary>
        /// 以秒为单位的绝对时间
        /// </summary>
        public double Absolutetime { get => absolutetime; set => absolutetime = value; }
        /// <summary>
        /// 节拍分子
        /// </summary>
        public int Numerator { get => numerator; set => numerator = value; }

        /// <summary>
        /// 节拍分母
        /// </summary>
        public int Quarternote { get => quarternote; set => quarternote = value; }

        public override string ToString()
        {
            return string.Format("Barid={0} quartid={1} bquartid={2} starttime={3} absolutetime={4}",
                bar_id,quartid,bquartid,starttime,absolutetime);
        }
    }
}
