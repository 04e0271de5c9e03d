namespace MidiSheetMusic {
    /* TempoSignature stores one tempo change of the Midi file:<br/>
     * <br/>
     * Starttime       - the pulse time when the tempo starts. <br/>
     * Tempo           - microseconds per quarter note, 500000 is 120 beats a minute.<br/>
     * Absolutetime    - the time in ms when the tempo starts, set by the caller.<br/>
     */
    public class TempoSignature {

        int starttime;  //start time
        float tempo;    //microseconds per quarter note
        double absolutetime;  //absolute time in ms

        public TempoSignature(int starttime, float tempo, double abtime = 0) {
            this.starttime = starttime;
            this.tempo = tempo;
            this.absolutetime = abtime;
        }
        public int Starttime { get => starttime; set => starttime = value; }
        public float Tempo { get => tempo; set => tempo = value; }
        public double Absolutetime { get => absolutetime; set => absolutetime = value; }

        /** Return a copy of this tempo */
        public TempoSignature Clone() {
            return new TempoSignature(starttime, tempo, absolutetime);
        }
    }
}
