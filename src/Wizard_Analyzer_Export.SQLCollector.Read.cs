/*
 * Reads export data from a SQL Server database into the wizard's in-memory entry types, as the
 * read side of SQLCollector. The Get*Entries methods each run a SELECT through selectDataSet, turn
 * every accepted row into an entry, and key it by a tag so that a repeated key keeps only the
 * first row. Some of them run more lookups for each row while the outer reader is still being
 * read, such as project shifts, variable state names and archive links. The internal helpers turn
 * import tags and GUID strings back into database IDs. Every method releases its reader through
 * closeAndDispose in a finally block, and any exception is printed to Debug and returned as null,
 * -1, false or 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;
 

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {

        public partial class SQLCollector : Wizard_Analyzer_Export.DataCollector
        {
            /// <summary>
            /// Doubles each single quote so the value can go inside a '...' literal in the queries
            /// below; for example a'b becomes a''b. Null stays null, and concatenating a null
            /// string gives an empty literal ''.
            /// </summary>
            private static string EscapeSqlLiteral(string value)
            {
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Returns a status code: 0 when EXPORT_HISTORY has no rows, 1 when CurrentGlobGUID
            /// appears in GLOBAL_PROJECT, -2 when the table has rows but not this GUID, -4 when the
            /// table has rows but the GUID is empty, and -1 on any exception.
            /// </summary>
            internal int GetGlobalInformation(string CurrentGlobGUID)
            {
                SqlDataReader SqlDataR = null;
                try
                {
                    // The first query only checks whether the history table holds any row at all;
                    // its contents are not read.
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[EXPORT_HISTORY]");
                    // HasRows is tested first, so on an empty table CurrentGlobGUID is never
                    // touched and a null GUID returns 0. On a non-empty table a null GUID throws
                    // here, and the catch block turns that into -1.
                    if (SqlDataR.HasRows && !(CurrentGlobGUID.Equals(string.Empty)))
                    {
                        closeAndDispose(SqlDataR);
                        // The reader must be closed before it is replaced by the filtered query,
                        // because the variable is overwritten here.
                        SqlDataR = selectDataSet("SELECT [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY] WHERE [GLOBAL_PROJECT] = '" + EscapeSqlLiteral(CurrentGlobGUID.ToString()) + "';");
                        if (SqlDataR.HasRows) {
                            closeAndDispose(SqlDataR);
                            return 1;
                        }
                        else {
                            closeAndDispose(SqlDataR);
                            return -2;
                        }
                    }
                    else if (SqlDataR.HasRows && (CurrentGlobGUID.Equals(string.Empty))) return -4;
                    else {
                        // The table has no rows, so a 0 result means nothing has been exported
                        // yet, whatever GUID was passed.
                        closeAndDispose(SqlDataR);
                        return 0;
                    }//Database is empty
                }
                catch (System.Exception e)
                {
                    // Callers only see -1. The message goes to the debug output and nowhere else.
                    Debug.Print("ERROR GetGlobalInformation: " + e.Message + " " + e.Source);
                    return -1;
                }
                finally { if (SqlDataR != null) closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the user dictionary keyed by REFERENCE. The result is empty when the table
            /// has no rows and null when any row fails, for example when a DBNull ID makes the int
            /// cast throw, so a single bad row discards the whole result.
            /// </summary>
            public override Dictionary<string, UserEntry> GetUserEntries()
            {
                Dictionary<string, UserEntry> UserDic = null;
                SqlDataReader SqlDataR = null;

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[USER]");

                    // The dictionary is created only after the query succeeds, so a failed query
                    // reaches the catch block and never returns a partial dictionary.
                    UserDic = new Dictionary<string, UserEntry>();
                    while (SqlDataR.Read())
                    {
                        UserEntry ue = new UserEntry();
                        ue.Reference  = SqlDataR["REFERENCE"].ToString();
                        // If two rows share a REFERENCE, the first one read is kept and later ones
                        // are skipped without any message. No ORDER BY is given, so which row
                        // comes first depends on the server.
                        if (!UserDic.ContainsKey(ue.Reference))
                        {
                            ue.ID = (int)SqlDataR["ID"];
                            // For users, Name is copied from REFERENCE. The event class and group
                            // readers copy it from VISUALNAME instead.
                            ue.Name = ue.Reference ;
                            ue.Visualname = SqlDataR["VISUALNAME"].ToString();
                            ue.Description = SqlDataR["DESCRIPTION"].ToString();
                            ue.Roles = SqlDataR["ROLES"].ToString();
                            ue.Rights = SqlDataR["RIGHTS"].ToString();
                            ue.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                            UserDic.Add(ue.Reference, ue);
                        }
                    }
                    return UserDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetUserEntries SQL: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the event class dictionary keyed by REFERENCE, with the same first-row-wins
            /// rule and the same return of null when any row fails.
            /// </summary>
            public override Dictionary<string, EventClassEntry> GetEventClassEntries()
            {
                Dictionary<string, EventClassEntry> EventClassDic = null;
                SqlDataReader SqlDataR = null;

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[EVENTCLASS]");

                    EventClassDic = new Dictionary<string, EventClassEntry>();
                    while (SqlDataR.Read())
                    {
                            EventClassEntry ece = new EventClassEntry();
                            ece.Reference = SqlDataR["REFERENCE"].ToString();
                            // A repeated REFERENCE skips the rest of the row, so casts on a
                            // skipped row never run and cannot fail.
                            if (!EventClassDic.ContainsKey(ece.Reference))
                            {
                                ece.ID = (int)SqlDataR["ID"];
                                ece.Visualname = SqlDataR["VISUALNAME"].ToString();
                                // Name mirrors VISUALNAME here, unlike GetUserEntries where it
                                // mirrors REFERENCE.
                                ece.Name = ece.Visualname;
                                ece.Description = SqlDataR["DESCRIPTION"].ToString();
                                // These are unboxing casts, so each column must arrive as exactly
                                // a byte; a DBNull or any other numeric type throws
                                // InvalidCastException and the method returns null.
                                ece.Color_R = (byte)SqlDataR["COLOR_R"];
                                ece.Color_G = (byte)SqlDataR["COLOR_G"];
                                ece.Color_B = (byte)SqlDataR["COLOR_B"];
                                // Unboxing to short means SEVERITY must come back as a 16-bit
                                // integer; for example, an int column would make this line throw.
                                ece.Severity = (short)SqlDataR["SEVERITY"];
                                ece.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                                EventClassDic.Add(ece.Reference, ece);
                            }
                    }
                    return EventClassDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEventClassEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Reads event groups the same way as event classes, keyed by REFERENCE, with the same
            /// byte colour casts but without a severity column.
            /// </summary>
            public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
            {
                Dictionary<string, EventGroupEntry> EventGroupDic = null;
                SqlDataReader SqlDataR = null;

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[EVENTGROUP]");

                    EventGroupDic = new Dictionary<string, EventGroupEntry>();
                    while (SqlDataR.Read())
                    {
                            EventGroupEntry ege = new EventGroupEntry();
                            ege.Reference = SqlDataR["REFERENCE"].ToString();
                            // The first row wins for each REFERENCE; a later duplicate is dropped
                            // before any of its columns are read.
                            if (!EventGroupDic.ContainsKey(ege.Reference))
                            {
                                ege.ID = (int)SqlDataR["ID"];
                                ege.Visualname = SqlDataR["VISUALNAME"].ToString();
                                // As with event classes, Name is a copy of VISUALNAME.
                                ege.Name = ege.Visualname;
                                ege.Description = SqlDataR["DESCRIPTION"].ToString();
                                ege.Color_R = (byte)SqlDataR["COLOR_R"];
                                ege.Color_G = (byte)SqlDataR["COLOR_G"];
                                ege.Color_B = (byte)SqlDataR["COLOR_B"];
                                ege.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                                EventGroupDic.Add(ege.Reference, ege);
                            }
                    }
                    return EventGroupDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEventGroupEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the project dictionary keyed by IMPORT_TAG rather than REFERENCE, and loads
            /// each project's equipment shifts as it goes.
            /// </summary>
            public override Dictionary<string, ProjectEntry> GetProjectEntries()
            {
                Dictionary<string, ProjectEntry> ProjectDic = null;
                SqlDataReader SqlDataR = null;
                // The pattern is anchored only at the start, so a tag with text after the
                // 8-4-4-4-12 groups still matches. \w also accepts any letter, digit or
                // underscore, not only hex digits.
                string GuidCheck = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[PROJECT]");

                    ProjectDic = new Dictionary<string, ProjectEntry>();
                    while (SqlDataR.Read())
                    {
                        ProjectEntry pe = new ProjectEntry();
                        pe.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                        // Rows whose IMPORT_TAG fails the pattern are skipped without any message;
                        // for example a tag of "abc" or an empty DBNull tag never reaches the
                        // dictionary.
                        if (Regex.IsMatch(pe.Import_Tag, GuidCheck) && !ProjectDic.ContainsKey(pe.Import_Tag))
                        {
                            pe.ID =(int)SqlDataR["ID"];
                            pe.Reference = SqlDataR["REFERENCE"].ToString();
                            pe.Visualname = SqlDataR["VISUALNAME"].ToString();
                            pe.Description = SqlDataR["DESCRIPTION"].ToString();
                            pe.Server = SqlDataR["SERVER"].ToString();
                            pe.Standby = SqlDataR["STANDBY"].ToString();
                            // This runs a second query for every accepted project while the outer
                            // reader is still open. If that query fails, it returns null, and null
                            // is stored as the shift collection rather than ending this method.
                            pe.EquipmentShiftCollection = GetEquipmentShiftEntries(pe.ID); 
                            ProjectDic.Add(pe.Import_Tag, pe);
                        }
                    }
                    return ProjectDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetProjectEntries DB: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the equipment dictionary keyed by REFERENCE, which must match the same
            /// GUID-shaped pattern used for projects.
            /// </summary>
            public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
            {
                Dictionary<string, EquipmentEntry> EquipmentDic = null;
                SqlDataReader SqlDataR = null;
                // This is the same start-anchored pattern as in GetProjectEntries, but here it is
                // applied to REFERENCE instead of IMPORT_TAG.
                string GuidCheck = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[EQUIPMENT]");

                    EquipmentDic = new Dictionary<string, EquipmentEntry>();
                    while (SqlDataR.Read())
                    {
                        EquipmentEntry ee = new EquipmentEntry();
                        ee.Reference = SqlDataR["REFERENCE"].ToString();
                        // Rows that fail the pattern, and repeats of an already stored REFERENCE,
                        // are skipped.
                        if (Regex.IsMatch(ee.Reference, GuidCheck) && !EquipmentDic.ContainsKey(ee.Reference))
                        {
                            ee.ID =(int)SqlDataR["ID"];
                            ee.Visualname = SqlDataR["VISUALNAME"].ToString();
                            ee.Description = SqlDataR["DESCRIPTION"].ToString();
                            ee.NestingLevel = (int)SqlDataR["NESTINGLEVEL"];
                            // A NULL parent or model becomes 0, so callers cannot tell an absent
                            // link from a real ID of 0. NESTINGLEVEL just above has no such guard,
                            // so a NULL there throws.
                            ee.ParentId = SqlDataR["PARENT_ID"] == System.DBNull.Value ? 0 : (int)SqlDataR["PARENT_ID"];
                            ee.ModelId = SqlDataR["MODEL_ID"] == System.DBNull.Value ? 0 : (int)SqlDataR["MODEL_ID"];
                            ee.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                            EquipmentDic.Add(ee.Reference, ee);
                        }
                    }
                    return EquipmentDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipmentEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the variable dictionary keyed by IMPORT_TAG. For each variable it also loads
            /// its state names, linked equipment references and whatever
            /// getMeandingsAndWaterfallEntries adds. One variable row that fails a cast makes the
            /// whole method return null.
            /// </summary>
            public override Dictionary<string, VariableEntry> GetVariableEntries()
            {
                Dictionary<string, VariableEntry> VariableDic = null;
                SqlDataReader SqlDataR = null;
                string GuidCheck = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

                try
                {
                    // All columns are read by name below, so this SELECT * relies on VARIABLE
                    // providing every one of those column names.
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[VARIABLE];");

                    VariableDic = new Dictionary<string, VariableEntry>();
                    while (SqlDataR.Read())
                    {
                        VariableEntry ve = new VariableEntry();
                        ve.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                        // The same GUID-prefix pattern filters variables by IMPORT_TAG, and only
                        // the first row for each tag is processed.
                        if (Regex.IsMatch(ve.Import_Tag, GuidCheck) && !VariableDic.ContainsKey(ve.Import_Tag))
                        {
                            ve.ID = (int)SqlDataR["ID"];
                            ve.ProjectID = (int)SqlDataR["PROJECT_ID"];
                            ve.Reference = SqlDataR["REFERENCE"].ToString();
                            ve.Visualname = SqlDataR["VISUALNAME"].ToString();
                            ve.Description = SqlDataR["DESCRIPTION"].ToString();
                            // The conditional's type is object, so the outer cast unboxes it. A
                            // non-null DATATYPE must therefore be stored as a 16-bit integer, and
                            // NULL gives 0.
                            ve.Datatype = (Int16)(SqlDataR["DATATYPE"] == System.DBNull.Value  ? (Int16)0 : SqlDataR["DATATYPE"]);
                            ve.FirstMeaning = SqlDataR["MEANING"].ToString();
                            // Each nullable double column falls back to 0 on NULL. A non-null
                            // value must unbox as double, which fits a float column.
                            ve.RangeMin = SqlDataR["RANGE_MIN"] == System.DBNull.Value ? 0 : (double)SqlDataR["RANGE_MIN"];
                            ve.RangeMax = SqlDataR["RANGE_MAX"] == System.DBNull.Value ? 0 : (double)SqlDataR["RANGE_MAX"];
                            ve.Unit =SqlDataR["UNIT"] == System.DBNull.Value ? "" : SqlDataR["UNIT"].ToString();
                            // DECIMALS follows the same unboxing rule as DATATYPE; the extra null
                            // test is never true for a value that comes back from the reader
                            // indexer.
                            ve.Decimals = (System.Int16)(SqlDataR["DECIMALS"] == System.DBNull.Value || SqlDataR["DECIMALS"] == null ? (System.Int16)0 : SqlDataR["DECIMALS"]);
                            ve.HysteresisNeg = SqlDataR["HYSTERESIS_NEG"] == System.DBNull.Value ? 0 : (double)SqlDataR["HYSTERESIS_NEG"];
                            ve.HysteresisPos = SqlDataR["HYSTERESIS_POS"] == System.DBNull.Value ? 0 : (double)SqlDataR["HYSTERESIS_POS"];
                            // Limit is indexed as [limit number minus 1, bound], where bound 0 is
                            // MIN and 1 is MAX; for example LIMIT3_MAX goes to Limit[2, 1]. The
                            // array must therefore already be at least 4 by 2 when the entry is
                            // constructed.
                            ve.Limit[0, 1] = SqlDataR["LIMIT1_MAX"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT1_MAX"];
                            ve.Limit[0, 0] = SqlDataR["LIMIT1_MIN"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT1_MIN"];
                            ve.Limit[1, 1] = SqlDataR["LIMIT2_MAX"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT2_MAX"];
                            ve.Limit[1, 0] = SqlDataR["LIMIT2_MIN"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT2_MIN"];
                            ve.Limit[2, 1] = SqlDataR["LIMIT3_MAX"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT3_MAX"];
                            ve.Limit[2, 0] = SqlDataR["LIMIT3_MIN"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT3_MIN"];
                            ve.Limit[3, 1] = SqlDataR["LIMIT4_MAX"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT4_MAX"];
                            ve.Limit[3, 0] = SqlDataR["LIMIT4_MIN"] == System.DBNull.Value ? 0 : (double)SqlDataR["LIMIT4_MIN"];
                            // Both per-variable lookups run while the outer reader is open, and
                            // either may store null in the entry if its own query fails.
                            ve.StateNameCollection  = GetSateNameEntries(ve.ID);
                            ve.EquipmentGuid = GetLinkedEquipmentGuidFromVariable(ve.ID);
                            // The entry is added before getMeandingsAndWaterfallEntries runs, so
                            // that call works on an object that is already in the dictionary.
                            if (!VariableDic.ContainsKey(ve.Import_Tag)) VariableDic.Add(ve.Import_Tag, ve);
                            getMeandingsAndWaterfallEntries(ref ve);
                        }
                    }
                    return VariableDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetVariableEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }




            /// <summary>
            /// Builds the archive dictionary keyed by IMPORT_TAG, together with each archive's
            /// variable links and linked equipment references.
            /// </summary>
            public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
            {
                // Archive tags need a suffix after the GUID-shaped prefix: an underscore and two
                // word characters. For example "<guid>_AB" matches, while a bare GUID does not.
                string GuidCheck = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w{2}";
                Dictionary<string, ArchiveEntry> ArchiveDic = null;
                SqlDataReader SqlDataR = null;

                try
                {
                    SqlDataR = selectDataSet("SELECT * FROM dbo.[ARCHIV];");
                    
                    ArchiveDic = new Dictionary<string, ArchiveEntry>();
                    while (SqlDataR.Read())
                    {
                        ArchiveEntry ae = new ArchiveEntry();
                        ae.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                        if (Regex.IsMatch(ae.Import_Tag, GuidCheck) && !ArchiveDic.ContainsKey(ae.Import_Tag))
                        {
                            ae.ID = (int)SqlDataR["ID"];
                            ae.Project_ID =  (int)SqlDataR["PROJECT_ID"];
                            ae.Reference = SqlDataR["REFERENCE"].ToString();
                            ae.Visualname = SqlDataR["VISUALNAME"].ToString();
                            ae.Description = SqlDataR["DESCRIPTION"].ToString();
                            // Convert.ToInt64 accepts any numeric column type, unlike the unboxing
                            // casts, so CYCLETIME may be int, bigint or decimal.
                            ae.Cycletime = System.Convert.ToInt64(SqlDataR["CYCLETIME"]);
                            // LOTARCHIV must arrive as a boolean, as a bit column would; a NULL
                            // throws InvalidCastException and the method returns null.
                            ae.BatchArchive = (bool)SqlDataR["LOTARCHIV"];
                            // A NULL parent becomes 0, following the same convention as
                            // GetEquipmentEntries.
                            ae.Parent_ID = SqlDataR["PARENT_ID"] == System.DBNull.Value ? 0 : (int)SqlDataR["PARENT_ID"];
                            // Two more queries run for each accepted archive; either result can be
                            // null if that lookup fails.
                            ae.VariableArchiveCollection = GetArchiveVariableEntries(ae.ID);
                            ae.EquipmentGuid = GetLinkedEquipmentGuidFromArchive(ae.ID);
                            ArchiveDic.Add(ae.Import_Tag, ae);
                        }
                    }
                                       
                    return ArchiveDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetArchiveEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Returns the state names of one variable, keyed by IMPORT_TAG. The dictionary is
            /// empty when there are no rows and null on error, and the caller stores either one on
            /// the variable entry.
            /// </summary>
            public Dictionary<string, StateNameEntry> GetSateNameEntries(int VariableID)
            {
                Dictionary<string, StateNameEntry> StateNameDic = new Dictionary<string, StateNameEntry>();
                SqlDataReader SqlDataR = null;
                // A tag must look like a GUID prefix followed by _, one or more word characters,
                // another _ and at least one more word character. For example "<guid>_Open_1"
                // matches.
                string GuidCheck = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w+_\w{1}";
                try
                {
                    // VariableID is an int, so only digits enter the SQL text and no quoting is
                    // needed.
                    SqlDataR  = selectDataSet("SELECT *" + "FROM dbo.[STATENAME] WHERE " + VariableID.ToString() + "= dbo.[STATENAME].VARIABLE_ID;");
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            StateNameEntry sne = new StateNameEntry();
                            sne.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                            // Rows whose tag lacks the GUID_name_x shape are ignored, even though
                            // they belong to this variable.
                            if (Regex.IsMatch(sne.Import_Tag, GuidCheck))
                            {
                                sne.VariableID = (int)SqlDataR["VARIABLE_ID"];
                                sne.StateValue = System.Convert.ToInt64(SqlDataR["VALUE"]);
                                sne.StateText = SqlDataR["TEXT"].ToString();
                                // A repeated tag keeps the first row read.
                                if (!StateNameDic.ContainsKey(sne.Import_Tag)) StateNameDic.Add(sne.Import_Tag, sne);
                            }
                        }
                    }
                    return StateNameDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetSateNames: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }
           
            /// <summary>
            /// Lists the REFERENCE of every equipment row linked to the variable through
            /// VARIABLEEQUIPMENT. The list is empty when there are no links and null on error.
            /// </summary>
            public List<string> GetLinkedEquipmentGuidFromVariable(int VariableID)
            {
                List<string> equipments = new List<string>();
                SqlDataReader SqlDataR = null;
                try
                {
                    // The comma join plus the ID equality acts as an inner join. With no ORDER BY
                    // and no DISTINCT, the list order depends on the server, and repeated links
                    // give repeated entries.
                    SqlDataR = selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE FROM dbo.[EQUIPMENT],dbo.[VARIABLEEQUIPMENT] WHERE " + VariableID.ToString() + "= dbo.[VARIABLEEQUIPMENT].VARIABLE_ID AND dbo.[VARIABLEEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            equipments.Add(SqlDataR["REFERENCE"].ToString());
                        }
                    }
                    // An empty list, not null, means the variable has no linked equipment.
                    return equipments;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetLinkedEquipmentGuidFromVariable: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }

            }

            /// <summary>
            /// Does the same as GetLinkedEquipmentGuidFromVariable, but follows ARCHIVEQUIPMENT
            /// links from one archive.
            /// </summary>
            public List<string> GetLinkedEquipmentGuidFromArchive(int ArchiveID)
            {
                List<string> equipments = new List<string>();
                SqlDataReader SqlDataR = null;
                try
                {
                    // ArchiveID is an int, so the concatenated filter holds only digits.
                    SqlDataR = selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE FROM dbo.[EQUIPMENT],dbo.[ARCHIVEQUIPMENT] WHERE " + ArchiveID.ToString() + "= dbo.[ARCHIVEQUIPMENT].ARCHIV_ID AND dbo.[ARCHIVEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            equipments.Add(SqlDataR["REFERENCE"].ToString());
                        }
                    }
                    return equipments;
                    
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetLinkedEquipmentGuidFromArchive: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Loads the variable links of one archive, keyed by the link row's IMPORT_TAG. The
            /// join adds the linked variable's REFERENCE to each link.
            /// </summary>
            public Dictionary<string, ArchiveVariableEntry> GetArchiveVariableEntries(int ArchiveID)
            {
                Dictionary<string, ArchiveVariableEntry > ArchiveVariableDic = new Dictionary<string, ArchiveVariableEntry>();
                SqlDataReader SqlDataR = null;
                try
                {
                    // Only links whose VARIABLE_ID matches an existing VARIABLE row come back,
                    // because the join requires both sides.
                    SqlDataR = selectDataSet("SELECT dbo.[VARIABLEARCHIV].ARCHIV_ID,dbo.[VARIABLEARCHIV].VARIABLE_ID,dbo.[VARIABLEARCHIV].COMPRESSION,dbo.[VARIABLEARCHIV].IMPORT_TAG,dbo.[VARIABLE].REFERENCE FROM dbo.[VARIABLEARCHIV],dbo.[VARIABLE] WHERE " + ArchiveID.ToString() + "= dbo.[VARIABLEARCHIV].ARCHIV_ID AND dbo.[VARIABLEARCHIV].VARIABLE_ID = dbo.[VARIABLE].ID;");                    
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            ArchiveVariableEntry ave = new ArchiveVariableEntry();
                            ave.Archive_ID = (int)SqlDataR["ARCHIV_ID"];
                            ave.Variable_ID = (int)SqlDataR["VARIABLE_ID"];
                            ave.Commpression = (int)SqlDataR["COMPRESSION"];
                            ave.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                            ave.Reference = SqlDataR["REFERENCE"].ToString();
                            // A repeated link tag keeps the first row; the fields of later rows
                            // are read but then discarded.
                            if (!ArchiveVariableDic.ContainsKey(ave.Import_Tag))
                            {
                                ArchiveVariableDic.Add(ave.Import_Tag, ave);
                            }
                        }
                    }
                    return ArchiveVariableDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetArchiveVariableEntries: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Loads one project's equipment shift rows, keyed by the SHIFT text.
            /// </summary>
            public Dictionary<string, EquipmentShiftEntry> GetEquipmentShiftEntries(int ProjectID)
            {
                Dictionary<string, EquipmentShiftEntry> EquipmentShiftDic = new Dictionary<string, EquipmentShiftEntry >();
                SqlDataReader SqlDataR = null;
                try
                {
                    // The int ProjectID is concatenated as digits only.
                    SqlDataR = selectDataSet("SELECT *"+ "FROM dbo.[EQUIPMENTSHIFT] WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID ="+ ProjectID +";");
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            EquipmentShiftEntry ese = new EquipmentShiftEntry();
                            ese.Project_ID = (int)SqlDataR["PROJECT_ID"];
                            ese.Equipment_ID = (int)SqlDataR["EQUIPMENT_ID"];
                            ese.Shift = SqlDataR["SHIFT"].ToString();
                            ese.Import_Tag = SqlDataR["IMPORT_TAG"].ToString();
                            // Because the key is SHIFT, two equipments in the same project with
                            // the same shift text keep only the first row read.
                            if (!EquipmentShiftDic.ContainsKey(ese.Shift))
                            {
                                EquipmentShiftDic.Add(ese.Shift, ese);
                            }
                        }
                    }
                    return EquipmentShiftDic;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipmentShiftEntries SQL: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }
            
            



            /// <summary>
            /// Looks up the variable ID by IMPORT_TAG and the equipment ID by REFERENCE, writing
            /// each into its ref argument. The result is true only when the equipment is found; a
            /// missing variable leaves VariableID at 0 but still returns true.
            /// </summary>
            internal bool GetEquipmentIDandVariableID(ref int EquipmentID, ref int VariableID, string EquipmentGuid, string VariableImportTag)
            {
                SqlDataReader SqlDataR = null;
                bool rt = true;
                try
                {
                    // Both outputs are reset first, so 0 means not found even when the caller
                    // passed other values in.
                    EquipmentID = 0;
                    VariableID = 0;

                    SqlDataR = selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(VariableImportTag) + "';");
                    if (SqlDataR.HasRows)
                    {
                        // Only the first matching row is read; any others are ignored.
                        SqlDataR.Read();
                        VariableID = (int)SqlDataR["ID"];
                    }
                    // The variable reader is closed here because SqlDataR is reused for the
                    // equipment query; the finally block covers only the last reader.
                    closeAndDispose(SqlDataR);
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + EscapeSqlLiteral(EquipmentGuid.ToString()) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        EquipmentID = (int)SqlDataR["ID"];
                    }
                    else
                    {
                        // A null EquipmentGuid throws at its ToString call before this point, and
                        // the catch block returns false while VariableID may already be set.
                        rt = false;
                    }
                    return rt;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipmentIDandVariableID: " + e.Message + " " + e.Source);
                    return false;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Resolves one equipment REFERENCE to its ID. It returns false with EquipmentID 0 when
            /// there is no row, and false on error.
            /// </summary>
            internal bool GetEquipmentID(ref int EquipmentID, string EquipmentGuid)
            {
                SqlDataReader SqlDataR = null;
                bool rt = true;
                try
                {
                    EquipmentID = 0;

                    SqlDataR = selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + EscapeSqlLiteral(EquipmentGuid.ToString()) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        EquipmentID = (int)SqlDataR["ID"];
                    }
                    else
                    {
                        rt = false;
                    }
                    return rt;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipmentID: " + e.Message + " " + e.Source);
                    return false;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Resolves an archive by IMPORT_TAG and an equipment by REFERENCE, with the same rules
            /// as GetEquipmentIDandVariableID: only the equipment lookup decides the bool result,
            /// and a missing archive leaves ArchiveID at 0.
            /// </summary>
            internal bool GetEquipmentIDandArchiveID(ref int EquipmentID, ref int ArchiveID, string EquipmentGuid, string ArchiveImportTag)
            {
                SqlDataReader SqlDataR = null;
                bool rt = true;
                try
                {
                    EquipmentID = 0;
                    ArchiveID = 0;

                    SqlDataR = selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(ArchiveImportTag) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        ArchiveID = (int)SqlDataR["ID"];
                    }
                    // The archive reader must be released before SqlDataR is reassigned.
                    closeAndDispose(SqlDataR);
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + EscapeSqlLiteral(EquipmentGuid.ToString()) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        EquipmentID = (int)SqlDataR["ID"];
                    }
                    else
                    {
                        rt = false;
                    }
                    return rt;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipmentIDandArchiveID: " + e.Message + " " + e.Source);
                    return false;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Returns the linked equipment IDs, not references, as strings for the variable with
            /// this import tag. It returns null when the tag is unknown and an empty list when the
            /// variable exists but has no links.
            /// </summary>
            internal List<string> GetEquipemntIDToLinkedVariables(string VariableImportTag)
            {
                SqlDataReader SqlDataR = null;
                List<string> VarLink = new List<string>();
                try
                {
                    int VariableID = 0;

                    // Only the first variable row with this tag is used.
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(VariableImportTag) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        VariableID = (int)SqlDataR["ID"];
                        closeAndDispose(SqlDataR);
                        // The numeric ID is placed inside quotes, so the server compares
                        // VARIABLE_ID with a string literal such as '42'.
                        SqlDataR = selectDataSet("SELECT [EQUIPMENT_ID] FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = '" + VariableID + "';");
                        while (SqlDataR.Read())
                        {
                            VarLink.Add(SqlDataR["EQUIPMENT_ID"].ToString());
                        }
                        return VarLink;
                    }
                    else
                    {
                        // Null here means the variable was not found, which callers must tell
                        // apart from an empty list of links.
                        return null;
                    }
                    
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipemntIDToLinkedVariables: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Does the same as GetEquipemntIDToLinkedVariables for an archive tag, returning
            /// EQUIPMENT_ID values from ARCHIVEQUIPMENT as strings.
            /// </summary>
            internal List<string> GetEquipemntIDToLinkedArchive(string ArchiveImportTag)
            {
                SqlDataReader SqlDataR = null;
                List<string> VarLink = new List<string>();
                try
                {
                    int ArchiveId = 0;

                    SqlDataR = selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(ArchiveImportTag) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        ArchiveId = (int)SqlDataR["ID"];
                        closeAndDispose(SqlDataR);
                        SqlDataR = selectDataSet("SELECT [EQUIPMENT_ID] FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = '" + ArchiveId + "';");
                        while (SqlDataR.Read())
                        {
                            VarLink.Add(SqlDataR["EQUIPMENT_ID"].ToString());
                        }
                        return VarLink;
                    }
                    else
                    {
                        // An unknown archive tag gives null; an empty list means the archive
                        // exists but has no equipment.
                        return null;
                    }
                    
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetEquipemntIDToLinkedArchive: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }


            /// <summary>
            /// Writes the variable ID and archive ID found for the two tags into ArchiveVariable.
            /// It returns 0 when both are found, 1 when only the variable is missing, 2 when the
            /// archive is missing (even if the variable is missing too, since 2 overwrites 1) and
            /// -1 on an exception.
            /// </summary>
            internal int GetArchiveIDandVariableID(string VariableImportTag, string ArchiveImportTag, ArchiveVariableEntry ArchiveVariable)
            {
                SqlDataReader SqlDataR = null;
                try
                {
                    // Fields of ArchiveVariable whose lookup fails keep whatever value they had
                    // before this call.
                    int ErrorCode = 0;//return valiable

                    SqlDataR = selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(VariableImportTag) + "';");
                    if (SqlDataR != null && SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        ArchiveVariable.Variable_ID = (int)SqlDataR["ID"];
                    }
                    else ErrorCode = 1;//Variable ID ERROR
                    // The variable reader is released before the variable is reused for the
                    // archive query.
                    if (SqlDataR != null) closeAndDispose(SqlDataR);

                    // This second lookup runs even after a variable miss, so ErrorCode can change
                    // from 1 to 2.
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(ArchiveImportTag) + "';");
                    if (SqlDataR != null && SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        ArchiveVariable.Archive_ID = (int)SqlDataR["ID"];
                    }
                    else ErrorCode = 2;//Archive ID ERROR

                    // For example, a known variable and an unknown archive set Variable_ID, leave
                    // Archive_ID unchanged and return 2.
                    return ErrorCode;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetArchiveIDandVariableID: " + e.Message + " " + e.Source);
                    return -1;
                }
                finally { closeAndDispose(SqlDataR); }
            }

            /// <summary>
            /// Returns the ID of the project with this IMPORT_TAG, or 0 both when none matches and
            /// when the query throws, so callers cannot tell the two cases apart.
            /// </summary>
            internal int GetProjectID(string ProjectGuid)
            {
                SqlDataReader SqlDataR = null;
                int ID = 0;
                try
                {
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[PROJECT] WHERE [IMPORT_TAG] = '" + EscapeSqlLiteral(ProjectGuid) + "';");
                    if (SqlDataR.HasRows)
                    {
                        SqlDataR.Read();
                        ID = (int)SqlDataR["ID"];
                    }
                    // When several projects share the tag, only the first row read supplies the
                    // ID.
                    return ID;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetProjectID: " + e.Message + " " + e.Source);
                    return ID;
                }
                finally { closeAndDispose(SqlDataR); }
            }


            /// <summary>
            /// Lists each variable link of an archive as one string of the form
            /// VARIABLE_ID;COMPRESSION;IMPORT_TAG. The list is empty when there are no links and
            /// null on error.
            /// </summary>
            internal List<string> GetVariableLinkedToArchive(string Archive_ID)
            {
                List<string> VariableID_Compression = new List<string>();
                SqlDataReader SqlDataR = null;
                try
                {    
                    // Archive_ID is taken as text and escaped, then compared as a quoted literal
                    // against ARCHIV_ID.
                    SqlDataR = selectDataSet("SELECT *FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = '" + EscapeSqlLiteral(Archive_ID) + "';");                    
                    if (SqlDataR.HasRows)
                    {
                        while (SqlDataR.Read())
                        {
                            string VarLinkConfig = string.Empty;
                            VarLinkConfig = SqlDataR["VARIABLE_ID"].ToString();
                            // For example, a row with VARIABLE_ID 17, COMPRESSION 3 and tag T
                            // gives "17;3;T". A NULL column becomes an empty field, as in "17;;T".
                            VarLinkConfig = VarLinkConfig + ";" + SqlDataR["COMPRESSION"].ToString();
                            VarLinkConfig = VarLinkConfig + ";" + SqlDataR["IMPORT_TAG"].ToString();
                            VariableID_Compression.Add(VarLinkConfig);
                        }
                        
                    }
                    return VariableID_Compression;
                }
                catch (System.Exception e)
                {
                    Debug.Print("ERROR GetVariableLinkedToArchive: " + e.Message + " " + e.Source);
                    return null;
                }
                finally { closeAndDispose(SqlDataR); }
            }
        }
    }

}
