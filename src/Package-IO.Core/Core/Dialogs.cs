/*
 * Wraps the WinForms open, multi-select open, save and folder-browse dialogs as static helpers.
 * Each one builds a dialog inside a using block, copies the caller's options onto it, shows it
 * modally, and returns the chosen path or paths, or null when the user does not confirm with OK.
 * The three file dialogs share one starting-folder rule, and no state is kept between calls.
 */
using System;
using System.Windows.Forms;

namespace PackageIO
{
    public class Dialogs
    {
        /// <summary>
        /// Open file dialog
        /// </summary>
        public static string OpenDialog(string Title = "", string Filter = "All Files (*.*)|*.*", string InitialDirectory = "")
        {
            using (OpenFileDialog OD = new OpenFileDialog())
            {
                OD.Title = Title;
                OD.Filter = Filter;

                // A blank value or any value beginning with "%" falls back to
                // Environment.CurrentDirectory. For example, "%APPDATA%" starts in the same place
                // as an empty string.
                if (String.IsNullOrWhiteSpace(InitialDirectory) || InitialDirectory.StartsWith("%")) { OD.InitialDirectory = Environment.CurrentDirectory; }
                else { OD.InitialDirectory = InitialDirectory; }

                // Cancel or closing the window yields null, so callers must null-check before
                // using the path.
                if (OD.ShowDialog() != DialogResult.OK) { return null; }
                else { return OD.FileName; }
            }
        }

        /// <summary>
        /// Open file dialog multi select
        /// </summary>
        public static string[] OpenMultiDialog(string Title = "", string Filter = "All Files (*.*)|*.*", string InitialDirectory = "")
        {
            using (OpenFileDialog OD = new OpenFileDialog())
            {
                OD.Title = Title;
                OD.Filter = Filter;
                // With Multiselect on, FileNames holds every selected path, so the result array
                // can have one or many entries.
                OD.Multiselect = true;

                if (String.IsNullOrWhiteSpace(InitialDirectory) || InitialDirectory.StartsWith("%")) { OD.InitialDirectory = Environment.CurrentDirectory; }
                else { OD.InitialDirectory = InitialDirectory; }

                if (OD.ShowDialog() != DialogResult.OK) { return null; }
                else { return OD.FileNames; }
            }
        }

        /// <summary>
        /// Save file dialog
        /// </summary>
        public static string SaveDialog(string Title = "", string Filter = "", string InitialDirectory = "", bool ShowOverwritePrompt = true, string AutoAddExtention = null)
        {
            using (SaveFileDialog SD = new SaveFileDialog())
            {
                SD.Title = Title;
                SD.Filter = Filter;
                SD.OverwritePrompt = ShowOverwritePrompt;

                // With no extension given, AddExtension is switched off and the typed name comes
                // back unchanged. Otherwise, DefaultExt such as "txt" is appended when the user
                // types a name without one.
                if (String.IsNullOrWhiteSpace(AutoAddExtention)) { SD.AddExtension = false; } else { SD.DefaultExt = AutoAddExtention; }
                if (String.IsNullOrWhiteSpace(InitialDirectory) || InitialDirectory.StartsWith("%")) { SD.InitialDirectory = Environment.CurrentDirectory; }
                else { SD.InitialDirectory = InitialDirectory; }

                if (SD.ShowDialog() != DialogResult.OK) { return null; }
                else { return SD.FileName; }
            }
        }

        /// <summary>
        /// Browse Folder Dialog
        /// </summary>
        public static object BrowseDialog(string Description = "", bool ShowNewFolderButton = true, Environment.SpecialFolder RootFolder = Environment.SpecialFolder.Desktop)
        {
            using (FolderBrowserDialog FD = new FolderBrowserDialog())
            {
                FD.Description = Description;
                FD.ShowNewFolderButton = ShowNewFolderButton;
                // Browsing is limited to this special folder and the folders beneath it.
                FD.RootFolder = RootFolder;
                // The return type is object, but the value is only null or the SelectedPath
                // string, so callers cast it.
                if (FD.ShowDialog() != DialogResult.OK) { return null; }
                else { return FD.SelectedPath; }
            }
        }
    }
}
