/*
 * Subscribes workspace startup and exit handlers when the add-in starts and removes them at
 * shutdown, and workspace exit forces garbage collection. StartWizard creates a type named by a
 * string, passes it the workspace, and calls its StartWizard method by reflection.
 */
namespace WorkspaceAddin
{
	#region Using directives
	
	using System;
	using Microsoft.VisualStudio.Tools.Applications.Runtime;
	using System.AddIn;
	
	#endregion
	
	[AddIn("MyWorkspace", Version="1.0", Publisher="", Description="")]
	public sealed partial class MyWorkspace : zenOn.ZenWorkspaceEntryPoint, IEntryPoint
	{
		private void MyWorkspace_Startup(object sender, System.EventArgs e)
		{
			OnWorkspaceStartup += new zenOn.OnWorkspaceStartupEventHandler(MyWorkspace_OnWorkspaceStartup);
			OnWorkspaceExit += new zenOn.OnWorkspaceExitEventHandler(MyWorkspace_OnWorkspaceExit);
		}
		
		private void MyWorkspace_Shutdown(object sender, System.EventArgs e)
		{
			OnWorkspaceStartup -= new zenOn.OnWorkspaceStartupEventHandler(MyWorkspace_OnWorkspaceStartup);
			OnWorkspaceExit -= new zenOn.OnWorkspaceExitEventHandler(MyWorkspace_OnWorkspaceExit);
		}
		
		/// <summary>
		/// The second Collect reclaims objects whose finalizers ran after the first pass.
		/// </summary>
		private void FreeObjects()
		{
			GC.Collect();
			
	  		//wait until all finaliz-objects are removed
		    GC.WaitForPendingFinalizers();
		    GC.Collect();
		}
		
		private void MyWorkspace_OnWorkspaceStartup()
		{
		}

		private void MyWorkspace_OnWorkspaceExit()
		{
			FreeObjects();
		}
		
		public void StartWizard(string strClassname)
		{
			// An unresolved name yields null, so nothing runs, and a name that is not
			// assembly-qualified is searched only in this assembly and mscorlib.
			Type objType = Type.GetType(strClassname);
			if(objType != null)
			{
				object[] ctorArgs = new object[1];
				ctorArgs[0] = this.ZenWorkspace;
				
				// The type needs a public constructor that accepts the workspace object, or this
				// throws.
				object objInstance = Activator.CreateInstance(objType, ctorArgs);
				if(objInstance != null)
				{
					objType.InvokeMember("StartWizard", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, objInstance, null);
				}
			}
		}
	}
}
