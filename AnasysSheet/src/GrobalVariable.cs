/*
 * Keeps static shared state: a string-keyed Bitmap dictionary and the single StaffMode instance
 * that Canvas_Height reads.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AnasysSheet
{
    class GrobalVariable
    {
        public static Dictionary<string,Bitmap> Sprite_List=new Dictionary<string, Bitmap>();
        public static StaffMode staffmode = new StaffMode();

    }
}
