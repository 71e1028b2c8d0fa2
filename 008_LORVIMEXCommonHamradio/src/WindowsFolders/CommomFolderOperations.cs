using System;
using System.IO;

namespace LORVIMEX.Common.Hamradio.WindowsFolders
{
    public static class CommomFolderOperations
    {
        /// <summary>
        /// True when a file can be created in the folder; a missing folder gives false.
        /// </summary>
        public static bool IsFolderWritable(string path)
        {
            try
            {
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
