namespace WorkspaceAddin
{
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Applications.ProgrammingModel.dll", "9.0.0.0")]
	public sealed partial class MyWorkspace
	{
		public event System.EventHandler Startup;
		
		public event System.EventHandler Shutdown;
		
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Diagnostics.DebuggerNonUserCode]
		private void OnStartup()
		{
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override void FinishInitialization()
		{
			base.FinishInitialization();
			this.OnStartup();
			this.InternalStartup();
			if (this.Startup != null)
			{
				this.Startup(this, System.EventArgs.Empty);
			}
		}
		
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void OnShutdown()
		{
			if (this.Shutdown != null)
			{
				this.Shutdown(this, System.EventArgs.Empty);
			}
			base.OnShutdown();
		}
		
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Diagnostics.DebuggerNonUserCode]
		protected override string PrimaryCookie
		{
			get
			{
				return "MyWorkspace";
			}
		}
		
		private void InternalStartup()
		{
			this.Startup += new System.EventHandler(MyWorkspace_Startup);
			this.Shutdown += new System.EventHandler(MyWorkspace_Shutdown);
		}
	}
}
