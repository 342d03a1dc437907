/*
 * Carries changes and removals from the export wizard's merged entry dictionaries into the meta
 * database, and logs each entry's outcome as a line in a list box. Each routine takes its
 * parameter block from parametersWizard, calls sqlCollector for each entry flagged for update or
 * deletion, and adds the outcome to shared update, remove and error counters. Most routines then
 * drop the handled entries from their dictionary. Routines touching projects, variables or
 * archives also record the affected project in listOfChangedProjects. The SQL collector builds the
 * connection string that its connection, reader and transactional command helpers all open with.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System;
using System.Linq;

namespace WorkspaceAddin
{
    /// <summary>
    /// Dialogue for filling meta database.
    /// </summary>
    public partial class Wizard_Analyzer_Export : Form
    {
        #region Exportmanager
        /// <summary>
        /// Manager to fill and modify meta database. There are routines to adding, modifing and removing.
        /// </summary>
        private partial class ExportManager
        {
            #region PublicMethods
            /// <summary>
            /// Update meta database routine for users.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool updateUsers(ref ListBox LsbFinish)
            {
                //UPDATE USER
                try
                {                   
                    // The caller passes the list box in, and every routine here writes only to it.
                    // A header line and a separator open this section of the log.
                    LsbFinish.Items.Add("   Update users...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // The parameter block is looked up by the enum value used as an index into
                    // parametersWizard. The cast must match the type stored in that slot, or the
                    // InvalidCastException ends in the catch below.
                    Parameter_Users prmUser = (Parameter_Users)parametersWizard[(int)WizardExportParameter.Users];
                    // Keys are gathered here and removed only after the loop, because removing
                    // from a Dictionary while enumerating it throws InvalidOperationException.
                    List<string> removeFromList = new List<string>();

                    foreach (var useritem in prmUser.UsersMerged)
                    {
                        // Only entries that are both flagged for update and selected in the wizard
                        // are written. All other entries are neither written nor removed, so they
                        // stay in UsersMerged.
                        if ((useritem.Value.IsUpdate) && (useritem.Value.IsSelected))
                        {
                            // A false result counts as one error, but the loop goes on with the
                            // next user. Only an exception aborts the whole routine.
                            if (sqlCollector.UpdateUser(useritem.Value))
                            {                              
                                LsbFinish.Items.Add("       Update: '" + useritem.Value.Visualname + "' successful!");
                                countUpdates++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Update: '" + useritem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // The key is queued whether the update succeeded or failed, so a
                            // failed user leaves UsersMerged just like a successful one.
                            removeFromList.Add(useritem.Key);                          

                            // Scrolling to the newest line and calling Update repaints the list
                            // box at once, rather than waiting for the message loop, so progress
                            // shows while the loop is still running.
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    // An empty queue means no user qualified. That is still a success, and the
                    // routine returns true.
                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No updates.");
                    }

                    foreach (string removentry in removeFromList)
                    {
                        prmUser.UsersMerged.Remove(removentry);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Debug.Print only writes in builds with DEBUG defined. Any exception adds a
                    // single error and returns false. Users written before it stay in the
                    // database, and since the removal loop is skipped, every user stays in
                    // UsersMerged.
                    Debug.Print("ERROR updateUsers: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// Update meta database routine for projects.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool updateProjects(ref ListBox LsbFinish)
            {
                //UPDATE PROJECT
                try
                {
                    LsbFinish.Items.Add("   Update projects...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // Only the project block is needed here. Shifts come from each project entry's
                    // own EquipmentShiftCollection.
                    Parameter_Projects prmProject = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    List<string> removeFromList = new List<string>();

                    foreach (var projectitem in prmProject.ProjectsMerged)
                    {
                        // The filter is the same as for users: selected entries flagged for
                        // update.
                        if ((projectitem.Value.IsUpdate) && (projectitem.Value.IsSelected))
                        {
                            if (sqlCollector.UpdateProject(projectitem.Value))
                            {
                                // Here the project's Import_Tag, not its GUID, goes into
                                // listOfChangedProjects, and only once per tag.
                                if (!listOfChangedProjects.Contains(projectitem.Value.Import_Tag))
                                {
                                    listOfChangedProjects.Add(projectitem.Value.Import_Tag);
                                }                                 
                                LsbFinish.Items.Add("       Update: '" + projectitem.Value.Visualname + "' successful!");
                                countUpdates++;

                                //Wenn Projekt Update erfolgreich, dann Esh auch löschen und neu setzen
                                int result;
                                // Shifts are rewritten only after a successful project update:
                                // every shift stored under the project's ID is deleted, then each
                                // shift in the collection is inserted again. If the delete fails,
                                // no insert is tried, so the stored shifts stay as they were.
                                if (!sqlCollector.DeleteAllEquipmentShiftsFromProjectGUID(projectitem.Value.ID))
                                {
                                    LsbFinish.Items.Add("           Delete shifts: ERROR!");
                                    countErrors++;
                                }
                                else
                                {
                                    // Each shift that is inserted adds to countUpdates on top of
                                    // the project itself. For example, a project with three shifts
                                    // that all insert adds 4.
                                    foreach (var equipmentshiftitem in projectitem.Value.EquipmentShiftCollection.Values)
                                    {
                                        result = sqlCollector.InsertEquipmentShift(equipmentshiftitem);
                                        // InsertEquipmentShift reports by code: 1 counts an
                                        // update, -1 and -2 count errors, -3 logs the missing
                                        // equipment without counting an error, and -4 is silent.
                                        // Any other code is ignored and neither logs nor counts.
                                        switch (result)
                                        {
                                            case 1:
                                                LsbFinish.Items.Add("           Update shift: '" + equipmentshiftitem.Shift + "' successful!");
                                                countUpdates++;
                                                break;
                                            case -2:
                                                LsbFinish.Items.Add("           Delete shift: '" + equipmentshiftitem.Shift + "'");
                                                countErrors++;
                                                break;
                                            case -3:
                                                LsbFinish.Items.Add("           Update shift: Couldn't insert '" + equipmentshiftitem.Shift + "'. Equipment not exist in zenon meta database.");
                                                break;
                                            case -1:
                                                LsbFinish.Items.Add("           Update shift: '" + equipmentshiftitem.Shift + "' ERROR!");
                                                countErrors++;
                                                break;
                                            case -4:
                                                //No shift to acitvated
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A failed project update skips its shifts entirely and counts one
                                // error.
                                LsbFinish.Items.Add("       Update: '" + projectitem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // Here the queued keys only decide, below, whether the "No updates."
                            // line is logged.
                            removeFromList.Add(projectitem.Key);                            

                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        // No project qualified; the routine still returns true.
                        LsbFinish.Items.Add("       No updates.");
                    }

                    return true;
                }
                catch(Exception ex)
                {
                    // Any exception adds one error and returns false. Lines logged and database
                    // writes made before it remain.
                    Debug.Print("ERROR updateProject: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// Update meta database routine for variables.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool updateVariables(ref ListBox LsbFinish)
            {
                //UPDATE VARIABLES
                try
                {
                    LsbFinish.Items.Add("   Update variables...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // Variables are updated one by one, in the dictionary's enumeration order.
                    Parameter_Variables prmVariable = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];
                    List<string> removeFromList = new List<string>();

                    // msg is reused for every variable and cleared before each call.
                    // UpdateVariable fills it with the lines to log, whether it succeeds or fails.
                    List<string> msg = new List<string>();
                    // UpdateVariable sets isequipmentmove through ref. A successful call that
                    // reports an equipment move logs its messages but adds nothing to
                    // countUpdates. The flag is then set back to false before the next variable.
                    bool isequipmentmove = false;
                    foreach (var variableitem in prmVariable.VariablesMerged)
                    {
                        if ((variableitem.Value.IsUpdate) && (variableitem.Value.IsSelected))
                        {
                            msg.Clear();
                            // Unlike users and projects, the log text for each variable comes
                            // entirely from the collector's messages, not from a fixed line here.
                            if (sqlCollector.UpdateVariable(variableitem.Value, ref msg, ref isequipmentmove))
                            {
                                // ProjectGuid is recorded in its default string form, once.
                                // Guid.Empty is left out, so a variable without a project marks no
                                // project as changed.
                                if (!listOfChangedProjects.Contains(variableitem.Value.ProjectGuid.ToString()) && variableitem.Value.ProjectGuid != System.Guid.Empty)
                                {
                                    listOfChangedProjects.Add(variableitem.Value.ProjectGuid.ToString());
                                } 
                                foreach (var em in msg)
                                {
                                    LsbFinish.Items.Add(em);
                                }
                                if (!isequipmentmove)
                                {
                                    countUpdates++;
                                }
                                isequipmentmove = false;
                            }
                            else
                            {
                                foreach (var em in msg)
                                {
                                    LsbFinish.Items.Add(em);
                                }                             
                                // A failure counts one error, however many message lines were
                                // logged for it.
                                countErrors++;
                            }

                            // Queued on success and on failure alike, so each handled variable
                            // leaves VariablesMerged after the loop.
                            removeFromList.Add(variableitem.Key);
                            
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if(removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No updates.");
                    }

                    // Removal happens outside the enumeration above, so the dictionary is not
                    // changed while it is being walked.
                    foreach (string removentry in removeFromList)
                    {
                        prmVariable.VariablesMerged.Remove(removentry);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception skips the removal loop, so every variable, including those
                    // already written, stays in VariablesMerged.
                    Debug.Print("ERROR updateVariables: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }
          
            /// <summary>
            /// Update meta database routine for archives (historian).
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool updateArchives(ref ListBox LsbFinish)
            {
                //UPDATE ARCHIVES
                try
                {
                    // Archives are handled in the dictionary's enumeration order, one update call
                    // per qualifying archive.
                    LsbFinish.Items.Add("   Update historian into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");                     
                    
                    // Both blocks are needed, because an archive is only updated when its project
                    // is selected as well.
                    Parameter_Archives prmArchives = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];
                    Parameter_Projects prmProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    List<string> removeFromList = new List<string>();

                    foreach (var archiveitem in prmArchives.ArchivesMerged)
                    {
                        //Update all archive but only if project is selected.
                        Dictionary<string, ProjectEntry> filteredProjectList = prmProjects.ProjectsMerged.Where(a => a.Value.IsSelected).ToDictionary(k => k.Key, v => v.Value);
                        // filteredProjectList is built for each archive from the projects marked
                        // IsSelected. An archive qualifies only if its ProjectGuid, in default
                        // string form, is one of those keys. An archive of an unselected project
                        // is neither written nor removed, so it stays in ArchivesMerged.
                        if ((archiveitem.Value.IsUpdate) && (archiveitem.Value.IsSelected) && (filteredProjectList.ContainsKey(archiveitem.Value.ProjectGuid.ToString())))
                        {
                            // A fresh list per archive collects the lines UpdateArchive wants
                            // logged.
                            List<string> msg = new List<string>();
                            // Only when the archive row itself updates are its variable links
                            // touched.
                            if (sqlCollector.UpdateArchive(archiveitem.Value, ref msg))
                            {
                                if (!listOfChangedProjects.Contains(archiveitem.Value.ProjectGuid.ToString()) && archiveitem.Value.ProjectGuid != System.Guid.Empty)
                                {
                                    listOfChangedProjects.Add(archiveitem.Value.ProjectGuid.ToString());
                                } 
                                foreach (var em in msg)
                                {
                                    LsbFinish.Items.Add(em);
                                }
                                // One update is counted for the archive itself, before its linked
                                // variables are handled.
                                countUpdates++;

                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();

                                //internen Archive prüfen und auch updaten
                                if (archiveitem.Value.VariableArchiveCollection.Count != 0)
                                {
                                    // Links are rewritten only when the archive carries variables.
                                    // The existing links are read before being deleted, as strings
                                    // of the form Variable_ID;Commpression;Import_Tag, so
                                    // reinserted links that already existed can be told apart from
                                    // new ones.
                                    List<string> dbvarcol = new List<string>();
                                    dbvarcol = sqlCollector.GetVariableLinkedToArchive(archiveitem.Value.ID.ToString());
                                    //Alle Archive löschen und dann neue Einträge anlegen
                                    sqlCollector.DeleteVariableArchive(archiveitem.Value.ID);
                                    // All links of the archive are deleted first, then each
                                    // variable is looked up and inserted again. A failed lookup or
                                    // insert leaves that link absent, because the earlier delete
                                    // stays in effect.
                                    foreach (var variableitem in archiveitem.Value.VariableArchiveCollection)
                                    {
                                        // The variable is identified by ProjectGuid and VarPvID
                                        // joined with an underscore, and the archive by its
                                        // Import_Tag. For example, GUID g and VarPvID 17 give
                                        // "g_17". The item itself is passed too, and case 0 then
                                        // reads its Archive_ID and Variable_ID.
                                        int result = sqlCollector.GetArchiveIDandVariableID(variableitem.Value.ProjectGuid + "_" + variableitem.Value.VarPvID, archiveitem.Value.Import_Tag, variableitem.Value);
                                        switch (result)
                                        {
                                            case 0:
                                                if (sqlCollector.InsertVariableArchivTable(variableitem.Value.Archive_ID, variableitem.Value.Variable_ID, variableitem.Value.Commpression, variableitem.Value.Import_Tag))
                                                {
                                                    // Only a link missing from the earlier list is
                                                    // logged and counted. For example, with Variable_ID
                                                    // 42, Commpression 1 and Import_Tag "t", finding
                                                    // "42;1;t" in the list means an unchanged link,
                                                    // which is reinserted silently.
                                                    if (!dbvarcol.Contains(variableitem.Value.Variable_ID + ";" + variableitem.Value.Commpression + ";" + variableitem.Value.Import_Tag))
                                                    {
                                                        LsbFinish.Items.Add("           Update linked variable: '" + variableitem.Value.Reference + "' successful!");
                                                        countUpdates++;
                                                    }                                           
                                                }
                                                else
                                                {
                                                    // A failed insert counts one error and goes on with
                                                    // the next variable of the same archive.
                                                    LsbFinish.Items.Add("           Update linked variable: '" + variableitem.Value.Reference + "'to Table 'VARIABLEARCHIV' ERROR!");
                                                    countErrors++;
                                                }
                                                break;

                                            // Code 1 is logged without counting an error. Code 2
                                            // and any unlisted code each count one.
                                            case 1:
                                                LsbFinish.Items.Add("           Update linked variable: Variable from historian deleted or not exist in zenon Analyzer metadata database!");
                                                break;

                                            case 2:
                                                LsbFinish.Items.Add("           Update linked variable: Historian '" + archiveitem.Value.Reference + "' not found! ERROR!");
                                                countErrors++;
                                                break;

                                            default:
                                                LsbFinish.Items.Add("           Update linked variable: '" + variableitem.Value.Reference + "' ERROR!");
                                                countErrors++;
                                                break;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // If UpdateArchive fails, its messages are logged and one error is
                                // counted, and the link rewrite is skipped.
                                foreach (var em in msg)
                                {
                                    LsbFinish.Items.Add(em);
                                }
                                countErrors++;
                            }                            
                            // The key is queued on both success and failure of UpdateArchive.
                            removeFromList.Add(archiveitem.Key);
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No updates.");
                    }
                    else
                    {
                        // Removal runs after the enumeration, so ArchivesMerged is not modified
                        // while being walked.
                        foreach (string removentry in removeFromList)
                        {
                            prmArchives.ArchivesMerged.Remove(removentry);
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception leaves every archive in ArchivesMerged, including those already
                    // written.
                    Debug.Print("ERROR updateArchives: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for equipment.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteEquipments(ref ListBox LsbFinish)
            {
                //DELETE EQUIPMENTS
                try
                {
                    LsbFinish.Items.Add("   Delete equipments...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // Only the equipment block is read; deletion does not look at project
                    // selection.
                    Parameter_Equipments prmEquipment = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];
                    List<string> removeFromList = new List<string>();

                    // Deletion runs level by level, from the deepest nesting level found among
                    // entries marked IsDeleted down to 0. For example, deleted entries at levels
                    // 0, 2 and 1 are handled in the order 2, 1, 0, so deeper entries go before
                    // shallower ones.
                    int maxLevel = 0;
                    foreach (var equipmentitem in prmEquipment.EquipmentsMerged.Values)
                    {
                        // Starting at 0 means that when nothing is marked deleted, the loop below
                        // still makes one pass for level 0 and finds nothing.
                        if (equipmentitem.IsDeleted && (maxLevel < equipmentitem.NestingLevel))
                            maxLevel = equipmentitem.NestingLevel;
                    }

                    for (int i = maxLevel; i >= 0; i--)
                    {
                        // Each pass walks the whole dictionary again and keeps only entries of the
                        // current level. Removals wait until all passes are done, so the
                        // dictionary never changes during enumeration.
                        foreach (var equipmentitem in prmEquipment.EquipmentsMerged)
                        {
                            // Deletion checks only IsDeleted and the level, not IsSelected, so
                            // every flagged entry is deleted.
                            if ((equipmentitem.Value.IsDeleted) && (equipmentitem.Value.NestingLevel == i))
                            {
                                // countRemoves counts successful deletes and countErrors failed
                                // ones. Each entry adds to exactly one of them.
                                if (sqlCollector.DeleteEquipment(equipmentitem.Value))
                                {
                                    LsbFinish.Items.Add("       Delete: '" + equipmentitem.Value.Visualname + "' successful!");
                                    countRemoves++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Delete: '" + equipmentitem.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }

                                // Queued whether or not the delete worked, so a failed equipment
                                // is not tried again by a later call.
                                removeFromList.Add(equipmentitem.Key);
                            
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }                        
                    }

                    // The else branch only skips an empty removal loop; the outcome is the same
                    // either way.
                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No deletes.");
                    }
                    else
                    {
                        foreach (string removeentry in removeFromList)
                        {
                            prmEquipment.EquipmentsMerged.Remove(removeentry);
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception ends all remaining levels, and no equipment is removed from
                    // EquipmentsMerged.
                    Debug.Print("ERROR deleteEquipments: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for event classes.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteEventClasses(ref ListBox LsbFinish)
            {
                //DELETE EVENT CLASSES
                try
                {
                    LsbFinish.Items.Add("   Delete event classes...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // Event classes have no nesting, so a single pass in dictionary order is
                    // enough.
                    Parameter_EventClasses prmEventClass = (Parameter_EventClasses)parametersWizard[(int)WizardExportParameter.EventClasses];
                    List<string> removeFromList = new List<string>();

                    foreach (var eventitem in prmEventClass.EventClassesMerged)
                    {
                        // Every entry flagged IsDeleted is deleted. No selection or project check
                        // applies.
                        if (eventitem.Value.IsDeleted)
                        {
                            if (sqlCollector.DeleteEventClass(eventitem.Value))
                            {
                                LsbFinish.Items.Add("       Delete: '" + eventitem.Value.Visualname + "' successful!");
                                countRemoves++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Delete: '" + eventitem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // Deferred removal again keeps the dictionary unchanged while it is
                            // being enumerated.
                            removeFromList.Add(eventitem.Key);
                            
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No deletes.");
                    }
                    else
                    {
                        // Handled event classes leave EventClassesMerged, so the same set is not
                        // deleted twice.
                        foreach (string removeentry in removeFromList)
                        {
                            prmEventClass.EventClassesMerged.Remove(removeentry);
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception returns false, and the removal loop is skipped.
                    Debug.Print("ERROR deleteEventClasses: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for event groups.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteEventGroups(ref ListBox LsbFinish)
            {
                //DELETE EVENT GROUPS
                try
                {
                    LsbFinish.Items.Add("   Delete event groups...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    Parameter_EventGroups prmEventGroup = (Parameter_EventGroups)parametersWizard[(int)WizardExportParameter.EventGroups];
                    List<string> removeFromList = new List<string>();

                    // Same single-pass pattern as for event classes, on EventGroupsMerged.
                    foreach (var eventitem in prmEventGroup.EventGroupsMerged)
                    {
                        if (eventitem.Value.IsDeleted)
                        {
                            // A false result logs an error line and the loop continues with the
                            // next group.
                            if (sqlCollector.DeleteEventGroup(eventitem.Value))
                            {
                                LsbFinish.Items.Add("       Delete: '" + eventitem.Value.Visualname + "' successful!");
                                countRemoves++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Delete: '" + eventitem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // Each flagged group is queued once, after its delete was tried.
                            removeFromList.Add(eventitem.Key);
                            
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No deletes.");
                    }
                    else
                    {
                        foreach (string removeentry in removeFromList)
                        {
                            prmEventGroup.EventGroupsMerged.Remove(removeentry);
                        }
                    }
                    
                    return true;
                }
                catch (Exception ex)
                {
                    // Groups deleted before an exception stay in EventGroupsMerged.
                    Debug.Print("ERROR deleteEventGroups: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for users.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteUsers(ref ListBox LsbFinish)
            {
                //DELETE USERS
                try
                {
                    // Users flagged IsDeleted are deleted regardless of IsSelected. This differs
                    // from updateUsers, which also needs IsSelected.
                    LsbFinish.Items.Add("   Delete event Users...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    Parameter_Users prmUser = (Parameter_Users)parametersWizard[(int)WizardExportParameter.Users];
                    List<string> removeFromList = new List<string>();

                    foreach (var useritem in prmUser.UsersMerged)
                    {
                        if (useritem.Value.IsDeleted)
                        {
                            // The success or failure of each delete goes to countRemoves or
                            // countErrors respectively.
                            if (sqlCollector.DeleteUser(useritem.Value))
                            {
                                LsbFinish.Items.Add("       Delete: '" + useritem.Value.Visualname + "' successful!");
                                countRemoves++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Delete: '" + useritem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // Queued so the user leaves UsersMerged after the loop, whatever the
                            // outcome.
                            removeFromList.Add(useritem.Key);
                            
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No deletes.");
                    }
                    else
                    {
                        foreach (string removeentry in removeFromList)
                        {
                            prmUser.UsersMerged.Remove(removeentry);
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // On an exception no user is removed from UsersMerged.
                    Debug.Print("ERROR deleteUsers: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for variables.
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteVariables(ref ListBox LsbFinish)
            {
                //DELETE VARIABLES
                try
                {
                    LsbFinish.Items.Add("   Delete variables...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    // The project block is used only to check that a variable's project exists
                    // among the merged projects.
                    Parameter_Variables prmVariable = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];
                    Parameter_Projects prmProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    List<string> removeFromList = new List<string>();

                    foreach (var variableitem in prmVariable.VariablesMerged)
                    {  
                        // The project part is the Import_Tag up to its first underscore; for
                        // example, "p1_var" gives "p1", and a tag without an underscore is used
                        // whole. A variable is deleted only if that part is a key of
                        // ProjectsMerged, selected or not. A null Import_Tag throws and ends the
                        // routine through the catch.
                        string projectPart = variableitem.Value.Import_Tag.Split('_').First();
                        if (variableitem.Value.IsDeleted && prmProjects.ProjectsMerged.ContainsKey(projectPart))
                        {
                            // A successful delete marks the variable's project as changed, unless
                            // its GUID is empty.
                            if (sqlCollector.DeleteVariable(variableitem.Value))
                            {
                                if (!listOfChangedProjects.Contains(variableitem.Value.ProjectGuid.ToString()) && variableitem.Value.ProjectGuid != System.Guid.Empty)
                                {
                                    listOfChangedProjects.Add(variableitem.Value.ProjectGuid.ToString());
                                }  
                                LsbFinish.Items.Add("       Delete: '" + variableitem.Value.Visualname + "' successful!");
                                countRemoves++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Delete: '" + variableitem.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }

                            // Flagged variables whose project part is not a key are never queued,
                            // so they stay in VariablesMerged.
                            removeFromList.Add(variableitem.Key);
                            
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    if (removeFromList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No variable to delete.");
                    }
                    
                    // Runs even for an empty list; removal is deferred to after the enumeration.
                    foreach (string removeentry in removeFromList)
                    {
                        prmVariable.VariablesMerged.Remove(removeentry);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception leaves all variables in VariablesMerged and adds a single
                    // error.
                    Debug.Print("ERROR deleteVariables: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
            }

            /// <summary>
            /// delete meta database routine for archives (historian).
            /// </summary>
            /// <param name="LsbFinish">ListBox view where the SQLTransaction and some messages are listed.</param>
            /// <returns>Returns true if successful, false if exception.</returns>
            private bool deleteArchives(ref ListBox LsbFinish)
            {
                //DELETE ARCHIVES
                List<string> removeFromList = new List<string>();
                // Running total of archives handled over all depth passes, needed because
                // removeFromList is cleared after each pass.
                int countRemoveEntries = 0;

                try
                {
                    LsbFinish.Items.Add("   Delete historian into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");                              

                    // Both blocks are read: archives to delete, and projects to test selection
                    // against.
                    Parameter_Archives prmArchives = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];
                    Parameter_Projects prmProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];

                    int maxDepth = 0;
                    foreach (var archiveitem in prmArchives.ArchivesMerged)
                    {
                        string projectPart = archiveitem.Value.Import_Tag.Split('_').First();
                        // The deepest FollowArchiveDepth is taken from every archive marked
                        // IsDeleted, regardless of project. For example, depths 1 and 0 give two
                        // passes, 1 then 0.
                        if ((archiveitem.Value.FollowArchiveDepth > maxDepth) && (archiveitem.Value.IsDeleted))
                        {
                            maxDepth = archiveitem.Value.FollowArchiveDepth;
                        }
                    }
                    
                    // Built once from the projects marked IsSelected. The key compared is the
                    // Import_Tag part before the first underscore, not ProjectGuid as in
                    // updateArchives.
                    Dictionary<string, ProjectEntry> filteredProjectList = prmProjects.ProjectsMerged.Where(a => a.Value.IsSelected).ToDictionary(k => k.Key, v => v.Value);

                    for (int i = maxDepth; i >= 0; i--)
                    {
                        foreach (var archiveitem in prmArchives.ArchivesMerged)
                        {
                            // The same split as in deleteVariables; for example, "p1_arch" gives
                            // "p1".
                            string projectPart = archiveitem.Value.Import_Tag.Split('_').First();
                            //Delete all historian but only if project is selected
                            if ((archiveitem.Value.IsDeleted) && (archiveitem.Value.FollowArchiveDepth == i) && (filteredProjectList.ContainsKey(projectPart)))
                            {
                                if (sqlCollector.DeleteArchive(archiveitem.Value))
                                {
                                    // The project is recorded by its ProjectGuid string, once, and
                                    // never for Guid.Empty.
                                    if (!listOfChangedProjects.Contains(archiveitem.Value.ProjectGuid.ToString()) && archiveitem.Value.ProjectGuid != System.Guid.Empty)
                                    {
                                        listOfChangedProjects.Add(archiveitem.Value.ProjectGuid.ToString());
                                    } 
                                    LsbFinish.Items.Add("       Delete historian: '" + archiveitem.Value.Visualname + "' successful!");
                                    countRemoves++;

                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Delete historian: '" + archiveitem.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }

                                // Queued on success or failure, so each handled archive leaves the
                                // dictionary after this pass.
                                removeFromList.Add(archiveitem.Key);

                            }
                        }

                        // Handled archives leave ArchivesMerged after each depth pass rather than
                        // at the end. This happens outside the enumeration, so later passes scan
                        // fewer entries.
                        foreach (string removeentry in removeFromList)
                        {
                            prmArchives.ArchivesMerged.Remove(removeentry);
                        }
                        countRemoveEntries += removeFromList.Count;
                        removeFromList.Clear();

                    }

                    // Only when no pass handled any archive is the "nothing to delete" line
                    // logged.
                    if (countRemoveEntries == 0)
                    {
                        LsbFinish.Items.Add("       No historian to delete.");
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Archives removed in earlier passes stay removed; the current pass's queue is
                    // dropped by the finally block without removal.
                    Debug.Print("ERROR deleteArchives: " + ex.Message + " " + ex.Source);
                    countErrors++;
                    return false;
                }
                finally
                {
                    // Runs on success and on exception, emptying the local queue before it is
                    // released.
                    removeFromList.Clear();
                    removeFromList = null;
                }
            }
            #endregion

            #region HelpMethods
            /// <summary>
            /// Delegate types: one takes a line of text, the other a progress value.
            /// </summary>
            public delegate void InvokeDeleagelbbFinish(string text);
            public delegate void InvokeDelegatepgbFinish(int progressValue);
            #endregion
        }
        #endregion

        #region Datacollector
        /// <summary>
        /// Abstract classes for collectin information about users, eventclasses, eventgroups, projects, equipment, variables and archives. 
        /// </summary>
        public abstract class DataCollector
        {
            /// <summary>
            /// Each getter returns one kind of entry keyed by string; a concrete collector decides
            /// where the entries come from.
            /// </summary>
            public abstract Dictionary<string, UserEntry> GetUserEntries();
            public abstract Dictionary<string, EventClassEntry> GetEventClassEntries();
            public abstract Dictionary<string, EventGroupEntry> GetEventGroupEntries();
            public abstract Dictionary<string, ProjectEntry> GetProjectEntries();
            public abstract Dictionary<string, EquipmentEntry> GetEquipmentEntries();
            public abstract Dictionary<string, VariableEntry> GetVariableEntries();
            public abstract Dictionary<string, ArchiveEntry> GetArchiveEntries();            

            /// <summary>
            /// Converts the UInt number in byte(R,G,B)
            /// </summary>
            /// <param name="color">UInt</param>
            /// <returns>byte[](R,G,B)</returns>
            internal byte[] convertUIntToRGB(uint color)
            {
                // Shifting and then casting to byte keeps only the low eight bits: bits 16–23 give
                // R, 8–15 G and 0–7 B. Bits above 23 are dropped.
                byte R = (byte)(color >> 16);
                byte G = (byte)(color >> 8);
                byte B = (byte)(color >> 0);
                // The array holds the bytes in the order B, G, R. For example, 0x123456 gives R
                // 0x12, G 0x34, B 0x56 and the array {0x56, 0x34, 0x12}.
                byte[] tempByteArray = new byte[3] { B, G, R, };

                return tempByteArray;
            }
        }

        /// <summary>
        /// Class for using data from SQL-Server.
        /// </summary>
        public partial class SQLCollector : DataCollector
        {
            /// <summary>
            /// Shared field. GetConnection and selectDataSet each replace it with a new connection,
            /// and CloseConnection works on whichever was assigned last.
            /// </summary>
            private SqlConnection connection;
            /// <summary>
            /// One builder per collector holds the string every helper opens with.
            /// SetConnectionString must run first to fill it.
            /// </summary>
            private SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            private string userID;
            private string password;
            private string initialCatalog;
            private string dataSource;

            /// <summary>
            /// These properties are plain holders, read only when SetConnectionString runs, so a
            /// change takes effect at its next call.
            /// </summary>
            public string UserID
            {
                get { return userID; }
                set { userID = value; }
            }

            public string Password
            {
                get { return password; }
                set { password = value; }
            }

            public string InitialCatalog
            {
                get { return initialCatalog; }
                set { initialCatalog = value; }
            }

            public string DataSource
            {
                get { return dataSource; }
                set { dataSource = value; }
            }


            /// <summary>
            /// Setter of connectionstring with test of windows authentication, user password and username.
            /// </summary>
            /// <param name="isWindows">True if only windows authentication.</param>
            public void SetConnectionString(bool isWindows)
            {
                // Windows authentication clears the SQL credentials and switches on integrated
                // security. Otherwise the UserID and Password properties are copied in as they
                // stand at this moment.
                if (isWindows)
                {
                    builder.UserID = string.Empty;
                    builder.Password = string.Empty;
                    builder.IntegratedSecurity = true;
                }
                else
                {                    
                    builder.IntegratedSecurity = false;
                    builder.UserID = UserID;
                    builder.Password = Password;

                }
                // Pooling lets the many short connections opened by the helpers reuse physical
                // connections, and the pool may grow to 100000.
                builder.Pooling = true;
                builder.MaxPoolSize = 100000;

                // Catalog and server are copied on every call, for both authentication modes.
                builder.InitialCatalog = InitialCatalog;
                builder.DataSource = DataSource;
                
            }
            /// <summary>
            /// Give back the actual connectionstring.
            /// </summary>
            /// <returns>SQL connectionstring.</returns>
            internal string GetConnectionString()
            {
                // Reflects the builder as the last SetConnectionString call left it.
                return builder.ConnectionString;
            }
            
            /// <summary>
            /// Open connection and validate connection. If open is successful, try to select DB version. 
            /// </summary>
            /// <returns>1 if successful.</returns>
            internal int GetConnection()
            {
                //IF errorNr = 1 ERFOLG
                //IF errorNr = -1 TIMEOUT
                //IF errorNr = -2 OTHER ERROR
                //IF errorNr = -3 ERROR VERSION
                try
                {
                    // The version counts as valid only when dbo.zrsGetDatabaseVersion() returns
                    // the integer 2. A null or non-int result fails the cast, and the inner catch
                    // maps that to the version error, like any other value.
                    int version = 0;
                    // The using block disposes the connection on every return path. This method
                    // only tests reachability and version, and leaves nothing open.
                    using (connection = new SqlConnection(builder.ConnectionString))
                    {
                        connection.Open();
                        SqlCommand command = new SqlCommand("Select dbo.zrsGetDatabaseVersion()", connection);
                        try
                        {
                            version = (int)command.ExecuteScalar();
                        }
                        catch
                        {
                            //ERROR VERSION
                            return -3;
                        }
                        if (version == 2)
                        {
                            return 1;
                        }
                        else
                        {
                            //ERROR VERSION
                            return -3;
                        }
                    }
                }
                catch (TimeoutException ex)
                {
                    // TimeoutException is caught before the general handler, so it maps to its own
                    // code rather than the generic one.
                    Debug.Print("ERROR GetConnection Timeout: " + ex.Message + " " + ex.Source);
                    return -1;
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR GetConnection: " + ex.Message + " " + ex.Source);
                    return -2;
                }
                finally
                {
                    connection.Close();
                }
            }

            /// <summary>
            /// Closes connection.
            /// </summary>
            /// <returns>True if closing was ok.</returns>
            internal bool CloseConnection()
            {                
                try
                {
                    // The null check covers a collector whose connection field was never assigned.
                    // ClearPool then empties the pool for that connection's string, so pooled
                    // physical connections are released too.
                    if (connection != null)
                    {
                        connection.Close();                        
                        SqlConnection.ClearPool(connection);
                        connection.Dispose();
                    }
                    return true;
                }
                catch
                {
                    // Any exception while closing is swallowed and shows only as false.
                    return false;
                }
                
            }

            /// <summary>
            /// Opens a connection of its own and executes a select statement.
            /// </summary>
            /// <param name="Statement">SQL select statement.</param>
            /// <returns>Reader of the statement (close it with closeAndDispose, which closes its connection), null on error.</returns>
            private SqlDataReader selectDataSet(string Statement)
            {
                try
                {
                    // Each call replaces the shared connection field, so only the latest reader's
                    // connection is reachable through it.
                    connection = new SqlConnection(builder.ConnectionString);
                    SqlCommand command = new SqlCommand(Statement, connection);
                    // The query may run for at most 10 seconds before it fails into the catch.
                    command.CommandTimeout = 10;
                    connection.Open();
                    // CommandBehavior.CloseConnection ties the connection to the reader: closing
                    // the reader through closeAndDispose also closes the connection.
                    return command.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch (Exception ex)
                {
                    Debug.Print("ERROR selectDataSet: " + Statement + " " + ex.Message + " " + ex.Source);
                    // On failure the connection is closed here and null is returned, so callers
                    // must test the reader for null before reading.
                    connection.Close();
                    return null;
                }
            }

            /// <summary>
            /// Executes an insert, update or delete command on a connection of its own in a transaction.
            /// </summary>
            /// <param name="command">SQL command without connection.</param>
            /// <returns>Number of rows affected, -1 on error (the transaction is rolled back).</returns>
            private int executeNonQueryCommand(SqlCommand command)
            {
                // Declared outside try so the catch can roll back. It stays null if opening the
                // connection fails.
                SqlTransaction transaction = null;
                using (SqlConnection commandConnection = new SqlConnection(builder.ConnectionString))
                {
                    try
                    {
                        commandConnection.Open();
                        // Each command runs alone in its own transaction, so a failing command
                        // rolls back only its own changes, never earlier commits.
                        transaction = commandConnection.BeginTransaction();
                        command.CommandTimeout = 10;
                        // The command is bound to this connection and transaction here, which is
                        // why callers pass it in without a connection.
                        command.Connection = commandConnection;
                        command.Transaction = transaction;

                        int result = command.ExecuteNonQuery();
                        // The commit comes only after ExecuteNonQuery succeeds, and only then is
                        // the row count returned.
                        transaction.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        Debug.Print("ERROR executeNonQueryCommand: " + command.CommandText + " " + ex.Message + " " + ex.Source);
                        // A transaction whose Connection is null has already completed, so
                        // Rollback is attempted only while it is still pending. Leaving the using
                        // block then disposes the connection.
                        if (transaction != null && transaction.Connection != null)
                        {
                            transaction.Rollback();
                        }
                        return -1;
                    }
                }
            }

            /// <summary>
            /// Closes a reader of selectDataSet and with it its connection.
            /// </summary>
            /// <param name="reader">Reader or null.</param>
            private void closeAndDispose(SqlDataReader reader)
            {
                // A null reader, as selectDataSet returns on error, is accepted and ignored.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }

        }
        #endregion
    }
}
