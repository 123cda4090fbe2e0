using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DSATray.Resources;

namespace DSATray
{
    /// <summary>
    ///     Class brings up a folder selection GUI and allows the user to select a folder
    /// </summary>
    public class DirectorySelector
    {
        /// <summary>
        ///     The form that is used as a parent for the folder browser dialog.
        ///     Stored globally such that with each retry we abort the previous form and start a new one.
        ///     Form is used to allow us to make the parent always on top. This does not work on the folder browser dialog directly.
        /// </summary>
        static public Form OpenForm;

        /// <summary>
        ///     Prompts the user with a file browser box to select a folder to use for a coverage report repository
        /// </summary>
        public String GetDirectory(string currentSelectedDirectory)
        {
            // The dialog is disposed when the method returns, whichever way it leaves.
            using(var folderBrowserDialog = new FolderBrowserDialog())
            {
                // The starting path is used only when it exists; the description is always set.
                if (!String.IsNullOrWhiteSpace(currentSelectedDirectory) && Directory.Exists(currentSelectedDirectory))
                {
                    folderBrowserDialog.SelectedPath = currentSelectedDirectory;
                }
                folderBrowserDialog.Description = Resources.Resources.PleaseSelectFolder;

                //Using a modal dialog is required to make the folder browser modal to the application. However the browser 
                //dlg can't be made always on top so we create a form, make that always on top, and use that as the parent
                OpenForm = null;

                try
                {
                    OpenForm = new Form()
                    {
                        TopMost = true, //required to make sure form and browser are visible
                        TopLevel = true, //required to make sure we never end up behind other windows without other windows being modal
                        Width = 1, //Because we keep the form minimized this should be set to a small value for performance
                        Height = 1, //Because we keep the form minimized this should be set to a small value for performance
                        StartPosition = FormStartPosition.Manual,
                        Left = -1000, //Require to move form off screen because WindowState = WindowState.Minimized; doesn't work
                        Top = -1000, //Require to move form off screen because WindowState = WindowState.Minimized; doesn't work
                        WindowState = FormWindowState.Minimized,
                        Icon = new Icon(Resources.Resources.FolderDialogFormIcon, new Size(48, 48)) //Must set window icon because will be used in alt-tab menu
                    };

                    // The parent must be shown before ShowDialog so it has a window handle to own
                    // the dialog.
                    OpenForm.Show();

                    // Returns null when the user cancels, and the selected path otherwise.
                    return folderBrowserDialog.ShowDialog(OpenForm) == DialogResult.OK
                        ? folderBrowserDialog.SelectedPath
                        : null;
                }
                finally
                {
                    //Always be sure to clean up the open form if not null
                    if (OpenForm != null)
                    {
                        // The static field is cleared after Dispose so no later code can reach a
                        // disposed form.
                        OpenForm.Dispose();
                        OpenForm = null;
                    }
                }
            }
        }
    }
}
