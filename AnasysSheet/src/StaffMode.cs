/*
 * Holds the staff spacing values; the constructor sets four of them, and line_right keeps its
 * initializer value of 50.
 */
namespace AnasysSheet
{

    public class StaffMode
    {
        public int line_padding_top = 100;
        public int in_line_padding_top= 20;
        public int line_border = 2;
        public int line_left = 50;
        public int line_right = 50;

        /// <summary>
        /// The parameter defaults repeat the field initializers, so new StaffMode() gives
        /// 100/20/2/50.
        /// </summary>
        public StaffMode(int line_padding_top = 100, int in_line_padding_top= 20, int line_border=2, int line_left=50)
        {
            this.line_padding_top = line_padding_top;
            this.in_line_padding_top = in_line_padding_top;
            this.line_border = line_border;
            this.line_left = line_left;
        }
    }
}
