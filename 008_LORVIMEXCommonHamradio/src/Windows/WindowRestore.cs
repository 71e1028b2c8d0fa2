using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace LORVIMEX.Common.Hamradio.Windows
{
    /// <summary>
    /// Keeps a window's bounds between runs in a small file in the user's application-data
    /// folder, one folder per program.
    /// </summary>
    public class WindowRestore
    {
        /// <summary>
        /// Used when nothing was saved yet or the file cannot be read.
        /// </summary>
        public static readonly Rect DefaultBounds = new Rect(100, 100, 800, 600);

        /// <summary>
        /// Returns the bounds stored under filename, or DefaultBounds.
        /// </summary>
        public Rect Window_BoundsSave(string filename)
        {
            try
            {
                string path = BoundsPath(filename);
                if (File.Exists(path))
                {
                    return Rect.Parse(File.ReadAllText(path).Trim());
                }
            }
            catch (Exception)
            {
                // an unreadable file gives the default bounds
            }
            return DefaultBounds;
        }

        /// <summary>
        /// Stores the bounds under filename; call it when the window closes.
        /// </summary>
        public void Window_Closing(string filename, Rect bounds)
        {
            string path = BoundsPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, bounds.ToString(CultureInfo.InvariantCulture));
        }

        private static string BoundsPath(string filename)
        {
            var entry = System.Reflection.Assembly.GetEntryAssembly();
            string program = entry != null ? entry.GetName().Name : "Hamradio";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), program, filename);
        }
    }
}
