using System.Windows.Forms;

#nullable disable
namespace WorkspaceAddin;

public partial class Wizard_Analyzer_Export : Form
{




    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void enabledControl(bool isEnabled)
    {
        cboEquipmentRoot.Enabled = isEnabled;
        trvEquipment.Enabled = isEnabled;
        btnEqSelectAll.Enabled = isEnabled;
        btnEqDeselectAll.Enabled = isEnabled;
        lsvEventClasses.Enabled = isEnabled;
        btnEventClassesSelectAll.Enabled = isEnabled;
        btnEventClassesDeselectAll.Enabled = isEnabled;
        lsvEventGroups.Enabled = isEnabled;
        btnEventGroupsSelectAll.Enabled = isEnabled;
        btnEventGroupsDeselectAll.Enabled = isEnabled;
        lsvUsers.Enabled = isEnabled;
        btnUserSelectAll.Enabled = isEnabled;
        btnUserDeselectAll.Enabled = isEnabled;
        lsvProjects.Enabled = isEnabled;
        btnProjectsSelectAll.Enabled = isEnabled;
        btnProjectsDeselectAll.Enabled = isEnabled;
        txtProjectServer.Enabled = false;
        txtProjectStandby.Enabled = false;
        lsvVariables.Enabled = isEnabled;
        btnVariableDeselectAll.Enabled = isEnabled;
        btnVariableSelectAll.Enabled = isEnabled;
        txtSearchBox.Enabled = isEnabled;
        rdoAll.Enabled = isEnabled;
        rdoEquipment.Enabled = isEnabled;
        rdoHistorians.Enabled = isEnabled;
        rdoNotSelected.Enabled = isEnabled;
        btnArchiveDeselectAll.Enabled = isEnabled;
        btnArchiveSelectAll.Enabled = isEnabled;
        lsvArchives.Enabled = isEnabled;
        lsbFinish.Enabled = isEnabled;
    }


    private void setCheckBoxNodeEqTreeViewRecursiv(TreeNode Nodes, bool selected)
    {
        Nodes.Checked = selected;
        if (Nodes.Nodes.Count > 0)
            foreach (TreeNode aNodes in Nodes.Nodes)
                setCheckBoxNodeEqTreeViewRecursiv(aNodes, selected);
    }
}
