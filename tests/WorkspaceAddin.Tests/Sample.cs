using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkspaceAddin.Tests
{
    /// <summary>The sample workspace, the database stand-in that .ci/run starts, and the wizard windows.</summary>
    internal static class Sample
    {
        public static readonly string Root = FindRoot();

        public static string User = Environment.GetEnvironmentVariable("ANALYZERDB_USER") ?? "ReportingUser";

        public static string Password = Environment.GetEnvironmentVariable("ANALYZERDB_PASSWORD") ?? "analyzer";

        public static string WorkspaceFile { get { return Path.Combine(Root, "stubs", "sample", "Workspace.xml"); } }

        public static zenOn.Workspace Workspace() { return new zenOn.Workspace(WorkspaceFile); }

        /// <summary>A new empty catalog of that version on the database stand-in.</summary>
        public static string Catalog(string instance, string name, int version)
        {
            string server = Path.Combine(Root, "stubs", "AnalyzerDbServer", "bin", "Debug", "net48", "AnalyzerDbServer.exe");
            string data = Environment.GetEnvironmentVariable("ANALYZERDB_DATA") ?? "/tmp/analyzerdb";
            using (Process p = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" create --data \"{1}\" --instance {2} --catalog {3} --version {4}", server, data, instance, name, version)) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
            return name;
        }

        /// <summary>Runs start (which shows a wizard modally) and hands the wizard window to check once it is open, then closes it.</summary>
        public static void WithWizard(Action start, Action<Form> check)
        {
            Exception failure = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                try { check(form); }
                catch (Exception ex) { failure = ex; }
                form.Close();
            };
            timer.Start();
            start();
            timer.Dispose();
            if (failure != null) throw failure;
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "sample")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
