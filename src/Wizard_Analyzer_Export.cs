#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace WorkspaceAddin
{

    #region  Class Wizard_Analyzer_Export

    /// <summary> Wizard for export project data into a analyzer database                             
    /// </summary>
    public partial class Wizard_Analyzer_Export : System.Windows.Forms.Form
    {


        #region  Wizard properties

        /// <summary>
        /// Each static descriptor returns a constant and touches no instance state. It can
        /// therefore be queried without constructing the form and running the workspace checks.
        /// </summary>
        public static string GetWizardName()
        {
            string returnValue;
            returnValue = "Export Wizard for Analyzer 2.10";
            return returnValue;
        }

        public static string GetWizardInfo()
        {
            string returnValue;
            returnValue = "This wizard exports the project meta data to the Analyzer";
            return returnValue;
        }

        public static string GetWizardCategory()
        {
            string returnValue;
            returnValue = "Analyzer";
            return returnValue;
        }

        public static bool IsZenOnWizard()
        {
            bool returnValue;
            returnValue = true;
            return returnValue;
        }

        public static int GetWizardVersion()
        {
            int returnValue;
            returnValue = 0;
            return returnValue;
        }

        #endregion // End of Wizard properties


        #region  Wizard attribute

        bool hasLoadedData;
        /// <summary>
        /// True while a bulk select or deselect of the equipment tree is running. During that time
        /// trvEquipment_AfterCheck skips its per-node refresh of the variable list.
        /// </summary>
        bool hasEqSelectedEvent; 
        uint visualname;

        zenOn.IZenWorkspace myZenWork;
        ExportManager exportManager;
        System.Collections.Generic.List<String[]> listOfRenamedObjects;

        EquipmentEntry selectedEquipment;

        //lsvEventClasses.Columns 
        ListViewColumnSorter lvwColumnSorterEventClasses;

        //lsvEventGroups.Columns 
        ListViewColumnSorter lvwColumnSorterEventGroups;

        //lsvUsers.Columns
        ListViewColumnSorter lvwColumnSorterUser;

        //lsvProjects.Columns 
        ListViewColumnSorter lvwColumnSorterProject;

        //lsvVariables.Columns 
        ListViewColumnSorter lvwColumnSorterVariable;

        //lsvArchives.Columns 
        ListViewColumnSorter lvwColumnSorterArchive;

        #endregion // End of Wizard attribute


        #region  Designer controls

        private System.ComponentModel.IContainer components;
        private TabControl tabMenu;
        private TabPage tabWelcome;
        private TabPage tabGeneralSettings;
        private TabPage tabFinish;
        private Button btnCancel;
        private Button btnFinish;
        private Button btnBack;
        private Button btnNext;
        private Label label1;
        private Label label2;
        private PictureBox picZenon;
        private PictureBox picOEM;
        private Panel panel1;
        private Panel panel2;
        private TabPage tabEquipmentModel;
        private TabPage tabEventClasses;
        private TabPage tabEventGroups;
        private TabPage tabUsers;
        private TabPage tabProjects;
        private TabPage tapHistorians;
        private TabPage tabVariables;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label6;
        private Label label4;
        private Label label3;
        private GroupBox groupBox4;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private ComboBox cboAuthentication;
        private TextBox txtPassword;
        private TextBox txtUserName;
        private TextBox txtDBInstance;
        private TextBox txtDBName;
        private TextBox txtDBHost;
        private CheckBox chkRememberPassword;
        private Label label17;
        private Label label16;
        private Label label15;
        private Label label14;
        private Label label7;
        private Label label5;
        private Button btnLoadData;
        private CheckBox chkLoadAllProjects;
        private CheckBox chkPreselectDB;
        private CheckBox chkOnlyInsert;
        private ComboBox cboEquipmentRoot;
        private TreeView trvEquipment;
        private GroupBox groupBox5;
        private ProgressBar pgbLoadData;
        private ListView lsvEventClasses;
        private ColumnHeader cluNameAnalyzer;
        private ColumnHeader cluNameGlobal;
        private ColumnHeader cluDescription;
        private GroupBox groupBox6;
        private Button btnEventClassesDeselectAll;
        private Button btnEventClassesSelectAll;
        private Button btnEventGroupsDeselectAll;
        private Button btnEventGroupsSelectAll;
        private ListView lsvEventGroups;
        private ColumnHeader cluGroupNameAnalyzer;
        private ColumnHeader cluGroupNameGlobal;
        private ColumnHeader cluGroupDescription;
        private GroupBox groupBox7;
        private Button btnUserDeselectAll;
        private Button btnUserSelectAll;
        private ListView lsvUsers;
        private ColumnHeader cluUsersAnalyzer;
        private ColumnHeader cluUserGlobal;
        private ColumnHeader cluUserDescription;
        private GroupBox groupBox8;
        private Label lblDataCollection;
        private Label label18;
        private Label label19;
        private Label label20;
        private Label label21;
        private Button btnProjectsSelectAll;
        private ListView lsvProjects;
        private ColumnHeader cluProjectAnalyzer;
        private ColumnHeader cluProjectWS;
        private ColumnHeader cluProjectDescription;
        private ColumnHeader cluProjectServer;
        private ColumnHeader cluProjectSB;
        private Button btnProjectsDeselectAll;
        private GroupBox groupBox9;
        private Label label22;
        private Button btnVariableDeselectAll;
        private Button btnVariableSelectAll;
        private ListView lsvVariables;
        private ColumnHeader cluVariableAnalyzer;
        private ColumnHeader cluVariableDB;
        private ColumnHeader cluVariableMeaning;
        private ColumnHeader cluVariablesDescription;
        private GroupBox groupBox10;
        private Label label23;
        private GroupBox groupBox11;
        private RadioButton rdoAll;
        private RadioButton rdoHistorians;
        private RadioButton rdoEquipment;
        private TextBox txtSearchBox;
        private Label lblLoadInformation;
        private Button btnArchiveSelectAll;
        private ListView lsvArchives;
        private ColumnHeader cluArchiveShortName;
        private ColumnHeader cluArchiveLongName;
        private ColumnHeader cluArchiveVisualName;
        private ColumnHeader cluArchiveDescription;
        private Button btnArchiveDeselectAll;
        private GroupBox groupBox12;
        private Label label24;
        private Label label25;
        private TextBox txtProjectStandby;
        private Label label26;
        private TextBox txtProjectServer;
        private ProgressBar pgbFinish;
        private ListBox lsbFinish;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label label31;
        private Label label32;
        private Label label33;
        private Label label34;
        private RadioButton rdoNotSelected;
        private Button btnEqDeselectAll;
        private Button btnEqSelectAll;

        #endregion // End of Designer controls


        #region  Methods

        /// <summary>
        /// The workspace constructor calls Close when a check fails. This guard skips ShowDialog if
        /// that left the form disposed.
        /// </summary>
        public void StartWizard()
        {
            if (!IsDisposed)
            {
                ShowDialog();
            }
        }
        #endregion // End of Methods


        
        /// <summary> Helper variable for holding a temporary list of checale Projects
        /// </summary>
        System.Collections.Generic.List<System.Guid> lstcheckedProjects = new System.Collections.Generic.List<System.Guid>();


        /// <summary> Constructor without specifying Zenon Workspace
        /// </summary>
        public Wizard_Analyzer_Export()
        {
            //
            // Required for support of the Windows Form Designer
            //
            InitializeComponent();

            // Set first menu to be shown
            btnBack.Visible = false;
            btnFinish.Enabled = false;

            MessageBox.Show("You must set the this.Application Parameter", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary> Constructor with Zenon Workspace
        /// </summary>
        public Wizard_Analyzer_Export(zenOn.IZenWorkspace myZenWorkspace)
        {
            //
            // Required for support of the Windows Form Designer
            //
            InitializeComponent();

            // Set first menu to be shown
            btnBack.Visible = false;
            btnFinish.Enabled = false;

            myZenWork = myZenWorkspace;

            // Each failed check closes the form and returns at once. Later checks therefore never
            // run against a missing workspace or document.
            if (myZenWork == null)
            {
                MessageBox.Show("There is no workspace loaded. Load a workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // This must come after the null test, because it dereferences the workspace. Versions
            // below 7110 close the form before exportManager is created.
            if (myZenWork.Application.VersionNumber < 7110)
            {
                MessageBox.Show("This Wizard works only with zenon Version 7.00 or higher!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            if (myZenWork.ActiveDocument == null)
            {
                MessageBox.Show("There is no active project. Load a project!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // The wizard continues only for an active project whose IsCheckedOut returns true.
            if (!myZenWork.ActiveDocument.IsCheckedOut())
            {
                MessageBox.Show("This is a multi-user project. Please select another project", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Only this constructor creates exportManager and the renamed-object list. The load,
            // finish and check handlers all use both.
            this.exportManager = new ExportManager(myZenWork);
            this.listOfRenamedObjects = new System.Collections.Generic.List<String[]>();
        }




        #region  Form events

        /// <summary> Form load event. Set all stored properties in the controls and set the start display
        /// </summary>
        private void Wizard_Analyzer_Export_Load(System.Object sender, System.EventArgs e)
        {
            // Set logo
            string v = myZenWork.Application.Name.Substring(0, 5);
            // The zenon logo appears only when the application name starts with "zenon", compared
            // case-sensitively. Any other name shows the OEM picture.
            if (v.Equals("zenon"))
            {
                picZenon.Visible = true;
                picOEM.Visible = false;
            }
            else
            {
                picZenon.Visible = false;
                picOEM.Visible = true;
            }

            //Load Settings
            txtDBHost.Text = exportManager.GetSettingDBHost;
            txtDBName.Text = exportManager.GetSettingDBName;
            txtDBInstance.Text = exportManager.GetSettingDBInstance;
            txtUserName.Text = exportManager.GetSettingDBUser;
            txtPassword.Text = exportManager.GetSettingDBPassword;
            // Index 0 means Windows authentication and 1 means SQL login. The load and
            // authentication handlers use the same mapping. When
            // cboAuthentication_SelectedIndexChanged handles this change, index 0 empties the user
            // name just loaded, replaces the password text and unchecks remember-password.
            cboAuthentication.SelectedIndex = exportManager.GetSettingIsWindows ? 0 : 1;
            // This must come after the authentication index, because the authentication handler
            // unchecks this box and the stored setting has to decide last. An empty stored
            // password leaves the box unchecked; any other value checks it.
            chkRememberPassword.Checked = (exportManager.GetSettingDBPassword == string.Empty ? false : true);
            chkLoadAllProjects.Checked = exportManager.GetSettingAllProjectInWorkspace;
            chkPreselectDB.Checked = exportManager.GetSettingDBDataSelected;
            chkOnlyInsert.Checked = exportManager.GetSettingOnlyInsertAllowed;

            
            //Disable all controls until loading of data has completed
            enabledControl(false);
        }

        #endregion
        /// <summary> Button back event. Switch to last menu if it exists
        /// </summary>
        private void btnBack_Click(System.Object sender, System.EventArgs e)
        {
            int currentMenu = this.tabMenu.SelectedIndex;

            // On the first tab, Back does nothing.
            if (currentMenu > 0)
            {
                this.tabMenu.SelectedIndex = currentMenu - 1;
            }

        }

        /// <summary> Button next event. Switch to next menu if it exists
        /// </summary>
        private void btnNext_Click(System.Object sender, System.EventArgs e)
        {
            int currentMenu = this.tabMenu.SelectedIndex;

            if (currentMenu < this.tabMenu.TabPages.Count)
            {
                this.tabMenu.SelectedIndex = currentMenu + 1;
            }

        }

        /// <summary> Close Form by pressing cancel button
        /// </summary>
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            this.Close();
        }



        #region  Event Handler

        /// <summary> Press the Finish button. Export the selected data into the database
        /// </summary>
        private void btnFinish_Click(System.Object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            btnFinish.Enabled = false;

            // The export runs synchronously on the UI thread, so the wait cursor and the disabled
            // Finish button cover all of it. The list box and progress bar are passed in so the
            // export can report into them. chkOnlyInsert and visualname are read at this moment.
            exportManager.ExportData(ref lsbFinish, ref pgbFinish, chkOnlyInsert.Checked, visualname);

            // After one export the wizard only shows its results: all controls except the result
            // list are disabled, Finish is hidden and Cancel becomes Close.
            enabledControl(false);
            lsbFinish.Enabled = true;
            btnFinish.Visible = false;
            this.Cursor = Cursors.Default;
            btnCancel.Text = "Close";

        }


        #endregion

        /// <summary> Load data from the an existing database. It reload all variables of projects in the database.
        /// </summary>
        private void btnLoadData_Click(System.Object sender, System.EventArgs e)
        {
            try
            {

                this.Cursor = Cursors.WaitCursor;
                btnFinish.Enabled = false;
                this.btnLoadData.Enabled = false;

                // Results from an earlier load or export, and the renamed-object list, are cleared
                // before a new connection is tried.
                lsbFinish.Items.Clear();
                listOfRenamedObjects.Clear();

                // Index 0 of cboAuthentication selects Windows authentication.
                exportManager.SetConnectionString(txtUserName.Text, txtPassword.Text, txtDBName.Text, txtDBHost.Text, txtDBInstance.Text, (cboAuthentication.SelectedIndex == 0 ? true : false));

                // Result codes: 1 continues loading, -1 and -2 report a failed connection, and -3
                // reports a metadata database of another version. Any other value shows no message
                // and loads nothing.
                int checkResult = exportManager.CheckConnection();
                if (checkResult == -3)
                {
                    MessageBox.Show("ERROR: You try to access an incorrect version of the zenon Analyzer metadata database. This wizard can only be used for zenon Analyzer 2.10", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (checkResult == -1 || checkResult == -2)
                {
                    MessageBox.Show("ERROR: The connection has failed. Please check your connection settings and the user rights on the Database!", "ERROR connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (checkResult == 1)
                {
                    // Load was successful --> Load data
                    lblLoadInformation.Visible = true;
                    pgbLoadData.Visible = true;

                    // Invoke called from the UI thread runs updateProgressBarFinish synchronously
                    // with 10, before the global project check.
                    pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), 10);

                    checkResult = exportManager.CheckGlobalProject();
                    // Codes 0 and 1 both load data. Codes -1 to -4 show a message and close the
                    // form. Other codes neither load nor close.
                    switch (checkResult)
                    {
                        case 0:
                        case 1:
                            loadData();

                            break;
                        case -1:
                            MessageBox.Show("ERROR: CheckGlobalProject return -1 = Not defined exception!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;
                        case -2:
                            MessageBox.Show("ERROR: There is a wrong global project in the current workspace! Please insert the correct global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;
                        case -3:
                            MessageBox.Show("ERROR: There is no global project in the current workspace! Please insert the correct global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;
                        case -4:
                            MessageBox.Show("ERROR: No global project defined. For the import you need a global project! Please create or instert a global project into your workspace!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                            break;
                        default:
                            break;

                    }

                    btnFinish.Enabled = true;
                    btnFinish.Visible = true;
                }

                // delete password if not selected remember password
                if (!chkRememberPassword.Checked)
                {
                    txtPassword.Text = string.Empty;
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Print("ERROR btnLoadData_Click: " + ex.Message + " " + ex.Source);
                MessageBox.Show("ERROR: Loading data from the database has failed: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The finally block runs on every outcome, including failed checks and exceptions.
                // So hasLoadedData marks that a load was attempted, not that it succeeded, and the
                // archive list is refreshed every time.
                hasLoadedData = true;
                // Restores the label that btnFinish_Click changes to "Close".
                btnCancel.Text = "Cancel";
                lblLoadInformation.Visible = false;

                pgbLoadData.Visible = false;
                this.btnLoadData.Enabled = true;

                updateArchives();

                this.Cursor = Cursors.Default;
            }


        }


        #region  Helping Event Handler

        /// <summary> Select another tab.
        /// </summary>
        private void tabMenu_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Both project server fields are disabled on every tab change, whichever tab is
            // chosen.
            txtProjectServer.Enabled = false;
            txtProjectStandby.Enabled = false;


            int selectedTab = e.TabPageIndex;
            // Finish is enabled only on the last tab. The first tab hides Back and the last tab
            // hides Next.
            int lastTab = tabMenu.TabPages.Count - 1;

            if (selectedTab == 0)
            {
                btnNext.Visible = true;
                btnBack.Visible = false;
                this.btnFinish.Enabled = false;
            }
            else if (selectedTab == lastTab)
            {
                btnNext.Visible = false;
                btnBack.Visible = true;
                this.btnFinish.Enabled = true;
            }
            else
            {
                btnNext.Visible = true;
                btnBack.Visible = true;
                this.btnFinish.Enabled = false;
            }


        }

        /// <summary> Edge design
        /// </summary>
        private void tabMenu_SizeChanged(object sender, System.EventArgs e)
        {
            // Refresh redraws the whole tab control after each resize.
            tabMenu.Refresh();
        }

        #endregion
        #region  Selection events for listviews

        /// <summary> Remember password CheckBox changed
        /// </summary>
        private void chkRememberPassword_CheckedChanged(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary> Change event of RadioButton "Show all Variables or, Historians only, Variables of selected Units only"
        /// </summary>
        private void radioButtonVariables_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            updateVariables(txtSearchBox.Text);
        }

        /// <summary> Change event of Search String
        /// </summary>
        private void txtSearchBox_TextChanged(System.Object sender, System.EventArgs e)
        {
            updateVariables(txtSearchBox.Text);
        }


        /// <summary> Select an item in event class listview
        /// </summary>
        private void lsvEventClasses_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.lsvEventClasses.Items != null)
            {

                // The Tag of every event class item must be an EventClassEntry, or the cast
                // throws. Because the entry is updated from the check event, the select-all and
                // deselect-all buttons, which only set Checked, also update the entries.
                EventClassEntry eventClassEntry = (EventClassEntry)e.Item.Tag;
                eventClassEntry.IsSelected = e.Item.Checked;
            }
        }

        /// <summary> Select an item in event group listview
        /// </summary>    
        private void lsvEventGroups_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.lsvEventGroups.Items != null)
            {

                EventGroupEntry eventGroupEntry = (EventGroupEntry)e.Item.Tag;
                eventGroupEntry.IsSelected = e.Item.Checked;
            }
        }

        /// <summary> Select an item in user listview
        /// </summary>        
        private void lsvUsers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {

            if (this.lsvUsers.Items != null)
            {

                UserEntry userEntry = (UserEntry)e.Item.Tag;
                userEntry.IsSelected = e.Item.Checked;
            }
        }

        /// <summary> Select an item in project listview
        /// </summary>
        private void lsvProjects_ItemChecked(object sender, ItemCheckedEventArgs e)
        {

            if (this.lsvProjects.Items != null)
            {
                this.lsvProjects.BeginUpdate();
                ProjectEntry projectEntry = (ProjectEntry)e.Item.Tag;
                projectEntry.IsSelected = e.Item.Checked;

                // Fill the list of selected projects which export to the archiv selection dialog
                if (e.Item.Checked)
                {
                    // new Guid(string) throws FormatException when Import_Tag is not a Guid
                    // string. The Contains test keeps each project in the list at most once, and
                    // Remove of an absent Guid does nothing.
                    if (!lstcheckedProjects.Contains(new System.Guid(projectEntry.Import_Tag))) lstcheckedProjects.Add(new System.Guid(projectEntry.Import_Tag));
                }
                else
                {
                    lstcheckedProjects.Remove(new System.Guid(projectEntry.Import_Tag));
                }

                // Both lists are rebuilt on every project check change. This includes each item
                // touched by select all or deselect all.
                updateVariables(txtSearchBox.Text);
                updateArchives();
                this.lsvProjects.EndUpdate();

            }

        }

        /// <summary> Select an item in variables listview
        /// </summary>        
        private void lsvVariables_ItemChecked(object sender, ItemCheckedEventArgs e)
        {

            if (this.lsvVariables.Items != null)
            {

                VariableEntry variableEntry = (VariableEntry)e.Item.Tag;
                variableEntry.IsSelected = e.Item.Checked;
            }
        }

        /// <summary> Select an item in archive listview
        /// </summary>        
        private void lsvArchives_ItemChecked(object sender, ItemCheckedEventArgs e)
        {

            if (this.lsvArchives.Items != null)
            {

                ArchiveEntry archivEntry = (ArchiveEntry)e.Item.Tag;
                archivEntry.IsSelected = e.Item.Checked;

                //update Following Archive
                exportManager.UpdateFollowArchiv(archivEntry, archivEntry.IsSelected);



                // The variable list is rebuilt after every archive check change.
                updateVariables(txtSearchBox.Text);
            }
        }

        #endregion
        #region  Column click events for listviews (order column)

        /// <summary> Column click event: reorder the list
        /// </summary>      
        private void lsvEventClasses_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Clicking the sorted column toggles its direction; clicking another column makes
                // it the sort column in ascending order. Only this sort handler catches
                // exceptions, and it prints them to debug output.
                if (e.Column == lvwColumnSorterEventClasses.SortColumn)
                {
                    // Reverse the current sort direction for this column.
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
                    // Set the column number that is to be sorted; default to ascending.
                    lvwColumnSorterEventClasses.SortColumn = e.Column;
                    lvwColumnSorterEventClasses.Order = SortOrder.Ascending;
                }



                // Perform the sort with these new sort options.
                this.lsvEventClasses.Sort();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Print(ex.Message + " " + ex.Source);
            }
        }

        /// <summary> Column click event: reorder the list
        /// </summary>       
        private void lsvEventGroups_ColumnClick(object sender, ColumnClickEventArgs e)
        {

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
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterEventGroups.SortColumn = e.Column;
                lvwColumnSorterEventGroups.Order = SortOrder.Ascending;
            }


            this.lsvEventGroups.Sort();
        }


        /// <summary> Column click event: reorder the list
        /// </summary> 
        private void lsvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {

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
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterUser.SortColumn = e.Column;
                lvwColumnSorterUser.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lsvUsers.Sort();
        }

        /// <summary> Column click event: reorder the list
        /// </summary> 
        private void lsvProjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {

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
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterProject.SortColumn = e.Column;
                lvwColumnSorterProject.Order = SortOrder.Ascending;
            }


            // Perform the sort with these new sort options.
            this.lsvProjects.Sort();
        }

        /// <summary> Column click event: reorder the list
        /// </summary> 
        private void lsvVariables_ColumnClick(object sender, ColumnClickEventArgs e)
        {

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
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterVariable.SortColumn = e.Column;
                lvwColumnSorterVariable.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lsvVariables.Sort();
        }


        /// <summary> Column click event: reorder the list
        /// </summary> 
        private void lsvArchives_ColumnClick(object sender, ColumnClickEventArgs e)
        {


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
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorterArchive.SortColumn = e.Column;
                lvwColumnSorterArchive.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lsvArchives.Sort();
        }

        #endregion
        #region  Check events for equipment treeview (check first visible node with AfterCheck)

        private void trvEquipment_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // BeginUpdate and EndUpdate calls nest. Calls raised from the bulk buttons, which
            // already hold an update, therefore stay balanced.
            trvEquipment.BeginUpdate();
            if (e.Node.Checked)
            {

                // The EquipmentEntry in Tag holds the selection state, and the check box only
                // mirrors into it. A Tag of any other type throws InvalidCastException.
                EquipmentEntry eqModel = (EquipmentEntry)e.Node.Tag;
                eqModel.IsSelected = true;

                checkPathTo_EquipmentModeling(e.Node);
            }
            else
            {
                /*
                * If the current (the checked) node is a parrent, check
                * that its children reflect its current check state.
                */
                EquipmentEntry eqModel = (EquipmentEntry)e.Node.Tag;
                eqModel.IsSelected = false;

                unCheckChildren_EquipmentModeling(e.Node);
            }

            //Not update variables list by any Event, instead use select and unselect all
            if (!hasEqSelectedEvent)
            {
                updateVariables(txtSearchBox.Text);
            }
            trvEquipment.EndUpdate();
        }

        #endregion
        #region Button click Events

        /// <summary> Select all items in equipment model treeview
        /// </summary>
        private void btnEqSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            this.trvEquipment.BeginUpdate();
            // Setting Checked on every node during the recursion raises AfterCheck each time.
            // Without the flag, each of those events would rebuild the variable list.
            hasEqSelectedEvent = true;

            foreach (TreeNode refNode in trvEquipment.Nodes)
            {
                setCheckBoxNodeEqTreeViewRecursiv(refNode, true);
            }
            hasEqSelectedEvent = false;
            updateVariables(txtSearchBox.Text);

            this.trvEquipment.EndUpdate();

        }

        /// <summary> Select all items in the event class list
        /// </summary>
        private void btnEventClassesSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvEventClasses.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Select all items in the event group list
        /// </summary>
        private void btnEventGroupsSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvEventGroups.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Select all items in the user list
        /// </summary>
        private void btnUserSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvUsers.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Select all items in the project list
        /// </summary>
        private void btnProjectsSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvProjects.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Select all items in the archive list
        /// </summary>
        private void btnArchiveSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvArchives.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Select all items in the variables list
        /// </summary>
        private void btnVariableSelectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvVariables.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> Unselect all items in equipment model treeview
        /// </summary>
        private void btnEqDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            this.trvEquipment.BeginUpdate();
            // While the flag is set, trvEquipment_AfterCheck does not refresh the variable list
            // for each node. The flag is cleared before the single refresh below.
            hasEqSelectedEvent = true;

            foreach (TreeNode refNode in trvEquipment.Nodes)
            {
                // Only root nodes are set here. Their children follow through the unchecking
                // branch of trvEquipment_AfterCheck, which passes each root to
                // unCheckChildren_EquipmentModeling.
                refNode.Checked = false;
            }
            hasEqSelectedEvent = false;
            updateVariables(txtSearchBox.Text);

            this.trvEquipment.EndUpdate();
        }

        /// <summary> Unselect all items in the event group list
        /// </summary>
        private void btnEventGroupsDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvEventGroups.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary> Unselect all items in the event class list
        /// </summary> 
        private void btnEventClassesDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvEventClasses.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary> Unselect all items in the user list
        /// </summary> 
        private void btnUserDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvUsers.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary> Unselect all items in the project list
        /// </summary>
        private void btnProjectsDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvProjects.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary> Unselect all items in the variables list
        /// </summary>
        private void btnVariableDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvVariables.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary> Unselect all items in the archive list
        /// </summary>
        private void btnArchiveDeselectAll_Click(System.Object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in this.lsvArchives.Items)
            {
                item.Checked = false;
            }
        }

        #endregion
        /// <summary> Change selection of authentification mode 
        /// </summary> 
        private void cboAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Windows authentication: the SQL credential fields and remember-password
            // are disabled. Remember is unchecked, so the next load clears the password text.
            if (cboAuthentication.SelectedIndex == 0)
            {
                //SQL AAA is not used --> delete/disable SQL textboxes
                this.txtUserName.Text = string.Empty;
                this.txtPassword.Text = "00000";
                this.txtPassword.Enabled = false;
                this.txtUserName.Enabled = false;
                this.chkRememberPassword.Checked = false;
                this.chkRememberPassword.Enabled = false;
            }
            else
            {
                //SQL AAA is used --> Enable SQL textboxes
                this.txtPassword.Enabled = true;
                this.txtUserName.Enabled = true;
                this.chkRememberPassword.Enabled = true;
            }

        }

    }
    #endregion

}
