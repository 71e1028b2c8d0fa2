using System;
using System.IO;

namespace LORVIMEX.Adif.HamRadio
{
    public static class AdifWriter
    {
        /// <summary>
        /// Writes the text to path, replacing what was there; false when it cannot be written.
        /// </summary>
        public static bool CreateAdifFile(string adifData, string path)
        {
            try
            {
                File.WriteAllText(path, adifData);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
