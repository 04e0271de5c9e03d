using System.Diagnostics;

namespace CheckProcess
{
    public class CheckProcess
    {
        public static bool Check(string str)
        {
            // Name excludes the .exe extension; no match gives an empty array.
            Process[] Temp = Process.GetProcessesByName(str);
            int tempInt = Temp.Length;
            if (tempInt > 0) {
                return true;
            }
            return false;
        }
    }
}
