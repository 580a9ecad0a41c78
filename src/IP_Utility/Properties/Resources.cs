/*
 * Supplies the form images, drawn in code, and the language string tables, read from embedded
 * resources. Every property builds its result on each access. Each image read gives a new Bitmap,
 * which the caller owns, and each table read opens the resource stream again. Marked images
 * (Check, Help_Down and the Focus tabs) get a filled inner square; the rest show only the border.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace IP_Utility.Properties
{
    // The images are blank placeholders of the sizes the forms use; the string tables are
    // the embedded Properties/Strings/*.xml files.
    internal static class Resources
    {
        public static Bitmap Check { get { return Blank(14, 14, true); } }
        public static Bitmap UnCheck { get { return Blank(14, 14, false); } }
        public static Bitmap Info { get { return Blank(16, 16, false); } }
        public static Bitmap Help { get { return Blank(20, 20, false); } }
        public static Bitmap Help_Down { get { return Blank(20, 20, true); } }
        public static Bitmap TabBody { get { return Blank(150, 30, false); } }
        public static Bitmap TabFocus { get { return Blank(150, 30, true); } }
        public static Bitmap TabHBody { get { return Blank(150, 30, false); } }
        public static Bitmap TabHFocus { get { return Blank(150, 30, true); } }
        public static Bitmap TabPreFocus { get { return Blank(150, 30, false); } }
        public static Bitmap TabTBody { get { return Blank(150, 30, false); } }
        public static Bitmap TabTFocus { get { return Blank(150, 30, true); } }

        public static string cs_CZ { get { return Table("cs_CZ"); } }
        public static string nl_NL { get { return Table("nl_NL"); } }
        public static string en_US { get { return Table("en_US"); } }
        public static string fr_FR { get { return Table("fr_FR"); } }
        public static string hu_HU { get { return Table("hu_HU"); } }
        public static string it_IT { get { return Table("it_IT"); } }
        public static string ja_JP { get { return Table("ja_JP"); } }
        public static string pl_PL { get { return Table("pl_PL"); } }
        public static string ro_RO { get { return Table("ro_RO"); } }
        public static string ru_RU { get { return Table("ru_RU"); } }
        public static string es_ES { get { return Table("es_ES"); } }
        public static string zh_CN { get { return Table("zh_CN"); } }
        public static string zh_TW { get { return Table("zh_TW"); } }

        private static Bitmap Blank(int width, int height, bool marked)
        {
            var image = new Bitmap(width, height);
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                // DrawRectangle with a pen covers width + 1 pixels, so width - 1 keeps the border
                // inside the image: columns 0 to 13 on a 14-pixel image.
                g.DrawRectangle(Pens.Gray, 0, 0, width - 1, height - 1);
                // The fill leaves a 3-pixel margin: on a 14 x 14 image it covers pixels 3 to 10 (8
                // pixels), and on 150 x 30 an area of 144 x 24.
                if (marked) g.FillRectangle(Brushes.DimGray, 3, 3, width - 6, height - 6);
            }
            return image;
        }

        private static string Table(string name)
        {
            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor then throws ArgumentNullException.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IP_Utility.Strings." + name + ".xml");
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
