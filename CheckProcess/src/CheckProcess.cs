/*
 * Reports whether any process with the given name runs on the local machine.
 */
using System.Diagnostics;

namespace CheckProcess
{
    public class CheckProcess
    {
        public static bool Check(string str)
        {
            // One match is enough to return true.
            if (Process.GetProcessesByName(str).Length > 0) {
                return true;
            }
            return false;
        }
    }
}
