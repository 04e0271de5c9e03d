/*
 * Reads a drum MIDI file through MidiFile and rebuilds its notes as score-style data: bars, a
 * per-beat time line with millisecond times, and hand and foot lists of plain notes, rests, tuplet
 * groups and grace clusters. LoadMidi runs a fixed sequence. It resets state, copies the raw
 * events, builds the LY_Ticks grid and the bars, computes absolute times and builds the beat list.
 * It then splits notes, either from note-type events (SplitHandFootV2) or by their tick positions
 * (SplitHandFoot), and finally copies hand tips onto hand notes. ChangeTempo reruns only the
 * timing steps, starting from stored unscaled copies. The getters hand out live lists, which a
 * later load clears and refills in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidiSheetMusic;
namespace AnasysSheet
{
    /// <summary>
    /// All working state lives in instance fields that the private passes share and overwrite, so
    /// one instance holds the results of one file at a time. Each LoadMidi replaces what the
    /// previous one produced, and ChangeTempo only refreshes the timing of the working notes, bars
    /// and beats.
    /// </summary>
    public class Anasyssheet
    {
        /// <summary>
        /// Ticks per quarter note, read from the file. It is the divisor in every
        /// tick-to-millisecond step and the quarter length used by the LY_Ticks grid, the duration
        /// pass and the rest passes. It must therefore be set before any of them runs, which
        /// LoadMidi does right after opening the file.
        /// </summary>
        private int out_ticks = 0;//导出的ticks
        private int out_tempo = 0;//导出的tempo
        /// <summary>
        /// Length in milliseconds, set once per LoadMidi from the Absolutetime of the last working
        /// note after the load-time scale. Only LoadMidi writes it.
        /// </summary>
        private int _Time_Length = 0;

        /// <summary>
        /// Working tempo events. ResetAbsolutetime rebuilds them from Original_tempo, multiplies
        /// Tempo by the scale and fills Absolutetime, and InstanceTimeSiganlList reads them
        /// afterwards to time each beat.
        /// </summary>
        private List<TempoSignature> tempolist;
        /// <summary>
        /// Holds one entry per beat of every bar, and InstanceTimeSiganlList rebuilds it in place.
        /// It stays null until the first LoadMidi reaches that step.
        /// </summary>
        private List<Timesignal> timesignalList;
        /// <summary>
        /// Unscaled copies of the file's drum notes. InitBars rewrites their Quarterid and Qnum,
        /// and ResetAbsolutetime copies them into midinotes, so those rewritten values reach every
        /// later pass through the copies.
        /// </summary>
        private List<MidiNote> Original_notes = new List<MidiNote>();
        //原数据,指法在这里
        private Dictionary<int, List<List<int>>> HandtipList; //过程信息
        /// <summary>
        /// Note-type events keyed by start tick, one int list per event. Whether it is empty picks
        /// the split path in LoadMidi. When it is filled, each inner list is read with [0] as the
        /// drum number, [1] as a NoteType code, and [2] to [8] as Note constructor arguments.
        /// </summary>
        private Dictionary<int, List<List<int>>> NoteTypeList;//过程信息
        /// <summary>
        /// One byte list per start tick, filled with Dictionary.Add. Add throws ArgumentException
        /// when two events share a tick, so the file must carry at most one such event per tick.
        /// </summary>
        private Dictionary<int, List<byte>> OtherInfo;//过程信息

        /// <summary>
        /// Clones of the file's tempo events. These are never scaled, so every rescale starts again
        /// from these values, and repeated calls use the same base.
        /// </summary>
        private List<TempoSignature> Original_tempo = new List<TempoSignature>();
        //原数据
        private List<TimeSignature> Original_Time = new List<TimeSignature>();
        //原数据

        private string name = "";
        
        /// <summary>
        /// The grid of LY_Ticks groups that every CorrectLegato_* method walks. initLY_Ticks(int)
        /// fills it with the fixed grid, and SplitHandFoot swaps in a bar-sized grid before each
        /// detection. What it holds at any moment depends on the last note examined.
        /// </summary>
        private List<LY_Ticks> lt = new List<LY_Ticks>();

        /// <summary>
        /// Nothing is set up here. tempolist, midinotes, the three event dictionaries and
        /// timesignalList stay null until LoadMidi. Before the first load, the Tempolist,
        /// Midinotes, Out_OtherInfo and TimesignalList getters therefore return null, and
        /// ChangeTempo has no midinotes or tempolist to work on.
        /// </summary>
        public Anasyssheet()
        {
        }

        /// <summary>
        /// Ticks per quarter of the last loaded file, and 0 before any load.
        /// </summary>
        public int Out_Ticks
        {
            get { return out_ticks; }
        }

        public int Out_tempo { get { return out_tempo; } }

        /// <summary>
        /// Milliseconds from the first tempo event to the start of the last working note, as
        /// computed at load time.
        /// </summary>
        public int Time_Length { get { return _Time_Length; } }

        /// <summary>
        /// Returns the list object itself. ChangeTempo clears and refills that same object, so a
        /// reference taken earlier sees the rescaled tempos and times.
        /// </summary>
        public List<TempoSignature> Tempolist { get { return tempolist; } }

        /// <summary>
        /// Also the live list. After the first build, each rebuild clears the same object instead
        /// of creating a new one.
        /// </summary>
        public List<Timesignal> TimesignalList { get { return timesignalList; } }

        /// <summary>
        /// Name taken from MidiFile.Name on each LoadMidi.
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Working notes that carry Tempo and Absolutetime for the current scale. ResetAbsolutetime
        /// replaces the contents with fresh copies of Original_notes on every call. SplitHandFoot
        /// marks Notetype on these same objects while it classifies them.
        /// </summary>
        private List<MidiNote> midinotes;
        /// <summary>
        /// Plain hand notes. SplitHandFoot fills it through AnalysisNotes, and SplitHandFootV2
        /// fills it directly. LoadMidi then sets LR on each entry whose tick and note id match a
        /// hand tip.
        /// </summary>
        private List<Note> Normal_Hands = new List<Note>();
        /// <summary>
        /// Hand rests. On the fallback path, AnalysisRestsymbol adds bar and beat fillers and
        /// RestsymbolinBack then appends gap rests. On the note-type path, the rest-type entries
        /// come straight from the events.
        /// </summary>
        private List<Note> Normal_Hands_Restsymbol = new List<Note>();
        /// <summary>
        /// Each inner list is one tuplet group in grid order. In SplitHandFoot, empty grid points
        /// appear as rest entries with Noteid -2. In SplitHandFootV2, members whose Noteid was 0
        /// become -1 when the group closes.
        /// </summary>
        private List<List<Note>> Legato_Hands = new List<List<Note>>();
        private List<MidiNote> YY_Hands_Notes = new List<MidiNote>();
        /// <summary>
        /// Grace clusters, one inner list per run. AnalysisYYNotes replaces each run's first member
        /// with the next regular note, and SplitHandFootV2 adds the groups closed by the grace
        /// codes.
        /// </summary>
        private List<List<Note>> YY_Hands = new List<List<Note>>();

        /// <summary>
        /// Foot counterpart of Normal_Hands. The hand-tip pass in LoadMidi does not visit it, so
        /// foot notes keep the LR they were constructed with.
        /// </summary>
        private List<Note> Normal_Foots = new List<Note>();
        /// <summary>
        /// Foot rests, produced by the same steps as Normal_Hands_Restsymbol.
        /// </summary>
        private List<Note> Normal_Foots_Restsymbol = new List<Note>();
        /// <summary>
        /// Foot tuplet groups, built the same way as Legato_Hands.
        /// </summary>
        private List<List<Note>> Legato_Foots = new List<List<Note>>();
        private List<MidiNote> YY_Foots_Notes = new List<MidiNote>();
        /// <summary>
        /// Foot grace clusters, built the same way as YY_Hands.
        /// </summary>
        private List<List<Note>> YY_Foots = new List<List<Note>>();

        /// <summary>
        /// Bars ordered by Bar_id from 1 with no gaps, because InitBars synthesises every missing
        /// id. Get_Bar scans this list linearly, and almost every pass looks up a note's bar here
        /// by its Barid.
        /// </summary>
        private List<Bar> Bars = new List<Bar>();

        /// <summary>
        /// Each Out_ getter returns the live list. The next LoadMidi empties it through InitData
        /// and refills it, so callers holding a reference see the new file's data.
        /// </summary>
        public List<Note> Out_Normal_Hands { get { return Normal_Hands; } }
        public List<Note> Out_Normal_Hands_Restsymbol { get { return Normal_Hands_Restsymbol; } }
        /// <summary>
        /// The live dictionary, which the next LoadMidi clears in place. It is null before the
        /// first load.
        /// </summary>
        public Dictionary<int, List<byte>> Out_OtherInfo { get { return OtherInfo;} }
        public List<List<Note>> Out_Legato_Hands { get { return Legato_Hands; } }
        public List<List<Note>> Out_YY_Hands { get { return YY_Hands; } }

        public List<Note> Out_Normal_Foots { get { return Normal_Foots; } }
        public List<Note> Out_Normal_Foots_Restsymbol { get { return Normal_Foots_Restsymbol; } }
        public List<List<Note>> Out_Legato_Foots { get { return Legato_Foots; } }
        public List<List<Note>> Out_YY_Foots { get { return YY_Foots; } }

        /// <summary>
        /// The live bar list. ResetAbsolutetime writes Tempo and Absolutetime on these objects
        /// whenever the scale changes.
        /// </summary>
        public List<Bar> Bars_List { get { return Bars; } }

        /// <summary>
        /// Working notes at the current scale. ChangeTempo replaces the contents, not the list
        /// object.
        /// </summary>
        public List<MidiNote> Midinotes { get { return midinotes; } }


        /// <summary>
        /// 使用
        /// 分析MIDI
        /// </summary>
        /// <param name="MidiPath">MIDI路径</param>
        /// <param name="temposcale">速度比例</param>
        public void LoadMidi(string MidiPath, float temposcale = 1)
        {
            if (MidiPath.Equals(""))
                return;
            // Each working collection is cleared in place when it already exists. References
            // handed out by earlier getter calls therefore stay attached to the collections that
            // this load refills.
            if (tempolist != null)
                tempolist.Clear();
            else
                tempolist = new List<TempoSignature>();
            if (midinotes == null)
            {
                midinotes = new List<MidiNote>();
            }
            else
            {
                midinotes.Clear();
            }
            if (HandtipList != null)
                HandtipList.Clear();
            else
                HandtipList = new Dictionary<int, List<List<int>>>();
            if (NoteTypeList != null)
                NoteTypeList.Clear();
            else
                NoteTypeList = new Dictionary<int, List<List<int>>>();
            if (OtherInfo != null)
                OtherInfo.Clear();
            else
                OtherInfo = new Dictionary<int, List<byte>>();
            if (Original_notes != null)
                Original_notes.Clear();
            else
                Original_notes = new List<MidiNote>();
            if (Original_Time != null)
                Original_Time.Clear();
            else
                Original_Time = new List<TimeSignature>();

            // The file is parsed once here. Every later step reads only this object's members:
            // HandTip, Notetypeinfo, OtherInfo, Drumnotes, Tempolist, Timel, Quarternote and Name.
            MidiFile midifile = new MidiFile(MidiPath);
            //get info
            out_ticks = midifile.Quarternote;//导出的ticks

            name = midifile.Name;

            //handtips
            foreach(MidiEvent e in midifile.HandTip)
            {
                // Several events can share a start tick, so each key holds a list of byte lists
                // instead of a single value.
                if(HandtipList.ContainsKey(e.StartTime))
                {
                    // Bytes are widened to int one by one, so later code can index each entry as
                    // an int list.
                    List<int> l = new List<int>();
                    foreach(byte b in e.Value)
                    {
                        l.Add(b);
                    }
                    // Appending keeps the file order within a tick. The tip lookup scans in that
                    // order, so a later entry with the same note id overwrites the LR set by an
                    // earlier one.
                    HandtipList[e.StartTime].Add(l);
                }
                else
                {
                    // First event at this tick: a new outer list is created with this event as its
                    // only entry.
                    List<int> tmpl = new List<int>();
                    foreach (byte b in e.Value)
                    {
                        tmpl.Add(b);
                    }
                    List<List<int>> l = new List<List<int>>();
                    l.Add(tmpl);
                    HandtipList.Add(e.StartTime, l);
                }
            }
                

            //NoteTypeList
            foreach (MidiEvent e in midifile.Notetypeinfo)
            {
                // The note-type events are grouped like the hand tips. Order within a tick matters
                // more here, because SplitHandFootV2 closes tuplet and grace groups by counting
                // consecutive entries.
                if (NoteTypeList.ContainsKey(e.StartTime))
                {
                    List<int> l = new List<int>();
                    foreach (byte b in e.Value)
                    {
                        l.Add(b);
                    }
                    NoteTypeList[e.StartTime].Add(l);
                }
                else
                {
                    List<int> tmpl = new List<int>();
                    foreach (byte b in e.Value)
                    {
                        tmpl.Add(b);
                    }
                    List<List<int>> l = new List<List<int>>();
                    l.Add(tmpl);
                    NoteTypeList.Add(e.StartTime, l);
                }
            }

            //OtherInfo
            foreach (MidiEvent e in midifile.OtherInfo)
                OtherInfo.Add(e.StartTime, e.Value.ToList());
            
            

            //get original data
            Original_notes.Clear();
            // Copies are stored so that tempo rescaling can always start again from the unmodified
            // notes.
            foreach (MidiNote note in midifile.Drumnotes)
                Original_notes.Add(note.Copy());


            /*tempolist*/
            Original_tempo.Clear();
            // Tempo events are cloned, so the scaling in ResetAbsolutetime never changes these
            // originals.
            foreach (TempoSignature tempo in midifile.Tempolist)
                Original_tempo.Add(tempo.Clone());

            Original_Time.Clear();
            // Time signatures are cloned for InitBars, which reads their start ticks and metres to
            // set each bar.
            foreach (TimeSignature time in midifile.Timel)
                Original_Time.Add(time.Clone());

            // The tuplet grid must be built before the bars and the hand/foot split, because the
            // CorrectLegato_* methods read lt.
            initLY_Ticks(midifile.Quarternote);
            // Bars and every output list are emptied so this load does not append to the previous
            // one. InitBars relies on starting from an empty Bars list.
            InitData();

            // InitBars must run before ResetAbsolutetime and InstanceTimeSiganlList, since both
            // walk Bars.
            InitBars();

            //处理绝对时间
            ResetAbsolutetime(temposcale);
            // The total length is the absolute time, in ms, of the last note in list order. This
            // assumes midinotes is sorted by start time; a file with no drum notes has length 0.
            _Time_Length = midinotes.Count == 0 ? 0 : (int)(midinotes[midinotes.Count - 1].Absolutetime);
            //生成timesignalist
            InstanceTimeSiganlList();

            //将notes分到lefthand，left_leftfoot,rightfoot
            if (NoteTypeList.Count == 0)
            {
                // Fallback path. The split works from midinotes, whose Absolutetime already
                // reflects temposcale, and it marks Notetype on those same objects.
                SplitHandFoot(midinotes, Normal_Hands, Legato_Hands, YY_Hands, Normal_Foots, Legato_Foots, YY_Foots);
            }
            else
            {

                //根据NoteTypeList分离Hand和Foot
                Dictionary<int, List<List<int>>> _notelist = new Dictionary<int, List<List<int>>>();
                // Foot and hand entries are regrouped by tick into two new dictionaries. Entries
                // keep their order within each tick, which the group counters in SplitHandFootV2
                // depend on.
                Dictionary<int, List<List<int>>> _footlist = new Dictionary<int, List<List<int>>>();

                foreach (KeyValuePair<int, List<List<int>>> kvp in NoteTypeList)
                {
                    foreach (List<int> data in kvp.Value)
                    {
                        // Drum numbers 36 and 44 are treated as foot strokes everywhere in this
                        // class. Every other number goes to the hands.
                        if (data[0] == (int)DrumType.BaseDrum || data[0] == (int)DrumType.Pedal_Hihat)
                        {
                            if (_footlist.ContainsKey(kvp.Key))
                            {
                                _footlist[kvp.Key].Add(data);
                            }
                            else
                            {
                                List<List<int>> l = new List<List<int>>();
                                l.Add(data);
                                _footlist.Add(kvp.Key,l);
                            }
                        }
                        else
                        {
                            if(_notelist.ContainsKey(kvp.Key))
                            {
                                _notelist[kvp.Key].Add(data);
                            }
                            else
                            {
                                List<List<int>> l = new List<List<int>>();
                                l.Add(data);
                                _notelist.Add(kvp.Key, l);
                            }
                        }

                    }
                }

                // Hand events are processed before foot events. Tuplet grouping counters are local
                // to each call, so a group cannot span the two calls.
                SplitHandFootV2(_notelist, Normal_Hands, Legato_Hands, YY_Hands, Normal_Foots, Legato_Foots, YY_Foots);
                // The foot call writes into the same output lists. Routing to hand or foot lists
                // inside SplitHandFootV2 depends on each entry's drum number, not on which
                // dictionary it came from.
                SplitHandFootV2(_footlist, Normal_Hands, Legato_Hands, YY_Hands, Normal_Foots, Legato_Foots, YY_Foots);

            }

            // A hand tip entry is a byte list whose [1] is the note id and [0] is the LR value.
            // Only entries at the same start tick as the note are matched.
            foreach (var note in Normal_Hands)
            {
                // Only tips at the note's exact start tick are considered. A tip at any other tick
                // is never applied.
                if(HandtipList.ContainsKey(note.Starttime))
                {
                    List<List<int>> l = HandtipList[note.Starttime];

                    foreach(List<int> tips in l)
                    {
                        if(note.Noteid == tips[1])
                        {
                            // If several tips at this tick carry this note id, the last one in
                            // list order sets LR.
                            note.LR = tips[0];
                        }
                    }
                }
            }
            // Tuplet hand members get LR the same way. Grace clusters and all foot lists are not
            // visited, so their LR stays as it was constructed.
            foreach (var nl in Legato_Hands)
            {
                foreach (var note in nl)
                {
                    if (HandtipList.ContainsKey(note.Starttime))
                    {
                        List<List<int>> l = HandtipList[note.Starttime];

                        foreach (List<int> tips in l)
                        {
                            if (note.Noteid == tips[1])
                            {
                                note.LR = tips[0];
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 使用
        /// 调整速度
        /// </summary>
        /// <param name="temposcale"></param>
        public void ChangeTempo(float temposcale = 1)
        {
            // The time signal list must be regenerated after the rescale, because it reads
            // tempolist's updated absolute times.
            ResetAbsolutetime(temposcale);
            // Both calls need midinotes and tempolist from a prior LoadMidi. Hand and foot output
            // notes keep the Absolutetime they were built with. Only midinotes, tempolist, Bars
            // and timesignalList are refreshed here.
            InstanceTimeSiganlList();
        }

        /// <summary>
        /// Rebuilds midinotes and tempolist from the original copies on every call. Repeated
        /// ChangeTempo calls therefore never compound the scale.
        /// </summary>
        private void ResetAbsolutetime(float tempoScale = 1)
        {
            // The working notes are rebuilt from scratch, so an earlier scale leaves no trace in
            // them.
            if (midinotes.Count != 0)
                midinotes.Clear();
            for (int i = 0; i < Original_notes.Count; i++)
            {
                // Copy keeps the Tempo and Absolutetime edits below off Original_notes.
                midinotes.Add(Original_notes[i].Copy());
            }
            //正常和节奏
            double tmpabsolute;
            //用来存储当前绝对时间
            #region 初始化处理绝对时间

            #region 处理速度列表

            if (tempolist.Count != 0) tempolist.Clear();
            for (int i = 0; i < Original_tempo.Count; i++)
            {
                // Tempo events are recloned before scaling, for the same reason as the notes.
                tempolist.Add(Original_tempo[i].Clone());
            }

            foreach (TempoSignature te in tempolist)
            {
                // Tempo here is per-quarter duration, so a scale above 1 lengthens the computed
                // times rather than speeding them up.
                te.Tempo *= tempoScale;
            }


            //处理速度的起始绝对时间
            tmpabsolute = 0;
            // The first tempo event is pinned to 0 ms, even when its Starttime lies after tick 0.
            // Every later event adds its predecessor's segment length.
            for (int i = 0; i < tempolist.Count; i++)
            {
                if (i >= 1)
                {
                    // Each tempo change's absolute time adds the previous segment's length. The
                    // segment is ticks times (Tempo/1000/ticks) ms per tick. Example: Tempo 500000
                    // with 480 ticks and 960 ticks elapsed adds 960*500000/1000/480 = 1000 ms.
                    tmpabsolute += (tempolist[i].Starttime - tempolist[i - 1].Starttime) *
                    (tempolist[i - 1].Tempo / 1000.0 / out_ticks);
                }
                else
                {
                    tmpabsolute = 0;
                }
                // The Absolutetime stored here on each tempo event is the base for both loops
                // below and for InstanceTimeSiganlList.
                tempolist[i].Absolutetime = tmpabsolute;
            }
            #endregion

            //处理midinote的
            //把他按分界点分层
            for (int i = 0; i < tempolist.Count; i++)
            {
                // A segment runs from this tempo's tick to the next tempo's tick, or, for the last
                // tempo, to the last note's tick. Both ends are inclusive, so a note exactly on a
                // boundary is written by both segments, and the later segment's value stays.
                int start = tempolist[i].Starttime;
                // With no notes, the last segment's end stays 0, so at most something at tick 0
                // can fall inside it.
                int end = 0;
                if (i + 1 < tempolist.Count)
                    end = tempolist[i + 1].Starttime;
                else if (midinotes.Count != 0)
                    end = midinotes[midinotes.Count - 1].StartTime;

                foreach (MidiNote note in midinotes)
                {
                    // Notes before the first tempo event's Starttime keep the Absolutetime they
                    // were copied with.
                    if (note.StartTime >= start && note.StartTime <= end)
                    {
                        // The note takes its segment's scaled tempo. Example: a segment at 1000 ms
                        // from tick 1920 with Tempo 600000 and 480 ticks gives a note at tick 2400
                        // the time 1000 + 480*600000/1000/480 = 1600 ms.
                        note.Tempo = tempolist[i].Tempo;
                        // Absolute time is the segment start plus the tick offset times
                        // ms-per-tick at that segment's tempo.
                        note.Absolutetime =
                            tempolist[i].Absolutetime+ 
                            (note.StartTime - start) *
                        (tempolist[i].Tempo / 1000.0 / Out_Ticks);
                    }
                }
            }

            //处理bar的绝对时间...

            #endregion

            for (int i = 0; i < tempolist.Count; i++)
            {
                // Bars use the same segments and the same inclusive bounds as the notes. A bar
                // starting after the last note's tick is therefore outside the last segment.
                int start = tempolist[i].Starttime;
                int end = 0;
                if (i + 1 < tempolist.Count)
                    end = tempolist[i + 1].Starttime;
                else if (midinotes.Count != 0)
                    end = midinotes[midinotes.Count - 1].StartTime;

                foreach (Bar bar in Bars)
                {
                    // Bars starting after the last note's tick fall outside every segment and keep
                    // their previous Absolutetime.
                    if (bar.StartTime >= start && bar.StartTime <= end)
                    {
                        // Bar Tempo takes the scaled segment tempo, replacing the note-based value
                        // InitBars copied.
                        bar.Tempo = tempolist[i].Tempo;
                        // The double result is narrowed to float for the bar's Absolutetime.
                        bar.Absolutetime =(float) (tempolist[i].Absolutetime + 
                            (bar.StartTime - start) *
                        (tempolist[i].Tempo / 1000.0 / Out_Ticks));
                    }
                }
            }
        }
        /// <summary>
        /// 生成时间线
        /// </summary>
        private void InstanceTimeSiganlList()
        {
            // The list is created on first use and cleared in place afterwards, which keeps
            // references from TimesignalList valid.
            if (timesignalList == null)
                timesignalList = new List<Timesignal>();
            else
                timesignalList.Clear();

            // quart runs across all bars, so Quartid keeps counting beats from one bar to the next
            // instead of restarting.
            int quart = 0;

            foreach(Bar b in Bars)
            {
                // One Timesignal is emitted per beat of each bar. Quartid counts beats across the
                // whole song starting from 1, while Bquartid is 0-based within the bar.
                int numerator = b.Numerator;
                // A bar whose Numerator is 0 contributes no beats to the list.
                for(int i = 0; i < numerator; i++)
                {
                    Timesignal t = new Timesignal();
                    t.Bar_id = b.Bar_id;
                    t.Quartid = quart =  quart + 1;
                    t.Bquartid = i;
                    // Beats step by the bar's Quarternote. A 6/8 bar at 480 ticks has Quarternote
                    // 240, so it gives six beats 240 ticks apart.
                    t.StartTime = b.StartTime + i * b.Quarternote;
                    t.Quarternote = b.Quarternote;
                    t.Numerator = numerator;

                    timesignalList.Add(t);
                }
            }

            // Uses the same segment walk as ResetAbsolutetime, with the last segment ending at the
            // last beat's tick. It needs tempolist to hold its Absolutetime values already, so it
            // must follow that method.
            for (int i = 0; i < tempolist.Count; i++)
            {
                int start = tempolist[i].Starttime;
                int end = 0;
                if (i + 1 < tempolist.Count)
                    end = tempolist[i + 1].Starttime;
                else if (timesignalList.Count != 0)
                    end = timesignalList[timesignalList.Count - 1].StartTime;

                foreach(Timesignal t in timesignalList)
                {
                    if(t.StartTime >= start && t.StartTime <= end)
                    {
                        // The beat time is the segment start plus its tick offset at the segment
                        // tempo. Example: 480 ticks into a Tempo 500000 segment at 480 ticks per
                        // quarter adds 500 ms.
                        t.Absolutetime = tempolist[i].Absolutetime +
                            (t.StartTime - start) *
                        (tempolist[i].Tempo / 1000.0 / Out_Ticks);
                    }
                }
            }
        }
        /// <summary>
        /// Empties Bars and all hand and foot outputs. tempolist, midinotes and the event
        /// dictionaries are reset in LoadMidi instead, before this runs.
        /// </summary>
        private void InitData()
        {
            Bars.Clear();
            Normal_Hands.Clear();
            Normal_Hands_Restsymbol.Clear();
            Legato_Hands.Clear();
            YY_Hands.Clear();
            YY_Foots.Clear();
            YY_Hands_Notes.Clear();

            Normal_Foots.Clear();
            Normal_Foots_Restsymbol.Clear();
            Legato_Foots.Clear();
            YY_Foots_Notes.Clear();
        }

        /// <summary>
        /// 初始化连音收音组合
        /// </summary>
        /// <param name="ticks"></param>
        private void initLY_Ticks(int ticks)
        {
            // The class-level grid lt is built for a fixed span of about four quarter notes. The
            // overload below builds one sized to an actual bar.
            lt.Clear();

            /*
 * 三连音 start-------------------
 */
            int num1 = 3;//三等分四分音符
            // Quarter triplets: three groups starting one quarter apart, each spanning two
            // quarters, so neighbouring groups overlap. The step (2*ticks)/3 is evaluated in
            // integer arithmetic before it becomes a float, so at 480 ticks the points are start,
            // start+320 and start+640.
            int num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Quarter3;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = ((2 * ticks * 1) / num2);

                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                // Groups are appended in creation order. CorrectLegato_* and ReturnIsLYNoteType
                // walk lt in this order, so earlier kinds are seen first.
                lt.Add(l);
            }

            // Eighth triplets: four groups one quarter apart, each with three points ticks/3
            // apart, divided as integers. At 480 the groups are 0,160,320, then 480,640,800, and
            // so on up to 1440.
            num1 = 4;//四等分八分音符
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight3;
                int start = ticks * i;
                //八分音符开始时间点

                //放在后面用
                float singletimes = (ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            num1 = 8;//8等分16分音符
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen3;
                // Sixteenth triplet groups start every half quarter. With 480 ticks the starts are
                // 0, 240, 480 ... and the steps are 80 ticks.
                int start = (int)((0.5f) * ticks * i);
                //16分音符开始时间点
                float singletimes = (0.5f * ticks * 1) / num2;
                // Here the step comes from float arithmetic. When ticks is not divisible by 6, the
                // step is fractional and the int cast truncates each point.
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);

            }

            // Thirty-second triplets: sixteen groups a quarter of a quarter apart, with step
            // ticks/12. At 480 the groups start every 120 ticks, with points 40 apart.
            num1 = 16;//16等分32分音符
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo3;
                int start = (int)((0.25f) * ticks * i);
                //32分音符开始时间点

                float singletimes = (0.25f * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            /*
 * 三连音 end-------------------
 */

            /*
            *  五连音 start-------------------
            */

            num1 = 3;//3等分2/4音符
            // Eighth quintuplets: three groups one quarter apart, each spanning two quarters, with
            // an integer step of (2*ticks)/5. At 480 that step is 192, giving 0,192,384,576,768.
            num2 = 5;//5等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight5;
                int start = ticks * i;
                //八分音符开始时间点

                //放在后面用
                float singletimes = (2 * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // Sixteenth quintuplets: four groups one quarter apart, with step ticks/5, which is 96
            // at 480.
            num1 = 4;//4等分的2/8音符
            num2 = 5;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen5;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // Thirty-second quintuplets: eight groups every half quarter, with step ticks/10,
            // which is 48 at 480.
            num1 = 8;//8等分的4/16音符
            num2 = 5;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo5;
                int start = (int)((0.5f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (0.5f * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }


            /*
 *  五连音 end-------------------
 */

            /*
*  七连音 start-------------------
*/

            num1 = 3;//3等分2/4音符
            // Seven-way groups round each point to the nearest tick by adding 0.5 before
            // truncating. At 480 the eighth septuplet step is 137.14, giving
            // 0,137,274,411,549,686,823.
            num2 = 7;//7等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight7;
                int start = ticks * i;
                //八分音符开始时间点

                float singletimes = ((2f * ticks * 1) / num2);
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = 4;//4等分的2/8音符

            // Sixteenth septuplets: four groups one quarter apart, with step ticks/7. At 480 the
            // rounded points are 0,69,137,206,274,343,411.
            num2 = 7;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen7;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (1f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = 8;//8等分的4/16音符
            // Thirty-second septuplets: eight groups every half quarter, with step ticks/14,
            // rounded the same way.
            num2 = 7;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo7;
                int start = (int)((0.5f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (0.5f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }
            /*
*  七连音 end-------------------
*/

            /*
*  九连音 start-------------------
*/

            num1 = 1;//1等分2/4音符
            
            // Only one eighth nonuplet group, at tick 0, spanning four quarters. The step
            // 4*ticks/9 is 213.33 at 480, rounded to 0,213,427,640,853,1067,1280,1493,1707.
            num2 = 9;//9等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight9;
                int start = ticks * i;
                //八分音符开始时间点

                float singletimes = (4f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = 3;//3等分的2/8音符
            // Sixteenth nonuplets: three groups one quarter apart, each spanning two quarters,
            // with step 2*ticks/9.
            num2 = 9;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen9;

                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (2f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = 4;//8等分的4/16音符
            // Thirty-second nonuplets: four groups one quarter apart, with step ticks/9, about
            // 53.33 at 480.
            num2 = 9;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo9;
                int start = (int)((1f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (1f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            /*
*  九连音 end-------------------
*/
        }
        /// <summary>
        /// This builds the tuplet grid for one bar whose length is bar_time ticks. The number of
        /// groups of each kind scales with the bar length, so the grid covers every beat of that
        /// bar.
        /// </summary>
        private List<LY_Ticks> initLY_Ticks(int bar_time,int ticks)
        {
            // A fresh local list shadows the lt field, and the caller decides whether to store it
            // there. Kinds are appended in the same order as the fixed grid, and that order sets
            // which kind SplitHandFoot tries first.
            List<LY_Ticks> lt = new List<LY_Ticks>();
            /*
 * 三连音 start-------------------
 */
            int num1 = 3;//三等分四分音符
            // Quarter triplets stay at three groups whatever the bar length, just as in the fixed
            // grid.
            int num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Quarter3;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = ((2 * ticks * 1) / num2);

                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // bar_time is numerator*ticks*4/denominator. A 3/4 bar at 480 ticks gives 1440, so 3
            // eighth-triplet groups are built.
            num1 = bar_time/ticks;//分等分八分音符
            // This is the only count among the triplets whose group spacing equals ticks, so the
            // grid gets one eighth-triplet group per quarter of the bar.
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight3;
                int start = ticks * i;
                //八分音符开始时间点

                //放在后面用
                float singletimes = (ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // Sixteenth triplet groups: one per half quarter of the bar. A 4/4 bar at 480 ticks
            // gives 1920/240 = 8 groups.
            num1 = bar_time / (int)(0.5f * ticks);//8等分16分音符
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen3;
                int start = (int)((0.5f) * ticks * i);
                //16分音符开始时间点
                float singletimes = (0.5f * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);

            }

            // (int)(0.25f*ticks) is 0 for ticks below 4, and the integer division then throws
            // DivideByZeroException. At 480 the divisor is 120, giving 16 groups for a 4/4 bar.
            num1 = bar_time/(int)(0.25f*ticks);//16等分32分音符
            num2 = 3;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo3;
                int start = (int)((0.25f) * ticks * i);
                //32分音符开始时间点

                float singletimes = (0.25f * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            /*
 * 三连音 end-------------------
 */

            /*
            *  五连音 start-------------------
            */

            num1 = 1 + bar_time / (2*ticks);//3等分2/4音符
            // Groups spanning two quarters get one more than the bar's count of half notes. That
            // is 1 + 1920/960 = 3 for 4/4 at 480, and 1 + 1440/960 = 2 for 3/4.
            num2 = 5;//5等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight5;
                int start = ticks * i;
                //八分音符开始时间点

                //放在后面用
                float singletimes = (2 * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // Sixteenth quintuplets: one group per quarter of the bar.
            num1 = bar_time / ticks;//4等分的2/8音符
            num2 = 5;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen5;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }

            // Thirty-second quintuplets: one group per half quarter of the bar.
            num1 = bar_time / (int)(0.5f*ticks);//8等分的4/16音符
            num2 = 5;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo5;
                int start = (int)((0.5f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (0.5f * ticks * 1) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes));
                lt.Add(l);
            }


            /*
 *  五连音 end-------------------
 */

            /*
*  七连音 start-------------------
*/

            num1 = 1 + bar_time / (2*ticks);//3等分2/4音符
            // Uses the same 1 + bar_time/(2*ticks) count as the eighth quintuplets.
            num2 = 7;//7等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight7;
                int start = ticks * i;
                //八分音符开始时间点

                float singletimes = ((2f * ticks * 1) / num2);
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = bar_time / ticks;//4等分的2/8音符

            num2 = 7;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen7;
                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (1f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            num1 = bar_time / (int)(0.5f * ticks);//8等分的4/16音符
            num2 = 7;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo7;
                int start = (int)((0.5f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (0.5f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }
            /*
*  七连音 end-------------------
*/

            /*
*  九连音 start-------------------
*/

            num1 = 1;//1等分2/4音符

            // One eighth nonuplet group regardless of bar length, as in the fixed grid.
            num2 = 9;//9等分
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Eight9;
                int start = ticks * i;
                //八分音符开始时间点

                float singletimes = (4f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            // Uses the same count rule as the other two-quarter groups, which gives 3 for a 4/4
            // bar at 480.
            num1 = 1 + bar_time / (2 * ticks);//3等分的2/8音符
            num2 = 9;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Sixteen9;

                int start = ticks * i;
                //四分音符开始时间点

                float singletimes = (2f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            // For a 4/4 bar at 480 ticks, every count in this overload matches the fixed grid, so
            // both overloads build identical lists for that metre. A 3/4 bar gives fewer groups of
            // most kinds.
            num1 = bar_time / ticks;//8等分的4/16音符
            num2 = 9;
            for (int i = 0; i < num1; i++)
            {
                LY_Ticks l = new LY_Ticks();
                l.notetype = NoteType.Thirtytwo9;
                int start = (int)((1f) * ticks * i);
                //八分音符开始时间点

                //放在后面用
                float singletimes = (1f * ticks) / num2;
                for (int j = 0; j < num2; j++)
                    l.times.Add((int)(start + j * singletimes + 0.5f));
                lt.Add(l);
            }

            /*
*  九连音 end-------------------
*/
            return lt;
        }
        /// <summary>
        /// Fallback split used when there are no note-type events. It classifies each note by its
        /// grid position, extracts grace clusters and tuplets, fills in durations, and then
        /// produces notes and rests.
        /// </summary>
        private void SplitHandFoot(List<MidiNote> notelist, 
            List<Note> normal_hands, List<List<Note>> legato_hands, List<List<Note>> yy_hands,
            List<Note> normal_foots, List<List<Note>> legato_foots, List<List<Note>> yy_foots)
        {
            // handnote and footnote hold the same MidiNote objects as notelist, not copies. The
            // Notetype values set below therefore also land on midinotes.
            List<MidiNote> handnote = new List<MidiNote>();
            List<MidiNote> footnote = new List<MidiNote>();
            // These lists collect clones with bar, numerator and Quarterid set. The duration, note
            // and rest passes work only on them.
            List<MidiNote> tmp_normal_hands = new List<MidiNote>();
            List<MidiNote> tmp_normal_foots = new List<MidiNote>();
            foreach (MidiNote n in notelist)
            {
                // Notes with drum numbers 36 and 44 go to the foot list. All others go to the hand
                // list, keeping file order.
                if (n.Number == (int)DrumType.BaseDrum || n.Number == (int)DrumType.Pedal_Hihat)
                {
                    footnote.Add(n);
                }
                else//分到右手，将左右手贴紧，不能有空隙
                {
                    handnote.Add(n);
                }
            }

            #region 将note对应上处理后的节拍类型
            // The checks run in a fixed order: first the 1/8-quarter grid, then grace, then the
            // bar-sized LY_Ticks grid. Example at 480: a note at bar start + 160 fails 160 % 60.
            // If the next note is at least 30 ticks later, it matches an LY_Ticks point at 160 and
            // is marked 0.
            foreach (MidiNote handnote1 in handnote)
            {
                // Notetype 0 marks a note that sits on the 32nd grid or on a tuplet grid. -2 marks
                // a grace or off-grid note, which is excluded from later passes.
                if (ReturnNoteTypeinNormal(handnote1, out_ticks))
                    handnote1.Notetype = 0;
                else if (ReturnNoteTypeInYiYin(handnote, handnote1))
                {
                    handnote1.Notetype = -2;
                }
                else if (ReturnIsLYNoteType(initLY_Ticks(handnote1.Numerator*out_ticks*4/handnote1.Denominator,out_ticks), handnote1) != NoteType.NullNote)
                    handnote1.Notetype = 0;
                else
                    handnote1.Notetype = -2;
            }
            // Feet are classified by the same rules, but against the foot list only, so a hand
            // note never makes a foot note a grace note.
            foreach (MidiNote footnote1 in footnote)
            {
                if (ReturnNoteTypeinNormal(footnote1, out_ticks))
                {
                    footnote1.Notetype = 0;
                }
                else if (ReturnNoteTypeInYiYin(footnote, footnote1))
                {
                    footnote1.Notetype = -2;
                }
                else if (ReturnIsLYNoteType(initLY_Ticks(footnote1.Numerator*out_ticks*4/footnote1.Denominator,out_ticks), footnote1)!=NoteType.NullNote)
                    footnote1.Notetype = 0;
                else
                    footnote1.Notetype = -2;
            }
            #endregion

            #region 处理YY音符
            // Grace clusters must be extracted before the dictionaries are built, since
            // ChangeMidinote2Dic skips -2 notes.
            AnalysisYYNotes(handnote, YY_Hands, out_ticks);
            AnalysisYYNotes(footnote, YY_Foots, out_ticks);
            #endregion

            // Tick-keyed views of the notes that are not grace notes. The CorrectLegato_* checks
            // find neighbours in these views by dictionary order.
            Dictionary<int, List<MidiNote>> handnotekvp = new Dictionary<int, List<MidiNote>>();
            Dictionary<int, List<MidiNote>> footnotekvp = new Dictionary<int, List<MidiNote>>();

            ChangeMidinote2Dic(handnote, handnotekvp);
            ChangeMidinote2Dic(footnote, footnotekvp);
            #region 处理连音收音，把hand和footnote里的连音和收音音符分离出来，连音和收音组合类别根据是intick中的LY_Ticks类
            // last_time holds the tick of the last hand note that ran tuplet detection.
            int last_time = -1;
            foreach (MidiNote n in handnote)
            {
                // Only notes still at Notetype 0 are examined.
                if (n.Notetype != 0)
                    continue;
                
                // The bar's start tick, which anchors every grid offset below.
                int bartime = Get_Bar(n.Barid).StartTime;

                // Notes sharing a start tick with the previous note are copied straight through.
                // Only the first note at a tick runs tuplet detection.
                if(n.StartTime == last_time)
                {
                    MidiNote m = n.Clone();
                    m.Numerator = n.Numerator;
                    m.Barid = n.Barid;
                    // Quarterid is recomputed with out_ticks, so it counts quarters even in
                    // 8-based bars, where InitBars counted eighth units.
                    m.Quarterid = Get_quarterid(m.StartTime, bartime, out_ticks);

                    tmp_normal_hands.Add(m);

                    continue;
                }
                // From here on, the note is the first one examined at its tick.
                last_time = n.StartTime;
                // legato_type ends as the kind of the last group examined. When the loop breaks on
                // acceptance, that is the accepting kind, and it is read only in that case.
                NoteType legato_type = NoteType.NullNote;
                bool islegato = false;
                // The grid is rebuilt for each detected note from that note's own numerator and
                // denominator. A 3/4 bar gives bar_time 1440 at 480 ticks.
                List<LY_Ticks> tmp_lt =  initLY_Ticks(n.Numerator*out_ticks*4/n.Denominator,out_ticks);
                // The bar-specific grid replaces the field lt, because CorrectLegato_* iterate lt
                // rather than the list passed in.
                lt = tmp_lt;
                // Kinds are tried in grid order. islegato is overwritten at each matching point,
                // and the loop stops at the first group that leaves it true.
                foreach (LY_Ticks l1 in tmp_lt)
                {
                    legato_type = l1.notetype;
                    foreach (int i in l1.times)
                    {
                        // A note triggers a tuplet check only when it lands exactly on one of the
                        // grid offsets from its bar start.
                        if (bartime + i == n.StartTime)
                        {
                            // Each CorrectLegato_* call appends the group it accepts to
                            // legato_hands, so the new group is always the last element.
                            switch (l1.notetype)
                            {
                                case NoteType.Quarter3:
                                    islegato = CorrectLegato_Quarter3(handnotekvp, legato_hands,
                                    l1, n,out_ticks); break;
                                case NoteType.Eight3:
                                    islegato = CorrectLegato_Eight3(handnotekvp, legato_hands,
                                    l1, n, out_ticks); break;
                                case NoteType.Sixteen3:
                                    islegato = CorrectLegato_Sixteen3(handnotekvp, legato_hands,
                                    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo3:
                                    islegato = CorrectLegato_Thirtytwo3(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Eight5:
                                    islegato = CorrectLegato_Eight5(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen5:
                                    islegato = CorrectLegato_Sixteen5(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo5:
                                    islegato = CorrectLegato_Thirtytwo5(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Eight7:
                                    islegato = CorrectLegato_Eight7(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen7:
                                    islegato = CorrectLegato_Sixteen7(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo7:
                                    islegato = CorrectLegato_Thirtytwo7(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Eight9:
                                    islegato = CorrectLegato_Eight9(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen9:
                                    islegato = CorrectLegato_Sixteen9(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo9:
                                    islegato = CorrectLegato_Thirtytwo9(handnotekvp, legato_hands,
    l1, n, out_ticks); break;
                            }
                        }
                    }
                    // The first tuplet kind that accepts the note wins. In 8-based bars the
                    // per-note ticks are halved, and matching source notes get the tuplet type as
                    // their Notetype, so the duration pass treats them differently.
                    if (islegato == true)
                    {
                        List<Note> tmp = legato_hands[legato_hands.Count - 1];
                        foreach (Note t in tmp)
                        {
                            Bar b = Get_Bar(t.Bar_id);
                            if (b.Denominator == 8)
                                t.Quarternote = t.Quarternote / 2;

                            // Source notes on the group's ticks take the tuplet type and are no
                            // longer 0. The outer loop therefore skips them when it reaches them.
                            foreach (MidiNote n1 in handnote)
                            {
                                if (n1.StartTime == t.Starttime)
                                {
                                    n1.Notetype = (int)t.Type;
                                }
                            }
                        }
                        // Only the first accepting kind counts, and later kinds are not checked.
                        break;
                    }
                }
                if(islegato == true)
                {
                    List<Note> tmp = legato_hands[legato_hands.Count - 1];
                    foreach (Note t in tmp)
                    {
                        // Every member, rest points included, starts as a clone of the note that
                        // triggered detection. Only the fields set in the next lines differ.
                        MidiNote tmpn = n.Clone();
                        // A nonzero tuplet type makes AnalysisNotes skip these clones, so they
                        // never receive a plain NoteType.
                        tmpn.Notetype = (int)t.Type;
                        // Each member takes the tick of its grid point, whether a real note or a
                        // rest filler stood there.
                        tmpn.StartTime = t.Starttime;
                        tmpn.Numerator = n.Numerator;
                        // Duration is overloaded here to carry the tuplet NoteType value rather
                        // than a tick length.
                        tmpn.Duration = (int)legato_type;
                        // Number -2 marks these as tuplet members. The duration pass skips
                        // reassigning their duration at beat ends, and RestsymbolinBack reads
                        // their Duration.
                        tmpn.Number = -2;
                        // Quarterid is derived from the member's own tick, so a group crossing a
                        // beat boundary spreads its members over two beats.
                        tmpn.Quarterid = Get_quarterid(tmpn.StartTime, bartime, out_ticks);
                        tmpn.Barid = n.Barid;
                        tmp_normal_hands.Add(tmpn);
                    }
                }
                else
                {
                    // No group accepted the note: it passes through as a plain clone, provided it
                    // is still classified 0.
                    if(n.Notetype == 0)
                    {
                        MidiNote m = n.Clone();
                        m.Numerator = n.Numerator;
                        m.Barid = n.Barid;
                        m.Quarterid = Get_quarterid(m.StartTime, bartime, out_ticks);
                        tmp_normal_hands.Add(m);
                    }
                }

            }

            //把足拍上的连音和收音分离出来
            last_time = -1;
            foreach (MidiNote n in footnote)
            {
                // Foot notes skip grace-marked and already-grouped notes, as the hand loop does.
                if (n.Notetype != 0)
                    continue;
                // Unlike the hand loop, feet have no same-tick shortcut. Every foot note runs
                // tuplet detection.
                last_time = n.StartTime;
                int bartime = Get_Bar(n.Barid).StartTime;

                bool islegato = false;
                NoteType legato_type = NoteType.NullNote;
                List<LY_Ticks> tmp_lt = initLY_Ticks(n.Numerator * out_ticks * 4 / n.Denominator, out_ticks);
                // As on the hand side, the field lt is replaced so that the CorrectLegato_*
                // methods see this bar's grid.
                lt = tmp_lt;
                foreach (LY_Ticks l1 in tmp_lt)
                {
                    legato_type = l1.notetype;
                    foreach (int i in l1.times)
                    {
                        if (bartime + i == n.StartTime)
                        {
                            switch (l1.notetype)
                            {
                                case NoteType.Quarter3:
                                    islegato = CorrectLegato_Quarter3(footnotekvp, legato_foots,
                                    l1, n, out_ticks); break;
                                case NoteType.Eight3:
                                    islegato = CorrectLegato_Eight3(footnotekvp, legato_foots,
                                    l1, n, out_ticks); break;
                                case NoteType.Sixteen3:
                                    islegato = CorrectLegato_Sixteen3(footnotekvp, legato_foots,
                                    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo3:
                                    islegato = CorrectLegato_Thirtytwo3(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Eight5:
                                    islegato = CorrectLegato_Eight5(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen5:
                                    islegato = CorrectLegato_Sixteen5(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo5:
                                    islegato = CorrectLegato_Thirtytwo5(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Eight7:
                                    islegato = CorrectLegato_Eight7(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen7:
                                    islegato = CorrectLegato_Sixteen7(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo7:
                                    islegato = CorrectLegato_Thirtytwo7(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Eight9:
                                    islegato = CorrectLegato_Eight9(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Sixteen9:
                                    islegato = CorrectLegato_Sixteen9(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                                case NoteType.Thirtytwo9:
                                    islegato = CorrectLegato_Thirtytwo9(footnotekvp, legato_foots,
    l1, n, out_ticks); break;
                            }
                        }
                    }
                    // The first accepting kind wins, and source foot notes on the group's ticks
                    // take the tuplet type.
                    if (islegato == true)
                    {
                        List<Note> tmp = legato_foots[legato_foots.Count - 1];
                        foreach (Note t in tmp)
                        {
                            Bar b = Get_Bar(t.Bar_id);
                            if (b.Denominator == 8)
                                t.Quarternote = t.Quarternote / 2;
                            foreach (MidiNote n1 in footnote)
                            {
                                if (n1.StartTime == t.Starttime)
                                {
                                    n1.Notetype = (int)t.Type;
                                }
                            }
                        }
                        break;
                    }
                }
                if (islegato == true)
                {
                    List<Note> tmp = legato_foots[legato_foots.Count - 1];
                    foreach (Note t in tmp)
                    {
                        // Foot members are built from the triggering foot note exactly as hand
                        // members are.
                        MidiNote tmpn = n.Clone();
                        tmpn.Notetype = (int)t.Type;
                        tmpn.StartTime = t.Starttime;
                        tmpn.Numerator = n.Numerator;
                        tmpn.Barid = n.Barid;
                        tmpn.Number = -2;
                        tmpn.Duration = (int)legato_type;
                        tmpn.Quarterid = Get_quarterid(tmpn.StartTime, bartime, out_ticks);
                        tmp_normal_foots.Add(tmpn);
                    }
                }
                else
                {
                    if(n.Notetype == 0)
                    {
                        MidiNote m = n.Clone();
                        m.Numerator = n.Numerator;
                        m.Barid = n.Barid;
                        m.Quarterid = Get_quarterid(m.StartTime, bartime, out_ticks);
                        tmp_normal_foots.Add(m);
                    }
                }

            }
            #endregion



            //处理duration
            foreach (MidiNote n in tmp_normal_hands)
            {
                // Every collected hand note gets a Duration in ticks according to its bar's metre.
                // Notes in bars with any other denominator keep the Duration they were copied
                // with.
                Bar b = Get_Bar(n.Barid);
                if (b.Denominator == 4)
                {
                    //不带连音收音的音符duration计算
                    MidiNote next_note = GetNextMidiNote(tmp_normal_hands, n);
                    // In 4-based bars, a note's length runs to the next note when both are in the
                    // same beat. Otherwise it runs to the end of its beat.
                    if (next_note != null && n.Barid == next_note.Barid &&
                        n.Quarterid == next_note.Quarterid)
                    {
                        // Example at 480: notes at bar+0 and bar+240 in the same beat give the
                        // first one 240.
                        n.Duration = next_note.StartTime - n.StartTime;
                        // A gap of 420 ticks is forced to 240. This value is tied to a 480-tick
                        // quarter.
                        if(n.Duration == 420)//处理间奏问题
                        {
                            n.Duration = 240;
                        }
                    }
                    else
                    {

                        // Tuplet members that end their beat keep the value stored in Duration.
                        // Members followed by a note in the same beat received the tick gap in the
                        // branch above instead.
                        if (n.Number == -2)
                            continue;
                        // The beat end is bar start plus Quarterid quarters, because Quarterid is
                        // 1-based. A note at bar+120 in beat 1 at 480 ticks lasts 480-120 = 360.
                        n.Duration = b.StartTime + n.Quarterid * out_ticks - n.StartTime;
                    }
                }
                else if(b.Denominator == 8)
                {
                    //不带连音收音的音符duration计算
                    int ebq1 = 0,ebq2 = 0;
                    // For 8-based bars, notes are grouped by Get8id's dotted-beat windows, and a
                    // note lasts until the next note in the same window or until the window ends.
                    int qid1 = Get8id(b, n, ref ebq1);
                    //当前音符八分音符
                    MidiNote next_note = GetNextMidiNote(tmp_normal_hands, n);
                    // For the last note, next_note is null, so the note always runs to the end of
                    // its window.
                    int qid2 = Get8id(b, next_note, ref ebq2);
                    if (next_note != null && n.Barid == next_note.Barid &&
                        qid1 == qid2)
                    {

                        n.Duration = next_note.StartTime - n.StartTime;

                    }
                    else
                    {
                        
                        // ebq1 is the end tick of the note's window. Example for 6/8 at 480:
                        // windows are 720 wide, so a note at bar+480 with no later note in its
                        // window lasts 720-480 = 240.
                        n.Duration = ebq1 - n.StartTime;
                    }

                    // Durations that match no plain length are checked against a 600-tick case and
                    // shortened to end at the next eighth-unit boundary.
                    if(ReturnNormalNoteType(n.Duration, b.Quarternote*2) == NoteType.NullNote)
                    {
                        //处理间奏后的修改
                        if(n.Duration == 600)
                        {
                            // b.Quarternote*2 above is a full quarter, because InitBars halved it
                            // for 8-based bars. Example: a note at bar+120 whose window ends at
                            // 720 has 600 ticks, or 1.25 quarters. It then gets q = 120/240+1 = 1
                            // and Duration 240-120 = 120.
                            int q = Get_quarterid(n.StartTime, b.StartTime, b.Quarternote);
                            n.Duration = b.StartTime + q * b.Quarternote - n.StartTime;
                        }
                    }


                }
            }

            // Feet follow the same duration rules as hands, applied to the foot clones.
            foreach (MidiNote n in tmp_normal_foots)
            {
                Bar b = Get_Bar(n.Barid);
                if (b.Denominator == 4)
                {
                    //不带连音收音的音符duration计算
                    MidiNote next_note = GetNextMidiNote(tmp_normal_foots, n);
                    if (next_note != null && n.Barid == next_note.Barid &&
                        n.Quarterid == next_note.Quarterid)
                    {
                        n.Duration = next_note.StartTime - n.StartTime;
                        if (n.Duration == 420)//处理间奏问题
                        {
                            n.Duration = 240;
                        }
                    }
                    else
                    {
                        if (n.Number == -2)
                            continue;
                        n.Duration = b.StartTime + n.Quarterid * out_ticks - n.StartTime;
                    }
                }
                else if (b.Denominator == 8)
                {
                    //不带连音收音的音符duration计算
                    int ebq1 = 0,ebq2 = 0 ;
                    int qid1 = Get8id(b, n, ref ebq1);
                    //当前音符八分音符
                    MidiNote next_note = GetNextMidiNote(tmp_normal_foots, n);
                    // A missing next note gives id 0 here as well, so the note runs to its window
                    // end.
                    int qid2 = Get8id(b, next_note, ref ebq2);

                    if (next_note != null && n.Barid == next_note.Barid &&
                        qid1 == qid2)
                    {

                        n.Duration = next_note.StartTime - n.StartTime;

                    }
                    else
                    {
                        
                        n.Duration = ebq1 - n.StartTime;
                    }

                    if (ReturnNormalNoteType(n.Duration, b.Quarternote*2) == NoteType.NullNote)
                    {
                        //处理间奏后的修改
                        if (n.Duration == 600)
                        {
                            int q = Get_quarterid(n.StartTime, b.StartTime, b.Quarternote);
                            n.Duration = b.StartTime + q * b.Quarternote - n.StartTime;
                        }
                    }
                }
            }
            

            //整理出带normaltype的节拍了
            AnalysisNotes(tmp_normal_hands, normal_hands, out_ticks);
            AnalysisNotes(tmp_normal_foots, normal_foots, out_ticks);
            // The rest ids -1 for hands and -2 for feet are passed as typeid, which
            // AnalysisRestsymbol does not read.
            AnalysisRestsymbol(tmp_normal_hands, handnotekvp, Normal_Hands_Restsymbol, out_ticks, -1);
            AnalysisRestsymbol(tmp_normal_foots, footnotekvp, Normal_Foots_Restsymbol, out_ticks, -2);
            //在休止符栏输出有正式音符栏对应的有限休止符
            RestsymbolinBack(tmp_normal_hands,tmp_normal_foots);
        }
        /// <summary>
        /// 根据指法进行重新拍号拆分处理
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="normal_hands"></param>
        /// <param name="legato_hands"></param>
        /// <param name="yy_hands"></param>
        /// <param name="normal_foots"></param>
        /// <param name="legato_foots"></param>
        /// <param name="yy_foots"></param>
        private void SplitHandFootV2(Dictionary<int, List<List<int>>> notelist,
            List<Note> normal_hands, List<List<Note>> legato_hands, List<List<Note>> yy_hands,
            List<Note> normal_foots, List<List<Note>> legato_foots, List<List<Note>> yy_foots)
        {
            //处理一个连音拍最多2个拍内的连音
            int lyscol = 0,yscol = 0;
            // The tuplet and grace accumulators persist across start ticks. A group gathers
            // consecutive entries until its fixed size is reached, so entries of one group must
            // arrive contiguously.
            List<Note> lyscol_notelist = null;
            // The tuplet and grace accumulators start empty. A tuplet or grace group still open
            // when the loop ends is never added to any output list.
            List<Note> yscol_notelist = null;
            // Ticks are visited in the dictionary's enumeration order, and entries within a tick
            // in list order. Groups close purely by counting entries, not by checking ticks.
            foreach (KeyValuePair<int, List<List<int>>> kvp in notelist)
            {
                int st = kvp.Key;
                foreach (List<int> tmpl in kvp.Value)
                {
                    // tmp holds the NoteType stored for tuplet entries, and it starts as the
                    // enum's 0 value.
                    NoteType tmp = 0;
                    // tmpl[1] is the NoteType code, and codes outside the listed cases add
                    // nothing.
                    switch(tmpl[1])
                    {
                        // Codes 0 to 10 are plain note lengths and are routed by drum number.
                        case (int)NoteType.WholeNote:
                        case (int)NoteType.HalfNote:
                        case (int)NoteType.QuarterNote:
                        case (int)NoteType.QuarterDotNote:
                        case (int)NoteType.QuarterDotDotNote:
                        case (int)NoteType.EightNote:
                        case (int)NoteType.EightDotNote:
                        case (int)NoteType.EightDotDotNote:
                        case (int)NoteType.SixteenNote:
                        case (int)NoteType.SixteenDotNote:
                        case (int)NoteType.ThirtytwoNote:

                            // The constructor gets tmpl[0] as the number, tmpl[2] in the position
                            // slot, tmpl[3] as bar id, tmpl[4] as numerator and tmpl[8]*2 in the
                            // ticks slot. tmpl[6] and tmpl[7] go where other calls pass
                            // Leftorright and Velocity, and tmpl[5] is the last argument. The
                            // Absolutetime slot receives 0.
                            if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)//足拍
                                normal_foots.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8]*2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            else
                                normal_hands.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            break;
                        case (int)NoteType.YiyinNote:
                            // A 45 entry opens a new list only when yscol is 0. While a 46 to 48
                            // group is open, the entry is appended to that group's list.
                            if (yscol == 0)
                                yscol_notelist = new List<Note>();
                            
                            yscol_notelist.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            // Code 45 adds the current list on every entry without resetting, so
                            // repeated 45s add the same list again.
                            if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                yy_foots.Add(yscol_notelist);
                            else
                                YY_Hands.Add(yscol_notelist);
                            break;
                        // yscol is shared by codes 46, 47 and 48, so entries with different codes
                        // count toward the same open group.
                        case (int)NoteType.YiyinNote2:
                            if (yscol == 0)
                                yscol_notelist = new List<Note>();
                            yscol++;
                            yscol_notelist.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            // Codes 46, 47 and 48 close a grace group after 2, 3 and 4 entries
                            // respectively. Drums 36 and 44 send them to the foot output.
                            if (yscol == 2)
                            {
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    yy_foots.Add(yscol_notelist);
                                else
                                    YY_Hands.Add(yscol_notelist);
                                // Resetting the counter makes the next grace entry open a new
                                // list, while the closed list stays referenced by the output.
                                yscol = 0;
                            }
                            break;
                        case (int)NoteType.YiyinNote3:
                            if (yscol == 0)
                                yscol_notelist = new List<Note>();
                            yscol++;
                            yscol_notelist.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            // A 47 entry closes the group once the shared counter reaches 3.
                            if (yscol == 3)
                            {
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    yy_foots.Add(yscol_notelist);
                                else
                                    YY_Hands.Add(yscol_notelist);
                                yscol = 0;
                            }
                            break;
                        case (int)NoteType.YiyinNote4:
                            if (yscol == 0)
                                yscol_notelist = new List<Note>();
                            yscol++;
                            yscol_notelist.Add(new Note(tmpl[0], (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            // A 48 entry closes the group once the shared counter reaches 4.
                            if (yscol == 4)
                            {
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    yy_foots.Add(yscol_notelist);
                                else
                                    YY_Hands.Add(yscol_notelist);
                                yscol = 0;
                            }
                            break;
                        // Codes 33 to 44 are rest types. Drums 36 and 44 send them to the foot rest
                        // list.
                        case (int)NoteType.NullWholeNote:
                        case (int)NoteType.NullHalfNote:
                        case (int)NoteType.NullQuarterNote:
                        case (int)NoteType.NullEightNote:
                        case (int)NoteType.NullEightDotNote:
                        case (int)NoteType.NullEightDotDotNote:
                        case (int)NoteType.NullSixteenNote:
                        case (int)NoteType.NullSixteenDotNote:
                        case (int)NoteType.NullThirtytwoNote:
                        case (int)NoteType.NullThirtytwoDotNote:
                        case (int)NoteType.NullQuarterDotNote:
                        case (int)NoteType.NullQuarterDotDotNote:
                            // Rest entries get number -1 whatever tmpl[0] holds, but tmpl[0] still
                            // picks the hand or foot rest list.
                            if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                Normal_Foots_Restsymbol.Add(new Note(-1, (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            else
                                Normal_Hands_Restsymbol.Add(new Note(-1, (NoteType)tmpl[1], st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            break;
                        #region 将两合音符转换为准确lytype
                        case (int)NoteType.Quarter3:
                        case (int)NoteType.Eight3:
                        case (int)NoteType.Sixteen3:
                        case (int)NoteType.Thirtytwo3:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // lyscol is shared by every tuplet case. A group closes when the count
                            // reaches the size handled by the case of the closing entry.
                            lyscol++;
                            // tmp starts as the entry's tuplet type. Entries with drum number 0
                            // are stored under the matching rest type instead, so their slot in
                            // the group is kept.
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Quarter3:
                                        tmp = NoteType.NullQuarterNote;
                                        break;
                                    case (int)NoteType.Sixteen3:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight3:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo3:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            // Triplet codes 11 to 14 close a group after 3 entries. Later ranges
                            // close after 5, 6, 7, 9 and 11 entries.
                            if (lyscol == 3)
                            {
                                foreach(Note n in lyscol_notelist)
                                {
                                    // Noteid 0 becomes -1, the rest marker used elsewhere in this
                                    // class.
                                    if(n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                // Drums 36 and 44 send a finished tuplet to the feet list. The
                                // last entry's drum picks the destination.
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                // After a group closes, the next tuplet entry of any kind opens a
                                // new list.
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight5:
                        case (int)NoteType.Sixteen5:
                        case (int)NoteType.Thirtytwo5:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Quintuplet entries go through the same steps and close the group
                            // after five.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen5:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight5:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo5:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 5)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight6:
                        case (int)NoteType.Sixteen6:
                        case (int)NoteType.Thirtytwo6:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Sextuplet codes close after six entries. This split path handles
                            // them, while the initLY_Ticks grids have no six-way groups.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen6:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight6:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo6:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 6)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight7:
                        case (int)NoteType.Sixteen7:
                        case (int)NoteType.Thirtytwo7:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Septuplet entries close the group after seven.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen7:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight7:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo7:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 7)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight9:
                        case (int)NoteType.Sixteen9:
                        case (int)NoteType.Thirtytwo9:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Nine-way entries close the group after nine.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen9:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight9:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo9:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 9)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight10:
                        case (int)NoteType.Sixteen10:
                        case (int)NoteType.Thirtytwo10:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Ten-way entries close the group after ten, and the grids have no
                            // ten-way groups either.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen10:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight10:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo10:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 10)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        case (int)NoteType.Eight11:
                        case (int)NoteType.Sixteen11:
                        case (int)NoteType.Thirtytwo11:
                            #region 连音
                            //开辟新链表
                            if (lyscol == 0)
                                lyscol_notelist = new List<Note>();
                            // Eleven-way entries close the group after eleven.
                            lyscol++;
                            tmp = (NoteType)tmpl[1];
                            //处理nullnote,让他们暂时变为音符对应类型
                            if (tmpl[0] == 0)
                            {
                                switch (tmpl[1])
                                {
                                    case (int)NoteType.Sixteen11:
                                        tmp = NoteType.NullSixteenNote;
                                        break;
                                    case (int)NoteType.Eight11:
                                        tmp = NoteType.NullEightNote;
                                        break;
                                    case (int)NoteType.Thirtytwo11:
                                        tmp = NoteType.NullThirtytwoNote;
                                        break;
                                }
                            }
                            lyscol_notelist.Add(new Note(tmpl[0], tmp, st, tmpl[2], tmpl[3], tmpl[4], tmpl[8] * 2, 0, tmpl[6], tmpl[7], tmpl[5]));
                            if (lyscol == 11)
                            {
                                foreach (Note n in lyscol_notelist)
                                {
                                    if (n.Noteid == 0)
                                    {
                                        n.Noteid = -1;
                                    }
                                }
                                if (tmpl[0] == (int)DrumType.BaseDrum || tmpl[0] == (int)DrumType.Pedal_Hihat)
                                    Legato_Foots.Add(lyscol_notelist);
                                else
                                    Legato_Hands.Add(lyscol_notelist);
                                lyscol = 0;
                            }
                            #endregion
                            break;
                        #endregion
                    }
                }
                
            }
        }

        /// <summary>
        /// 拍号处理，返回对应拍的先后顺序
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        private int Get8id(Bar bar,MidiNote note,ref int etime)
        {
            // A null note returns 0, so a missing next note never matches a real window id, which
            // start at 1.
            if (note == null)
                return 0;
            int s_startTime = 0;//拍开始时间
            int e_startTime = 0;//拍结束时间


            s_startTime = bar.StartTime;
            // The bar length is Numerator times the bar's Quarternote, so for 8-based bars it
            // counts eighth units. 6/8 at 480 gives 1440.
            e_startTime = s_startTime + bar.Numerator * bar.Quarternote;

            int oy = 0;
            //先计算他的八分之3被分为3份，分为6份
            if (bar.Denominator == 8)//每份的大小
            {
                // In 8-based bars, windows are three eighth units wide, so 6/8 with 240-tick units
                // gives 720-tick halves. The loop still runs Numerator times, and the extra
                // windows past the bar never match.
                oy = (e_startTime - s_startTime) * 3 / bar.Numerator;
            }
            else//如果本身是4分拍，
            {
                // In 4-based bars each window is one beat. For 4/4 at 480 the windows are 480
                // wide, and a note at bar+700 gets id 2 with etime bar+960.
                oy = (e_startTime - s_startTime) / bar.Numerator;
            }
                

            for (int i = 0; i < bar.Numerator; i++)
            {
                // Windows are half-open, from start inclusive to end exclusive, so a note exactly
                // on a boundary belongs to the later window.
                if (note.StartTime >= s_startTime + i * oy && note.StartTime < s_startTime + (i + 1) * oy)
                {
                    // etime receives the end tick of the matched window. It is left unchanged when
                    // nothing matches.
                    etime = s_startTime + (i + 1) * oy;
                    // Ids are 1-based, so that 0 can mean that no window matched.
                    return i+1;
                }

            }
            return 0;
        }

        /// <summary>
        /// Looks up a window by a bare tick instead of a note. A tick outside every scanned window
        /// returns 0 and leaves etime as passed in.
        /// </summary>
        private int Get8idbytime(Bar bar,int stime,ref int etime)
        {
            int s_startTime = 0;//拍开始时间
            int e_startTime = 0;//拍结束时间


            s_startTime = bar.StartTime;
            e_startTime = s_startTime + bar.Numerator * bar.Quarternote;

            int oy = 0;
            int opz = 0;
            //先计算他的八分之3被分为3份，分为6份
            if (bar.Denominator == 8)//每份的大小
            {
                oy = (e_startTime - s_startTime) * 3 / bar.Numerator;
                // Unlike Get8id, only Numerator/3 windows are scanned for 8-based bars, so 6/8
                // yields ids 1 and 2.
                opz = bar.Numerator/3;
            }
            else//如果本身是4分拍，
            {
                oy = (e_startTime - s_startTime) / bar.Numerator;
                // 4-based bars scan one window per beat.
                opz = bar.Numerator;
            }


            for (int i = 0; i < opz; i++)
            {
                if (stime >= s_startTime + i * oy && stime < s_startTime + (i + 1) * oy)
                {
                    etime = s_startTime + (i + 1) * oy;
                    return i + 1;
                }

            }
            return 0;
        }
        /// <summary>
        /// 在休止符栏中加休止符到补满拍号，用于乐谱导出
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="foot"></param>
        private void RestsymbolinBack(List<MidiNote> hand, List<MidiNote> foot)
        {
            // Per-beat gap filling: after each hand or foot note, a rest is added for any space
            // before the next note in the same beat or before the beat's end.
            foreach(Bar b in Bars)
            {
                // Beats are stepped by the bar's Quarternote, so 8-based bars are scanned in
                // eighth units.
                for(int i = 0;i < b.Numerator;i++)
                {
                    //节拍的起始时间和结束时间
                    int st = b.StartTime + i * b.Quarternote;
                    //节拍结束时间
                    int et = st + b.Quarternote;

                    // Hand notes whose tick lies in the half-open range from st to et form this
                    // beat's list, in input order.
                    List<MidiNote> tmpl = new List<MidiNote>();
                    foreach(MidiNote n in hand)
                    {
                        if (n.StartTime >= st && n.StartTime < et)
                            tmpl.Add(n);
                    }
                    if(tmpl.Count>0)
                    {
                        for(int j = 0;j < tmpl.Count;j++)
                        {
                            MidiNote n = tmpl[j];

                            if (n.Notetype == -2)
                                continue;

                            // By this point Notetype holds the note's length in ticks, as set by
                            // AnalysisNotes.
                            int n_duration = n.Notetype;
                           
                            // Tuplet members were skipped by AnalysisNotes, so their Notetype
                            // still holds the tuplet's NoteType value set in SplitHandFoot, and
                            // that value is used as a length here. A plain note whose duration
                            // matched no plain length has 0.
                            double n_restsymbol = 0;
                            //查找下一个音符起止时间
                            int next_start = 0;
                            // Example at 480: the last note of a beat at tick 960 with length 240
                            // gets next_start 1440 and a 240-tick gap. That is 0.5 quarters, so a
                            // NullEightNote rest starts at 1200.
                            if (j+1 >= tmpl.Count)
                            {
                                // The beat end is computed from absolute ticks modulo Quarternote,
                                // which assumes every bar starts on a multiple of Quarternote.
                                next_start = b.Quarternote * (n.StartTime / b.Quarternote + 1);
                                n_restsymbol = next_start - (n_duration + n.StartTime);
                            }
                            else
                            {
                                // Otherwise the gap runs from this note's end to the next note in
                                // the same beat.
                                n_restsymbol = tmpl[j + 1].StartTime - n.StartTime - n_duration;
                            }
                            if(n_restsymbol !=0)
                            {
                                // The gap is converted to quarter units using out_ticks. Gaps that
                                // are not a listed fraction yield NullNote.
                                Note nt = new Note(-1, GetNullNoteTypeByticks(n_restsymbol / Out_Ticks),
                                    n_duration+n.StartTime, -1, b.Bar_id, b.Numerator, out_ticks, 0, 0, 0, 4);
                                // The rest has number -1 and starts where the note ends. It is
                                // appended after the fillers AnalysisRestsymbol already added, so
                                // the list holds those fillers first and these gap rests after
                                // them.
                                Normal_Hands_Restsymbol.Add(nt);
                            }
                        }
                    }

                    tmpl.Clear();
                    // The foot pass repeats the same per-beat walk over the foot notes.
                    foreach (MidiNote n in foot)
                    {
                        if (n.StartTime >= st && n.StartTime < et)
                            tmpl.Add(n);
                    }
                    if (tmpl.Count > 0)
                    {
                        for (int j = 0; j < tmpl.Count; j++)
                        {
                            MidiNote n = tmpl[j];

                            if (n.Notetype == -2)
                                continue;

                            int n_duration = n.Notetype;
                            // On the foot side, tuplet members (Number -2) use Duration, which
                            // holds the tuplet type value. The hand side does not make this
                            // switch.
                            if (n.Number == -2)
                            {
                                n_duration = n.Duration;
                            }

                            double n_restsymbol = 0;
                            
                            int next_start = 0;
                            if (j + 1 >= tmpl.Count)
                            {
                                next_start = b.Quarternote * (n.StartTime / b.Quarternote + 1);
                                n_restsymbol = next_start - (n_duration + n.StartTime);
                               
                            }
                            else
                            {
                                n_restsymbol = tmpl[j + 1].StartTime - n.StartTime - n_duration;
                            }


                            if (n_restsymbol != 0)
                            {
                                Note nt = new Note(-1, GetNullNoteTypeByticks(n_restsymbol / Out_Ticks),
                                    n_duration + n.StartTime, -1, b.Bar_id, b.Numerator, out_ticks, 0, 0, 0, 4);
                                // Foot gap rests go to the foot rest list, with the same fields as
                                // the hand ones.
                                Normal_Foots_Restsymbol.Add(nt);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether the quarter-triplet grid y, anchored at nownote's bar, should be treated
        /// as a triplet. Each case depends on which of the three grid points have notes and on the
        /// spacing to the neighbours. On acceptance, the group is appended to legato_note, with
        /// rests at empty points.
        /// </summary>
        private bool CorrectLegato_Quarter3(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // The bar's numerator and id come from the note that triggered detection, and the rest
            // members reuse them.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;

            // Iterates the field lt, so it must already hold the grid that lyticks came from.
            // Compare selects that same group.
            foreach (LY_Ticks y in lt)
            {
                // Only the grid group equal to lyticks is examined. The other entries of lt leave
                // retbool unchanged.
                if (y.Compare(lyticks))
                {
                    //==注意被替换了的不能够重新==
                    //如果当前拍号前后两个拍号都都是null的话直接重组
                    //重组为时间为：开始时间+2/3四分音符时间，开始时间+4/3四分音符时间，结束时间
                    if (dic_midinote.ContainsKey(y.times[1]+bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        // The first note at each grid tick stands for that point.
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n3 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);
                        // All three points filled: the group is accepted when Compare reports the
                        // notes just before and after the middle point as the outer points,
                        // meaning nothing lies between them.
                        if (n1.Compare(n5) && (n3.Compare(n4)))
                        {
                            retbool = true;
                        }
                    }
                    //如果只有四分音符时间1和3，则可以使用，，这时候要看4分音符时间2的地方时ticks长的一半还是三分一
                    else if (dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        //10 正
                        //假如是[10,12]那么直接连音就可以
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);

                        //如果是[10,12][0]这种情况就不行
                        if((n1.Compare(n5)&&(n4==null)))
                        {
                            // The two-of-three case can only set false, so these points with the
                            // third one empty are never accepted as a quarter triplet.
                            retbool = false;
                        }
                        //假如是[10],0,[12]那么当12后面的音符距离12不小于4/3四分音符时间时就不行
                        else if (n1.Compare(n5) && (n4.StartTime - n2.StartTime >= 4 * ticks / 3))
                        {
                           // The same adjacency with the next note at least 4*ticks/3 later (640
                           // at 480) also gives false.
                           retbool = false;
                        }
                    }
                    //如果只有四分音符时间2和3，则可以使用，，这时候要看4分音符时间1的地方时ticks长的一半还是三分一
                    else if (!dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {

                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Middle and last points filled: the group is accepted when the last point
                        // follows the middle directly and either no note precedes the middle or
                        // the previous one lies more than 2*ticks/3 (320 at 480) before it.
                        if ((n2.Compare(n4)&&(n5==null)))
                        {
                            retbool = true;
                        }
                        else if (n2.Compare(n4) && (n1.StartTime - n5.StartTime > 2 * ticks / 3))
                        {
                            retbool = true;
                            
                        }
                    }
                    //如果只有时间2，则看后面空格与前面空格是否等于0.33*ticks和正常顿笛子
                    else if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (!dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Middle point only: the next note must be at least 4*ticks/3 later (640
                        // at 480) or absent, and the previous one at least 2*ticks/3 earlier or
                        // absent, before the position test runs.
                        if (((n4 == null) || (n4.StartTime - n1.StartTime >= 4 * ticks / 3)) && ((n5 == null) || (n1.StartTime - n5.StartTime >= 2 * ticks / 3)))
                        {
                            // The beat end is computed as (Barid-1)*numerator*ticks, which assumes
                            // every bar before this one has the same length. The middle point is
                            // accepted when it lies exactly 2*(2*ticks/3) before the end. At 480
                            // ticks that is 640.
                            int thistime = (n1.Barid-1)*numerator*ticks + (n1.Quarterid+1) * ticks;
                            int space = thistime - n1.StartTime;
                            if(space == 2 * (2 * ticks / 3))
                            {
                                retbool = true;
                            }
                        }
                    }
                    //如果t1，3，则只用看三分一
                    else if (!dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        // First and last points filled: the note after the first point must not
                        // start before the last point, so nothing lies between them.
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);

                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n5 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);

                        // 320 is 2/3 of a 480-tick quarter, written as a literal.
                        if (!n1.Compare(n4) && (n4.StartTime >= n2.StartTime) && ((n5 == null) || (n5.StartTime - n2.StartTime >= 320)))
                        {
                            retbool = true;
                        }
                    }
                    //如果只有3，则看后面空格与前面空格是否等于0.33*ticks和正常顿笛子
                    else if (dic_midinote.ContainsKey(y.times[2] + bartime))
                    {
                        // Reached with only the last point filled. A note only on the first point
                        // matches no branch, so retbool stays false.
                        MidiNote n1 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // A next note closer than 2*ticks/3, or a previous note closer than
                        // 4*ticks/3, rejects the group. Both of those branches are empty and leave
                        // retbool false.
                        if ((n4 != null) && (n4.StartTime - n1.StartTime < 2 * ticks / 3))
                        {
                            //正常一顿
                            
                        }
                        else if((n5 != null) && (n1.StartTime - n5.StartTime < 4 * ticks / 3))
                        {
                            //正常一顿
                            
                        }
                        else
                        {
                            // Otherwise the note must sit exactly 2*ticks/3 before a beat boundary
                            // taken from Quarterid. This case uses Quarterid itself, where the
                            // middle-only case uses Quarterid+1.
                            int thistime = (n1.Barid - 1) * numerator*ticks + n1.Quarterid * ticks;
                            int space = thistime - n1.StartTime;
                            if (space == 2 * ticks / 3)
                            {
                                retbool = true;
                            }
                        }

                    }
                    
                }
                // retbool can only become true inside the matching group, so this block runs for
                // that group and then breaks.
                if (retbool == true)
                {

                    // The group is rebuilt point by point in grid order. That order is the order
                    // the caller later reads members in.
                    List<Note> notes = new List<Note>();
                    
                    // For each grid point, every note found at that tick becomes a member. Empty
                    // points become rests with Noteid -2 and the rest type matching the tuplet.
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                // arr_pos is the zero-based beat index across bars, assuming a
                                // constant numerator.
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                // Each member takes the grid's tuplet type, its own tick, velocity
                                // and side, and the ticks argument as passed in.
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4);
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);
                            int thistime = b1.StartTime + i;

                            // An empty grid point becomes a rest with number -2 at bar start plus
                            // the offset. This method passes that tick in the Absolutetime slot,
                            // where the other CorrectLegato methods pass 0.
                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks,
                               thistime, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    // The caller reads this last element to mark the source notes and build
                    // clones.
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        /// <summary>
        /// 纯正的连音获取，需要对收音进行操作
        /// </summary>
        /// <param name="dic_midinote"></param>
        /// <param name="legato_note"></param>
        /// <param name="lyticks"></param>
        private bool CorrectLegato_Eight3(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, 
            MidiNote nownote, int ticks)
        {
            // Same structure as CorrectLegato_Quarter3, with thresholds scaled to a group that
            // spans one quarter.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    //==注意被替换了的不能够重新==
                    //如果当前拍号前后两个拍号都都是null的话直接重组
                    //重组为时间为：开始时间+2/3四分音符时间，开始时间+4/3四分音符时间，结束时间
                    if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n3 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);
                        // The note after the last point must have a different Quarterid than that
                        // point. An eighth triplet therefore cannot run straight into more notes
                        // of the same beat.
                        MidiNote out_nextn3 = Get_Next_MidiNote_From_Dic(dic_midinote, n3);
                        
                        if (out_nextn3 != null)
                        {
                            //不能在同一小节
                            if (n1.Compare(n5) && (n3.Compare(n4)) && !(out_nextn3.Quarterid == n3.Quarterid))
                            {
                                retbool = true;
                            }
                            else
                            {
                                retbool = false;
                            }
                        }
                        else
                        {
                            // With no note after the last point, only the adjacency test applies.
                            if (n1.Compare(n5) && (n3.Compare(n4)))
                            {
                                retbool = true;
                            }
                        }
                    }
                    //如果只有八分音符时间1和2，则可以使用，，这时候要看4分音符时间2的地方时ticks长的一半还是三分一
                    else if (dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {

                        //01 正
                        //假如是[10,12]那么直接连音就可以
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);
                        // First and middle points with nothing after them: accepted here, unlike
                        // in the quarter version.
                        if ((n1.Compare(n5) && (n4 == null)))
                        {
                            retbool = true;  

                        }
                        //假如是[10],0,[12]那么当12后面的音符距离1不能小于2/3四分音符时间
                        else if (n1.Compare(n5) && (n4.StartTime - n2.StartTime >= 2 * ticks / 3))
                        {
                            // Otherwise the next note must be at least 2*ticks/3 (320 at 480)
                            // after the middle point.
                            retbool = true;
                        }
                    }
                    //如果只有八分音符时间2和3，则可以使用，，这时候要看4分音符时间1的地方时ticks长的一半还是三分一
                    else if (!dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {

                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Middle and last points: accepted when nothing precedes the middle, or
                        // when the previous note lies more than ticks/3 (160 at 480) before it.
                        if ((n2.Compare(n4) && (n5 == null)))
                        {
                            retbool = true;
                        }
                        else if (n2.Compare(n4) && (n1.StartTime - n5.StartTime > ticks / 3))
                        {
                            retbool = true;

                        }
                    }
                    //如果只有时间1，则看后面空格与12相比是否等于1/3顿
                    else if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (!dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Middle point only: the next note must be at least 320 later and the
                        // previous one at least 160 earlier at 480, or absent.
                        if (((n4 == null) || (n4.StartTime - n1.StartTime >= 2 * ticks / 3)) && ((n5 == null) || (n1.StartTime - n5.StartTime >= ticks / 3)))
                        {
                            int thistime = (n1.Barid - 1) * numerator * ticks + n1.Quarterid * ticks;
                            int space = thistime - n1.StartTime;
                            // Example: in beat 1 of bar 1 at 480, thistime is 480. A middle note
                            // at 160 leaves 320 = 2*ticks/3, so it is accepted.
                            if (space == 2 * ticks / 3)
                            {
                                retbool = true;
                            }
                        }
                    }
                    //如果t1，3，则只用看1/3
                    else if (!dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        // First and last points: the note right after the first point must be the
                        // one on the last point.
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);

                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];

                        //20 21都满足
                        //20 22不满足
                        //或20 23不满足
                        //00 21和20 21能连音，之前还有00 02，只能顿笛子
                        //00,20 
                        //20 21，20 22，20 23满足
                        if (n4.Compare(n2))
                        {
                            MidiNote pre = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);
                            MidiNote next = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                            retbool = true;
                            if (pre != null)
                            {
                                // For a group with its middle point empty, the group is rejected
                                // if a neighbour before or after falls in the same beat as the
                                // current note.
                                if(pre.Quarterid == nownote.Quarterid)
                                {
                                    retbool = false;
                                }
                            }
                            if (next != null)
                            {
                                if (next.Quarterid == nownote.Quarterid)
                                {
                                    retbool = false;
                                }
                            }
                        }
                    }
                    else if (dic_midinote.ContainsKey(y.times[2] + bartime))
                    {
                        // Last point only.
                        MidiNote n1 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);


                        // A next note within ticks/3 or a previous note within 2*ticks/3 leaves
                        // retbool false, and both of those branches are empty.
                        if ((n4 != null) && (n4.StartTime - n1.StartTime < ticks / 3))
                        {
                            //正常一顿
                           
                        }

                        else if ((n5 != null) && (n1.StartTime - n5.StartTime < 2 * ticks / 3))
                        {
                            //正常一顿
                           
                        }
                        else
                        {
                            // A note only on the last point is accepted when its neighbours are
                            // far enough away, with no further position check.
                            retbool = true;
                        }
                    }

                }
                if (retbool == true)
                {
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos, 
                                    n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                    n.Leftorright, n.Velocity, 4);
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);
                            int thistime = b1.StartTime + i;

                            // Rests for empty points use number -2 and Absolutetime 0.
                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                               0, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Sixteen3(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Same structure again, with thresholds for a group that spans half a quarter.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    //==注意被替换了的不能够重新==
                    //如果当前拍号前后两个拍号都都是null的话直接重组
                    //重组为时间为：开始时间+2/3四分音符时间，开始时间+4/3四分音符时间，结束时间
                    if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n3 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);

                        // All three points: adjacency test only, with no check on the following
                        // note.
                        if (n1.Compare(n5) && (n3.Compare(n4)))
                        {
                            retbool = true;

                        }
                    }
                    //如果只有四分音符时间1和2，则可以使用，，这时候要看4分音符时间2的地方时ticks长的一半还是三分一
                    else if (dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n2);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n2);

                        if ((n1.Compare(n5) && (n4 == null)))
                        {
                            retbool = true;
                        }
                        //假如是[10],0,[12]那么当12后面的音符距离12小于1/3四分音符时间时就不行
                        else if (n1.Compare(n5) && (n4.StartTime - n2.StartTime >= ticks / 3))
                        {
                            // The next note must be at least ticks/3 (160 at 480) after the middle
                            // point.
                            retbool = true;
                        }
                    }
                    //如果只有四分音符时间2和3，则可以使用，，这时候要看4分音符时间1的地方时ticks长的一半还是三分一
                    else if (!dic_midinote.ContainsKey(y.times[0] + bartime)
                        && (dic_midinote.ContainsKey(y.times[1] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        if ((n2.Compare(n4) && (n5 == null)))
                        {
                            retbool = true;
                        }
                        //假如是[10],0,[12]那么当12与10的距离小于1/6四分音符时间时就不行，应正常顿笛
                        else if (n2.Compare(n4) && (n1.StartTime - n5.StartTime > ticks / 6))
                        {
                            // The previous note must lie more than ticks/6 (80 at 480) before the
                            // middle point.
                            retbool = true;

                        }
                    }
                    //如果只有时间2，则看后面空格与10相比是否等于0.5/(3.0*2)四分音符时间
                    else if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (!dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[1] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        if (((n4 == null) || (n4.StartTime - n1.StartTime >= ticks / 3)) && ((n5 == null) || (n1.StartTime - n5.StartTime >= ticks / 6)))
                        {
                            int thistime = (n1.Barid - 1) * numerator * ticks + n1.Quarterid * ticks;
                            int space = thistime - n1.StartTime;
                            // Example at 480: a group at bar+0 has its middle at 80, and with the
                            // beat end at 480 the space is 400. That is over 80, so it is
                            // accepted; any space above 80 passes, not only exactly ticks/3.
                            if (space == ticks / 3)
                            {
                                retbool = true;
                            }
                            else if (space > 80)
                            {
                                retbool = true;
                            }
                        }
                    }
                    //如果t1，3，则只用看四分1/2
                    else if (!dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        MidiNote n1 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);

                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];

                        // First and last points, with the next note after the first on the last
                        // point.
                        if (n4.Compare(n2))
                        {
                            retbool = true;

                        }
                    }
                    //如果只有3，则看后面空格与前面空格
                    else if (dic_midinote.ContainsKey(y.times[2] + bartime))
                    {
                        MidiNote n1 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Rejected when the next note is within ticks/6 (80) or the previous
                        // within ticks/3 (160) at 480.
                        if ((n4 != null) && (n4.StartTime - n1.StartTime < ticks / 6))
                        {
                            //正常一顿
                            

                        }
                        else if ((n5 != null) && (n1.StartTime - n5.StartTime < ticks / 3))
                        {
                            //正常一顿
                            

                        }
                        else
                        {
                            retbool = true;
                        }

                    }

                }
                if (retbool == true)
                {
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);
                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0, 
                                barid, numerator,  ticks, 
                                0, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Thirtytwo3(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Thirty-second triplets use the loosest tests of the triplet checks.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    //==注意被替换了的不能够重新==
                    //如果当前拍号前后两个拍号都都是null的话直接重组
                    //重组为时间为：开始时间+2/3四分音符时间，开始时间+4/3四分音符时间，结束时间
                    if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && ((dic_midinote.ContainsKey(y.times[0] + bartime)) || (dic_midinote.ContainsKey(y.times[2] + bartime))))
                    {
                        // A middle point paired with an outer point is accepted without neighbour
                        // checks. Together with the next branch, every group whose middle point
                        // holds a note is accepted.
                        retbool = true;

                    }
                    //如果只有0.33，0.66则可以使用，，
                    else if (dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (!dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (!dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        retbool = true;
                    }
                    //如果t2，3，则看2/3四分音符
                    else if (!dic_midinote.ContainsKey(y.times[1] + bartime)
                        && (dic_midinote.ContainsKey(y.times[0] + bartime))
                        && (dic_midinote.ContainsKey(y.times[2] + bartime)))
                    {
                        // First and last points only: the note after the first must be the one on
                        // the last point.
                        MidiNote n11 = dic_midinote[y.times[0] + bartime][0];
                        MidiNote n1 = Get_Next_MidiNote_From_Dic(dic_midinote, n11);

                        MidiNote n2 = dic_midinote[y.times[2] + bartime][0];

                        if (n1.Compare(n2))
                        {
                            retbool = true;

                        }
                    }
                    //如果只有3，则看后面空格
                    else if (dic_midinote.ContainsKey(y.times[2] + bartime))
                    {
                        //1/3和1/6
                        MidiNote n1 = dic_midinote[y.times[2] + bartime][0];
                        MidiNote n4 = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        MidiNote n5 = Get_Pre_MidiNote_From_Dic(dic_midinote, n1);

                        // Last point only: a next note within ticks/12 (40 at 480) or a previous
                        // note within ticks/6 (80) rejects it.
                        if ((n4 != null) && (n4.StartTime - n1.StartTime < ticks / 12))
                        {
                            //正常一顿
                           

                        }
                        else if ((n5 != null) && (n1.StartTime - n5.StartTime < ticks / 6))
                        {
                            //正常一顿
                            

                        }
                        else
                        {
                            retbool = true;
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {

                            Bar b1 = Get_Bar(barid);
                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0, 
                                barid, numerator,  ticks, 
                                0, 0, 0, 4); 
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Eight5(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Shared check for quintuplets: find the first two occupied points after index 0, then
            // test that they are adjacent and evenly spaced.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    // Index 0 is skipped. The first two occupied later points must be consecutive
                    // notes, with their gap a whole multiple of the quintuplet step. With 480
                    // ticks the step is 192.
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                    }
                    // With fewer than two occupied points after index 0, retbool stays false, even
                    // when the triggering note sits at index 0.
                    if (count >= 2)
                    {
                        // nn is the next tick after n1 in the dictionary, so the test fails if any
                        // note lies between the two points.
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            int ticksoy = (int)(2.0 * ticks / 5.0);
                            // Example at 480: the step is 192. Notes at offsets 192 and 576 give a
                            // 384 gap, a multiple of 192, so the group is accepted even though the
                            // point at 384 is empty.
                            if (cha % ticksoy == 0)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4);
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                                0, 0, 0, 4);
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Sixteen5(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Sixteenth quintuplets use the same exact modulo test as CorrectLegato_Eight5.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is ticks/5, which is 96 at 480.
                            int ticksoy = (int)(ticks / 5.0);
                            if (cha % ticksoy == 0)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator, ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks,
                                0, 0, 0, 4);
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Thirtytwo5(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Thirty-second quintuplets use the same exact test.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is ticks/10, which is 48 at 480.
                            int ticksoy = (int)(ticks / 10.0);
                            if (cha % ticksoy == 0)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, 
                                        n.Absolutetime,
                                        n.Leftorright, n.Velocity,  4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                               0, 0, 0, 4); 
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Eight7(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Septuplet check: the same search for the first two occupied points after index 0,
            // but the spacing may differ from a whole number of steps by at most 1 tick.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        // count2 counts the grid steps from the first found point up to the
                        // second. The gap must be within 1 tick of that many steps, which
                        // tolerates the rounded seven- and nine-tuplet offsets.
                        if (count >= 1 && count < 2)
                            count2++;
                        

                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // Example at 480: the step is (int)(960/7) = 137. Notes at grid points
                            // 137 and 411 give count2 = 2 and a gap of 274 = 2*137, so the group
                            // is accepted.
                            int ticksoy = (int)(2.0 * ticks / 7.0);
                            if (Math.Abs(cha - ticksoy* count2) < 2)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator, ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                                0, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Sixteen7(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Sixteenth septuplets use the same tolerance test.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        if (count >= 1 && count < 2)
                            count2++;
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is 68 at 480. Grid points 69 and 137 differ by 68 with
                            // count2 equal to 1, which is within tolerance.
                            int ticksoy = (int)( ticks / 7.0);
                            if (Math.Abs(cha - ticksoy * count2) < 2 )
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator+n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                                0, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Thirtytwo7(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Thirty-second septuplets use the same tolerance test.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        if (count >= 1 && count < 2)
                            count2++;
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is (int)(ticks/14), which is 34 at 480.
                            int ticksoy = (int)(ticks / 14.0);
                            if (Math.Abs(cha - ticksoy * count2) < 2)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4);
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 =new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                                0, 0, 0, 4);

                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }
            return retbool;
        }
        private bool CorrectLegato_Eight9(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Nonuplet checks use the same tolerance test as the septuplets.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        if (count >= 1 && count < 2)
                            count2++;
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is (int)(4*ticks/9), which is 213 at 480. Grid points 213
                            // and 427 differ by 214, within the 1-tick tolerance.
                            int ticksoy = (int)(4.0 * ticks / 9.0);
                            if (Math.Abs(cha - ticksoy * count2) < 2)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator,  ticks,n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks,
                                0, 0, 0, 4);
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Sixteen9(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Sixteenth nonuplets use the same tolerance test.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        if (count >= 1 && count < 2)
                            count2++;
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is 106 at 480, because ticks/9*2 is 106.67 truncated.
                            int ticksoy = (int)(ticks / 9.0 * 2.0);
                            if (Math.Abs(cha - ticksoy * count2) < 2)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator, ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4);
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks,
                                0, 0, 0, 4);
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }
        private bool CorrectLegato_Thirtytwo9(
            Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks,
            MidiNote nownote, int ticks)
        {
            // Thirty-second nonuplets use the same tolerance test.
            int numerator = nownote.Numerator;//拍子分子
            int barid = nownote.Barid;
            Bar b = Get_Bar(barid);
            int bartime = b.StartTime;
            bool retbool = false;
            foreach (LY_Ticks y in lt)
            {
                if (y.Compare(lyticks))
                {
                    MidiNote n1 = null;
                    MidiNote n2 = null;
                    int count = 0;
                    int count2 = 0;
                    for (int i = 1; i < y.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 0)
                        {
                            n1 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        else if (dic_midinote.ContainsKey(y.times[i] + bartime) && count == 1)
                        {
                            n2 = dic_midinote[y.times[i] + bartime][0];
                            count++;
                        }
                        if (count >= 1 && count < 2)
                            count2++;
                    }
                    if (count >= 2)
                    {
                        MidiNote nn = Get_Next_MidiNote_From_Dic(dic_midinote, n1);
                        if (nn.Compare(n2))
                        {
                            int cha = n2.StartTime - n1.StartTime;
                            // The step is 53 at 480, from 53.33 truncated.
                            int ticksoy = (int)(ticks / 9.0);
                            if (Math.Abs(cha - ticksoy * count2) < 2)
                            {
                                retbool = true;
                            }
                        }
                    }
                }
                if (retbool == true)
                {
                    
                    List<Note> notes = new List<Note>();
                    foreach (int i in y.times)
                    {
                        if (dic_midinote.ContainsKey(i + bartime))
                        {
                            List<MidiNote> notelist = dic_midinote[i + bartime];
                            foreach (MidiNote n in notelist)
                            {
                                int arr_pos = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                                Note n1 = new Note(n.Number, y.notetype, n.StartTime, arr_pos,
                                        n.Barid, n.Numerator, ticks, n.Absolutetime,
                                        n.Leftorright, n.Velocity, 4); 
                                notes.Add(n1);
                            }
                        }
                        //如果连音连到补足的拍了，就用补足的拍
                        else
                        {
                            Bar b1 = Get_Bar(barid);

                            int thistime = b1.StartTime + i;

                            Note n1 = new Note(-2, Get_Legtao_NullType(y.notetype), thistime, 0,
                                barid, numerator, ticks, 
                                0, 0, 0, 4);
                            notes.Add(n1);
                        }
                    }
                    legato_note.Add(notes);
                    break;
                }
            }

            return retbool;
        }


        /// <summary>
        /// 将节奏线起始时间边界的节拍换成拍分
        /// 顿笛子时用
        /// </summary>
        private void InitBars()
        {
            //这样写会因为losenote而无法读取某个拍

            #region 查找所有有用的节拍类型
            List<Bar> tmpBars = new List<Bar>();
            // numofbars counts bars from 1 up to the last original note's Barid, so that note must
            // carry the highest bar id.
            double numofbars = 0;
            // The bar count comes from the Barid of the last original note. A file with no drum
            // notes has no bars.
            numofbars = Original_notes.Count == 0 ? 0 : Original_notes[Original_notes.Count - 1].Barid;

            for (int i = 0; i < numofbars; i++)
            {
                Bar b = new Bar();
                b.Bar_id = i + 1;//从1开始
                // Only bars that contain at least one original note are built here, taking metre
                // and tempo from their first note.
                MidiNote note = GetMidiNoteInBar(Original_notes, b.Bar_id);

                if (note != null)
                {
                    b.Numerator = note.Numerator;
                    b.Denominator = note.Denominator;
                    b.Tempo = note.Tempo;
                    // Bars in x/8 time count in eighth-note units, so one beat is half a quarter
                    // note's ticks.
                    if (b.Denominator == 8)
                        b.Quarternote = out_ticks / 2;
                    else
                        b.Quarternote = out_ticks;
                    tmpBars.Add(b);
                }
            }
           
            #endregion

            #region 补全节拍类型
            /******也可能会丢失小节信息，在Midifile.cs中找到原因1 end*****/
            /*********由于lostnote而需要补添小节信息，重新获得：tmpBars开始********/
            int barnum = tmpBars.Count;

            for (int i = 0; i < barnum; i++)
            {
                if (i == 0)
                {
                    if (tmpBars[i].Bar_id == 1)
                    {
                        //正常启动的情况，上面第一个音符被用过
                    }
                    else
                    {
                        // Bars before the first bar that has notes are synthesised. They copy its
                        // metre and tempo, so the bar ids stay contiguous from 1.
                        for (int j = 1; j < tmpBars[i].Bar_id; j++)
                        {
                            Bar b = new Bar();
                            // Filler ids run from 1 up to just before the first real bar, so bar
                            // ids stay contiguous.
                            b.Bar_id = j;
                            b.Denominator = tmpBars[i].Denominator;
                            b.Numerator = tmpBars[i].Numerator;
                            b.Quarternote = tmpBars[i].Quarternote;
                            b.Tempo = tmpBars[i].Tempo;
                            // The start times set here are provisional, and the passes below
                            // replace them.
                            b.StartTime = (j - 1) * (tmpBars[i].Quarternote) * (tmpBars[i].Numerator);
                            Bars.Add(b);
                        }
                    }
                }
                else
                {
                    // Gaps between bars that have notes are filled with copies of the earlier
                    // bar's metre. This keeps Get_Bar lookups by id from returning null.
                    if (tmpBars[i].Bar_id - tmpBars[i - 1].Bar_id > 1)
                    {
                        for (int j = tmpBars[i - 1].Bar_id + 1; j < tmpBars[i].Bar_id; j++)
                        {
                            Bar b = new Bar();
                            b.Bar_id = j;
                            b.Denominator = tmpBars[i - 1].Denominator;
                            b.Numerator = tmpBars[i - 1].Numerator;
                            b.Quarternote = tmpBars[i - 1].Quarternote;
                            b.Tempo = tmpBars[i - 1].Tempo;
                            b.StartTime = (j - 1) * (tmpBars[i - 1].Quarternote) * (tmpBars[i - 1].Numerator);
                            Bars.Add(b);
                        }

                    }
                }

                // The real bar is added after any filler bars, so Bars stays ordered by id.
                Bars.Add(tmpBars[i]);
            }
            /*********由于lostnote而需要补添小节信息，重新获得：tmpBars结束********/

            #endregion

            #region 初始化Bars状态
            //重量级函数
            int time = 0;
            // n and d start at -1, so the first bar is always flagged as a time-signature change.
            int n = -1;
            int d = -1;
            for (int i = 0; i < Bars.Count; i++)
            {

                // numerator and denominator reset to 0 for each bar. A bar that no time signature
                // covers keeps 0/0, and with Numerator 0 it adds nothing to time, so the next bar
                // starts at the same tick.
                int numerator = 0;
                int denominator = 0;
                #region 判断是哪个拍号
                for (int j = 0; j < Original_Time.Count; j++)
                {
                    // Each time signature covers ticks from its own start up to the next
                    // signature's start. Because of the "Count - 1" bound, the last signature is
                    // never used as an upper limit, so the one before it stays open-ended. The
                    // sentinel 9999999999 is wider than int, which is why next_t is a long.
                    int next_time = j + 1;
                    long next_t = 9999999999;
                    int this_t = Original_Time[j].Starttime;
                    if (next_time < Original_Time.Count - 1)
                    {
                        next_t = Original_Time[next_time].Starttime;
                    }
                    if (time >= this_t && time < next_t)
                    {
                        // The metre in force at the bar's start replaces the Numerator and
                        // Denominator taken from the bar's first note. Quarternote and Tempo keep
                        // the note-based values.
                        numerator = Original_Time[j].Numerator;
                        denominator = Original_Time[j].Denominator;
                    }

                }
                #endregion
                Bars[i].StartTime = time;
                Bars[i].Numerator = numerator;
                Bars[i].Denominator = denominator;
                if (numerator != n || denominator != d)
                {
                    // Changetimesigl marks each bar whose metre differs from the previous bar's.
                    Bars[i].Changetimesigl = true;
                    n = numerator;
                    d = denominator;
                }
                // Bar start times accumulate as numerator times the per-beat ticks. With 480 ticks
                // per quarter, a 4/4 bar advances 1920 ticks. A 6/8 bar uses Quarternote 240, so
                // it advances 6*240 = 1440.
                time += numerator * Bars[i].Quarternote;


            }
            // This second pass recomputes every StartTime from the final Numerator and
            // Quarternote. It overwrites the values written in the loop above, so later code sees
            // only these.
            int time1 = 0;
            foreach (Bar b in Bars)
            {
                b.StartTime = time1;
                time1 += b.Numerator * b.Quarternote;
            }
            /*********由于lostnote而需要修正每个音符所对应的小节，重新获得：
            MidiNote note.Quarterid，MidiNote note.Barid开始********/
            int start_num = -1;
            int qinum = 0;
            // Quarterid is recomputed from the note's offset inside its bar, using that bar's
            // Quarternote. In 8-based bars it therefore counts eighth units.
            foreach (MidiNote note in Original_notes)
            {
                // Get_Bar must find the note's bar. A Barid missing from Bars returns null, and
                // the next line then throws.
                Bar b = Get_Bar(note.Barid);
                int currenttime = note.StartTime - b.StartTime;
                // Quarterid is 1-based inside the bar. With 480 ticks per beat, a note 700 ticks
                // into the bar gets 1 + 700/480 = 2.
                note.Quarterid = 1 + currenttime / b.Quarternote;
                // Qnum increases on every note whether or not the beat changed, so it ends up as a
                // running count of notes.
                if (note.Quarterid == start_num)
                {
                  
                    qinum++;
                }
                else
                {
                    start_num = note.Quarterid;
                    qinum++;
                }
                note.Qnum = qinum;
            }
            /*********由于lostnote而需要修正每个音符所对应的小节，重新获得：
            MidiNote note.Quarterid，MidiNote note.Barid结束********/
            #endregion
        }
        /// <summary>
        /// Accepts notes whose offset from their beat start is a multiple of ticks/8 (60 at 480).
        /// ticks below 8 would divide by zero.
        /// </summary>
        private bool ReturnNoteTypeinNormal(MidiNote note,int ticks)
        {
            // The beat start is built from ticks, while Quarterid came from the bar's Quarternote.
            // Example at 480: a note at bar+660 has Quarterid 2 and lies 180 into its beat; 180 %
            // 60 is 0, so it is accepted.
            int bartime = Get_Bar(note.Barid).StartTime+(note.Quarterid-1) * ticks;
            int needtime = note.StartTime - bartime;
            int ticks2quat = ticks / 8;
            if (needtime % ticks2quat == 0)
                return true;

            return false;
        }
        /// <summary>
        /// 审查该音符是否为正常音符，只查找1280等正常分类
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        private bool ReturnRealNormalNote(List<MidiNote> notelist, MidiNote note, int ticks)
        {
            int end_bartime = Get_Bar(note.Barid).StartTime + note.Quarterid * ticks;
            int tmp2 = end_bartime - note.StartTime;//音符至尾的长度

            MidiNote next = GetNextMidiNote(notelist, note);
            if (next != null)
            {
                if (! (next.Quarterid == note.Quarterid))
                {
                    //尾部四分之一符尾
                    switch (tmp2)
                    {
                        case 480:
                        case 240:
                        case 120:
                        case 60:
                        case 720:
                        case 360:
                        case 180:
                            return true;
                    }

                }
                else
                {
                    int tmp3= next.StartTime - note.StartTime;
                    switch (tmp3)
                    {
                        case 480:
                        case 240:
                        case 120:
                        case 60:
                        case 720:
                        case 360:
                        case 180:
                            return true;
                    }
                }
            }
            else
            {
                switch (tmp2)
                {
                    case 480:
                    case 240:
                    case 120:
                    case 60:
                    case 720:
                    case 360:
                    case 180:
                        return true;
                }
            }

            return false;
            
        }
        /// <summary>
        /// A note counts as a grace note when the next note starts fewer than 30 ticks later.
        /// </summary>
        private bool ReturnNoteTypeInYiYin(List<MidiNote> notelist, MidiNote note)
        {
            // GetNextMidiNote skips notes already marked -2, and classification runs in list
            // order. The answer can therefore depend on the marks set for earlier notes.
            MidiNote n = GetNextMidiNote(notelist, note);
            if (n == null)
                return false;
            if ((n.StartTime - note.StartTime) < 30)
            {
                return true;
            }
            return false;
        }

        private NoteType ReturnIsLYNoteType(MidiNote m)
        {
            NoteType type = NoteType.NullNote;
            int barstart = Get_Bar(m.Barid).StartTime;

            foreach(LY_Ticks l in lt)
            {
                foreach(int i in l.times)
                {
                    // A note matches a grid point within 2 ticks. The break leaves only the inner
                    // loop, so the last matching group in list order decides the type.
                    if(Math.Abs(m.StartTime - barstart - i)<=2)
                    {
                        type = l.notetype;
                        break;
                    }
                }
            }

            return type;
        }
        /// <summary>
        /// Uses the same matching as the overload above, over the grid passed in. SplitHandFoot
        /// only tests whether the result differs from NullNote.
        /// </summary>
        private NoteType ReturnIsLYNoteType(List<LY_Ticks> lylist, MidiNote m)
        {
            NoteType type = NoteType.NullNote;
            int barstart = Get_Bar(m.Barid).StartTime;

            foreach (LY_Ticks l in lylist)
            {
                foreach (int i in l.times)
                {
                    // Example at 480 in 4/4: a note at bar+161 lies within 2 ticks of point 160.
                    // That point appears in several kinds, and the last such kind in grid order is
                    // the one returned.
                    if (Math.Abs(m.StartTime - barstart - i) <= 2)
                    {
                        type = l.notetype;
                        break;
                    }
                }
            }

            return type;
        }
        /// <summary>
        /// Groups notes by start tick. This assumes the input is sorted, since an equal tick after
        /// a different one would hit Add and throw.
        /// </summary>
        private void ChangeMidinote2Dic(List<MidiNote>notelist,Dictionary<int ,List<MidiNote>> dic)
        {
            // last_time follows the tick of the last kept note. A -2 note at a fresh tick never
            // opens a list, but a later kept note at that same tick still can.
            int last_time = -1;
            foreach (MidiNote n in notelist)
            {
                if (n.StartTime != last_time)
                {
                    // A -2 note that starts a new tick is left out, but a -2 note sharing a tick
                    // with a kept note is added to that tick's list.
                    if (n.Notetype == -2)
                        continue;
                    List<MidiNote> l = new List<MidiNote>();
                    l.Add(n);
                    dic.Add(n.StartTime, l);
                    last_time = n.StartTime;
                }
                else
                {
                    dic[n.StartTime].Add(n);
                }
            }
            
        }
        private int GetnuminBeat(Dictionary<int, List<MidiNote>> dic,int barid,int beatid)
        {
            int retint = 0;
            foreach(List<MidiNote> l in dic.Values)
            {
                if(l[0].Barid == barid)
                {
                    if (l[0].Quarterid == beatid)
                        retint++;
                }
            }
            return retint;
        }
        private Bar Get_Bar(int bid)
        {
            // Linear search by id, returning null when no bar has the id. Callers here read the
            // result's members directly, so every Barid they pass must exist in Bars.
            foreach(Bar b in Bars)
            {
                if (b.Bar_id == bid)
                    return b;
            }
            return null;
        }
        /// <summary>
        /// 用于连音查找
        /// 根据当前字典找到下一个音符
        /// </summary>
        /// <param name="dic_note"></param>
        /// <returns></returns>
        private MidiNote Get_Next_MidiNote_From_Dic(Dictionary<int, List<MidiNote>> dic_note, MidiNote Now)
        {
            bool flag = false;
            if (Now == null)
                return null;
            // This relies on Dictionary enumeration following insertion order, which holds only
            // for dictionaries that are filled once and never have keys removed.
            foreach(List<MidiNote> l in dic_note.Values)
            {
                if(flag == true)
                {
                    // The result is the first note of the tick after the one containing Now. It is
                    // null when Now sits in the last tick or is not found.
                    return l[0];
                }
                //flag=true后的第一个就是目标
                foreach(MidiNote t in l)
                {
                    // A match is by tick and drum number only, so any note at that tick with the
                    // same number counts as Now.
                    if(t.StartTime == Now.StartTime && t.Number == Now.Number)
                        flag = true;
                }
            }
            return null;
        }
        /// <summary>
        /// 用于连音查找
        /// 根据当前字典找到上一个音符
        /// </summary>
        /// <param name="dic_note"></param>
        /// <returns></returns>
        private MidiNote Get_Pre_MidiNote_From_Dic(Dictionary<int,List<MidiNote>> dic_note,MidiNote Now)
        {
            if (Now == null)
                return null;
            bool flag = false;
            MidiNote tmp = null;
            foreach(List<MidiNote>l in dic_note.Values)
            {
                foreach(MidiNote t in l)
                {
                    if (t.StartTime == Now.StartTime && t.Number == Now.Number)
                        flag = true;

                }
                if(flag == true)
                {
                    // tmp is the first note of the previous tick, or null when Now is in the first
                    // tick.
                    return tmp;
                }
                tmp = l[0];
            }

            // Reached only when Now was not found in the dictionary.
            return null;
        }

        private int Get_quarterid(int time, int bar_start_time,int ticks)
        {
            // Example: tick bar+1000 at 480 ticks gives 1000/480 + 1 = 3.
            int cha = time - bar_start_time; 
           
            // Integer division floors toward zero, so ticks before the bar start produce 1 rather
            // than 0 or a negative value.
            return cha / ticks + 1;
        }

        /// <summary>
        /// 分析MIDI YY音符
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="outnotes"></param>
        /// <param name="ticks"></param>
        private void AnalysisYYNotes(List<MidiNote> notelist, List<List<Note>> outnotes,int ticks)
        {
            // Collects runs of grace (-2) notes that are no more than 30 ticks apart. Each run
            // closes when a gap is found, or when a regular note at the last note's tick is
            // reached.
            if (notelist.Count == 0)
                return;
            MidiNote last_n = notelist[notelist.Count - 1];
            // keep is the previous grace note, used to measure the gap to the next one.
            MidiNote keep = null;
            // keep2 is the run being gathered. Clones of it go to the output, so clearing it later
            // does not empty an emitted list.
            List<Note> keep2 = new List<Note>();
            foreach (MidiNote n in notelist)
            {
                if (n.Notetype != -2)
                {

                    if (n.StartTime == last_n.StartTime)
                    {
                        if (keep2.Count > 0)
                        {
                            List<Note> keep3 = new List<Note>();
                            foreach (Note n2 in keep2)
                            {
                                keep3.Add(n2.Clone());

                            }
                            // The first member of the run is replaced by the next regular note
                            // after it. This throws if no regular note follows.
                            MidiNote mt2 = AnalysisYMNotes(notelist, keep3[0]);
                            keep3[0] = new Note(mt2.Number, NoteType.NullNote, mt2.StartTime,
                                0, mt2.Barid, mt2.Numerator, Get_Bar(mt2.Barid).Quarternote, mt2.Absolutetime,
                                mt2.Leftorright, mt2.Velocity, 4); 
                            outnotes.Add(keep3);
                            keep2.Clear();
                        }

                    }
                }
                else
                {
                    // Example: grace notes at 1000, 1020 and 1100. 1020 joins the run, while 1100
                    // is 80 after 1020, so the run 1000 to 1020 is emitted and 1100 starts a new
                    // run.
                    if (keep == null)
                    {
                        Note n2 = new Note(n.Number, NoteType.NullNote, n.StartTime, 
                            0, n.Barid, n.Numerator, Get_Bar(n.Barid).Quarternote, n.Absolutetime,
                                n.Leftorright, n.Velocity, 4);
                        keep2.Add(n2);
                    }
                    else
                    {
                        if (n.StartTime - keep.StartTime <= 30)
                        {
                            Note n2 = new Note(n.Number, NoteType.NullNote, n.StartTime, 
                                0, n.Barid, n.Numerator, Get_Bar(n.Barid).Quarternote, n.Absolutetime,
                                n.Leftorright, n.Velocity, 4);
                            keep2.Add(n2);
                        }
                        else
                        {
                            List<Note> keep3 = new List<Note>();
                            foreach (Note n3 in keep2)
                            {

                                keep3.Add(n3.Clone());

                            }
                            MidiNote mt2 = AnalysisYMNotes(notelist, keep3[0]);
                            keep3[0] = new Note(mt2.Number, NoteType.NullNote, mt2.StartTime,
                                0, mt2.Barid, mt2.Numerator, Get_Bar(mt2.Barid).Quarternote, mt2.Absolutetime,
                                mt2.Leftorright, mt2.Velocity, 4);
                            outnotes.Add(keep3);
                            keep2.Clear();
                            Note n2 = new Note(n.Number, NoteType.NullNote, n.StartTime, 
                                0, n.Barid, n.Numerator, Get_Bar(n.Barid).Quarternote, n.Absolutetime,
                                n.Leftorright, n.Velocity, 4);
                            keep2.Add(n2);
                        }
                    }
                    // keep always moves to the latest grace note, whether or not it joined the
                    // run.
                    keep = n;
                }
            }
        }
        //根据音符查找下一个收音结束
        private MidiNote AnalysisYMNotes(List<MidiNote> notelist,Note note)
        {
            // Returns the first note after the given tick that is not a grace note, or null. It
            // relies on notelist being in tick order.
            foreach(MidiNote n in notelist)
            {
                if (n.StartTime > note.Starttime && n.Notetype != -2)
                    return n;
            }
            return null;
        }
        /// <summary>
        /// 分析MIDI节拍
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="outnotes"></param>
        /// <param name="ticks"></param>
        private void AnalysisNotes(List<MidiNote> notelist, List<Note> outnotes,int ticks)
        {
            if (notelist.Count == 0)
                return;
            foreach (MidiNote n in notelist)
            {
                // Only notes still marked 0 are converted. Tuplet members carry their tuplet type
                // and are skipped.
                if (n.Notetype != 0)
                    continue;
                
                Bar b = Get_Bar(n.Barid);
                // Example at 480: Duration 360 is 0.75 quarters, which is EightDotNote, so
                // Notetype becomes 360.
                NoteType type = ReturnNormalNoteType(n.Duration,ticks);
                // From here on, Notetype stores the length in ticks; 0 is kept when the duration
                // matches no plain length.
                n.Notetype = GetticksbyNoteType(type);
                // Default position is the beat index across bars. For 8-based bars it is replaced
                // by the dotted-beat window id.
                int tmp = (n.Barid - 1) * n.Numerator + n.Quarterid-1;
                Note nt;
                if (b.Denominator == 8)
                {
                    int tmp2=0;
                    // The window end written into tmp2 is not used. Only the window id becomes the
                    // position.
                    tmp = Get8id(b, n,ref tmp2);//八分音符一拍
                }
                // The output Note takes its bar's Quarternote, which is halved in 8-based bars.
                nt = new Note(n.Number, type, n.StartTime, tmp, n.Barid, n.Numerator, Get_Bar(n.Barid).Quarternote, n.Absolutetime,
                                n.Leftorright, n.Velocity,  4); 
                outnotes.Add(nt);
            }
        }
        /// <summary>
        /// 分析MIDI节拍
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="outnotelist"></param>
        /// <param name="ticks"></param>
        private void AnalysisRestsymbol(List<MidiNote> notelist, Dictionary<int ,List<MidiNote>>diclist, List<Note> outnotelist, int ticks,int typeid)
        {
            Dictionary<int, MidiNote> diction = new Dictionary<int, MidiNote>();
            int last_time = -1;
            foreach (MidiNote n in notelist)
            {

                // Only the first note at each tick is kept, so chords count once.
                if (last_time != n.StartTime && !diction.ContainsKey(n.StartTime))
                {
                    diction.Add(n.StartTime, n);
                    last_time = n.StartTime;
                }

            }
            // Each bar gets either one whole rest, when no note falls in it, or fillers for the
            // beats that have no note at their start tick.
            foreach (Bar b in Bars)
            {
                bool isnullbar = true;
                // diction is enumerated in insertion order, so the early break assumes the notes
                // are sorted by bar.
                foreach (MidiNote m in diction.Values)
                {
                    if (m.Barid > b.Bar_id)
                    {
                        break;
                    }
                    if (m.Barid == b.Bar_id)
                    {
                        isnullbar = false;
                        break;
                    }
                }
                if (isnullbar)
                {
                    // GetNullNoteTypeByticks(4) gives NullWholeNote whatever the bar's metre.
                    NoteType type1 = GetNullNoteTypeByticks(4);
                    // An empty bar gets one whole-bar rest placed at the middle of the bar.
                    Note n = new Note(-1, type1, b.StartTime + (int)(b.Numerator * 0.5 * b.Quarternote), -1, 
                        b.Bar_id, b.Numerator, b.Quarternote, 0, 0, 0, 4);
                    outnotelist.Add(n);
                }
                else
                {
                    //查找所有刚性元素来补满拍，
                    for (int i = 0; i < b.Numerator; i++)
                    {
                        // The beat start tick, stepped by Quarternote, so 8-based bars are walked
                        // in eighth units.
                        int ntime = b.StartTime + i * b.Quarternote;

                        if (!diction.ContainsKey(ntime))
                        {
                            // Previous and next notes are searched within this bar only.
                            MidiNote mn_pre = Get_Pre_MidiNote_By_Time(notelist, ntime, b.Bar_id);

                            MidiNote mn_next = Get_Next_MidiNote_By_Time(notelist, ntime, b.Bar_id);
                            // A rest added earlier in this bar that still covers ntime makes this
                            // beat skip, so rests do not overlap.
                            Note note_pre = Get_Pre_NullNote_By_Time(outnotelist, ntime, b.Bar_id);
                            //如果上一个音符和ntime是属于统一音符域的话就跳过
                            if (note_pre != null && note_pre.Starttime + GetticksbyNullNoteType(note_pre.Type) > ntime)
                                continue;
                            // needtime is the gap in ticks to fill from ntime. Before it is used,
                            // a previous note in this bar whose StartTime plus Duration passes
                            // ntime makes the beat skip.
                            double needtime = 0;
                            if(mn_next!=null)
                            {
                                int ehs= 0;
                                // The window ids of this beat and of the next note decide whether
                                // the gap may run all the way to that note.
                                int nehs = Get8idbytime(b, ntime, ref ehs);
                                int ehh = 0;
                                int nehh = Get8idbytime(b, mn_next.StartTime, ref ehh); 
                                // Same window: the rest fills up to the next note.
                                if(nehs == nehh)
                                    needtime = mn_next.StartTime - ntime;
                                else
                                {
                                    if(b.Denominator == 8)
                                    {
                                        // Different window in an 8-based bar: the rest fills to
                                        // the end of this window.
                                        needtime = ehs- ntime;
                                    }
                                }
                            }
                            else
                            {
                                if(b.Denominator == 8)
                                {
                                    int ehx = 0;
                                    Get8idbytime(b, ntime, ref ehx);
                                    // No later note in an 8-based bar: fill to the end of the
                                    // window here as well.
                                    needtime =ehx - ntime;
                                }
                            }

                            if (mn_pre != null && ntime < mn_pre.StartTime + mn_pre.Duration)
                                continue;
                            // typeu -1 is passed in the position slot of every rest built below.
                            int typeu = -1;

                            //判断是要哪个补位符号
                            double need2used = 0;
                            // A zero gap becomes a quarter rest. In 4-based bars, needtime is
                            // never set when the next note is outside the beat, so it falls
                            // through to this case.
                            if (needtime == 0)
                                need2used = 1;
                            else
                                need2used = needtime / ticks;
                            // Example at 480: a needtime of 240 is 0.5 quarters, which gives
                            // NullEightNote, while a needtime of 0 becomes a quarter rest.
                            NoteType u = GetNullNoteTypeByticks(need2used);
                            if (u == NoteType.NullNote)
                            {
                                // Gaps of 420 and 300 ticks split into 240+180 and 240+60 rests.
                                // These sizes assume 480 ticks per quarter.
                                if (needtime ==420)
                                {
                                    u = GetNullNoteTypeByticks(240.0 / ticks);
                                    Note n1 = new Note(-1, u, b.StartTime + i * b.Quarternote, typeu, b.Bar_id, b.Numerator, b.Quarternote,0, 0, 0, 4); 
                                    outnotelist.Add(n1);
                                   u = GetNullNoteTypeByticks(180.0 / ticks);
                                    Note n2 = new Note(-1, u, b.StartTime + i * b.Quarternote+240, typeu, b.Bar_id, b.Numerator, b.Quarternote,0, 0, 0, 4);
                                    outnotelist.Add(n2);
                                }
                                else if(needtime == 600)
                                {
                                    // A 600-tick gap is filled with a single quarter rest at the
                                    // beat start.
                                    u = GetNullNoteTypeByticks(1);
                                    Note n1 = new Note(-1, u, b.StartTime + i * b.Quarternote, typeu, b.Bar_id, b.Numerator, b.Quarternote, 0, 0, 0, 4); outnotelist.Add(n1);
                                }
                                else if (needtime == 300)
                                {
                                    u = GetNullNoteTypeByticks(240.0 / ticks);
                                    Note n1 = new Note(-1, u, b.StartTime + i * b.Quarternote, typeu, b.Bar_id, b.Numerator, b.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(n1);
                                    u = GetNullNoteTypeByticks(60.0 / ticks);
                                    Note n2 = new Note(-1, u, b.StartTime + i * b.Quarternote + 240, typeu, b.Bar_id, b.Numerator, b.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(n2);
                                }
                            }
                            else
                            {
                                // A gap with a listed length becomes one rest at the beat start.
                                Note n = new Note(-1, u, b.StartTime + i * b.Quarternote, typeu, b.Bar_id, b.Numerator, b.Quarternote,  0, 0, 0, 4);
                                outnotelist.Add(n);
                            }
                        }                            
                    }
                }
            }
        }
        /// <summary>
        /// 根据当前音符时间查询前一个音符
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private MidiNote Get_Pre_MidiNote_By_Time(List<MidiNote> notelist,int time,int b_id)
        {
            // Returns the last note of the bar before time. The break at the first note at or
            // after time assumes notelist is sorted by tick.
            MidiNote ret = null;
            foreach (MidiNote n in notelist)
            {
                if (n.Barid != b_id)
                    continue;
                if (n.StartTime < time)
                    ret = n;
                else
                    break;
            }
            return ret;
        }
        private Note Get_Pre_NullNote_By_Time(List<Note> notelist, int time, int b_id)
        {
            // Same search over rest Notes, which needs them in tick order within the bar.
            Note ret = null;
            foreach (Note n in notelist)
            {
                if (n.Bar_id != b_id)
                    continue;
                if (n.Starttime < time)
                    ret = n;
                else
                    break;
            }
            return ret;
        }
        private MidiNote Get_Next_MidiNote_By_Time(List<MidiNote> notelist, int time, int b_id)
        {
            // First note of the bar strictly after time, or null.
            MidiNote ret = null;
            foreach (MidiNote n in notelist)
            {
                if (n.Barid != b_id)
                    continue;
                if (n.StartTime > time)
                {
                    ret = n;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 在某个节拍内有没有音符
        /// </summary>
        /// <param name="tracknotes"></param>
        /// <param name="bid"></param>
        /// <returns></returns>
        private MidiNote GetMidiNoteInBar(List<MidiNote> tracknotes, int bid)
        {
            // First note whose Barid is bid, or null when the bar holds no note.
            MidiNote ret=null;
            foreach (MidiNote n in tracknotes)
            {
                if (n.Barid == bid)
                {
                    ret = n;
                    break;
                }
            }

            return ret;
        }
        private MidiNote GetNextMidiNote(List<MidiNote> tracknotes, MidiNote now)
        {

            // flag turns on at now, and the next non-grace note that Compare reports as different
            // is returned. The result is null when now is last or absent.
            bool flag = false;
            foreach (MidiNote n in tracknotes)
            {
                // Grace notes (-2) are skipped both when searching and when returning.
                if (n.Notetype == -2)
                    continue;
                if (n.Compare(now))
                {
                    flag = true;
                }
                if(flag == true && n.Compare(now) == false)
                {
                    return n;
                }
            }

            return null;
        }
        private MidiNote GetPreMidiNote(List<MidiNote> tracknotes, MidiNote now)
        {
            MidiNote ret = null;

            foreach (MidiNote n in tracknotes)
            {
                if (n.Notetype == -2)
                    continue;
                if (n.Compare(now))
                {
                    break;
                }
                ret = n;
            }
            return ret;
        }
        /** 
         * 返回连音中对应的收音产物
         **/
        private NoteType Get_Legtao_NullType(NoteType LegtaoType)
        { 
            
            // Maps a tuplet kind to the rest type of its unit: the quarter triplet to a quarter
            // rest, eighth kinds to an eighth rest, and so on. Any other value gives NullNote.
            switch(LegtaoType)
            {
                case NoteType.Quarter3://既1/3,1/3,1/3
                    return NoteType.NullQuarterNote;
                    
                case NoteType.Eight3:
                case NoteType.Eight5:
                case NoteType.Eight7:
                case NoteType.Eight9:
                case NoteType.Eight11://1/6,1/6,1/6
                    return NoteType.NullEightNote;
                case NoteType.Sixteen3:
                case NoteType.Sixteen5:
                case NoteType.Sixteen7:
                case NoteType.Sixteen9:
                case NoteType.Sixteen11:
                    return NoteType.NullSixteenNote;
                case NoteType.Thirtytwo3:
                case NoteType.Thirtytwo5:
                case NoteType.Thirtytwo7:
                case NoteType.Thirtytwo9:
                case NoteType.Thirtytwo11:
                    return NoteType.NullThirtytwoNote;
            }
            
            return NoteType.NullNote;
        }
        /// <summary>
        /// 查找连音类型
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        private bool Is_Legtao_Type(Note note)
        {
            if (note.Noteid == -2)
                return true;
            switch (note.Type)
            {
                case NoteType.Quarter3:
                case NoteType.Eight3:
                case NoteType.Sixteen3:
                case NoteType.Thirtytwo3:
                case NoteType.Eight5:
                case NoteType.Sixteen5:
                case NoteType.Thirtytwo5:
                case NoteType.Eight7:
                case NoteType.Sixteen7:
                case NoteType.Thirtytwo7:
                case NoteType.Eight9:
                case NoteType.Sixteen9:
                case NoteType.Thirtytwo9:
                case NoteType.Eight11:
                case NoteType.Sixteen11:
                case NoteType.Thirtytwo11:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 查找是根据MIDI转换MUSICXML中的ticks进行计算
        /// </summary>
        /// <returns></returns>
        private NoteType ReturnNormalNoteType(int duration, int ticks)
        {
            // Fractions with power-of-two denominators are exact in double, so integer tick counts
            // compare exactly; 180/480 is exactly 0.375.
            double tmp5 = duration;
            tmp5 /= ticks;

            if (tmp5 == 1)
                return NoteType.QuarterNote;
            else if (tmp5 == 1.5)
                return NoteType.QuarterDotNote;
            else if (tmp5 == 0.5)
                return NoteType.EightNote;
            else if (tmp5 == 0.75)
                return NoteType.EightDotNote;
            else if (tmp5 == 0.25)
                return NoteType.SixteenNote;
            else if (tmp5 == 0.375)
                return NoteType.SixteenDotNote;
            else if (tmp5 == 0.125)
                return NoteType.ThirtytwoNote;
            else if (tmp5 == 0.625)//防止精度进位
                return NoteType.ThirtytwoNote;
            else if (tmp5 == 0.875)
                return NoteType.SixteenDotNote;
            // Any other ratio, including whole and half lengths, gives NullNote.
            return NoteType.NullNote;
        }

        private NoteType GetNullNoteTypeByticks(double tics)
        {
            // The input is a length in quarter notes. 0 maps to a quarter rest, and values with no
            // listed rest, such as 3, give NullNote.
            NoteType answer = NoteType.NullNote;
            if (tics == 4)
                answer = NoteType.NullWholeNote;
            else if (tics == 2)
                answer = NoteType.NullHalfNote;
            else if (tics == 1)
                answer = NoteType.NullQuarterNote;
            else if (tics == 1.5)
                answer = NoteType.NullQuarterDotNote;
            else if (tics == 0.5)
                answer = NoteType.NullEightNote;
            else if (tics == 0.75)
                answer = NoteType.NullEightDotNote;
            else if (tics == 0.25)
                answer = NoteType.NullSixteenNote;
            else if (tics == 0.375)
                answer = NoteType.NullSixteenDotNote;
            else if (tics == 0.125)
                answer = NoteType.NullThirtytwoNote;
            else if (tics == 0)
                answer = NoteType.NullQuarterNote;
            return answer;
        }

        private int GetticksbyNoteType(NoteType notetype)
        {
            // Lengths are fractions of out_ticks. At 480 a dotted eighth is 360 and a dotted
            // sixteenth 180, and unlisted types give 0.
            int s = 0; 
            switch (notetype)
            {
                case NoteType.QuarterNote:
                    s = this.out_ticks;
                    break;
                case NoteType.QuarterDotNote:
                    s = this.out_ticks + this.out_ticks / 2; 
                    break;
                case NoteType.EightNote:
                    s =  this.out_ticks / 2;
                    break;
                case NoteType.EightDotNote:
                    s = this.out_ticks * 3 / 4;
                    break;
                case NoteType.SixteenNote:
                    s = this.out_ticks / 4;
                    break;
                case NoteType.SixteenDotNote:
                    s =  this.out_ticks  * 3/ 8;
                    break;
                case NoteType.ThirtytwoNote:
                    s = this.out_ticks / 8;
                    break;
            }

            return s;
        }

        private int GetticksbyNullNoteType(NoteType notetype)
        {
            // Rest counterpart of GetticksbyNoteType. Whole and half rests are not listed, so they
            // give 0.
            int s = 0;
            switch (notetype)
            {
                case NoteType.NullQuarterNote:
                    s = this.out_ticks;
                    break;
                case NoteType.NullQuarterDotNote:
                    s = this.out_ticks + this.out_ticks / 2;
                    break;
                case NoteType.NullEightNote:
                    s = this.out_ticks / 2;
                    break;
                case NoteType.NullEightDotNote:
                    s = this.out_ticks * 3 / 4;
                    break;
                case NoteType.NullSixteenNote:
                    s = this.out_ticks / 4;
                    break;
                case NoteType.NullSixteenDotNote:
                    s = this.out_ticks * 3 / 8;
                    break;
                case NoteType.NullThirtytwoNote:
                    s = this.out_ticks / 8;
                    break;
            }

            return s;
        }
        ///note operation
        /// <summary>
        /// 其实如果所有小节线参与运算时可以不加这个东西；
        /// 但只考虑结果时（如lostnote得到结果有分拍）是需要这个东西的
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private Note GetPreNote(List<Note> notelist, Note now)
        {
            Note temp = null;
            foreach (Note n in notelist)
            {
                if (n.Noteid == now.Noteid && n.Starttime == now.Starttime)
                {
                    break;
                }
                if (n.Starttime != now.Starttime && n.Q_id == now.Q_id)
                    temp = n;
            }
            return temp;
        }
        /// <summary>
        /// 其实如果所有小节线参与运算时可以不加这个东西；
        /// 但只考虑结果时（如lostnote得到结果有分拍）是需要这个东西的
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private Note GetNextNote(List<Note> notelist, Note now)
        {
            bool canget = false;
            foreach (Note n in notelist)
            {
                if (n.Noteid == now.Noteid && n.Starttime == now.Starttime)
                    canget = true;
                if (canget)
                {
                    if (n.Starttime != now.Starttime && n.Q_id == now.Q_id)
                    {
                        return n;
                    }
                }
            }
            return null;
        }
    }
}
