/*
 * Tests two tray features against the shared registry settings. Restarting logging must write
 * trace output to Tray.log in the folder named by the LogDirectoryName setting. The directory
 * selector must return the chosen folder on OK and null on Cancel. DirectorySelector.OpenForm must
 * be set only while its dialog is shown, and a WinForms timer answers that modal dialog in place
 * of a user.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DSATray.TrayCommunicationService;
using Intel.DSA.CommonCore;
using Intel.DSA.CommonCore.Controllers.Computer;
using Microsoft.Win32;
using Xunit;

namespace DSATray.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so they do not race on the one
    /// registry key.
    /// </summary>
    [Collection("Settings")]
    public class TrayTests
    {
        [Fact]
        public void RestartLoggingWritesTrayLogInTheConfiguredFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (new SettingsScope())
            {
                Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, SettingsReadController.LogDirectoryName, folder);

                new Tray().RestartLogging();
                Global.Logging.TraceInformation("after restart", GetType(), "Test");
                Global.Logging.Dispose();
            }

            Assert.Contains("after restart", File.ReadAllText(Path.Combine(folder, "Tray.log")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DirectorySelectorGivesTheChosenFolderOrNullWhenCancelled()
        {
            string folder = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);

            Assert.Equal(folder, SelectAnswering(DialogResult.OK, folder));
            Assert.Null(SelectAnswering(DialogResult.Cancel, folder));
        }

        /// <summary>
        /// Runs the selector while a timer answers its dialog, checking that the parent form is
        /// open while the dialog is shown and cleared once it closes.
        /// </summary>
        private static string SelectAnswering(DialogResult answer, string folder)
        {
            bool parentOpen = false;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, args) =>
                {
                    // ToList takes a copy so the loop does not enumerate the live OpenForms
                    // collection while it answers forms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Skips the selector's own parent form and answers only the modal dialog;
                        // setting DialogResult on a modal form closes it with that result.
                        if (form != DirectorySelector.OpenForm && form.Modal)
                        {
                            parentOpen = DirectorySelector.OpenForm != null;
                            form.DialogResult = answer;
                        }
                    }
                };
                timer.Start();

                string selected = new DirectorySelector().GetDirectory(folder);

                // GetDirectory returns only after the dialog closes, so the timer has fired by now
                // with the parent set, and the parent must already be cleared.
                Assert.True(parentOpen);
                Assert.Null(DirectorySelector.OpenForm);
                return selected;
            }
        }
    }
}
