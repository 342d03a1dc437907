/*
 * Drives the export wizard's screen: it loads database and workspace data through exportManager,
 * then fills the equipment tree, the list views and the project detail boxes from the merged
 * dictionaries that exportManager returns. loadData runs the load steps in a fixed order and
 * reports each step through Invoke on the status label and progress bar, then calls
 * updateControls, updateVariables and updateArchives. updateControls must run first, because it
 * rebuilds lstcheckedProjects, which limits the variable and archive lists, and its combo reset
 * sets selectedEquipment, which the equipment filter reads. Edits to a project's server or standby
 * are written straight into the ProjectEntry held in the list item's Tag, and then every list is
 * rebuilt. Closing the form can save user settings and always closes the database connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {
        /// <summary>
        /// Event :cboEquipmentRoot_SelectedIndexChanged 
        /// if selectedIndex changed new data loaded in Modeling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboEquipmentRoot_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selected Equipment...
            this.selectedEquipment = new EquipmentEntry();

            // The merged dictionary is fetched once and reused both for finding the root and for
            // building the tree below it.
            Dictionary<string, EquipmentEntry> dicEquipment = exportManager.GetMergedEquipments();

            // The first entry in enumeration order whose Description equals the combo text and
            // whose NestingLevel is 0 becomes the root. If none matches, selectedEquipment stays
            // the blank entry created just above.
            foreach (KeyValuePair<string, EquipmentEntry> subItem in dicEquipment)
            {
                if (subItem.Value.Description == cboEquipmentRoot.Items[cboEquipmentRoot.SelectedIndex].ToString())
                {
                    if (subItem.Value.NestingLevel == 0)
                    {
                        selectedEquipment = subItem.Value;
                        break;
                    }
                }
            }

            // BeginUpdate suppresses repainting while the nodes are cleared and rebuilt. EndUpdate
            // at the end paints the finished tree once.
            trvEquipment.BeginUpdate();
            trvEquipment.Nodes.Clear();

            // Top-level nodes are the entries that share the root's ParentGuid and its ModelGuid,
            // so the root and any siblings with the same parent and model appear at the first
            // level.
            createTreeNodesRecursive(trvEquipment.Nodes, this.selectedEquipment.ParentGuid, dicEquipment, this.selectedEquipment.ModelGuid);

            // Sorting and expanding are done before EndUpdate so that the user only sees the final
            // ordered, fully expanded tree.
            this.trvEquipment.Sort();
            this.trvEquipment.ExpandAll();
            trvEquipment.EndUpdate();
        }

        /// <summary>
        /// Event selection changed on Projects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lsvProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The server and standby boxes are editable only while a project row is selected.
            // Without a selection they are disabled and keep their last text.
            if (lsvProjects.SelectedItems != null && lsvProjects.SelectedItems.Count > 0)
            {
                this.txtProjectServer.Enabled = true;
                this.txtProjectStandby.Enabled = true;

                // The Tag holds the ProjectEntry that updateControls attached to the row, so the
                // boxes show that entry's current Server and Standby values.
                ProjectEntry entry = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;

                this.txtProjectServer.Text = entry.Server;
                this.txtProjectStandby.Text = entry.Standby;

                this.txtProjectServer.Update();
                this.txtProjectStandby.Update();
            }
            else
            {
                this.txtProjectServer.Enabled = false;
                this.txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// Event txtProjectServer_KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProjectServer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the carriage return produced by the Enter key. Typing alone changes
            // nothing, and the edit is committed only on Enter.
            const char Enter_Key = (char)13;

            // A value is written back only when exactly one project row is selected, so it can't
            // land on the wrong entry.
            if (e.KeyChar == Enter_Key && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                ProjectEntry entry = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;

                // The ProjectEntry is changed in place, and IsUpdate marks it as edited.
                entry.Server = txtProjectServer.Text;
                entry.IsUpdate = true;
                // updateControls clears and refills the project list from the entries, so the new
                // server value shows in its column. The selection is lost, and both boxes are
                // disabled to match.
                updateControls();

                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// lsvProjects lost the focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lsvProjects_Leave(object sender, EventArgs e)
        {
            // The boxes are disabled here only when SelectedItems is null. When the list merely
            // has no selection, they keep their current state.
            if (lsvProjects.SelectedItems == null)
            {
                this.txtProjectServer.Enabled = false;
                this.txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// Event txtProjectStandby_KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProjectStandby_KeyPress(object sender, KeyPressEventArgs e)
        {
            const char Enter_Key = (char)13;

            // Same commit rule as for the server box: on Enter with exactly one selected row,
            // Standby is written into that row's ProjectEntry, IsUpdate is set and all lists are
            // rebuilt.
            if (e.KeyChar == Enter_Key && lsvProjects != null && lsvProjects.SelectedItems.Count == 1)
            {
                ProjectEntry entry = (ProjectEntry)lsvProjects.SelectedItems[0].Tag;

                entry.Standby = txtProjectStandby.Text;
                entry.IsUpdate = true;
                updateControls();

                txtProjectServer.Enabled = false;
                txtProjectStandby.Enabled = false;
            }
        }

        /// <summary>
        /// Event Wizard_Analyzer_Export_FormClosed
        /// If user change something in Wizard
        /// he will be ask, if he saved the changes
        /// If no data loaded , then nothing happend
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Wizard_Analyzer_Export_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The save prompt appears only after data has been loaded. The database connection is
            // closed in either case.
            if (hasLoadedData)
            {
                DialogResult iExit = MessageBox.Show("Would you like to save your settings?", "Form Closing", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (iExit == DialogResult.Yes)
                {
                    // The four checkbox states are passed in a fixed order: remember password,
                    // load all projects, preselect DB, only insert.
                    exportManager.SaveUserSettings(chkRememberPassword.Checked, chkLoadAllProjects.Checked, chkPreselectDB.Checked, chkOnlyInsert.Checked);
                }
            }

            exportManager.CloseDBConnection();

            // exportManager is dropped after its connection is closed, so no handler can use it
            // once the form has closed.
            this.exportManager = null;

            //Release all unmanagable Resources..
            GC.Collect();
            // The first Collect queues unreachable objects that have finalizers,
            // WaitForPendingFinalizers runs those finalizers, and the second Collect reclaims
            // whatever the finalizers released.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Enable key CTL + C
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lsbFinish_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C is handled only when at least one line is selected, so the clipboard is
            // cleared only when there is something to put in its place.
            if (e.Control && e.KeyCode == Keys.C && lsbFinish.SelectedItems.Count > 0)
            {
                Clipboard.Clear();

                string clipBoardString = string.Empty;

                // Every selected item is cast to string, so the list box must hold plain strings.
                // Each line, the last included, gets a trailing CRLF: selecting "a" and "b" gives
                // "a\r\nb\r\n".
                foreach (string lines in lsbFinish.SelectedItems)
                {
                    clipBoardString += lines + "\r\n";
                }

                // Because at least one line is selected, the text is never empty.
                // Clipboard.SetText rejects an empty string.
                Clipboard.SetText(clipBoardString);
            }
        }

        #region Private functions

        /// <summary>
        /// Method loadData
        /// Loads data from database and workspace and merges it
        /// </summary>
        private void loadData()
        {
            // Each step first updates the label and progress bar through Invoke, which blocks
            // until the update has run on the controls' thread, and then calls the matching load
            // method on exportManager. The database parts come before the workspace parts, and
            // MergeData comes after all of them.
            try
            {
                // Load Database Classes / Groups
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Load Database classes,groups,user and equipement...wait" });
                // updateProgressBarFinish sleeps 500 ms on each call. The nine progress updates
                // from 20 to 100 plus the final sleep add about 5 seconds of waiting to every
                // load.
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 20 });

                exportManager.LoadDataFromDB_PartOne();

                // Load Project/Variable/Archive from Database
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Load Database projects,variables and historian...wait" });
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 30 });

                exportManager.LoadDataFromDB_PartTwo();

                // Load Equipment,Users from Workspace
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Prepare workspace,users,equipments,event groups/classes ...wait" });
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 40 });

                // The "load all projects" checkbox is read here, so its state at load time decides
                // which workspace projects are read.
                exportManager.LoadDataFromWorkspace_PartOne(chkLoadAllProjects.Checked);

                // Load Projects from Workspace
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Load projects from workspace...wait" });

                exportManager.LoadDataFromWorkspace_PartTwo();

                // Load Variables from zenon Project
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 50 });
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Load variables from workspace...wait" });

                exportManager.LoadDataFromWorkspace_PartThree();

                // Load Archives from zenon Project
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 60 });
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Load historians from workspace...wait" });

                exportManager.LoadDataFromWorkspace_PartFour();

                // Merge Data
                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 70 });

                // The starting value true is always overwritten, because MergeData assigns it
                // through out.
                bool isPreselected = true;

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Merge data...wait" });

                // MergeData fills listOfRenamedObjects and takes the preselect and only-insert
                // checkbox states.
                exportManager.MergeData(out listOfRenamedObjects, out  isPreselected,chkPreselectDB.Checked,chkOnlyInsert.Checked);

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 80 });

                // Renamed objects are shown for confirmation. If the dialog returns false, the
                // form closes and the rest of the load is skipped, so controls are never enabled.
                if (listOfRenamedObjects.Count > 0)
                {
                    lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Show result of renamed data...wait" });

                    bool result = DRABEVAN.Wizard_Export_300.MessageBox.Wizard_MessageBox300.ShowBox(listOfRenamedObjects);

                    if (result == false)
                    {
                        this.Close();
                        return;
                    }
                }

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 90 });
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Rename Data and update Wizard...wait" });

                // Prepare

                updateControls();
                // The variable list is filtered by the current search text and by the project set
                // that updateControls has just rebuilt.
                updateVariables(txtSearchBox.Text);
                updateArchives();

                pgbLoadData.Invoke(new InvokeDelegatepgbLoadData(updateProgressBarFinish), new object[] { 100 });
                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "Finish !!!!" });
                // The pause keeps "Finish !!!!" visible before the label is blanked.
                System.Threading.Thread.Sleep(500);

                lblLoadInformation.Invoke(new InvokeDeleagelblLoadInformation(updateLabelInformation), new object[] { "" });

                this.BringToFront();
                // Controls are enabled only after a full load has succeeded. On failure they are
                // disabled and the exception is rethrown to the caller.
                this.enabledControl(true);
            }
            catch (Exception Ex)
            {
                // The message is printed for debugging only. throw keeps the original stack trace.
                Debug.Print("ERROR Form LoadData: " + Ex.Message + " " + Ex.Source);
                enabledControl(false);
                throw;
            }
        }

        /// <summary>
        /// Method updateControls
        /// Fills equipment roots, event classes, event groups, users and projects
        /// </summary>
        private void updateControls()
        {
            // Each list is rebuilt from scratch. ListView.Clear removes columns as well as items,
            // so the column headers are added again every time. Any exception is only printed, and
            // lists filled before the failure keep their new contents.
            try
            {
                // Update Equipment Root ..Dropdown
                cboEquipmentRoot.BeginUpdate();
                // Only non-deleted entries with NestingLevel 0 are offered as roots. They are
                // listed by Description, and cboEquipmentRoot_SelectedIndexChanged matches on that
                // same text.
                cboEquipmentRoot.Items.Clear();

                foreach (KeyValuePair<string, EquipmentEntry> dicEntry in exportManager.GetMergedEquipments())
                {
                    if (dicEntry.Value.NestingLevel == 0 && !dicEntry.Value.IsDeleted)
                    {
                        cboEquipmentRoot.Items.Add(dicEntry.Value.Description);
                    }
                }

                if (cboEquipmentRoot.Items.Count > 0)
                {
                    // Clear leaves no selection, so setting index 0 is a change and normally
                    // raises SelectedIndexChanged. That sets selectedEquipment and rebuilds the
                    // tree for the first root.
                    cboEquipmentRoot.SelectedIndex = 0;
                }

                cboEquipmentRoot.EndUpdate();

                lsvEventClasses.BeginUpdate();
                lsvEventClasses.Clear();
                lsvEventClasses.Columns.Add(cluNameAnalyzer);
                lsvEventClasses.Columns.Add(cluNameGlobal);
                lsvEventClasses.Columns.Add(cluDescription);

                // A new sorter on each rebuild resets any column sort the user had chosen.
                lvwColumnSorterEventClasses = new ListViewColumnSorter();

                ListViewItem lsvitemEvent;
                foreach (EventClassEntry cloneEntry in exportManager.GetMergedEventClasses().Values)
                {
                    // Deleted event classes are left out, and each row's checkbox reflects the
                    // entry's IsSelected.
                    if (!cloneEntry.IsDeleted)
                    {
                        lsvitemEvent = new ListViewItem(cloneEntry.Visualname);
                        lsvitemEvent.SubItems.Add(cloneEntry.Import_Tag);
                        lsvitemEvent.SubItems.Add(cloneEntry.Description);
                        lsvitemEvent.Tag = cloneEntry;

                        lsvitemEvent.Checked = cloneEntry.IsSelected;

                        lsvEventClasses.Items.Add(lsvitemEvent);
                    }
                }
                // Assigning the sorter after the items have been added makes the list sort the
                // complete set.
                lsvEventClasses.ListViewItemSorter = lvwColumnSorterEventClasses;
                lsvEventClasses.EndUpdate();


                //Event Groups
                lsvEventGroups.BeginUpdate();
                lsvEventGroups.Clear();

                lsvEventGroups.Columns.Add(cluGroupNameAnalyzer);
                lsvEventGroups.Columns.Add(cluGroupNameGlobal);
                lsvEventGroups.Columns.Add(cluGroupDescription);

                lvwColumnSorterEventGroups = new ListViewColumnSorter();

                ListViewItem lsvitemEventGroups;
                // Event groups follow the same pattern as event classes: non-deleted entries only,
                // with the entry in Tag and the check state from IsSelected.
                foreach (EventGroupEntry cloneEntry in exportManager.GetMergedEventGroups().Values)
                {
                    if (!cloneEntry.IsDeleted)
                    {
                        lsvitemEventGroups = new ListViewItem(cloneEntry.Visualname);
                        lsvitemEventGroups.SubItems.Add(cloneEntry.Import_Tag);
                        lsvitemEventGroups.SubItems.Add(cloneEntry.Description);
                        lsvitemEventGroups.Tag = cloneEntry;
                        lsvitemEventGroups.Checked = cloneEntry.IsSelected;

                        lsvEventGroups.Items.Add(lsvitemEventGroups);
                    }
                }

                lsvEventGroups.ListViewItemSorter = lvwColumnSorterEventGroups;
                lsvEventGroups.EndUpdate();

                //Users
                lsvUsers.BeginUpdate();
                lsvUsers.Clear();
                lsvUsers.Columns.Add(cluUsersAnalyzer);
                lsvUsers.Columns.Add(cluUserGlobal);
                lsvUsers.Columns.Add(cluUserDescription);

                lvwColumnSorterUser = new ListViewColumnSorter();

                ListViewItem lsvitemUser;
                // Users are shown with Reference in the second column instead of Import_Tag.
                // Deleted users are skipped.
                foreach (UserEntry sourceEntry in exportManager.GetMergedUsers().Values)
                {
                    if (!sourceEntry.IsDeleted)
                    {
                        lsvitemUser = new ListViewItem(sourceEntry.Visualname);
                        lsvitemUser.SubItems.Add(sourceEntry.Reference);
                        lsvitemUser.SubItems.Add(sourceEntry.Description);
                        lsvitemUser.Tag = sourceEntry;
                        lsvitemUser.Checked = sourceEntry.IsSelected;

                        lsvUsers.Items.Add(lsvitemUser);
                    }
                }
                lsvUsers.ListViewItemSorter = lvwColumnSorterUser;
                lsvUsers.EndUpdate();


                //Projects
                lsvProjects.BeginUpdate();
                lsvProjects.Clear();

                lsvProjects.Columns.Add(cluProjectAnalyzer);
                lsvProjects.Columns.Add(cluProjectWS);
                lsvProjects.Columns.Add(cluProjectDescription);
                lsvProjects.Columns.Add(cluProjectServer);
                lsvProjects.Columns.Add(cluProjectSB);

                // lstcheckedProjects is rebuilt here from the selected projects. updateVariables
                // and updateArchives read it as the set of projects to show.
                lstcheckedProjects.Clear();

                lvwColumnSorterProject = new ListViewColumnSorter();

                ListViewItem lsvitemProject;
                // Unlike the other lists, projects are not filtered on IsDeleted, so every merged
                // project gets a row.
                foreach (ProjectEntry sourceEntry in exportManager.GetMergedProjects().Values)
                {

                    lsvitemProject = new ListViewItem(sourceEntry.Visualname);
                    lsvitemProject.SubItems.Add(sourceEntry.Reference);
                    lsvitemProject.SubItems.Add(sourceEntry.Description);
                    lsvitemProject.SubItems.Add(sourceEntry.Server);
                    lsvitemProject.SubItems.Add(sourceEntry.Standby);

                    lsvitemProject.Tag = sourceEntry;
                    lsvitemProject.Checked = sourceEntry.IsSelected;
                    // Import_Tag must be a GUID string, because new Guid throws FormatException
                    // otherwise. That exception ends the rebuild through the catch below.
                    if (lsvitemProject.Checked)
                        lstcheckedProjects.Add(new Guid(sourceEntry.Import_Tag));

                    // Server and Standby fill the last two columns, and these are the values the
                    // edit boxes read back from Tag.
                    lsvProjects.Items.Add(lsvitemProject);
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
        /// Method updateArchives
        /// </summary>
        private void updateArchives()
        {
            // Archives are collected for each checked project and added in one AddRange call, so
            // the list view takes the whole batch at once.
            try
            {
                lsvArchives.BeginUpdate();
                lsvArchives.Clear();
                lsvArchives.Columns.Add(cluArchiveVisualName);
                lsvArchives.Columns.Add(cluArchiveLongName);
                lsvArchives.Columns.Add(cluArchiveShortName);
                lsvArchives.Columns.Add(cluArchiveDescription);

                lvwColumnSorterArchive = new ListViewColumnSorter();

                List<ListViewItem> archiveListViewItems = new List<ListViewItem>();

                // With no checked projects the loop never runs, and the list stays empty apart
                // from its columns.
                foreach (Guid projectGuid in this.lstcheckedProjects)
                {
                    // Filter archives by projcet guid . only imported from selected projects
                    Dictionary<string, ArchiveEntry> selectedArchives
                        = exportManager.GetMergedArchives().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);

                    ListViewItem lsvitemArchive;
                    foreach (ArchiveEntry sourceEntry in selectedArchives.Values)
                    {
                        // Only archives with an empty SourceShortName are listed. An entry whose
                        // SourceShortName is null doesn't pass this equality test.
                        if (sourceEntry.SourceShortName == string.Empty)
                        {
                            lsvitemArchive = new ListViewItem(sourceEntry.Visualname);
                            lsvitemArchive.SubItems.Add(sourceEntry.LongName);
                            lsvitemArchive.SubItems.Add(sourceEntry.Reference);
                            lsvitemArchive.SubItems.Add(sourceEntry.Description);
                            lsvitemArchive.Tag = sourceEntry;
                            lsvitemArchive.Checked = sourceEntry.IsSelected;
                            archiveListViewItems.Add(lsvitemArchive);

                            // For each listed archive, UpdateFollowArchiv is called with the
                            // archive's current IsSelected value.
                            exportManager.UpdateFollowArchiv(sourceEntry, sourceEntry.IsSelected);
                        }
                    }
                }

                this.lsvArchives.Items.AddRange(archiveListViewItems.ToArray());
                this.lsvArchives.ListViewItemSorter = lvwColumnSorterArchive;

                this.lsvArchives.EndUpdate();

                if (lsvArchives.Items.Count > 0)
                {
                    // Only the first item is redrawn, and only when at least one archive is
                    // listed.
                    lsvArchives.RedrawItems(0,0,false);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR updateArchives: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Method updateVariables
        /// </summary>
        private void updateVariables(string SearchText)
        {
            // The variable list is rebuilt from the checked projects, filtered by name prefix and
            // by the selected radio button. Exceptions are printed and swallowed.
            try
            {
                lsvVariables.BeginUpdate();
                lsvVariables.Clear();
                lsvVariables.Columns.Add(cluVariableAnalyzer);
                lsvVariables.Columns.Add(cluVariableDB);
                lsvVariables.Columns.Add(cluVariableMeaning);
                lsvVariables.Columns.Add(cluVariablesDescription);

                lvwColumnSorterVariable = new ListViewColumnSorter();

                List<ListViewItem> variableListViewItems = new List<ListViewItem>();

                // Only variables whose ProjectGuid belongs to a project in lstcheckedProjects are
                // considered, so updateControls must have run first.
                foreach (Guid projectGuid in lstcheckedProjects)
                {
                    // Filter VariableEntry

                    Dictionary<String, VariableEntry> selectedVariables = exportManager.GetMergedVariables().Where(
                        p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);

                    foreach (VariableEntry varEntry in selectedVariables.Values)
                    {
                        // StartsWith is case- and culture-sensitive, so "Pump" does not match the
                        // search "pump". An empty search matches every name.
                        if (varEntry.Visualname.StartsWith(SearchText) || SearchText == "")
                        {
                            // In the All mode, every variable that passes the name filter is
                            // listed.
                            if (rdoAll.Checked)
                            {
                                ListViewItem lsvitemVariable = new ListViewItem(varEntry.Visualname);
                                lsvitemVariable.SubItems.Add(varEntry.Reference);
                                lsvitemVariable.SubItems.Add(varEntry.Meaning);
                                lsvitemVariable.SubItems.Add(varEntry.Description);
                                lsvitemVariable.Tag = varEntry;
                                lsvitemVariable.Checked = varEntry.IsSelected;
                                variableListViewItems.Add(lsvitemVariable);
                            }
                            else if (rdoNotSelected.Checked && !varEntry.IsSelected)
                            {
                                ListViewItem lsvitemVariable = new ListViewItem(varEntry.Visualname);
                                lsvitemVariable.SubItems.Add(varEntry.Reference);
                                lsvitemVariable.SubItems.Add(varEntry.Meaning);
                                lsvitemVariable.SubItems.Add(varEntry.Description);
                                lsvitemVariable.Tag = varEntry;
                                lsvitemVariable.Checked = varEntry.IsSelected;
                                variableListViewItems.Add(lsvitemVariable);
                            }
                            else
                            {
                                // In the remaining modes, a variable may qualify through equipment
                                // or through historians. The Not selected mode with a selected
                                // variable also ends up here and adds nothing unless one of those
                                // buttons is checked.
                                if (rdoEquipment.Checked)
                                {
                                    if (varEntry.EquipmentGuid.Count > 0)
                                    {
                                        // Each equipment GUID of the variable is looked up in the
                                        // merged equipments. The variable qualifies when a found
                                        // entry is selected and its ModelGuid equals the GUID in
                                        // selectedEquipment.Reference, which the combo handler
                                        // set.
                                        for (int i = 0; i < varEntry.EquipmentGuid.Count; i++)
                                        {
                                            EquipmentEntry eqEntry = new EquipmentEntry();
                                            if (exportManager.GetMergedEquipments().TryGetValue(varEntry.EquipmentGuid[i].ToString(), out eqEntry))
                                            {
                                                // selectedEquipment.Reference must be a GUID string,
                                                // or new Guid throws and the whole rebuild ends in
                                                // the catch.
                                                Guid selectedEquipmentGuid = new Guid(this.selectedEquipment.Reference);
                                                if (eqEntry.IsSelected)
                                                {
                                                    if (eqEntry.ModelGuid.Equals(selectedEquipmentGuid))
                                                    {
                                                        ListViewItem lsvitemVariable = new ListViewItem(varEntry.Visualname);
                                                        lsvitemVariable.SubItems.Add(varEntry.Reference);
                                                        lsvitemVariable.SubItems.Add(varEntry.Meaning);
                                                        lsvitemVariable.SubItems.Add(varEntry.Description);
                                                        lsvitemVariable.Tag = varEntry;
                                                        lsvitemVariable.Checked = varEntry.IsSelected;
                                                        variableListViewItems.Add(lsvitemVariable);
                                                        // break stops after the first matching equipment, so
                                                        // a variable linked to several matching equipments
                                                        // is listed only once.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (rdoHistorians.Checked)
                                {
                                    // In the Historians mode, a variable qualifies when a selected
                                    // archive of the same project holds an archive variable whose
                                    // VarPvID equals the variable's PvID.
                                    Dictionary<string, ArchiveEntry> selectedArchives
                                    = exportManager.GetMergedArchives().Where(p => p.Value.ProjectGuid == projectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);
                                    foreach (ArchiveEntry archEntry in selectedArchives.Values)
                                    {
                                        if (archEntry.IsSelected)
                                        {
                                            foreach (ArchiveVariableEntry varArchiveEntry in archEntry.VariableArchiveCollection.Values)
                                            {
                                                if ((varArchiveEntry.VarPvID == varEntry.PvID))
                                                {
                                                    ListViewItem lsvitemVariable = new ListViewItem(varEntry.Visualname);

                                                    // Duplicates are detected by the displayed
                                                    // Visualname across all items collected so far. A
                                                    // variable found in two archives is listed once, and
                                                    // so is a second variable with the same name in
                                                    // another checked project.
                                                    List<ListViewItem> duplicateListViewItem = variableListViewItems.Where(i => i.Text == varEntry.Visualname).ToList();

                                                    if (duplicateListViewItem.Count == 0)
                                                    {
                                                        lsvitemVariable.SubItems.Add(varEntry.Reference);
                                                        lsvitemVariable.SubItems.Add(varEntry.Meaning);
                                                        lsvitemVariable.SubItems.Add(varEntry.Description);
                                                        lsvitemVariable.Tag = varEntry;
                                                        lsvitemVariable.Checked = varEntry.IsSelected;
                                                        variableListViewItems.Add(lsvitemVariable);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // All collected rows are added in one AddRange call, and the sorter is assigned
                // afterwards.
                this.lsvVariables.Items.AddRange(variableListViewItems.ToArray());
                this.lsvVariables.ListViewItemSorter = lvwColumnSorterVariable;

                this.lsvVariables.EndUpdate();
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR updateVariables: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Called through Invoke from loadData. Value must lie within the bar's Minimum and Maximum
        /// range. Update forces an immediate repaint, and the 500 ms sleep keeps each step visible.
        /// </summary>
        private void updateProgressBarFinish(int progressValue)
        {
            pgbLoadData.Value = progressValue;
            pgbLoadData.Update();
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// updateLabelInformation
        /// </summary>
        /// <param name="text"></param>
        private void updateLabelInformation(string text)
        {
            // Blanking and repainting the label before setting the new text makes every message
            // repaint, even when it equals the previous one.
            lblLoadInformation.Text = string.Empty;
            lblLoadInformation.Update();
            lblLoadInformation.Text = text;
            lblLoadInformation.Refresh();
        }

        #endregion


        #region Helpers functions

        /// <summary>
        /// Walks up from the given node, setting IsSelected on each ancestor's EquipmentEntry and
        /// checking its node. For leaf C under B under A, B and A become selected, while C itself
        /// is left unchanged. Every ancestor's Tag must hold an EquipmentEntry.
        /// </summary>
        private void checkPathTo_EquipmentModeling(TreeNode nodeChild)
        {
            // variable declarations
            TreeNode treeNode;

            // is there a parent, or is this node the root node?
            if (nodeChild.Parent != null)
            {
                EquipmentEntry equipmentEntry = (EquipmentEntry)nodeChild.Parent.Tag;
                equipmentEntry.IsSelected = true;
                treeNode = nodeChild.Parent;

                treeNode.Checked = true;

                checkPathTo_EquipmentModeling(treeNode);
            }
        }
        /// <summary>
        /// Depth-first, this clears IsSelected and Checked on every descendant of the node, but not
        /// on the node itself. Each child's Tag must hold an EquipmentEntry.
        /// </summary>
        private void unCheckChildren_EquipmentModeling(TreeNode nodeParent)
        {
            if (0 < nodeParent.Nodes.Count)
            {
                IEnumerator eNodes = nodeParent.Nodes.GetEnumerator();

                while (eNodes.MoveNext())
                {
                    TreeNode childNode = (TreeNode)eNodes.Current;
                    EquipmentEntry equipmentEntry = (EquipmentEntry)childNode.Tag;
                    equipmentEntry.IsSelected = false;

                    childNode.Checked = false;

                    unCheckChildren_EquipmentModeling(childNode);
                }
            }
        }

        /// <summary>
        /// Build equipments as tree
        /// Limit by selectedModel !!!
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="ParentGuid"></param>
        /// <param name="dicEq"></param>
        /// <param name="SelectedModel"></param>
        private void createTreeNodesRecursive(TreeNodeCollection parentNode, Guid ParentGuid, Dictionary<string, EquipmentEntry> dicEq, Guid SelectedModel)
        {
            // Each call scans the whole dictionary for entries whose ParentGuid equals the given
            // GUID, so building the tree takes time proportional to nodes times entries. Parent
            // links must not form a cycle, or the recursion never ends.
            string nameToDisplay;

            TreeNode newChildNode;
            foreach (EquipmentEntry eqEntry in dicEq.Values)
            {
                Guid dicEqParentGuid = eqEntry.ParentGuid;
                if (dicEqParentGuid.Equals(ParentGuid))
                {
                    //Build tree only for available reference ModelGuid

                    if (eqEntry.ModelGuid.Equals(SelectedModel))
                    {
                        //Node text
                        nameToDisplay = eqEntry.Description;

                        // The node text is the Description, with the Visualname in brackets when
                        // it is non-empty and differs from it: Description "Pump" with Visualname
                        // "P1" shows as "Pump (P1)".
                        if (!eqEntry.Visualname.Equals("") && !eqEntry.Visualname.Equals(eqEntry.Description))
                            nameToDisplay = nameToDisplay + " (" + eqEntry.Visualname + ")";

                        newChildNode = new TreeNode(nameToDisplay);
                        newChildNode.Checked = eqEntry.IsSelected;
                        // The EquipmentEntry goes into Tag, and the check helpers above read and
                        // update it through that Tag.
                        newChildNode.Tag = eqEntry;
                        parentNode.Add(newChildNode);

                        // A child links to its parent through its ParentGuid, which must equal the
                        // parent's Reference parsed as a GUID. A Reference that is not a GUID
                        // string throws FormatException.
                        Guid reference = new Guid(eqEntry.Reference);
                        createTreeNodesRecursive(newChildNode.Nodes, reference, dicEq, SelectedModel);
                    }
                }
            }
        }

        #endregion
    }
}
