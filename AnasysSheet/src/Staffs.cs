/*
 * Declares Staffs, an internal class that has no members at all.
 */
namespace AnasysSheet
{
    class Staffs
    {
    }
}
