/*
 * Writes an analyzer export into the SQL Server database. It deletes archive rows together with
 * the rows that point to them, and overwrites event classes, event groups, users, projects,
 * equipment, variables and archives from the entry objects. It also resolves parent and model IDs
 * from references or import tags, rebuilds indexes after an export and checks whether equipment
 * exists. Every method catches its own exceptions, prints them with Debug.Print and returns false,
 * so callers must check the bool. Statements run through the shared helpers executeNonQueryCommand
 * and selectDataSet, and every reader goes back through closeAndDispose. Order matters: rows keyed
 * by an ID are removed or cleared before the row or link set they depend on is replaced.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using static WorkspaceAddin.Wizard_Analyzer_Export;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export
    {
        public partial class SQLCollector : DataCollector
        {
            #region UpdateAnalyzerDataBase

            /// <summary>
            /// DeleteVariableArchive
            /// </summary>
            /// <param name="ArchiveID"></param>
            /// <returns> true / false </returns>
            internal bool DeleteVariableArchive(int ArchiveID)
            {
                // Removes every VARIABLEARCHIV row carrying this archive ID. For ArchiveID 42 the
                // statement reads "DELETE FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = 42;". The
                // affected row count is ignored, so the method returns true even when nothing
                // matched.
                try
                {
                    SqlCommand commandDelete = new SqlCommand(
                        "DELETE FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = " + ArchiveID.ToString() + ";");
                    executeNonQueryCommand(commandDelete);

                    return true;
                }
                catch (Exception e)
                {
                    // The caller sees only false; message and source of the exception appear in
                    // debug output alone.
                    Debug.Print("ERROR DeleteVariableArchive: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// DeleteArchive
            /// </summary>
            /// <param name="Archive"></param>
            /// <returns> true / false </returns>
            internal bool DeleteArchive(ArchiveEntry Archive)
            {
                // Deletes one archive in three steps, children first. The VARIABLEARCHIV rows go
                // through DeleteVariableArchive, then the ARCHIVEQUIPMENT links, and finally the
                // ARCHIV row whose ID those rows carry.
                try
                {
                    // If the variable-archive step reports false, nothing else is touched and the
                    // archive row stays.
                    if (DeleteVariableArchive(Archive.ID))
                    {
                        SqlCommand commandDelete = new SqlCommand(
                            "DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + ";");
                        // The return value of this link delete is not checked; only the last
                        // statement decides the result.
                        executeNonQueryCommand(commandDelete);

                        commandDelete = new SqlCommand(
                            "DELETE FROM dbo.[ARCHIV] WHERE [ID] = " + Archive.ID.ToString() + ";");
                        // Any return value other than -1 counts as success. That includes 0, when
                        // no ARCHIV row had this ID.
                        if (executeNonQueryCommand(commandDelete) != -1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // Reached when DeleteVariableArchive caught an exception of its own.
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteArchive: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// DeleteAllEquipmentShiftsFromProjectGUID
            /// </summary>
            /// <param name="Project_ID"></param>
            /// <returns> true / false </returns>
            internal bool DeleteAllEquipmentShiftsFromProjectGUID(int Project_ID)
            {
                // Removes all EQUIPMENTSHIFT rows whose PROJECT_ID column equals the integer
                // passed in. It returns true whether or not any rows existed.
                try
                {
                    SqlCommand commandDelete = new SqlCommand(
                        "DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID] = " + Project_ID.ToString() + ";");
                    executeNonQueryCommand(commandDelete);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR DeleteAllEquipmentShiftsFromProjectGUID: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateEventClass
            /// </summary>
            /// <param name="EventClass"></param>
            /// <returns> true / false </returns>
            internal bool UpdateEventClass(EventClassEntry EventClass)
            {
                try
                {
                    // Overwrites every editable column of the one EVENTCLASS row selected by ID.
                    // The "UPDATE … FROM same table WHERE" form acts only on the rows the WHERE
                    // clause picks. Text fields go through ToSqlText, which turns null into an
                    // empty string. A raw null passed to AddWithValue would leave the parameter
                    // unsupplied and make the command fail.
                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[EVENTCLASS] SET [REFERENCE] = @REFERENCE" +
                        ", [DESCRIPTION] = @DESCRIPTION" +
                        ", [COLOR_R] = @COLOR_R" +
                        ",[COLOR_G] = @COLOR_G" +
                        ",[COLOR_B] = @COLOR_B" +
                        ",[SEVERITY] = @SEVERITY" +
                        ",[IMPORT_TAG] = @IMPORT_TAG" +

                        " FROM dbo.[EVENTCLASS] WHERE [ID] = @ID;");

                    // SqlClient binds parameters by name, so the order of these calls need not
                    // follow the order in the statement.
                    command.Parameters.AddWithValue("@COLOR_R", EventClass.Color_R);
                    command.Parameters.AddWithValue("@COLOR_G", EventClass.Color_G);
                    command.Parameters.AddWithValue("@COLOR_B", EventClass.Color_B);
                    // SEVERITY is part of the event class statement only. The event group update
                    // below has no such column.
                    command.Parameters.AddWithValue("@SEVERITY", EventClass.Severity);
                    command.Parameters.AddWithValue("@ID", EventClass.ID);
                    command.Parameters.AddWithValue("@REFERENCE", ToSqlText(EventClass.Reference));
                    command.Parameters.AddWithValue("@DESCRIPTION", ToSqlText(EventClass.Description));
                    command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(EventClass.Import_Tag));
                    // The affected row count is ignored. An ID that matches no row still yields
                    // true.
                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateEventClass: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateEventGroup
            /// </summary>
            /// <param name="EventGroup"></param>
            /// <returns> true / false </returns>
            internal bool UpdateEventGroup(EventGroupEntry EventGroup)
            {
                try
                {
                    // Same shape as UpdateEventClass without SEVERITY: one EVENTGROUP row selected
                    // by ID gets its reference, description, RGB color and import tag replaced.
                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[EVENTGROUP] SET [REFERENCE] = @REFERENCE" +
                        ", [DESCRIPTION] = @DESCRIPTION" +
                        ", [COLOR_R] = @COLOR_R" +
                        ",[COLOR_G] = @COLOR_G" +
                        ",[COLOR_B] = @COLOR_B" +
                        ",[IMPORT_TAG] = @IMPORT_TAG" +

                        " FROM dbo.[EVENTGROUP] WHERE [ID] = @ID;");

                    command.Parameters.AddWithValue("@COLOR_R", EventGroup.Color_R);
                    command.Parameters.AddWithValue("@COLOR_G", EventGroup.Color_G);
                    command.Parameters.AddWithValue("@COLOR_B", EventGroup.Color_B);
                    command.Parameters.AddWithValue("@ID", EventGroup.ID);
                    // Text values pass through ToSqlText, so null entries are stored as empty
                    // strings.
                    command.Parameters.AddWithValue("@REFERENCE", ToSqlText(EventGroup.Reference));
                    command.Parameters.AddWithValue("@DESCRIPTION", ToSqlText(EventGroup.Description));
                    command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(EventGroup.Import_Tag));
                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateEventGroup: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateUser
            /// </summary>
            /// <param name="User"></param>
            /// <returns> true / false </returns>
            internal bool UpdateUser(UserEntry User)
            {
                try
                {
                    // Overwrites one USER row. The ID is concatenated into the WHERE clause while
                    // all other values are parameters, so for ID 7 the statement ends "WHERE [ID]
                    // = 7;".
                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[USER] SET [REFERENCE] = @REFERENCE" +
                        ", [DESCRIPTION] = @DESCRIPTION" +
                        ", [ROLES] = @ROLES" +
                        ", [RIGHTS] = @RIGHTS" +
                        ", [IMPORT_TAG] = @IMPORT_TAG" +

                        " FROM dbo.[USER] WHERE [ID] = " + User.ID + ";");

                    command.Parameters.AddWithValue("@REFERENCE", ToSqlText(User.Reference));
                    command.Parameters.AddWithValue("@DESCRIPTION", ToSqlText(User.Description));
                    // ROLES and RIGHTS are stored as the string form of whatever the entry holds,
                    // via ToSqlText.
                    command.Parameters.AddWithValue("@ROLES", ToSqlText(User.Roles));
                    command.Parameters.AddWithValue("@RIGHTS", ToSqlText(User.Rights));
                    command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(User.Import_Tag));
                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateUser: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateEquipment
            /// </summary>
            /// <param name="Equipment"></param>
            /// <returns> true / false </returns>
            internal bool UpdateEquipment(EquipmentEntry Equipment)
            {
                try
                {
                    // Overwrites one EQUIPMENT row selected by ID, including its place in the tree
                    // (NESTINGLEVEL, PARENT_ID) and its model link. Unlike the event and user
                    // updates, the text values are added as they are, without ToSqlText.
                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[EQUIPMENT] SET " +
                        "[REFERENCE]= @REFERENCE," +
                        "[DESCRIPTION]= @DESCRIPTION," +
                        "[NESTINGLEVEL]= @NESTINGLEVEL," +
                        "[PARENT_ID]= @PARENT_ID," +
                        "[MODEL_ID]= @MODEL_ID," + 

                        "[IMPORT_TAG]= @IMPORT_TAG" +

                        " FROM dbo.[EQUIPMENT] WHERE [ID] = @EQUIPMENTID;");

                    command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                    command.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                    command.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                    // An ID of 0 means "no parent" and is stored as SQL NULL. For example,
                    // ParentId 0 gives DBNull.Value and ParentId 15 gives 15. The cast to object
                    // lets both branches of the conditional share one type.
                    command.Parameters.AddWithValue("@PARENT_ID", (Equipment.ParentId == 0) ? (object)DBNull.Value: Equipment.ParentId);
                    // Same rule for the model: 0 becomes NULL, any other value is written as is.
                    command.Parameters.AddWithValue("@MODEL_ID", (Equipment.ModelId == 0) ? (object)DBNull.Value : Equipment.ModelId);

                    command.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);
                    // The row is matched by ID. Rows sharing the reference but with other IDs are
                    // not changed.
                    command.Parameters.AddWithValue("@EQUIPMENTID", Equipment.ID);

                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateEquipment: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateEquipmentParentAndModelID
            /// </summary>
            /// <param name="Equipment"></param>
            /// <returns> true / false </returns>
            internal bool UpdateEquipmentParentAndModelID(EquipmentEntry Equipment)
            {
                // The reader is declared outside the try so the finally block can release
                // whichever reader is open at the end.
                SqlDataReader reader = null;
                try
                {
                    // The lookups run only when a parent GUID is set; otherwise the ParentId and
                    // ModelId already on the entry are written unchanged. Each lookup reads the
                    // EQUIPMENT row whose REFERENCE equals the GUID text and copies its ID into
                    // the entry, so the caller's object is changed too.
                    if (Equipment.ParentGuid != Guid.Empty)
                    {
                        reader = selectDataSet("SELECT *" +
                                              "FROM dbo.[EQUIPMENT] " +
                                              "WHERE [REFERENCE] = '" + Equipment.ParentGuid.ToString() + "';");

                        // With no matching row the ID keeps its earlier value. With several
                        // matches only the first row read is used.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            Equipment.ParentId = (int)reader["ID"];
                        }

                        // The first reader is released here because the variable is overwritten by
                        // the model lookup next. Without this call the finally block would only
                        // see the second reader.
                        closeAndDispose(reader);

                        // This lookup sits inside the parent check, so a model GUID is resolved
                        // only when a parent GUID is set as well.
                        reader = selectDataSet("SELECT *" +
                                               "FROM dbo.[EQUIPMENT] " +
                                               "WHERE [REFERENCE] = '" + Equipment.ModelGuid.ToString() + "';");

                        if (reader.HasRows)
                        {
                            reader.Read();
                            Equipment.ModelId = (int)reader["ID"];
                        }
                    }

                    // The update matches rows by REFERENCE, not by ID. Every EQUIPMENT row with
                    // this reference receives the same parent and model.
                    SqlCommand command = new SqlCommand(
                       "UPDATE dbo.[EQUIPMENT] SET " +
                       "[PARENT_ID]= @PARENT_ID," +
                       "[MODEL_ID]= @MODEL_ID" +

                       " FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;");

                    command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                    // As in UpdateEquipment, a zero ID is written as NULL.
                    command.Parameters.AddWithValue("@PARENT_ID", (Equipment.ParentId == 0) ? (object)DBNull.Value : Equipment.ParentId);
                    command.Parameters.AddWithValue("@MODEL_ID", (Equipment.ModelId == 0) ? (object)DBNull.Value : Equipment.ModelId);

                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateEquipmentParentAndModelID: " + e.Message + " " + e.Source);
                    return false;
                }
                finally
                {
                    // The reader is still null here when the parent GUID was empty and no lookup
                    // ran.
                    closeAndDispose(reader);
                }
            }

            /// <summary>
            /// UpdateParentArchiveID
            /// </summary>
            /// <param name="Archive"></param>
            /// <returns> true / false </returns>
            internal bool UpdateParentArchiveID(ArchiveEntry Archive)
            {
                SqlDataReader reader = null;
                try
                {
                    // Only archives with a source short name get a parent. A null short name is
                    // not equal to string.Empty, so it also enters this branch, and ToSqlLiteral
                    // turns it into an empty suffix.
                    if (Archive.SourceShortName != string.Empty)
                    {
                        // The parent is the ARCHIV row whose IMPORT_TAG is the project GUID, an
                        // underscore and the short name. For a short name A'1 the literal becomes
                        // '<guid>_A''1', because ToSqlLiteral doubles the quote.
                        reader = selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = '" + (Archive.ProjectGuid.ToString() + "_" + ToSqlLiteral(Archive.SourceShortName)) + "';");

                        if (reader.HasRows)
                        {
                            reader.Read();
                            // The found ID is stored on the entry. With no match, Parent_ID keeps
                            // its previous value, and that value is what the update below writes.
                            Archive.Parent_ID = (int)reader["ID"];
                        }

                        // The update selects the archive by its own IMPORT_TAG. The parent ID is
                        // passed unchanged, so 0 is stored as 0 rather than NULL.
                        SqlCommand command = new SqlCommand(
                            "UPDATE dbo.[ARCHIV] SET [PARENT_ID]= @PARENT_ID FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;");

                        command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID);
                        command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(Archive.Import_Tag));
                        executeNonQueryCommand(command);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateParentArchiveID: " + e.Message + " " + e.Source);
                    return false;
                }
                finally
                {
                    closeAndDispose(reader);
                }
            }


            /// <summary>
            /// UpdateProject
            /// </summary>
            /// <param name="Project"></param>
            /// <returns> true / false </returns>
            internal bool UpdateProject(ProjectEntry Project)
            {
                try
                {
                    // Overwrites one PROJECT row with its ID concatenated into the WHERE clause.
                    // SERVER and STANDBY, like the other fields, are stored as text via ToSqlText.
                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[PROJECT] SET [REFERENCE] = @REFERENCE" +
                        ", [DESCRIPTION] = @DESCRIPTION" +
                        ", [SERVER] = @SERVER" +
                        ",[STANDBY] = @STANDBY" +
                        ",[IMPORT_TAG] = @IMPORT_TAG" +

                        " FROM dbo.[PROJECT] WHERE [ID] = " + Project.ID + ";");

                    command.Parameters.AddWithValue("@REFERENCE", ToSqlText(Project.Reference));
                    command.Parameters.AddWithValue("@DESCRIPTION", ToSqlText(Project.Description));
                    command.Parameters.AddWithValue("@SERVER", ToSqlText(Project.Server));
                    command.Parameters.AddWithValue("@STANDBY", ToSqlText(Project.Standby));
                    command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(Project.Import_Tag));
                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateProject: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// UpdateVariable
            /// </summary>
            /// <param name="Variable"></param>
            /// <returns> true / false </returns>
            internal bool UpdateVariable(VariableEntry Variable, ref List<string> Message, ref bool IsEquipmentNotLinked)
            {
                // Rewrites a variable and its dependent rows in a fixed order. First STATENAME is
                // cleared, then the VARIABLE row is updated by import tag. State names are
                // reinserted for linked variables, VARIABLEEQUIPMENT is synced with the entry's
                // equipment GUIDs, and VARIABLEMEANING and WATERFALL are cleared and refilled.
                // Progress lines and IsEquipmentNotLinked are reported to the caller through the
                // ref parameters. An exception stops the remaining steps, adds an error line and
                // returns false; steps already executed are not undone here.
                try
                {
                    // State names are removed before anything else so the reinsertion below starts
                    // from an empty set. For variables that are not IsRemaLinked they are removed
                    // and not restored.
                    SqlCommand command = new SqlCommand(
                        "DELETE FROM dbo.[STATENAME] WHERE VARIABLE_ID = " + Variable.ID + ";");
                    int result = executeNonQueryCommand(command);

                    // The VARIABLE row is found by IMPORT_TAG while every child table uses
                    // Variable.ID. Both must identify the same variable for the children to land
                    // on the updated row.
                    command = new SqlCommand(
                        "UPDATE dbo.[VARIABLE] SET [REFERENCE] = @REFERENCE" +
                        ", [DESCRIPTION] = @DESCRIPTION" +
                        ", [DATATYPE] = @DATATYPE" +
                        ",[MEANING] = @MEANING" +
                        ",[RANGE_MIN] = @RANGE_MIN" +
                        ",[RANGE_MAX] = @RANGE_MAX" +
                        ",[UNIT] = @UNIT" +
                        ",[DECIMALS] = @DECIMALS" +
                        ",[HYSTERESIS_NEG] = @HYSTERESIS_NEG" +
                        ",[HYSTERESIS_POS] = @HYSTERESIS_POS" +
                        ",[LIMIT1_MIN] = @LIMIT1_MIN" +
                        ",[LIMIT1_MAX] = @LIMIT1_MAX" +
                        ",[LIMIT2_MIN] = @LIMIT2_MIN" +
                        ",[LIMIT2_MAX] = @LIMIT2_MAX" +
                        ",[LIMIT3_MIN] = @LIMIT3_MIN" +
                        ",[LIMIT3_MAX] = @LIMIT3_MAX" +
                        ",[LIMIT4_MIN] = @LIMIT4_MIN" +
                        ",[LIMIT4_MAX] = @LIMIT4_MAX" +

                        " FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;");

                    command.Parameters.AddWithValue("@DATATYPE", Variable.Datatype);
                    command.Parameters.AddWithValue("@RANGE_MIN", Variable.RangeMin);
                    command.Parameters.AddWithValue("@RANGE_MAX", Variable.RangeMax);
                    command.Parameters.AddWithValue("@DECIMALS", Variable.Decimals);
                    command.Parameters.AddWithValue("@HYSTERESIS_NEG", Variable.HysteresisNeg);
                    command.Parameters.AddWithValue("@HYSTERESIS_POS", Variable.HysteresisPos);
                    // Limit is read as [limit number, 0 = min / 1 = max] for four limits, so it
                    // needs at least 4 × 2 entries. A smaller array raises
                    // IndexOutOfRangeException, which lands in the catch.
                    command.Parameters.AddWithValue("@LIMIT1_MIN", Variable.Limit[0, 0]);
                    command.Parameters.AddWithValue("@LIMIT1_MAX", Variable.Limit[0, 1]);
                    command.Parameters.AddWithValue("@LIMIT2_MIN", Variable.Limit[1, 0]);
                    command.Parameters.AddWithValue("@LIMIT2_MAX", Variable.Limit[1, 1]);
                    command.Parameters.AddWithValue("@LIMIT3_MIN", Variable.Limit[2, 0]);
                    command.Parameters.AddWithValue("@LIMIT3_MAX", Variable.Limit[2, 1]);
                    command.Parameters.AddWithValue("@LIMIT4_MIN", Variable.Limit[3, 0]);
                    command.Parameters.AddWithValue("@LIMIT4_MAX", Variable.Limit[3, 1]);
                    // Reference, Description and FirstMeaning are converted with ToString, so a
                    // null in any of them throws and fails the whole update. Unit and Import_Tag
                    // go through ToSqlText, which maps null to an empty string.
                    command.Parameters.AddWithValue("@REFERENCE", Variable.Reference.ToString());
                    command.Parameters.AddWithValue("@DESCRIPTION", Variable.Description.ToString());
                    command.Parameters.AddWithValue("@MEANING", Variable.FirstMeaning.ToString());
                    command.Parameters.AddWithValue("@UNIT", ToSqlText(Variable.Unit));
                    command.Parameters.AddWithValue("@IMPORT_TAG", ToSqlText(Variable.Import_Tag));
                    result = executeNonQueryCommand(command);
                    // The success line is added only when at least one row changed. With 0 rows
                    // there is no message, but the remaining steps still run.
                    if (result > 0)
                    {
                        Message.Add("       Update: '" + Variable.Visualname + "' successful!");
                    }

                    //In Remanenz verlinkten Feldern den StateName mitgeben
                    if (result != -1 && Variable.IsRemaLinked)
                    {
                        // Each state name is given this variable's ID before insertion so it
                        // attaches to the row whose old state names were just deleted.
                        foreach (StateNameEntry statName in Variable.StateNameCollection.Values)
                        {
                            statName.VariableID = Variable.ID;
                            InsertStateName(statName);
                        }
                    }

                    // An empty GUID list removes every equipment link of the variable.
                    if (Variable.EquipmentGuid.Count == 0)
                    {
                        command = new SqlCommand(
                                "DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + (Variable.ID.ToString() + ";"));
                        result = executeNonQueryCommand(command);
                    }
                    else
                    {
                        // The returned list serves as the set of links to delete. Every equipment
                        // the entry still names is struck off, and whatever is left is deleted
                        // afterwards. For example, with the list {"3","5","9"} and GUIDs resolving
                        // to 3 and 7: 3 exists and is struck off, 7 is missing and gets inserted,
                        // and 5 and 9 are deleted.
                        List<string> equipmentIDList = GetEquipemntIDToLinkedVariables(Variable.Import_Tag);

                        foreach (string equipmentGUID in Variable.EquipmentGuid)
                        {
                            // Empty GUID strings are skipped without a message.
                            if (equipmentGUID != string.Empty)
                            {
                                int equipmentID = 0;

                                // GetEquipmentID fills equipmentID through ref. A false result
                                // marks the variable as not linked and adds an information line
                                // instead of failing.
                                if (GetEquipmentID(ref equipmentID, equipmentGUID))
                                {
                                    // VariableEquipment ist nicht vorhanden => neu einfügen runter INSERT
                                    SqlDataReader reader = selectDataSet("SELECT * FROM dbo.[VARIABLEEQUIPMENT] WHERE [EQUIPMENT_ID] = " + equipmentID.ToString() + " AND  [VARIABLE_ID] = " + Variable.ID + " ;");
                                    // The existing link is checked by the pair of equipment ID and
                                    // variable ID. A missing pair is inserted, and a present one
                                    // is kept by striking it from the delete list.
                                    if (!reader.HasRows)
                                    {
                                        // A failed insert is turned into an exception, which
                                        // aborts the rest of the update and returns false with an
                                        // error line.
                                        if (!InsertVariableEquipmentTable(equipmentID, Variable.ID, ""))
                                            throw new Exception(equipmentGUID + " could not updated!");
                                    }
                                    else
                                    {
                                        // Removal compares the decimal text of the ID, so the list
                                        // must hold IDs in the same format. List.Remove drops only
                                        // the first matching entry.
                                        equipmentIDList.Remove(equipmentID.ToString());
                                    }

                                    // Each reader is released inside the loop before the next
                                    // selectDataSet call.
                                    closeAndDispose(reader);
                                }
                                else
                                {
                                    //Hinweis wenn die Equipment zum Variable nicht gefunden wurde
                                    //Die Equipment zum Variable wurde nicht gefunden
                                    IsEquipmentNotLinked = true; Message.Add("       Information: Equipment '" + equipmentGUID + "' for Variable '" + Variable.Visualname + "' was not selected!");
                                }
                            }
                        }

                        // The leftover IDs are links the entry no longer names. Each one is
                        // deleted separately, with the ID passed as its string form.
                        foreach (string equipmentID in equipmentIDList)
                        {
                            // Da in dem Zwischenschritt jede Equipment_ID von mir gelöscht wird, muss ich jetzt auch noch von der VariableEquipment löschen!
                            command = new SqlCommand(
                                    "DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = @VARIABLE_ID AND [EQUIPMENT_ID] = @EQUIPMENT_ID;");
                            command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);
                            command.Parameters.AddWithValue("@EQUIPMENT_ID", equipmentID);
                            executeNonQueryCommand(command);
                        }
                        
                    }

                    // Meanings and waterfalls are fully cleared here and rebuilt from the entry
                    // below. The result values are overwritten each time and do not affect the
                    // return value.
                    command = new SqlCommand(
                                "DELETE FROM dbo.[VARIABLEMEANING] WHERE VARIABLE_ID = " + Variable.ID + ";");
                    result = executeNonQueryCommand(command);

                    command = new SqlCommand(
                                "DELETE FROM dbo.[WATERFALL] WHERE VARIABLE_ID = " + Variable.ID + ";");
                    result = executeNonQueryCommand(command);


                    // Each follow meaning becomes one row tagged with the variable's import tag. A
                    // meaning listed twice yields two rows.
                    foreach (string meaning in Variable.FollowMeanings)
                    {
                        command = new SqlCommand(
                            "INSERT INTO dbo.[VARIABLEMEANING]" +
                            "([VARIABLE_ID],[MEANING],[IMPORT_TAG]) VALUES (@VARIABLE_ID,@MEANING,@IMPORT_TAG);");

                        command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);
                        command.Parameters.AddWithValue("@MEANING", meaning);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        result = executeNonQueryCommand(command);
                    }

                    //Waterfall
                    foreach (Waterfall waterfall in Variable.Waterfalls)
                    {
                        // ROW and COLUMN are bracketed because COLUMN is a reserved word in T-SQL
                        // and would otherwise break the statement.
                        command = new SqlCommand(
                            "INSERT INTO dbo.[WATERFALL]" +
                            "([VARIABLE_ID],[WF_MODEL_NAME],[ROW],[COLUMN],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG]) VALUES " +
                            "(@VARIABLE_ID, @WF_MODEL_NAME, @ROW, @COLUMN, @COLOR_R, @COLOR_G, @COLOR_B, @IMPORT_TAG);");

                        command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);

                        command.Parameters.AddWithValue("@WF_MODEL_NAME", waterfall.Name);
                        command.Parameters.AddWithValue("@ROW", waterfall.Row);
                        command.Parameters.AddWithValue("@COLUMN", waterfall.Column);
                        command.Parameters.AddWithValue("@COLOR_R", waterfall.Color_R);
                        command.Parameters.AddWithValue("@COLOR_G", waterfall.Color_G);
                        command.Parameters.AddWithValue("@COLOR_B", waterfall.Color_B);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        result = executeNonQueryCommand(command);

                    }

                    // Returns true even when some equipment GUIDs could not be resolved. Those
                    // cases show up only in Message and IsEquipmentNotLinked.
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateVariable: " + e.Message + " " + e.Source);
                    // The error line is written to the caller's message list in addition to the
                    // debug print.
                    Message.Add("       Update ERROR: '" + Variable.Visualname + " " + e.Message);
                    return false;
                }
            }

            /// <summary>
            /// UpdateArchive
            /// </summary>
            /// <param name="Archive"></param>
            /// <returns> true / false </returns>
            internal bool UpdateArchive(ArchiveEntry Archive, ref List<string> Message)
            {
                // Overwrites one ARCHIV row selected by ID, then syncs its ARCHIVEQUIPMENT links
                // with the entry's equipment GUIDs, using the same strike-off scheme as
                // UpdateVariable. Unlike UpdateVariable it has no not-linked flag and clears no
                // other child tables.
                try
                {
                    int result = 0;

                    SqlCommand command = new SqlCommand(
                        "UPDATE dbo.[ARCHIV] SET " +
                        "[REFERENCE] =@REFERENCE " +
                        ",[VISUALNAME]=@VISUALNAME" +
                        ",[DESCRIPTION] =@DESCRIPTION" +
                        ",[CYCLETIME]=@CYCLETIME" +

                        ", [LOTARCHIV] = @LOTARCHIV" +
                        ",[PARENT_ID] = @PARENT_ID" +
                        ", [IMPORT_TAG]=@IMPORT_TAG " +
                        "FROM dbo.[ARCHIV] WHERE [ID] = @ARCHIVID;");

                    command.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                    command.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                    command.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname);
                    command.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                    command.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);

                    command.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                    // A Parent_ID of 0 is written as NULL, so an archive without a resolved parent
                    // has no parent reference.
                    command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID == 0 ? (object)DBNull.Value : Archive.Parent_ID);
                    command.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);
                    command.Parameters.AddWithValue("@ARCHIVID", Archive.ID);

                    result = executeNonQueryCommand(command);
                    // The success line appears only when the update changed at least one row.
                    if (result > 0)
                    {
                        Message.Add("       Update: Historian '" + Archive.LongName + "' successful!");
                    }

                    // An empty GUID list removes all equipment links of this archive.
                    if (Archive.EquipmentGuid.Count == 0)
                    {
                        command = new SqlCommand(
                                "DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + (Archive.ID.ToString() + ";"));
                        result = executeNonQueryCommand(command);
                    }
                    else
                    {
                        // IDs that remain in this list after the loop are deleted as links the
                        // entry no longer names.
                        List<string> equipmentIDList = GetEquipemntIDToLinkedArchive(Archive.Import_Tag);

                        foreach (string equipmentGUID in Archive.EquipmentGuid)
                        {
                            if (equipmentGUID != string.Empty)
                            {
                                int equipmentID = 0;
                                int ArchiveID = 0;

                                // The helper resolves both the equipment ID and the archive ID
                                // from the GUID and the import tag. A link is checked or inserted
                                // only when both come back nonzero.
                                if (GetEquipmentIDandArchiveID(ref equipmentID, ref ArchiveID, equipmentGUID, Archive.Import_Tag))
                                {
                                    // ArchivEquipment ist nicht vorhanden => neu einfügen runter INSERT
                                    if (equipmentID != 0 && ArchiveID != 0)
                                    {
                                        // The existence check uses the archive ID resolved by the
                                        // helper, not Archive.ID.
                                        SqlDataReader reader = selectDataSet("SELECT * FROM dbo.[ARCHIVEQUIPMENT] WHERE [EQUIPMENT_ID] = " + equipmentID.ToString() + " AND  [ARCHIV_ID] = " + ArchiveID + " ;");
                                        if (!reader.HasRows)
                                        {
                                            // A failed insert aborts the remaining link handling
                                            // and returns false with an error line.
                                            if (!InsertArchiveEquipmentTable(equipmentID, ArchiveID, ""))
                                                throw new Exception(equipmentGUID + " could not updated!");
                                        }
                                        else
                                        {
                                            // Striking the ID here keeps an existing link out of
                                            // the deletions that follow.
                                            equipmentIDList.Remove(equipmentID.ToString());
                                        }

                                        closeAndDispose(reader);
                                    }
                                }
                                else if (equipmentID == 0)
                                {
                                    //Hinweis wenn die Equipment zur Archiv nicht gefunden wurde
                                    //Die Equipment zum Archiv wurde nicht gefunden
                                    Message.Add("       Information: Equipment '" + equipmentGUID + "' for historian '" + Archive.LongName + "' was not selected!");
                                }
                            }
                        }

                        // Leftover links are deleted by Archive.ID, one statement per equipment ID
                        // string.
                        foreach (string equipmentID in equipmentIDList)
                        {
                            // Da in dem Zwischenschritt jede Equipment_ID von mir gelöscht wird, muss ich jetzt auch noch von der ArchivEquipment löschen!
                            command = new SqlCommand(
                                    "DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = @ARCHIV_ID AND [EQUIPMENT_ID] = @EQUIPMENT_ID;");
                            command.Parameters.AddWithValue("@ARCHIV_ID", Archive.ID);
                            command.Parameters.AddWithValue("@EQUIPMENT_ID", equipmentID);
                            executeNonQueryCommand(command);
                        }
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateArchive: " + e.Message + " " + e.Source);
                    Message.Add("       Update ERROR: '" + Archive.LongName + " " + e.Message);
                    return false;
                }
            }

            /// <summary>
            /// UpdateDBIndexAfterDateExport
            /// </summary>
            /// <returns></returns>
            internal bool UpdateDBIndexAfterDateExport()
            {
                // Runs one batch against the database named by initialCatalog. It rebuilds the
                // listed primary-key, unique and lookup indexes of the export tables, then
                // refreshes statistics with sp_updatestats 'resample'. Rebuilds with ONLINE = OFF
                // block access to each table while its index is rebuilt. Any index name that does
                // not exist makes the command raise an error, which the catch turns into false.
                try
                {
                    SqlCommand command = new SqlCommand(
                        "USE [" + initialCatalog + "];" +
                        " ALTER INDEX [PK_ARCHIV] ON [dbo].[ARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [IX_ARCHIV_PROJECT_ID_REFERENCE] ON [dbo].[ARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_EQUIPMENT] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [UN_EQUIPMENT_REFERENCE] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_EQUIPMENTSHIFT] ON [dbo].[EQUIPMENTSHIFT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_EVENTCLASS] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [UN_EVENTCLASS_REFERENCE] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_EVENTGROUP] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [UN_EVENTGROUP_REFERENCE] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_PROJECT] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [UN_PROJECT_REFERENCE] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_STATENAME] ON [dbo].[STATENAME] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_USER] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [UN_USER_REFERENCE] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_VARIABLE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [IX_VARIABLE_MEANING] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [IX_VARIABLE_PROJECT_ID_REFERENCE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_VARIABLARCHIV] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [IX_VARIABLEARCHIV_VARIABLE] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " ALTER INDEX [PK_VARIABLEEQUIPMENT] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                        " ALTER INDEX [IX_VARIABLEEQUIPMENT_VARIABLE] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +

                        " EXEC sp_updatestats 'resample';");

                    // The whole script is a single command, so it succeeds or fails as one call
                    // from this method's point of view.
                    executeNonQueryCommand(command);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR UpdateDBIndexAfterDateExport: " + e.Message + " " + e.Source);
                    return false;
                }
            }

            /// <summary>
            /// EquipmentNotExistInDB
            /// </summary>
            /// <param name="Equipment"></param>
            /// <returns> true/ false </returns>
            internal bool EquipmentNotExistInDB(EquipmentEntry Equipment)
            {
                // Returns true when no EQUIPMENT row has the entry's reference. The reference is
                // placed in a quoted literal after ToSqlLiteral doubles its quotes, so A'B becomes
                // 'A''B'. On an exception it returns false, the same value as when the equipment
                // exists.
                SqlDataReader reader = null;
                try
                {
                    reader = selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + ToSqlLiteral(Equipment.Reference) + "';");

                    if (reader.HasRows)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Print("ERROR CheckEquipmentModelExist: " + e.Message + " " + e.Source);
                    return false;
                }
                finally
                {
                    // The reader is released on every path, including the early return false.
                    closeAndDispose(reader);
                }
            }

            /// <summary>
            /// Text of a value as it is written into a statement
            /// </summary>
            /// <param name="value"></param>
            /// <returns> text, empty for null </returns>
            private static string ToSqlText(object value)
            {
                // Convert.ToString returns an empty string for null and the value's string form
                // otherwise. For convertible numbers it uses the current culture, so 1.5 may
                // become "1,5".
                return Convert.ToString(value);
            }

            /// <summary>
            /// Text of a value for use inside a quoted SQL literal
            /// </summary>
            /// <param name="value"></param>
            /// <returns> text with quotes doubled </returns>
            private static string ToSqlLiteral(object value)
            {
                // Doubles each single quote so the text can sit inside a '…' literal; for example,
                // it's becomes it''s. The surrounding quotes are added by the callers.
                return ToSqlText(value).Replace("'", "''");
            }
            #endregion
        }
    }
}
