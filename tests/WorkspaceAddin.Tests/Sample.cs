/*
 * Shared helpers for the wizard tests. They find the repository root, load the sample workspace or
 * a changed copy of it, create an empty catalog by running AnalyzerDbServer.exe under mono, read
 * rows back over SqlClient, and drive a modal wizard from a WinForms timer. The assembly attribute
 * turns off xUnit's parallel runs. Because of that, Application.OpenForms, which WithWizard scans,
 * and the catalogs on the one instance are only used by one test at a time. Root is resolved once,
 * when the class is first used, and every path here is built from it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkspaceAddin.Tests
{
    /// <summary>The sample workspace, the database stand-in that .ci/run starts, and the wizard windows.</summary>
    internal static class Sample
    {
        /// <summary>
        /// Set by the type initializer. If no ancestor folder holds stubs/sample, the exception
        /// from FindRoot makes every later use of Sample fail with a TypeInitializationException.
        /// </summary>
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Read once from the environment, with a default when the variable is unset; Rows logs in
        /// with these, and tests type them into the wizard's Settings page.
        /// </summary>
        public static string User = Environment.GetEnvironmentVariable("ANALYZERDB_USER") ?? "ReportingUser";

        public static string Password = Environment.GetEnvironmentVariable("ANALYZERDB_PASSWORD") ?? "analyzer";

        /// <summary>
        /// ChangedWorkspaceFile relies on this exact string: a copied file gets the change only if
        /// its path is equal to it.
        /// </summary>
        public static string WorkspaceFile { get { return Path.Combine(Root, "stubs", "sample", "Workspace.xml"); } }

        /// <summary>
        /// A new object on each call, so projects loaded through LoadProjectByName in one test are
        /// not loaded in the next.
        /// </summary>
        public static zenOn.Workspace Workspace() { return new zenOn.Workspace(WorkspaceFile); }

        /// <summary>A new empty catalog of that version on the database stand-in.</summary>
        public static string Catalog(string instance, string name, int version)
        {
            // The server is the net48 Debug build under Root, started through mono rather than
            // directly.
            string server = Path.Combine(Root, "stubs", "AnalyzerDbServer", "bin", "Debug", "net48", "AnalyzerDbServer.exe");
            string data = Environment.GetEnvironmentVariable("ANALYZERDB_DATA") ?? "/tmp/analyzerdb";
            // Paths are quoted because they may hold spaces; instance, catalog and version are
            // passed bare, so they must not contain spaces.
            using (Process p = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" create --data \"{1}\" --instance {2} --catalog {3} --version {4}", server, data, instance, name, version)) { UseShellExecute = false }))
            {
                p.WaitForExit();
                // A non-zero exit code fails the calling test here, before any wizard code runs
                // against a missing catalog.
                Assert.Equal(0, p.ExitCode);
            }
            // The name comes back unchanged, so Catalog("ZA2", "W210_TEST_PAGES", 2) both creates
            // the catalog and yields "W210_TEST_PAGES" for the queries.
            return name;
        }

        /// <summary>A copy of the sample workspace (with its Sankey file) in a new folder, its file's text changed: the copy's file.</summary>
        public static string ChangedWorkspaceFile(Func<string, string> change)
        {
            string sample = Path.GetDirectoryName(WorkspaceFile);
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder
            // and copies never overwrite each other.
            string folder = Path.Combine(Path.GetTempPath(), "workspace-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path below the sample folder: with sample ".../stubs/sample",
                // the file ".../stubs/sample/x/a.txt" becomes folder + "/x/a.txt".
                string copy = folder + file.Substring(sample.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // Every file is copied as text, and only Workspace.xml passes through change.
                File.WriteAllText(copy, file == WorkspaceFile ? change(File.ReadAllText(file)) : File.ReadAllText(file));
            }
            return Path.Combine(folder, "Workspace.xml");
        }

        /// <summary>The rows of a query, read back through the server.</summary>
        public static List<object[]> Rows(string instance, string catalog, string sql)
        {
            // Connects to the named instance localhost\instance with a SQL login made of User and
            // Password.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = "localhost\\" + instance, InitialCatalog = catalog, UserID = User, Password = Password };
            List<object[]> rows = new List<object[]>();
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (SqlDataReader reader = new SqlCommand(sql, connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        // GetValues fills one array slot per column, in column order; a SQL NULL
                        // comes back as DBNull.Value.
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>Runs start (which shows a wizard modally) and hands the wizard window to check once it is open, then closes it;
        /// message boxes that open on the way out are closed too (answered "No").</summary>
        public static void WithWizard(Action start, Action<Form> check)
        {
            Exception failure = null;
            Form wizard = null;
            bool checking = false;
            // A WinForms timer ticks on the UI thread. Its ticks are handled by the message loop
            // that the modal wizard runs while start() blocks.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The last visible open form is the one on top: the wizard itself, or a message
                // box opened above it.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null) return;
                // A form that becomes visible while check is still running, for instance a message
                // box pumping its own loop, is recorded as a failure listing its controls' texts.
                if (checking)
                {
                    failure = new Exception("unexpected message: " + string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)));
                }
                else if (wizard == null)
                {
                    // The first form seen becomes "wizard" even when it is an error message box,
                    // which lets a test receive that box in check.
                    wizard = form;
                    checking = true;
                    try { check(form); }
                    catch (Exception ex) { failure = failure ?? ex; }
                    checking = false;
                }
                // Every form seen is closed. BeginInvoke defers the close until this tick has
                // returned.
                form.BeginInvoke(new Action(form.Close));
            };
            timer.Start();
            start();
            timer.Dispose();
            // Once the modal call has returned, the first recorded failure is rethrown on the test
            // thread.
            if (failure != null) throw failure;
        }

        /// <summary>Calls one of the form's event handlers, as a click or a key does.</summary>
        public static void Handle(Form form, string handler, EventArgs args = null)
        {
            // Looks up a non-public instance method by name and passes the form as sender, with
            // EventArgs.Empty when no args are given.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, args ?? EventArgs.Empty });
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            // Searches nested containers too; Single throws unless exactly one control has that
            // name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "sample")))
            {
                // Climbs one folder per loop from the test binaries' folder. At the filesystem
                // root GetDirectoryName returns null, and Path.Combine then throws.
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
