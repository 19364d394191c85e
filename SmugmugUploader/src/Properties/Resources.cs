/*
 * The tray's art, built into the program as embedded resources (src/Resources). The files are
 * blank placeholders until the real art is added.
 */
using System.Drawing;
using System.IO;

namespace SmugmugUploader.Properties
{
    internal static class Resources
    {
        internal static Icon logo16x161 { get { return new Icon(Open("logo16x161.ico")); } }
        internal static Bitmap quite { get { return new Bitmap(Open("quite.png")); } }
        internal static Bitmap logo16x16 { get { return new Bitmap(Open("logo16x16.png")); } }
        internal static Bitmap updates { get { return new Bitmap(Open("updates.png")); } }
        internal static Bitmap backupinfo { get { return new Bitmap(Open("backupinfo.png")); } }

        private static Stream Open(string name)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream(name);
        }
    }
}
