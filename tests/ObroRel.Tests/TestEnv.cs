using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.Utilities;
using Xunit;

// the program keeps its services, settings and main form in static state: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObroRel.Tests
{
    // What the tests share: a data folder of their own, the start of the services as Program makes it,
    // and an answer to the dialogs the program opens while a test runs.
    static class TestEnv
    {
        // A new, empty data folder (settings and datastores), as on a machine where the program never ran.
        public static string NewDataFolder()
        {
            // Each call gets its own folder, so no test sees another test's settings.
            string dir = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Mono places the user's application data folder under XDG_CONFIG_HOME, so the
            // program's settings go here.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        // The start of Program.Main up to the main window: settings, datastore, services.
        public static DatastoreSpec StartServices()
        {
            // Ends whatever an earlier test left running before settings and datastore are made
            // anew.
            exnServices.Terminate(false);
            ilLIB.MainForm = null; // no main window yet (another test's may be left disposed)
            // Made before InitializeApplication, so the settings are read from the empty folder.
            NewDataFolder();
            ilLIB.InitializeApplication(false, ilAppSettings.AppSettings.Lang);
            DatastoreSpec dsSpec = SQLServerDBSpecFrm.GetDBSpec(true);
            // Initialize returns an empty string on success.
            Assert.Equal(string.Empty, exnServices.Initialize(dsSpec, false));
            return dsSpec;
        }

        // Runs action; every modal form that opens meanwhile is handed to answer, which fills it in and
        // returns how to close it (None leaves it to close itself). Returns the text of each form seen.
        public static List<string> WithDialogs(Action action, Func<Form, DialogResult> answer = null)
        {
            var seen = new List<string>();
            // A Windows Forms timer ticks on the UI thread, also inside a dialog's modal loop, so
            // answer runs there.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                    if (f.Modal && f.Visible && !seen.Contains(f.GetHashCode() + ""))
                    {
                        seen.Add(f.GetHashCode() + "");
                        seen.Add(f.Text + ": " + TextOf(f));
                        // With no answer, every dialog is cancelled.
                        DialogResult r = answer != null ? answer(f) : DialogResult.Cancel;
                        if (r != DialogResult.None)
                            f.DialogResult = r;
                    }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen.FindAll(x => !int.TryParse(x, out _));
        }

        static string TextOf(Control c)
        {
            string s = "";
            foreach (Control child in c.Controls)
                s += (child is Label || child is TextBoxBase ? child.Text + " " : "") + TextOf(child);
            return s;
        }
    }
}
