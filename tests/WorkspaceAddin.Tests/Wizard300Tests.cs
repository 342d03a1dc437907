using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkspaceAddin.Tests
{
    public class Wizard300Tests
    {
        [Fact]
        public void StartWizardOpensTheFormWithTheWorkspaceProjects()
        {
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            string[] projects = null;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Export300"), form =>
            {
                Assert.IsType<Wizard_Export300>(form);
                projects = Sample.Control<ListView>(form, "lsvCheckProjects").Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "+" : "-")).ToArray();
            });

            Assert.Equal(new[] { "Plant_A+", "Plant_B-" }, projects);
        }
    }
}
