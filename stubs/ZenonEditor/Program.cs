// Stand-in for the zenon Editor: does the Editor's part for the add-in and no more.
//   ZenonEditor <workspace.xml>               lists the add-in's wizards with name, info, category and version
//   ZenonEditor <workspace.xml> <class name>  loads the workspace, starts the add-in and opens that wizard
namespace ZenonEditor
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    using zenOn;

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ZenonEditor <workspace.xml> [<wizard class name>]");
                return 2;
            }
            Workspace workspace = new Workspace(args[0]);
            Assembly addin = Assembly.Load("WorkspaceAddin");

            if (args.Length == 1)
            {
                foreach (Type wizard in addin.GetTypes().Where(t => t.GetMethod("GetWizardName", BindingFlags.Public | BindingFlags.Static) != null))
                {
                    Func<string, object> call = name => wizard.GetMethod(name, BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                    Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", wizard.FullName, call("GetWizardName"), call("GetWizardInfo"),
                        call("GetWizardCategory"), call("IsZenOnWizard"), call("GetWizardVersion"));
                }
                return 0;
            }

            Type entry = addin.GetTypes().First(t => typeof(IEntryPoint).IsAssignableFrom(t) && typeof(ZenWorkspaceEntryPoint).IsAssignableFrom(t));
            ZenWorkspaceEntryPoint addIn = (ZenWorkspaceEntryPoint)Activator.CreateInstance(entry);
            addIn.Initialize(workspace);
            addIn.RaiseWorkspaceStartup();
            entry.GetMethod("StartWizard").Invoke(addIn, new object[] { args[1] });
            addIn.RaiseWorkspaceExit();
            return 0;
        }
    }
}
