// Stand-in for the zenon Editor's workspace add-in entry (namespace zenOn) and the VSTA runtime's IEntryPoint:
// the host program (stubs/ZenonEditor) creates the add-in's entry class, hands it the workspace and raises its events.
namespace zenOn
{
    public delegate void OnWorkspaceStartupEventHandler();

    public delegate void OnWorkspaceExitEventHandler();

    public abstract class ZenWorkspaceEntryPoint
    {
        public event OnWorkspaceStartupEventHandler OnWorkspaceStartup;

        public event OnWorkspaceExitEventHandler OnWorkspaceExit;

        public IZenWorkspace ZenWorkspace { get; private set; }

        protected abstract string PrimaryCookie { get; }

        protected virtual void FinishInitialization() { }

        protected virtual void OnShutdown() { }

        /// <summary>The Editor's part: hands the workspace to the add-in and finishes its initialisation.</summary>
        public void Initialize(IZenWorkspace workspace)
        {
            ZenWorkspace = workspace;
            FinishInitialization();
        }

        public void RaiseWorkspaceStartup()
        {
            if (OnWorkspaceStartup != null) OnWorkspaceStartup();
        }

        public void RaiseWorkspaceExit()
        {
            if (OnWorkspaceExit != null) OnWorkspaceExit();
        }
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>The VSTA runtime's mark of an add-in's entry class.</summary>
    public interface IEntryPoint
    {
    }
}
