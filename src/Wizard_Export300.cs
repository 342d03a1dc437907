/*
 * Drives a multi-page export wizard over a workspace and a metadata database, with a single
 * controller object holding all loaded and merged data. The constructor checks the workspace and
 * builds the controller. The Load handler fills the settings page, and the Load data button
 * connects, loads and merges data, then enables the selection pages. Each page's update method
 * rebuilds its list from the controller's merged dictionaries. Check handlers write the user's
 * choice back into the entry stored in each item's Tag. The archives and variables pages depend on
 * the set of checked projects, and the variables page also depends on the archive and equipment
 * selections. Export hands the final selections to the controller and reports into the finish
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using DRABEVAN.Wizard_Export_300.Controller;
using DRABEVAN.Wizard_Export_300.Databasedirector;
using DRABEVAN.Wizard_Export_300.ErrorHandling;
using DRABEVAN.Wizard_Export_300.MessageBox;

using zenOn;

namespace WorkspaceAddin
{
    public partial class Wizard_Export300 : Form
    {
        #region Members

        #region Constants

        /// <summary>
        /// Lowest VersionNumber of the workspace application that the constructor accepts; a lower
        /// number shows an error and closes the form before any controller exists.
        /// </summary>
        private const int ZENON_VERSION = 7500; // zenon Version 7.20 SP0 higher

        #endregion Constants

        #region Variables

        /// <summary>
        /// Guids of the projects currently checked on the projects page, parsed from each entry's
        /// Import_Tag. The archives and variables views iterate only these guids, so both stay
        /// empty until a project is checked. updateProjectView clears and refills it from
        /// IsSelected, and lsvProjects_ItemChecked adds or removes one guid, skipping a guid that
        /// is already present.
        /// </summary>
        private List<Guid> lstcheckedProjects = new List<Guid>();

        #endregion Variables

        #region flag

        /// <summary>
        /// Set in the finally block of every Load data click, including a failed one; while true,
        /// closing the form asks whether to save the settings.
        /// </summary>
        private bool hasLoadedData;

        /// <summary>
        /// True only while a select-all or deselect-all equipment button changes many nodes;
        /// trvEquipment_AfterCheck then skips its per-node variables rebuild, and the button
        /// rebuilds the variables list once at the end.
        /// </summary>
        private bool hasEqSelectedEvent;

        #endregion flag

        #region Objects

        /// <summary>
        /// Workspace passed to the constructor; read for the application name and version and
        /// handed to the controller.
        /// </summary>
        private IZenWorkspace myZenWork;

        /// <summary>
        /// Holds the loaded and merged entries that every view rebuild and the export read. It is
        /// created only when all constructor checks pass, and it is set to null in FormClosed after
        /// the database connection is closed.
        /// </summary>
        private Controller controller;

        /// <summary>
        /// Receives the renamed-object rows that MergeData returns as an out argument; when rows
        /// exist, loadData shows them and lets the user stop. Each Load data click clears it first.
        /// </summary>
        private List<String[]> listOfRenamedObjects;

        #region ListViewColumnSorterForExport

        /// <summary>
        /// Sorters for Export which are used in the updateView-Functions
        /// </summary>

        private DRABEVAN.Wizard_Export_300.Model.EquipmentEntry selectedEquipment; // The selected equipment modeling

        /// <summary>
        /// Each sorter is replaced whenever its list is rebuilt, so the sort column returns to 0
        /// and the order to None after every rebuild. In that state, a first click on column 0
        /// sorts ascending, because None is not Ascending.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorterEventClasses;
        private ListViewColumnSorter lvwColumnSorterEventGroups;
        private ListViewColumnSorter lvwColumnSorterUser;
        private ListViewColumnSorter lvwColumnSorterProject;
        private ListViewColumnSorter lvwColumnSorterVariable;
        private ListViewColumnSorter lvwColumnSorterArchive;

        #endregion
        #endregion

        #endregion Members

        #region Classes

        /// <summary>
        /// This class is an implementation of the 'IComparer' interface.
        /// It will be used to sort a listview.
        /// </summary>

        public class ListViewColumnSorter : System.Collections.IComparer
        {
            #region Members

            /// <summary>
            /// Specifies the column to be sorted
            /// </summary>
            private int ColumnToSort;

            /// <summary>
            /// Specifies the order in which to sort (i.e. 'Ascending').
            /// </summary>
            private SortOrder OrderOfSort;

            /// <summary>
            /// Case insensitive comparer object
            /// </summary>
            private System.Collections.CaseInsensitiveComparer ObjectCompare;

            #endregion

            #region Constructors

            /// <summary>
            /// Class constructor.  Initializes various elements.
            /// </summary>
            public ListViewColumnSorter()
            {
                // Initialize the column to '0'.
                ColumnToSort = 0;

                // Initialize the sort order to 'none'.
                OrderOfSort = SortOrder.None;

                // Initialize the CaseInsensitiveComparer object.
                ObjectCompare = new System.Collections.CaseInsensitiveComparer();
            }

            #endregion

            #region functions

            /// <summary>
            /// This method is inherited from the IComparer interface.
            /// It compares the two objects passed using a case insensitive comparison.
            /// </summary>
            /// <param name="x">First object to be compared</param>
            /// <param name="y">Second object to be compared</param>
            /// <returns>Result of comparison </returns>
            public int Compare(object x, object y)
            {
                // Compares the text of the sort column in both items with a case-insensitive
                // comparer. Example with texts "pump" and "Tank": the comparer returns a negative
                // value, so Ascending puts pump first and Descending negates it to put Tank first.
                // None returns 0 for every pair, leaving no defined order. Both items need a
                // subitem at the sort column, otherwise the SubItems indexer throws.
                int compareResult;
                ListViewItem listviewX, listviewY;

                // Cast the objects to be compared to ListViewItem objects.
                listviewX = (ListViewItem)x;
                listviewY = (ListViewItem)y;

                // Compare the two items.
                compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

                // Calculate correct return value based on object comparison.
                if (OrderOfSort == SortOrder.Ascending)
                {
                    // Ascending sort is selected, return normal result of compare operation.
                    return compareResult;
                }
                else if (OrderOfSort == SortOrder.Descending)
                {
                    // Descending sort is selected, return negative result of compare operation.
                    return (-compareResult);
                }
                else
                {
                    // Return '0' to indicate they are equal.
                    return 0;
                }
            }

            #endregion

            #region GetSet

            /// <summary>
            /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
            /// </summary>
            public int SortColumn
            {
                set
                {
                    ColumnToSort = value;
                }
                get
                {
                    return ColumnToSort;
                }
            }

            /// <summary>
            /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
            /// </summary>
            public SortOrder Order
            {
                set
                {
                    OrderOfSort = value;
                }
                get
                {
                    return OrderOfSort;
                }
            }

            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls, hides Back, disables Finish and shows an error; this overload
        /// assigns neither the workspace nor the controller.
        /// </summary>
        public Wizard_Export300()
        {
            InitializeComponent();

            btnBack.Visible = false;
            btnFinish.Enabled = false;

            MessageBox.Show("You must set the this.Application Parameter", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure by closing the form and
        /// returning. The controller and rename list are created only after every check has passed.
        /// </summary>
        public Wizard_Export300(IZenWorkspace myZenWorkspace)
        {
            InitializeComponent();

            btnBack.Visible = false;
            btnFinish.Enabled = false;

            myZenWork = myZenWorkspace;

            // The null check has to come first because each later check dereferences the
            // workspace.
            if (myZenWork == null)
            {
                MessageBox.Show("There is no workspace loaded. Load a workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            if (myZenWork.Application.VersionNumber < ZENON_VERSION)
            {
                MessageBox.Show("This Wizard works only with zenon Version 7.20 or higher!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // A workspace without an active document is rejected here, before any project data is
            // read.
            if (myZenWork.ActiveDocument == null)
            {
                MessageBox.Show("There is no active project. Load a project!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // When the helper's multi-user check returns true, the form closes with no message
            // from this code.
            if (DRABEVAN.GeneralClasses.ZenonHelpers.CheckMultiUser(myZenWork))
            {
                this.Close();
                return;
            }

            // Reached only when all four checks passed; every later handler relies on this
            // controller.
            controller = new Controller(myZenWork);
            listOfRenamedObjects = new List<String[]>();
        }

        #endregion Constructors

        #region Functions

        #region public Functions

        /// <summary>
        /// These static members return fixed values (name, description, category, a true flag and
        /// version 0) and touch no instance state.
        /// </summary>
        public static String GetWizardName()
        {
            return "Export Wizard for Analyzer 3.00";
        }

        public static String GetWizardInfo()
        {
            return "This wizard exports the project meta data to the Analyzer 3.00";
        }

        public static String GetWizardCategory()
        {
            return "Analyzer";
        }

        public static Boolean IsZenOnWizard()
        {
            return true;
        }

        public static Int32 GetWizardVersion()
        {
            return 0;
        }

        /// <summary>
        /// Shows the form modally unless it has already been disposed.
        /// </summary>
        public void StartWizard()
        {
            if (!this.IsDisposed) this.ShowDialog();
        }

        #endregion

        #region Form

        /// <summary>
        /// Picks the header image from the application name, fills the database settings from the
        /// controller's stored settings, fills the project checklist, and then locks every
        /// selection page until data is loaded.
        /// </summary>
        private void Wizard_Analyzer_Export_Load(object sender, EventArgs e)
        {
            String applicationName = "zenon";
            try
            {
                // Substring(0, 5) throws when the name is null or shorter than five characters;
                // the catch then keeps the default value. Example: a name whose first five
                // characters equal the default selects the picZenon header.
                applicationName = myZenWork.Application.Name.Substring(0, 5);
            }
            catch (Exception)
            {
                Debug.Print("zenon Name in zenon API is not set or wrong!");
            }

            // Exactly one of the two header pictures is visible after this branch.
            if (applicationName.Equals("zenon"))
            {
                picZenon.Visible = true;
                picOEM.Visible = false;
            }
            else
            {
                picZenon.Visible = false;
                picOEM.Visible = true;
            }

            txtDBHost.Text = controller.GetSettingDBHost;
            txtDBName.Text = controller.GetSettingDBName;
            txtUserName.Text = controller.GetSettingDBUser;
            txtPassword.Text = controller.GetSettingDBPassword;
            // Setting SelectedIndex raises cboAuthentication_SelectedIndexChanged; index 0 clears
            // the user name set just above, replaces the password text and disables both boxes.
            cboAuthentication.SelectedIndex = controller.GetSettingIsWindows ? 0 : 1;
            // This runs after that handler, so the remember box follows the stored password even
            // when the handler has just unchecked it.
            chkRememberPassword.Checked = controller.GetSettingDBPassword != string.Empty;
            chkOnlyInsert.Checked = controller.GetSettingOnlyInsertAllowed;

            // Fills the source-project checklist on the settings page before any database
            // connection exists; its checked names are read when Load data runs.
            controller.GetProjectSelectionList(ref lsvCheckProjects);

            // Selection pages stay disabled until loadData completes and re-enables them.
            enabledControl(false);
        }

        /// <summary>
        /// Moves one page back; at page 0 nothing changes. tabMenu_Selecting then adjusts the
        /// buttons.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            int currentIndex = tabMenu.SelectedIndex;
            if (currentIndex > 0)
            {
                tabMenu.SelectedIndex = currentIndex - 1;
            }
        }

        /// <summary>
        /// Moves one page forward; tabMenu_Selecting hides this button on the last page.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            int currentIndex = tabMenu.SelectedIndex;
            if (currentIndex < tabMenu.TabPages.Count)
            {
                tabMenu.SelectedIndex = currentIndex + 1;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sets the navigation buttons for the page about to be shown. With the 11 pages added in
        /// InitializeComponent, lastIndex is 10: page 0 shows only Next, page 10 shows only Back
        /// and enables Finish, and pages 1 to 9 show both. Finish can still stay invisible, because
        /// only a Load data click makes it visible.
        /// </summary>
        private void tabMenu_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Every page change locks the server boxes; only selecting a project row enables them
            // again.
            txtProjectServer.Enabled = false;
            txtProjectStandby.Enabled = false;

            int currentIndex = e.TabPageIndex;
            int lastIndex = tabMenu.TabPages.Count - 1;

            if (currentIndex == 0)
            {
                btnNext.Visible = true;
                btnBack.Visible = false;
                btnFinish.Enabled = false;
            }
            else if (currentIndex == lastIndex)
            {
                btnNext.Visible = false;
                btnBack.Visible = true;
                btnFinish.Enabled = true;
            }
            else
            {
                btnNext.Visible = true;
                btnBack.Visible = true;
                btnFinish.Enabled = false;
            }
        }

        /// <summary>
        /// Repaints the multiline tab strip when its size changes.
        /// </summary>
        private void tabMenu_SizeChanged(object sender, EventArgs e)
        {
            tabMenu.Refresh();
        }

        /// <summary>
        /// Saves settings only after a load attempt and a Yes answer, then closes the database
        /// connection and drops the controller.
        /// </summary>
        private void Wizard_Analyzer_Export_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (hasLoadedData && MessageBox.Show("Would you like to save your settings?", "Form Closing", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                controller.SaveUserSettings(chkRememberPassword.Checked, chkOnlyInsert.Checked);
            }

            controller.CloseDBConnection();
            controller = null;

            // Collect, wait for finalizers, and collect again, so that objects whose finalizers
            // ran in between are reclaimed before the form is gone.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Updates all views of the wizard.
        /// </summary>
        private void updateControls()
        {
            // Rebuilds every page from the controller's merged data. The order matters: the
            // equipment step selects the first root, which builds the tree through the combo
            // handler, and the project step refills lstcheckedProjects before the variables and
            // archives steps read it.
            try
            {
                updateEquipementModelingView();
                updateEventGroupView();
                updateEventClassesView();
                updateUserView();
                updateProjectView();
                // An empty search text here shows all variables regardless of the search box;
                // loadData rebuilds the list again with the box's current text.
                updateVariableView("");
                updateArchivesView();
                updateEfficiencyView();
            }
            catch (Exception ex)
            {
                // The first exception ends the remaining rebuilds and is only logged, so later
                // pages keep their previous contents.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Enables or disables the selection controls of the wizard.
        /// </summary>
        private void enabledControl(bool isEnabled)
        {
            // One flag enables or disables every selection control on the equipment, event, user,
            // project, variable, archive, efficiency and finish pages.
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
            // The server boxes are disabled whatever the flag is; only
            // lsvProjects_SelectedIndexChanged enables them, for a single project.
            txtProjectServer.Enabled = false;
            txtProjectStandby.Enabled = false;

            lsvVariables.Enabled = isEnabled;
            btnVariableDeselectAll.Enabled = isEnabled;
            btnVariableSelectAll.Enabled = isEnabled;
            txtSearchBox.Enabled = isEnabled;
            rbtnAll.Enabled = isEnabled;
            rbtnChecked.Enabled = isEnabled;
            rbtnUnchecked.Enabled = isEnabled;
            rbtnShowAll.Enabled = isEnabled;
            rbtnEquipment.Enabled = isEnabled;
            rbtnHistorians.Enabled = isEnabled;

            btnArchiveDeselectAll.Enabled = isEnabled;
            btnArchiveSelectAll.Enabled = isEnabled;
            lsvArchives.Enabled = isEnabled;

            // The finish list follows the flag here; btnFinish_Click enables it again after export
            // so that results can be copied.
            lsbFinish.Enabled = isEnabled;

            // Disabling Panel2 disables every efficiency item control inside it in one step.
            spcEfficiencyClass.Panel2.Enabled = isEnabled;
            btnEfficiencyClassDeselectAll.Enabled = isEnabled;
            btnEfficiencyClassSelectAll.Enabled = isEnabled;
        }

        #endregion Form

        #region Events

        #region Archives

        /// <summary>
        /// Writes the archive's new check state into its entry, lets the controller update the
        /// archives tied to it, and rebuilds the variables list, whose Archives filter depends on
        /// which archives are selected.
        /// </summary>
        private void lsvArchives_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvArchives.Items != null)
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

                DRABEVAN.Wizard_Export_300.Model.ArchiveEntry tmpArchiveEntry = (DRABEVAN.Wizard_Export_300.Model.ArchiveEntry)e.Item.Tag;
                tmpArchiveEntry.IsSelected = e.Item.Checked;

                // Passes the entry and its new state to the controller; updateArchivesView makes
                // the same call for each basic archive it lists.
                controller.UpdateFollowArchiv(tmpArchiveEntry, tmpArchiveEntry.IsSelected);

                // update variables
                lsvVariables.ItemChecked -= new System.Windows.Forms.ItemCheckedEventHandler(this.lsvVariables_ItemChecked);
                // The variables handler is detached during the rebuild so that setting Checked on
                // the new items does not run lsvVariables_ItemChecked.
                updateVariableView(txtSearchBox.Text);
                lsvVariables.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvVariables_ItemChecked);

                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// A click on the current sort column flips between ascending and descending; a click on
        /// another column switches to it ascending. Example: after a rebuild, clicking column 2
        /// sorts ascending by column 2, and a second click sorts descending.
        /// </summary>
        private void lsvArchives_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            /// Determine whether the column is the same as the last column clicked.
            if (e.Column == lvwColumnSorterArchive.SortColumn)
            {
                /// Reverse the current sort direction for this column.
                if (lvwColumnSorterArchive.Order == SortOrder.Ascending)
                {
                    lvwColumnSorterArchive.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorterArchive.Order = SortOrder.Ascending;
                }
            }
            else
            {
                /// Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterArchive.SortColumn = e.Column;
                lvwColumnSorterArchive.Order = SortOrder.Ascending;
            }

            /// Perform the sort with these new sort options.
            lsvArchives.Sort();
        }
        #endregion ProjektHistorian

        #region Button

        /// <summary>
        /// Each Checked change raises lsvArchives_ItemChecked, so checking n archives runs n
        /// controller updates and n variables rebuilds.
        /// </summary>
        private void btnArchiveSelectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            foreach (ListViewItem lvi in lsvArchives.Items)
            {
                lvi.Checked = true;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Like select-all, each unchecked item runs the full archive handler and a variables
        /// rebuild.
        /// </summary>
        private void btnArchiveDeselectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            foreach (ListViewItem lvi in lsvArchives.Items)
            {
                lvi.Checked = false;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }
        #endregion Button

        /// <summary>
        /// This function updates the archives view.
        /// </summary>
        private void updateArchivesView()
        {
            // Lists the basic archives of the checked projects, with each entry in its item's Tag
            // and its stored check state.
            try
            {
                lsvArchives.BeginUpdate();
                // Clear removes the columns as well as the items, so the columns are added again
                // in the same order as the subitems filled below.
                lsvArchives.Clear();
                lsvArchives.Columns.Add(cluArchiveVisualName);
                lsvArchives.Columns.Add(cluArchiveLongName);
                lsvArchives.Columns.Add(cluArchiveShortName);
                lsvArchives.Columns.Add(cluArchiveProjectName);
                lsvArchives.Columns.Add(cluArchiveDescription);

                // A fresh sorter resets the column state; it is attached after the items are
                // added.
                lvwColumnSorterArchive = new ListViewColumnSorter();

                List<ListViewItem> listItemCollection = new List<ListViewItem>();
                foreach (Guid projectGuid in lstcheckedProjects)
                {
                    DRABEVAN.Wizard_Export_300.Model.ProjectEntry analyzerProject = new DRABEVAN.Wizard_Export_300.Model.ProjectEntry();
                    // Looks up the checked project by its guid string to fill the project-name
                    // column.
                    controller.GetMergedProjects().TryGetValue(projectGuid.ToString(), out analyzerProject);

                    // Restricts the merged archives to those of the current project before they
                    // are listed.
                    foreach (DRABEVAN.Wizard_Export_300.Model.ArchiveEntry tmpArchiveEntry in controller.GetMergedArchives().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value).Values)
                    {
                        //Only basic archives will be shown because the aggregate archive will be selected automatically if the corrsponding basic archive is selected
                        if (tmpArchiveEntry.SourceShortName == String.Empty)
                        {
                            // Columns: analyzer name, project name, reference, project display
                            // name, description.
                            ListViewItem item = new System.Windows.Forms.ListViewItem(tmpArchiveEntry.VisualnameAnalyzer);
                            item.SubItems.Add(tmpArchiveEntry.Visualname);
                            item.SubItems.Add(tmpArchiveEntry.Reference);
                            item.SubItems.Add(analyzerProject.Visualname);
                            item.SubItems.Add(tmpArchiveEntry.Description);
                            item.Tag = tmpArchiveEntry;
                            // Checked is set before the item joins the list, so it raises no
                            // ItemChecked event.
                            item.Checked = tmpArchiveEntry.IsSelected;

                            listItemCollection.Add(item);
                            // Repeats the controller update with each shown archive's stored
                            // state, so the archives tied to it match after every rebuild.
                            controller.UpdateFollowArchiv(tmpArchiveEntry, tmpArchiveEntry.IsSelected);
                        }
                    }
                }

                // All items are added in one batch inside BeginUpdate and EndUpdate.
                lsvArchives.Items.AddRange(listItemCollection.ToArray());
                lsvArchives.ListViewItemSorter = lvwColumnSorterArchive;

                lsvArchives.EndUpdate();

                if (lsvArchives.Items.Count > 0)
                {
                    // RedrawItems with index 0 needs at least one item, hence the count check.
                    lsvArchives.RedrawItems(0, 0, false);
                }
            }
            catch (Exception e)
            {
                // A failure is only printed to the debug output; the list keeps whatever was built
                // up to that point.
                Debug.Print("ERROR updateArchives: " + e.Message + " " + e.Source);
            }
        }

        #endregion

        #region Efficiency

        /// <summary>
        /// Clears the check box of every efficiency item control.
        /// </summary>
        private void btnEfficiencyClassDeselectAll_Click(object sender, EventArgs e)
        {
            setAllCheckBoxes(false);
        }

        /// <summary>
        /// Sets the check box of every efficiency item control.
        /// </summary>
        private void btnEfficiencyClassSelectAll_Click(object sender, EventArgs e)
        {
            setAllCheckBoxes(true);
        }

        /// <summary>
        /// Rebuilds the efficiency page as two header labels followed by one item control for each
        /// merged class that is not deleted, stacked from the top.
        /// </summary>
        private void updateEfficiencyView()
        {
            spcEfficiencyClassItems.Panel1.Controls.Clear();

            // Vertical position of the next item control. It starts at 40, under the headers at y
            // 20, and grows by 30, so the third control sits at 40 + 2 × 30 = 100.
            int EFFI_START_Y = 40;

            Label lblName = new Label();
            spcEfficiencyClassItems.Panel1.Controls.Add(lblName);
            {
                lblName.Name = "lblName";
                lblName.Text = "Efficiency Class Name:";
                lblName.Location = new System.Drawing.Point(10, 20);
                lblName.Size = new System.Drawing.Size(250, 20);
                lblName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
            }
            Label lblNormalisation = new Label();
            spcEfficiencyClassItems.Panel1.Controls.Add(lblNormalisation);
            {
                lblNormalisation.Name = "lblNormaliszation";
                lblNormalisation.Text = "Normalisation:";
                lblNormalisation.Location = new System.Drawing.Point(270, 20);
                lblNormalisation.Size = new System.Drawing.Size(150, 20);
                lblNormalisation.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
            }

            // Deleted classes get no control and so cannot be selected.
            foreach (DRABEVAN.Wizard_Export_300.Model.EfficiencyEntry tmpEffiEntry in controller.GetMergedEfficiencyClasses().Values)
            {
                if (!tmpEffiEntry.IsDeleted)
                {
                    WorkspaceAddin.Wizard_Export_300.Views.Controls.EfficiencyItemControl uCtrl = new WorkspaceAddin.Wizard_Export_300.Views.Controls.EfficiencyItemControl();
                    spcEfficiencyClassItems.Panel1.Controls.Add(uCtrl);

                    // The control name is built from the entry's Import_Tag.
                    uCtrl.Name = "effiControl_" + tmpEffiEntry.Import_Tag;
                    uCtrl.Location = new System.Drawing.Point(10, EFFI_START_Y);
                    uCtrl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
                    // Binds the control to its efficiency entry; selections are made through the
                    // control.
                    uCtrl.AttachItem(tmpEffiEntry);

                    EFFI_START_Y += 30;
                }
            }

        }

        /// <summary>
        /// Matches controls by type name, so the two header labels are skipped; Update repaints the
        /// panel after all changes.
        /// </summary>
        private void setAllCheckBoxes(Boolean value)
        {
            foreach (Control c in spcEfficiencyClassItems.Panel1.Controls)
            {
                if (c.GetType().Name == "EfficiencyItemControl")
                {
                    ((WorkspaceAddin.Wizard_Export_300.Views.Controls.EfficiencyItemControl)c).SetCheckBox(value);
                }
            }
            spcEfficiencyClassItems.Panel1.Update();
        }

        #endregion Efficiency

        #region Equipment Models

        /// <summary>
        /// Calls updating methods to check the correct path to all selected items.
        /// Sets "IsSelected()" for updating equipment model export.
        /// </summary>
        private void trvEquipment_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Keeps the tree consistent: a checked node checks all of its ancestors, and an
            // unchecked node unchecks all of its descendants. Each change is also written to the
            // node's entry. Setting Checked on another node raises AfterCheck for that node too,
            // so this handler runs again for each node it changes.
            trvEquipment.BeginUpdate();

            if (e.Node.Checked)
            {
                ((DRABEVAN.Wizard_Export_300.Model.EquipmentEntry)e.Node.Tag).IsSelected = true;

                //All parent nodes should be selected
                checkPathTo_EquipmentModeling(e.Node);
            }
            else
            {
                ((DRABEVAN.Wizard_Export_300.Model.EquipmentEntry)e.Node.Tag).IsSelected = false;

                //All children should be deselected
                unCheckChildren_EquipmentModeling(e.Node);
            }

            // Skipped during select-all or deselect-all so that the variables list is not rebuilt
            // once per node.
            if (!hasEqSelectedEvent)
            {
                updateVariableView(txtSearchBox.Text);
            }

            trvEquipment.EndUpdate();
        }

        /// <summary>
        /// Checks every node depth first with the flag raised, then rebuilds the variables list
        /// once.
        /// </summary>
        private void btnEqSelectAll_Click(object sender, EventArgs e)
        {
            trvEquipment.BeginUpdate();

            // Raised before the loop so that the nested AfterCheck calls skip their rebuild.
            hasEqSelectedEvent = true;
            foreach (TreeNode node in trvEquipment.Nodes)
            {
                setCheckBoxNodeEqTreeViewRecursiv(node, true);
            }
            hasEqSelectedEvent = false;

            updateVariableView(txtSearchBox.Text);
            trvEquipment.EndUpdate();
        }

        /// <summary>
        /// Only the top-level nodes are unchecked here; their AfterCheck handling unchecks all
        /// descendants.
        /// </summary>
        private void btnEqDeselectAll_Click(object sender, EventArgs e)
        {
            trvEquipment.BeginUpdate();

            hasEqSelectedEvent = true;
            foreach (TreeNode node in trvEquipment.Nodes)
            {
                node.Checked = false;
            }
            hasEqSelectedEvent = false;

            updateVariableView(txtSearchBox.Text);
            trvEquipment.EndUpdate();
        }

        /// <summary>
        /// Updates the tree with selected Equipment Root 
        /// </summary>
        private void cboEquipmentRoot_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Finds the merged root entry whose description matches the chosen text, then rebuilds
            // the tree for that root's model.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Stays a fresh entry with default guids when no root matches.
            selectedEquipment = new DRABEVAN.Wizard_Export_300.Model.EquipmentEntry();
            //Only one item should be selected 
            Dictionary<string, DRABEVAN.Wizard_Export_300.Model.EquipmentEntry> dicEqMerged = controller.GetMergedEquipments();
            foreach (KeyValuePair<string, DRABEVAN.Wizard_Export_300.Model.EquipmentEntry> item in dicEqMerged)
            {
                // The first root whose description matches wins, so two roots with the same
                // description always resolve to the first one found in the dictionary.
                if (item.Value.Description == cboEquipmentRoot.Items[cboEquipmentRoot.SelectedIndex].ToString() & item.Value.NestingLevel == 0)
                {
                    selectedEquipment = item.Value;
                    break;
                }
            }

            trvEquipment.BeginUpdate();
            trvEquipment.Nodes.Clear();
            // Building from the root's ParentGuid makes the root itself the single top node; the
            // model guid keeps entries of other models out.
            createTreeNodesRecursive(trvEquipment.Nodes, selectedEquipment.ParentGuid, dicEqMerged, selectedEquipment.ModelGuid);
            // Sort orders the sibling nodes by their text; ExpandAll then opens the whole tree.
            trvEquipment.Sort();
            trvEquipment.ExpandAll();
            trvEquipment.EndUpdate();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Recursive formular to activate all parent nodes to a selected node.
        /// </summary>
        private void checkPathTo_EquipmentModeling(TreeNode nodeChild)
        {
            // Walks up from the node, marking each ancestor's entry selected and checking it until
            // the top node is reached.
            if (nodeChild.Parent != null)
            {
                ((DRABEVAN.Wizard_Export_300.Model.EquipmentEntry)nodeChild.Parent.Tag).IsSelected = true;

                //Prevent extra calls
                nodeChild.Parent.Checked = true;
                checkPathTo_EquipmentModeling(nodeChild.Parent);
            }
        }

        /// <summary>
        /// Recursive formular to deactivate all children to a deselected node.
        /// </summary>
        private void unCheckChildren_EquipmentModeling(TreeNode nodeParent)
        {
            // Walks down the whole subtree, marking each descendant's entry unselected and
            // unchecking it.
            if (0 < nodeParent.Nodes.Count)
            {
                System.Collections.IEnumerator ienum = nodeParent.Nodes.GetEnumerator();
                while (ienum.MoveNext())
                {
                    TreeNode node = ((TreeNode)(ienum.Current));
                    ((DRABEVAN.Wizard_Export_300.Model.EquipmentEntry)node.Tag).IsSelected = false;

                    //Prevent extra calls
                    node.Checked = false;
                    unCheckChildren_EquipmentModeling(node);
                }
            }
        }

        /// <summary>
        /// Creates the tree view for merged Equipments.
        /// </summary>
        private void createTreeNodesRecursive(TreeNodeCollection parentNode, Guid ParentGuid, Dictionary<string, DRABEVAN.Wizard_Export_300.Model.EquipmentEntry> dicEq, Guid SelectedModel)
        {
            // Scans the whole dictionary for each node to find the children of ParentGuid within
            // the selected model, then recurses under each child, so each level costs one full
            // pass over the entries.
            foreach (DRABEVAN.Wizard_Export_300.Model.EquipmentEntry tmpEqEntry in dicEq.Values)
            {
                if (tmpEqEntry.ParentGuid.Equals(ParentGuid))
                {
                    if (tmpEqEntry.ModelGuid.Equals(SelectedModel))
                    {
                        String strName = tmpEqEntry.Visualname;
                        // A non-empty name that differs from the analyzer name gets that name
                        // appended. Example: "Pump" with analyzer name "P1" gives "Pump (P1)";
                        // when both are "Pump", the label stays "Pump".
                        if (!tmpEqEntry.Visualname.Equals("") && !tmpEqEntry.VisualnameAnalyzer.Equals(tmpEqEntry.Visualname))
                        {
                            strName += " (" + tmpEqEntry.VisualnameAnalyzer + ")";
                        }

                        //Only one inserting over Dic-Iteration
                        TreeNode tmpNode = new TreeNode(strName);
                        // Nodes start with the stored selection, and a checked node then checks
                        // its path so that its ancestors show as selected.
                        tmpNode.Checked = (Boolean)tmpEqEntry.IsSelected;
                        tmpNode.Tag = tmpEqEntry;
                        parentNode.Add(tmpNode);

                        //If tmpNode.Checked == true, make sure for correct path
                        if (tmpNode.Checked)
                        {
                            checkPathTo_EquipmentModeling(tmpNode);
                        }

                        // The entry's Reference must parse as a Guid, otherwise the constructor
                        // throws; children are the entries whose ParentGuid equals it.
                        Guid newChildGuid = new Guid(tmpEqEntry.Reference); //Vorteil da gleich zur reference
                        createTreeNodesRecursive(tmpNode.Nodes, newChildGuid, dicEq, SelectedModel);
                    }
                }
            }
        }

        /// <summary>
        /// Activates all or none eq. checkbox
        /// </summary>
        private void setCheckBoxNodeEqTreeViewRecursiv(TreeNode Nodes, Boolean selected)
        {
            // Sets the node before its children, depth first; each set raises AfterCheck.
            Nodes.Checked = selected;
            if (Nodes.Nodes.Count > 0)
            {
                foreach (TreeNode node in Nodes.Nodes)
                {
                    setCheckBoxNodeEqTreeViewRecursiv(node, selected);
                }
            }
        }

        /// <summary>
        /// Updates the equipment modeling combobox.
        /// </summary>
        private void updateEquipementModelingView()
        {
            // Lists the description of each non-deleted top-level equipment entry in the root
            // combo.
            cboEquipmentRoot.BeginUpdate();
            cboEquipmentRoot.Items.Clear();

            //Only the root node should be shown
            Dictionary<string, DRABEVAN.Wizard_Export_300.Model.EquipmentEntry> dicEqMerged = controller.GetMergedEquipments();
            foreach (KeyValuePair<string, DRABEVAN.Wizard_Export_300.Model.EquipmentEntry> item in dicEqMerged)
            {
                if (item.Value.NestingLevel == 0 && !item.Value.IsDeleted)
                {
                    cboEquipmentRoot.Items.Add(item.Value.Description);
                }
            }

            if (cboEquipmentRoot.Items.Count > 0)
            {
                // Selecting the first root raises cboEquipmentRoot_SelectedIndexChanged, which
                // builds the tree; with no roots, the tree is not rebuilt here.
                cboEquipmentRoot.SelectedIndex = 0;
            }

            cboEquipmentRoot.EndUpdate();
        }

        #endregion Equipment Models

        #region EventClasses

        /// <summary>
        /// Writes the item's check state into the event class entry stored in its Tag.
        /// </summary>
        private void lsvEventClasses_ItemChecked(object sender, ItemCheckedEventArgs e)

        {
            if (lsvEventClasses.Items != null)
            {
                ((DRABEVAN.Wizard_Export_300.Model.EventClassEntry)e.Item.Tag).IsSelected = e.Item.Checked;
            }
        }

        /// <summary>
        /// Same toggle rules as the archive list; any failure is only printed.
        /// </summary>
        private void lsvEventClasses_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                /// Determine whether the column is the same as the last column clicked.
                if (e.Column == lvwColumnSorterEventClasses.SortColumn)
                {
                    /// Reverse the current sort direction for this column.
                    if (lvwColumnSorterEventClasses.Order == SortOrder.Ascending)
                    {
                        lvwColumnSorterEventClasses.Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvwColumnSorterEventClasses.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    /// Set the column number that is to be sorted; default to ascending.
                    lvwColumnSorterEventClasses.SortColumn = e.Column;
                    lvwColumnSorterEventClasses.Order = SortOrder.Ascending;
                }

                /// Perform the sort with these new sort options.
                lsvEventClasses.Sort();
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Each item change runs lsvEventClasses_ItemChecked, which updates the entry.
        /// </summary>
        private void btnEventClassesSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvEventClasses.Items)
            {
                lvi.Checked = true;
            }
        }

        /// <summary>
        /// Each item change runs lsvEventClasses_ItemChecked, which updates the entry.
        /// </summary>
        private void btnEventClassesDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvEventClasses.Items)
            {
                lvi.Checked = false;
            }
        }

        /// <summary>
        /// This function updates the event classes view.
        /// </summary>
        private void updateEventClassesView()
        {
            // Lists the non-deleted merged event classes with analyzer name, name and description,
            // each linked to its entry by Tag.
            lsvEventClasses.BeginUpdate();
            lsvEventClasses.Clear();
            lsvEventClasses.Columns.Add(cluNameAnalyzer);
            lsvEventClasses.Columns.Add(cluNameGlobal);
            lsvEventClasses.Columns.Add(cluDescription);

            // Replacing the sorter resets the column sort state after each rebuild.
            lvwColumnSorterEventClasses = new ListViewColumnSorter();

            foreach (DRABEVAN.Wizard_Export_300.Model.EventClassEntry tmpEventClassEntry in controller.GetMergedEventClasses().Values)
            {
                if (!tmpEventClassEntry.IsDeleted)
                {
                    ListViewItem item = new System.Windows.Forms.ListViewItem(tmpEventClassEntry.VisualnameAnalyzer);
                    item.SubItems.Add(tmpEventClassEntry.Visualname);
                    item.SubItems.Add(tmpEventClassEntry.Description);
                    item.Tag = tmpEventClassEntry;
                    // Checked is set before the item is added, so no ItemChecked event fires.
                    item.Checked = tmpEventClassEntry.IsSelected;
                    lsvEventClasses.Items.Add(item);
                }
            }

            lsvEventClasses.ListViewItemSorter = lvwColumnSorterEventClasses;

            lsvEventClasses.EndUpdate();
        }

        #endregion EventClasses

        #region EventGroups

        /// <summary>
        /// Writes the item's check state into the event group entry stored in its Tag.
        /// </summary>
        private void lsvEventGroups_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvEventGroups.Items != null)
            {
                ((DRABEVAN.Wizard_Export_300.Model.EventGroupEntry)e.Item.Tag).IsSelected = e.Item.Checked;
            }
        }

        /// <summary>
        /// Same toggle rules as the other lists: the same column flips the order, and another
        /// column sorts ascending.
        /// </summary>
        private void lsvEventGroups_ColumnClick(object sender, ColumnClickEventArgs e)
        {

            /// Determine whether the column is the same as the last column clicked.
            if (e.Column == lvwColumnSorterEventGroups.SortColumn)
            {
                /// Reverse the current sort direction for this column.
                if (lvwColumnSorterEventGroups.Order == SortOrder.Ascending)
                {
                    lvwColumnSorterEventGroups.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorterEventGroups.Order = SortOrder.Ascending;
                }

            }
            else
            {
                /// Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterEventGroups.SortColumn = e.Column;
                lvwColumnSorterEventGroups.Order = SortOrder.Ascending;
            }

            /// Perform the sort with these new sort options.
            lsvEventGroups.Sort();

        }

        /// <summary>
        /// Each item change runs lsvEventGroups_ItemChecked.
        /// </summary>
        private void btnEventGroupsSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvEventGroups.Items)
            {
                lvi.Checked = true;
            }
        }

        /// <summary>
        /// Each item change runs lsvEventGroups_ItemChecked.
        /// </summary>
        private void btnEventGroupsDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvEventGroups.Items)
            {
                lvi.Checked = false;
            }
        }

        /// <summary>
        /// This function updates the event groups view.
        /// </summary>
        private void updateEventGroupView()
        {
            // Lists the non-deleted merged event groups in the same three columns as the event
            // classes.
            lsvEventGroups.BeginUpdate();
            lsvEventGroups.Clear();
            lsvEventGroups.Columns.Add(cluGroupNameAnalyzer);
            lsvEventGroups.Columns.Add(cluGroupNameGlobal);
            lsvEventGroups.Columns.Add(cluGroupDescription);

            lvwColumnSorterEventGroups = new ListViewColumnSorter();

            foreach (DRABEVAN.Wizard_Export_300.Model.EventGroupEntry tmpEventGroupEntry in controller.GetMergedEventGroups().Values)
            {
                if (!tmpEventGroupEntry.IsDeleted)
                {
                    ListViewItem item = new System.Windows.Forms.ListViewItem(tmpEventGroupEntry.VisualnameAnalyzer);
                    item.SubItems.Add(tmpEventGroupEntry.Visualname);
                    item.SubItems.Add(tmpEventGroupEntry.Description);
                    item.Tag = tmpEventGroupEntry;
                    item.Checked = tmpEventGroupEntry.IsSelected;
                    lsvEventGroups.Items.Add(item);
                }
            }

            lsvEventGroups.ListViewItemSorter = lvwColumnSorterEventGroups;
            lsvEventGroups.EndUpdate();
        }

        #endregion EventGroups

        #region Finish

        /// <summary>
        /// Runs the export once, then locks the selection pages and changes Cancel to Close; only
        /// another Load data click shows Finish again.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            btnFinish.Enabled = false;
            // The list box and progress bar are passed so that the controller can report into
            // them, together with the two option check boxes.
            controller.ExportData(ref lsbFinish, ref pgbFinish, chkOnlyInsert.Checked, chkUpdateVisualNames.Checked);
            enabledControl(false);
            // Re-enabled after enabledControl(false) so that the results can be selected and
            // copied.
            lsbFinish.Enabled = true;
            btnFinish.Visible = false;

            Cursor = System.Windows.Forms.Cursors.Default;
            btnCancel.Text = "Close";
        }

        //Copy/ctrl+c
        private void lsbFinish_KeyDown(object sender, KeyEventArgs e)
        {
            // Copies the selected result lines, each followed by CRLF. Example: selected lines "A"
            // and "B" give "A\r\nB\r\n". Each selected item is read as a String.
            if (e.Control && e.KeyCode == Keys.C && lsbFinish.SelectedItems.Count > 0)
            {
                Clipboard.Clear();
                String result = String.Empty;
                foreach (String item in lsbFinish.SelectedItems)
                {
                    result += item + "\r\n";
                }
                Clipboard.SetText(result);
            }
        }

        #endregion Finish

        #region Projects

        /// <summary>
        /// Updates the project entry and the checked-guid list, then rebuilds the variables and
        /// archives lists, which show only checked projects.
        /// </summary>
        private void lsvProjects_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvProjects.Items != null)
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                lsvProjects.BeginUpdate();

                DRABEVAN.Wizard_Export_300.Model.ProjectEntry tmp = (DRABEVAN.Wizard_Export_300.Model.ProjectEntry)e.Item.Tag;
                tmp.IsSelected = e.Item.Checked;

                if (e.Item.Checked)
                {
                    // Import_Tag must parse as a Guid; the Contains check keeps duplicate guids
                    // out of the list.
                    if (!lstcheckedProjects.Contains(new Guid(tmp.Import_Tag))) lstcheckedProjects.Add(new Guid(tmp.Import_Tag));
                }
                else
                {
                    lstcheckedProjects.Remove(new Guid(tmp.Import_Tag));
                }

                //Update Variable View
                lsvVariables.ItemChecked -= new System.Windows.Forms.ItemCheckedEventHandler(this.lsvVariables_ItemChecked);
                // Both handlers are detached so that the rebuilt items' check states do not run
                // archive updates or variables rebuilds while the lists are refilled.
                lsvArchives.ItemChecked -= new System.Windows.Forms.ItemCheckedEventHandler(this.lsvArchives_ItemChecked);
                updateVariableView(txtSearchBox.Text);
                updateArchivesView();
                lsvArchives.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvArchives_ItemChecked);
                lsvVariables.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvVariables_ItemChecked);

                lsvProjects.EndUpdate();
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Same toggle rules as the other lists.
        /// </summary>
        private void lsvProjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {

            /// Determine whether the column is the same as the last column clicked.
            if (e.Column == lvwColumnSorterProject.SortColumn)
            {
                /// Reverse the current sort direction for this column.
                if (lvwColumnSorterProject.Order == SortOrder.Ascending)
                {
                    lvwColumnSorterProject.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorterProject.Order = SortOrder.Ascending;
                }

            }
            else
            {
                /// Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterProject.SortColumn = e.Column;
                lvwColumnSorterProject.Order = SortOrder.Ascending;
            }

            /// Perform the sort with these new sort options.
            lsvProjects.Sort();

        }

        #region Buttons

        /// <summary>
        /// Each item change runs lsvProjects_ItemChecked, which rebuilds the variables and archives
        /// lists once per project.
        /// </summary>
        private void btnProjectsSelectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            foreach (ListViewItem lvi in lsvProjects.Items)
            {
                lvi.Checked = true;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Each item change runs lsvProjects_ItemChecked, so each unchecked project also triggers
        /// both rebuilds.
        /// </summary>
        private void btnProjectsDeselectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            foreach (ListViewItem lvi in lsvProjects.Items)
            {
                lvi.Checked = false;
            }

            Cursor = System.Windows.Forms.Cursors.Default;
        }

        #endregion Buttons

        /// <summary>
        /// This function updates the projects view.
        /// </summary>
        private void updateProjectView()
        {
            // Lists every merged project with its server names and refills the checked-guid list
            // from IsSelected.
            lsvProjects.BeginUpdate();
            lsvProjects.Clear();
            lsvProjects.Columns.Add(cluProjectAnalyzer);
            lsvProjects.Columns.Add(cluProjectWS);
            lsvProjects.Columns.Add(cluProjectDescription);
            lsvProjects.Columns.Add(cluProjectServer);
            lsvProjects.Columns.Add(cluProjectSB);
            // Cleared here and refilled in the loop below, so the list always matches the rebuilt
            // items.
            lstcheckedProjects.Clear();


            lvwColumnSorterProject = new ListViewColumnSorter();

            foreach (DRABEVAN.Wizard_Export_300.Model.ProjectEntry tmpProjectEntry in controller.GetMergedProjects().Values)
            {
                ListViewItem item = new System.Windows.Forms.ListViewItem(tmpProjectEntry.VisualnameAnalyzer);
                item.SubItems.Add(tmpProjectEntry.Visualname);
                item.SubItems.Add(tmpProjectEntry.Description);
                item.SubItems.Add(tmpProjectEntry.Server);
                item.SubItems.Add(tmpProjectEntry.Standby);
                item.Tag = tmpProjectEntry;
                item.Checked = tmpProjectEntry.IsSelected;

                if (item.Checked)
                {
                    lstcheckedProjects.Add(new Guid(tmpProjectEntry.Import_Tag));
                }
                lsvProjects.Items.Add(item);
            }

            lsvProjects.ListViewItemSorter = lvwColumnSorterProject;
            lsvProjects.EndUpdate();
        }

        /// <summary>
        /// Shows the first selected project's server names. The boxes become editable for a new
        /// project, or for any project when the do-not-modify option is off.
        /// </summary>
        private void lsvProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lsvProjects.SelectedItems != null && lsvProjects.SelectedItems.Count > 0)
            {
                DRABEVAN.Wizard_Export_300.Model.ProjectEntry tmp = (DRABEVAN.Wizard_Export_300.Model.ProjectEntry)lsvProjects.SelectedItems[0].Tag;

                // IsInsert entries can always be edited; other entries can be edited only while
                // existing data may be changed.
                if (tmp.IsInsert)
                {
                    txtProjectServer.Enabled = true;
                    txtProjectStandby.Enabled = true;
                }
                else
                {
                    if (!chkOnlyInsert.Checked)
                    {
                        txtProjectServer.Enabled = true;
                        txtProjectStandby.Enabled = true;
                    }
                    else
                    {
                        txtProjectServer.Enabled = false;
                        txtProjectStandby.Enabled = false;
                    }
                }

                txtProjectServer.Text = tmp.Server;
                txtProjectStandby.Text = tmp.Standby;

                txtProjectServer.Update();
                txtProjectStandby.Update();
            }
            else
            {
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// On Enter with exactly one project selected, stores the server name, marks the entry
        /// updated and rebuilds all views. Rebuilding resets the sorters and recomputes the checked
        /// projects from IsSelected.
        /// </summary>
        private void txtProjectServer_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (Char)13 && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                DRABEVAN.Wizard_Export_300.Model.ProjectEntry tmp = (DRABEVAN.Wizard_Export_300.Model.ProjectEntry)lsvProjects.SelectedItems[0].Tag;
                tmp.Server = txtProjectServer.Text;
                tmp.IsUpdate = true;

                updateControls();

                // Edits are locked again until a project row is selected.
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// Revert Enabled property, if the Leave - Event is triggered.
        /// </summary>
        private void lsvProjects_Leave(object sender, EventArgs e)
        {
            // Locks the server boxes when focus leaves the list and the selection collection is
            // null.
            if (lsvProjects.SelectedItems == null)
            {
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// Same flow as the server box, for the second server name.
        /// </summary>
        private void txtProjectStandby_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (Char)13 && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                DRABEVAN.Wizard_Export_300.Model.ProjectEntry tmp = (DRABEVAN.Wizard_Export_300.Model.ProjectEntry)lsvProjects.SelectedItems[0].Tag;
                tmp.Standby = txtProjectStandby.Text;
                tmp.IsUpdate = true;

                updateControls();

                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        #endregion Projects

        #region DataLoad

        /// <summary>
        /// Configures and checks the database connection. Only on success does it check the global
        /// project and load the data, then show the export button. The password box is cleared
        /// unless it is to be remembered. The finally block always restores the buttons and
        /// rebuilds the archives list.
        /// </summary>
        private void btnLoadData_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

                btnFinish.Enabled = false;
                btnLoadData.Enabled = false;
                lsbFinish.Items.Clear();
                listOfRenamedObjects.Clear();

                // The last argument is true only for index 0. Example: index 1 maps to 0, and 0 !=
                // 0 is false, so SQL authentication is used with the user name and password.
                controller.SetConnectionString(txtUserName.Text, txtPassword.Text, txtDBName.Text, txtDBHost.Text, ((cboAuthentication.SelectedIndex == 0) ? 1 : 0) != 0);

                #region Test database connection + check value of db connection

                // Only Successful continues; the other codes show a message and fall through to
                // the password and finally handling.
                DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode errorCode =
                                    controller.CheckConnection();

                if (errorCode == DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.WrongDBVersion)
                {
                    MessageBox.Show("ERROR: You try to access an incorrect version of the zenon Analyzer metadata database. This wizard can only be used for zenon Analyzer 3.00", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (errorCode == DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.GeneralError ||
                    errorCode == DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.ConnectionError)
                {
                    MessageBox.Show("ERROR: The connection has failed. Please check your connection settings and the user rights on the Database!", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }


                if (errorCode == DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.Successful)
                {
                    lblLoadInformation.Visible = true;
                    pgbLoadData.Visible = true;
                    // Invoke runs the update on the form's thread, here synchronously, setting the
                    // bar to 10.
                    pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 10);

                    //if this fails, the workspace will not be loaded!
                    errorCode = controller.CheckGlobalProject();

                    //after this the software should zenon import!
                    switch (errorCode)
                    {
                        // Both results continue to the load; the three error codes close the form
                        // instead.
                        case DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.NoneEntries:
                        case DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.Successful:

                            //update the list of projects
                            List<String> tmpLst = new List<String>();
                            // The checked texts from the settings-page checklist tell the
                            // controller which projects to collect.
                            foreach (ListViewItem item in lsvCheckProjects.Items)
                            {
                                if (item.Checked)
                                {
                                    tmpLst.Add(item.Text);
                                }
                            }
                            controller.SetCheckedProjects(tmpLst);

                            this.loadData();
                            break;

                        case DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.GeneralError:
                            MessageBox.Show("ERROR: CheckGlobalProject return -1 = Not defined exception!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;

                        case DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.WrongGlobalProject:
                            MessageBox.Show("ERROR: There is a wrong global project in the current workspace! Please insert the correct global project into your workspace!", "ERROR",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;

                        case DRABEVAN.Wizard_Export_300.ErrorHandling.ErrorCode.NoGlobalProject:
                            MessageBox.Show("ERROR: No global project defined. For the import you need a global project! Please create or insert a global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;

                        default:
                            break;
                    }
                    // Runs after any result of the global-project check, including the ones that
                    // closed the form.
                    btnFinish.Enabled = true;
                    btnFinish.Visible = true;
                }
                #endregion

                // Cleared after loading, so the text is gone from the form unless remember is
                // checked.
                if (!chkRememberPassword.Checked)
                {
                    txtPassword.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                MessageBox.Show("ERROR: Loading data from the database has failed: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Set even when loading failed, so closing still offers to save the settings.
                hasLoadedData = true;
                btnCancel.Text = "Cancel";
                lblLoadInformation.Visible = false;
                pgbLoadData.Visible = false;
                btnLoadData.Enabled = true;
                // Rebuilt after every attempt from the current checked-project list.
                updateArchivesView();
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Windows authentication (index 0) clears the user name, replaces the password text, and
        /// disables both boxes and the remember option. SQL authentication only re-enables them and
        /// does not restore their text.
        /// </summary>
        private void cboAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (cboAuthentication.SelectedIndex == 0)
            {
                this.txtUserName.Text = string.Empty;
                this.txtPassword.Text = "00000";
                this.txtPassword.Enabled = false;
                this.txtUserName.Enabled = false;
                this.chkRememberPassword.Checked = false;
                this.chkRememberPassword.Enabled = false;
            }
            else
            {
                this.txtPassword.Enabled = true;
                this.txtUserName.Enabled = true;
                this.chkRememberPassword.Enabled = true;
            }
        }

        private void chkRememberPassword_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The do-not-modify option forces update-visual-names off and disables it; turning the
        /// option off only enables it.
        /// </summary>
        private void chkOnlyInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (chkOnlyInsert.Checked)
            {
                chkUpdateVisualNames.Checked = false;
                chkUpdateVisualNames.Enabled = false;
            }
            else
            {
                chkUpdateVisualNames.Enabled = true;
            }
        }

        /// <summary>
        /// Loads database and workspace data in a fixed order, merges it, and refreshes all views,
        /// updating the label and progress bar between steps. On failure it re-locks the pages and
        /// rethrows to btnLoadData_Click.
        /// </summary>
        private void loadData()
        {
            try
            {
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading workspace data...");
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 10);

                // The two database parts run before the workspace parts, and all loads finish
                // before MergeData combines them.
                controller.LoadDataFromDB_PartOne();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading workspace data...");
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 20);

                controller.LoadDataFromDB_PartTwo();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Preparing workspace data...");
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 30);

                controller.LoadDataFromWorkspace_PartOne();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading projects from workspace...");
                controller.LoadProjectsFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 40);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading efficiency classes from workspace...");
                controller.LoadEfficiencyClassesFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 45);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading variables from workspace...");
                controller.LoadVariablesFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 50);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading archives from workspace...");
                controller.LoadArchivesFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 60);

                bool createGlobalProject = true;
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Merging data...");
                // The do-not-modify option is passed to the merge; the renamed rows replace
                // listOfRenamedObjects through the out argument.
                controller.MergeData(out listOfRenamedObjects, out createGlobalProject, chkOnlyInsert.Checked);
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 70);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Loading Sankey Diagram definitions from workspace...");
                controller.LoadSankeysFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 80);


                // Shown only when the merge renamed something; declining closes the form, and the
                // pages stay locked.
                if (listOfRenamedObjects.Count > 0)
                {
                    lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Showing renamed data...");
                    if (!Wizard_MessageBox300.ShowBox(listOfRenamedObjects))
                    {
                        Close();
                        return;
                    }
                }

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 90);
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Renaming data and updating wizard...");

                // Rebuilds every page from the merged data now that the controller holds it.
                updateControls();


                // Update Variables
                updateVariableView(txtSearchBox.Text);
                updateArchivesView();

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 100);
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "Finish!");

                // Holds the finished state on screen for half a second before the label is
                // cleared.
                System.Threading.Thread.Sleep(500);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), "");

                // Raises the form above other windows before the pages are enabled.
                this.BringToFront();

                // enabled controls
                enabledControl(true);
            }
            catch (Exception ex)
            {
                // Logs the exception and leaves the pages locked, then rethrows so the caller's
                // message box reports it.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                enabledControl(false);
                throw;
            }
        }

        #endregion DataLoad

        #region zenOn functions

        /// <summary>
        /// Delegate used to pass a progress value through Invoke.
        /// </summary>
        public delegate void InvokeDelegatepgbLoadData(int progressValue);

        /// <summary>
        /// Sets and paints the load bar, then blocks for 500 ms. One Load data click without
        /// renames makes 12 such calls plus the 500 ms pause at the end of loadData, so at least
        /// 6.5 seconds are spent sleeping. The values used go up to 100, inside the bar's maximum
        /// of 101.
        /// </summary>
        private void updateProgressBarFinish(int progressValue)
        {
            pgbLoadData.Value = progressValue;
            pgbLoadData.Update();
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Delegate used to pass the label text through Invoke.
        /// </summary>
        public delegate void InvokeDeleagelblLoadInformation(string text);

        /// <summary>
        /// Paints the empty label first, then sets the new text and repaints it at once, so the
        /// message appears even while the thread is busy loading.
        /// </summary>
        private void updateLabelInformation(string text)
        {
            lblLoadInformation.Text = string.Empty;
            lblLoadInformation.Update();
            lblLoadInformation.Text = text;
            lblLoadInformation.Refresh();
        }

        #endregion zenOn functions

        #region Users

        /// <summary>
        /// Writes the item's check state into the user entry stored in its Tag.
        /// </summary>
        private void lsvUsers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvUsers.Items != null)
            {
                ((DRABEVAN.Wizard_Export_300.Model.UserEntry)e.Item.Tag).IsSelected = e.Item.Checked;
            }
        }

        /// <summary>
        /// Same toggle rules as the other lists.
        /// </summary>
        private void lsvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {

            /// Determine whether the column is the same as the last column clicked.
            if (e.Column == lvwColumnSorterUser.SortColumn)
            {
                /// Reverse the current sort direction for this column.
                if (lvwColumnSorterUser.Order == SortOrder.Ascending)
                {
                    lvwColumnSorterUser.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorterUser.Order = SortOrder.Ascending;
                }

            }
            else
            {
                /// Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterUser.SortColumn = e.Column;
                lvwColumnSorterUser.Order = SortOrder.Ascending;
            }

            /// Perform the sort with these new sort options.
            lsvUsers.Sort();
        }

        /// <summary>
        /// Each item change runs lsvUsers_ItemChecked.
        /// </summary>
        private void btnUserDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvUsers.Items)
            {
                lvi.Checked = false;
            }
        }

        /// <summary>
        /// Each item change runs lsvUsers_ItemChecked.
        /// </summary>
        private void btnUserSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lsvUsers.Items)
            {
                lvi.Checked = true;
            }
        }

        /// <summary>
        /// This function updates the user view.
        /// </summary>
        private void updateUserView()
        {
            // Lists the non-deleted merged users, with Visualname in the first column and
            // Reference in the second.
            lsvUsers.BeginUpdate();
            lsvUsers.Clear();
            lsvUsers.Columns.Add(cluUsersAnalyzer);
            lsvUsers.Columns.Add(cluUserGlobal);
            lsvUsers.Columns.Add(cluUserDescription);

            lvwColumnSorterUser = new ListViewColumnSorter();

            foreach (DRABEVAN.Wizard_Export_300.Model.UserEntry tmpUserEntry in controller.GetMergedUsers().Values)
            {
                if (!tmpUserEntry.IsDeleted)
                {
                    ListViewItem item = new System.Windows.Forms.ListViewItem(tmpUserEntry.Visualname);
                    item.SubItems.Add(tmpUserEntry.Reference);
                    item.SubItems.Add(tmpUserEntry.Description);
                    item.Tag = tmpUserEntry;
                    item.Checked = tmpUserEntry.IsSelected;
                    lsvUsers.Items.Add(item);
                }
            }

            lsvUsers.ListViewItemSorter = lvwColumnSorterUser;
            lsvUsers.EndUpdate();
        }

        #endregion Users

        #region Variables

        /// <summary>
        /// Changing a radio choice raises CheckedChanged on both the old and the new button, so
        /// each switch rebuilds the list twice.
        /// </summary>
        private void radioButtonVariables_CheckedChanged(object sender, EventArgs e)
        {
            this.updateVariableView(txtSearchBox.Text);
        }

        /// <summary>
        /// Rebuilds the list on each keystroke.
        /// </summary>
        private void txtSearchBox_TextChanged(object sender, EventArgs e)
        {
            this.updateVariableView(txtSearchBox.Text);
        }

        /// <summary>
        /// Writes the item's check state into the variable entry stored in its Tag.
        /// </summary>
        private void lsvVariables_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvVariables.Items != null)
            {

                ((DRABEVAN.Wizard_Export_300.Model.VariableEntry)e.Item.Tag).IsSelected = e.Item.Checked;
            }
        }

        /// <summary>
        /// Same toggle rules as the other lists.
        /// </summary>
        private void lsvVariables_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            /// Determine whether the column is the same as the last column clicked.
            if (e.Column == lvwColumnSorterVariable.SortColumn)
            {
                /// Reverse the current sort direction for this column.
                if (lvwColumnSorterVariable.Order == SortOrder.Ascending)
                {
                    lvwColumnSorterVariable.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorterVariable.Order = SortOrder.Ascending;
                }
            }
            else
            {
                /// Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterVariable.SortColumn = e.Column;
                lvwColumnSorterVariable.Order = SortOrder.Ascending;
            }

            /// Perform the sort with these new sort options.
            lsvVariables.Sort();
        }

        /// <summary>
        /// Checks only the items currently shown, so variables hidden by the search or filter keep
        /// their state.
        /// </summary>
        private void btnVariableSelectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            foreach (ListViewItem lvi in lsvVariables.Items)
            {
                lvi.Checked = true;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Unchecks only the items currently shown.
        /// </summary>
        private void btnVariableDeselectAll_Click(object sender, EventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            foreach (ListViewItem lvi in lsvVariables.Items)
            {
                lvi.Checked = false;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// This function updates the variable view.
        /// </summary>
        private void updateVariableView(String SearchText)
        {
            // Lists the variables of the checked projects that pass the search text, the source
            // filter (all, archives, equipment groups) and the display filter (all, selected,
            // unselected). Items are collected in one list shared across projects and added in one
            // batch.
            try
            {
                lsvVariables.BeginUpdate();
                lsvVariables.Clear();
                lsvVariables.Columns.Add(cluVariableAnalyzer);
                lsvVariables.Columns.Add(cluVariableDB);
                lsvVariables.Columns.Add(cluVariableMeaning);
                lsvVariables.Columns.Add(cluVariableProject);
                lsvVariables.Columns.Add(cluVariablesDescription);

                lvwColumnSorterVariable = new ListViewColumnSorter();

                List<ListViewItem> listItemCollection = new List<ListViewItem>();
                foreach (Guid projectGuid in lstcheckedProjects)
                {
                    DRABEVAN.Wizard_Export_300.Model.ProjectEntry analyzerProject = new DRABEVAN.Wizard_Export_300.Model.ProjectEntry();
                    controller.GetMergedProjects().TryGetValue(projectGuid.ToString(), out analyzerProject);

                    foreach (DRABEVAN.Wizard_Export_300.Model.VariableEntry tmpVariableEntry in controller.GetMergedVariables().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value).Values)
                    {
                        // StartsWith compares case-sensitively. Example: search "Tem" matches
                        // "Temp_1" but not "temp_1", and an empty search matches everything.
                        if (tmpVariableEntry.Visualname.StartsWith(SearchText) || SearchText == "")
                        {
                            // The source filter and the display filter together pick the branch.
                            // Example: All with Selected adds only selected variables. With the
                            // equipment filter, a variable that has no equipment links misses
                            // every equipment branch and falls to the archive checks, which are
                            // false, so it is not shown.
                            if (rbtnShowAll.Checked && rbtnAll.Checked)
                            {
                                addListViewItemToList(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else if (rbtnShowAll.Checked && rbtnChecked.Checked && tmpVariableEntry.IsSelected)
                            {
                                addListViewItemToList(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else if (rbtnShowAll.Checked && rbtnUnchecked.Checked && !tmpVariableEntry.IsSelected)
                            {
                                addListViewItemToList(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else if (rbtnEquipment.Checked && tmpVariableEntry.EquipmentGuid.Count > 0 && rbtnAll.Checked)
                            {
                                addListViewItemToListDepentingOnEquipment(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else if (rbtnEquipment.Checked && tmpVariableEntry.EquipmentGuid.Count > 0 && rbtnChecked.Checked && tmpVariableEntry.IsSelected)
                            {
                                addListViewItemToListDepentingOnEquipment(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else if (rbtnEquipment.Checked && tmpVariableEntry.EquipmentGuid.Count > 0 && rbtnUnchecked.Checked && !tmpVariableEntry.IsSelected)
                            {
                                addListViewItemToListDepentingOnEquipment(tmpVariableEntry, ref listItemCollection, analyzerProject.Visualname);
                            }
                            else
                            {
                                // Reached for the archive filter and for equipment-filter misses;
                                // the display choice decides which variables pass on to the
                                // archive check.
                                if (rbtnHistorians.Checked && rbtnAll.Checked)
                                {
                                    addListViewItemToListDepentingOnHistorian(tmpVariableEntry, ref listItemCollection, projectGuid, analyzerProject.Visualname);
                                }
                                if (rbtnHistorians.Checked && rbtnChecked.Checked && tmpVariableEntry.IsSelected)
                                {
                                    addListViewItemToListDepentingOnHistorian(tmpVariableEntry, ref listItemCollection, projectGuid, analyzerProject.Visualname);
                                }
                                else if (rbtnHistorians.Checked && rbtnUnchecked.Checked && !tmpVariableEntry.IsSelected)
                                {
                                    addListViewItemToListDepentingOnHistorian(tmpVariableEntry, ref listItemCollection, projectGuid, analyzerProject.Visualname);
                                }
                            }
                        }
                    }
                }

                // The items go in as one batch, and the sorter is attached after them.
                lsvVariables.Items.AddRange(listItemCollection.ToArray());
                lsvVariables.ListViewItemSorter = lvwColumnSorterVariable;

                lsvVariables.EndUpdate();
            }
            catch (Exception e)
            {
                Debug.Print("ERROR updateVariables: " + e.Message + " " + e.Source);
            }
        }

        /// <summary>
        /// Builds one row (analyzer name, name, meaning, project, description) with the stored
        /// check state, and paints it red when the name is marked double.
        /// </summary>
        private void addListViewItemToList(DRABEVAN.Wizard_Export_300.Model.VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems, String pProjectVisualName)
        {
            ListViewItem item = new System.Windows.Forms.ListViewItem(pVarEntry.VisualnameAnalyzer);
            item.SubItems.Add(pVarEntry.Visualname);
            item.SubItems.Add(pVarEntry.DisplayMeaning);
            item.SubItems.Add(pProjectVisualName);
            item.SubItems.Add(pVarEntry.Description);
            item.Tag = pVarEntry;
            item.Checked = pVarEntry.IsSelected;

            //Mark variable visualname as doubled
            if(pVarEntry.IsVisualnameDouble)
            {
                item.ForeColor = System.Drawing.Color.Red;
            }

            pListViewItems.Add(item);
        }

        /// <summary>
        /// Adds the variable once if any of its linked equipment entries exists and is selected.
        /// The duplicate check compares the name column over the whole shared list, so a second
        /// variable with the same name, even from another project, is not added.
        /// </summary>
        private void addListViewItemToListDepentingOnEquipment(DRABEVAN.Wizard_Export_300.Model.VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems, String pProjectVisualName)
        {
            //Only one inserting over Dic-Iteration
            for (int i = 0; i < pVarEntry.EquipmentGuid.Count; i++)
            {
                DRABEVAN.Wizard_Export_300.Model.EquipmentEntry tmpEqEntry = new DRABEVAN.Wizard_Export_300.Model.EquipmentEntry();
                if (controller.GetMergedEquipments().TryGetValue(pVarEntry.EquipmentGuid[i], out tmpEqEntry))
                {
                    if (tmpEqEntry.IsSelected)
                    {
                        // The item is created before the duplicate check and simply dropped when
                        // that name is already listed.
                        ListViewItem itemChild = new System.Windows.Forms.ListViewItem(pVarEntry.VisualnameAnalyzer);

                        //Only infomation should added one time
                        if (pListViewItems.Where(lvi => lvi.SubItems[1].Text == pVarEntry.Visualname).ToList().Count == 0)
                        {
                            itemChild.SubItems.Add(pVarEntry.Visualname);
                            itemChild.SubItems.Add(pVarEntry.DisplayMeaning);
                            itemChild.SubItems.Add(pProjectVisualName);
                            itemChild.SubItems.Add(pVarEntry.Description);
                            itemChild.Tag = pVarEntry;
                            itemChild.Checked = pVarEntry.IsSelected;

                            //Mark variable visualname as doubled
                            if (pVarEntry.IsVisualnameDouble)
                            {
                                itemChild.ForeColor = System.Drawing.Color.Red;
                            }

                            pListViewItems.Add(itemChild);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the variable once if a selected archive of its project holds an archive variable
        /// with the same PvID, using the same name-based duplicate check as the equipment filter.
        /// </summary>
        private void addListViewItemToListDepentingOnHistorian(DRABEVAN.Wizard_Export_300.Model.VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems, Guid pProjectGuid, String pProjectVisualName)
        {
            foreach (DRABEVAN.Wizard_Export_300.Model.ArchiveEntry tmpArchivEntry in controller.GetMergedArchives().Where(p => p.Value.ProjectGuid == pProjectGuid).ToDictionary(kv => kv.Key, kv => kv.Value).Values)
            {
                if (tmpArchivEntry.IsSelected)
                {
                    foreach (DRABEVAN.Wizard_Export_300.Model.ArchiveVariableEntry childVariableArchivEntry in tmpArchivEntry.VariableArchiveCollection.Values)
                    {
                        //Only one inserting over Dic-Iteration
                        if (childVariableArchivEntry.VarPvID == pVarEntry.PvID)
                        {
                            // The item is created before the duplicate check and simply dropped
                            // when that name is already listed.
                            ListViewItem itemChild = new System.Windows.Forms.ListViewItem(pVarEntry.VisualnameAnalyzer);

                            //Only infomation should added one time
                            if (pListViewItems.Where(i => i.SubItems[1].Text == pVarEntry.Visualname).ToList().Count == 0)
                            {
                                itemChild.SubItems.Add(pVarEntry.Visualname);
                                itemChild.SubItems.Add(pVarEntry.DisplayMeaning);
                                itemChild.SubItems.Add(pProjectVisualName);
                                itemChild.SubItems.Add(pVarEntry.Description);
                                itemChild.Tag = pVarEntry;
                                itemChild.Checked = pVarEntry.IsSelected;

                                //Mark variable visualname as doubled
                                if (pVarEntry.IsVisualnameDouble)
                                {
                                    itemChild.ForeColor = System.Drawing.Color.Red;
                                }

                                pListViewItems.Add(itemChild);
                            }
                        }
                    }
                }
            }
        }

        #endregion Variables
        #endregion Events
    }
}
