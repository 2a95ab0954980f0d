using Microsoft.Win32;

namespace MVVM.Helpers
{
    public static class DialogHelper
    {
        /// <summary>
        /// Asks where to save; returns the chosen path, or null when the user cancels.
        /// </summary>
        public static string SaveFileDialog(string fileName, string ext, string filter)
        {
            var dlg = new SaveFileDialog { FileName = fileName, DefaultExt = ext, Filter = filter };
            return dlg.ShowDialog() == true ? dlg.FileName : null;
        }
    }
}
