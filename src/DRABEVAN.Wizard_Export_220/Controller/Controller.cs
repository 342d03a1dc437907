/*
 * Reconciles objects read from the workspace projects with rows in a database: equipment groups,
 * event classes, event groups, users, projects, variables, archives and Sankey diagrams. A
 * nine-slot parametersWizard array holds one page object per type, and each holds a DB, a
 * Workspace and a Merged dictionary. SQLCollector fills the DB side and runs every statement, and
 * WorkspaceCollector fills the workspace side. The caller sets the connection, runs
 * CheckGlobalProject, loads both sides and then calls MergeData, which flags entries for insert,
 * update or delete and empties most source dictionaries. ExportData then writes the flagged
 * entries in a fixed order, removes each handled key, and reports progress in a ListBox and
 * ProgressBar. It ends by recording the changed projects in an export history.
 */
using System;
using System.Collections.Generic;
using zenOn;
using System.Windows.Forms;
using DRABEVAN.Wizard_Export_220.Model;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using Microsoft.VisualBasic;
using System.Data.Sql;
using System.Data.SqlClient;
using RootElement = DRABEVAN.Wizard_Export_300.Model.RootElement;

namespace DRABEVAN.Wizard_Export_220.Controller
{
    /// <summary>
    /// Holds all state for one export session. The page objects, the two collectors, the global
    /// project and the run counters live here and are shared by every public step. The steps must
    /// run in order, because each one reads what the one before it left in the page dictionaries:
    /// connect, check the global project, load, merge, export.
    /// </summary>
    class Controller
    {
        #region varialbes
        /// <summary>
        /// Copied into IsSelected of every matched and database-only entry during merging, while
        /// new entries always start unselected. MergeData overwrites it from its argument, and the
        /// default true applies only before the first merge.
        /// </summary>
        private bool isDBDataSelected = true;
        /// <summary>
        /// Settable GUID exposed to callers; the merge and export code in this class reads
        /// globalProject.Guid instead.
        /// </summary>
        public System.Guid GlobalProjectGuid { get; set; }

        /// <summary>
        /// One page object per wizard tab at fixed indices 0 to 8. Every accessor and helper below
        /// casts by index, for example index 0 to Parameter_SettingPage and index 7 to
        /// Parameter_Variables, so changing the order set in the constructor breaks those casts at
        /// run time.
        /// </summary>
        private Parameter[] parametersWizard;

        /// <summary>
        /// Holds the connection settings and performs every read and write against the database;
        /// its connection string must be set through SetConnectionString before any load or export.
        /// </summary>
        private SQLCollector sqlCollector;
        /// <summary>
        /// Reads objects from the workspace. It is created with the workspace in the constructor
        /// and is later given the global project in LoadDataFromWorkspace_PartOne.
        /// </summary>
        private WorkspaceCollector workspaceCollector;
        /// <summary>
        /// Pairs of [object kind, message] added whenever a merge detects a changed name or tag.
        /// Nothing in this class clears it, so repeated MergeData calls append to the same list,
        /// and MergeData hands out this very instance.
        /// </summary>
        public List<string[]> ListOfRenamedObjects = new List<string[]>();
        /// <summary>
        /// Project keys touched by a successful insert, update or delete during export: Import_Tags
        /// for projects, ProjectGuid text for variables and archives. Contains checks keep out
        /// duplicates, the list feeds the export history, and MergeData clears it at the end.
        /// </summary>
        private List<string> listOfChangedProjects = new List<string>();

        /// <summary>
        /// Workspace given to the constructor; CheckGlobalProject reaches the project list through
        /// its Parent.
        /// </summary>
        IZenWorkspace zWorkspace;
        /// <summary>
        /// Set by CheckGlobalProject to the first project flagged IsGlobal, or null if none is
        /// found. While it is null, LoadDataFromWorkspace_PartOne loads nothing, and the export
        /// history call reads its Guid.
        /// </summary>
        IProject globalProject;
        

        /// <summary>
        /// Authentication choice from the last SetConnectionString call, kept so that
        /// SaveUserSettings can store it on the settings page.
        /// </summary>
        bool isWindows;
        /// <summary>
        /// Overwritten by both MergeData and ExportData from their arguments. Only ExportData
        /// branches on it: true means only the insert phase and the Sankey inserts run.
        /// </summary>
        private bool isOnlyInsertAllowed = true;
        public delegate void InvokeDelegatepgbFinish(int progressValue);
        public delegate void InvokeDeleagelbbFinish(string text);

        /// <summary>
        /// Run counters, reset at the start of ExportData, raised by every insert, update and
        /// delete helper, and printed in the summary line at the end.
        /// </summary>
        private int countInserts;
        private int countUpdates;
        /// <summary>
        /// Counts successful deletes only; failed deletes raise countErrors instead.
        /// </summary>
        private int countRemoves;
        private int countErrors;
        /// <summary>
        /// Raised only when an archive link reports an unselected variable during insertArchive.
        /// </summary>
        private int countWarnings;
        #endregion

        /// <summary>
        /// Constructor
        /// Some Wizard Parameter...
        /// Some collectors for the workspace or the database connection 
        /// </summary>
        /// <param name="pCurrentWorkspace"></param>
        public Controller(IZenWorkspace pCurrentWorkspace)
        {
            // Any exception while building the pages or the collectors is only printed. The
            // constructor still completes, and sqlCollector or workspaceCollector may then be left
            // null.
            try
            {
                this.zWorkspace = pCurrentWorkspace;
                //Sequenze of tabs in the WIZARD
                parametersWizard = new Parameter[9];

                // Index 0 must stay the settings page, because every GetSetting property and
                // SaveUserSettings cast parametersWizard[0] to Parameter_SettingPage.
                parametersWizard[0] = new Parameter_SettingPage("Settings");
                // Indices 1 to 7 are cast back to these exact types by the load, merge, insert,
                // update and delete helpers, so each slot's type is fixed.
                parametersWizard[1] = new Parameter_Equipments("Equipments");
                parametersWizard[2] = new Parameter_EventClasses("EvenClasses");
                parametersWizard[3] = new Parameter_EventGroups("EventGroups");
                parametersWizard[4] = new Parameter_Users("Users");
                parametersWizard[5] = new Parameter_Projects("Projects");
                parametersWizard[6] = new Parameter_Archives("Archives");
                parametersWizard[7] = new Parameter_Variables("Variables");
                // Index 8 holds the Sankey diagram definitions. These are loaded from the database
                // and merged only inside ExportData, after the other inserts.
                parametersWizard[8] = new Parameter_Sankeys("Sankey Diagram Definition");
                
                //Connection to database
                sqlCollector = new SQLCollector();

                //Workspace-collector
                workspaceCollector = new WorkspaceCollector(pCurrentWorkspace);
            }
            catch (System.Exception ex)
            {
                // Debug.Print is compiled only into debug builds, so in a release build this
                // failure leaves no trace.
                Debug.Print("ERROR ExportManager: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Set Project Selection List
        /// </summary>
        /// <param name="pListView">Tree with all projects from workspace</param>
        /// <returns></returns>
        public void GetProjectSelectionList(ref ListView pListView)
        {
            // Hands the caller's ListView to the workspace collector by ref; the collector fills
            // it with the workspace projects.
            workspaceCollector.GetAllProjectFromWorkspace(ref pListView);
        }

        /// <summary>
        /// Set all checked projects
        /// </summary>
        /// <param name="pCheckedProejcts"></param>
        /// <returns></returns>
        public void SetCheckedProjects(List<string> pCheckedProejcts)
        {
            // Replaces the collector's checked-project setting with the given list instance, which
            // is stored rather than copied here.
            workspaceCollector.SetCheckedProjects = pCheckedProejcts;
        }

        #region Contoller <-> Wizard communication
        //  -> Setting
        /// <summary>
        /// Get the parameter DBselect in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public bool GetSettingDBDataSelected
        {
            // Reads and writes the flag on the settings page at index 0. It is separate from the
            // isDBDataSelected field, which only MergeData sets.
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                return parameter.IsDBDataSelected;
            }
            set
            {
                // The setter writes to the page object only; nothing here saves it elsewhere.
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                parameter.IsDBDataSelected = value;
            }
        }
        /// <summary>
        /// Get the parameter IsOnlyInsertAllowed in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public bool GetSettingOnlyInsertAllowed
        {
            // Backed by the settings page and independent of the isOnlyInsertAllowed field that
            // MergeData and ExportData set from their own arguments.
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                return parameter.IsOnlyInsertAllowed;
            }
            set
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                parameter.IsOnlyInsertAllowed = value;
            }
        }
        /// <summary>
        /// Get Parameter for windows user from the database settings
        /// </summary>
        public bool GetSettingIsWindows
        {
            // Read-only here; SaveUserSettings writes the page value from the flag captured by
            // SetConnectionString.
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                return parameter.IsWindows;
            }
        }
        /// <summary>
        /// Get the parameter DBName in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public string GetSettingDBName
        {
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                // Returns whatever SaveUserSettings last stored, or what the page held before
                // that.
                return parameter.DBName;
            }
        }
        /// <summary>
        /// Get the parameter DBHost in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public string GetSettingDBHost
        {
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                // After SaveUserSettings this is the part of DataSource before the first
                // backslash, or empty when DataSource held no backslash.
                return parameter.DBHost;
            }
        }
        /// <summary>
        /// Get the parameter DBInstance in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public string GetSettingDBInstance
        {
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                // Returns the page's DBInstanze value: the second backslash-separated part of
                // DataSource as split by SaveUserSettings.
                return parameter.DBInstanze;
            }
        }
        /// <summary>
        /// Get the parameter DBUser in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public string GetSettingDBUser
        {
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                return parameter.DBUserID;
            }
        }
        /// <summary>
        /// Get the parameter DBPassword in the Setting Page from the WIZARD
        /// </summary>
        /// <returns></returns>
        public string GetSettingDBPassword
        {
            get
            {
                Parameter_SettingPage parameter = (Parameter_SettingPage)parametersWizard[0];
                // Empty when SaveUserSettings ran with IsRememberPassword false, because the
                // password is then not kept on the page.
                return parameter.DBPassword;
            }
        }

        //  -> Equipments
        /// <summary>
        /// Get merged List of Equipments
        /// </summary>
        public Dictionary<string, EquipmentEntry> GetMergedEquipments()
        {
            // Returns the live merged dictionary, not a copy. IsSelected values that a caller
            // changes on its entries decide what ExportData writes, and export removes handled
            // keys from this same dictionary.
            Parameter_Equipments parameter = (Parameter_Equipments)parametersWizard[1];
            return (parameter.EquipmentsMerged);
        }
        /// <summary>
        /// Get merged List of Event Classes
        /// </summary>
        public Dictionary<string, EventClassEntry> GetMergedEventClasses()
        {
            // Live dictionary again. It is meaningful only after MergeData, which rebuilds it with
            // new entry objects on every call.
            Parameter_EventClasses parameter = (Parameter_EventClasses)parametersWizard[2];
            return (parameter.EventClassesMerged);
        }
        /// <summary>
        /// Get merged List of Event Groups
        /// </summary>
        public Dictionary<string, EventGroupEntry> GetMergedEventGroups()
        {
            // Same live-dictionary rule. Entries flagged IsDeleted are deleted during export
            // whether or not they are selected.
            Parameter_EventGroups parameter = (Parameter_EventGroups)parametersWizard[3];
            return (parameter.EventGroupsMerged);
        }
        /// <summary>
        /// Get merged List of Users
        /// </summary>
        public Dictionary<string, UserEntry> GetMergedUsers()
        {
            // Live merged users; new users are keyed and shown by their Reference.
            Parameter_Users parameter = (Parameter_Users)parametersWizard[4];
            return (parameter.UsersMerged);
        }
        /// <summary>
        /// Get merged List of Projects
        /// </summary>
        public Dictionary<string, ProjectEntry> GetMergedProjects()
        {
            // Projects stay in this dictionary through the whole export. insertArchive,
            // updateArchives, deleteVariables and deleteArchives look up projects here to decide
            // which of their entries to handle.
            Parameter_Projects parameter = (Parameter_Projects)parametersWizard[5];
            return (parameter.ProjectsMerged);
        }
        /// <summary>
        /// Get merged List of Archives
        /// </summary>
        public Dictionary<string, ArchiveEntry> GetMergedArchives()
        {
            // Also walked by UpdateFollowArchiv and handed to the Sankey lookup in
            // LoadSankeysFromWorkspace, so selection changes made through those paths show up
            // here.
            Parameter_Archives parameter = (Parameter_Archives)parametersWizard[6];
            return (parameter.ArchivesMerged);
        }
        /// <summary>
        /// Get merged List of Variables
        /// </summary>
        public Dictionary<string, VariableEntry> GetMergedVariables()
        {
            // Live merged variables; LoadSankeysFromWorkspace passes this dictionary to the Sankey
            // lookup.
            Parameter_Variables parameter = (Parameter_Variables)parametersWizard[7];
            return (parameter.VariablesMerged);
        }

        //  -> Connection
        /// <summary>
        /// Build the connection string
        /// </summary>
        /// <param name="DBUser">Database User</param>
        /// <param name="DBPassword">Database Password</param>
        /// <param name="DBName">Database Name</param>
        /// <param name="DBHost">Database Host</param>
        /// <param name="DBInstance">Database Instance</param>
        public void SetConnectionString(string DBUser, string DBPassword, string DBName, string DBHost, string DBInstance, bool IsWindows)
        {
            // Connection values are stored on the collector one by one; nothing is opened or
            // checked here.
            sqlCollector.UserID = DBUser;
            sqlCollector.Password = DBPassword;
            sqlCollector.InitialCatalog = DBName;
            // Host and instance are always joined with a backslash. For example, host "srv" and
            // instance "inst" give "srv\inst", and an empty instance gives "srv\", which
            // SaveUserSettings later splits into "srv" and an empty instance.
            sqlCollector.DataSource = DBHost + "\\" + DBInstance;
            
            // Kept for SaveUserSettings, which runs later and has no other source for this flag.
            isWindows = IsWindows;

            // The collector builds its connection string from the four values set above plus the
            // flag, so those must be assigned before this call.
            sqlCollector.SetConnectionString(IsWindows);
      
        }

        /// <summary>
        /// Save the user parameters in the User Settings
        /// </summary>
        /// <param name="IsRememberPassword">Save passwort</param>
        /// <param name="_isDBDataSelected">DB-Data selected</param>
        /// <param name="_isOnlyInsertAllowed">Only insert</param>
        /// <returns></returns>
        public bool SaveUserSettings(bool IsRememberPassword, bool _isDBDataSelected, bool _isOnlyInsertAllowed)
        {
            // Copies the collector's current connection values and the given flags onto the
            // settings page object. Nothing here writes to disk, and any exception during copying
            // gives false.
            try
            {
                Parameter_SettingPage parameterSettingPage = (Parameter_SettingPage)parametersWizard[0];

                //Save settings
                parameterSettingPage.DBUserID = sqlCollector.UserID;
                // The password is kept only when remembering was requested; otherwise the page
                // gets an empty string.
                parameterSettingPage.DBPassword = IsRememberPassword == true ? sqlCollector.Password : string.Empty;
                parameterSettingPage.DBName = sqlCollector.InitialCatalog;

                // SetConnectionString always puts a backslash into DataSource, so the else branch
                // runs only for a DataSource set some other way.
                if (sqlCollector.DataSource.Contains("\\"))
                {
                    // Gives at least two parts here. For "srv\inst", index 0 is "srv" and index 1
                    // is "inst"; parts after a second backslash are dropped.
                    String[] splitHostInstance = sqlCollector.DataSource.Split('\\');
                    parameterSettingPage.DBHost = splitHostInstance[0];
                    parameterSettingPage.DBInstanze = splitHostInstance[1];
                }
                else
                {
                    parameterSettingPage.DBHost = string.Empty;
                    parameterSettingPage.DBInstanze = string.Empty;
                }

                // Stores the flag captured by the last SetConnectionString call, not the page's
                // own current IsWindows.
                parameterSettingPage.IsWindows = isWindows;

                // Both flags come from the arguments, not from the isDBDataSelected or
                // isOnlyInsertAllowed fields.
                parameterSettingPage.IsDBDataSelected = _isDBDataSelected;
                parameterSettingPage.IsOnlyInsertAllowed = _isOnlyInsertAllowed;

                return true;     
            }
            catch
            {
                return false;
            }
        }

        //  -> Processing 
        /// <summary>
        /// Check connection
        /// </summary>
        /// <returns></returns>        
        public int CheckConnection()
        {
            // Passes on the collector's status code unchanged; SQLCollector.GetConnection defines
            // what each value means.
            return this.sqlCollector.GetConnection();
        }

        /// <summary>
        /// Get informations to GlobalProject 
        /// </summary>
        /// <returns></returns>
        public int CheckGlobalProject()
        {
            // isFoundProject is true exactly when globalProject ends up non-null, so the two tests
            // below agree.
            bool isFoundProject = false;
            // Lists every project known to the workspace's parent object.
            IProjects projects = zWorkspace.Parent.Projects();

            // Reset first, so a global project found by an earlier call cannot survive a search
            // that finds none.
            globalProject = null;

            int returnvalue = 0;

            // Stops at the first project with IsGlobal set; any later global project is ignored.
            for (int i = 0; i < projects.Count; i++)
            {
                if (projects.Item(i).IsGlobal)
                { 
                    globalProject = projects.Item(i);
                    isFoundProject = true;
                    break;
                }
            }

            // With no global project the collector is asked with an empty string. Its answer only
            // decides between -3 and -4 below.
            if (globalProject == null)
            {
                //No global Project Selected, use default.

                returnvalue = this.sqlCollector.GetGlobalInformation(String.Empty);
            }
            else
            {     
                // Passes the global project's Guid so that the collector can look it up in the
                // database.
                returnvalue = this.sqlCollector.GetGlobalInformation(globalProject.Guid);
            }  

            // Return codes: -4 when the workspace has no global project and the collector returned
            // 0, -3 when it has none but the collector returned anything else, and otherwise the
            // collector's own value. For example, no IsGlobal project and GetGlobalInformation("")
            // returning 2 gives -3.
            if (isFoundProject == false)
            {
                if (returnvalue == 0)
                {
                    //Could not find global project && not Exists in the Database -> Abort export
                    return -4;
                }
                else
                {
                    //Could not find global project -> Exists in the Database
                    return -3;
                }
            }
            else
            {
                return returnvalue;
            }               
            
        }

        /// <summary>
        /// Close connection to database
        /// </summary>
        public void CloseDBConnection()
        {
            // Closes the collector's connection; the loaded and merged dictionaries are not
            // touched.
            this.sqlCollector.CloseConnection();
        }

        #region Load Data
        /// <summary>
        /// Load data from database - Part one
        /// </summary>
        /// <returns></returns>
        public bool LoadDataFromDB_PartOne()
        {
            // Part one loads the lookup tables that the other types refer to. Each helper catches
            // its own exceptions and reports failure only through a return value not checked here,
            // so true means the calls ran, not that every dictionary was filled.
            try
            {
            
                // Each loader clears the page's old DB dictionary and then replaces it with the
                // collector's new one.
                loadEquipmentsFromDB();
                loadEventClassesFromDB();
                loadEventGroupsFromDB();
                loadUsersFromDB();
                loadProjectsFromDB();

                return true;   
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadDataFromDB_PartOne: " + ex.Message + " " + ex.Source);
                return false;
            }
          
        }
        /// <summary>
        /// Load data from database - Part two
        /// </summary>
        /// <returns></returns>
        public bool LoadDataFromDB_PartTwo()
        {
            try
            {                
                // Part two loads variables, then archives; the same rule about unchecked helper
                // results applies.
                loadVariablesFromDB();
                loadArchivesFromDB();
                
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadDataFromDB_PartTwo: " + ex.Message + " " + ex.Source);
                return false;
            }
           
           

        }
        /// <summary>
        /// Load data from workspace - Part one
        /// </summary>
        /// <returns></returns>
        public bool LoadDataFromWorkspace_PartOne()
        {
            try
            {                  
                    // With no global project everything is skipped and true is still returned, so
                    // CheckGlobalProject must have run and found one for any workspace data to
                    // load.
                    if (zWorkspace != null && globalProject != null)
                    {
                        //Set Workspace-Collector
                        workspaceCollector.SetWorkspaceAndGlobalProject(globalProject);

                        // Loads event classes, event groups, users and equipments. Projects,
                        // variables, archives and Sankey diagrams are loaded by their own public
                        // methods.
                        loadEventClassesFromWorkspace();
                        loadEventGroupsFromWorkspace();
                        loadUsersFromWorkspace();
                        loadEquipmentsFromWorkspace();

                    }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadDataFromWorkspace_PartOne: " + ex.Message + " " + ex.Source);
                return false;
            }
            

        }
        /// <summary>
        /// Load data from the projects in the workspace
        /// </summary>
        /// <returns></returns>
        public bool LoadProjectsFromWorkspace()
        {
            try {
                // Clears the old dictionary instance, then replaces it with the one the collector
                // returns. Any other holder of the old instance sees it empty.
                Parameter_Projects parameterPRJ = (Parameter_Projects)parametersWizard[5];
                parameterPRJ.ProjectsWorkspace.Clear();
                // Only the dictionary reference changes here; the collector decides which projects
                // are included.
                parameterPRJ.ProjectsWorkspace = workspaceCollector.GetProjectEntries();
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadProjectsFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
           
        }
        /// <summary>
        /// Load data from the variables in the workspace
        /// </summary>
        /// <returns></returns>
        public bool LoadVariablesFromWorkspace()
        {
            try
            {            
                // Same clear-then-replace pattern. MergeData later removes matched keys from this
                // dictionary, so it must be reloaded before another merge.
                Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
                parameterVariables.VariablesWorkspace.Clear();
                parameterVariables.VariablesWorkspace = workspaceCollector.GetVariableEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadVariableFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
         
        }
        /// <summary>
        /// Load data from the archives in the workspace
        /// </summary>
        /// <returns></returns>
        public bool LoadArchivesFromWorkspace()
        {
            try
            {                
                // Same pattern for archives; the merge consumes this dictionary in the same way.
                Parameter_Archives parameterArchives = (Parameter_Archives)parametersWizard[6];
                parameterArchives.ArchivesWorkspace.Clear();
                parameterArchives.ArchivesWorkspace = workspaceCollector.GetArchiveEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadArchiveFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
           
        }

        /// <summary>
        /// Load data from the Sankey Diagrams in the workspace
        /// </summary>
        /// <returns></returns>
        public bool LoadSankeysFromWorkspace()
        {
            try
            {
                // Sankey definitions from the workspace; the database side is loaded separately
                // inside ExportData.
                Parameter_Sankeys parameterSankeys = (Parameter_Sankeys)parametersWizard[8];
                parameterSankeys.SankeysWorkspace.Clear();
                // Replaces the old dictionary with the collector's result after clearing the old
                // instance.
                parameterSankeys.SankeysWorkspace = workspaceCollector.GetSankeyDiagram();

                //Find all archives and variables used in Sankey diagram and set IsSankey to true
                Parameter_Archives archives = (Parameter_Archives)parametersWizard[6];
                Parameter_Variables variables = (Parameter_Variables)parametersWizard[7];

                // Reads the merged archive and variable dictionaries, so MergeData must already
                // have run. A later MergeData replaces those entries with new objects and loses
                // whatever this call marked on them.
                parameterSankeys.FindArchivAndVariableForInsert(archives.ArchivesMerged, variables.VariablesMerged);

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR LoadArchiveFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
            
        }

        #endregion

        #region Merge data
        /// <summary>
        /// Merge Data in the Workspace with Data in the Database
        /// </summary>
        /// <param name="resultInformation">Error information</param>
        /// <param name="Result">Result of the process</param>
        public void MergeData(out List<string[]> resultInformation, out bool Result, bool _IsDBDataSelected, bool _IsOnlyInserAllowed)
        {
            // Rebuilds every merged dictionary except the Sankey one. Each merge empties its DB
            // dictionary and removes matched keys from its workspace dictionary, so the Load
            // methods must run again before another MergeData gives a meaningful result.
            try
            {
                bool mergeResult = true;
                // Stored in fields because the private merge helpers read these fields rather than
                // taking parameters.
                isDBDataSelected = _IsDBDataSelected;
                isOnlyInsertAllowed = _IsOnlyInserAllowed;
                
                // The &= operator evaluates every merge even after one has failed, so all
                // dictionaries are still rebuilt, and Result ends false if any merge returned
                // false. Projects merge before variables and archives because those two look up
                // ProjectsMerged when marking deletions.
                mergeResult &= mergeEquipments();
                mergeResult &= mergeEventClasses();
                mergeResult &= mergeEventGroups();
                mergeResult &= mergeUsers();
                mergeResult &= mergeProjects();
                mergeResult &= mergeVariables();
                mergeResult &= mergeArchives();

                // A merge that fails midway leaves its merged dictionary partly filled, yet the
                // later merges still run.
                Result = mergeResult;
                // Returns the shared ListOfRenamedObjects instance itself, which still holds
                // entries from earlier merges.
                resultInformation = ListOfRenamedObjects;
                // Cleared here so the export that follows starts with no changed projects.
                listOfChangedProjects.Clear();
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR MergeData: " + ex.Message + " " + ex.Source);
                // On failure both out values are still assigned, with a new empty rename list.
                Result = false;
                resultInformation = new List<string[]>();
            }
        }

        /// <summary>
        /// Applies a main archive's selection to every archive that follows it, directly or through
        /// a chain, by walking SourceShortName links in ArchivesMerged. It needs MergeData to have
        /// filled that dictionary.
        /// </summary>
        public void UpdateFollowArchiv(ArchiveEntry Archive, bool IsSelectedMainArchive)
        {
            Parameter_Archives archives = (Parameter_Archives)parametersWizard[6];

            // The archive's ArchiveShortName is the name that its followers carry as
            // SourceShortName.
            recursiveGetFollowArchive(ref archives, Archive.ArchiveShortName, IsSelectedMainArchive);
        }

        /// <summary>
        /// Returns a new empty list each time; rename messages are gathered by MergeData in
        /// ListOfRenamedObjects instead.
        /// </summary>
        public List<string> CheckRenamings()
        {
            List<string> resultInformation = new List<string>();

            //return Renamings
            return resultInformation;
        }

        #endregion

        #region Export data
        /// <summary>
        /// Export data to the database. Message output in the LsbFinish listbox
        /// </summary>
        public bool ExportData(ref ListBox LsbFinish, ref ProgressBar PgbFinish, bool IsOnlyInsertAllowed)
        {
            // Runs every phase against the merged dictionaries, reporting each row in LsbFinish
            // and stepping PgbFinish. Most phases remove handled keys from the merged
            // dictionaries, so a second export without a new MergeData finds less or nothing to
            // do.
            try
            {
                //Reset counter
                countInserts = 0;
                // Counters start from zero on every export, so the summary covers this run only.
                countUpdates = 0;
                countRemoves = 0;
                countErrors = 0;
                countWarnings = 0;

                // Clears the output of any earlier export before the first message is added.
                LsbFinish.Items.Clear();
                // Overwrites the field that MergeData also set; this argument decides the branch
                // below.
                isOnlyInsertAllowed = IsOnlyInsertAllowed;
                PgbFinish.Visible = true;

                // Insert-only mode: insertsDB steps the bar through 10, 15, 20, 25, 30, 55 and 65,
                // and the Sankey part uses 70. Updates and deletes flagged by the merge are left
                // untouched.
                if (isOnlyInsertAllowed)
                {
                    // WinForms throws when ProgressBar.Value exceeds Maximum, so every value
                    // passed to updateFinishControls in this branch must stay at or below 70.
                    PgbFinish.Maximum = 70;
                    PgbFinish.Update();

                    //export insert
                    insertsDB(ref LsbFinish, ref PgbFinish);

                    //Export Sankey Diagram
                    loadSankeysFromDB();                                //Load Sankeys from DB               
                    // Sankey diagrams are loaded from the database and merged only now, after
                    // variables and archives have gone in. InsertSankey reports when some
                    // variables are missing from the database, so this order lets it find the rows
                    // just inserted.
                    mergeSankeyDiagram();                               //Merge with WS

                    // 70 equals Maximum here, so the bar is full before the Sankey inserts start.
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 70, "==============================================================================================================");

                    // In this mode Sankey diagrams are only inserted; updateSankeys runs only in
                    // the full branch.
                    this.insertSankeyDiagrams(ref LsbFinish);
                }
                else
                {
                    PgbFinish.Maximum = 200;
                    PgbFinish.Update();

                    //export insert
                    insertsDB(ref LsbFinish, ref PgbFinish);

                    //export updates
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 80, "==============================================================================================================");
                    // Updates follow all inserts, in the same type order as the inserts. Each
                    // update helper skips entries already removed by the insert phase.
                    this.updateEquipments(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 90, "==============================================================================================================");
                    this.updateEventClasses(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 100, "==============================================================================================================");
                    this.updateEventGroups(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 110, "==============================================================================================================");
                    this.updateUsers(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 120, "==============================================================================================================");
                    // updateProjects re-creates the shifts of each updated project; projects stay
                    // in ProjectsMerged afterwards.
                    this.updateProjects(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 130, "==============================================================================================================");
                    this.updateVariables(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 140, "==============================================================================================================");
                    this.updateArchives(ref LsbFinish);

                    //export deletes
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 150, "==============================================================================================================");
                    // Deletes run after all updates. No project is ever deleted here: deletions
                    // cover equipments, event classes, event groups, users, variables and
                    // archives.
                    this.deleteEquipments(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 155, "==============================================================================================================");
                    this.deleteEventClasses(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 160, "==============================================================================================================");
                    this.deleteEventGroups(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 165, "==============================================================================================================");
                    this.deleteUsers(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 170, "==============================================================================================================");
                    // Variables are deleted before archives; both only for projects found in
                    // ProjectsMerged.
                    this.deleteVariables(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 180, "==============================================================================================================");
                    this.deleteArchives(ref LsbFinish);

                    //Export Sankey Diagram
                    loadSankeysFromDB();                                //Load Sankeys from DB               
                    // Same late Sankey load and merge as in the insert-only branch, now after the
                    // deletes as well.
                    mergeSankeyDiagram();                               //Merge with WS

                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 190, "==============================================================================================================");

                    // Inserts new and changed-but-new Sankey diagrams, then updateSankeys handles
                    // the diagrams flagged IsUpdate.
                    this.insertSankeyDiagrams(ref LsbFinish);
                    this.updateFinishControls(ref LsbFinish, ref PgbFinish, 198, "==============================================================================================================");

                    this.updateSankeys(ref LsbFinish);
                }

                //Insert export history
                this.insertExportHistoryAndUpdateDBIndexes();

                //Finish
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                // The FINISH banner and the summary lines all use Maximum, which is always a valid
                // Value.
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "!!!  FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!! FINISH  !!!");
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");
                // Summary of the counters gathered by every helper in this run.
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "   Insert(s): " + countInserts.ToString() + "   Update(s): " + countUpdates.ToString() + "   Deleted: " + countRemoves.ToString() + "   Error(s): " + countErrors.ToString() + "   Warning(s): " + countWarnings.ToString());
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, PgbFinish.Maximum, "==============================================================================================================");

                // Hides and zeroes the bar so that the next export starts from an empty bar.
                PgbFinish.Visible = false;
                PgbFinish.Value = 0;

                return true;

            }
            catch (System.Exception ex)
            {
                // An exception in any step ends the export here. Steps that already ran are not
                // undone, the summary is not written, and the bar stays visible.
                Debug.Print("ERROR ExportDataInsertsEventClasses: " + ex.Message + " " + ex.Source);
                return false;
            }

        }

        /// <summary>
        /// Update function for progressbar and listbox
        /// </summary>
        /// <param name="LsbFinish">ListBox</param>
        /// <param name="PgbFinish">ProgressBar</param>
        /// <param name="Value">Increase ProgressBar by value</param>
        /// <param name="Text">Message in the ListBox</param>
        private void updateFinishControls(ref ListBox LsbFinish, ref ProgressBar PgbFinish, int Value, String Text)
        {
            // Sets the bar to an absolute value rather than adding to it; the value must lie
            // within the bar's Minimum and Maximum or WinForms throws.
            PgbFinish.Value = Value;
            LsbFinish.Items.Add(Text);
            // Update repaints both controls at once, so progress stays visible while the export
            // keeps the thread busy with database calls.
            LsbFinish.Update();
            PgbFinish.Update();
            // Scrolls the list so that its newest line is visible.
            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
        }

        /// <summary>
        /// Set variabels for follow archive
        /// </summary>
        /// <param name="archives">Parameter_Archiv</param>
        /// <param name="ArchiveShortName">Reference of main archive</param>
        /// <param name="IsSelectedMainArchive">IsSelected for main archiv</param>
        private void recursiveGetFollowArchive(ref Parameter_Archives archives, String ArchiveShortName, bool IsSelectedMainArchive)
        {
            // Recursion ends only at archives that no other archive names as their source. A chain
            // A, B (source A), C (source B) is therefore updated B first, then C.
            try
            {
                // Followers are the archives whose SourceShortName names the given archive.
                Dictionary<String, ArchiveEntry> ArchivesWithSameSource = archives.ArchivesMerged.Where(p => p.Value.SourceShortName == ArchiveShortName).ToDictionary(kv => kv.Key, kv => kv.Value);
                // The given archive itself, matched by ArchiveShortName. It serves as parent only
                // when exactly one entry matches; otherwise a new empty ArchiveEntry is used.
                Dictionary<String, ArchiveEntry> CurrentArchives = archives.ArchivesMerged.Where(cur => cur.Value.ArchiveShortName == ArchiveShortName).ToDictionary(k => k.Key, v => v.Value);
                ArchiveEntry ArchiveParent = new ArchiveEntry();
                
                if (CurrentArchives != null && CurrentArchives.Count == 1)
                {
                    ArchiveParent = CurrentArchives.Values.First();
                }
               
                foreach (ArchiveEntry value in ArchivesWithSameSource.Values)
                {
                    // When the parent's DynPropertyModus is 3, each follower takes the parent's
                    // DynPropertySavingCycle as its Cycletime.
                    if (ArchiveParent.DynPropertyModus == 3)
                    {
                        value.Cycletime = ArchiveParent.DynPropertySavingCycle;
                    }
                    // Every follower gets the main archive's selection value, whatever it was
                    // before.
                    value.IsSelected = IsSelectedMainArchive;
                    // Recurses with the follower's own short name, so deeper followers compare
                    // DynPropertyModus against their immediate parent, not the main archive.
                    recursiveGetFollowArchive(ref archives, value.ArchiveShortName, IsSelectedMainArchive);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are only printed; followers already visited keep the values set before
                // the failure.
                Debug.Print("ERROR recursiveGetSubArchive: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Sets FollowArchiveDepth = Depth + 1 on every archive that follows ArchiveName, then
        /// recurses. mergeArchives calls it with 0 for each root, so direct followers get depth 1
        /// and their followers depth 2; the root's own depth is not changed here.
        /// </summary>
        private void recursiveFindDepthFollowArchive(String ArchiveName, ref Parameter_Archives ArchiveMerged, int Depth)
        {
            Dictionary<String, ArchiveEntry> ArchivesWithSameSourceName = ArchiveMerged.ArchivesMerged.Where(a => a.Value.SourceShortName == ArchiveName).ToDictionary(k => k.Key, v => v.Value);
            int CurrentDepth = Depth + 1;
            // An archive with no followers ends this branch of the walk.
            if (ArchivesWithSameSourceName.Count == 0)
            {
                return;
            }
            foreach (ArchiveEntry value in ArchivesWithSameSourceName.Values)
            {
                value.FollowArchiveDepth = CurrentDepth;
                // deleteArchives later uses these depths to delete the deepest followers before
                // their sources.
                recursiveFindDepthFollowArchive(value.ArchiveShortName, ref ArchiveMerged, CurrentDepth);
            }
        }
        #endregion
        #endregion

        #region Functionality for the data handling

        #region Load data from database - private
        /// <summary>
        /// Load Equipments from database
        /// </summary>
        /// <returns></returns>
        private bool loadEquipmentsFromDB()
        {
            // Each database loader follows the same pattern: clear the page's old DB dictionary,
            // replace it with the collector's result, and return false on any exception. Callers
            // in this class ignore that result.
            try
            {             
                Parameter_Equipments parameterEQ = (Parameter_Equipments)parametersWizard[1];
                parameterEQ.EquipmentsDB.Clear();
                // The returned dictionary's keys are the ones the merge looks up by workspace key,
                // and that the parent lookup later queries by ParentGuid text.
                parameterEQ.EquipmentsDB = sqlCollector.GetEquipmentEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEquipmentFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Event classes from database
        /// </summary>
        /// <returns></returns>
        private bool loadEventClassesFromDB()
        {
            try
            {             
                Parameter_EventClasses parameterEC = (Parameter_EventClasses)parametersWizard[2];
                parameterEC.EventClassesDB.Clear();
                // Same pattern for event classes.
                parameterEC.EventClassesDB = sqlCollector.GetEventClassEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEventClassFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Event groups from database
        /// </summary>
        /// <returns></returns>
        private bool loadEventGroupsFromDB()
        {
            try
            {               
                Parameter_EventGroups parameterEG = (Parameter_EventGroups)parametersWizard[3];
                parameterEG.EventGroupsDB.Clear();
                // Same pattern for event groups.
                parameterEG.EventGroupsDB = sqlCollector.GetEventGroupEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEventGroupsFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
         /// <summary>
        /// Load Users from database
        /// </summary>
        /// <returns></returns>
        private bool loadUsersFromDB()
        {
            try
            {             
                Parameter_Users parameterUR = (Parameter_Users)parametersWizard[4];
                parameterUR.UsersDB.Clear();
                // Same pattern for users.
                parameterUR.UsersDB = sqlCollector.GetUserEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load not shorted projects from database
        /// </summary>
        /// <returns></returns>
        private bool loadProjectsFromDB()
        {
            try
            {                                
                Parameter_Projects parameterPRJ = (Parameter_Projects)parametersWizard[5];
                parameterPRJ.ProjectsDB.Clear();
                // Same pattern for projects; mergeProjects matches them by the workspace project
                // key.
                parameterPRJ.ProjectsDB = sqlCollector.GetProjectEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load sorted archives from database
        /// </summary>
        /// <returns></returns>
        private bool loadArchivesFromDB()
        {
            try
            {             
                Parameter_Archives parameterARH = (Parameter_Archives)parametersWizard[6];
                parameterARH.ArchivesDB.Clear();
                // Same pattern for archives; mergeArchives matches them by the workspace archive
                // key.
                parameterARH.ArchivesDB = sqlCollector.GetArchiveEntries();
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load variables from database
        /// </summary>
        /// <returns></returns>
        private bool loadVariablesFromDB()
        {
            try
            {           
                Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
                parameterVariables.VariablesDB.Clear();
                // Same pattern for variables. mergeVariables tests these keys with StartsWith
                // against the project GUID text when checking for duplicate visual names.
                parameterVariables.VariablesDB = sqlCollector.GetVariableEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadVariablesFromDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Sankeys from database
        /// </summary>
        /// <returns></returns>
        private bool loadSankeysFromDB()
        {
            try
            {
                Parameter_Sankeys parameter = (Parameter_Sankeys)parametersWizard[8];
                parameter.SankeysDB.Clear();
                // Called from ExportData rather than from the public load methods, so Sankey
                // database data is always read fresh right before the Sankey merge.
                parameter.SankeysDB = sqlCollector.GetSankeyDiagram();

                return true;
            }
            catch (System.Exception ex)
            {
                // Prints the current method's name from reflection along with the message.
                Debug.Print("ERROR:" + MethodBase.GetCurrentMethod().Name + ex.Message + " " + ex.Source);
                return false;
            }
        }
        #endregion
        #region Load data from workspace - private
        /// <summary>
        /// Load Event classes from workspace
        /// </summary>
        /// <returns></returns>
        private bool loadEventClassesFromWorkspace()
        {
            try
            {          
           
                Parameter_EventClasses parameterEC = (Parameter_EventClasses)parametersWizard[2];
                
      
                parameterEC.EventClassesWorkspace.Clear();
                // Same clear-then-replace pattern as the database loaders, reading from the
                // workspace collector.
                parameterEC.EventClassesWorkspace = workspaceCollector.GetEventClassEntries();
               
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEventClassesFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Event groups from workspace
        /// </summary>
        /// <returns></returns>
        private bool loadEventGroupsFromWorkspace()
        {
            try
            {
             
                Parameter_EventGroups parameterEG = (Parameter_EventGroups)parametersWizard[3];
                
                parameterEG.EventGroupsWorkspace.Clear();
                // Event groups from the workspace; the same pattern applies.
                parameterEG.EventGroupsWorkspace = workspaceCollector.GetEventGroupEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEventGroupsFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Users from workspace
        /// </summary>
        /// <returns></returns>
        private bool loadUsersFromWorkspace()
        {
            try
            {
             
                Parameter_Users parameterUR = (Parameter_Users)parametersWizard[4];
                
                parameterUR.UsersWorkspace.Clear();
                // Users from the workspace; the same pattern applies.
                parameterUR.UsersWorkspace = workspaceCollector.GetUserEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadUsersFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Load Equipments from workspace
        /// </summary>
        /// <returns></returns>
        private bool loadEquipmentsFromWorkspace()
        {
            try
            {
            
                Parameter_Equipments parameterEQ = (Parameter_Equipments)parametersWizard[1];
                
                parameterEQ.EquipmentsWorkspace.Clear();
                // Equipments from the workspace; the same pattern applies.
                parameterEQ.EquipmentsWorkspace = workspaceCollector.GetEquipmentEntries();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR loadEquipmentFromWorkspace: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        #endregion

        #region Merge data - private 
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Equipments
        /// </summary>
        /// <returns></returns>
        private bool mergeEquipments()
        {
            // Rebuilt from scratch on every call. Matched workspace groups become unchanged or
            // update entries, unmatched ones become inserts, and database-only ones become
            // deletes.
            Parameter_Equipments parameterEquipments = (Parameter_Equipments)parametersWizard[1];               
            parameterEquipments.EquipmentsMerged.Clear();      
                    
            try
            {
                // Each workspace entry is added under its Reference. A duplicate Reference makes
                // Add throw, and the whole merge then returns false with the dictionary partly
                // filled.
                foreach (KeyValuePair<string, EquipmentEntry> kvpEntryWS in parameterEquipments.EquipmentsWorkspace)
                {
                    // TryGetValue overwrites entryDB below; on a miss it becomes null.
                    EquipmentEntry entryDB = new EquipmentEntry();
                    EquipmentEntry entryMerged = new EquipmentEntry();
                    EquipmentEntry entryWS = kvpEntryWS.Value;

                    // A hit on the workspace key means the group already exists in the database.
                    if (parameterEquipments.EquipmentsDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;
                       
                       // A changed Description counts as a rename: it is logged in
                       // ListOfRenamedObjects and the entry is flagged for update.
                       if (entryWS.Description != entryDB.Description)
                       {
                           entryMerged.IsRenamed = true;
                           ListOfRenamedObjects.Add(new string[] { "Equipment group", "Renamed from '" + entryDB.Description + "' to '" + entryWS.Description + "'" });
                           entryMerged.IsUpdate = true;
                           isEqual = false;
                       }
                       
                       // Apart from the description, only NestingLevel and ParentGuid are
                       // compared; ModelGuid and Import_Tag changes alone do not make an update.
                       isEqual = isEqual && entryWS.NestingLevel == entryDB.NestingLevel;
                       isEqual = isEqual && entryWS.ParentGuid == entryDB.ParentGuid;
                       
                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                              
                            entryMerged.ID = entryDB.ID;
                            // Unchanged group: ID, Visualname, ParentId and ModelId come from the
                            // database, and the names, GUIDs and Import_Tag from the workspace.
                            // IsUpdate stays unset.
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.NestingLevel = entryWS.NestingLevel;
                            entryMerged.ParentId = entryDB.ParentId;
                            entryMerged.ParentGuid = entryWS.ParentGuid;
                            entryMerged.ModelId = entryDB.ModelId;
                            entryMerged.ModelGuid = entryWS.ModelGuid;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            // Matched entries take their preselection from isDBDataSelected.
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;                          
                   
                        }
                        else
                        {
                            // Changed group: the same sources, except that ParentId is looked up
                            // again below because ParentGuid may have changed.
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;

                            entryMerged.Description = entryWS.Description;
                            entryMerged.NestingLevel = entryWS.NestingLevel;

                            EquipmentEntry parentEquipment = new EquipmentEntry();

                            // The parent is found by using ParentGuid.ToString() as a key into
                            // EquipmentsDB. If the parent is not in the database, ParentId keeps
                            // its default.
                            if (parameterEquipments.EquipmentsDB.TryGetValue(entryWS.ParentGuid.ToString(), out parentEquipment))
                            {
                                entryMerged.ParentId = parentEquipment.ID;
                            }
                           
                            entryMerged.ParentGuid = entryWS.ParentGuid;
                            entryMerged.ModelId = entryDB.ModelId;
                            entryMerged.ModelGuid = entryWS.ModelGuid;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            // Changed groups are always flagged for update, whether they differ in
                            // name, level or parent.
                            entryMerged.IsUpdate = true;                            
                        }
                        // Keyed by Reference. The cleanup loop below removes matched database
                        // entries by this key, so Reference has to equal the source dictionaries'
                        // key, or the matched database entry is later flagged as deleted.
                        parameterEquipments.EquipmentsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        //Key not in dictionary; Entry is new
                        entryMerged.Reference = entryWS.Reference;
                        // New group: every value comes from the workspace, and the entry is
                        // flagged IsInsert and left unselected, so it is exported only after
                        // IsSelected is set elsewhere.
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.NestingLevel = entryWS.NestingLevel;
                        entryMerged.ParentId = entryWS.ParentId;
                        entryMerged.ParentGuid = entryWS.ParentGuid;
                        entryMerged.ModelId = entryWS.ModelId;
                        entryMerged.ModelGuid = entryWS.ModelGuid;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsInsert = true;
                        entryMerged.IsSelected = false;

                        parameterEquipments.EquipmentsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                // Removing every merged key leaves only database entries without a workspace
                // match. Remove on a missing key just returns false.
                foreach (KeyValuePair<string, EquipmentEntry> item in parameterEquipments.EquipmentsMerged)
                {
                    parameterEquipments.EquipmentsDB.Remove(item.Key);
                    parameterEquipments.EquipmentsWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterEquipments.EquipmentsDB.Count > 0)
                {
                    // Database-only groups are flagged IsDeleted and added with their database
                    // values intact; deleteEquipments acts on them whether or not they are
                    // selected.
                    foreach (KeyValuePair<string, EquipmentEntry> kvpEntryDB in parameterEquipments.EquipmentsDB)
                    {
                        EquipmentEntry entryDeleted = kvpEntryDB.Value;

                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        // Adding here is safe because the loop enumerates EquipmentsDB, not
                        // EquipmentsMerged.
                        parameterEquipments.EquipmentsMerged.Add(entryDeleted.Reference, entryDeleted);
                    }
                   
                    // The DB dictionary is emptied, so a second merge without reloading finds no
                    // database groups at all.
                    parameterEquipments.EquipmentsDB.Clear();
                }

                return true;

            }
            catch (System.Exception ex)
            {
                // Exceptions include Add on a duplicate key; ex.Data is printed through its
                // ToString.
                Debug.Print("ERROR mergeEquipments: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for EventClasses
        /// </summary>
        /// <returns></returns>
        private bool mergeEventClasses()
        {
            // Same structure as mergeEquipments, but the rename signal and compared fields differ.
            Parameter_EventClasses parameterEventClasses = (Parameter_EventClasses)parametersWizard[2];                   
            parameterEventClasses.EventClassesMerged.Clear();
            //Merge Databasestore with WorkspaceStore.
            
            try
            {
                foreach (KeyValuePair<string, EventClassEntry> kvpEntryWS in parameterEventClasses.EventClassesWorkspace)
                {
                    EventClassEntry entryDB = new EventClassEntry();
                    EventClassEntry entryMerged = new EventClassEntry();
                    EventClassEntry entryWS = kvpEntryWS.Value;

                    // Matched by the workspace key in the database dictionary.
                    if (parameterEventClasses.EventClassesDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        // For event classes a differing Import_Tag is the rename signal, logged as
                        // "Renamed from old tag to new tag".
                        if (entryWS.Import_Tag != entryDB.Import_Tag)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Event class ", "Renamed from '" + entryDB.Import_Tag + "' to '" + entryWS.Import_Tag + "'" });
                            entryMerged.IsUpdate = true;
                            isEqual = false;
                        }

                        // Colors, severity and description complete the comparison; Reference and
                        // Visualname are not compared.
                        isEqual = isEqual && entryWS.Color_R == entryDB.Color_R;
                        isEqual = isEqual && entryWS.Color_G == entryDB.Color_G;
                        isEqual = isEqual && entryWS.Color_B == entryDB.Color_B;
                        isEqual = isEqual && entryWS.Severity == entryDB.Severity;
                        isEqual = isEqual && entryWS.Description == entryDB.Description;

                        
                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                              
                            entryMerged.ID = entryDB.ID;
                            // Unchanged class: every field is taken from the database copy,
                            // including Reference.
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;

                            entryMerged.Description = entryDB.Description;
                            entryMerged.Color_R = entryDB.Color_R;
                            entryMerged.Color_G = entryDB.Color_G;
                            entryMerged.Color_B = entryDB.Color_B;
                            entryMerged.Severity = entryDB.Severity;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            // Changed class: workspace values win, except ID and Visualname, which
                            // stay from the database.
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;

                            entryMerged.Description = entryWS.Description;
                            entryMerged.Color_R = entryWS.Color_R;
                            entryMerged.Color_G = entryWS.Color_G;
                            entryMerged.Color_B = entryWS.Color_B;
                            entryMerged.Severity = entryWS.Severity;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;
                        }
                        // Keyed by Reference, which in the unchanged case comes from the database
                        // entry.
                        parameterEventClasses.EventClassesMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Name = entryWS.Name;
                        // New classes use Name as both Visualname and Import_Tag, and are flagged
                        // IsInsert and unselected.
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Name;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Color_R = entryWS.Color_R;
                        entryMerged.Color_G = entryWS.Color_G;
                        entryMerged.Color_B = entryWS.Color_B;
                        entryMerged.Severity = entryWS.Severity;
                        entryMerged.Import_Tag = entryWS.Name;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        parameterEventClasses.EventClassesMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                // Same cleanup as for equipments: leftover database keys are those with no
                // workspace entry under the same key.
                foreach (KeyValuePair<string, EventClassEntry> item in parameterEventClasses.EventClassesMerged)
                {
                    parameterEventClasses.EventClassesDB.Remove(item.Key);
                    parameterEventClasses.EventClassesWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterEventClasses.EventClassesDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EventClassEntry> kvpEntryDB in parameterEventClasses.EventClassesDB)
                    {
                        EventClassEntry entryDeleted = kvpEntryDB.Value;

                        // Database-only classes are flagged IsDeleted; deleteEventClasses deletes
                        // every such entry without checking IsSelected.
                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        parameterEventClasses.EventClassesMerged.Add(entryDeleted.Reference, entryDeleted);
                    }
                   
                    // Emptied after use; reloading is needed before another merge.
                    parameterEventClasses.EventClassesDB.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeEventClasses: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Event Groups
        /// </summary>
        /// <returns></returns>
        private bool mergeEventGroups()
        {
            // Same structure as mergeEventClasses, without the severity field.
            Parameter_EventGroups parameterEventGroups = (Parameter_EventGroups)parametersWizard[3]; 
            parameterEventGroups.EventGroupsMerged.Clear();
            //Merge Databasestore with WorkspaceStore.
            
            try
            {
                foreach (KeyValuePair<string, EventGroupEntry> kvpEntryWS in parameterEventGroups.EventGroupsWorkspace)
                {
                    EventGroupEntry entryDB = new EventGroupEntry();
                    EventGroupEntry entryMerged = new EventGroupEntry();
                    EventGroupEntry entryWS = kvpEntryWS.Value;

                    if (parameterEventGroups.EventGroupsDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;
                     
                        // A differing Import_Tag is the rename signal for event groups too.
                        if (entryWS.Import_Tag != entryDB.Import_Tag)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Event group ", "Renamed from '" + entryDB.Import_Tag + "' to '" + entryWS.Import_Tag + "'" });
                            entryMerged.IsUpdate = true;
                            isEqual = false;
                        }

                        // The compared fields are color and description; event groups have no
                        // severity.
                        isEqual = isEqual && entryWS.Color_R == entryDB.Color_R;
                        isEqual = isEqual && entryWS.Color_G == entryDB.Color_G;
                        isEqual = isEqual && entryWS.Color_B == entryDB.Color_B;
                        isEqual = isEqual && entryWS.Description == entryDB.Description;
                        
                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                              
                            entryMerged.ID = entryDB.ID;
                            // Unchanged group: every field from the database copy.
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;

                            entryMerged.Description = entryDB.Description;
                            entryMerged.Color_R = entryDB.Color_R;
                            entryMerged.Color_G = entryDB.Color_G;
                            entryMerged.Color_B = entryDB.Color_B;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            // Changed group: workspace values except ID and Visualname.
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;

                            entryMerged.Description = entryWS.Description;
                            entryMerged.Color_R = entryWS.Color_R;
                            entryMerged.Color_G = entryWS.Color_G;
                            entryMerged.Color_B = entryWS.Color_B;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;
                        }
                        parameterEventGroups.EventGroupsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Name = entryWS.Name;
                        // New groups, like new classes, use Name for Visualname and Import_Tag.
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Name;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Color_R = entryWS.Color_R;
                        entryMerged.Color_G = entryWS.Color_G;
                        entryMerged.Color_B = entryWS.Color_B;
                        entryMerged.Import_Tag = entryWS.Name;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        parameterEventGroups.EventGroupsMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                // Cleanup by merged key as in the other merges.
                foreach (KeyValuePair<string, EventGroupEntry> item in parameterEventGroups.EventGroupsMerged)
                {
                    parameterEventGroups.EventGroupsDB.Remove(item.Key);
                    parameterEventGroups.EventGroupsWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterEventGroups.EventGroupsDB.Count > 0)
                {
                    foreach (KeyValuePair<string, EventGroupEntry> kvpEntryDB in parameterEventGroups.EventGroupsDB)
                    {
                        EventGroupEntry entryDeleted = kvpEntryDB.Value;

                        // Leftover database groups become deletes, with preselection from
                        // isDBDataSelected.
                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        parameterEventGroups.EventGroupsMerged.Add(entryDeleted.Reference, entryDeleted);
                    }
                   
                    parameterEventGroups.EventGroupsDB.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeEventGroups: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Users
        /// </summary>
        /// <returns></returns>
        private bool mergeUsers()
        {
            // Same merge pattern, but users have no rename detection.
            Parameter_Users parameterUsers = (Parameter_Users)parametersWizard[4];
            parameterUsers.UsersMerged.Clear();
            //Merge Databasestore with WorkspaceStore.
            
            try
            {
                foreach (KeyValuePair<string, UserEntry> kvpEntryWS in parameterUsers.UsersWorkspace)
                {
                    UserEntry entryDB = new UserEntry();
                    UserEntry entryMerged = new UserEntry();
                    UserEntry entryWS = kvpEntryWS.Value;

                    if (parameterUsers.UsersDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        // A changed Import_Tag only makes the entry unequal and flagged for
                        // update; nothing is added to ListOfRenamedObjects.
                        isEqual = isEqual && entryWS.Description == entryDB.Description;
                        isEqual = isEqual && entryWS.Roles == entryDB.Roles;
                        isEqual = isEqual && entryWS.Rights == entryDB.Rights;
                        isEqual = isEqual && entryWS.Import_Tag == entryDB.Import_Tag;
                        
                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                              
                            entryMerged.ID = entryDB.ID;
                            // Unchanged user: every field from the database, with IsUpdate left
                            // unset.
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Roles = entryDB.Roles;
                            entryMerged.Rights = entryDB.Rights;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            // Changed user: ID and Visualname stay from the database, everything
                            // else comes from the workspace.
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.Rights = entryWS.Rights;
                            entryMerged.Roles = entryWS.Roles;
							entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;
                        }
                        parameterUsers.UsersMerged.Add(entryMerged.Reference, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Name = entryWS.Name;
                        // New users show their Reference as Visualname, and Roles and Rights are
                        // not copied onto the new entry.
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Reference;
                        entryMerged.Description = entryWS.Description;
						entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        parameterUsers.UsersMerged.Add(entryMerged.Reference, entryMerged);
                    }
                }

                // Cleanup by merged key, leaving database-only users.
                foreach (KeyValuePair<string, UserEntry> item in parameterUsers.UsersMerged)
                {
                    parameterUsers.UsersDB.Remove(item.Key);
                    parameterUsers.UsersWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterUsers.UsersDB.Count > 0)
                {
                    foreach (KeyValuePair<string, UserEntry> kvpEntryDB in parameterUsers.UsersDB)
                    {
                        UserEntry entryDeleted = kvpEntryDB.Value;

                        // Database-only users become deletes; deleteUsers deletes them whether or
                        // not they are selected.
                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        parameterUsers.UsersMerged.Add(entryDeleted.Reference, entryDeleted);
                    }
                   
                    parameterUsers.UsersDB.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeUsers: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Projects
        /// </summary>
        /// <returns></returns>
        private bool mergeProjects()
        {
            // Project merge. Entries are keyed by Import_Tag, shifts are merged per project, and
            // projects are never flagged for deletion.
            Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[5];
            parameterProjects.ProjectsMerged.Clear();
            //Merge Databasestore with WorkspaceStore.
            
            try
            {
                foreach (KeyValuePair<string, ProjectEntry> kvpEntryWS in parameterProjects.ProjectsWorkspace)
                {
                    ProjectEntry entryDB = new ProjectEntry();
                    ProjectEntry entryMerged = new ProjectEntry();
                    ProjectEntry entryWS = kvpEntryWS.Value;

                    // Matched by the workspace key against the database projects.
                    if (parameterProjects.ProjectsDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;
                       
                        // A differing Reference is the rename signal for projects.
                        if (entryWS.Reference != entryDB.Reference)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Project ", "Renamed from '" + entryDB.Reference + "' to '" + entryWS.Reference + "'" });
                            entryMerged.IsUpdate = true;
                            isEqual = false;
                        }

                        // Server and Standby come from the workspace only when networking is
                        // active there; otherwise the database values are kept. Neither takes part
                        // in the equality check.
                        if (entryWS.IsNetworkActive)
			            {
                            entryMerged.Server = entryWS.Server;
				            entryMerged.Standby = entryWS.Standby;
			            }
			            else
			            {
                            entryMerged.Server = entryDB.Server;
                            entryMerged.Standby = entryDB.Standby;
			            }

                        // Shift collections count as equal when their sizes match and every
                        // workspace key exists in the database, which with equal sizes means the
                        // same key set. The contents of each shift are not compared.
                        if (entryWS.EquipmentShiftCollection.Count != entryDB.EquipmentShiftCollection.Count)
                        {
                            isEqual = false;
                        }
                        else
                        {
                            foreach (KeyValuePair<string, EquipmentShiftEntry> item in entryWS.EquipmentShiftCollection)
                            {
                                if (!entryDB.EquipmentShiftCollection.ContainsKey(item.Key))
                                {
                                    isEqual = false;
                                    break;
                                }
                            }

                        }
                        

                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                              
                            entryMerged.ID = entryDB.ID;
							// Unchanged project: ID, names and Import_Tag from the database, with
							// an explicit IsUpdate false.
							entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = false;
                        }
                        else
                        {
                            entryMerged.ID = entryDB.ID;
                            // Changed project: ID and Visualname from the database, and the rest
                            // from the workspace.
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
							entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;
                        }
                        // Shifts are merged in both branches. The call fills the merged collection
                        // and empties the shift dictionaries of entryDB and entryWS, which are the
                        // source entries themselves.
                        mergeEquipmentShift(ref entryMerged.EquipmentShiftCollection, ref entryDB.EquipmentShiftCollection, ref entryWS.EquipmentShiftCollection);
                        // Keyed by Import_Tag rather than Reference; the cleanup below and later
                        // project lookups by GUID text use this key.
                        parameterProjects.ProjectsMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Reference = entryWS.Reference;
                        // New project: all values from the workspace, Reference shown as
                        // Visualname, unselected and flagged IsInsert.
                        entryMerged.Visualname = entryWS.Reference;
                        entryMerged.Server = entryWS.Server;
						entryMerged.Standby = entryWS.Standby;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        //If ProjectDB is null and use insert
                        if (entryDB == null)
                        {
                            // Replaces the null left by the failed TryGetValue, so that the call
                            // below can pass a field of entryDB by ref.
                            entryDB = new ProjectEntry();
                        }

                        // New projects still go through the shift merge, so their shifts carry
                        // insert flags for insertProjects.
                        mergeEquipmentShift(ref entryMerged.EquipmentShiftCollection, ref entryDB.EquipmentShiftCollection, ref entryWS.EquipmentShiftCollection);
                        parameterProjects.ProjectsMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                }

                // Only the database side is trimmed; ProjectsWorkspace keeps its entries.
                foreach (KeyValuePair<string, ProjectEntry> item in parameterProjects.ProjectsMerged)
                {
                    parameterProjects.ProjectsDB.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterProjects.ProjectsDB.Count > 0)
                {
                    // Database projects without a workspace match are dropped without any delete
                    // flag.
                    parameterProjects.ProjectsDB.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeProjects: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Variables
        /// </summary>
        /// <returns></returns>
        private bool mergeVariables()
        {
            // Variable merge, keyed by Import_Tag. It uses ProjectsMerged when deciding deletions,
            // so mergeProjects must have run first.
            Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
            parameterVariables.VariablesMerged.Clear();
            //Merge Databasestore with WorkspaceStore.

            try
            {
                foreach (KeyValuePair<string, VariableEntry> kvpEntryWS in parameterVariables.VariablesWorkspace)
                {
                    VariableEntry entryDB = new VariableEntry();
                    VariableEntry entryMerged = new VariableEntry();
                    VariableEntry entryWS = kvpEntryWS.Value;

                    // Matched by the workspace key, whose text begins with the project GUID, as
                    // the duplicate check below assumes.
                    if (parameterVariables.VariablesDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        // A differing Reference is the rename signal for variables.
                        if (entryWS.Reference != entryDB.Reference)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Variable ", "Renamed from '" + entryDB.Reference + "' to '" + entryWS.Reference + "'" });
                            entryMerged.IsUpdate = true;
                            isEqual = false;
                        }

                        // Description, data type and first meaning are compared with short-circuit
                        // &&.
                        isEqual = isEqual && entryWS.Description == entryDB.Description;
                        isEqual = isEqual && entryWS.Datatype == entryDB.Datatype;
                        isEqual = isEqual && entryWS.FirstMeaning == entryDB.FirstMeaning;

                        // With &= each helper is still called even when isEqual is already false.
                        isEqual &= entryWS.IsFollowingMeaningsEqual(entryDB.FollowMeanings);
                        isEqual &= entryWS.IsWaterfallListEqual(entryDB.Waterfalls);
                        isEqual &= entryWS.IsEquipmentGuidEqual(entryDB.EquipmentGuid);
                        isEqual = isEqual && entryWS.RangeMax == entryDB.RangeMax;
                        isEqual = isEqual && entryWS.RangeMin == entryDB.RangeMin;
                        isEqual = isEqual && entryWS.Unit == entryDB.Unit;
                        isEqual = isEqual && entryWS.Decimals == entryDB.Decimals;
                        isEqual = isEqual && entryWS.HysteresisPos == entryDB.HysteresisPos;
                        isEqual = isEqual && entryWS.HysteresisNeg == entryDB.HysteresisNeg;

                        // Compares both columns of every row of the two-dimensional Limit array.
                        // The row count is taken from the workspace entry, so the database array
                        // needs at least as many rows.
                        for (int i = 0; i < entryWS.Limit.GetLength(0); i++)
                        {
                            isEqual = isEqual && entryWS.Limit[i, 0] == entryDB.Limit[i, 0];
                            isEqual = isEqual && entryWS.Limit[i, 1] == entryDB.Limit[i, 1];
                        }

                        // State names only count toward equality here; the merged state-name
                        // collection is built separately below.
                        isEqual &= entryWS.IsStateNameCollectionEqual(entryDB.StateNameCollection);

                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.

                            entryMerged.PvID = entryWS.PvID;
                            // Unchanged variable: PvID and GUIDs from the workspace, and IDs and
                            // value settings from the database.
                            entryMerged.ID = entryDB.ID;
                            entryMerged.ProjectGuid = entryWS.ProjectGuid;
                            entryMerged.EquipmentGuid = entryWS.EquipmentGuid;
                            entryMerged.ProjectID = entryDB.ProjectID;
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Datatype = entryDB.Datatype;
                            entryMerged.RecourcesLabel = entryDB.RecourcesLabel;

                            entryMerged.FirstMeaning = entryDB.FirstMeaning;
                            entryMerged.FollowMeanings = entryDB.FollowMeanings;

                            entryMerged.Waterfalls = entryDB.Waterfalls;
                            entryMerged.RangeMin = entryDB.RangeMin;
                            entryMerged.RangeMax = entryDB.RangeMax;
                            entryMerged.Unit = entryDB.Unit;
                            entryMerged.Decimals = entryDB.Decimals;
                            entryMerged.HysteresisNeg = entryDB.HysteresisNeg;
                            entryMerged.HysteresisPos = entryDB.HysteresisPos;

                            // IsRemaLinked always comes from the workspace, in all three cases.
                            entryMerged.IsRemaLinked = entryWS.IsRemaLinked;

                            // Limits are copied row by row, so the merged entry's array keeps its
                            // own instance and row count.
                            for (int i = 0; i < entryMerged.Limit.GetLength(0); i++)
                            {
                                entryMerged.Limit[i, 0] = entryDB.Limit[i, 0];
                                entryMerged.Limit[i, 1] = entryDB.Limit[i, 1];
                            }
                            // Import_Tag comes from the workspace even for unchanged variables.
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = false;

                            // State names are merged even when the variable itself is unchanged,
                            // because the state-name collection is built only by this call.
                            mergeStateName(ref entryMerged.StateNameCollection, ref entryDB.StateNameCollection, ref entryWS.StateNameCollection);
                        }
                        else
                        {
                            entryMerged.PvID = entryWS.PvID;
                            // Changed variable: ID, ProjectID, Visualname and RecourcesLabel stay
                            // from the database, and the rest comes from the workspace.
                            entryMerged.ID = entryDB.ID;
                            entryMerged.ProjectGuid = entryWS.ProjectGuid;
                            entryMerged.EquipmentGuid = entryWS.EquipmentGuid;
                            entryMerged.ProjectID = entryDB.ProjectID;

                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.Datatype = entryWS.Datatype;
                            entryMerged.RecourcesLabel = entryDB.RecourcesLabel;

                            entryMerged.FirstMeaning = entryWS.FirstMeaning;
                            entryMerged.FollowMeanings = entryWS.FollowMeanings;

                            entryMerged.Waterfalls = entryWS.Waterfalls;
                            entryMerged.RangeMin = entryWS.RangeMin;
                            entryMerged.RangeMax = entryWS.RangeMax;
                            entryMerged.Unit = entryWS.Unit;
                            entryMerged.Decimals = entryWS.Decimals;
                            entryMerged.HysteresisNeg = entryWS.HysteresisNeg;
                            entryMerged.HysteresisPos = entryWS.HysteresisPos;

                            entryMerged.IsRemaLinked = entryWS.IsRemaLinked;

                            for (int i = 0; i < entryMerged.Limit.GetLength(0); i++)
                            {
                                entryMerged.Limit[i, 0] = entryWS.Limit[i, 0];
                                entryMerged.Limit[i, 1] = entryWS.Limit[i, 1];
                            }
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            // Changed variables are flagged for update even when only the state
                            // names differ.
                            entryMerged.IsUpdate = true;

                            mergeStateName(ref entryMerged.StateNameCollection, ref entryDB.StateNameCollection, ref entryWS.StateNameCollection);
                        }
        
                        // Keyed by Import_Tag, so the cleanup below relies on that tag matching
                        // the source dictionaries' key.
                        parameterVariables.VariablesMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        bool isVisualnameDouble = parameterVariables.VariablesDB.Any(p => p.Key.StartsWith(kvpEntryWS.Value.ProjectGuid.ToString()) && p.Value.Visualname == kvpEntryWS.Value.Visualname);

                        // The check above is true when a database variable of the same project,
                        // one whose key starts with the project GUID text, already has this
                        // workspace Visualname.
                        entryMerged.PvID = entryWS.PvID;
                        entryMerged.Reference = entryWS.Reference;
                        // New variables show their Reference as Visualname.
                        entryMerged.Visualname = entryWS.Reference;
                        // The workspace's own flag is kept and is only ever raised to true by the
                        // database check.
                        entryMerged.IsVisualnameDouble = entryWS.IsVisualnameDouble;
                        if (isVisualnameDouble)
                        {
                            entryMerged.IsVisualnameDouble = true;
                        }
                        
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.EquipmentGuid = entryWS.EquipmentGuid;

                        entryMerged.Description = entryWS.Description;
                        entryMerged.Datatype = entryWS.Datatype;
                        entryMerged.RecourcesLabel = entryWS.RecourcesLabel;

                        entryMerged.FirstMeaning = entryWS.FirstMeaning;
                        entryMerged.FollowMeanings = entryWS.FollowMeanings;

                        entryMerged.Waterfalls = entryWS.Waterfalls;
                        entryMerged.RangeMin = entryWS.RangeMin;
                        entryMerged.RangeMax = entryWS.RangeMax;
                        entryMerged.Unit = entryWS.Unit;
                        entryMerged.Decimals = entryWS.Decimals;
                        entryMerged.HysteresisNeg = entryWS.HysteresisNeg;
                        entryMerged.HysteresisPos = entryWS.HysteresisPos;

                        entryMerged.IsRemaLinked = entryWS.IsRemaLinked;

                        for (int i = 0; i < entryMerged.Limit.GetLength(0); i++)
                        {
                            entryMerged.Limit[i, 0] = entryWS.Limit[i, 0];
                            entryMerged.Limit[i, 1] = entryWS.Limit[i, 1];
                        }
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        // New variables start unselected; insertVariables also inserts them when
                        // IsSankey has been set.
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        //If VariableDB is null and use insert
                        if (entryDB == null)
                        {
                            // Replaces the null from the failed TryGetValue so that its state-name
                            // field can be passed by ref below.
                            entryDB = new VariableEntry();
                        }

                        // Merges state names with an empty or fresh database side, so every state
                        // name of a new variable ends up flagged IsInsert.
                        mergeStateName(ref entryMerged.StateNameCollection, ref entryDB.StateNameCollection, ref entryWS.StateNameCollection);

                        parameterVariables.VariablesMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                }

                // Cleanup by merged key; leftover database keys are variables without a workspace
                // match.
                foreach (KeyValuePair<string, VariableEntry> item in parameterVariables.VariablesMerged)
                {
                    parameterVariables.VariablesDB.Remove(item.Key);
                    parameterVariables.VariablesWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterVariables.VariablesDB.Count > 0)
                {
                    // Database-only variables are flagged deleted only when their project is a key
                    // in ProjectsMerged.
                    Parameter_Projects projectMerged = (Parameter_Projects)parametersWizard[5];

                    foreach (KeyValuePair<string, VariableEntry> kvpEntryDB in parameterVariables.VariablesDB)
                    {
                        // The project key is the part of Import_Tag before the first underscore.
                        // For example, "P_17" gives "P", and a tag with no underscore is used
                        // whole.
                        String ProjectGUID = kvpEntryDB.Value.Import_Tag.Split(new char[] { '_' }).First();

                        // ProjectsMerged is keyed by project Import_Tag, so this test expects
                        // project Import_Tags to be the same text as this prefix.
                        if (projectMerged.ProjectsMerged.ContainsKey(ProjectGUID))
                        {
                            VariableEntry entryDeleted = kvpEntryDB.Value;

                            entryDeleted.IsDeleted = true;
                            entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                            // Deleted variables are added under their Import_Tag.
                            parameterVariables.VariablesMerged.Add(entryDeleted.Import_Tag, entryDeleted);
                        }
                       
                    }
                    // Variables of projects not in ProjectsMerged are discarded without a delete
                    // flag.
                    parameterVariables.VariablesDB.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeVariables: " + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for Archives
        /// </summary>
        /// <returns></returns>
        private bool mergeArchives()
        {
            // Archive merge, keyed by Import_Tag. After the entries are merged, source names are
            // filled in and follow-archive depths are recomputed for deleteArchives.
            Parameter_Archives parameterArchive = (Parameter_Archives)parametersWizard[6];            
            parameterArchive.ArchivesMerged.Clear();
            
            //Merge Databasestore with WorkspaceStore.
            try
            {
                foreach (KeyValuePair<string, ArchiveEntry> kvpEntryWS in parameterArchive.ArchivesWorkspace)
                {
                    ArchiveEntry entryDB = new ArchiveEntry();
                    ArchiveEntry entryMerged = new ArchiveEntry();
                    ArchiveEntry entryWS = kvpEntryWS.Value;

                    // Matched by the workspace key against the database archives.
                    if (parameterArchive.ArchivesDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        // A differing Reference is the rename signal for archives.
                        if (entryWS.Reference != entryDB.Reference)
                        {
                            entryMerged.IsRenamed = true;
                            ListOfRenamedObjects.Add(new string[] { "Archive ", "Renamed from '" + entryDB.Reference + "' to '" + entryWS.Reference + "'" });
                            entryMerged.IsUpdate = true;
                            isEqual = false;
                        }

                        // Description, cycle time and batch flag are compared, then the equipment
                        // links and the variable-archive links.
                        isEqual = isEqual && entryWS.Description == entryDB.Description;
                        isEqual = isEqual && entryWS.Cycletime == entryDB.Cycletime;
                        isEqual = isEqual && entryWS.BatchArchive == entryDB.BatchArchive;

                        isEqual &= entryWS.IsEquipmentGuidEqual(entryDB.EquipmentGuid);
                        isEqual &= entryWS.IsVariableArchiveCollectionEqual(entryDB.VariableArchiveCollection);

                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.

                            entryMerged.ID = entryDB.ID;
                            // Unchanged archive: database IDs, names, timing and Import_Tag, plus
                            // workspace short names, GUIDs and DynProperty values; IsUpdate and
                            // IsInsert are explicitly false.
                            entryMerged.Project_ID = entryDB.Project_ID;
                            entryMerged.Parent_ID = entryDB.Parent_ID;
                            entryMerged.LongName = entryWS.LongName;
                            entryMerged.EquipmentGuid = entryWS.EquipmentGuid;
                            // ArchiveShortName and SourceShortName always come from the workspace;
                            // they link follow archives to their source for the recursive helpers.
                            entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                            entryMerged.SourceShortName = entryWS.SourceShortName;
                            entryMerged.Reference = entryDB.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryDB.Description;
                            entryMerged.Cycletime = entryDB.Cycletime;
                            entryMerged.BatchArchive = entryDB.BatchArchive;
                            entryMerged.ProjectGuid = entryWS.ProjectGuid;
                            entryMerged.DynPropertyModus = entryWS.DynPropertyModus;
                            entryMerged.DynPropertyCyclic = entryWS.DynPropertyCyclic;
                            entryMerged.DynPropertyTimeGap = entryWS.DynPropertyTimeGap;
                            entryMerged.DynPropertySavingCycle = entryWS.DynPropertySavingCycle;
                            entryMerged.Import_Tag = entryDB.Import_Tag;                           
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = false;
                            entryMerged.IsInsert = false;

                            // Archive-variable links are merged in both branches, and each match
                            // comes out flagged for update.
                            mergeArchiveVariables(ref entryMerged.VariableArchiveCollection, ref entryDB.VariableArchiveCollection, ref entryWS.VariableArchiveCollection);
                        }
                        else
                        {
                            // Changed archive: the database IDs and Visualname are kept, and the
                            // descriptive values come from the workspace.
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Project_ID = entryDB.Project_ID;
                            entryMerged.Parent_ID = entryDB.Parent_ID;
                            entryMerged.LongName = entryWS.LongName;
                            entryMerged.EquipmentGuid = entryWS.EquipmentGuid;
                            entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                            entryMerged.SourceShortName = entryWS.SourceShortName;
                            entryMerged.Reference = entryWS.Reference;
                            entryMerged.Visualname = entryDB.Visualname;
                            entryMerged.Description = entryWS.Description;
                            entryMerged.Cycletime = entryWS.Cycletime;
                            entryMerged.BatchArchive = entryWS.BatchArchive;
                            entryMerged.ProjectGuid = entryWS.ProjectGuid;
                            // DynPropertyModus, DynPropertyCyclic and DynPropertyTimeGap stay from
                            // the database, while DynPropertySavingCycle comes from the workspace.
                            entryMerged.DynPropertyModus = entryDB.DynPropertyModus;
                            entryMerged.DynPropertyCyclic = entryDB.DynPropertyCyclic;
                            entryMerged.DynPropertyTimeGap = entryDB.DynPropertyTimeGap;
                            entryMerged.DynPropertySavingCycle = entryWS.DynPropertySavingCycle;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;

                            mergeArchiveVariables(ref entryMerged.VariableArchiveCollection, ref entryDB.VariableArchiveCollection, ref entryWS.VariableArchiveCollection);
                        }
                        // Keyed by Import_Tag, which for a changed archive comes from the
                        // workspace.
                        parameterArchive.ArchivesMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.LongName = entryWS.LongName;
                        entryMerged.EquipmentGuid = entryWS.EquipmentGuid;
                        entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                        entryMerged.SourceShortName = entryWS.SourceShortName;
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Visualname = entryWS.Reference;
                        entryMerged.Description = entryWS.Description;
                        entryMerged.Cycletime = entryWS.Cycletime;
                        entryMerged.BatchArchive = entryWS.BatchArchive;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.DynPropertyModus = entryWS.DynPropertyModus;
                        entryMerged.DynPropertyCyclic = entryWS.DynPropertyCyclic;
                        entryMerged.DynPropertyTimeGap = entryWS.DynPropertyTimeGap;
                        entryMerged.DynPropertySavingCycle = entryWS.DynPropertySavingCycle;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        //If archiveDB is null and use insert
                        if (entryDB == null)
                        {
                            // Replaces the null from the failed TryGetValue so that its link
                            // collection can be passed by ref.
                            entryDB = new ArchiveEntry();
                        }
                        mergeArchiveVariables(ref entryMerged.VariableArchiveCollection, ref entryDB.VariableArchiveCollection, ref entryWS.VariableArchiveCollection);
                        parameterArchive.ArchivesMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                }

                // Cleanup by merged key; what remains in ArchivesDB has no workspace match.
                foreach (KeyValuePair<string, ArchiveEntry> item in parameterArchive.ArchivesMerged)
                {
                    parameterArchive.ArchivesDB.Remove(item.Key);
                    parameterArchive.ArchivesWorkspace.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (parameterArchive.ArchivesDB.Count > 0)
                {
                    // The same project filter as for variables: only archives whose Import_Tag
                    // prefix is a ProjectsMerged key become deletes.
                    Parameter_Projects projectMerged = (Parameter_Projects)parametersWizard[5];

                    foreach (KeyValuePair<string, ArchiveEntry> kvpEntryDB in parameterArchive.ArchivesDB)
                    {
                        String ProjectGUID = kvpEntryDB.Value.Import_Tag.Split(new char[] { '_' }).First();

                        if (projectMerged.ProjectsMerged.ContainsKey(ProjectGUID))
                        {

                            ArchiveEntry entryDeleted = kvpEntryDB.Value;

                            entryDeleted.IsDeleted = true;
                            // Deleted archives take ArchiveShortName and LongName from their
                            // database Reference and Description, so the name-based follow-archive
                            // lookups below can reach them.
                            entryDeleted.ArchiveShortName = entryDeleted.Reference;
                            entryDeleted.LongName = entryDeleted.Description;
                            entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                            // Skips a database archive whose Import_Tag is already a key in
                            // ArchivesMerged, which Add would reject.
                            if (!parameterArchive.ArchivesMerged.ContainsKey(entryDeleted.Import_Tag))
                            {
                                parameterArchive.ArchivesMerged.Add(entryDeleted.Import_Tag, entryDeleted);
                            }
                        }
                    }

                    // Archives of other projects are discarded without a delete flag.
                    parameterArchive.ArchivesDB.Clear();
                }
                // Entries with no source name but a non-zero FollowArchiveDepth get their source
                // from the archive whose ID equals their Parent_ID.
                foreach (ArchiveEntry archiveParentMerged in parameterArchive.ArchivesMerged.Values)
                {
                    if (string.IsNullOrEmpty(archiveParentMerged.SourceShortName) && archiveParentMerged.FollowArchiveDepth != 0)
                    {
                        // Several merged archives can share one ID, so only exactly one match is
                        // used.
                        Dictionary<string, ArchiveEntry> archiveParent = parameterArchive.ArchivesMerged.Where(a => a.Value.ID == archiveParentMerged.Parent_ID).ToDictionary(k => k.Key, v => v.Value);
                        if (archiveParent != null && archiveParent.Count == 1)
                        {
                            // The parent's Reference becomes the source name; for deleted parents
                            // it equals their ArchiveShortName, set above.
                            archiveParentMerged.SourceShortName = archiveParent.Values.First().Reference;
                        }
                    }
                }

                // Each archive without a source is a root, and depths are recomputed from it. For
                // example, root R, follower F (source R) and follower G (source F) give F depth 1
                // and G depth 2.
                foreach (KeyValuePair<string, ArchiveEntry> keyValue in parameterArchive.ArchivesMerged)
                {
                    if (string.IsNullOrEmpty(keyValue.Value.SourceShortName))
                    {
                        recursiveFindDepthFollowArchive(keyValue.Value.ArchiveShortName, ref parameterArchive, 0);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeArchives: " + ex.Message + " " + ex.Source + " " +  ex.Data);
                return false;
            }
        }

        /// <summary>
        /// Merges Sankey diagrams by workspace key. Database diagrams with no workspace match are
        /// not added, so no Sankey definition is ever flagged for deletion.
        /// </summary>
        private bool mergeSankeyDiagram()
        {
            try
            {
                Parameter_Sankeys parameterSankeys = (Parameter_Sankeys)parametersWizard[8];

                // Rebuilt on each call, while SankeysDB is left as loaded.
                parameterSankeys.SankeysMerged.Clear();
                //Loop through workspace

                foreach (KeyValuePair<string, SankeyDiagramEntry> kvpEntryWS in parameterSankeys.SankeysWorkspace)
                {
                    // TryGetValue overwrites this; on a miss it becomes null.
                    SankeyDiagramEntry entryDB = new SankeyDiagramEntry();
                    SankeyDiagramEntry entryWS = kvpEntryWS.Value;
                    SankeyDiagramEntry entryMerged = new SankeyDiagramEntry();

                    // Matched by the workspace key against the database diagrams.
                    if (parameterSankeys.SankeysDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        //Compare the values
                        isEqual = isEqual && (entryWS.Visualname == entryDB.Visualname);
                        // Compares the loss settings, colors, relative-values flag and aggregate
                        // function one by one.
                        isEqual = isEqual && (entryWS.LossDetectionActive == entryDB.LossDetectionActive);
                        isEqual = isEqual && (entryWS.LossColorR == entryDB.LossColorR);
                        isEqual = isEqual && (entryWS.LossColorG == entryDB.LossColorG);
                        isEqual = isEqual && (entryWS.LossColorB == entryDB.LossColorB);
                        isEqual = isEqual && (entryWS.UndefinedInputColorR == entryDB.UndefinedInputColorR);
                        isEqual = isEqual && (entryWS.UndefinedInputColorG == entryDB.UndefinedInputColorG);
                        isEqual = isEqual && (entryWS.UndefinedInputColorB == entryDB.UndefinedInputColorB);
                        isEqual = isEqual && (entryWS.RelativeValues == entryDB.RelativeValues);
                        isEqual = isEqual && (entryWS.AggregateFunc == entryDB.AggregateFunc);

                        // The object collection and the variable list are compared by helper
                        // methods on the entry.
                        isEqual &= (entryWS.IsSankeyObjectsCollectionEqual(entryDB.SankeyObjects));
                        isEqual &= (entryWS.IsSankeyVariableListEqual(entryDB.SankeyVariables));

                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.

                            entryMerged.Visualname = entryWS.Visualname;
                            // Unchanged diagrams are neither selected nor flagged, and carry no
                            // database ID.
                            entryMerged.LossDetectionActive = entryWS.LossDetectionActive;
                            entryMerged.LossColorR = entryWS.LossColorR;
                            entryMerged.LossColorG = entryWS.LossColorG;
                            entryMerged.LossColorB = entryWS.LossColorB;
                            entryMerged.UndefinedInputColorR = entryWS.UndefinedInputColorR;
                            entryMerged.UndefinedInputColorG = entryWS.UndefinedInputColorG;
                            entryMerged.UndefinedInputColorB = entryWS.UndefinedInputColorB;
                            entryMerged.RelativeValues = entryWS.RelativeValues;
                            entryMerged.AggregateFunc = entryWS.AggregateFunc;
                            entryMerged.IsSelected = false;
                            entryMerged.IsUpdate = false;

                            // The workspace collections are shared, not copied, so later changes
                            // to them show up in the merged entry.
                            entryMerged.SankeyObjects = entryWS.SankeyObjects;
                            entryMerged.SankeyVariables = entryWS.SankeyVariables;
                        }
                        else
                        {
                            // ID must be set before mergeSankeyObjects, which stamps it into each
                            // object's DBDiagrammID.
                            entryMerged.ID = entryDB.ID;
                            entryMerged.Visualname = entryWS.Visualname;
                            entryMerged.LossDetectionActive = entryWS.LossDetectionActive;
                            entryMerged.LossColorR = entryWS.LossColorR;
                            entryMerged.LossColorG = entryWS.LossColorG;
                            entryMerged.LossColorB = entryWS.LossColorB;
                            entryMerged.UndefinedInputColorR = entryWS.UndefinedInputColorR;
                            entryMerged.UndefinedInputColorG = entryWS.UndefinedInputColorG;
                            entryMerged.UndefinedInputColorB = entryWS.UndefinedInputColorB;
                            entryMerged.RelativeValues = entryWS.RelativeValues;
                            entryMerged.AggregateFunc = entryWS.AggregateFunc;
                            // Changed and new diagrams are preselected, unlike every other object
                            // type, whose new entries start unselected.
                            entryMerged.IsSelected = true;
                            entryMerged.IsUpdate = true;

                            mergeSankeyObjects(ref entryMerged.SankeyObjects, ref entryDB.SankeyObjects, ref entryWS.SankeyObjects, entryMerged.ID);
                            // Only the workspace list is passed, so every variable of a changed
                            // diagram is flagged for insert.
                            mergeSankeyVariables(ref entryMerged.SankeyVariables, ref entryWS.SankeyVariables);
                        }
                    }
                    else
                    {
                        //Entry not found in database; Insert to Database
                        entryMerged.Visualname = entryWS.Visualname;
                        entryMerged.LossDetectionActive = entryWS.LossDetectionActive;
                        entryMerged.LossColorR = entryWS.LossColorR;
                        entryMerged.LossColorG = entryWS.LossColorG;
                        entryMerged.LossColorB = entryWS.LossColorB;
                        entryMerged.UndefinedInputColorR = entryWS.UndefinedInputColorR;
                        entryMerged.UndefinedInputColorG = entryWS.UndefinedInputColorG;
                        entryMerged.UndefinedInputColorB = entryWS.UndefinedInputColorB;
                        entryMerged.RelativeValues = entryWS.RelativeValues;
                        entryMerged.AggregateFunc = entryWS.AggregateFunc;
                        // New diagrams are selected and flagged IsInsert, ready for
                        // insertSankeyDiagrams.
                        entryMerged.IsSelected = true;
                        entryMerged.IsInsert = true;

                        entryMerged.SankeyObjects = entryWS.SankeyObjects;
                        entryMerged.SankeyVariables = entryWS.SankeyVariables;
                    }

                    // Keyed by Visualname. Two workspace diagrams with the same Visualname make
                    // Add throw, and the method then returns false.
                    parameterSankeys.SankeysMerged.Add(entryMerged.Visualname, entryMerged);
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR: " + MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }
        #region private Sub functions
        /// <summary>
        /// Merge functionality with database and workspace for state name
        /// </summary>
        /// <returns></returns>
        private bool mergeStateName(ref Dictionary<string, StateNameEntry> DicMerged, ref Dictionary<string, StateNameEntry> DicDB, ref Dictionary<string, StateNameEntry> DicWS)
        {
            // Unlike the other sub-merges, DicMerged is not cleared first. The caller passes the
            // collection of an entry created just before the call.
            try
            {
                foreach (KeyValuePair<string, StateNameEntry> kvpEntryWS in DicWS)
                {
                    StateNameEntry entryDB = new StateNameEntry();
                    StateNameEntry entryWS = kvpEntryWS.Value;
                    StateNameEntry entryMerged = new StateNameEntry();

                    // Matched by key between the database and workspace state-name dictionaries.
                    if (DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        bool isEqual = true;

                        //Compare the values
                        isEqual = isEqual && (entryWS.RemaName == entryDB.RemaName);
                        // All seven properties, Import_Tag included, must match for a state name
                        // to count as unchanged.
                        isEqual = isEqual && (entryWS.StateValue == entryDB.StateValue);
                        isEqual = isEqual && (entryWS.StateText == entryDB.StateText);
                        isEqual = isEqual && (entryWS.Import_Tag == entryDB.Import_Tag);
                        isEqual = isEqual && (entryWS.ColorR == entryDB.ColorR);
                        isEqual = isEqual && (entryWS.ColorG == entryDB.ColorG);
                        isEqual = isEqual && (entryWS.ColorB == entryDB.ColorB);
                        
                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                            entryMerged.VariableID = entryDB.VariableID;
                            // Unchanged state name: every field from the database copy.
                            entryMerged.RemaName = entryDB.RemaName;
                            entryMerged.StateValue = entryDB.StateValue;
                            entryMerged.StateText = entryDB.StateText;
                            entryMerged.ColorR = entryDB.ColorR;
                            entryMerged.ColorG = entryDB.ColorG;
                            entryMerged.ColorB = entryDB.ColorB;
                            entryMerged.Import_Tag = entryDB.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        }
                        else
                        { 
                            // Changed state name: VariableID stays from the database, and the rest
                            // comes from the workspace.
                            entryMerged.VariableID = entryDB.VariableID;
                            entryMerged.RemaName = entryWS.RemaName;
                            entryMerged.StateValue = entryWS.StateValue;
                            entryMerged.StateText = entryWS.StateText;
                            entryMerged.ColorR = entryWS.ColorR;
                            entryMerged.ColorG = entryWS.ColorG;
                            entryMerged.ColorB = entryWS.ColorB;
                            entryMerged.Import_Tag = entryWS.Import_Tag;
                            entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                            entryMerged.IsUpdate = true;
                        }
                        // Keyed by Import_Tag; the cleanup below removes source keys by this tag.
                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.RemaName = entryWS.RemaName;
                        // New state name: all from the workspace, unselected and flagged IsInsert;
                        // no VariableID is set.
                        entryMerged.StateValue = entryWS.StateValue;
                        entryMerged.StateText = entryWS.StateText;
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
                }

                // Removes the processed keys from the source dictionaries, which are fields of the
                // entries in VariablesDB and VariablesWorkspace, so those collections shrink too.
                foreach (KeyValuePair<string, StateNameEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (DicDB.Count > 0)
                {
                    foreach (KeyValuePair<string, StateNameEntry> kvpEntryDB in DicDB)
                    {
                        StateNameEntry entryDeleted = kvpEntryDB.Value;

                        // Database-only state names become deletes, preselected from
                        // isDBDataSelected.
                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        DicMerged.Add(entryDeleted.Import_Tag, entryDeleted);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeStateName: " + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }
          /// <summary>
        /// Merge functionalaty with Database and Workspace for variables from archive
        /// </summary>
        /// <returns></returns>
        private bool mergeArchiveVariables(ref Dictionary<string, ArchiveVariableEntry> DicMerged, ref Dictionary<string, ArchiveVariableEntry> DicDB, ref Dictionary<string, ArchiveVariableEntry> DicWS)
        {

            //Merge Databasestore with WorkspaceStore.
            try
            {
                // The merged collection is cleared first, so any earlier content is discarded.
                DicMerged.Clear();
                foreach (KeyValuePair<string, ArchiveVariableEntry> kvpEntryWS in DicWS)
                {
                    ArchiveVariableEntry entryDB = new ArchiveVariableEntry();
                    ArchiveVariableEntry entryWS = kvpEntryWS.Value;
                    ArchiveVariableEntry entryMerged = new ArchiveVariableEntry();

                    // Any database match is flagged for update without comparing fields.
                    // Archive_ID, Variable_ID and compression stay from the database.
                    if (DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        entryMerged.Reference = entryWS.Reference;
                        entryMerged.Archive_ID = entryDB.Archive_ID;
                        entryMerged.Variable_ID = entryDB.Variable_ID;
                        entryMerged.Commpression = entryDB.Commpression;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.VarPvID = entryWS.VarPvID;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.ArchiveShortName = entryWS.ArchiveShortName;
                        entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        entryMerged.IsUpdate = true;

                        DicMerged.Add(entryMerged.Import_Tag, entryMerged);
                    }
                    else 
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Reference = entryWS.Reference;
                        // New link: reference, short name, compression and keys from the
                        // workspace, unselected and flagged IsInsert.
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
                }
                // Removes processed keys from the source entries' link dictionaries, by
                // Import_Tag.
                foreach (KeyValuePair<string, ArchiveVariableEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (DicDB.Count > 0)
                {
                    // Leftover database links become deletes, preselected from isDBDataSelected.
                    foreach (KeyValuePair<string, ArchiveVariableEntry> kvpEntryDB in DicDB)
                    {
                        ArchiveVariableEntry entryDeleted = kvpEntryDB.Value;

                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        DicMerged.Add(entryDeleted.Import_Tag, entryDeleted);
                    }
                    DicDB.Clear();
                }
                return true;
            }

            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeArchiveVariables: " + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }
        /// <summary>
        /// Merge functionalaty with Database and Workspace for EquipmentShifts
        /// </summary>
        /// <returns></returns>
        private bool mergeEquipmentShift(ref Dictionary<string, EquipmentShiftEntry> DicMerged, ref Dictionary<string, EquipmentShiftEntry> DicDB, ref Dictionary<string, EquipmentShiftEntry> DicWS)
        {
            try
            {
                // The merged shift collection is cleared first.
                DicMerged.Clear();
                foreach (KeyValuePair<string, EquipmentShiftEntry> kvpEntryWS in DicWS)
                {
                    EquipmentShiftEntry entryDB = new EquipmentShiftEntry();
                    EquipmentShiftEntry entryWS = kvpEntryWS.Value;
                    EquipmentShiftEntry entryMerged = new EquipmentShiftEntry();

                    // Matches always become updates, with no comparison. Shift name, IDs and
                    // Import_Tag come from the database, and the GUIDs from the workspace.
                    if (DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        entryMerged.Project_ID = entryDB.Project_ID;
                        entryMerged.Equipment_ID = entryDB.Equipment_ID;
                        entryMerged.Shift = entryDB.Shift;
                        entryMerged.PfsGrEqGuid = entryWS.PfsGrEqGuid;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.Import_Tag = entryDB.Import_Tag;
                        entryMerged.IsSelected = isDBDataSelected == true ? true : false;
                        entryMerged.IsUpdate = true;
                    }
                    else
                    {
                        //Key not in ditcionary; Entry is new
                        entryMerged.Project_ID = entryWS.Project_ID;
                        // New shift: every value from the workspace, unselected and flagged
                        // IsInsert.
                        entryMerged.Equipment_ID = entryWS.Equipment_ID;
                        entryMerged.Shift = entryWS.Shift;
                        entryMerged.PfsGrEqGuid = entryWS.PfsGrEqGuid;
                        entryMerged.ProjectGuid = entryWS.ProjectGuid;
                        entryMerged.Import_Tag = entryWS.Import_Tag;
                        entryMerged.IsSelected = false;
                        entryMerged.IsInsert = true;

                        //If EquipmentShitDB is null and use insert
                        if (entryDB == null)
                        {
                            // Replaces the null from the failed TryGetValue.
                            entryDB = new EquipmentShiftEntry();
                        }
                    }
                    // Keyed by Shift rather than the source key. The cleanup below removes by
                    // Shift, so it expects the source dictionaries to be keyed by shift name as
                    // well.
                    DicMerged.Add(entryMerged.Shift, entryMerged);
                }
                foreach (KeyValuePair<string, EquipmentShiftEntry> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (DicDB.Count > 0)
                {
                    // Leftover database shifts become deletes, also added under their Shift.
                    foreach (KeyValuePair<string, EquipmentShiftEntry> kvpEntryDB in DicDB)
                    {
                        EquipmentShiftEntry entryDeleted = kvpEntryDB.Value;

                        entryDeleted.IsDeleted = true;
                        entryDeleted.IsSelected = isDBDataSelected == true ? true : false;

                        DicMerged.Add(entryDeleted.Shift, entryDeleted);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR mergeEquipmentShift: " + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }

        /// <summary>
        /// Merges diagram objects keyed by SankeyHash. Every merged object gets the diagram's
        /// database ID passed in as SankeyDiagramDBID.
        /// </summary>
        private bool mergeSankeyObjects(ref Dictionary<int, SankeyObject> DicMerged, ref Dictionary<int, SankeyObject> DicDB, ref Dictionary<int, SankeyObject> DicWS, int SankeyDiagramDBID)
        {
            try
            {
                // Cleared first, so the merged diagram starts with no objects.
                DicMerged.Clear();
                foreach (KeyValuePair<int, SankeyObject> kvpEntryWS in DicWS)
                {
                    SankeyObject entryDB = new SankeyObject();
                    SankeyObject entryWS = kvpEntryWS.Value;
                    SankeyObject entryMerged = new SankeyObject();

                    // Matched by hash between the database and workspace object dictionaries.
                    if (DicDB.TryGetValue(kvpEntryWS.Key, out entryDB))
                    {
                        Debug.Print("Update or not exist in DB");
                        bool isEqual = true;

                        // With &= and == every property is compared; all eight must match for the
                        // object to stay unchanged.
                        isEqual &= (entryWS.Name == entryDB.Name);
                        isEqual &= (entryWS.ColorR == entryDB.ColorR);
                        isEqual &= (entryWS.ColorG == entryDB.ColorG);
                        isEqual &= (entryWS.ColorB == entryDB.ColorB);
                        isEqual &= (entryWS.HorizontalIndex == entryDB.HorizontalIndex);
                        isEqual &= (entryWS.VerticalIndex == entryDB.VerticalIndex);
                        isEqual &= (entryWS.IsStartElement == entryDB.IsStartElement);
                        isEqual &= (entryWS.IsEndElement == entryDB.IsEndElement);

                        if (isEqual == true)
                        {
                            //These entries are equals, write all variables into the new merged entry.
                             Debug.Print("Not update");

                            // Unchanged objects keep their database ID but are neither selected
                            // nor flagged.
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
                            // Import_Tag is the hash as text, for example hash 12345 gives
                            // "12345".
                            entryMerged.Import_Tag = entryWS.SankeyHash.ToString();
                            entryMerged.IsSelected = false;
                            entryMerged.IsUpdate = false;
                        }
                        else
                        {
                             Debug.Print("Update");
                            // Changed objects keep their database ID and are selected and flagged
                            // for update.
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
                        }
                    }
                    else
                    {
                        // New objects have no ID yet and are selected and flagged IsInsert.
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
                        entryMerged.IsInsert = true;
                    }

                    // Keyed by SankeyHash; a duplicate hash in the workspace makes Add throw.
                    DicMerged.Add(entryMerged.SankeyHash, entryMerged);
                }

                foreach (KeyValuePair<int, SankeyObject> item in DicMerged)
                {
                    DicDB.Remove(item.Key);
                    DicWS.Remove(item.Key);
                }

                //Remaining objects in the DB Dictonary will be deleted -> add to merged List
                if (DicDB.Count > 0)
                {
                    // Database-only objects become deletes.
                    foreach (KeyValuePair<int, SankeyObject> kvpEntryDB in DicDB)
                    {
                        SankeyObject entryDeleted = kvpEntryDB.Value;

                        entryDeleted.IsDeleted = true;
                        // Deleted objects are always selected, independent of isDBDataSelected.
                        entryDeleted.IsSelected = true;

                        DicMerged.Add(entryDeleted.SankeyHash, entryDeleted);
                    }
                    DicDB.Clear();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR: " + MethodBase.GetCurrentMethod().Name + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }

        private bool mergeSankeyVariables(ref List<SankeyVariable> ListMerged, ref List<SankeyVariable> ListWS)
        {
            try
            {
                // Cleared, then refilled from the workspace list alone; nothing is compared with
                // the database.
                ListMerged.Clear();

                foreach (SankeyVariable item in ListWS)
                {
                    SankeyVariable SankeyVariable = new SankeyVariable();
                    // Assigning item replaces the newly created object, so the list holds the
                    // workspace instances themselves and the flags below are set on them.
                    SankeyVariable = item;
                    // Every variable is flagged IsInsert and IsSelected.
                    SankeyVariable.IsInsert = true;
                    SankeyVariable.IsSelected = true;
                    ListMerged.Add(SankeyVariable);

                }
                
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR: " + MethodBase.GetCurrentMethod().Name + ex.Message + " " + ex.Source + " " + ex.Data);
                return false;
            }
        }
        #endregion
        #endregion
        #region Insert the data - private
        /// <summary>
        /// Insert all inserts to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <param name="PgbFinish">ProgressBar for progress output</param>
        /// <returns></returns>
        private bool insertsDB(ref ListBox LsbFinish, ref ProgressBar PgbFinish)
        {
            // Fixed order: equipments, event classes, event groups, users, projects, variables,
            // archives. The values 10 to 65 fit both Maximum values (70 and 200). Projects go in
            // before variables and archives, which read project IDs from the database.
            try
            {
                //Insert
                //1. Equipments
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 10, "==============================================================================================================");
                // Uses the overload that walks the workspace's root equipment models, inserting
                // each model before its groups.
                this.insertEquipments(ref LsbFinish, this.workspaceCollector.rootEquipmentModel);

                //2. Event classes
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 15, "==============================================================================================================");
                // Each insert helper removes its handled keys afterwards, so the update and delete
                // phases never see them.
                this.insertEventClasses(ref LsbFinish);

                //3. Event groups
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 20, "==============================================================================================================");
                this.insertEventGroups(ref LsbFinish);

                //4. Users
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 25, "==============================================================================================================");
                this.insertUsers(ref LsbFinish);

                //5. Projects
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 30, "==============================================================================================================");
                // Projects are not removed from ProjectsMerged after insertion.
                this.insertProjects(ref LsbFinish);

                //6. Variables
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 55, "==============================================================================================================");
                this.insertVariables(ref LsbFinish);

                //7. Archive
                this.updateFinishControls(ref LsbFinish, ref PgbFinish, 65, "==============================================================================================================");
                this.insertArchive(ref LsbFinish);

                // Returns true even when individual inserts failed; those are counted in
                // countErrors.
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertsDB: " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for equipments to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertEquipments(ref ListBox LsbFinish)
        {
            // Two passes: first every new, selected group is inserted, then parent and model IDs
            // are set for all of them. The ID update for each group therefore runs only after
            // every group of this run has been inserted.
            try
            {
              

                Parameter_Equipments parameterEquipments = (Parameter_Equipments)parametersWizard[1];
                
                List<String> LsitOfInsert = new List<String>();
                
                LsbFinish.Items.Add("   Inserting equipment groups into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                foreach (KeyValuePair<string, EquipmentEntry> kvpEntryMerged in parameterEquipments.EquipmentsMerged)
                {
                    // Only entries flagged IsInsert and selected are written.
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.InsertEquipment(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countInserts++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        // Keys are recorded whether or not the insert succeeded, so failed entries
                        // are also removed below and the later phases do not retry them.
                        LsitOfInsert.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();

                    }
                    
                }
                foreach (KeyValuePair<string, EquipmentEntry> kvpEntryMerged in parameterEquipments.EquipmentsMerged)
                {
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        // Runs for every new, selected entry, including those whose insert failed
                        // above.
                        if (!sqlCollector.UpdateEquipmentParentAndModelID(kvpEntryMerged.Value))
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR update parent and model ID!");
                            countErrors++;
                        }
                    }
                }
                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new equipment groups.");
                }
                else
                {
                    // Removal happens after enumeration because a Dictionary cannot be changed
                    // while a foreach runs over it.
                    foreach (string item in LsitOfInsert)
                    {
                        parameterEquipments.EquipmentsMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertEquipment: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Inserts per equipment model: first the model entry (Guid.Empty as ParentGuid), then each
        /// group listed in the matching RootElement's ModelGroups, looked up in EquipmentsMerged by
        /// GUID text. Each insert is followed at once by UpdateEquipmentParentAndModelID.
        /// </summary>
        private bool insertEquipments(ref ListBox LsbFinish, List<RootElement> RootModelList)
        {
             try
            {
                Parameter_Equipments parameterEquipments = (Parameter_Equipments)parametersWizard[1];

                List<String> ListOfInsert = new List<String>();

                LsbFinish.Items.Add("   Inserting equipment groups into the database...");
                LsbFinish.Items.Add("==============================================================================================================");

                // Models are the entries whose ParentGuid is Guid.Empty, copied into a separate
                // dictionary.
                Dictionary<String,EquipmentEntry> equipmentModels = parameterEquipments.EquipmentsMerged.Where(model => model.Value.ParentGuid == Guid.Empty).ToDictionary(k => k.Key, v => v.Value);

                foreach (var kvp in equipmentModels)
                {
                    // Besides IsInsert and IsSelected, the collector is asked whether the entry is
                    // missing from the database.
                    if (sqlCollector.EquipmentNotExistInDB(kvp.Value) && kvp.Value.IsInsert && kvp.Value.IsSelected)
                    {
                        if (sqlCollector.InsertEquipment(kvp.Value) == true)
                        {
                            // Only an insert that succeeded is followed by the ID update, and only
                            // both together count as an insert.
                            if (sqlCollector.UpdateEquipmentParentAndModelID(kvp.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successfull!");
                                countInserts++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert: Parent or model ID '" + kvp.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                            countErrors++;     
                        }
                        // The model key is recorded even when the insert failed, so the entry is
                        // removed below either way.
                        ListOfInsert.Add(kvp.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }

                    // A root matches the model when the text of its ModelGuid equals the model's
                    // key.
                    IEnumerable<RootElement> roots = RootModelList.Where(root => root.ModelGuid.ToString() == kvp.Key).ToList();

                    // Groups not listed under any matching root are not inserted by this overload.
                    foreach (var rootsModel in roots)
                    {
                        foreach (var model in rootsModel.ModelGroups)
                        {
                            EquipmentEntry equipmentEntryChild = new EquipmentEntry();
                            // The group entry is looked up by GUID text; on a miss TryGetValue
                            // leaves it null.
                            parameterEquipments.EquipmentsMerged.TryGetValue(model.ToString(), out equipmentEntryChild);

                            // A group goes in only when it is absent from the database, new and
                            // selected.
                            if (sqlCollector.EquipmentNotExistInDB(equipmentEntryChild) && equipmentEntryChild.IsInsert && equipmentEntryChild.IsSelected)
                            {
                                if (sqlCollector.InsertEquipment(equipmentEntryChild) == true)
                                {
                                    if (sqlCollector.UpdateEquipmentParentAndModelID(equipmentEntryChild))
                                    {
                                        LsbFinish.Items.Add("       Insert: '" + equipmentEntryChild.Visualname + "' successfull!");
                                        countInserts++;
                                    }
                                    else
                                    {
                                        LsbFinish.Items.Add("       Insert: Parent or model ID '" + equipmentEntryChild.Visualname + "' ERROR!");
                                        countErrors++;
                                    }
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert: '" + equipmentEntryChild.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // Recorded by Reference, so the removal below expects Reference to
                                // equal the dictionary key.
                                ListOfInsert.Add(equipmentEntryChild.Reference);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                }

                // Handled keys are removed only after all loops have finished.
                if (ListOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new equipment groups.");
                }
                else
                {
                    foreach (string item in ListOfInsert)
                    {
                        parameterEquipments.EquipmentsMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertEquipment: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for event classes to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertEventClasses(ref ListBox LsbFinish)
        {
            
            // Inserts every new, selected event class and removes the handled keys afterwards.
            try
            {            
                LsbFinish.Items.Add("   Inserting event classes into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventClasses parameterEventClasses = (Parameter_EventClasses)parametersWizard[2];
                //Event Classes
                List<String> LsitOfInsert = new List<String>();

                foreach (KeyValuePair<string, EventClassEntry> kvpEntryMerged in parameterEventClasses.EventClassesMerged)
                {
                    // New and selected only; database-only or changed classes are left for the
                    // later phases.
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    { 
                        if (sqlCollector.InsertEventClass(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countInserts++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }

                        // Recorded whether or not the insert succeeded.
                        LsitOfInsert.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new event classes.");
                }
                else
                {
                    // Removed after the foreach because the dictionary cannot change during
                    // enumeration.
                    foreach (string item in LsitOfInsert)
                    {
                        parameterEventClasses.EventClassesMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertEventClasses: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for event groups to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertEventGroups(ref ListBox LsbFinish)
        {
            // Same pattern for event groups.
            try
            {
                LsbFinish.Items.Add("   Inserting event groups into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups parameterEventGroups = (Parameter_EventGroups)parametersWizard[3];
                List<String> LsitOfInsert = new List<String>();
                foreach (KeyValuePair<string, EventGroupEntry> kvpEntryMerged in parameterEventGroups.EventGroupsMerged)
                {
                    // New and selected event groups only.
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.InsertEventGroup(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countInserts++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        // Recorded for removal whatever the insert result.
                        LsitOfInsert.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new event groups.");
                }
                else
                {
                    foreach (string item in LsitOfInsert)
                    {
                        parameterEventGroups.EventGroupsMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertEventGroups: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for users to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertUsers(ref ListBox LsbFinish)
        {
            // Same pattern for users.
            try
            {
                LsbFinish.Items.Add("   Inserting users into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Users parameterUsers = (Parameter_Users)parametersWizard[4];
                List<String> LsitOfInsert = new List<String>();
                foreach (KeyValuePair<string, UserEntry> kvpEntryMerged in parameterUsers.UsersMerged)
                {
                    // New and selected users only.
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.InsertUser(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countInserts++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                        // Recorded for removal after the list has been refreshed.
                        LsitOfInsert.Add(kvpEntryMerged.Key);
                    }
                }
                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new users.");
                }
                else
                {
                    foreach (string item in LsitOfInsert)
                    {
                        parameterUsers.UsersMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertUsers: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for projects to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertProjects(ref ListBox LsbFinish)
        {
            // Inserts new, selected projects and then their shifts. Inserted projects are not
            // removed from ProjectsMerged, which insertArchive, updateArchives and the delete
            // helpers still read.
            try
            {
                LsbFinish.Items.Add("   Inserting projects into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[5];
                List<String> LsitOfInsert = new List<String>();
                int result;
                foreach (KeyValuePair<string, ProjectEntry> kvpEntryMerged in parameterProjects.ProjectsMerged)
                {
                     // New and selected projects only.
                     if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                     {
                         if (sqlCollector.InsertProject(kvpEntryMerged.Value))
                         {
                             LsbFinish.Items.Add("       Insert project: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                             countInserts++;

                             // The project's Import_Tag goes into the changed-project list used
                             // for the export history.
                             if(!listOfChangedProjects.Contains(kvpEntryMerged.Value.Import_Tag))
                             {
                                listOfChangedProjects.Add(kvpEntryMerged.Value.Import_Tag);
                             }

                             LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                             LsbFinish.Update();

                             // Shifts are inserted only after their project row has gone in
                             // successfully.
                             foreach (EquipmentShiftEntry item in kvpEntryMerged.Value.EquipmentShiftCollection.Values)
                             {

                                 result = sqlCollector.InsertEquipmentShift(item);

                                 // Result codes: 1 inserted; -2 project missing (error); -3
                                 // equipment group missing (message only, not counted); -1 error;
                                 // -4 silent. Other values print nothing.
                                 switch (result)
                                 {
                                     case 1:
                                         LsbFinish.Items.Add("           Insert shift: '" + item.Shift + "' successfull!");
                                         countInserts++;
                                         break;
                                     case -2:
                                         LsbFinish.Items.Add("           Insert shift: '" + item.Shift + "' ERROR. Project does not exist!");
                                         countErrors++;
                                         break;
                                     case -3:
                                         LsbFinish.Items.Add("           Insert shift: Could not insert '" + item.Shift + "'! Equipment group does not exist in Analyzer metadata database.");
                                         break;
                                     case -1:
                                         LsbFinish.Items.Add("           Insert shift: '" + item.Shift + "' ERROR!");
                                         countErrors++;
                                         break;
                                     case -4:
                                         break;
                                 }
                             }

                         }
                         else
                         {
                             LsbFinish.Items.Add("       Insert project: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                             countErrors++;
                         }

                         // Recorded for both success and failure; the list is used only for the
                         // no-new-projects message.
                         LsitOfInsert.Add(kvpEntryMerged.Key);
                     }
                }

                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new projects.");
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertProjects: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Insert all inserts for variables to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool insertVariables(ref ListBox LsbFinish)
        {
            // Inserts new variables that are selected or flagged IsSankey, then links each to its
            // equipment groups.
            try
            {
                LsbFinish.Items.Add("   Inserting variables into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
                List<String> LsitOfInsert = new List<String>();

                foreach (KeyValuePair<string, VariableEntry> kvpEntryMerged in parameterVariables.VariablesMerged)
                {
                    if (kvpEntryMerged.Value.IsInsert)
                    {
                        // Unselected variables still go in when IsSankey is set, so that variables
                        // used by diagrams exist for the later Sankey inserts.
                        if (kvpEntryMerged.Value.IsSelected || kvpEntryMerged.Value.IsSankey)
                        {
                            // The project ID is read from the database just before the insert,
                            // because the project may have been inserted moments earlier by
                            // insertProjects.
                            kvpEntryMerged.Value.ProjectID = sqlCollector.GetProjectID(kvpEntryMerged.Value.ProjectGuid.ToString());

                            if (sqlCollector.InsertVariable(kvpEntryMerged.Value) == true)
                            {
                                // An empty project GUID is never recorded as a changed project.
                                if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                                }
                                LsbFinish.Items.Add("       Insert variables: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                countInserts++;
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();

                                // Equipment links are made only after the variable row exists.
                                if (kvpEntryMerged.Value.EquipmentGuid.Count != 0)
                                {
                                    foreach (string item in kvpEntryMerged.Value.EquipmentGuid)
                                    {
                                        // Empty GUID strings are skipped. If the collector cannot
                                        // resolve both IDs, the link is skipped without a message.
                                        if (item != string.Empty)
                                        {
                                            int equipmentID = 0;
                                            int variableID = 0;
                                            if (sqlCollector.GetEquipmentIDandVariableID(ref equipmentID, ref variableID, item, kvpEntryMerged.Value.Import_Tag))
                                            {
                                                // The third argument is passed as an empty string.
                                                if (sqlCollector.InsertVariableEquipmentTable(equipmentID, variableID, ""))
                                                {
                                                    LsbFinish.Items.Add("           Link variable to equipment group: '" + kvpEntryMerged.Value.Visualname + " " + equipmentID + "' successfull!");
                                                    countInserts++;
                                                }
                                                else
                                                {
                                                    LsbFinish.Items.Add("           Link variable to equipment group: '" + kvpEntryMerged.Value.Visualname + " " + equipmentID + "' ERROR!");
                                                    countErrors++;
                                                }                                        
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert variables: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }
                            // Recorded whether or not the insert succeeded, then removed from the
                            // merged dictionary below.
                            LsitOfInsert.Add(kvpEntryMerged.Key);
                        }
                    }
                }
                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new variables.");
                }
                else
                {
                    foreach (string item in LsitOfInsert)
                    {
                        parameterVariables.VariablesMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertVariables: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Inserts new archives of selected projects, then links their variables and equipment
        /// groups, and finally sets parent archive IDs in a second pass.
        /// </summary>
        private bool insertArchive(ref ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting archives into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives parameterArchives = (Parameter_Archives)parametersWizard[6];
                Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[5];
               
                // Only archives whose ProjectGuid text is a key of a selected project are
                // inserted. ProjectsMerged is keyed by Import_Tag, so this expects project
                // Import_Tags to be GUID text.
                Dictionary<string, ProjectEntry> projectSelected = parameterProjects.ProjectsMerged.Where(a => a.Value.IsSelected).ToDictionary(k => k.Key, v => v.Value);
                List<String> ListOfInsert = new List<String>();

                foreach (KeyValuePair<string, ArchiveEntry> kvpEntryMerged in parameterArchives.ArchivesMerged)
                {
                    if (kvpEntryMerged.Value.IsInsert)
                    {
                        // Unselected archives still go in when IsSankey is set.
                        if (kvpEntryMerged.Value.IsSelected || kvpEntryMerged.Value.IsSankey)
                        {
                            if (projectSelected.ContainsKey(kvpEntryMerged.Value.ProjectGuid.ToString()))
                            {
                                // The project ID is read fresh from the database, covering
                                // projects inserted just before.
                                kvpEntryMerged.Value.Project_ID = sqlCollector.GetProjectID(kvpEntryMerged.Value.ProjectGuid.ToString()); ;
                                
                                if (sqlCollector.InsertArchive(kvpEntryMerged.Value) == true)
                                {
                                    if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                                    }
                                    LsbFinish.Items.Add("       Insert archives: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                    countInserts++;
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                    
                                    #region Linkage variable
                                    
                                    // Variable links are made only after the archive row exists.
                                    if (kvpEntryMerged.Value.VariableArchiveCollection.Count != 0)
                                    {
                                        foreach (KeyValuePair<string, ArchiveVariableEntry> item in kvpEntryMerged.Value.VariableArchiveCollection)
                                        {
                                            // The variable key is built as ProjectGuid + "_" +
                                            // VarPvID; for example, GUID text G and PvID 5 give
                                            // "G_5". The collector fills Archive_ID and
                                            // Variable_ID on the link entry.
                                            int result = sqlCollector.GetArchiveIDandVariableID(item.Value.ProjectGuid + "_" + item.Value.VarPvID, kvpEntryMerged.Value.Import_Tag, item.Value);
                                            
                                            // Result codes: 0 means both IDs were resolved and the
                                            // link is inserted; 1 means the variable is not
                                            // selected (warning); 2 means the archive was not
                                            // found (error); anything else is an error.
                                            switch (result)
                                            {
                                                case 0:
                                                    if (sqlCollector.InsertVariableArchivTable(item.Value.Archive_ID, item.Value.Variable_ID, item.Value.Commpression, item.Value.Import_Tag))
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to archive: '" + item.Value.Reference + "' successfull!");
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to archive: Insert  '" + item.Value.Reference + "'to table 'VARIABLEARCHIV' ERROR!");
                                                        countErrors++;
                                                    }
                                                    break;
                                                case 1:
                                                    LsbFinish.Items.Add("           Link variable to archive: Variable '" + item.Value.Reference + "' not selected! Warning!");
                                                    countWarnings++;
                                                    break;
                                                case 2:
                                                    LsbFinish.Items.Add("           Link variable to archive: Archive '" + kvpEntryMerged.Value.Reference + "' not found! ERROR!");
                                                    countErrors++;
                                                    break;
                                                default:
                                                    LsbFinish.Items.Add("           Link variable to archive: '" + item.Value.Reference + "' ERROR!");
                                                    countErrors++;
                                                    break;
                                            }
                                        }
                                    }
                                    #endregion
                                    #region Linkage equipment
                                    // Equipment links follow the variable links, skipping empty
                                    // GUID strings and unresolved IDs silently.
                                    if (kvpEntryMerged.Value.EquipmentGuid.Count != 0)
                                    {
                                        foreach (string item in kvpEntryMerged.Value.EquipmentGuid)
                                        {
                                            if (item != string.Empty)
                                            {
                                                int equipmentID = 0;
                                                int archiveID = 0;
                                                
                                                if (sqlCollector.GetEquipmentIDandArchiveID(ref equipmentID, ref archiveID, item, kvpEntryMerged.Value.Import_Tag))
                                                {
                                                    if (sqlCollector.InsertArchiveEquipmentTable(equipmentID, archiveID, ""))
                                                    {
                                                        LsbFinish.Items.Add("           Link archive to equipment group: '" + kvpEntryMerged.Value.Visualname + " " + equipmentID + "' successfull!");
                                                        countInserts++;
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link archive to equipment group: '" + kvpEntryMerged.Value.Visualname + " " + equipmentID + "' ERROR!");
                                                        countErrors++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    #endregion

                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert archive: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }

                                // Recorded whether or not the insert succeeded.
                                ListOfInsert.Add(kvpEntryMerged.Key);
                            }
                       }
                    }
                }

                // The second pass sets parent archive IDs after all inserts. The inserted keys are
                // still present because removal happens only afterwards. This pass checks IsInsert
                // and IsSelected only, not IsSankey or project selection.
                foreach (KeyValuePair<string, ArchiveEntry> kvpEntryMerged in parameterArchives.ArchivesMerged)
                {
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        if (!sqlCollector.UpdateParentArchiveID(kvpEntryMerged.Value))
                        {
                            LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR update parent!");
                            countErrors++;
                        }
                    }
                }

                // Handled keys are removed after both passes.
                if (ListOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new archive.");
                }
                else
                {
                    foreach (string item in ListOfInsert)
                    {
                        parameterArchives.ArchivesMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertArchive: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Writes one export-history row for the changed projects, then asks the collector to
        /// update database indexes, which happens even when nothing changed.
        /// </summary>
        private bool insertExportHistoryAndUpdateDBIndexes()
        {
            try
            {
                String ListOfProjectGUIDs = String.Empty;

                if (listOfChangedProjects.Count > 0)
                {
                    foreach (String item in listOfChangedProjects)
                    {
                        // Joins the list with commas; for example, ["A","B","C"] gives "A,B,C".
                        if (ListOfProjectGUIDs != String.Empty)
                        {
                            ListOfProjectGUIDs = ListOfProjectGUIDs + "," + item; 
                        }
                        else
                        {
                            ListOfProjectGUIDs += item;
                        }                     
                    }
                    // Reads globalProject.Guid. If globalProject is null, the exception is caught
                    // and the index update below is skipped.
                    sqlCollector.InsertExport_History(ListOfProjectGUIDs, globalProject.Guid);
                }

                // Runs whether or not any project changed.
                sqlCollector.UpdateDBIndexAfterDateExport();
                
                return true; 
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR insertProjects: " + ex.Message + " " + ex.Source);
                return false;
            }

        }
        #endregion

        /// <summary>
        /// Inserts new, selected Sankey diagrams and reports each result code; handled keys are
        /// removed so that updateSankeys skips them.
        /// </summary>
        private bool insertSankeyDiagrams(ref ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Inserting Sankey definition into the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Sankeys parameter = (Parameter_Sankeys)parametersWizard[8];
                List<string> LsitOfInsert = new List<string>();
                int RetValue;

                foreach (KeyValuePair<string, SankeyDiagramEntry> kvpEntryMerged in parameter.SankeysMerged)
                {
                    // New and selected diagrams only; new diagrams are preselected by
                    // mergeSankeyDiagram.
                    if (kvpEntryMerged.Value.IsInsert && kvpEntryMerged.Value.IsSelected)
                    {
                        RetValue = sqlCollector.InsertSankey(kvpEntryMerged.Value);

                        // Result codes: 1 inserted; -1 error; -2 already exists; -3 some variables
                        // missing in the database; -4, -5 and -6 failed table inserts. Every code
                        // except 1 counts as an error, and unknown codes print nothing.
                        switch (RetValue)
                        {
                            case 1:
                                LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                countInserts++;
                                break;
                            case -1:
                                LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                countErrors++;
                                break;
                            case -2:
                                LsbFinish.Items.Add("       Insert: '" + kvpEntryMerged.Value.Visualname + "' already exists!");
                                countErrors++;
                                break;
                            case -3:
                                LsbFinish.Items.Add("       Insert : '" + kvpEntryMerged.Value.Visualname + "' not exported! Some variables do not exist in the database!");
                                countErrors++;
                                break;
                            case -4:
                                LsbFinish.Items.Add("       Insert : '" + kvpEntryMerged.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_DIAGRAM' table!");
                                countErrors++;
                                break;
                            case -5:
                                LsbFinish.Items.Add("       Insert : '" + kvpEntryMerged.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_OBJECT' table!");
                                countErrors++;
                                break;
                            case -6:
                                LsbFinish.Items.Add("       Insert : '" + kvpEntryMerged.Value.Visualname + "' not exported! Could not insert into the 'SANKEY_VARIABLE' table!");
                                countErrors++;
                                break;
                        }

                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();

                        // Recorded for removal whatever the result.
                        LsitOfInsert.Add(kvpEntryMerged.Key);
                    }
                }

                if (LsitOfInsert.Count == 0)
                {
                    LsbFinish.Items.Add("       No new Sankey Diagram.");
                }
                else
                {
                    foreach (string item in LsitOfInsert)
                    {
                        parameter.SankeysMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR: " + MethodBase.GetCurrentMethod().Name + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        #region Update data - private
        /// <summary>
        /// Update all updates for Equipments to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateEquipments(ref ListBox LsbFinish)
        {
            // Updates every changed, selected equipment group and removes the handled keys.
            try
            {
                LsbFinish.Items.Add("   Updating equipment groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Equipments parameterEquipments = (Parameter_Equipments)parametersWizard[1];
                List<String> LsitOfUpdates = new List<String>();
                int returnValue;
                foreach (KeyValuePair<string, EquipmentEntry> kvpEntryMerged in parameterEquipments.EquipmentsMerged)
                {
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        // Result codes: 1 updated; -2 parent group missing from the database;
                        // anything else is an error.
                        returnValue = sqlCollector.UpdateEquipment(kvpEntryMerged.Value);
                        if (returnValue == 1)
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countUpdates++;
                        }
                        else if (returnValue == -2)
                        {
                            LsbFinish.Items.Add("Update: '" + kvpEntryMerged.Value.Visualname + "' parent equipment group does not exist in the database!");
                            countErrors++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("Update: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        // Recorded whether or not the update succeeded.
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                // Removal runs unconditionally; with an empty list it does nothing.
                foreach (string item in LsitOfUpdates)
                {
                    parameterEquipments.EquipmentsMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateEquipments: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Update all updates for event classes to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateEventClasses(ref ListBox LsbFinish)
        {
            // Same update pattern for event classes, with a boolean result from the collector.
            try
            {
                LsbFinish.Items.Add("    Updating event classes...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventClasses parameterEventClasses = (Parameter_EventClasses)parametersWizard[2];
                List<String> LsitOfUpdates = new List<String>();
                foreach (KeyValuePair<string, EventClassEntry> kvpEntryMerged in parameterEventClasses.EventClassesMerged)
                {
                    // Changed and selected classes only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    { 
                        if (sqlCollector.UpdateEventClass(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countUpdates++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                foreach (string item in LsitOfUpdates)
                {
                    parameterEventClasses.EventClassesMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateEventClasses: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Update all updates for event groups to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateEventGroups(ref ListBox LsbFinish)
        {
            // Same update pattern for event groups.
            try
            {
                LsbFinish.Items.Add("   Updating event groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups parameterEventGroups = (Parameter_EventGroups)parametersWizard[3];
                List<String> LsitOfUpdates = new List<String>();
                foreach (KeyValuePair<string, EventGroupEntry> kvpEntryMerged in parameterEventGroups.EventGroupsMerged)
                {
                    // Changed and selected groups only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.UpdateEventGroup(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countUpdates++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                foreach (string item in LsitOfUpdates)
                {
                    parameterEventGroups.EventGroupsMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateEventGroups: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Update all updates for users to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateUsers(ref ListBox LsbFinish)
        {
            // Same update pattern for users.
            try
            {
                LsbFinish.Items.Add("   Updating users...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Users parameterUsers = (Parameter_Users)parametersWizard[4];
                List<String> LsitOfUpdates = new List<String>();
                foreach (KeyValuePair<string, UserEntry> kvpEntryMerged in parameterUsers.UsersMerged)
                {
                    // Changed and selected users only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.UpdateUser(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countUpdates++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                foreach (string item in LsitOfUpdates)
                {
                    parameterUsers.UsersMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateUsers: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Update all updates for projects to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateProjects(ref ListBox LsbFinish)
        {
            // Updates changed, selected projects and rebuilds their shifts. Projects stay in
            // ProjectsMerged afterwards, as the later archive and delete steps still need them.
            try
            {
                LsbFinish.Items.Add("   Updating projects...");
                LsbFinish.Items.Add("==============================================================================================================");

                Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[5];
                List<String> LsitOfUpdates = new List<String>();
                int result;
                
                foreach (KeyValuePair<string, ProjectEntry> kvpEntryMerged in parameterProjects.ProjectsMerged)
                {
                    // Changed and selected projects only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        if (sqlCollector.UpdateProject(kvpEntryMerged.Value))
                        {
                            // The project's Import_Tag joins the changed-project list after a
                            // successful update.
                            if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.Import_Tag))
                            {
                                listOfChangedProjects.Add(kvpEntryMerged.Value.Import_Tag);
                            }
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countUpdates++;

                            // Shifts are replaced wholesale: all shifts of the project's database
                            // ID are deleted, then every merged shift is inserted again, including
                            // unchanged ones and those flagged for deletion.
                            if (!sqlCollector.DeleteAllEquipmentShiftsFromProjectGUID(kvpEntryMerged.Value.ID))
                            {
                                LsbFinish.Items.Add("           Delete shifts: ERROR!");
                                countErrors++;
                            }
                            else
                            {
                                foreach (EquipmentShiftEntry item in kvpEntryMerged.Value.EquipmentShiftCollection.Values)
                                {
                                    result = sqlCollector.InsertEquipmentShift(item);

                                    // Result codes as in insertProjects. Here -2 is reported as a
                                    // deleted shift and still counted as an error, and -3 is
                                    // message only.
                                    switch (result)
                                    {
                                        case 1:
                                            LsbFinish.Items.Add("           Update shift: '" + item.Shift + "' successfull!");
                                            countUpdates++;
                                            break;
                                        case -2:
                                            LsbFinish.Items.Add("           Delete shift: '" + item.Shift + "'");
                                            countErrors++;
                                            break;
                                        case -3:
                                            LsbFinish.Items.Add("           Update shift: Could not insert '" + item.Shift + "'. Equipment group does not exist in the metadata database.");
                                            break;
                                        case -1:
                                            LsbFinish.Items.Add("           Update shift: '" + item.Shift + "' ERROR!");
                                            countErrors++;
                                            break;
                                        case -4:
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Update: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        // Keys are collected only for the no-updates message; nothing is removed
                        // from ProjectsMerged.
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateProject: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Update all updates for variables to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateVariables(ref ListBox LsbFinish)
        {
            // Updates changed, selected variables, relaying the collector's messages to the list.
            try
            {
                LsbFinish.Items.Add("   Updating variables...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
                List<String> LsitOfUpdates = new List<String>();
                // Filled by the collector for each variable and shown whether the update succeeded
                // or failed.
                List<String> LsitOfMessages = new List<string>();
                // Set by the collector through ref and read after each successful update.
                bool isUpdateStateNameVariable = false;
                foreach (KeyValuePair<string, VariableEntry> kvpEntryMerged in parameterVariables.VariablesMerged)
                {
                    // Changed and selected variables only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        // Cleared per variable because the same list is passed by ref to every
                        // UpdateVariable call.
                        LsitOfMessages.Clear();
                        if (sqlCollector.UpdateVariable(kvpEntryMerged.Value, ref LsitOfMessages, ref isUpdateStateNameVariable))
                        {
                            // The variable's project GUID text joins the changed-project list
                            // unless it is empty.
                            if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                            {
                                listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                            }                            
                            foreach (string messageItem in LsitOfMessages)
                            {
                                LsbFinish.Items.Add(messageItem);
                            }
                            // When the collector sets isUpdateStateNameVariable, countUpdates is
                            // not raised; the flag is reset after each successful update.
                            if (!isUpdateStateNameVariable)
                            {
                                countUpdates++;
                            }
                            isUpdateStateNameVariable = false;
                        }
                        else
                        {
                            foreach (string messageItem in LsitOfMessages)
                            {
                                LsbFinish.Items.Add(messageItem);
                            }
                            // A failed update counts one error, however many messages it produced.
                            countErrors++;
                        }
                        // Recorded for removal whatever the result.
                        LsitOfUpdates.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }

                foreach (string item in LsitOfUpdates)
                {
                    parameterVariables.VariablesMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateVariables: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Update all updates for archive to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool updateArchives(ref ListBox LsbFinish)
        {
            // Updates changed, selected archives of selected projects, then re-creates their
            // variable links.
            try
            {
                LsbFinish.Items.Add("   Updating archives in the database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives parameterArchives = (Parameter_Archives)parametersWizard[6];
                Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[5];
              
                List<String> LsitOfUpdates = new List<String>();
                List<String> LsitOfMessages;
                List<String> LsitOfVarArcMessages;
              
                foreach (KeyValuePair<string, ArchiveEntry> kvpEntryMerged in parameterArchives.ArchivesMerged)
                {
                    // The selected-project dictionary is rebuilt for every archive from
                    // ProjectsMerged.
                    Dictionary<string, ProjectEntry> projectSelected = parameterProjects.ProjectsMerged.Where(a => a.Value.IsSelected).ToDictionary(k => k.Key, v => v.Value);

                    // Changed and selected archives only.
                    if (kvpEntryMerged.Value.IsUpdate && kvpEntryMerged.Value.IsSelected)
                    {
                        // Archives of unselected projects are skipped and stay in ArchivesMerged.
                        if (projectSelected.ContainsKey(kvpEntryMerged.Value.ProjectGuid.ToString()))
                        {   
                            // A fresh list per archive collects the collector's messages.
                            LsitOfMessages = new List<string>();
                            if (sqlCollector.UpdateArchive(kvpEntryMerged.Value, ref LsitOfMessages))
                            {
                                if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                                }
                                foreach (string messageItem in LsitOfMessages)
                                {
                                    LsbFinish.Items.Add(messageItem);
                                }
                                countUpdates++;
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();

                                // Links are rebuilt only when the merged archive has any;
                                // otherwise the existing database links are left alone.
                                if (kvpEntryMerged.Value.VariableArchiveCollection.Count != 0)
                                {
                                    LsitOfVarArcMessages = new List<string>();
                                    // Existing links are read before they are deleted, as strings
                                    // compared below in the form
                                    // Variable_ID;Commpression;Import_Tag.
                                    LsitOfVarArcMessages = sqlCollector.GetVariableLinkedToArchive(kvpEntryMerged.Value.ID.ToString());
                                    // All links of the archive are deleted, then re-created one by
                                    // one from the merged collection.
                                    sqlCollector.DeleteVariableArchive(kvpEntryMerged.Value.ID);
                                    foreach (KeyValuePair<string, ArchiveVariableEntry> item in kvpEntryMerged.Value.VariableArchiveCollection)
                                    {
                                        // Resolves IDs the same way as insertArchive, with the key
                                        // built as ProjectGuid + "_" + VarPvID.
                                        int result = sqlCollector.GetArchiveIDandVariableID(item.Value.ProjectGuid + "_" + item.Value.VarPvID, kvpEntryMerged.Value.Import_Tag, item.Value);
                                        switch (result)
                                        {
                                            case 0:
                                                if (sqlCollector.InsertVariableArchivTable(item.Value.Archive_ID, item.Value.Variable_ID, item.Value.Commpression, item.Value.Import_Tag))
                                                {
                                                    // Only links that were not present before the delete
                                                    // are reported and counted. For example, an
                                                    // unchanged "12;1;P_3" is re-inserted silently.
                                                    if (!LsitOfVarArcMessages.Contains(item.Value.Variable_ID + ";" + item.Value.Commpression + ";" + item.Value.Import_Tag))
                                                    {
                                                        LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "' successfull!");
                                                        countUpdates++;
                                                    }
                                                }
                                                else
                                                {
                                                    LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "'to Table 'VARIABLEARCHIV' ERROR!");
                                                    countErrors++;
                                                }
                                                break;
                                            // Code 1 is reported but counted neither as an error
                                            // nor as a warning here.
                                            case 1:
                                                LsbFinish.Items.Add("           Update linked variable: Variable from archive was deleted or does not exist in the metadata database!");
                                                break;
                                            case 2:
                                                LsbFinish.Items.Add("           Update linked variable: Archive '" + kvpEntryMerged.Value.Reference + "' not found! ERROR!");
                                                countErrors++;
                                                break;
                                            default:
                                                LsbFinish.Items.Add("           Update linked variable: '" + item.Value.Reference + "' ERROR!");
                                                countErrors++;
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (string messageItem in LsitOfMessages)
                                {
                                    LsbFinish.Items.Add(messageItem);
                                }
                                countErrors++;
                            }
                            // Recorded whether or not the update succeeded, then removed below.
                            LsitOfUpdates.Add(kvpEntryMerged.Key);
                        }
                    }
                }
                if (LsitOfUpdates.Count == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                }
                else
                {
                    foreach (string item in LsitOfUpdates)
                    {
                        parameterArchives.ArchivesMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR updateArchives: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }

        /// <summary>
        /// Updates the Sankey diagrams still flagged for update and selected, relaying the
        /// collector's messages.
        /// </summary>
        private bool updateSankeys(ref ListBox LsbFinish)
        {
            try
            {
                LsbFinish.Items.Add("   Updating Sankey Diagram definitions in the database...");
                LsbFinish.Items.Add("==============================================================================================================");

                Parameter_Sankeys sankeys = (Parameter_Sankeys)parametersWizard[8];

                //Get only the Sankey diagrams that are marked for update and selected
                Dictionary<string, SankeyDiagramEntry> SankeyToUpdate = sankeys.SankeysMerged.Where(a => a.Value.IsSelected && a.Value.IsUpdate).ToDictionary(k => k.Key, v => v.Value);

                // With nothing to update, the method returns after the message; diagrams are not
                // removed from SankeysMerged here.
                if (SankeyToUpdate.Count() == 0)
                {
                    LsbFinish.Items.Add("       No updates.");
                    return true;
                }

                foreach (KeyValuePair<string, SankeyDiagramEntry> kvp in SankeyToUpdate)
                {
                    List<string> MessageList = new List<string>();
                    // The collector fills MessageList in both outcomes, and its lines are shown
                    // either way.
                    if (sqlCollector.UpdateSankeyDiagram(kvp.Value, ref MessageList) == true)
                    {
                        foreach (var item in MessageList)
                        {
                            LsbFinish.Items.Add(item);
                        }

                        // One update is counted per diagram, however many objects changed.
                        countUpdates++;
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                    else
                    {
                        foreach (var item in MessageList)
                        {
                            LsbFinish.Items.Add(item);
                        }
                        countErrors++;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR:" + MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        #endregion

        #region delete data - private
        /// <summary>
        /// Delete all deletes for Equipments to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteEquipments(ref ListBox LsbFinish)
        {
            // Deletes database-only equipment groups deepest first, and removes the handled keys.
            try
            {
                LsbFinish.Items.Add("   Deleting equipment groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Equipments parameterEquipments = (Parameter_Equipments)parametersWizard[1];
                List<String> LsitOfDeletes = new List<String>();
                // Stays 0 when nothing is flagged, so the loop below still scans level 0 once.
                int maxNestingLevel = 0;

                //get highest nesting depth of the lowest deep equipment to delete.
                //Needed for deleting all objects, because of foreign key constraints.

                foreach (EquipmentEntry item in parameterEquipments.EquipmentsMerged.Values)
                {
                    // Only deleted entries count toward the deepest level.
                    if (item.IsDeleted && maxNestingLevel < item.NestingLevel)
                    {
                        maxNestingLevel = item.NestingLevel;
                    }
                }

                //Loop trough the nesting depth descendantly to maximum level 0 
                for (int i = maxNestingLevel; i >= 0; i--)
                {
                    //Delete the equipment objects
                    foreach (KeyValuePair<string, EquipmentEntry> kvpEntryMerged in parameterEquipments.EquipmentsMerged)
                    {
                        // Deletions at levels 0, 2 and 1 are processed as 2, then 1, then 0, so
                        // children go before their parents. IsSelected is not checked.
                        if (kvpEntryMerged.Value.IsDeleted && kvpEntryMerged.Value.NestingLevel == i)
                        {
                            if (sqlCollector.DeleteEquipment(kvpEntryMerged.Value) == true)
                            {
                                LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                countRemoves++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }
                            // Recorded whether or not the delete succeeded.
                            LsitOfDeletes.Add(kvpEntryMerged.Key);
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }
                }
                if (LsitOfDeletes.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    // Removed after all levels are done.
                    foreach (string item in LsitOfDeletes)
                    {
                        parameterEquipments.EquipmentsMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteEquipments: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Delete all deletes for event classes to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteEventClasses(ref ListBox LsbFinish)
        {
            // Deletes every event class flagged IsDeleted and removes the handled keys.
            try
            {
                LsbFinish.Items.Add("   Deleting event classes...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventClasses parameterEventClasses = (Parameter_EventClasses)parametersWizard[2];
                List<String> LsitOfDeletes = new List<String>();
                foreach (KeyValuePair<string, EventClassEntry> kvpEntryMerged in parameterEventClasses.EventClassesMerged)
                {
                    // IsSelected is not checked; every flagged class is deleted.
                    if (kvpEntryMerged.Value.IsDeleted)
                    { 
                        if (sqlCollector.DeleteEventClass(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countRemoves++;
                        } 
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfDeletes.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfDeletes.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string item in LsitOfDeletes)
                    {
                        parameterEventClasses.EventClassesMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteEventClasses: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Delete all deletes for event groups to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteEventGroups(ref ListBox LsbFinish)
        {
            // Same delete pattern for event groups.
            try
            {
                LsbFinish.Items.Add("   Deleting event groups...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_EventGroups parameterEventGroups = (Parameter_EventGroups)parametersWizard[3];
                List<String> LsitOfDeletes = new List<String>();
                foreach (KeyValuePair<string, EventGroupEntry> kvpEntryMerged in parameterEventGroups.EventGroupsMerged)
                {
                    // Every flagged group is deleted, selected or not.
                    if (kvpEntryMerged.Value.IsDeleted)
                    {
                        if (sqlCollector.DeleteEventGroup(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countRemoves++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfDeletes.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfDeletes.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string item in LsitOfDeletes)
                    {
                        parameterEventGroups.EventGroupsMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteEventGroups: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Delete all deletes for users to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteUsers(ref ListBox LsbFinish)
        {
            // Same delete pattern for users.
            try
            {
                LsbFinish.Items.Add("   Deleting users...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Users parameterUsers = (Parameter_Users)parametersWizard[4];
                List<String> LsitOfDeletes = new List<String>();
                foreach (KeyValuePair<string, UserEntry> kvpEntryMerged in parameterUsers.UsersMerged)
                {
                    // Every flagged user is deleted, selected or not.
                    if (kvpEntryMerged.Value.IsDeleted)
                    {
                        if (sqlCollector.DeleteUser(kvpEntryMerged.Value) == true)
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                            countRemoves++;
                        }
                        else
                        {
                            LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                            countErrors++;
                        }
                        LsitOfDeletes.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfDeletes.Count == 0)
                {
                    LsbFinish.Items.Add("       No deletes.");
                }
                else
                {
                    foreach (string item in LsitOfDeletes)
                    {
                        parameterUsers.UsersMerged.Remove(item);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteUsers: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Delete all deletes for variables to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteVariables(ref ListBox LsbFinish)
        {
            // Deletes flagged variables whose project is in ProjectsMerged, and reports the
            // collector's result codes.
            try
            {
                LsbFinish.Items.Add("   Deleting variables...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Variables parameterVariables = (Parameter_Variables)parametersWizard[7];
                // Used only to check that the variable's project is known, not whether it is
                // selected.
                Parameter_Projects parameterProjectsMerged = (Parameter_Projects)parametersWizard[5];
                
                List<String> LsitOfDeletes = new List<String>();
                String ProjectGUID;
                Int32 returnValue;
                foreach (KeyValuePair<string, VariableEntry> kvpEntryMerged in parameterVariables.VariablesMerged)
                {
                    // The project key is the Import_Tag text before the first underscore, as in
                    // mergeVariables.
                    ProjectGUID = kvpEntryMerged.Value.Import_Tag.Split(new char[] { '_' }).First();

                    // Both conditions must hold; flagged variables of unknown projects stay in
                    // VariablesMerged.
                    if (kvpEntryMerged.Value.IsDeleted && parameterProjectsMerged.ProjectsMerged.ContainsKey(ProjectGUID))
                    {
                        returnValue = sqlCollector.DeleteVariable(kvpEntryMerged.Value);

                        // Result codes: 1 deleted (the project is recorded as changed); -1 error;
                        // -4 still used in a Sankey diagram (error); others are silent.
                        switch (returnValue)
                        {
                            case 1:
                                if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                                {
                                    listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                                }
                                LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                countRemoves++;
                                break;
                            case -1:
                                LsbFinish.Items.Add("       Delete: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                countErrors++;
                                break;
                            case -4:
                                LsbFinish.Items.Add("       Delete: Can't delete variable'" + kvpEntryMerged.Value.Visualname + "' because is used in a Sankey Diagram!");
                                countErrors++;
                                break;
                            default:
                                break;
                        }
                        // Recorded for every handled entry, including silent codes, so none is
                        // retried.
                        LsitOfDeletes.Add(kvpEntryMerged.Key);
                        LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                        LsbFinish.Update();
                    }
                }
                if (LsitOfDeletes.Count == 0)
                {
                    LsbFinish.Items.Add("       No variable to delete.");
                }
                // Removal runs unconditionally; with an empty list it does nothing.
                foreach (string item in LsitOfDeletes)
                {
                    parameterVariables.VariablesMerged.Remove(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteVariables: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
        }
        /// <summary>
        /// Delete all deletes for archive to the database
        /// </summary>
        /// <param name="LsbFinish">ListBox for output informations</param>
        /// <returns></returns>
        private bool deleteArchives(ref ListBox LsbFinish)
        {
            // Declared outside the try so that the finally block can clear it.
            List<String> LsitOfDeletes = new List<String>();
            // Sum of handled entries over all depth passes; zero prints the no-delete message.
            int notDeletedObjectsCount = 0;
            try
            {
                LsbFinish.Items.Add("   Deleting archive from the metadata database...");
                LsbFinish.Items.Add("==============================================================================================================");
                Parameter_Archives parameterArchives = (Parameter_Archives)parametersWizard[6];
                Parameter_Projects parameterProjectsMerged = (Parameter_Projects)parametersWizard[5];
                String ProjectGUID;
                // Deepest FollowArchiveDepth among the deleted archives, as set by mergeArchives.
                int maxDepth = 0;

                foreach (KeyValuePair<string, ArchiveEntry> item in parameterArchives.ArchivesMerged)
                {
                    ProjectGUID = item.Value.Import_Tag.Split(new char[] { '_' }).First();

                    // Only deleted archives count toward the deepest depth.
                    if (item.Value.FollowArchiveDepth > maxDepth && item.Value.IsDeleted)
                    {
                        maxDepth = item.Value.FollowArchiveDepth;
                    }
                }

                // Unlike deleteVariables, archives are deleted only for selected projects.
                Dictionary<string, ProjectEntry> projectSelected = parameterProjectsMerged.ProjectsMerged.Where(a => a.Value.IsSelected).ToDictionary(k => k.Key, v => v.Value);

                // Depths run from deepest to 0, so followers are deleted before the archives they
                // follow.
                for (int i = maxDepth; i >= 0; i--)
                {
                    foreach (KeyValuePair<string, ArchiveEntry> kvpEntryMerged in parameterArchives.ArchivesMerged)
                    {
                        // The project key is the Import_Tag text before the first underscore.
                        ProjectGUID = kvpEntryMerged.Value.Import_Tag.Split(new char[] { '_' }).First();

                        // Deleted, at the current depth, and belonging to a selected project.
                        // IsSelected on the archive itself is not checked.
                        if (kvpEntryMerged.Value.IsDeleted && kvpEntryMerged.Value.FollowArchiveDepth == i && projectSelected.ContainsKey(ProjectGUID))
                        {
                            // Result codes: 1 deleted; -1 or -2 error; -4 still used in a Sankey
                            // diagram (error); others are silent.
                            int returnValue = sqlCollector.DeleteArchive(kvpEntryMerged.Value);

                            switch (returnValue)
                            {
                                case 1:
                                    if (!listOfChangedProjects.Contains(kvpEntryMerged.Value.ProjectGuid.ToString()) && kvpEntryMerged.Value.ProjectGuid != Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(kvpEntryMerged.Value.ProjectGuid.ToString());
                                    }
                                    LsbFinish.Items.Add("       Delete archive: '" + kvpEntryMerged.Value.Visualname + "' successfull!");
                                    countRemoves++;
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                    break;
                                case -2:
                                case -1:
                                    LsbFinish.Items.Add("       Delete archive: '" + kvpEntryMerged.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                    break;
                                case -4:
                                    LsbFinish.Items.Add("       Delete archive: Can't delete '" + kvpEntryMerged.Value.Visualname + "' because is used in a Sankey Diagram!");
                                    countErrors++;
                                    break;
                                default:
                                    break;
                            }
                            // Recorded whatever the result.
                            LsitOfDeletes.Add(kvpEntryMerged.Key);
                        }
                    }
                    // Removal happens after each depth pass, outside the foreach over
                    // ArchivesMerged, so the next pass no longer sees these entries.
                    foreach (string item in LsitOfDeletes)
                    {
                        parameterArchives.ArchivesMerged.Remove(item);
                    }

                    // Collects the count before the list is cleared for the next depth.
                    notDeletedObjectsCount += LsitOfDeletes.Count;
                    LsitOfDeletes.Clear();
                }
                if (notDeletedObjectsCount == 0)
                {
                    LsbFinish.Items.Add("       No archive to delete.");
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Print("ERROR deleteArchives: " + ex.Message + " " + ex.Source);
                countErrors++;
                return false;
            }
            finally
            {
                // Runs on both paths and only clears the local list.
                LsitOfDeletes.Clear();
                LsitOfDeletes = null;
            }
        }
        #endregion
        #endregion
    }
}
