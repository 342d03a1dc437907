/*
 * Reads users, alarm classes and groups, and equipment models from the global project, and
 * projects, simple variables and archives from the workspace's non-global projects, turning each
 * into a dictionary of entries for the export. SetWorkspaceAndGlobalProject must run before any
 * Get method, since each of them dereferences the fields it sets. GetEquipmentEntries refills the
 * shared equipments dictionary and rootEquipmentModel, and GetVariableEntries looks up each
 * variable's first equipment in equipments, so that link is only made when GetEquipmentEntries ran
 * earlier. GetProjectEntries may load unloaded projects, which widens what getProjects returns to
 * every Get method called after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using zenOn;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {
        #region WorkspaceCollector
        /// <summary>
        /// WorkspaceCollector: liest die Daten des Workspace über die zenon API
        /// </summary>
        public partial class WorkspaceCollector : DataCollector
        {
            #region Attribute
            /// <summary>
            /// Der Workspace
            /// </summary>
            private IZenWorkspace zWorkspace;

            /// <summary>
            /// Das globale Projekt
            /// </summary>
            private IProject globalProject;

            /// <summary>
            /// Alle Projekte des Workspace (auch die nicht geladenen) lesen
            /// </summary>
            private bool allProjectsActive;

            /// <summary>
            /// Die Equipments des Workspace
            /// Key = Equipment Guid
            /// </summary>
            private Dictionary<string, EquipmentEntry> equipments;

            /// <summary>
            /// Je Equipmentmodell die Pfade seiner Gruppen (für das Einfügen nach Modell)
            /// </summary>
            internal List<RootElement> rootEquipmentModel;

            /// <summary>
            /// Die REMAs des aktuellen Projekts mit ihren Binärstati
            /// Key = REMA ID
            /// </summary>
            internal Dictionary<int, RemaInfo> remaList;
            #endregion

            #region Konstruktor
            /// <summary>
            /// Konstruktor
            /// </summary>
            public WorkspaceCollector()
            {
                // Starting empty lets GetVariableEntries run before GetEquipmentEntries; it then
                // simply finds no equipment for any variable.
                equipments = new Dictionary<string, EquipmentEntry>();
                rootEquipmentModel = new List<RootElement>();
                // Scratch table for GetVariableEntries, cleared and refilled for each project,
                // because REMA IDs are looked up per project.
                remaList = new Dictionary<int, RemaInfo>();
            }
            #endregion

            #region SetWorkspaceAndGlobalProject
            /// <summary>
            /// Setzt den Workspace und das globale Projekt, aus denen gelesen wird
            /// </summary>
            /// <param name="CurrentWorkspace">Der Workspace</param>
            /// <param name="GlobalProject">Das globale Projekt</param>
            /// <param name="AllProjectsActive">Auch die nicht geladenen Projekte laden und lesen</param>
            public void SetWorkspaceAndGlobalProject(IZenWorkspace CurrentWorkspace, IProject GlobalProject, bool AllProjectsActive)
            {
                // Nothing is checked here; a null workspace or global project surfaces as a
                // NullReferenceException in the first Get method that uses it.
                zWorkspace = CurrentWorkspace;
                globalProject = GlobalProject;
                allProjectsActive = AllProjectsActive;
            }
            #endregion

            #region Globales Projekt
            /// <summary>
            /// Liest die Benutzer des globalen Projekts
            /// </summary>
            public override Dictionary<string, UserEntry> GetUserEntries()
            {
                Dictionary<string, UserEntry> userDic = new Dictionary<string, UserEntry>();
                IPasswords zPasswords = globalProject.Passwords();

                for (int i = 0; i < zPasswords.CountUser; i++)
                {
                    UserEntry ue = new UserEntry();
                    // The user's Identification becomes Reference, Name and Visualname alike,
                    // while the user's Name only goes into Description.
                    ue.Reference = zPasswords.ItemUser(i).Identification;
                    ue.Name = ue.Reference;
                    ue.Visualname = ue.Reference;
                    ue.Description = zPasswords.ItemUser(i).Name;
                    // Add throws ArgumentException if two users share an Identification.
                    userDic.Add(ue.Reference, ue);
                }
                return userDic;
            }

            /// <summary>
            /// Liest die Alarm-/Ereignisklassen des globalen Projekts
            /// </summary>
            public override Dictionary<string, EventClassEntry> GetEventClassEntries()
            {
                // The lambda puts the visual name into Name and bytes 0, 1 and 2 of
                // convertUIntToRGB's result into R, G and B; the same pattern is used for groups
                // below.
                return getAlarmEntries<EventClassEntry>("AlarmClasses", (ece, name, color) => { ece.Name = name; ece.Color_R = color[0]; ece.Color_G = color[1]; ece.Color_B = color[2]; });
            }

            /// <summary>
            /// Liest die Alarm-/Ereignisgruppen des globalen Projekts
            /// </summary>
            public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
            {
                return getAlarmEntries<EventGroupEntry>("AlarmGroups", (ege, name, color) => { ege.Name = name; ege.Color_R = color[0]; ege.Color_G = color[1]; ege.Color_B = color[2]; });
            }

            /// <summary>
            /// Liest die Equipmentmodelle des globalen Projekts mit ihren Gruppen
            /// </summary>
            public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
            {
                // A fresh dictionary each call, so a dictionary returned earlier is left as it
                // was, while rootEquipmentModel is the same list, emptied in place.
                equipments = new Dictionary<string, EquipmentEntry>();
                rootEquipmentModel.Clear();
                ISystemModelManager zModels = globalProject.SystemModelManager();

                for (int i = 0; i < zModels.Count; i++)
                {
                    ISystemModel zModel = zModels.Item(i);
                    // new Guid throws FormatException if the Guid property is not a GUID string.
                    Guid modelGuid = new Guid(zModel.get_DynProperties("Guid").ToString());
                    // The model itself is stored as an equipment with nesting level 0, an empty
                    // parent GUID and itself as model.
                    addEquipment(modelGuid, zModel.get_DynProperties("Name").ToString(), 0, Guid.Empty, modelGuid);

                    // A model without groups still gets a RootElement with an empty path, so that
                    // every model appears in rootEquipmentModel.
                    if (zModel.Count == 0)
                    {
                        RootElement root;
                        root.ModelGuid = modelGuid;
                        root.ModelGroups = new List<Guid>();
                        rootEquipmentModel.Add(root);
                    }
                    for (int j = 0; j < zModel.Count; j++)
                    {
                        // Top-level groups get level 1 and the model as parent. Example: model M
                        // with group A holding B and C gives equipments M(0), A(1, parent M), B(2,
                        // parent A), C(2, parent A) and root paths (M, [A, B]) and (M, [A, C]).
                        addEquipmentGroup(zModel.Item(j), 1, modelGuid, modelGuid, new List<Guid>());
                    }
                }
                return equipments;
            }
            #endregion

            #region Projekte
            /// <summary>
            /// Liest die Projekte des Workspace, lädt vorher auf Wunsch die nicht geladenen
            /// Key = Projekt Guid
            /// </summary>
            public override Dictionary<string, ProjectEntry> GetProjectEntries()
            {
                Dictionary<string, ProjectEntry> projectDic = new Dictionary<string, ProjectEntry>();
                // A null value is allowed and skips loading; any other value that is not a string
                // array makes the cast throw InvalidCastException.
                string[] unloadedProjects = (string[])zWorkspace.UnloadedProjects;

                if (allProjectsActive && unloadedProjects != null)
                {
                    foreach (string projectName in unloadedProjects)
                    {
                        // Loading changes the workspace's project list, so getProjects returns
                        // these projects below and in every later Get call.
                        zWorkspace.LoadProjectByName(projectName);
                    }
                }

                foreach (IProject zProject in getProjects())
                {
                    ProjectEntry pe = new ProjectEntry();
                    pe.Reference = zProject.Name;
                    pe.Visualname = zProject.Name;
                    pe.Import_Tag = zProject.Guid;
                    // Convert.ToBoolean(null) gives false and Convert.ToString(null) gives an
                    // empty string, so missing network properties do not throw.
                    pe.IsNetworkActive = Convert.ToBoolean(zProject.get_DynProperties("NetActive"));
                    pe.Server = Convert.ToString(zProject.get_DynProperties("NetServer"));
                    pe.Standby = Convert.ToString(zProject.get_DynProperties("NetSB"));
                    pe.EquipmentShiftCollection = getEquipmentShiftEntries(zProject);
                    // The key is the project GUID; Add throws if two projects report the same one.
                    projectDic.Add(pe.Import_Tag, pe);
                }
                return projectDic;
            }

            /// <summary>
            /// Liest die einfachen Variablen der Projekte mit Bedeutungen, Wasserfällen, Grenzwerten und den Stati ihrer REMA
            /// Key = Projekt Guid + "_" + PvID
            /// </summary>
            public override Dictionary<string, VariableEntry> GetVariableEntries()
            {
                Dictionary<string, VariableEntry> variableDic = new Dictionary<string, VariableEntry>();

                foreach (IProject zProject in getProjects())
                {
                    IRemas zRemas = zProject.Remas();
                    // Each REMA of this project goes through checkStateMultiBinaerRema, and only
                    // what that method puts into remaList can give state names below.
                    remaList.Clear();
                    for (int i = 0; i < zRemas.Count; i++)
                    {
                        checkStateMultiBinaerRema(zRemas.Item(i));
                    }

                    IVariables zVariables = zProject.Variables();
                    for (int i = 0; i < zVariables.Count; i++)
                    {
                        IVariable zVariable = zVariables.Item(i);
                        // Only variables whose base type reports IsSimple() == 1 are exported; all
                        // others are skipped.
                        if (zVariable.BaseType.IsSimple() != 1)
                        {
                            continue;
                        }

                        VariableEntry ve = new VariableEntry();
                        ve.PvID = zVariable.PvID;
                        ve.Reference = zVariable.Name;
                        ve.Visualname = zVariable.Name;
                        ve.Description = Convert.ToString(zVariable.get_DynProperties("Tagname"));
                        ve.ProjectGuid = new Guid(zProject.Guid);
                        // The key joins project GUID and PvID, e.g. PvID 17 gives "<project
                        // guid>_17", which keeps variables of different projects apart.
                        ve.Import_Tag = zProject.Guid + "_" + zVariable.PvID;
                        // Boolean maps to 0, string to 2 and every other IEC type, such as INT or
                        // REAL, to 1.
                        ve.Datatype = (short)(zVariable.DataType == IEC_TYPES.IEC_BOOL ? 0 : zVariable.DataType == IEC_TYPES.IEC_STRING ? 2 : 1);
                        ve.RangeMin = Convert.ToDouble(zVariable.RangeMin);
                        ve.RangeMax = Convert.ToDouble(zVariable.RangeMax);
                        ve.Unit = zVariable.Unit;
                        ve.Decimals = zVariable.Digits;
                        ve.HysteresisNeg = Convert.ToDouble(zVariable.get_DynProperties("HystNeg"));
                        ve.HysteresisPos = Convert.ToDouble(zVariable.get_DynProperties("HystPos"));
                        // Meaning, waterfall parameters and resource label are joined with ';' so
                        // that readLabels parses them in one pass; a null property adds nothing to
                        // the string, and the empty segment this leaves is dropped by its split.
                        readLabels(ve, zVariable.get_DynProperties("Meaning") + ";" + zVariable.get_DynProperties("WaterfallParam") + ";" + zVariable.Recourceslabel);

                        // The property may hold several GUIDs separated by ';'. Passing each
                        // through Guid.ToString() gives the same text form that addEquipment uses
                        // as key, so the lookup below can match.
                        foreach (string equipmentGuid in Convert.ToString(zVariable.get_DynProperties("SystemModelGroup")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            ve.EquipmentGuid.Add(new Guid(equipmentGuid).ToString());
                        }
                        // Only the first equipment GUID is linked as Equipment, and only if
                        // GetEquipmentEntries has put it into equipments.
                        if (ve.EquipmentGuid.Count > 0 && equipments.ContainsKey(ve.EquipmentGuid[0]))
                        {
                            ve.Equipment = equipments[ve.EquipmentGuid[0]];
                        }

                        // Limits are read only when no REMA is active, and at most four of them. A
                        // max limit goes into column 1, a min limit into column 0; e.g. limit 0 =
                        // min 10 and limit 1 = max 90 give Limit[0,0] = 10 and Limit[1,1] = 90.
                        for (int k = 0; k < zVariable.EdLimitCount() && k < 4 && !zVariable.IsRemaActiv(); k++)
                        {
                            ve.Limit[k, zVariable.EdLimitItem(k).IsMax ? 1 : 0] = zVariable.EdLimitItem(k).LimitValue;
                        }

                        RemaInfo remaInfo;
                        ve.IsRemaLinked = zVariable.IsRemaActiv();
                        // The REMA ID comes from the variable's Rema property; if remaList has no
                        // entry for it, the variable gets no state names.
                        if (ve.IsRemaLinked && remaList.TryGetValue(Convert.ToInt32(zVariable.get_DynProperties("Rema")), out remaInfo))
                        {
                            foreach (KeyValuePair<long, string> state in remaInfo.States)
                            {
                                StateNameEntry sne = new StateNameEntry();
                                sne.VariableID = ve.PvID;
                                sne.StateValue = state.Key;
                                sne.StateText = state.Value;
                                sne.RemaName = remaInfo.Name;
                                // The state tag appends the state value to the variable tag, e.g.
                                // "<project guid>_17_3" for state 3.
                                sne.Import_Tag = ve.Import_Tag + "_" + state.Key;
                                ve.StateNameCollection.Add(sne.Import_Tag, sne);
                            }
                        }

                        // The indexer makes a later variable with the same tag replace an earlier
                        // one instead of throwing.
                        variableDic[ve.Import_Tag] = ve;
                    }
                }
                return variableDic;
            }

            /// <summary>
            /// Liest die Archive der Projekte mit ihren Archivvariablen
            /// Key = Projekt Guid + "_" + Archivkurzname
            /// </summary>
            public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
            {
                Dictionary<string, ArchiveEntry> archiveDic = new Dictionary<string, ArchiveEntry>();

                foreach (IProject zProject in getProjects())
                {
                    IArchivesED zArchives = zProject.ArchivesED();
                    for (int i = 0; i < zArchives.Count; i++)
                    {
                        IArchiveED zArchive = zArchives.Item(i);
                        ArchiveEntry ae = new ArchiveEntry();
                        // Unlike Convert.ToString, calling ToString() here throws
                        // NullReferenceException if ShortName or LongName is missing.
                        ae.Reference = zArchive.get_DynProperties("ShortName").ToString();
                        ae.ArchiveShortName = ae.Reference;
                        ae.LongName = zArchive.get_DynProperties("LongName").ToString();
                        ae.Visualname = ae.LongName;
                        ae.Description = ae.LongName;
                        ae.SourceShortName = Convert.ToString(zArchive.get_DynProperties("SourceShortName"));
                        ae.ProjectGuid = new Guid(zProject.Guid);
                        ae.Import_Tag = zProject.Guid + "_" + ae.Reference;
                        ae.DynPropertyModus = Convert.ToInt64(zArchive.get_DynProperties("Modus"));
                        ae.DynPropertyCyclic = Convert.ToInt64(zArchive.get_DynProperties("Cyclic"));
                        ae.DynPropertyTimeGap = Convert.ToInt64(zArchive.get_DynProperties("TimeGap"));
                        ae.DynPropertySavingCycle = Convert.ToInt64(zArchive.get_DynProperties("Cycle"));
                        ae.SetCycletime(ae.DynPropertyModus, ae.DynPropertyCyclic, ae.DynPropertyTimeGap);
                        // Any non-null ChargeVar property marks the archive as a batch archive.
                        ae.BatchArchive = zArchive.get_DynProperties("ChargeVar") != null;

                        foreach (string equipmentGuid in Convert.ToString(zArchive.get_DynProperties("SystemModelGroup")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            ae.EquipmentGuid.Add(new Guid(equipmentGuid).ToString());
                        }

                        for (int k = 0; k < zArchive.Count(); k++)
                        {
                            // Archive entries whose Variable property is null are skipped.
                            IVariable zVariable = (IVariable)zArchive.Item(k).get_DynProperties("Variable");
                            if (zVariable == null)
                            {
                                continue;
                            }

                            ArchiveVariableEntry ave = new ArchiveVariableEntry();
                            ave.Reference = zVariable.Name;
                            ave.ArchiveShortName = ae.ArchiveShortName;
                            ave.ProjectGuid = zProject.Guid;
                            ave.VarPvID = zVariable.PvID;
                            ave.ConvertCompressionForMetaData(Convert.ToInt32(zArchive.Item(k).get_DynProperties("Calculation")));
                            // Including the compression in the tag keeps one variable archived
                            // with two calculations as two entries; a repeat with the same tag
                            // replaces the earlier entry.
                            ave.Import_Tag = ae.Import_Tag + "_" + ave.VarPvID + "_" + ave.Commpression;
                            ae.VariableArchiveCollection[ave.Import_Tag] = ave;
                        }

                        // The key is project GUID plus short name; Add throws if a project holds
                        // two archives with the same short name.
                        archiveDic.Add(ae.Import_Tag, ae);
                    }
                }
                return archiveDic;
            }
            #endregion

            #region Hilfsmethoden
            /// <summary>
            /// Liest die Einträge einer Liste ("AlarmClasses" oder "AlarmGroups") des globalen Projekts; Name und Farbe setzt SetNameAndColor
            /// Key = Id
            /// </summary>
            private Dictionary<string, T> getAlarmEntries<T>(string List, Action<T, string, byte[]> SetNameAndColor) where T : Entry, new()
            {
                Dictionary<string, T> entryDic = new Dictionary<string, T>();
                // Index -1 of the list property yields the item count; the unboxing cast throws
                // InvalidCastException unless it is boxed as uint. Items are then read as, e.g.,
                // "AlarmClasses[0].Id".
                uint count = (uint)globalProject.get_DynProperties(List + "[-1]");

                for (uint i = 0; i < count; i++)
                {
                    string item = List + "[" + i + "].";
                    T entry = new T();
                    entry.Reference = globalProject.get_DynProperties(item + "Id").ToString();
                    entry.Visualname = globalProject.get_DynProperties(item + "Name").ToString();
                    // The dictionary key is the Id, while Import_Tag is the visual name.
                    entry.Import_Tag = entry.Visualname;
                    entry.Description = globalProject.get_DynProperties(item + "Description").ToString();
                    // The color is read as a uint and split into bytes by convertUIntToRGB before
                    // the caller's lambda stores them.
                    SetNameAndColor(entry, entry.Visualname, convertUIntToRGB((uint)globalProject.get_DynProperties(item + "Color")));
                    entryDic.Add(entry.Reference, entry);
                }
                return entryDic;
            }

            /// <summary>
            /// Die geladenen Projekte des Workspace ohne das globale
            /// </summary>
            private List<IProject> getProjects()
            {
                List<IProject> projects = new List<IProject>();
                // The list is rebuilt on every call from the workspace's current projects, so
                // projects loaded by GetProjectEntries are included afterwards.
                IProjects zProjects = zWorkspace.Parent.Projects();

                for (int i = 0; i < zProjects.Count; i++)
                {
                    if (!zProjects.Item(i).IsGlobal)
                    {
                        projects.Add(zProjects.Item(i));
                    }
                }
                return projects;
            }

            /// <summary>
            /// Legt ein Equipment in der Equipment-Liste an
            /// </summary>
            private void addEquipment(Guid Reference, string Name, int NestingLevel, Guid ParentGuid, Guid ModelGuid)
            {
                EquipmentEntry ee = new EquipmentEntry();
                ee.Reference = Reference.ToString();
                ee.Visualname = Name;
                ee.Description = Name;
                ee.NestingLevel = NestingLevel;
                ee.ParentGuid = ParentGuid;
                ee.ModelGuid = ModelGuid;
                // Add throws ArgumentException if a GUID occurs twice among models and groups.
                equipments.Add(ee.Reference, ee);
            }

            /// <summary>
            /// Legt eine Equipmentgruppe mit ihren Untergruppen an; der Pfad jeder Gruppe ohne Untergruppen kommt in rootEquipmentModel
            /// </summary>
            private void addEquipmentGroup(ISystemModelGroup Group, int NestingLevel, Guid ModelGuid, Guid ParentGuid, List<Guid> ParentPath)
            {
                Guid groupGuid = new Guid(Group.get_DynProperties("Guid").ToString());
                // Each group copies its parent's path, so siblings do not share one list and each
                // RootElement keeps its own path.
                List<Guid> path = new List<Guid>(ParentPath);
                path.Add(groupGuid);
                addEquipment(groupGuid, Group.get_DynProperties("Name").ToString(), NestingLevel, ParentGuid, ModelGuid);

                // Only groups without subgroups add their full path from the top-level group down.
                if (Group.Count == 0)
                {
                    RootElement root;
                    root.ModelGuid = ModelGuid;
                    root.ModelGroups = path;
                    rootEquipmentModel.Add(root);
                }
                for (int i = 0; i < Group.Count; i++)
                {
                    addEquipmentGroup(Group.Item(i), NestingLevel + 1, ModelGuid, groupGuid, path);
                }
            }

            /// <summary>
            /// Liest die Schichtgruppen eines Projekts mit ihren Equipmentgruppen
            /// Key = Projekt Guid + "_SHIFT_" + Equipment Guid
            /// </summary>
            private Dictionary<string, EquipmentShiftEntry> getEquipmentShiftEntries(IProject zProject)
            {
                Dictionary<string, EquipmentShiftEntry> shiftDic = new Dictionary<string, EquipmentShiftEntry>();
                IPfsGroups zGroups = zProject.Pfs().Groups();

                for (int i = 0; i < zGroups.Count; i++)
                {
                    for (int j = 0; j < zGroups.Item(i).SystemModelGroupCount(); j++)
                    {
                        EquipmentShiftEntry ese = new EquipmentShiftEntry();
                        // The GUID is normalized through new Guid so the key has the same text
                        // form as the equipment keys.
                        ese.PfsGrEqGuid = new Guid(zGroups.Item(i).SystemModelGroupAtIndex(j).get_DynProperties("Guid").ToString());
                        ese.ProjectGuid = new Guid(zProject.Guid);
                        ese.Shift = zProject.Guid + "_SHIFT_" + ese.PfsGrEqGuid;
                        // The indexer makes an equipment group listed in several shift groups
                        // yield a single entry.
                        shiftDic[ese.Shift] = ese;
                    }
                }
                return shiftDic;
            }

            /// <summary>
            /// Liest Bedeutungen ("ME=erste,weitere") und Wasserfälle ("WF=Name,Zeile,Spalte,#Farbe") aus den durch ';' getrennten Texten einer Variable
            /// </summary>
            private void readLabels(VariableEntry Variable, string Labels)
            {
                foreach (string label in Labels.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Drops the three-character prefix such as "ME=" (a shorter label is removed
                    // whole) and splits the rest on ','. Example: "ME=Off,On,Fault" gives ["Off",
                    // "On", "Fault"].
                    string[] values = label.Remove(0, Math.Min(3, label.Length)).Split(',');
                    // Only the first ME label is used, and only if FirstMeaning starts as
                    // string.Empty. With the example above, FirstMeaning and Meaning become "Off"
                    // and FollowMeanings gets "On" and "Fault".
                    if (label.StartsWith("ME=") && Variable.FirstMeaning == string.Empty)
                    {
                        Variable.FirstMeaning = values[0];
                        Variable.Meaning = values[0];
                        Variable.FollowMeanings.AddRange(values);
                        Variable.FollowMeanings.RemoveAt(0);
                    }
                    else if (label.StartsWith("WF=") && values.Length == 4)
                    {
                        Color color = ColorTranslator.FromHtml(values[3]);
                        Waterfall wf = new Waterfall();
                        wf.Name = values[0];
                        wf.Row = Convert.ToInt32(values[1]);
                        wf.Column = Convert.ToInt32(values[2]);
                        wf.Color_R = color.R;
                        wf.Color_G = color.G;
                        wf.Color_B = color.B;
                        Variable.Waterfalls.Add(wf);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
