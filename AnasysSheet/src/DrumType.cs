/*
 * Gives each drum piece a fixed integer code; NullDrum (-1), NullRhythmH (98) and NullRhythmF (99)
 * lie outside the 36–57 span of the other members.
 */
namespace AnasysSheet
{
    public enum DrumType
    {
        /// <summary>
        /// 大鼓
        /// </summary>
        BaseDrum = 36,
        SnareBell = 37,
        Snare = 38,
        Tom1 = 47,
        HitHatC = 42,
        HitHatO = 46,
        Tom2 = 45,
        Tom3 = 43,
        Pedal_Hihat = 44,
        Crash1 = 49,
        Ride = 51,
        RideBell = 53,
        Crash2 = 57,
        NullDrum = -1,
        NullRhythmH = 98,
        NullRhythmF = 99,
    }
}
