/*
 * Reads a loaded workspace and turns its global and project data into export entries: users, alarm
 * classes, alarm groups, equipment trees, projects with shifts, variables with state texts,
 * archives, Sankey diagrams and efficiency bands. Each entry set is returned as a dictionary keyed
 * by a reference or import tag. The caller builds the collector with a workspace and fills a
 * project ListView with GetAllProjectFromWorkspace, which also loads the colour palette of the
 * global project. It then passes the global project and the names of the checked projects. All
 * project-based getters only handle projects whose names are in that checked list.
 * GetVariableEntries rebuilds the shared remaList from each project's Remas before it reads that
 * project's variables, and each overridden getter returns null when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using zenOn;

using DRABEVAN.Wizard_Export_300.ErrorHandling;
using System.Text.RegularExpressions;
using DRABEVAN.GeneralClasses;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;

namespace DRABEVAN.Wizard_Export_300.Model
{
    /// <summary>
    /// Collect all Data from Export DataBase.
    /// </summary>
    public class WorkspaceCollector : DataCollector
    {
        #region Prviate Member
        /// <summary>
        /// Set once in the constructor; every project lookup goes through its Parent.Projects()
        /// collection, and its UnloadedProjects list feeds both the ListView and GetProjectEntries.
        /// </summary>
        private zenOn.IZenWorkspace currentWorkspace;

        /// <summary>
        /// Stays null until SetWorkspaceAndGlobalProject is called; while it is null the user,
        /// alarm class, alarm group and equipment getters return empty dictionaries instead of
        /// failing.
        /// </summary>
        private zenOn.IProject globalProject;

        /// <summary>
        /// Shared by GetEquipmentEntries and recrusiveGetSystemModelGroup so the recursion can add
        /// nodes without passing a dictionary along; GetEquipmentEntries returns this same
        /// instance, so a later call clears and refills what an earlier caller holds.
        /// </summary>
        private Dictionary<string, EquipmentEntry> dicEquipmentEntry;

        /// <summary>
        /// Maps a Rema ID to its collected states. GetVariableEntries creates it anew on each call,
        /// and getRemasAndFillRemaList clears it for each project, so a lookup only ever sees Remas
        /// of the project being read.
        /// </summary>
        private Dictionary<int, RemaInfo> remaList;

        /// <summary>
        /// Maps a palette index to a packed colour value. Only getColorPalettesList fills it, from
        /// GetAllProjectFromWorkspace, and the checkState methods pass it to the colour conversion;
        /// if the project list was never filled, the map is empty.
        /// </summary>
        private Dictionary<int, UInt32> colorPaletteList = new Dictionary<int, uint>();

        /// <summary>
        /// Names of the projects chosen for export, replaced as a whole by SetCheckedProjects; the
        /// getters match project names against it by exact, case-sensitive string equality.
        /// </summary>
        private List<string> listOfCheckedProjects = new List<string>();
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="CurrentWorkspace">Instance of the current used Workspace.</param>
        public WorkspaceCollector(zenOn.IZenWorkspace CurrentWorkspace)
        {
            // The equipment dictionary is created once here and then only cleared and refilled,
            // never replaced.
            dicEquipmentEntry = new Dictionary<string, EquipmentEntry>();
            currentWorkspace = CurrentWorkspace;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Set Workspace an Global Project 
        /// </summary>
        public void SetWorkspaceAndGlobalProject(zenOn.IProject GlobalProject)
        {
            // Must run before the user, alarm class, alarm group and equipment getters can return
            // any entries, since they read only from this project.
            globalProject = GlobalProject;
        }

        /// <summary>
        /// Get all Project from current workspace.
        /// </summary>
        public void GetAllProjectFromWorkspace(ref ListView pListView)
        {
            // Items are cleared before BeginUpdate, so the list is emptied even when the workspace
            // is null. EndUpdate at the end is reached on both paths and keeps the update calls
            // balanced.
            pListView.Items.Clear();
            pListView.BeginUpdate();
            
            if (currentWorkspace != null)
            {
                // Projects() is fetched again on every pass and index; loaded projects are listed
                // first, unloaded ones after them.
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    // Non-global projects are shown and checked by default. A global project is
                    // not listed, but its first colour palette is read so the later state colours
                    // can be resolved.
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        ListViewItem item = new ListViewItem(currentWorkspace.Parent.Projects().Item(i).Name);
                        item.Checked = true;
                        pListView.Items.Add(item);
                    }
                    else
                    {
                        // Each global project met here clears and rebuilds the palette map, so the
                        // map holds the colours of the last global project in the collection.
                        getColorPalettesList(currentWorkspace.Parent.Projects().Item(i));
                    }
                }
                // Unloaded projects are only names at this point. They are added unchecked and
                // greyed, and GetProjectEntries loads the ones the user checks anyway.
                string[] unloadedProjects = (string[])currentWorkspace.UnloadedProjects;
                if (unloadedProjects != null && unloadedProjects.Length > 0)
                {
                    for (int i = 0; i < unloadedProjects.Length; i++)
                    {
                        ListViewItem item = new ListViewItem(unloadedProjects[i]);
                        item.Checked = false;
                        item.ForeColor = System.Drawing.Color.Gray;
                        pListView.Items.Add(item);
                    }
                }
            }
            pListView.EndUpdate();
        }

        /// <summary>
        /// Set Value for checked Project
        /// </summary>
        public List<string> SetCheckedProjects
        {
            // Write-only property; the list reference is stored as given, so later changes made by
            // the caller to that list are seen by the getters.
            set { listOfCheckedProjects = value; }
        }

        /// <summary>
        /// User-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of User-Entries</returns>
        public override Dictionary<string, UserEntry> GetUserEntries()
        {
            Dictionary<string, UserEntry> uEntries = new Dictionary<string, UserEntry>();
            try
            {
                if (globalProject != null)
                {
                    // Walks the user table of the global project's password settings; the
                    // Identification value becomes the reference, visual name and name, and the
                    // user's Name becomes the description.
                    for (int i = 0; i < globalProject.Passwords().CountUser; i++)
                    {
                        zenOn.IUser tmpUser = globalProject.Passwords().ItemUser(i);
                        UserEntry tmpUserEntry = new UserEntry();
                        tmpUserEntry.Reference = tmpUser.Identification;
                        tmpUserEntry.Visualname = tmpUser.Identification;
                        tmpUserEntry.Description = tmpUser.Name;
                        tmpUserEntry.Name = tmpUser.Identification;
                        tmpUserEntry.Import_Tag = string.Empty;
                        tmpUserEntry.Rights = string.Empty;
                        tmpUserEntry.Roles = string.Empty;
                        // Keyed by Identification; a second user with the same Identification
                        // makes Add throw, and the catch then returns null instead of the users
                        // read so far.
                        uEntries.Add(tmpUserEntry.Reference, tmpUserEntry);
                    }
                }

                return uEntries;
            }
            catch (Exception ex)
            {
                // Any failure discards the whole result; callers must handle a null return, not an
                // empty or partial dictionary.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// EventClass-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of EventClass-Entries</returns>
        public override Dictionary<string, EventClassEntry> GetEventClassEntries()
        {
            Dictionary<string, EventClassEntry> sEntries = new Dictionary<string, EventClassEntry>();
            try
            {
                if (globalProject != null)
                {
                    UInt32 anzClasses = 0;
                    // The index -1 in the property path yields the number of alarm classes; the
                    // unboxing cast needs the returned object to hold a UInt32.
                    anzClasses = (UInt32)globalProject.get_DynProperties("AlarmClasses[-1]");

                    for (UInt32 item = 0; item < anzClasses; item++)
                    {
                        EventClassEntry tmpEventClassEntry = new EventClassEntry();
                        // Each field is read through a property path built from the loop index,
                        // for example "AlarmClasses[2].Id" for the third class.
                        tmpEventClassEntry.Reference = globalProject.get_DynProperties("AlarmClasses[" + item + "].Id").ToString();
                        tmpEventClassEntry.Visualname = globalProject.get_DynProperties("AlarmClasses[" + item + "].Name").ToString();
                        tmpEventClassEntry.Description = globalProject.get_DynProperties("AlarmClasses[" + item + "].Description").ToString();

                        // The converted colour arrives as a byte array read in the order red,
                        // green, blue at indices 0, 1 and 2.
                        byte[] tmpRGB = ZenonHelpers.ConvertZenonColorToRGB(globalProject.get_DynProperties("AlarmClasses[" + item + "].Color"));

                        tmpEventClassEntry.Color_R = tmpRGB[0];
                        tmpEventClassEntry.Color_G = tmpRGB[1];
                        tmpEventClassEntry.Color_B = tmpRGB[2];

                        // Severity is always 0 here, and the import tag repeats the class name, so
                        // two classes with the same name share an import tag while their
                        // dictionary keys (the Ids) still differ.
                        tmpEventClassEntry.Severity = 0;
                        tmpEventClassEntry.Import_Tag = globalProject.get_DynProperties("AlarmClasses[" + item + "].Name").ToString();
                        // Keyed by the Id string; a repeated Id throws, and the method then
                        // returns null.
                        sEntries.Add(tmpEventClassEntry.Reference, tmpEventClassEntry);
                    }
                }

                return sEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// EventGroup-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of EventGroup-Entries</returns>
        public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
        {
            Dictionary<string, EventGroupEntry> sEntries = new Dictionary<string, EventGroupEntry>();
            try
            {
                if (globalProject != null)
                {
                    UInt32 anzClasses = 0;
                    // Same counting scheme as the alarm classes: index -1 gives the number of
                    // alarm groups, and each group is then read by its own index.
                    anzClasses = (UInt32)globalProject.get_DynProperties("AlarmGroups[-1]");

                    for (UInt32 item = 0; item < anzClasses; item++)
                    {
                        EventGroupEntry tmpEventGroupEntry = new EventGroupEntry();
                        tmpEventGroupEntry.Reference = globalProject.get_DynProperties("AlarmGroups[" + item + "].Id").ToString();
                        tmpEventGroupEntry.Visualname = globalProject.get_DynProperties("AlarmGroups[" + item + "].Name").ToString();
                        tmpEventGroupEntry.Description = globalProject.get_DynProperties("AlarmGroups[" + item + "].Description").ToString();

                        // Groups get colour and name-based import tag like the classes, but no
                        // severity field is set.
                        byte[] tmpRGB = ZenonHelpers.ConvertZenonColorToRGB(globalProject.get_DynProperties("AlarmGroups[" + item + "].Color"));

                        tmpEventGroupEntry.Color_R = tmpRGB[0];
                        tmpEventGroupEntry.Color_G = tmpRGB[1];
                        tmpEventGroupEntry.Color_B = tmpRGB[2];

                        tmpEventGroupEntry.Import_Tag = globalProject.get_DynProperties("AlarmGroups[" + item + "].Name").ToString();
                        // Keyed by the group Id; a repeated Id throws, and the whole result
                        // becomes null.
                        sEntries.Add(tmpEventGroupEntry.Reference, tmpEventGroupEntry);
                    }
                }

                return sEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Equipment-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of Equipment-Entries</returns>
        public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
        {
            // The shared dictionary is emptied first, so entries from an earlier call never mix
            // with this one.
            dicEquipmentEntry.Clear();
            try
            {
                if (globalProject != null)
                {
                    // The top-level items of this manager are system models; each model holds
                    // groups, and groups can nest to any depth.
                    ISystemModelManager zSystemModelManager = globalProject.SystemModelManager();
                   
                    // Level 0 marks a model and 1 its direct groups; recrusiveGetSystemModelGroup
                    // adds one per further level.
                    int nestinglevel = 0;

                    for (int i = 0; i < (zSystemModelManager.Count); i++)
                    {
                        // The GUID comes in as a string property; a string that is not a valid
                        // GUID throws FormatException and the whole result becomes null.
                        Guid zmodelGuid = new Guid(zSystemModelManager.Item(i).get_DynProperties("Guid").ToString());

                        EquipmentEntry zEquipmentEntry = new EquipmentEntry();
                        zEquipmentEntry.Reference = zmodelGuid.ToString();
                        zEquipmentEntry.Visualname = zSystemModelManager.Item(i).get_DynProperties("Name").ToString();
                        zEquipmentEntry.Description = zEquipmentEntry.Visualname;
                        zEquipmentEntry.NestingLevel = nestinglevel;
                        zEquipmentEntry.ParentGuid = Guid.Empty;
                        zEquipmentEntry.ModelGuid = zmodelGuid;
                        // Only the top-level model entries get an empty ParentGuid and a null
                        // ParentId; these mark the roots of the tree.
                        zEquipmentEntry.ParentId = null;

                        // Keys are GUID strings in the default hyphenated format; the same GUID
                        // met twice anywhere in the tree makes Add throw.
                        dicEquipmentEntry.Add(zEquipmentEntry.Reference, zEquipmentEntry);

                        ISystemModel zSystemModel = zSystemModelManager.Item(i);

                        if (zSystemModel.Count > 0)
                        {
                            for (int j = 0; j < zSystemModel.Count; j++)
                            {
                                Guid zgroupGuid = new Guid(zSystemModel.Item(j).get_DynProperties("Guid").ToString());

                                EquipmentEntry zEquipmentEntrySystemModelGroup = new EquipmentEntry();
                                zEquipmentEntrySystemModelGroup.Reference = zgroupGuid.ToString();
                                zEquipmentEntrySystemModelGroup.Visualname = zSystemModel.Item(j).get_DynProperties("Name").ToString();
                                zEquipmentEntrySystemModelGroup.Description = zEquipmentEntrySystemModelGroup.Visualname;
                                // Direct groups sit at level 1 with the model as both parent and
                                // model, so every node can be traced back to its root.
                                zEquipmentEntrySystemModelGroup.NestingLevel = nestinglevel+1;
                                zEquipmentEntrySystemModelGroup.ParentGuid = zmodelGuid;
                                zEquipmentEntrySystemModelGroup.ModelGuid = zmodelGuid;

                                dicEquipmentEntry.Add(zEquipmentEntrySystemModelGroup.Reference, zEquipmentEntrySystemModelGroup);

                                // Passes level 1 and the group's own GUID as parent; the helper
                                // raises the level before it adds children, so those land at level
                                // 2.
                                recrusiveGetSystemModelGroup(zSystemModel.Item(j), nestinglevel+1, zmodelGuid, zgroupGuid);
                            }
                        }
                    }
                }

                return dicEquipmentEntry;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Project-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of Project-Entries</returns>
        public override Dictionary<string, ProjectEntry> GetProjectEntries()
        {
            Dictionary<string, ProjectEntry> pEntries = new Dictionary<string, ProjectEntry>();
            try
            {
                // Checked projects that are still unloaded are loaded first, so the loop below
                // finds them in Projects(); without this step they would silently be left out.
                string[] unloadedProjects = (string[])currentWorkspace.UnloadedProjects;
                if (unloadedProjects != null && unloadedProjects.Length > 0)
                {
                    for (int i = 0; i < unloadedProjects.Length; i++)
                    {
                        if (listOfCheckedProjects.Exists(x => x.ToString() == unloadedProjects[i]))
                        {
                            currentWorkspace.LoadProjectByName(unloadedProjects[i]);
                        }
                    }
                }

                // Global projects and unchecked projects are skipped, so only the user's selection
                // becomes a project entry.
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal && listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name))
                    {
                        zenOn.IProject zProject = currentWorkspace.Parent.Projects().Item(i);
                        ProjectEntry tmpProjectEntry = new ProjectEntry();
                        tmpProjectEntry.Reference = zProject.Name;
                        tmpProjectEntry.Visualname = zProject.Name;
                        tmpProjectEntry.Description = string.Empty;
                        // Network settings are taken as raw property values: the active flag as a
                        // bool, and server and standby as strings.
                        tmpProjectEntry.IsNetworkActive = Convert.ToBoolean(zProject.get_DynProperties("NetActive"));
                        tmpProjectEntry.Server = zProject.get_DynProperties("NetServer").ToString();
                        tmpProjectEntry.Standby = zProject.get_DynProperties("NetSB").ToString();
                        // The project GUID string serves as both import tag and dictionary key;
                        // the name fills the reference and visual name.
                        tmpProjectEntry.Import_Tag = zProject.Guid;

                        //Equipment-Shifts
                        tmpProjectEntry.EquipmentShiftCollection = GetEquipmentShiftEntries(zProject);
                        // GetEquipmentShiftEntries returns an empty dictionary on failure, so a
                        // project with unreadable shift data is still added.
                        pEntries.Add(tmpProjectEntry.Import_Tag, tmpProjectEntry);
                    }
                }

                return pEntries;
            }
            catch (System.Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Variable-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of Variable-Entries</returns>
        public override Dictionary<string, VariableEntry> GetVariableEntries()
        {
            Dictionary<string, VariableEntry> vEntries = new Dictionary<string, VariableEntry>();

            // Matches a comma, a semicolon or an apostrophe; a variable whose name contains any of
            // them is skipped outright.
            Regex regex = new Regex(@"[,;']");

            try
            {
                // A fresh map per call; getRemasAndFillRemaList clears it again for each project
                // so state lookups stay within one project.
                remaList = new Dictionary<int, RemaInfo>();
                zenOn.IProjects pProjects = currentWorkspace.Parent.Projects();

                for (int i = 0; i < pProjects.Count; i++)
                {
                    if (!pProjects.Item(i).IsGlobal && listOfCheckedProjects.Exists(x => x.ToString() == pProjects.Item(i).Name))
                    {
                        zenOn.IProject zProject = pProjects.Item(i);
                        zenOn.IRemas remas = zProject.Remas();
                        // Duplicate visual names are only looked for within one project, since
                        // this list starts empty for every project.
                        List<string> visualNamesList = new List<string>();
                        // Must run before the variable loop, because the REMA state lookup further
                        // down reads the map this call fills.
                        getRemasAndFillRemaList(remas);

                        for (int item = 0; item < zProject.Variables().Count; item++)
                        {
                            if (regex.Matches(zProject.Variables().Item(item).Name).Count <= 0)
                            {
                                zenOn.IVariable tmpZVariable = zProject.Variables().Item(item);
                                VariableEntry tmpVariableEntry = new VariableEntry();
                                tmpVariableEntry.PvID = tmpZVariable.PvID;
                                tmpVariableEntry.Reference = tmpZVariable.Name;

                                // Remove @ At begin
                                tmpVariableEntry.Description = tmpZVariable.get_DynProperties("Tagname").ToString().Replace("@", "");
                                // The project GUID string is parsed again for each variable; an
                                // invalid GUID throws and the whole result becomes null.
                                tmpVariableEntry.ProjectGuid = new Guid(zProject.Guid);
                                // The import tag joins project GUID and PvID, for example
                                // "<project GUID>_42", so the same PvID in two projects stays
                                // distinct.
                                tmpVariableEntry.Import_Tag = zProject.Guid + "_" + tmpZVariable.PvID.ToString();

                                //Set Data-Type
                                switch (tmpZVariable.DataType)
                                {
                                    // BOOL maps to binary and STRING to text; every other IEC
                                    // type, integer or real, is treated as analog.
                                    case IEC_TYPES.BOOL:
                                        tmpVariableEntry.Datatype = (int)UI_VariableDatatype.BINARY;
                                        break;

                                    case IEC_TYPES.STRING:
                                        tmpVariableEntry.Datatype = (int)UI_VariableDatatype.TEXT;
                                        break;
                                    default:
                                        tmpVariableEntry.Datatype = (int)UI_VariableDatatype.ANALOG;
                                        break;
                                }

                                //Only Simple Variables
                                if (tmpZVariable.BaseType.IsSimple() == 1)
                                {
                                    // Only simple base types get analyzer data, equipment, limits
                                    // and states; the only Add into the result sits inside this
                                    // block, so other variables are not exported at all.
                                    getAnalyzerProperties(tmpZVariable, tmpVariableEntry, visualNamesList);

                                    #region Equipment
                                    // The property holds a semicolon-separated list of equipment
                                    // GUIDs; empty parts are dropped, so "a;b;" yields the two
                                    // entries a and b.
                                    string zequipment = tmpZVariable.get_DynProperties("SystemModelGroup").ToString();

                                    if (!string.IsNullOrEmpty(zequipment))
                                    {
                                        string[] eq = zequipment.Split(new char[] { ';' });
                                        for (int e = 0; e < eq.Length; e++)
                                        {
                                            if (eq[e] != "")
                                            {
                                                tmpVariableEntry.EquipmentGuid.Add(eq[e]);
                                            }
                                        }
                                    }
                                    #endregion
                                    //Only for Analog Variables
                                    if (tmpVariableEntry.Datatype == (int)UI_VariableDatatype.ANALOG)
                                    {
                                        // Range, unit, digits and hysteresis are only taken from
                                        // analog variables; binary and text variables keep only
                                        // their unit.
                                        tmpVariableEntry.RangeMin = Convert.ToDouble(tmpZVariable.RangeMin);
                                        tmpVariableEntry.RangeMax = Convert.ToDouble(tmpZVariable.RangeMax);

                                        // Remove @ At begin
                                        tmpVariableEntry.Unit = tmpZVariable.Unit.Replace("@", "");

                                        tmpVariableEntry.Decimals = tmpZVariable.Digits;
                                        tmpVariableEntry.HysteresisNeg = Convert.ToDouble(tmpZVariable.get_DynProperties("HystNeg"));
                                        tmpVariableEntry.HysteresisPos = Convert.ToDouble(tmpZVariable.get_DynProperties("HystPos"));
                                        // Limits are read only when the variable has limits and no
                                        // REMA active; with a REMA, its states come from remaList
                                        // instead.
                                        if (tmpZVariable.EdLimitCount() > 0 && !tmpZVariable.IsRemaActiv())
                                        {
                                            // At most the first four limits are taken. Each limit
                                            // fills one row by its index: a max goes to column 1
                                            // and a min to column 0. Limits [min 10, max 90] give
                                            // Limit[0,0]=10 and Limit[1,1]=90.
                                            for (int edLimitIndex = 0; edLimitIndex < tmpZVariable.EdLimitCount() && edLimitIndex < 4; edLimitIndex++)
                                            {
                                                IEdLimit edLimit = tmpZVariable.EdLimitItem(edLimitIndex);
                                                if (edLimit.IsMax)
                                                {
                                                    tmpVariableEntry.Limit[edLimitIndex, 1] = edLimit.LimitValue;
                                                }
                                                else
                                                {
                                                    tmpVariableEntry.Limit[edLimitIndex, 0] = edLimit.LimitValue;
                                                }
                                            }
                                        }
                                    }

                                    //Only for Binary & Text Variables
                                    else
                                    {
                                        // Only the "@" characters are stripped from the unit for
                                        // binary and text variables; no range or limit data
                                        // applies to them.
                                        tmpVariableEntry.Unit = tmpZVariable.Unit.Replace("@", "");
                                    }
                                    //Variable uses REMA
                                    if (tmpZVariable.IsRemaActiv())
                                    {
                                        tmpVariableEntry.IsRemaLinked = true;
                                        // The REMA link is stored as an ID property; only REMAs
                                        // that getRemasAndFillRemaList accepted (those with at
                                        // least one usable state) are found in remaList.
                                        int remaID = Convert.ToInt32(tmpZVariable.get_DynProperties("Rema"));

                                        if (remaList.ContainsKey(remaID))
                                        {
                                            RemaInfo rInfo = new RemaInfo();
                                            // TryGetValue replaces the freshly created RemaInfo
                                            // with the stored one; the null check guards against a
                                            // stored null value.
                                            remaList.TryGetValue(remaID, out rInfo);

                                            if (rInfo != null)
                                            {
                                                // Each collected state becomes a state name entry of
                                                // this variable, carrying the variable's PvID and
                                                // the state's colour.
                                                foreach (KeyValuePair<double, StateInfo> kvp in rInfo.States)
                                                {
                                                    StateNameEntry sNameEntry = new StateNameEntry();
                                                    sNameEntry.VariableID = tmpZVariable.PvID;
                                                    sNameEntry.StateValue = kvp.Key;

                                                    // Remove @ At begin
                                                    sNameEntry.StateText = kvp.Value.StateText.Replace("@", "");

                                                    sNameEntry.ColorR = kvp.Value.ColorR;
                                                    sNameEntry.ColorG = kvp.Value.ColorG;
                                                    sNameEntry.ColorB = kvp.Value.ColorB;

                                                    // The tag extends the variable tag by the state
                                                    // value, for example "<project GUID>_42_3"; a
                                                    // repeated tag is skipped, so the first state wins.
                                                    sNameEntry.Import_Tag = tmpVariableEntry.Import_Tag + "_" + sNameEntry.StateValue;
                                                    if (!tmpVariableEntry.StateNameCollection.ContainsKey(sNameEntry.Import_Tag))
                                                    {
                                                        tmpVariableEntry.StateNameCollection.Add(sNameEntry.Import_Tag, sNameEntry);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // When two variables produce the same import tag, the first
                                    // one is kept and later ones are dropped without notice.
                                    if (!vEntries.ContainsKey(tmpVariableEntry.Import_Tag))
                                    {
                                        vEntries.Add(tmpVariableEntry.Import_Tag, tmpVariableEntry);
                                    }
                                }
                            }
                        }

                       remas = null;
                    }
                }

                return vEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Archive-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of Archiv-Entries</returns>
        public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
        {
            Dictionary<string, ArchiveEntry> aEntries = new Dictionary<string, ArchiveEntry>();

            try
            {
                // Only checked, non-global projects are read; each archive of such a project
                // becomes one entry.
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    if (!currentWorkspace.Parent.Projects().Item(i).IsGlobal && listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name))
                    {
                        zenOn.IProject zProject = currentWorkspace.Parent.Projects().Item(i);
                        for (int item = 0; item < zProject.ArchivesED().Count; item++)
                        {
                            ArchiveEntry tmpEntry = new ArchiveEntry();
                            zenOn.IArchiveED zArchiv = zProject.ArchivesED().Item(item);

                            // The archive short name is the reference, and together with the
                            // project GUID it forms the import tag, for example "<project
                            // GUID>_A1".
                            tmpEntry.Reference = zArchiv.get_DynProperties("ShortName").ToString();
                            tmpEntry.ArchiveShortName = tmpEntry.Reference;
                            tmpEntry.LongName = zArchiv.get_DynProperties("LongName").ToString();
                            tmpEntry.SourceShortName = zArchiv.get_DynProperties("SourceShortName").ToString();
                            tmpEntry.Import_Tag = zProject.Guid + "_" + tmpEntry.Reference;
                            tmpEntry.Visualname = zArchiv.get_DynProperties("LongName").ToString();
                            tmpEntry.Description = tmpEntry.Visualname;

                            tmpEntry.ProjectGuid = new Guid(zProject.Guid);

                            // The four raw timing values are kept as Int64 values, and
                            // SetCycletime derives the archive cycle from mode, cyclic value and
                            // time gap.
                            tmpEntry.DynPropertyModus = Convert.ToInt64(zArchiv.get_DynProperties("Modus"));
                            tmpEntry.DynPropertyCyclic = Convert.ToInt64(zArchiv.get_DynProperties("Cyclic"));
                            tmpEntry.DynPropertyTimeGap = Convert.ToInt64(zArchiv.get_DynProperties("TimeGap"));
                            tmpEntry.DynPropertySavingCycle = Convert.ToInt64(zArchiv.get_DynProperties("Cycle"));

                            tmpEntry.SetCycletime(tmpEntry.DynPropertyModus, tmpEntry.DynPropertyCyclic, tmpEntry.DynPropertyTimeGap);

                            // An archive counts as a batch archive whenever its ChargeVar property
                            // is not null, whatever its value.
                            tmpEntry.BatchArchive = zArchiv.get_DynProperties("ChargeVar") == null ? false : true;

                            #region Equipment

                            // The equipment property is either one GUID or a semicolon-separated
                            // list; both forms end as separate GUID strings with empty parts
                            // dropped.
                            string zequipment = zArchiv.get_DynProperties("SystemModelGroup").ToString();

                            if (!string.IsNullOrEmpty(zequipment))
                            {
                                if (zequipment.Contains(';'))
                                {
                                    string[] eq = zequipment.Split(new char[] { ';' });
                                    for (int e = 0; e < eq.Length; e++)
                                    {
                                        if (eq[e] != "")
                                        {
                                            tmpEntry.EquipmentGuid.Add(eq[e]);
                                        }
                                    }
                                }
                                else if (zequipment != "")
                                {
                                    tmpEntry.EquipmentGuid.Add(zequipment);
                                }
                            }
                            #endregion
                            #region Variable-Archive
                            // Every archive item is cast to an archived-variable object; items
                            // whose Variable property is null are left out.
                            for (int id = 0; id < zArchiv.Count(); id++)
                            {
                                zenOn.IArchiveVarED zArchivVariable = (zenOn.IArchiveVarED)zArchiv.Item(id);

                                zenOn.IVariable zVariable = (zenOn.IVariable)zArchivVariable.get_DynProperties("Variable");

                                if (zVariable != null)
                                {
                                    ArchiveVariableEntry tmpEntryVar = new ArchiveVariableEntry();
                                    tmpEntryVar.ArchiveShortName = tmpEntry.Reference;
                                    tmpEntryVar.Reference = zVariable.Name;
                                    tmpEntryVar.ProjectGuid = zProject.Guid;
                                    tmpEntryVar.VarPvID = zVariable.PvID;
                                    // Converts the Calculation value into a compression setting
                                    // before it is used in the import tag below.
                                    tmpEntryVar.ConvertCompressionForMetaData(Convert.ToInt32(zArchivVariable.get_DynProperties("Calculation")));
                                    // The tag adds PvID and compression to the archive tag, so one
                                    // variable archived with two compressions gives two entries;
                                    // exact repeats are skipped.
                                    tmpEntryVar.Import_Tag = tmpEntry.Import_Tag + "_" + tmpEntryVar.VarPvID + "_" + tmpEntryVar.Commpression;

                                    if (!tmpEntry.VariableArchiveCollection.ContainsKey(tmpEntryVar.Import_Tag))
                                    {
                                        tmpEntry.VariableArchiveCollection.Add(tmpEntryVar.Import_Tag, tmpEntryVar);
                                    }

                                    zVariable = null;
                                    zArchivVariable = null;
                                }
                            }
                            #endregion

                            // Keyed by the archive import tag; two archives with the same short
                            // name in one project make Add throw, and the whole result becomes
                            // null.
                            aEntries.Add(tmpEntry.Import_Tag, tmpEntry);
                        }
                    }
                }

                return aEntries;
            }
            catch (System.Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Sankey-Entry depending on Project & Workspace.
        /// </summary>
        /// <returns>List of Sankey-Entries</returns>
        public override Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram()
        {
            Dictionary<string, SankeyDiagramEntry> skEntries = new Dictionary<string, SankeyDiagramEntry>();

            try
            {
                for (int i = 0; i < currentWorkspace.Parent.Projects().Count; i++)
                {
                    // Unlike the other getters this one includes the global project as well as the
                    // checked projects, so diagrams stored there are exported too.
                    if (listOfCheckedProjects.Exists(x => x.ToString() == currentWorkspace.Parent.Projects().Item(i).Name) || currentWorkspace.Parent.Projects().Item(i).IsGlobal)
                    {
                        // Diagrams are looked for in the project's reports module folder; a folder
                        // that does not exist is skipped.
                        String folder = currentWorkspace.Parent.Projects().Item(i).get_ModulePath(zenOn.tpModulePaths.tpMP_Reports);
                        if (Directory.Exists(folder))
                        {
                            // Each file whose name starts with "SK_" in the folder tree is parsed;
                            // a file that fails is logged and skipped inside
                            // getSankeyInformationFromXML and does not stop the loop.
                            string [] sankeys  = Directory.GetFiles(folder, "SK_*", SearchOption.AllDirectories);
                            foreach (string file in sankeys)
                            {
                                getSankeyInformationFromXML(ref skEntries, file);
                            }
                        }
                    }
                }

                return skEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }
        #region Efficiency

        /// <summary>
        /// Efficiency-Entry depending on Project &Workspace.
        /// </summary>
        /// <returns>List of Efficiency-Entries</returns>
        public override Dictionary<string, EfficiencyEntry> GetEfficiencyEntries()
        {
            Dictionary<string, EfficiencyEntry> efficiencyEntries = new Dictionary<string, EfficiencyEntry>();

            try
            {
                zenOn.IProjects pProjects = currentWorkspace.Parent.Projects();
                for (int i = 0; i < pProjects.Count; i++)
                {
                    if (!pProjects.Item(i).IsGlobal && listOfCheckedProjects.Exists(x => x.ToString() == pProjects.Item(i).Name))
                    {
                        zenOn.IProject zProject = pProjects.Item(i);
                        zenOn.IRemas remas = zProject.Remas();

                        // Only analog range and binary numeric range REMAs are considered, since
                        // only their states can form value bands.
                        for (int item = 0; item < remas.Count; item++)
                        {
                            zenOn.IRema rema = remas.Item(item);
                            if (rema.Type == zenOn.tpRema.tpR_ANALOG_RANGE || rema.Type == zenOn.tpRema.tpR_BINARY_RANGE_NUM)
                            {
                                EfficiencyEntry entry = new EfficiencyEntry();
                                entry.Visualname = rema.Name;
                                // The import tag is "<project GUID>;<REMA name>"; two REMAs with
                                // the same name in one project make Add throw, and the whole
                                // result becomes null.
                                entry.Import_Tag = zProject.Guid + ";" + entry.Visualname;
                                // The entry is added only when every state passes the band checks;
                                // a rejected REMA leaves no trace in the result.
                                if (checkAndPreparingEfficiencyItems(rema, entry))
                                {
                                    efficiencyEntries.Add(entry.Import_Tag, entry);
                                }
                            }
                        }
                        remas = null;
                    }
                }

                return efficiencyEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
        }
        #endregion

        #endregion
        #region Private Methods

        /// <summary>
        /// Get all Equipment-Shifts and put it into a Dictionary
        /// </summary>
        private Dictionary<string, EquipmentShiftEntry> GetEquipmentShiftEntries(zenOn.IProject zProject)
        {
            // Collects the equipment groups linked to each PFS group of the project; each becomes
            // a shift entry tied to the project.
            Dictionary<string, EquipmentShiftEntry> eqShiftEntries = new Dictionary<string, EquipmentShiftEntry>();

            try
            {
                if (zProject.Pfs() == null)
                {
                    Debug.Print("PFS is null!");
                }
                zProject.Pfs().Save();
                zenOn.IPfsEngine zPfsEng = zProject.Pfs();

                Debug.Print("Count PFS: " + zPfsEng.Groups().Count);

                for (int curr_gr = 0; curr_gr < zPfsEng.Groups().Count; curr_gr++)
                {
                    zenOn.IPfsGroup zGrp = zPfsEng.Groups().Item(curr_gr);

                    Debug.Print("Group : " + zPfsEng.Groups().Item(curr_gr).Name + " SystemModelGroupCount: " + zGrp.SystemModelGroupCount());

                    for (int curr_grEq = 0; curr_grEq < zGrp.SystemModelGroupCount(); curr_grEq++)
                    {
                        // Stops at the first null group link of this PFS group, so any later
                        // indices of the same group are not read.
                        if (zGrp.SystemModelGroupAtIndex(curr_grEq) == null)
                        {
                            break;
                        }
                        zenOn.ISystemModelGroup zGrEq = zGrp.SystemModelGroupAtIndex(curr_grEq);

                        EquipmentShiftEntry entry = new EquipmentShiftEntry();

                        Debug.Print("Project : " + zProject.Name + "  SystemGroup: " + zGrEq.get_DynProperties("Name") + " " + zGrEq.get_DynProperties("Guid").ToString());

                        entry.PfsGrEqGuid = new Guid(zGrEq.get_DynProperties("Guid").ToString());
                        entry.ProjectGuid = new Guid(zProject.Guid);
                        // The shift key is "<project GUID>_SHIFT_<group GUID>"; a group linked by
                        // several PFS groups is added only once.
                        entry.Shift = zProject.Guid + "_SHIFT_" + entry.PfsGrEqGuid.ToString();

                        if (!eqShiftEntries.ContainsKey(entry.Shift))
                        {
                            eqShiftEntries.Add(entry.Shift, entry);
                        }
                        zGrEq = null;
                    }
                    zGrp = null;
                }
                zPfsEng = null;

                return eqShiftEntries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);

                // Failure yields an empty dictionary rather than null, so GetProjectEntries can
                // still build the project entry.
                return new Dictionary<string, EquipmentShiftEntry>();
            }
        }

        /// <summary>
        /// Recrusive Get Equipment from Element within SystemModelGroup
        /// </summary>
        private void recrusiveGetSystemModelGroup(zenOn.ISystemModelGroup group, int Nestinglevel, System.Guid ModelGuid, System.Guid ParentGuid)
        {
            // The level is raised before children are added, so the children of a level-1 group
            // land at level 2, and their children at level 3.
            Nestinglevel++;

            if (group.Count > 0)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    System.Guid zgroupGuid = new System.Guid(group.Item(i).get_DynProperties("Guid").ToString());

                    EquipmentEntry zEquipmentEntrySystemModelGroup = new EquipmentEntry();
                    zEquipmentEntrySystemModelGroup.Reference = zgroupGuid.ToString();
                    zEquipmentEntrySystemModelGroup.Visualname = group.Item(i).get_DynProperties("Name").ToString();
                    zEquipmentEntrySystemModelGroup.Description = zEquipmentEntrySystemModelGroup.Visualname;
                    zEquipmentEntrySystemModelGroup.NestingLevel = Nestinglevel;
                    // The parent is the group whose children are being walked, and the model GUID
                    // is passed down unchanged, so each node knows its root.
                    zEquipmentEntrySystemModelGroup.ParentGuid = ParentGuid;
                    zEquipmentEntrySystemModelGroup.ModelGuid = ModelGuid;

                    // No catch here: a repeated GUID throws up to GetEquipmentEntries, which then
                    // returns null.
                    dicEquipmentEntry.Add(zEquipmentEntrySystemModelGroup.Reference, zEquipmentEntrySystemModelGroup);

                    // Depth-first: each child's whole subtree is added before its next sibling,
                    // and the call depth equals the tree depth.
                    recrusiveGetSystemModelGroup(group.Item(i), Nestinglevel, ModelGuid, zgroupGuid);
                }
            }
        }

        /// <summary>
        /// Prepare Variable Meanings from DynamicProperties
        /// </summary>
        private void prepareMeaningsFromDynProp(ref VariableEntry pVar, string pMeanings)
        {
            string meaningString = string.Empty;
            bool IsFirstMeaning = true;

            // Replace removes every "ME=" in the string, not just the leading one, so a marker
            // inside the text is removed as well.
            if (pMeanings.StartsWith("ME="))
            {
                meaningString = pMeanings.Replace("ME=", "");
            }
            else
            {
                meaningString = pMeanings;
            }

            // Comma-separated: "ME=Run,Stop,Idle" gives FirstMeaning "Run" and adds "Stop" and
            // "Idle" to FollowMeanings.
            string[] Meanings = meaningString.Split(new char[] { ',' });

            foreach (string meaning in Meanings)
            {
                if (IsFirstMeaning)
                {
                    string meaningtext = meaning.Replace("ME=", "");
                    // Only the first meaning is cut to 50 characters; the following meanings are
                    // stored at full length.
                    if (meaningtext.Length > 50)
                    {
                        meaningtext = meaningtext.Remove(50);
                    }
                    pVar.FirstMeaning = meaningtext;
                    IsFirstMeaning = false;
                }
                else
                {
                    pVar.FollowMeanings.Add(meaning.Replace("ME=", ""));
                }
            }
        }

        /// <summary>
        /// Prepare Variable Meanings from Resourcelabel
        /// </summary>
        private void prepareMeaningsFromRescourelabel(ref VariableEntry pVar)
        {
            try
            {
                // The label is split at semicolons; empty parts and waterfall parts starting with
                // "WF=" are ignored here.
                string[] resSegments = pVar.RecourcesLabel.Split(new char[] { ';' });
                bool IsFirstMeaning = true;
                foreach (string actSeg in resSegments)
                {
                    if (!actSeg.Equals(string.Empty) && !actSeg.StartsWith("WF="))
                    {
                        // A "ME=" part is split at commas. The first meaning found anywhere in the
                        // label becomes FirstMeaning, and every later meaning is appended to
                        // FollowMeanings.
                        if (actSeg.StartsWith("ME="))
                        {
                            string[] Meanings = actSeg.Split(new char[] { ',' });
                            foreach (string meaning in Meanings)
                            {
                                if (IsFirstMeaning)
                                {
                                    string meaningtext = meaning.Replace("ME=", "");
                                    if (meaningtext.Length > 50)
                                    {
                                        meaningtext = meaningtext.Remove(50);
                                    }
                                    pVar.FirstMeaning = meaningtext;
                                    IsFirstMeaning = false;
                                }
                                else
                                {
                                    pVar.FollowMeanings.Add(meaning.Replace("ME=", ""));
                                }
                            }
                        }
                        else
                        {
                            // A plain part is used only while no first meaning is set, and is
                            // ignored after that. "Pump A;ME=On,Off" gives FirstMeaning "Pump A"
                            // and follow meanings "On" and "Off".
                            if (IsFirstMeaning)
                            {
                                string meaningtext = actSeg;
                                if (meaningtext.Length > 50)
                                {
                                    meaningtext = meaningtext.Remove(50);
                                }
                                pVar.FirstMeaning = meaningtext;
                                IsFirstMeaning = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Prepare Waterfall Object from Dynamic Property WaterfallParam
        /// </summary>
        private void prepareWaterfallFromDynProp(ref VariableEntry pVar, string pWaterfallParam)
        {
            try
            {
                // Each semicolon part is one waterfall definition, with or without a leading
                // "WF=". Any "WF=" inside a part is removed as well.
                string[] resSegments = pWaterfallParam.Split(new char[] { ';' });

                foreach (string actSeg in resSegments)
                {
                    string waterfallParam;

                    if (actSeg.StartsWith("WF="))
                    {
                        waterfallParam = actSeg.Replace("WF=", "");
                    }
                    else
                    {
                        waterfallParam = actSeg;
                    }

                    string[] waterfallParams = waterfallParam.Split(new char[] { ',' });

                    Waterfall tmpWaterfall = new Waterfall();

                    // Four fields (name, row, column, colour) give a waterfall without
                    // side-machine data; seven fields add three byte flags; any other field count
                    // is ignored.
                    if (waterfallParams.Length == 4)
                    {
                        prapareWaterfallItem(ref pVar, out tmpWaterfall, waterfallParams);

                        tmpWaterfall.LossFromSideMachine = null;
                        tmpWaterfall.AddSideMachineLosses = null;
                        tmpWaterfall.SubtractSideMachineLosses = null;
                    }

                    if (waterfallParams.Length == 7)
                    {
                        prapareWaterfallItem(ref pVar, out tmpWaterfall, waterfallParams);

                        // The extra fields must parse as bytes; text that does not throws into the
                        // catch, and waterfalls from earlier parts stay on the variable.
                        tmpWaterfall.LossFromSideMachine = Convert.ToByte(waterfallParams[4]);
                        tmpWaterfall.AddSideMachineLosses = Convert.ToByte(waterfallParams[5]);
                        tmpWaterfall.SubtractSideMachineLosses = Convert.ToByte(waterfallParams[6]);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Prepare Waterfall Object from Resourcelabel
        /// </summary>
        private void prepareWaterfallFromRescourelabel(ref VariableEntry pVar)
        {
            try
            {
                string[] resSegments = pVar.RecourcesLabel.Split(new char[] { ';' });
                foreach (string actSeg in resSegments)
                {
                    // Only parts starting with "WF=" are taken, and only with exactly four comma
                    // fields; the seven-field form is not read from the label.
                    if (!actSeg.Equals(string.Empty) && !actSeg.StartsWith("ME=") && actSeg.StartsWith("WF="))
                    {
                        string[] params_waterfall = actSeg.Split(new char[] { ',' });
                        if (params_waterfall.Length == 4)
                        {
                            Waterfall tmpWaterfall = new Waterfall();
                            tmpWaterfall.Name = params_waterfall[0].Replace("WF=", "");
                            tmpWaterfall.Row = Convert.ToInt32(params_waterfall[1]);
                            tmpWaterfall.Column = Convert.ToInt32(params_waterfall[2]);

                            // The colour is an HTML colour string, so "#00FF00" gives red 0, green
                            // 255 and blue 0.
                            System.Drawing.Color tmpColor = System.Drawing.ColorTranslator.FromHtml(params_waterfall[3]);
                            tmpWaterfall.Color_R = tmpColor.R;
                            tmpWaterfall.Color_G = tmpColor.G;
                            tmpWaterfall.Color_B = tmpColor.B;

                            pVar.Waterfalls.Add(tmpWaterfall);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }
        /// <summary>
        /// Prepare Rema-List with all possible Analyser-Remas
        /// </summary>
        private void getRemasAndFillRemaList(zenOn.IRemas pRema)
        {
            try
            {
                // Cleared per project so that IDs of another project's REMAs cannot match this
                // project's variables.
                remaList.Clear();
                for (int item = 0; item < pRema.Count; item++)
                {
                    zenOn.IRema zRema = pRema.Item(item);
                    if (zRema != null)
                    {
                        // Analog range and binary numeric range REMAs share one reader; other REMA
                        // types are not collected, so variables linked to them get no state names.
                        switch (zRema.Type)
                        {
                            case zenOn.tpRema.tpR_ANALOG_RANGE:
                            case zenOn.tpRema.tpR_BINARY_RANGE_NUM:
                                checkStateAnalogRema(zRema);
                                break;

                            case zenOn.tpRema.tpR_MULTI_BINARY:
                                checkStateMultiBinaerRema(zRema);
                                break;

                            case zenOn.tpRema.tpR_BINARY_STATE:
                                checkStateBinaerRema(zRema);
                                break;
                        }
                    }
                    zRema = null;
                }
            }

            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// CheckState and Insert Info from Analog-Rema into remaList
        /// </summary>
        private void checkStateAnalogRema(zenOn.IRema pZRema)
        {
            try
            {
                RemaInfo remaInfo = new RemaInfo();
                remaInfo.Name = pZRema.Name;
                remaInfo.ID = Convert.ToInt32(pZRema.get_DynProperties("ID"));
                remaInfo.Type = pZRema.Type;
                // State index 0 is skipped, as in checkAndPreparingEfficiencyItems; only the
                // states from index 1 on describe values.
                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    zenOn.IState state = pZRema.StateItem(i);
                    // Only states that check for an exact value are taken, keyed by their ReaAlarm
                    // value; a later state with the same value is ignored.
                    if (state.CheckArt == (int)zenOn.tpState.tpS_VALUE_EQUAL && !remaInfo.States.ContainsKey(state.ReaAlarm))
                    {
                        // Colours go through the palette map, so states that refer to palette
                        // entries resolve only after GetAllProjectFromWorkspace has filled it.
                        byte[] Farbe = ZenonHelpers.ConvertZenonColorToRGB(Convert.ToInt64(state.get_DynProperties("Color")), this.colorPaletteList);

                        StateInfo stateInfo = new StateInfo();
                        stateInfo.StateText = state.Text;
                        stateInfo.ColorR = Farbe[0];
                        stateInfo.ColorG = Farbe[1];
                        stateInfo.ColorB = Farbe[2];

                        remaInfo.States.Add(state.ReaAlarm, stateInfo);
                    }
                    state = null;
                }
                // A REMA with no usable state is not stored, and the first REMA with a given ID
                // wins.
                if (remaInfo.States.Count > 0)
                {
                    if (!remaList.ContainsKey(remaInfo.ID))
                        remaList.Add(remaInfo.ID, remaInfo);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// CheckState and Insert Info from Binary-Rema into remaList
        /// </summary>
        private void checkStateBinaerRema(zenOn.IRema pZRema)
        {
            try
            {
                RemaInfo remaInfo = new RemaInfo();
                remaInfo.Name = pZRema.Name;
                remaInfo.ID = Convert.ToInt32(pZRema.get_DynProperties("ID"));
                remaInfo.Type = pZRema.Type;

                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    zenOn.IState state = pZRema.StateItem(i);
                    if (state.CheckArt == (int)zenOn.tpState.tpS_BINAER)
                    {
                        // Only masks of the form 2^n-1 up to 16 bits are taken, so the state value
                        // is a low-bit range of the raw value.
                        if (checkReaMask(Convert.ToInt64(state.ReaWertMaske), false))
                        {
                            // The key is the masked value: mask 3 and ReaWert 6 give 2, so states
                            // that differ only above the mask fall on one key and the first wins.
                            int stateValue = state.ReaWertMaske & state.ReaWert;

                            if (!remaInfo.States.ContainsKey(stateValue))
                            {
                                byte[] Farbe = ZenonHelpers.ConvertZenonColorToRGB(Convert.ToInt64(state.get_DynProperties("Color")), this.colorPaletteList);

                                StateInfo stateInfo = new StateInfo();
                                stateInfo.StateText = state.Text;
                                stateInfo.ColorR = Farbe[0];
                                stateInfo.ColorG = Farbe[1];
                                stateInfo.ColorB = Farbe[2];

                                remaInfo.States.Add(stateValue, stateInfo);
                            }
                        }
                    }
                    state = null;
                }
                if (remaInfo.States.Count > 0)
                {
                    if (!remaList.ContainsKey(remaInfo.ID))
                        remaList.Add(remaInfo.ID, remaInfo);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// CheckState and Insert Info from MultiBinary-Rema into remaList
        /// </summary>
        private void checkStateMultiBinaerRema(zenOn.IRema pZRema)
        {
            try
            {
                RemaInfo remaInfo = new RemaInfo();
                remaInfo.Name = pZRema.Name;
                remaInfo.ID = Convert.ToInt32(pZRema.get_DynProperties("ID"));
                remaInfo.Type = pZRema.Type;
                for (int i = 1; i < pZRema.StateCount; i++)
                {
                    zenOn.IState state = pZRema.StateItem(i);
                    if (state.CheckArt == (int)zenOn.tpState.tpS_BINAER)
                    {
                        // States with ReaWertFlanke above 0 are skipped before their mask is
                        // checked.
                        if (state.ReaWertFlanke > 0)
                            continue;

                        // Mask and value are read through properties as 64-bit numbers, which lets
                        // the mask check accept masks up to 32 bits here.
                        long reaWertMask = Convert.ToInt64(state.get_DynProperties("ReaWertMaske"));
                        long reaWert = Convert.ToInt64(state.get_DynProperties("ReaWert"));
                        if (checkReaMask(reaWertMask, true))
                        {
                            long stateValue = reaWertMask & reaWert;
                            if (!remaInfo.States.ContainsKey(stateValue))
                            {
                                byte[] Farbe = ZenonHelpers.ConvertZenonColorToRGB(Convert.ToInt64(state.get_DynProperties("Color")), this.colorPaletteList);

                                StateInfo stateInfo = new StateInfo();
                                stateInfo.StateText = state.Text;
                                stateInfo.ColorR = Farbe[0];
                                stateInfo.ColorG = Farbe[1];
                                stateInfo.ColorB = Farbe[2];

                                remaInfo.States.Add(stateValue, stateInfo);
                            }
                        }
                    }
                    state = null;
                }
                if (remaInfo.States.Count > 0)
                {
                    if (!remaList.ContainsKey(remaInfo.ID))
                        remaList.Add(remaInfo.ID, remaInfo);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Check if ReaMask follows right pattern [2^n-1]
        /// </summary>
        private bool checkReaMask(long ReaMask, bool isMultiBinary)
        {
            try
            {
                int maxValue = 16;
                if (isMultiBinary)
                    maxValue = 32;

                // Tests 1, 3, 7, 15 and so on, up to 2^16-1 or 2^32-1, and leaves the loop once
                // the candidate passes the mask. A mask of 5 fails at 7, and 0 or a negative mask
                // fails at once.
                for (int i = 1; i <= maxValue; i++)
                {
                    long value = Convert.ToInt64(System.Math.Pow(2, i) - 1);
                    if (ReaMask == value)
                    {
                        return true;
                    }
                    else if (value > ReaMask)
                    {
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        private void getSankeyInformationFromXML(ref Dictionary<string, SankeyDiagramEntry> pSankeys, string pFile)
        {
            try
            {
                XElement tmpSankeyInfo = XElement.Load(pFile);

                // Only files whose Analyzer and Valid attributes both read true are used; a
                // missing attribute throws, and the file is skipped through the catch.
                if (Convert.ToBoolean(tmpSankeyInfo.Attribute("Analyzer").Value) && Convert.ToBoolean(tmpSankeyInfo.Attribute("Valid").Value))
                {
                    #region SankeyDiagram
                    SankeyDiagramEntry tmpSkEntry = new SankeyDiagramEntry();
                    tmpSkEntry.Visualname = tmpSankeyInfo.Attribute("Name").Value;
                    tmpSkEntry.LossDetectionActive = Convert.ToBoolean(tmpSankeyInfo.Attribute("LossDetectionActive").Value);
                    // The positive loss colour becomes the loss colour, and the negative loss
                    // colour becomes the colour for undefined input.
                    tmpSkEntry.LossColorR = Convert.ToByte(tmpSankeyInfo.Element("ColorPositiveLossR").Value);
                    tmpSkEntry.LossColorG = Convert.ToByte(tmpSankeyInfo.Element("ColorPositiveLossG").Value);
                    tmpSkEntry.LossColorB = Convert.ToByte(tmpSankeyInfo.Element("ColorPositiveLossB").Value);

                    tmpSkEntry.UndefinedInputColorR = Convert.ToByte(tmpSankeyInfo.Element("ColorNegativeLossR").Value);
                    tmpSkEntry.UndefinedInputColorG = Convert.ToByte(tmpSankeyInfo.Element("ColorNegativeLossG").Value);
                    tmpSkEntry.UndefinedInputColorB = Convert.ToByte(tmpSankeyInfo.Element("ColorNegativeLossB").Value);

                    tmpSkEntry.AggregateFunc = Convert.ToByte(tmpSankeyInfo.Element("Aggregate").Value);

                    tmpSkEntry.RelativeValues = Convert.ToBoolean(tmpSankeyInfo.Element("RelativeValue").Value);
                    // Every child of Nodes becomes an object keyed by its ID attribute; a repeated
                    // ID throws, and the whole file is skipped.
                    foreach (XElement actNode in tmpSankeyInfo.Element("Nodes").Elements())
                    {
                        SankeyObject tmpSkObject = new SankeyObject();
                        tmpSkObject.SankeyHash = Convert.ToInt32(actNode.Attribute("ID").Value);
                        tmpSkObject.IsStartElement = Convert.ToBoolean(actNode.Attribute("StartNode").Value);
                        tmpSkObject.IsEndElement = Convert.ToBoolean(actNode.Attribute("EndNode").Value);

                        tmpSkObject.Name = actNode.Element("Name").Value;
                        tmpSkObject.HorizontalIndex = Convert.ToInt32(actNode.Element("hIndex").Value);
                        tmpSkObject.VerticalIndex = Convert.ToInt32(actNode.Element("vIndex").Value);
                        tmpSkObject.ColorR = Convert.ToByte(actNode.Element("ColorR").Value);
                        tmpSkObject.ColorG = Convert.ToByte(actNode.Element("ColorG").Value);
                        tmpSkObject.ColorB = Convert.ToByte(actNode.Element("ColorB").Value);
                        tmpSkEntry.SankeyObjects.Add(tmpSkObject.SankeyHash, tmpSkObject);
                    }


                    // Connections are read in a second pass after all nodes exist, so a connection
                    // can point to a node that appears later in the file.
                    foreach (KeyValuePair<int, SankeyObject> kvp in tmpSkEntry.SankeyObjects)
                    {
                        // Finds the node element again by comparing ID strings and takes every
                        // child of its Connections element as one connection.
                        foreach (XElement actCon in tmpSankeyInfo.Element("Nodes").Elements().Where(el => el.Attribute("ID").Value.ToString() == kvp.Key.ToString()).Select(el => el.Element("Connections")).Elements())
                        {
                            SankeyVariable tmpSkVar = new SankeyVariable();
                            tmpSkVar.SourceObject = kvp.Value;
                            SankeyObject destObject = new SankeyObject();
                            // A destination ID that matches no node leaves the destination null
                            // instead of rejecting the connection.
                            if (tmpSkEntry.SankeyObjects.TryGetValue(Convert.ToInt32(actCon.Element("DestinationNodeID").Value), out destObject))
                            {
                                tmpSkVar.DestinationOject = destObject;
                            }
                            else
                            {
                                tmpSkVar.DestinationOject = null;
                            }
                            tmpSkVar.ProjectGuid = new Guid(actCon.Element("ProjectGuid").Value);
                            tmpSkVar.VariableID = Convert.ToInt32(actCon.Element("VariableID").Value);
                            tmpSkVar.Archiv = actCon.Element("Archiv").Value;
                            tmpSkVar.Compression = Convert.ToInt32(actCon.Element("Compression").Value);
                            tmpSkEntry.SankeyVariables.Add(tmpSkVar);
                        }
                    }
                    // Diagrams are keyed by their Name attribute; a second file with the same name
                    // throws here and is skipped by the catch, so the first file read wins.
                    pSankeys.Add(tmpSkEntry.Visualname, tmpSkEntry);
                }
                #endregion
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        private void getColorPalettesList(zenOn.IProject pGlobalProject)
        {
            // Only a global project is read, and the map is rebuilt from scratch whenever one is
            // passed in.
            if (pGlobalProject != null && pGlobalProject.IsGlobal)
            {
                this.colorPaletteList.Clear();
                zenOn.IColorPalettes zcPalettes = pGlobalProject.ColorPalettes();
                // Only palette index 0 is read; its PaletteColors value is a semicolon list of
                // HTML colour strings.
                if (zcPalettes.get_DynProperties("Palette[" + 0 + "].PaletteColors") != null)
                {
                    string[] colors = zcPalettes.get_DynProperties("Palette[" + 0 + "].PaletteColors").ToString().Split(new char[] { ';' });
                    for (int id = 0; id < colors.Length; id++)
                    {
                        Color Farbe = ColorTranslator.FromHtml(colors[id]);
                        // Packs the colour with red in the low byte: "#FF0000" with alpha 255
                        // gives 0xFF0000FF. The key is the colour's position in the list.
                        UInt32 onzColor = (UInt32)((Farbe.A << 24 | Farbe.B << 16 | Farbe.G << 8 | Farbe.R) & 0xffffffff);
                        this.colorPaletteList.Add(id, onzColor);
                    }
                }
            }
        }

        private void prapareWaterfallItem(ref VariableEntry variable, out Waterfall waterfall, string[] waterfallParam)
        {
            // Fills name, row, column and colour from the first four fields and appends the
            // waterfall to the variable; the caller adds any side-machine fields afterwards.
            waterfall = new Waterfall();
            waterfall.Name = waterfallParam[0];
            waterfall.Row = Convert.ToInt32(waterfallParam[1]);
            waterfall.Column = Convert.ToInt32(waterfallParam[2]);

            Color tmpColor = ColorTranslator.FromHtml(waterfallParam[3]);
            waterfall.Color_R = tmpColor.R;
            waterfall.Color_G = tmpColor.G;
            waterfall.Color_B = tmpColor.B;

            variable.Waterfalls.Add(waterfall);
        }

        private bool checkAndPreparingEfficiencyItems(zenOn.IRema rema, EfficiencyEntry efficiencyEntry)
        {
            // The highest state index is the open-ended upper band; index 0 is never read as a
            // band.
            int lastState = rema.StateCount - 1;
            float? prevToState = 0;

            // Count > 2 Entry #0 = Global; Entry #1 = current error state
            if (rema.StateCount <= 2)
            {
                // At least three states are needed, so with index 0 skipped there are at least two
                // bands: a lower one and an upper one.
                return false;
            }

            for (int i = 1; i < rema.StateCount; i++)
            {
                zenOn.IState state = rema.StateItem(i);

                /* State Text is Empty, contains HMI Runtime tag %L (Language), %R (Online Import) or %u (OnScreenKey) */
                if (state.Text == string.Empty || state.Text.StartsWith("%L", StringComparison.OrdinalIgnoreCase) || state.Text.StartsWith("%R", StringComparison.OrdinalIgnoreCase) || state.Text.StartsWith("%u", StringComparison.OrdinalIgnoreCase))
                {
                    // One empty state text, or one starting with a %L, %R or %u runtime tag,
                    // rejects the whole REMA, since the text becomes the item name.
                    return false;
                }

                EfficiencyItem item = new EfficiencyItem();
                item.Visualname = state.Text;
                item.Import_Tag = efficiencyEntry.Import_Tag + ";" + item.Visualname;

                #region Checking

                // First State
                if (i == 1)
                {
                    // The first band must be a maximum check: it has no lower bound, and its
                    // ReaAlarm value is its upper bound.
                    if (state.CheckArt != (int)tpState.tpS_VALUE_MAX)
                    {
                        return false;
                    }

                    item.To = Convert.ToSingle(state.get_DynProperties("ReaAlarm"));
                    item.From = null;
                    prevToState = item.To;
                }
                // Last State
                else if (lastState == i)
                {
                    // The last band must be a minimum check with no upper bound, and it must start
                    // exactly where the previous band ended.
                    if (state.CheckArt != (int)tpState.tpS_VALUE_MIN)
                    {
                        return false;
                    }
                    item.To = null;
                    item.From = Convert.ToSingle(state.get_DynProperties("ReaAlarm"));

                    // Check if last From is equal to previous To
                    if (item.From != prevToState)
                    {
                        return false;
                    }
                }
                // Middle State
                else
                {
                    // Each middle band must be a min/max check running from ReaAlarm to
                    // ReaAlarmBis and starting exactly at the previous upper bound. Bands up to
                    // 50, 50 to 80, and from 80 pass, while a middle band starting at 55 rejects
                    // the REMA.
                    if (state.CheckArt != (int)tpState.tpS_VALUE_MINMAX)
                    {
                        return false;
                    }

                    item.From = Convert.ToSingle(state.get_DynProperties("ReaAlarm"));
                    item.To = Convert.ToSingle(state.get_DynProperties("ReaAlarmBis"));

                    // Check if current From is equal to previous To
                    if (item.From != prevToState)
                    {
                        return false;
                    }
                    prevToState = item.To;
                }
                #endregion

                // Unlike the checkState methods, this colour conversion is not given the palette
                // map.
                byte[] Farbe = ZenonHelpers.ConvertZenonColorToRGB((object)Convert.ToInt64(state.get_DynProperties("Color")));
                item.ColorR = Farbe[0];
                item.ColorG = Farbe[1];
                item.ColorB = Farbe[2];

                // Two states with the same text give the same item tag, which rejects the whole
                // REMA rather than merging the items.
                if (efficiencyEntry.Items.ContainsKey(item.Import_Tag))
                {
                    return false;
                }

                efficiencyEntry.Items.Add(item.Import_Tag, item);
            }

            // Reached only when every band passed, leaving the entry filled with one item per
            // state in index order.
            return true;
        }

        /// <summary>
        /// Get Analyzer Properties of one Variable from Workspace
        /// </summary>
        private void getAnalyzerProperties(zenOn.IVariable zVariable, VariableEntry eVariable, List<string> visualnames)
        {
            try
            {
                // At application version 7110 or below, the visual name is always the variable
                // name, and meanings and waterfalls come only from the resources label.
                if (currentWorkspace.Application.VersionNumber <= 7110)
                {
                    //Visualname
                    eVariable.Visualname = eVariable.Reference;
                    if (visualnames.Contains(eVariable.Visualname))
                    {
                        // Only the second and later variables with the same visual name in a
                        // project are flagged; the first keeps the flag unset.
                        eVariable.IsVisualnameDouble = true;
                    }
                    visualnames.Add(eVariable.Visualname);

                    //Ressourcelabel
                    eVariable.RecourcesLabel = zVariable.Recourceslabel.ToString().Replace("@", "");
                    if (!string.IsNullOrEmpty(eVariable.RecourcesLabel))
                    {
                        prepareMeaningsFromRescourelabel(ref eVariable);
                    }

                    if (!string.IsNullOrEmpty(eVariable.RecourcesLabel))
                    {
                        prepareWaterfallFromRescourelabel(ref eVariable);
                    }
                }
                else
                {
                    //Visualname
                    if (!string.IsNullOrEmpty(zVariable.get_DynProperties("VisualName").ToString()))
                    {
                        eVariable.Visualname = zVariable.get_DynProperties("VisualName").ToString();
                    }
                    else
                    {
                        eVariable.Visualname = eVariable.Reference;
                    }
                    if (visualnames.Contains(eVariable.Visualname))
                    {
                        eVariable.IsVisualnameDouble = true;
                    }
                    visualnames.Add(eVariable.Visualname);

                    //Ressourcelabel
                    eVariable.RecourcesLabel = zVariable.Recourceslabel.ToString().Replace("@", "");

                    //Meanings
                    if (!string.IsNullOrEmpty(zVariable.get_DynProperties("Meaning").ToString()))
                    {
                        prepareMeaningsFromDynProp(ref eVariable, zVariable.get_DynProperties("Meaning").ToString());
                    }
                    else if (!string.IsNullOrEmpty(eVariable.RecourcesLabel))
                    {
                        prepareMeaningsFromRescourelabel(ref eVariable);
                    }

                    //Waterfall
                    if (!string.IsNullOrEmpty(zVariable.get_DynProperties("WaterfallParam").ToString()))
                    {
                        prepareWaterfallFromDynProp(ref eVariable, zVariable.get_DynProperties("WaterfallParam").ToString());
                    }
                    else if (!string.IsNullOrEmpty(eVariable.RecourcesLabel))
                    {
                        prepareWaterfallFromRescourelabel(ref eVariable);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the variable is still exported with whatever
                // analyzer fields were set before the error.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }
        #endregion
    }
}
