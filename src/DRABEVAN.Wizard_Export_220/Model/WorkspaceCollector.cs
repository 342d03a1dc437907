/*
 * Reads a workspace and its projects through the automation object model and turns them into
 * export entries. These cover users, alarm classes and groups, an equipment tree, projects with
 * their equipment shift links, simple variables with meanings, waterfalls and state names,
 * archives with their variables, and Sankey diagrams loaded from XML files. The caller hands over
 * the global project and the names of the checked projects before calling the Get methods. Each
 * Get method walks the project list and returns a dictionary, or null when an exception escapes
 * into its catch. GetEquipmentEntries fills dicEquipmentEntry and rootEquipmentModel through a
 * recursive helper, and GetVariableEntries rebuilds remaList for each project before reading that
 * project's variables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using DRABEVAN.Wizard_Export_220.Controller;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using zenOn;
using RootElement = DRABEVAN.Wizard_Export_300.Model.RootElement;

namespace DRABEVAN.Wizard_Export_220.Model
{
    /// <summary>
    /// Collector for a whole workspace: global data (users, alarm classes and groups, equipment
    /// model) comes from the global project, and per-project data comes only from projects whose
    /// names are in the checked list.
    /// </summary>
    public class WorkspaceCollector : DataCollector
    {
        /// <summary>
        /// Set once by the constructor; the project list, the unloaded project names and project
        /// loading all go through it, and only GetAllProjectFromWorkspace tests it for null.
        /// </summary>
        private IZenWorkspace currentWorkspace = null;
        /// <summary>
        /// Source of users, alarm classes, alarm groups and the equipment model; while it is null,
        /// GetUserEntries and GetEquipmentEntries return empty dictionaries and the two event
        /// methods return null.
        /// </summary>
        private IProject globalProject = null;
        /// <summary>
        /// Keyed by the equipment Guid string and filled both by GetEquipmentEntries and by the
        /// recursive helper; the same instance is returned to the caller, so the next
        /// GetEquipmentEntries call clears the dictionary the caller already holds.
        /// </summary>
        private Dictionary<string, EquipmentEntry> dicEquipmentEntry;
        /// <summary>
        /// Project names matched by exact, case-sensitive string equality; while the list is empty,
        /// no non-global project is exported.
        /// </summary>
        private List<string> listOfCheckedProjects = new List<string>();
        /// <summary>
        /// One entry per path from a model down to a group without children, plus one entry with an
        /// empty group list for each model that has no groups at all.
        /// </summary>
        internal List<RootElement> rootEquipmentModel;
        /// <summary>
        /// Rema ID to state names; recreated by GetVariableEntries and cleared and refilled for
        /// each checked project, so it only ever holds the remas of the project being read.
        /// </summary>
        internal Dictionary<int, RemaInfo> remaList;
        /// <summary>
        /// Gates reading the VisualName, Meaning and WaterfallParam dynamic properties of
        /// variables; when false, those values come from the variable name and its resources label
        /// only.
        /// </summary>
        private bool hasAnalyzerDynProp = false;

        /// <summary>
        /// Stores the workspace and prepares the equipment containers; the workspace argument is
        /// dereferenced at once, so a null argument throws here.
        /// </summary>
        public WorkspaceCollector(IZenWorkspace CurrentWorkspace)
            : base()
        {
            dicEquipmentEntry = new Dictionary<string, EquipmentEntry>();
            rootEquipmentModel = new List<RootElement>();
            currentWorkspace = CurrentWorkspace;

            // The application version number is compared as a plain integer; at or above 7200 the
            // extra variable properties are read.
            if (currentWorkspace.Application.VersionNumber >= 7200)
            {
                hasAnalyzerDynProp = true;
            }
        }

        /// <summary>
        /// Despite its name only the global project is stored here; call it before GetUserEntries,
        /// GetEventClassEntries, GetEventGroupEntries or GetEquipmentEntries, or they find no data.
        /// </summary>
        public void SetWorkspaceAndGlobalProject(IProject GlobalProject)
        {
            globalProject = GlobalProject;
        }

        /// <summary>
        /// Fills the list view with every loaded non-global project, checked, followed by every
        /// unloaded project name, unchecked and drawn in gray, so the user can pick which projects
        /// to export.
        /// </summary>
        public void GetAllProjectFromWorkspace(ref ListView pListView)
        {
            // Items are cleared before BeginUpdate, and EndUpdate runs even when the workspace is
            // null, which leaves the list empty.
            pListView.Items.Clear();
            pListView.BeginUpdate();
            if (currentWorkspace != null)
            {

                // The project collection is fetched again on every test and access; Item uses
                // zero-based indices up to Count minus one.
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        ListViewItem t = new ListViewItem(currentWorkspace.Parent.Projects().Item(i).Name);
                        t.Checked = true;
                        pListView.Items.Add(t);
                    }
                }
                // The unloaded names arrive as a plain object and are cast to a string array; a
                // null array or an empty one adds nothing.
                object _obj = currentWorkspace.UnloadedProjects;
                string[] _array = (string[])_obj;
                if (_array != null && _array.Length > 0)
                {
                    for (int i= 0; i < _array.Length; i++)
                    {
                        ListViewItem t = new ListViewItem(_array[i]);
                        t.Checked = false;
                        t.ForeColor = Color.Gray;
                        pListView.Items.Add(t);
                    }
                }
            }
            pListView.EndUpdate();
        }

        /// <summary>
        /// Write-only: the given list replaces the current one and is not copied, so later changes
        /// the caller makes to that list are seen by the Get methods.
        /// </summary>
        public List<string> SetCheckedProjects
        {
            set { listOfCheckedProjects = value; }
        }

        /// <summary>
        /// Turns each user of the global project's password list into a UserEntry keyed by the
        /// user's identification, which also serves as visual name and name, while the user's name
        /// becomes the description. Two users with the same identification make Add throw, and the
        /// method then returns null.
        /// </summary>
        public override Dictionary<string, UserEntry> GetUserEntries()
        {
            Dictionary<string, UserEntry> dicUserEntry = null;
            try
            {
                dicUserEntry = new Dictionary<string, UserEntry>();

                if (globalProject != null)
                {
                    for (int i = 0; i < globalProject.Passwords().CountUser; i++)
                    {
                        IUser zUser = globalProject.Passwords().ItemUser(i);

                        UserEntry uEntry = new UserEntry();
                        uEntry.Reference = zUser.Identification;
                        uEntry.Visualname = zUser.Identification;
                        uEntry.Description = zUser.Name;
                        uEntry.Name = zUser.Identification;
                        // Import tag, rights and roles are always exported as empty strings.
                        uEntry.Import_Tag = string.Empty;
                        uEntry.Rights = string.Empty;
                        uEntry.Roles = string.Empty;

                        dicUserEntry.Add(uEntry.Reference, uEntry);
                    }
                }

                return dicUserEntry;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetUserEntries WS: " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Reads alarm classes from indexed dynamic properties: the count comes from index -1, then
        /// each class is read by its zero-based index. With a count of 3, the names read are
        /// AlarmClasses[0].Id up to AlarmClasses[2].Color. Returns null when the global project is
        /// null or on any exception.
        /// </summary>
        public override Dictionary<string, EventClassEntry> GetEventClassEntries()
        {
            Dictionary<string, EventClassEntry> dicEventClass = null;
            try
            {
                if (globalProject != null)
                {
                    dicEventClass = new Dictionary<string, EventClassEntry>();
                    uint nCount = 0;
                    // The cast unboxes, so the property must come back as a boxed uint; any other
                    // boxed type throws and the method returns null.
                    nCount = (uint)globalProject.DynProperties["AlarmClasses[-1]"];

                    for (uint i = 0; i < nCount; i++)
                    {
                        Controller.EventClassEntry EventClassStruct = new Controller.EventClassEntry();

                        EventClassStruct.Reference = (globalProject.DynProperties["AlarmClasses[" + i + "].Id"]).ToString();
                        EventClassStruct.Visualname = (globalProject.DynProperties["AlarmClasses[" + i + "].Name"]).ToString();
                        EventClassStruct.Name = EventClassStruct.Visualname;
                        EventClassStruct.Description = (globalProject.DynProperties["AlarmClasses[" + i + "].Description"]).ToString();
                        Object nColor = globalProject.DynProperties["AlarmClasses[" + i + "].Color"];
                        // The conversion helper yields a byte array whose first three entries are
                        // stored as red, green and blue.
                        byte[] nColorRGB = convertUIntToRGB((uint)nColor);
                        EventClassStruct.Color_R = nColorRGB[0];
                        EventClassStruct.Color_G = nColorRGB[1];
                        EventClassStruct.Color_B = nColorRGB[2];


                        // Severity is always exported as zero.
                        EventClassStruct.Severity = 0;

                        // The import tag is the class name, while the dictionary key and reference
                        // are the class Id.
                        EventClassStruct.Import_Tag = (globalProject.DynProperties["AlarmClasses[" + i + "].Name"]).ToString();

                        // A repeated Id makes Add throw, which discards every class collected so
                        // far and returns null.
                        dicEventClass.Add(EventClassStruct.Reference, EventClassStruct);
                    }
                }
                return dicEventClass;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEventClassEntries: " + ex.Message + " " + ex.Source);
                return null;
            }

        }

        /// <summary>
        /// Same indexed read as for alarm classes, but for alarm groups and without a severity; the
        /// count at index -1 must unbox as a uint.
        /// </summary>
        public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
        {
            Dictionary<string, EventGroupEntry> dicEventGroup = null;
            try
            {
                if (globalProject != null)
                {
                    dicEventGroup = new Dictionary<string, EventGroupEntry>();
                    uint nCount = 0;
                    nCount = (uint)globalProject.DynProperties["AlarmGroups[-1]"];

                    for (uint i = 0; i < nCount; i++)
                    {
                        Controller.EventGroupEntry EventGroupStruct = new Controller.EventGroupEntry();

                        EventGroupStruct.Reference = (globalProject.DynProperties["AlarmGroups[" + i + "].Id"]).ToString();
                        EventGroupStruct.Visualname = (globalProject.DynProperties["AlarmGroups[" + i + "].Name"]).ToString();
                        EventGroupStruct.Name = EventGroupStruct.Visualname;
                        EventGroupStruct.Description = (globalProject.DynProperties["AlarmGroups[" + i + "].Description"]).ToString();

                        Object nColor = globalProject.DynProperties["AlarmGroups[" + i + "].Color"];
                        byte[] nColorRGB = convertUIntToRGB((uint)nColor);
                        EventGroupStruct.Color_R = nColorRGB[0];
                        EventGroupStruct.Color_G = nColorRGB[1];
                        EventGroupStruct.Color_B = nColorRGB[2];

                        // Import tag is the group name; the key stays the group Id.
                        EventGroupStruct.Import_Tag = (globalProject.DynProperties["AlarmGroups[" + i + "].Name"]).ToString();

                        dicEventGroup.Add(EventGroupStruct.Reference, EventGroupStruct);
                    }
                }

                return dicEventGroup;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEventGroupEntries: " + ex.Message + " " + ex.Source);
                return null;
            }

        }

        /// <summary>
        /// Flattens the global project's equipment models into EquipmentEntry records with nesting
        /// levels and parent Guids, and records each path down to a childless group in
        /// rootEquipmentModel. Example: model M holding group A, which holds group B, gives M at
        /// level 0 with an empty parent, A at level 1 under M, B at level 2 under A, and one path
        /// entry for M with groups [A, B].
        /// </summary>
        public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
        {
            // Both shared containers are cleared first, so each call rebuilds the tree from
            // scratch.
            dicEquipmentEntry.Clear();
            rootEquipmentModel.Clear();
            try
            {
                if (globalProject != null)
                {
                    ISystemModelManager tmpSystemModelManager = globalProject.SystemModelManager();
                    int nestingLevel = 0;
                    int nextNesting = 1;


                    for (int i = 0; i < tmpSystemModelManager.Count; i++)
                    {
                        // The Guid dynamic property is parsed as text; a value that is not a valid
                        // Guid throws and the method returns null.
                        Guid ModelGuid = new Guid((tmpSystemModelManager.Item(i).DynProperties["Guid"]).ToString());

                        EquipmentEntry eEntry = new EquipmentEntry();

                        eEntry.Reference = ModelGuid.ToString();
                        eEntry.Visualname = (tmpSystemModelManager.Item(i).DynProperties["Name"]).ToString();
                        eEntry.Description = eEntry.Visualname;
                        eEntry.NestingLevel = nestingLevel;
                        eEntry.ParentGuid = Guid.Empty;
                        eEntry.ModelGuid = ModelGuid;

                        // Guids must be unique over the whole tree, since a repeated key makes Add
                        // throw and the method return null.
                        dicEquipmentEntry.Add(eEntry.Reference, eEntry);

                        ISystemModel tmpSystemModel = tmpSystemModelManager.Item(i);

                        // A model with no groups still produces a path entry, with an empty group
                        // list, and is then skipped.
                        if (tmpSystemModel.Count == 0)
                        {
                            RootElement tmpRoot;
                            tmpRoot.ModelGuid = ModelGuid;
                            tmpRoot.ModelGroups = new List<Guid>();
                            rootEquipmentModel.Add(tmpRoot);
                            continue;
                        }

                        for (int j = 0; j < tmpSystemModel.Count; j++)
                        {
                            Guid elementGuid = new Guid((tmpSystemModel.Item(j).DynProperties["Guid"]).ToString());
                            EquipmentEntry tmpEquEntry = new EquipmentEntry();
                            tmpEquEntry.Reference = elementGuid.ToString();
                            tmpEquEntry.Visualname = (tmpSystemModel.Item(j).DynProperties["Name"]).ToString();
                            tmpEquEntry.Description = tmpEquEntry.Visualname;
                            tmpEquEntry.NestingLevel = nextNesting;
                            tmpEquEntry.ParentGuid = ModelGuid;
                            tmpEquEntry.ModelGuid = ModelGuid;
                            dicEquipmentEntry.Add(tmpEquEntry.Reference, tmpEquEntry);

                            // RootElement is a struct (its fields are assigned without
                            // construction), so each direct group starts its own path holding only
                            // its own Guid, and the recursion finishes it.
                            RootElement tmpRoot;
                            tmpRoot.ModelGuid = ModelGuid;
                            tmpRoot.ModelGroups = new List<Guid>();
                            tmpRoot.ModelGroups.Add(elementGuid);
                            // The helper increments the level it receives before using it, so the
                            // children of a level 1 group are written at level 2.
                            recrusiveGetSystemModelGroup(tmpSystemModel.Item(j), nextNesting, ModelGuid, elementGuid, ref tmpRoot);
                        }
                    }
                }
                return dicEquipmentEntry;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Builds one ProjectEntry per checked non-global project, keyed by the project Guid
        /// string, including its network settings and its equipment shift links. Returns null on
        /// any exception, for example two projects with the same Guid.
        /// </summary>
        public override Dictionary<string, ProjectEntry> GetProjectEntries()
        {
            Dictionary<string, ProjectEntry> dicProjectEntry = null;
            try
            {
                dicProjectEntry = new Dictionary<string, ProjectEntry>();



                #region Load unloaded Projects
                // Only this method loads unloaded projects; every checked name among them is
                // loaded before the project list below is walked, and the other Get methods walk
                // the list as it stands.
                object _obj = currentWorkspace.UnloadedProjects;
                string[] _array = (string[])_obj;
                if (_array != null && _array.Length > 0)
                {
                    for (int i = 0; i < _array.Length; i++)
                    {
                        // The name check compares each checked name with the unloaded name by
                        // exact string equality.
                        if (listOfCheckedProjects.Exists(x => x.ToString() == _array[i]))
                        {
                            IProject _prj = currentWorkspace.LoadProjectByName(_array[i]);
                        }
                    }
                }
                #endregion

                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        if (listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name))
                        {
                            IProject tmpzProject = currentWorkspace.Parent.Projects().Item(i);
                            ProjectEntry pEntry = new DRABEVAN.Wizard_Export_220.Controller.ProjectEntry();
                            pEntry.Reference = tmpzProject.Name;
                            pEntry.Visualname = tmpzProject.Name;
                            pEntry.Description = string.Empty;
                            // The ternary and the comparison with zero reduce to the
                            // Convert.ToBoolean result itself.
                            pEntry.IsNetworkActive = (Convert.ToBoolean(tmpzProject.DynProperties["NetActive"]) == true ? 1 : 0) > 0;
                            pEntry.Server = (tmpzProject.DynProperties["NetServer"]).ToString();
                            pEntry.Standby = (tmpzProject.DynProperties["NetSB"]).ToString();
                            // Reference and visual name hold the project name, while the import
                            // tag and dictionary key hold the project Guid.
                            pEntry.Import_Tag = tmpzProject.Guid;

                            // Any failure while reading shifts yields an empty dictionary, so the
                            // project entry is still added.
                            pEntry.EquipmentShiftCollection = GetEquipmentShiftEntries(tmpzProject);

                            dicProjectEntry.Add(pEntry.Import_Tag, pEntry);
                        }
                    }
                }
                return dicProjectEntry;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetProjectEntries WS: " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Collects the simple variables of the checked projects and marks double visual names
        /// </summary>
        /// <returns>Dictionary with Variables</returns>
        public override Dictionary<string, VariableEntry> GetVariableEntries()
        {
            Dictionary<string, VariableEntry> dicVar = null;
            string currentVarName = string.Empty;
            // The character class matches a comma, a semicolon or an apostrophe, so a variable
            // whose name holds any of the three is skipped below.
            Regex expression = new Regex(@"[,;']");//kommas and semicolons
            try
            {
                dicVar = new Dictionary<string, VariableEntry>();
                // Recreated on every call; getRemasAndFillRemaList then clears and refills it once
                // per checked project.
                remaList = new Dictionary<int, RemaInfo>();

                IProjects _projects = currentWorkspace.Parent.Projects();
                for (int i = 0; i < _projects.Count; i++)
                {
                    if (!_projects.Item(i).IsGlobal)
                    {
                        if (listOfCheckedProjects.Exists(x => x.ToString() == _projects.Item(i).Name))
                        {
                            IProject tmpzProject = _projects.Item(i);
       
                            IRemas _tempRemaList = tmpzProject.Remas();
                            // Visual names seen so far in this project only, so a repeated visual
                            // name is flagged within one project but not across projects.
                            List<string> listOfChannelAlias = new List<string>();

                            // Must run before the variable loop, because the rema lookup further
                            // down reads state names from remaList for this project.
                            getRemasAndFillRemaList(_tempRemaList);
                            

                            for (int j = 0; j < tmpzProject.Variables().Count; j++)
                            {
                                // Variables are fetched again by index from the collection on each
                                // access.
                                MatchCollection matches = expression.Matches(tmpzProject.Variables().Item(j).Name);
                                //Ignore variable if name contains kommas or semicolons
                                if (matches.Count > 0)
                                {
                                    continue;
                                }
                                IVariable tmpzVar = tmpzProject.Variables().Item(j);
                                VariableEntry varEntry = new DRABEVAN.Wizard_Export_220.Controller.VariableEntry();
                                varEntry.PvID = tmpzVar.PvID;

                                #region Collect Variable Infos
                                currentVarName = tmpzVar.Name;

                                varEntry.Reference = tmpzVar.Name;
                                // Every "@" is removed from the tag name before it becomes the
                                // description.
                                varEntry.Description = tmpzVar.DynProperties["Tagname"].ToString().Replace("@", "");
                                varEntry.ProjectGuid = new Guid(tmpzProject.Guid);
                                // The import tag joins the project Guid and the variable's PvID,
                                // for example "<projectGuid>_12" for PvID 12; it is the key of the
                                // result dictionary.
                                varEntry.Import_Tag = tmpzProject.Guid + "_" + tmpzVar.PvID;

                                // Boolean maps to 0, string maps to 2 and every other data type
                                // maps to 1, which the code further down treats as numeric.
                                switch (tmpzVar.DataType)
                                {
                                    case IEC_TYPES.IEC_BOOL:
                                        varEntry.Datatype = 0;
                                        break;
                                    case IEC_TYPES.IEC_STRING:
                                        varEntry.Datatype = 2;
                                        break;
                                    default:
                                        varEntry.Datatype = 1;
                                        break;
                                }

                                #region CHECK FOR SIMPLE TYPE
                                IVarType _baseZType = tmpzVar.BaseType;
                                // Only variables whose base type reports simple are exported;
                                // every other variable is dropped entirely, including its rema
                                // states.
                                if (_baseZType.IsSimple() == 1/*"Simple"*/)
                                {
                                    #region VISUALNAME + DOUBLE CHECK
                                    // With the extra properties available, a non-empty VisualName
                                    // wins; otherwise the variable name is used as the visual
                                    // name.
                                    if (hasAnalyzerDynProp)
                                    {
                                        if (!string.IsNullOrEmpty(tmpzVar.DynProperties["VisualName"].ToString()))
                                        {
                                            varEntry.Visualname = tmpzVar.DynProperties["VisualName"].ToString();
                                        }
                                        else
                                            varEntry.Visualname = varEntry.Reference;
                                    }
                                    else
                                        varEntry.Visualname = varEntry.Reference;
                                    


                                    // Only the second and later variables with a given visual name
                                    // are flagged; the first one keeps the flag false.
                                    if (listOfChannelAlias.Contains(varEntry.Visualname))
                                        varEntry.IsVisualnameDouble = true;

                                    listOfChannelAlias.Add(varEntry.Visualname);
                                    #endregion

                                    // The resources label, with "@" removed, is also the fallback
                                    // source for meanings and waterfalls.
                                    varEntry.RecourcesLabel = tmpzVar.Recourceslabel.ToString().Replace("@", "");

                                    #region MEANINGS

                                    // A non-empty Meaning property takes precedence; the resources
                                    // label is parsed only when that property is empty or not
                                    // available, and only if the label itself is not empty.
                                    if (hasAnalyzerDynProp)
                                    {
                                        if (!string.IsNullOrEmpty(tmpzVar.DynProperties["Meaning"].ToString()))
                                        {
                                            prepareMeaningsFromDynProp(ref varEntry, tmpzVar.DynProperties["Meaning"].ToString());
                                        }
                                        else
                                            if (!string.IsNullOrEmpty(varEntry.RecourcesLabel))
                                                prepareMeaningsFromRescourelabel(ref varEntry);
                                    }
                                    else
                                        if (!string.IsNullOrEmpty(varEntry.RecourcesLabel))
                                            prepareMeaningsFromRescourelabel(ref varEntry);

                                    #endregion

                                    #region WATERFALL

                                    // Waterfalls follow the same precedence as meanings: the
                                    // WaterfallParam property first, then the resources label.
                                    if (hasAnalyzerDynProp)
                                    {
                                        if (!string.IsNullOrEmpty(tmpzVar.DynProperties["WaterfallParam"].ToString()))
                                        {
                                            prepareWaterfallFromDynProp(ref varEntry, tmpzVar.DynProperties["WaterfallParam"].ToString());
                                        }
                                        else
                                            if (!string.IsNullOrEmpty(varEntry.RecourcesLabel))
                                                prepareWaterfallFromRescourelabel(ref varEntry);
                                    }
                                    else
                                        if (!string.IsNullOrEmpty(varEntry.RecourcesLabel))
                                            prepareWaterfallFromRescourelabel(ref varEntry);

                                    #endregion


                                    // Equipment Guids arrive as one semicolon-separated string;
                                    // empty pieces are skipped, so "a;b;" adds "a" and "b".
                                    string _equGuids = tmpzVar.DynProperties["SystemModelGroup"].ToString();

                                    if (!string.IsNullOrEmpty(_equGuids))
                                    {
                                        string[] g = _equGuids.Split(new char[] { ';' });
                                        for (int k = 0; k < g.Length; k++)
                                        {
                                            if (g[k] != "")
                                            {
                                                varEntry.EquipmentGuid.Add(g[k]);
                                            }
                                        }
                                    }

                                    // Range, unit, decimals, hysteresis and limits are read only
                                    // for numeric variables; other types get just the unit.
                                    if (varEntry.Datatype == 1 /*NUMERIC*/)
                                    {
                                        varEntry.RangeMin = Convert.ToDouble(tmpzVar.RangeMin);
                                        varEntry.RangeMax = Convert.ToDouble(tmpzVar.RangeMax);
                                        varEntry.Unit = tmpzVar.Unit.Replace("@", "");
                                        varEntry.Decimals = tmpzVar.Digits;
                                        varEntry.HysteresisNeg = Convert.ToDouble(tmpzVar.DynProperties["HystNeg"]);
                                        varEntry.HysteresisPos = Convert.ToDouble(tmpzVar.DynProperties["HystPos"]);

                                        #region GetLimits
                                        // Limits are copied only when the variable has limits and
                                        // no rema is active. At most the first four are read, each
                                        // into row k, in the MAX or MIN column chosen by IsMax.
                                        if (tmpzVar.EdLimitCount() > 0 && !tmpzVar.IsRemaActiv())
                                        {
                                            for (int k = 0; k < tmpzVar.EdLimitCount(); k++)
                                            {
                                                if (k >= 4)
                                                    break;

                                                IEdLimit tmpLim = tmpzVar.EdLimitItem(k);
                                                if (tmpLim.IsMax == true)
                                                    varEntry.Limit[k, (int)tagLIMITS.MAX] = tmpLim.LimitValue;
                                                else
                                                    varEntry.Limit[k, (int)tagLIMITS.MIN] = tmpLim.LimitValue;
                                            }

                                        }
                                        #endregion

                                    }
                                    else
                                    {
                                        varEntry.Unit = tmpzVar.Unit.Replace("@", "");
                                    }

                                    // A variable with an active rema is marked as linked even when
                                    // that rema has no state names in remaList.
                                    if (tmpzVar.IsRemaActiv())
                                    {
                                        varEntry.IsRemaLinked = true;
                                        // The Rema dynamic property holds the rema ID used as the
                                        // key into remaList.
                                        int RemaID = Convert.ToInt32(tmpzVar.DynProperties["Rema"]);

                                        //ADD STATE NAMES
                                        if (remaList.ContainsKey(RemaID))
                                        {
                                            RemaInfo tmpRemaInfo = new RemaInfo();
                                            // The RemaInfo created just above is replaced by the
                                            // stored instance.
                                            remaList.TryGetValue(RemaID, out tmpRemaInfo);

                                            if (tmpRemaInfo != null)
                                            {
                                                // Each state becomes a StateNameEntry with "@"
                                                // removed from its text. Its import tag appends the
                                                // state value to the variable's tag, for example
                                                // "<projectGuid>_12_3" for state 3.
                                                foreach (KeyValuePair<long, StateInfo> element in tmpRemaInfo.States)
                                                {
                                                    StateNameEntry tmpStateName = new StateNameEntry();
                                                    tmpStateName.VariableID = tmpzVar.PvID;
                                                    tmpStateName.StateValue = element.Key;
                                                    tmpStateName.StateText = element.Value.StateText.Replace("@", "");
                                                    tmpStateName.ColorR = element.Value.ColorR;
                                                    tmpStateName.ColorG = element.Value.ColorG;
                                                    tmpStateName.ColorB = element.Value.ColorB;
                                                    tmpStateName.Import_Tag = varEntry.Import_Tag + "_" + tmpStateName.StateValue;

                                                    if (!varEntry.StateNameCollection.ContainsKey(tmpStateName.Import_Tag))
                                                    {
                                                        varEntry.StateNameCollection.Add(tmpStateName.Import_Tag, tmpStateName);
                                                    }
                                                }
                                            }

                                        }

                                    }

                                    // When two variables produce the same import tag, the first
                                    // one is kept and the later one is dropped.
                                    if (!dicVar.ContainsKey(varEntry.Import_Tag))
                                    {
                                        dicVar.Add(varEntry.Import_Tag, varEntry);
                                    }

                                }//IS SIMPLE
                                #endregion//IS SIMPLE
                                #endregion
                            }
                            _tempRemaList = null;
                        }
                    }
                }


                return dicVar;
            }
            catch (Exception ex)
            {
                // currentVarName holds the last variable whose details were being read, which
                // identifies it in the error output.
                Debug.Print("ERROR GetVariableEntries WS: " + currentVarName + " " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Builds one ArchiveEntry per archive of each checked non-global project, keyed by project
        /// Guid plus short name, with its timing, batch flag, equipment Guids and archived
        /// variables. Returns null on any exception.
        /// </summary>
        public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
        {
            Dictionary<string, ArchiveEntry> dicArcEntry = null;
            try
            {
                dicArcEntry = new Dictionary<string, ArchiveEntry>();

                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        if (listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name))
                        {

                            IProject tmpzProject = currentWorkspace.Parent.Projects().Item(i);
                            for (int j = 0; j < tmpzProject.ArchivesED().Count; j++)
                            {
                                ArchiveEntry archEntry = new DRABEVAN.Wizard_Export_220.Controller.ArchiveEntry();

                                IArchiveED currentZArchive = tmpzProject.ArchivesED().Item(j);
                                archEntry.Reference = (currentZArchive.DynProperties["ShortName"]).ToString();
                                archEntry.ArchiveShortName = archEntry.Reference;
                                archEntry.LongName = (currentZArchive.DynProperties["LongName"]).ToString();
                                archEntry.SourceShortName = (currentZArchive.DynProperties["SourceShortName"]).ToString();
                                // Example import tag: "<projectGuid>_A1" for an archive whose
                                // short name is A1.
                                archEntry.Import_Tag = tmpzProject.Guid + "_" + archEntry.Reference;
                                archEntry.Visualname = (currentZArchive.DynProperties["LongName"]).ToString();
                                archEntry.Description = archEntry.Visualname;
                                archEntry.ProjectGuid = new Guid(tmpzProject.Guid);
                                archEntry.DynPropertyModus = Convert.ToInt64(currentZArchive.DynProperties["Modus"]);
                                archEntry.DynPropertyCyclic = Convert.ToInt64(currentZArchive.DynProperties["Cyclic"]);
                                archEntry.DynPropertyTimeGap = Convert.ToInt64(currentZArchive.DynProperties["TimeGap"]);
                                archEntry.DynPropertySavingCycle = Convert.ToInt64(currentZArchive.DynProperties["Cycle"]);

                                // The cycle time is derived from the mode, cyclic and time gap
                                // values just read; the saving cycle is stored but not passed in.
                                archEntry.SetCycletime(archEntry.DynPropertyModus, archEntry.DynPropertyCyclic, archEntry.DynPropertyTimeGap);

                                // An archive counts as a batch archive whenever the ChargeVar
                                // property is not null; the ternary and the comparison reduce to
                                // that test.
                                bool isBatch = ((currentZArchive.DynProperties["ChargeVar"]) == null ? 0 : 1) > 0;
                                archEntry.BatchArchive = isBatch;

                                // Same semicolon-separated Guid list as for variables. Splitting a
                                // string without a semicolon yields that string alone, so both
                                // branches give the same result.
                                string _equGuids = (currentZArchive.DynProperties["SystemModelGroup"]).ToString();

                                if (!string.IsNullOrEmpty(_equGuids))
                                {
                                    if (_equGuids.Contains(';'))
                                    {
                                        string[] splitGuid = _equGuids.Split(new char[] { ';' });
                                        for (int k = 0; k < splitGuid.Length; k++)
                                        {
                                            if (splitGuid[k] != "")
                                            {
                                                archEntry.EquipmentGuid.Add(splitGuid[k]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if(_equGuids!="")
                                            archEntry.EquipmentGuid.Add(_equGuids);
                                    }
                                }

                                // Count is a method here; entries whose Variable property is null
                                // are skipped.
                                for (int k = 0; k < currentZArchive.Count(); k++)
                                {
                                    IArchiveVarED currentZVar = currentZArchive.Item(k);
                                    IVariable currentVar = (IVariable)currentZVar.DynProperties["Variable"];

                                    if (currentVar != null)
                                    {

                                        ArchiveVariableEntry varArcEntry = new ArchiveVariableEntry();
                                        varArcEntry.ArchiveShortName = archEntry.Reference;
                                        varArcEntry.Reference = currentVar.Name;
                                        varArcEntry.ProjectGuid = tmpzProject.Guid;
                                        varArcEntry.VarPvID = currentVar.PvID;
                                        // The import tag on the next line is built after this call
                                        // and uses the Commpression value it leaves behind.
                                        varArcEntry.ConvertCompressionForMetaData(Convert.ToInt32(currentZVar.DynProperties["Calculation"]));
                                        // Example: "<projectGuid>_A1_12_2" for PvID 12 and
                                        // compression 2; a variable archived twice with the same
                                        // compression is kept once.
                                        varArcEntry.Import_Tag = archEntry.Import_Tag + "_" + varArcEntry.VarPvID + "_" + varArcEntry.Commpression;

                                        if (!archEntry.VariableArchiveCollection.ContainsKey(varArcEntry.Import_Tag))
                                        {
                                            archEntry.VariableArchiveCollection.Add(varArcEntry.Import_Tag, varArcEntry);
                                        }
                                        currentVar = null;
                                        currentZVar = null;
                                    }


                                }
                                // Two archives with the same short name in one project make Add
                                // throw, and the method then returns null.
                                dicArcEntry.Add(archEntry.Import_Tag, archEntry);
                            }
                        }
                    }
                }
                return dicArcEntry;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetArchiveEntries WS: " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Collects Sankey diagrams from "SK_*" files under the module path of every checked
        /// project and of the global project, keyed by diagram name. Here the global project is
        /// included rather than excluded.
        /// </summary>
        public override Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram()
        {
            // The result is created outside the try, but any exception still returns null rather
            // than the partial result.
            Dictionary<string, SankeyDiagramEntry> dicSanE = new Dictionary<string, SankeyDiagramEntry>();

            try
            {
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name)
                        || currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        IProject tmpzProject = currentWorkspace.Parent.Projects().Item(i);
                        string moduleDir = tmpzProject.get_ModulePath(tpModulePaths.CPZENON_PATH_MODUL);

                        // A project whose module directory does not exist contributes nothing.
                        if (Directory.Exists(moduleDir))
                        {
                            // The search includes subdirectories.
                            string[] files = System.IO.Directory.GetFiles(moduleDir, "SK_*", System.IO.SearchOption.AllDirectories);
                            foreach (string file in files)
                            {
                                // Each file is parsed on its own, and the parser catches its own
                                // errors, so a bad file is skipped without stopping the others.
                                getSankeyInformationFromXML(ref dicSanE, file);
                            }
                        }
                    }
                }

                return dicSanE;
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                return null;
            }
        }

        /// <summary>
        /// Lists the equipment groups linked to each group of a project's Pfs engine as
        /// EquipmentShiftEntry records keyed by the shift tag. On any exception it returns an empty
        /// dictionary instead of null.
        /// </summary>
        private Dictionary<string, EquipmentShiftEntry> GetEquipmentShiftEntries(IProject zProject)
        {
            Dictionary<string, EquipmentShiftEntry> dicEquipmentShift = new Dictionary<string, EquipmentShiftEntry>();
            try
            {
                // A null engine is only reported here; any exception that follows is turned into
                // an empty dictionary by the catch.
                if (zProject.Pfs() == null)
                {
                    Debug.Print("PFS is null!");
                }

                // The engine is saved before its groups are read.
                zProject.Pfs().Save();
                IPfsEngine zPfsEngine = zProject.Pfs();
                Debug.Print("Count PFS: " + zPfsEngine.Groups().Count);
                for (int i = 0; i < zPfsEngine.Groups().Count; i++)
                {

                    IPfsGroup zPfsGroup = zPfsEngine.Groups().Item(i);
                    Debug.Print("Group : " + zPfsEngine.Groups().Item(i).Name + " SystemModelGroupCount: " + zPfsGroup.SystemModelGroupCount());

                    for (int j = 0; j < zPfsGroup.SystemModelGroupCount(); j++)
                    {
                        // The first null group ends the inner loop, so later indices of that Pfs
                        // group are not read.
                        if (zPfsGroup.SystemModelGroupAtIndex(j) == null)
                            break;
                        ISystemModelGroup zSystemModelGroup = zPfsGroup.SystemModelGroupAtIndex(j);

                        EquipmentShiftEntry eEntry = new EquipmentShiftEntry();
                        
                        Debug.Print("Project : " + zProject.Name + "  SystemGroup: " + zSystemModelGroup.DynProperties["Name"] + " " + (zSystemModelGroup.DynProperties["Guid"]).ToString());
                        eEntry.PfsGrEqGuid = new Guid((zSystemModelGroup.DynProperties["Guid"]).ToString());
                        eEntry.ProjectGuid = new Guid(zProject.Guid);
                        // Example shift tag: "<projectGuid>_SHIFT_<groupGuid>"; the same equipment
                        // group linked from two Pfs groups is kept once.
                        eEntry.Shift = zProject.Guid + "_SHIFT_" + eEntry.PfsGrEqGuid.ToString();

                        if (!dicEquipmentShift.ContainsKey(eEntry.Shift))
                        {
                            dicEquipmentShift.Add(eEntry.Shift, eEntry);
                        }

                        zSystemModelGroup = null;
                    }
                    zPfsGroup = null;
                }
                zPfsEngine = null;

                return dicEquipmentShift;

            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentShiftEntries WS: " + ex.Message + " " + ex.Source);
                return new Dictionary<string, EquipmentShiftEntry>();
            }
        }

        /// <summary>
        /// Walks one equipment group depth-first, adding every child as an EquipmentEntry under its
        /// parent Guid. Each child's path is built by copying the parent's Guid list and appending
        /// its own Guid. Only a group without children adds its path to rootEquipmentModel.
        /// Example: path [A] with leaf children B and C adds [A, B] and [A, C], but not [A].
        /// </summary>
        private void recrusiveGetSystemModelGroup(ISystemModelGroup group, int Nestinglevel, Guid ModelGuid, Guid ParentGuid, ref RootElement Root)
        {
            // The level is raised once on entry, so every child of this group shares the
            // incremented value.
            Nestinglevel++;
            if (group.Count > 0)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    System.Guid elementGuid = new System.Guid((group.Item(i).DynProperties["Guid"]).ToString());

                    EquipmentEntry eEntry = new EquipmentEntry();

                    eEntry.Reference = elementGuid.ToString();
                    eEntry.Visualname = (group.Item(i).DynProperties["Name"]).ToString();
                    eEntry.Description = eEntry.Visualname;
                    eEntry.NestingLevel = Nestinglevel;
                    eEntry.ParentGuid = ParentGuid;
                    eEntry.ModelGuid = ModelGuid;

                    dicEquipmentEntry.Add(eEntry.Reference, eEntry);
                    RootElement tmpRoot = new RootElement();

                    // A fresh list per child keeps sibling paths from sharing one list.
                    tmpRoot.ModelGroups = new List<Guid>();
                    tmpRoot.ModelGroups.AddRange(Root.ModelGroups);
                    tmpRoot.ModelGroups.Add(elementGuid);
                    tmpRoot.ModelGuid = ModelGuid;

                    recrusiveGetSystemModelGroup(group.Item(i), Nestinglevel, ModelGuid, elementGuid, ref tmpRoot);
                }
            }
            else
            {
                // Reached only for a group without children; the struct is copied into the list,
                // but its ModelGroups list is the same instance.
                rootEquipmentModel.Add(Root);
            }
        }
        /// <summary>
        /// Parses a Meaning value such as "ME=Off,On,Fault" into FirstMeaning "Off" and
        /// FollowMeanings "On" and "Fault". The first item is cut to 50 characters, while the later
        /// ones are not shortened. Every "ME=" in an item is removed, not only a leading one. It
        /// has no catch, so an error reaches the catch of GetVariableEntries.
        /// </summary>
        private void prepareMeaningsFromDynProp(ref VariableEntry pVar, string pMeanings)
        {
            String firstMeaningTemp = string.Empty;
            bool isFirst = true;
            if (pMeanings.StartsWith("ME="))
            {
                firstMeaningTemp = pMeanings.Replace("ME=", "");
            }
            else
            {
                firstMeaningTemp = pMeanings;
            }

            String[] stringSeparators = new String[] { "," };
            // StringSplitOptions.None keeps empty items, so "A,,B" adds an empty follow meaning
            // between A and B.
            String[] meanings = firstMeaningTemp.Split(stringSeparators, StringSplitOptions.None);


            foreach (string singleMeaning in meanings)
            {
                if (isFirst)
                {
                    string m = singleMeaning.Replace("ME=", "");
                    if (m.Length > 50)
                        m = m.Remove(50);
                    pVar.FirstMeaning = m;
                    isFirst = false;
                }
                else
                {
                    pVar.FollowMeanings.Add(singleMeaning.Replace("ME=", ""));
                }
            }//FOREACH
        }
        /// <summary>
        /// Reads meanings from the semicolon-separated resources label, ignoring segments that
        /// start with "WF=". A plain segment becomes the first meaning only while none is set. For
        /// "Motor;ME=Off,On", "Motor" becomes FirstMeaning, and both "Off" and "On" then go to
        /// FollowMeanings.
        /// </summary>
        private void prepareMeaningsFromRescourelabel(ref VariableEntry pVar)
        {
            try
            {
                String[] stringSeparators = new String[] { ";" };
                String[] stringMeaning = pVar.RecourcesLabel.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                bool isFirst = true;

                foreach (string value in stringMeaning)
                {
                    if (value == string.Empty)
                        continue;
                    else if (value.StartsWith("WF="))
                        continue;
                    else if (value.StartsWith("ME="))
                    {
                        String[] stringSeparators2 = new String[] { "," };
                        // Each item of the comma list still carries "ME=" only on its first part,
                        // which is stripped below.
                        String[] meanings = value.Split(stringSeparators2, StringSplitOptions.None);
                        foreach (string Meaning in meanings)
                        {
                            if (isFirst)
                            {
                                string m = Meaning.Replace("ME=", "");
                                if (m.Length > 50)
                                    m = m.Remove(50);
                                pVar.FirstMeaning = m;
                                isFirst = false;
                            }
                            else
                            {
                                pVar.FollowMeanings.Add(Meaning.Replace("ME=", ""));
                            }
                        }

                    }
                    else
                    {
                        if (isFirst)
                        {
                            string m = value;
                            if (m.Length > 50)
                                m = m.Remove(50);
                            pVar.FirstMeaning = m;
                            isFirst = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Debug.Print("Error prepareMeaningslFromRescourelabel: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Parses semicolon-separated waterfall definitions of the form "WF=name,row,column,color".
        /// For example "WF=Line1,2,3,#FF0000" adds a waterfall named Line1 at row 2, column 3 with
        /// color 255, 0, 0. The catch sits outside the loop, so a bad number or color stops the
        /// remaining items, while those already added stay.
        /// </summary>
        private void prepareWaterfallFromDynProp(ref VariableEntry pVar, string pWaterfallParam)
        {
            try
            {
                String[] stringSeparators = new String[] { ";" };
                String[] stringWaterfalls = pWaterfallParam.Split(stringSeparators, StringSplitOptions.None);

                foreach (string waterfalls in stringWaterfalls)
                {
                    string tempwaterfalls = string.Empty;
                    if (waterfalls.StartsWith("WF="))
                    {
                        tempwaterfalls = waterfalls.Replace("WF=", "");
                    }
                    else
                    {
                        tempwaterfalls = waterfalls;
                    }

                    String[] stringSeparators2 = new String[] { "," };
                    String[] values = tempwaterfalls.Split(stringSeparators2, StringSplitOptions.None);

                    // Items that do not split into exactly four parts are skipped without a
                    // message.
                    if (values.LongLength == 4)
                    {
                        Waterfall wf = new Waterfall();
                        wf.Name = values[0];
                        wf.Row = Convert.ToInt32(values[1]);
                        wf.Column = Convert.ToInt32(values[2]);
                        // ColorTranslator.FromHtml accepts "#RRGGBB" strings as well as HTML color
                        // names.
                        Color c = ColorTranslator.FromHtml(values[3]);
                        wf.Color_R = c.R;
                        wf.Color_G = c.G;
                        wf.Color_B = c.B;

                        pVar.Waterfalls.Add(wf);
                    }
                }//FOREACH
            }
            catch (Exception ex)
            {
                Debug.Print("Error prepareWaterfallFromDynProp: " + ex.Message + " " + ex.Source);
            }
        }

        /// <summary>
        /// Reads waterfalls from the resources label, using only segments that start with "WF=".
        /// Each must split into exactly four comma parts: name, row, column and HTML color. Only
        /// the name has the "WF=" prefix removed.
        /// </summary>
        private void prepareWaterfallFromRescourelabel(ref VariableEntry pVar)
        {
            try
            {
                String[] stringSeparators = new String[] { ";" };
                String[] stringValues = pVar.RecourcesLabel.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                foreach (string value in stringValues)
                {
                    if (value == string.Empty)
                        continue;
                    else if (value.StartsWith("ME="))
                        continue;
                    else if (value.StartsWith("WF="))
                    {
                        String[] stringSep2 = new String[] { "," };
                        String[] values = value.Split(stringSep2, StringSplitOptions.None);

                        if (values.Length == 4)
                        {
                            Waterfall wf = new Waterfall();

                            wf.Name = values[0].Replace("WF=", "");
                            wf.Row = Convert.ToInt32(values[1]);
                            wf.Column = Convert.ToInt32(values[2]);
                            Color c = ColorTranslator.FromHtml(values[3]);
                            wf.Color_R = c.R;
                            wf.Color_G = c.G;
                            wf.Color_B = c.B;

                            pVar.Waterfalls.Add(wf);
                        }
                    }

                }
            
            }catch (Exception ex)
            {
                Debug.Print("Error preparedWaterfallFromRescourelabel: " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Clears remaList, then adds state names from every rema of the given collection whose
        /// type is one of the two analog types, multi-binary or binary. Other types and null items
        /// are ignored. The catch is outside the loop, so an error in one item stops the rest.
        /// </summary>
        private void getRemasAndFillRemaList(IRemas pRema)
        {
            try
            {
                remaList.Clear();
                for (int i = 0; i < pRema.Count; i++)
                {
                    IRema zRema = pRema.Item(i);

                    if (zRema != null)
                    {
                        switch (zRema.Type)
                        {
                            #region STATE NAMES ANALOG + MULTIBINARY
                            case tpRema.RMA_ANAZAHL:
                            case tpRema.RMA_ANAKOMMA:
                                checkStateAnalogRema(zRema);
                                break;
                            case tpRema.RMA_MULTIBIN:
                                checkStateMultiBinaerRema(zRema);
                                break;
                            #endregion
                            #region STATE NAMES 2 OR MORE
                            case tpRema.RMA_BINAER:
                                checkStateBinaerRema(zRema);
                                break;
                            #endregion
                            default:
                                break;
                        }

                    }

                    zRema = null;
                }
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR getRemasAndFillRemaList: " + ex.Message + " " + ex.Source + " " + ex.InnerException);
            }

        }
        /// <summary>
        /// Collects the states of an analog rema whose CheckArt is 3, keyed by their ReaAlarm
        /// value, keeping the first text and color per key. The loop starts at index 1, so state
        /// item 0 is never read. The rema is added only if it yields states and its ID is not yet
        /// in remaList.
        /// </summary>
        private void checkStateAnalogRema(IRema pZRema)
        {
            try
            {
                RemaInfo _tempRemaInfo = new RemaInfo();

                _tempRemaInfo.Name = pZRema.Name;
                _tempRemaInfo.ID = Convert.ToInt32(pZRema.DynProperties["ID"]);
                _tempRemaInfo.Type = pZRema.Type;

                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    IState tempState = pZRema.StateItem(i);

                    if (tempState.CheckArt == 3
                        && !_tempRemaInfo.States.ContainsKey((int)tempState.ReaAlarm))
                    {
                        byte[] tempcolor = convertUIntToRGB((uint)tempState.Color);
                        StateInfo _tempStateInfo = new StateInfo();
                        _tempStateInfo.StateText = tempState.Text;
                        _tempStateInfo.ColorR = tempcolor[0];
                        _tempStateInfo.ColorG = tempcolor[1];
                        _tempStateInfo.ColorB = tempcolor[2];
                        _tempRemaInfo.States.Add(tempState.ReaAlarm, _tempStateInfo);
                    }
                    tempState = null;
                }
                if (_tempRemaInfo.States.Count > 0
                    && !remaList.ContainsKey(_tempRemaInfo.ID))
                {
                    remaList.Add(_tempRemaInfo.ID, _tempRemaInfo);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Collects the states of a binary rema whose CheckArt is 0 and whose mask passes
        /// checkReaMask with at most 16 bits. The key is mask AND value, so mask 3 with value 6
        /// gives key 2. Later states with the same key are dropped, and the loop starts at index 1.
        /// </summary>
        private void checkStateBinaerRema(IRema pZRema)
        {
            try
            {
                RemaInfo _tempRemaInfo = new RemaInfo();

                _tempRemaInfo.Name = pZRema.Name;
                _tempRemaInfo.ID = Convert.ToInt32(pZRema.DynProperties["ID"]);
                _tempRemaInfo.Type = pZRema.Type;

                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    IState tempState = pZRema.StateItem(i);

                    if (tempState.CheckArt == 0)
                    {
                        if (checkReaMask(Convert.ToInt64(tempState.ReaWertMaske), false))
                        {
                            int ReaValue = (tempState.ReaWertMaske & tempState.ReaWert);

                            if (!_tempRemaInfo.States.ContainsKey(ReaValue))
                            {
                                byte[] tempcolor = convertUIntToRGB((uint)tempState.Color);
                                StateInfo _tempStateInfo = new StateInfo();
                                _tempStateInfo.StateText = tempState.Text;
                                _tempStateInfo.ColorR = tempcolor[0];
                                _tempStateInfo.ColorG = tempcolor[1];
                                _tempStateInfo.ColorB = tempcolor[2];
                                _tempRemaInfo.States.Add(ReaValue, _tempStateInfo);
                            }
                            
                        }
                    }
                    tempState = null;
                }
                if (_tempRemaInfo.States.Count > 0
                    && !remaList.ContainsKey(_tempRemaInfo.ID))
                {
                    remaList.Add(_tempRemaInfo.ID, _tempRemaInfo);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Like the binary case, but rising or falling edge states (ReaWertFlanke above zero) are
        /// skipped. The mask and value are read as 64-bit dynamic properties, and masks of up to 32
        /// bits pass checkReaMask.
        /// </summary>
        private void checkStateMultiBinaerRema(IRema pZRema)
        {
            try
            {
                RemaInfo _tempRemaInfo = new RemaInfo();

                _tempRemaInfo.Name = pZRema.Name;
                _tempRemaInfo.ID = Convert.ToInt32(pZRema.DynProperties["ID"]);
                _tempRemaInfo.Type = pZRema.Type;

                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    IState tempState = pZRema.StateItem(i);


                    if (tempState.CheckArt == 0)
                    {
                        // Only states without an edge setting contribute a state name.
                        if (tempState.ReaWertFlanke > 0)
                            continue;

                        long ReaWertMaske = Convert.ToInt64(tempState.DynProperties["ReaWertMaske"]);
                        long ReaWert = Convert.ToInt64(tempState.DynProperties["ReaWert"]);

                        if (checkReaMask(ReaWertMaske, true))
                        {
                            long ReaValue = (ReaWertMaske & ReaWert);

                            if (!_tempRemaInfo.States.ContainsKey(ReaValue))
                            {
                                byte[] tempcolor = convertUIntToRGB((uint)tempState.Color);
                                StateInfo _tempStateInfo = new StateInfo();
                                _tempStateInfo.StateText = tempState.Text;
                                _tempStateInfo.ColorR = tempcolor[0];
                                _tempStateInfo.ColorG = tempcolor[1];
                                _tempStateInfo.ColorB = tempcolor[2];
                                _tempRemaInfo.States.Add(ReaValue, _tempStateInfo);
                            }
                        }

                    }
                    tempState = null;
                }
                if (_tempRemaInfo.States.Count > 0
                    && !remaList.ContainsKey(_tempRemaInfo.ID))
                {
                    remaList.Add(_tempRemaInfo.ID, _tempRemaInfo);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
            }
        }
        /// <summary>
        /// Returns true only when the mask is a run of low one bits, that is 2^i − 1 for i from 1
        /// to 16, or to 32 for multi-binary. Mask 7 matches at i = 3. For mask 5, the test at i = 3
        /// gives 7, which exceeds 5, so the result is false. Mask 0 is false at i = 1.
        /// </summary>
        private bool checkReaMask(long ReaMask, bool isMultiBinary)
        {
            try
            {
                int maxValue = 16;
                if (isMultiBinary)
                    maxValue = 32;

                for (int i = 1; i <= maxValue; i++)
                {
                    // Math.Pow works in doubles, which still represent 2^32 − 1 exactly before the
                    // conversion to long.
                    long tempValue = Convert.ToInt64(System.Math.Pow(2, i) - 1);
                    //Found match!
                    if (ReaMask == tempValue)
                    {
                        return true;
                    }

                    //No Chance 
                    if (tempValue > ReaMask)
                    {
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Debug.Print("Error checkReaMask: " + ex.Message);
                return false;
            }

        }
        /// <summary>
        /// Loads one Sankey XML file and adds it to the dictionary only when its Analyzer and Valid
        /// attributes both parse as true. A missing attribute or element, a bad number or a
        /// repeated diagram name throws, and the catch skips that file.
        /// </summary>
        private void getSankeyInformationFromXML(ref Dictionary<string, SankeyDiagramEntry> pSankeys, string pFile)
        {
            try
            {
                XElement xmlFile = XElement.Load(pFile);
                if (Convert.ToBoolean(xmlFile.Attribute("Analyzer").Value) &&
                    Convert.ToBoolean(xmlFile.Attribute("Valid").Value))
                {
                    SankeyDiagramEntry sanDiag = new SankeyDiagramEntry();
                    sanDiag.Visualname = xmlFile.Attribute("Name").Value;
                    sanDiag.LossDetectionActive = Convert.ToBoolean(xmlFile.Attribute("LossDetectionActive").Value);
                    // Positive-loss colors feed the loss color; negative-loss colors feed the
                    // undefined-input color.
                    sanDiag.LossColorR = Convert.ToByte(xmlFile.Element("ColorPositiveLossR").Value);
                    sanDiag.LossColorG = Convert.ToByte(xmlFile.Element("ColorPositiveLossG").Value);
                    sanDiag.LossColorB = Convert.ToByte(xmlFile.Element("ColorPositiveLossB").Value);

                    sanDiag.UndefinedInputColorR = Convert.ToByte(xmlFile.Element("ColorNegativeLossR").Value);
                    sanDiag.UndefinedInputColorG = Convert.ToByte(xmlFile.Element("ColorNegativeLossG").Value);
                    sanDiag.UndefinedInputColorB = Convert.ToByte(xmlFile.Element("ColorNegativeLossB").Value);

                    sanDiag.AggregateFunc = Convert.ToByte(xmlFile.Element("Aggregate").Value);
                    sanDiag.RelativeValues = Convert.ToBoolean(xmlFile.Element("RelativeValue").Value);

                    // The children of Nodes become SankeyObjects keyed by their ID attribute; a
                    // repeated ID makes Add throw and skips the whole diagram.
                    var xmlNodes = xmlFile.Element("Nodes").Elements();

                    foreach (XElement node in xmlNodes)
                    {
                        SankeyObject sanObj = new SankeyObject();
                        sanObj.SankeyHash = Convert.ToInt32(node.Attribute("ID").Value);
                        sanObj.IsStartElement = Convert.ToBoolean(node.Attribute("StartNode").Value);
                        sanObj.IsEndElement = Convert.ToBoolean(node.Attribute("EndNode").Value);

                        sanObj.Name = node.Element("Name").Value;
                        sanObj.HorizontalIndex = Convert.ToInt32(node.Element("hIndex").Value);
                        sanObj.VerticalIndex = Convert.ToInt32(node.Element("vIndex").Value);

                        sanObj.ColorR = Convert.ToByte(node.Element("ColorR").Value);
                        sanObj.ColorG = Convert.ToByte(node.Element("ColorG").Value);
                        sanObj.ColorB = Convert.ToByte(node.Element("ColorB").Value);

                        sanDiag.SankeyObjects.Add(sanObj.SankeyHash, sanObj);
                    }

                    foreach (KeyValuePair<int, SankeyObject> kvp in sanDiag.SankeyObjects)
                    {
                        // For each object, the node list is scanned again for elements whose ID
                        // text matches the key, and the children of their Connections element are
                        // taken.
                        var _connections = 
                            xmlFile.Element("Nodes").Elements().Where(el => el.Attribute("ID").Value.ToString() == kvp.Key.ToString())
                            .Select(el => el.Element("Connections")).Elements();

                        
                        foreach (var node in _connections)
                        {
                            SankeyVariable sanVar = new SankeyVariable();
                            sanVar.SourceObject = kvp.Value;

                            SankeyObject tempObj = new SankeyObject();
                            // A destination ID with no matching node leaves the destination null,
                            // but the connection is still added.
                            if (sanDiag.SankeyObjects.TryGetValue(Convert.ToInt32(node.Element("DestinationNodeID").Value), out tempObj))
                            {
                                sanVar.DestinationOject = tempObj;
                            }
                            else
                            {
                                sanVar.DestinationOject = null;
                            }

                            // Project Guid, variable ID, archive and compression tie the flow to
                            // an archived variable; a malformed Guid throws and skips the diagram.
                            sanVar.ProjectGuid = new Guid(node.Element("ProjectGuid").Value);
                            sanVar.VariableID = Convert.ToInt32(node.Element("VariableID").Value);
                            sanVar.Archiv = node.Element("Archiv").Value;
                            sanVar.Compression = Convert.ToInt32(node.Element("Compression").Value);
                            sanDiag.SankeyVariables.Add(sanVar);
                        }
                    }
                    // The diagram's Name attribute is the dictionary key, so a second file with
                    // the same name throws here and is skipped.
                    pSankeys.Add(sanDiag.Visualname, sanDiag);
                }
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
            }
        }

    }
}
