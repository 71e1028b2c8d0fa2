using System;

namespace LORVIMEX.Common.Hamradio
{
    /// <summary>
    /// File and folder dialogs shared by the programs of the suite.
    /// </summary>
    public static class CommonFileOperations
    {
        /// <summary>
        /// Opens a save dialog when toSave is true, else an open dialog (multi allows several
        /// files there; the save dialog ignores it). Returns null when the dialog is cancelled.
        /// With asString the chosen file comes back as one string (the first one when several
        /// were chosen), otherwise as a string[] of every chosen file. The result is dynamic so
        /// that callers can assign it to string or string[] as they asked for it.
        /// </summary>
        public static dynamic ChooseFile(string filter, Boolean multi, Boolean toSave, string SpecificPath, Boolean asString)
        {
            Microsoft.Win32.FileDialog fd;
            if (toSave)
            {
                fd = new Microsoft.Win32.SaveFileDialog()
                {
                    Filter = filter,
                    FilterIndex = 1,
                    InitialDirectory = SpecificPath
                };
            }
            else
            {
                fd = new Microsoft.Win32.OpenFileDialog()
                {
                    Filter = filter,
                    FilterIndex = 1,
                    Multiselect = multi,
                    InitialDirectory = SpecificPath
                };
            }
            bool? result = fd.ShowDialog();
            if (result == true)
            {
                if (asString) { return fd.FileName; } else { return fd.FileNames; }
            }
            return null;
        }

        /// <summary>
        /// Returns the chosen folder, or null when the dialog is cancelled.
        /// </summary>
        public static string ChooseFolder(string SpecificPath)
        {
            using (var fd = new System.Windows.Forms.FolderBrowserDialog() { SelectedPath = SpecificPath })
            {
                if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return fd.SelectedPath;
                }
            }
            return null;
        }
    }
}
