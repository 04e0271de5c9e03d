using System;
using System.Collections.Generic;

namespace MidiSheetMusic {
    /* Midinote stores a single note, like Middle C, played on the piano. It stores
     * the following properties:<br/>
     * <br/>
     * StartTime       - the pulse time when the note is played. <br/>
     * Channel         - The channel the note is played on in the Midi file.<br/>
     * Number          - The Midi number for the note, like 60 for Middle C. <br/>
     * Duration        - The pulse time duration of the note<br/>
     */
    public class MidiNote : IComparer<MidiNote> {

        int id;
        int notetype;//note type using dots: 0: | 1：. 2： ：
        int starttime;     //start time
        int channel;    //channel, range=[0,15]
        int notenumber; //note number
        int duration;   //duration of a note
        int barid;  //bar id, in the whole music
        int quarterid;  //quarter id of a bar
        int qnum;  //quarter id of a music
        int leftorright; //leftorright, left=0, right=1
        double absolutetime;  //absolute time for a note
        string handorfoot;  //which hand or foot is played
        int numerator;  //numberator of time signature
        int denominator;    //denominator of time signature
        float tempo;    //tempo value  beat per minute   
        int velocity;   //volume of a note
        /// <summary>
        /// An lr of -1 is neither left (0) nor right (1). Bar, quarter, id and hand fields are left
        /// for the caller to set.
        /// </summary>
        public MidiNote(int starttime, int channel, int notenumber, int duration, int _numerator, int _denominator, float _tempo, int lr = -1,
            double abtime = 0, int veloc = 0) {
            this.starttime = starttime;
            this.channel = channel;
            this.notenumber = notenumber;
            this.duration = duration;
            this.leftorright = lr;
            this.absolutetime = abtime;
            this.numerator = _numerator;
            this.denominator = _denominator;
            this.tempo = _tempo;
            this.velocity = veloc;
        }
        public int Id {
            get { return id; }
            set { id = value; }
        }
        public int Notetype {
            get { return notetype; }
            set { notetype = value; }
        }
        public int StartTime {
            get { return starttime; }
            set { starttime = value; }
        }
        public int EndTime {
            // Derived, not stored. Example: a start of 480 and a duration of 240 end at 720.
            get { return starttime + duration; }
        }
        public int Channel {
            get { return channel; }
            set { channel = value; }
        }
        public int Number {
            get { return notenumber; }
            set { notenumber = value; }
        }
        public int Velocity {
            get { return velocity; }
            set { velocity = value; }
        }
        public int Duration {
            get { return duration; }
            set { duration = value; }
        }
        public float Tempo {
            get { return tempo; }
            set { tempo = value; }
        }
        public int Leftorright {
            get { return leftorright; }
            set { leftorright = value; }
        }
        public double Absolutetime {
            get { return absolutetime; }
            set { absolutetime = value; }
        }
        public int Barid {
            get { return barid; }
            set { barid = value; }
        }
        public string Handorfoot {
            get { return handorfoot; }
            set { handorfoot = value; }
        }
        public int Quarterid {
            get { return quarterid; }
            set { quarterid = value; }
        }
        public int Qnum {
            get { return qnum; }
            set { qnum = value; }
        }
        public int Numerator {
            get { return numerator; }
            set { numerator = value; }
        }
        public int Denominator {
            get { return denominator; }
            set { denominator = value; }
        }
        /** Update the duration of the note, once the endtime is known */
        public void NoteOff(int endtime) {
            // Example: a start of 480 and an endtime of 960 give a duration of 480. An endtime
            // before the start gives a negative duration.
            duration = endtime - starttime;
        }

        /** Compare two notes by their start times.
         *  If the start times are equal, compare by their pitch.
         */
        public int Compare(MidiNote x, MidiNote y) {
            // A negative result puts x first: notes sort by start time, then lower pitch first.
            // Example: starts 480 and 960 give -480; equal starts with pitches 64 and 60 give 4.
            if (x.StartTime == y.StartTime)
                return x.Number - y.Number;
            else
                return x.StartTime - y.StartTime;
        }

        /** Compare two notes. Return true if they start at the same time. */
        public bool Compare(MidiNote n) {
            // Only start times are compared, so notes of different pitch or channel still match. A
            // null note never matches.
            if (n == null) {
                return false;
            }
            else if (n.starttime == starttime) {
                return true;
            }
            else {
                return false;
            }
        }

        /** Return a copy of this note */
        public MidiNote Clone() {
            // Only the constructor's values carry over, so the clone's id, notetype, barid,
            // quarterid, qnum and handorfoot stay at 0 or null; use Copy when bar and hand data
            // must survive.
            return new MidiNote(starttime, channel, notenumber, duration, numerator, denominator, tempo, leftorright, absolutetime, velocity);
        }

        /// <summary>
        /// All fields stay at 0 or null here, so Leftorright starts at 0 (left), not at the -1 the
        /// other constructor defaults to.
        /// </summary>
        public MidiNote() {
        }
        /// <summary>
        /// Copies every field, including bar, quarter and hand data that Clone leaves out.
        /// </summary>
        public MidiNote Copy() {
            MidiNote clone = new MidiNote();
            clone.Id = Id;
            clone.Notetype = Notetype;
            clone.StartTime = StartTime;
            clone.Channel = Channel;
            clone.Number = Number;
            clone.Duration = Duration;
            clone.Barid = Barid;
            clone.Quarterid = Quarterid;
            clone.Qnum = Qnum;
            clone.Leftorright = Leftorright;
            clone.Absolutetime = Absolutetime;
            clone.Handorfoot = Handorfoot;
            clone.Numerator = Numerator;
            clone.Denominator = Denominator;
            clone.Tempo = Tempo;
            clone.Velocity = Velocity;
            return clone;
        }
        public override string ToString() {
            return String.Format("MidiNote number={1} n/d={2}/{3} start={4} absolutetime={5},barid={6},tempo={7},qnum={8},leftorright={9},handorfoot={10}",
                                  this.channel, this.notenumber, this.numerator, this.denominator, this.starttime,
                                  this.absolutetime, this.barid, this.tempo, this.qnum, this.leftorright, this.handorfoot);
        }
    }


}
