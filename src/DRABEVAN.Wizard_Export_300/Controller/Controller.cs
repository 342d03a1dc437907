/*
 * Compares configuration objects read from a workspace with the same objects read from the
 * metadata database, then writes the differences into the database while reporting progress in
 * WinForms controls. Each exported object kind has a holder in parametersWizard, addressed through
 * TabPage, that carries a Workspace, a DB and a Merged dictionary. The expected call order is:
 * SetConnectionString and CheckConnection, CheckGlobalProject, the workspace and database load
 * methods, MergeData, and finally ExportData, which loads and merges Sankey diagrams itself after
 * its insert pass. The merge methods flag entries for insert, update or delete and mostly consume
 * their source dictionaries. The export passes act on those flags and remove handled keys from the
 * Merged dictionaries, while the counters and listOfChangedProjects collect results for the
 * summary and the export history row.
 */
using DRABEVAN.Wizard_Export_300.ErrorHandling;
using DRABEVAN.Wizard_Export_300.Model;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using zenOn;

namespace DRABEVAN.Wizard_Export_300.Controller
{
    /// <summary>
    /// The values double as indices into parametersWizard, so their order must stay identical to
    /// the array built in the constructor. For example TabPage.Archives is 6 and selects the
    /// seventh element, the Parameter_Archives holder. Adding a value here without a matching array
    /// element at the same position makes every later cast through that index hit the wrong holder
    /// type and throw InvalidCastException.
    /// </summary>
    internal enum TabPage
    {
        Settings,
        Equipment,
        EventClasses,
        EventGroups,
        Users,
        Projects,
        Archives,
        Variables,
        Sankeys,
        Efficiency
    }

    /// <summary>
    /// Holds the state of one export session: the parameter holders, both collectors, the detected
    /// global project, the changed-project list and the per-export counters. Its export methods
    /// write straight into the ListBox, ProgressBar and ListView passed in, which WinForms only
    /// permits from the thread that created those controls.
    /// </summary>
    internal class Controller
    {
        /// <summary>
        /// Instance suffix appended to the host name in SetConnectionString. SaveUserSettings
        /// removes it again by splitting DataSource on the backslash, so the persisted host never
        /// contains it.
        /// </summary>
        private const string DB_INSTANCE = @"\ZA3";
        /// <summary>
        /// Holder array indexed only through (int)TabPage casts. Apart from the settings holder at
        /// index 0, each holder keeps the workspace, database and merged dictionaries of one object
        /// kind, and these dictionaries are what the load, merge and export methods hand to each
        /// other.
        /// </summary>
        internal Parameter[] parametersWizard;
        /// <summary>
        /// Database side of the session: it supplies the DB dictionaries, performs every insert,
        /// update and delete call of the export passes, and owns the connection closed by
        /// CloseDBConnection.
        /// </summary>
        private SQLCollector sqlCollector;
        /// <summary>
        /// Workspace side of the session: it fills the project selection list and supplies the
        /// Workspace dictionaries. LoadDataFromWorkspace_PartOne gives it the global project before
        /// the first loads run.
        /// </summary>
        private WorkspaceCollector workspaceCollector;
        /// <summary>
        /// Workspace passed to the constructor; CheckGlobalProject reaches the project list through
        /// its Parent, and LoadDataFromWorkspace_PartOne skips all work while it is null.
        /// </summary>
        private IZenWorkspace zWorkspace;
        public Guid GlobalProjectGuid { get; set; }
        /// <summary>
        /// Set by CheckGlobalProject and null when no project reports IsGlobal.
        /// LoadDataFromWorkspace_PartOne does nothing while it is null, and
        /// insertExportHistoryAndUpdateDBIndexes reads its Guid whenever at least one project was
        /// recorded as changed.
        /// </summary>
        private IProject globalProject;

        /// <summary>
        /// Authentication choice remembered from SetConnectionString, because SaveUserSettings has
        /// no parameter for it and must copy it into the settings holder.
        /// </summary>
        private bool isWindows;
        /// <summary>
        /// Chooses the export path; ExportData and MergeData overwrite it from their arguments. It
        /// is separate from the IsOnlyInsertAllowed value kept in the settings holder, which only
        /// SaveUserSettings and the GetSettingOnlyInsertAllowed setter change.
        /// </summary>
        private bool isOnlyInsertAllowed = true;

        #region Statistic Count
        /// <summary>
        /// Reset to zero at the start of every ExportData run and printed in its summary line.
        /// Shift inserts and variable-to-equipment and archive-to-equipment links also raise
        /// countInserts, so the figure can exceed the number of top-level objects written.
        /// </summary>
        private int countInserts;
        private int countUpdates;
        private int countRemoves;
        /// <summary>
        /// Raised once for each failed row reported by the collector and once for each exception
        /// caught inside an export pass, so one failing pass can add a single error while skipping
        /// many objects.
        /// </summary>
        private int countErrors;
        /// <summary>
        /// Only insertArchive raises it, when a variable linked to a new archive could not be
        /// resolved.
        /// </summary>
        private int countWarnings;
        #endregion

        public delegate void InvokeDelegatepgbFinish(int progressValue);
        public delegate void InvokeDeleagelbbFinish(string text);

        /// <summary>
        /// Keys of projects touched by the current export, without duplicates. Entries are a
        /// project's Import_Tag in the project passes and ProjectGuid.ToString() in the variable
        /// and archive passes; they are joined into the export history row and cleared by
        /// MergeData.
        /// </summary>
        private List<string> listOfChangedProjects = new List<string>();

        /// <summary>
        /// Pairs of object kind and rename text added by the merge methods whenever an equipment
        /// Description, an event class or group Import_Tag, or a project, variable or archive
        /// Reference differs between workspace and database. MergeData hands out this same instance
        /// and does not clear it, so rows from earlier merges stay in it.
        /// </summary>
        public List<string[]> ListOfRenamedObjects = new List<string[]>();

        public Controller(IZenWorkspace pCurrentWorkspace)
        {
            // Any exception while building the holders or collectors is only logged, so the object
            // can end up with parametersWizard or a collector left unset, and later calls then
            // fail on those fields.
            try
            {
                // Init

                this.zWorkspace = pCurrentWorkspace;

                // Init Parameters
                parametersWizard = new Parameter[]{
                    new Parameter_SettingPage("Settings"),
                    new Parameter_Equipments("Equipments"),
                    new Parameter_EventClasses("EvenClasses"),
                    new Parameter_EventGroups("EventGroups"),
                    new Parameter_Users("Users"),
                    new Parameter_Projects("Projects"),
                    new Parameter_Archives("Archives"),
                    new Parameter_Variables("Variables"),
                    new Parameter_Sankeys("Sankey Diagram Definition"),
                    new Parameter_EfficiencyClasses("Efficiency Classes")
                };
                // The database collector stays without credentials until SetConnectionString fills
                // them; the workspace collector gets the workspace straight away so the project
                // list can be shown first.
                sqlCollector = new SQLCollector();
                workspaceCollector = new WorkspaceCollector(pCurrentWorkspace);
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Lets the workspace collector fill the project ListView; the user's choice comes back
        /// through SetCheckedProjects.
        /// </summary>
        public void GetProjectSelectionList(ref ListView pListView)
        {
            this.workspaceCollector.GetAllProjectFromWorkspace(ref pListView);
        }

        /// <summary>
        /// Forwards the checked projects to the workspace collector through its SetCheckedProjects
        /// property.
        /// </summary>
        public void SetCheckedProjects(List<string> pCheckedProejcts)
        {
            this.workspaceCollector.SetCheckedProjects = pCheckedProejcts;
        }

        /// <summary>
        /// Reads and writes the flag stored in the settings holder, which is what SaveUserSettings
        /// persists. ExportData and MergeData do not read it; they take their own argument and
        /// store it in isOnlyInsertAllowed.
        /// </summary>
        public bool GetSettingOnlyInsertAllowed
        {
            get { return ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).IsOnlyInsertAllowed; }
            set { ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).IsOnlyInsertAllowed = value; }
        }

        /// <summary>
        /// This and the next four accessors return the values stored in the settings holder, not
        /// the live collector values, so they change only through SaveUserSettings or direct writes
        /// to the holder.
        /// </summary>
        public bool GetSettingIsWindows
        {
            get { return ((Parameter_SettingPage)parametersWizard[(int)TabPage.Settings]).IsWindows; }
        }

        public string GetSettingDBName
        {
            get { return ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).DBName; }
        }

        public string GetSettingDBHost
        {
            get { return ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).DBHost; }
        }

        public string GetSettingDBUser
        {
            get { return ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).DBUserID; }
        }

        public string GetSettingDBPassword
        {
            get { return ((Parameter_SettingPage)this.parametersWizard[(int)TabPage.Settings]).DBPassword; }
        }

        /// <summary>
        /// Copies the credentials into the database collector and builds its connection string with
        /// the chosen authentication mode. Example: DBHost "srv01" gives DataSource "srv01\ZA3".
        /// IsWindows is also kept in isWindows so SaveUserSettings can store it later.
        /// </summary>
        public void SetConnectionString(string DBUser, string DBPassword, string DBName, string DBHost, bool IsWindows)
        {
            sqlCollector.UserID = DBUser;
            sqlCollector.Password = DBPassword;
            sqlCollector.InitialCatalog = DBName;
            sqlCollector.DataSource = DBHost + DB_INSTANCE;
            this.isWindows = IsWindows;
            sqlCollector.SetConnectionString(IsWindows);
        }

        /// <summary>
        /// Copies the current collector values back into the settings holder. The password is kept
        /// only when IsRememberPassword is true and replaced by an empty string otherwise. Returns
        /// false only when one of the copies throws, in which case the holder may be partly
        /// updated.
        /// </summary>
        public bool SaveUserSettings(bool IsRememberPassword, bool _isOnlyInsertAllowed)
        {
            try
            {
                Parameter_SettingPage oParameter = (Parameter_SettingPage)parametersWizard[(int)TabPage.Settings];
                oParameter.DBUserID = sqlCollector.UserID;
                oParameter.DBPassword = IsRememberPassword ? sqlCollector.Password : string.Empty;
                oParameter.DBName = sqlCollector.InitialCatalog;
                // Recovers the bare host from DataSource: "srv01\ZA3" splits into "srv01" and
                // "ZA3", and element 0 is stored. A DataSource without a backslash stores an empty
                // host instead of the full value.
                if (sqlCollector.DataSource.Contains(@"\"))
                {
                    string[] temp = sqlCollector.DataSource.Split('\\');
                    oParameter.DBHost = temp[0];
                }
                else
                {
                    oParameter.DBHost = string.Empty;
                }
                oParameter.IsWindows = this.isWindows;
                oParameter.IsOnlyInsertAllowed = _isOnlyInsertAllowed;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the collector's connection test result unchanged; callers decide from the
        /// ErrorCode whether to continue.
        /// </summary>
        public ErrorCode CheckConnection()
        {
            return sqlCollector.GetConnection();
        }

        /// <summary>
        /// Scans the workspace's project list for a project flagged IsGlobal and stores it in
        /// globalProject, then asks the database collector for global information with that
        /// project's Guid, or with an empty string when none was found. The database status is
        /// returned only when a global project exists; otherwise NoGlobalProject is returned even
        /// if that lookup succeeded.
        /// </summary>
        public ErrorCode CheckGlobalProject()
        {
            bool found = false;
            IProjects zProjects = zWorkspace.Parent.Projects();
            // Reset first so that a repeated call which finds no global project does not keep the
            // project from an earlier call.
            this.globalProject = null;
            ErrorCode status = ErrorCode.NoneEntries;

            // Item is indexed from 0 to Count-1, and the break stops at the first global project,
            // so any further project flagged IsGlobal is ignored.
            for (int i = 0; i < zProjects.Count; i++)
            {
                if (zProjects.Item(i).IsGlobal)
                {
                    this.globalProject = zProjects.Item(i);
                    found = true;
                    break;
                }
            }
            // The database lookup runs in both cases; only its argument differs.
            if (this.globalProject == null)
            {
                status = sqlCollector.GetGlobalInformation(string.Empty);
            }
            else
            {
                status = sqlCollector.GetGlobalInformation(globalProject.Guid);
            }
            if (!found)
            {
                return ErrorCode.NoGlobalProject;
            }
            else
            {
                return status;
            }

        }

        /// <summary>
        /// Spreads a selection change of one archive to every archive that follows it in the same
        /// project, directly or through other followers, by walking ArchivesMerged recursively from
        /// the given archive.
        /// </summary>
        public void UpdateFollowArchiv(ArchiveEntry Archive, bool IsSelectedMainArchive)
        {
            Parameter_Archives archives = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
            recursiveGetFollowArchive(ref archives, Archive.ArchiveShortName, Archive.ProjectGuid, IsSelectedMainArchive);
        }

        public List<string> CheckRenamings()
        {
            List<string> renamingReferences = new List<string>();

            return renamingReferences;
        }

        /// <summary>
        /// Runs the whole export against the merged dictionaries and reports into LsbFinish and
        /// PgbFinish. Only-insert mode runs the insert pass and the Sankey inserts on a bar from 0
        /// to 70; full mode adds update and delete passes and Sankey updates on a bar from 0 to
        /// 200. Both end with the history row, the index update and a summary. Returns false only
        /// when an exception escapes a step; per-object failures are logged as list lines and
        /// counted instead.
        /// </summary>
        public bool ExportData(ref ListBox LsbFinish, ref ProgressBar PgbFinish, bool IsOnlyInsertAllowed, bool updateVisualName)
        {
            try
            {
                // Counters start from zero on every run, so the summary reflects only this export.
                countInserts = 0;
                countUpdates = 0;
                countRemoves = 0;
                countErrors = 0;
                countWarnings = 0;

                LsbFinish.Items.Clear();
                isOnlyInsertAllowed = IsOnlyInsertAllowed;
                // Set before any insert or update call so every collector call in this run sees
                // the same value.
                sqlCollector.NeedUpdateVisualName = updateVisualName;
                PgbFinish.Visible = true;

                if (this.isOnlyInsertAllowed)
                {
                    // Every value handed to updateFinishControls must lie between 0 and Maximum,
                    // because ProgressBar.Value throws ArgumentOutOfRangeException outside that
                    // range and the exception would end the export through the outer catch. In
                    // this mode insertsDB uses 10 to 65 and the Sankey step uses 70.
                    PgbFinish.Maximum = 70;
                    PgbFinish.Update();
                    //***********************
                    //INSERT ALOWED ONLY INSET
                    //***********************

                    // Insert
                    insertsDB(LsbFinish, ref PgbFinish);
                    // -- Load SANKEY from Database AFTER the insert process --

                    loadSankeysFromDB();
                    // The merge follows loadSankeysFromDB directly, so SankeysMerged is rebuilt
                    // against database contents that already include this run's inserts; it also
                    // needs SankeysWorkspace from LoadSankeysFromWorkspace.
                    mergeSankeyDiagram();

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 70, "==============================================================================================================");
                    // In this mode changed diagrams are flagged IsUpdate by the merge but nothing
                    // writes them, because insertSankeyDiagrams acts only on entries flagged
                    // IsInsert.
                    insertSankeyDiagrams(LsbFinish);
                }
                else
                {
                    //***********************
                    //INSERT AND UPDATE ALLOWED
                    //***********************
                    PgbFinish.Maximum = 200;
                    // With Maximum 200 the bar goes 10 to 65 inside insertsDB, then 80 to 190
                    // between the passes below, then Maximum - 2 before the Sankey update and
                    // Maximum for the summary.
                    PgbFinish.Update();

                    // Inserts run first; each insert pass removes its handled keys from the Merged
                    // dictionaries, so the update and delete passes below no longer see freshly
                    // inserted entries.
                    insertsDB(LsbFinish, ref PgbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 80, "==============================================================================================================");
                    // Updates run kind by kind in the insert order. Each update pass removes the
                    // keys it handled from its Merged dictionary, except the project pass, whose
                    // entries later passes still look up.
                    updateEquipments(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 85, "==============================================================================================================");
                    updateEventClasses(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 90, "==============================================================================================================");
                    updateEventGroups(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 100, "==============================================================================================================");
                    updateUsers(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 110, "==============================================================================================================");
                    updateProjects(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 120, "==============================================================================================================");
                    updateVariables(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 130, "==============================================================================================================");
                    updateArchives(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 140, "==============================================================================================================");
                    updateEfficiencyClassModel(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 150, "==============================================================================================================");
                    // Deletes run only after all updates. Projects have no delete pass, and
                    // deleteVariables and deleteArchives both look up ProjectsMerged, which is why
                    // the project passes keep their entries.
                    deleteEquipments(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 155, "==============================================================================================================");
                    deleteEventClasses(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 160, "==============================================================================================================");
                    deleteEventGroups(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 165, "==============================================================================================================");
                    deleteUsers(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 170, "==============================================================================================================");
                    deleteVariables(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 175, "==============================================================================================================");
                    deleteArchives(LsbFinish);
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 180, "==============================================================================================================");
                    deleteEfficiencyClasses(LsbFinish);

                    // Sankey diagrams are read from the database only after inserts, updates and
                    // deletes of all other kinds, so their merge compares against the database as
                    // it stands after those writes.
                    loadSankeysFromDB();
                    mergeSankeyDiagram();
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 190, "==============================================================================================================");

                    //-- Insert SANKEY and if not existing, UPDATE
                    insertSankeyDiagrams(LsbFinish);
                    // Maximum - 2 is 198 here, keeping this step below the final value of 200 used
                    // for the summary lines.
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum - 2, "==============================================================================================================");
                    // Runs after insertSankeyDiagrams removed the diagrams it inserted from
                    // SankeysMerged, so only existing diagrams flagged IsSelected and IsUpdate
                    // remain for this pass.
                    updateSankeys(LsbFinish);
                }

                //***********************
                //WRITE HISTORY AND UPDATE INDEXES IN THE DATABASE
                //***********************
                insertExportHistoryAndUpdateDBIndexes();

                // The summary lines all use the current Maximum, so the bar stays full while they
                // are written; it is then hidden and reset to 0 for the next run.
                updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "!!!  FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!!");
                updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                // Example: 3 inserts, 1 update and nothing else give "   Insert(s): 3   Update(s):
                // 1   Deleted: 0   Error(s): 0   Warning(s): 0".
                updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "   Insert(s): " + countInserts.ToString() + "   Update(s): " + countUpdates.ToString() + "   Deleted: " + countRemoves.ToString() + "   Error(s): " + countErrors.ToString() + "   Warning(s): " + countWarnings.ToString());
                updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");

                PgbFinish.Visible = false;
                PgbFinish.Value = 0;
                return true;
            }
            catch (Exception ex)
            {
                // An exception leaves the bar visible at its last value and the counters as they
                // were when the exception occurred.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Moves the bar, appends one line and scrolls the list to show it. Update forces an
        /// immediate repaint of both controls, so progress is visible while the calling thread is
        /// still busy with the export instead of appearing only at the end.
        /// </summary>
        private void updateFinishControls(ref ListBox LsbFinish, ref ProgressBar PgbFinish, int Value, string Text)
        {
            PgbFinish.Value = Value;
            LsbFinish.Items.Add(Text);
            LsbFinish.Update();
            PgbFinish.Update();
            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
        }

        /// <summary>
        /// Walks follower archives depth first. Followers are merged entries of the same project
        /// whose SourceShortName equals the given short name. Each follower receives
        /// IsSelectedMainArchive as its selection and, when its source uses mode 3, the source's
        /// saving cycle as its Cycletime; then its own followers are visited. The walk ends only at
        /// archives without followers, so the source links must not form a cycle.
        /// </summary>
        private void recursiveGetFollowArchive(ref Parameter_Archives archives, string ArchiveShortName, Guid ProjectGuid, bool IsSelectedMainArchive)
        {
            try
            {
                Dictionary<string, ArchiveEntry> targetChild = archives.ArchivesMerged.Where(p => p.Value.SourceShortName == ArchiveShortName && p.Value.ProjectGuid == ProjectGuid).ToDictionary(kv => kv.Key, kv => kv.Value);
                // The current archive is taken only when exactly one merged entry has this short
                // name in this project; with none or several matches currentArchive stays the
                // freshly constructed ArchiveEntry and the mode check below reads that object's
                // default.
                Dictionary<string, ArchiveEntry> targetTocurrent = archives.ArchivesMerged.Where(cur => cur.Value.ArchiveShortName == ArchiveShortName && cur.Value.ProjectGuid == ProjectGuid).ToDictionary(k => k.Key, k => k.Value);
                ArchiveEntry currentArchive = new ArchiveEntry();
                if (targetTocurrent != null && targetTocurrent.Count == 1)
                {
                    currentArchive = targetTocurrent.Values.First();
                }

                foreach (ArchiveEntry archiveEntry in targetChild.Values)
                {
                    // Example: a source with DynPropertyModus 3 and DynPropertySavingCycle 60 sets
                    // Cycletime 60 on every direct follower. Followers further down compare
                    // against their own direct source in the recursive call, not against the
                    // archive the walk started from.
                    if (currentArchive.DynPropertyModus == 3) // Modus 3 = vererben
                    {
                        archiveEntry.Cycletime = currentArchive.DynPropertySavingCycle;
                    }

                    archiveEntry.IsSelected = IsSelectedMainArchive;
                    // The recursion passes the original ProjectGuid on, so the walk never crosses
                    // into another project.
                    recursiveGetFollowArchive(ref archives, archiveEntry.ArchiveShortName, ProjectGuid, IsSelectedMainArchive);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Numbers follower archives by their distance from a root: followers of ArchiveName get
        /// Depth + 1, their followers Depth + 2 and so on. mergeArchives starts it with Depth 0 for
        /// every archive without SourceShortName, so for C following B following A, B gets depth 1
        /// and C depth 2, while A itself is not assigned here. deleteArchives then deletes the
        /// highest depths first.
        /// </summary>
        private void recursiveFindDepthFollowArchive(string ArchiveName, Guid ProjectGuid, ref Parameter_Archives ArchiveMerged, int Depth)
        {
            try
            {
                Debug.Print(ArchiveName + " " + Depth);
                Dictionary<string, ArchiveEntry> targetChild = ArchiveMerged.ArchivesMerged.Where(a => a.Value.SourceShortName == ArchiveName && a.Value.ProjectGuid == ProjectGuid).Select(k => k).ToDictionary(k => k.Key, v => v.Value);
                int newdepth = Depth + 1;


                // An archive with no followers ends this branch of the recursion.
                if (targetChild.Count == 0)
                {
                    return;
                }
                else
                {
                    foreach (ArchiveEntry a in targetChild.Values)
                    {
                        Debug.Print(a.ArchiveShortName + " following archive from -> " + ArchiveName);
                        // The depth is overwritten on each visit, so an archive reached from two
                        // roots keeps the depth of the last visit.
                        a.FollowArchiveDepth = newdepth;
                        recursiveFindDepthFollowArchive(a.ArchiveShortName, a.ProjectGuid, ref ArchiveMerged, newdepth);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        public void CloseDBConnection()
        {
            // Closes the collector's connection; the controller keeps the collector, so a later
            // SetConnectionString and CheckConnection can open a new one.
            sqlCollector.CloseConnection();
        }

        /// <summary>
        /// Replaces the DB dictionaries of equipments, event classes, event groups, users and
        /// projects with fresh database reads. Each loader catches and logs its own exceptions and
        /// its result is not checked, so this method returns true even when one load failed, and
        /// that holder's DB dictionary is then left emptied by Clear.
        /// </summary>
        public bool LoadDataFromDB_PartOne()
        {
            try
            {
                loadEquipmentsFromDB();
                loadEventClassesFromDB();
                loadEventGroupsFromDB();
                loadUsersFromDB();
                loadProjectsFromDB();

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Loads efficiency classes, variables and archives with the same error behaviour as
        /// LoadDataFromDB_PartOne: failures are logged by each loader and do not change the
        /// returned true.
        /// </summary>
        public bool LoadDataFromDB_PartTwo()
        {
            try
            {
                loadEfficiencyClassesFromDB();
                loadVariablesFromDB();
                loadArchivesFromDB();
                // Sankey will be load AFTER the insert process!
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Clear empties the previous dictionary instance, which also affects any other reference
        /// to it, before the holder's reference is replaced with the collector's new dictionary.
        /// The loaders below follow the same pattern.
        /// </summary>
        private bool loadEquipmentsFromDB()
        {
            try
            {
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                oParameter.EquipmentsDB.Clear();
                oParameter.EquipmentsDB = sqlCollector.GetEquipmentEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// mergeEventClasses pairs these entries with workspace event classes by dictionary key.
        /// </summary>
        private bool loadEventClassesFromDB()
        {
            try
            {
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];
                oParameter.EventClassesDB.Clear();
                oParameter.EventClassesDB = sqlCollector.GetEventClassEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        private bool loadEventGroupsFromDB()
        {
            try
            {
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];
                oParameter.EventGroupsDB.Clear();
                oParameter.EventGroupsDB = sqlCollector.GetEventGroupEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// mergeUsers pairs these entries with workspace users by key and marks the rest for
        /// deletion.
        /// </summary>
        private bool loadUsersFromDB()
        {
            try
            {
                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];
                oParameter.UsersDB.Clear();
                oParameter.UsersDB = sqlCollector.GetUserEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// mergeProjects pairs these entries with workspace projects by key; projects left over
        /// here are discarded there instead of being marked for deletion.
        /// </summary>
        private bool loadProjectsFromDB()
        {
            try
            {
                Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                oParameter.ProjectsDB.Clear();
                oParameter.ProjectsDB = sqlCollector.GetProjectEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// mergeArchives later reads Parent_ID and FollowArchiveDepth from these entries to fill in
        /// missing source short names.
        /// </summary>
        private bool loadArchivesFromDB()
        {
            try
            {
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                oParameter.ArchivesDB.Clear();
                oParameter.ArchivesDB = sqlCollector.GetArchiveEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// mergeVariables pairs these entries by key and also scans their keys with StartsWith on a
        /// project GUID to find new variables whose visual name is already used in that project.
        /// </summary>
        private bool loadVariablesFromDB()
        {
            try
            {
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                oParameter.VariablesDB.Clear();
                oParameter.VariablesDB = sqlCollector.GetVariableEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The holder's property spelling EfficienyClassesDB is used as it stands throughout this
        /// class.
        /// </summary>
        private bool loadEfficiencyClassesFromDB()
        {
            try
            {
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                oParameter.EfficienyClassesDB.Clear();
                oParameter.EfficienyClassesDB = sqlCollector.GetEfficiencyEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Called only by ExportData, right before mergeSankeyDiagram; the two LoadDataFromDB
        /// methods never load Sankey diagrams.
        /// </summary>
        private bool loadSankeysFromDB()
        {
            try
            {
                Parameter_Sankeys oParameter = (Parameter_Sankeys)parametersWizard[(int)TabPage.Sankeys];
                oParameter.SankeysDB.Clear();
                oParameter.SankeysDB = sqlCollector.GetSankeyDiagram();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the insert passes in dependency order and moves the bar from 10 to 65. Equipments
        /// come first because variables and archives link to equipment rows; projects precede
        /// variables and archives because those passes look up the project table ID by the
        /// project's GUID; variables precede archives because archive inserts link variable rows.
        /// The results of the individual passes are not checked; failures are counted inside them.
        /// </summary>
        private bool insertsDB(ListBox LsbFinish, ref ProgressBar PgbFinish)
        {
            try
            {
                updateFinishControls(ref LsbFinish, ref PgbFinish, 10, "==============================================================================================================");
                this.insertEquipments(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 15, "==============================================================================================================");
                this.insertEventClasses(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 20, "==============================================================================================================");
                this.insertEventGroups(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 25, "==============================================================================================================");
                this.insertUsers(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 30, "==============================================================================================================");
                this.insertProjects(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 40, "==============================================================================================================");
                this.insertVariables(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 55, "==============================================================================================================");
                this.insertEfficiency(LsbFinish);
                updateFinishControls(ref LsbFinish, ref PgbFinish, 65, "==============================================================================================================");
                this.insertArchive(LsbFinish);

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts new equipment groups top-down: roots, those with an empty ParentGuid, are
        /// handled first and then their descendants recursively, so each parent row exists before a
        /// child looks up its parent. Attempted keys are collected and removed from
        /// EquipmentsMerged afterwards, because removing inside the foreach would invalidate the
        /// enumerator; the removal also keeps later passes from seeing these entries.
        /// </summary>
        private bool insertEquipments(ListBox lsbFinish)
        {
            try
            {
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                List<string> listToDelete = new List<string>();

                lsbFinish.Items.Add("   Inserting equipment groups into the database...");
                lsbFinish.Items.Add("==============================================================================================================");
                //List mit allen Objekten auf NestingLevel = 0 erstellen
                foreach (EquipmentEntry EquipmentModel in oParameter.EquipmentsMerged.Where(m => m.Value.ParentGuid == Guid.Empty).Select(m => m.Value).ToList())
                {
                    // A root that already exists in the database is not inserted, but its children
                    // are still visited below, because a new child can hang under an existing
                    // root.
                    if (sqlCollector.EquipmentNotExistInDB(EquipmentModel))
                    {
                        insertEquipment(EquipmentModel, lsbFinish, listToDelete);
                    }
                    callInsertEquipmentRecursive(EquipmentModel, oParameter.EquipmentsMerged, lsbFinish, listToDelete);
                }

                // listToDelete holds only entries that were attempted, so an empty list means no
                // entry was flagged both IsInsert and IsSelected.
                if (listToDelete.Count == 0)
                {
                    lsbFinish.Items.Add("       No new equipment groups.");

                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EquipmentsMerged.Remove(target);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Children are found by comparing ParentGuid.ToString() with the parent's Reference, so
        /// equipment References must be GUID strings in the default format for the tree to be
        /// followed. ToList takes a snapshot before recursing. The walk descends into every child
        /// whether or not it was inserted, and it ends only when no entry names the current one as
        /// its parent.
        /// </summary>
        private void callInsertEquipmentRecursive(EquipmentEntry model, Dictionary<string, EquipmentEntry> allEquipmentEntries, ListBox LsbFinish, List<string> listToDelete)
        {
            foreach (EquipmentEntry EquipmentModel in allEquipmentEntries.Where(e => e.Value.ParentGuid.ToString() == model.Reference).Select(e => e.Value).ToList())
            {
                if (sqlCollector.EquipmentNotExistInDB(EquipmentModel))
                {
                    // Only children make this call before inserting; roots go straight to
                    // insertEquipment. Because the walk is top-down, a new parent has already been
                    // inserted by the time its child reaches this line.
                    sqlCollector.GetEquipmentParentIDAndModelID(EquipmentModel);
                    insertEquipment(EquipmentModel, LsbFinish, listToDelete);
                }
                this.callInsertEquipmentRecursive(EquipmentModel, allEquipmentEntries, LsbFinish, listToDelete);
            }
        }

        /// <summary>
        /// Re-checks existence and inserts only entries flagged both IsInsert and IsSelected;
        /// mergeEquipments leaves new entries unselected, so the user's selection decides. The
        /// Reference is queued for removal whether the insert succeeded or failed, so a failed
        /// entry is not tried again by later passes.
        /// </summary>
        private void insertEquipment(EquipmentEntry equipment, ListBox lsbFinish, List<string> listToDelete)
        {
            if (sqlCollector.EquipmentNotExistInDB(equipment))
            {
                if (equipment.IsInsert && equipment.IsSelected)
                {
                    if (sqlCollector.InsertEquipment(equipment))
                    {
                        lsbFinish.Items.Add("       Insert: '" + equipment.Visualname + "' successfull!");
                        this.countInserts++;
                    }
                    else
                    {
                        lsbFinish.Items.Add("       Insert: '" + equipment.Visualname + "' ERROR!");
                        this.countErrors++;
                    }
                    listToDelete.Add(equipment.Reference);
                    lsbFinish.TopIndex = lsbFinish.Items.Count - 1;
                    lsbFinish.Update();
                }
            }
        }

        /// <summary>
        /// Inserts every merged event class flagged IsInsert and IsSelected, logs one line per
        /// attempt and removes the attempted keys afterwards. insertEventGroups, insertUsers,
        /// insertSankeyDiagrams and insertEfficiency follow the same structure for their kinds.
        /// </summary>
        private bool insertEventClasses(ListBox LsbFinish)
        {
            try
            {
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];
                List<string> listToDelete = new List<string>();

                LsbFinish.Items.Add("   Inserting event classes into the database...");
                LsbFinish.Items.Add("==============================================================================================================");

                foreach (KeyValuePair<string, EventClassEntry> EventClass in oParameter.EventClassesMerged)
                {
                    if (EventClass.Value.IsInsert)
                    {
                        if (EventClass.Value.IsSelected)
                        {
                            if (sqlCollector.InsertEventClass(EventClass.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + EventClass.Value.Visualname + "' successfull!");
                                this.countInserts++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert: '" + EventClass.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            // Failed inserts are queued for removal as well, so the update and
                            // delete passes never pick them up in the same run.
                            listToDelete.Add(EventClass.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }
                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new event classes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EventClassesMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as insertEventClasses for event groups; no existence check is made before
        /// the insert, so a duplicate shows up only through the collector's result.
        /// </summary>
        private bool insertEventGroups(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting event groups into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];
                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EventGroupEntry> EventGroup in oParameter.EventGroupsMerged)
                {
                    if (EventGroup.Value.IsInsert)
                    {
                        if (EventGroup.Value.IsSelected)
                        {
                            if (sqlCollector.InsertEventGroup(EventGroup.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + EventGroup.Value.Visualname + "' successfull!");
                                this.countInserts++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert: '" + EventGroup.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            listToDelete.Add(EventGroup.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new event groups.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EventGroupsMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as insertEventClasses for users; the attempted key is removed even when
        /// InsertUser returned false.
        /// </summary>
        private bool insertUsers(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting users into the database...");
                LsbFinish.Items.Add("==============================================================================================================");

                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];
                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, UserEntry> User in oParameter.UsersMerged)
                {
                    if (User.Value.IsInsert)
                    {
                        if (User.Value.IsSelected)
                        {
                            if (sqlCollector.InsertUser(User.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + User.Value.Visualname + "' successfull!");
                                this.countInserts++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert: '" + User.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                            listToDelete.Add(User.Key);
                        }
                    }
                }
                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new users.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.UsersMerged.Remove(target);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Inserts selected new projects and, for each project written successfully, its equipment
        /// shifts. Unlike the other insert passes, attempted projects stay in ProjectsMerged,
        /// because insertArchive, updateArchives, deleteVariables and deleteArchives look projects
        /// up there; listToDelete here only decides whether "No new projects." is logged. insertsDB
        /// does not read the returned ErrorCode.
        /// </summary>
        private ErrorCode insertProjects(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting projects into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, ProjectEntry> Project in oParameter.ProjectsMerged)
                {
                    if (Project.Value.IsInsert)
                    {
                        if (Project.Value.IsSelected)
                        {
                            if (sqlCollector.InsertProject(Project.Value))
                            {
                                LsbFinish.Items.Add("       Insert project: '" + Project.Value.Visualname + "' successfull!");
                                this.countInserts++;
                                // The project's Import_Tag is recorded as changed, while the
                                // variable and archive passes record ProjectGuid.ToString();
                                // Contains keeps the list free of duplicates only when both forms
                                // are the same string.
                                if (!listOfChangedProjects.Contains(Project.Value.Import_Tag))
                                {
                                    listOfChangedProjects.Add(Project.Value.Import_Tag);
                                }
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();

                                // Shifts are attempted only after the project row was written; a
                                // project whose insert failed skips all of its shifts.
                                foreach (EquipmentShiftEntry equipmentShift in Project.Value.EquipmentShiftCollection.Values)
                                {
                                    switch (sqlCollector.InsertEquipmentShift(equipmentShift))
                                    {
                                        // NoneEquipment is logged without raising countErrors and
                                        // EquipmentShiftExist is silent, so neither shows in the
                                        // summary; a successful shift raises countInserts.
                                        case ErrorCode.NoneProject:
                                            LsbFinish.Items.Add("           Insert shift: '" + equipmentShift.Shift + "' ERROR. Project does not exist!");
                                            this.countErrors++;
                                            break;
                                        case ErrorCode.NoneEquipment:
                                            LsbFinish.Items.Add("           Insert shift: Could not insert '"
                                                                + equipmentShift.Shift + "'! Equipment group does not exist in Analyzer metadata database.");
                                            break;
                                        case ErrorCode.EquipmentShiftExist:
                                            break;
                                        case ErrorCode.Successful:
                                            LsbFinish.Items.Add("           Insert shift: '" + equipmentShift.Shift + "' successful!");
                                            this.countInserts++;
                                            break;
                                        case ErrorCode.GeneralError:
                                            LsbFinish.Items.Add("           Insert shift: '" + equipmentShift.Shift + "' ERROR!");
                                            this.countErrors++;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert project: '" + Project.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            listToDelete.Add(Project.Key);
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new projects.");
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// Inserts new variables that are selected or flagged IsSankey, so variables used by a
        /// Sankey diagram reach the database even when left unselected. Each insert first resolves
        /// the project table ID from the variable's ProjectGuid string, which is why insertProjects
        /// runs earlier. After a successful insert the variable is linked to each non-empty
        /// equipment GUID it carries.
        /// </summary>
        private bool insertVariables(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting variables into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, VariableEntry> kvpMerged in oParameter.VariablesMerged)
                {
                    if (kvpMerged.Value.IsInsert)
                    {
                        if (kvpMerged.Value.IsSelected || kvpMerged.Value.IsSankey)
                        {
                            int tempProjectID;
                            // When the project ID cannot be found the whole pass returns false at
                            // once: later variables are not tried, and the removal loop at the end
                            // is not reached, so keys attempted so far stay in VariablesMerged.
                            if (sqlCollector.GetTableIdOverImportTag(kvpMerged.Value.ProjectGuid.ToString(), "PROJECT", out tempProjectID) != ErrorCode.Successful)
                            {
                                LsbFinish.Items.Add("       Error: Could not found project table ID!");
                                return false;
                            }
                            kvpMerged.Value.ProjectID = tempProjectID;
                            if (sqlCollector.InsertVariable(kvpMerged.Value))
                            {
                                // Variables whose ProjectGuid is Guid.Empty are not recorded as
                                // changing a project.
                                if (!listOfChangedProjects.Contains(kvpMerged.Value.ProjectGuid.ToString()) && kvpMerged.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpMerged.Value.ProjectGuid.ToString());
                                }
                                LsbFinish.Items.Add("       Insert variables: '" + kvpMerged.Value.Visualname + "' successfull!");
                                this.countInserts++;
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();

                                if (kvpMerged.Value.EquipmentGuid.Count != 0)
                                {
                                    foreach (string equipmentGuid in kvpMerged.Value.EquipmentGuid)
                                    {
                                        if (equipmentGuid != string.Empty)
                                        {
                                            int variableEquipmentID = 0;
                                            int localVariableID = 0;
                                            // The link needs both IDs; when
                                            // GetEquipmentIDandVariableID returns false the link
                                            // is skipped without a list line or counter change.
                                            if (sqlCollector.GetEquipmentIDandVariableID(ref variableEquipmentID, ref localVariableID, equipmentGuid, kvpMerged.Value.Import_Tag))
                                            {
                                                if (sqlCollector.InsertVariableEquipmentTable(variableEquipmentID, localVariableID, string.Empty))
                                                {
                                                    LsbFinish.Items.Add("           Link variable to equipment group: '" + kvpMerged.Value.Visualname + " " + variableEquipmentID + "' successfull!");
                                                    this.countInserts++;
                                                }
                                                else
                                                {
                                                    LsbFinish.Items.Add("           Link variable to equipment group: '" + kvpMerged.Value.Visualname + " " + variableEquipmentID + "' ERROR!");
                                                    this.countErrors++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert variables: '" + kvpMerged.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            listToDelete.Add(kvpMerged.Key);
                        }
                    }
                }
                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new variables.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.VariablesMerged.Remove(target);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Inserts archives that are selected or flagged IsSankey, but only those whose ProjectGuid
        /// string is the key of a selected project in ProjectsMerged. After each successful insert
        /// it links the archive's variables and equipment groups. A second loop then sets parent
        /// archive IDs, because a source archive may come after its follower in dictionary order
        /// and exists in the database only once the first loop has finished.
        /// </summary>
        private bool insertArchive(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting archives into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                // Snapshot of the selected projects under their ProjectsMerged keys. The
                // ContainsKey check below compares these keys with ProjectGuid.ToString(), so it
                // matches only when a project's key is its GUID string.
                Dictionary<string, ProjectEntry> targetProjects = ((Parameter_Projects)parametersWizard[(int)TabPage.Projects]).ProjectsMerged.Where(a => a.Value.IsSelected == true).ToDictionary(k => k.Key, v => v.Value);

                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, ArchiveEntry> archiveMergered in oParameter.ArchivesMerged)
                {
                    if (archiveMergered.Value.IsInsert)
                    {
                        if (archiveMergered.Value.IsSelected || archiveMergered.Value.IsSankey)
                        {
                            if (targetProjects.ContainsKey(archiveMergered.Value.ProjectGuid.ToString()))
                            {
                                int tempProjectID;
                                // As in insertVariables, a missing project ID ends the whole pass
                                // and skips the removal of keys already attempted.
                                if (sqlCollector.GetTableIdOverImportTag(archiveMergered.Value.ProjectGuid.ToString(), "PROJECT", out tempProjectID) != ErrorCode.Successful)
                                {
                                    LsbFinish.Items.Add("       Error: Could not found project table ID!");
                                    return false;
                                }
                                archiveMergered.Value.Project_ID = tempProjectID;
                                if (sqlCollector.InsertArchive(archiveMergered.Value))
                                {
                                    if (!listOfChangedProjects.Contains(archiveMergered.Value.ProjectGuid.ToString()) && archiveMergered.Value.ProjectGuid != Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(archiveMergered.Value.ProjectGuid.ToString());
                                    }
                                    LsbFinish.Items.Add("       Insert archives: '" + archiveMergered.Value.Visualname + "' successfull!");
                                    this.countInserts++;
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();

                                    //Variable of archive exist?
                                    if (archiveMergered.Value.VariableArchiveCollection.Count != 0)
                                    {
                                        foreach (KeyValuePair<string, ArchiveVariableEntry> item in archiveMergered.Value.VariableArchiveCollection)
                                        {
                                            // The variable key is the project GUID, an underscore
                                            // and the PV ID, e.g. GUID G and PV ID 42 give "G_42".
                                            // item.Value is passed to the lookup, and result 0 is
                                            // the only branch that then reads its Archive_ID and
                                            // Variable_ID for the link insert.
                                            switch (sqlCollector.GetArchiveIDandVariableID((item.Value.ProjectGuid + "_" + item.Value.VarPvID), archiveMergered.Value.Import_Tag, item.Value))
                                            {
                                                case 0:
                                                    // A successful variable link is logged but not
                                                    // counted in countInserts, unlike the equipment
                                                    // links below.
                                                    if (sqlCollector.InsertVariableArchivTable(item.Value.Archive_ID, item.Value.Variable_ID, item.Value.Commpression, item.Value.Import_Tag))
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to archive: '" + item.Value.Reference + "' successfull!");
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to archive: Insert  '" + item.Value.Reference + "'to table 'VARIABLEARCHIV' ERROR!");
                                                        this.countErrors++;
                                                    }
                                                    break;
                                                // An unresolved variable counts as a warning rather
                                                // than an error, so the archive itself still counts
                                                // as inserted.
                                                case 1:
                                                    // Variable is not exist
                                                    LsbFinish.Items.Add("           Link variable to archive: Variable '" + item.Value.Reference + "' not selected! Warning!");
                                                    this.countWarnings++;
                                                    break;
                                                case 2:
                                                    // Archive is not exist
                                                    LsbFinish.Items.Add("           Link variable to archive: Archive '" + archiveMergered.Value.Reference + "' not found! ERROR!");
                                                    this.countErrors++;
                                                    break;
                                                default:
                                                    LsbFinish.Items.Add("           Link variable to archive: '" + item.Value.Reference + "' ERROR!");
                                                    this.countErrors++;
                                                    break;
                                            }
                                        }
                                    }

                                    if (archiveMergered.Value.EquipmentGuid.Count != 0)
                                    {
                                        foreach (string ArchiveEquipmentGuid in archiveMergered.Value.EquipmentGuid)
                                        {
                                            if (ArchiveEquipmentGuid != string.Empty)
                                            {
                                                int archiveEquipmentID = 0;
                                                int localArchiveID = 0;
                                                // Empty GUID strings are skipped above, and a failed
                                                // ID lookup here skips the link silently, as in
                                                // insertVariables.
                                                if (sqlCollector.GetEquipmentIDandArchiveID(ref archiveEquipmentID, ref localArchiveID, ArchiveEquipmentGuid, archiveMergered.Value.Import_Tag))
                                                {
                                                    if (sqlCollector.InsertArchiveEquipmentTable(archiveEquipmentID, localArchiveID, string.Empty))
                                                    {
                                                        LsbFinish.Items.Add("           Link archive to equipment group: '" + archiveMergered.Value.Visualname + " " + archiveEquipmentID + "' successfull!");
                                                        this.countInserts++;
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link archive to equipment group: '" + archiveMergered.Value.Visualname + " " + archiveEquipmentID + "' ERROR!");
                                                        this.countErrors++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert archive: '" + archiveMergered.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                }
                                listToDelete.Add(archiveMergered.Key);
                            }
                        }
                    }
                }

                //After all archives are inserted, update ParentIDs of archives
                foreach (KeyValuePair<string, ArchiveEntry> archiveMergered in oParameter.ArchivesMerged)
                {
                    // Parent IDs are set for entries flagged IsInsert and IsSelected; archives
                    // inserted only because of IsSankey do not get this call. This loop checks
                    // neither the project filter nor the result of the first loop.
                    if (archiveMergered.Value.IsInsert)
                    {
                        if (archiveMergered.Value.IsSelected)
                        {
                            // A false result raises countErrors but leaves the archive queued for
                            // removal, so its parent is not retried.
                            if (!sqlCollector.UpdateParentArchiveID(archiveMergered.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + archiveMergered.Value.Visualname + "' ERROR update parent!");
                                this.countErrors++;
                            }
                        }
                    }
                }


                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new archive.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.ArchivesMerged.Remove(target);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Writes one history row listing the changed projects and then asks the collector to
        /// update database indexes. The history row is written only when listOfChangedProjects has
        /// entries; the index update runs on every export that gets this far. With changed projects
        /// and a null globalProject, reading .Guid throws, the catch returns false and the index
        /// update is skipped.
        /// </summary>
        private bool insertExportHistoryAndUpdateDBIndexes()
        {
            try
            {
                string projectGuids = string.Empty;
                if (listOfChangedProjects.Count > 0)
                {
                    // Builds a comma-separated list: the first key is appended without separator
                    // and each later one with a leading comma, so "A", "B", "C" become "A,B,C".
                    foreach (string guid in listOfChangedProjects)
                    {
                        if (projectGuids != string.Empty)
                        {
                            projectGuids += "," + guid;
                        }
                        else
                        {
                            projectGuids += guid;
                        }
                    }
                    this.sqlCollector.InsertExport_History(projectGuids, this.globalProject.Guid);
                }
                sqlCollector.UpdateDBIndexAfterDateExport();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts diagrams flagged IsInsert and IsSelected, which mergeSankeyDiagram sets on every
        /// workspace diagram missing from the database. Each ErrorCode gets its own message; an
        /// already existing diagram counts as an error, and codes not listed are silent but still
        /// removed from SankeysMerged.
        /// </summary>
        private bool insertSankeyDiagrams(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting Sankey definition into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Sankeys oParameter = (Parameter_Sankeys)parametersWizard[(int)TabPage.Sankeys];
                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, SankeyDiagramEntry> kvpSankey in oParameter.SankeysMerged)
                {
                    if (kvpSankey.Value.IsInsert)
                    {
                        if (kvpSankey.Value.IsSelected)
                        {
                            // The collector reports which of the diagram, object or variable
                            // tables failed, and each case gets its own list line.
                            switch (sqlCollector.InsertSankey(kvpSankey.Value))
                            {
                                case ErrorCode.SankeyExist:
                                    LsbFinish.Items.Add("       Insert: '" + kvpSankey.Value.Visualname + "' already exists!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.SankeyVariableNotExist:
                                    LsbFinish.Items.Add("       Insert : '" + kvpSankey.Value.Visualname + "' not exported! Some variables do not exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.SankeyDiagramImportError:
                                    LsbFinish.Items.Add("       Insert : '" + kvpSankey.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_DIAGRAM' table!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.SankeyObjectImportError:
                                    LsbFinish.Items.Add("       Insert : '" + kvpSankey.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_OBJECT' table!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.SankeyVariableImportError:
                                    LsbFinish.Items.Add("       Insert : '" + kvpSankey.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_VARIABLE' table!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Insert: '" + kvpSankey.Value.Visualname + "' successfully!");
                                    this.countInserts++;
                                    break;
                                case ErrorCode.GeneralError:
                                    LsbFinish.Items.Add("       Insert: '" + kvpSankey.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;
                                default:
                                    break;
                            }
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                            listToDelete.Add(kvpSankey.Key);
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new Sankey Diagram.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.SankeysMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as insertEventClasses for efficiency class models. VisualNameExist and
        /// TableIDNotExist are reported separately, and an unexpected code goes only to Debug
        /// output, leaving the counters unchanged.
        /// </summary>
        private bool insertEfficiency(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting Efficiency Class Model definition into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EfficiencyEntry> EfficiencyClass in oParameter.EfficienyClassesMerged)
                {
                    if (EfficiencyClass.Value.IsInsert)
                    {
                        if (EfficiencyClass.Value.IsSelected)
                        {
                            switch (sqlCollector.InsertEfficiency(EfficiencyClass.Value))
                            {
                                case ErrorCode.VisualNameExist:
                                    LsbFinish.Items.Add("       Insert: Entry with visualname '" + EfficiencyClass.Value.Visualname + "' already exists!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.TableIDNotExist:
                                    LsbFinish.Items.Add("       Insert: Could not insert Efficiency class model '" + EfficiencyClass.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.EfficiencyClassItemImportError:
                                    LsbFinish.Items.Add("       Insert: Could not insert Efficiency class item '" + EfficiencyClass.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Insert: '" + EfficiencyClass.Value.Visualname + "' successfully!");
                                    this.countInserts++;
                                    break;
                                case ErrorCode.GeneralError:
                                    LsbFinish.Items.Add("       Insert: '" + EfficiencyClass.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;
                                default:
                                    Debug.Print("Not defined!");
                                    break;

                            }
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                            listToDelete.Add(EfficiencyClass.Key);
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No new Efficiciency classes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EfficienyClassesMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Sends every selected entry flagged IsUpdate or IsVisualNameUpate to UpdateEquipment.
        /// NoUpdate is silent and uncounted, and GeneralError shares its branch with every code not
        /// listed. Handled keys are removed from EquipmentsMerged, which afterwards holds only
        /// unchanged, unselected and delete-flagged entries.
        /// </summary>
        private bool updateEquipments(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating equipment groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, EquipmentEntry> equipment in oParameter.EquipmentsMerged)
                {
                    if (equipment.Value.IsUpdate || equipment.Value.IsVisualNameUpate)
                    {
                        if (equipment.Value.IsSelected)
                        {
                            switch (sqlCollector.UpdateEquipment(equipment.Value))
                            {
                                case ErrorCode.ParentEquipmentNotExist:
                                    LsbFinish.Items.Add("Update: '" + equipment.Value.Visualname + "' parent equipment group does not exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.VisualNameError:
                                    LsbFinish.Items.Add("Update: Can not update equipment group visualname '" + equipment.Value.Visualname + "'. This visualname already exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.NoUpdate:
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Update: '" + equipment.Value.Visualname + "' successful!");
                                    this.countUpdates++;
                                    break;
                                case ErrorCode.GeneralError:
                                default:
                                    LsbFinish.Items.Add("Update: '" + equipment.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;

                            }
                            listToDelete.Add(equipment.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                // The removal loop also runs for an empty list, where it does nothing.
                foreach (string target in listToDelete)
                {
                    oParameter.EquipmentsMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as updateEquipments for event classes; there is no parent check because
        /// event classes have no hierarchy.
        /// </summary>
        private bool updateEventClasses(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("    Updating event classes...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EventClassEntry> eventClass in oParameter.EventClassesMerged)
                {
                    if (eventClass.Value.IsUpdate || eventClass.Value.IsVisualNameUpate)
                    {
                        if (eventClass.Value.IsSelected)
                        {
                            switch (sqlCollector.UpdateEventClass(eventClass.Value))
                            {
                                case ErrorCode.VisualNameError:
                                    LsbFinish.Items.Add("       Update: Can not update class visualname '" + eventClass.Value.Visualname + "'. This visualname already exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.NoUpdate:
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Update: '" + eventClass.Value.Visualname + "' successful!");
                                    this.countUpdates++;
                                    break;
                                case ErrorCode.GeneralError:
                                default:
                                    LsbFinish.Items.Add("       Update: '" + eventClass.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;

                            }
                            listToDelete.Add(eventClass.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                foreach (string target in listToDelete)
                {
                    oParameter.EventClassesMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as updateEventClasses for event groups.
        /// </summary>
        private bool updateEventGroups(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating event groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EventGroupEntry> eventGroup in oParameter.EventGroupsMerged)
                {
                    if (eventGroup.Value.IsUpdate || eventGroup.Value.IsVisualNameUpate)
                    {
                        if (eventGroup.Value.IsSelected)
                        {
                            switch (sqlCollector.UpdateEventGroup(eventGroup.Value))
                            {
                                case ErrorCode.VisualNameError:
                                    LsbFinish.Items.Add("       Update: Can not update group visualname '" + eventGroup.Value.Visualname + "'. This visualname already exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.NoUpdate:
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Update: '" + eventGroup.Value.Visualname + "' successful!");
                                    this.countUpdates++;
                                    break;
                                case ErrorCode.GeneralError:
                                default:
                                    LsbFinish.Items.Add("       Update: '" + eventGroup.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;

                            }
                            listToDelete.Add(eventGroup.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                foreach (string target in listToDelete)
                {
                    oParameter.EventGroupsMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Users are updated only on IsUpdate; mergeUsers never sets IsVisualNameUpate, so a
        /// changed visual name alone does not trigger an update.
        /// </summary>
        private bool updateUsers(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating users...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];

                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, UserEntry> user in oParameter.UsersMerged)
                {
                    if (user.Value.IsUpdate)
                    {
                        if (user.Value.IsSelected)
                        {
                            if (sqlCollector.UpdateUser(user.Value))
                            {
                                LsbFinish.Items.Add("       Update: '" + user.Value.Visualname + "' successfull!");
                                this.countUpdates++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Update: '" + user.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            listToDelete.Add(user.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                foreach (string target in listToDelete)
                {
                    oParameter.UsersMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Updates selected projects flagged IsUpdate or IsVisualNameUpate and then rebuilds their
        /// shifts: all shifts stored for project.Value.ID are deleted and every shift in the merged
        /// collection is inserted again. Any result other than GeneralError records the project as
        /// changed, including VisualNameError, which here is logged without raising countErrors.
        /// Projects stay in ProjectsMerged because later passes look them up.
        /// </summary>
        private bool updateProjects(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating projects...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];

                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, ProjectEntry> project in oParameter.ProjectsMerged)
                {
                    if (project.Value.IsUpdate || project.Value.IsVisualNameUpate)
                    {
                        if (project.Value.IsSelected)
                        {
                            ErrorCode updateResult = sqlCollector.UpdateProject(project.Value);
                            if (updateResult != ErrorCode.GeneralError)
                            {
                                if (!listOfChangedProjects.Contains(project.Value.Import_Tag))
                                {
                                    listOfChangedProjects.Add(project.Value.Import_Tag);
                                }
                                // NoUpdate and codes not listed produce no line, but the shift
                                // rebuild below still runs for them.
                                switch (updateResult)
                                {
                                    case ErrorCode.VisualNameError:
                                        LsbFinish.Items.Add("       Update: Can not update project visualname '" + project.Value.Visualname + "'. This visualname already exist in the database!");
                                        break;
                                    case ErrorCode.NoUpdate:
                                        break;
                                    case ErrorCode.Successful:
                                        LsbFinish.Items.Add("       Update: '" + project.Value.Visualname + "' successful!");
                                        this.countUpdates++;
                                        break;
                                }
                                // Shifts are reinserted only when the delete succeeded; on failure
                                // the old shifts remain and a single error is counted.
                                if (!sqlCollector.DeleteAllEquipmentShiftsFromProjectGUID(project.Value.ID))
                                {
                                    LsbFinish.Items.Add("           Delete shifts: ERROR!");
                                    this.countErrors++;
                                }
                                else
                                {
                                    foreach (EquipmentShiftEntry equipmentShift in project.Value.EquipmentShiftCollection.Values)
                                    {
                                        // Successful shifts raise countUpdates, not countInserts,
                                        // because they replace the rows deleted just before.
                                        switch (sqlCollector.InsertEquipmentShift(equipmentShift))
                                        {
                                            case ErrorCode.NoneProject:
                                                LsbFinish.Items.Add("           Delete shift: '" + equipmentShift.Shift + "'");
                                                this.countErrors++;
                                                break;
                                            case ErrorCode.NoneEquipment:
                                                LsbFinish.Items.Add("           Update shift: Could not insert '" + equipmentShift.Shift + "'. Equipment group does not exist in the metadata database.");
                                                break;
                                            case ErrorCode.EquipmentShiftExist:
                                                break;
                                            case ErrorCode.Successful:
                                                LsbFinish.Items.Add("           Update shift: '" + equipmentShift.Shift + "' successful!");
                                                this.countUpdates++;
                                                break;
                                            case ErrorCode.GeneralError:
                                                LsbFinish.Items.Add("           Update shift: '" + equipmentShift.Shift + "' ERROR!");
                                                this.countErrors++;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Update: '" + project.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                            }
                            listToDelete.Add(project.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// UpdateVariable reports its own messages through listStringInformation, which is cleared
        /// before each call and copied to the list on success and failure alike. It also sets
        /// isStateOfAlarmStateNameUpdated by ref; when that flag comes back true the successful
        /// update is not counted, and the flag is reset after each successful variable.
        /// </summary>
        private bool updateVariables(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating variables...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];

                List<string> listToDelete = new List<string>();
                List<string> listStringInformation = new List<string>();
                bool isStateOfAlarmStateNameUpdated = false;
                foreach (KeyValuePair<string, VariableEntry> kvpVariable in oParameter.VariablesMerged)
                {
                    if (kvpVariable.Value.IsUpdate || kvpVariable.Value.IsVisualNameUpate)
                    {
                        if (kvpVariable.Value.IsSelected)
                        {
                            listStringInformation.Clear();
                            // Each successful update records the variable's project as changed
                            // unless its ProjectGuid is Guid.Empty.
                            if (sqlCollector.UpdateVariable(kvpVariable.Value, ref listStringInformation, ref isStateOfAlarmStateNameUpdated))
                            {
                                if (!listOfChangedProjects.Contains(kvpVariable.Value.ProjectGuid.ToString()) && kvpVariable.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpVariable.Value.ProjectGuid.ToString());
                                }
                                foreach (string tempListInformation in listStringInformation)
                                {
                                    LsbFinish.Items.Add(tempListInformation);
                                }
                                if (!isStateOfAlarmStateNameUpdated)
                                {
                                    this.countUpdates++;
                                }
                                isStateOfAlarmStateNameUpdated = false;
                            }
                            else
                            {
                                foreach (string tempListInformation in listStringInformation)
                                {
                                    LsbFinish.Items.Add(tempListInformation);
                                }
                                this.countErrors++;
                            }
                            listToDelete.Add(kvpVariable.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                foreach (string target in listToDelete)
                {
                    oParameter.VariablesMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Updates selected archives of selected projects and then replaces their variable links:
        /// the existing links are fetched as strings, all links of the archive are deleted and each
        /// merged link is inserted again. A link counts as an update only when its
        /// "Variable_ID;Commpression;Import_Tag" string was not among the old ones; an unchanged
        /// "17;2;T" is reinserted silently, while one whose compression changed from 1 to 2 is
        /// reported.
        /// </summary>
        private bool updateArchives(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating archives in the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                Parameter_Projects oParaTemp = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                Dictionary<string, ProjectEntry> targetProjects = oParaTemp.ProjectsMerged.Where(a => a.Value.IsSelected == true).ToDictionary(k => k.Key, v => v.Value);

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, ArchiveEntry> archiveMergered in oParameter.ArchivesMerged)
                {
                    if (targetProjects.ContainsKey(archiveMergered.Value.ProjectGuid.ToString()))
                    {
                        if (archiveMergered.Value.IsUpdate || archiveMergered.Value.IsVisualNameUpate)
                        {
                            if (archiveMergered.Value.IsSelected)
                            {
                                List<string> stringInformation = new List<string>();
                                // stringInformation is a new list per archive, so messages from
                                // one archive never leak into the next.
                                if (sqlCollector.UpdateArchive(archiveMergered.Value, ref stringInformation))
                                {
                                    if (!listOfChangedProjects.Contains(archiveMergered.Value.ProjectGuid.ToString()) && archiveMergered.Value.ProjectGuid != Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(archiveMergered.Value.ProjectGuid.ToString());
                                    }
                                    foreach (string tempStringInformation in stringInformation)
                                    {
                                        LsbFinish.Items.Add(tempStringInformation);
                                    }
                                    this.countUpdates++;
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();

                                    //Variable of archive exist?
                                    if (archiveMergered.Value.VariableArchiveCollection.Count != 0)
                                    {
                                        List<string> listTemp = new List<string>();
                                        listTemp = sqlCollector.GetVariableLinkedToArchive(archiveMergered.Value.ID.ToString());
                                        // The delete runs before the reinsertion loop, so every
                                        // link in VariableArchiveCollection is written again, not
                                        // only the changed ones; its result is not checked.
                                        sqlCollector.DeleteVariableArchive(archiveMergered.Value.ID);
                                        foreach (KeyValuePair<string, ArchiveVariableEntry> item in archiveMergered.Value.VariableArchiveCollection)
                                        {
                                            switch (sqlCollector.GetArchiveIDandVariableID((item.Value.ProjectGuid + "_" + item.Value.VarPvID), archiveMergered.Value.Import_Tag, item.Value))
                                            {
                                                case 0:
                                                    if (sqlCollector.InsertVariableArchivTable(item.Value.Archive_ID, item.Value.Variable_ID, item.Value.Commpression, item.Value.Import_Tag))
                                                    {
                                                        if (!listTemp.Contains(item.Value.Variable_ID + ";" + item.Value.Commpression + ";" + item.Value.Import_Tag))
                                                        {

                                                            LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "' successfull!");
                                                            this.countUpdates++;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "'to Table 'VARIABLEARCHIV' ERROR!");
                                                        this.countErrors++;
                                                    }
                                                    break;
                                                // Unlike insertArchive, an unresolved variable here
                                                // is only logged and raises neither warnings nor
                                                // errors.
                                                case 1:
                                                    // Variable is not exist
                                                    LsbFinish.Items.Add("           Update linked variable: Variable from archive was deleted or does not exist in the metadata database!");
                                                    break;
                                                case 2:
                                                    // Archive is not exist
                                                    LsbFinish.Items.Add("           Update linked variable: Archive '" + archiveMergered.Value.Reference + "' not found! ERROR!");
                                                    this.countErrors++;
                                                    break;
                                                default:
                                                    LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "' ERROR!");
                                                    this.countErrors++;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (string tempStringInformation in stringInformation)
                                    {
                                        LsbFinish.Items.Add(tempStringInformation);
                                    }
                                    this.countErrors++;
                                }
                                listToDelete.Add(archiveMergered.Key);
                            }
                        }
                    }
                }


                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.ArchivesMerged.Remove(target);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Picks selected diagrams flagged IsUpdate from SankeysMerged; diagrams inserted earlier
        /// in this run were already removed from it. UpdateSankeyDiagram supplies every list line
        /// through stringInformation, and entries are not removed afterwards.
        /// </summary>
        private bool updateSankeys(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating Sankey Diagram definitions in the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Sankeys oParameter = (Parameter_Sankeys)parametersWizard[(int)TabPage.Sankeys];
                Dictionary<string, SankeyDiagramEntry> currentSankeys = (oParameter.SankeysMerged.Where(k => k.Value.IsSelected == true && k.Value.IsUpdate == true)).ToDictionary(a => a.Key, v => v.Value);
                // Returning early only skips the loop; no other work follows in this method.
                if (currentSankeys.Count() == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                    return true;
                }

                foreach (KeyValuePair<string, SankeyDiagramEntry> kvpSankey in currentSankeys)
                {
                    List<string> stringInformation = new List<string>();
                    if (sqlCollector.UpdateSankeyDiagram(kvpSankey.Value, ref stringInformation))
                    {
                        foreach (string temp in stringInformation)
                        {
                            LsbFinish.Items.Add(temp);
                        }
                        this.countUpdates++;
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                    else
                    {
                        foreach (string temp in stringInformation)
                        {
                            LsbFinish.Items.Add(temp);
                        }
                        this.countErrors++;
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as updateEquipments for efficiency class models, with separate messages
        /// for failing to delete or to insert class items; an unexpected code goes only to Debug
        /// output.
        /// </summary>
        private bool updateEfficiencyClassModel(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating efficiency class models...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EfficiencyEntry> kvpEfficiencyClass in oParameter.EfficienyClassesMerged)
                {
                    if (kvpEfficiencyClass.Value.IsUpdate || kvpEfficiencyClass.Value.IsVisualNameUpate)
                    {
                        if (kvpEfficiencyClass.Value.IsSelected)
                        {
                            ErrorCode updateResult = sqlCollector.UpdateEfficiency(kvpEfficiencyClass.Value);
                            switch (updateResult)
                            {
                                case ErrorCode.VisualNameError:
                                    LsbFinish.Items.Add("Update: Can not update efficiency class model visualname '" + kvpEfficiencyClass.Value.Visualname + "'. This visualname already exist in the database!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.EfficiencyClassItemDeleteError:
                                    LsbFinish.Items.Add("Update: Coult not delete efficiency class ERROR!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.EfficiencyClassItemImportError:
                                    LsbFinish.Items.Add("Update: Coult not insert efficiency class items ERROR!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.NoUpdate:
                                    break;
                                case ErrorCode.Successful:
                                    LsbFinish.Items.Add("       Update: '" + kvpEfficiencyClass.Value.Visualname + "' successful!");
                                    this.countUpdates++;
                                    break;
                                case ErrorCode.GeneralError:
                                    LsbFinish.Items.Add("Update: '" + kvpEfficiencyClass.Value.Visualname + "' general Error!");
                                    this.countErrors++;
                                    break;
                                default:
                                    Debug.Print("Not used: " + updateResult);
                                    break;
                            }
                            listToDelete.Add(kvpEfficiencyClass.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                foreach (string target in listToDelete)
                {
                    oParameter.EfficienyClassesMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Deletes equipment groups flagged IsDeleted level by level, from the deepest nesting
        /// level up to 0, so children are removed before their parents. Example: deleted entries at
        /// levels 0, 2 and 1 give MaxNestLevel 2, and the passes delete level 2, then 1, then 0.
        /// Keys are removed from EquipmentsMerged only after all levels, and entries with a
        /// negative NestingLevel are never reached.
        /// </summary>
        private bool deleteEquipments(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting equipment groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                List<string> listToDelete = new List<string>();

                int MaxNestLevel = 0;

                foreach (EquipmentEntry equipment in oParameter.EquipmentsMerged.Values)
                {
                    if (equipment.IsDeleted)
                    {
                        if (MaxNestLevel < equipment.NestingLevel)
                        {
                            MaxNestLevel = equipment.NestingLevel;
                        }
                    }
                }
                for (int actNestLevel = MaxNestLevel; actNestLevel >= 0; actNestLevel--)
                {
                    // The whole dictionary is scanned once per level, so the cost grows with
                    // levels times entries.
                    foreach (KeyValuePair<string, EquipmentEntry> kvpEquipment in oParameter.EquipmentsMerged)
                    {
                        if (kvpEquipment.Value.IsDeleted)
                        {
                            if (kvpEquipment.Value.NestingLevel == actNestLevel)
                            {
                                if (sqlCollector.DeleteEquipment(kvpEquipment.Value))
                                {
                                    LsbFinish.Items.Add("       Delete: '" + kvpEquipment.Value.Visualname + "' successfull!");
                                    this.countRemoves++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Delete: '" + kvpEquipment.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                }
                                listToDelete.Add(kvpEquipment.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EquipmentsMerged.Remove(target);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Deletes every entry flagged IsDeleted. IsSelected is not checked here, so clearing the
        /// selection of a delete-flagged entry does not prevent its deletion; the same holds for
        /// the other delete passes below.
        /// </summary>
        private bool deleteEventClasses(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting event classes...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EventClassEntry> eventClass in oParameter.EventClassesMerged)
                {
                    if (eventClass.Value.IsDeleted)
                    {
                        if (sqlCollector.DeleteEventClass(eventClass.Value))
                        {
                            LsbFinish.Items.Add("       Delete: '" + eventClass.Value.Visualname + "' successfull!");
                            this.countRemoves++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + eventClass.Value.Visualname + "' ERROR!");
                            this.countErrors++;
                        }
                        listToDelete.Add(eventClass.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EventClassesMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as deleteEventClasses for event groups.
        /// </summary>
        private bool deleteEventGroups(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting event groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, EventGroupEntry> eventGroup in oParameter.EventGroupsMerged)
                {
                    if (eventGroup.Value.IsDeleted)
                    {
                        if (sqlCollector.DeleteEventGroup(eventGroup.Value))
                        {
                            LsbFinish.Items.Add("       Delete: '" + eventGroup.Value.Visualname + "' successfull!");
                            this.countRemoves++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + eventGroup.Value.Visualname + "' ERROR!");
                            this.countErrors++;
                        }
                        listToDelete.Add(eventGroup.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EventGroupsMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Same structure as deleteEventClasses for users.
        /// </summary>
        private bool deleteUsers(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting users...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];

                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, UserEntry> user in oParameter.UsersMerged)
                {
                    if (user.Value.IsDeleted)
                    {
                        if (sqlCollector.DeleteUser(user.Value))
                        {
                            LsbFinish.Items.Add("       Delete: '" + user.Value.Visualname + "' successfull!");
                            this.countRemoves++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + user.Value.Visualname + "' ERROR!");
                            this.countErrors++;
                        }
                        listToDelete.Add(user.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.UsersMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Deletes variables flagged IsDeleted whose project, taken as the Import_Tag part before
        /// the first underscore, is a key of ProjectsMerged; for example "P1_42" gives "P1". The
        /// project's selection is not checked here, unlike in deleteArchives. A variable still used
        /// by a Sankey diagram is refused by the collector and reported, and every attempted key
        /// leaves VariablesMerged.
        /// </summary>
        private bool deleteVariables(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting variables...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                Parameter_Projects oParaTemp = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                List<string> listToDelete = new List<string>();
                foreach (KeyValuePair<string, VariableEntry> kvpVariable in oParameter.VariablesMerged)
                {
                    // Split('_').First() returns the whole tag when it has no underscore, so such
                    // a tag is compared in full with the project keys.
                    string importTag = kvpVariable.Value.Import_Tag.Split('_').First();
                    if (kvpVariable.Value.IsDeleted && oParaTemp.ProjectsMerged.ContainsKey(importTag))
                    {
                        switch (this.sqlCollector.DeleteVariable(kvpVariable.Value))
                        {
                            case ErrorCode.GeneralError:
                                LsbFinish.Items.Add("       Delete: '" + kvpVariable.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                                break;
                            case ErrorCode.VariableUsedForSankey:
                                LsbFinish.Items.Add("       Delete: Can't delete variable'" + kvpVariable.Value.Visualname + "' because is used in a Sankey Diagram!");
                                this.countErrors++;
                                break;
                            case ErrorCode.Successful:
                                if (!listOfChangedProjects.Contains(kvpVariable.Value.ProjectGuid.ToString()) && kvpVariable.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpVariable.Value.ProjectGuid.ToString());
                                }
                                LsbFinish.Items.Add("       Delete: '" + kvpVariable.Value.Visualname + "' successful!");
                                this.countRemoves++;
                                break;
                            default:
                                break;
                        }
                        listToDelete.Add(kvpVariable.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No variable to delete.");
                }
                foreach (string target in listToDelete)
                {
                    oParameter.VariablesMerged.Remove(target);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Deletes archives flagged IsDeleted that belong to selected projects, from the deepest
        /// FollowArchiveDepth down to 0, so an archive is removed before the archive it follows.
        /// Example: for C following B following A with depths 2, 1 and 0, C goes first, then B,
        /// then A. Keys leave ArchivesMerged after each depth level, and counter adds up all
        /// attempts for the final "No archive to delete." check.
        /// </summary>
        private bool deleteArchives(ListBox LsbFinish)
        {
            List<string> listToDelete = new List<string>();
            int counter = 0;
            try
            {
                LsbFinish.Items.Add("   Deleting archive from the metadata database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                Parameter_Projects oParaTemp = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                int maxFollow = 0;
                foreach (KeyValuePair<string, ArchiveEntry> kvpArchives in oParameter.ArchivesMerged)
                {
                    string importTag = kvpArchives.Value.Import_Tag.Split('_').First();
                    // Only delete-flagged archives raise maxFollow, so the loop below starts at
                    // the deepest archive that actually has to go and ends with depth 0.
                    if (kvpArchives.Value.FollowArchiveDepth > maxFollow && kvpArchives.Value.IsDeleted)
                    {
                        maxFollow = kvpArchives.Value.FollowArchiveDepth;
                    }
                }

                Dictionary<string, ProjectEntry> targetProjects = oParaTemp.ProjectsMerged.Where(a => a.Value.IsSelected == true).ToDictionary(k => k.Key, v => v.Value);

                while (maxFollow >= 0)
                {
                    foreach (KeyValuePair<string, ArchiveEntry> kvpArchives in oParameter.ArchivesMerged)
                    {
                        string importTag = kvpArchives.Value.Import_Tag.Split('_').First();
                        // The project check uses the Import_Tag prefix before the first
                        // underscore, matched against the selected project keys.
                        if (kvpArchives.Value.IsDeleted && kvpArchives.Value.FollowArchiveDepth == maxFollow && targetProjects.ContainsKey(importTag))
                        {
                            switch (this.sqlCollector.DeleteArchive(kvpArchives.Value))
                            {
                                case ErrorCode.GeneralError:
                                    LsbFinish.Items.Add("       Delete archive: '" + kvpArchives.Value.Visualname + "' ERROR!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.ArchiveUsedForSannkey:
                                    LsbFinish.Items.Add("       Delete archive: Can't delete '" + kvpArchives.Value.Visualname + "' because is used in a Sankey Diagram!");
                                    this.countErrors++;
                                    break;
                                case ErrorCode.Successful:
                                    if (!listOfChangedProjects.Contains(kvpArchives.Value.ProjectGuid.ToString()) && kvpArchives.Value.ProjectGuid != Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(kvpArchives.Value.ProjectGuid.ToString());
                                    }
                                    LsbFinish.Items.Add("       Delete archive: '" + kvpArchives.Value.Visualname + "' successful!");
                                    this.countRemoves++;
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                    break;
                                default:
                                    break;
                            }
                            // Failed deletes are removed from ArchivesMerged as well, so a refused
                            // source archive is not retried at its own depth.
                            listToDelete.Add(kvpArchives.Key);
                        }
                    }

                    foreach (string target in listToDelete)
                    {
                        oParameter.ArchivesMerged.Remove(target);
                    }
                    // counter counts attempts, not successes, so a run with only failed deletes
                    // does not print the "No archive" line.
                    counter = counter + listToDelete.Count;
                    listToDelete.Clear();
                    maxFollow--;
                }

                if (counter == 0)
                {
                    LsbFinish.Items.Add("       No archive to delete.");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
            finally
            {
                // The finally block runs on both the normal and the exception path.
                listToDelete.Clear();
                listToDelete = null;
            }
        }

        /// <summary>
        /// Same structure as deleteEventClasses for efficiency class models, with separate messages
        /// for failing to delete the model and failing to delete its items; an unexpected code goes
        /// only to Debug output.
        /// </summary>
        private bool deleteEfficiencyClasses(ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Deleting efficiency classes...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                List<string> listToDelete = new List<string>();

                foreach (KeyValuePair<string, EfficiencyEntry> efficiencyClass in oParameter.EfficienyClassesMerged)
                {
                    if (efficiencyClass.Value.IsDeleted)
                    {
                        ErrorCode deleteResult = sqlCollector.DeleteEfficiencyClass(efficiencyClass.Value);
                        switch (deleteResult)
                        {
                            case ErrorCode.EfficiencyClassDeleteError:
                                LsbFinish.Items.Add("       Delete: Could not delete efficiency class model'" + efficiencyClass.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                                break;
                            case ErrorCode.EfficiencyClassItemDeleteError:
                                LsbFinish.Items.Add("       Delete: Could not delete items from efficiency class '" + efficiencyClass.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                                break;
                            case ErrorCode.GeneralError:
                                LsbFinish.Items.Add("       Delete: '" + efficiencyClass.Value.Visualname + "' ERROR!");
                                this.countErrors++;
                                break;
                            case ErrorCode.Successful:
                                LsbFinish.Items.Add("       Delete: '" + efficiencyClass.Value.Visualname + "' successfull!");
                                this.countRemoves++;
                                break;
                            default:
                                Debug.Print("Not in use " + deleteResult);
                                break;
                        }
                        listToDelete.Add(efficiencyClass.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }

                if (listToDelete.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string target in listToDelete)
                    {
                        oParameter.EfficienyClassesMerged.Remove(target);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                this.countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds every Merged dictionary except the Sankey one from the loaded Workspace and DB
        /// dictionaries. Each merge runs even after an earlier one failed, because &amp;= on bool
        /// evaluates its right side without short-circuiting; Result is false when any merge
        /// returned false. Projects are merged before variables and archives because those two look
        /// up ProjectsMerged to decide which database-only entries to mark for deletion.
        /// </summary>
        public void MergeData(out List<string[]> resultInformation, out Boolean Result, bool isOnlyInserts)
        {
            try
            {
                bool resultMerge = true;
                isOnlyInsertAllowed = isOnlyInserts;

                resultMerge &= this.mergeEquipments();
                resultMerge &= this.mergeEventClasses();
                resultMerge &= this.mergeEventGroups();
                resultMerge &= this.mergeUsers();
                resultMerge &= this.mergeProjects();
                resultMerge &= this.mergeVariables();
                resultMerge &= this.mergeArchives();
                resultMerge &= this.mergeEfficiencyClasses();

                Result = resultMerge;
                // resultInformation is the ListOfRenamedObjects instance itself, not a copy made
                // here.
                resultInformation = ListOfRenamedObjects;
                // The changed-project list starts empty for the export that follows this merge.
                listOfChangedProjects.Clear();
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                Result = false;
                resultInformation = new List<string[]>();
            }
        }

        #region Get Merged Objects

        /// <summary>
        /// Get list of all merged equipmentgroups in merged format
        /// </summary>
        /// <returns>List of all merged equipmentgroups in merged format</returns>
        public Dictionary<string, EquipmentEntry> GetMergedEquipments()
        {
            // Returns the live dictionary, so changes made through it, such as IsSelected toggled
            // by the user, are exactly what the export passes act on. The accessors below return
            // their holders' merged dictionaries the same way.
            Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
            return oParameter.EquipmentsMerged;
        }

        /// <summary>
        /// Get list of all merged Eventclasses in merged format
        /// </summary>
        /// <returns>List of all merged Eventclasses in merged format</returns>
        public Dictionary<string, EventClassEntry> GetMergedEventClasses()
        {
            Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];
            return oParameter.EventClassesMerged;
        }

        /// <summary>
        /// Get list of all merged Eventgroups in merged format
        /// </summary>
        /// <returns>List of all merged Eventgroups in merged format</returns>
        public Dictionary<string, EventGroupEntry> GetMergedEventGroups()
        {
            Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];
            return oParameter.EventGroupsMerged;
        }

        /// <summary>
        /// Get list of all merged users in merged format
        /// </summary>
        /// <returns>List of all merged users in merged format</returns>
        public Dictionary<string, UserEntry> GetMergedUsers()
        {
            Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];
            return oParameter.UsersMerged;
        }

        /// <summary>
        /// Get list of all merged projects in merged format
        /// </summary>
        /// <returns>List of all merged projects in merged format</returns>
        public Dictionary<string, ProjectEntry> GetMergedProjects()
        {
            Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
            return oParameter.ProjectsMerged;
        }

        /// <summary>
        /// Get list of all merged archives in merged format
        /// </summary>
        /// <returns>List of all merged archives in merged format</returns>
        public Dictionary<string, ArchiveEntry> GetMergedArchives()
        {
            Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
            return oParameter.ArchivesMerged;
        }

        /// <summary>
        /// Get list of all merged variables in merged format
        /// </summary>
        /// <returns>List of all merged variables in merged format</returns>
        public Dictionary<string, VariableEntry> GetMergedVariables()
        {
            Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
            return oParameter.VariablesMerged;
        }

        /// <summary>
        /// Get list of all merged efficiency classe in merged format
        /// </summary>
        /// <returns>List of all merged efficiency classe in merged format</returns>
        public Dictionary<string, EfficiencyEntry> GetMergedEfficiencyClasses()
        {
            Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
            return oParameter.EfficienyClassesMerged;
        }
        #endregion

        #region Merge Data

        /// <summary>
        /// Builds EquipmentsMerged by pairing workspace and database entries by key. A
        /// workspace-only entry becomes an unselected insert; a paired entry keeps its database ID,
        /// is selected, and is flagged IsUpdate when description, nesting level or parent GUID
        /// differ; a database-only entry is marked IsDeleted and selected. Paired keys are removed
        /// from both sources and the database dictionary is cleared, so a second merge needs fresh
        /// loads.
        /// </summary>
        private bool mergeEquipments()
        {
            bool isEquipmentImported = false;
            try
            {
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                oParameter.EquipmentsMerged.Clear();

                foreach (KeyValuePair<string, EquipmentEntry> kvpEquipmentWS in oParameter.EquipmentsWorkspace)
                {
                    // TryGetValue always assigns its out argument, so the object created for
                    // equipmentDB is replaced at once; only equipmentMerged is used as created.
                    EquipmentEntry equipmentDB = new EquipmentEntry(), equipmentMerged = new EquipmentEntry();
                    EquipmentEntry equipmentWS = kvpEquipmentWS.Value;

                    if (!oParameter.EquipmentsDB.TryGetValue(kvpEquipmentWS.Key, out equipmentDB))
                    {
                        //case neuer Eintrag
                        equipmentMerged.Reference = equipmentWS.Reference;
                        equipmentMerged.Visualname = equipmentWS.Visualname;
                        // A new entry has no database row yet, so VisualnameAnalyzer starts as the
                        // workspace name too.
                        equipmentMerged.VisualnameAnalyzer = equipmentWS.Visualname;
                        equipmentMerged.Description = equipmentWS.Description;
                        equipmentMerged.NestingLevel = equipmentWS.NestingLevel;
                        equipmentMerged.ParentId = equipmentWS.ParentId;
                        equipmentMerged.ParentGuid = equipmentWS.ParentGuid;
                        equipmentMerged.ModelId = equipmentWS.ModelId;
                        equipmentMerged.ModelGuid = equipmentWS.ModelGuid;
                        equipmentMerged.Import_Tag = equipmentWS.Import_Tag;
                        equipmentMerged.IsInsert = true;
                        equipmentMerged.IsSelected = false;
                        // The merged entry is stored under its Reference, which
                        // callInsertEquipmentRecursive later compares with child ParentGuid
                        // strings.
                        oParameter.EquipmentsMerged.Add(equipmentMerged.Reference, equipmentMerged);
                    }
                    else
                    {
                        bool isEquipmentEquals = true;
                        // A differing description is reported in ListOfRenamedObjects and flags
                        // the entry IsUpdate.
                        if (equipmentWS.Description != equipmentDB.Description)
                        {
                            equipmentMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Equipment group", "Renamed from '" + equipmentDB.Description + "' to '" + equipmentWS.Description + "'" });
                            equipmentMerged.IsUpdate = true;
                            isEquipmentEquals &= isEquipmentImported;
                        }
                        // Nesting level and parent GUID decide between the two branches below; a
                        // changed visual name alone only sets IsVisualNameUpate and keeps the
                        // equal branch, and updateEquipments picks it up through that flag.
                        isEquipmentEquals = isEquipmentEquals && equipmentWS.NestingLevel == equipmentDB.NestingLevel;
                        isEquipmentEquals = isEquipmentEquals && equipmentWS.ParentGuid == equipmentDB.ParentGuid;

                        if (equipmentWS.Visualname != equipmentDB.Visualname)
                        {
                            equipmentMerged.IsVisualNameUpate = true;
                        }

                        // Equal branch: the database IDs of the row, parent and model are kept,
                        // Visualname comes from the workspace and VisualnameAnalyzer from the
                        // database.
                        if (isEquipmentEquals)
                        {
                            equipmentMerged.ID = equipmentDB.ID;
                            equipmentMerged.Reference = equipmentWS.Reference;
                            equipmentMerged.Visualname = equipmentWS.Visualname;
                            equipmentMerged.VisualnameAnalyzer = equipmentDB.Visualname;
                            equipmentMerged.Description = equipmentWS.Description;
                            equipmentMerged.NestingLevel = equipmentWS.NestingLevel;
                            equipmentMerged.ParentId = equipmentDB.ParentId;
                            equipmentMerged.ParentGuid = equipmentWS.ParentGuid;
                            equipmentMerged.ModelId = equipmentDB.ModelId;
                            equipmentMerged.ModelGuid = equipmentWS.ModelGuid;
                            equipmentMerged.Import_Tag = equipmentWS.Import_Tag;
                            equipmentMerged.IsSelected = true;
                        }
                        else
                        {
                            equipmentMerged.ID = equipmentDB.ID;
                            equipmentMerged.Reference = equipmentWS.Reference;
                            equipmentMerged.Visualname = equipmentWS.Visualname;
                            equipmentMerged.VisualnameAnalyzer = equipmentDB.Visualname;
                            equipmentMerged.Description = equipmentWS.Description;
                            equipmentMerged.NestingLevel = equipmentWS.NestingLevel;


                            // The parent may have changed, so its database ID is looked up by the
                            // workspace ParentGuid. This works for any parent already in the
                            // database because EquipmentsDB is trimmed only after the loop; a
                            // parent not yet in the database leaves ParentId at its default.
                            EquipmentEntry tempEEP = new EquipmentEntry();
                            if (oParameter.EquipmentsDB.TryGetValue(equipmentWS.ParentGuid.ToString(), out tempEEP))
                            {
                                equipmentMerged.ParentId = tempEEP.ID;
                            }
                            equipmentMerged.ParentGuid = equipmentWS.ParentGuid;
                            equipmentMerged.ModelId = equipmentDB.ModelId;
                            equipmentMerged.ModelGuid = equipmentWS.ModelGuid;
                            equipmentMerged.Import_Tag = equipmentWS.Import_Tag;
                            equipmentMerged.IsSelected = true;
                            equipmentMerged.IsUpdate = true;
                        }
                        oParameter.EquipmentsMerged.Add(equipmentMerged.Reference, equipmentMerged);
                    }
                }

                // Removing the merged keys from both sources leaves EquipmentsDB holding only rows
                // with no workspace counterpart.
                foreach (KeyValuePair<string, EquipmentEntry> item in oParameter.EquipmentsMerged)
                {
                    oParameter.EquipmentsDB.Remove(item.Key);
                    oParameter.EquipmentsWorkspace.Remove(item.Key);
                }

                // The leftover database rows themselves become merged entries, flagged IsDeleted
                // and IsSelected and keyed by Reference; Add throws if one of those keys is
                // already merged, and the catch then returns false.
                if (oParameter.EquipmentsDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EquipmentEntry> kvpEntry in oParameter.EquipmentsDB)
                    {
                        EquipmentEntry tempEquipmentEntry = kvpEntry.Value;
                        tempEquipmentEntry.IsDeleted = true;
                        tempEquipmentEntry.IsSelected = true;
                        oParameter.EquipmentsMerged.Add(tempEquipmentEntry.Reference, tempEquipmentEntry);
                    }

                    oParameter.EquipmentsDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same scheme as mergeEquipments for event classes. A paired class whose Import_Tag
        /// differs is reported as renamed and flagged IsUpdate; colour channels, severity and
        /// description decide the remaining equality.
        /// </summary>
        private bool mergeEventClasses()
        {
            try
            {
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];
                oParameter.EventClassesMerged.Clear();

                foreach (KeyValuePair<string, EventClassEntry> kvpEntryWS in oParameter.EventClassesWorkspace)
                {
                    EventClassEntry entryDB = new EventClassEntry(), entryMerged = new EventClassEntry();
                    EventClassEntry entryWS = kvpEntryWS.Value;

                    if (!oParameter.EventClassesDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Color_R = entryWS.Color_R;
                        entryMerged.Color_G = entryWS.Color_G;
                        entryMerged.Color_B = entryWS.Color_B;
                        entryMerged.Severity = entryWS.Severity;
                        // The Import_Tag of a new class is the workspace visual name, not the
                        // workspace Import_Tag.
                        entryMerged.Import_Tag = entryWS.Visualname;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;
                        oParameter.EventClassesMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        bool isEventClassesEquals = true;
                        if (entryWS.Import_Tag != entryDB.Import_Tag)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Event class ", "Renamed from '" + entryDB.Import_Tag + "' to '" + entryWS.Import_Tag + "'" });
                            entryMerged.IsUpdate = true;
                            isEventClassesEquals = false;
                        }
                        isEventClassesEquals = isEventClassesEquals && entryWS.Color_R == entryDB.Color_R;
                        isEventClassesEquals = isEventClassesEquals && entryWS.Color_G == entryDB.Color_G;
                        isEventClassesEquals = isEventClassesEquals && entryWS.Color_B == entryDB.Color_B;
                        isEventClassesEquals = isEventClassesEquals && entryWS.Severity == entryDB.Severity;
                        isEventClassesEquals = isEventClassesEquals && entryWS.Description == entryDB.Description;

                        if (entryWS.Visualname != entryDB.Visualname)
                        {
                            entryMerged.IsVisualNameUpate = true;
                        }

                        // The equal branch keeps Reference, Import_Tag and attribute values from
                        // the database but Visualname from the workspace, so only a visual-name
                        // change can remain to be written.
                        if (isEventClassesEquals)
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryWS.Visualname;
                            entryMerged.VisualnameAnalyzer = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Color_R = entryDB.Color_R;
                            entryMerged.Color_G = entryDB.Color_G;
                            entryMerged.Color_B = entryDB.Color_B;
                            entryMerged.Severity = entryDB.Severity;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = true;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryWS.Visualname;
                            entryMerged.VisualnameAnalyzer = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.Color_R = entryWS.Color_R;
                            entryMerged.Color_G = entryWS.Color_G;
                            entryMerged.Color_B = entryWS.Color_B;
                            entryMerged.Severity = entryWS.Severity;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;
                        }
                        // Entries are keyed by Reference, which the removal loop below uses to
                        // trim both source dictionaries.
                        oParameter.EventClassesMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                foreach (KeyValuePair<string, EventClassEntry> item in oParameter.EventClassesMerged)
                {
                    oParameter.EventClassesDB.Remove(item.Key);
                    oParameter.EventClassesWorkspace.Remove(item.Key);
                }

                if (oParameter.EventClassesDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EventClassEntry> kvpEntry in oParameter.EventClassesDB)
                    {
                        EventClassEntry tempEventClassEntry = kvpEntry.Value;
                        tempEventClassEntry.IsDeleted = true;
                        tempEventClassEntry.IsSelected = true;
                        oParameter.EventClassesMerged.Add(tempEventClassEntry.Reference, tempEventClassEntry);
                    }

                    oParameter.EventClassesDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same scheme as mergeEventClasses for event groups, without severity.
        /// </summary>
        private bool mergeEventGroups()
        {
            try
            {
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];
                oParameter.EventGroupsMerged.Clear();


                foreach (KeyValuePair<string, EventGroupEntry> kvpEntryWS in oParameter.EventGroupsWorkspace)
                {
                    EventGroupEntry entryDB = new EventGroupEntry(), entryMerged = new EventGroupEntry();
                    EventGroupEntry entryWS = kvpEntryWS.Value;

                    if (!oParameter.EventGroupsDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Color_R = entryWS.Color_R;
                        entryMerged.Color_G = entryWS.Color_G;
                        entryMerged.Color_B = entryWS.Color_B;
                        // As for event classes, a new group's Import_Tag is its workspace visual
                        // name.
                        entryMerged.Import_Tag = entryWS.Visualname;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;
                        oParameter.EventGroupsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        bool isEventGroupsEquals = true;
                        if (entryWS.Import_Tag != entryDB.Import_Tag)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Event group ", "Renamed from '" + entryDB.Import_Tag + "' to '" + entryWS.Import_Tag + "'" });
                            entryMerged.IsUpdate = true;
                            isEventGroupsEquals = false;
                        }
                        isEventGroupsEquals = isEventGroupsEquals && entryWS.Color_R == entryDB.Color_R;
                        isEventGroupsEquals = isEventGroupsEquals && entryWS.Color_G == entryDB.Color_G;
                        isEventGroupsEquals = isEventGroupsEquals && entryWS.Color_B == entryDB.Color_B;
                        isEventGroupsEquals = isEventGroupsEquals && entryWS.Description == entryDB.Description;

                        if (entryWS.Visualname != entryDB.Visualname)
                        {
                            entryMerged.IsVisualNameUpate = true;
                        }

                        if (isEventGroupsEquals)
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryWS.Visualname;
                            entryMerged.VisualnameAnalyzer = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Color_R = entryDB.Color_R;
                            entryMerged.Color_G = entryDB.Color_G;
                            entryMerged.Color_B = entryDB.Color_B;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = true;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryWS.Visualname;
                            entryMerged.VisualnameAnalyzer = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.Color_R = entryWS.Color_R;
                            entryMerged.Color_G = entryWS.Color_G;
                            entryMerged.Color_B = entryWS.Color_B;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;
                        }
                        oParameter.EventGroupsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                foreach (KeyValuePair<string, EventGroupEntry> item in oParameter.EventGroupsMerged)
                {
                    oParameter.EventGroupsDB.Remove(item.Key);
                    oParameter.EventGroupsWorkspace.Remove(item.Key);
                }

                if (oParameter.EventGroupsDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EventGroupEntry> kvpEntry in oParameter.EventGroupsDB)
                    {
                        EventGroupEntry tempEventGroupEntry = kvpEntry.Value;
                        tempEventGroupEntry.IsDeleted = true;
                        tempEventGroupEntry.IsSelected = true;
                        oParameter.EventGroupsMerged.Add(tempEventGroupEntry.Reference, tempEventGroupEntry);
                    }

                    oParameter.EventGroupsDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same scheme as mergeEquipments for users. Users are compared on Description, Roles,
        /// Rights and Import_Tag; there is no rename entry and no visual-name flag.
        /// </summary>
        private bool mergeUsers()
        {
            try
            {
                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];
                oParameter.UsersMerged.Clear();


                foreach (KeyValuePair<string, UserEntry> kvpEntryWS in oParameter.UsersWorkspace)
                {
                    UserEntry userEntryDB = new UserEntry(), userEntryMerged = new UserEntry();
                    UserEntry userEntryWS = kvpEntryWS.Value;

                    if (!oParameter.UsersDB.TryGetValue(kvpEntryWS.Key, out userEntryDB))
                    {
                        //case neuer Eintrag
                        userEntryMerged.Name = userEntryWS.Name;
                        userEntryMerged.Reference = userEntryWS.Reference;
                        // A new user's Visualname is its Reference.
                        userEntryMerged.Visualname = userEntryWS.Reference;
                        userEntryMerged.Description = userEntryWS.Description;
                        userEntryMerged.Import_Tag = userEntryWS.Import_Tag;
                        userEntryMerged.IsSelected = false;
                        userEntryMerged.IsInsert = true;
                        oParameter.UsersMerged.Add(userEntryMerged.Reference, userEntryMerged);
                    }
                    else
                    {
                        bool isUserEqual = userEntryWS.Description == userEntryDB.Description && userEntryWS.Roles == userEntryDB.Roles && userEntryWS.Rights == userEntryDB.Rights && userEntryWS.Import_Tag == userEntryDB.Import_Tag;

                        if (isUserEqual)
                        {
                            userEntryMerged.ID = userEntryDB.ID;
                            userEntryMerged.Reference = userEntryDB.Reference;
                            userEntryMerged.Visualname = userEntryWS.Visualname;
                            userEntryMerged.VisualnameAnalyzer = userEntryDB.Visualname;
                            userEntryMerged.Description = userEntryDB.Description;
                            userEntryMerged.Roles = userEntryDB.Roles;
                            userEntryMerged.Rights = userEntryDB.Rights;
                            userEntryMerged.Import_Tag = userEntryDB.Import_Tag;
                            userEntryMerged.IsSelected = true;
                        }
                        else
                        {
                            userEntryMerged.ID = userEntryDB.ID;
                            userEntryMerged.Reference = userEntryWS.Reference;
                            userEntryMerged.Visualname = userEntryWS.Visualname;
                            userEntryMerged.VisualnameAnalyzer = userEntryDB.Visualname;
                            userEntryMerged.Description = userEntryWS.Description;
                            userEntryMerged.Rights = userEntryWS.Rights;
                            userEntryMerged.Roles = userEntryWS.Roles;
                            userEntryMerged.Import_Tag = userEntryWS.Import_Tag;
                            userEntryMerged.IsSelected = true;
                            userEntryMerged.IsUpdate = true;
                        }
                        oParameter.UsersMerged.Add(userEntryMerged.Reference, userEntryMerged);
                    }
                }

                foreach (KeyValuePair<string, UserEntry> item in oParameter.UsersMerged)
                {
                    oParameter.UsersDB.Remove(item.Key);
                    oParameter.UsersWorkspace.Remove(item.Key);
                }

                if (oParameter.UsersDB.Count > 0)
                {
                    foreach (KeyValuePair<string, UserEntry> kvpEntry in oParameter.UsersDB)
                    {
                        UserEntry tempUserEntry = kvpEntry.Value;
                        tempUserEntry.IsDeleted = true;
                        tempUserEntry.IsSelected = true;
                        oParameter.UsersMerged.Add(tempUserEntry.Reference, tempUserEntry);
                    }

                    oParameter.UsersDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Pairs workspace and database projects by key and stores merged entries keyed by
        /// Import_Tag. A paired project differs when its Reference, Server, Standby or set of shift
        /// keys changes; a visual-name change only sets IsVisualNameUpate. Unlike the other merges,
        /// database-only projects are dropped instead of being marked for deletion, and
        /// ProjectsWorkspace is not trimmed.
        /// </summary>
        private bool mergeProjects()
        {
            try
            {
                Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                oParameter.ProjectsMerged.Clear();


                foreach (KeyValuePair<string, ProjectEntry> kvpEntryWS in oParameter.ProjectsWorkspace)
                {
                    ProjectEntry projectEntryDB = new ProjectEntry(), projectEntryMerged = new ProjectEntry();
                    ProjectEntry projectEntryWS = kvpEntryWS.Value;

                    if (!oParameter.ProjectsDB.TryGetValue(kvpEntryWS.Key, out projectEntryDB))
                    {
                        //case neuer Eintrag
                        projectEntryMerged.Reference = projectEntryWS.Reference;
                        projectEntryMerged.Visualname = projectEntryWS.Visualname;
                        // Server and Standby are copied only for network-active workspace
                        // projects; otherwise the new entry keeps the defaults of a fresh
                        // ProjectEntry.
                        if (projectEntryWS.IsNetworkActive)
                        {
                            projectEntryMerged.Server = projectEntryWS.Server;
                            projectEntryMerged.Standby = projectEntryWS.Standby;
                        }
                        projectEntryMerged.Description = projectEntryWS.Description;
                        projectEntryMerged.Import_Tag = projectEntryWS.Import_Tag;
                        projectEntryMerged.IsSelected = false;
                        projectEntryMerged.IsInsert = true;

                        // TryGetValue leaves projectEntryDB null when the key is missing, so a
                        // fresh entry is created to let its EquipmentShiftCollection be passed by
                        // ref instead of dereferencing null.
                        if (projectEntryDB == null)
                        {
                            projectEntryDB = new ProjectEntry();
                        }

                        mergeEquipmentShift(ref projectEntryMerged.EquipmentShiftCollection, ref projectEntryDB.EquipmentShiftCollection, ref projectEntryWS.EquipmentShiftCollection);

                        oParameter.ProjectsMerged.Add(projectEntryMerged.Import_Tag, projectEntryMerged);
                    }
                    else
                    {
                        bool isProjectEqual = true;
                        if (projectEntryWS.Visualname != projectEntryDB.Visualname)
                        {
                            projectEntryMerged.IsVisualNameUpate = true;
                        }
                        if (projectEntryWS.Reference != projectEntryDB.Reference)
                        {
                            projectEntryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Project ", "Renamed from '" + projectEntryDB.Reference + "' to '" + projectEntryWS.Reference + "'" });
                            projectEntryMerged.IsUpdate = true;
                            isProjectEqual = false;
                        }
                        if (projectEntryWS.Server != projectEntryDB.Server)
                        {
                            isProjectEqual = false;
                        }
                        if (projectEntryWS.Standby != projectEntryDB.Standby)
                        {
                            isProjectEqual = false;
                        }

                        // Shift collections count as equal when their sizes match and every
                        // workspace key also exists in the database collection; since dictionary
                        // keys are unique, equal size plus containment means identical key sets.
                        if (projectEntryWS.EquipmentShiftCollection.Count != projectEntryDB.EquipmentShiftCollection.Count)
                        {
                            isProjectEqual = false;
                        }
                        else
                        {
                            foreach (KeyValuePair<string, EquipmentShiftEntry> kvpEquipmentShift in projectEntryWS.EquipmentShiftCollection)
                            {
                                if (!projectEntryDB.EquipmentShiftCollection.ContainsKey(kvpEquipmentShift.Key))
                                {
                                    isProjectEqual = false;
                                    break;
                                }
                            }
                        }

                        if (isProjectEqual)
                        {
                            projectEntryMerged.ID = projectEntryDB.ID;
                            projectEntryMerged.Reference = projectEntryDB.Reference;
                            projectEntryMerged.Visualname = projectEntryWS.Visualname;
                            projectEntryMerged.VisualnameAnalyzer = projectEntryDB.Visualname;
                            projectEntryMerged.Description = projectEntryDB.Description;
                            projectEntryMerged.Import_Tag = projectEntryDB.Import_Tag;
                            projectEntryMerged.IsSelected = true;
                            projectEntryMerged.Server = projectEntryDB.Server;
                            projectEntryMerged.Standby = projectEntryDB.Standby;
                            projectEntryMerged.IsUpdate = false;
                        }
                        else
                        {
                            projectEntryMerged.ID = projectEntryDB.ID;
                            projectEntryMerged.Reference = projectEntryWS.Reference;
                            projectEntryMerged.Visualname = projectEntryWS.Visualname;
                            projectEntryMerged.VisualnameAnalyzer = projectEntryDB.Visualname;
                            projectEntryMerged.Description = projectEntryWS.Description;
                            projectEntryMerged.Import_Tag = projectEntryWS.Import_Tag;
                            projectEntryMerged.IsSelected = true;
                            // For a project that is not network-active the database Server and
                            // Standby are kept.
                            if (projectEntryWS.IsNetworkActive)
                            {
                                projectEntryMerged.Server = projectEntryWS.Server;
                                projectEntryMerged.Standby = projectEntryWS.Standby;
                            }
                            else
                            {
                                projectEntryMerged.Server = projectEntryDB.Server != string.Empty ? projectEntryDB.Server : string.Empty;
                                projectEntryMerged.Standby = projectEntryDB.Standby != string.Empty ? projectEntryDB.Standby : string.Empty;
                            }
                            projectEntryMerged.IsUpdate = true;
                        }

                        // Shifts are merged in both branches, so every project carries flagged
                        // shifts even when the project itself is unchanged.
                        mergeEquipmentShift(ref projectEntryMerged.EquipmentShiftCollection, ref projectEntryDB.EquipmentShiftCollection, ref projectEntryWS.EquipmentShiftCollection);
                        oParameter.ProjectsMerged.Add(projectEntryMerged.Import_Tag, projectEntryMerged);
                    }
                }

                // Only ProjectsDB is trimmed, and what remains there is discarded below without
                // any delete flag.
                foreach (KeyValuePair<string, ProjectEntry> item in oParameter.ProjectsMerged)
                {
                    oParameter.ProjectsDB.Remove(item.Key);
                }

                if (oParameter.ProjectsDB.Count > 0)
                {
                    oParameter.ProjectsDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Pairs workspace and database variables by key and stores merged entries keyed by
        /// Import_Tag. A paired variable differs when its Reference or any compared attribute,
        /// limit row or state-name collection differs, and state names are merged per variable in
        /// every case. Database-only variables are marked for deletion only when their Import_Tag
        /// prefix before the first underscore is a project key in ProjectsMerged, so mergeProjects
        /// must run first.
        /// </summary>
        private bool mergeVariables()
        {
            try
            {
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                oParameter.VariablesMerged.Clear();

                foreach (KeyValuePair<string, VariableEntry> kvpEntryWS in oParameter.VariablesWorkspace)
                {
                    VariableEntry variableEntryDB = new VariableEntry(), variableEntryMerged = new VariableEntry();
                    VariableEntry variableEntryWS = kvpEntryWS.Value;

                    if (!oParameter.VariablesDB.TryGetValue(kvpEntryWS.Key, out variableEntryDB))
                    {
                        // A new variable is flagged IsVisualnameDouble when a database variable
                        // whose key starts with the same project GUID string already uses its
                        // Visualname; a new "Temp" in project G thus collides with a database
                        // entry keyed with prefix G and named "Temp".
                        bool isVisualnameDouble = oParameter.VariablesDB.Any(p => p.Key.StartsWith(kvpEntryWS.Value.ProjectGuid.ToString())
                                                                               && p.Value.Visualname == kvpEntryWS.Value.Visualname);
                        //case neuer Eintrag
                        variableEntryMerged.PvID = variableEntryWS.PvID;
                        variableEntryMerged.ProjectGuid = variableEntryWS.ProjectGuid;
                        variableEntryMerged.EquipmentGuid = variableEntryWS.EquipmentGuid;
                        variableEntryMerged.Reference = variableEntryWS.Reference;
                        variableEntryMerged.Visualname = variableEntryWS.Visualname;
                        variableEntryMerged.IsVisualnameDouble = variableEntryWS.IsVisualnameDouble;
                        if (isVisualnameDouble)
                        {
                            variableEntryMerged.IsVisualnameDouble = true;
                        }
                        variableEntryMerged.Description = variableEntryWS.Description;
                        variableEntryMerged.Datatype = variableEntryWS.Datatype;
                        variableEntryMerged.RecourcesLabel = variableEntryWS.RecourcesLabel;
                        variableEntryMerged.FirstMeaning = variableEntryWS.FirstMeaning;
                        variableEntryMerged.FollowMeanings = variableEntryWS.FollowMeanings;
                        variableEntryMerged.Waterfalls = variableEntryWS.Waterfalls;
                        variableEntryMerged.RangeMin = variableEntryWS.RangeMin;
                        variableEntryMerged.RangeMax = variableEntryWS.RangeMax;
                        variableEntryMerged.Unit = variableEntryWS.Unit;
                        variableEntryMerged.Decimals = variableEntryWS.Decimals;
                        variableEntryMerged.HysteresisNeg = variableEntryWS.HysteresisNeg;
                        variableEntryMerged.HysteresisPos = variableEntryWS.HysteresisPos;
                        variableEntryMerged.IsRemaLinked = variableEntryWS.IsRemaLinked;
                        // Limit is copied row by row over GetLength(0) rows with two columns each;
                        // the bound is read from the merged array and the values from the
                        // workspace array, so both need the same row count.
                        for (int i = 0; i < variableEntryMerged.Limit.GetLength(0); i++)
                        {
                            variableEntryMerged.Limit[i, 0] = variableEntryWS.Limit[i, 0];
                            variableEntryMerged.Limit[i, 1] = variableEntryWS.Limit[i, 1];
                        }
                        variableEntryMerged.Import_Tag = variableEntryWS.Import_Tag;
                        variableEntryMerged.IsSelected = false;
                        variableEntryMerged.IsInsert = true;

                        // As in mergeProjects, a fresh entry replaces the null left by TryGetValue
                        // so its StateNameCollection can be passed by ref.
                        if (variableEntryDB == null)
                        {
                            variableEntryDB = new VariableEntry();
                        }

                        mergeStateName(ref variableEntryMerged.StateNameCollection, ref variableEntryDB.StateNameCollection, ref variableEntryWS.StateNameCollection);
                        oParameter.VariablesMerged.Add(variableEntryMerged.Import_Tag, variableEntryMerged);
                    }
                    else
                    {
                        bool isVariableEqual = true;
                        // A differing Reference is reported as a rename and forces the update
                        // branch.
                        if (variableEntryWS.Reference != variableEntryDB.Reference)
                        {
                            variableEntryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Variable ", "Renamed from '" + variableEntryDB.Reference + "' to '" + variableEntryWS.Reference + "'" });
                            variableEntryMerged.IsUpdate = true;
                            isVariableEqual = false;
                        }

                        if (variableEntryWS.Visualname != variableEntryDB.Visualname)
                        {
                            variableEntryMerged.IsVisualNameUpate = true;
                        }

                        isVariableEqual = isVariableEqual && variableEntryWS.Description == variableEntryDB.Description;
                        isVariableEqual = isVariableEqual && variableEntryWS.Datatype == variableEntryDB.Datatype;
                        isVariableEqual = isVariableEqual && variableEntryWS.FirstMeaning == variableEntryDB.FirstMeaning;
                        // Following meanings, waterfalls, equipment GUIDs and state names are
                        // compared through the entry's own helper methods rather than with ==.
                        isVariableEqual = isVariableEqual && variableEntryWS.IsFollowingMeaningsEqual(variableEntryDB.FollowMeanings);
                        isVariableEqual = isVariableEqual && variableEntryWS.IsWaterfallListEqual(variableEntryDB.Waterfalls);
                        isVariableEqual = isVariableEqual && variableEntryWS.IsEquipmentGuidEqual(variableEntryDB.EquipmentGuid);
                        isVariableEqual = isVariableEqual && variableEntryWS.RangeMax == variableEntryDB.RangeMax;
                        isVariableEqual = isVariableEqual && variableEntryWS.RangeMin == variableEntryDB.RangeMin;
                        isVariableEqual = isVariableEqual && variableEntryWS.Unit == variableEntryDB.Unit;
                        isVariableEqual = isVariableEqual && variableEntryWS.Decimals == variableEntryDB.Decimals;
                        isVariableEqual = isVariableEqual && variableEntryWS.HysteresisPos == variableEntryDB.HysteresisPos;
                        isVariableEqual = isVariableEqual && variableEntryWS.HysteresisNeg == variableEntryDB.HysteresisNeg;
                        // Limits are compared pairwise for every row, and any mismatch makes the
                        // variable unequal.
                        for (int i = 0; i < variableEntryWS.Limit.GetLength(0); i++)
                        {
                            isVariableEqual = isVariableEqual && variableEntryWS.Limit[i, 0] == variableEntryDB.Limit[i, 0];
                            isVariableEqual = isVariableEqual && variableEntryWS.Limit[i, 1] == variableEntryDB.Limit[i, 1];
                        }
                        isVariableEqual = isVariableEqual && variableEntryWS.IsStateNameCollectionEqual(variableEntryDB.StateNameCollection);

                        // The equal branch keeps the database attribute values but takes PvID,
                        // ProjectGuid, EquipmentGuid, IsRemaLinked and Import_Tag from the
                        // workspace.
                        if (isVariableEqual)
                        {
                            variableEntryMerged.PvID = variableEntryWS.PvID;
                            variableEntryMerged.ID = variableEntryDB.ID;
                            variableEntryMerged.ProjectGuid = variableEntryWS.ProjectGuid;
                            variableEntryMerged.EquipmentGuid = variableEntryWS.EquipmentGuid;
                            variableEntryMerged.ProjectID = variableEntryDB.ProjectID;
                            variableEntryMerged.Reference = variableEntryDB.Reference;
                            variableEntryMerged.Visualname = variableEntryWS.Visualname;
                            variableEntryMerged.VisualnameAnalyzer = variableEntryDB.Visualname;
                            variableEntryMerged.Description = variableEntryDB.Description;
                            variableEntryMerged.Datatype = variableEntryDB.Datatype;
                            variableEntryMerged.RecourcesLabel = variableEntryDB.RecourcesLabel;
                            variableEntryMerged.FirstMeaning = variableEntryDB.FirstMeaning;
                            variableEntryMerged.FollowMeanings = variableEntryDB.FollowMeanings;
                            variableEntryMerged.Waterfalls = variableEntryDB.Waterfalls;
                            variableEntryMerged.RangeMin = variableEntryDB.RangeMin;
                            variableEntryMerged.RangeMax = variableEntryDB.RangeMax;
                            variableEntryMerged.Unit = variableEntryDB.Unit;
                            variableEntryMerged.Decimals = variableEntryDB.Decimals;
                            variableEntryMerged.HysteresisNeg = variableEntryDB.HysteresisNeg;
                            variableEntryMerged.HysteresisPos = variableEntryDB.HysteresisPos;
                            variableEntryMerged.IsRemaLinked = variableEntryWS.IsRemaLinked;
                            for (int i = 0; i < variableEntryMerged.Limit.GetLength(0); i++)
                            {
                                variableEntryMerged.Limit[i, 0] = variableEntryDB.Limit[i, 0];
                                variableEntryMerged.Limit[i, 1] = variableEntryDB.Limit[i, 1];
                            }
                            variableEntryMerged.Import_Tag = variableEntryWS.Import_Tag;
                            variableEntryMerged.IsSelected = true;
                            variableEntryMerged.IsUpdate = false;
                            mergeStateName(ref variableEntryMerged.StateNameCollection, ref variableEntryDB.StateNameCollection, ref variableEntryWS.StateNameCollection);
                        }
                        else
                        {
                            // The update branch takes all attribute values from the workspace and
                            // keeps only ID, ProjectID and VisualnameAnalyzer from the database.
                            variableEntryMerged.PvID = variableEntryWS.PvID;
                            variableEntryMerged.ID = variableEntryDB.ID;
                            variableEntryMerged.ProjectGuid = variableEntryWS.ProjectGuid;
                            variableEntryMerged.EquipmentGuid = variableEntryWS.EquipmentGuid;
                            variableEntryMerged.ProjectID = variableEntryDB.ProjectID;
                            variableEntryMerged.Reference = variableEntryWS.Reference;
                            variableEntryMerged.Visualname = variableEntryWS.Visualname;
                            variableEntryMerged.VisualnameAnalyzer = variableEntryDB.Visualname;
                            variableEntryMerged.Description = variableEntryWS.Description;
                            variableEntryMerged.Datatype = variableEntryWS.Datatype;
                            variableEntryMerged.RecourcesLabel = variableEntryWS.RecourcesLabel;
                            variableEntryMerged.FirstMeaning = variableEntryWS.FirstMeaning;
                            variableEntryMerged.FollowMeanings = variableEntryWS.FollowMeanings;
                            variableEntryMerged.Waterfalls = variableEntryWS.Waterfalls;
                            variableEntryMerged.RangeMin = variableEntryWS.RangeMin;
                            variableEntryMerged.RangeMax = variableEntryWS.RangeMax;
                            variableEntryMerged.Unit = variableEntryWS.Unit;
                            variableEntryMerged.Decimals = variableEntryWS.Decimals;
                            variableEntryMerged.HysteresisNeg = variableEntryWS.HysteresisNeg;
                            variableEntryMerged.HysteresisPos = variableEntryWS.HysteresisPos;
                            variableEntryMerged.IsRemaLinked = variableEntryWS.IsRemaLinked;
                            for (int i = 0; i < variableEntryMerged.Limit.GetLength(0); i++)
                            {
                                variableEntryMerged.Limit[i, 0] = variableEntryWS.Limit[i, 0];
                                variableEntryMerged.Limit[i, 1] = variableEntryWS.Limit[i, 1];
                            }
                            variableEntryMerged.Import_Tag = variableEntryWS.Import_Tag;
                            variableEntryMerged.IsSelected = true;
                            variableEntryMerged.IsUpdate = true;
                            mergeStateName(ref variableEntryMerged.StateNameCollection, ref variableEntryDB.StateNameCollection, ref variableEntryWS.StateNameCollection);
                        }
                        oParameter.VariablesMerged.Add(variableEntryMerged.Import_Tag, variableEntryMerged);
                    }
                }

                foreach (KeyValuePair<string, VariableEntry> item in oParameter.VariablesMerged)
                {
                    oParameter.VariablesDB.Remove(item.Key);
                    oParameter.VariablesWorkspace.Remove(item.Key);
                }

                // Leftover database variables whose project prefix is not a key in ProjectsMerged
                // are dropped by the Clear below without a delete flag.
                if (oParameter.VariablesDB.Count > 0)
                {
                    Parameter_Projects oParaTemp = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];

                    foreach (KeyValuePair<string, VariableEntry> kvpEntry in oParameter.VariablesDB)
                    {
                        string importTag = kvpEntry.Value.Import_Tag.Split('_').First();
                        if (oParaTemp.ProjectsMerged.ContainsKey(importTag))
                        {
                            VariableEntry tempVariableEntry = kvpEntry.Value;
                            tempVariableEntry.IsDeleted = true;
                            tempVariableEntry.IsSelected = true;
                            oParameter.VariablesMerged.Add(tempVariableEntry.Import_Tag, tempVariableEntry);
                        }
                    }

                    oParameter.VariablesDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Pairs archives by key into ArchivesMerged keyed by Import_Tag and merges their variable
        /// links in every case. Equality covers Reference, Description, Cycletime, BatchArchive,
        /// equipment GUIDs and variable links, while DynProperty values always come from the
        /// workspace. Afterwards it fills missing SourceShortName values from parent IDs and
        /// numbers follower depths, which deleteArchives needs to delete followers before their
        /// sources.
        /// </summary>
        private bool mergeArchives()
        {
            try
            {
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                oParameter.ArchivesMerged.Clear();


                foreach (KeyValuePair<string, ArchiveEntry> kvpEntryWS in oParameter.ArchivesWorkspace)
                {
                    ArchiveEntry archiveEntryDB = new ArchiveEntry(), archiveEntryMerged = new ArchiveEntry();
                    ArchiveEntry archiveEntryWS = kvpEntryWS.Value;

                    if (!oParameter.ArchivesDB.TryGetValue(kvpEntryWS.Key, out archiveEntryDB))
                    {
                        //case neuer Eintrag
                        archiveEntryMerged.Reference = archiveEntryWS.Reference;
                        // New archives start with Parent_ID 0; insertArchive later calls
                        // UpdateParentArchiveID for them once all new archives exist.
                        archiveEntryMerged.Parent_ID = 0;
                        archiveEntryMerged.ArchiveShortName = archiveEntryWS.ArchiveShortName;
                        archiveEntryMerged.EquipmentGuid = archiveEntryWS.EquipmentGuid;
                        archiveEntryMerged.Visualname = archiveEntryWS.Visualname;
                        archiveEntryMerged.LongName = archiveEntryWS.LongName;
                        archiveEntryMerged.SourceShortName = archiveEntryWS.SourceShortName;
                        archiveEntryMerged.Description = archiveEntryWS.Description;
                        archiveEntryMerged.Cycletime = archiveEntryWS.Cycletime;
                        archiveEntryMerged.BatchArchive = archiveEntryWS.BatchArchive;
                        archiveEntryMerged.DynPropertyModus = archiveEntryWS.DynPropertyModus;
                        archiveEntryMerged.DynPropertyCyclic = archiveEntryWS.DynPropertyCyclic;
                        archiveEntryMerged.DynPropertyTimeGap = archiveEntryWS.DynPropertyTimeGap;
                        archiveEntryMerged.DynPropertySavingCycle = archiveEntryWS.DynPropertySavingCycle;
                        archiveEntryMerged.Import_Tag = archiveEntryWS.Import_Tag;
                        archiveEntryMerged.ProjectGuid = archiveEntryWS.ProjectGuid;
                        archiveEntryMerged.IsSelected = false;
                        archiveEntryMerged.IsInsert = true;
                        // A fresh entry replaces the null left by TryGetValue so its
                        // VariableArchiveCollection can be passed by ref.
                        if (archiveEntryDB == null)
                        {
                            archiveEntryDB = new ArchiveEntry();
                        }
                        mergeArchiveVariables(ref archiveEntryMerged.VariableArchiveCollection, ref archiveEntryDB.VariableArchiveCollection, ref archiveEntryWS.VariableArchiveCollection);
                        oParameter.ArchivesMerged.Add(archiveEntryMerged.Import_Tag, archiveEntryMerged);
                    }
                    else
                    {
                        bool isArchiveEqual = true;
                        // A visual-name change alone sets only IsVisualNameUpate and keeps the
                        // equal branch.
                        if (archiveEntryWS.Visualname != archiveEntryDB.Visualname)
                        {
                            archiveEntryMerged.IsVisualNameUpate = true;
                        }
                        if (archiveEntryWS.Reference != archiveEntryDB.Reference)
                        {
                            archiveEntryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Archive ", "Renamed from '" + archiveEntryDB.Reference + "' to '" + archiveEntryWS.Reference + "'" });
                            archiveEntryMerged.IsUpdate = true;
                            isArchiveEqual = false;
                        }
                        isArchiveEqual = isArchiveEqual && archiveEntryWS.Description == archiveEntryDB.Description;
                        isArchiveEqual = isArchiveEqual && archiveEntryWS.Cycletime == archiveEntryDB.Cycletime;
                        isArchiveEqual = isArchiveEqual && archiveEntryWS.BatchArchive == archiveEntryDB.BatchArchive;
                        isArchiveEqual = isArchiveEqual && archiveEntryWS.IsEquipmentGuidEqual(archiveEntryDB.EquipmentGuid);
                        // Equipment GUIDs and variable links are compared through the entry's own
                        // helper methods.
                        isArchiveEqual = isArchiveEqual && archiveEntryWS.IsVariableArchiveCollectionEqual(archiveEntryDB.VariableArchiveCollection);

                        if (isArchiveEqual)
                        {

                            archiveEntryMerged.ID = archiveEntryDB.ID;
                            archiveEntryMerged.Project_ID = archiveEntryDB.Project_ID;
                            archiveEntryMerged.Parent_ID = archiveEntryDB.Parent_ID;
                            archiveEntryMerged.LongName = archiveEntryWS.LongName;
                            archiveEntryMerged.EquipmentGuid = archiveEntryWS.EquipmentGuid;
                            archiveEntryMerged.ArchiveShortName = archiveEntryWS.ArchiveShortName;
                            archiveEntryMerged.SourceShortName = archiveEntryWS.SourceShortName;
                            archiveEntryMerged.Reference = archiveEntryDB.Reference;
                            archiveEntryMerged.Visualname = archiveEntryWS.Visualname;
                            archiveEntryMerged.VisualnameAnalyzer = archiveEntryDB.Visualname;
                            archiveEntryMerged.Description = archiveEntryDB.Description;
                            archiveEntryMerged.Cycletime = archiveEntryDB.Cycletime;
                            archiveEntryMerged.BatchArchive = archiveEntryDB.BatchArchive;
                            archiveEntryMerged.ProjectGuid = archiveEntryWS.ProjectGuid;
                            archiveEntryMerged.DynPropertyModus = archiveEntryWS.DynPropertyModus;
                            archiveEntryMerged.DynPropertyCyclic = archiveEntryWS.DynPropertyCyclic;
                            archiveEntryMerged.DynPropertyTimeGap = archiveEntryWS.DynPropertyTimeGap;
                            archiveEntryMerged.DynPropertySavingCycle = archiveEntryWS.DynPropertySavingCycle;
                            archiveEntryMerged.Import_Tag = archiveEntryDB.Import_Tag;
                            archiveEntryMerged.IsSelected = true;
                            archiveEntryMerged.IsUpdate = false;
                            // IsInsert is cleared explicitly here, while the update branch leaves
                            // it at the fresh entry's default.
                            archiveEntryMerged.IsInsert = false;
                            //Variable
                            mergeArchiveVariables(ref archiveEntryMerged.VariableArchiveCollection, ref archiveEntryDB.VariableArchiveCollection, ref archiveEntryWS.VariableArchiveCollection);
                        }
                        else
                        {
                            // The update branch keeps the database ID, Project_ID and Parent_ID so
                            // the existing rows are updated in place.
                            archiveEntryMerged.ID = archiveEntryDB.ID;
                            archiveEntryMerged.Project_ID = archiveEntryDB.Project_ID;
                            archiveEntryMerged.Parent_ID = archiveEntryDB.Parent_ID;
                            archiveEntryMerged.LongName = archiveEntryWS.LongName;
                            archiveEntryMerged.EquipmentGuid = archiveEntryWS.EquipmentGuid;
                            archiveEntryMerged.ArchiveShortName = archiveEntryWS.ArchiveShortName;
                            archiveEntryMerged.SourceShortName = archiveEntryWS.SourceShortName;
                            archiveEntryMerged.Reference = archiveEntryWS.Reference;
                            archiveEntryMerged.Visualname = archiveEntryWS.Visualname;
                            archiveEntryMerged.VisualnameAnalyzer = archiveEntryDB.Visualname;
                            archiveEntryMerged.Description = archiveEntryWS.Description;
                            archiveEntryMerged.Cycletime = archiveEntryWS.Cycletime;
                            archiveEntryMerged.BatchArchive = archiveEntryWS.BatchArchive;
                            archiveEntryMerged.ProjectGuid = archiveEntryWS.ProjectGuid;
                            archiveEntryMerged.DynPropertyModus = archiveEntryWS.DynPropertyModus;
                            archiveEntryMerged.DynPropertyCyclic = archiveEntryWS.DynPropertyCyclic;
                            archiveEntryMerged.DynPropertyTimeGap = archiveEntryWS.DynPropertyTimeGap;
                            archiveEntryMerged.DynPropertySavingCycle = archiveEntryWS.DynPropertySavingCycle;
                            archiveEntryMerged.Import_Tag = archiveEntryWS.Import_Tag;
                            archiveEntryMerged.IsSelected = true;
                            archiveEntryMerged.IsUpdate = true;
                            //Variable
                            mergeArchiveVariables(ref archiveEntryMerged.VariableArchiveCollection, ref archiveEntryDB.VariableArchiveCollection, ref archiveEntryWS.VariableArchiveCollection);
                        }
                        oParameter.ArchivesMerged.Add(archiveEntryMerged.Import_Tag, archiveEntryMerged);
                    }
                }

                foreach (KeyValuePair<string, ArchiveEntry> item in oParameter.ArchivesMerged)
                {
                    oParameter.ArchivesDB.Remove(item.Key);
                    oParameter.ArchivesWorkspace.Remove(item.Key);
                }

                // Leftover database archives are flagged for deletion only when their Import_Tag
                // prefix before the first underscore is a project key in ProjectsMerged; the rest
                // are dropped by the Clear below.
                if (oParameter.ArchivesDB.Count > 0)
                {
                    Parameter_Projects oParaTemp = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];

                    foreach (KeyValuePair<string, ArchiveEntry> kvpEntry in oParameter.ArchivesDB)
                    {
                        string importTag = kvpEntry.Value.Import_Tag.Split('_').First();
                        if (oParaTemp.ProjectsMerged.ContainsKey(importTag))
                        {
                            ArchiveEntry tempArchiveEntry = kvpEntry.Value;
                            tempArchiveEntry.IsDeleted = true;
                            // Database-only archives get their Reference as short name and their
                            // Description as long name, so the short-name lookups below and in
                            // recursiveFindDepthFollowArchive can match them.
                            tempArchiveEntry.ArchiveShortName = tempArchiveEntry.Reference;
                            tempArchiveEntry.LongName = tempArchiveEntry.Description;
                            tempArchiveEntry.IsSelected = true;
                            // ContainsKey prevents the ArgumentException that Add would throw when
                            // a leftover database archive shares an Import_Tag with an entry
                            // already merged.
                            if (!oParameter.ArchivesMerged.ContainsKey(tempArchiveEntry.Import_Tag))
                            {
                                oParameter.ArchivesMerged.Add(tempArchiveEntry.Import_Tag, tempArchiveEntry);
                            }
                        }
                    }

                    oParameter.ArchivesDB.Clear();
                }

                // SourceShortName is used only for GUI lookup and archive hierarchy view
                // For the SourceShortName must be the name from the source archive
                using (Dictionary<string, ArchiveEntry>.ValueCollection.Enumerator archiveParentMergedEnumerator = oParameter.ArchivesMerged.Values.GetEnumerator())
                {
                    // The loop changes entry properties only, never the dictionary, so the
                    // enumerator stays valid while the Where below reads the same dictionary.
                    while (archiveParentMergedEnumerator.MoveNext())
                    {
                        ArchiveEntry archiveParentMerged = archiveParentMergedEnumerator.Current;
                        // Only archives with no SourceShortName and a non-zero FollowArchiveDepth
                        // are filled. The source is the merged archive whose ID equals this
                        // Parent_ID, and its Reference becomes the source name; with zero or
                        // several matches the name stays empty.
                        if (string.IsNullOrEmpty(archiveParentMerged.SourceShortName) && archiveParentMerged.FollowArchiveDepth != 0)
                        {
                            Dictionary<string, ArchiveEntry> targetparent = oParameter.ArchivesMerged.Where(a => a.Value.ID == archiveParentMerged.Parent_ID).ToDictionary(k => k.Key, v => v.Value);
                            if (targetparent != null && targetparent.Count == 1)
                            {
                                archiveParentMerged.SourceShortName = targetparent.Values.First().Reference;
                            }
                        }
                    }
                }

                //FollowArcheve depth will need for DELETE process that the archive must be deleted from the merdatabase 
                // if there is no bond in between or if the source does not longer exist, else we have an error
                foreach (KeyValuePair<string, ArchiveEntry> item in oParameter.ArchivesMerged)
                {
                    // Every archive without a source counts as a root and starts a depth walk at
                    // 0, so its followers get 1, 2 and so on; entries not reachable from a root
                    // keep the depth they had.
                    if (string.IsNullOrEmpty(item.Value.SourceShortName))
                    {
                        recursiveFindDepthFollowArchive(item.Value.ArchiveShortName, item.Value.ProjectGuid, ref oParameter, 0);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds SankeysMerged keyed by Visualname from workspace diagrams paired with database
        /// diagrams. New diagrams become selected inserts, unchanged ones are unselected and carry
        /// no database ID, and changed ones keep the database ID and get their objects and
        /// variables merged. Database-only diagrams are not added, so this merge never produces
        /// deletes, and SankeysDB and SankeysWorkspace are left untouched.
        /// </summary>
        private bool mergeSankeyDiagram()
        {
            try
            {
                Parameter_Sankeys oParameter = (Parameter_Sankeys)parametersWizard[(int)TabPage.Sankeys];
                oParameter.SankeysMerged.Clear();


                foreach (KeyValuePair<string, SankeyDiagramEntry> kvpEntryWS in oParameter.SankeysWorkspace)
                {
                    SankeyDiagramEntry tempSankeyDiagramEntryDB = new SankeyDiagramEntry();
                    SankeyDiagramEntry tempSankeyDiagramEntryWS = kvpEntryWS.Value;
                    SankeyDiagramEntry tempSankeyDiagramEntryMerged = new SankeyDiagramEntry();

                    // The lookup uses the workspace key, while the merged dictionary below is
                    // keyed by Visualname.
                    if (!oParameter.SankeysDB.TryGetValue(kvpEntryWS.Key, out tempSankeyDiagramEntryDB))
                    {
                        //ADD 
                        tempSankeyDiagramEntryMerged.Visualname = tempSankeyDiagramEntryWS.Visualname;
                        tempSankeyDiagramEntryMerged.LossDetectionActive = tempSankeyDiagramEntryWS.LossDetectionActive;
                        tempSankeyDiagramEntryMerged.LossColorR = tempSankeyDiagramEntryWS.LossColorR;
                        tempSankeyDiagramEntryMerged.LossColorG = tempSankeyDiagramEntryWS.LossColorG;
                        tempSankeyDiagramEntryMerged.LossColorB = tempSankeyDiagramEntryWS.LossColorB;
                        tempSankeyDiagramEntryMerged.UndefinedInputColorR = tempSankeyDiagramEntryWS.UndefinedInputColorR;
                        tempSankeyDiagramEntryMerged.UndefinedInputColorG = tempSankeyDiagramEntryWS.UndefinedInputColorG;
                        tempSankeyDiagramEntryMerged.UndefinedInputColorB = tempSankeyDiagramEntryWS.UndefinedInputColorB;
                        tempSankeyDiagramEntryMerged.RelativeValues = tempSankeyDiagramEntryWS.RelativeValues;
                        tempSankeyDiagramEntryMerged.AggregateFunc = tempSankeyDiagramEntryWS.AggregateFunc;
                        tempSankeyDiagramEntryMerged.IsSelected = true;
                        tempSankeyDiagramEntryMerged.IsInsert = true;

                        // SankeyObjects and SankeyVariables are reference types, so the new merged
                        // entry shares the workspace collections instead of getting merged copies.
                        tempSankeyDiagramEntryMerged.SankeyObjects = tempSankeyDiagramEntryWS.SankeyObjects;

                        tempSankeyDiagramEntryMerged.SankeyVariables = tempSankeyDiagramEntryWS.SankeyVariables;
                    }
                    else
                    {
                        // Every listed attribute and both collections must match for the diagram
                        // to count as unchanged; any difference sends it to the update branch.
                        if (tempSankeyDiagramEntryWS.Visualname == tempSankeyDiagramEntryDB.Visualname
                            && tempSankeyDiagramEntryWS.LossDetectionActive == tempSankeyDiagramEntryDB.LossDetectionActive
                            && tempSankeyDiagramEntryWS.LossColorR == tempSankeyDiagramEntryDB.LossColorR
                            && tempSankeyDiagramEntryWS.LossColorG == tempSankeyDiagramEntryDB.LossColorG
                            && tempSankeyDiagramEntryWS.LossColorB == tempSankeyDiagramEntryDB.LossColorB
                            && tempSankeyDiagramEntryWS.UndefinedInputColorR == tempSankeyDiagramEntryDB.UndefinedInputColorR
                            && tempSankeyDiagramEntryWS.UndefinedInputColorG == tempSankeyDiagramEntryDB.UndefinedInputColorG
                            && tempSankeyDiagramEntryWS.UndefinedInputColorB == tempSankeyDiagramEntryDB.UndefinedInputColorB
                            && tempSankeyDiagramEntryWS.RelativeValues == tempSankeyDiagramEntryDB.RelativeValues
                            && tempSankeyDiagramEntryWS.AggregateFunc == tempSankeyDiagramEntryDB.AggregateFunc
                            && tempSankeyDiagramEntryWS.IsSankeyObjectsCollectionEqual(tempSankeyDiagramEntryDB.SankeyObjects)
                            && tempSankeyDiagramEntryWS.IsSankeyVariableListEqual(tempSankeyDiagramEntryDB.SankeyVariables))
                        {
                            tempSankeyDiagramEntryMerged.Visualname = tempSankeyDiagramEntryWS.Visualname;
                            tempSankeyDiagramEntryMerged.VisualnameAnalyzer = tempSankeyDiagramEntryDB.Visualname;
                            tempSankeyDiagramEntryMerged.LossDetectionActive = tempSankeyDiagramEntryWS.LossDetectionActive;
                            tempSankeyDiagramEntryMerged.LossColorR = tempSankeyDiagramEntryWS.LossColorR;
                            tempSankeyDiagramEntryMerged.LossColorG = tempSankeyDiagramEntryWS.LossColorG;
                            tempSankeyDiagramEntryMerged.LossColorB = tempSankeyDiagramEntryWS.LossColorB;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorR = tempSankeyDiagramEntryWS.UndefinedInputColorR;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorG = tempSankeyDiagramEntryWS.UndefinedInputColorG;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorB = tempSankeyDiagramEntryWS.UndefinedInputColorB;
                            tempSankeyDiagramEntryMerged.RelativeValues = tempSankeyDiagramEntryWS.RelativeValues;
                            tempSankeyDiagramEntryMerged.AggregateFunc = tempSankeyDiagramEntryWS.AggregateFunc;
                            // Unchanged diagrams are unselected and neither flag is set, so
                            // neither Sankey pass touches them.
                            tempSankeyDiagramEntryMerged.IsSelected = false;
                            tempSankeyDiagramEntryMerged.IsUpdate = false;
                            tempSankeyDiagramEntryMerged.SankeyObjects = tempSankeyDiagramEntryWS.SankeyObjects;
                            tempSankeyDiagramEntryMerged.SankeyVariables = tempSankeyDiagramEntryWS.SankeyVariables;
                        }
                        else
                        {
                            //UPDATE
                            tempSankeyDiagramEntryMerged.ID = tempSankeyDiagramEntryDB.ID;
                            tempSankeyDiagramEntryMerged.Visualname = tempSankeyDiagramEntryWS.Visualname;
                            tempSankeyDiagramEntryMerged.VisualnameAnalyzer = tempSankeyDiagramEntryDB.Visualname;
                            tempSankeyDiagramEntryMerged.LossDetectionActive = tempSankeyDiagramEntryWS.LossDetectionActive;
                            tempSankeyDiagramEntryMerged.LossColorR = tempSankeyDiagramEntryWS.LossColorR;
                            tempSankeyDiagramEntryMerged.LossColorG = tempSankeyDiagramEntryWS.LossColorG;
                            tempSankeyDiagramEntryMerged.LossColorB = tempSankeyDiagramEntryWS.LossColorB;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorR = tempSankeyDiagramEntryWS.UndefinedInputColorR;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorG = tempSankeyDiagramEntryWS.UndefinedInputColorG;
                            tempSankeyDiagramEntryMerged.UndefinedInputColorB = tempSankeyDiagramEntryWS.UndefinedInputColorB;
                            tempSankeyDiagramEntryMerged.RelativeValues = tempSankeyDiagramEntryWS.RelativeValues;
                            tempSankeyDiagramEntryMerged.AggregateFunc = tempSankeyDiagramEntryWS.AggregateFunc;
                            tempSankeyDiagramEntryMerged.IsSelected = true;
                            tempSankeyDiagramEntryMerged.IsUpdate = true;
                            // Objects are merged against the database objects using the diagram's
                            // database ID; variables are rebuilt entirely from the workspace list.
                            mergeSankeyObjects(ref tempSankeyDiagramEntryMerged.SankeyObjects, ref tempSankeyDiagramEntryDB.SankeyObjects, ref tempSankeyDiagramEntryWS.SankeyObjects, tempSankeyDiagramEntryMerged.ID);
                            mergeSankeyVariables(ref tempSankeyDiagramEntryMerged.SankeyVariables, ref tempSankeyDiagramEntryWS.SankeyVariables);
                        }
                    }
                    // Add throws ArgumentException when two workspace diagrams share a Visualname;
                    // the catch then returns false and leaves SankeysMerged partly filled.
                    oParameter.SankeysMerged.Add(tempSankeyDiagramEntryMerged.Visualname, tempSankeyDiagramEntryMerged);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Pairs efficiency class models by key. Unit and the item collection decide equality, and
        /// a changed model gets its items merged with the database items and IsUpdate. Existing
        /// models keep the database Normalisation. Database-only models are flagged for deletion
        /// and keyed by Reference, while the other merged entries are keyed by Import_Tag.
        /// </summary>
        private bool mergeEfficiencyClasses()
        {
            try
            {
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                oParameter.EfficienyClassesMerged.Clear();


                foreach (KeyValuePair<string, EfficiencyEntry> kvpEntryWS in oParameter.EfficienyClassesWorkspace)
                {
                    EfficiencyEntry tempEfficiencyModelDB = new EfficiencyEntry();
                    EfficiencyEntry tempEfficiencyModelWS = kvpEntryWS.Value;
                    EfficiencyEntry tempEfficiencyModelMerged = new EfficiencyEntry();

                    if (!oParameter.EfficienyClassesDB.TryGetValue(kvpEntryWS.Key, out tempEfficiencyModelDB))
                    {
                        tempEfficiencyModelMerged.Visualname = tempEfficiencyModelWS.Visualname;
                        tempEfficiencyModelMerged.Normalisation = tempEfficiencyModelWS.Normalisation;
                        tempEfficiencyModelMerged.Unit = tempEfficiencyModelWS.Unit;
                        tempEfficiencyModelMerged.Import_Tag = tempEfficiencyModelWS.Import_Tag;
                        tempEfficiencyModelMerged.IsSelected = false;
                        tempEfficiencyModelMerged.IsInsert = true;
                        tempEfficiencyModelMerged.Items = tempEfficiencyModelWS.Items;
                    }
                    else
                    {
                        bool equalData = tempEfficiencyModelWS.Unit == tempEfficiencyModelDB.Unit
                            && tempEfficiencyModelWS.IsItemCollectionEqual(tempEfficiencyModelDB.Items);

                        tempEfficiencyModelMerged.Visualname = tempEfficiencyModelWS.Visualname;
                        // Normalisation comes from the database for existing models, so a
                        // workspace change to it alone is not written.
                        tempEfficiencyModelMerged.Normalisation = tempEfficiencyModelDB.Normalisation;
                        tempEfficiencyModelMerged.Unit = tempEfficiencyModelWS.Unit;
                        tempEfficiencyModelMerged.Import_Tag = tempEfficiencyModelWS.Import_Tag;
                        tempEfficiencyModelMerged.ID = tempEfficiencyModelDB.ID;
                        if (equalData)
                        {
                            //Dicts are equal, so use data
                            tempEfficiencyModelMerged.Items = tempEfficiencyModelWS.Items;
                            tempEfficiencyModelMerged.IsSelected = true;
                            tempEfficiencyModelMerged.IsUpdate = false;
                        }
                        else
                        {
                            //Dicts are not equal, so merge them an update data
                            mergeEfficiencyItems(ref tempEfficiencyModelMerged.Items, ref tempEfficiencyModelDB.Items, ref tempEfficiencyModelWS.Items, tempEfficiencyModelDB.ID);
                            tempEfficiencyModelMerged.IsSelected = true;
                            tempEfficiencyModelMerged.IsUpdate = true;
                        }
                    }
                    // Add throws when two workspace models share an Import_Tag; the catch then
                    // returns false.
                    oParameter.EfficienyClassesMerged.Add(tempEfficiencyModelMerged.Import_Tag, tempEfficiencyModelMerged);
                }


                foreach (KeyValuePair<string, EfficiencyEntry> item in oParameter.EfficienyClassesMerged)
                {
                    oParameter.EfficienyClassesDB.Remove(item.Key);
                    oParameter.EfficienyClassesWorkspace.Remove(item.Key);
                }


                if (oParameter.EfficienyClassesDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EfficiencyEntry> kvpEntry in oParameter.EfficienyClassesDB)
                    {
                        EfficiencyEntry tempEfficiencyModelEntry = kvpEntry.Value;
                        tempEfficiencyModelEntry.IsDeleted = true;
                        tempEfficiencyModelEntry.IsSelected = true;
                        // Leftover database models are keyed by Reference, unlike the Import_Tag
                        // keys used above, so the two key forms share one dictionary.
                        oParameter.EfficienyClassesMerged.Add(tempEfficiencyModelEntry.Reference, tempEfficiencyModelEntry);
                    }

                    oParameter.EfficienyClassesDB.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Merges one variable's state names by key into DicMerged keyed by Import_Tag. Unlike the
        /// sibling helpers it does not clear DicMerged first, so entries are added to whatever the
        /// merged collection already holds. Merged keys are removed from DicDB and DicWS, and
        /// leftovers in DicDB are flagged IsDeleted and IsSelected.
        /// </summary>
        private bool mergeStateName(ref Dictionary<string, StateNameEntry> DicMerged, ref Dictionary<string, StateNameEntry> DicDB, ref Dictionary<string, StateNameEntry> DicWS)
        {
            try
            {
                foreach (KeyValuePair<string, StateNameEntry> kvpEntryWS in DicWS)
                {
                    StateNameEntry entryDB = new StateNameEntry();
                    StateNameEntry entryWS = kvpEntryWS.Value;
                    StateNameEntry entryMerged = new StateNameEntry();

                    if (!DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.RemaName = entryWS.RemaName;
                        entryMerged.StateText = entryWS.StateText;
                        entryMerged.StateValue = entryWS.StateValue;
                        entryMerged.ColorR = entryWS.ColorR;
                        entryMerged.ColorG = entryWS.ColorG;
                        entryMerged.ColorB = entryWS.ColorB;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        if (entryDB == null)
                        {
                            entryDB = new StateNameEntry();
                        }
                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        // All seven fields must match for the database state name to be kept
                        // unchanged.
                        if (entryWS.RemaName == entryDB.RemaName
                            && entryWS.StateValue == entryDB.StateValue
                            && entryWS.StateText == entryDB.StateText
                            && entryWS.Import_Tag == entryDB.Import_Tag
                            && entryWS.ColorR == entryDB.ColorR
                            && entryWS.ColorG == entryDB.ColorG
                            && entryWS.ColorB == entryDB.ColorB)
                        {
                            entryMerged.VariableID = entryDB.VariableID;
                            entryMerged.RemaName = entryDB.RemaName;
                            entryMerged.StateValue = entryDB.StateValue;
                            entryMerged.StateText = entryDB.StateText;
                            entryMerged.ColorR = entryDB.ColorR;
                            entryMerged.ColorG = entryDB.ColorG;
                            entryMerged.ColorB = entryDB.ColorB;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = true;
                        }
                        else
                        {
                            entryMerged.VariableID = entryDB.VariableID;
                            entryMerged.RemaName = entryWS.RemaName;
                            entryMerged.StateValue = entryWS.StateValue;
                            entryMerged.StateText = entryWS.StateText;
                            entryMerged.ColorR = entryWS.ColorR;
                            entryMerged.ColorG = entryWS.ColorG;
                            entryMerged.ColorB = entryWS.ColorB;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;
                        }
                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                }

                // Removal uses the merged keys, which are Import_Tag values, so the sources lose
                // entries only where their keys equal those tags.
                foreach (KeyValuePair<string, StateNameEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                if (DicDB.Count > 0)
                {
                    foreach (KeyValuePair<string, StateNameEntry> kvpEntry in DicDB)
                    {
                        StateNameEntry tempStateNameEntry = kvpEntry.Value;
                        tempStateNameEntry.IsDeleted = true;
                        tempStateNameEntry.IsSelected = true;
                        DicMerged.Add(tempStateNameEntry.Import_Tag, tempStateNameEntry);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Merges one archive's variable links. Existing links are always flagged IsUpdate and keep
        /// the database Archive_ID, Variable_ID and Commpression; new links become unselected
        /// inserts; links only in the database become delete-flagged entries.
        /// </summary>
        private bool mergeArchiveVariables(ref Dictionary<string, ArchiveVariableEntry> DicMerged, ref Dictionary<string, ArchiveVariableEntry> DicDB, ref Dictionary<string, ArchiveVariableEntry> DicWS)
        {
            try
            {
                // Cleared first, so a repeat call for the same archive rebuilds the links instead
                // of adding duplicates.
                DicMerged.Clear();
                foreach (KeyValuePair<string, ArchiveVariableEntry> kvpEntryWS in DicWS)
                {
                    ArchiveVariableEntry entryDB = new ArchiveVariableEntry();
                    ArchiveVariableEntry entryWS = kvpEntryWS.Value;
                    ArchiveVariableEntry entryMerged = new ArchiveVariableEntry();

                    if (!DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                        entryMerged.Commpression = entryWS.Commpression;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.VarPvID = entryWS.VarPvID;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        if (entryDB == null)
                        {
                            entryDB = new ArchiveVariableEntry();
                        }
                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Archive_ID = entryDB.Archive_ID;
                        entryMerged.Variable_ID = entryDB.Variable_ID;
                        entryMerged.Commpression = entryDB.Commpression;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.VarPvID = entryWS.VarPvID;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                        entryMerged.IsSelected = true;
                        entryMerged.IsUpdate = true;
                        //UPDATE
                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                }

                foreach (KeyValuePair<string, ArchiveVariableEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                if (DicDB.Count > 0)
                {
                    foreach (KeyValuePair<string, ArchiveVariableEntry> kvpEntry in DicDB)
                    {
                        ArchiveVariableEntry tempArchiveVariableEntry = kvpEntry.Value;
                        tempArchiveVariableEntry.IsDeleted = true;
                        tempArchiveVariableEntry.IsSelected = true;
                        DicMerged.Add(tempArchiveVariableEntry.Import_Tag, tempArchiveVariableEntry);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Merges a project's equipment shifts. Merged entries are keyed by Shift, while the
        /// database lookup uses the workspace key; the trimming loop removes by Shift, so it trims
        /// the sources only when they are keyed by Shift as well. Existing shifts keep their
        /// database IDs and are flagged IsUpdate.
        /// </summary>
        private bool mergeEquipmentShift(ref Dictionary<string, EquipmentShiftEntry> DicMerged, ref Dictionary<string, EquipmentShiftEntry> DicDB, ref Dictionary<string, EquipmentShiftEntry> DicWS)
        {
            try
            {
                DicMerged.Clear();
                foreach (KeyValuePair<string, EquipmentShiftEntry> kvpEntryWS in DicWS)
                {
                    EquipmentShiftEntry entryDB = new EquipmentShiftEntry();
                    EquipmentShiftEntry entryWS = kvpEntryWS.Value;
                    EquipmentShiftEntry entryMerged = new EquipmentShiftEntry();

                    if (!DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.Project_ID = entryWS.Project_ID;
                        entryMerged.Equipment_ID = entryWS.Equipment_ID;
                        entryMerged.Shift = entryWS.Shift;
                        entryMerged.PfsGrEqGuid = entryWS.PfsGrEqGuid;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        if (entryDB == null)
                        {
                            entryDB = new EquipmentShiftEntry();
                        }
                    }
                    else
                    {
                        entryMerged.Project_ID = entryDB.Project_ID;
                        entryMerged.Equipment_ID = entryDB.Equipment_ID;
                        entryMerged.Shift = entryDB.Shift;
                        entryMerged.PfsGrEqGuid = entryWS.PfsGrEqGuid;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.Import_Tag = entryDB.Import_Tag;
                        entryMerged.IsSelected = true;
                        entryMerged.IsUpdate = true;
                        //UPDATE
                    }
                    // Add throws when two workspace shifts carry the same Shift value; the catch
                    // then returns false with DicMerged partly filled.
                    DicMerged.Add(entryMerged.Shift, entryMerged);
                }

                foreach (KeyValuePair<string, EquipmentShiftEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                if (DicDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EquipmentShiftEntry> kvpEntry in DicDB)
                    {
                        EquipmentShiftEntry tempEquipmentShiftEntry = kvpEntry.Value;
                        tempEquipmentShiftEntry.IsDeleted = true;
                        tempEquipmentShiftEntry.IsSelected = true;
                        DicMerged.Add(tempEquipmentShiftEntry.Shift, tempEquipmentShiftEntry);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Merges a diagram's objects keyed by their integer SankeyHash and stamps each merged
        /// object with the diagram's database ID. New objects are selected inserts, unchanged ones
        /// are unselected, changed ones keep their database ID and are selected updates, and
        /// objects left only in the database are flagged for deletion.
        /// </summary>
        private bool mergeSankeyObjects(ref Dictionary<int, SankeyObject> DicMerged, ref Dictionary<int, SankeyObject> DicDB, ref Dictionary<int, SankeyObject> DicWS, int SankeyDiagramDBID)
        {
            try
            {
                DicMerged.Clear();
                foreach (KeyValuePair<int, SankeyObject> kvpEntryWS in DicWS)
                {
                    SankeyObject entryDB = new SankeyObject();
                    SankeyObject entryWS = kvpEntryWS.Value;
                    SankeyObject entryMerged = new SankeyObject();

                    if (!DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        //case neuer Eintrag
                        entryMerged.DBDiagrammID = SankeyDiagramDBID;
                        entryMerged.SankeyHash = entryWS.SankeyHash;
                        entryMerged.Name = entryWS.Name;
                        entryMerged.ColorR = entryWS.ColorR;
                        entryMerged.ColorG = entryWS.ColorG;
                        entryMerged.ColorB = entryWS.ColorB;
                        entryMerged.HorizontalIndex = entryWS.HorizontalIndex;
                        entryMerged.VerticalIndex = entryWS.VerticalIndex;
                        entryMerged.IsStartElement = entryWS.IsStartElement;
                        entryMerged.IsEndElement = entryWS.IsEndElement;
                        // Import_Tag is the hash in text form, e.g. SankeyHash 12345 gives
                        // "12345".
                        entryMerged.Import_Tag = entryWS.SankeyHash.ToString();
                        entryMerged.IsSelected = true;
                        entryMerged.IsInsert = true;
                    }
                    else
                    {
                        if (entryWS.Name == entryDB.Name
                            && entryWS.ColorR == entryDB.ColorR
                            && entryWS.ColorG == entryDB.ColorG
                            && entryWS.ColorB == entryDB.ColorB
                            && entryWS.HorizontalIndex == entryDB.HorizontalIndex
                            && entryWS.VerticalIndex == entryDB.VerticalIndex
                            && entryWS.IsStartElement == entryDB.IsStartElement
                            && entryWS.IsEndElement == entryDB.IsEndElement)
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.DBDiagrammID = SankeyDiagramDBID;
                            entryMerged.SankeyHash = entryWS.SankeyHash;
                            entryMerged.Name = entryWS.Name;
                            entryMerged.ColorR = entryWS.ColorR;
                            entryMerged.ColorG = entryWS.ColorG;
                            entryMerged.ColorB = entryWS.ColorB;
                            entryMerged.HorizontalIndex = entryWS.HorizontalIndex;
                            entryMerged.VerticalIndex = entryWS.VerticalIndex;
                            entryMerged.IsStartElement = entryWS.IsStartElement;
                            entryMerged.IsEndElement = entryWS.IsEndElement;
                            entryMerged.Import_Tag = entryWS.SankeyHash.ToString();
                            entryMerged.IsSelected = false;
                            entryMerged.IsUpdate = false;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            entryMerged.DBDiagrammID = SankeyDiagramDBID;
                            entryMerged.SankeyHash = entryWS.SankeyHash;
                            entryMerged.Name = entryWS.Name;
                            entryMerged.ColorR = entryWS.ColorR;
                            entryMerged.ColorG = entryWS.ColorG;
                            entryMerged.ColorB = entryWS.ColorB;
                            entryMerged.HorizontalIndex = entryWS.HorizontalIndex;
                            entryMerged.VerticalIndex = entryWS.VerticalIndex;
                            entryMerged.IsStartElement = entryWS.IsStartElement;
                            entryMerged.IsEndElement = entryWS.IsEndElement;
                            entryMerged.Import_Tag = entryWS.SankeyHash.ToString();
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;
                            //UPDATE
                        }
                    }
                    DicMerged.Add(entryMerged.SankeyHash, entryMerged);
                }

                foreach (KeyValuePair<int, SankeyObject> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                if (DicDB.Count > 0)
                {
                    foreach (KeyValuePair<int, SankeyObject> kvpEntry in DicDB)
                    {
                        SankeyObject tempSankeyObject = kvpEntry.Value;
                        tempSankeyObject.IsDeleted = true;
                        tempSankeyObject.IsSelected = true;
                        DicMerged.Add(tempSankeyObject.SankeyHash, tempSankeyObject);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Replaces the merged variable list with every workspace variable, each flagged as a
        /// selected insert, without comparing against database variables.
        /// </summary>
        private bool mergeSankeyVariables(ref List<SankeyVariable> ListMerged, ref List<SankeyVariable> ListWS)
        {
            try
            {
                ListMerged.Clear();
                foreach (SankeyVariable entryWS in ListWS)
                {
                    SankeyVariable entryMerged = new SankeyVariable();
                    // The object from new SankeyVariable() is discarded by this assignment, so the
                    // flags below are set on entryMerged as taken from entryWS.
                    entryMerged = entryWS;
                    entryMerged.IsInsert = true;
                    entryMerged.IsSelected = true;
                    ListMerged.Add(entryMerged);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Merges one model's items. Every merged item gets efficiencyItemID as its ID, which
        /// mergeEfficiencyClasses passes as the model's database ID. New items are unselected
        /// inserts, changed items selected updates and unchanged items unselected; items present
        /// only in the database are not carried over.
        /// </summary>
        private bool mergeEfficiencyItems(ref Dictionary<string, EfficiencyItem> dicMerged, ref Dictionary<string, EfficiencyItem> dicDataBase, ref Dictionary<string, EfficiencyItem> dicWorkspace, int efficiencyItemID)
        {
            try
            {
                dicMerged.Clear();
                foreach (KeyValuePair<string, EfficiencyItem> kvpEntryWS in dicWorkspace)
                {
                    EfficiencyItem entryDB = new EfficiencyItem();
                    EfficiencyItem entryWS = kvpEntryWS.Value;
                    EfficiencyItem entryMerged = new EfficiencyItem();

                    if (!dicDataBase.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        entryMerged.ID = efficiencyItemID;
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.From = entryWS.From;
                        entryMerged.To = entryWS.To;
                        entryMerged.ColorR = entryWS.ColorR;
                        entryMerged.ColorG = entryWS.ColorG;
                        entryMerged.ColorB = entryWS.ColorB;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;
                    }
                    else
                    {
                        // Visual name, range limits and colour channels all have to match for an
                        // item to count as unchanged.
                        bool equalData = true;
                        equalData = equalData && entryWS.Visualname == entryDB.Visualname;
                        equalData = equalData && entryWS.From == entryDB.From;
                        equalData = equalData && entryWS.To == entryDB.To;
                        equalData = equalData && entryWS.ColorR == entryDB.ColorR;
                        equalData = equalData && entryWS.ColorG == entryDB.ColorG;
                        equalData = equalData && entryWS.ColorB == entryDB.ColorB;

                        entryMerged.ID = efficiencyItemID;
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.From = entryWS.From;
                        entryMerged.To = entryWS.To;
                        entryMerged.ColorR = entryWS.ColorR;
                        entryMerged.ColorG = entryWS.ColorG;
                        entryMerged.ColorB = entryWS.ColorB;
                        entryMerged.Import_Tag = entryWS.Import_Tag;

                        if (!equalData)
                        {
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;
                        }
                        else
                        {
                            entryMerged.IsSelected = false;
                            entryMerged.IsUpdate = false;
                        }
                    }
                    dicMerged.Add(entryMerged.Import_Tag, entryMerged);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region Load Data From Workspace

        /// <summary>
        /// Hands the global project to the workspace collector and then loads event classes, event
        /// groups, users and equipments. Without a workspace, or without a global project found by
        /// CheckGlobalProject, it does nothing and still returns true, leaving those Workspace
        /// dictionaries as they were.
        /// </summary>
        public bool LoadDataFromWorkspace_PartOne()
        {
            try
            {
                if (this.zWorkspace != null && this.globalProject != null)
                {
                    this.workspaceCollector.SetWorkspaceAndGlobalProject(this.globalProject);
                    loadEventClassesFromWorkspace();
                    loadEventGroupsFromWorkspace();
                    loadUsersFromWorkspace();
                    loadEquipmentsFromWorkspace();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Errors here go only to Debug output, unlike the loaders that report through
        /// ErrorMessage.
        /// </summary>
        public bool LoadProjectsFromWorkspace()
        {
            try
            {
                Parameter_Projects oParameter = (Parameter_Projects)parametersWizard[(int)TabPage.Projects];
                oParameter.ProjectsWorkspace.Clear();
                // The workspace collector decides which projects it returns; this method just
                // replaces the holder's dictionary with the result.
                oParameter.ProjectsWorkspace = workspaceCollector.GetProjectEntries();

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR LoadProjectsFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        public bool LoadVariablesFromWorkspace()
        {
            try
            {
                Parameter_Variables oParameter = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                oParameter.VariablesWorkspace.Clear();
                // mergeVariables later consumes this dictionary, so it has to be reloaded before
                // another merge.
                oParameter.VariablesWorkspace = workspaceCollector.GetVariableEntries();

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        public bool LoadArchivesFromWorkspace()
        {
            try
            {
                Parameter_Archives oParameter = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                oParameter.ArchivesWorkspace.Clear();
                // mergeArchives later consumes this dictionary, so it has to be reloaded before
                // another merge.
                oParameter.ArchivesWorkspace = workspaceCollector.GetArchiveEntries();

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR LoadArchiveFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Reads the workspace diagrams and then lets the Sankey holder search ArchivesMerged and
        /// VariablesMerged, so it gives useful results only after MergeData has filled those, and
        /// it has to run before ExportData, whose insert passes read IsSankey on archives and
        /// variables.
        /// </summary>
        public bool LoadSankeysFromWorkspace()
        {
            try
            {
                Parameter_Sankeys oParameterSankey = (Parameter_Sankeys)parametersWizard[(int)TabPage.Sankeys];
                Parameter_Archives oParaArchives = (Parameter_Archives)parametersWizard[(int)TabPage.Archives];
                Parameter_Variables oParameterVariables = (Parameter_Variables)parametersWizard[(int)TabPage.Variables];
                oParameterSankey.SankeysWorkspace.Clear();
                oParameterSankey.SankeysWorkspace = workspaceCollector.GetSankeyDiagram();
                oParameterSankey.FindArchivAndVariableForInsert(oParaArchives.ArchivesMerged, oParameterVariables.VariablesMerged);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR LoadArchiveFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// mergeEfficiencyClasses later consumes this dictionary, so it has to be reloaded before
        /// another merge.
        /// </summary>
        public bool LoadEfficiencyClassesFromWorkspace()
        {
            try
            {
                Parameter_EfficiencyClasses oParameter = (Parameter_EfficiencyClasses)parametersWizard[(int)TabPage.Efficiency];
                oParameter.EfficienyClassesWorkspace.Clear();
                oParameter.EfficienyClassesWorkspace = workspaceCollector.GetEfficiencyEntries();

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Called only from LoadDataFromWorkspace_PartOne, after the collector has received the
        /// global project.
        /// </summary>
        private bool loadEventClassesFromWorkspace()
        {
            try
            {
                Parameter_EventClasses oParameter = (Parameter_EventClasses)parametersWizard[(int)TabPage.EventClasses];
                oParameter.EventClassesWorkspace.Clear();
                oParameter.EventClassesWorkspace = workspaceCollector.GetEventClassEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        private bool loadEventGroupsFromWorkspace()
        {
            try
            {
                Parameter_EventGroups oParameter = (Parameter_EventGroups)parametersWizard[(int)TabPage.EventGroups];
                oParameter.EventGroupsWorkspace.Clear();
                oParameter.EventGroupsWorkspace = workspaceCollector.GetEventGroupEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        private bool loadUsersFromWorkspace()
        {
            try
            {
                Parameter_Users oParameter = (Parameter_Users)parametersWizard[(int)TabPage.Users];
                oParameter.UsersWorkspace.Clear();
                oParameter.UsersWorkspace = workspaceCollector.GetUserEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Loaded last in part one; mergeEquipments later pairs these entries with the database
        /// ones by key.
        /// </summary>
        private bool loadEquipmentsFromWorkspace()
        {
            try
            {
                Parameter_Equipments oParameter = (Parameter_Equipments)parametersWizard[(int)TabPage.Equipment];
                oParameter.EquipmentsWorkspace.Clear();
                oParameter.EquipmentsWorkspace = workspaceCollector.GetEquipmentEntries();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        #endregion
    }
}
