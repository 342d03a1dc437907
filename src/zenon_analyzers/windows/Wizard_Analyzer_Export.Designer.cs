using System.Windows.Forms;

#nullable disable
namespace WorkspaceAddin;

public partial class Wizard_Analyzer_Export : Form
{
    private System.ComponentModel.IContainer components = null;
    private ComboBox cboEquipmentRoot;
    private TreeView trvEquipment;
    private ListView lsvEventClasses;
    private Button btnEventClassesDeselectAll;
    private Button btnEventClassesSelectAll;
    private Button btnEventGroupsDeselectAll;
    private Button btnEventGroupsSelectAll;
    private ListView lsvEventGroups;
    private Button btnUserDeselectAll;
    private Button btnUserSelectAll;
    private ListView lsvUsers;
    private Button btnProjectsSelectAll;
    private ListView lsvProjects;
    private Button btnProjectsDeselectAll;
    private Button btnVariableDeselectAll;
    private Button btnVariableSelectAll;
    private ListView lsvVariables;
    private RadioButton rdoAll;
    private RadioButton rdoHistorians;
    private RadioButton rdoEquipment;
    private TextBox txtSearchBox;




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

    private Button btnArchiveSelectAll;
    private ListView lsvArchives;
    private Button btnArchiveDeselectAll;
    private TextBox txtProjectStandby;
    private TextBox txtProjectServer;
    private ListBox lsbFinish;
    private RadioButton rdoNotSelected;
    private Button btnEqDeselectAll;
    private Button btnEqSelectAll;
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
