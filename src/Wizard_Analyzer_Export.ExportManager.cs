/*
 * Coordinates an export between the open workspace and the Analyzer database. Settings and
 * per-object data live in an array of parameter objects indexed by WizardExportParameter, and each
 * accessor casts its slot back to the concrete type. The public methods follow one flow:
 * connection setup and checks, database loads and workspace loads in numbered parts, a merge, then
 * an export that writes inserts and, unless insert-only, updates and deletes while reporting to a
 * list box and progress bar. The workspace loads depend on the global project found by
 * CheckGlobalProject and do nothing while it is unset. Many public steps catch exceptions, print
 * them to the debug output and report failure as false.
 */
#region .NET
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
#endregion

#region Zenon8
using zenOn;
using System.Runtime.InteropServices;
#endregion

namespace WorkspaceAddin
{
	public partial class Wizard_Analyzer_Export : System.Windows.Forms.Form
	{

        #region -- Management ---
        private partial class ExportManager
        {
            #region --- Properties ---
            public System.Guid GlobalProjectGuid { get; set; }

            /// <summary>
            /// Holds one parameter object per wizard page. Slot i must hold the type that the
            /// accessors expect for the enum value numbered i; for example, the Settings accessors
            /// cast index (int)WizardExportParameter.Settings to Parameter_SettingPage. A mismatch
            /// throws InvalidCastException.
            /// </summary>
            private Parameter[] parametersWizard;
            private SQLCollector sqlCollector;
            private WorkspaceCollector workspaceCollector;

            private zenOn.IZenWorkspace zWorkspace;
            /// <summary>
            /// Set by CheckGlobalProject and left null when no global project exists. A null value
            /// makes every LoadDataFromWorkspace part skip its work and still return true.
            /// </summary>
            private zenOn.IProject globalProject;

            /// <summary>
            /// Remembered from SetConnectionString so that SaveUserSettings can store it with the
            /// connection fields.
            /// </summary>
            private bool isWindows;
            private bool setAllProjectActive;
            /// <summary>
            /// Both flags start true. MergeData overwrites both, and ExportData overwrites the
            /// insert flag. They are kept apart from the copies held by the settings page.
            /// </summary>
            private bool isDBDataSelected = true;
            private bool isOnlyInsertAllowed = true;

            /// <summary>
            /// Zeroed at the start of ExportData and read for its summary line.
            /// </summary>
            private int countInserts;
            private int countUpdates;
            private int countRemoves;
            private int countErrors;

            /// <summary>
            /// Emptied at the end of each MergeData that completes without an exception.
            /// </summary>
            private List<string> listOfChangedProjects = new List<string>();
            /// <summary>
            /// MergeData hands out this same list instance as its result, so later changes to it
            /// are visible to the caller.
            /// </summary>
            public List<string[]> ListOfRenamedObjects = new List<string[]>();
            #endregion

            #region --- Init ---
            public ExportManager(zenOn.IZenWorkspace CurrentWorkspace)
            {
                // A failure here is only printed. Fields that would have been assigned after the
                // failing step stay null, and the first call that uses one of them throws.
                try
                {
                    zWorkspace = CurrentWorkspace;
                    // The strings are page names. The order of the entries is what the
                    // enum-indexed accessors rely on.
                    parametersWizard = new Parameter[8]
                                        { new Parameter_SettingPage("Settings")
                                        , new Parameter_Equipments("Equipments")
                                        , new Parameter_EventClasses("EvenClasses")
                                        , new Parameter_EventGroups("EventGroups")
                                        , new Parameter_Users("Users")
                                        , new Parameter_Projects("Projects")
                                        , new Parameter_Archives("Archives")
                                        , new Parameter_Variables("Variables") };

                    sqlCollector = new SQLCollector();
                    workspaceCollector = new WorkspaceCollector();
                }
                catch (Exception ex) 
                {
                    // The exception message and source go to the debug output only, so the caller
                    // gets a constructed object with no sign of the failure.
                    Debug.Print("ERROR ExportManager: " + ex.Message + " " + ex.Source);
                }            
            }
            #endregion

            #region --- Get Parameter in Settings Page ---
            /// <summary>
            /// The settings accessors read and write straight through to the settings page object
            /// and keep no copy in this class.
            /// </summary>
            public bool GetSettingDBDataSelected
            {
                get
                {   
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.IsDBDataSelected;
                }
                set 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    paramSet.IsDBDataSelected = value;
                }
            }
            public bool GetSettingOnlyInsertAllowed
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.IsOnlyInsertAllowed;
                }
                set 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    paramSet.IsOnlyInsertAllowed = value;
                }
            }

            public bool GetSettingAllProjectInWorkspace
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.IsAllProjectInWorkspace;
                }
                set 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    paramSet.IsAllProjectInWorkspace = value;
                }
            }
            /// <summary>
            /// Read-only here. The page's value is written by SaveUserSettings from the flag last
            /// given to SetConnectionString.
            /// </summary>
            public bool GetSettingIsWindows
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.IsWindows;
                }
            }
            public string GetSettingDBName
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.DBName;
                }
            }
            public string GetSettingDBHost
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.DBHost;
                }
            }
            public string GetSettingDBInstance
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.DBInstanze;
                }
            }
            public string GetSettingDBUser
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.DBUserID;
                }
            }
            /// <summary>
            /// After SaveUserSettings runs with IsRememberPassword false, this returns an empty
            /// string.
            /// </summary>
            public string GetSettingDBPassword
            {
                get 
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)this.parametersWizard[(int)WizardExportParameter.Settings];
                    return paramSet.DBPassword;
                }
            }
            #endregion

            #region --- Get Parameter in Object Pages ---
            /// <summary>
            /// Each GetMerged accessor returns the page's live merged dictionary, not a copy, so
            /// edits made by the caller change the page's merged state.
            /// </summary>
            public Dictionary<string, EquipmentEntry> GetMergedEquipments()
            {
                Parameter_Equipments paramEqui = (Parameter_Equipments)this.parametersWizard[(int)WizardExportParameter.Equipments];
                return paramEqui.EquipmentsMerged;
            }
            public Dictionary<string, EventClassEntry> GetMergedEventClasses()
            {
                Parameter_EventClasses paramEventClasses = (Parameter_EventClasses)this.parametersWizard[(int)WizardExportParameter.EventClasses];
                return paramEventClasses.EventClassesMerged;
            }
            public Dictionary<string, EventGroupEntry> GetMergedEventGroups()
            {
                Parameter_EventGroups paramEventGroup = (Parameter_EventGroups)this.parametersWizard[(int)WizardExportParameter.EventGroups];
                return paramEventGroup.EventGroupsMerged;
            }
            public Dictionary<string, UserEntry> GetMergedUsers()
            {
                Parameter_Users paramUser = (Parameter_Users)this.parametersWizard[(int)WizardExportParameter.Users];
                return paramUser.UsersMerged;
            }
            public Dictionary<string, ProjectEntry> GetMergedProjects()
            {
                Parameter_Projects paramProjects = (Parameter_Projects)this.parametersWizard[(int)WizardExportParameter.Projects];
                return paramProjects.ProjectsMerged;
            }
            public Dictionary<string, ArchiveEntry> GetMergedArchives()
            {
                Parameter_Archives paramArchive = (Parameter_Archives)this.parametersWizard[(int)WizardExportParameter.Archives];
                return paramArchive.ArchivesMerged;
            }
            public Dictionary<string, VariableEntry> GetMergedVariables()
            {
                Parameter_Variables paramVariables = (Parameter_Variables)this.parametersWizard[(int)WizardExportParameter.Variables];
                return paramVariables.VariablesMerged;
            }
            #endregion

            #region   ---------------------------------------- (void) SetConnectionString ----------------------------------------
            /// <summary>
            /// Joins host and instance into one data source. For example, host "srv" and instance
            /// "INST1" give srv\INST1; an empty instance leaves a trailing backslash.
            /// </summary>
            public void SetConnectionString(string DBUser, string DBPassword, string DBName, string DBHost, string DBInstance, bool IsWindows)
            {
                this.sqlCollector.UserID = DBUser;
                this.sqlCollector.Password = DBPassword;
                this.sqlCollector.InitialCatalog = DBName;
                this.sqlCollector.DataSource = DBHost + "\\" + DBInstance;
                this.isWindows = IsWindows;

                // Called last so the collector builds its connection string from the fields that
                // were just set.
                this.sqlCollector.SetConnectionString(IsWindows);
            }
            #endregion

            #region   ---------------------------------------- (bool) SaveUserSettings ----------------------------------------
            /// <summary>
            /// Copies the collector's current connection fields and the given flags into the
            /// settings page and returns true. An exception returns false and may leave the page
            /// partly updated.
            /// </summary>
            public bool SaveUserSettings(bool IsRememberPassword, bool _setAllProjectActive, bool _isDBDataSelected, bool _isOnlyInsertAllowed)
            {
                try
                {
                    Parameter_SettingPage paramSet = (Parameter_SettingPage)parametersWizard[(int)WizardExportParameter.Settings];
                    paramSet.DBUserID = sqlCollector.UserID;
                    // The password is kept only when the user asked to remember it; otherwise an
                    // empty string is stored.
                    paramSet.DBPassword = IsRememberPassword ? sqlCollector.Password : string.Empty;
                    paramSet.DBName = sqlCollector.InitialCatalog;
                    // Reverses the join in SetConnectionString: srv\INST1 splits into host "srv"
                    // and instance "INST1". With no backslash, both fields are cleared, and only
                    // the first two parts of a split are kept. A null DataSource throws here and
                    // yields false.
                    if (sqlCollector.DataSource.Contains("\\"))
                    {
                        string[] sa = sqlCollector.DataSource.Split('\\');
                        paramSet.DBHost = sa[0];
                        paramSet.DBInstanze = sa[1];
                    }
                    else
                    {
                        paramSet.DBHost = string.Empty;
                        paramSet.DBInstanze = string.Empty;
                    }
                    
                    paramSet.IsWindows = isWindows;
                    paramSet.IsAllProjectInWorkspace = _setAllProjectActive;
                    paramSet.IsDBDataSelected = _isDBDataSelected;
                    paramSet.IsOnlyInsertAllowed = _isOnlyInsertAllowed;

                    return true;
                }
                catch { return false; }
            }
            #endregion

            #region   ---------------------------------------- (int) CheckConnection ----------------------------------------
            public int CheckConnection()
            {
                return sqlCollector.GetConnection();
            }
            #endregion

            #region   ---------------------------------------- (int) CheckGlobalProject ----------------------------------------
            public int CheckGlobalProject()
            {
                bool isGuid = false;

                // Reads the project list from the workspace's parent. The loop keeps the first
                // project flagged global and stops there.
                zenOn.IProjects projects = zWorkspace.Parent.Projects();
                this.globalProject = null;
                int resulte = 0;

                for (int i = 0; i < projects.Count; i++)
                {
                    if (projects.Item(i).IsGlobal)
                    {
                        this.globalProject = projects.Item(i);
                        isGuid = true;
                        break;
                    }
                }

                // The collector is queried even without a global project, passing an empty string
                // instead of a GUID, so its answer can decide between the two codes below.
                if (this.globalProject == null)
                {
                    resulte = sqlCollector.GetGlobalInformation(string.Empty);
                }
                else
                {
                    resulte = sqlCollector.GetGlobalInformation(this.globalProject.Guid);
                }

                // Without a global project, a collector result of 0 maps to -4 and any other
                // result maps to -3. With a global project, the collector's result is returned
                // unchanged.
                if (!isGuid)
                {
                    if (resulte == 0) return -4;
                    return -3;
                }

                return resulte;
            }
            #endregion

            #region   ---------------------------------------- (void) CloseDBConnection ----------------------------------------
            public void CloseDBConnection()
            {
                sqlCollector.CloseConnection();
            }
            #endregion

            #region   ---------------------------------------- (bool) LoadDataFromDB_PartOne ----------------------------------------
            /// <summary>
            /// All four &amp;= steps run even after one fails, because &amp; does not
            /// short-circuit. The projects load is also called, but its outcome is not part of the
            /// returned value.
            /// </summary>
            public bool LoadDataFromDB_PartOne()
            {
                try
                {
                    bool r = true;
                    r &= loadEquipmentsFromDB();
                    r &= loadEventClassesFromDB();
                    r &= loadEventGroupsFromDB();
                    r &= loadUsersFromDB();
                    loadProjectsFromDB();

                    return r;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromDB_PartOne: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            #endregion

            #region   ---------------------------------------- (bool) LoadDataFromDB_PartTwo ----------------------------------------
            /// <summary>
            /// Returns true unless one of the two loads throws. Whatever those loads report is not
            /// checked here.
            /// </summary>
            public bool LoadDataFromDB_PartTwo()
            {
                try
                {
                    loadVariablesFromDB();
                    loadArchivesFromDB();

                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromDB_PartTwo: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            #endregion

            #region   ---------------------------------------- (bool) LoadDataFromWorkspace ----------------------------------------
            /// <summary>
            /// Stores the all-projects flag, hands the workspace, global project and flag to the
            /// collector, then loads four object kinds. Without a workspace or global project it
            /// skips everything and still returns true.
            /// </summary>
            public bool LoadDataFromWorkspace_PartOne(bool AllProjectActive)
            {
                try
                {
                    if ((this.zWorkspace != null) && (this.globalProject != null))
                    {
                        this.setAllProjectActive = AllProjectActive;
                        this.workspaceCollector.SetWorkspaceAndGlobalProject(this.zWorkspace, this.globalProject, AllProjectActive);

                        loadEventClassesFromWorkspace();
                        loadEventGroupsFromWorkspace();
                        loadUsersFromWorkspace();
                        loadEquipmentsFromWorkspace();
                    }    
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromWorkspace_PartOne: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Parts two to four each load one more object kind under the same guard. Only part one
            /// passes the workspace and global project to the collector.
            /// </summary>
            public bool LoadDataFromWorkspace_PartTwo()
            {
                try
                {
                    if ((this.zWorkspace != null) && (this.globalProject != null))
                    {
                        loadProjectsFromWorkspace();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromWorkspace_PartTwo: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            public bool LoadDataFromWorkspace_PartThree()
            {
                try
                {
                    if ((this.zWorkspace != null) && (this.globalProject != null))
                    {
                        loadVariableFromWorkspace();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromWorkspace_PartThree: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            public bool LoadDataFromWorkspace_PartFour()
            {
                try
                {
                    if ((this.zWorkspace != null) && (this.globalProject != null))
                    {
                        loadArchiveFromWorkspace();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR LoadDataFromWorkspace_PartFour: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            #endregion

            #region   ---------------------------------------- (void) MergeData ----------------------------------------
            /// <summary>
            /// Runs all seven merges in order even if one fails, and sets Result to their combined
            /// success. The renamed-objects list is returned by reference. On an exception, Result
            /// is false and a new empty list is returned instead.
            /// </summary>
            public void MergeData(out List<string[]> resultInformation, out bool Result, bool _IsDBDataSelected, bool _IsOnlyInserAllowed)
            {
                try
                {
                    bool r = true;

                    this.isDBDataSelected = _IsDBDataSelected;
                    this.isOnlyInsertAllowed = _IsOnlyInserAllowed;

                    r &= mergeEquipments();
                    r &= mergeEventClasses();
                    r &= mergeEventGroups();
                    r &= mergeUsers();
                    r &= mergeProjects();
                    r &= mergeVariables();
                    r &= mergeArchives();

                    Result = r;
                    resultInformation = ListOfRenamedObjects;
                    // Cleared only when every merge call returned normally. The exception path
                    // leaves the list as it was.
                    listOfChangedProjects.Clear();
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR MergeData: " + ex.Message + " " + ex.Source);
                    Result = false;
                    resultInformation = new List<string[]>();
                }
            }
            #endregion

            #region   ---------------------------------------- (void) UpdateFollowArchiv ----------------------------------------
            /// <summary>
            /// Passes the selection state of an archive on to every archive that follows it,
            /// directly or through other archives, by walking the merged archive page.
            /// </summary>
            public void UpdateFollowArchiv(ArchiveEntry Archive, bool IsSelectedMainArchive)
            {
                Parameter_Archives paramArchive = ((Parameter_Archives)this.parametersWizard[(int)WizardExportParameter.Archives]);
                recursiveGetFollowArchive(ref paramArchive, Archive.ArchiveShortName, IsSelectedMainArchive);
            }
            #endregion

            #region   ---------------------------------------- (List) CheckRenamings ----------------------------------------
            public List<string> CheckRenamings()
            {
                List<string> changeList = new List<string>();
                return changeList;
            }
            #endregion

            #region   ---------------------------------------- (bool) ExportData ----------------------------------------
            /// <summary>
            /// In insert-only mode, runs only the inserts with a bar maximum of 70 and VisualName
            /// forced to 0. Otherwise it runs inserts, then per-kind updates, then deletes, moving
            /// the bar from 80 to 198 of 200 with a separator line after each step. Both paths end
            /// with the export history and index step and a summary block.
            /// </summary>
            public bool ExportData(ref ListBox LsbFinish, ref ProgressBar PgbFinish, bool _IsOnlyInserAllowed, uint VisualName)
            {
                try
                {
                    this.countInserts = 0;
                    this.countUpdates = 0;
                    this.countRemoves = 0;
                    this.countErrors = 0;

                    LsbFinish.Items.Clear();

                    this.isOnlyInsertAllowed = _IsOnlyInserAllowed;
                    PgbFinish.Visible = true;

                    if (this.isOnlyInsertAllowed)
                    {
                        PgbFinish.Maximum = 70;
                        PgbFinish.Update();

                        insertsDB(ref LsbFinish, ref PgbFinish, 0);
                    }
                    else
                    {
                        PgbFinish.Maximum = 200;
                        PgbFinish.Update();

                        insertsDB(ref LsbFinish, ref PgbFinish, VisualName);
                        // Each fixed Value must lie between the bar's Minimum and Maximum.
                        // Otherwise ProgressBar throws ArgumentOutOfRangeException and the catch
                        // below returns false.
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 80, "==============================================================================================================");

                        updateEquipments(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 90, "==============================================================================================================");

                        updateEventClasses(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 100, "==============================================================================================================");

                        updateEventGroups(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 110, "==============================================================================================================");

                        updateUsers(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 120, "==============================================================================================================");

                        updateProjects(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 130, "==============================================================================================================");

                        updateVariables(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 140, "==============================================================================================================");

                        updateArchives(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 150, "==============================================================================================================");

                        // Deletes start only after all updates. Projects have an update step but
                        // no delete step in this sequence.
                        deleteEquipments(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 160, "==============================================================================================================");

                        deleteEventClasses(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 170, "==============================================================================================================");

                        deleteEventGroups(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 180, "==============================================================================================================");

                        deleteUsers(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 190, "==============================================================================================================");

                        deleteVariables(ref LsbFinish);
                        updateFinishControls(ref LsbFinish, ref PgbFinish, 198, "==============================================================================================================");

                        deleteArchives(ref LsbFinish);
                    }

                    // Runs in both modes, after the mode's own steps.
                    insertExportHistoryAndUpdateDBIndexes();

                    // The closing lines all set the bar to Maximum, so it shows as full before it
                    // is hidden and reset to 0.
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "!!!  FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!!");
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                    // Example: 3 inserts, 1 update, no deletes and no errors print as "Insert(s):
                    // 3 Update(s): 1 Deleted: 0 Error(s): 0".
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "   Insert(s): " + this.countInserts.ToString() + "   Update(s): " + this.countUpdates.ToString()
                                                                 + "   Deleted: " + this.countRemoves.ToString() + "   Error(s): " + this.countErrors.ToString());
                    updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");

                    PgbFinish.Visible = false;
                    PgbFinish.Value = 0;

                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR ExportDataInsertsEventClasses: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            /// <summary>
            /// Moves the bar and appends one line. Update repaints both controls right away instead
            /// of waiting for the message loop, so progress appears while the export is still
            /// running. Setting TopIndex to the last index scrolls the new line into view.
            /// </summary>
            private void updateFinishControls(ref ListBox LsbFinish, ref ProgressBar PgbFinish, int Value, string Text)
            {
                PgbFinish.Value = Value;
                LsbFinish.Items.Add(Text);

                LsbFinish.Update();
                PgbFinish.Update();

                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
            }


            #endregion

            #region --- RecursiveMethods ---
            /// <summary>
            /// Follow archives are those whose SourceShortName equals the given short name. The
            /// main archive is the entry whose own ArchiveShortName matches it.
            /// </summary>
            private void recursiveGetFollowArchive(ref Parameter_Archives archives, string ArchiveShortName, bool IsSelectedMainArchive)
            {
                try
                {
                    Dictionary<string, ArchiveEntry> SubArchives = archives.ArchivesMerged
                                                                      .Where(p => p.Value.SourceShortName == ArchiveShortName)
                                                                      .ToDictionary(kv => kv.Key, kv => kv.Value);


                    Dictionary<string , ArchiveEntry > MainArchiveList = archives.ArchivesMerged
                                                                             .Where(cur => cur.Value.ArchiveShortName == ArchiveShortName)
                                                                             .ToDictionary(k => k.Key, k => k.Value);

                    // When no single entry has that short name, a fresh ArchiveEntry serves as
                    // main, and the cycle-time check below then reads that fresh entry's
                    // DynPropertyModus.
                    ArchiveEntry ArchiveEntryMain = new ArchiveEntry();

                    if (MainArchiveList != null && MainArchiveList.Count == 1)
                    {
                        ArchiveEntryMain = MainArchiveList.Values.First();
                    }

                    foreach (ArchiveEntry subArchive in SubArchives.Values)
                    {
                        // When the main archive's DynPropertyModus is 3, each follow archive takes
                        // its DynPropertySavingCycle as Cycletime.
                        if (ArchiveEntryMain.DynPropertyModus == 3)
                        {
                            subArchive.Cycletime = ArchiveEntryMain.DynPropertySavingCycle;
                        }

                        subArchive.IsSelected = IsSelectedMainArchive;
                        // Example: if B follows A and C follows B, a call for A sets B and then
                        // recurses for B, which sets C with B as the main archive. The recursion
                        // ends at archives that nothing follows, and it relies on the source links
                        // forming no loop.
                        recursiveGetFollowArchive(ref archives, subArchive.ArchiveShortName, IsSelectedMainArchive);
                    }
                }
                catch (Exception ex)
                {
                    // An exception inside a nested call is caught there, so the caller goes on
                    // with its next follow archive. Archives already updated keep their changes.
                    Debug.Print("ERROR recursiveGetSubArchive: " + ex.Message + " " + ex.Source);
                }
            }

            /// <summary>
            /// Numbers each follow archive by its distance from the named one. Called with Depth 0
            /// for A, B following A gets 1 and C following B gets 2. There is no catch here, so
            /// errors reach the caller.
            /// </summary>
            private void recursiveFindDepthFollowArchive(string ArchiveName, ref Parameter_Archives ArchiveMerged, int Depth)
            {
                Dictionary<string, ArchiveEntry> subArchive = ArchiveMerged.ArchivesMerged
                                                                  .Where(a => a.Value.SourceShortName == ArchiveName)
                                                                  .ToDictionary(k => k.Key, v => v.Value);
                int currentDepth = Depth + 1;

                if (subArchive.Count == 0)
                {
                    return;
                }

                foreach (ArchiveEntry sub in subArchive.Values)
                {
                    sub.FollowArchiveDepth = currentDepth;
                    recursiveFindDepthFollowArchive(sub.ArchiveShortName, ref ArchiveMerged, currentDepth);
                }
            }
            #endregion  

            #region --- LoadMethods ---
            /// <summary>
            /// Each database load clears the page's current dictionary and then replaces it with a
            /// fresh one from the collector. If the fetch throws, the page keeps the emptied old
            /// dictionary and the method returns false.
            /// </summary>
            private bool loadEquipmentsFromDB()
            {
                try
                {
                    Parameter_Equipments paramEqui = ((Parameter_Equipments)this.parametersWizard[(int)WizardExportParameter.Equipments]);
                    paramEqui.EquipmentsDB.Clear();
                    paramEqui.EquipmentsDB = sqlCollector.GetEquipmentEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEquipmentFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            private bool loadEventClassesFromDB()
            {
                try
                {
                    Parameter_EventClasses paramEventClasses = ((Parameter_EventClasses)this.parametersWizard[(int)WizardExportParameter.EventClasses]);
                    paramEventClasses.EventClassesDB.Clear();
                    // Any code still holding the previous dictionary now sees it empty, because
                    // Clear acted on that instance before the property was reassigned.
                    paramEventClasses.EventClassesDB = sqlCollector.GetEventClassEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEventClassFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            private bool loadEventGroupsFromDB()
            {
                try
                {
                    Parameter_EventGroups paramEventGroups = ((Parameter_EventGroups)this.parametersWizard[(int)WizardExportParameter.EventGroups]);
                    paramEventGroups.EventGroupsDB.Clear();
                    paramEventGroups.EventGroupsDB = sqlCollector.GetEventGroupEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEventGroupsFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }

            }
            private bool loadUsersFromDB()
            {
                try
                {
                    Parameter_Users paramUser = ((Parameter_Users)this.parametersWizard[(int)WizardExportParameter.Users]);
                    paramUser.UsersDB.Clear();
                    // A null UsersDB makes Clear throw, which the catch turns into false without
                    // querying the collector.
                    paramUser.UsersDB = sqlCollector.GetUserEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            #endregion
        }

        #endregion
    }
}
