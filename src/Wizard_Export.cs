/*
 * Drives a tabbed export wizard. The user enters database settings, loads and merges database and
 * workspace metadata through a Controller, picks what to export on one page per category, then
 * exports on the last page. Every list item and tree node holds its model entry in Tag, and the
 * check handlers write IsSelected straight back into that entry, so the controller's merged
 * dictionaries are the state that all pages share. The GUID list of checked projects limits the
 * archive and variable lists. Those lists are rebuilt from scratch whenever projects, archives,
 * equipment nodes, the search text or a filter radio button change. The order of use is fixed: the
 * constructor guards run first, Load fills the settings, Load data connects and merges, and only
 * after that are the selection pages enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SortOrder = System.Windows.Forms.SortOrder;
using zenOn;

using DRABEVAN.Wizard_Export_220.Modeler;
using DRABEVAN.Wizard_Export_220.Modeler.Initialiser;
using DRABEVAN.Wizard_Export_220.Controller;
using DRABEVAN.Wizard_Export_220.Database;
using Wizard_AnalyzerMB = DRABEVAN.Wizard_Export_300.MessageBox.Wizard_MessageBox300;

namespace WorkspaceAddin
{ 
    public partial class Wizard_Export : Form
    {   
        #region private Declaration ctor

        /// <summary>
        /// Set in the finally block of btnLoadData_Click, so it becomes true after any press of
        /// Load data, even when the connection check fails. FormClosed offers to save settings only
        /// when it is true.
        /// </summary>
        private bool hasLoadedData;

        /// <summary>
        /// Raised while Select all or Deselect all walks the equipment tree.
        /// trvEquipment_AfterCheck then skips its per-node variable refresh, and the bulk handler
        /// refreshes once at the end.
        /// </summary>
        private bool hasEqSelectedEvent;
        
        /// <summary>
        /// Workspace passed to the main constructor. It stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private IZenWorkspace myZenWork;

        /// <summary>
        /// Created only at the end of the main constructor, after every guard has passed. Any early
        /// Close() in the constructor leaves it null.
        /// </summary>
        private Controller controller = null;

        /// <summary>
        /// Filled by MergeData through an out parameter and shown in the rename dialog when it is
        /// not empty. It is cleared at the start of each load.
        /// </summary>
        private List<string[]> listOfRenamedObjects;

        /// <summary>
        /// Root equipment entry chosen in cboEquipmentRoot. Its ParentGuid and ModelGuid seed the
        /// tree build.
        /// </summary>
        private EquipmentEntry selectedEquipment;

        // ListView Sorter
        private ListViewColumnSorter lvwColumnSorterEventClasses = null;
        /// <summary>
        /// Each sorter is replaced by a new instance every time its list is rebuilt, so the sort
        /// column returns to 0 and the order to None after every rebuild.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorterEventGroups = null;
        private ListViewColumnSorter lvwColumnSorterUser = null;
        private ListViewColumnSorter lvwColumnSorterProject = null;
        private ListViewColumnSorter lvwColumnSorterVariable = null;
        private ListViewColumnSorter lvwColumnSorterArchive = null;
        #endregion
        #region public Func
        /// <summary>
        /// This method retrun the TabName of wizard
        /// </summary>
        /// <returns>string</returns>
        public static string GetWizardName()
        {
            // Returns the same text that the form uses as its window title.
            string WizardName = "Export Wizard for Analyzer 2.20";

            return WizardName;
        }

        /// <summary>
        /// This method retrun the TabInfo of wizard
        /// </summary>
        /// <returns>string</returns>
        public static string GetWizardInfo()
        {
            // Fixed descriptive text; the method takes no input and has no side effects.
            string WizardInfo = "This wizard exports the project meta data to the Analyzer";

            return WizardInfo;
        }

        /// <summary>
        /// This method retrun the Category of wizard
        /// </summary>
        /// <returns>string</returns>
        public static string GetWizardCategory()
        {
            // Fixed category string.
            string WizardCategory = "Analyzer";

            return WizardCategory;
        }

        /// <summary>
        /// This method retrun the ZenonWizard of wizard
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsZenOnWizard()
        {
            // Always returns true.
            bool IsZenOnWizard = true;

            return IsZenOnWizard;
        }

        /// <summary>
        /// This method retrun the Wizard Version of wizard
        /// </summary>
        /// <returns>int</returns>
        public static int GetWizardVersion()
        {
            // This is the Version of Interface - in the future we have release new versions
            int WizardVersion = 1;

            // Version of the wizard interface, as the comment above says; this is not the version
            // of the target database.
            return WizardVersion;
        }

        /// <summary>
        /// Shows the form modally. The IsDisposed check skips a form that has already been torn
        /// down, which the constructor's early Close() paths may cause.
        /// </summary>
        public void StartWizard()
        {
            // The wizard has to start here !!!
            if (!this.IsDisposed) this.ShowDialog();
        }
        #endregion
        #region ctor Dtor

        /// <summary>
        /// GUIDs of the projects checked on the Projects page, kept in the order they were checked.
        /// updateArchives and updateVariables iterate it to limit their lists to those projects.
        /// </summary>
        private List<Guid> lstcheckedProjects = new List<Guid>();

        // Konstructor dummy
        public Wizard_Export()
        {
            // Builds all controls and wires the event handlers before any state is touched.
            InitializeComponent();
            btnBack.Visible = false;
            btnFinish.Enabled = false;

            // This constructor only warns. It leaves the workspace and controller unset, so the
            // wizard has nothing to load from.
            MessageBox.Show("You must set the this.Application Parameter", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Konstructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Wizard_Export(IZenWorkspace myZenWorkspace)
        {
            // InitializeComponent must run before the guards below, because they call Close() on a
            // form that already exists.
            InitializeComponent();

            btnBack.Visible = false;
            btnFinish.Enabled = false;

            // Each guard below shows an error, closes the form and returns before the controller
            // is created.
            this.myZenWork = myZenWorkspace;

            // A null workspace has to be checked first, because every later guard dereferences it.
            if (myZenWork == null)
            {
                MessageBox.Show("There is no workspace loaded. Load a workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }

            // Rejects workspaces whose application VersionNumber is below the threshold in the
            // condition.
            if (myZenWork.Application.VersionNumber < 7110)
            {
                MessageBox.Show("This Wizard works only with zenon Version 7.20 or higher!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }

            // An active document is required, because the checked-out test below runs on it.
            if (myZenWork.ActiveDocument == null)
            {
                MessageBox.Show("There is no active project. Load a project!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }

            // A project that is not checked out is refused here, before any data is loaded.
            if (!myZenWork.ActiveDocument.IsCheckedOut())
            {
                MessageBox.Show("This is a multi-user project. Please check it out before starting the Analyzer Export Wizard", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }

            // Reached only when all four guards pass. The controller reads its saved settings from
            // the workspace that is passed in.
            controller = new Controller(myZenWork);
            listOfRenamedObjects = new List<string[]>();
        }
        #endregion

        #region forms control

        /// <summary>
        /// Loads the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Wizard_Analyzer_Export_Load(object sender, EventArgs e)
        {
            // Substring(0, 5) needs an application name at least five characters long. The prefix
            // decides which header image is shown.
            string ProductType = myZenWork.Application.Name.Substring(0, 5);
            if (ProductType.Equals("zenon"))
            {
                picZenon.Visible = true;
                picOEM.Visible = false;
            }
            else
            {
                picZenon.Visible = false;
                picOEM.Visible = true;
            }

            // Saved connection settings from the controller fill the database fields.
            txtDBHost.Text = controller.GetSettingDBHost;
            txtDBName.Text = controller.GetSettingDBName;
            txtDBInstance.Text = controller.GetSettingDBInstance;
            txtUserName.Text = controller.GetSettingDBUser;
            txtPassword.Text = controller.GetSettingDBPassword;

            // Setting the index raises cboAuthentication_SelectedIndexChanged. With index 0
            // (Windows) that handler clears the user name, puts a placeholder in the password box
            // and disables both, which overwrites the values just loaded.
            cboAuthentication.SelectedIndex = controller.GetSettingIsWindows ? 0 : 1;

            // Runs after the authentication handler, so its value wins. For example, if a password
            // was saved, the box ends up checked even when Windows authentication has just
            // disabled it.
            chkRememberPassword.Checked = controller.GetSettingDBPassword == string.Empty ? false : true;
            chkPreselectDB.Checked = controller.GetSettingDBDataSelected;
            chkOnlyInsert.Checked = controller.GetSettingOnlyInsertAllowed;

            // Fills the project checklist on the Settings page. Its checked names are passed to
            // SetCheckedProjects during Load data.
            controller.GetProjectSelectionList(ref lsvCheckProjects);

            // Every selection page stays disabled until loadData finishes and calls
            // enabledControl(true).
            enabledControl(false);
        }
        /// <summary>
        /// Handles the Click event of the btnBack control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Moves one tab back. On the first page (index 0) nothing happens.
            int selectindex = tabMenu.SelectedIndex;

            if (selectindex > 0)
            {
                tabMenu.SelectedIndex = selectindex - 1;
            }
        }
        /// <summary>
        /// Handles the Click event of the btnNext control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            int selectindex = tabMenu.SelectedIndex;

            // Compares against Count rather than Count - 1. On the last tab, index 9 of 10, this
            // sets index 10.
            if (selectindex < tabMenu.TabPages.Count)
            {
                tabMenu.SelectedIndex = selectindex + 1;
            }
        }
        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which may prompt to save settings and closes the database
            // connection.
            Close();
        }
        /// <summary>
        /// Handles the Click event of the btnFinish control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Export runs on the UI thread, so the wait cursor and the disabled button stay in
            // place until ExportData returns.
            this.Cursor = Cursors.WaitCursor;
            btnFinish.Enabled = false;

            // The controller writes its result lines into lsbFinish and drives pgbFinish. The
            // only-insert flag comes straight from the Settings checkbox.
            controller.ExportData(ref lsbFinish, ref pgbFinish, chkOnlyInsert.Checked);

            // Locks every selection page after export. Then only the result list is re-enabled, so
            // lines can still be selected and copied with Ctrl+C.
            enabledControl(false);
            lsbFinish.Enabled = true;

            btnFinish.Visible = false;

            this.Cursor = Cursors.Default;
            // After an export the Cancel button just closes the wizard, so its caption changes.
            btnCancel.Text = "Close";
        }
        /// <summary>
        /// Handles the Click event of the btnLoadData control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnLoadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The whole load runs on the UI thread. The wait cursor and the disabled buttons
                // stop a second press while it runs.
                this.Cursor = Cursors.WaitCursor;
                btnFinish.Enabled = false;
                btnLoadData.Enabled = false;

                // Clears the results of any earlier run, so pressing Load data again starts from
                // an empty state.
                lsbFinish.Items.Clear();
                listOfRenamedObjects.Clear();

                // Index 0 of cboAuthentication means Windows authentication and passes true. Index
                // 1 passes the typed user name and password.
                controller.SetConnectionString(txtUserName.Text, txtPassword.Text, txtDBName.Text, txtDBHost.Text, txtDBInstance.Text, (cboAuthentication.SelectedIndex == 0) ? true : false);

                // 1. Check Connection
                int Checked = controller.CheckConnection();

                // Return codes: -3 is a metadata database of the wrong version, -1 or -2 is a
                // failed connection, and 1 is success. Any other value shows nothing and loads
                // nothing.
                if (Checked == -3)
                {
                    MessageBox.Show("ERROR: You try to access an incorrect version of the zenon Analyzer metadata database. This wizard can only be used for zenon Analyzer 2.20", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if(Checked == -1 || Checked == -2)
                {
                    MessageBox.Show("ERROR: The connection has failed. Please check your connection settings and the user rights on the Database!", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Only a successful connection moves on to the global project check and the data
                // load.
                if (Checked == 1)
                { 
                    // 2. check GlobalProject
                    lblLoadInformation.Visible = true;
                    pgbLoadData.Visible = true;
                    // Invoke on the control's own thread runs the delegate at once. Each progress
                    // call therefore also sleeps 500 ms on the UI thread.
                    pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 10 });
                    // Codes 0 and 1 go on to load. Each negative code from -1 to -4 shows its own
                    // message and closes the wizard.
                    Checked = controller.CheckGlobalProject();
                    switch (Checked)
                    {
                        case 0:
                        case 1:
                            List<string> listLocale = new List<string>();
                            // Collects the display text of each project ticked on the Settings
                            // page. For example, ticking two of five projects passes a list of two
                            // names.
                            foreach (ListViewItem lviItemEx in lsvCheckProjects.Items)
                            {
                                if (lviItemEx.Checked)
                                {
                                    listLocale.Add(lviItemEx.Text);
                                }
                            }
                            // The checked project names must reach the controller before loadData,
                            // because the load steps run only after this call.
                            controller.SetCheckedProjects(listLocale);
                            this.loadData();
                            break;
                        // The negative cases close the form. Execution still continues to the two
                        // lines after the switch.
                        case -1:
                            MessageBox.Show("ERROR: CheckGlobalProject return -1 = Not defined exception!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        case -2:
                            MessageBox.Show("ERROR: There is a wrong global project in the current workspace! Please insert the correct global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        case -3:
                            MessageBox.Show("ERROR: There is no global project in the current workspace! Please insert the correct global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        case -4:
                            MessageBox.Show("ERROR: No global project defined. For the import you need a global project! Please create or instert a global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                    }
                    // Runs after any CheckGlobalProject result, including the paths that have just
                    // called Close().
                    btnFinish.Enabled = true;
                    btnFinish.Visible = true;
                }

                // When Remember password is unchecked, the typed password is cleared after use. A
                // later load then needs it typed again.
                if (!chkRememberPassword.Checked)
                {
                    txtPassword.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Also catches the exception that loadData rethrows, so load failures show up in
                // this message box.
                Debug.Print("ERROR btnLoadData_Click: " + ex.Message + " " + ex.Source);
                MessageBox.Show("ERROR: Loading data from the database has failed: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The finally block runs on every path, including failed connections and
                // exceptions, so all of these resets always happen.
                hasLoadedData = true;
                btnCancel.Text = "Cancel";

                lblLoadInformation.Visible = false;
                pgbLoadData.Visible = false;

                btnLoadData.Enabled = true;

                // Rebuilds the archive list from lstcheckedProjects even when no load happened. In
                // that case the list stays empty.
                updateArchives();

                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Handles the Selecting event of the tabMenu control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TabControlCancelEventArgs"/> instance containing the event data.</param>
        private void tabMenu_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // The server text boxes are disabled on every tab change. They are re-enabled only by
            // selecting a row in lsvProjects.
            txtProjectServer.Enabled = false;
            txtProjectStandby.Enabled = false;

            int selectindex = e.TabPageIndex;
            // With ten pages, maxIndex is 9. Index 0 hides Back, index 9 hides Next and enables
            // Export, and every page in between shows both arrows.
            int maxIndex = tabMenu.TabPages.Count - 1;

            if (selectindex == 0)
            {
                btnNext.Visible = true;
                btnBack.Visible = false;
                btnFinish.Enabled = false;
            }
            else if (selectindex == maxIndex)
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
        /// Handles the SizeChanged event of the tabMenu control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tabMenu_SizeChanged(object sender, EventArgs e)
        {
            // Repaints the tab strip after a resize. The tab strip uses FillToRight sizing and a
            // fixed item size.
            tabMenu.Refresh();
        }

        /// <summary>
        /// Subscribed to CheckedChanged but empty. The checkbox is only read on load and on close.
        /// </summary>
        private void chkRememberPassword_CheckedChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region user control handling

        private void radioButtonVariables_CheckedChanged(object sender, EventArgs e)
        {
            // All six filter radio buttons share this handler. A change in either group rebuilds
            // the variable list with the current search text.
            updateVariables(txtSearchBox.Text);
        }

        private void txtSearchBox_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke rebuilds the variable list, because the search is a prefix match on
            // the Analyzer name.
            updateVariables(txtSearchBox.Text);
        }

        private void lsvEventClasses_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvEventClasses.Items != null)
            {
                // Tag holds the model entry, so checking a row writes straight into the
                // controller's merged data that the export reads.
                EventClassEntry selectedEvent = (EventClassEntry)e.Item.Tag;
                selectedEvent.IsSelected = e.Item.Checked;
                return;
            }
        }

        private void lsvEventGroups_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvEventGroups.Items != null)
            {
                // Same write-back pattern as the event classes: the row's check state becomes the
                // entry's IsSelected.
                EventGroupEntry selectedGroup = (EventGroupEntry)e.Item.Tag;
                selectedGroup.IsSelected = e.Item.Checked;
                return;
            }
        }

        private void lsvUsers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvUsers.Items != null)
            {
                // Same write-back pattern for users.
                UserEntry selectedUser = (UserEntry)e.Item.Tag;
                selectedUser.IsSelected = e.Item.Checked;
                return;
            }
        }
        private void lsvProjects_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvProjects.Items != null)
            {
                // Besides writing IsSelected back, checking a project changes which archives and
                // variables are listed, so both lists are rebuilt here.
                lsvProjects.BeginUpdate();
                ProjectEntry selectedProject = (ProjectEntry)e.Item.Tag;
                selectedProject.IsSelected = e.Item.Checked;
                if (e.Item.Checked)
                {
                    // Import_Tag must hold a GUID string, or new Guid throws FormatException. The
                    // Contains test keeps a GUID that is already listed, for example one added by
                    // updateControls, from being added twice.
                    if (!lstcheckedProjects.Contains(new Guid(selectedProject.Import_Tag))) lstcheckedProjects.Add(new Guid(selectedProject.Import_Tag));
                }
                else
                {
                    // Remove does nothing if the GUID is absent.
                    lstcheckedProjects.Remove(new Guid(selectedProject.Import_Tag));
                }
                // Variables are rebuilt before archives. This handler does not wait for archives,
                // because updateVariables reads archive selection straight from the controller.
                updateVariables(txtSearchBox.Text);
                updateArchives();
                lsvProjects.EndUpdate();
                
                return;
            }
        }

        private void lsvVariables_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvVariables.Items != null)
            {
                // Writes the check state back. Unlike the archive handler, it triggers no rebuild,
                // so the Selected/Unselected views refresh only on the next filter change.
                VariableEntry selectedVariable = (VariableEntry)e.Item.Tag;
                selectedVariable.IsSelected = e.Item.Checked;
            }
        }

        private void lsvArchives_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (lsvArchives.Items != null)
            {
                // The archive's new state is pushed to the controller through UpdateFollowArchiv.
                // The variable list is then rebuilt, because the Archives filter shows only
                // variables of selected archives.
                ArchiveEntry selectedArchive = (ArchiveEntry)e.Item.Tag;
                selectedArchive.IsSelected = e.Item.Checked;
                controller.UpdateFollowArchiv(selectedArchive, selectedArchive.IsSelected);
                updateVariables(txtSearchBox.Text);
            }
        }

        private void lsvEventClasses_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The sorter is created when the list is rebuilt. The list stays disabled until data
            // is loaded, so header clicks before that do not reach here.
            try
            {
                // Determine if clicked column is already the column that is being sorted.
                if (e.Column == lvwColumnSorterEventClasses.SortColumn)
                {
                    // Reverse the current sort direction for this column.
                    if (lvwColumnSorterEventClasses.Order == SortOrder.Ascending)
                    {
                        // Clicking the same column again flips the order. For example, with
                        // SortColumn 1 and Ascending, a second click on column 1 gives Descending
                        // and a third gives Ascending again.
                        lvwColumnSorterEventClasses.Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvwColumnSorterEventClasses.Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; 
                    //default to ascending.
                    lvwColumnSorterEventClasses.SortColumn = e.Column;
                    // A new column always starts ascending. For example, clicking column 2 while
                    // column 0 is sorted descending gives column 2 ascending.
                    lvwColumnSorterEventClasses.Order = SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                lsvEventClasses.Sort();
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Same toggle logic as the event classes, without the try/catch.
        /// </summary>
        private void lsvEventGroups_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorterEventGroups.SortColumn)
            {
                // Reverse the current sort direction for this column.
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
                // Set the column number that is to be sorted; 
                //default to ascending.
                lvwColumnSorterEventGroups.SortColumn = e.Column;
                lvwColumnSorterEventGroups.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            lsvEventGroups.Sort();
        }

        /// <summary>
        /// Same toggle logic for the users list.
        /// </summary>
        private void lsvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorterUser.SortColumn)
            {
                // Reverse the current sort direction for this column.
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
                // Set the column number that is to be sorted; 
                //default to ascending.
                lvwColumnSorterUser.SortColumn = e.Column;
                lvwColumnSorterUser.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            lsvUsers.Sort();
        }

        /// <summary>
        /// Same toggle logic for projects. Sort() reorders the rows but does not change
        /// lstcheckedProjects.
        /// </summary>
        private void lsvProjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorterProject.SortColumn)
            {
                // Reverse the current sort direction for this column.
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
                // Set the column number that is to be sorted; 
                //default to ascending.
                lvwColumnSorterProject.SortColumn = e.Column;
                lvwColumnSorterProject.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            lsvProjects.Sort();
        }

        /// <summary>
        /// Same toggle logic for variables. The sorter is replaced on every rebuild, so a filter
        /// change or a keystroke in the search box drops the chosen sort.
        /// </summary>
        private void lsvVariables_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorterVariable.SortColumn)
            {
                // Reverse the current sort direction for this column.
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
                // Set the column number that is to be sorted; 
                //default to ascending.
                lvwColumnSorterVariable.SortColumn = e.Column;
                lvwColumnSorterVariable.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            lsvVariables.Sort();
        }

        /// <summary>
        /// Same toggle logic for archives. updateArchives also replaces this sorter on each project
        /// change.
        /// </summary>
        private void lsvArchives_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorterArchive.SortColumn)
            {
                // Reverse the current sort direction for this column.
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
                // Set the column number that is to be sorted; 
                //default to ascending.
                lvwColumnSorterArchive.SortColumn = e.Column;
                lvwColumnSorterArchive.Order = SortOrder.Ascending;
            }
            // Perform the sort with these new sort options.
            lsvArchives.Sort();
        }

        private void trvEquipment_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Keeps the rule that a checked node has every ancestor checked and an unchecked node
            // has no checked descendant.
            trvEquipment.BeginUpdate();
            if (e.Node.Checked)
            {
                EquipmentEntry selEqEntry = (EquipmentEntry)e.Node.Tag;
                selEqEntry.IsSelected = true;
                // Checking a leaf such as Plant > Line > Pump also checks Line and Plant and marks
                // their entries selected.
                checkPathTo_EquipmentModeling(e.Node);
            }
            else
            {
                EquipmentEntry selEqEntry = (EquipmentEntry)e.Node.Tag;
                selEqEntry.IsSelected = false;
                // Unchecking Line clears Pump and every other node below it. Ancestors keep their
                // state.
                unCheckChildren_EquipmentModeling(e.Node);
            }
            // Skipped during bulk Select/Deselect all, which refresh the list once at the end
            // instead of once per node.
            if (!hasEqSelectedEvent)
            {
                updateVariables(txtSearchBox.Text);
            }
            trvEquipment.EndUpdate();
        }
        #endregion
        #region button clicked control
        private void btnEqSelectAll_Click(object sender, EventArgs e)
        {
            trvEquipment.BeginUpdate();
            // Setting the flag before the walk stops the AfterCheck raised for each node from
            // rebuilding the variable list again and again.
            hasEqSelectedEvent = true;
            foreach (TreeNode node in trvEquipment.Nodes)
            {
                setCheckBoxNodeEqTreeViewRecursiv(node, true);
            }
            // The flag must be cleared before the refresh below, or later single clicks would
            // never update the variables.
            hasEqSelectedEvent = false;
            updateVariables(txtSearchBox.Text);
            trvEquipment.EndUpdate();
        }

        private void btnEventClassesSelectAll_Click(object sender, EventArgs e)
        {
            // Setting Checked raises ItemChecked, which writes the entry's IsSelected. No separate
            // model update is needed.
            foreach (ListViewItem lviItemEx in lsvEventClasses.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnEventGroupsSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvEventGroups.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnUserSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvUsers.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnProjectsSelectAll_Click(object sender, EventArgs e)
        {
            // Each checked project fires lsvProjects_ItemChecked, which rebuilds the archives and
            // variables once per project.
            foreach (ListViewItem lviItemEx in lsvProjects.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnArchiveSelectAll_Click(object sender, EventArgs e)
        {
            // Each row fires lsvArchives_ItemChecked, which updates the follow-up archives and
            // rebuilds the variable list once per archive.
            foreach (ListViewItem lviItemEx in lsvArchives.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnVariableSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvVariables.Items)
            {
                lviItemEx.Checked = true;
            }
        }

        private void btnEqDeselectAll_Click(object sender, EventArgs e)
        {
            trvEquipment.BeginUpdate();
            hasEqSelectedEvent = true;
            foreach (TreeNode node in trvEquipment.Nodes)
            {
                // Only the top-level nodes are set here. Their AfterCheck handler then unchecks
                // every descendant through unCheckChildren_EquipmentModeling.
                node.Checked = false;
            }
            hasEqSelectedEvent = false;
            updateVariables(txtSearchBox.Text);
            trvEquipment.EndUpdate();
        }

        private void btnEventGroupsDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvEventGroups.Items)
            {
                lviItemEx.Checked = false;
            }
        }

        private void btnEventClassesDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvEventClasses.Items)
            {
                lviItemEx.Checked = false;
            }
        }

        private void btnUserDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvUsers.Items)
            {
                lviItemEx.Checked = false;
            }
        }

        private void btnProjectsDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvProjects.Items)
            {
                // Each unchecked project is removed from lstcheckedProjects by its ItemChecked
                // handler. The archive and variable lists shrink to match.
                lviItemEx.Checked = false;
            }
        }

        private void btnVariableDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvVariables.Items)
            {
                lviItemEx.Checked = false;
            }
        }

        private void btnArchiveDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lviItemEx in lsvArchives.Items)
            {
                lviItemEx.Checked = false;
            }
        }

        #endregion
        #region changed control 
        private void cboAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Windows authentication: the credential fields and Remember password are
            // disabled and reset. Index 1 only re-enables them and keeps whatever text they hold.
            if (cboAuthentication.SelectedIndex == 0)
            {
                txtUserName.Text = string.Empty;
                txtPassword.Text = "00000";
                txtPassword.Enabled = false;
                txtUserName.Enabled = false;

                // Remember password is forced off while Windows authentication is chosen, so no
                // password is kept for that mode.
                chkRememberPassword.Checked = false;
                chkRememberPassword.Enabled = false;
            }
            else
            {
                txtPassword.Enabled = true;
                txtUserName.Enabled = true;
                chkRememberPassword.Enabled = true;
            }
        }

        private void cboEquipmentRoot_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fires again whenever updateControls resets the combo box, so the tree is rebuilt
            // after every load and every server edit.
            Cursor.Current = Cursors.WaitCursor;
            // If no root matches the chosen text, this default entry stays in place and supplies
            // the GUIDs for the tree build below.
            this.selectedEquipment = new EquipmentEntry();
            Dictionary<string, EquipmentEntry> dicEquipments = controller.GetMergedEquipments();
            foreach (KeyValuePair<string, EquipmentEntry> entry in dicEquipments)
            {
                // Matches on Description and nesting level 0. If two roots share a description,
                // the first one met in dictionary order is used.
                if (entry.Value.Description == cboEquipmentRoot.Items[cboEquipmentRoot.SelectedIndex].ToString() && entry.Value.NestingLevel == 0)
                {
                    this.selectedEquipment = entry.Value;
                    break;
                }
            }
            trvEquipment.BeginUpdate();
            trvEquipment.Nodes.Clear();

            // Starts from the root's own ParentGuid, so the root itself becomes the single top
            // node and its children hang below it.
            createTreeNodesRecursive(trvEquipment.Nodes, this.selectedEquipment.ParentGuid, dicEquipments, this.selectedEquipment.ModelGuid);

            // Sort() orders the nodes alphabetically by label at every level before the tree is
            // expanded.
            trvEquipment.Sort();
            trvEquipment.ExpandAll();

            trvEquipment.EndUpdate();

            Cursor.Current = Cursors.Default;

        }
        #endregion
        #region project list control

        private void lsvProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the first selected row is shown in the server text boxes. With no selection the
            // boxes are disabled.
            if (lsvProjects.SelectedItems != null && lsvProjects.SelectedItems.Count > 0)
            {
                txtProjectServer.Enabled = true;
                txtProjectStandby.Enabled = true;
                // The text boxes show the entry's current Server and Standby. Edits are written
                // back only when Enter is pressed.
                ProjectEntry selectedProject = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;
                txtProjectServer.Text = selectedProject.Server;
                txtProjectStandby.Text = selectedProject.Standby;
                txtProjectServer.Update();
                txtProjectStandby.Update();
            }
            else
            {
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        private void txtProjectServer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter ('\r') commits the edit only when exactly one project row is selected. Other
            // keys simply type into the box.
            if (e.KeyChar == '\r' && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                ProjectEntry selectedProject = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;
                selectedProject.Server = txtProjectServer.Text;
                // IsUpdate marks the project entry as edited in the wizard.
                selectedProject.IsUpdate = true;
                // A full updateControls rebuild is what shows the new Server value in the list. It
                // also resets the equipment combo and tree and the event, user and project lists.
                updateControls();
                // Both boxes are disabled after a commit. Selecting a row again re-enables them.
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        private void lsvProjects_Leave(object sender, EventArgs e)
        {
            // The server boxes are disabled here only when SelectedItems is null.
            if (lsvProjects.SelectedItems == null)
            {
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        private void txtProjectStandby_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                ProjectEntry selectedProject = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;
                // Same commit path as the server box, but it writes the Standby value.
                selectedProject.Standby = txtProjectStandby.Text;
                selectedProject.IsUpdate = true;
                updateControls();
                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }
        #endregion
        #region activesness control

        private void Wizard_Analyzer_Export_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (hasLoadedData)
            {
                // Asked only if Load data was pressed at least once. Yes stores the three option
                // checkboxes through the controller.
                DialogResult dr = MessageBox.Show("Would you like to save your settings?", "Form Closing", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    controller.SaveUserSettings(chkRememberPassword.Checked, chkPreselectDB.Checked, chkOnlyInsert.Checked);
                }
            }
            // The connection is closed whether or not settings were saved.
            controller.CloseDBConnection();


            // Dropping the controller and forcing two collections with a finalizer wait in between
            // lets objects held only by the controller be reclaimed as the wizard closes.
            controller = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Copies the selected result lines to the clipboard on Ctrl+C.
        /// </summary>
        private void lsbFinish_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies only when at least one line is selected. Other keys are ignored.
            if (e.Control && e.KeyCode == Keys.C && lsbFinish.SelectedItems.Count > 0)
            {
                Clipboard.Clear();
                string copyText = string.Empty;
                // The foreach casts each item to string, so every line added by the controller
                // must be a string. Two lines "A" and "B" become "A\r\nB\r\n".
                foreach (string line in lsbFinish.SelectedItems)
                {
                    copyText = copyText + line + "\r\n";
                }
                Clipboard.SetText(copyText);
            }
        }

        #endregion

        #region Functions For Comobox - Depending on Datasource
        /// <summary>
        /// Updates all controls.
        /// </summary>
        private void updateControls()
        {
            try
            {
                // EquipmentRoot
                cboEquipmentRoot.BeginUpdate();
                // Clearing the items resets SelectedIndex to -1, so setting it to 0 below always
                // raises SelectedIndexChanged and rebuilds the tree.
                cboEquipmentRoot.Items.Clear();
                foreach (KeyValuePair<string, EquipmentEntry> entry in controller.GetMergedEquipments())
                {
                    // Only non-deleted entries at nesting level 0 become choices. Their
                    // Description is the text the combo handler searches for.
                    if (entry.Value.NestingLevel == 0 && !entry.Value.IsDeleted)
                    {
                        cboEquipmentRoot.Items.Add(entry.Value.Description);
                    }
                }
                if (cboEquipmentRoot.Items.Count > 0)
                {
                    // With no root available the combo stays empty and the equipment tree is not
                    // rebuilt here.
                    cboEquipmentRoot.SelectedIndex = 0;
                }
                cboEquipmentRoot.EndUpdate();

                // EventClasses
                lsvEventClasses.BeginUpdate();
                // ListView.Clear() removes the columns as well as the items, so the designer's
                // column headers are added back before the rows.
                lsvEventClasses.Clear();
                lsvEventClasses.Columns.Add(cluNameAnalyzer);
                lsvEventClasses.Columns.Add(cluNameGlobal);
                lsvEventClasses.Columns.Add(cluDescription);

                // A new sorter starts at column 0 with order None. It treats every pair of rows as
                // equal until a header is clicked.
                lvwColumnSorterEventClasses = new ListViewColumnSorter();
                ListViewItem lviItem;
                foreach (var eventClass in controller.GetMergedEventClasses().Values)
                {
                    if (eventClass.IsDeleted == false)
                    {
                        lviItem = new ListViewItem(eventClass.Visualname);
                        // Columns are Analyzer name, import tag and description, matching the
                        // three headers above.
                        lviItem.SubItems.Add(eventClass.Import_Tag);
                        lviItem.SubItems.Add(eventClass.Description);
                        lviItem.Tag = eventClass;
                        // The check state comes from the merged entry, so selections made before a
                        // rebuild survive it.
                        lviItem.Checked = eventClass.IsSelected;
                        lsvEventClasses.Items.Add(lviItem);
                    }
                }
                lsvEventClasses.ListViewItemSorter = lvwColumnSorterEventClasses;

                lsvEventClasses.EndUpdate();

                // EventGroups
                lsvEventGroups.BeginUpdate();
                lsvEventGroups.Clear();
                lsvEventGroups.Columns.Add(cluGroupNameAnalyzer);
                lsvEventGroups.Columns.Add(cluGroupNameGlobal);
                lsvEventGroups.Columns.Add(cluGroupDescription);

                lvwColumnSorterEventGroups = new ListViewColumnSorter();
                ListViewItem lviItem3;
                foreach (var eventGroup in controller.GetMergedEventGroups().Values)
                {
                    if (eventGroup.IsDeleted == false)
                    {
                        lviItem3 = new ListViewItem(eventGroup.Visualname);
                        lviItem3.SubItems.Add(eventGroup.Import_Tag);
                        lviItem3.SubItems.Add(eventGroup.Description);
                        lviItem3.Tag = eventGroup;
                        lviItem3.Checked = eventGroup.IsSelected;
                        lsvEventGroups.Items.Add(lviItem3);
                    }
                }
                lsvEventGroups.ListViewItemSorter = lvwColumnSorterEventGroups;
                lsvEventGroups.EndUpdate();

                // Users
                lsvUsers.BeginUpdate();
                lsvUsers.Clear();
                lsvUsers.Columns.Add(cluUsersAnalyzer);
                lsvUsers.Columns.Add(cluUserGlobal);
                lsvUsers.Columns.Add(cluUserDescription);

                lvwColumnSorterUser = new ListViewColumnSorter();
                ListViewItem lviItem1;
                foreach (var user in controller.GetMergedUsers().Values)
                {
                    if (user.IsDeleted == false)
                    {
                        lviItem1 = new ListViewItem(user.Visualname);
                        // For users the second column shows Reference rather than Import_Tag.
                        lviItem1.SubItems.Add(user.Reference);
                        lviItem1.SubItems.Add(user.Description);
                        lviItem1.Tag = user;
                        lviItem1.Checked = user.IsSelected;
                        lsvUsers.Items.Add(lviItem1);
                    }
                }
                lsvUsers.ListViewItemSorter = lvwColumnSorterUser;

                lsvUsers.EndUpdate();

                // Projects
                lsvProjects.BeginUpdate();
                // Projects are rebuilt without an IsDeleted filter, unlike the other lists, so
                // every merged project is listed.
                lsvProjects.Clear();
                lsvProjects.Columns.Add(cluProjectAnalyzer);
                lsvProjects.Columns.Add(cluProjectWS);
                lsvProjects.Columns.Add(cluProjectDescription);
                lsvProjects.Columns.Add(cluProjectServer);
                lsvProjects.Columns.Add(cluProjectSB);

                // The checked-project list is rebuilt from the entries' IsSelected, so it always
                // matches the project rows after this method.
                lstcheckedProjects.Clear();
                lvwColumnSorterProject = new ListViewColumnSorter();
                ListViewItem lviItem4;
                foreach (var project in controller.GetMergedProjects().Values)
                {
                    lviItem4 = new ListViewItem(project.Visualname);
                    lviItem4.SubItems.Add(project.Reference);
                    lviItem4.SubItems.Add(project.Description);
                    lviItem4.SubItems.Add(project.Server);
                    lviItem4.SubItems.Add(project.Standby);
                    lviItem4.Tag = project;
                    lviItem4.Checked = project.IsSelected;
                    if (lviItem4.Checked)
                    {
                        // Import_Tag is parsed as a GUID. A value that is not a GUID throws, and
                        // the catch below ends the rest of the rebuild.
                        lstcheckedProjects.Add(new Guid(project.Import_Tag));
                    }
                    lsvProjects.Items.Add(lviItem4);
                }
                lsvProjects.ListViewItemSorter = lvwColumnSorterProject;

                lsvProjects.EndUpdate();
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR Form updateControls: " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Updates the archives.
        /// </summary>
        private void updateArchives()
        {
            try
            {
                // Archives
                lsvArchives.BeginUpdate();
                // Clear() removes the columns too, so they are added back in the order visual
                // name, long name, reference, description.
                lsvArchives.Clear();
                lsvArchives.Columns.Add(cluArchiveVisualName);
                lsvArchives.Columns.Add(cluArchiveLongName);
                lsvArchives.Columns.Add(cluArchiveShortName);
                lsvArchives.Columns.Add(cluArchiveDescription);

                lvwColumnSorterArchive = new ListViewColumnSorter();
                List<ListViewItem> lsvArchiveItems = new List<ListViewItem>();

                // Archives are gathered per checked project in check order. No checked projects
                // gives an empty list.
                foreach (var projectGuid in lstcheckedProjects)
                {
                    // Filters the merged archives down to one project by ProjectGuid. The merged
                    // dictionary is queried once for each checked project.
                    Dictionary<string, ArchiveEntry> dicArchives = controller.GetMergedArchives().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);

                    foreach (var archive in dicArchives.Values)
                    {
                        // Only entries with an empty SourceShortName are listed. Archives with a
                        // source name never appear as rows.
                        if (archive.SourceShortName == string.Empty)
                        {
                            ListViewItem lviItem = new ListViewItem(archive.Visualname);
                            lviItem.SubItems.Add(archive.LongName);
                            lviItem.SubItems.Add(archive.Reference);
                            lviItem.SubItems.Add(archive.Description);
                            lviItem.Tag = archive;
                            lviItem.Checked = archive.IsSelected;
                            lsvArchiveItems.Add(lviItem);
                            // Pushes each listed archive's state to the controller again. This
                            // keeps the dependent archives in line with it after every rebuild.
                            controller.UpdateFollowArchiv(archive, archive.IsSelected);
                        }
                    }
                }

                // Adding all rows with one AddRange call inside BeginUpdate avoids a redraw for
                // each item.
                lsvArchives.Items.AddRange(lsvArchiveItems.ToArray());
                lsvArchives.ListViewItemSorter = lvwColumnSorterArchive;
                lsvArchives.EndUpdate();

                if (lsvArchives.Items.Count > 0)
                {
                    // Forces the first row to repaint after the bulk add.
                    lsvArchives.RedrawItems(0, 0, false);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR updateArchives: " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Updates the variables.
        /// </summary>
        private void updateVariables(string SearchText)
        {
            try
            {
                // Variables
                lsvVariables.BeginUpdate();
                // The whole list is rebuilt on each call. Check states come back from the entries'
                // IsSelected, not from the old rows.
                lsvVariables.Clear();
                lsvVariables.Columns.Add(cluVariableAnalyzer);
                lsvVariables.Columns.Add(cluVariableDB);
                lsvVariables.Columns.Add(cluVariableMeaning);
                lsvVariables.Columns.Add(cluVariableRescourcesLabel);
                lsvVariables.Columns.Add(cluVariablesDescription);

                lvwColumnSorterVariable = new ListViewColumnSorter();
                List<ListViewItem> lsvVariableItems = new List<ListViewItem>();

                // Variables from projects that are not checked are never listed, whatever filter
                // is chosen.
                foreach(var projectGuid in lstcheckedProjects)
                {
                    Dictionary<string, VariableEntry> dicVariables = controller.GetMergedVariables().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);

                    foreach (var variable in dicVariables.Values)
                    {
                        // StartsWith is case-sensitive, so the search "Pump" matches "Pump_01" but
                        // not "pump_01". An empty search text matches every variable.
                        if (variable.Visualname.StartsWith(SearchText) || SearchText == "")
                        {
                            // rbtnShowAll, rbtnEquipment and rbtnHistorians pick the source
                            // filter, and rbtnAll, rbtnChecked and rbtnUnchecked pick the state
                            // filter. For example, All plus Selected with an unselected variable
                            // falls through every branch and adds nothing.
                            if (rbtnShowAll.Checked && rbtnAll.Checked)
                            {
                                addListViewItemToList(variable, ref lsvVariableItems);
                            }
                            else if (rbtnShowAll.Checked && rbtnChecked.Checked && variable.IsSelected)
                            {
                                addListViewItemToList(variable, ref lsvVariableItems);
                            }
                            else if (rbtnShowAll.Checked && rbtnUnchecked.Checked && !variable.IsSelected)
                            {
                                addListViewItemToList(variable, ref lsvVariableItems);
                            }
                            else
                            {
                                // Equipment mode considers only variables linked to at least one
                                // equipment GUID. Within those, the state filter works as above.
                                if (rbtnEquipment.Checked && variable.EquipmentGuid.Count > 0 && rbtnAll.Checked)
                                {
                                    addListViewItemToListDepentingOnEquipment(variable, ref lsvVariableItems);
                                }
                                else if (rbtnEquipment.Checked && variable.EquipmentGuid.Count > 0 && rbtnChecked.Checked && variable.IsSelected)
                                {
                                    addListViewItemToListDepentingOnEquipment(variable, ref lsvVariableItems);
                                }
                                else if (rbtnEquipment.Checked && variable.EquipmentGuid.Count > 0 && rbtnUnchecked.Checked && !variable.IsSelected)
                                {
                                    addListViewItemToListDepentingOnEquipment(variable, ref lsvVariableItems);
                                }
                                else
                                {
                                    // Archives mode lists a variable only if a selected archive of
                                    // the same project holds it. That lookup happens in the
                                    // helper.
                                    if (rbtnHistorians.Checked && rbtnAll.Checked)
                                    {
                                        addListViewItemToListDepentingOnHistorian(variable, ref lsvVariableItems, projectGuid);
                                    }
                                    if (rbtnHistorians.Checked && rbtnChecked.Checked && variable.IsSelected)
                                    {
                                        addListViewItemToListDepentingOnHistorian(variable, ref lsvVariableItems, projectGuid);
                                    }
                                    else if (rbtnHistorians.Checked && rbtnUnchecked.Checked && !variable.IsSelected)
                                    {
                                        addListViewItemToListDepentingOnHistorian(variable, ref lsvVariableItems, projectGuid);
                                    }
                                }
                            }
                        }
                    }
                }
                // All rows are added in one AddRange. The new sorter is then attached with order
                // None.
                lsvVariables.Items.AddRange(lsvVariableItems.ToArray());
                lsvVariables.ListViewItemSorter = lvwColumnSorterVariable;

                lsvVariables.EndUpdate();
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR updateVariables: " + ex.Message + " " + ex.Source);
            }
        }
        #endregion

        #region Data Collection
        /// <summary>
        /// Loads the data.
        /// </summary>
        private void loadData()
        {
            try
            {
                // Each Invoke runs at once on the UI thread. The label and progress updates
                // repaint between the blocking controller calls.
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading workspace data..." });
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 10 });
                // Reads from the database in two parts, then the workspace part one, then
                // projects, variables and archives. Merging needs every one of these sources
                // loaded first.
                controller.LoadDataFromDB_PartOne();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading workspace data..." });
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 20 });
                controller.LoadDataFromDB_PartTwo();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Preparing workspace data..." });
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 30 });
                controller.LoadDataFromWorkspace_PartOne();

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading projects from workspace..." });
                controller.LoadProjectsFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 40 });

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading variables from workspace..." });
                controller.LoadVariablesFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 50 });

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading archives from workspace..." });
                controller.LoadArchivesFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 60 });

                bool Rename = true;
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Merging data..." });
                // Merges database and workspace data. The preselect flag and the only-insert flag
                // from the Settings page are passed in, and the renamed objects come back through
                // the out parameter.
                controller.MergeData(out listOfRenamedObjects, out Rename, chkPreselectDB.Checked, chkOnlyInsert.Checked);
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 70 });

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Loading Sankey Diagram definitions from workspace..." });
                // Sankey definitions are loaded after the merge.
                controller.LoadSankeysFromWorkspace();
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 80 });

                // When the merge renamed objects, the user must confirm them. Declining closes the
                // wizard and returns without enabling the pages.
                if (listOfRenamedObjects.Count > 0)
                {
                    lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Showing renamed data..." });
                    if (Wizard_AnalyzerMB.ShowBox(listOfRenamedObjects) == false)
                    {
                        Close();
                        return;
                    }
                }

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 90 });

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Renaming data and updating wizard..." });
                // Rebuilds every selection list from the merged data. The variables and archives
                // are rebuilt again here, after updateControls has refilled lstcheckedProjects.
                updateControls();
                updateVariables(txtSearchBox.Text);
                updateArchives();

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 100 });

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Finish!" });
                // The progress calls in this method and the first one in btnLoadData_Click make 11
                // updates of 500 ms each, plus this pause: 6.0 s of deliberate waiting per load.
                System.Threading.Thread.Sleep(500);
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "" });

                this.BringToFront();

                // The selection pages open only when every load step has succeeded.
                this.enabledControl(true);
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR Form LoadData: " + ex.Message + " " + ex.Source);
                this.enabledControl(false);
                // Locks the pages again and rethrows, so btnLoadData_Click shows the failure
                // message.
                throw;
            }
        }
        /// <summary>
        /// Delegate types matching updateLabelInformation and updateProgressBarFinish, used to pass
        /// those methods to Control.Invoke.
        /// </summary>
        public delegate void InvokeDeleagelblLoadInformation(string text);
        public delegate void InvokeDelegatepgbLoadData(int progressValue);
        #endregion
        #region forms delegate
        /// <summary>
        /// Updates the progress bar finish.
        /// </summary>
        /// <param name="progressValue">The progress value.</param>
        private void updateProgressBarFinish(int progressValue)
        {
            // Assigning a Value outside the bar's Minimum..Maximum throws
            // ArgumentOutOfRangeException. The values used here run from 10 to 100.
            pgbLoadData.Value = progressValue;
            pgbLoadData.Update();
            // Sleeping on the UI thread holds each progress step on screen. It also adds 500 ms to
            // every call.
            System.Threading.Thread.Sleep(500);
        }

        private void updateLabelInformation(string text)
        {
            // Clears and paints an empty label first, so shorter text does not leave traces of the
            // old text while the UI thread is busy.
            lblLoadInformation.Text = string.Empty;
            lblLoadInformation.Update();

            lblLoadInformation.Text = text;
            // Refresh repaints at once. While loadData blocks the UI thread, normal repaint
            // messages are not processed.
            lblLoadInformation.Refresh();
        }
        #endregion

        #region Tree functions
        /// <summary>
        /// Checks the equipment.
        /// </summary>
        /// <param name="nodeChild">The node child.</param>
        private void checkPathTo_EquipmentModeling(TreeNode nodeChild)
        {
            // Walks up from the node and checks each ancestor and its entry, up to a top-level
            // node whose Parent is null.
            if (nodeChild.Parent != null)
            {
                EquipmentEntry selEqEntry = (EquipmentEntry)nodeChild.Parent.Tag;
                selEqEntry.IsSelected = true;
                // Setting Checked on a parent that is attached to the tree raises AfterCheck for
                // that parent too, which continues the upward pass.
                nodeChild.Parent.Checked = true;
                checkPathTo_EquipmentModeling(nodeChild.Parent);
            }
        }
        /// <summary>
        /// Uncheck the children_ equipment modeling.
        /// </summary>
        /// <param name="nodeParent">The node parent.</param>
        private void unCheckChildren_EquipmentModeling(TreeNode nodeParent)
        {
            // Depth-first: each child is unchecked and its entry deselected before its own
            // children are visited.
            if (nodeParent.Nodes.Count > 0)
            {
                IEnumerator e = nodeParent.Nodes.GetEnumerator();
                while (e.MoveNext())
                {
                    TreeNode subNode = (TreeNode)e.Current;
                    EquipmentEntry selEqEntry = (EquipmentEntry)subNode.Tag;
                    selEqEntry.IsSelected = false;
                    subNode.Checked = false;
                    // A leaf has no child nodes, so the recursion stops there.
                    unCheckChildren_EquipmentModeling(subNode);
                }
            }
        }
        /// <summary>
        /// Creates the tree nodes recursive.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="ParentGuid">The parent GUID.</param>
        /// <param name="dicEq">The dic eq.</param>
        /// <param name="SelectedModel">The selected model.</param>
        private void createTreeNodesRecursive(TreeNodeCollection parentNode, Guid ParentGuid, Dictionary<string, EquipmentEntry> dicEq, Guid SelectedModel)
        {
            // Each level scans the whole dictionary for entries whose ParentGuid equals the given
            // GUID. For n entries a full tree takes about n scans of n entries.
            foreach (EquipmentEntry myEqEntry in dicEq.Values)
            {
                Guid reference = myEqEntry.ParentGuid;
                if (reference.Equals(ParentGuid))
                {
                    // Entries that belong to a different equipment model are skipped, even when
                    // their parent matches.
                    if (myEqEntry.ModelGuid.Equals(SelectedModel))
                    {

                        string eqName = myEqEntry.Description;
                        if (!myEqEntry.Visualname.Equals("") && !myEqEntry.Visualname.Equals(myEqEntry.Description))
                        {
                            eqName += " (" + myEqEntry.Visualname + ")";
                        }

                        TreeNode nodeActive = new TreeNode(eqName);
                        // Checked is set before the node is added to the tree, so this first
                        // assignment raises no AfterCheck.
                        nodeActive.Checked = myEqEntry.IsSelected;
                        nodeActive.Tag = myEqEntry;
                        parentNode.Add(nodeActive);
                        // A node loaded as selected also checks its ancestors, which keeps the
                        // rule that a checked node has every ancestor checked.
                        if (nodeActive.Checked)
                        {
                            checkPathTo_EquipmentModeling(nodeActive);
                        }

                        // A child points to its parent's Reference, parsed as a GUID. Reference
                        // must therefore hold a GUID string.
                        Guid guide = new Guid(myEqEntry.Reference);
                        this.createTreeNodesRecursive(nodeActive.Nodes, guide, dicEq, SelectedModel);

                    }
                }
            }
        }

        #endregion

        #region control visibility Method
        /// <summary>
        /// Turns all selection controls on or off together. It is called with false in Load, on a
        /// failed load and after export, and with true at the end of loadData.
        /// </summary>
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
            // The server boxes are always disabled, whatever the argument. Only a row selection in
            // lsvProjects enables them.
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
            // lsbFinish follows the argument here. btnFinish_Click enables it again after
            // disabling everything else.
            lsbFinish.Enabled = isEnabled;
        }
        #endregion

        /// <summary>
        /// Sets the node's Checked first, then recurses into its children. Each assignment raises
        /// AfterCheck for that node.
        /// </summary>
        private void setCheckBoxNodeEqTreeViewRecursiv(TreeNode Nodes, bool selected)
        {
            Nodes.Checked = selected;
            if (Nodes.Nodes.Count > 0)
            {
                foreach (TreeNode subNode in Nodes.Nodes)
                {
                    setCheckBoxNodeEqTreeViewRecursiv(subNode, selected);
                }
            }
        }

        #region private Func
        /// <summary>
        /// Builds one row with five columns that match the variable headers. Tag holds the entry,
        /// so checking the row writes back to it.
        /// </summary>
        private void addListViewItemToList(VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems)
        {
            ListViewItem lviItem = new ListViewItem(pVarEntry.Visualname);
            lviItem.SubItems.Add(pVarEntry.Reference);
            lviItem.SubItems.Add(pVarEntry.DisplayMeaning);
            lviItem.SubItems.Add(pVarEntry.RecourcesLabel);
            lviItem.SubItems.Add(pVarEntry.Description);
            lviItem.Tag = pVarEntry;
            lviItem.Checked = pVarEntry.IsSelected;
            // Variables flagged IsVisualnameDouble are drawn in red.
            if (pVarEntry.IsVisualnameDouble)
            {
                lviItem.ForeColor = Color.Red;
            }
            pListViewItems.Add(lviItem);
        }

        /// <summary>
        /// Adds the variable once if any of its linked equipment entries is selected. The break
        /// stops a second row for a variable linked to several selected nodes.
        /// </summary>
        private void addListViewItemToListDepentingOnEquipment(VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems)
        {
            for (int i = 0; i < pVarEntry.EquipmentGuid.Count; i++)
            {
                EquipmentEntry tempEqSelEntry = new EquipmentEntry();
                // The merged equipment dictionary is looked up by the GUID's string form. A GUID
                // missing from it is skipped.
                if (controller.GetMergedEquipments().TryGetValue(pVarEntry.EquipmentGuid[i].ToString(), out tempEqSelEntry) && tempEqSelEntry.IsSelected)
                {
                    addListViewItemToList(pVarEntry, ref pListViewItems);
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the variable when a selected archive of the given project holds it, matched by
        /// PvID.
        /// </summary>
        private void addListViewItemToListDepentingOnHistorian(VariableEntry pVarEntry, ref List<ListViewItem> pListViewItems, Guid pProjectGuid)
        {
            // The project's archives are rebuilt from the merged dictionary on every call, so this
            // runs once per variable.
            Dictionary<string, ArchiveEntry> dicArchives = controller.GetMergedArchives().Where(p => p.Value.ProjectGuid == pProjectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);

            foreach (ArchiveEntry archiveEnt in dicArchives.Values)
            {
                if (archiveEnt.IsSelected)
                {
                    foreach (ArchiveVariableEntry archiveVarEnt in archiveEnt.VariableArchiveCollection.Values)
                    {
                        // A variable stored in several selected archives matches several times.
                        // The duplicate check below then keeps a single row.
                        if (archiveVarEnt.VarPvID == pVarEntry.PvID)
                        {
                            ListViewItem lviItem3 = new ListViewItem(pVarEntry.Visualname);

                            // The duplicate check compares display text against the whole
                            // accumulated list. That list spans every checked project handled so
                            // far, so a same-named variable from another project is not added
                            // again.
                            List<ListViewItem> lviItemEx = pListViewItems.Where(i => i.Text == pVarEntry.Visualname).ToList();
                            if (lviItemEx.Count == 0)
                            {
                                lviItem3.SubItems.Add(pVarEntry.Reference);
                                lviItem3.SubItems.Add(pVarEntry.DisplayMeaning);
                                lviItem3.SubItems.Add(pVarEntry.RecourcesLabel);
                                lviItem3.SubItems.Add(pVarEntry.Description);
                                lviItem3.Tag = pVarEntry;
                                lviItem3.Checked = pVarEntry.IsSelected;
                                if (pVarEntry.IsVisualnameDouble)
                                {
                                    lviItem3.ForeColor = Color.Red;
                                }
                                pListViewItems.Add(lviItem3);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Sorting ListView Control
        /// </summary>
        public class ListViewColumnSorter : System.Collections.IComparer
        {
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

            /// <summary>
            /// Class constructor.  Initializes various elements
            /// </summary>
            public ListViewColumnSorter()
            {
                // Initialize the column to '0'
                ColumnToSort = 0;

                // Initialize the sort order to 'none'
                OrderOfSort = SortOrder.None;

                // Initialize the CaseInsensitiveComparer object
                ObjectCompare = new System.Collections.CaseInsensitiveComparer();
            }

            /// <summary>
            /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
            /// </summary>
            /// <param name="x">First object to be compared</param>
            /// <param name="y">Second object to be compared</param>
            /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
            public int Compare(object x, object y)
            {
                // Compares the text of the sort column, ignoring case. For example, "Pump" against
                // "pump" gives 0, and "A1" against "B1" gives a negative number, which Descending
                // turns positive. With order None every pair compares equal.
                int compareResult;
                ListViewItem listviewX, listviewY;

                // Cast the objects to be compared to ListViewItem objects
                listviewX = (ListViewItem)x;
                // SubItems[ColumnToSort] needs every row to have as many sub-items as the column
                // index requires. Each rebuild here gives every row one sub-item per column.
                listviewY = (ListViewItem)y;

                // Compare the two items
                compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

                // Calculate correct return value based on object comparison
                if (OrderOfSort == SortOrder.Ascending)
                {
                    // Ascending sort is selected, return normal result of compare operation
                    return compareResult;
                }
                else if (OrderOfSort == SortOrder.Descending)
                {
                    // Descending sort is selected, return negative result of compare operation
                    return (-compareResult);
                }
                else
                {
                    // Return '0' to indicate they are equal
                    return 0;
                }
            }

            /// <summary>
            /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
            /// </summary>
            public int SortColumn
            {
                // Setting the column or the order does not re-sort. The ColumnClick handlers call
                // Sort() afterwards.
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
        }
    }
}
