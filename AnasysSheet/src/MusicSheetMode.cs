/*
 * Fixes default sheet layout constants and derives the canvas height from the shared spacing in
 * GrobalVariable.staffmode.
 */
namespace AnasysSheet
{

    public class MusicSheetMode
    {
        public const int  Top = 100;
        public   const   int Left = 100;
        public   const   int Width = 1920;
        public   const   int Height= 800;
        public   const   int Bars_per_line = 2;

        public   const   int Drum_tip_left = 2;
        public   const  int Drum_tip_width = 3;
        public   const   int Draw_Area_X = 50;
        public   const   int Draw_Fugan_Top_y = 40;
        public   const   int Draw_Fugan_Botton_y = 40;

        /// <summary>
        /// Adds one spacing block per two lines: with the default StaffMode, 4 lines gives
        /// (3+2)×(100+4×20+5×2)=5×190=950, and 5 lines gives the same because line_count/2
        /// truncates.
        /// </summary>
        public static int  Canvas_Height(int line_count)
        {

            int padding_count = 3 + (line_count / 2);
            int padding_height = GrobalVariable.staffmode.line_padding_top
                + 4 * GrobalVariable.staffmode.in_line_padding_top
                + 5 * GrobalVariable.staffmode.line_border;
            return padding_height * padding_count;
        }
    }
}
