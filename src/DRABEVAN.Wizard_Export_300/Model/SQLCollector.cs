using System;
using System.Text;

namespace DRABEVAN.Wizard_Export_300.Model
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;

    using DRABEVAN.Wizard_Export_300.ErrorHandling;
    using DRABEVAN.Wizard_Export_300.Enums;

    /// <summary>
    /// Database implementation of DataCollector. The public override methods build dictionaries of
    /// entries from whole tables, and the internal methods write single entries or their link rows
    /// back. One instance keeps one connection setup in builder, so SetConnectionString has to run
    /// before any other database call; otherwise the helpers try to open a connection with an empty
    /// connection string and report failure.
    /// </summary>
    public class SQLCollector : DataCollector
    {
        #region Definition

        #region Var

        /// <summary>
        /// The expected database version.
        /// </summary>
        private const int DATABASEVERSION = 4;

        /// <summary>
        /// The builder.
        /// </summary>
        private SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

        /// <summary>
        /// The  connection.
        /// </summary>
        private SqlConnection connection;

        /// <summary>
        /// The user id.
        /// </summary>
        private string userID = string.Empty;

        /// <summary>
        /// The password.
        /// </summary>
        private string password = string.Empty;

        /// <summary>
        /// The initial catalog.
        /// </summary>
        private string initialCatalog = string.Empty;

        /// <summary>
        /// The data source.
        /// </summary>
        private string dataSource = string.Empty;

        #endregion

        /// <summary>
        /// Gate for every visual-name change: the update methods call UpdateVisualName only while
        /// this is true and the entry reports a changed visual name. It starts false and can only
        /// be set from outside through the write-only NeedUpdateVisualName property.
        /// </summary>
        private bool needUpdateVisualName;

        #region Public

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public string UserID
        {
            // UserID, Password, InitialCatalog and DataSource only hold values. They reach the
            // connection when SetConnectionString copies them into builder, so a change made after
            // that call has no effect until it runs again. InitialCatalog is also read directly by
            // UpdateDBIndexAfterDateExport.
            get { return this.userID; }
            set { this.userID = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        /// <summary>
        /// Gets or sets the initial catalog.
        /// </summary>
        public string InitialCatalog
        {
            get { return this.initialCatalog; }
            set { this.initialCatalog = value; }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public string DataSource
        {
            get { return this.dataSource; }
            set { this.dataSource = value; }
        }

        /// <summary>
        /// Set if the visualname should be updated in the database.
        /// </summary>
        public bool NeedUpdateVisualName
        {
            // There is no getter; the value is kept in needUpdateVisualName and read by
            // UpdateEventClass, UpdateEventGroup, UpdateEquipment, UpdateProject, UpdateVariable
            // and UpdateArchive.
            set { this.needUpdateVisualName = value; }
        }
        #endregion

        #endregion

        #region Functions

        #region Public

        #region Delete Functions
        /// <summary>
        /// Deletes the event class.
        /// </summary>
        /// <param name="EventClass">The event class.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteEventClass(EventClassEntry EventClass)
        {
            // The ID is written into the statement in its text form. executeNonQueryCommand
            // catches its own errors and returns -1 instead of throwing, and that count is not
            // examined here. So this method returns true both after a failed command and when no
            // row had that ID; false comes only from an exception outside the helper, such as a
            // null EventClass.
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EVENTCLASS] WHERE [ID]= " + EventClass.ID + ";");
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the event group.
        /// </summary>
        /// <param name="EventGroup">The event group.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteEventGroup(EventGroupEntry EventGroup)
        {
            // Same pattern as DeleteEventClass, applied to EVENTGROUP: one committed delete by ID,
            // true unless something outside executeNonQueryCommand throws.
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EVENTGROUP] WHERE [ID]= " + EventGroup.ID + ";");
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="User">The user.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteUser(UserEntry User)
        {
            // The table name USER is bracketed in the statement because it is a reserved word in
            // T-SQL. The row count is not tested, so a missing ID still returns true.
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[USER] WHERE [ID]= " + User.ID + ";");
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the equipment.
        /// </summary>
        /// <param name="Equipemnt">The equipemnt.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteEquipment(EquipmentEntry Equipemnt)
        {
            // Removes the equipment's rows in VARIABLEEQUIPMENT, EQUIPMENTSHIFT and
            // ARCHIVEQUIPMENT before the EQUIPMENT row itself. Each statement is committed on its
            // own, so when a later step returns -1 the method returns false but the rows deleted
            // by earlier steps stay deleted. For example, if the shift delete fails, the variable
            // links are already gone while the archive links and the equipment row remain.
            try
            {
                // Delete VariableEquipment
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [EQUIPMENT_ID]= "
                                                    + Equipemnt.ID + ";");
                // Only -1, the helper's failure value, stops the sequence. A delete that matches
                // no rows returns 0 and the next step still runs, so equipment without variable
                // links passes this check.
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                // Delete EquipmentShift
                command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [EQUIPMENT_ID]= " + Equipemnt.ID + ";");
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                // Delete ArchiveEquipment
                command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [EQUIPMENT_ID] = " + Equipemnt.ID + ";");
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                // Delete Equipment
                command = new SqlCommand("DELETE FROM dbo.[EQUIPMENT] WHERE [ID]= " + Equipemnt.ID + ";");
                // The EQUIPMENT row goes last, after every row that refers to it by EQUIPMENT_ID
                // has been removed.
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the project.
        /// </summary>
        /// <param name="Project">The project.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteProject(ProjectEntry Project)
        {
            // The project's shifts are removed first, then the PROJECT row. Neither result is
            // tested: the method returns true even when a delete returns -1, and false only on an
            // exception outside the helper, such as a null Project.
            try
            {
                // Delete all equipmentshifts in this project
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID]= "
                                                    + Project.ID + ";");
                this.executeNonQueryCommand(command);

                command = new SqlCommand("DELETE FROM dbo.[PROJECT] WHERE [ID]= " + Project.ID + ";");
                this.executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the variable.
        /// </summary>
        /// <param name="Variable">The variable.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode DeleteVariable(VariableEntry Variable)
        {
            // Refuses to delete while a Sankey variable still refers to this variable. In that
            // case it returns VariableUsedForSankey before any delete has run, so nothing is
            // changed.
            try
            {
                // check if variable used in sanjedigramm
                SqlDataReader dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_VARIABLE] WHERE [VARIABLE_ID] = " + Variable.ID + ";");
                // If selectDataSet failed it returned null; HasRows then throws, and the catch
                // reports GeneralError without deleting anything.
                if (dr.HasRows)
                {
                    return ErrorCode.VariableUsedForSankey;
                }

                // Delete StateNames
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[STATENAME] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                // Delete VariableEquipment Connection
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                // Delete VariableArchiv Connection
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEARCHIV] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                // Delete VariableMeaning
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEMEANING] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                // Delete Waterfalls
                command = new SqlCommand("DELETE FROM dbo.[WATERFALL] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                // Delete Variable
                command = new SqlCommand("DELETE FROM dbo.[VARIABLE] WHERE [ID] = " + Variable.ID.ToString() + ";");
                this.executeNonQueryCommand(command);
                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// The delete variable archive.
        /// </summary>
        /// <param name="ArchiveID">The archive id.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteVariableArchive(int ArchiveID)
        {
            // Removes every variable link of one archive, selected by ARCHIV_ID. The result of the
            // delete is not tested, so false means only that an exception escaped the helper.
            try
            {
                // Delete VariableArchiv Connection
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = "
                                                    + ArchiveID.ToString() + ";");
                this.executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The delete archive.
        /// </summary>
        /// <param name="Archive">The archive.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode DeleteArchive(ArchiveEntry Archive)
        {
            // The order is: the Sankey guard, then the archive's variable links, then its
            // equipment links, then the ARCHIV row. Only the final delete is tested for -1; the
            // earlier committed steps stay in place if it fails.
            try
            {
                // check if archive used in sankey diagram
                SqlDataReader dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_VARIABLE] WHERE [ARCHIV_ID] = " + Archive.ID + ";");
                if (dr.HasRows)
                {
                    return ErrorCode.ArchiveUsedForSannkey;
                }

                // Delete VariableArchiv
                if (this.DeleteVariableArchive(Archive.ID))
                {
                    // Delete ArchiveEquipment Connection
                    SqlCommand command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = "
                                                        + Archive.ID.ToString() + ";");
                    this.executeNonQueryCommand(command);

                    // Delete Archiv
                    command = new SqlCommand("DELETE FROM dbo.[ARCHIV] WHERE [ID] = " + Archive.ID.ToString() + ";");
                    if (this.executeNonQueryCommand(command) == -1)
                    {
                        return ErrorCode.GeneralError;
                    }

                    return ErrorCode.Successful;
                }

                return ErrorCode.GeneralError;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// The delete all entries in equipmentshift with project guid.
        /// </summary>
        /// <param name="Project_ID">The project guid.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteAllEquipmentShiftsFromProjectGUID(int Project_ID)
        {
            // Takes the integer PROJECT_ID, not a GUID, and removes every shift of that project in
            // one committed statement; zero matching rows still returns true.
            try
            {
                // Delete all equipmentshifts in this project
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID] = " + Project_ID.ToString() + ";");
                this.executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The delete all sankey variables from sankey diagram id.
        /// </summary>
        /// <param name="pSankeyDiagramID">The sankey diagram id.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteAllSankeyVariableFromSankeyDiagramID(int pSankeyDiagramID)
        {
            // InsertSankeyVariables writes the owning diagram's database ID into
            // SANKEY_VARIABLE.IMPORT_TAG, so matching that column against the diagram ID removes
            // all variables of one diagram. UpdateSankeyDiagram calls this before it writes the
            // variables again.
            try
            {
                // Delete all sankey variables which fit to this Sankeydiagram
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[SANKEY_VARIABLE] WHERE [IMPORT_TAG] = " + pSankeyDiagramID + ";");
                this.executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the sankey object.
        /// </summary>
        /// <param name="pID">The p ID.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool DeleteSankeyObject(int pID)
        {
            // Deletes one Sankey object by its database ID. A result of 0, when no row has that
            // ID, still returns true; only the helper's -1 returns false.
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[SANKEY_OBJECT] WHERE [ID] = " + pID + ";");
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the efficiency class items first and the EFFICIENCY_CLASS_MODEL row only after
        /// that succeeded. Result codes: EfficiencyClassItemDeleteError when the item delete fails
        /// and the model row is untouched; EfficiencyClassDeleteError when the model delete fails
        /// after the items are already gone; GeneralError on any other exception.
        /// </summary>
        internal ErrorCode DeleteEfficiencyClass(EfficiencyEntry efficiencyEntry)
        {
            try
            {
                if (this.DeleteEfficiencyItems(efficiencyEntry.ID))
                {
                    SqlCommand command = new SqlCommand("DELETE FROM dbo.[EFFICIENCY_CLASS_MODEL] WHERE [ID]= " + efficiencyEntry.ID + ";");

                    var error = this.executeNonQueryCommand(command);
                    if (error == -1)
                    {
                        return ErrorCode.EfficiencyClassDeleteError;
                    }

                    return ErrorCode.Successful;
                }

                return ErrorCode.EfficiencyClassItemDeleteError;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// Removes every EFFICIENCY_CLASS row whose MODEL_ID matches. A model with no items yields
        /// 0 affected rows, which counts as success; only -1 returns false. UpdateEfficiency relies
        /// on this to clear the items before inserting them again.
        /// </summary>
        internal bool DeleteEfficiencyItems(int efficiencyClassId)
        {
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EFFICIENCY_CLASS] WHERE [MODEL_ID] = " + efficiencyClassId + ";");

                var error = this.executeNonQueryCommand(command);
                if (error == -1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }
        #endregion

        #region Insert Functions

        /// <summary>
        /// Inserts the event class.
        /// </summary>
        /// <param name="EventClass">The event class.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertEventClass(EventClassEntry EventClass)
        {
            // All values travel as parameters built by AddWithValue, so the parameter types follow
            // the .NET types of the entry's properties. A -1 from the helper is turned into an
            // exception so that the shared catch logs it and returns false.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EVENTCLASS]([REFERENCE],[VISUALNAME],[DESCRIPTION],[COLOR_R],[COLOR_G],[COLOR_B],[SEVERITY],[IMPORT_TAG])"
                                                   + "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@COLOR_R,@COLOR_G,@COLOR_B,@SEVERITY,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", EventClass.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", EventClass.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", EventClass.Description);
                command.Parameters.AddWithValue("@COLOR_R", EventClass.Color_R);
                command.Parameters.AddWithValue("@COLOR_G", EventClass.Color_G);
                command.Parameters.AddWithValue("@COLOR_B", EventClass.Color_B);
                command.Parameters.AddWithValue("@SEVERITY", EventClass.Severity);
                command.Parameters.AddWithValue("@IMPORT_TAG", EventClass.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    // executeNonQueryCommand has already logged the underlying error. This throw
                    // adds a second log line from the catch below and ends with false.
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the event group.
        /// </summary>
        /// <param name="EventGroup">The event group.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertEventGroup(EventGroupEntry EventGroup)
        {
            // Same insert pattern as InsertEventClass, applied to EVENTGROUP and without a
            // severity column.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EVENTGROUP]([REFERENCE],[VISUALNAME],[DESCRIPTION],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG])"
                                                    + "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@COLOR_R,@COLOR_G,@COLOR_B,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", EventGroup.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", EventGroup.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", EventGroup.Description);
                command.Parameters.AddWithValue("@COLOR_R", EventGroup.Color_R);
                command.Parameters.AddWithValue("@COLOR_G", EventGroup.Color_G);
                command.Parameters.AddWithValue("@COLOR_B", EventGroup.Color_B);
                command.Parameters.AddWithValue("@IMPORT_TAG", EventGroup.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the user.
        /// </summary>
        /// <param name="User">The user.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertUser(UserEntry User)
        {
            // Inserts one USER row; ROLES and RIGHTS are written as the entry holds them, and a -1
            // from the helper ends in false through the thrown exception.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[USER]([REFERENCE],[VISUALNAME],[DESCRIPTION],[ROLES],[RIGHTS],[IMPORT_TAG]) "
                                                    + "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@ROLES,@RIGHTS,@IMPORT_TAG);");

                // Adds a new row to a table.
                command.Parameters.AddWithValue("@REFERENCE", User.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", User.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", User.Description);
                command.Parameters.AddWithValue("@ROLES", User.Roles);
                command.Parameters.AddWithValue("@RIGHTS", User.Rights);
                command.Parameters.AddWithValue("@IMPORT_TAG", User.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the equipment.
        /// </summary>
        /// <param name="Equipment">The equipment.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertEquipment(EquipmentEntry Equipment)
        {
            // Writes the hierarchy columns along with the texts. PARENT_ID and MODEL_ID must
            // already hold database IDs, resolved for example by GetEquipmentParentIDAndModelID,
            // because this method does no lookups of its own.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EQUIPMENT]([REFERENCE],[VISUALNAME],[DESCRIPTION],[NESTINGLEVEL],[PARENT_ID],[MODEL_ID],[IMPORT_TAG])"
                                                    + "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@NESTINGLEVEL,@PARENT_ID,@MODEL_ID,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Equipment.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                command.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                // A null ParentId is stored as SQL NULL, which leaves the equipment without a
                // parent row; any other value, including 0, is written as it is.
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == null ? DBNull.Value : (object)Equipment.ParentId);
                // The rule differs from PARENT_ID: a ModelId of 0 means no model and is stored as
                // SQL NULL.
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);
                command.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the project.
        /// </summary>
        /// <param name="Project">The project.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertProject(ProjectEntry Project)
        {
            // Inserts one PROJECT row with SERVER and STANDBY as given. InsertEquipmentShift later
            // finds this row by its IMPORT_TAG.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[PROJECT]([REFERENCE],[VISUALNAME],[DESCRIPTION],[SERVER],[STANDBY],[IMPORT_TAG])"
                                                    + "VALUES (@REFERENCE,@VISUALNAME,@DESCRIPTION,@SERVER,@STANDBY,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", Project.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Project.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Project.Description);
                command.Parameters.AddWithValue("@SERVER", Project.Server);
                command.Parameters.AddWithValue("@STANDBY", Project.Standby);
                command.Parameters.AddWithValue("@IMPORT_TAG", Project.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the variable.
        /// </summary>
        /// <param name="Variable">The variable.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertVariable(VariableEntry Variable)
        {
            // Inserts the VARIABLE row, reads its new ID back, and then adds the rows that hang
            // off that ID: follow meanings, waterfalls and, for linked variables, state names. The
            // child rows are written only when the main insert did not return -1. The failure is
            // raised after that point, so a failed insert returns false with no child rows
            // written.
            try
            {
                // When the entry reports its visual name as a duplicate, the reference replaces
                // it. The change is made on the entry object itself, so the caller sees the new
                // Visualname too.
                if (Variable.IsVisualnameDouble)
                {
                    Variable.Visualname = Variable.Reference;
                }

                SqlCommand command = new SqlCommand("INSERT INTO dbo.[VARIABLE]([PROJECT_ID],[REFERENCE],[VISUALNAME],[DESCRIPTION],[DATATYPE],[MEANING],[RANGE_MIN],[RANGE_MAX],[UNIT],[DECIMALS],[HYSTERESIS_NEG],[HYSTERESIS_POS],[LIMIT1_MIN],[LIMIT1_MAX],[LIMIT2_MIN],[LIMIT2_MAX],[LIMIT3_MIN],[LIMIT3_MAX],[LIMIT4_MIN],[LIMIT4_MAX],[IMPORT_TAG])"
                 + "VALUES (@PROJECT_ID,@REFERENCE,@VISUALNAME,@DESCRIPTION,@DATATYPE,@MEANING,@RANGE_MIN,@RANGE_MAX,@UNIT,@DECIMALS,@HYSTERESIS_NEG,@HYSTERESIS_POS,@LIMIT1_MIN,@LIMIT1_MAX,@LIMIT2_MIN,@LIMIT2_MAX,@LIMIT3_MIN,@LIMIT3_MAX,@LIMIT4_MIN,@LIMIT4_MAX,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@PROJECT_ID", Variable.ProjectID);
                command.Parameters.AddWithValue("@REFERENCE", Variable.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Variable.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Variable.Description);
                command.Parameters.AddWithValue("@DATATYPE", Variable.Datatype);
                command.Parameters.AddWithValue("@MEANING", Variable.FirstMeaning);
                command.Parameters.AddWithValue("@RANGE_MIN", Variable.RangeMin);
                command.Parameters.AddWithValue("@RANGE_MAX", Variable.RangeMax);
                command.Parameters.AddWithValue("@UNIT", Variable.Unit);
                command.Parameters.AddWithValue("@DECIMALS", Variable.Decimals);
                command.Parameters.AddWithValue("@HYSTERESIS_NEG", Variable.HysteresisNeg);
                command.Parameters.AddWithValue("@HYSTERESIS_POS", Variable.HysteresisPos);
                // Limit is read as four rows of [min, max]: row i is limit i+1, column 0 is its
                // minimum and column 1 its maximum. For example, Limit[2, 1] is written to
                // LIMIT3_MAX.
                command.Parameters.AddWithValue("@LIMIT1_MIN", Variable.Limit[0, 0]);
                command.Parameters.AddWithValue("@LIMIT1_MAX", Variable.Limit[0, 1]);
                command.Parameters.AddWithValue("@LIMIT2_MIN", Variable.Limit[1, 0]);
                command.Parameters.AddWithValue("@LIMIT2_MAX", Variable.Limit[1, 1]);
                command.Parameters.AddWithValue("@LIMIT3_MIN", Variable.Limit[2, 0]);
                command.Parameters.AddWithValue("@LIMIT3_MAX", Variable.Limit[2, 1]);
                command.Parameters.AddWithValue("@LIMIT4_MIN", Variable.Limit[3, 0]);
                command.Parameters.AddWithValue("@LIMIT4_MAX", Variable.Limit[3, 1]);
                command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                // The count is kept rather than tested at once, so the ID lookup below still runs;
                // the check for -1 follows after the child inserts.
                var error = this.executeNonQueryCommand(command);

                //// get table id
                var variableID = 0;
                // The new row is found by an import tag built as ProjectGuid + "_" + PvID, so it
                // is found only when the entry's Import_Tag follows that form. With no match,
                // variableID stays 0 and the child rows below are written with VARIABLE_ID 0.
                var dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", Variable.ProjectGuid + "_" + Variable.PvID));
                if (dr.HasRows)
                {
                    dr.Read();
                    variableID = (int)dr["ID"];
                }

                // Insert Meanings
                if (error != -1 && Variable.FollowMeanings.Count > 0)
                {
                    foreach (string meaning in Variable.FollowMeanings)
                    {
                        //// MEANING Table entry
                        command = new SqlCommand("INSERT INTO dbo.[VARIABLEMEANING]([VARIABLE_ID],[MEANING],[IMPORT_TAG]) VALUES (@VARIABLE_ID,@MEANING,@IMPORT_TAG);");
                        command.Parameters.AddWithValue("@VARIABLE_ID", variableID);
                        command.Parameters.AddWithValue("@MEANING", meaning);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        this.executeNonQueryCommand(command);
                    }
                }

                // Insert WaterfallEntries
                if (error != -1 && Variable.Waterfalls.Count > 0)
                {
                    foreach (var waterfall in Variable.Waterfalls)
                    {
                        // InsertWaterfall returns false on failure, but that result is not used
                        // here.
                        this.InsertWaterfall(variableID, Variable.Import_Tag, waterfall);
                    }
                }

                // Insert StateName
                if (error != -1 && Variable.IsRemaLinked)
                {
                    foreach (var stateName in Variable.StateNameCollection.Values)
                    {
                        stateName.VariableID = variableID;
                        this.InsertStateName(stateName);
                    }
                }

                // Raising here sends a failed main insert to the catch, which logs it and returns
                // false.
                if (error == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts the archive.
        /// </summary>
        /// <param name="Archive">The archive.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertArchive(ArchiveEntry Archive)
        {
            // Inserts the ARCHIV row. PARENT_ID is always written as NULL here;
            // UpdateParentArchiveID sets it in a later call, once the parent archive row exists.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[ARCHIV]([PROJECT_ID],[REFERENCE],[VISUALNAME],[DESCRIPTION],[CYCLETIME],[LOTARCHIV],[PARENT_ID],[IMPORT_TAG])"
                                                    + "VALUES (@PROJECT_ID,@REFERENCE,@VISUALNAME,@DESCRIPTION,@CYCLETIME,@LOTARCHIV,@PARENT_ID,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                command.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                // Keeps visual names distinct by adding the reference when the name is already
                // taken. For example, Visualname "Line" with Reference "A1" becomes "Line_A1" if
                // an ARCHIV row already has "Line". If the check itself fails it reports false,
                // and the plain name is used.
                if (this.hasTableEqualVisualName(Archive.Visualname, "ARCHIV"))
                {
                    command.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname + "_" + Archive.Reference);
                }
                else
                {
                    command.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname);
                }

                command.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                command.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);
                command.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                command.Parameters.AddWithValue("@PARENT_ID", DBNull.Value);
                command.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The insert state name.
        /// </summary>
        /// <param name="StateName">The state name.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertStateName(StateNameEntry StateName)
        {
            // VariableID, StateValue and the three colour values are written into the statement as
            // literals in their text form; only the state text and the import tag are parameters.
            // VariableID must already be set, as InsertVariable and UpdateVariable do before
            // calling.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[STATENAME] ([VARIABLE_ID],[VALUE],[TEXT],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG]) VALUES (" + StateName.VariableID + "," + StateName.StateValue + ",@TEXT," + StateName.ColorR + "," + StateName.ColorG + "," + StateName.ColorB + ",@IMPORT_TAG);");
                command.Parameters.Add(this.getTextParameter("@TEXT", StateName.StateText));
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", StateName.Import_Tag));
                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The insert variable equipment table.
        /// </summary>
        /// <param name="EquipmentDB_ID">The equipment db id.</param>
        /// <param name="VariableDB_ID">The variable db id.</param>
        /// <param name="Import_Tag">The import tag.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertVariableEquipmentTable(int EquipmentDB_ID, int VariableDB_ID, string Import_Tag)
        {
            // Adds one link between an equipment and a variable; both IDs must be database IDs.
            // UpdateVariable calls this with an empty import tag.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[VARIABLEEQUIPMENT]([EQUIPMENT_ID],[VARIABLE_ID],[IMPORT_TAG])"
                                                    + "VALUES (@EQUIPMENT_ID,@VARIABLE_ID,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                command.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The insert archive equipment table.
        /// </summary>
        /// <param name="EquipmentDB_ID">The equipment db id.</param>
        /// <param name="ArchiveDB_ID">The archive db id.</param>
        /// <param name="Import_Tag">The import tag.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertArchiveEquipmentTable(int EquipmentDB_ID, int ArchiveDB_ID, string Import_Tag)
        {
            // Adds one link between an equipment and an archive; UpdateArchive uses it for newly
            // selected equipment groups.
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[ARCHIVEQUIPMENT]([EQUIPMENT_ID],[ARCHIV_ID],[IMPORT_TAG])"
                                                    + "VALUES (@EQUIPMENT_ID,@ARCHIV_ID,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                command.Parameters.AddWithValue("@ARCHIV_ID", ArchiveDB_ID);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The insert variable archiv table.
        /// </summary>
        /// <param name="ArchivDB_ID">The archiv db id.</param>
        /// <param name="VariableDB_ID">The variable db id.</param>
        /// <param name="Compression">The compression.</param>
        /// <param name="Import_Tag">The import tag.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertVariableArchivTable(int ArchivDB_ID, int VariableDB_ID, int Compression, string Import_Tag)
        {
            // Idempotent on the import tag: when any VARIABLEARCHIV row already carries the tag,
            // the method returns true without comparing archive, variable or compression, and
            // nothing is inserted.
            try
            {
                // Entry exist already, no new entry
                SqlDataReader dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLEARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", Import_Tag));
                if (dr.HasRows)
                {
                    return true;
                }

                SqlCommand command = new SqlCommand("INSERT INTO dbo.[VARIABLEARCHIV]([ARCHIV_ID],[VARIABLE_ID],[COMPRESSION],[IMPORT_TAG])" + "VALUES (@ARCHIV_ID,@VARIABLE_ID,@COMPRESSION,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@ARCHIV_ID", ArchivDB_ID);
                command.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                command.Parameters.AddWithValue("@COMPRESSION", Compression);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The insert equipment shift.
        /// </summary>
        /// <param name="ShiftEntry">The shift entry.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode InsertEquipmentShift(EquipmentShiftEntry ShiftEntry)
        {
            // Resolves the project and equipment database IDs, refuses duplicates, then inserts.
            // Result codes: NoneProject or NoneEquipment when a lookup finds no row;
            // EquipmentShiftExist when the same project, equipment and shift text are already
            // stored; Successful after the insert; GeneralError on failure. The IDs found are also
            // written into the entry.
            SqlDataReader dr = null;
            try
            {
                // search for project id
                dr = this.selectDataSet("SELECT *FROM dbo.[PROJECT] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", ShiftEntry.ProjectGuid.ToString()));
                if (dr.HasRows)
                {
                    dr.Read();
                    ShiftEntry.Project_ID = (int)dr["ID"];
                }
                else
                {
                    return ErrorCode.NoneProject;
                }

                // search for equipment id
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;", this.getTextParameter("@REFERENCE", ShiftEntry.PfsGrEqGuid.ToString()));
                if (dr.HasRows)
                {
                    dr.Read();
                    ShiftEntry.Equipment_ID = (int)dr["ID"];
                }
                else
                {
                    return ErrorCode.NoneEquipment;
                }

                // check if allready a entry exits
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENTSHIFT] WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID ="
                                        + ShiftEntry.Project_ID + 
                                        " AND dbo.[EQUIPMENTSHIFT].EQUIPMENT_ID =" + ShiftEntry.Equipment_ID + 
                                        " AND dbo.[EQUIPMENTSHIFT].SHIFT = @SHIFT;",
                                        this.getTextParameter("@SHIFT", ShiftEntry.Shift));
                // Duplicate check on the combination of project, equipment and shift; the shift
                // text is compared as a parameter.
                if (dr.HasRows)
                {
                    return ErrorCode.EquipmentShiftExist;
                }

                // insert entry
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EQUIPMENTSHIFT]([PROJECT_ID],[EQUIPMENT_ID],[SHIFT],[IMPORT_TAG])"
                                                    + "VALUES (@PROJECT_ID,@EQUIPMENT_ID,@SHIFT,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@PROJECT_ID", ShiftEntry.Project_ID);
                command.Parameters.AddWithValue("@EQUIPMENT_ID", ShiftEntry.Equipment_ID);
                command.Parameters.AddWithValue("@SHIFT", ShiftEntry.Shift);
                command.Parameters.AddWithValue("@IMPORT_TAG", ShiftEntry.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
            finally
            {
                // closeAndDispose receives only the reader held last in dr, and acts on the
                // current connection field.
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Inserts the export_ history.
        /// </summary>
        /// <param name="ChangedProjects">The changed projects.</param>
        /// <param name="GlobalProGUID">The global pro GUID.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertExport_History(string ChangedProjects, string GlobalProGUID)
        {
            // Writes one EXPORT_HISTORY row with the user, the local time, the changed projects
            // and the global project GUID. With Windows authentication, SetConnectionString leaves
            // builder.UserID empty, so the account name from Environment.UserName is recorded
            // instead; with SQL authentication the SQL login is recorded. GetGlobalInformation
            // later compares the stored GLOBAL_PROJECT values.
            try
            {
                // set user name
                string userName = this.builder.UserID == string.Empty ? Environment.UserName : this.builder.UserID;

                // get timestamp
                DateTime timestamp = DateTime.Now;

                // Insert entry in Export_History
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EXPORT_HISTORY]([USERNAME],[TIMESTAMP],[CHANGED_PROJECTS],[GLOBAL_PROJECT])" + "VALUES (@USERNAME,@TIMESTAMP,@CHANGED_PROJECTS,@GLOBAL_PROJECT);");
                command.Parameters.AddWithValue("@USERNAME", userName);
                command.Parameters.AddWithValue("@TIMESTAMP", timestamp);
                command.Parameters.AddWithValue("@CHANGED_PROJECTS", ChangedProjects);
                command.Parameters.AddWithValue("@GLOBAL_PROJECT", GlobalProGUID);

                // Save history entry
                this.executeNonQueryCommand(command);

                // The history insert's result is not tested, so true is returned even when the
                // helper returned -1.
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        ///  The insert sankey.
        /// </summary>
        /// <param name="pSankeyDiagram">The sankey diagram.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode InsertSankey(SankeyDiagramEntry pSankeyDiagram)
        {
            // The four steps must run in this order. Validation looks up the VARIABLEARCHIV rows
            // and stores their VARIABLE_ID and ARCHIV_ID in each Sankey variable. The diagram
            // insert creates the row whose ID the objects need, and the objects must exist before
            // the variables can point at them. Each failing step returns its own code, and rows
            // written by earlier steps stay in the database.
            try
            {
                if (!this.valitdateSankeyVariables(ref pSankeyDiagram))
                {
                    return ErrorCode.SankeyVariableNotExist;
                }

                // InsertSankeyDiagram returns 1 on success, -2 when a diagram with that visual
                // name already exists and -1 on error; both failures map to
                // SankeyDiagramImportError.
                if (this.InsertSankeyDiagram(ref pSankeyDiagram) != 1)
                {
                    return ErrorCode.SankeyDiagramImportError;
                }

                if (this.InsertSankeyObjects(ref pSankeyDiagram) != 1)
                {
                    return ErrorCode.SankeyObjectImportError;
                }

                if (this.InsertSankeyVariables(pSankeyDiagram) != 1)
                {
                    return ErrorCode.SankeyVariableImportError;
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// The insert sankey diagram.
        /// </summary>
        /// <param name="pSankeyDiagram">The p sankey diagram.</param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int InsertSankeyDiagram(ref SankeyDiagramEntry pSankeyDiagram)
        {
            // Returns 1 after inserting, -2 when the visual name is already taken (nothing is
            // inserted), and -1 on any error, including a failed insert.
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_DIAGRAM] WHERE [VISUALNAME] = @VISUALNAME;", this.getTextParameter("@VISUALNAME", pSankeyDiagram.Visualname.ToString()));
                // Diagram visual names act as the key. GetSankeyDiagram keys its dictionary by
                // them, and InsertSankeyObjects finds the new row by this name.
                if (dr.HasRows)
                {
                    return -2;
                }

                SqlCommand command = new SqlCommand("INSERT INTO dbo.[SANKEY_DIAGRAM]([VISUALNAME],[LOSS_DETECTION_ACTIVE],[LOSS_COLOR_R],[LOSS_COLOR_G],[LOSS_COLOR_B],[UNDEFINED_INPUT_COLOR_R],[UNDEFINED_INPUT_COLOR_G],[UNDEFINED_INPUT_COLOR_B],[RELATIVE_VALUES],[AGGREGATE_FUNCTION])" + "VALUES (@VISUALNAME,@LOSS_DETECTION_ACTIVE,@LOSS_COLOR_R,@LOSS_COLOR_G,@LOSS_COLOR_B,@UNDEFINED_INPUT_COLOR_R,@UNDEFINED_INPUT_COLOR_G,@UNDEFINED_INPUT_COLOR_B,@RELATIVE_VALUES,@AGGREGATE_FUNCTION);");
                command.Parameters.AddWithValue("@VISUALNAME", pSankeyDiagram.Visualname);
                command.Parameters.AddWithValue("@LOSS_DETECTION_ACTIVE", pSankeyDiagram.LossDetectionActive);
                command.Parameters.AddWithValue("@LOSS_COLOR_R", pSankeyDiagram.LossColorR);
                command.Parameters.AddWithValue("@LOSS_COLOR_G", pSankeyDiagram.LossColorG);
                command.Parameters.AddWithValue("@LOSS_COLOR_B", pSankeyDiagram.LossColorB);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_R", pSankeyDiagram.UndefinedInputColorR);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_G", pSankeyDiagram.UndefinedInputColorG);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_B", pSankeyDiagram.UndefinedInputColorB);
                command.Parameters.AddWithValue("@RELATIVE_VALUES", pSankeyDiagram.RelativeValues);
                command.Parameters.AddWithValue("@AGGREGATE_FUNCTION", pSankeyDiagram.AggregateFunc);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                return 1;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return -1;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The insert sankey objects.
        /// </summary>
        /// <param name="pSankeyDiagram">The sankey diagram.</param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int InsertSankeyObjects(ref SankeyDiagramEntry pSankeyDiagram)
        {
            // Reads back the ID of the diagram just inserted, found by visual name, writes it into
            // the entry, and then inserts each object under it. Returns 1 when all objects were
            // inserted, -2 when the diagram row is missing, or the first failing object's code;
            // objects already inserted stay.
            SqlDataReader dr = null;
            try
            {
                // get db id of sankey diagram
                dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_DIAGRAM] WHERE [VISUALNAME] = @VISUALNAME;", this.getTextParameter("@VISUALNAME", pSankeyDiagram.Visualname.ToString()));
                if (!dr.HasRows)
                {
                    return -2;
                }

                dr.Read();
                // The ID is stored on the entry passed by ref. InsertSankeyVariables later uses it
                // both to find the objects and as the variables' import tag.
                pSankeyDiagram.ID = Convert.ToInt32(dr["ID"]);

                // insert sankey objects
                foreach (var pair in pSankeyDiagram.SankeyObjects)
                {
                    // The loop stops at the first object that does not return 1; that object's -1
                    // or -2 is passed up to InsertSankey.
                    var error = this.InsertSankeyObject(pair.Value, pSankeyDiagram.ID);
                    if (error != 1)
                    {
                        return error;
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return -1;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The insert sankey object.
        /// </summary>
        /// <param name="pSankeyObject">The p sankey object.</param>
        /// <param name="pSankeyDiagramID">The p sankey diagram id.</param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int InsertSankeyObject(SankeyObject pSankeyObject, int pSankeyDiagramID)
        {
            // Inserts one object under the given diagram, then reads it back by diagram ID and
            // SankeyHash to store its generated ID on the object. Returns 1, -2 if the row cannot
            // be read back, or -1 on error.
            SqlDataReader dr = null;
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[SANKEY_OBJECT] ([DIAGRAM_ID],[NAME],[COLOR_R],[COLOR_G],[COLOR_B],[HORIZONTAL_INDEX],[VERTICAL_INDEX],[IS_START_ELEMENT],[IS_END_ELEMENT],[IMPORT_TAG])" + "VALUES (@DIAGRAM_ID,@NAME,@COLOR_R,@COLOR_G,@COLOR_B,@HORIZONTAL_INDEX,@VERTICAL_INDEX,@IS_START_ELEMENT,@IS_END_ELEMENT,@IMPORT_TAG);");
                command.Parameters.AddWithValue("@DIAGRAM_ID", pSankeyDiagramID);
                command.Parameters.AddWithValue("@NAME", pSankeyObject.Name);
                command.Parameters.AddWithValue("@COLOR_R", pSankeyObject.ColorR);
                command.Parameters.AddWithValue("@COLOR_G", pSankeyObject.ColorG);
                command.Parameters.AddWithValue("@COLOR_B", pSankeyObject.ColorB);
                command.Parameters.AddWithValue("@HORIZONTAL_INDEX", pSankeyObject.HorizontalIndex);
                command.Parameters.AddWithValue("@VERTICAL_INDEX", pSankeyObject.VerticalIndex);
                command.Parameters.AddWithValue("@IS_START_ELEMENT", pSankeyObject.IsStartElement);
                command.Parameters.AddWithValue("@IS_END_ELEMENT", pSankeyObject.IsEndElement);
                // The integer SankeyHash is stored as the import tag. getSankeyObjects converts it
                // back with Convert.ToInt32, and lookups compare it as quoted text.
                command.Parameters.AddWithValue("@IMPORT_TAG", pSankeyObject.SankeyHash);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    throw new Exception(" no insert possible");
                }

                dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_OBJECT] WHERE [DIAGRAM_ID] = " + pSankeyDiagramID + " AND IMPORT_TAG = '" + pSankeyObject.SankeyHash + "';");
                if (!dr.HasRows)
                {
                    return -2;
                }

                dr.Read();
                pSankeyObject.ID = Convert.ToInt32(dr["ID"]);
                return 1;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return -1;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }
        
        /// <summary>
        /// The insert sankey variables.
        /// </summary>
        /// <param name="pSankeyDiagram">The sankey diagram.</param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int InsertSankeyVariables(SankeyDiagramEntry pSankeyDiagram)
        {
            // For each variable, the source and destination object IDs are looked up again by
            // diagram and hash, and one SANKEY_VARIABLE row is inserted. The first failing insert
            // stops the loop with -1, and rows already inserted stay. VariableDatabaseID and
            // ArchiveDatabaseID must have been filled by valitdateSankeyVariables beforehand.
            try
            {
                foreach (var sankeyVariable in pSankeyDiagram.SankeyVariables)
                {
                    // GetSankeyObjectID returns -2 when no object matches and 0 on an error;
                    // either value is then written as the object ID.
                    sankeyVariable.SourceObject.ID = this.GetSankeyObjectID(pSankeyDiagram.ID, sankeyVariable.SourceObject.SankeyHash);
                    sankeyVariable.DestinationOject.ID = this.GetSankeyObjectID(pSankeyDiagram.ID, sankeyVariable.DestinationOject.SankeyHash);

                    SqlCommand command = new SqlCommand("INSERT INTO dbo.[SANKEY_VARIABLE] ([SOURCE_OBJECT_ID],[DESTINATION_OBJECT_ID],[VARIABLE_ID],[ARCHIV_ID],[COMPRESSION],[IMPORT_TAG])" + "VALUES (@SOURCE_OBJECT_ID,@DESTINATION_OBJECT_ID,@VARIABLE_ID,@ARCHIV_ID,@COMPRESSION,@IMPORT_TAG);");
                    command.Parameters.AddWithValue("@SOURCE_OBJECT_ID", sankeyVariable.SourceObject.ID);
                    command.Parameters.AddWithValue("@DESTINATION_OBJECT_ID", sankeyVariable.DestinationOject.ID);
                    command.Parameters.AddWithValue("@VARIABLE_ID", sankeyVariable.VariableDatabaseID);
                    command.Parameters.AddWithValue("@ARCHIV_ID", sankeyVariable.ArchiveDatabaseID);
                    command.Parameters.AddWithValue("@COMPRESSION", sankeyVariable.Compression);
                    // The diagram's database ID, not a tag string, goes into IMPORT_TAG;
                    // getSankeyVariables and DeleteAllSankeyVariableFromSankeyDiagramID select
                    // rows by it.
                    command.Parameters.AddWithValue("@IMPORT_TAG", pSankeyDiagram.ID);

                    if (this.executeNonQueryCommand(command) == -1)
                    {
                        throw new Exception(" no insert possible");
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return -1;
            }
        }

        /// <summary>
        /// The insert waterfall.
        /// </summary>       
        /// <param name="varID">The variable id of the database</param>
        /// <param name="importTag">The import tag</param>
        /// <param name="waterfall">The waterfall</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool InsertWaterfall(int varID, string importTag,Waterfall waterfall)
        {
            // Has no try block of its own. A null waterfall throws to the caller, while database
            // errors are caught in executeNonQueryCommand and come back as false. The third
            // optional value is bound to the parameter name @SUBTRACT_SIDE_MACHINE, which the
            // statement uses for the SUBTRACT_SIDE_MACHINE_LOSSES column.
            var command = new SqlCommand(@"INSERT INTO dbo.[WATERFALL]
                                                ([VARIABLE_ID],[WF_MODEL_NAME],[ROW],[COLUMN],[COLOR_R],[COLOR_G],[COLOR_B],
                                                [LOSS_FROM_SIDE_MACHINE],[ADD_SIDE_MACHINE_LOSSES],[SUBTRACT_SIDE_MACHINE_LOSSES],[IMPORT_TAG])
                                                VALUES (@VARIABLE_ID,@WF_MODEL_NAME,@ROW,@COLUMN,@COLOR_R,@COLOR_G,@COLOR_B,
                                                @LOSS_FROM_SIDE_MACHINE,@ADD_SIDE_MACHINE_LOSSES,@SUBTRACT_SIDE_MACHINE,@IMPORT_TAG);");

            command.Parameters.AddWithValue("@VARIABLE_ID", varID);
            command.Parameters.AddWithValue("@WF_MODEL_NAME", waterfall.Name);
            command.Parameters.AddWithValue("@ROW", waterfall.Row);
            command.Parameters.AddWithValue("@COLUMN", waterfall.Column);
            command.Parameters.AddWithValue("@COLOR_R", waterfall.Color_R);
            command.Parameters.AddWithValue("@COLOR_G", waterfall.Color_G);
            command.Parameters.AddWithValue("@COLOR_B", waterfall.Color_B);

            // Each of the three optional byte values is stored as SQL NULL when it has no value,
            // matching getByteValueOrNull when the rows are read back.
            if(waterfall.LossFromSideMachine.HasValue)
            {
                command.Parameters.AddWithValue("@LOSS_FROM_SIDE_MACHINE", waterfall.LossFromSideMachine);
            }
            else
            {
                command.Parameters.AddWithValue("@LOSS_FROM_SIDE_MACHINE", DBNull.Value);
            }

            if (waterfall.AddSideMachineLosses.HasValue)
            {
                command.Parameters.AddWithValue("@ADD_SIDE_MACHINE_LOSSES", waterfall.AddSideMachineLosses);
            }
            else
            {
                command.Parameters.AddWithValue("@ADD_SIDE_MACHINE_LOSSES", DBNull.Value);
            }

            if (waterfall.SubtractSideMachineLosses.HasValue)
            {
                command.Parameters.AddWithValue("@SUBTRACT_SIDE_MACHINE", waterfall.SubtractSideMachineLosses);
            }
            else
            {
                command.Parameters.AddWithValue("@SUBTRACT_SIDE_MACHINE", DBNull.Value);
            }
            
            command.Parameters.AddWithValue("@IMPORT_TAG", importTag);

            if (this.executeNonQueryCommand(command) == -1)
            {
                return false;
            }

            return true;
        }
 
        /// <summary>
        /// Inserts the efficiency.
        /// </summary>
        /// <param name="efficiencyEntry">The efficiency entry.</param>
        /// <returns>
        /// The <see cref="ErrorCode" />.
        /// </returns>
        internal ErrorCode InsertEfficiency(EfficiencyEntry efficiencyEntry)
        {
            // Inserts the model row, reads its ID back by import tag, writes the ID into the
            // entry, and inserts each item under it. Errors from the model insert are passed
            // through, and a missing ID gives TableIDNotExist. The first failing item stops the
            // loop with its code, while items already inserted stay.
            try
            {
                var error = this.insertEfficiencyClassModel(efficiencyEntry);
                if (error != ErrorCode.Successful)
                {
                    return error;
                }

                var id = 0;
                // The entry's Import_Tag needs to be unique in EFFICIENCY_CLASS_MODEL, because the
                // ID of the first matching row is taken.
                error = this.GetTableIdOverImportTag(efficiencyEntry.Import_Tag, "EFFICIENCY_CLASS_MODEL", out id);
                if (error != ErrorCode.Successful)
                {
                    Debug.Print("       Error: Could not found EFFICIENCY_CLASS_MODEL table ID!");
                    return ErrorCode.TableIDNotExist;
                }

                efficiencyEntry.ID = id;

                foreach (var item in efficiencyEntry.Items)
                {
                    error = this.insertEfficiencyItem(item.Value, efficiencyEntry.ID);
                    if (error != ErrorCode.Successful)
                    {
                        return error;
                    }
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }

        /// <summary>
        /// Insert efficiency class model table.
        /// </summary>
        /// <param name="efficiencyEntry">The efficiency entry.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        private ErrorCode insertEfficiencyClassModel(EfficiencyEntry efficiencyEntry)
        {
            // Returns VisualNameExist without inserting when the visual name is already used in
            // EFFICIENCY_CLASS_MODEL, GeneralError when the insert returns -1 or throws, and
            // Successful otherwise.
            try
            {
                // hasTableEqualVisualName also returns false when its query fails, so in that case
                // the insert is still attempted.
                if (hasTableEqualVisualName(efficiencyEntry.Visualname, "EFFICIENCY_CLASS_MODEL"))
                {
                    return ErrorCode.VisualNameExist;
                }

                var command = new SqlCommand(@"INSERT INTO dbo.[EFFICIENCY_CLASS_MODEL] 
                                            ([VISUALNAME],[UNIT],[NORMALISATION],[IMPORT_TAG])
                                            VALUES 
                                            (@VISUALNAME,@UNIT,@NORMALISATION,@IMPORT_TAG);");

                command.Parameters.AddWithValue("@VISUALNAME", efficiencyEntry.Visualname);
                command.Parameters.AddWithValue("@UNIT", efficiencyEntry.Unit);
                // Normalisation is stored as the integer value of the enum; GetEfficiencyEntries
                // turns it back with Enum.Parse.
                command.Parameters.AddWithValue("@NORMALISATION", Convert.ToInt32(efficiencyEntry.Normalisation));
                command.Parameters.AddWithValue("@IMPORT_TAG", efficiencyEntry.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
        }
        
        /// <summary>
        /// Insert efficiency item table.
        /// </summary>
        /// <param name="efficiencyItem">The efficiency item.</param>
        /// <param name="efficiencyModelId">The efficiency model id.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        private ErrorCode insertEfficiencyItem(EfficiencyItem efficiencyItem, int efficiencyModelId)
        {
            // Inserts one item under the given model ID; every failure is reported as
            // EfficiencyClassItemImportError.
            try
            {
                var command = new SqlCommand(@"INSERT INTO dbo.[EFFICIENCY_CLASS] 
                                            ([MODEL_ID],[VISUALNAME],[FROM],[TO],[COLOR_R],[COLOR_G],[COLOR_B],[IMPORT_TAG])
                                            VALUES 
                                            (@MODEL_ID,@VISUALNAME,@FROM,@TO,@COLOR_R,@COLOR_G,@COLOR_B,@IMPORT_TAG);");

                command.Parameters.AddWithValue("@MODEL_ID", efficiencyModelId);
                command.Parameters.AddWithValue("@VISUALNAME", efficiencyItem.Visualname);
                // Open range ends are allowed: a null From or To is stored as SQL NULL and read
                // back as null by getFloatValueOrNull.
                command.Parameters.AddWithValue("@FROM", this.setValueOrDBNull(efficiencyItem.From));
                command.Parameters.AddWithValue("@TO", this.setValueOrDBNull(efficiencyItem.To));
                command.Parameters.AddWithValue("@COLOR_R", efficiencyItem.ColorR);
                command.Parameters.AddWithValue("@COLOR_G", efficiencyItem.ColorG);
                command.Parameters.AddWithValue("@COLOR_B", efficiencyItem.ColorB);
                command.Parameters.AddWithValue("@IMPORT_TAG", efficiencyItem.Import_Tag);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.EfficiencyClassItemImportError;
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.EfficiencyClassItemImportError;
            }
        }

        #region Read

        #region Get Entry

        /// <summary>
        /// Gets the state name entries.
        /// </summary>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public Dictionary<string, StateNameEntry> GetSateNameEntries(int VariableID)
        {
            // Reads the state names of one variable into a dictionary keyed by import tag. An
            // empty dictionary means no matching rows; null means the query or a conversion
            // failed.
            Dictionary<string, StateNameEntry> Entries = new Dictionary<string, StateNameEntry>();
            SqlDataReader dr = null;
            // The pattern requires the tag to start with groups of 8, 4, 4, 4 and 12 word
            // characters joined by hyphens, then an underscore, one or more word characters,
            // another underscore and at least one word character. It has no end anchor, so longer
            // tags also pass.
            string pattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w+_\w{1}";
            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[STATENAME] WHERE " + VariableID.ToString() + "= dbo.[STATENAME].VARIABLE_ID;");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        StateNameEntry sne = new StateNameEntry();
                        sne.Import_Tag = dr["IMPORT_TAG"].ToString();
                        // Rows whose import tag does not have that shape are skipped entirely, so
                        // they never appear in the result.
                        if (Regex.IsMatch(sne.Import_Tag, pattern))
                        {
                            sne.VariableID = (int)dr["VARIABLE_ID"];
                            sne.StateValue = Convert.ToInt64(dr["VALUE"]);
                            sne.StateText = dr["TEXT"].ToString();
                            sne.ColorR = Convert.ToByte(dr["COLOR_R"]);
                            sne.ColorG = Convert.ToByte(dr["COLOR_G"]);
                            sne.ColorB = Convert.ToByte(dr["COLOR_B"]);

                            // When several rows share an import tag, only the first one read is
                            // kept.
                            if (!Entries.ContainsKey(sne.Import_Tag))
                            {
                                Entries.Add(sne.Import_Tag, sne);
                            }
                        }
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get linked equipment.
        /// </summary>
        /// <param name="VariableID">The variable ID.</param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<string> GetLinkedEquipmentGuidFromVariable(int VariableID)
        {
            // Joins the link table to EQUIPMENT and returns the REFERENCE text of every equipment
            // linked to the variable, one item per link row. Returns an empty list when there are
            // none and null on error.
            List<string> Entries = new List<string>();
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE FROM dbo.[EQUIPMENT],dbo.[VARIABLEEQUIPMENT] WHERE " + VariableID.ToString() + "= dbo.[VARIABLEEQUIPMENT].VARIABLE_ID AND dbo.[VARIABLEEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Entries.Add(dr["REFERENCE"].ToString());
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get linked equipment.
        /// </summary>
        /// <param name="ArchiveID">The archive ID.</param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<string> GetLinkedEquipmentGuidFromArchive(int ArchiveID)
        {
            // Same join as GetLinkedEquipmentGuidFromVariable, but through ARCHIVEQUIPMENT, giving
            // the references of the equipment linked to one archive.
            List<string> Entries = new List<string>();
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE FROM dbo.[EQUIPMENT],dbo.[ARCHIVEQUIPMENT] WHERE " + ArchiveID.ToString() + "= dbo.[ARCHIVEQUIPMENT].ARCHIV_ID AND dbo.[ARCHIVEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Entries.Add(dr["REFERENCE"].ToString());
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the archive variable entries.
        /// </summary>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public Dictionary<string, ArchiveVariableEntry> GetArchiveVariableEntries(int ArchiveID)
        {
            // Joins VARIABLEARCHIV with VARIABLE to add the variable's REFERENCE to each link of
            // the archive. Entries are keyed by the link's import tag, and the first row wins. The
            // unboxing casts expect COMPRESSION and both IDs stored as int.
            Dictionary<string, ArchiveVariableEntry> Entries = new Dictionary<string, ArchiveVariableEntry>();
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT dbo.[VARIABLEARCHIV].ARCHIV_ID,dbo.[VARIABLEARCHIV].VARIABLE_ID,dbo.[VARIABLEARCHIV].COMPRESSION,dbo.[VARIABLEARCHIV].IMPORT_TAG,dbo.[VARIABLE].REFERENCE FROM dbo.[VARIABLEARCHIV],dbo.[VARIABLE] WHERE " + ArchiveID.ToString() + "= dbo.[VARIABLEARCHIV].ARCHIV_ID AND dbo.[VARIABLEARCHIV].VARIABLE_ID = dbo.[VARIABLE].ID;");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        ArchiveVariableEntry ave = new ArchiveVariableEntry();
                        ave.Archive_ID = (int)dr["ARCHIV_ID"];
                        ave.Variable_ID = (int)dr["VARIABLE_ID"];
                        ave.Commpression = (int)dr["COMPRESSION"];
                        ave.Import_Tag = dr["IMPORT_TAG"].ToString();
                        ave.Reference = dr["REFERENCE"].ToString();
                        if (!Entries.ContainsKey(ave.Import_Tag))
                        {
                            Entries.Add(ave.Import_Tag, ave);
                        }
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the equipment shift entries.
        /// </summary>
        /// <param name="ProjectID">The project ID.</param>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public Dictionary<string, EquipmentShiftEntry> GetEquipmentShiftEntries(int ProjectID)
        {
            // Keyed by the shift text, so two equipment with the same shift name in one project
            // collapse into the first row read.
            Dictionary<string, EquipmentShiftEntry> Entries = new Dictionary<string, EquipmentShiftEntry>();
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENTSHIFT] WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID =" + ProjectID + ";");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        EquipmentShiftEntry se = new EquipmentShiftEntry();
                        se.Project_ID = (int)dr["PROJECT_ID"];
                        se.Equipment_ID = (int)dr["EQUIPMENT_ID"];
                        se.Shift = dr["SHIFT"].ToString();
                        se.Import_Tag = dr["IMPORT_TAG"].ToString();

                        if (!Entries.ContainsKey(se.Shift))
                        {
                            Entries.Add(se.Shift, se);
                        }
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        // -------------------------------------------------------------
        // Import
        // -------------------------------------------------------------

        /// <summary>
        /// Gets the equipment id.
        /// </summary>
        /// <param name="EquipmentID">The equipment ID.</param>
        /// <param name="VariableID">The variable ID.</param>
        /// <param name="EquipmentGuid">The equipment GUID.</param>
        /// <param name="VariableImportTag">The variable import tag.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool GetEquipmentIDandVariableID(ref int EquipmentID, ref int VariableID, string EquipmentGuid, string VariableImportTag)
        {
            // Sets both IDs to 0, then fills VariableID from the variable's import tag and
            // EquipmentID from the equipment reference. The result reflects only the equipment
            // lookup: a missing variable leaves VariableID at 0 and still returns true, while a
            // missing equipment returns false.
            bool RV = false;
            SqlDataReader dr = null;
            bool isEquSuc = true;
            try
            {
                EquipmentID = 0;
                VariableID = 0;

                // get variable id
                dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", VariableImportTag));
                if (dr.HasRows)
                {
                    dr.Read();
                    VariableID = (int)dr["ID"];
                }

                // get equipmnet id
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;", this.getTextParameter("@REFERENCE", EquipmentGuid.ToString()));
                if (dr.HasRows)
                {
                    dr.Read();
                    EquipmentID = (int)dr["ID"];
                }
                else
                {
                    // RV is never changed from false, so this always sets the result to false.
                    isEquSuc = isEquSuc & RV;
                }

                return isEquSuc;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the equipment id.
        /// </summary>
        /// <param name="EquipmentID">The equipment ID.</param>
        /// <param name="EquipmentGuid">The equipment GUID.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool GetEquipmentID(ref int EquipmentID, string EquipmentGuid)
        {
            // The same equipment lookup on its own: EquipmentID becomes the row's ID and true is
            // returned, or it stays 0 and false is returned when no row has that reference.
            bool RV = false;
            SqlDataReader dr = null;
            bool isEquSuc = true;
            try
            {
                EquipmentID = 0;

                // get equipmnet id
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;", this.getTextParameter("@REFERENCE", EquipmentGuid.ToString()));
                if (dr.HasRows)
                {
                    dr.Read();
                    EquipmentID = (int)dr["ID"];
                }
                else
                {
                    isEquSuc = isEquSuc & RV;
                }

                return isEquSuc;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the equipment id and archive id.
        /// </summary>
        /// <param name="EquipmentID">The equipment ID.</param>
        /// <param name="ArchiveID">The archive ID.</param>
        /// <param name="EquipmentGuid">The equipment GUID.</param>
        /// <param name="ArchiveImportTag">The archive import tag.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool GetEquipmentIDandArchiveID(ref int EquipmentID, ref int ArchiveID, string EquipmentGuid, string ArchiveImportTag)
        {
            // The archive ID is looked up by import tag and the equipment ID by reference. As in
            // GetEquipmentIDandVariableID, only the equipment lookup decides the result, so
            // UpdateArchive also tests for a zero archive ID.
            bool RV = false;
            SqlDataReader dr = null;
            bool isEquSuc = true;
            try
            {
                EquipmentID = 0;
                ArchiveID = 0;

                // get archiv id
                dr = this.selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", ArchiveImportTag));
                if (dr.HasRows)
                {
                    dr.Read();
                    ArchiveID = (int)dr["ID"];
                }

                // get equipmnet id
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;", this.getTextParameter("@REFERENCE", EquipmentGuid.ToString()));
                if (dr.HasRows)
                {
                    dr.Read();
                    EquipmentID = (int)dr["ID"];
                }
                else
                {
                    isEquSuc = isEquSuc & RV;
                }

                return isEquSuc;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }
               
        /// <summary>
        /// Gets the equipemnt ID to linked variables.
        /// </summary>
        /// <param name="VariableImportTag">The variable import tag.</param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        internal List<string> GetEquipemntIDToLinkedVariables(string VariableImportTag)
        {
            // Returns the IDs of the equipment linked to the variable as strings: an empty list
            // when the variable has no links, and null when no variable has that import tag or an
            // error occurs. UpdateVariable starts from this list to find links that are no longer
            // wanted.
            SqlDataReader dr = null;
            List<string> RV = new List<string>();
            try
            {
                int VariableID = 0;
                dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", VariableImportTag));
                if (dr.HasRows)
                {
                    dr.Read();
                    VariableID = (int)dr["ID"];

                    // get linked equipemntid
                    dr = this.selectDataSet("SELECT [EQUIPMENT_ID] FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = '" + VariableID + "';");

                    // save entries
                    while (dr.Read())
                    {
                        // IDs are kept as text; UpdateVariable removes entries by comparing them
                        // with the equipment ID's ToString form.
                        RV.Add(dr["EQUIPMENT_ID"].ToString());
                    }

                    return RV;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the equipemnt ID to linked archive.
        /// </summary>
        /// <param name="ArchiveImportTag">The archive import tag.</param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        internal List<string> GetEquipemntIDToLinkedArchive(string ArchiveImportTag)
        {
            // Archive counterpart of GetEquipemntIDToLinkedVariables, with the same null, empty
            // and filled results; UpdateArchive uses it.
            SqlDataReader dr = null;
            List<string> RV = new List<string>();
            try
            {
                int ArchiveID = 0;
                dr = this.selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", ArchiveImportTag));
                if (dr.HasRows)
                {
                    dr.Read();
                    ArchiveID = (int)dr["ID"];

                    // get linked equipemntid
                    dr = this.selectDataSet("SELECT [EQUIPMENT_ID] FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = '" + ArchiveID + "';");

                    // save entries
                    while (dr.Read())
                    {
                        RV.Add(dr["EQUIPMENT_ID"].ToString());
                    }

                    return RV;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the equipment parent ID and model ID.
        /// </summary>
        /// <param name="Equipment">The equipment.</param>
        internal void GetEquipmentParentIDAndModelID(EquipmentEntry Equipment)
        {
            // Fills ParentId and ModelId on the entry from the equipment rows whose REFERENCE
            // equals the parent and model GUID text. Both lookups run only when ParentGuid is set,
            // so equipment without a parent keeps its current ModelId even if ModelGuid is set. An
            // ID that is not found is left unchanged, and errors are only logged.
            SqlDataReader dr = null;
            try
            {
                if (Equipment.ParentGuid != Guid.Empty)
                {
                    // get parent id
                    dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + Equipment.ParentGuid.ToString() + "';");
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Equipment.ParentId = (int)dr["ID"];
                    }

                    // get model id
                    dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + Equipment.ModelGuid.ToString() + "';");
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Equipment.ModelId = (int)dr["ID"];
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the archive id and variable id.
        /// </summary>
        /// <param name="VariableImportTag">The variable import tag.</param>
        /// <param name="ArchiveImportTag">The archive import tag.</param>
        /// <param name="ArchiveVariable">The archive variable.</param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int GetArchiveIDandVariableID(string VariableImportTag, string ArchiveImportTag, ArchiveVariableEntry ArchiveVariable)
        {
            // Writes the variable and archive database IDs into ArchiveVariable. Returns 0 when
            // both were found, 1 when only the variable is missing, 2 when the archive is missing,
            // and -1 on an error. For example, when both lookups fail the second result overwrites
            // the first and 2 is returned.
            SqlDataReader dr = null;
            try
            {
                int RV = 0;

                // get variable id
                dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", VariableImportTag));
                if (dr != null && dr.HasRows)
                {
                    dr.Read();
                    ArchiveVariable.Variable_ID = (int)dr["ID"];
                }
                else
                {
                    RV = 1;
                }

                // get archive id
                dr = this.selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", ArchiveImportTag));
                if (dr != null && dr.HasRows)
                {
                    dr.Read();
                    ArchiveVariable.Archive_ID = (int)dr["ID"];
                }
                else
                {
                    RV = 2;
                }

                return RV;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return -1;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the table ID over import tag.
        /// </summary>
        /// <param name="importTag">The import tag.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="tableId">The ID of the respective table.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode GetTableIdOverImportTag(string importTag, string tableName, out int tableId)
        {
            // tableId is 0 unless a row is found. The result is Successful with the first matching
            // row's ID, TableIDNotExist when no row carries the tag, or GeneralError on failure.
            SqlDataReader dr = null;
            tableId = 0;

            try
            {
                // The table name is placed inside square brackets in the statement, so it has to
                // be a plain table name in the dbo schema.
                dr = this.selectDataSet("SELECT *FROM dbo.[" + tableName + "] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", importTag));
                if (dr.HasRows)
                {
                    dr.Read();
                    tableId = (int)dr["ID"];
                    return ErrorCode.Successful;
                }
                else
                {
                    return ErrorCode.TableIDNotExist;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get sankey object id.
        /// </summary>
        /// <param name="pSankeyDiagramID">
        /// The sankey diagram id.
        /// </param>
        /// <param name="pSankeyObjectHash">
        /// The sankey object hash.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal int GetSankeyObjectID(int pSankeyDiagramID, int pSankeyObjectHash)
        {
            // Returns the database ID of the object with this hash in the diagram, -2 when there
            // is none, or 0 when the query fails. The hash is compared as quoted text, so it
            // matches the text form written by InsertSankeyObject.
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[SANKEY_OBJECT] WHERE [DIAGRAM_ID] = " + pSankeyDiagramID + " AND IMPORT_TAG = '" + pSankeyObjectHash + "';");
                if (!dr.HasRows)
                {
                    return -2;
                }

                dr.Read();
                return Convert.ToInt32(dr["ID"]);
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Gets the variable linked to archive.
        /// </summary>
        /// <param name="Archive_ID">The archive ID.</param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        internal List<string> GetVariableLinkedToArchive(string Archive_ID)
        {
            // Returns one text per link row of the archive in the form
            // VARIABLE_ID;COMPRESSION;IMPORT_TAG, for example "17;0;x" for variable 17 with
            // compression value 0 and import tag x. The archive ID is passed as a text parameter,
            // and SQL Server converts it for the comparison.
            List<string> RV = new List<string>();
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = @ARCHIV_ID;", this.getTextParameter("@ARCHIV_ID", Archive_ID));

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string temp = string.Empty;
                        temp = dr["VARIABLE_ID"].ToString();
                        // Parts are joined with semicolons in a fixed order, so callers split on
                        // ';' and read index 0, 1 and 2.
                        temp = temp + ";" + dr["COMPRESSION"].ToString();
                        temp = temp + ";" + dr["IMPORT_TAG"].ToString();
                        RV.Add(temp);
                    }
                }
                return RV;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get sankey diagram.
        /// </summary>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public override Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram()
        {
            // Reads every diagram with its objects and variables, keyed by visual name. The nested
            // calls run further queries for each diagram while this reader is still open. A
            // duplicate visual name makes Dictionary.Add throw, and null is then returned for the
            // whole read.
            Dictionary<string, SankeyDiagramEntry> dicSankeyDiagrams = new Dictionary<string, SankeyDiagramEntry>();
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[SANKEY_DIAGRAM];");
                while (dr.Read())
                {
                    var sankeyDiagram = new SankeyDiagramEntry();
                    sankeyDiagram.ID = Convert.ToInt32(dr["ID"]);
                    sankeyDiagram.Visualname = dr["VISUALNAME"].ToString();
                    sankeyDiagram.LossDetectionActive = Convert.ToBoolean(dr["LOSS_DETECTION_ACTIVE"]);
                    sankeyDiagram.LossColorR = Convert.ToByte(dr["LOSS_COLOR_R"]);
                    sankeyDiagram.LossColorG = Convert.ToByte(dr["LOSS_COLOR_G"]);
                    sankeyDiagram.LossColorB = Convert.ToByte(dr["LOSS_COLOR_B"]);
                    sankeyDiagram.UndefinedInputColorR = Convert.ToByte(dr["UNDEFINED_INPUT_COLOR_R"]);
                    sankeyDiagram.UndefinedInputColorG = Convert.ToByte(dr["UNDEFINED_INPUT_COLOR_G"]);
                    sankeyDiagram.UndefinedInputColorB = Convert.ToByte(dr["UNDEFINED_INPUT_COLOR_B"]);
                    sankeyDiagram.RelativeValues = Convert.ToBoolean(dr["RELATIVE_VALUES"]);
                    sankeyDiagram.AggregateFunc = Convert.ToByte(dr["AGGREGATE_FUNCTION"]);
                    sankeyDiagram.SankeyObjects = this.getSankeyObjects(sankeyDiagram.ID);
                    sankeyDiagram.SankeyVariables = this.getSankeyVariables(sankeyDiagram.ID, sankeyDiagram.SankeyObjects);
                    dicSankeyDiagrams.Add(sankeyDiagram.Visualname, sankeyDiagram);
                }

                return dicSankeyDiagrams;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get sankey objects.
        /// </summary>
        /// <param name="pSankeyDiagramID">
        /// The sankey diagram id.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        internal Dictionary<int, SankeyObject> getSankeyObjects(int pSankeyDiagramID)
        {
            // Keys the objects by their hash, not by their database ID. A repeated hash within one
            // diagram makes Add throw, and the method returns null.
            Dictionary<int, SankeyObject> sankeyObjects = new Dictionary<int, SankeyObject>();

            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[SANKEY_OBJECT] WHERE DIAGRAM_ID = " + pSankeyDiagramID + ";");
                while (dr.Read())
                {
                    SankeyObject SO = new SankeyObject();
                    // The import tag holds the integer hash written by InsertSankeyObject; a
                    // non-numeric tag throws and ends the read with null.
                    SO.SankeyHash = Convert.ToInt32(dr["IMPORT_TAG"]);
                    SO.ID = Convert.ToInt32(dr["ID"]);
                    SO.Name = dr["Name"].ToString();
                    SO.DBDiagrammID = Convert.ToInt32(dr["DIAGRAM_ID"]);
                    SO.ColorR = Convert.ToByte(dr["COLOR_R"]);
                    SO.ColorG = Convert.ToByte(dr["COLOR_G"]);
                    SO.ColorB = Convert.ToByte(dr["COLOR_B"]);
                    SO.HorizontalIndex = Convert.ToInt32(dr["HORIZONTAL_INDEX"]);
                    SO.VerticalIndex = Convert.ToInt32(dr["VERTICAL_INDEX"]);
                    SO.IsStartElement = Convert.ToBoolean(dr["IS_START_ELEMENT"]);
                    SO.IsEndElement = Convert.ToBoolean(dr["IS_END_ELEMENT"]);
                    sankeyObjects.Add(SO.SankeyHash, SO);
                }

                return sankeyObjects;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the list with sankey variables.
        /// </summary>
        /// <param name="pSankeyDiagramID">
        /// The sankey diagram id.
        /// </param>
        /// <param name="pSankeyObjects">
        /// The sankey objects.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<SankeyVariable> getSankeyVariables(int pSankeyDiagramID, Dictionary<int, SankeyObject> pSankeyObjects)
        {
            // Rebuilds the diagram's variables from the SANKEY_VARIABLE rows whose IMPORT_TAG
            // equals the diagram ID. Source and destination are taken from the object dictionary
            // by database ID. The archive short name and variable number are recovered from the
            // matching VARIABLEARCHIV import tag.
            List<SankeyVariable> sankeyVars = new List<SankeyVariable>();

            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[SANKEY_VARIABLE] WHERE IMPORT_TAG = '" + pSankeyDiagramID + "';");
                while (dr.Read())
                {
                    SankeyVariable SV = new SankeyVariable();
                    // FirstOrDefault on the dictionary returns a default pair when no object has
                    // that ID, and its Value is then null.
                    SV.SourceObject = pSankeyObjects.FirstOrDefault(s => s.Value.ID == Convert.ToInt32(dr["SOURCE_OBJECT_ID"])).Value;
                    SV.DestinationOject = pSankeyObjects.FirstOrDefault(s => s.Value.ID == Convert.ToInt32(dr["DESTINATION_OBJECT_ID"])).Value;
                    SV.VariableDatabaseID = Convert.ToInt32(dr["VARIABLE_ID"]);
                    SV.ArchiveDatabaseID = Convert.ToInt32(dr["ARCHIV_ID"]);
                    SV.Compression = Convert.ToInt32(dr["COMPRESSION"]);
                    SV.Import_Tag = pSankeyDiagramID.ToString();

                    // Finds the VARIABLEARCHIV link with the same archive, variable and
                    // compression. Read is called without testing its result, so a missing link
                    // row makes the indexer throw and the whole method returns null.
                    SqlDataReader drVarArch = this.selectDataSet("SELECT dbo.[VARIABLEARCHIV].IMPORT_TAG FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID]=" + SV.ArchiveDatabaseID + " AND VARIABLE_ID = " + SV.VariableDatabaseID + " AND  COMPRESSION= " + SV.Compression + ";");
                    drVarArch.Read();
                    var temp = drVarArch["Import_Tag"].ToString();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // The tag is expected in the form built by valitdateSankeyVariables:
                        // project GUID, archive, variable number and compression joined by
                        // underscores. For "g_A1_17_0", parts [1] and [2] give Archiv "A1" and
                        // VariableID 17. The GUID uses hyphens, not underscores, so it stays whole
                        // in part [0].
                        string[] tagArray = temp.Split('_');
                        SV.Archiv = tagArray[1];
                        SV.VariableID = Convert.ToInt32(tagArray[2]);
                    }

                    sankeyVars.Add(SV);
                    this.closeAndDispose(drVarArch);
                }

                return sankeyVars;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Gets the efficiency items.
        /// </summary>
        /// <param name="modelID">The model ID.</param>
        /// <param name="items">The items.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        private ErrorCode getEfficiencyItems(int modelID, out Dictionary<string, EfficiencyItem> items)
        {
            // Loads the items of one model into items, keyed by import tag, and skips rows written
            // by the analyser tools. DoubleEntry stops the read early with the items read so far
            // left in items; GetEfficiencyEntries uses the items only on Successful.
            items = new Dictionary<string, EfficiencyItem>();
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[EFFICIENCY_CLASS] WHERE MODEL_ID = "
                                         + modelID + ";");

                while (dr.Read())
                {
                    var item = new EfficiencyItem();

                    item.Import_Tag = dr["IMPORT_TAG"].ToString();
                    // Items carrying one of the analyser tools' fixed tags are left out, as
                    // GetEfficiencyEntries does for the models.
                    if (this.isImportTagFromAnalyserTools(item.Import_Tag))
                    {
                        continue;
                    }

                    item.ID = Convert.ToInt32(dr["MODEL_ID"]);
                    item.Visualname = dr["VISUALNAME"].ToString();
                    item.From = this.getFloatValueOrNull(dr, "FROM");
                    item.To = this.getFloatValueOrNull(dr, "TO");
                    item.ColorR = Convert.ToByte(dr["COLOR_R"]);
                    item.ColorG = Convert.ToByte(dr["COLOR_G"]);
                    item.ColorB = Convert.ToByte(dr["COLOR_B"]);

                    if (items.ContainsKey(item.Visualname))
                    {
                        return ErrorCode.DoubleEntry;
                    }

                    items.Add(item.Import_Tag, item);
                }

                return ErrorCode.Successful;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }


        #endregion
        #region Update Functions

        /// <summary>
        /// The update event class.
        /// </summary>
        /// <param name="EventClass">The event class.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode UpdateEventClass(EventClassEntry EventClass)
        {
            // Starts as NoUpdate and becomes Successful when either the data update or the
            // visual-name update ran. The data update writes every column except VISUALNAME and
            // runs only when IsUpdate is set; UpdateVisualName writes the visual name separately.
            // There is no try block here, so exceptions outside the helper reach the caller.
            ErrorCode retValue = ErrorCode.NoUpdate;

            // Do nothing if everything are the same
            // check if database entries changed
            if (EventClass.IsUpdate)
            {
                // Colour and severity values are written as literals in their text form; the texts
                // go through getTextParameter.
                SqlCommand command = new SqlCommand("UPDATE dbo.[EVENTCLASS] SET [REFERENCE] = @REFERENCE"
                                                    + ", [DESCRIPTION] = @DESCRIPTION, [COLOR_R] = "
                                                    + EventClass.Color_R + ",[COLOR_G] = " + EventClass.Color_G
                                                    + ",[COLOR_B] = " + EventClass.Color_B + ",[SEVERITY] = "
                                                    + EventClass.Severity + ",[IMPORT_TAG] = @IMPORT_TAG"
                                                    + " FROM dbo.[EVENTCLASS] WHERE [ID] = " + EventClass.ID + ";");
                command.Parameters.Add(this.getTextParameter("@REFERENCE", EventClass.Reference));
                command.Parameters.Add(this.getTextParameter("@DESCRIPTION", EventClass.Description));
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", EventClass.Import_Tag));

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                retValue = ErrorCode.Successful;
            }

            // check if visualname changed
            if (this.needUpdateVisualName && EventClass.IsVisualNameUpate)
            {
                // Reached only when NeedUpdateVisualName was set. A -1 from the update gives
                // VisualNameError, even if the data update above has already committed.
                if (!this.UpdateVisualName("EVENTCLASS", EventClass.Visualname, EventClass.ID))
                {
                    return ErrorCode.VisualNameError;
                }

                retValue = ErrorCode.Successful;
            }

            return retValue;
        }

        /// <summary>
        /// Updates the event group.
        /// </summary>
        /// <param name="EventGroup">The event group.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode UpdateEventGroup(EventGroupEntry EventGroup)
        {
            // Same two-part update as UpdateEventClass, applied to EVENTGROUP: the data columns
            // when IsUpdate is set, and the visual name only when both flags allow it.
            ErrorCode retValue = ErrorCode.NoUpdate;

            // Do nothing if everything are the same
            // check if database entries changed
            if (EventGroup.IsUpdate)
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[EVENTGROUP] SET [REFERENCE] = @REFERENCE"
                                                    + ", [DESCRIPTION] = @DESCRIPTION, [COLOR_R] = "
                                                    + EventGroup.Color_R + ",[COLOR_G] = " + EventGroup.Color_G
                                                    + ",[COLOR_B] = " + EventGroup.Color_B + ",[IMPORT_TAG] = @IMPORT_TAG"
                                                    + " FROM dbo.[EVENTGROUP] WHERE [ID] = " + EventGroup.ID + ";");
                command.Parameters.Add(this.getTextParameter("@REFERENCE", EventGroup.Reference));
                command.Parameters.Add(this.getTextParameter("@DESCRIPTION", EventGroup.Description));
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", EventGroup.Import_Tag));

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                retValue = ErrorCode.Successful;
            }

            // check if visualname changed
            if (this.needUpdateVisualName && EventGroup.IsVisualNameUpate)
            {
                if (!this.UpdateVisualName("EVENTGROUP", EventGroup.Visualname, EventGroup.ID))
                {
                    return ErrorCode.VisualNameError;
                }

                retValue = ErrorCode.Successful;
            }

            return retValue;
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="User">The user.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateUser(UserEntry User)
        {
            // Unlike the other update methods, there is no IsUpdate or visual-name step: every
            // call rewrites the data columns, and the result of the update is not tested.
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[USER] SET [REFERENCE] = @REFERENCE, " + "[DESCRIPTION] = @DESCRIPTION, [ROLES] = @ROLES, [RIGHTS] = @RIGHTS, [IMPORT_TAG] = @IMPORT_TAG FROM dbo.[USER] WHERE [ID] = " + User.ID + ";");
                command.Parameters.Add(this.getTextParameter("@REFERENCE", User.Reference));
                command.Parameters.Add(this.getTextParameter("@DESCRIPTION", User.Description));
                command.Parameters.Add(this.getTextParameter("@ROLES", User.Roles));
                command.Parameters.Add(this.getTextParameter("@RIGHTS", User.Rights));
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", User.Import_Tag));
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the equipment.
        /// </summary>
        /// <param name="Equipment">The equipment.</param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode UpdateEquipment(EquipmentEntry Equipment)
        {
            // Before the data update, the parent's database ID is resolved from ParentGuid. When
            // no EQUIPMENT row has that reference, ParentEquipmentNotExist is returned and nothing
            // is written.
            ErrorCode retValue = ErrorCode.NoUpdate;

            // Do nothing if everything are the same
            // check if database entries changed
            if (Equipment.IsUpdate)
            {
                if (Equipment.ParentGuid != Guid.Empty)
                {
                    // get parent id
                    int eqID = 0;
                    if (!this.GetEquipmentID(ref eqID, Equipment.ParentGuid.ToString()))
                    {
                        return ErrorCode.ParentEquipmentNotExist;
                    }

                    Equipment.ParentId = eqID;
                }

                SqlCommand command = new SqlCommand("UPDATE dbo.[EQUIPMENT] SET [REFERENCE]= @REFERENCE,[DESCRIPTION]= @DESCRIPTION,[NESTINGLEVEL]= @NESTINGLEVEL,[PARENT_ID]= @PARENT_ID,[MODEL_ID]= @MODEL_ID,[IMPORT_TAG]= @IMPORT_TAG "
                                                     + "FROM dbo.[EQUIPMENT] WHERE [ID] = @EQUIPMENTID;");
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                command.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                // A ParentId of null or 0 is stored as SQL NULL here, so 0 never reaches PARENT_ID
                // through this method; InsertEquipment stores 0 as given.
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == null || Equipment.ParentId == 0 ? DBNull.Value : (object)Equipment.ParentId);
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);
                command.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);
                command.Parameters.AddWithValue("@EQUIPMENTID", Equipment.ID);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                retValue = ErrorCode.Successful;
            }

            // check if visualname changed
            if (this.needUpdateVisualName && Equipment.IsVisualNameUpate)
            {
                if (!this.UpdateVisualName("EQUIPMENT", Equipment.Visualname, Equipment.ID))
                {
                    return ErrorCode.VisualNameError;
                }

                retValue = ErrorCode.Successful;
            }

            return retValue;
        }

        /// <summary>
        /// Updates the equipment parent and model ID.
        /// </summary>
        /// <param name="Equipment">The equipment.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateEquipmentParentAndModelID(EquipmentEntry Equipment)
        {
            // Resolves the parent and model IDs when ParentGuid is set, then updates only
            // PARENT_ID and MODEL_ID of the row whose REFERENCE is the entry's reference. The
            // lookups search EQUIPMENT rows, so a parent is found only once its own row has been
            // inserted. The update result is not tested.
            SqlDataReader dr = null;
            try
            {
                // get new parent id
                if (Equipment.ParentGuid != Guid.Empty)
                {
                    // get parent id
                    dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + Equipment.ParentGuid.ToString() + "';");
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Equipment.ParentId = (int)dr["ID"];
                    }

                    // get model id
                    dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = '" + Equipment.ModelGuid.ToString() + "';");
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Equipment.ModelId = (int)dr["ID"];
                    }
                }

                // update entry
                SqlCommand command = new SqlCommand("UPDATE dbo.[EQUIPMENT] SET [PARENT_ID]= @PARENT_ID,[MODEL_ID]= @MODEL_ID " + "FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;");
                // The row is selected by REFERENCE rather than ID, so the entry does not need its
                // database ID.
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == null || Equipment.ParentId == 0 ? DBNull.Value : (object)Equipment.ParentId);
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The update parent archive id.
        /// </summary>
        /// <param name="Archive">The archive.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateParentArchiveID(ArchiveEntry Archive)
        {
            // Runs only when SourceShortName is set. The parent archive is found by the import tag
            // ProjectGuid + "_" + SourceShortName, and its ID is written into PARENT_ID of this
            // archive, which is found by its own import tag. When no parent is found, the
            // Parent_ID already on the entry is written.
            SqlDataReader dr = null;
            try
            {
                // get new parent
                if (Archive.SourceShortName != string.Empty)
                {
                    dr = this.selectDataSet("SELECT *FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", Archive.ProjectGuid.ToString() + "_" + Archive.SourceShortName));
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Archive.Parent_ID = (int)dr["ID"];
                    }

                    // update entry
                    SqlCommand command = new SqlCommand("UPDATE dbo.[ARCHIV] SET [PARENT_ID]= @PARENT_ID " + "FROM dbo.[ARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;");
                    // Parent_ID is written as given, so 0 is stored as 0 here; UpdateArchive
                    // stores 0 as SQL NULL.
                    command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID);
                    command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", Archive.Import_Tag));
                    this.executeNonQueryCommand(command);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Updates the project.
        /// </summary>
        /// <param name="Project">The project to update.</param>
        /// <returns>
        /// Status of update
        /// </returns>
        internal ErrorCode UpdateProject(ProjectEntry Project)
        {
            // Same two-part update as the event classes: the data columns by ID when IsUpdate is
            // set, then the visual name when NeedUpdateVisualName and the entry allow it.
            ErrorCode retValue = ErrorCode.NoUpdate;

            // Do nothing if everything are the same
            // check if database entries changed
            if (Project.IsUpdate)
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[PROJECT] SET [REFERENCE] = @REFERENCE, [DESCRIPTION] = @DESCRIPTION, [SERVER] = @SERVER,[STANDBY] = @STANDBY,[IMPORT_TAG] = @IMPORT_TAG FROM dbo.[PROJECT] WHERE [ID] = " + Project.ID + ";");
                command.Parameters.Add(this.getTextParameter("@REFERENCE", Project.Reference));
                command.Parameters.Add(this.getTextParameter("@DESCRIPTION", Project.Description));
                command.Parameters.Add(this.getTextParameter("@SERVER", Project.Server));
                command.Parameters.Add(this.getTextParameter("@STANDBY", Project.Standby));
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", Project.Import_Tag));
                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                retValue = ErrorCode.Successful;
            }

            // check if visualname changed
            if (this.needUpdateVisualName && Project.IsVisualNameUpate)
            {
                if (!this.UpdateVisualName("PROJECT", Project.Visualname, Project.ID))
                {
                    return ErrorCode.VisualNameError;
                }

                retValue = ErrorCode.Successful;
            }

            return retValue;
        }

        /// <summary>
        /// The update variable.
        /// </summary>
        /// <param name="Variable">The variable.</param>
        /// <param name="Message">The message.</param>
        /// <param name="IsEquipmentNotLinked">The is equipment not linked.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateVariable(VariableEntry Variable, ref List<string> Message, ref bool IsEquipmentNotLinked)
        {
            // When IsUpdate is set, the variable's state names, meanings and waterfalls are
            // deleted and written again, the data columns are updated by import tag, and the
            // equipment links are reconciled; after that the visual name may be changed. Progress
            // and information texts are appended to Message. IsEquipmentNotLinked is set when a
            // linked equipment GUID has no row in the database. Each statement commits separately.
            try
            {
                if (Variable.IsUpdate)
                {
                    // Delete StateNames
                    SqlCommand command = new SqlCommand("DELETE FROM dbo.[STATENAME] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                    // State names are removed before the update and added again from
                    // StateNameCollection below, but only for variables with IsRemaLinked set; for
                    // other variables they stay removed.
                    this.executeNonQueryCommand(command);

                    // Update Variable
                    command = new SqlCommand("UPDATE dbo.[VARIABLE] SET [REFERENCE] = @REFERENCE, [DESCRIPTION] = @DESCRIPTION, [DATATYPE] = " + Variable.Datatype.ToString() + ",[MEANING] = @MEANING,[RANGE_MIN] = @RANGE_MIN,[RANGE_MAX] = @RANGE_MAX,[UNIT] = @UNIT,[DECIMALS] = " + Variable.Decimals + ",[HYSTERESIS_NEG] = @HYSTERESIS_NEG,[HYSTERESIS_POS] = @HYSTERESIS_POS,[LIMIT1_MIN] = @LIMIT1_MIN,[LIMIT1_MAX] = @LIMIT1_MAX,[LIMIT2_MIN] = @LIMIT2_MIN,[LIMIT2_MAX] = @LIMIT2_MAX,[LIMIT3_MIN] = @LIMIT3_MIN,[LIMIT3_MAX] = @LIMIT3_MAX,[LIMIT4_MIN] = @LIMIT4_MIN,[LIMIT4_MAX] = @LIMIT4_MAX FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = @IMPORT_TAG;");
                    command.Parameters.Add(this.getTextParameter("@REFERENCE", Variable.Reference.ToString()));
                    command.Parameters.Add(this.getTextParameter("@DESCRIPTION", Variable.Description.ToString()));
                    command.Parameters.Add(this.getTextParameter("@MEANING", Variable.FirstMeaning.ToString()));
                    command.Parameters.Add(this.getTextParameter("@UNIT", Variable.Unit));
                    command.Parameters.AddWithValue("@RANGE_MIN", Variable.RangeMin);
                    command.Parameters.AddWithValue("@RANGE_MAX", Variable.RangeMax);
                    command.Parameters.AddWithValue("@HYSTERESIS_NEG", Variable.HysteresisNeg);
                    command.Parameters.AddWithValue("@HYSTERESIS_POS", Variable.HysteresisPos);
                    command.Parameters.AddWithValue("@LIMIT1_MIN", Variable.Limit[0, 0]);
                    command.Parameters.AddWithValue("@LIMIT1_MAX", Variable.Limit[0, 1]);
                    command.Parameters.AddWithValue("@LIMIT2_MIN", Variable.Limit[1, 0]);
                    command.Parameters.AddWithValue("@LIMIT2_MAX", Variable.Limit[1, 1]);
                    command.Parameters.AddWithValue("@LIMIT3_MIN", Variable.Limit[2, 0]);
                    command.Parameters.AddWithValue("@LIMIT3_MAX", Variable.Limit[2, 1]);
                    command.Parameters.AddWithValue("@LIMIT4_MIN", Variable.Limit[3, 0]);
                    command.Parameters.AddWithValue("@LIMIT4_MAX", Variable.Limit[3, 1]);
                    command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", Variable.Import_Tag));

                    int error = this.executeNonQueryCommand(command);
                    // The message is added only when at least one row matched the import tag; 0
                    // matches adds nothing, and the method carries on.
                    if (error > 0)
                    {
                        Message.Add("       Update: '" + Variable.Visualname + "' successfull!");
                    }

                    // Adds StateName
                    if (error != -1 && Variable.IsRemaLinked)
                    {
                        foreach (var stateName in Variable.StateNameCollection.Values)
                        {
                            stateName.VariableID = Variable.ID;
                            this.InsertStateName(stateName);
                        }
                    }

                    // update linked EquipmentGuid
                    if (Variable.EquipmentGuid.Count == 0)
                    {
                        // Delete from DB. All entries aren't alive
                        command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                        this.executeNonQueryCommand(command);
                    }
                    else
                    {
                        // delEntries starts with every equipment ID currently linked. IDs that are
                        // still wanted are removed from it below, and whatever remains is deleted.
                        // For example, with links to 5 and 7 and GUIDs that resolve to 7 and 9, a
                        // link to 9 is inserted, 7 is kept and 5 is deleted.
                        List<string> delEntries = this.GetEquipemntIDToLinkedVariables(Variable.Import_Tag);

                        foreach (string guid in Variable.EquipmentGuid)
                        {
                            if (guid != string.Empty)
                            {
                                int locRV_EQUIPMENTIDNr = 0;
                                if (this.GetEquipmentID(ref locRV_EQUIPMENTIDNr, guid))
                                {
                                    // Checks whether this exact equipment and variable link
                                    // already exists before inserting.
                                    SqlDataReader dr = this.selectDataSet("SELECT * FROM dbo.[VARIABLEEQUIPMENT] WHERE [EQUIPMENT_ID] = " + locRV_EQUIPMENTIDNr.ToString() + " AND  [VARIABLE_ID] = " + Variable.ID + " ;");
                                    if (!dr.HasRows)
                                    {
                                        // Insert
                                        if (!this.InsertVariableEquipmentTable(locRV_EQUIPMENTIDNr, Variable.ID, string.Empty))
                                        {
                                            // A failed link insert ends the whole method through
                                            // the catch with false, after the variable row and the
                                            // earlier links have already been committed.
                                            throw new Exception(guid + " could not updated!");
                                        }
                                    }
                                    else
                                    {
                                        // Existing links are kept by taking them off the delete
                                        // list; the comparison uses the ID's text form, as
                                        // GetEquipemntIDToLinkedVariables returns it.
                                        delEntries.Remove(locRV_EQUIPMENTIDNr.ToString());
                                    }

                                    this.closeAndDispose(dr);
                                }
                                else
                                {
                                    // An equipment GUID with no EQUIPMENT row is reported rather
                                    // than treated as an error, and nothing is inserted for it.
                                    IsEquipmentNotLinked = true;
                                    Message.Add("       Information: Equipment group '" + guid + "' for Variable '" + Variable.Visualname + "' was not selected!");
                                }
                            }
                        }

                        // delete entries from database
                        foreach (var id in delEntries)
                        {
                            // Delete VariableEquipmentLink
                            command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID + " AND [EQUIPMENT_ID] = " + id + ";");
                            this.executeNonQueryCommand(command);
                        }
                    }

                    // Delete VariableMeaning
                    command = new SqlCommand("DELETE FROM dbo.[VARIABLEMEANING] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                    // Meanings and waterfalls are rewritten completely: every row of this variable
                    // is deleted, and the current FollowMeanings and Waterfalls are inserted again
                    // with Variable.ID.
                    this.executeNonQueryCommand(command);

                    // Delete VariableWaterfall
                    command = new SqlCommand("DELETE FROM dbo.[WATERFALL] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                    this.executeNonQueryCommand(command);

                    foreach (string meaning in Variable.FollowMeanings)
                    {
                        // MEANING Table entry
                        command = new SqlCommand("INSERT INTO dbo.[VARIABLEMEANING]([VARIABLE_ID],[MEANING],[IMPORT_TAG]) VALUES (@VARIABLE_ID,@MEANING,@IMPORT_TAG);");
                        command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);
                        command.Parameters.AddWithValue("@MEANING", meaning);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);
                        this.executeNonQueryCommand(command);
                    }

                    foreach (var waterfall in Variable.Waterfalls)
                    {
                        // WATERFALL Table entry
                        this.InsertWaterfall(Variable.ID, Variable.Import_Tag, waterfall);
                    }
                }

                // check if visualname changed
                if (this.needUpdateVisualName && Variable.IsVisualNameUpate)
                {
                    // A failed visual-name update adds a message and returns false, after all data
                    // changes above have been committed.
                    if (!this.UpdateVisualName("VARIABLE", Variable.Visualname, Variable.ID))
                    {
                        Message.Add("       Update: Can not update variable visualname '" + Variable.Visualname + "'. This visualname already exist in the database!");
                        return false;
                    }

                    Message.Add("       Update: Update variable visualname from'" + Variable.VisualnameAnalyzer + "' to'" + Variable.Visualname + "' successfull!");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                Message.Add("       Update ERROR: '" + Variable.Visualname + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The update archive.
        /// </summary>
        /// <param name="Archive">The archive.</param>
        /// <param name="Message">The message.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateArchive(ArchiveEntry Archive, ref List<string> Message)
        {
            // Same shape as UpdateVariable, applied to an archive: the data columns by ID when
            // IsUpdate is set, the equipment links reconciled against
            // GetEquipemntIDToLinkedArchive, then the visual name. error holds the update count
            // and is set to -3 only to mark a failed visual-name update.
            try
            {
                int error = 0;

                if (Archive.IsUpdate)
                {
                    // Update Archiv
                    SqlCommand command = new SqlCommand("UPDATE dbo.[ARCHIV] SET [REFERENCE] ="
                                                        + "@REFERENCE,"
                                                             + "[DESCRIPTION] =@DESCRIPTION,"
                                                             + "[CYCLETIME]=@CYCLETIME,"
                                                             + "[LOTARCHIV] = @LOTARCHIV,"
                                                             + "[PARENT_ID] = @PARENT_ID, "
                                                             + "[IMPORT_TAG]=@IMPORT_TAG "
                                                             + "FROM dbo.[ARCHIV] "
                                                             + "WHERE [ID] = @ARCHIVID;");
                    command.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                    command.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                    command.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                    command.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);
                    command.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                    // A Parent_ID of 0 is stored as SQL NULL, so the archive row gets no parent.
                    command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID == 0 ? DBNull.Value : (object)Archive.Parent_ID);
                    command.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);
                    command.Parameters.AddWithValue("@ARCHIVID", Archive.ID);

                    error = this.executeNonQueryCommand(command);
                    if (error > 0)
                    {
                        Message.Add("       Update: Archive '" + Archive.LongName + "' successfull!");
                    }

                    // update linked EquipmentGuid
                    if (Archive.EquipmentGuid.Count == 0)
                    {
                        // Delete from DB. All entries aren't alive
                        command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + ";");
                        this.executeNonQueryCommand(command);
                    }
                    else
                    {
                        // find equipment links to delete
                        List<string> delEntries = this.GetEquipemntIDToLinkedArchive(Archive.Import_Tag);
                        foreach (string guid in Archive.EquipmentGuid)
                        {
                            if (guid != string.Empty)
                            {
                                int equipmnetId = 0;
                                int archiveId = 0;

                                // The archive is looked up again by its import tag for each GUID,
                                // and a link is handled only when both IDs are non-zero.
                                if (this.GetEquipmentIDandArchiveID(ref equipmnetId, ref archiveId, guid, Archive.Import_Tag))
                                {
                                    if (equipmnetId != 0 && archiveId != 0)
                                    {
                                        // check if entry already exist
                                        SqlDataReader dr = this.selectDataSet("SELECT * FROM dbo.[ARCHIVEQUIPMENT] WHERE [EQUIPMENT_ID] = " + equipmnetId.ToString() + " AND  [ARCHIV_ID] = " + archiveId + " ;");
                                        if (!dr.HasRows)
                                        {
                                            // Insert
                                            if (!this.InsertArchiveEquipmentTable(equipmnetId, archiveId, string.Empty))
                                            {
                                                throw new Exception(guid + " could not updated!");
                                            }
                                        }
                                        else
                                        {
                                            delEntries.Remove(equipmnetId.ToString());
                                        }
                                    }
                                }
                                else if (equipmnetId == 0)
                                {
                                    // Reached when the equipment lookup returned false with the ID
                                    // still 0; the unselected equipment group is reported and no
                                    // link is touched.
                                    Message.Add("       Information: Equipment group '" + guid + "' for archive '" + Archive.LongName + "' was not selected!");
                                }
                            }
                        }

                        // delete entries from database
                        foreach (var id in delEntries)
                        {
                            // Delete ArchiveEquipmentLink
                            command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + " AND [EQUIPMENT_ID] = " + id + ";");
                            this.executeNonQueryCommand(command);
                        }
                    }
                }

                // check if visualname changed
                if (this.needUpdateVisualName && Archive.IsVisualNameUpate && (this.needUpdateVisualName && !this.UpdateVisualName("ARCHIV", Archive.Visualname, Archive.ID)))
                {
                    // UpdateVisualName is called only when both flags allow it; when it fails, -3
                    // makes the method return false.
                    Message.Add("       Update: Can not update variable visualname '" + Archive.Visualname + "'. This visualname already exist in the database!");
                    error = -3;
                }

                if (error == -3)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                Message.Add("       Update ERROR: '" + Archive.LongName + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The update sankey diagram.
        /// </summary>
        /// <param name="pSankey">The sankey diagram.</param>
        /// <param name="pMessage">The message.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateSankeyDiagram(SankeyDiagramEntry pSankey, ref List<string> pMessage)
        {
            // Updates the diagram row, checks the Sankey variables, deletes all stored variables
            // of the diagram, applies object inserts, updates and deletes, and then writes the
            // variables again. Object updates are collected and sent as one batched statement. Any
            // failure after the diagram row update throws into the catch, which adds a message and
            // returns false; steps already committed stay.
            try
            {
                // Update Sankeydiagram 
                SqlCommand command = new SqlCommand("UPDATE dbo.[SANKEY_DIAGRAM] SET [LOSS_DETECTION_ACTIVE] ="
                                                    + "@LOSS_DETECTION_ACTIVE" + ","
                                                     + "[LOSS_COLOR_R] =@LOSS_COLOR_R,"
                                                     + "[LOSS_COLOR_G] =@LOSS_COLOR_G,"
                                                     + "[LOSS_COLOR_B] =@LOSS_COLOR_B," +
                                                     "[UNDEFINED_INPUT_COLOR_R] =@UNDEFINED_INPUT_COLOR_R,"
                                                     + "[UNDEFINED_INPUT_COLOR_G] =@UNDEFINED_INPUT_COLOR_G,"
                                                     + "[UNDEFINED_INPUT_COLOR_B] =@UNDEFINED_INPUT_COLOR_B," +
                                                     "[RELATIVE_VALUES] =@RELATIVE_VALUES,"
                                                     + "[AGGREGATE_FUNCTION] =@AGGREGATE_FUNCTION "
                                                     + "FROM dbo.[SANKEY_DIAGRAM] WHERE [ID] = @ID;");
                command.Parameters.AddWithValue("@LOSS_DETECTION_ACTIVE", pSankey.LossDetectionActive);
                command.Parameters.AddWithValue("@LOSS_COLOR_R", pSankey.LossColorR);
                command.Parameters.AddWithValue("@LOSS_COLOR_G", pSankey.LossColorG);
                command.Parameters.AddWithValue("@LOSS_COLOR_B", pSankey.LossColorB);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_R", pSankey.UndefinedInputColorR);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_G", pSankey.UndefinedInputColorG);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_B", pSankey.UndefinedInputColorB);
                command.Parameters.AddWithValue("@RELATIVE_VALUES", pSankey.RelativeValues);
                command.Parameters.AddWithValue("@AGGREGATE_FUNCTION", pSankey.AggregateFunc);
                command.Parameters.AddWithValue("@ID", pSankey.ID);

                // A result of 0, when no diagram has that ID, counts as failure here, unlike most
                // other update methods.
                if (this.executeNonQueryCommand(command) > 0)
                {
                    pMessage.Add(" Update: Sankey Diagram '" + pSankey.Visualname + "'");
                }
                else
                {
                    pMessage.Add(" Error Update: Sankey diagram '" + pSankey.Visualname + "'");
                    return false;
                }

                // This first validation checks that each variable's VARIABLEARCHIV row exists and
                // fills the database IDs. When it fails, nothing below runs and the stored
                // variables are kept.
                if (!this.valitdateSankeyVariables(ref pSankey))
                {
                    throw new Exception("Sankey variables could not be validated!");
                }

                // Delete SankeyDiagram variables
                this.DeleteAllSankeyVariableFromSankeyDiagramID(pSankey.ID);

                // Update Sankeyobjects
                StringBuilder sbName = new StringBuilder();
                // One builder per column collects WHEN branches for a CASE on IMPORT_TAG, and
                // sbWhere collects the tags for the IN list; UpdateSankeyObject turns them into a
                // single UPDATE.
                StringBuilder sbColorR = new StringBuilder();
                StringBuilder sbColorG = new StringBuilder();
                StringBuilder sbColorB = new StringBuilder();
                StringBuilder sbHIndex = new StringBuilder();
                StringBuilder sbVIndex = new StringBuilder();
                StringBuilder sbIsStart = new StringBuilder();
                StringBuilder sbIsEnd = new StringBuilder();
                StringBuilder sbWhere = new StringBuilder(" WHERE [IMPORT_TAG] IN (");
                int updatedObjectCount = 0;
                foreach (var pair in pSankey.SankeyObjects)
                {
                    // update or insert the DB entry
                    if (pair.Value.IsInsert && this.InsertSankeyObject(pair.Value, pSankey.ID) != 1)
                    {
                        // The insert runs first, so an object flagged for both insert and update
                        // gets its new row and then has its values written by the batch update.
                        throw new Exception("Could not insert Sankey object '" + pair.Value.Name + "' into the DB!");
                    }

                    // Collects one "WHEN 'tag' THEN value" line per column for this object. Names
                    // become quoted text, and booleans become 1 or 0.
                    if (pair.Value.IsUpdate)
                    {
                        // The tag and the name are placed inside quoted literals, so escapeText
                        // doubles their single quotes.
                        string importTag = this.escapeText(pair.Value.Import_Tag);
                        sbName.Append(" WHEN '" + importTag + "' THEN '" + this.escapeText(pair.Value.Name) + "'").AppendLine();
                        sbColorR.Append("WHEN '" + importTag + "' THEN " + pair.Value.ColorR).AppendLine();
                        sbColorG.Append("WHEN '" + importTag + "' THEN " + pair.Value.ColorG).AppendLine();
                        sbColorB.Append("WHEN '" + importTag + "' THEN " + pair.Value.ColorB).AppendLine();
                        sbHIndex.Append("WHEN '" + importTag + "' THEN " + pair.Value.HorizontalIndex).AppendLine();
                        sbVIndex.Append("WHEN '" + importTag + "' THEN " + pair.Value.VerticalIndex).AppendLine();
                        
                        sbIsStart.Append("WHEN '" + importTag + "' THEN " + (pair.Value.IsStartElement ? 1 : 0)).AppendLine();
                        sbIsEnd.Append("WHEN '" + importTag + "' THEN " + (pair.Value.IsEndElement ? 1 : 0)).AppendLine();

                        // Every collected tag is followed by a comma; UpdateSankeyObject removes
                        // the last one before closing the list.
                        sbWhere.Append("'" + importTag + "',");
                        updatedObjectCount++;
                    }

                    // delete DB entry
                    if (pair.Value.IsDeleted && !this.DeleteSankeyObject(pair.Value.ID))
                    {
                        throw new Exception("Could not delete Sankey object '" + pair.Value.Name + "' from the DB!");
                    }
                }

                // Called only when at least one object was collected. With none, removing the last
                // character would cut off the opening bracket of the IN list.
                if (updatedObjectCount > 0 && !this.UpdateSankeyObject(sbName, sbColorR, sbColorG, sbColorB, sbHIndex, sbVIndex, sbIsStart, sbIsEnd, sbWhere, pSankey.ID, ref pMessage))
                {
                    throw new Exception("Could not update Sankey objects in the DB!");
                }

                // Insert sankey variables if every variable is defined
                if (this.valitdateSankeyVariables(ref pSankey) && this.InsertSankeyVariables(pSankey) != 1)
                {
                    // The variables are inserted only when the second validation passes. When it
                    // fails, no exception is raised, the method returns true, and the diagram is
                    // left without variables because they were deleted above.
                    throw new Exception("Could not insert Sankey variables into the DB!");
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                pMessage.Add("       Update ERROR: '" + pSankey.Visualname + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The update sankey object.
        /// </summary>
        /// <param name="pSankeyObject">
        /// The sankey object.
        /// </param>
        /// <param name="pMessage">The message.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateSankeyObject(SankeyObject pSankeyObject, ref List<string> pMessage)
        {
            // Updates a single object, selected by import tag and by the object's DBDiagrammID.
            // The update count is not tested, so true is returned unless an exception escapes the
            // helper.
            try
            {
                // Update Sankeyobjects 
                SqlCommand command = new SqlCommand("UPDATE dbo.[SANKEY_OBJECT] SET [NAME] ="
                                                    + "@NAME" + ","
                                                     + "[COLOR_R]=@COLOR_R,"
                                                     + "[COLOR_G]=@COLOR_G,"
                                                     + "[COLOR_B]=@COLOR_B,"
                                                     + "[HORIZONTAL_INDEX]=@HORIZONTAL_INDEX,"
                                                     + "[VERTICAL_INDEX]=@VERTICAL_INDEX,"
                                                     + "[IS_START_ELEMENT]=@IS_START_ELEMENT,"
                                                     + "[IS_END_ELEMENT]=@IS_END_ELEMENT "
                                                     + "FROM dbo.[SANKEY_OBJECT] WHERE [IMPORT_TAG] = @IMPORT_TAG AND [DIAGRAM_ID] = " + pSankeyObject.DBDiagrammID + ";");
                command.Parameters.AddWithValue("@NAME", pSankeyObject.Name);
                command.Parameters.AddWithValue("@COLOR_R", pSankeyObject.ColorR);
                command.Parameters.AddWithValue("@COLOR_G", pSankeyObject.ColorG);
                command.Parameters.AddWithValue("@COLOR_B", pSankeyObject.ColorB);
                command.Parameters.AddWithValue("@HORIZONTAL_INDEX", pSankeyObject.HorizontalIndex);
                command.Parameters.AddWithValue("@VERTICAL_INDEX", pSankeyObject.VerticalIndex);
                command.Parameters.AddWithValue("@IS_START_ELEMENT", pSankeyObject.IsStartElement);
                command.Parameters.AddWithValue("@IS_END_ELEMENT", pSankeyObject.IsEndElement);
                command.Parameters.Add(this.getTextParameter("@IMPORT_TAG", pSankeyObject.Import_Tag));

                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                pMessage.Add("       Update ERROR: '" + pSankeyObject.Name + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The update sankey object.
        /// </summary>
        /// <param name="pName">
        /// The sankey object names.
        /// </param>
        /// <param name="pColorR">
        /// The sankey object colors R.
        /// </param>
        /// <param name="pColorG">
        /// The sankey object colors G.
        /// </param>
        /// <param name="pColorB">
        /// The sankey object colors B.
        /// </param>
        /// <param name="pHIndex">
        /// The sankey object H indices.
        /// </param>
        /// <param name="pVIndex">
        /// The sankey object V indices.
        /// </param>
        /// <param name="pIsStart">
        /// The sankey objects definitions.
        /// </param>
        /// <param name="pIsEnd">
        /// The sankey objects definitions.
        /// </param>
        /// <param name="pEndWhere">
        /// The sankey objects database imports tags.
        /// </param>
        /// <param name="pSankeyDiagramID">
        /// The sankey diagram database ID.
        /// </param>
        /// <param name="pMessage">The message.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateSankeyObject(StringBuilder pName, StringBuilder pColorR, StringBuilder pColorG, StringBuilder pColorB, StringBuilder pHIndex, StringBuilder pVIndex, StringBuilder pIsStart, StringBuilder pIsEnd, StringBuilder pEndWhere, int pSankeyDiagramID, ref List<string> pMessage)
        {
            // Builds one UPDATE that sets each column through a CASE on IMPORT_TAG from the
            // collected WHEN lines, limited to the collected tags of one diagram. The ELSE values
            // never apply, because the same loop adds every tag in the IN list to every column's
            // WHEN branches.
            try
            {
                // Update Sankeyobjects 
                StringBuilder sbCmd = new StringBuilder("UPDATE [dbo].[SANKEY_OBJECT] ");
                sbCmd.AppendLine().Append("SET [Name] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pName).Append(" ELSE '' END,");
                sbCmd.AppendLine().Append(" [COLOR_R] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pColorR).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [COLOR_G] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pColorG).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [COLOR_B] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pColorB).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [HORIZONTAL_INDEX] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pHIndex).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [VERTICAL_INDEX] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pVIndex).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [IS_START_ELEMENT] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pIsStart).Append(" ELSE 0 END,");
                sbCmd.AppendLine().Append(" [IS_END_ELEMENT] = CASE [IMPORT_TAG] ");
                sbCmd.Append(pIsEnd).Append(" ELSE 0 END ");
                // Example with tags 11 and 12 in diagram 4: pEndWhere holds " WHERE [IMPORT_TAG]
                // IN ('11','12',"; after the last comma is removed and the rest appended, the
                // statement ends with " WHERE [IMPORT_TAG] IN ('11','12') AND [DIAGRAM_ID] = 4;".
                // Remove changes the caller's builder as well.
                sbCmd.Append(pEndWhere.Remove(pEndWhere.Length - 1, 1)).Append(") AND [DIAGRAM_ID] = ").Append(pSankeyDiagramID).Append(";");
                SqlCommand command = new SqlCommand(sbCmd.ToString());
                // Zero matched rows still counts as success; only -1 from the helper leads to the
                // exception.
                if (this.executeNonQueryCommand(command) >= 0)
                {
                    return true;
                }

                throw new Exception("Couldn't update sankey object in Table 'SANKEY_OBJECTS'");
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                pMessage.Add("       Update ERROR: Sankey_Objects " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Updates the efficiency.
        /// </summary>
        /// <param name="efficiencyEntry">The efficiency entry.</param>
        /// <returns>
        /// The <see cref="ErrorCode" />.
        /// </returns>
        internal ErrorCode UpdateEfficiency(EfficiencyEntry efficiencyEntry)
        {
            // The model row is updated only when IsUpdate is set, but the items are always deleted
            // and inserted again. So retValue stays NoUpdate when only the items changed, even
            // though they were rewritten. The visual name is not changed here.
            ErrorCode retValue = ErrorCode.NoUpdate;

            // Do nothing if everything are the same
            // check if database entries changed
            if (efficiencyEntry.IsUpdate)
            {
                var command = new SqlCommand(@"UPDATE dbo.[EFFICIENCY_CLASS_MODEL] SET [UNIT]= @UNIT,[NORMALISATION]= @NORMALISATION
                        FROM dbo.[EFFICIENCY_CLASS_MODEL] WHERE [ID] = @ID;");

                command.Parameters.AddWithValue("@UNIT", efficiencyEntry.Unit);
                command.Parameters.AddWithValue("@NORMALISATION", Convert.ToInt32(efficiencyEntry.Normalisation));
                command.Parameters.AddWithValue("@ID", efficiencyEntry.ID);

                if (this.executeNonQueryCommand(command) == -1)
                {
                    return ErrorCode.GeneralError;
                }

                retValue = ErrorCode.Successful;
            }

            // Clearing the items first keeps the stored set equal to efficiencyEntry.Items. If an
            // insert below fails, the items inserted before it remain and the rest are missing.
            if (!this.DeleteEfficiencyItems(efficiencyEntry.ID))
            {
                return ErrorCode.EfficiencyClassItemDeleteError;
            }

            foreach (var item in efficiencyEntry.Items)
            {
                var error = this.insertEfficiencyItem(item.Value, efficiencyEntry.ID);
                if (error != ErrorCode.Successful)
                {
                    return error;
                }
            }

            return retValue;
        }

        /// <summary>
        /// The update db index after date export.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool UpdateDBIndexAfterDateExport()
        {
            // Rebuilds the listed indexes of the core tables and refreshes statistics in one
            // batch, run against the database named in InitialCatalog. The batch runs under the
            // helper's 10-second command timeout and inside its transaction.
            try
            {
                // The catalog name is bracketed, and every "]" in it is doubled so that the name
                // stays one identifier; a null catalog is treated as empty text.
                SqlCommand command = new SqlCommand("USE [" + (this.initialCatalog ?? string.Empty).Replace("]", "]]") + "];" 
                                                    + "ALTER INDEX [PK_ARCHIV] ON [dbo].[ARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [IX_ARCHIV_PROJECT_ID_REFERENCE] ON [dbo].[ARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_EQUIPMENT] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [UN_EQUIPMENT_REFERENCE] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_EQUIPMENTSHIFT] ON [dbo].[EQUIPMENTSHIFT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_EVENTCLASS] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [UN_EVENTCLASS_REFERENCE] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_EVENTGROUP] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [UN_EVENTGROUP_REFERENCE] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_PROJECT] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [UN_PROJECT_REFERENCE] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_STATENAME] ON [dbo].[STATENAME] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_USER] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [UN_USER_REFERENCE] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_VARIABLE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [IX_VARIABLE_MEANING] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [IX_VARIABLE_PROJECT_ID_REFERENCE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_VARIABLARCHIV] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [IX_VARIABLEARCHIV_VARIABLE] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [PK_VARIABLEEQUIPMENT] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "ALTER INDEX [IX_VARIABLEEQUIPMENT_VARIABLE] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );"
                                                    + "EXEC sp_updatestats 'resample';");
                // The batch's result is not tested, so true is returned unless an exception
                // escapes the helper.
                this.executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the visual name.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="visualName">Name of the visual.</param>
        /// <param name="id">The id.</param>
        /// <returns>Is update successfull</returns>
        internal bool UpdateVisualName(string tableName, string visualName, int id)
        {
            // The table name and the ID are formatted into the text, and the visual name is a
            // parameter. Only -1 counts as failure, so an ID that matches no row still returns
            // true.
            SqlCommand command = new SqlCommand(string.Format("UPDATE dbo.[{0}] SET [VISUALNAME]= @VISUALNAME FROM dbo.[{0}] WHERE [ID] = {1};", tableName, id.ToString()));
            command.Parameters.Add(this.getTextParameter("@VISUALNAME", visualName));
            if (this.executeNonQueryCommand(command) == -1)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region Connection

        /// <summary>
        /// The set connection string.
        /// </summary>
        /// <param name="isWindows">
        /// If the authentication should set up with windows authentication
        /// </param>
        public void SetConnectionString(bool isWindows)
        {
            // Must run after the four connection properties are set and before any database call.
            // Windows authentication clears the stored credentials in builder, so
            // InsertExport_History then records Environment.UserName.
            if (isWindows)
            {
                this.builder.UserID = string.Empty;
                this.builder.Password = string.Empty;
                this.builder.IntegratedSecurity = true;
            }
            else
            {
                this.builder.IntegratedSecurity = false;
                this.builder.UserID = this.userID;
                this.builder.Password = this.password;
            }

            // Pooling is on, with a maximum pool size of 100000; the helpers still clear the pool
            // after their commands.
            this.builder.Pooling = true;
            this.builder.MaxPoolSize = 100000;
            this.builder.InitialCatalog = this.initialCatalog;
            this.builder.DataSource = this.dataSource;
        }

        /// <summary>
        /// The get connection string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        internal string GetConnectionString()
        {
            return this.builder.ConnectionString;
        }

        /// <summary>
        /// function GetConnection
        /// </summary>
        /// <returns>Status if connection is build</returns>
        internal ErrorCode GetConnection()
        {
            // Opens one connection, reads the schema version through dbo.zrsGetDatabaseVersion(),
            // and returns Successful only when it equals DATABASEVERSION, which is 4. A call that
            // throws or a result that is not an int gives WrongDBVersion. A
            // System.TimeoutException gives GeneralError, and any other failure gives
            // ConnectionError.
            try
            {
                int version = 0;

                // The using block disposes the connection at its end, but the connection stays
                // stored in the field that closeAndDispose and CloseConnection use later.
                using (this.connection = new SqlConnection(this.builder.ConnectionString))
                {
                    this.connection.Open();
                    var command = new SqlCommand("Select dbo.zrsGetDatabaseVersion()", this.connection);

                    try
                    {
                        // ExecuteScalar returns the function's single value; a NULL or non-int
                        // result fails the cast and is caught below as a wrong version.
                        version = (int)command.ExecuteScalar();
                    }
                    catch
                    {
                        return ErrorCode.WrongDBVersion;
                    }

                    if (version == DATABASEVERSION)
                    {
                        return ErrorCode.Successful;
                    }

                    return ErrorCode.WrongDBVersion;
                }
            }
            catch (System.TimeoutException ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.ConnectionError;
            }
            finally
            {
                // Runs on every return path, including the returns inside the using block.
                this.connection.Close();
            }
        }

        /// <summary>
        /// The close connection.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool CloseConnection()
        {
            // Closes the connection field, clears its pool and disposes it; when no connection has
            // been created yet, it only returns true. Any exception gives false without being
            // logged.
            try
            {
                if (this.connection != null)
                {
                    this.connection.Close();

                    //// Clear all connections to database.
                    SqlConnection.ClearPool(this.connection);

                    //// do final cleanup
                    this.connection.Dispose();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The get global information.
        /// </summary>
        /// <param name="CurrentGlobGUID">
        /// The current glob guid.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorCode"/>.
        /// </returns>
        internal ErrorCode GetGlobalInformation(string CurrentGlobGUID)
        {
            // Compares the global project GUID with EXPORT_HISTORY. No history rows gives
            // NoneEntries, and history rows with an empty GUID give WrongGlobalProject. Otherwise
            // the result is Successful when some row has that GLOBAL_PROJECT and
            // WrongGlobalProject when none does. GeneralError is returned on failure, for example
            // for a null GUID when history rows exist.
            SqlDataReader dr = null;

            try
            {
                // This query only tests whether the table has any rows; the second query then
                // searches for the GUID itself.
                dr = this.selectDataSet("SELECT * FROM dbo.[EXPORT_HISTORY]");

                // check if export history countains data
                if (dr.HasRows && !CurrentGlobGUID.Equals(string.Empty))
                {
                    // check if new GUID does match witch old export history
                    dr = this.selectDataSet("SELECT [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY] WHERE [GLOBAL_PROJECT] = @GLOBAL_PROJECT;", this.getTextParameter("@GLOBAL_PROJECT", CurrentGlobGUID.ToString()));
                    if (dr.HasRows)
                    {
                        this.closeAndDispose(dr);
                        return ErrorCode.Successful;
                    }
                    else
                    {
                        this.closeAndDispose(dr);
                        return ErrorCode.WrongGlobalProject;
                    }
                }
                else if (dr.HasRows && CurrentGlobGUID.Equals(string.Empty))
                {
                    return ErrorCode.WrongGlobalProject;
                }
                else
                {
                    // An empty history table leaves nothing to compare, whatever GUID was passed.
                    this.closeAndDispose(dr);
                    return ErrorCode.NoneEntries;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return ErrorCode.GeneralError;
            }
            finally
            {
                if (dr != null)
                {
                    this.closeAndDispose(dr);
                }
            }
        }

        #endregion

        /// <summary>
        /// function GetUserEntries()
        /// </summary>
        /// <returns>Enties in USER_TABLE</returns>
        public override Dictionary<string, UserEntry> GetUserEntries()
        {
            // Reads all users keyed by REFERENCE; when references repeat, the first row read wins.
            // Name is set to the reference, and null is returned on any error.
            Dictionary<string, UserEntry> Entries = null;
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[USER]");
                Entries = new Dictionary<string, UserEntry>();

                while (dr.Read())
                {
                    UserEntry ue = new UserEntry();
                    ue.Reference = dr["REFERENCE"].ToString();
                    if (!Entries.ContainsKey(ue.Reference))
                    {
                        ue.ID = (int)dr["ID"];
                        ue.Name = ue.Reference;
                        ue.Visualname = dr["VISUALNAME"].ToString();
                        ue.Description = dr["DESCRIPTION"].ToString();
                        ue.Roles = dr["ROLES"].ToString();
                        ue.Rights = dr["RIGHTS"].ToString();
                        ue.Import_Tag = dr["IMPORT_TAG"].ToString();
                        Entries.Add(ue.Reference, ue);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// function GetEventClassEntries()
        /// </summary>
        /// <returns>Enties in EVENTCLASS_TABLE</returns>
        public override Dictionary<string, EventClassEntry> GetEventClassEntries()
        {
            // Reads event classes keyed by REFERENCE; the first row read wins, and null is
            // returned on error.
            Dictionary<string, EventClassEntry> Entries = null;
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[EVENTCLASS]");
                Entries = new Dictionary<string, EventClassEntry>();

                while (dr.Read())
                {
                    EventClassEntry ec = new EventClassEntry();
                    ec.Reference = dr["REFERENCE"].ToString();
                    if (!Entries.ContainsKey(ec.Reference))
                    {
                        ec.ID = (int)dr["ID"];
                        ec.Visualname = dr["VISUALNAME"].ToString();
                        ec.Description = dr["DESCRIPTION"].ToString();
                        // The unboxing casts require exact column types: tinyint for the colours
                        // and smallint for severity. Any other stored type throws
                        // InvalidCastException, and the whole read returns null.
                        ec.Color_R = (byte)dr["COLOR_R"];
                        ec.Color_G = (byte)dr["COLOR_G"];
                        ec.Color_B = (byte)dr["COLOR_B"];
                        ec.Severity = (short)dr["SEVERITY"];
                        ec.Import_Tag = dr["IMPORT_TAG"].ToString();
                        Entries.Add(ec.Reference, ec);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// function GetEventGroupEntries()
        /// </summary>
        /// <returns>Enties in EVENTGROUP_TABLE</returns>
        public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
        {
            // Reads event groups keyed by REFERENCE, with the same unboxing rules as event classes
            // but without severity.
            Dictionary<string, EventGroupEntry> Entries = null;
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[EVENTGROUP]");
                Entries = new Dictionary<string, EventGroupEntry>();

                while (dr.Read())
                {
                    EventGroupEntry eg = new EventGroupEntry();
                    eg.Reference = dr["REFERENCE"].ToString();
                    if (!Entries.ContainsKey(eg.Reference))
                    {
                        eg.ID = (int)dr["ID"];
                        eg.Visualname = dr["VISUALNAME"].ToString();
                        eg.Description = dr["DESCRIPTION"].ToString();
                        eg.Color_R = (byte)dr["COLOR_R"];
                        eg.Color_G = (byte)dr["COLOR_G"];
                        eg.Color_B = (byte)dr["COLOR_B"];
                        eg.Import_Tag = dr["IMPORT_TAG"].ToString();
                        Entries.Add(eg.Reference, eg);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// function GetProjectEntries
        /// </summary>
        /// <returns>Enties in PROJECT_TABLE</returns>
        public override Dictionary<string, ProjectEntry> GetProjectEntries()
        {
            // Reads projects keyed by import tag and loads each project's equipment shifts with a
            // separate query.
            Dictionary<string, ProjectEntry> Entries = null;
            SqlDataReader dr = null;
            // The import tag must start with the 8-4-4-4-12 word-character groups of a GUID; there
            // is no end anchor, so extra text after the groups still matches.
            string pattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[PROJECT]");
                Entries = new Dictionary<string, ProjectEntry>();

                while (dr.Read())
                {
                    ProjectEntry pe = new ProjectEntry();
                    pe.Import_Tag = dr["IMPORT_TAG"].ToString();
                    if (Regex.IsMatch(pe.Import_Tag, pattern))
                    {
                        if (!Entries.ContainsKey(pe.Import_Tag))
                        {
                            pe.ID = (int)dr["ID"];
                            pe.Reference = dr["REFERENCE"].ToString();
                            pe.Visualname = dr["VISUALNAME"].ToString();
                            pe.Description = dr["DESCRIPTION"].ToString();
                            pe.Server = dr["SERVER"].ToString();
                            pe.Standby = dr["STANDBY"].ToString();
                            // GetEquipmentShiftEntries returns null when its query fails, and that
                            // null is then stored on the project.
                            pe.EquipmentShiftCollection = this.GetEquipmentShiftEntries(pe.ID);
                            Entries.Add(pe.Import_Tag, pe);
                        }
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// function GetEquipmentEntries
        /// </summary>
        /// <returns>Enties in EQUIPMENT_TABLE</returns>
        public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
        {
            // Reads equipment keyed by REFERENCE, which must start with the GUID-shaped groups.
            Dictionary<string, EquipmentEntry> Entries = null;
            SqlDataReader dr = null;
            string pattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                // The self-join brings in the parent's REFERENCE as REFERENCE_P. The outer join
                // keeps equipment without a parent, whose REFERENCE_P is NULL.
                dr = this.selectDataSet("SELECT m.[ID],m.[REFERENCE],m.[VISUALNAME],m.[DESCRIPTION],m.[NESTINGLEVEL],m.[PARENT_ID], " +
                                        "p.[REFERENCE] AS REFERENCE_P ,m.[MODEL_ID] FROM EQUIPMENT AS m " +
                                        "LEFT OUTER JOIN EQUIPMENT AS p ON m.[PARENT_ID] = p.[ID];");
                Entries = new Dictionary<string, EquipmentEntry>();

                while (dr.Read())
                {
                    EquipmentEntry ee = new EquipmentEntry();
                    ee.Reference = dr["REFERENCE"].ToString();
                    if (Regex.IsMatch(ee.Reference, pattern))
                    {
                        if (!Entries.ContainsKey(ee.Reference))
                        {
                            ee.ID = (int)dr["ID"];
                            ee.Visualname = dr["VISUALNAME"].ToString();
                            ee.Description = dr["DESCRIPTION"].ToString();
                            ee.NestingLevel = (int)dr["NESTINGLEVEL"];
                            // NULL becomes a null ParentId, and a NULL MODEL_ID becomes 0,
                            // matching the rule in InsertEquipment that 0 means no model.
                            ee.ParentId = dr["PARENT_ID"] == DBNull.Value ? default(int?) : (int?)dr["PARENT_ID"];
                            ee.ModelId = dr["MODEL_ID"] == DBNull.Value ? 0 : (int)dr["MODEL_ID"];
                            // The parent's reference is parsed into a Guid; a parent reference
                            // that is not a valid GUID throws FormatException, and the whole read
                            // returns null.
                            ee.ParentGuid = dr["REFERENCE_P"] == DBNull.Value ? System.Guid.Empty : new Guid(dr["REFERENCE_P"].ToString());
                            Entries.Add(ee.Reference, ee);
                        }
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }
        
        /// <summary>
        /// function GetVariableEntries
        /// </summary>
        /// <returns>Enties in VARIABLE_TABLE</returns>
        public override Dictionary<string, VariableEntry> GetVariableEntries()
        {
            // Reads variables keyed by import tag and, for each one, loads state names, linked
            // equipment references, follow meanings and waterfalls with further queries. NULL
            // numeric columns become 0, and a NULL unit becomes empty text.
            Dictionary<string, VariableEntry> Entries = null;
            SqlDataReader dr = null;
            string pattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[VARIABLE];");
                Entries = new Dictionary<string, VariableEntry>();

                while (dr.Read())
                {
                    VariableEntry ve = new VariableEntry();
                    ve.Import_Tag = dr["IMPORT_TAG"].ToString();
                    if (Regex.IsMatch(ve.Import_Tag, pattern) && !Entries.ContainsKey(ve.Import_Tag))
                    {
                        ve.ID = (int)dr["ID"];
                        ve.ProjectID = (int)dr["PROJECT_ID"];
                        ve.Reference = dr["REFERENCE"].ToString();
                        ve.Visualname = dr["VISUALNAME"].ToString();
                        ve.Description = dr["DESCRIPTION"].ToString();
                        // DATATYPE and DECIMALS are unboxed to short, so they must be smallint
                        // columns; NULL becomes 0.
                        ve.Datatype = (short)(dr["DATATYPE"] == DBNull.Value ? (short)0 : dr["DATATYPE"]);
                        ve.FirstMeaning = dr["MEANING"].ToString();
                        ve.RangeMin = dr["RANGE_MIN"] == DBNull.Value ? 0 : (double)dr["RANGE_MIN"];
                        ve.RangeMax = dr["RANGE_MAX"] == DBNull.Value ? 0 : (double)dr["RANGE_MAX"];
                        ve.Unit = dr["UNIT"] == DBNull.Value ? string.Empty : dr["UNIT"].ToString();
                        ve.Decimals = (short)(dr["DECIMALS"] == DBNull.Value || dr["DECIMALS"] == null ? (short)0 : dr["DECIMALS"]);
                        ve.HysteresisNeg = dr["HYSTERESIS_NEG"] == DBNull.Value ? 0 : (double)dr["HYSTERESIS_NEG"];
                        ve.HysteresisPos = dr["HYSTERESIS_POS"] == DBNull.Value ? 0 : (double)dr["HYSTERESIS_POS"];
                        // Each limit row is filled with [i,0] as the minimum and [i,1] as the
                        // maximum, the same layout InsertVariable writes.
                        ve.Limit[0, 1] = dr["LIMIT1_MAX"] == DBNull.Value ? 0 : (double)dr["LIMIT1_MAX"];
                        ve.Limit[0, 0] = dr["LIMIT1_MIN"] == DBNull.Value ? 0 : (double)dr["LIMIT1_MIN"];
                        ve.Limit[1, 1] = dr["LIMIT2_MAX"] == DBNull.Value ? 0 : (double)dr["LIMIT2_MAX"];
                        ve.Limit[1, 0] = dr["LIMIT2_MIN"] == DBNull.Value ? 0 : (double)dr["LIMIT2_MIN"];
                        ve.Limit[2, 1] = dr["LIMIT3_MAX"] == DBNull.Value ? 0 : (double)dr["LIMIT3_MAX"];
                        ve.Limit[2, 0] = dr["LIMIT3_MIN"] == DBNull.Value ? 0 : (double)dr["LIMIT3_MIN"];
                        ve.Limit[3, 1] = dr["LIMIT4_MAX"] == DBNull.Value ? 0 : (double)dr["LIMIT4_MAX"];
                        ve.Limit[3, 0] = dr["LIMIT4_MIN"] == DBNull.Value ? 0 : (double)dr["LIMIT4_MIN"];
                        ve.StateNameCollection = this.GetSateNameEntries(ve.ID);
                        ve.EquipmentGuid = this.GetLinkedEquipmentGuidFromVariable(ve.ID);

                        if (!Entries.ContainsKey(ve.Import_Tag))
                        {
                            Entries.Add(ve.Import_Tag, ve);
                        }

                        // Meanings and waterfalls are added after the entry is in the dictionary;
                        // the items go into the entry's FollowMeanings and Waterfalls lists.
                        this.getMeandingsAndWaterfallEntries(ref ve);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// function GetArchiveEntries()
        /// </summary>
        /// <returns>Enties in ARCHIV_TABLE</returns>
        public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
        {
            // The pattern accepts import tags that start with the GUID shape followed by an
            // underscore and at least two word characters, such as the ProjectGuid + "_" +
            // short-name tags that UpdateParentArchiveID looks up.
            string pattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w{2}";
            Dictionary<string, ArchiveEntry> Entries = null;
            SqlDataReader dr = null;

            try
            {
                dr = this.selectDataSet("SELECT * FROM dbo.[ARCHIV];");
                Entries = new Dictionary<string, ArchiveEntry>();

                while (dr.Read())
                {
                    ArchiveEntry ae = new ArchiveEntry();
                    ae.Import_Tag = dr["IMPORT_TAG"].ToString();
                    if (Regex.IsMatch(ae.Import_Tag, pattern) && !Entries.ContainsKey(ae.Import_Tag))
                    {
                        ae.ID = (int)dr["ID"];
                        ae.Project_ID = (int)dr["PROJECT_ID"];
                        ae.Reference = dr["REFERENCE"].ToString();
                        ae.Visualname = dr["VISUALNAME"].ToString();
                        ae.Description = dr["DESCRIPTION"].ToString();
                        // CYCLETIME goes through Convert, so any numeric column type works;
                        // LOTARCHIV must be a bit column for the bool unboxing.
                        ae.Cycletime = Convert.ToInt64(dr["CYCLETIME"]);
                        ae.BatchArchive = (bool)dr["LOTARCHIV"];
                        // A NULL PARENT_ID becomes 0, the value that UpdateArchive turns back into
                        // NULL.
                        ae.Parent_ID = dr["PARENT_ID"] == DBNull.Value ? 0 : (int)dr["PARENT_ID"];
                        ae.VariableArchiveCollection = this.GetArchiveVariableEntries(ae.ID);
                        ae.EquipmentGuid = this.GetLinkedEquipmentGuidFromArchive(ae.ID);
                        Entries.Add(ae.Import_Tag, ae);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// The get efficiency entries.
        /// </summary>
        /// <returns>
        /// The <see cref="Dictionary" />.
        /// </returns>
        public override Dictionary<string, EfficiencyEntry> GetEfficiencyEntries()
        {
            // Reads the efficiency models keyed by import tag, skipping analyser-tool tags and
            // repeated tags. Each model is added only when its items load with Successful.
            Dictionary<string, EfficiencyEntry> Entries = new Dictionary<string, EfficiencyEntry>();
            SqlDataReader dr = null;
            try
            {
                // get efficiency model
                dr = this.selectDataSet("SELECT * FROM dbo.[EFFICIENCY_CLASS_MODEL];");

                while (dr.Read())
                {
                    var entry = new EfficiencyEntry();
                    entry.Import_Tag = dr["IMPORT_TAG"].ToString();
                    if (this.isImportTagFromAnalyserTools(entry.Import_Tag) || Entries.ContainsKey(entry.Import_Tag))
                    {
                        continue;
                    }

                    entry.ID = (int)dr["ID"];
                    entry.Visualname = dr["VISUALNAME"].ToString();
                    entry.Unit = dr["UNIT"].ToString();

                    var norma = Convert.ToInt32(dr["NORMALISATION"]);

                    try
                    {
                        // Enum.Parse accepts the numeric text of the stored integer; when it
                        // throws, the catch falls back to FifteenMinutes.
                        entry.Normalisation = (NormalisationType)Enum.Parse(typeof(NormalisationType), norma.ToString());
                    }
                    catch
                    {
                        entry.Normalisation = NormalisationType.FifteenMinutes;
                    }

                    Dictionary<string, EfficiencyItem> items;
                    // A model whose items fail to load, for instance with DoubleEntry, is left out
                    // of the result instead of failing the whole read.
                    if (this.getEfficiencyItems(entry.ID, out items) == ErrorCode.Successful)
                    {
                        entry.Items = items;
                        Entries.Add(entry.Import_Tag, entry);
                    }
                }

                return Entries;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);

                return null;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }
        #endregion
        #region Private

        #region Checker
        /// <summary>
        /// Check if already a entry with the same visualname exists
        /// </summary>
        /// <param name="visualName">The visual name.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        /// true if one exists
        /// </returns>
        private bool hasTableEqualVisualName(string visualName, string tableName)
        {
            // Returns true when any row of the table already has this visual name. A failed query
            // also returns false, so the caller goes ahead as if the name were free.
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT VISUALNAME FROM dbo.[" + tableName + "] WHERE [VISUALNAME] = @VISUALNAME;", this.getTextParameter("@VISUALNAME", visualName));
                if (dr.HasRows)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        /// <summary>
        /// Check if a Equipment Entry allready exist in database
        /// </summary>
        /// <param name="Equipment">Equipment Entry</param>
        /// <returns>Return value</returns>
        internal bool EquipmentNotExistInDB(EquipmentEntry Equipment)
        {
            // Returns true when no equipment row has the entry's reference, and false when one
            // exists or when the query fails.
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT *FROM dbo.[EQUIPMENT] WHERE [REFERENCE] = @REFERENCE;", this.getTextParameter("@REFERENCE", Equipment.Reference));
                if (dr.HasRows)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }

        #endregion
        #region Function
        /// <summary>
        /// function executeNonQueryCommand
        /// </summary>
        /// <param name="command">Database command</param>
        /// <returns>
        /// -1 Connection or command faild
        /// otherwise the number of affected rows
        /// </returns>
        private int executeNonQueryCommand(SqlCommand command)
        {
            // Every write runs here. A new connection is opened, the command runs inside its own
            // transaction and is committed, then the pool is cleared and the connection closed and
            // disposed. Returns the affected row count, or -1 after any failure, which is logged
            // and rolled back.
            SqlTransaction transaction = null;
            try
            {
                this.connection = new SqlConnection(this.builder.ConnectionString);
                this.connection.Open();

                transaction = this.connection.BeginTransaction();

                // CommandTimeout is in seconds, so any single command that runs longer than 10
                // seconds fails with -1.
                command.CommandTimeout = 10;
                command.CommandType = CommandType.Text;
                command.Connection = this.connection;
                command.Transaction = transaction;

                // For INSERT, UPDATE and DELETE this is the number of affected rows, so 0 is a
                // valid success value; callers test only for -1.
                int result = command.ExecuteNonQuery();
                // The commit makes each command permanent on its own; a later failing command in
                // the same caller cannot undo it.
                transaction.Commit();

                //// Clear all connections to database.
                SqlConnection.ClearPool(this.connection);

                //// close connection
                this.connection.Close();

                //// do final cleanup
                this.connection.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                try
                {
                    // If Open failed, transaction is still null and Rollback throws; the inner
                    // catch logs that as well.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        ErrorMessage.GetDebugPrintErrorMessage(ex2);
                    }
                }
                finally
                {
                    SqlConnection.ClearPool(this.connection);

                    //// close connection
                    this.connection.Close();

                    //// do final cleanup
                    this.connection.Dispose();
                }

                // -1 is the only failure signal callers receive; the exception itself is not
                // rethrown.
                return -1;
            }
        }

        /// <summary>
        /// function selectDataSet
        /// </summary>
        /// <param name="Statement">Database command</param>
        /// <param name="parameters">The command parameters.</param>
        /// <returns>Sql Data Reader containing the Data</returns>
        private SqlDataReader selectDataSet(string Statement, params SqlParameter[] parameters)
        {
            // Opens a new connection, stores it in the connection field and returns an open reader
            // on it; the connection stays open until closeAndDispose runs. On failure the method
            // logs, closes the connection and returns null. Callers then meet that null as a
            // NullReferenceException on HasRows or Read, unless they test for it.
            try
            {
                this.connection = new SqlConnection(this.builder.ConnectionString);

                SqlCommand command = new SqlCommand();
                command.CommandText = Statement;
                command.CommandTimeout = 10;
                command.CommandType = CommandType.Text;
                command.Connection = this.connection;
                command.Parameters.AddRange(parameters);
                this.connection.Open();

                // The reader reads from the still-open connection, so the connection cannot be
                // closed here.
                return command.ExecuteReader();
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);

                SqlConnection.ClearPool(this.connection);

                //// close connection
                this.connection.Close();

                //// do final cleanup
                this.connection.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Close and dispose.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void closeAndDispose(SqlDataReader reader)
        {
            // Closes and disposes the reader if there is one. It then closes, disposes and clears
            // the pool of the connection currently held in the field, which is the one opened by
            // the most recent helper call.
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
            }

            // The field is null only before the first database call.
            if (this.connection != null)
            {
                this.connection.Close();
                this.connection.Dispose();

                //// Clear all connections to database.
                SqlConnection.ClearPool(this.connection);
            }
        }

        /// <summary>
        /// The valitdate sankey variables.
        /// </summary>
        /// <param name="pSankeyDiagram">
        /// The diagram.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool valitdateSankeyVariables(ref SankeyDiagramEntry pSankeyDiagram)
        {
            // For each Sankey variable, looks up the VARIABLEARCHIV row whose import tag is
            // ProjectGuid_Archiv_VariableID_Compression and stores that row's VARIABLE_ID and
            // ARCHIV_ID on the variable. The first variable without such a row returns false, and
            // the variables checked before it keep their filled IDs. An empty list returns true.
            SqlDataReader dr = null;
            try
            {
                foreach (var sv in pSankeyDiagram.SankeyVariables)
                {
                    // Example: ProjectGuid g, Archiv "A1", VariableID 17 and Compression 0 give
                    // the tag "g_A1_17_0".
                    dr = this.selectDataSet("SELECT *FROM dbo.[VARIABLEARCHIV] WHERE [IMPORT_TAG] = @IMPORT_TAG;", this.getTextParameter("@IMPORT_TAG", sv.ProjectGuid.ToString() + "_" + sv.Archiv + "_" + sv.VariableID + "_" + sv.Compression));
                    if (!dr.HasRows)
                    {
                        return false;
                    }

                    dr.Read();
                    sv.VariableDatabaseID = Convert.ToInt32(dr["VARIABLE_ID"]);
                    sv.ArchiveDatabaseID = Convert.ToInt32(dr["ARCHIV_ID"]);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates a text parameter holding the string representation of the value.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="value">The value.</param>
        /// <returns>The parameter.</returns>
        private SqlParameter getTextParameter(string name, object value)
        {
            // The value is always passed as text, so the parameter is typed as a string; null
            // becomes empty text, not SQL NULL. SQL Server converts the text when it is compared
            // with a numeric column.
            return new SqlParameter(name, value == null ? string.Empty : value.ToString());
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL text literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The escaped text.</returns>
        private string escapeText(object value)
        {
            // Doubles single quotes so the text can sit between quotes in a literal, for example
            // a'b becomes a''b. Null becomes empty text.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        #endregion
        #region Getter
        /// <summary>
        /// The get meand ings and waterfall entries.
        /// </summary>
        /// <param name="variable">
        /// The variable.
        /// </param>
        private void getMeandingsAndWaterfallEntries(ref VariableEntry variable)
        {
            // Adds the variable's follow meanings and waterfall entries from two queries. A null
            // reader from a failed query skips that part; any other error is only logged, and the
            // lists keep what was added so far.
            SqlDataReader dr = null;
            try
            {
                dr = this.selectDataSet("SELECT dbo.[VARIABLEMEANING].MEANING FROM dbo.[VARIABLEMEANING] WHERE dbo.[VARIABLEMEANING].VARIABLE_ID = " + variable.ID.ToString() + ";");

                if (dr != null)
                {
                    while (dr.Read())
                    {
                        variable.FollowMeanings.Add(dr["MEANING"].ToString());
                    }
                }

                dr = this.selectDataSet("SELECT *FROM dbo.[WATERFALL] WHERE dbo.[WATERFALL].VARIABLE_ID = " + variable.ID.ToString() + ";");

                if (dr != null)
                {
                    while (dr.Read())
                    {
                        var waterfallEntry = new Waterfall();

                        waterfallEntry.Name = dr["WF_MODEL_NAME"].ToString();
                        waterfallEntry.Row = Convert.ToInt32(dr["ROW"]);
                        waterfallEntry.Column = Convert.ToInt32(dr["COLUMN"]);
                        waterfallEntry.Color_R = Convert.ToByte(dr["COLOR_R"]);
                        waterfallEntry.Color_G = Convert.ToByte(dr["COLOR_G"]);
                        waterfallEntry.Color_B = Convert.ToByte(dr["COLOR_B"]);
                        // The three optional byte columns map back to the nullable fields that
                        // InsertWaterfall writes, staying null when the stored value is NULL.
                        waterfallEntry.LossFromSideMachine = this.getByteValueOrNull(dr, "LOSS_FROM_SIDE_MACHINE");
                        waterfallEntry.AddSideMachineLosses = this.getByteValueOrNull(dr, "ADD_SIDE_MACHINE_LOSSES");
                        waterfallEntry.SubtractSideMachineLosses = this.getByteValueOrNull(dr, "SUBTRACT_SIDE_MACHINE_LOSSES");
                        
                        variable.Waterfalls.Add(waterfallEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
            finally
            {
                this.closeAndDispose(dr);
            }
        }
        #endregion

        /// <summary>
        /// Function if import tag from meta data editor, zams or manual data editor
        /// </summary>
        /// <param name="importTag">The import tag.</param>
        /// <returns>True if the import tag comes from one of these tools.</returns>
        private bool isImportTagFromAnalyserTools(string importTag)
        {
            // These three fixed tags mark rows created by those tools, and such rows are skipped
            // when efficiency models and items are read. A null tag would throw, but the readers
            // pass DBNull as empty text, so a null never reaches this method from them.
            return importTag.Equals("META_DATA_EDITOR") || importTag.Equals("ZAMS") || importTag.Equals("MANUAL_DATA_EDITOR");
        }

        /// <summary>
        /// Gets the byte value of data reader parameter.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="name">The name.</param>
        /// <returns>The byte value or null</returns>
        private byte? getByteValueOrNull(SqlDataReader reader, string name)
        {
            // DBNull becomes null; any other value is converted with Convert.ToByte, which throws
            // when the value lies outside 0 to 255.
            if (reader[name] == DBNull.Value)
            {
                return null;
            }

            return Convert.ToByte(reader[name]);
        }

        /// <summary>
        /// Gets the float value of data reader parameter.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="name">The name.</param>
        /// <returns>Convert value</returns>
        private float? getFloatValueOrNull(SqlDataReader reader, string name)
        {
            // DBNull becomes null; any other value is narrowed to float with Convert.ToSingle.
            if (reader[name] == DBNull.Value)
            {
                return null;
            }

            return Convert.ToSingle(reader[name]);
        }

        /// <summary>
        /// Set a value preferably or dbNulll
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value or DBNull</returns>
        private object setValueOrDBNull(object value)
        {
            // AddWithValue with a plain null leaves the parameter without a value, which SQL
            // Server reports as a missing parameter, so DBNull.Value is used to store SQL NULL.
            if (value == null)
            {
                return DBNull.Value;
            }

            return value;
        }

        #endregion



        #endregion

        #endregion
    }
}
