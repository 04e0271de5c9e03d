/*
 * Loads the drum MIDI file named by the first argument and prints its header values, bars, beat
 * timeline, plain notes and rests, and every tuplet and grace group. A second argument rescales
 * the tempo and reprints the timeline; a third names a process to check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AnasysSheet;

// Does the host program's part with a drum MIDI file and prints what the libraries give:
// dotnet run --project examples/SheetInfo -- <drum.mid> [temposcale] [process name]
Anasyssheet sheet = new Anasyssheet();
sheet.LoadMidi(args[0]);
Console.WriteLine($"Name={sheet.Name} Out_Ticks={sheet.Out_Ticks} Time_Length={sheet.Time_Length}");
// Nothing past the header line is printed when no beat timeline was built.
if (sheet.TimesignalList == null) return;
sheet.Bars_List.ForEach(Console.WriteLine);
sheet.TimesignalList.ForEach(Console.WriteLine);
Print("Hand notes", sheet.Out_Normal_Hands);
Print("Hand rests", sheet.Out_Normal_Hands_Restsymbol);
Print("Foot notes", sheet.Out_Normal_Foots);
Print("Foot rests", sheet.Out_Normal_Foots_Restsymbol);
sheet.Out_Legato_Hands.ForEach(group => Print("Hand tuplet group", group));
sheet.Out_Legato_Foots.ForEach(group => Print("Foot tuplet group", group));
sheet.Out_YY_Hands.ForEach(group => Print("Hand grace group", group));
sheet.Out_YY_Foots.ForEach(group => Print("Foot grace group", group));

// Rounds up to whole staff lines: for example 5 bars at 4 per line give (5 + 3) / 4 = 2.
int lines = (sheet.Bars_List.Count + MusicSheetMode.Bars_per_line - 1) / MusicSheetMode.Bars_per_line;
Console.WriteLine($"Canvas_Height({lines} staff lines)={MusicSheetMode.Canvas_Height(lines)}");

if (args.Length > 1)
{
    // Invariant culture makes "1.5" parse the same on any locale.
    sheet.ChangeTempo(float.Parse(args[1], CultureInfo.InvariantCulture));
    Console.WriteLine($"Beat timeline at tempo scale {args[1]}:");
    sheet.TimesignalList.ForEach(Console.WriteLine);
}
if (args.Length > 2)
    Console.WriteLine($"CheckProcess.Check({args[2]})={CheckProcess.CheckProcess.Check(args[2])}");

static void Print(string title, List<Note> notes)
{
    Console.WriteLine(title + ":");
    foreach (Note n in notes)
        Console.WriteLine($"  drum={n.Noteid} kind={n.Type} start={n.Starttime} bar={n.Bar_id} LR={n.LR}");
}
