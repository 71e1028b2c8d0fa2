/*
 * Wraps a shared file and folder chooser with the filters this program uses: config files, JPEG
 * images to open or save, several JPEG images at once, and folders. Each method passes the
 * caller's start path through unchanged and returns the chooser's result.
 */
using LORVIMEX.Common.Hamradio;

namespace QslCreator.Common
{
    static class FileOperations
    {
        public static string ChooseConfigFile(bool saving, string SpecificPath)
        {
            string ImportFile = "";
            // The saving flag changes only the third argument to ChooseFile; the filter and the
            // other arguments are the same either way.
            if (saving)
            {
                ImportFile = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFile("Config Files (*.qsl_config)|*.qsl_saveconfig", false, true, SpecificPath, true);
            }
            else
            {
                ImportFile = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFile("Config Files (*.qsl_config)|*.qsl_saveconfig", false, false, SpecificPath, true);
            }

            return ImportFile;
        }

        public static string ChooseImageFile(bool saving, string SpecificPath)
        {
            string ImportFile = "";
            if (saving)
            {
                ImportFile = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFile("Image Files (*.jpg/*.jpeg)|*.jpg;*.jpeg", false, true, SpecificPath, true);
            }
            else
            {
                ImportFile = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFile("Image Files (*.jpg/*.jpeg)|*.jpg;*.jpeg", false, false, SpecificPath, true);
            }

            return ImportFile;
        }

        public static string ChooseFolder(string SpecificPath)
        {
            string Folder = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFolder(SpecificPath);
            return Folder;
        }

        public static string ChooseImageFiles(string SpecificPath)
        {
            string[] Files = LORVIMEX.Common.Hamradio.CommonFileOperations.ChooseFile("Images Files (*.jpg)|*.jpg", true, false, SpecificPath, false);
            // Each chosen path is followed by a comma, so picking a.jpg and b.jpg gives
            // "a.jpg,b.jpg," with a trailing comma, and a null result gives an empty string.
            string retval = "";
            if (Files != null)
            {
                foreach (string file in Files)
                {
                    retval += file + ",";
                }
            }

            return retval;
        }
    }
}
