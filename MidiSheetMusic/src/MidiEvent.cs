namespace MidiSheetMusic {
    /* MidiEvent stores one meta event of the Midi file that the drum sheet reads
     * by its bytes (hand tips, note types and other info):<br/>
     * <br/>
     * StartTime       - the pulse time when the event happens. <br/>
     * Value           - the data bytes of the event.<br/>
     */
    public class MidiEvent {

        int starttime;  //start time
        byte[] value;   //data bytes of the event

        public MidiEvent(int starttime, byte[] value) {
            this.starttime = starttime;
            this.value = value;
        }
        public int StartTime { get => starttime; set => starttime = value; }
        public byte[] Value { get => value; set => this.value = value; }
    }
}
