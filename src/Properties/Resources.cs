using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DeviceMan.Properties
{
    /// <summary>
    /// The application's resources. The pictures are blank placeholders of the size their name
    /// gives (16x16 where the name gives none); the strings come from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("DeviceMan.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        // A new blank picture on every read, as a resource read gives a new object each time.
        private static Bitmap BlankBitmap(int ASize)
        {
            return new Bitmap(ASize, ASize);
        }

        internal static Bitmap acc => BlankBitmap(16);
        internal static Bitmap ArrowsBlueTransparrent => BlankBitmap(16);
        internal static Bitmap arrow_left => BlankBitmap(16);
        internal static Bitmap arrow_right => BlankBitmap(16);
        internal static Bitmap BT_32_Flat => BlankBitmap(32);
        internal static Bitmap chart_up => BlankBitmap(16);
        internal static Bitmap circle_question_64 => BlankBitmap(64);
        internal static Bitmap close_32 => BlankBitmap(32);
        internal static Bitmap Cross => BlankBitmap(16);
        internal static Bitmap download => BlankBitmap(16);
        internal static Bitmap erase => BlankBitmap(16);
        internal static Bitmap FountainBlueTransparrent => BlankBitmap(16);
        internal static Bitmap pause_16 => BlankBitmap(16);
        internal static Bitmap play_16 => BlankBitmap(16);
        internal static Bitmap Refresh => BlankBitmap(16);
        internal static Bitmap restart_16 => BlankBitmap(16);
        internal static Bitmap save_16 => BlankBitmap(16);
        internal static Bitmap save_32 => BlankBitmap(32);
        internal static Bitmap settings_16 => BlankBitmap(16);
        internal static Bitmap warning_16 => BlankBitmap(16);

        /// <summary>
        /// HTML page of the ASR650 status report; its DISP_ placeholders are filled in by
        /// SettingsManager_ASR650.StartReadingStatusReportAsync.
        /// </summary>
        internal static string ReportASR650
        {
            get { return ResourceManager.GetString("ReportASR650", resourceCulture); }
        }
    }
}
