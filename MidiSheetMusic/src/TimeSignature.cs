namespace MidiSheetMusic {
    /* TimeSignature stores one time signature of the Midi file:<br/>
     * <br/>
     * Starttime       - the pulse time when the signature starts. <br/>
     * Numerator       - the number of beats in a bar.<br/>
     * Denominator     - the note that gets one beat: 4 for a quarter, 8 for an eighth.<br/>
     */
    public class TimeSignature {

        int starttime;  //start time
        int numerator;  //beats in a bar
        int denominator;    //note value of a beat

        public TimeSignature(int starttime, int numerator, int denominator) {
            this.starttime = starttime;
            this.numerator = numerator;
            this.denominator = denominator;
        }
        public int Starttime { get => starttime; set => starttime = value; }
        public int Numerator { get => numerator; set => numerator = value; }
        public int Denominator { get => denominator; set => denominator = value; }

        /** Return a copy of this time signature */
        public TimeSignature Clone() {
            return new TimeSignature(starttime, numerator, denominator);
        }
    }
}
