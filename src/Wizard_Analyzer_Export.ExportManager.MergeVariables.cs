/*
 * Reconciles entries read from the workspace with entries read from the database into merged
 * dictionaries, then writes results to the database while reporting progress in a list box and
 * progress bar. Each merge pairs a workspace entry with the database entry under the same key and
 * builds a new merged entry. That entry is flagged as an insert when there is no database match,
 * an update when something changed (always, for archive variables and shifts), or left unchanged.
 * Afterwards every merged key is removed from both source dictionaries, database entries still
 * left over are moved into the merged dictionary flagged IsDeleted, and the database dictionary is
 * cleared, so a merge consumes its sources. Variable and archive deletions are limited to entries
 * whose project prefix is in ProjectsMerged, which must already be filled when those merges run.
 * Every method catches its own exceptions, prints them through Debug.Print, which this define
 * keeps compiled in, and returns false.
 */
#define DEBUG

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Diagnostics;
using System.Data;
using System.Linq;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : System.Windows.Forms.Form
    {
        private partial class ExportManager
        {
            /// <summary>
            /// Builds VariablesMerged from VariablesWorkspace and VariablesDB. A workspace variable
            /// with no database entry becomes an insert. One with a database entry is compared
            /// field by field and becomes either an unchanged entry carrying the database values or
            /// an update carrying the workspace values with the database IDs. State names of each
            /// variable are merged through mergeStateName. If anything throws, the method returns
            /// false and VariablesMerged holds only the entries added up to that point.
            /// </summary>
            private bool mergeVariables()
            {
                try
                {
                    Parameter_Variables tmpVariables = (Parameter_Variables)parametersWizard[(int)WizardExportParameter.Variables];
                    // Cleared first so each run starts from an empty result; Add further down
                    // throws on a key that is already present.
                    tmpVariables.VariablesMerged.Clear();
                    VariableEntry tmpDBEntry;
                    VariableEntry tmpMergeEntry;

                    foreach (KeyValuePair<string, VariableEntry> kvp in tmpVariables.VariablesWorkspace)
                    {
                        // Both are replaced below: TryGetValue overwrites tmpDBEntry, and
                        // tmpMergeEntry is the new object that ends up in VariablesMerged, so each
                        // variable gets its own merged instance.
                        tmpDBEntry = new VariableEntry();
                        tmpMergeEntry = new VariableEntry();

                        VariableEntry tmpWorkspaceEntry = kvp.Value;

                        #region Variable Equipment check

                        // A variable whose equipment is itself a new insert is forced through the
                        // update path later: Equipment.IsUpdate is set to true here, and a true
                        // Equipment.IsUpdate makes isEqual false in the comparison branch.
                        if (tmpWorkspaceEntry.Equipment != null && tmpWorkspaceEntry.Equipment.IsInsert)
                        {
                            // Remembers whether the equipment was already flagged for update
                            // before the flag is overwritten on the next lines.
                            bool tmpIsUpdateOld = false;

                            if (tmpWorkspaceEntry.Equipment.IsUpdate == true)
                            {
                                tmpIsUpdateOld = true;
                            }

                            // These flags are set on the workspace entry and its equipment, not on
                            // the merged entry built below.
                            tmpWorkspaceEntry.Equipment.IsUpdate = true;
                            tmpWorkspaceEntry.IsInsert = true;
                            tmpWorkspaceEntry.IsUpdate = false;

                            // DbInfoAvailable is set only when the equipment was not already
                            // flagged for update and the EquipmentGuid text contains the project
                            // GUID as a plain substring.
                            if (tmpIsUpdateOld == false && tmpWorkspaceEntry.EquipmentGuid.Contains(tmpWorkspaceEntry.ProjectGuid.ToString()))
                            {
                                tmpWorkspaceEntry.Equipment.DbInfoAvailable = true;
                            }
                        }

                        #endregion

                        // TryGetValue leaves tmpDBEntry null when the key is missing, discarding
                        // the instance created above; this branch then copies everything from the
                        // workspace entry.
                        if (!tmpVariables.VariablesDB.TryGetValue(kvp.Key, out tmpDBEntry))
                        {
                            tmpMergeEntry.PvID = tmpWorkspaceEntry.PvID;

                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                            tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                            tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                            // A new variable's Visualname is taken from the workspace Reference,
                            // not from a workspace Visualname.
                            tmpMergeEntry.Visualname = tmpWorkspaceEntry.Reference;
                            tmpMergeEntry.Description = tmpWorkspaceEntry.Description;
                            tmpMergeEntry.Datatype = tmpWorkspaceEntry.Datatype;
                            tmpMergeEntry.Meaning = tmpWorkspaceEntry.Meaning;
                            tmpMergeEntry.FirstMeaning = tmpWorkspaceEntry.FirstMeaning;
                            tmpMergeEntry.FollowMeanings = tmpWorkspaceEntry.FollowMeanings;
                            tmpMergeEntry.Waterfalls = tmpWorkspaceEntry.Waterfalls;
                            tmpMergeEntry.RangeMin = tmpWorkspaceEntry.RangeMin;
                            tmpMergeEntry.RangeMax = tmpWorkspaceEntry.RangeMax;
                            tmpMergeEntry.Unit = tmpWorkspaceEntry.Unit;
                            tmpMergeEntry.Decimals = tmpWorkspaceEntry.Decimals;
                            tmpMergeEntry.HysteresisNeg = tmpWorkspaceEntry.HysteresisNeg;
                            tmpMergeEntry.HysteresisPos = tmpWorkspaceEntry.HysteresisPos;
                            tmpMergeEntry.IsRemaLinked = tmpWorkspaceEntry.IsRemaLinked;

                            // Copies the limit table row by row, both columns, using the merged
                            // entry's row count as the bound; the workspace table needs at least
                            // as many rows or the indexer throws and the merge returns false.
                            for (int i = 0; i < tmpMergeEntry.Limit.GetLength(0); i++)
                            {
                                tmpMergeEntry.Limit[i, 0] = tmpWorkspaceEntry.Limit[i, 0];
                                tmpMergeEntry.Limit[i, 1] = tmpWorkspaceEntry.Limit[i, 1];
                            }

                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                            // New variables start unselected and flagged IsInsert, whereas the
                            // database-backed cases take isDBDataSelected.
                            tmpMergeEntry.IsSelected = false;
                            tmpMergeEntry.IsInsert = true;

                            // An empty entry replaces the null left by TryGetValue so that a
                            // database state-name collection can be handed to mergeStateName by
                            // reference.
                            if (tmpDBEntry == null)
                            {
                                tmpDBEntry = new VariableEntry();
                            }

                            // mergeStateName fills the merged entry's StateNameCollection and
                            // removes processed keys from the workspace entry's own collection,
                            // because the actual collections are passed.
                            mergeStateName(ref tmpMergeEntry.StateNameCollection, ref tmpDBEntry.StateNameCollection, ref tmpWorkspaceEntry.StateNameCollection);

                            // Keyed by Import_Tag rather than by kvp.Key; a second variable with
                            // the same Import_Tag makes Add throw and the whole merge return
                            // false.
                            tmpVariables.VariablesMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                        else
                        {
                            // isEqual starts true and each check below can only turn it false;
                            // once it is false, && skips the remaining comparison calls.
                            bool isEqual = true;

                            // A changed Reference is reported as a rename. For example, database
                            // 'Tank1' and workspace 'Tank2' add the pair 'Variable ' and "Renamed
                            // from 'Tank1' to 'Tank2'" to ListOfRenamedObjects and force the
                            // update path.
                            if (tmpWorkspaceEntry.Reference != tmpDBEntry.Reference)
                            {
                                tmpMergeEntry.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Variable ", "Renamed from '" + tmpDBEntry.Reference + "' to '" + tmpWorkspaceEntry.Reference + "'" });
                                tmpMergeEntry.IsUpdate = true;
                                isEqual = false;
                            }

                            // Meaning, PvID, ProjectGuid and IsRemaLinked are not compared: a
                            // difference only there still yields the unchanged case, where Meaning
                            // becomes the database FirstMeaning and the other three come from the
                            // workspace.
                            isEqual = isEqual && tmpWorkspaceEntry.Description == tmpDBEntry.Description;
                            isEqual = isEqual && tmpWorkspaceEntry.Datatype == tmpDBEntry.Datatype;
                            isEqual = isEqual && tmpWorkspaceEntry.FirstMeaning == tmpDBEntry.FirstMeaning;
                            isEqual = isEqual && tmpWorkspaceEntry.IsFollowingMeaningsEqual(tmpDBEntry.FollowMeanings);
                            isEqual = isEqual && tmpWorkspaceEntry.IsWaterfallListEqual(tmpDBEntry.Waterfalls);
                            isEqual = isEqual && tmpWorkspaceEntry.IsEquipmentGuidEqual(tmpDBEntry.EquipmentGuid);
                            isEqual = isEqual && tmpWorkspaceEntry.RangeMax == tmpDBEntry.RangeMax;
                            isEqual = isEqual && tmpWorkspaceEntry.RangeMin == tmpDBEntry.RangeMin;
                            isEqual = isEqual && tmpWorkspaceEntry.Unit == tmpDBEntry.Unit;
                            isEqual = isEqual && tmpWorkspaceEntry.Decimals == tmpDBEntry.Decimals;
                            isEqual = isEqual && tmpWorkspaceEntry.HysteresisPos == tmpDBEntry.HysteresisPos;
                            isEqual = isEqual && tmpWorkspaceEntry.HysteresisNeg == tmpDBEntry.HysteresisNeg;

                            // Loops over the workspace limit rows and indexes the database table
                            // with the same row numbers; both columns of every row must match.
                            for (int i = 0; i < tmpWorkspaceEntry.Limit.GetLength(0); i++)
                            {
                                isEqual = isEqual && tmpWorkspaceEntry.Limit[i, 0] == tmpDBEntry.Limit[i, 0];
                                isEqual = isEqual && tmpWorkspaceEntry.Limit[i, 1] == tmpDBEntry.Limit[i, 1];
                            }

                            // State names take part in equality, so a changed state text alone
                            // sends the variable to the update branch.
                            isEqual = isEqual && tmpWorkspaceEntry.IsStateNameCollectionEqual(tmpDBEntry.StateNameCollection);

                            // Any variable whose equipment has IsUpdate true, which includes every
                            // one passed through the equipment check above, is never treated as
                            // unchanged even when all fields match.
                            if (tmpWorkspaceEntry.Equipment != null && tmpWorkspaceEntry.Equipment.IsUpdate == true)
                            {
                                isEqual = false;
                            }

                            // Unchanged case: content comes from the database entry, while PvID,
                            // ProjectGuid, EquipmentGuid, IsRemaLinked and Import_Tag still come
                            // from the workspace entry, and ID and ProjectID from the database.
                            if (isEqual)
                            {
                                tmpMergeEntry.PvID = tmpWorkspaceEntry.PvID;
                                tmpMergeEntry.ID = tmpDBEntry.ID;

                                tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                                tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                                tmpMergeEntry.ProjectID = tmpDBEntry.ProjectID;
                                tmpMergeEntry.Reference = tmpDBEntry.Reference;
                                tmpMergeEntry.Visualname = tmpDBEntry.Visualname;
                                tmpMergeEntry.Description = tmpDBEntry.Description;
                                tmpMergeEntry.Datatype = tmpDBEntry.Datatype;
                                // Meaning is filled from the database FirstMeaning, not from a
                                // database Meaning field.
                                tmpMergeEntry.Meaning = tmpDBEntry.FirstMeaning;
                                tmpMergeEntry.FirstMeaning = tmpDBEntry.FirstMeaning;
                                tmpMergeEntry.FollowMeanings = tmpDBEntry.FollowMeanings;
                                tmpMergeEntry.Waterfalls = tmpDBEntry.Waterfalls;
                                tmpMergeEntry.RangeMin = tmpDBEntry.RangeMin;
                                tmpMergeEntry.RangeMax = tmpDBEntry.RangeMax;
                                tmpMergeEntry.Unit = tmpDBEntry.Unit;
                                tmpMergeEntry.Decimals = tmpDBEntry.Decimals;
                                tmpMergeEntry.HysteresisNeg = tmpDBEntry.HysteresisNeg;
                                tmpMergeEntry.HysteresisPos = tmpDBEntry.HysteresisPos;
                                tmpMergeEntry.IsRemaLinked = tmpWorkspaceEntry.IsRemaLinked;

                                for (int i = 0; i < tmpWorkspaceEntry.Limit.GetLength(0); i++)
                                {
                                    tmpMergeEntry.Limit[i, 0] = tmpDBEntry.Limit[i, 0];
                                    tmpMergeEntry.Limit[i, 1] = tmpDBEntry.Limit[i, 1];
                                }

                                tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                                // Matched entries are preselected according to isDBDataSelected;
                                // IsUpdate is false here and IsInsert is never set.
                                tmpMergeEntry.IsSelected = isDBDataSelected;
                                tmpMergeEntry.IsUpdate = false;

                                mergeStateName(ref tmpMergeEntry.StateNameCollection, ref tmpDBEntry.StateNameCollection, ref tmpWorkspaceEntry.StateNameCollection);
                            }
                            else
                            {
                                // Changed case: content comes from the workspace entry, while the
                                // database ID and ProjectID are kept on the merged entry.
                                tmpMergeEntry.PvID = tmpWorkspaceEntry.PvID;
                                tmpMergeEntry.ID = tmpDBEntry.ID;

                                tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                                tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                                tmpMergeEntry.ProjectID = tmpDBEntry.ProjectID;
                                tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                                // Visualname keeps the database value even on a rename; only
                                // Reference takes the new name.
                                tmpMergeEntry.Visualname = tmpDBEntry.Visualname;
                                tmpMergeEntry.Description = tmpWorkspaceEntry.Description;
                                tmpMergeEntry.Datatype = tmpWorkspaceEntry.Datatype;
                                tmpMergeEntry.Meaning = tmpWorkspaceEntry.Meaning;
                                tmpMergeEntry.FirstMeaning = tmpWorkspaceEntry.FirstMeaning;
                                tmpMergeEntry.FollowMeanings = tmpWorkspaceEntry.FollowMeanings;
                                tmpMergeEntry.Waterfalls = tmpWorkspaceEntry.Waterfalls;
                                tmpMergeEntry.RangeMin = tmpWorkspaceEntry.RangeMin;
                                tmpMergeEntry.RangeMax = tmpWorkspaceEntry.RangeMax;
                                tmpMergeEntry.Unit = tmpWorkspaceEntry.Unit;
                                tmpMergeEntry.Decimals = tmpWorkspaceEntry.Decimals;
                                tmpMergeEntry.HysteresisNeg = tmpWorkspaceEntry.HysteresisNeg;
                                tmpMergeEntry.HysteresisPos = tmpWorkspaceEntry.HysteresisPos;
                                tmpMergeEntry.IsRemaLinked = tmpWorkspaceEntry.IsRemaLinked;

                                for (int i = 0; i < tmpMergeEntry.Limit.GetLength(0); i++)
                                {
                                    tmpMergeEntry.Limit[i, 0] = tmpWorkspaceEntry.Limit[i, 0];
                                    tmpMergeEntry.Limit[i, 1] = tmpWorkspaceEntry.Limit[i, 1];
                                }

                                tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                                tmpMergeEntry.IsSelected = isDBDataSelected;
                                // Set for every changed variable, in addition to the IsUpdate
                                // already set when a rename was detected.
                                tmpMergeEntry.IsUpdate = true;

                                mergeStateName(ref tmpMergeEntry.StateNameCollection, ref tmpDBEntry.StateNameCollection, ref tmpWorkspaceEntry.StateNameCollection);
                            }

                            // Both compared branches add under the workspace Import_Tag, the same
                            // key the insert branch uses.
                            tmpVariables.VariablesMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                    }

                    // Removal uses the merged Import_Tag keys, so only source entries stored under
                    // those same keys leave; what remains in VariablesDB are database variables
                    // that no workspace variable was merged under.
                    foreach (KeyValuePair<string, VariableEntry> kvp in tmpVariables.VariablesMerged)
                    {
                        tmpVariables.VariablesDB.Remove(kvp.Key);
                        tmpVariables.VariablesWorkspace.Remove(kvp.Key);
                    }

                    // Leftover database variables become deletions only when they belong to a
                    // project present in ProjectsMerged; the rest are dropped by the Clear below.
                    if (tmpVariables.VariablesDB.Count > 0)
                    {

                        Parameter_Projects tmpProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];

                        foreach (KeyValuePair<string, VariableEntry> kvp in tmpVariables.VariablesDB)
                        {
                            // The project key is the Import_Tag text before the first underscore,
                            // e.g. 'P7_Level' gives 'P7'; a tag with no underscore is used whole.
                            string tmpIdxVar = kvp.Value.Import_Tag.Split(new char[] { '_' }).First();

                            if (tmpProjects.ProjectsMerged.ContainsKey(tmpIdxVar))
                            {
                                // The database entry object itself is flagged and moved into the
                                // merged dictionary, not a new entry.
                                VariableEntry tmpVariableDelete = kvp.Value;
                                tmpVariableDelete.IsDeleted = true;
                                tmpVariableDelete.IsSelected = isDBDataSelected;

                                // Added under the database entry's own Import_Tag; Add throws if
                                // that tag was already merged from the workspace side.
                                tmpVariables.VariablesMerged.Add(tmpVariableDelete.Import_Tag, tmpVariableDelete);
                            }
                        }

                        // Clearing consumes the database side, so a second call without reloading
                        // VariablesDB finds no deletions.
                        tmpVariables.VariablesDB.Clear();
                    }

                    // Reached only when no step above threw.
                    return true;
                }
                catch (Exception exc)
                {
                    // Exception.Data is a dictionary, so string concatenation prints its type name
                    // rather than its contents.
                    Debug.Print("ERROR mergeVariables: " + exc.Message + " " + exc.Source + " " + exc.Data);
                    return false;
                }
            }
            /// <summary>
            /// Builds ArchivesMerged by the same pattern as mergeVariables, using archive fields,
            /// and merges each archive's variable list through mergeArchiveVariables. It then fills
            /// empty SourceShortName values, first from a uniquely matching parent archive and then
            /// through recursiveFindDepthFollowArchive. Returns false if anything throws.
            /// </summary>
            private bool mergeArchives()
            {
                try
                {
                    Parameter_Archives tmpArchives = (Parameter_Archives)parametersWizard[(int)WizardExportParameter.Archives];
                    tmpArchives.ArchivesMerged.Clear();
                    ArchiveEntry tmpDBEntry;
                    ArchiveEntry tmpMergeEntry;

                    foreach (KeyValuePair<string, ArchiveEntry> kvp in tmpArchives.ArchivesWorkspace)
                    {
                        tmpDBEntry = new ArchiveEntry();
                        tmpMergeEntry = new ArchiveEntry();

                        ArchiveEntry tmpWorkspaceEntry = kvp.Value;

                        // Same lookup rule as for variables: a missing key leaves tmpDBEntry null
                        // and the workspace entry becomes an insert.
                        if (!tmpArchives.ArchivesDB.TryGetValue(kvp.Key, out tmpDBEntry))
                        {
                            tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                            // New archives get Parent_ID 0, while matched archives keep the
                            // database Parent_ID.
                            tmpMergeEntry.Parent_ID = 0;
                            tmpMergeEntry.ArchiveShortName = tmpWorkspaceEntry.ArchiveShortName;
                            tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                            tmpMergeEntry.Visualname = tmpWorkspaceEntry.Visualname;
                            tmpMergeEntry.LongName = tmpWorkspaceEntry.LongName;
                            tmpMergeEntry.SourceShortName = tmpWorkspaceEntry.SourceShortName;
                            tmpMergeEntry.Description = tmpWorkspaceEntry.Description;
                            tmpMergeEntry.Cycletime = tmpWorkspaceEntry.Cycletime;
                            tmpMergeEntry.BatchArchive = tmpWorkspaceEntry.BatchArchive;
                            tmpMergeEntry.DynPropertyModus = tmpWorkspaceEntry.DynPropertyModus;
                            tmpMergeEntry.DynPropertyCyclic = tmpWorkspaceEntry.DynPropertyCyclic;
                            tmpMergeEntry.DynPropertyTimeGap = tmpWorkspaceEntry.DynPropertyTimeGap;
                            tmpMergeEntry.DynPropertySavingCycle = tmpWorkspaceEntry.DynPropertySavingCycle;
                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;
                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;

                            tmpMergeEntry.IsSelected = false;
                            tmpMergeEntry.IsInsert = true;

                            // An empty ArchiveEntry replaces the null from TryGetValue so that its
                            // VariableArchiveCollection can be passed to mergeArchiveVariables by
                            // reference.
                            if (tmpDBEntry == null)
                            {
                                tmpDBEntry = new ArchiveEntry();
                            }

                            mergeArchiveVariables(ref tmpMergeEntry.VariableArchiveCollection, ref tmpDBEntry.VariableArchiveCollection, ref tmpWorkspaceEntry.VariableArchiveCollection);

                            tmpArchives.ArchivesMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                        else
                        {
                            bool isEqual = true;

                            // Renames are detected and logged as for variables, with the prefix
                            // 'Archive '.
                            if (tmpWorkspaceEntry.Reference != tmpDBEntry.Reference)
                            {
                                tmpMergeEntry.IsRenamed = true;
                                ListOfRenamedObjects.Add(new string[] { "Archive ", "Renamed from '" + tmpDBEntry.Reference + "' to '" + tmpWorkspaceEntry.Reference + "'" });
                                tmpMergeEntry.IsUpdate = true;
                                isEqual = false;
                            }

                            // Only Reference, Description, Cycletime, BatchArchive, the equipment
                            // GUID and the archive-variable list decide equality; LongName, the
                            // short names and the DynProperty values come from the workspace in
                            // both branches and are not compared.
                            isEqual = isEqual && tmpWorkspaceEntry.Description == tmpDBEntry.Description;
                            isEqual = isEqual && tmpWorkspaceEntry.Cycletime == tmpDBEntry.Cycletime;
                            isEqual = isEqual && tmpWorkspaceEntry.BatchArchive == tmpDBEntry.BatchArchive;
                            isEqual = isEqual && tmpWorkspaceEntry.IsEquipmentGuidEqual(tmpDBEntry.EquipmentGuid);
                            isEqual = isEqual && tmpWorkspaceEntry.IsVariableArchiveCollectionEqual(tmpDBEntry.VariableArchiveCollection);

                            if (isEqual)
                            {
                                // Unchanged archives take the database Import_Tag as their key and
                                // are explicitly marked neither insert nor update.
                                tmpMergeEntry.ID = tmpDBEntry.ID;
                                tmpMergeEntry.Project_ID = tmpDBEntry.Project_ID;
                                tmpMergeEntry.Parent_ID = tmpDBEntry.Parent_ID;
                                tmpMergeEntry.LongName = tmpWorkspaceEntry.LongName;
                                tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                                tmpMergeEntry.ArchiveShortName = tmpWorkspaceEntry.ArchiveShortName;
                                tmpMergeEntry.SourceShortName = tmpWorkspaceEntry.SourceShortName;
                                tmpMergeEntry.Reference = tmpDBEntry.Reference;
                                tmpMergeEntry.Visualname = tmpDBEntry.Visualname;
                                tmpMergeEntry.Description = tmpDBEntry.Description;
                                tmpMergeEntry.Cycletime = tmpDBEntry.Cycletime;
                                tmpMergeEntry.BatchArchive = tmpDBEntry.BatchArchive;
                                tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                                tmpMergeEntry.DynPropertyModus = tmpWorkspaceEntry.DynPropertyModus;
                                tmpMergeEntry.DynPropertyCyclic = tmpWorkspaceEntry.DynPropertyCyclic;
                                tmpMergeEntry.DynPropertyTimeGap = tmpWorkspaceEntry.DynPropertyTimeGap;
                                tmpMergeEntry.DynPropertySavingCycle = tmpWorkspaceEntry.DynPropertySavingCycle;
                                tmpMergeEntry.Import_Tag = tmpDBEntry.Import_Tag;

                                tmpMergeEntry.IsSelected = isDBDataSelected;
                                tmpMergeEntry.IsUpdate = false;
                                tmpMergeEntry.IsInsert = false;

                                // Called for unchanged archives too, so every merged archive gets
                                // a filled VariableArchiveCollection, and its matched archive
                                // variables are all flagged IsUpdate.
                                mergeArchiveVariables(ref tmpMergeEntry.VariableArchiveCollection, ref tmpDBEntry.VariableArchiveCollection, ref tmpWorkspaceEntry.VariableArchiveCollection);
                            }
                            else
                            {
                                // Changed archives carry workspace content together with the
                                // database ID, Project_ID, Parent_ID and Visualname.
                                tmpMergeEntry.ID = tmpDBEntry.ID;
                                tmpMergeEntry.Project_ID = tmpDBEntry.Project_ID;
                                tmpMergeEntry.Parent_ID = tmpDBEntry.Parent_ID;
                                tmpMergeEntry.LongName = tmpWorkspaceEntry.LongName;
                                tmpMergeEntry.EquipmentGuid = tmpWorkspaceEntry.EquipmentGuid;
                                tmpMergeEntry.ArchiveShortName = tmpWorkspaceEntry.ArchiveShortName;
                                tmpMergeEntry.SourceShortName = tmpWorkspaceEntry.SourceShortName;
                                tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                                tmpMergeEntry.Visualname = tmpDBEntry.Visualname;
                                tmpMergeEntry.Description = tmpWorkspaceEntry.Description;
                                tmpMergeEntry.Cycletime = tmpWorkspaceEntry.Cycletime;
                                tmpMergeEntry.BatchArchive = tmpWorkspaceEntry.BatchArchive;
                                tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                                tmpMergeEntry.DynPropertyModus = tmpWorkspaceEntry.DynPropertyModus;
                                tmpMergeEntry.DynPropertyCyclic = tmpWorkspaceEntry.DynPropertyCyclic;
                                tmpMergeEntry.DynPropertyTimeGap = tmpWorkspaceEntry.DynPropertyTimeGap;
                                tmpMergeEntry.DynPropertySavingCycle = tmpWorkspaceEntry.DynPropertySavingCycle;
                                tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                                tmpMergeEntry.IsSelected = isDBDataSelected;
                                tmpMergeEntry.IsUpdate = true;

                                mergeArchiveVariables(ref tmpMergeEntry.VariableArchiveCollection, ref tmpDBEntry.VariableArchiveCollection, ref tmpWorkspaceEntry.VariableArchiveCollection);
                            }

                            // Unchanged archives are keyed by the database Import_Tag and changed
                            // ones by the workspace Import_Tag.
                            tmpArchives.ArchivesMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                    }

                    foreach (KeyValuePair<string, ArchiveEntry> kvp in tmpArchives.ArchivesMerged)
                    {
                        tmpArchives.ArchivesDB.Remove(kvp.Key);
                        tmpArchives.ArchivesWorkspace.Remove(kvp.Key);
                    }

                    // Leftover database archives are deleted only when their Import_Tag prefix
                    // names a project in ProjectsMerged; all others are dropped by the Clear
                    // below.
                    if (tmpArchives.ArchivesDB.Count > 0)
                    {
                        Parameter_Projects tmpProjects = (Parameter_Projects)parametersWizard[(int)WizardExportParameter.Projects];

                        foreach (KeyValuePair<string, ArchiveEntry> kvp in tmpArchives.ArchivesDB)
                        {
                            // The project key is the text before the first underscore of
                            // Import_Tag, as for variables.
                            string tmpIdxArchive = kvp.Value.Import_Tag.Split(new char[] { '_' }).First();

                            if (tmpProjects.ProjectsMerged.ContainsKey(tmpIdxArchive))
                            {
                                ArchiveEntry tmpArchiveDelete = kvp.Value;
                                tmpArchiveDelete.IsDeleted = true;
                                // Deleted archives get ArchiveShortName from Reference and
                                // LongName from Description, overwriting what the database entry
                                // held.
                                tmpArchiveDelete.ArchiveShortName = tmpArchiveDelete.Reference;
                                tmpArchiveDelete.LongName = tmpArchiveDelete.Description;
                                tmpArchiveDelete.IsSelected = isDBDataSelected;

                                // The key check means a deletion never replaces or collides with
                                // an entry already merged under the same Import_Tag.
                                if (!tmpArchives.ArchivesMerged.ContainsKey(tmpArchiveDelete.Import_Tag))
                                {
                                    tmpArchives.ArchivesMerged.Add(tmpArchiveDelete.Import_Tag, tmpArchiveDelete);
                                }
                            }
                        }

                        tmpArchives.ArchivesDB.Clear();
                    }

                    // An entry with no SourceShortName and a non-zero FollowArchiveDepth takes the
                    // Reference of the merged archive whose ID equals its Parent_ID. For example,
                    // Parent_ID 12 with exactly one merged archive of ID 12 referenced 'ARC_A'
                    // gives 'ARC_A'; with zero or several matches the name stays empty.
                    foreach (ArchiveEntry archiveParentMerged in tmpArchives.ArchivesMerged.Values)
                    {
                        if (string.IsNullOrEmpty(archiveParentMerged.SourceShortName) && archiveParentMerged.FollowArchiveDepth != 0)
                        {
                            Dictionary<string, ArchiveEntry> tmpParentArchives = tmpArchives.ArchivesMerged
                                .Where(a => a.Value.ID == archiveParentMerged.Parent_ID)
                                .ToDictionary(k => k.Key, v => v.Value);

                            if (tmpParentArchives != null && tmpParentArchives.Count == 1)
                            {
                                // Only a property of the entry changes, not the dictionary's
                                // contents, so the enumeration over Values stays valid.
                                archiveParentMerged.SourceShortName = tmpParentArchives.Values.First().Reference;
                            }
                        }
                    }

                    // Entries still without a source name are handed by short name to
                    // recursiveFindDepthFollowArchive, together with the whole archive parameter
                    // set and the starting argument 0.
                    foreach (KeyValuePair<string, ArchiveEntry> kvp in tmpArchives.ArchivesMerged)
                    {
                        if (string.IsNullOrEmpty(kvp.Value.SourceShortName))
                        {
                            recursiveFindDepthFollowArchive(kvp.Value.ArchiveShortName, ref tmpArchives, 0);
                        }
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    Debug.Print("ERROR mergeArchives: " + exc.Message + " " + exc.Source + " " + exc.Data);
                    return false;
                }
            }
            /// <summary>
            /// Merges one variable's state names, keyed by Import_Tag. New workspace entries become
            /// inserts, matched ones are compared on RemaName, StateValue, StateText and
            /// Import_Tag, and database entries without a workspace match all become deletions,
            /// with no project filter. DicDB and DicWS are the callers' own collections, so
            /// processed keys are removed from them and DicDB ends empty. DicMerged is not cleared
            /// first; an Import_Tag already present makes Add throw and the method return false.
            /// </summary>
            private bool mergeStateName(ref Dictionary<string, StateNameEntry> DicMerged, ref Dictionary<string, StateNameEntry> DicDB, ref Dictionary<string, StateNameEntry> DicWS)
            {
                try
                {
                    StateNameEntry tmpDBEntry;
                    StateNameEntry tmpMergeEntry;

                    foreach (KeyValuePair<string, StateNameEntry> kvp in DicWS)
                    {
                        StateNameEntry tmpWorkspaceEntry = kvp.Value;
                        tmpMergeEntry = new StateNameEntry();

                        // No database match: a new insert that starts unselected.
                        if (!DicDB.TryGetValue(kvp.Key, out tmpDBEntry))
                        {
                            tmpMergeEntry.RemaName = tmpWorkspaceEntry.RemaName;
                            tmpMergeEntry.StateText = tmpWorkspaceEntry.StateText;
                            tmpMergeEntry.StateValue = tmpWorkspaceEntry.StateValue;
                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                            tmpMergeEntry.IsSelected = false;
                            tmpMergeEntry.IsInsert = true;

                            DicMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                        else
                        {
                            bool isEqual = true;

                            isEqual = isEqual && tmpWorkspaceEntry.RemaName == tmpDBEntry.RemaName;
                            isEqual = isEqual && tmpWorkspaceEntry.StateValue == tmpDBEntry.StateValue;
                            isEqual = isEqual && tmpWorkspaceEntry.StateText == tmpDBEntry.StateText;
                            // Import_Tag is part of the comparison, so an entry found under the
                            // same key but carrying a different tag goes to the update branch.
                            isEqual = isEqual && tmpWorkspaceEntry.Import_Tag == tmpDBEntry.Import_Tag;

                            if (isEqual)
                            {
                                // Equal: database values with the database VariableID; IsUpdate
                                // stays unset.
                                tmpMergeEntry.VariableID = tmpDBEntry.VariableID;
                                tmpMergeEntry.RemaName = tmpDBEntry.RemaName;
                                tmpMergeEntry.StateValue = tmpDBEntry.StateValue;
                                tmpMergeEntry.StateText = tmpDBEntry.StateText;
                                tmpMergeEntry.Import_Tag = tmpDBEntry.Import_Tag;
                                tmpMergeEntry.IsSelected = isDBDataSelected;
                            }
                            else
                            {
                                // Different: workspace values with the database VariableID, and
                                // IsUpdate set.
                                tmpMergeEntry.VariableID = tmpDBEntry.VariableID;
                                tmpMergeEntry.RemaName = tmpWorkspaceEntry.RemaName;
                                tmpMergeEntry.StateValue = tmpWorkspaceEntry.StateValue;
                                tmpMergeEntry.StateText = tmpWorkspaceEntry.StateText;
                                tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;
                                tmpMergeEntry.IsSelected = isDBDataSelected;
                                tmpMergeEntry.IsUpdate = true;
                            }

                            DicMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                        }
                    }

                    // Removes processed keys from both sides; any database entry left after this
                    // had no workspace entry under a merged key.
                    foreach (KeyValuePair<string, StateNameEntry> kvp in DicMerged)
                    {
                        DicDB.Remove(kvp.Key);
                        DicWS.Remove(kvp.Key);
                    }

                    if (DicDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, StateNameEntry> kvp in DicDB)
                        {
                            // Leftover database state names are reused as deletion entries and
                            // keep their own Import_Tag as key.
                            StateNameEntry tmpStateNameDelete = kvp.Value;
                            tmpStateNameDelete.IsDeleted = true;
                            tmpStateNameDelete.IsSelected = isDBDataSelected;

                            DicMerged.Add(tmpStateNameDelete.Import_Tag, tmpStateNameDelete);
                        }

                        DicDB.Clear();
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    Debug.Print("ERROR mergeStateName: " + exc.Message + " " + exc.Source + " " + exc.Data);
                    return false;
                }
            }
            /// <summary>
            /// Merges one archive's variable list. Matched entries are not compared: each one found
            /// in DicDB is flagged IsUpdate, takes its IDs and compression from the database and
            /// everything else from the workspace. DicMerged is cleared first, unmatched database
            /// entries become deletions, and DicDB and DicWS, the callers' own collections, lose
            /// their processed keys.
            /// </summary>
            private bool mergeArchiveVariables(ref Dictionary<string, ArchiveVariableEntry> DicMerged, ref Dictionary<string, ArchiveVariableEntry> DicDB, ref Dictionary<string, ArchiveVariableEntry> DicWS)
            {
                try
                {
                    DicMerged.Clear();

                    ArchiveVariableEntry tmpDBEntry;
                    ArchiveVariableEntry tmpMergeEntry;

                    foreach (KeyValuePair<string, ArchiveVariableEntry> kvp in DicWS)
                    {
                        ArchiveVariableEntry tmpWorkspaceEntry = kvp.Value;
                        tmpMergeEntry = new ArchiveVariableEntry();

                        if (!DicDB.TryGetValue(kvp.Key, out tmpDBEntry))
                        {
                            tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                            tmpMergeEntry.ArchiveShortName = tmpWorkspaceEntry.ArchiveShortName;
                            tmpMergeEntry.Commpression = tmpWorkspaceEntry.Commpression;
                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                            tmpMergeEntry.VarPvID = tmpWorkspaceEntry.VarPvID;
                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                            tmpMergeEntry.IsSelected = false;
                            tmpMergeEntry.IsInsert = true;
                        }
                        else
                        {
                            tmpMergeEntry.Reference = tmpWorkspaceEntry.Reference;
                            tmpMergeEntry.Archive_ID = tmpDBEntry.Archive_ID;
                            tmpMergeEntry.Variable_ID = tmpDBEntry.Variable_ID;
                            // Compression is the only content field kept from the database;
                            // reference, short name, GUID and PvID come from the workspace.
                            tmpMergeEntry.Commpression = tmpDBEntry.Commpression;
                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                            tmpMergeEntry.VarPvID = tmpWorkspaceEntry.VarPvID;
                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;
                            tmpMergeEntry.ArchiveShortName = tmpWorkspaceEntry.ArchiveShortName;

                            tmpMergeEntry.IsSelected = isDBDataSelected;
                            // Every matched archive variable is an update, whether or not anything
                            // differs.
                            tmpMergeEntry.IsUpdate = true;
                        }

                        // Keyed by Import_Tag; a duplicate tag throws and the method returns
                        // false.
                        DicMerged.Add(tmpMergeEntry.Import_Tag, tmpMergeEntry);
                    }

                    foreach (KeyValuePair<string, ArchiveVariableEntry> kvp in DicMerged)
                    {
                        DicDB.Remove(kvp.Key);
                        DicWS.Remove(kvp.Key);
                    }

                    if (DicDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, ArchiveVariableEntry> kvp in DicDB)
                        {
                            ArchiveVariableEntry tmpArchiveVariableDelete = kvp.Value;
                            tmpArchiveVariableDelete.IsDeleted = true;
                            tmpArchiveVariableDelete.IsSelected = isDBDataSelected;

                            DicMerged.Add(tmpArchiveVariableDelete.Import_Tag, tmpArchiveVariableDelete);
                        }

                        DicDB.Clear();
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    Debug.Print("ERROR mergeArchiveVariables: " + exc.Message + " " + exc.Source + " " + exc.Data);
                    return false;
                }
            }
            /// <summary>
            /// Merges equipment shift entries by the same pattern, but the merged dictionary is
            /// keyed by Shift, not Import_Tag. Matched shifts keep the database Project_ID,
            /// Equipment_ID, Shift and Import_Tag, take PfsGrEqGuid and ProjectGuid from the
            /// workspace, and are always flagged IsUpdate. Unmatched database shifts become
            /// deletions, and DicMerged is cleared before anything is added.
            /// </summary>
            private bool mergeEquipmentShift(ref Dictionary<string, EquipmentShiftEntry> DicMerged, ref Dictionary<string, EquipmentShiftEntry> DicDB, ref Dictionary<string, EquipmentShiftEntry> DicWS)
            {
                try
                {
                    DicMerged.Clear();

                    EquipmentShiftEntry tmpDBEntry;
                    EquipmentShiftEntry tmpMergeEntry;

                    foreach (KeyValuePair<string, EquipmentShiftEntry> kvp in DicWS)
                    {
                        EquipmentShiftEntry tmpWorkspaceEntry = kvp.Value;
                        tmpMergeEntry = new EquipmentShiftEntry();

                        if (!DicDB.TryGetValue(kvp.Key, out tmpDBEntry))
                        {
                            // New shifts copy Project_ID and Equipment_ID from the workspace
                            // entry.
                            tmpMergeEntry.Project_ID = tmpWorkspaceEntry.Project_ID;
                            tmpMergeEntry.Equipment_ID = tmpWorkspaceEntry.Equipment_ID;
                            tmpMergeEntry.Shift = tmpWorkspaceEntry.Shift;
                            tmpMergeEntry.PfsGrEqGuid = tmpWorkspaceEntry.PfsGrEqGuid;
                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                            tmpMergeEntry.Import_Tag = tmpWorkspaceEntry.Import_Tag;

                            tmpMergeEntry.IsSelected = false;
                            tmpMergeEntry.IsInsert = true;
                        }
                        else
                        {
                            tmpMergeEntry.Project_ID = tmpDBEntry.Project_ID;
                            tmpMergeEntry.Equipment_ID = tmpDBEntry.Equipment_ID;
                            tmpMergeEntry.Shift = tmpDBEntry.Shift;
                            tmpMergeEntry.PfsGrEqGuid = tmpWorkspaceEntry.PfsGrEqGuid;
                            tmpMergeEntry.ProjectGuid = tmpWorkspaceEntry.ProjectGuid;
                            tmpMergeEntry.Import_Tag = tmpDBEntry.Import_Tag;

                            tmpMergeEntry.IsSelected = isDBDataSelected;
                            tmpMergeEntry.IsUpdate = true;
                        }

                        // Because the key is Shift, two workspace entries with the same Shift make
                        // Add throw and the method return false.
                        DicMerged.Add(tmpMergeEntry.Shift, tmpMergeEntry);
                    }

                    // Removal uses Shift keys, so source entries leave only when they are stored
                    // under their Shift value.
                    foreach (KeyValuePair<string, EquipmentShiftEntry> kvp in DicMerged)
                    {
                        DicDB.Remove(kvp.Key);
                        DicWS.Remove(kvp.Key);
                    }

                    if (DicDB.Count > 0)
                    {
                        foreach (KeyValuePair<string, EquipmentShiftEntry> kvp in DicDB)
                        {
                            EquipmentShiftEntry tmpShiftDelete = kvp.Value;
                            tmpShiftDelete.IsDeleted = true;
                            tmpShiftDelete.IsSelected = isDBDataSelected;

                            DicMerged.Add(tmpShiftDelete.Shift, tmpShiftDelete);
                        }

                        DicDB.Clear();
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    Debug.Print("ERROR mergeEquipmentShift: " + exc.Message + " " + exc.Source + " " + exc.Data);
                    return false;
                }
            }
            /// <summary>
            /// Runs the database write steps in a fixed order: equipments, event classes, event
            /// groups, users, projects, variables, archives. Each step is preceded by a separator
            /// line and a progress value. False is returned only when an exception reaches this
            /// method.
            /// </summary>
            private bool insertsDB(ref ListBox LsbFinish, ref ProgressBar PgbFinish, uint Visualname)
            {
                try
                {
                    // The value passed before each step rises by 10, from 10 before equipments to
                    // 70 before archives; nothing is posted after the last step.
                    updateFinishControls(ref LsbFinish, ref PgbFinish, 10, "==============================================================================================================");
                    insertEquipments(ref LsbFinish, workspaceCollector.rootEquipmentModel);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 20, "==============================================================================================================");
                    insertEventClasses(ref LsbFinish);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 30, "==============================================================================================================");
                    insertEventGroups(ref LsbFinish);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 40, "==============================================================================================================");
                    insertUsers(ref LsbFinish);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 50, "==============================================================================================================");
                    insertProjects(ref LsbFinish);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 60, "==============================================================================================================");
                    // Visualname is forwarded here and to no other step.
                    insertVariables(ref LsbFinish, Visualname);

                    updateFinishControls(ref LsbFinish, ref PgbFinish, 70, "==============================================================================================================");
                    insertArchive(ref LsbFinish);

                    return true;
                }
                catch (Exception exc)
                {
                    Debug.Print("ERROR insertsDB: " + exc.Message + " " + exc.Source);
                    return false;
                }
            }
            /// <summary>
            /// Inserts every merged equipment flagged IsInsert and IsSelected, then, in a second
            /// pass over the same entries, updates their parent and model IDs, so that update runs
            /// only after every insert has been attempted. Successes add to countInserts; each
            /// failed insert or failed parent and model update adds to countErrors. Entries
            /// attempted in the first pass, successful or not, are then removed from
            /// EquipmentsMerged.
            /// </summary>
            private bool insertEquipments(ref ListBox LsbFinish)
            {
                try
                {
                    Parameter_Equipments tmpEquipments = (Parameter_Equipments)parametersWizard[(int)WizardExportParameter.Equipments];

                    List<string> tmpRemoveList = new List<string>();

                    LsbFinish.Items.Add("   Insert equipments into the Database...wait");
                    LsbFinish.Items.Add("==============================================================================================================");

                    foreach (KeyValuePair<string, EquipmentEntry> kvp in tmpEquipments.EquipmentsMerged)
                    {
                        if (kvp.Value.IsInsert && kvp.Value.IsSelected)
                        {
                            // A result line is written right after each insert attempt.
                            if (sqlCollector.InsertEquipment(kvp.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' successful!");
                                countInserts++;
                            }
                            else
                            {
                                LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR!");
                                countErrors++;
                            }
                            // The key is collected even when the insert failed; removal waits
                            // until after both loops because changing a Dictionary during its
                            // foreach throws InvalidOperationException.
                            tmpRemoveList.Add(kvp.Key);

                            // Scrolls to the newest line, and Update forces an immediate repaint
                            // of the list box while the loop is still running.
                            LsbFinish.TopIndex = LsbFinish.Items.Count - 1;
                            LsbFinish.Update();
                        }
                    }

                    // Uses the same flags as the first pass, so entries whose insert failed are
                    // also passed to UpdateEquipmentParentAndModelID.
                    foreach (KeyValuePair<string, EquipmentEntry> kvp in tmpEquipments.EquipmentsMerged)
                    {
                        if (kvp.Value.IsInsert && kvp.Value.IsSelected)
                        {
                            if (!sqlCollector.UpdateEquipmentParentAndModelID(kvp.Value))
                            {
                                LsbFinish.Items.Add("       Insert: '" + kvp.Value.Visualname + "' ERROR update Parent and Model ID!");
                                countErrors++;
                            }
                        }
                    }

                    // An empty list means no entry was both IsInsert and IsSelected.
                    if (tmpRemoveList.Count == 0)
                    {
                        LsbFinish.Items.Add("       No new equipments.");
                    }
                    else
                    {
                        foreach (string equipRef in tmpRemoveList.ToArray())
                        {
                            tmpEquipments.EquipmentsMerged.Remove(equipRef);
                        }
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    // Any exception also counts as one more error, whereas the merge methods only
                    // print it.
                    Debug.Print("ERROR insertEquipment: " + exc.Message + " " + exc.Source);
                    countErrors++;
                    return false;
                }
            }
        }
    }
}
