/*
 * Writes the wizard's merged, user-selected items into the metadata database and logs each outcome
 * as a line in a progress list box. Each method takes one typed parameter object from
 * parametersWizard and walks its merged dictionary. For entries whose IsInsert or IsUpdate flag
 * and IsSelected flag are both set, it calls the matching sqlCollector method and raises the
 * shared countInserts, countUpdates or countErrors counters. Handled keys are collected during the
 * loop and removed from the dictionary afterwards, except in insertProjects, which leaves
 * ProjectsMerged whole so insertArchive can still match archives to selected projects.
 * insertProjects, insertVariables and insertArchive fill listOfChangedProjects, which
 * insertExportHistoryAndUpdateDBIndexes joins into one export-history record. Each method returns
 * true when it runs to the end and false when it catches an exception.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using zenOn;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {
        private partial class ExportManager
        {
            //----------------------------------------------
            //---- Insert methods
            //----------------------------------------------     
            private bool insertEquipments(ref ListBox LsbFinish, List<RootElement> RootModelList)
            {
                // Despite its name, this ends up true when the pass runs to the end and false only
                // when an exception is caught. Failures of single items leave it true and are
                // counted in countErrors instead.
                bool errorOccured;
                try
                {
                    // The parameter list is indexed by the WizardExportParameter value and cast to
                    // the concrete type. If that slot holds another type, the cast throws
                    // InvalidCastException, which lands in the catch below.
                    Parameter_Equipments parameterEquipment = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];
                    // Keys of handled entries are gathered here and removed from EquipmentsMerged
                    // after both loops. Later passes over that dictionary, such as
                    // updateEquipments, then no longer see them.
                    List<string> toRemoveEquipments = new List<string>();
                    LsbFinish.Items.Add("   Insert equipments into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");


                    // Only top-level equipment, whose ParentGuid equals Guid.Empty, is iterated
                    // directly; child groups are reached through RootModelList further down.
                    // ToDictionary builds a separate dictionary, so this loop does not enumerate
                    // EquipmentsMerged itself.
                    var EqipmentMergedToInsert = (from model in parameterEquipment.EquipmentsMerged
                                                  where model.Value.ParentGuid == Guid.Empty
                                                  select model).ToDictionary(k => k.Key, v => v.Value);


                    foreach (var kvp in EqipmentMergedToInsert)
                    {

                        // All three conditions must hold before an insert is attempted: not
                        // already in the database, flagged for insert, and selected. An entry
                        // failing any of them gets no log line, and its key stays in
                        // EquipmentsMerged.
                        if (sqlCollector.EquipmentNotExistInDB(kvp.Value))
                        {
                            if (kvp.Value.IsInsert)
                            {
                                if (kvp.Value.IsSelected)
                                {
                                    // The row is inserted first, and its parent and model IDs are
                                    // written by a second call. If only the second call fails, the
                                    // entry is logged as a parent/model ID error and counted as an
                                    // error, even though its row was inserted.
                                    if (sqlCollector.InsertEquipment(kvp.Value))
                                    {
                                        if (sqlCollector.UpdateEquipmentParentAndModelID(kvp.Value))
                                        {

                                            LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successful!");
                                            countInserts++;

                                        }
                                        else
                                        {
                                            LsbFinish.Items.Add("       Insert: Parent or Model ID '" + kvp.Value.Visualname + "' ERROR!");
                                            countErrors++;
                                        }

                                    }
                                    else
                                    {
                                        LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                                        countErrors++;
                                    }


                                    // The key is queued whether the insert succeeded or failed, so
                                    // a failed entry also leaves EquipmentsMerged after this pass.
                                    toRemoveEquipments.Add(kvp.Key);
                                    // Scrolling to the last line and calling Update repaints the
                                    // list box at once. Progress therefore stays visible while
                                    // this loop keeps the thread busy.
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                }

                            }


                        }

                        // Root elements are matched by the string form of their ModelGuid, so
                        // dictionary keys must use the same Guid.ToString format. This lookup runs
                        // for every top-level key, whether or not that entry was inserted above.
                        var rootElements = RootModelList.Where(roots => roots.ModelGuid.ToString() == kvp.Key).ToList();

                        foreach (RootElement root in rootElements)
                        {
                            // Each model-group GUID is looked up in the full EquipmentsMerged
                            // dictionary, not in the filtered copy. That is how child groups with
                            // a non-empty ParentGuid get inserted.
                            foreach (Guid grp in root.ModelGroups)
                            {
                                EquipmentEntry eEntry = new EquipmentEntry();
                                // TryGetValue replaces eEntry with the entry stored under the
                                // group GUID's string form.
                                parameterEquipment.EquipmentsMerged.TryGetValue(grp.ToString(), out eEntry);
                                // These are the same three conditions used for top-level entries,
                                // combined into one test.
                                if ((sqlCollector.EquipmentNotExistInDB(eEntry) && eEntry.IsInsert) && eEntry.IsSelected)
                                {
                                    // As above, a child row is inserted first and then given its
                                    // parent and model IDs. Each of the two calls has its own
                                    // error message.
                                    if (sqlCollector.InsertEquipment(eEntry))
                                    {

                                        if (sqlCollector.UpdateEquipmentParentAndModelID(eEntry))
                                        {
                                            LsbFinish.Items.Add("       Insert: '" + eEntry.Visualname + "' successful!");
                                            countInserts++;
                                        }
                                        else
                                        {
                                            LsbFinish.Items.Add("       Insert: Parent or Model ID '" + eEntry.Visualname + "' ERROR!");
                                            countErrors++;
                                        }
                                    }
                                    else
                                    {
                                        LsbFinish.Items.Add("       Insert: '" + eEntry.Visualname + "' ERROR!");
                                        countErrors++;
                                    }
                                    // A child entry is queued by its Reference rather than by a
                                    // loop key, and the removal below uses that string as a
                                    // dictionary key.
                                    toRemoveEquipments.Add(eEntry.Reference);
                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                }
                            }
                        }
                    }
                    // An empty removal list means no entry qualified. In that case a single
                    // summary line replaces the per-item lines.
                    if (toRemoveEquipments.Count == 0)
                        LsbFinish.Items.Add("       No new equipments.");
                    else
                    {
                        // A key queued twice, for example as a root group and again as a child,
                        // does no harm, because Dictionary.Remove simply returns false for a key
                        // that is already gone.
                        foreach (string s in toRemoveEquipments)
                        {
                            parameterEquipment.EquipmentsMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    // The exception goes only to the debug output. The list box gets no error
                    // line, and countErrors rises by one for the whole pass, however many items
                    // were left unprocessed.
                    Debug.Print("ERROR insertEquipment: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Inserts event classes that are flagged for insert and selected, writing one log line
            /// per entry. Handled keys are then dropped from EventClassesMerged.
            /// </summary>
            private bool insertEventClasses(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    // The cast follows the same enum-indexed lookup as the other passes; a wrong
                    // slot type ends in the catch block.
                    Parameter_EventClasses parameterEventClass = (Parameter_EventClasses)parametersWizard[(int)WizardExportParameter.EventClasses];
                    List<string> toRemoveEventClass = new List<string>();
                    LsbFinish.Items.Add("   Insert event classes into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    // Entries are visited in the dictionary's enumeration order, so the log lines
                    // follow that order too.
                    foreach (KeyValuePair<string, EventClassEntry> kvp in parameterEventClass.EventClassesMerged)
                    {
                        // Both IsInsert and IsSelected must be true. Entries that are only flagged
                        // for update are left for updateEventClasses.
                        if (kvp.Value.IsInsert)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                // A false result from InsertEventClass is logged as an error and
                                // counted, and the loop moves on to the next entry.
                                if (sqlCollector.InsertEventClass(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // The key is queued regardless of the outcome, so failed event
                                // classes are removed together with the successful ones.
                                toRemoveEventClass.Add(kvp.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                    // The summary line appears only when no entry was both flagged and selected.
                    if (toRemoveEventClass.Count == 0)
                        LsbFinish.Items.Add("       No new event classes.");
                    else
                    {
                        // Removal waits until this separate loop because changing
                        // EventClassesMerged while the foreach above enumerates it would throw
                        // InvalidOperationException.
                        foreach (string s in toRemoveEventClass)
                        {
                            parameterEventClass.EventClassesMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    // Only the debug output records the exception; callers learn of it through the
                    // false return value and one added error count.
                    Debug.Print("ERROR insertEventClasses: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Inserts event groups in the same way as event classes: filter by IsInsert and
            /// IsSelected, insert, log, and queue each handled key for removal.
            /// </summary>
            private bool insertEventGroups(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Insert event groups into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    // The parameter is fetched after the header lines are written, so a failed
                    // cast still leaves the header in the list box before the catch runs.
                    Parameter_EventGroups parameterEventGroup = (Parameter_EventGroups)parametersWizard[(int)WizardExportParameter.EventGroups];
                    List<string> toRemoveEventGroup = new List<string>();
                    // Only entries with both flags set are touched. Entries flagged for update
                    // stay in EventGroupsMerged for updateEventGroups.
                    foreach (KeyValuePair<string, EventGroupEntry> kvp in parameterEventGroup.EventGroupsMerged)
                    {
                        if (kvp.Value.IsInsert)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                if (sqlCollector.InsertEventGroup(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // The key is queued whatever the insert result, so a failed group
                                // is not retried by a later pass over EventGroupsMerged.
                                toRemoveEventGroup.Add(kvp.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                    if (toRemoveEventGroup.Count == 0)
                        LsbFinish.Items.Add("       No new event groups.");
                    else
                    {
                        // Deferred removal avoids changing EventGroupsMerged while it is being
                        // enumerated, which Dictionary does not allow.
                        foreach (string s in toRemoveEventGroup)
                        {
                            parameterEventGroup.EventGroupsMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR insertEventGroups: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Inserts selected users flagged for insert, following the same log, count and remove
            /// pattern as the other insert passes.
            /// </summary>
            private bool insertUsers(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Insert users into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    Parameter_Users parameterUser = (Parameter_Users)parametersWizard[(int)WizardExportParameter.Users];
                    List<string> toRemoveUser = new List<string>();
                    // Users are taken from UsersMerged in enumeration order. Entries without both
                    // IsInsert and IsSelected are skipped silently.
                    foreach (KeyValuePair<string, UserEntry> kvp in parameterUser.UsersMerged)
                    {
                        if (kvp.Value.IsInsert)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                if (sqlCollector.InsertUser(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                                // Here the key is queued after the list box refresh rather than
                                // before. Either way every attempted user is removed below,
                                // whether it succeeded or failed.
                                toRemoveUser.Add(kvp.Key);
                            }
                        }
                    }
                    if (toRemoveUser.Count == 0)
                        LsbFinish.Items.Add("       No new users.");
                    else
                    {
                        foreach (string s in toRemoveUser)
                        {
                            // Dictionary.Remove returns false for missing keys, so the removal
                            // cannot throw on an absent entry.
                            parameterUser.UsersMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR insertUsers: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Inserts selected new projects and, for each project that was inserted, its equipment
            /// shift rows. Unlike the other passes, it keeps every entry in ProjectsMerged.
            /// </summary>
            private bool insertProjects(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Insert projects into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    // ProjectsMerged is only read here. insertArchive reads the same dictionary
                    // later to decide which archives belong to selected projects.
                    Parameter_Projects parameterProject = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    List<string> toRemoveProject = new List<string>();
                    foreach (KeyValuePair<string, ProjectEntry> kvp in parameterProject.ProjectsMerged)
                    {
                        if (kvp.Value.IsInsert)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                // Only a successful project insert leads to the changed-project
                                // record and the shift inserts below. A failed project skips all
                                // of its shifts.
                                if (sqlCollector.InsertProject(kvp.Value))
                                {
                                    // The project's Import_Tag, not its GUID, goes into
                                    // listOfChangedProjects, and the Contains check keeps each tag
                                    // there only once.
                                    LsbFinish.Items.Add("       Insert project: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;
                                    //add only if this project was insert and not only updated
                                    if (!listOfChangedProjects.Contains(kvp.Value.Import_Tag))
                                        listOfChangedProjects.Add(kvp.Value.Import_Tag);

                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();

                                    // Every shift in the project's EquipmentShiftCollection is
                                    // attempted, and each result is logged on its own indented
                                    // line.
                                    foreach (EquipmentShiftEntry value in kvp.Value.EquipmentShiftCollection.Values)
                                    {
                                        // InsertEquipmentShift returns a status code. The switch
                                        // treats 1 as success, -1 as a general error, -2 as a
                                        // missing project and -3 as a missing equipment group; any
                                        // other value is ignored without a log line.
                                        int resultEquipmentInsert = sqlCollector.InsertEquipmentShift(value);
                                        switch (resultEquipmentInsert)
                                        {
                                            case 1:
                                                LsbFinish.Items.Add("           Insert shift: '" + value.Shift + "' successful!");
                                                countInserts++;
                                                break;
                                            case -2:
                                                LsbFinish.Items.Add("           Insert shift: '" + value.Shift + "' ERROR. Project not exist!");
                                                countErrors++;
                                                break;
                                            // A -3 result is logged, but unlike -1 and -2 it does
                                            // not add to countErrors.
                                            case -3:
                                                LsbFinish.Items.Add("           Insert shift: Coultn't insert '" + value.Shift + "'. Equipment group does not exist in zenon Analyzer metadata database.");
                                                break;
                                            case -1:
                                                LsbFinish.Items.Add("           Insert shift: '" + value.Shift + "' ERROR!");
                                                countErrors++;
                                                break;
                                            default:
                                                break;

                                        }
                                    }
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert project: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // These keys serve only to decide whether "No new projects" is
                                // printed. No removal loop follows, so projects stay in
                                // ProjectsMerged.
                                toRemoveProject.Add(kvp.Key);
                            }
                        }
                    }
                    // There is no else branch here; project entries are never removed by this
                    // method.
                    if (toRemoveProject.Count == 0)
                        LsbFinish.Items.Add("       No new projects.");
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR insertProjects: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// VisualName is a code that picks which text becomes each variable's display name
            /// before the variables are inserted and linked to equipment groups.
            /// </summary>
            private bool insertVariables(ref ListBox LsbFinish, uint VisualName)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Insert variables into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    // Variables come from VariablesMerged. Entries are mutated in place even when
                    // they are not inserted.
                    Parameter_Variables parameterVariable = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];
                    List<string> toRemoveVariables = new List<string>();
                    foreach (KeyValuePair<string, VariableEntry> kvp in parameterVariable.VariablesMerged)
                    {
                        // A VisualName of 1 uses Description, 2 uses Meaning, and any other value
                        // keeps the current Visualname; an empty source string also keeps it. For
                        // example, VisualName 2 with Meaning "Pump speed" sets Visualname to "Pump
                        // speed". This renaming runs for every entry, selected or not.
                        switch (VisualName)
                        {
                            case 1:
                                if (kvp.Value.Description != "")
                                    kvp.Value.Visualname = kvp.Value.Description;

                                break;
                            case 2:
                                if (kvp.Value.Meaning != "")
                                    kvp.Value.Visualname = kvp.Value.Meaning;
                                break;
                        }


                        // Only entries flagged for insert and selected go on to the database steps
                        // below.
                        if (kvp.Value.IsInsert)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                // The project's database ID is looked up from the project GUID
                                // string and stored on the entry before InsertVariable receives
                                // it.
                                kvp.Value.ProjectID = sqlCollector.GetProjectID(kvp.Value.ProjectGuid.ToString());
                                if (sqlCollector.InsertVariable(kvp.Value))
                                {

                                    // A project GUID string is recorded only after a successful
                                    // insert and only when the GUID is not Guid.Empty. The
                                    // Contains check keeps each project once.
                                    if (!listOfChangedProjects.Contains(kvp.Value.ProjectGuid.ToString()) && kvp.Value.ProjectGuid != Guid.Empty)
                                        listOfChangedProjects.Add(kvp.Value.ProjectGuid.ToString());

                                    LsbFinish.Items.Add("       Insert variables: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;

                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                    // Equipment links are attempted only after the variable row
                                    // was inserted, and only when the entry lists at least one
                                    // equipment group GUID.
                                    if (kvp.Value.EquipmentGuid.Count != 0)
                                    {
                                        foreach (String equipmentGroupGuid in kvp.Value.EquipmentGuid)
                                        {
                                            // Empty GUID strings in EquipmentGuid are skipped
                                            // without a log line.
                                            if (equipmentGroupGuid != String.Empty)
                                            {
                                                int equipment_ID, variable_ID;
                                                equipment_ID = variable_ID = 0;
                                                // Both IDs start at 0 and are filled through ref
                                                // from the equipment group GUID and the variable's
                                                // Import_Tag. When this lookup returns false, the
                                                // link is skipped with no log line and no error
                                                // count.
                                                if (sqlCollector.GetEquipmentIDandVariableID(ref equipment_ID, ref variable_ID, equipmentGroupGuid, kvp.Value.Import_Tag))
                                                {
                                                    // Each successful link row counts as an insert, so
                                                    // one variable linked to two groups adds three to
                                                    // countInserts.
                                                    if (sqlCollector.InsertVariableEquipmentTable(equipment_ID, variable_ID, ""))
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to equipment group: '" + kvp.Value.Visualname + " " + equipment_ID + "' successful!");
                                                        countInserts++;
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to equipment group: '" + kvp.Value.Visualname + " " + equipment_ID + "' ERROR!");
                                                        countErrors++;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert variables: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // The key is queued whether or not InsertVariable succeeded, so
                                // failed variables also leave VariablesMerged.
                                toRemoveVariables.Add(kvp.Key);
                            }
                        }
                    }
                    if (toRemoveVariables.Count == 0)
                        LsbFinish.Items.Add("       No new variables.");
                    else
                    {
                        foreach (string s in toRemoveVariables)
                        {
                            parameterVariable.VariablesMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR insertVariables: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Inserts selected archives that belong to selected projects, then links their
            /// variables and equipment groups, then sets their parent archive IDs in a separate
            /// pass.
            /// </summary>
            private bool insertArchive(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Insert historian into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    Parameter_Archives parameterArchive = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];
                    // The project parameter is read here because archives are matched against
                    // projects. ProjectsMerged still holds every project, since insertProjects
                    // does not remove any.
                    Parameter_Projects parameterProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];
                    // The comparison dictionary keeps the original keys, the project GUID strings,
                    // but only for projects with IsSelected set.
                    Dictionary<string, ProjectEntry> PorjectsToCompare = (from a in parameterProjects.ProjectsMerged where a.Value.IsSelected select a).ToDictionary(k => k.Key, v => v.Value);

                    List<string> toRemoveArchive = new List<string>();

                    foreach (KeyValuePair<string, ArchiveEntry> kvp in parameterArchive.ArchivesMerged)
                    {
                        // Both flags must be true before the project membership check is made.
                        if (kvp.Value.IsInsert && kvp.Value.IsSelected)
                        {
                            // An archive is handled only if its project GUID string is the key of
                            // a selected project. Otherwise it is neither inserted nor queued, so
                            // it stays in ArchivesMerged.
                            if (PorjectsToCompare.ContainsKey(kvp.Value.ProjectGuid.ToString()))
                            {
                                // As for variables, the project's database ID is resolved from its
                                // GUID and set on the entry before InsertArchive is called.
                                kvp.Value.Project_ID = sqlCollector.GetProjectID(kvp.Value.ProjectGuid.ToString());
                                if (sqlCollector.InsertArchive(kvp.Value))
                                {
                                    // A successful archive insert marks its project as changed,
                                    // under the same non-empty and no-duplicate rules used for
                                    // variables.
                                    if (!listOfChangedProjects.Contains(kvp.Value.ProjectGuid.ToString()) && kvp.Value.ProjectGuid != Guid.Empty)
                                        listOfChangedProjects.Add(kvp.Value.ProjectGuid.ToString());

                                    LsbFinish.Items.Add("       Insert historian: '" + kvp.Value.Visualname + "' successful!");
                                    countInserts++;

                                    LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                    LsbFinish.Update();
                                    // Variable links are only attempted for an archive whose own
                                    // insert succeeded.
                                    if (kvp.Value.VariableArchiveCollection.Count != 0)
                                    {
                                        foreach (KeyValuePair<string, ArchiveVariableEntry> varArchEntry in kvp.Value.VariableArchiveCollection)
                                        {
                                            // The variable is identified by the project GUID and
                                            // VarPvID joined with an underscore; for example, GUID
                                            // g and VarPvID 17 give "g_17". The entry object
                                            // itself is passed in, and case 0 then reads
                                            // Archive_ID and Variable_ID from it.
                                            int equalResult = sqlCollector.GetArchiveIDandVariableID(varArchEntry.Value.ProjectGuid + "_" + varArchEntry.Value.VarPvID, kvp.Value.Import_Tag, varArchEntry.Value);
                                            switch (equalResult)
                                            {
                                                // A result of 0 means the IDs were resolved, and the
                                                // link row is written with the entry's Commpression
                                                // and Import_Tag. A successful link is logged but,
                                                // unlike equipment links, does not raise
                                                // countInserts.
                                                case 0:

                                                    if (sqlCollector.InsertVariableArchivTable(varArchEntry.Value.Archive_ID, varArchEntry.Value.Variable_ID, varArchEntry.Value.Commpression, varArchEntry.Value.Import_Tag))
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to historian: '" + varArchEntry.Value.Reference + "' successful!");

                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link variable to historian: Insert  '" + varArchEntry.Value.Reference + "'to table 'VARIABLEARCHIV' ERROR!");
                                                        countErrors++;
                                                    }
                                                    break;
                                                // Result 1 refers to the variable not being
                                                // selected, and 2 to the historian not being found.
                                                // Both are logged and counted as errors.
                                                case 1:
                                                    LsbFinish.Items.Add("           Link variable to historian: Variable '" + varArchEntry.Value.Reference + "' not selected! ERROR!");
                                                    countErrors++;
                                                    break;
                                                case 2:
                                                    LsbFinish.Items.Add("           Link variable to historian: Historian '" + kvp.Value.Reference + "' not found! ERROR!");
                                                    countErrors++;
                                                    break;
                                                // Any other return code is reported as a generic
                                                // link error.
                                                default:
                                                    LsbFinish.Items.Add("           Link variable to historian: '" + varArchEntry.Value.Reference + "' ERROR!");
                                                    countErrors++;
                                                    break;
                                            }
                                        }
                                    }
                                    // Equipment-group links follow the same pattern as in
                                    // insertVariables. Empty GUID strings are skipped, and a
                                    // failed ID lookup produces neither a log line nor an error
                                    // count.
                                    if (kvp.Value.EquipmentGuid.Count != 0)
                                    {
                                        foreach (String equipmentGroupGuid in kvp.Value.EquipmentGuid)
                                        {
                                            if (equipmentGroupGuid != String.Empty)
                                            {
                                                int equipID, archiveID;
                                                equipID = archiveID = 0;
                                                // equipID and archiveID start at 0 and are set
                                                // through ref by the lookup of the group GUID and
                                                // the archive's Import_Tag.
                                                if (sqlCollector.GetEquipmentIDandArchiveID(ref equipID, ref archiveID, equipmentGroupGuid, kvp.Value.Import_Tag))
                                                {
                                                    if (sqlCollector.InsertArchiveEquipmentTable(equipID, archiveID, ""))
                                                    {
                                                        LsbFinish.Items.Add("           Link historian to equipment group: '" + kvp.Value.Visualname + " " + equipID + "' successful!");
                                                        countInserts++;
                                                    }
                                                    else
                                                    {
                                                        LsbFinish.Items.Add("           Link historian to equipment group: '" + kvp.Value.Visualname + " " + equipID + "' ERROR!");
                                                        countErrors++;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Insert historian: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // The key is queued even when InsertArchive failed. Archives
                                // skipped by the project check above are not queued.
                                toRemoveArchive.Add(kvp.Key);
                            }
                        }
                    }
                    // This second pass comes after every insert above, so all archives inserted in
                    // this call exist before any parent link is written. It checks only IsInsert
                    // and IsSelected, so it also covers archives skipped for an unselected project
                    // and archives whose insert failed.
                    foreach (KeyValuePair<string, ArchiveEntry> kvp in parameterArchive.ArchivesMerged)
                    {
                        if (kvp.Value.IsInsert && kvp.Value.IsSelected)
                        {
                            // Only failures are logged here. A successful parent update adds
                            // neither a log line nor a count.
                            if (!sqlCollector.UpdateParentArchiveID(kvp.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR update Parent!");
                                countErrors++;
                            }
                        }
                    }
                    if (toRemoveArchive.Count == 0)
                        LsbFinish.Items.Add("       No new historian.");
                    else
                    {
                        // Removal runs after both loops, because the parent pass above still needs
                        // the inserted entries in ArchivesMerged.
                        foreach (string s in toRemoveArchive)
                        {
                            parameterArchive.ArchivesMerged.Remove(s);
                        }
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR insertArchive: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Joins the collected changed-project values into one export-history record and then
            /// refreshes the database indexes. It relies on the insert passes having filled
            /// listOfChangedProjects first.
            /// </summary>
            private bool insertExportHistoryAndUpdateDBIndexes()
            {
                bool errorOccured;
                try
                {
                    string changedProjects = string.Empty;
                    // With an empty list, no history row is written, but the index update below
                    // still runs.
                    if (listOfChangedProjects.Count > 0)
                    {
                        // The joined string has no leading comma. Tags A, B and C give "A", then
                        // "A,B", then "A,B,C". The list can mix Import_Tag values from
                        // insertProjects with GUID strings from the variable and archive passes.
                        foreach (String tag in listOfChangedProjects)
                        {
                            if (changedProjects != string.Empty)
                            {
                                changedProjects += "," + tag;
                            }
                            else
                            {
                                changedProjects += tag;
                            }
                        }
                        // The joined values are stored together with the GUID of globalProject.
                        sqlCollector.InsertExport_History(changedProjects, globalProject.Guid);
                    }

                    // The index update runs on every call, whether or not any project changed.
                    sqlCollector.UpdateDBIndexAfterDateExport();

                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    // Unlike the other methods, a failure here does not add to countErrors; it
                    // only makes the method return false.
                    Debug.Print("ERROR insertProjects: " + excep.Message + " " + excep.Source);
                    errorOccured = false;
                }
                return errorOccured;
            }

            //----------------------------------------------
            //---- Update methods
            //----------------------------------------------
            private bool updateEquipments(ref ListBox LsbFinish)
            {
                // As in the insert passes, true means the loop finished and false means an
                // exception was caught.
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Update equipments...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    Parameter_Equipments parameterEquipment = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];
                    List<string> toRemoveEquipments = new List<string>();
                    // Unlike insertEquipments, this walks EquipmentsMerged directly, child
                    // equipment included. Entries that earlier insert passes removed are no longer
                    // present to be updated.
                    foreach (KeyValuePair<string, EquipmentEntry> kvp in parameterEquipment.EquipmentsMerged)
                    {
                        // Only entries flagged IsUpdate and selected are updated, with no database
                        // existence check before UpdateEquipment is called.
                        if (kvp.Value.IsUpdate)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                if (sqlCollector.UpdateEquipment(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Update: '" + kvp.Value.Visualname + "' successful!");
                                    // Successful updates raise countUpdates, not countInserts, so
                                    // the two totals stay apart.
                                    countUpdates++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("Update: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // The key is queued whatever the update result, so a failed update
                                // is not repeated by a later pass.
                                toRemoveEquipments.Add(kvp.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                    // The removal loop is not in an else branch; with an empty list it simply does
                    // nothing.
                    if (toRemoveEquipments.Count == 0)
                        LsbFinish.Items.Add("       No updates.");
                    foreach (string s in toRemoveEquipments)
                    {
                        parameterEquipment.EquipmentsMerged.Remove(s);
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR updateEquipments: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Updates event classes flagged IsUpdate and selected, logging each result and
            /// removing handled keys from EventClassesMerged.
            /// </summary>
            private bool updateEventClasses(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("    Update event classes...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    Parameter_EventClasses parameterEventClass = (Parameter_EventClasses)parametersWizard[(int)WizardExportParameter.EventClasses];
                    List<string> toRemoveEventClass = new List<string>();
                    // Entries already removed by insertEventClasses are no longer in the
                    // dictionary and are not seen here.
                    foreach (KeyValuePair<string, EventClassEntry> kvp in parameterEventClass.EventClassesMerged)
                    {
                        if (kvp.Value.IsUpdate)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                if (sqlCollector.UpdateEventClass(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Update: '" + kvp.Value.Visualname + "' successful!");
                                    countUpdates++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Update: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // Queued regardless of outcome, like in the insert passes.
                                toRemoveEventClass.Add(kvp.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                    if (toRemoveEventClass.Count == 0)
                        LsbFinish.Items.Add("       No updates.");
                    // Removal happens after enumeration, because changing the dictionary inside
                    // the foreach above would throw InvalidOperationException.
                    foreach (string s in toRemoveEventClass)
                    {
                        parameterEventClass.EventClassesMerged.Remove(s);
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    // The debug line names the method, but the list box receives nothing; only the
                    // error count and the false return show the failure.
                    Debug.Print("ERROR updateEventClasses: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }

            /// <summary>
            /// Updates selected event groups flagged IsUpdate, following the same log, count and
            /// remove pattern as updateEventClasses.
            /// </summary>
            private bool updateEventGroups(ref ListBox LsbFinish)
            {
                bool errorOccured;
                try
                {
                    LsbFinish.Items.Add("   Update event groups...wait");
                    LsbFinish.Items.Add("==============================================================================================================");
                    Parameter_EventGroups parameterEventGroup = (Parameter_EventGroups)parametersWizard[(int)WizardExportParameter.EventGroups];
                    List<string> toRemoveEventGroup = new List<string>();
                    // EventGroupsMerged holds only what the insert pass left, so an entry that was
                    // both inserted and flagged for update there is not updated here.
                    foreach (KeyValuePair<string, EventGroupEntry> kvp in parameterEventGroup.EventGroupsMerged)
                    {
                        if (kvp.Value.IsUpdate)
                        {
                            if (kvp.Value.IsSelected)
                            {
                                if (sqlCollector.UpdateEventGroup(kvp.Value))
                                {
                                    LsbFinish.Items.Add("       Update: '" + kvp.Value.Visualname + "' successful!");
                                    countUpdates++;
                                }
                                else
                                {
                                    LsbFinish.Items.Add("       Update: '" + kvp.Value.Visualname + "' ERROR!");
                                    countErrors++;
                                }
                                // Every attempted update is queued, whether it succeeded or
                                // failed.
                                toRemoveEventGroup.Add(kvp.Key);
                                LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                                LsbFinish.Update();
                            }
                        }
                    }
                    if (toRemoveEventGroup.Count == 0)
                        LsbFinish.Items.Add("       No updates.");
                    // Dictionary.Remove returns false for a missing key, so queued keys cannot
                    // make this loop throw.
                    foreach (string s in toRemoveEventGroup)
                    {
                        parameterEventGroup.EventGroupsMerged.Remove(s);
                    }
                    errorOccured = true;
                }
                catch (Exception excep)
                {
                    Debug.Print("ERROR updateEventGroups: " + excep.Message + " " + excep.Source);
                    countErrors++;
                    errorOccured = false;
                }
                return errorOccured;
            }


        }
    }
}
