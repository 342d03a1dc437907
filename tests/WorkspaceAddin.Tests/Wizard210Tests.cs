using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkspaceAddin.Tests
{
    public class Wizard210Tests
    {
        [Fact]
        public void StartWizardOpensEveryPageAndNextGoesToTheSettings()
        {
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            string[] pages = null;
            string page = null, host = null, instance = null;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Analyzer_Export"), form =>
            {
                TabControl tabs = Sample.Control<TabControl>(form, "tabMenu");
                pages = tabs.TabPages.Cast<TabPage>().Where(p => p.Controls.Count > 0).Select(p => p.Text).ToArray();
                Sample.Control<Button>(form, "btnNext").PerformClick();
                page = tabs.SelectedTab.Text;
                host = Sample.Control<TextBox>(form, "txtDBHost").Text;
                instance = Sample.Control<TextBox>(form, "txtDBInstance").Text;
            });

            Assert.Equal(new[] { "Welcome", "Settings", "Equipment models", "Event classes", "Event groups", "Users", "Projects", "Historians", "Variables", "Finish" }, pages);
            Assert.Equal("Settings", page);
            Assert.Equal("localhost", host);
            Assert.Equal("ZA2", instance);
        }
    }
}
