using System.Drawing;

namespace AlvoTo.Properties
{
    /// <summary>
    /// Images and texts of the program's windows. The images are blank placeholders; first and
    /// start are the head and the body of the About page, which MainForm joins with the version
    /// and the registered user.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each property builds a new bitmap on every read, so every use gets its own image.
        /// Disposing it falls to whoever read it.
        /// </summary>
        internal static Bitmap add_file_26 => new Bitmap(26, 26);

        internal static Bitmap arrow_right_blue_24_h => new Bitmap(24, 24);

        internal static Bitmap cancel_261 => new Bitmap(26, 26);

        internal static Bitmap control_end => new Bitmap(16, 16);

        internal static Bitmap control_play => new Bitmap(16, 16);

        internal static Bitmap control_play_back => new Bitmap(16, 16);

        internal static Bitmap control_start => new Bitmap(16, 16);

        internal static Bitmap delete_26 => new Bitmap(26, 26);

        internal static Bitmap disk => new Bitmap(16, 16);

        internal static Bitmap Error_red => new Bitmap(16, 16);

        internal static Bitmap flow_chart_16 => new Bitmap(16, 16);

        internal static Bitmap folder_16 => new Bitmap(16, 16);

        internal static Bitmap folder_32 => new Bitmap(32, 32);

        internal static Bitmap folder_open_16 => new Bitmap(16, 16);

        internal static Bitmap folder_open_32 => new Bitmap(32, 32);

        internal static Bitmap ok_26 => new Bitmap(26, 26);

        internal static Bitmap play_26 => new Bitmap(26, 26);

        internal static Bitmap play_back_26 => new Bitmap(26, 26);

        internal static Bitmap printer => new Bitmap(16, 16);

        internal static Bitmap user_alert => new Bitmap(16, 16);

        internal static Bitmap user_key => new Bitmap(16, 16);

        internal static Bitmap Zoom_In_26 => new Bitmap(26, 26);

        internal static Bitmap Zoom_Out_26 => new Bitmap(26, 26);

        /// <summary>
        /// Ends inside an open paragraph, and start begins by closing it, so the text put between
        /// the two lands in one paragraph.
        /// </summary>
        internal static string first =>
            "<html><head><title>About Brirorex Data Suite</title>" +
            "<style>body { font-family: Arial, sans-serif; font-size: 10pt; margin: 12px; } h1 { font-size: 14pt; }</style>" +
            "</head><body><h1>Brirorex Data Suite</h1><p>";

        /// <summary>
        /// Ends after "Registered user: " with the paragraph and body still open, so the user's
        /// name and the closing tags must follow.
        /// </summary>
        internal static string start =>
            "</p><p>Analyses current traces recorded through a pore: it finds the blockades (short dips " +
            "of the current), measures them, and reports their statistics, charts and calibrations.</p>" +
            "<p>Registered user: ";
    }
}
