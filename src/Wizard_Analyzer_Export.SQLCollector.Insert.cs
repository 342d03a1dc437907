using System;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export
    {

        public partial class SQLCollector : DataCollector
        {
            #region Private SQL-Command Methodes

            #region Read In Methodes


            /// <summary>
            /// Reads Meanings and Waterfalls for current selected variable on input
            /// </summary>
            /// <param name="variable"> variable to read for Meanings and Waterfalls</param>
            private void getMeandingsAndWaterfallEntries(ref VariableEntry variable)
            {
                // Declared outside the try so the finally can release whichever reader is current
                // when an exception leaves the method.
                SqlDataReader reader = null;
                try
                {
                    //Reads all meanings of a analyzer variable and adds them to its follow meaning list
                    reader = selectDataSet("SELECT dbo.[VARIABLEMEANING].MEANING FROM dbo.[VARIABLEMEANING] WHERE dbo.[VARIABLEMEANING].VARIABLE_ID = " + variable.ID.ToString() + ";");
                    if (reader != null)
                    {
                        // Entries are appended and the lists are not cleared first. Reading the
                        // same variable twice therefore duplicates its meanings and waterfalls.
                        while (reader.Read())
                        {
                            // A DBNull meaning becomes an empty string through ToString.
                            variable.FollowMeanings.Add(reader["MEANING"].ToString());
                        }
                    }

                    // The meanings reader is released here because the same variable is reassigned
                    // to the waterfall reader next. The finally only sees the last assigned
                    // reader.
                    closeAndDispose(reader);
                    //Reads all waterfall configurations of a analyzer variable and adds it to its waterfall list
                    reader = selectDataSet("SELECT *FROM dbo.[WATERFALL] WHERE dbo.[WATERFALL].VARIABLE_ID = " + variable.ID.ToString() + ";");
                    if (reader != null)
                    {
                        while (reader.Read())
                        {
                            Waterfall wf = new Waterfall();
                            wf.Name = reader["WF_MODEL_NAME"].ToString();
                            // Convert.ToInt32 and Convert.ToByte throw on a DBNull column, and
                            // Convert.ToByte also throws for values outside 0 to 255. The catch
                            // below then ends reading, and waterfalls added before the failing row
                            // stay in the list.
                            wf.Row = Convert.ToInt32(reader["ROW"]);
                            wf.Column = Convert.ToInt32(reader["COLUMN"]);
                            wf.Color_R = Convert.ToByte(reader["COLOR_R"]);
                            wf.Color_G = Convert.ToByte(reader["COLOR_G"]);
                            wf.Color_B = Convert.ToByte(reader["COLOR_B"]);
                            variable.Waterfalls.Add(wf);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR getMeandingsAndWaterfallEntries: " + e.Message + " " + e.Source);
                }
                finally
                {
                    closeAndDispose(reader);
                }
                
            }
            #endregion

            #region Insert Methodes

            /// <summary>
            /// Insert method for SQL command to Event Class table.
            /// </summary>
            /// <param name="EventClass"> Event class to insert event class related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertEventClass(EventClassEntry EventClass)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to event class table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[EVENTCLASS]([REFERENCE],[VISUALNAME],[DESCRIPTION],[COLOR_R],[COLOR_G],[COLOR_B],[SEVERITY],[IMPORT_TAG])" +
                        "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@COLOR_R,@COLOR_G,@COLOR_B,@SEVERITY,@IMPORT_TAG);");
                    
                    sqlcmd.Parameters.AddWithValue("@REFERENCE", EventClass.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", EventClass.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", EventClass.Description);
                    sqlcmd.Parameters.AddWithValue("@COLOR_R", EventClass.Color_R);
                    sqlcmd.Parameters.AddWithValue("@COLOR_G", EventClass.Color_G);   
                    sqlcmd.Parameters.AddWithValue("@COLOR_B", EventClass.Color_B);
                    sqlcmd.Parameters.AddWithValue("@SEVERITY", EventClass.Severity);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", EventClass.Import_Tag);
                    
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // A result of -1 from executeNonQueryCommand counts as a failed insert. The
                    // exception thrown here is caught right below, so callers only see false, and
                    // the message goes to the debug output.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertEventClass: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to Event Group table.
            /// </summary>
            /// <param name="EventGroup"> Event group class to insert event group related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertEventGroup(EventGroupEntry EventGroup)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to event group table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[EVENTGROUP]([REFERENCE],[VISUALNAME],[DESCRIPTION],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG])" +
                        "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@COLOR_R,@COLOR_G,@COLOR_B,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@REFERENCE", EventGroup.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", EventGroup.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", EventGroup.Description);
                    sqlcmd.Parameters.AddWithValue("@COLOR_R", EventGroup.Color_R);
                    sqlcmd.Parameters.AddWithValue("@COLOR_G", EventGroup.Color_G);
                    sqlcmd.Parameters.AddWithValue("@COLOR_B", EventGroup.Color_B);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", EventGroup.Import_Tag);
                    
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same rule as the event class insert: -1 means failure and is reported as
                    // false.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertEventGroup: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to User table .
            /// </summary>
            /// <param name="User"> User class to insert user related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertUser(UserEntry User)
            {
                try
                {   //Build SQL command with parameters which will be inserted to registered user table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[USER]([REFERENCE],[VISUALNAME],[DESCRIPTION],[ROLES],[RIGHTS],[IMPORT_TAG])" +
                        " VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@ROLES,@RIGHTS,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@REFERENCE", User.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", User.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", User.Description);
                    sqlcmd.Parameters.AddWithValue("@ROLES", User.Roles);
                    sqlcmd.Parameters.AddWithValue("@RIGHTS", User.Rights);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", User.Import_Tag);

                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same -1 rule. Any other result, including 0, is reported as success.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertUser: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to Equipment table.
            /// </summary>
            /// <param name="Equipment"> Equipment class to insert equipment related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertEquipment(EquipmentEntry Equipment)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to zenon equipment table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[EQUIPMENT]([REFERENCE],[VISUALNAME],[DESCRIPTION],[NESTINGLEVEL],[PARENT_ID],[MODEL_ID],[IMPORT_TAG])" +
                        "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@NESTINGLEVEL,@PARENT_ID,@MODEL_ID,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", Equipment.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                    sqlcmd.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                    // A ParentId of 0 means no parent equipment and is stored as NULL. Both
                    // branches are cast to object because the conditional operator needs one
                    // common type for DBNull and the ID.
                    sqlcmd.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == 0 ? (object)DBNull.Value : (object)Equipment.ParentId);
                    // Same rule for the model: a ModelId of 0 is stored as NULL, any other value
                    // as the ID.
                    sqlcmd.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? (object)DBNull.Value : (object)Equipment.ModelId);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);

                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same -1 rule, applied after the NULL substitution for parent and model.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertEquipment: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to Project table.
            /// </summary>
            /// <param name="Project"> Project class to insert project related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertProject(ProjectEntry Project)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to zenon project table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[PROJECT]([REFERENCE],[VISUALNAME],[DESCRIPTION],[SERVER],[STANDBY],[IMPORT_TAG])" +
                        "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@SERVER,@STANDBY,@IMPORT_TAG);");


                    sqlcmd.Parameters.AddWithValue("@REFERENCE", Project.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", Project.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", Project.Description);
                    sqlcmd.Parameters.AddWithValue("@SERVER", Project.Server);
                    sqlcmd.Parameters.AddWithValue("@STANDBY", Project.Standby);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Project.Import_Tag);

                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same -1 rule as the other single-row inserts.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertProject: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to Variable table.
            /// </summary>
            /// <param name="Variable"> Variable class to insert variable related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertVariable(VariableEntry Variable)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to zenon variable table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[VARIABLE]([PROJECT_ID],[REFERENCE],[VISUALNAME],[DESCRIPTION],[DATATYPE],[MEANING],[RANGE_MIN],[RANGE_MAX],[UNIT],[DECIMALS]," +
                        "[HYSTERESIS_NEG],[HYSTERESIS_POS],[LIMIT1_MIN],[LIMIT1_MAX],[LIMIT2_MIN],[LIMIT2_MAX],[LIMIT3_MIN],[LIMIT3_MAX],[LIMIT4_MIN],[LIMIT4_MAX],[IMPORT_TAG])" +
                        "VALUES (@PROJECT_ID,@REFERENCE,@VISUALNAME,@DESCRIPTION,@DATATYPE,@MEANING,@RANGE_MIN,@RANGE_MAX,@UNIT,@DECIMALS," +
                        "@HYSTERESIS_NEG,@HYSTERESIS_POS,@LIMIT1_MIN,@LIMIT1_MAX,@LIMIT2_MIN,@LIMIT2_MAX,@LIMIT3_MIN,@LIMIT3_MAX,@LIMIT4_MIN,@LIMIT4_MAX,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@PROJECT_ID", Variable.ProjectID);
                    sqlcmd.Parameters.AddWithValue("@REFERENCE", Variable.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", Variable.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", Variable.Description);
                    sqlcmd.Parameters.AddWithValue("@DATATYPE", Variable.Datatype);
                    // Only FirstMeaning goes into the VARIABLE row. The FollowMeanings list is
                    // written to VARIABLEMEANING further down.
                    sqlcmd.Parameters.AddWithValue("@MEANING", Variable.FirstMeaning);
                    sqlcmd.Parameters.AddWithValue("@RANGE_MIN", Variable.RangeMin);
                    sqlcmd.Parameters.AddWithValue("@RANGE_MAX", Variable.RangeMax);
                    sqlcmd.Parameters.AddWithValue("@UNIT", Variable.Unit);
                    sqlcmd.Parameters.AddWithValue("@DECIMALS", Variable.Decimals);
                    sqlcmd.Parameters.AddWithValue("@HYSTERESIS_NEG", Variable.HysteresisNeg);
                    sqlcmd.Parameters.AddWithValue("@HYSTERESIS_POS", Variable.HysteresisPos);
                    // Limit is read as [limit index, 0 for min or 1 for max] for limits 1 to 4, so
                    // it must be at least 4 by 2. A smaller array throws IndexOutOfRangeException,
                    // which the catch turns into false.
                    sqlcmd.Parameters.AddWithValue("@LIMIT1_MIN", Variable.Limit[0, 0]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT1_MAX", Variable.Limit[0, 1]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT2_MIN", Variable.Limit[1, 0]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT2_MAX", Variable.Limit[1, 1]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT3_MIN", Variable.Limit[2, 0]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT3_MAX", Variable.Limit[2, 1]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT4_MIN", Variable.Limit[3, 0]);
                    sqlcmd.Parameters.AddWithValue("@LIMIT4_MAX", Variable.Limit[3, 1]);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);

                    //Get the prior inserted variable database id and store it into the variable entry for further table referencing
                    int variableDB_ID = 0;
                    // The new row's ID is looked up by the tag ProjectGuid + "_" + PvID. For
                    // example, ProjectGuid "P1" and PvID 42 give "P1_42". Only the first matching
                    // row is read. If none matches, variableDB_ID stays 0, and the meaning,
                    // waterfall and state name rows below are written with VARIABLE_ID 0.
                    SqlDataReader addedVariable = selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = '" + Variable.ProjectGuid + "_" + Variable.PvID + "';");
                    if(addedVariable.HasRows)
                    {
                        addedVariable.Read();
                        // The direct int cast requires the ID column to come back as an int. Any
                        // other type throws InvalidCastException, which the catch turns into
                        // false.
                        variableDB_ID = (int)addedVariable["ID"];
                    }
                    closeAndDispose(addedVariable);

                    //if meanings list contains meanings
                    //then insert them into VARIABLEMEANING table with the variable's import tag
                    if (result != -1 && Variable.FollowMeanings.Count > 0)
                    {
                        foreach (string meaning in Variable.FollowMeanings)
                        {
                            sqlcmd = new SqlCommand("INSERT INTO dbo.[VARIABLEMEANING]([VARIABLE_ID],[MEANING],[IMPORT_TAG]) VALUES (@VARIABLE_ID,@MEANING,@IMPORT_TAG);");
                            // Every child row carries the variable's database ID and the same
                            // import tag as the VARIABLE row.
                            sqlcmd.Parameters.AddWithValue("@VARIABLE_ID", variableDB_ID);
                            sqlcmd.Parameters.AddWithValue("@MEANING", meaning);
                            sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);
                            executeNonQueryCommand(sqlcmd);
                        }
                    }
                    //same as meaning list above
                    //but with waterfall
                    if (result != -1 && Variable.Waterfalls.Count > 0)
                    {
                       
                        foreach (Waterfall waterfall in Variable.Waterfalls)
                        {
                            sqlcmd = new SqlCommand("INSERT INTO dbo.[WATERFALL]([VARIABLE_ID],[WF_MODEL_NAME],[ROW],[COLUMN],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG])" +
                                " VALUES (@VARIABLE_ID,@WF_MODEL_NAME,@ROW,@COLUMN,@COLOR_R,@COLOR_G,@COLOR_B,@IMPORT_TAG);");

                            sqlcmd.Parameters.AddWithValue("@VARIABLE_ID", variableDB_ID);
                            sqlcmd.Parameters.AddWithValue("@WF_MODEL_NAME", waterfall.Name);
                            sqlcmd.Parameters.AddWithValue("@ROW", waterfall.Row);
                            sqlcmd.Parameters.AddWithValue("@COLUMN", waterfall.Column);
                            sqlcmd.Parameters.AddWithValue("@COLOR_R", waterfall.Color_R);
                            sqlcmd.Parameters.AddWithValue("@COLOR_G", waterfall.Color_G);
                            sqlcmd.Parameters.AddWithValue("@COLOR_B", waterfall.Color_B);
                            sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);
                            executeNonQueryCommand(sqlcmd);
                        }
                    }
                    // State names are written only when IsRemaLinked is set. Each StateNameEntry
                    // in the collection is changed in place to carry the new database ID. A false
                    // result from InsertStateName is ignored here.
                    if (result != -1 && Variable.IsRemaLinked == true)
                    {
                        foreach (StateNameEntry stateName in Variable.StateNameCollection.Values)
                        {
                            // This must be set before InsertStateName, which reads VariableID for
                            // the VARIABLE_ID column.
                            stateName.VariableID = variableDB_ID;
                            InsertStateName(stateName);
                        }
                    } 

                    // The failure check comes last, so the ID lookup above runs even when the
                    // insert returned -1. The child inserts are skipped by their own result != -1
                    // guards, and the caller still gets false.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertVariable: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to Archive table.
            /// </summary>
            /// <param name="Archive"> Archive class to insert archive related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertArchive(ArchiveEntry Archive)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to zenon archive table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[ARCHIV]([PROJECT_ID],[REFERENCE],[VISUALNAME],[DESCRIPTION],[CYCLETIME],[LOTARCHIV],[PARENT_ID],[IMPORT_TAG])" +
                        "VALUES (@PROJECT_ID,@REFERENCE,@VISUALNAME,@DESCRIPTION,@CYCLETIME,@LOTARCHIV,@PARENT_ID,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                    sqlcmd.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                    sqlcmd.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname);
                    sqlcmd.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                    sqlcmd.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);
                    sqlcmd.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                    // Archives are always inserted without a parent. PARENT_ID is NULL whatever
                    // the entry holds.
                    sqlcmd.Parameters.AddWithValue("@PARENT_ID", DBNull.Value);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);

                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same -1 rule as the other single-row inserts.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertArchive: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// Insert method for SQL command to form StateNameEntry.
            /// </summary>
            /// <param name="StateName"> StateName class to insert statename related properties</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertStateName(StateNameEntry StateName)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to state name table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[STATENAME] ([VARIABLE_ID],[VALUE],[TEXT],[IMPORT_TAG])" +
                        " VALUES (@VARIABLE_ID,@VALUE,@TEXT,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@VARIABLE_ID", StateName.VariableID);
                    sqlcmd.Parameters.AddWithValue("@VALUE", StateName.StateValue);
                    // In SqlClient, a parameter whose value is null counts as not supplied and the
                    // command fails. Null state text and import tag are therefore sent as empty
                    // strings instead.
                    sqlcmd.Parameters.AddWithValue("@TEXT", (object)StateName.StateText ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", (object)StateName.Import_Tag ?? string.Empty);
                     
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    // Same -1 rule. InsertVariable ignores this return value, so a failure there
                    // is only visible in the debug output.
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertStateName: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to VariableEquipment table.
            /// </summary>
            /// <param name="EquipmentDB_ID"> ID from parent equipment node</param>
            /// <param name="VariableDB_ID"> ID from variable node</param>
            /// <param name="Import_Tag"> import tag for VariableEquipment table</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertVariableEquipmentTable(int EquipmentDB_ID, int VariableDB_ID, string Import_Tag)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted VariableEquipment table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[VARIABLEEQUIPMENT]([EQUIPMENT_ID],[VARIABLE_ID],[IMPORT_TAG])" +
                        "VALUES (@EQUIPMENT_ID,@VARIABLE_ID,@IMPORT_TAG);");

                    // The row only links an equipment to a variable. Both arguments are database
                    // IDs, not entry objects.
                    sqlcmd.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                    sqlcmd.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertVariableEquipmentTable: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to ArchiveEquipment table.
            /// </summary>
            /// <param name="EquipmentDB_ID"> ID from parent equipment node</param>
            /// <param name="ArchiveDB_ID"> ID from archive node</param>
            /// <param name="Import_Tag"> import tag for ArchiveEquipment table</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertArchiveEquipmentTable(int EquipmentDB_ID, int ArchiveDB_ID, string Import_Tag)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to ArchiveEquipment table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[ARCHIVEQUIPMENT]([EQUIPMENT_ID],[ARCHIV_ID],[IMPORT_TAG])" +
                        "VALUES (@EQUIPMENT_ID,@ARCHIV_ID,@IMPORT_TAG);");

                    // Link row between an equipment and an archive, both given by database ID.
                    sqlcmd.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                    sqlcmd.Parameters.AddWithValue("@ARCHIV_ID", ArchiveDB_ID);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertArchiveEquipmentTable: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to VariableArchiv table.
            /// </summary>
            /// <param name="ArchivDB_ID"> ID from archiv node</param>
            /// <param name="VariableDB_ID"> ID from variable node</param>
            /// <param name="Compression"> compression value from variable</param>
            /// <param name="Import_Tag"> import tag for VariableArchiv table</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertVariableArchivTable(int ArchivDB_ID, int VariableDB_ID, int Compression, string Import_Tag)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to VariableArchiv table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[VARIABLEARCHIV]([ARCHIV_ID],[VARIABLE_ID],[COMPRESSION],[IMPORT_TAG])" +
                        "VALUES (@ARCHIV_ID,@VARIABLE_ID,@COMPRESSION,@IMPORT_TAG);");

                    sqlcmd.Parameters.AddWithValue("@ARCHIV_ID", ArchivDB_ID);
                    sqlcmd.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                    // Compression is stored on the variable-archive link row, so one variable can
                    // carry a different value per archive.
                    sqlcmd.Parameters.AddWithValue("@COMPRESSION", Compression);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);


                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertVariableArchivTable: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Insert method for SQL command to EquipmentShift table.
            /// </summary>
            /// <param name="ShiftEntry"> shift entry with project, equipment and shift to insert</param>
            /// <returns> Returns 1 if insert was succesfully, -2 if the project does not exist, -3 if the equipment does not exist,
            /// -4 if the entry already exists, otherwise -1</returns>
            internal int InsertEquipmentShift(EquipmentShiftEntry ShiftEntry)
            {
                // Declared outside the try so the finally can release the current reader on every
                // exit. This includes the early returns -2, -3 and -4, because a return inside try
                // still runs the finally block.
                SqlDataReader reader = null;
                try
                {
                    //find project dbid
                    reader = selectDataSet("SELECT *FROM dbo.[PROJECT] WHERE [IMPORT_TAG] = '" + ShiftEntry.ProjectGuid.ToString() + "';");
                    if (reader.HasRows)
                    {
                        reader.Read();
                        ShiftEntry.Project_ID = (int)reader["ID"];
                    }
                    else
                    {
                        //Project does not exist
                        return -2;
                    }
                    closeAndDispose(reader);
                    //For now the import tag and the guid from waterfallequipmentproperty has the same GUID value
                    reader = selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + ShiftEntry.PfsGrEqGuid.ToString() + "';");
                    if (reader.HasRows)
                    {
                        reader.Read();
                        ShiftEntry.Equipment_ID = (int)reader["ID"];
                    }
                    else
                    {
                        //Equipment does not exist
                        return -3;
                    }
                    closeAndDispose(reader);
                    // Duplicate check: an existing row with the same project ID, equipment ID and
                    // shift text makes the method return -4 without inserting anything.
                    reader = selectDataSet("SELECT *FROM dbo.[EQUIPMENTSHIFT] WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID =" + ShiftEntry.Project_ID +
                        " AND dbo.[EQUIPMENTSHIFT].EQUIPMENT_ID =" + ShiftEntry.Equipment_ID +
                        " AND dbo.[EQUIPMENTSHIFT].SHIFT ='" + (ShiftEntry.Shift + "").Replace("'", "''") + "';");
                    if (reader.HasRows)
                    {
                        //Entry already exists
                        return -4;
                    }
                    // Reached only when no duplicate exists. On the -4 path the reader is released
                    // by the finally instead.
                    closeAndDispose(reader);
                    //Build SQL command with parameters which will be inserted to zenon equipment shift table
                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[EQUIPMENTSHIFT]([PROJECT_ID],[EQUIPMENT_ID],[SHIFT],[IMPORT_TAG])" +
                        "VALUES (@PROJECT_ID,@EQUIPMENT_ID,@SHIFT,@IMPORT_TAG);");


                    sqlcmd.Parameters.AddWithValue("@PROJECT_ID", ShiftEntry.Project_ID);
                    sqlcmd.Parameters.AddWithValue("@EQUIPMENT_ID", ShiftEntry.Equipment_ID);
                    sqlcmd.Parameters.AddWithValue("@SHIFT", ShiftEntry.Shift);
                    sqlcmd.Parameters.AddWithValue("@IMPORT_TAG", ShiftEntry.Import_Tag);
                    
                    //Execute the SQL command to database
                    int result = executeNonQueryCommand(sqlcmd);
                    if (result == -1)
                        throw new System.Exception(" no insert possible");
                    // Success is reported as 1, distinct from the negative lookup and failure
                    // codes.
                    return 1;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertEquipmentShift: " + e.Message + " " + e.Source);
                    return -1;
                }
                finally
                {
                    closeAndDispose(reader);
                }
            }
            /// <summary>
            /// Insert method for SQL command to Export_History table.
            /// </summary>
            /// <param name="ChangedProjects"> projects changed by the export</param>
            /// <param name="GlobalProGUID"> GUID of the global project</param>
            /// <returns> Returns true if insert was succesfully otherwise false</returns>
            internal bool InsertExport_History(string ChangedProjects, string GlobalProGUID)
            {
                try
                {
                    //Build SQL command with parameters which will be inserted to export history table
                    string eventDataSource = builder.UserID == string.Empty ? Environment.UserName : builder.UserID;
                    // DateTime.Now stores local time, not UTC.
                    DateTime timestamp = DateTime.Now;

                    SqlCommand sqlcmd = new SqlCommand("INSERT INTO dbo.[EXPORT_HISTORY]([USERNAME],[TIMESTAMP],[CHANGED_PROJECTS],[GLOBAL_PROJECT])" +
                        "VALUES (@USERNAME,@TIMESTAMP,@CHANGED_PROJECTS,@GLOBAL_PROJECT);");

                    sqlcmd.Parameters.AddWithValue("@USERNAME", eventDataSource);
                    sqlcmd.Parameters.AddWithValue("@TIMESTAMP", timestamp);
                    sqlcmd.Parameters.AddWithValue("@CHANGED_PROJECTS", ChangedProjects);
                    sqlcmd.Parameters.AddWithValue("@GLOBAL_PROJECT", GlobalProGUID);

                    //Execute the SQL command to database
                    executeNonQueryCommand(sqlcmd);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR InsertEquipmentShift: " + e.Message + " " + e.Source);
                    return false;
                }
            }


            #endregion

            #region Delete Methodes

            /// <summary>
            /// Delete method for SQL command to EventClass table.
            /// </summary>
            /// <param name="EventClass"> EventClass class to delete event class related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteEventClass(EventClassEntry EventClass)
            {
                try
                {
                    // Deletes by ID only. True is returned even when no row matched, since the
                    // result is not checked.
                    SqlCommand sqlcmd = new SqlCommand("DELETE FROM dbo.[EVENTCLASS] WHERE [ID]= " + EventClass.ID + ";");
                    executeNonQueryCommand(sqlcmd);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteEventClass: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Delete method for SQL command to EventGroup table.
            /// </summary>
            /// <param name="EventGroup"> EventGroup class to delete event group related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteEventGroup(EventGroupEntry EventGroup)
            {
                try
                {
                    // Same as the event class delete: matched by ID, and the result is not
                    // checked.
                    SqlCommand sqlcmd = new SqlCommand("DELETE FROM dbo.[EVENTGROUP] WHERE [ID]= " + EventGroup.ID + ";");
                    executeNonQueryCommand(sqlcmd);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteEventGroup: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Delete method for SQL command to User table.
            /// </summary>
            /// <param name="User"> User class to delete user related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteUser(UserEntry User)
            {
                try
                {
                    // Same as the event class delete: matched by ID, and the result is not
                    // checked.
                    SqlCommand sqlcmd = new SqlCommand("DELETE FROM dbo.[USER] WHERE [ID]= " + User.ID + ";");
                    executeNonQueryCommand(sqlcmd);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteUser: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Delete method for SQL command to Equipment table.
            /// </summary>
            /// <param name="Equipemnt"> Equipment class to delete equipment related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteEquipment(EquipmentEntry Equipemnt)
            {
                try
                {
                    // The rows in VARIABLEEQUIPMENT, EQUIPMENTSHIFT and ARCHIVEQUIPMENT that point
                    // at this equipment are deleted first, and the EQUIPMENT row goes last. Each
                    // step returns false on -1, and deletes already executed are not undone.
                    SqlCommand sqlcmd = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [EQUIPMENT_ID]= " + Equipemnt.ID + ";");

                    if (executeNonQueryCommand(sqlcmd) == -1)
                    {
                        return false;
                    }

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [EQUIPMENT_ID]= " + Equipemnt.ID + ";");

                    if (executeNonQueryCommand(sqlcmd) == -1)
                    {
                        return false;
                    }

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [EQUIPMENT_ID] = " + Equipemnt.ID + ";");
                    if (executeNonQueryCommand(sqlcmd) == -1)
                    {
                        return false;
                    }

                    // Reached only after all three link deletes returned something other than -1.
                    sqlcmd = new SqlCommand("DELETE FROM dbo.[EQUIPMENT] WHERE [ID]= " + Equipemnt.ID + ";");

                    if (executeNonQueryCommand(sqlcmd) == -1)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteEquipment: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Delete method for SQL command to Project table.
            /// </summary>
            /// <param name="Project"> Project class to delete project related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteProject(ProjectEntry Project)
            {
                try
                {
                    // The project's shift rows are deleted before the project row. Neither result
                    // is checked, so true is returned unless a command throws.
                    SqlCommand sqlcmd = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID]= " + Project.ID + ";");
                    executeNonQueryCommand(sqlcmd);

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[PROJECT] WHERE [ID]= " + Project.ID + ";");
                    executeNonQueryCommand(sqlcmd);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteProject: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            /// <summary>
            /// Delete method for SQL command to Variable table.
            /// </summary>
            /// <param name="Variable"> Variable class to delete variable related properties</param>
            /// <returns> Returns true if delete was succesfully otherwise false</returns>
            internal bool DeleteVariable(VariableEntry Variable)
            {
                try
                {
                    SqlCommand sqlcmd;

                    //Delete statename entries
                    sqlcmd = new SqlCommand("DELETE FROM dbo.[STATENAME] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[VARIABLEARCHIV] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[VARIABLEMEANING] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);

                    sqlcmd = new SqlCommand("DELETE FROM dbo.[WATERFALL] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);

                    // The variable row goes last, after all rows that refer to its ID.
                    sqlcmd = new SqlCommand("DELETE FROM dbo.[VARIABLE] WHERE [ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(sqlcmd);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteVariable: " + e.Message + " " + e.Source);
                    return false;
                }
            }
            #endregion
            #endregion
        }
    }
}
