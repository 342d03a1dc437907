/*
 * Reads export data for each kind of object from two sides: the database through sqlCollector and
 * the open workspace through workspaceCollector. It then merges the two sides into a Merged
 * collection per kind. Every method looks up its parameter object in parametersWizard by
 * WizardExportParameter index. Any exception is caught and printed with Debug.Print, and the
 * method returns false. Each merge walks the workspace entries and marks each one as inserted,
 * unchanged or updated against the database entry with the same key, adding rename notes to
 * ListOfRenamedObjects. For every kind except projects, database entries left over afterwards are
 * added as deleted. A merge empties the DB collection and removes matched keys from the Workspace
 * collection, so both loads for a kind must run again before that kind is merged a second time.
 */
#region using

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {        
        #region Export Manager

        private partial class ExportManager
        {
            #region DB -> Read and Fill

            /// <summary>
            /// Fills the Projects parameter's DB side with the rows from
            /// sqlCollector.GetProjectEntries. It returns true on success and false if the lookup,
            /// the cast or the query throws. mergeProjects compares against this collection, so
            /// this call has to come before it.
            /// </summary>
            private bool loadProjectsFromDB()
            {
                try
                {
                    // The enum value cast to int picks the slot in parametersWizard. That slot
                    // must hold a Parameter_Projects, or the cast throws and the method returns
                    // false.
                    Parameter_Projects param_Projects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];

                    // The old collection is emptied before the collector is called. If the query
                    // then throws, the parameter is left with no database projects rather than the
                    // previous ones.
                    param_Projects.ProjectsDB.Clear();
                    param_Projects.ProjectsDB = sqlCollector.GetProjectEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Same pattern as loadProjectsFromDB, for the Archives parameter: its DB side is
            /// replaced with sqlCollector.GetArchiveEntries. The method returns false after a debug
            /// print if any step throws.
            /// </summary>
            private bool loadArchivesFromDB()
            {
                try
                {
                    Parameter_Archives param_Archives = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];

                    // Emptying happens first, so a failed query leaves ArchivesDB empty instead of
                    // stale.
                    param_Archives.ArchivesDB.Clear();
                    param_Archives.ArchivesDB = sqlCollector.GetArchiveEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadUserFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Replaces the Variables parameter's DB side with sqlCollector.GetVariableEntries. It
            /// uses the same try/catch contract as the other loaders, so the caller only learns
            /// success or failure from the bool.
            /// </summary>
            private bool loadVariablesFromDB()
            {
                try
                {
                    Parameter_Variables param_Variables = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];

                    // If the property holds null here, Clear throws before the query runs and the
                    // method returns false.
                    param_Variables.VariablesDB.Clear();
                    param_Variables.VariablesDB = sqlCollector.GetVariableEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadVariablesFromDB: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            #endregion

            #region Workspace -> Read and Fill

            /// <summary>
            /// Workspace counterpart for event classes: EventClassesWorkspace is refilled from
            /// workspaceCollector.GetEventClassEntries. mergeEventClasses iterates this collection,
            /// so it must be loaded before that merge; the merge also removes keys from it.
            /// </summary>
            private bool loadEventClassesFromWorkspace()
            {
                try
                {
                    Parameter_EventClasses param_EventClasses = (Parameter_EventClasses)parametersWizard[(int)WizardExportParameter.EventClasses];

                    // Clearing before the assignment means that after an exception in the
                    // collector the workspace side is empty, so a following merge would see no
                    // workspace event classes at all.
                    param_EventClasses.EventClassesWorkspace.Clear();
                    param_EventClasses.EventClassesWorkspace = workspaceCollector.GetEventClassEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEventClassesFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Refills EventGroupsWorkspace from workspaceCollector.GetEventGroupEntries and
            /// returns false on any exception. mergeEventGroups needs both this and the DB side
            /// loaded beforehand.
            /// </summary>
            private bool loadEventGroupsFromWorkspace()
            {
                try
                {
                    Parameter_EventGroups param_EventGroups = (Parameter_EventGroups)parametersWizard[(int)WizardExportParameter.EventGroups];

                    param_EventGroups.EventGroupsWorkspace.Clear();
                    param_EventGroups.EventGroupsWorkspace = workspaceCollector.GetEventGroupEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEventGroupsFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Refills UsersWorkspace from workspaceCollector.GetUserEntries. A false return means
            /// the Users parameter may now hold an empty workspace collection, because Clear runs
            /// before the fetch.
            /// </summary>
            private bool loadUsersFromWorkspace()
            {
                try
                {
                    Parameter_Users param_Users = (Parameter_Users)parametersWizard[(int)WizardExportParameter.Users];

                    param_Users.UsersWorkspace.Clear();
                    param_Users.UsersWorkspace = workspaceCollector.GetUserEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadUsersFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Refills EquipmentsWorkspace from workspaceCollector.GetEquipmentEntries.
            /// mergeEquipments walks this collection and matches its keys against EquipmentsDB.
            /// </summary>
            private bool loadEquipmentsFromWorkspace()
            {
                try
                {
                    Parameter_Equipments param_Equipments = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];

                    param_Equipments.EquipmentsWorkspace.Clear();
                    param_Equipments.EquipmentsWorkspace = workspaceCollector.GetEquipmentEntries();
                    return true;

                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadEquipmentFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Refills ProjectsWorkspace from workspaceCollector.GetProjectEntries. mergeProjects
            /// reads each project's EquipmentShiftCollection and IsNetworkActive from these
            /// entries.
            /// </summary>
            private bool loadProjectsFromWorkspace()
            {
                try
                {
                    Parameter_Projects param_Projects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    
                    // Like the other loaders, this empties the existing collection first, so a
                    // collector failure leaves no workspace projects behind.
                    param_Projects.ProjectsWorkspace.Clear();
                    param_Projects.ProjectsWorkspace = workspaceCollector.GetProjectEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadProjectsFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            /// <summary>
            /// Refills VariablesWorkspace from workspaceCollector.GetVariableEntries, the workspace
            /// side matching VariablesDB loaded by loadVariablesFromDB.
            /// </summary>
            private bool loadVariableFromWorkspace()
            {
                try
                {
                    Parameter_Variables param_Variables = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];
                    
                    param_Variables.VariablesWorkspace.Clear();
                    param_Variables.VariablesWorkspace = workspaceCollector.GetVariableEntries();

                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadVariableFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }
            /// <summary>
            /// Refills ArchivesWorkspace from workspaceCollector.GetArchiveEntries, the workspace
            /// side matching ArchivesDB loaded by loadArchivesFromDB.
            /// </summary>
            private bool loadArchiveFromWorkspace()
            {
                try
                {
                    Parameter_Archives param_Archives = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];

                    param_Archives.ArchivesWorkspace.Clear();
                    param_Archives.ArchivesWorkspace = workspaceCollector.GetArchiveEntries();
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR loadArchiveFromWorkspace: " + ex.Message + " " + ex.Source);
                    return false;
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// Builds EquipmentsMerged from EquipmentsWorkspace and EquipmentsDB. Workspace keys
            /// missing from the DB become inserts. Matching keys become unchanged or updated
            /// entries that keep the DB ID, Visualname, ParentId and ModelId. DB keys not consumed
            /// by the merge are added as deleted. Both input collections are changed, so they must
            /// be reloaded before another merge. Returns false if anything throws, including an Add
            /// with a key already present.
            /// </summary>
            private bool mergeEquipments()
            {
                try
                {
                    Parameter_Equipments param_Equipments = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];
                    // Starting from an empty merged collection lets the Add calls below rely on
                    // each Reference being added at most once per run.
                    param_Equipments.EquipmentsMerged.Clear();

                    foreach (KeyValuePair<string, EquipmentEntry> maschineWorkspace_kv in param_Equipments.EquipmentsWorkspace)
                    {
                        // TryGetValue below always overwrites this variable through its out
                        // parameter, so this instance is never compared against.
                        EquipmentEntry equipmentEntryDB = new EquipmentEntry();
                        EquipmentEntry equipmentEntryMerged = new EquipmentEntry();
                        EquipmentEntry equipmentEntryWorkspace = maschineWorkspace_kv.Value;

                        // The lookup uses the workspace dictionary key, while the merged
                        // collection below is keyed by the entry's Reference.
                        if (!param_Equipments.EquipmentsDB.TryGetValue(maschineWorkspace_kv.Key, out equipmentEntryDB))   //Checking whether entry already exists
                        {
                            // A new equipment takes every value from the workspace. It has no ID
                            // yet and is not preselected, whatever isDBDataSelected says.
                            equipmentEntryMerged.Reference = equipmentEntryWorkspace.Reference;
                            equipmentEntryMerged.Visualname = equipmentEntryWorkspace.Visualname;
                            equipmentEntryMerged.Description = equipmentEntryWorkspace.Description;
                            equipmentEntryMerged.NestingLevel = equipmentEntryWorkspace.NestingLevel;
                            equipmentEntryMerged.ParentId = equipmentEntryWorkspace.ParentId;
                            equipmentEntryMerged.ParentGuid = equipmentEntryWorkspace.ParentGuid;
                            equipmentEntryMerged.ModelId = equipmentEntryWorkspace.ModelId;
                            equipmentEntryMerged.ModelGuid = equipmentEntryWorkspace.ModelGuid;
                            equipmentEntryMerged.Import_Tag = equipmentEntryWorkspace.Import_Tag;
                            equipmentEntryMerged.IsInsert = true;
                            equipmentEntryMerged.IsSelected = false;
                            // Adding throws if a Reference already exists in EquipmentsMerged; the
                            // catch then returns false with the collection partly filled.
                            param_Equipments.EquipmentsMerged.Add(equipmentEntryMerged.Reference ,equipmentEntryMerged);   //Add Machine

                        }
                        else //Check if entry has been changed
                        {
                            // isRef stays true only while the workspace entry still matches the DB
                            // entry; any difference makes the entry an update.
                            bool isRef = true;

                            // A changed Description counts as a rename. For example, "Pump A" in
                            // the DB and "Pump B" in the workspace adds {"Equipment ", "Renamed
                            // from 'Pump A' to 'Pump B'"} to ListOfRenamedObjects.
                            if (equipmentEntryWorkspace.Description != equipmentEntryDB.Description)
                            {
                                equipmentEntryMerged.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Equipment ", "Renamed from '" + equipmentEntryDB.Description + "' to '" + equipmentEntryWorkspace.Description + "'" });
                                equipmentEntryMerged.IsUpdate = true;
                                isRef = false;
                            }
                            // Only Description and NestingLevel decide whether an equipment
                            // changed; parent, model and tag differences alone leave isRef true.
                            isRef = isRef & (equipmentEntryWorkspace.NestingLevel == equipmentEntryDB.NestingLevel);

                            if (isRef)
                            {
                                // For an unchanged entry the key fields still come from the
                                // workspace, while ID, Visualname, ParentId and ModelId are kept
                                // from the database row.
                                equipmentEntryMerged.ID = equipmentEntryDB.ID;
                                equipmentEntryMerged.Reference = equipmentEntryWorkspace.Reference;
                                equipmentEntryMerged.Visualname = equipmentEntryDB.Visualname;
                                equipmentEntryMerged.Description = equipmentEntryWorkspace.Description;
                                equipmentEntryMerged.NestingLevel = equipmentEntryWorkspace.NestingLevel;
                                equipmentEntryMerged.ParentId = equipmentEntryDB.ParentId;
                                equipmentEntryMerged.ParentGuid = equipmentEntryWorkspace.ParentGuid;
                                equipmentEntryMerged.ModelId = equipmentEntryDB.ModelId;
                                equipmentEntryMerged.ModelGuid = equipmentEntryWorkspace.ModelGuid;
                                equipmentEntryMerged.Import_Tag = equipmentEntryWorkspace.Import_Tag;
                                // Entries that already exist in the DB take their initial
                                // selection from isDBDataSelected, unlike inserts, which start
                                // unselected.
                                equipmentEntryMerged.IsSelected = isDBDataSelected;

                            }
                            else
                            {

                                // Field for field the same copy as the unchanged branch; the only
                                // difference is the IsUpdate flag set at the end.
                                equipmentEntryMerged.ID = equipmentEntryDB.ID;
                                equipmentEntryMerged.Reference = equipmentEntryWorkspace.Reference;
                                equipmentEntryMerged.Visualname = equipmentEntryDB.Visualname;
                                equipmentEntryMerged.Description = equipmentEntryWorkspace.Description;
                                equipmentEntryMerged.NestingLevel = equipmentEntryWorkspace.NestingLevel;
                                equipmentEntryMerged.ParentId = equipmentEntryDB.ParentId;
                                equipmentEntryMerged.ParentGuid = equipmentEntryWorkspace.ParentGuid;
                                equipmentEntryMerged.ModelId = equipmentEntryDB.ModelId;
                                equipmentEntryMerged.ModelGuid = equipmentEntryWorkspace.ModelGuid;
                                equipmentEntryMerged.Import_Tag = equipmentEntryWorkspace.Import_Tag;
                                equipmentEntryMerged.IsSelected = isDBDataSelected;
                                equipmentEntryMerged.IsUpdate = true;
                            }

                            param_Equipments.EquipmentsMerged.Add(equipmentEntryMerged.Reference, equipmentEntryMerged); //Update Machine
                        }
                    }
                    #region Delete foreach
                    // Removing every merged key from both inputs leaves in EquipmentsDB only the
                    // DB entries that no workspace entry matched by that key.
                    foreach (KeyValuePair<string, EquipmentEntry> keyValue_Merged in param_Equipments.EquipmentsMerged)
                    {
                        param_Equipments.EquipmentsDB.Remove(keyValue_Merged.Key);
                        param_Equipments.EquipmentsWorkspace.Remove(keyValue_Merged.Key);
                    }
                    // Any DB equipment still present here has no workspace counterpart and is
                    // recorded as deleted in the merged collection.
                    if (param_Equipments.EquipmentsDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, EquipmentEntry> keyValue_DB in param_Equipments.EquipmentsDB)
                        {
                            // The DB entry is flagged and added under its Reference. IsSelected
                            // follows isDBDataSelected, as for the other entries that came from
                            // the database.
                            EquipmentEntry deletedmerged = keyValue_DB.Value;
                            deletedmerged.IsDeleted = true;
                            deletedmerged.IsSelected = isDBDataSelected;
                            param_Equipments.EquipmentsMerged.Add(deletedmerged.Reference, deletedmerged);
                        }
                        // Emptying EquipmentsDB after use means a second merge without reloading
                        // would see every equipment as new.
                        param_Equipments.EquipmentsDB.Clear();
                    }
                    #endregion
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR mergeEquipments: " + ex.Message + " " + ex.Source + " " + ex.Data);
                    return false;
                }
            }
            /// <summary>
            /// Builds EventClassesMerged from the workspace and DB event classes. It uses the same
            /// insert, update and delete scheme as mergeEquipments, but detects renames by
            /// Import_Tag. An unchanged event class takes every field from the DB, and a changed
            /// one takes its values from the workspace except ID and Visualname.
            /// </summary>
            private bool mergeEventClasses()
            {
                try
                {
                    Parameter_EventClasses param_EventClasses = (Parameter_EventClasses)parametersWizard[(int)WizardExportParameter.EventClasses];
                    param_EventClasses.EventClassesMerged.Clear();

                    foreach (KeyValuePair<string, EventClassEntry> eventClassesKeyValue_Workspacae in param_EventClasses.EventClassesWorkspace)
                    {
                        // The out parameter of TryGetValue replaces this instance, so the value
                        // here is never read.
                        EventClassEntry userEntryDB = new EventClassEntry();
                        EventClassEntry userEntryMerged = new EventClassEntry();
                        EventClassEntry userEntryWorkspace = eventClassesKeyValue_Workspacae.Value;

                        if (!param_EventClasses.EventClassesDB.TryGetValue(eventClassesKeyValue_Workspacae.Key, out userEntryDB))   //Checking whether entry already exists
                        {
                            // For a new event class, Name is used for Name, Visualname and
                            // Import_Tag alike; the workspace Import_Tag is not copied.
                            userEntryMerged.Name = userEntryWorkspace.Name;
                            userEntryMerged.Reference = userEntryWorkspace.Reference;
                            userEntryMerged.Visualname = userEntryWorkspace.Name;
                            userEntryMerged.Description = userEntryWorkspace.Description;
                            userEntryMerged.Color_R = userEntryWorkspace.Color_R;
                            userEntryMerged.Color_G = userEntryWorkspace.Color_G;
                            userEntryMerged.Color_B = userEntryWorkspace.Color_B;
                            userEntryMerged.Severity = userEntryWorkspace.Severity;
                            userEntryMerged.Import_Tag = userEntryWorkspace.Name;
                            userEntryMerged.IsSelected = false;
                            userEntryMerged.IsInsert = true;
                            param_EventClasses.EventClassesMerged.Add(userEntryMerged.Reference, userEntryMerged);   //Add event class

                        }
                        else //Check if entry has been changed
                        {
                            bool isRef = true;

                            // A differing Import_Tag is treated as a rename. The message quotes
                            // the DB tag first and the workspace tag second.
                            if (userEntryWorkspace.Import_Tag != userEntryDB.Import_Tag)
                            {
                                userEntryMerged.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Event class ", "Renamed from '" + userEntryDB.Import_Tag + "' to '" + userEntryWorkspace.Import_Tag + "'" });
                                userEntryMerged.IsUpdate = true;
                                isRef = false;
                            }

                            // Each colour channel, Severity and Description must all match for the
                            // class to count as unchanged. The non-short-circuit & still evaluates
                            // every comparison once isRef is false.
                            isRef = isRef & (userEntryWorkspace.Color_R == userEntryDB.Color_R);
                            isRef = isRef & (userEntryWorkspace.Color_G == userEntryDB.Color_G);
                            isRef = isRef & (userEntryWorkspace.Color_B == userEntryDB.Color_B);
                            isRef = isRef & (userEntryWorkspace.Severity == userEntryDB.Severity);
                            isRef = isRef & (userEntryWorkspace.Description == userEntryDB.Description);

                            if (isRef)
                            {
                                // An unchanged event class is copied entirely from the DB row, so
                                // the merged entry reflects what is already stored.
                                userEntryMerged.ID = userEntryDB.ID;
                                userEntryMerged.Reference = userEntryDB.Reference;
                                userEntryMerged.Visualname = userEntryDB.Visualname;
                                userEntryMerged.Description = userEntryDB.Description;
                                userEntryMerged.Color_R = userEntryDB.Color_R;
                                userEntryMerged.Color_G = userEntryDB.Color_G;
                                userEntryMerged.Color_B = userEntryDB.Color_B;
                                userEntryMerged.Severity = userEntryDB.Severity;
                                userEntryMerged.Import_Tag = userEntryDB.Import_Tag;
                                userEntryMerged.IsSelected = isDBDataSelected;
                            }
                            else
                            {

                                // A changed event class keeps the DB ID and Visualname so it
                                // updates the existing row. All other values come from the
                                // workspace.
                                userEntryMerged.ID = userEntryDB.ID;
                                userEntryMerged.Reference = userEntryWorkspace.Reference;
                                userEntryMerged.Visualname = userEntryDB.Visualname;
                                userEntryMerged.Description = userEntryWorkspace.Description;
                                userEntryMerged.Color_R = userEntryWorkspace.Color_R;
                                userEntryMerged.Color_G = userEntryWorkspace.Color_G;
                                userEntryMerged.Color_B = userEntryWorkspace.Color_B;
                                userEntryMerged.Severity = userEntryWorkspace.Severity;
                                userEntryMerged.Import_Tag = userEntryWorkspace.Import_Tag;
                                userEntryMerged.IsSelected = isDBDataSelected;
                                userEntryMerged.IsUpdate = true;
                            }

                            param_EventClasses.EventClassesMerged.Add(userEntryMerged.Reference, userEntryMerged); //Update event class
                        }
                    }
                    #region Delete foreach
                    // Removes every merged key from both sides, leaving in EventClassesDB only
                    // classes with no workspace counterpart.
                    foreach (KeyValuePair<string, EventClassEntry> eventClassEntries_kv_Merged in param_EventClasses.EventClassesMerged)
                    {
                        param_EventClasses.EventClassesDB.Remove(eventClassEntries_kv_Merged.Key);
                        param_EventClasses.EventClassesWorkspace.Remove(eventClassEntries_kv_Merged.Key);
                    }
                    // Leftover DB classes are added as deleted with the DB selection default, then
                    // EventClassesDB is emptied.
                    if (param_EventClasses.EventClassesDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, EventClassEntry> eventClassesEntries_kv_DB in param_EventClasses.EventClassesDB)
                        {
                            EventClassEntry deletedmerged = eventClassesEntries_kv_DB.Value;
                            deletedmerged.IsDeleted = true;
                            deletedmerged.IsSelected = isDBDataSelected;
                            param_EventClasses.EventClassesMerged.Add(deletedmerged.Reference, deletedmerged);
                        }
                        param_EventClasses.EventClassesDB.Clear();
                    }
                    #endregion
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR mergeEventClasses: " + ex.Message + " " + ex.Source + " " + ex.Data);
                    return false;
                }
            }
            /// <summary>
            /// Builds EventGroupsMerged. It follows mergeEventClasses step for step, except that
            /// event groups have no Severity, so only Import_Tag, the three colour channels and
            /// Description decide whether a group changed.
            /// </summary>
            private bool mergeEventGroups()
            {
                try
                {
                    Parameter_EventGroups param_EventGroups = (Parameter_EventGroups)parametersWizard[(int)WizardExportParameter.EventGroups];
                    param_EventGroups.EventGroupsMerged.Clear();

                    foreach (KeyValuePair<string, EventGroupEntry> eventGroupKeyValue_Workspacae in param_EventGroups.EventGroupsWorkspace)
                    {
                        // This instance is overwritten by TryGetValue's out parameter before use.
                        EventGroupEntry EventGroupEntryDB = new EventGroupEntry();
                        EventGroupEntry EventGroupEntryMerged = new EventGroupEntry();
                        EventGroupEntry EventGroupEntryWorkspace = eventGroupKeyValue_Workspacae.Value;

                        if (!param_EventGroups.EventGroupsDB.TryGetValue(eventGroupKeyValue_Workspacae.Key, out EventGroupEntryDB))   //Checking whether entry already exists
                        {
                            // A new group takes its Name as Visualname and Import_Tag, starts
                            // unselected and is flagged for insertion.
                            EventGroupEntryMerged.Name = EventGroupEntryWorkspace.Name;
                            EventGroupEntryMerged.Reference = EventGroupEntryWorkspace.Reference;
                            EventGroupEntryMerged.Visualname = EventGroupEntryWorkspace.Name;
                            EventGroupEntryMerged.Description = EventGroupEntryWorkspace.Description;
                            EventGroupEntryMerged.Color_R = EventGroupEntryWorkspace.Color_R;
                            EventGroupEntryMerged.Color_G = EventGroupEntryWorkspace.Color_G;
                            EventGroupEntryMerged.Color_B = EventGroupEntryWorkspace.Color_B;
                            EventGroupEntryMerged.Import_Tag = EventGroupEntryWorkspace.Name;
                            EventGroupEntryMerged.IsSelected = false;
                            EventGroupEntryMerged.IsInsert = true;
                            param_EventGroups.EventGroupsMerged.Add(EventGroupEntryMerged.Reference, EventGroupEntryMerged);   //Add event group

                        }
                        else //Check if entry has been changed
                        {
                            bool isRef = true;

                            // A different Import_Tag between workspace and DB counts as a rename
                            // and is logged with the group label.
                            if (EventGroupEntryWorkspace.Import_Tag != EventGroupEntryDB.Import_Tag)
                            {
                                EventGroupEntryMerged.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Event group ", "Renamed from '" + EventGroupEntryDB.Import_Tag + "' to '" + EventGroupEntryWorkspace.Import_Tag + "'" });
                                EventGroupEntryMerged.IsUpdate = true;
                                isRef = false;
                            }

                            // The group stays unchanged only if R, G, B and Description all equal
                            // the DB values as well.
                            isRef = isRef & (EventGroupEntryWorkspace.Color_R == EventGroupEntryDB.Color_R);
                            isRef = isRef & (EventGroupEntryWorkspace.Color_G == EventGroupEntryDB.Color_G);
                            isRef = isRef & (EventGroupEntryWorkspace.Color_B == EventGroupEntryDB.Color_B);
                            isRef = isRef & (EventGroupEntryWorkspace.Description == EventGroupEntryDB.Description);

                            if (isRef)
                            {
                                // Unchanged groups copy every field from the DB entry.
                                EventGroupEntryMerged.ID = EventGroupEntryDB.ID;
                                EventGroupEntryMerged.Reference = EventGroupEntryDB.Reference;
                                EventGroupEntryMerged.Visualname = EventGroupEntryDB.Visualname;
                                EventGroupEntryMerged.Description = EventGroupEntryDB.Description;
                                EventGroupEntryMerged.Color_R = EventGroupEntryDB.Color_R;
                                EventGroupEntryMerged.Color_G = EventGroupEntryDB.Color_G;
                                EventGroupEntryMerged.Color_B = EventGroupEntryDB.Color_B;
                                EventGroupEntryMerged.Import_Tag = EventGroupEntryDB.Import_Tag;
                                EventGroupEntryMerged.IsSelected = isDBDataSelected;
                            }
                            else
                            {

                                // Changed groups keep the DB ID and Visualname and take the
                                // remaining fields from the workspace.
                                EventGroupEntryMerged.ID = EventGroupEntryDB.ID;
                                EventGroupEntryMerged.Reference = EventGroupEntryWorkspace.Reference;
                                EventGroupEntryMerged.Visualname = EventGroupEntryDB.Visualname;
                                EventGroupEntryMerged.Description = EventGroupEntryWorkspace.Description;
                                EventGroupEntryMerged.Color_R = EventGroupEntryWorkspace.Color_R;
                                EventGroupEntryMerged.Color_G = EventGroupEntryWorkspace.Color_G;
                                EventGroupEntryMerged.Color_B = EventGroupEntryWorkspace.Color_B;
                                EventGroupEntryMerged.Import_Tag = EventGroupEntryWorkspace.Import_Tag;
                                EventGroupEntryMerged.IsSelected = isDBDataSelected;
                                EventGroupEntryMerged.IsUpdate = true;
                            }

                            param_EventGroups.EventGroupsMerged.Add(EventGroupEntryMerged.Reference, EventGroupEntryMerged); //Update event group
                        }
                    }
                    #region Delete foreach
                    // Removes merged keys from both inputs, so EventGroupsDB keeps only groups the
                    // workspace no longer has.
                    foreach (KeyValuePair<string, EventGroupEntry> maschineEntries_kv_Merged in param_EventGroups.EventGroupsMerged)
                    {
                        param_EventGroups.EventGroupsDB.Remove(maschineEntries_kv_Merged.Key);
                        param_EventGroups.EventGroupsWorkspace.Remove(maschineEntries_kv_Merged.Key);
                    }
                    // Those remaining DB groups are appended as deleted, and the DB collection is
                    // then cleared.
                    if (param_EventGroups.EventGroupsDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, EventGroupEntry> maschineEntries_kv_DB in param_EventGroups.EventGroupsDB)
                        {
                            EventGroupEntry deletedmerged = maschineEntries_kv_DB.Value;
                            deletedmerged.IsDeleted = true;
                            deletedmerged.IsSelected = isDBDataSelected;
                            param_EventGroups.EventGroupsMerged.Add(deletedmerged.Reference, deletedmerged);
                        }
                        param_EventGroups.EventGroupsDB.Clear();
                    }
                    #endregion
                    return true;

                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR mergeEventGroups: " + ex.Message + " " + ex.Source + " " + ex.Data);
                    return false;
                }
            }
            /// <summary>
            /// Builds UsersMerged from the workspace and DB users with the same insert, update and
            /// delete scheme as the other merges. It records no renames: a difference in
            /// Description, Roles, Rights or Import_Tag simply makes the user an update.
            /// </summary>
            private bool mergeUsers()
            {
                try
                {
                    Parameter_Users param_Users = (Parameter_Users)parametersWizard[(int)WizardExportParameter.Users];
                    param_Users.UsersMerged.Clear();


                    foreach (KeyValuePair<string, UserEntry> maschineWorkspace_kv in param_Users.UsersWorkspace)
                    {
                        // TryGetValue replaces this instance through its out parameter.
                        UserEntry userEntryDB = new UserEntry();
                        UserEntry userEntryMerged = new UserEntry();
                        UserEntry userEntryWorkspace = maschineWorkspace_kv.Value;

                        if (!param_Users.UsersDB.TryGetValue(maschineWorkspace_kv.Key, out userEntryDB))   //Checking whether entry already exists
                        {
                            // A new user's Visualname is taken from its Reference rather than its
                            // Name.
                            userEntryMerged.Name = userEntryWorkspace.Name;
                            userEntryMerged.Reference = userEntryWorkspace.Reference;
                            userEntryMerged.Visualname = userEntryWorkspace.Reference;
                            userEntryMerged.Roles = userEntryWorkspace.Roles;
                            userEntryMerged.Rights = userEntryWorkspace.Rights;
                            userEntryMerged.Description = userEntryWorkspace.Description;
                            userEntryMerged.Import_Tag = userEntryWorkspace.Import_Tag;
                            userEntryMerged.IsSelected = false;
                            userEntryMerged.IsInsert = true;

                            param_Users.UsersMerged.Add(userEntryMerged.Reference, userEntryMerged);   //Add user

                        }
                        else //Check if entry has been changed
                        {
                            bool isRef = true;

                            // All four comparisons must hold for isRef to stay true; one
                            // difference, such as changed Rights, turns the entry into an update.
                            isRef = isRef & (userEntryWorkspace.Description == userEntryDB.Description );
                            isRef = isRef & (userEntryWorkspace.Roles == userEntryDB.Roles);
                            isRef = isRef & (userEntryWorkspace.Rights == userEntryDB.Rights);
                            isRef = isRef & (userEntryWorkspace.Import_Tag == userEntryDB.Import_Tag); 

                            if (isRef)
                            {
                                // An unchanged user is copied from the DB entry, ID included.
                                userEntryMerged.ID = userEntryDB.ID;
                                userEntryMerged.Reference = userEntryDB.Reference;
                                userEntryMerged.Visualname = userEntryDB.Visualname;
                                userEntryMerged.Description = userEntryDB.Description;
                                userEntryMerged.Roles = userEntryDB.Roles;
                                userEntryMerged.Rights = userEntryDB.Rights;
                                userEntryMerged.Import_Tag = userEntryDB.Import_Tag;
                                userEntryMerged.IsSelected = isDBDataSelected;
                            }
                            else
                            {

                                // A changed user keeps the DB ID and Visualname and takes the rest
                                // from the workspace, with IsUpdate set.
                                userEntryMerged.ID = userEntryDB.ID;
                                userEntryMerged.Reference = userEntryWorkspace.Reference;
                                userEntryMerged.Visualname = userEntryDB.Visualname;
                                userEntryMerged.Description = userEntryWorkspace.Description;
                                userEntryMerged.Rights = userEntryWorkspace.Rights;
                                userEntryMerged.Roles = userEntryWorkspace.Roles;
                                userEntryMerged.Import_Tag = userEntryWorkspace.Import_Tag;
                                userEntryMerged.IsSelected = isDBDataSelected;
                                userEntryMerged.IsUpdate = true;
                            }

                            param_Users.UsersMerged.Add(userEntryMerged.Reference, userEntryMerged); //Update user
                        }
                    }
                    #region Delete foreach
                    // Removing merged keys from both sides leaves in UsersDB only users missing
                    // from the workspace.
                    foreach (KeyValuePair<string, UserEntry> maschineEntries_kv_Merged in param_Users.UsersMerged)
                    {
                        param_Users.UsersDB.Remove(maschineEntries_kv_Merged.Key);
                        param_Users.UsersWorkspace.Remove(maschineEntries_kv_Merged.Key);
                    }
                    // Each remaining DB user is added to UsersMerged as deleted, then UsersDB is
                    // emptied.
                    if (param_Users.UsersDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, UserEntry> maschineEntries_kv_DB in param_Users.UsersDB)
                        {
                            UserEntry deletedmerged = maschineEntries_kv_DB.Value;
                            deletedmerged.IsDeleted = true;
                            deletedmerged.IsSelected = isDBDataSelected;
                            param_Users.UsersMerged.Add(deletedmerged.Reference, deletedmerged);
                        }
                        param_Users.UsersDB.Clear();
                    }
                    #endregion
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR mergeUsers: " + ex.Message + " " + ex.Source + " " + ex.Data);
                    return false;
                }
            }
            /// <summary>
            /// Builds ProjectsMerged keyed by Import_Tag rather than Reference. Each project's
            /// equipment shifts are merged through mergeEquipmentShift. Server and Standby are
            /// taken from the workspace only when the workspace project has IsNetworkActive. Unlike
            /// the other merges, DB projects without a workspace counterpart are not added as
            /// deleted; they are discarded when ProjectsDB is cleared.
            /// </summary>
            private bool mergeProjects()
            {
                try
                {
                    Parameter_Projects param_Projects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    param_Projects.ProjectsMerged.Clear();

                    foreach (KeyValuePair<string, ProjectEntry> projectKeyValue_Workspace in param_Projects.ProjectsWorkspace)
                    {
                        // TryGetValue assigns this variable through its out parameter, so the new
                        // instance is replaced either way.
                        ProjectEntry projectEntryDB = new ProjectEntry();
                        ProjectEntry projectEntryMerged = new ProjectEntry();
                        ProjectEntry projectEntryWorkspace = projectKeyValue_Workspace.Value;

                        if (!param_Projects.ProjectsDB.TryGetValue(projectKeyValue_Workspace.Key, out projectEntryDB))   //Checking whether entry already exists
                        {
                            // A new project takes its Reference as Visualname and copies Server
                            // and Standby from the workspace without looking at IsNetworkActive.
                            projectEntryMerged.Reference = projectEntryWorkspace.Reference;
                            projectEntryMerged.Visualname = projectEntryWorkspace.Reference;
                            projectEntryMerged.Server = projectEntryWorkspace.Server;
                            projectEntryMerged.Standby = projectEntryWorkspace.Standby;
                            projectEntryMerged.Description = projectEntryWorkspace.Description;
                            projectEntryMerged.Import_Tag = projectEntryWorkspace.Import_Tag;
                            projectEntryMerged.IsSelected = false;
                            projectEntryMerged.IsInsert = true;
                            // After a failed lookup the out value is null. An empty ProjectEntry
                            // is put in its place so that its EquipmentShiftCollection field can
                            // be passed by ref without a NullReferenceException.
                            if (projectEntryDB == null)
                            {
                                projectEntryDB = new ProjectEntry();
                            }
                            // For a new project the shift merge runs against the placeholder's
                            // collection, so the shifts are merged with no DB entries to compare
                            // against.
                            mergeEquipmentShift(ref projectEntryMerged.EquipmentShiftCollection, ref projectEntryDB.EquipmentShiftCollection, ref projectEntryWorkspace.EquipmentShiftCollection);
                            // Projects are keyed by Import_Tag here. A second workspace project
                            // with the same Import_Tag makes Add throw, and the method returns
                            // false.
                            param_Projects.ProjectsMerged.Add(projectEntryMerged.Import_Tag, projectEntryMerged);   //Add project

                        }
                        else //Check if entry has been changed
                        {
                            bool isRef = true;

                            // A changed Reference counts as a rename of the project and is logged
                            // with the DB value first.
                            if (projectEntryWorkspace.Reference != projectEntryDB.Reference)
                            {
                                projectEntryMerged.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Project ", "Renamed from '" + projectEntryDB.Reference + "' to '" + projectEntryWorkspace.Reference + "'" });
                                projectEntryMerged.IsUpdate = true;
                                isRef = false;
                            }

                            // Server and Standby do not affect isRef. They come from the workspace
                            // only for a network-active project; otherwise the DB values are kept.
                            if (projectEntryWorkspace.IsNetworkActive)
                            {
                                projectEntryMerged.Server = projectEntryWorkspace.Server;
                                projectEntryMerged.Standby = projectEntryWorkspace.Standby;
                            }
                            else
                            {
                                projectEntryMerged.Server = projectEntryDB.Server;
                                projectEntryMerged.Standby = projectEntryDB.Standby;
                            }

                            // Besides the Reference, the project counts as changed if its
                            // Description differs or its set of equipment shift keys differs.
                            isRef = isRef & (projectEntryWorkspace.Description == projectEntryDB.Description);

                            // Shift sets are compared by count, then by checking each workspace
                            // key in the DB. For example, workspace {A, B} against DB {A, C} has
                            // equal counts, but B is missing, so isRef becomes false.
                            if(projectEntryWorkspace.EquipmentShiftCollection.Count != projectEntryDB.EquipmentShiftCollection.Count)
                                isRef = false;
                            else 
                            foreach (KeyValuePair<string,EquipmentShiftEntry> equipmentShiftKeyValue_Workspace in projectEntryWorkspace.EquipmentShiftCollection)
                            {
                                // The break stops at the first workspace shift key the DB lacks,
                                // since one mismatch already marks the project as changed.
                                if (!projectEntryDB.EquipmentShiftCollection.ContainsKey(equipmentShiftKeyValue_Workspace.Key))
                                {
                                    isRef = false;
                                    break;
                                }
                            }

                            if (isRef)
                            {
                                // An unchanged project keeps the DB values and explicitly clears
                                // IsUpdate. The Server and Standby chosen above still apply.
                                projectEntryMerged.ID = projectEntryDB.ID;
                                projectEntryMerged.Reference = projectEntryDB.Reference;
                                projectEntryMerged.Visualname = projectEntryDB.Visualname;
                                projectEntryMerged.Description = projectEntryDB.Description;
                                projectEntryMerged.Import_Tag = projectEntryDB.Import_Tag;
                                projectEntryMerged.IsSelected = isDBDataSelected;
                                projectEntryMerged.IsUpdate = false;
                            }
                            else
                            {

                                // A changed project keeps the DB ID and Visualname so it updates
                                // the stored row. Reference, Description and Import_Tag come from
                                // the workspace.
                                projectEntryMerged.ID = projectEntryDB.ID;
                                projectEntryMerged.Reference = projectEntryWorkspace.Reference;
                                projectEntryMerged.Visualname = projectEntryDB.Visualname;
                                projectEntryMerged.Description = projectEntryWorkspace.Description;
                                projectEntryMerged.Import_Tag = projectEntryWorkspace.Import_Tag;
                                projectEntryMerged.IsSelected = isDBDataSelected;
                                projectEntryMerged.IsUpdate = true;
                            }
                            // Shifts are merged for existing projects too, whether or not the
                            // project itself changed.
                            mergeEquipmentShift(ref projectEntryMerged.EquipmentShiftCollection, ref projectEntryDB.EquipmentShiftCollection, ref  projectEntryWorkspace.EquipmentShiftCollection);

                            param_Projects.ProjectsMerged.Add(projectEntryMerged.Import_Tag, projectEntryMerged); //Update project
                        }
                    }
                    #region Delete foreach
                    // Only ProjectsDB is pruned here; unlike the other merges, ProjectsWorkspace
                    // keeps all its entries.
                    foreach (KeyValuePair<string, ProjectEntry> projectkvMerged in param_Projects.ProjectsMerged)
                    {
                        param_Projects.ProjectsDB.Remove(projectkvMerged.Key);
                    }
                    // DB projects that match no merged Import_Tag are dropped without being added
                    // to ProjectsMerged, so deletions of projects do not appear in the merged
                    // result.
                    if (param_Projects.ProjectsDB.Count > 0)
                    {
                        param_Projects.ProjectsDB.Clear();
                    }
                    #endregion
                    return true;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR mergeProjects: " + ex.Message + " " + ex.Source + " " + ex.Data);
                    return false;
                }
            }
            #endregion
        }
        #endregion
    }
}
