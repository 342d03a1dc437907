/*
 * Reads and writes the configuration tables of a SQL Server database: users, event classes and
 * groups, projects, equipment, variables, archives, shifts, Sankey diagrams and the link tables
 * between them. Each query or command opens its own pooled connection from the shared
 * SqlConnectionStringBuilder, which SetConnectionString must fill first, and stores that
 * connection in one shared field that closeAndDispose later closes. Reads go through
 * selectDataSet, which returns an open SqlDataReader, and turn rows into entry objects in
 * dictionaries keyed by reference or import tag, with GUID-shaped tags deciding which rows are
 * kept. Writes go through executeNonQueryCommand, which wraps each single statement in its own
 * transaction and reports failure as -1, so multi-step inserts, updates and deletes commit step by
 * step. Database errors are caught inside the methods and turned into null, false or negative
 * status codes instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

using System.Data;
using System.Data.SqlClient;

using DRABEVAN.Wizard_Export_220.Controller;
using DRABEVAN.Wizard_Export_220.Model;

namespace DRABEVAN.Wizard_Export_220.Model
{
    /// <summary>
    /// SQL Server implementation of DataCollector: the overridden Get...Entries methods build the
    /// in-memory model from whole tables, while the internal Insert, Update and Delete methods
    /// apply changes table by table using database IDs resolved through the lookup methods. All
    /// methods share the connection field, so a method that runs a nested query while its own
    /// reader is open, such as GetProjectEntries calling GetEquipmentShiftEntries, leaves that
    /// field pointing at the nested query's connection.
    /// </summary>
    public class SQLCollector : DataCollector
    {
        #region Declaration

        /// <summary>
        /// Schema version the connected database must report; GetConnection compares the scalar
        /// result of dbo.zrsGetDatabaseVersion() with it and accepts the database only on an exact
        /// match.
        /// </summary>
        private const int DATABASEVERSION = 3;
        /// <summary>
        /// Holds every connection setting; it starts empty and is filled only by
        /// SetConnectionString, and every query and command builds a new SqlConnection from its
        /// ConnectionString, so a change made here applies from the next call on.
        /// </summary>
        private SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
        /// <summary>
        /// Shared by all methods: selectDataSet and executeNonQueryCommand each assign a new
        /// connection here, and closeAndDispose and CloseConnection close whichever connection the
        /// field holds at that moment, which is the one opened by the most recent call.
        /// </summary>
        private SqlConnection connection;
        /// <summary>
        /// Login name for SQL Server authentication; it is copied into the builder only when
        /// SetConnectionString runs with isWindows false, so changing it afterwards has no effect
        /// until that method is called again.
        /// </summary>
        private string userID = "ReportingUser";
        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// Password for SQL Server authentication, copied into the builder under the same rule as
        /// the user name: only by SetConnectionString with isWindows false.
        /// </summary>
        private string password = "<password>";
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        /// <summary>
        /// Database name written to the builder as InitialCatalog; UpdateDBIndexAfterDateExport
        /// also reads this field directly for its USE statement, so that statement follows the
        /// field even if SetConnectionString has not been called again since it changed.
        /// </summary>
        private string initialCatalog = "ZA_DATA";
        public string InitialCatalog
        {
            get { return initialCatalog; }
            set { initialCatalog = value; }
        }
        /// <summary>
        /// Server and instance name written to the builder as DataSource when SetConnectionString
        /// runs.
        /// </summary>
        private string dataSource = @"localhost\ZA2";
        public string DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        #endregion

        #region public Methodes

        /// <summary>
        /// Copies the current field values into the builder and picks the login mode; it has to run
        /// before any query, because until then the builder has no data source and every call fails
        /// into its own catch block. Call it again after changing any of the four properties, since
        /// the values are copied, not referenced.
        /// </summary>
        public void SetConnectionString(bool isWindows)
        {
            if (isWindows)
            {
                // Blanking the user name also matters later: InsertExport_History treats an empty
                // builder.UserID as the sign to record Environment.UserName instead of a SQL
                // login.
                builder.UserID = string.Empty;
                builder.Password = string.Empty;
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = userID;
                builder.Password = password;
            }

            // Pooling stays on, but executeNonQueryCommand, the failure path of selectDataSet,
            // closeAndDispose and CloseConnection all call SqlConnection.ClearPool, which discards
            // the pooled connections for this connection string each time.
            builder.Pooling = true;
            // Upper limit of pooled connections per connection string; the library default is 100.
            builder.MaxPoolSize = 100000;
            builder.InitialCatalog = initialCatalog;
            builder.DataSource = dataSource;
        }

        /// <summary>
        /// Get Connectionstring from the SQLCollector
        /// </summary>
        /// <returns>the ConnectionString</returns>
        internal string GetConnectionString()
        {
            // Returns the string as last built by SetConnectionString; before the first call it is
            // empty.
            return builder.ConnectionString;
        }
        /// <summary>
        /// Checks if we are able to connect to the database
        ///  4 cases of return constant are defined
        /// </summary>
        /// <returns>-1 if timeout,-2 if something elso went wrong,-3 if the database version does not fit or 1 if correct connection</returns>
        internal int GetConnection()
        {
            // Opens a fresh connection and asks the database for its version; the status codes in
            // the summary come from three places: the inner catch and the version comparison give
            // -3, the outer catches give -1 for a TimeoutException and -2 for anything else, such
            // as an unreachable server or an empty connection string. The connection is closed
            // again before returning, so 1 only proves that a connection could be made at that
            // moment.
            try
            {
                int r = 0;
                // The using block disposes this connection on exit; the shared field keeps
                // referring to it afterwards.
                using (connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    // The scalar function must exist in the dbo schema; if it is missing,
                    // ExecuteScalar throws and the inner catch reports -3, a version problem,
                    // instead of a general connection error.
                    SqlCommand command = new SqlCommand("Select dbo.zrsGetDatabaseVersion()", connection);
                    try
                    {
                        // The unboxing cast requires the function to return an SQL int; a
                        // different numeric type or NULL throws here and is also reported as -3.
                        r = (int)command.ExecuteScalar();
                    }
                    catch
                    {
                        return -3;
                    }
                    // Example: with DATABASEVERSION 3, a database returning 3 yields 1, while one
                    // returning 2 falls through to the -3 below.
                    if (r == DATABASEVERSION)
                    {
                        return 1;
                    }
                    return -3;
                }
            }
            catch (TimeoutException ex)
            {
                // Debug.Print is compiled only into debug builds, so in release builds the
                // returned status code is the only trace of the error; the same holds for every
                // catch block in this class.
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
                // Runs after every return, including those inside the using block, and closes the
                // connection held in the shared field.
                connection.Close();
            }
        }
        /// <summary>
        /// Closes the recent Connection
        /// </summary>
        /// <returns>true is closing without exceptions</returns>
        internal bool CloseConnection()
        {
            // Releases the connection currently held in the shared field and clears its pool; it
            // returns true also when no connection was ever opened, and false only if closing,
            // clearing or disposing throws.
            try
            {
                if (connection != null)
                {
                    connection.Close();
                    // ClearPool drops the pooled physical connections for this connection string,
                    // so the next query opens a new one.
                    SqlConnection.ClearPool(connection);
                    connection.Dispose();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks EXPORT_HISTORY against the given global project GUID and returns 0 when the table
        /// is empty, 1 when a row with that GUID exists, -2 when the table has rows but none with
        /// this GUID, -4 when the table has rows and the GUID is empty, and -1 on any exception,
        /// including a null GUID or a failed query. Example: with two history rows for GUID A,
        /// passing A gives 1, passing B gives -2 and passing an empty string gives -4.
        /// </summary>
        internal int GetGlobalInformation(string CurrentGlobGUID)
        {
            SqlDataReader reader = null;
            try
            {
                // The first query only tests whether the history table has any row at all; its
                // reader is replaced by the second query without being read.
                reader = selectDataSet("SELECT * FROM dbo.[EXPORT_HISTORY]");

                if (reader.HasRows && !CurrentGlobGUID.Equals(string.Empty))
                {
                    // The GUID goes in as a parameter, and whether any row carries it in
                    // GLOBAL_PROJECT alone decides between 1 and -2.
                    reader = selectDataSet("SELECT [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY] WHERE [GLOBAL_PROJECT] = @GLOBAL_PROJECT;",
                                           createParameter("@GLOBAL_PROJECT", CurrentGlobGUID.ToString()));
                    if (reader.HasRows)
                    {
                        closeAndDispose(reader);
                        return 1;
                    }
                    else
                    {
                        closeAndDispose(reader);
                        return -2;
                    }
                }
                else if (reader.HasRows && CurrentGlobGUID.Equals(string.Empty))
                {
                    // The -4 path returns without its own close; the finally block below releases
                    // the reader and connection.
                    return -4;
                }

                // Reached only when the history table is empty, whatever GUID was passed.
                closeAndDispose(reader);
                return 0;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetGlobalInformation: " + ex.Message + " " + ex.Source);
                // A null reader from a failed selectDataSet makes HasRows throw, so a failed query
                // ends here as -1 rather than as one of the other codes.
                return -1;
            }
            finally
            {
                // Covers the -4 and exception paths, which return without closing the reader
                // themselves.
                if (reader != null)
                {
                    closeAndDispose(reader);
                }
            }
        }

        /// <summary>
        /// Loads every USER row into a dictionary keyed by REFERENCE; when several rows share a
        /// reference, only the first one read is kept. It returns an empty dictionary for an empty
        /// table and null when the query fails or any column cannot be converted.
        /// </summary>
        public override Dictionary<string, UserEntry> GetUserEntries()
        {
            Dictionary<string, UserEntry> userCollection = null;
            SqlDataReader reader = null;

            try
            {

                // If selectDataSet fails it returns null, and the Read call below throws into the
                // catch, so a failed query and a bad row both yield null.
                reader = selectDataSet("SELECT * FROM dbo.[USER]");
                userCollection = new Dictionary<string, UserEntry>();
                while (reader.Read())
                {
                    UserEntry user = new UserEntry();
                    user.Reference = reader["REFERENCE"].ToString();
                    // The reference is read first so that duplicates are skipped before any other
                    // column is converted.
                    if (!userCollection.ContainsKey(user.Reference))
                    {
                        // The unboxing cast needs ID to be an SQL int; NULL or another integer
                        // type throws and makes the whole method return null.
                        user.ID = (int)reader["ID"];
                        // Name is taken from the reference, not from VISUALNAME, unlike event
                        // classes and groups, where Name copies the visual name.
                        user.Name = user.Reference;
                        user.Visualname = reader["VISUALNAME"].ToString();
                        user.Description = reader["DESCRIPTION"].ToString();
                        // ToString on a DBNull value gives an empty string, so NULL text columns
                        // arrive as empty strings rather than null.
                        user.Roles = reader["ROLES"].ToString();
                        user.Rights = reader["RIGHTS"].ToString();
                        user.Import_Tag = reader["IMPORT_TAG"].ToString();

                        userCollection.Add(user.Reference, user);
                    }
                }
                return userCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetUserEntries SQL: " + ex.Message + " " + ex.Source);
                // Null tells the caller that loading failed; an empty table gives an empty
                // dictionary instead.
                return null;
            }
            finally
            {
                // Runs on every path and closes the reader together with the connection held in
                // the shared field.
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Builds event classes keyed by REFERENCE, keeping the first row per reference, with the
        /// same empty-dictionary and null results as GetUserEntries.
        /// </summary>
        public override Dictionary<string, EventClassEntry> GetEventClassEntries()
        {
            Dictionary<string, EventClassEntry> EventClassCollection = null;
            SqlDataReader reader = null;

            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[EVENTCLASS]");
                EventClassCollection = new Dictionary<string, EventClassEntry>();
                while (reader.Read())
                {
                    EventClassEntry Eventclass = new EventClassEntry();
                    Eventclass.Reference = reader["REFERENCE"].ToString();
                    if (!EventClassCollection.ContainsKey(Eventclass.Reference))
                    {
                        Eventclass.ID = (int)reader["ID"];
                        Eventclass.Visualname = reader["VISUALNAME"].ToString();
                        // Name copies VISUALNAME here, while users take Name from their reference.
                        Eventclass.Name = Eventclass.Visualname;
                        Eventclass.Description = reader["DESCRIPTION"].ToString();
                        // Direct casts to Byte require the color columns to be SQL tinyint; any
                        // other type or a NULL throws and the whole method returns null.
                        Eventclass.Color_R = (Byte)reader["COLOR_R"];
                        Eventclass.Color_G = (Byte)reader["COLOR_G"];
                        Eventclass.Color_B = (Byte)reader["COLOR_B"];
                        // SEVERITY must be an SQL smallint to unbox as short; UpdateEventClass
                        // later writes it back as a number in the statement text.
                        Eventclass.Severity = (short)reader["SEVERITY"];
                        Eventclass.Import_Tag = reader["IMPORT_TAG"].ToString();

                        EventClassCollection.Add(Eventclass.Reference, Eventclass);
                    }
                }
                return EventClassCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEventClassEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Builds event groups keyed by REFERENCE with the same rules as event classes, but without
        /// a severity column.
        /// </summary>
        public override Dictionary<string, EventGroupEntry> GetEventGroupEntries()
        {
            Dictionary<string, EventGroupEntry> EventGroupCollection = null;
            SqlDataReader reader = null;

            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[EVENTGROUP]");
                EventGroupCollection = new Dictionary<string, EventGroupEntry>();
                while (reader.Read())
                {
                    EventGroupEntry EventGroup = new EventGroupEntry();
                    EventGroup.Reference = reader["REFERENCE"].ToString();
                    if (!EventGroupCollection.ContainsKey(EventGroup.Reference))
                    {
                        EventGroup.ID = (int)reader["ID"];
                        EventGroup.Visualname = reader["VISUALNAME"].ToString();
                        // As for event classes, Name mirrors the visual name.
                        EventGroup.Name = EventGroup.Visualname;
                        EventGroup.Description = reader["DESCRIPTION"].ToString();
                        // The tinyint rule for the color casts applies here as well.
                        EventGroup.Color_R = (Byte)reader["COLOR_R"];
                        EventGroup.Color_G = (Byte)reader["COLOR_G"];
                        EventGroup.Color_B = (Byte)reader["COLOR_B"];
                        EventGroup.Import_Tag = reader["IMPORT_TAG"].ToString();

                        EventGroupCollection.Add(EventGroup.Reference, EventGroup);
                    }
                }
                return EventGroupCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEventGroupEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads projects keyed by IMPORT_TAG, keeping only rows whose tag starts with a
        /// GUID-shaped prefix, and attaches to each project its shift entries through a nested
        /// query per project.
        /// </summary>
        public override Dictionary<string, ProjectEntry> GetProjectEntries()
        {
            Dictionary<string, ProjectEntry> projectCollection = null;
            SqlDataReader reader = null;
            // Anchored only at the start and built from \w, so it accepts runs of 8, 4, 4, 4 and
            // 12 letters, digits or underscores joined by hyphens, followed by anything; it checks
            // the shape, not that the characters are hexadecimal. A tag of that shape followed by
            // a suffix still matches, while a plain name without hyphens does not.
            string guidPattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[PROJECT]");
                projectCollection = new Dictionary<string, ProjectEntry>();
                while (reader.Read())
                {
                    ProjectEntry project = new ProjectEntry();
                    project.Import_Tag = reader["IMPORT_TAG"].ToString();
                    // Rows with a non-matching tag and later rows with an already used tag are
                    // skipped without any message.
                    if (Regex.IsMatch(project.Import_Tag, guidPattern)
                        && !projectCollection.ContainsKey(project.Import_Tag))
                    {
                        project.ID = (int)reader["ID"];
                        project.Reference = reader["REFERENCE"].ToString();
                        project.Visualname = reader["VISUALNAME"].ToString();
                        project.Description = reader["DESCRIPTION"].ToString();
                        project.Server = reader["SERVER"].ToString();
                        project.Standby = reader["STANDBY"].ToString();
                        // Runs while the project reader is still open; GetEquipmentShiftEntries
                        // opens its own connection into the shared field and closes it again, and
                        // its null result on error is stored as is.
                        project.EquipmentShiftCollection = GetEquipmentShiftEntries(project.ID);
                        projectCollection.Add(project.Import_Tag, project);
                    }
                }
                // An empty PROJECT table or one without matching tags gives an empty dictionary;
                // null is reserved for failures.
                return projectCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetProjectEntries DB: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads equipment keyed by REFERENCE, keeping only GUID-shaped references, and adds for
        /// each row the parent's reference as a Guid so the hierarchy can be rebuilt by GUID rather
        /// than by database ID.
        /// </summary>
        public override Dictionary<string, EquipmentEntry> GetEquipmentEntries()
        {
            Dictionary<string, EquipmentEntry> equipmentCollection = null;
            SqlDataReader reader = null;
            string guidPattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                // The self-join adds the parent's REFERENCE as REFERENCE_P; the LEFT OUTER JOIN
                // keeps root equipment, whose REFERENCE_P is NULL.
                reader = selectDataSet("SELECT m.[ID],m.[REFERENCE],m.[VISUALNAME],m.[DESCRIPTION],m.[NESTINGLEVEL],m.[PARENT_ID], p.[REFERENCE] AS REFERENCE_P ,m.[MODEL_ID] FROM EQUIPMENT AS m LEFT OUTER JOIN EQUIPMENT AS p ON m.[PARENT_ID] = p.[ID];");
                equipmentCollection = new Dictionary<string, EquipmentEntry>();
                while (reader.Read())
                {
                    EquipmentEntry equipment = new EquipmentEntry();
                    equipment.Reference = reader["REFERENCE"].ToString();
                    // Equipment is keyed and filtered by REFERENCE, while projects and variables
                    // use IMPORT_TAG for the same purpose.
                    if (Regex.IsMatch(equipment.Reference, guidPattern)
                        && !equipmentCollection.ContainsKey(equipment.Reference))
                    {
                        equipment.ID = (int)reader["ID"];
                        equipment.Visualname = reader["VISUALNAME"].ToString();
                        equipment.Description = reader["DESCRIPTION"].ToString();
                        // NESTINGLEVEL must be a non-NULL SQL int for this cast.
                        equipment.NestingLevel = (int)reader["NESTINGLEVEL"];
                        // NULL parent and model IDs become 0, the value that InsertEquipment,
                        // UpdateEquipment and UpdateEquipmentParentAndModelID turn back into NULL
                        // when writing.
                        equipment.ParentId = reader["PARENT_ID"] == DBNull.Value ? 0 : (int)reader["PARENT_ID"];
                        equipment.ModelId = reader["MODEL_ID"] == DBNull.Value ? 0 : (int)reader["MODEL_ID"];
                        // A NULL parent reference becomes Guid.Empty; a non-NULL one must parse as
                        // a GUID, otherwise new Guid throws and the whole method returns null.
                        equipment.ParentGuid = reader["REFERENCE_P"] == DBNull.Value ? Guid.Empty : new Guid(reader["REFERENCE_P"].ToString());

                        equipmentCollection.Add(equipment.Reference, equipment);
                    }
                }
                return equipmentCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads variables keyed by IMPORT_TAG with a GUID-shaped prefix, turning NULL numeric
        /// columns into 0 and a NULL unit into an empty string. For each kept row it runs nested
        /// queries for state names and linked equipment references and, after the entry is added,
        /// for follow-up meanings and waterfall rows.
        /// </summary>
        public override Dictionary<string, VariableEntry> GetVariableEntries()
        {
            Dictionary<string, VariableEntry> variableCollection = null;
            SqlDataReader reader = null;
            string guidPattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

            try
            {
                // Only PROJECT_ID and ID are read without a NULL check among the numeric columns;
                // a NULL in either throws and the method returns null.
                reader = selectDataSet("SELECT * FROM dbo.[VARIABLE];");
                variableCollection = new Dictionary<string, VariableEntry>();
                while (reader.Read())
                {
                    VariableEntry variable = new VariableEntry();
                    variable.Import_Tag = reader["IMPORT_TAG"].ToString();
                    // Same GUID-prefix filter and first-row-wins rule as for projects.
                    if (Regex.IsMatch(variable.Import_Tag, guidPattern)
                        && !variableCollection.ContainsKey(variable.Import_Tag))
                    {
                        variable.ID = (int)reader["ID"];
                        // PROJECT_ID must be a non-NULL SQL int for the unboxing cast.
                        variable.ProjectID = (int)reader["PROJECT_ID"];
                        variable.Reference = reader["REFERENCE"].ToString();
                        variable.Visualname = reader["VISUALNAME"].ToString();
                        variable.Description = reader["DESCRIPTION"].ToString();
                        // DATATYPE must be an SQL smallint when present; NULL becomes 0.
                        variable.Datatype = reader["DATATYPE"] == DBNull.Value ? (short)0 : (short)reader["DATATYPE"];
                        variable.FirstMeaning = reader["MEANING"].ToString();
                        // The range, hysteresis and limit columns must be SQL float to unbox as
                        // double; NULL becomes 0, so a missing value cannot be told apart from a
                        // stored 0 after loading.
                        variable.RangeMin = reader["RANGE_MIN"]
                            == DBNull.Value ? 0 : (double)reader["RANGE_MIN"];
                        variable.RangeMax = reader["RANGE_MAX"]
                            == DBNull.Value ? 0 : (double)reader["RANGE_MAX"];
                        // A NULL unit becomes an empty string, matching what ToString on DBNull
                        // would give.
                        variable.Unit = reader["UNIT"] == DBNull.Value ? "" : reader["UNIT"].ToString();
                        // DECIMALS must be an SQL smallint when present; NULL becomes 0.
                        variable.Decimals = reader["DECIMALS"] == DBNull.Value || reader["DECIMALS"] == null ? (short)0 : (short)reader["DECIMALS"];
                        variable.HysteresisNeg = reader["HYSTERESIS_NEG"]
                            == DBNull.Value ? 0 : (double)reader["HYSTERESIS_NEG"];
                        variable.HysteresisPos = reader["HYSTERESIS_POS"]
                            == DBNull.Value ? 0 : (double)reader["HYSTERESIS_POS"];
                        // Limit is indexed [n, 0] for the minimum and [n, 1] for the maximum of
                        // limit n+1, so LIMIT1 sits in row 0 and LIMIT4 in row 3; InsertVariable
                        // and UpdateVariable write the columns back with the same mapping.
                        variable.Limit[0, 1] = reader["LIMIT1_MAX"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT1_MAX"];
                        variable.Limit[0, 0] = reader["LIMIT1_MIN"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT1_MIN"];
                        variable.Limit[1, 1] = reader["LIMIT2_MAX"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT2_MAX"];
                        variable.Limit[1, 0] = reader["LIMIT2_MIN"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT2_MIN"];
                        variable.Limit[2, 1] = reader["LIMIT3_MAX"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT3_MAX"];
                        variable.Limit[2, 0] = reader["LIMIT3_MIN"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT3_MIN"];
                        variable.Limit[3, 1] = reader["LIMIT4_MAX"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT4_MAX"];
                        variable.Limit[3, 0] = reader["LIMIT4_MIN"]
                            == DBNull.Value ? 0 : (double)reader["LIMIT4_MIN"];
                        // GetSateNameEntries returns null on error, and that null is stored in the
                        // entry as is; InsertVariable and UpdateVariable later iterate this
                        // collection when IsRemaLinked is set.
                        variable.StateNameCollection = GetSateNameEntries(variable.ID);
                        // A list of equipment REFERENCE values, later compared by UpdateVariable
                        // with the links in the database; null on error.
                        variable.EquipmentGuid = GetLinkedEquipmentGuidFromVariable(variable.ID);
                        if (!variableCollection.ContainsKey(variable.Import_Tag))
                        {
                            variableCollection.Add(variable.Import_Tag, variable);
                        }
                        // Runs after the entry was added to the dictionary and fills
                        // FollowMeanings and Waterfalls of the passed variable; errors inside it
                        // are only printed, so the variable stays in the result with partial or
                        // empty lists.
                        getMeandingsAndWaterfallEntries(ref variable);
                    }
                }
                return variableCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetVariableEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads archives keyed by IMPORT_TAG and attaches for each one its variable assignments
        /// and linked equipment references through two nested queries per archive.
        /// </summary>
        public override Dictionary<string, ArchiveEntry> GetArchiveEntries()
        {
            // Archive tags need the GUID-shaped prefix, an underscore and at least two word
            // characters; since the pattern is not anchored at the end, longer suffixes also
            // match.
            string guidPattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w{2}";
            Dictionary<string, ArchiveEntry> archiveCollection = null;
            SqlDataReader reader = null;


            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[ARCHIV];");
                archiveCollection = new Dictionary<string, ArchiveEntry>();
                while (reader.Read())
                {
                    ArchiveEntry archiv = new ArchiveEntry();
                    archiv.Import_Tag = reader["IMPORT_TAG"].ToString();
                    // Rows whose tag fails the pattern and later rows with a tag already seen are
                    // skipped.
                    if (Regex.IsMatch(archiv.Import_Tag, guidPattern)
                     && !archiveCollection.ContainsKey(archiv.Import_Tag))
                    {
                        archiv.ID = (int)reader["ID"];
                        archiv.Project_ID = (int)reader["PROJECT_ID"];
                        archiv.Reference = reader["REFERENCE"].ToString();
                        archiv.Visualname = reader["VISUALNAME"].ToString();
                        archiv.Description = reader["DESCRIPTION"].ToString();
                        // Convert.ToInt64 accepts any numeric column type for CYCLETIME, unlike
                        // the direct casts used for ID and PROJECT_ID.
                        archiv.Cycletime = Convert.ToInt64(reader["CYCLETIME"]);
                        // LOTARCHIV must be an SQL bit column for this cast; it is exposed as
                        // BatchArchive.
                        archiv.BatchArchive = (bool)reader["LOTARCHIV"];
                        // A NULL parent becomes 0; InsertArchive always writes NULL and
                        // UpdateParentArchiveID fills the column afterwards.
                        archiv.Parent_ID = reader["PARENT_ID"] == DBNull.Value ? 0 : (int)reader["PARENT_ID"];
                        // Both nested calls open and close their own connections while the archive
                        // reader is still open, and each stores null on error.
                        archiv.VariableArchiveCollection = GetArchiveVariableEntries(archiv.ID);
                        archiv.EquipmentGuid = GetLinkedEquipmentGuidFromArchive(archiv.ID);
                        archiveCollection.Add(archiv.Import_Tag, archiv);
                    }

                }
                return archiveCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetArchiveEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads every Sankey diagram keyed by VISUALNAME, using Convert for each column so integer
        /// widths need not match exactly. A second diagram with the same visual name makes
        /// Dictionary.Add throw, and the method then returns null, as it does on any other error.
        /// </summary>
        public override Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram()
        {
            // Unlike the other loaders the dictionary is created before the query, but an error
            // still yields null, not the partly filled dictionary.
            Dictionary<string, SankeyDiagramEntry> sankeyDiagrams = new Dictionary<string, SankeyDiagramEntry>();
            SqlDataReader reader = null;
            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[SANKEY_DIAGRAM];");
                while (reader.Read())
                {
                    SankeyDiagramEntry sankeyDiagram = new SankeyDiagramEntry();
                    // Convert tolerates any integer column type here; it throws on NULL, which
                    // ends the whole load.
                    sankeyDiagram.ID = Convert.ToInt32(reader["ID"]);
                    sankeyDiagram.Visualname = reader["VISUALNAME"].ToString();
                    sankeyDiagram.LossDetectionActive = Convert.ToBoolean(reader["LOSS_DETECTION_ACTIVE"]);
                    sankeyDiagram.LossColorR = Convert.ToByte(reader["LOSS_COLOR_R"]);
                    sankeyDiagram.LossColorG = Convert.ToByte(reader["LOSS_COLOR_G"]);
                    sankeyDiagram.LossColorB = Convert.ToByte(reader["LOSS_COLOR_B"]);
                    sankeyDiagram.UndefinedInputColorR = Convert.ToByte(reader["UNDEFINED_INPUT_COLOR_R"]);
                    sankeyDiagram.UndefinedInputColorG = Convert.ToByte(reader["UNDEFINED_INPUT_COLOR_G"]);
                    sankeyDiagram.UndefinedInputColorB = Convert.ToByte(reader["UNDEFINED_INPUT_COLOR_B"]);
                    sankeyDiagram.RelativeValues = Convert.ToBoolean(reader["RELATIVE_VALUES"]);
                    sankeyDiagram.AggregateFunc = Convert.ToByte(reader["AGGREGATE_FUNCTION"]);
                    // Objects are loaded first because getSankeyVariables resolves each flow's
                    // source and destination by matching database object IDs against this
                    // dictionary; if getSankeyObjects returns null and the diagram has flows, that
                    // lookup throws and getSankeyVariables returns null.
                    sankeyDiagram.SankeyObjects = getSankeyObjects(sankeyDiagram.ID);
                    sankeyDiagram.SankeyVariables = getSankeyVariables(sankeyDiagram.ID, sankeyDiagram.SankeyObjects);
                    // InsertSankeyDiagram refuses a second diagram with an existing visual name,
                    // which keeps this key unique for data written by this class.
                    sankeyDiagrams.Add(sankeyDiagram.Visualname, sankeyDiagram);
                }
                return sankeyDiagrams;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Returns the state names of one variable keyed by IMPORT_TAG, keeping only tags shaped as
        /// a GUID, an underscore, one or more word characters, another underscore and at least one
        /// more word character. It returns an empty dictionary when the variable has none and null
        /// on error.
        /// </summary>
        public Dictionary<string, StateNameEntry> GetSateNameEntries(int VariableID)
        {
            Dictionary<string, StateNameEntry> stateNameCollection = new Dictionary<string, StateNameEntry>();
            SqlDataReader reader = null;
            // Not anchored at the end, so anything after the required parts is accepted.
            string guidPattern = @"^\w{8}-\w{4}-\w{4}-\w{4}-\w{12}_\w+_\w{1}";

            try
            {
                // The integer ID is written into the statement text; the form 'value = column'
                // compares the same as 'column = value'.
                reader = selectDataSet("SELECT *" +
                                            "FROM dbo.[STATENAME] " +
                                            "WHERE " + VariableID.ToString() + "= dbo.[STATENAME].VARIABLE_ID;");

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        StateNameEntry stateName = new StateNameEntry();
                        stateName.Import_Tag = reader["IMPORT_TAG"].ToString();
                        // Rows whose tag does not fit are skipped silently.
                        if (Regex.IsMatch(stateName.Import_Tag, guidPattern))
                        {
                            stateName.VariableID = (int)reader["VARIABLE_ID"];
                            // VALUE goes through Convert.ToInt64, so any integer column width is
                            // accepted; the colors go through Convert.ToByte, which throws for
                            // values above 255 or NULL.
                            stateName.StateValue = Convert.ToInt64(reader["VALUE"]);
                            stateName.StateText = reader["TEXT"].ToString();
                            stateName.ColorR = Convert.ToByte(reader["COLOR_R"]);
                            stateName.ColorG = Convert.ToByte(reader["COLOR_G"]);
                            stateName.ColorB = Convert.ToByte(reader["COLOR_B"]);
                            // When two rows share a tag, the first one read is kept.
                            if (!stateNameCollection.ContainsKey(stateName.Import_Tag))
                            {
                                stateNameCollection.Add(stateName.Import_Tag, stateName);
                            }
                        }
                    }
                }
                return stateNameCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetSateNames: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Collects the REFERENCE of every equipment linked to the variable through
        /// VARIABLEEQUIPMENT, in the order the server returns them; a variable linked twice to the
        /// same equipment yields that reference twice. Returns an empty list when there are no
        /// links and null on error.
        /// </summary>
        public List<string> GetLinkedEquipmentGuidFromVariable(int VariableID)
        {
            List<string> equipmentLinkedCollection = new List<string>();
            SqlDataReader reader = null;

            try
            {
                // A comma-separated FROM with the join condition in WHERE acts as an inner join,
                // so link rows pointing at missing equipment are dropped.
                reader = selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE " +
                                            "FROM dbo.[EQUIPMENT],dbo.[VARIABLEEQUIPMENT] " +
                                            "WHERE " + VariableID.ToString() + "= dbo.[VARIABLEEQUIPMENT].VARIABLE_ID " +
                                            "AND dbo.[VARIABLEEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // References are kept as text; callers resolve them back to IDs with
                        // GetEquipmentID.
                        equipmentLinkedCollection.Add(reader["REFERENCE"].ToString());
                    }
                }
                return equipmentLinkedCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetLinkedEquipmentGuidFromVariable: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Same as GetLinkedEquipmentGuidFromVariable, but follows the ARCHIVEQUIPMENT link table
        /// of one archive.
        /// </summary>
        public List<string> GetLinkedEquipmentGuidFromArchive(int ArchiveID)
        {
            List<string> equipmentLinkedCollection = new List<string>();
            SqlDataReader reader = null;
            try
            {
                // The archive ID is an integer written into the text, joined to EQUIPMENT as an
                // inner join.
                reader = selectDataSet("SELECT  dbo.[EQUIPMENT].REFERENCE " +
                                            "FROM dbo.[EQUIPMENT],dbo.[ARCHIVEQUIPMENT] " +
                                            "WHERE " + ArchiveID.ToString() + "= dbo.[ARCHIVEQUIPMENT].ARCHIV_ID " +
                                            "AND dbo.[ARCHIVEQUIPMENT].EQUIPMENT_ID = dbo.[EQUIPMENT].ID;");

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        equipmentLinkedCollection.Add(reader["REFERENCE"].ToString());
                    }
                }
                return equipmentLinkedCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetLinkedEquipmentGuidFromArchive: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Lists the variable assignments of one archive, joined with VARIABLE to add the
        /// variable's REFERENCE, keyed by the assignment's IMPORT_TAG; rows sharing a tag keep only
        /// the first one read. Empty dictionary when there are none, null on error.
        /// </summary>
        public Dictionary<string, ArchiveVariableEntry> GetArchiveVariableEntries(int ArchiveID)
        {
            Dictionary<string, ArchiveVariableEntry> archiveVariableCollection = new Dictionary<string, ArchiveVariableEntry>();
            SqlDataReader reader = null;

            try
            {

                // The inner join drops assignments whose variable row no longer exists.
                reader = selectDataSet("SELECT  dbo.[VARIABLEARCHIV].ARCHIV_ID," +
                                                    "dbo.[VARIABLEARCHIV].VARIABLE_ID," +
                                                    "dbo.[VARIABLEARCHIV].COMPRESSION," +
                                                    "dbo.[VARIABLEARCHIV].IMPORT_TAG," +
                                                    "dbo.[VARIABLE].REFERENCE " +
                                                    "FROM dbo.[VARIABLEARCHIV],dbo.[VARIABLE] " +
                                                    "WHERE " + ArchiveID.ToString() + "= dbo.[VARIABLEARCHIV].ARCHIV_ID " +
                                                    "AND dbo.[VARIABLEARCHIV].VARIABLE_ID = dbo.[VARIABLE].ID;");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ArchiveVariableEntry archiveVariable = new ArchiveVariableEntry();
                        archiveVariable.Archive_ID = (int)reader["ARCHIV_ID"];
                        archiveVariable.Variable_ID = (int)reader["VARIABLE_ID"];
                        // COMPRESSION must be a non-NULL SQL int; it is stored in the property
                        // named Commpression.
                        archiveVariable.Commpression = (int)reader["COMPRESSION"];
                        archiveVariable.Import_Tag = reader["IMPORT_TAG"].ToString();
                        archiveVariable.Reference = reader["REFERENCE"].ToString();
                        // The same tag later serves InsertVariableArchivTable as the key that
                        // prevents a second identical assignment.
                        if (!archiveVariableCollection.ContainsKey(archiveVariable.Import_Tag))
                        {
                            archiveVariableCollection.Add(archiveVariable.Import_Tag, archiveVariable);
                        }
                    }
                }
                return archiveVariableCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetArchiveVariableEntries: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Returns the shifts of one project keyed by the SHIFT text alone, so when two equipment
        /// rows in the same project carry the same shift name, only the first row read is kept.
        /// Empty dictionary when there are none, null on error.
        /// </summary>
        public Dictionary<string, EquipmentShiftEntry> GetEquipmentShiftEntries(int ProjectID)
        {
            Dictionary<string, EquipmentShiftEntry> equipmentShiftCollection = new Dictionary<string, EquipmentShiftEntry>();
            SqlDataReader reader = null;

            try
            {
                // The project ID is an integer appended to the statement text.
                reader = selectDataSet("SELECT *" +
                                  "FROM dbo.[EQUIPMENTSHIFT] " +
                                  "WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID =" + ProjectID + ";");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        EquipmentShiftEntry equipmentShift = new EquipmentShiftEntry();
                        equipmentShift.Project_ID = (int)reader["PROJECT_ID"];
                        equipmentShift.Equipment_ID = (int)reader["EQUIPMENT_ID"];
                        equipmentShift.Shift = reader["SHIFT"].ToString();
                        equipmentShift.Import_Tag = reader["IMPORT_TAG"].ToString();
                        // Keying by shift name means Equipment_ID of later rows with that name is
                        // not kept.
                        if (!equipmentShiftCollection.ContainsKey(equipmentShift.Shift))
                        {
                            equipmentShiftCollection.Add(equipmentShift.Shift, equipmentShift);
                        }
                    }
                }
                return equipmentShiftCollection;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentShiftEntries SQL: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Resolves a variable import tag and an equipment GUID to database IDs, writing them into
        /// the ref arguments after first resetting both to 0. The return value reports only the
        /// equipment lookup: true when the equipment exists, even if the variable tag was not found
        /// and VariableID stays 0; false when the equipment is missing or a query fails.
        /// </summary>
        internal bool GetEquipmentIDandVariableID(ref int EquipmentID, ref int VariableID, string EquipmentGuid, string VariableImportTag)
        {
            SqlDataReader reader = null;
            bool hasEquipmentID = true;
            try
            {
                // Resetting first means a caller never sees IDs left over from an earlier call,
                // including on the false paths.
                EquipmentID = 0;
                VariableID = 0;

                reader = selectDataSet("SELECT *" +
                              "FROM dbo.[VARIABLE] " +
                              "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                              createParameter("@IMPORT_TAG", VariableImportTag));
                // Only the first matching row is read; the IMPORT_TAG is assumed to identify one
                // variable.
                if (reader.HasRows)
                {
                    reader.Read();
                    VariableID = (int)reader["ID"];
                }

                reader = selectDataSet("SELECT *" +
                                         "FROM dbo.[EQUIPMENT] " +
                                         "WHERE [REFERENCE] = @REFERENCE;",
                                         createParameter("@REFERENCE", EquipmentGuid.ToString()));

                // The equipment lookup goes by REFERENCE, which holds the GUID text.
                if (reader.HasRows)
                {
                    reader.Read();
                    EquipmentID = (int)reader["ID"];
                }
                else
                {
                    hasEquipmentID = false;
                }

                // The variable result does not influence this value; callers must check VariableID
                // for 0 themselves.
                return hasEquipmentID;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentIDandVariableID: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Looks up an equipment row by REFERENCE and writes its ID; returns false with EquipmentID
        /// 0 both when no row matches and when the query fails, so callers cannot tell those two
        /// cases apart.
        /// </summary>
        internal bool GetEquipmentID(ref int EquipmentID, string EquipmentGuid)
        {
            SqlDataReader reader = null;
            bool hasEquipmentID = true;
            try
            {
                EquipmentID = 0;

                reader = selectDataSet("SELECT *" +
                                         "FROM dbo.[EQUIPMENT] " +
                                         "WHERE [REFERENCE] = @REFERENCE;",
                                         createParameter("@REFERENCE", EquipmentGuid.ToString()));

                if (reader.HasRows)
                {
                    reader.Read();
                    EquipmentID = (int)reader["ID"];
                }
                else
                {
                    hasEquipmentID = false;
                }

                // UpdateEquipment and UpdateVariable use true as the sign that the GUID is known
                // in the database.
                return hasEquipmentID;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentID: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Same as GetEquipmentIDandVariableID, but resolves an archive import tag instead of a
        /// variable; the return value again reflects only the equipment lookup, and ArchiveID stays
        /// 0 when the tag is unknown.
        /// </summary>
        internal bool GetEquipmentIDandArchiveID(ref int EquipmentID, ref int ArchiveID, string EquipmentGuid, string ArchiveImportTag)
        {
            SqlDataReader reader = null;
            bool hasEquipmentID = true;
            try
            {
                EquipmentID = 0;
                ArchiveID = 0;


                reader = selectDataSet("SELECT *" +
                              "FROM dbo.[ARCHIV] " +
                              "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                              createParameter("@IMPORT_TAG", ArchiveImportTag));
                if (reader.HasRows)
                {
                    reader.Read();
                    ArchiveID = (int)reader["ID"];
                }

                reader = selectDataSet("SELECT *" +
                                         "FROM dbo.[EQUIPMENT] " +
                                         "WHERE [REFERENCE] = @REFERENCE;",
                                         createParameter("@REFERENCE", EquipmentGuid.ToString()));

                if (reader.HasRows)
                {
                    reader.Read();
                    EquipmentID = (int)reader["ID"];
                }
                else
                {
                    hasEquipmentID = false;
                }

                // UpdateArchive additionally checks ArchiveID for 0 before it writes a link.
                return hasEquipmentID;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipmentIDandArchiveID: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Returns the EQUIPMENT_ID values linked to the variable with this import tag, as strings,
        /// so UpdateVariable can remove entries with EquipmentID.ToString() and delete whatever
        /// remains. It returns null both when the tag is unknown and on error, and an empty list
        /// when the variable exists but has no links.
        /// </summary>
        internal List<string> GetEquipemntIDToLinkedVariables(string VariableImportTag)
        {
            SqlDataReader reader = null;
            List<string> EquipmentID = new List<string>();
            try
            {
                int VariableID = 0;
                reader = selectDataSet("SELECT *" +
                                        "FROM dbo.[VARIABLE] " +
                                        "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                        createParameter("@IMPORT_TAG", VariableImportTag));
                // Only the first variable row with this tag is used.
                if (reader.HasRows)
                {
                    reader.Read();
                    VariableID = (int)reader["ID"];

                    reader = selectDataSet("SELECT [EQUIPMENT_ID] " +
                                        "FROM dbo.[VARIABLEEQUIPMENT] " +
                                        "WHERE [VARIABLE_ID] = '" + VariableID + "';");
                    while (reader.Read())
                    {
                        EquipmentID.Add(reader["EQUIPMENT_ID"].ToString());
                    }
                    return EquipmentID;
                }
                // Null here means the variable was not found, unlike the empty list for a variable
                // without links.
                return null;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipemntIDToLinkedVariables: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Same as GetEquipemntIDToLinkedVariables for archives: equipment IDs as strings, null
        /// when the archive tag is unknown or on error, used by UpdateArchive to find links that
        /// are no longer wanted.
        /// </summary>
        internal List<string> GetEquipemntIDToLinkedArchive(string ArchiveImportTag)
        {
            SqlDataReader reader = null;
            List<string> EquipmentID = new List<string>();
            try
            {
                int ArchiveID = 0;
                reader = selectDataSet("SELECT *" +
                                        "FROM dbo.[ARCHIV] " +
                                        "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                        createParameter("@IMPORT_TAG", ArchiveImportTag));
                if (reader.HasRows)
                {
                    reader.Read();
                    ArchiveID = (int)reader["ID"];

                    reader = selectDataSet("SELECT [EQUIPMENT_ID] " +
                                        "FROM dbo.[ARCHIVEQUIPMENT] " +
                                        "WHERE [ARCHIV_ID] = '" + ArchiveID + "';");
                    while (reader.Read())
                    {
                        EquipmentID.Add(reader["EQUIPMENT_ID"].ToString());
                    }
                    return EquipmentID;
                }
                return null;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetEquipemntIDToLinkedArchive: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Resolves both tags and writes the found IDs into ArchiveVariable, returning 0 when both
        /// exist, 1 when only the variable is missing, 2 when the archive is missing whether or not
        /// the variable was found, and -1 on an exception. Example: both tags unknown first sets
        /// the code to 1 and then overwrites it with 2, so the caller sees 2. A tag that is not
        /// found leaves the matching ID property unchanged.
        /// </summary>
        internal int GetArchiveIDandVariableID(string VariableImportTag, string ArchiveImportTag, ArchiveVariableEntry ArchiveVariable)
        {
            SqlDataReader reader = null;
            try
            {
                int erro = 0;
                reader = selectDataSet("SELECT *" +
                             "FROM dbo.[VARIABLE] " +
                             "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                             createParameter("@IMPORT_TAG", VariableImportTag));
                // The null check covers a failed selectDataSet, which returns null, so a failed
                // variable query is reported as code 1 instead of -1.
                if (reader != null && reader.HasRows)
                {
                    reader.Read();
                    ArchiveVariable.Variable_ID = (int)reader["ID"];
                }
                else
                {
                    // Code 1 survives only if the archive lookup below succeeds.
                    erro = 1; //no VariableID
                }

                reader = selectDataSet("SELECT *" +
                         "FROM dbo.[ARCHIV] " +
                         "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                         createParameter("@IMPORT_TAG", ArchiveImportTag));
                if (reader != null && reader.HasRows)
                {
                    reader.Read();
                    ArchiveVariable.Archive_ID = (int)reader["ID"];
                }
                else
                {
                    // Overwrites a 1 set above, so 2 wins when both lookups fail.
                    erro = 2; //no ArchiveID
                }

                return erro;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetArchiveIDandVariableID: " + ex.Message + " " + ex.Source);
                return -1; //Sql Error
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Returns the ID of the project whose IMPORT_TAG equals the given GUID text, or 0 both
        /// when none exists and when the query fails.
        /// </summary>
        internal int GetProjectID(string ProjectGuid)
        {
            SqlDataReader reader = null;
            int project_id = 0;
            try
            {

                reader = selectDataSet("SELECT *" +
                                          "FROM dbo.[PROJECT] " +
                                          "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                          createParameter("@IMPORT_TAG", ProjectGuid));
                if (reader.HasRows)
                {
                    reader.Read();
                    project_id = (int)reader["ID"];
                }
                // Callers must treat 0 as not found; it is also the initial value returned from
                // the catch.
                return project_id;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetProjectID: " + ex.Message + " " + ex.Source);
                return project_id;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Finds an object by diagram ID and the hash stored in its IMPORT_TAG and returns its ID,
        /// -2 when no row matches and 0 on an exception; InsertSankeyVariables stores whatever
        /// comes back as the object ID.
        /// </summary>
        internal int GetSankeyObjectID(int pSankeyDiagramID, int pSankeyObjectHash)
        {
            SqlDataReader reader = null;
            try
            {
                // Both values are integers written into the statement text; the hash is compared
                // as a quoted literal.
                reader = selectDataSet("SELECT *" +
                                         "FROM dbo.[SANKEY_OBJECT] " +
                                         "WHERE [DIAGRAM_ID] = " + pSankeyDiagramID + " AND IMPORT_TAG = '" + pSankeyObjectHash + "';");
                // A null reader from a failed query makes HasRows throw, so that case returns 0,
                // not -2.
                if (!reader.HasRows)
                {
                    return -2;
                }
                reader.Read();

                return Convert.ToInt32(reader["ID"]);
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                // 0 is the error value here, while -2 means the object does not exist.
                return 0;
            }
        }

        /// <summary>
        /// Returns one string per VARIABLEARCHIV row of the archive in the form
        /// 'VARIABLE_ID;COMPRESSION;IMPORT_TAG'; for example a row with variable 12, compression 0
        /// and tag T gives '12;0;T'. The archive ID arrives as text and is sent as a string
        /// parameter. Empty list when there are no rows, null on error.
        /// </summary>
        internal List<string> GetVariableLinkedToArchive(string Archive_ID)
        {
            List<string> varInfoLinkedToArchiv = new List<string>();
            SqlDataReader reader = null;
            try
            {
                reader = selectDataSet("SELECT *" +
                                          "FROM dbo.[VARIABLEARCHIV] " +
                                          "WHERE [ARCHIV_ID] = @ARCHIV_ID;",
                                          createParameter("@ARCHIV_ID", Archive_ID));
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        string varinfo = String.Empty;
                        varinfo = reader["VARIABLE_ID"].ToString();
                        // Semicolons separate the fields, so a caller splitting on ';' gets the
                        // ID, compression and tag in that order.
                        varinfo = varinfo + ";" + reader["COMPRESSION"].ToString();
                        varinfo = varinfo + ";" + reader["IMPORT_TAG"].ToString();
                        varInfoLinkedToArchiv.Add(varinfo);
                    }
                }
                return varInfoLinkedToArchiv;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR GetVariableLinkedToArchive: " + ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }


        /// <summary>
        /// Appends the variable's rows from VARIABLEMEANING to FollowMeanings and from WATERFALL to
        /// Waterfalls without clearing the lists first, so they have to start empty to mirror the
        /// database. Errors are printed and swallowed, leaving whatever was added so far.
        /// </summary>
        private void getMeandingsAndWaterfallEntries(ref VariableEntry variable)
        {
            SqlDataReader reader = null;

            try
            {
                reader = selectDataSet("SELECT dbo.[VARIABLEMEANING].MEANING " +
                                            "FROM dbo.[VARIABLEMEANING] " +
                                            "WHERE dbo.[VARIABLEMEANING].VARIABLE_ID = " + variable.ID.ToString() + ";");
                // Unlike most readers here, a failed query returning null is tolerated and simply
                // adds nothing.
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        // Meanings come in server order; the first meaning is stored separately in
                        // the MEANING column of VARIABLE as FirstMeaning.
                        variable.FollowMeanings.Add(reader["MEANING"].ToString());
                    }
                }

                reader = selectDataSet("SELECT *" +
                                        "FROM dbo.[WATERFALL] " +
                                        "WHERE dbo.[WATERFALL].VARIABLE_ID = " + variable.ID.ToString() + ";");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        // ROW and COLUMN go through Convert.ToInt32 and the colors through
                        // Convert.ToByte, so any integer column widths are accepted.
                        Waterfall wf = new Waterfall();
                        wf.Name = reader["WF_MODEL_NAME"].ToString();
                        wf.Row = Convert.ToInt32(reader["ROW"]);
                        wf.Column = Convert.ToInt32(reader["COLUMN"]);
                        wf.Color_R = Convert.ToByte(reader["COLOR_R"]);
                        wf.Color_G = Convert.ToByte(reader["COLOR_G"]);
                        wf.Color_B = Convert.ToByte(reader["COLOR_B"]);
                        variable.Waterfalls.Add(wf);
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.Print("ERROR getMeandingsAndWaterfallEntries: " + ex.Message + " " + ex.Source);
            }

            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads the objects of one diagram keyed by the integer hash stored in IMPORT_TAG, so that
        /// tag must hold numeric text; a non-numeric or duplicate hash throws and the method
        /// returns null. The database ID is kept alongside because SANKEY_VARIABLE rows refer to
        /// objects by ID.
        /// </summary>
        private Dictionary<int, SankeyObject> getSankeyObjects(int pSankeyDiagramID)
        {
            Dictionary<int, SankeyObject> sankeyObjects = new Dictionary<int, SankeyObject>();
            SqlDataReader reader = null;
            try
            {
                reader = selectDataSet("SELECT * FROM dbo.[SANKEY_OBJECT] WHERE DIAGRAM_ID = " + pSankeyDiagramID + ";");
                while (reader.Read())
                {
                    SankeyObject sankeyObject = new SankeyObject();
                    // The hash is the key that InsertSankeyObject writes into IMPORT_TAG and that
                    // GetSankeyObjectID and UpdateSankeyObject use to find the row again.
                    sankeyObject.SankeyHash = Convert.ToInt32(reader["IMPORT_TAG"]);
                    sankeyObject.ID = Convert.ToInt32(reader["ID"]);
                    // The reader's indexer first looks for an exact column name and then falls
                    // back to a case-insensitive match, so 'Name' finds the NAME column.
                    sankeyObject.Name = reader["Name"].ToString();
                    sankeyObject.DBDiagrammID = Convert.ToInt32(reader["DIAGRAM_ID"]);
                    sankeyObject.ColorR = Convert.ToByte(reader["COLOR_R"]);
                    sankeyObject.ColorG = Convert.ToByte(reader["COLOR_G"]);
                    sankeyObject.ColorB = Convert.ToByte(reader["COLOR_B"]);
                    sankeyObject.HorizontalIndex = Convert.ToInt32(reader["HORIZONTAL_INDEX"]);
                    sankeyObject.VerticalIndex = Convert.ToInt32(reader["VERTICAL_INDEX"]);
                    sankeyObject.IsStartElement = Convert.ToBoolean(reader["IS_START_ELEMENT"]);
                    sankeyObject.IsEndElement = Convert.ToBoolean(reader["IS_END_ELEMENT"]);
                    // Dictionary.Add throws on a repeated hash within one diagram, ending the
                    // whole load with null.
                    sankeyObjects.Add(sankeyObject.SankeyHash, sankeyObject);
                }
                return sankeyObjects;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " +  ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Loads the flows of one diagram, which are the SANKEY_VARIABLE rows whose IMPORT_TAG
        /// holds the diagram ID as text, resolves their source and destination to the loaded
        /// objects and recovers the archive short name and variable number from the matching
        /// VARIABLEARCHIV import tag.
        /// </summary>
        private List<SankeyVariable> getSankeyVariables(int pSankeyDiagramID, Dictionary<int, SankeyObject> pSankeyObjects)
        {
            List<SankeyVariable> sankeyVariables = new List<SankeyVariable>();
            SqlDataReader reader = null;
            try
            {
                // The diagram ID is compared as a quoted literal against IMPORT_TAG, the column
                // InsertSankeyVariables fills with that ID.
                reader = selectDataSet("SELECT * FROM dbo.[SANKEY_VARIABLE] WHERE IMPORT_TAG = '" + pSankeyDiagramID + "';");
                while (reader.Read())
                {
                    SankeyVariable sankeyVariable = new SankeyVariable();
                    // FirstOrDefault on the dictionary returns a default pair when no object has
                    // that ID, so SourceObject or DestinationOject becomes null instead of
                    // throwing.
                    sankeyVariable.SourceObject = pSankeyObjects.FirstOrDefault(s => s.Value.ID == Convert.ToInt32(reader["SOURCE_OBJECT_ID"])).Value;
                    sankeyVariable.DestinationOject = pSankeyObjects.FirstOrDefault(s => s.Value.ID == Convert.ToInt32(reader["DESTINATION_OBJECT_ID"])).Value;
                    sankeyVariable.VariableDatabaseID = Convert.ToInt32(reader["VARIABLE_ID"]);
                    sankeyVariable.ArchiveDatabaseID = Convert.ToInt32(reader["ARCHIV_ID"]);
                    sankeyVariable.Compression = Convert.ToInt32(reader["COMPRESSION"]);
                    // Import_Tag records the diagram ID, the same value InsertSankeyVariables
                    // writes into the IMPORT_TAG column.
                    sankeyVariable.Import_Tag = pSankeyDiagramID.ToString();

                    // A second reader is opened inside the loop with its own connection;
                    // closeAndDispose at the end of the iteration closes it together with the
                    // connection the shared field now holds, while the outer reader keeps reading
                    // on its own connection object.
                    SqlDataReader ArchiveInfo = selectDataSet("SELECT dbo.[VARIABLEARCHIV].IMPORT_TAG " +
                                                               "FROM dbo.[VARIABLEARCHIV] " +
                                                               "WHERE [ARCHIV_ID]=" + sankeyVariable.ArchiveDatabaseID + " " +
                                                               "AND VARIABLE_ID = " + sankeyVariable.VariableDatabaseID + " " +
                                                               "AND  COMPRESSION= " + sankeyVariable.Compression + ";");
                    // If no VARIABLEARCHIV row matches, Read returns false and the column access
                    // below throws, which makes the whole method return null.
                    ArchiveInfo.Read();

                    string Import_Tag = ArchiveInfo["Import_Tag"].ToString();
                    if (!String.IsNullOrEmpty(Import_Tag))
                    {
                        // The tag is split on underscores and read as project part, archive short
                        // name, variable number and compression, the same form
                        // valitdateSankeyVariables rebuilds. Example: a tag 'P_AB_17_0' gives
                        // Archiv 'AB' and VariableID 17.
                        string[] strings = Import_Tag.Split('_');
                        sankeyVariable.Archiv = strings[1];
                        sankeyVariable.VariableID = Convert.ToInt32(strings[2]);
                    }
                    sankeyVariables.Add(sankeyVariable);
                    // Releases the inner reader before the next flow is read.
                    closeAndDispose(ArchiveInfo);
                }
                return sankeyVariables;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " +  ex.Message + " " + ex.Source);
                return null;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }


        #endregion

        #region Insert

        /// <summary>
        /// Inserts one event class with every field as a parameter and returns true on success.
        /// executeNonQueryCommand reports a failed and rolled-back statement as -1, and that value
        /// is turned into an exception here so the single catch returns false; the other Insert
        /// methods follow the same pattern.
        /// </summary>
        internal bool InsertEventClass(EventClassEntry EventClass)
        {
            try
            {
                SqlCommand commandEventClass = new SqlCommand("INSERT INTO dbo.[EVENTCLASS]" +
                                                                "([REFERENCE]" +
                                                                ",[VISUALNAME]" +
                                                                ",[DESCRIPTION]" +
                                                                ",[COLOR_R]" +
                                                                ",[COLOR_G]" +
                                                                ",[COLOR_B]" +
                                                                ",[SEVERITY]" +
                                                                ",[IMPORT_TAG])" +
                                                                "VALUES (@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@COLOR_R," +
                                                                 "@COLOR_G," +
                                                                 "@COLOR_B," +
                                                                 "@SEVERITY," +
                                                                 "@IMPORT_TAG);");
                commandEventClass.Parameters.AddWithValue("@REFERENCE", EventClass.Reference);
                commandEventClass.Parameters.AddWithValue("@VISUALNAME", EventClass.Visualname);
                commandEventClass.Parameters.AddWithValue("@DESCRIPTION", EventClass.Description);
                commandEventClass.Parameters.AddWithValue("@COLOR_R", EventClass.Color_R);
                commandEventClass.Parameters.AddWithValue("@COLOR_G", EventClass.Color_G);
                commandEventClass.Parameters.AddWithValue("@COLOR_B", EventClass.Color_B);
                commandEventClass.Parameters.AddWithValue("@SEVERITY", EventClass.Severity);
                commandEventClass.Parameters.AddWithValue("@IMPORT_TAG", EventClass.Import_Tag);


                int result = executeNonQueryCommand(commandEventClass);
                // A successful insert returns 1, the number of rows written.
                if (result == -1) { throw new Exception(" no insert possible"); }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertEventClass: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one event group with the same fields as an event class, minus the severity; true
        /// on success, false on failure.
        /// </summary>
        internal bool InsertEventGroup(EventGroupEntry EventGroup)
        {
            try
            {
                SqlCommand commandEventGroupk = new SqlCommand("INSERT INTO dbo.[EVENTGROUP]" +
                                                                "([REFERENCE]" +
                                                                ",[VISUALNAME]" +
                                                                ",[DESCRIPTION]" +
                                                                ",[COLOR_R]" +
                                                                ",[COLOR_G]" +
                                                                ",[COLOR_B]" +
                                                                ",[IMPORT_TAG])" +
                                                                "VALUES (@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@COLOR_R," +
                                                                 "@COLOR_G," +
                                                                 "@COLOR_B," +
                                                                 "@IMPORT_TAG);");
                commandEventGroupk.Parameters.AddWithValue("@REFERENCE", EventGroup.Reference);
                commandEventGroupk.Parameters.AddWithValue("@VISUALNAME", EventGroup.Visualname);
                commandEventGroupk.Parameters.AddWithValue("@DESCRIPTION", EventGroup.Description);
                commandEventGroupk.Parameters.AddWithValue("@COLOR_R", EventGroup.Color_R);
                commandEventGroupk.Parameters.AddWithValue("@COLOR_G", EventGroup.Color_G);
                commandEventGroupk.Parameters.AddWithValue("@COLOR_B", EventGroup.Color_B);
                commandEventGroupk.Parameters.AddWithValue("@IMPORT_TAG", EventGroup.Import_Tag);


                int result = executeNonQueryCommand(commandEventGroupk);
                if (result == -1) { throw new Exception(" no insert possible"); }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertEventGroup: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one user; unlike the loader it does not write an ID, so the database assigns
        /// one, and Name is not stored separately because it mirrors the reference.
        /// </summary>
        internal bool InsertUser(UserEntry User)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[USER]" +
                                                                "([REFERENCE]" +
                                                                ",[VISUALNAME]" +
                                                                ",[DESCRIPTION]" +
                                                                ",[ROLES]" +
                                                                ",[RIGHTS]" +
                                                                ",[IMPORT_TAG]) " +
                                                                "VALUES (@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@ROLES," +
                                                                 "@RIGHTS," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", User.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", User.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", User.Description);
                command.Parameters.AddWithValue("@ROLES", User.Roles);
                command.Parameters.AddWithValue("@RIGHTS", User.Rights);
                command.Parameters.AddWithValue("@IMPORT_TAG", User.Import_Tag);

                int result = executeNonQueryCommand(command);
                if (result == -1) { throw new Exception(" no insert possible"); }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertUser: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one equipment row; parent and model IDs of 0 are written as NULL, mirroring
        /// GetEquipmentEntries, which reads NULL as 0. Parent IDs must already be resolved by the
        /// caller; UpdateEquipmentParentAndModelID can set them afterwards from the GUIDs.
        /// </summary>
        internal bool InsertEquipment(EquipmentEntry Equipment)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EQUIPMENT]" +
                                                                "([REFERENCE]" +
                                                                 ",[VISUALNAME]" +
                                                                 ",[DESCRIPTION]" +
                                                                 ",[NESTINGLEVEL]" +
                                                                 ",[PARENT_ID]" +
                                                                 ",[MODEL_ID]" +
                                                                 ",[IMPORT_TAG])" +
                                                                "VALUES (@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@NESTINGLEVEL," +
                                                                 "@PARENT_ID," +
                                                                 "@MODEL_ID," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Equipment.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                command.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                // The cast to object gives both branches of the conditional a common type so
                // DBNull.Value and the int can be mixed.
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == 0 ? DBNull.Value : (object)Equipment.ParentId);
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);
                command.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);


                int result = executeNonQueryCommand(command);
                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertEquipment: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one project row; its shifts are written separately through InsertEquipmentShift,
        /// which looks the project up again by import tag.
        /// </summary>
        internal bool InsertProject(ProjectEntry Project)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[PROJECT]" +
                                                                "([REFERENCE]" +
                                                                ",[VISUALNAME]" +
                                                                ",[DESCRIPTION]" +
                                                                ",[SERVER]" +
                                                                ",[STANDBY]" +
                                                                ",[IMPORT_TAG])" +
                                                                "VALUES (@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@SERVER," +
                                                                 "@STANDBY," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@REFERENCE", Project.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Project.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Project.Description);
                command.Parameters.AddWithValue("@SERVER", Project.Server);
                command.Parameters.AddWithValue("@STANDBY", Project.Standby);
                command.Parameters.AddWithValue("@IMPORT_TAG", Project.Import_Tag);


                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertProject: " + ex.Message + " " + ex.Source);

                return false;
            }
        }

        /// <summary>
        /// Inserts a variable and then its dependent rows: follow-up meanings, waterfall rows and,
        /// when IsRemaLinked is set, its state names. The dependents need the new database ID,
        /// which is read back by import tag after the insert; they are written only when the main
        /// insert did not return -1, and their own results are not checked.
        /// </summary>
        internal bool InsertVariable(VariableEntry Variable)
        {
            SqlCommand command;

            try
            {
                // Changes the caller's entry: when the visual name is flagged as a duplicate, the
                // reference is stored as the visual name instead, and the entry keeps that value
                // after the call.
                if (Variable.IsVisualnameDouble)
                {
                    Variable.Visualname = Variable.Reference;
                }

                command = new SqlCommand("INSERT INTO dbo.[VARIABLE]" +
                                                "([PROJECT_ID]" +
                                                 ",[REFERENCE]" +
                                                 ",[VISUALNAME]" +
                                                 ",[DESCRIPTION]" +
                                                 ",[DATATYPE]" +
                                                 ",[MEANING]" +
                                                 ",[RANGE_MIN]" +
                                                 ",[RANGE_MAX]" +
                                                 ",[UNIT]" +
                                                 ",[DECIMALS]" +
                                                 ",[HYSTERESIS_NEG]" +
                                                 ",[HYSTERESIS_POS]" +
                                                 ",[LIMIT1_MIN]" +
                                                 ",[LIMIT1_MAX]" +
                                                 ",[LIMIT2_MIN]" +
                                                 ",[LIMIT2_MAX]" +
                                                 ",[LIMIT3_MIN]" +
                                                 ",[LIMIT3_MAX]" +
                                                 ",[LIMIT4_MIN]" +
                                                 ",[LIMIT4_MAX]" +
                                                 ",[IMPORT_TAG])" +
                                               "VALUES (@PROJECT_ID," +
                                                 "@REFERENCE," +
                                                 "@VISUALNAME," +
                                                 "@DESCRIPTION," +
                                                 "@DATATYPE," +
                                                 "@MEANING," +
                                                 "@RANGE_MIN," +
                                                 "@RANGE_MAX," +
                                                 "@UNIT," +
                                                 "@DECIMALS," +
                                                 "@HYSTERESIS_NEG," +
                                                 "@HYSTERESIS_POS," +
                                                 "@LIMIT1_MIN," +
                                                 "@LIMIT1_MAX," +
                                                 "@LIMIT2_MIN," +
                                                 "@LIMIT2_MAX," +
                                                 "@LIMIT3_MIN," +
                                                 "@LIMIT3_MAX," +
                                                 "@LIMIT4_MIN," +
                                                 "@LIMIT4_MAX," +
                                                 "@IMPORT_TAG);");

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
                command.Parameters.AddWithValue("@LIMIT1_MIN", Variable.Limit[0, 0]);
                command.Parameters.AddWithValue("@LIMIT1_MAX", Variable.Limit[0, 1]);
                command.Parameters.AddWithValue("@LIMIT2_MIN", Variable.Limit[1, 0]);
                command.Parameters.AddWithValue("@LIMIT2_MAX", Variable.Limit[1, 1]);
                command.Parameters.AddWithValue("@LIMIT3_MIN", Variable.Limit[2, 0]);
                command.Parameters.AddWithValue("@LIMIT3_MAX", Variable.Limit[2, 1]);
                command.Parameters.AddWithValue("@LIMIT4_MIN", Variable.Limit[3, 0]);
                command.Parameters.AddWithValue("@LIMIT4_MAX", Variable.Limit[3, 1]);
                command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                int result = executeNonQueryCommand(command);

                int variableID = 0;
                SqlDataReader dr;
                // The lookup rebuilds the tag as ProjectGuid + '_' + PvID rather than using
                // Import_Tag, so both have to describe the same row; if nothing matches,
                // variableID stays 0 and the dependent rows are written with VARIABLE_ID 0.
                dr = selectDataSet("SELECT *" +
                                    "FROM dbo.[VARIABLE] " +
                                    "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                    createParameter("@IMPORT_TAG", Variable.ProjectGuid + "_" + Variable.PvID));
                if (dr.HasRows)
                {
                    dr.Read();
                    variableID = (int)dr["ID"];
                }

                // result is the row count of the insert, or -1 when it failed; only a failed
                // insert skips the dependents.
                if (result != -1 && Variable.FollowMeanings.Count > 0)
                {
                    foreach (string follow in Variable.FollowMeanings)
                    {
                        command = new SqlCommand("INSERT INTO dbo.[VARIABLEMEANING]" +
                                                    "([VARIABLE_ID]" +
                                                    ",[MEANING]" +
                                                    ",[IMPORT_TAG]) " +
                                                    "VALUES (@VARIABLE_ID," +
                                                    "@MEANING," +
                                                    "@IMPORT_TAG);");
                        // Every meaning row carries the variable's import tag, which is how they
                        // relate to the variable besides the ID.
                        command.Parameters.AddWithValue("@VARIABLE_ID", variableID);
                        command.Parameters.AddWithValue("@MEANING", follow);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        executeNonQueryCommand(command);
                    }
                }


                if (result != -1 && Variable.Waterfalls.Count > 0)
                {
                    foreach (Waterfall waterfall in Variable.Waterfalls)
                    {
                        command = new SqlCommand("INSERT INTO dbo.[WATERFALL]" +
                                                    "([VARIABLE_ID]" +
                                                    ",[WF_MODEL_NAME]" +
                                                    ",[ROW]" +
                                                    ",[COLUMN]" +
                                                    ",[COLOR_R]" +
                                                    ",[COLOR_G]" +
                                                    ",[COLOR_B]" +
                                                    ",[IMPORT_TAG]) " +
                                                    "VALUES (@VARIABLE_ID," +
                                                    "@WF_MODEL_NAME," +
                                                    "@ROW," +
                                                    "@COLUMN," +
                                                    "@COLOR_R," +
                                                    "@COLOR_G," +
                                                    "@COLOR_B," +
                                                    "@IMPORT_TAG);");
                        command.Parameters.AddWithValue("@VARIABLE_ID", variableID);
                        command.Parameters.AddWithValue("@WF_MODEL_NAME", waterfall.Name);
                        command.Parameters.AddWithValue("@ROW", waterfall.Row);
                        command.Parameters.AddWithValue("@COLUMN", waterfall.Column);
                        command.Parameters.AddWithValue("@COLOR_R", waterfall.Color_R);
                        command.Parameters.AddWithValue("@COLOR_G", waterfall.Color_G);
                        command.Parameters.AddWithValue("@COLOR_B", waterfall.Color_B);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        executeNonQueryCommand(command);
                    }
                }


                // State names are inserted only for variables flagged IsRemaLinked; other
                // variables get none here.
                if (result != -1 && Variable.IsRemaLinked)
                {
                    //set Correct VariableID
                    foreach (StateNameEntry stateNameEntry in Variable.StateNameCollection.Values)
                    {
                        // Each state name receives the new database ID before insertion, which
                        // overwrites VariableID on the entries in the caller's collection.
                        stateNameEntry.VariableID = variableID;
                        InsertStateName(stateNameEntry);
                    }
                }
                // The failure check comes last, so a failed insert still ran the ID lookup but
                // skipped every dependent insert before false is returned.
                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception e)
            {
                Debug.Print("ERROR InsertVariable: " + e.Message + " " + e.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one archive row. PARENT_ID is always written as NULL here; UpdateParentArchiveID
        /// sets it afterwards by looking the parent up by import tag, which lets a child be written
        /// before its parent exists.
        /// </summary>
        internal bool InsertArchive(ArchiveEntry Archive)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[ARCHIV]" +
                                                                "([PROJECT_ID]" +
                                                                 ",[REFERENCE]" +
                                                                 ",[VISUALNAME]" +
                                                                 ",[DESCRIPTION]" +
                                                                 ",[CYCLETIME]" +
                                                                 ",[LOTARCHIV]" +
                                                                 ",[PARENT_ID]" +
                                                                 ",[IMPORT_TAG])" +
                                                                "VALUES (@PROJECT_ID," +
                                                                 "@REFERENCE," +
                                                                 "@VISUALNAME," +
                                                                 "@DESCRIPTION," +
                                                                 "@CYCLETIME," +
                                                                 "@LOTARCHIV," +
                                                                 "@PARENT_ID," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                command.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                command.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);
                command.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                // The entry's Parent_ID is not used on insert, whatever it holds.
                command.Parameters.AddWithValue("@PARENT_ID", DBNull.Value);
                command.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);

                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertArchive: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Inserts one state name row for the variable ID already set on the entry; InsertVariable
        /// and UpdateVariable set that ID just before calling.
        /// </summary>
        internal bool InsertStateName(StateNameEntry StateName)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[STATENAME] " +
                                                                "([VARIABLE_ID]" +
                                                                ",[VALUE]" +
                                                                ",[TEXT]" +
                                                                ",[COLOR_R]" +
                                                                ",[COLOR_G]" +
                                                                ",[COLOR_B]" +
                                                                ",[IMPORT_TAG]) " +
                                                                "VALUES (@VARIABLE_ID," +
                                                                 "@VALUE," +
                                                                 "@TEXT," +
                                                                 "@COLOR_R," +
                                                                 "@COLOR_G," +
                                                                 "@COLOR_B," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@VARIABLE_ID", StateName.VariableID);
                command.Parameters.AddWithValue("@VALUE", StateName.StateValue);
                // TEXT and IMPORT_TAG go through createParameter, so a null text or tag is stored
                // as an empty string, while the other values are added directly.
                command.Parameters.Add(createParameter("@TEXT", StateName.StateText));
                command.Parameters.AddWithValue("@COLOR_R", StateName.ColorR);
                command.Parameters.AddWithValue("@COLOR_G", StateName.ColorG);
                command.Parameters.AddWithValue("@COLOR_B", StateName.ColorB);
                command.Parameters.Add(createParameter("@IMPORT_TAG", StateName.Import_Tag));

                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;

            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertStateName: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Writes one link between an equipment and a variable by their database IDs;
        /// UpdateVariable passes an empty import tag. A duplicate link is not checked here;
        /// UpdateVariable checks for an existing row before calling.
        /// </summary>
        internal bool InsertVariableEquipmentTable(int EquipmentDB_ID, int VariableDB_ID, string Import_Tag)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[VARIABLEEQUIPMENT]" +
                                                                "([EQUIPMENT_ID]" +
                                                                 ",[VARIABLE_ID]" +
                                                                 ",[IMPORT_TAG])" +
                                                                "VALUES (@EQUIPMENT_ID," +
                                                                 "@VARIABLE_ID," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                command.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);

                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertVariableEquipmentTable: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Writes one link between an equipment and an archive by database IDs, the archive
        /// counterpart of InsertVariableArchivTable's sibling for variables; UpdateArchive checks
        /// for an existing row first.
        /// </summary>
        internal bool InsertArchiveEquipmentTable(int EquipmentDB_ID, int ArchiveDB_ID, string Import_Tag)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[ARCHIVEQUIPMENT]" +
                                                                "([EQUIPMENT_ID]" +
                                                                 ",[ARCHIV_ID]" +
                                                                 ",[IMPORT_TAG])" +
                                                                "VALUES (@EQUIPMENT_ID," +
                                                                 "@ARCHIV_ID," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@EQUIPMENT_ID", EquipmentDB_ID);
                command.Parameters.AddWithValue("@ARCHIV_ID", ArchiveDB_ID);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);

                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertArchiveEquipmentTable: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Assigns a variable to an archive with a compression value, keyed by import tag; when a
        /// row with the same tag already exists it reports true without inserting, so calling it
        /// twice for one assignment leaves one row.
        /// </summary>
        internal bool InsertVariableArchivTable(int ArchivDB_ID, int VariableDB_ID, int Compression, string Import_Tag)
        {
            try
            {
                SqlDataReader dr = null;

                // A failed lookup returns null, HasRows then throws and the method returns false
                // without attempting the insert.
                dr = selectDataSet("SELECT *" +
                                    "FROM dbo.[VARIABLEARCHIV] " +
                                    "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                    createParameter("@IMPORT_TAG", Import_Tag));
                if (dr.HasRows)
                {
                    return true;
                }

                // Reached only when the tag is new.
                SqlCommand command = new SqlCommand("INSERT INTO dbo.[VARIABLEARCHIV]" +
                                                                "([ARCHIV_ID]" +
                                                                ",[VARIABLE_ID]" +
                                                                ",[COMPRESSION]" +
                                                                ",[IMPORT_TAG])" +
                                                                "VALUES (@ARCHIV_ID," +
                                                                 "@VARIABLE_ID," +
                                                                 "@COMPRESSION," +
                                                                 "@IMPORT_TAG);");
                command.Parameters.AddWithValue("@ARCHIV_ID", ArchivDB_ID);
                command.Parameters.AddWithValue("@VARIABLE_ID", VariableDB_ID);
                command.Parameters.AddWithValue("@COMPRESSION", Compression);
                command.Parameters.AddWithValue("@IMPORT_TAG", Import_Tag);


                int result = executeNonQueryCommand(command);

                if (result == -1) { throw new Exception(" no insert possible"); }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertVariableArchivTable: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Resolves the shift's project by import tag and its equipment by GUID, writes both IDs
        /// into the entry and inserts the shift. Returns 1 when inserted, -2 when the project is
        /// unknown, -3 when the equipment is unknown, -4 when the same project, equipment and shift
        /// name already exist, and -1 on failure.
        /// </summary>
        internal int InsertEquipmentShift(EquipmentShiftEntry ShiftEntry)
        {
            SqlDataReader reader = null;

            try
            {
                // Convert.ToString turns a null ProjectGuid into an empty string, which is then
                // sent as the tag to look up.
                reader = selectDataSet("SELECT *" +
                                          "FROM dbo.[PROJECT] " +
                                          "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                          createParameter("@IMPORT_TAG", Convert.ToString(ShiftEntry.ProjectGuid)));
                if (reader.HasRows)
                {
                    reader.Read();
                    ShiftEntry.Project_ID = (int)reader["ID"];
                }
                else
                {
                    return -2;
                }
                // Reached only after the project was found, so a missing project always wins over
                // a missing equipment.
                reader = selectDataSet("SELECT *" +
                                         "FROM dbo.[EQUIPMENT] " +
                                         "WHERE [REFERENCE] = @REFERENCE;",
                                         createParameter("@REFERENCE", Convert.ToString(ShiftEntry.PfsGrEqGuid)));

                if (reader.HasRows)
                {
                    reader.Read();
                    ShiftEntry.Equipment_ID = (int)reader["ID"];
                }
                else
                {
                    return -3;
                }

                // The project and equipment IDs come from the lookups above and are integers in
                // the statement text; only the shift name is a parameter.
                reader = selectDataSet("SELECT *" +
                                   "FROM dbo.[EQUIPMENTSHIFT] " +
                                   "WHERE dbo.[EQUIPMENTSHIFT].PROJECT_ID =" + ShiftEntry.Project_ID +
                                   " AND dbo.[EQUIPMENTSHIFT].EQUIPMENT_ID =" + ShiftEntry.Equipment_ID +
                                   " AND dbo.[EQUIPMENTSHIFT].SHIFT = @SHIFT;",
                                   createParameter("@SHIFT", ShiftEntry.Shift));
                // An existing identical row stops here, so repeated exports do not duplicate
                // shifts.
                if (reader.HasRows)
                {
                    return -4;
                }

                SqlCommand commandEquipmentShift = new SqlCommand("INSERT INTO dbo.[EQUIPMENTSHIFT]" +
                                                                "([PROJECT_ID]" +
                                                                 ",[EQUIPMENT_ID]" +
                                                                 ",[SHIFT]" +
                                                                 ",[IMPORT_TAG])" +
                                                                "VALUES (@PROJECT_ID," +
                                                                 "@EQUIPMENT_ID," +
                                                                 "@SHIFT," +
                                                                 "@IMPORT_TAG);");
                commandEquipmentShift.Parameters.AddWithValue("@PROJECT_ID", ShiftEntry.Project_ID);
                commandEquipmentShift.Parameters.AddWithValue("@EQUIPMENT_ID", ShiftEntry.Equipment_ID);
                commandEquipmentShift.Parameters.AddWithValue("@SHIFT", ShiftEntry.Shift);
                commandEquipmentShift.Parameters.AddWithValue("@IMPORT_TAG", ShiftEntry.Import_Tag);

                int result = executeNonQueryCommand(commandEquipmentShift);
                if (result == -1) { throw new Exception(" no insert possible"); }
                return 1;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertEquipmentShift: " + ex.Message + " " + ex.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Appends one EXPORT_HISTORY row with the login name, the local time, the changed project
        /// list and the global project GUID; GetGlobalInformation reads this table on the next run.
        /// </summary>
        internal bool InsertExport_History(string ChangedProjects, string GlobalProGUID)
        {
            try
            {
                // An empty builder.UserID, set by SetConnectionString for integrated security,
                // means the current Windows account name is recorded instead.
                string Username = builder.UserID == string.Empty ? Environment.UserName : builder.UserID;
                DateTime TimeStamp = DateTime.Now;

                SqlCommand command = new SqlCommand("INSERT INTO dbo.[EXPORT_HISTORY]" +
                                                               "([USERNAME]" +
                                                                ",[TIMESTAMP]" +
                                                                ",[CHANGED_PROJECTS]" +
                                                                ",[GLOBAL_PROJECT])" +
                                                               "VALUES (@USERNAME," +
                                                                 "@TIMESTAMP," +
                                                                 "@CHANGED_PROJECTS," +
                                                                 "@GLOBAL_PROJECT);");
                command.Parameters.AddWithValue("@USERNAME", Username);
                command.Parameters.AddWithValue("@TIMESTAMP", TimeStamp);
                command.Parameters.AddWithValue("@CHANGED_PROJECTS", ChangedProjects);
                command.Parameters.AddWithValue("@GLOBAL_PROJECT", GlobalProGUID);

                // The row count is not checked, so true means the command was built and handed
                // over; only an exception while building it gives false.
                executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR InsertEquipmentShift: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Writes a complete Sankey diagram in four steps, returning -3 when a flow cannot be
        /// matched to an archive assignment, -4 when the diagram row cannot be written or its
        /// visual name exists, -5 when an object fails, -6 when a flow fails, 1 on success and -1
        /// on an exception. Validation comes first because it fills the database IDs of every flow
        /// before anything is written.
        /// </summary>
        internal int InsertSankey(SankeyDiagramEntry pSankeyDiagram)
        {
            SqlDataReader reader = null;
            try
            {
                //Veryfiy all sankeylements are correct with the ids from the DB
                if (!valitdateSankeyVariables(ref pSankeyDiagram))
                {
                    return -3;
                }

                // From here on each step commits on its own, so a failure in a later step leaves
                // the diagram row and any objects already inserted in the database.
                int errorcode = InsertSankeyDiagram(ref pSankeyDiagram);
                if (errorcode != 1)
                {
                    return -4;
                }

                // Also stores the new diagram ID in pSankeyDiagram.ID, which InsertSankeyVariables
                // needs.
                errorcode = InsertSankeyObjects(ref pSankeyDiagram);
                if (errorcode != 1)
                {
                    return -5;
                }

                // Runs last because each flow refers to object rows that must already exist.
                errorcode = InsertSankeyVariables(pSankeyDiagram);
                if (errorcode != 1)
                {
                    return -6;
                }

                return 1;
            }
            catch (Exception ex)
            {                 
                Debug.Print("ERROR : " + System.Reflection.MethodBase.GetCurrentMethod().Name + ex.Message + " " + ex.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Inserts the diagram row; returns -2 when a diagram with the same visual name exists, 1
        /// on success and -1 on failure. The visual name is the diagram's identity here:
        /// GetSankeyDiagram keys by it and InsertSankeyObjects reads the new ID back by it.
        /// </summary>
        internal int InsertSankeyDiagram(ref SankeyDiagramEntry pSankeyDiagram)
        {
            SqlDataReader reader = null;
            try
            {
                // A null reader from a failed check makes HasRows throw, giving -1.
                reader = selectDataSet("SELECT *" +
                      "FROM dbo.[SANKEY_DIAGRAM] " +
                      "WHERE [VISUALNAME] = @VISUALNAME;",
                      createParameter("@VISUALNAME", pSankeyDiagram.Visualname.ToString()));
                if (reader.HasRows)
                {
                    return -2;
                }
                SqlCommand InsertCommand = new SqlCommand("INSERT INTO dbo.[SANKEY_DIAGRAM]" +
                                                                "([VISUALNAME]"+
                                                                ",[LOSS_DETECTION_ACTIVE]"+
                                                                ",[LOSS_COLOR_R]"+
                                                                ",[LOSS_COLOR_G]"+
                                                                ",[LOSS_COLOR_B]"+
                                                                ",[UNDEFINED_INPUT_COLOR_R]"+
                                                                ",[UNDEFINED_INPUT_COLOR_G]"+
                                                                ",[UNDEFINED_INPUT_COLOR_B]"+
                                                                ",[RELATIVE_VALUES]"+
                                                                ",[AGGREGATE_FUNCTION])"+
                                                                "VALUES (@VISUALNAME," +
                                                                 "@LOSS_DETECTION_ACTIVE," +
                                                                 "@LOSS_COLOR_R," +
                                                                 "@LOSS_COLOR_G," +
                                                                 "@LOSS_COLOR_B," +
                                                                 "@UNDEFINED_INPUT_COLOR_R," +
                                                                 "@UNDEFINED_INPUT_COLOR_G," +
                                                                 "@UNDEFINED_INPUT_COLOR_B," +
                                                                 "@RELATIVE_VALUES," +
                                                                 "@AGGREGATE_FUNCTION);");
                InsertCommand.Parameters.AddWithValue("@VISUALNAME", pSankeyDiagram.Visualname);
                InsertCommand.Parameters.AddWithValue("@LOSS_DETECTION_ACTIVE", pSankeyDiagram.LossDetectionActive);
                InsertCommand.Parameters.AddWithValue("@LOSS_COLOR_R", pSankeyDiagram.LossColorR);
                InsertCommand.Parameters.AddWithValue("@LOSS_COLOR_G", pSankeyDiagram.LossColorG);
                InsertCommand.Parameters.AddWithValue("@LOSS_COLOR_B", pSankeyDiagram.LossColorB);
                InsertCommand.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_R", pSankeyDiagram.UndefinedInputColorR);
                InsertCommand.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_G", pSankeyDiagram.UndefinedInputColorG);
                InsertCommand.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_B", pSankeyDiagram.UndefinedInputColorB);
                InsertCommand.Parameters.AddWithValue("@RELATIVE_VALUES", pSankeyDiagram.RelativeValues);
                InsertCommand.Parameters.AddWithValue("@AGGREGATE_FUNCTION", pSankeyDiagram.AggregateFunc);
                int result = executeNonQueryCommand(InsertCommand);
                if (result == -1) { throw new Exception(" no insert possible"); }

                return 1;
            }
            catch (Exception e)
            {
                Debug.Print("ERROR : " + System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message + " " + e.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }


        }

        /// <summary>
        /// Reads back the new diagram's ID by visual name, stores it in pSankeyDiagram.ID and
        /// inserts every object under that ID. It returns -2 when the diagram cannot be found, the
        /// code of the first object that fails, 1 when all succeed and -1 on an exception.
        /// </summary>
        internal int InsertSankeyObjects(ref SankeyDiagramEntry pSankeyDiagram)
        {
            SqlDataReader reader = null;
            try
            {
                // Relies on the visual name being unique, which InsertSankeyDiagram checks before
                // writing.
                reader = selectDataSet("SELECT *" +
                       "FROM dbo.[SANKEY_DIAGRAM] " +
                       "WHERE [VISUALNAME] = @VISUALNAME;",
                       createParameter("@VISUALNAME", pSankeyDiagram.Visualname.ToString()));
                if (!reader.HasRows)
                {
                    return -2;
                }
                reader.Read();
                // This is the ID InsertSankeyVariables later uses both for the object lookups and
                // as the flows' IMPORT_TAG.
                pSankeyDiagram.ID = Convert.ToInt32(reader["ID"]);
                // Objects are inserted in dictionary order; each one gets its generated ID inside
                // InsertSankeyObject.
                foreach(KeyValuePair<int, SankeyObject> pair in pSankeyDiagram.SankeyObjects)
                {
                    //insert all sankey objects
                    int erroCode = InsertSankeyObject(pair.Value, pSankeyDiagram.ID);
                    // The loop stops at the first failure and returns that code; objects written
                    // before it stay in the database.
                    if(erroCode != 1)
                    {
                        return erroCode;
                    }
                }
                return 1;
            }
            catch (Exception e)
            {
                Debug.Print("ERROR : " + System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message + " " + e.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Inserts an object under the given diagram with its hash as IMPORT_TAG, then reads the
        /// row back by diagram and hash to store the generated ID in the object. Returns 1, -2 when
        /// the row cannot be found again, or -1 on failure.
        /// </summary>
        internal int InsertSankeyObject(SankeyObject pSankeyObject, int pSankeyDiagramID)
        {
            SqlDataReader reader = null;
            try
            {
                SqlCommand InsertCommand = new SqlCommand("INSERT INTO dbo.[SANKEY_OBJECT] " +
                                                                "([DIAGRAM_ID]"+
                                                                ",[NAME]"+
                                                                ",[COLOR_R]"+
                                                                ",[COLOR_G]"+
                                                                ",[COLOR_B]"+
                                                                ",[HORIZONTAL_INDEX]"+
                                                                ",[VERTICAL_INDEX]"+
                                                                ",[IS_START_ELEMENT]"+
                                                                ",[IS_END_ELEMENT]"+
                                                                ",[IMPORT_TAG])" +
                                                                "VALUES (@DIAGRAM_ID," +
                                                                 "@NAME," +
                                                                 "@COLOR_R," +
                                                                 "@COLOR_G," +
                                                                 "@COLOR_B," +
                                                                 "@HORIZONTAL_INDEX," +
                                                                 "@VERTICAL_INDEX," +
                                                                 "@IS_START_ELEMENT," +
                                                                 "@IS_END_ELEMENT," +
                                                                 "@IMPORT_TAG);");
                InsertCommand.Parameters.AddWithValue("@DIAGRAM_ID", pSankeyDiagramID);
                InsertCommand.Parameters.AddWithValue("@NAME", pSankeyObject.Name);
                InsertCommand.Parameters.AddWithValue("@COLOR_R", pSankeyObject.ColorR);
                InsertCommand.Parameters.AddWithValue("@COLOR_G", pSankeyObject.ColorG);
                InsertCommand.Parameters.AddWithValue("@COLOR_B", pSankeyObject.ColorB);
                InsertCommand.Parameters.AddWithValue("@HORIZONTAL_INDEX", pSankeyObject.HorizontalIndex);
                InsertCommand.Parameters.AddWithValue("@VERTICAL_INDEX", pSankeyObject.VerticalIndex);
                InsertCommand.Parameters.AddWithValue("@IS_START_ELEMENT", pSankeyObject.IsStartElement);
                InsertCommand.Parameters.AddWithValue("@IS_END_ELEMENT", pSankeyObject.IsEndElement);
                // The hash, not the object's Import_Tag property, is written as IMPORT_TAG;
                // getSankeyObjects parses it back into an int.
                InsertCommand.Parameters.AddWithValue("@IMPORT_TAG", pSankeyObject.SankeyHash);

                int result = executeNonQueryCommand(InsertCommand);
                if (result == -1) { throw new Exception(" no insert possible"); }

                // The read-back needs the pair of diagram ID and hash to be unique; if several
                // rows match, the first one returned wins.
                reader = selectDataSet("SELECT *" +
                        "FROM dbo.[SANKEY_OBJECT] " +
                        "WHERE [DIAGRAM_ID] = " + pSankeyDiagramID + " AND IMPORT_TAG = '" + pSankeyObject.SankeyHash + "';");
                if (!reader.HasRows)
                {
                    return -2;
                }
                reader.Read();
                pSankeyObject.ID = Convert.ToInt32(reader["ID"]);

                return 1;
            }
            catch (Exception e)
            {
                Debug.Print("ERROR : " + System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message + " " + e.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Writes one SANKEY_VARIABLE row per flow, tagged with the diagram ID. Source and
        /// destination IDs are refreshed from the database by hash first, so they point at rows
        /// written by InsertSankeyObject; a missing object yields -2 and a failed lookup 0 as the
        /// stored ID. The first failed insert throws and returns -1, leaving earlier rows in place.
        /// </summary>
        internal int InsertSankeyVariables(SankeyDiagramEntry pSankeyDiagram)
        {
            SqlDataReader reader = null;

            try
            {
                foreach (SankeyVariable sankeyVariable in pSankeyDiagram.SankeyVariables)
                {
                    // These assignments overwrite the ID on the SankeyObject instances shared with
                    // the diagram's object dictionary.
                    sankeyVariable.SourceObject.ID = GetSankeyObjectID(pSankeyDiagram.ID, sankeyVariable.SourceObject.SankeyHash);
                    sankeyVariable.DestinationOject.ID = GetSankeyObjectID(pSankeyDiagram.ID, sankeyVariable.DestinationOject.SankeyHash);
                    SqlCommand InsertCommand = new SqlCommand("INSERT INTO dbo.[SANKEY_VARIABLE] " +
                                                                     "([SOURCE_OBJECT_ID]" +
                                                                     ",[DESTINATION_OBJECT_ID]" +
                                                                     ",[VARIABLE_ID]" +
                                                                     ",[ARCHIV_ID]" +
                                                                     ",[COMPRESSION]" +
                                                                     ",[IMPORT_TAG])" +
                                                                 "VALUES (@SOURCE_OBJECT_ID," +
                                                                 "@DESTINATION_OBJECT_ID," +
                                                                 "@VARIABLE_ID," +
                                                                 "@ARCHIV_ID," +
                                                                 "@COMPRESSION," +
                                                                 "@IMPORT_TAG);");
                    InsertCommand.Parameters.AddWithValue("@SOURCE_OBJECT_ID", sankeyVariable.SourceObject.ID);
                    InsertCommand.Parameters.AddWithValue("@DESTINATION_OBJECT_ID", sankeyVariable.DestinationOject.ID);
                    InsertCommand.Parameters.AddWithValue("@VARIABLE_ID", sankeyVariable.VariableDatabaseID);
                    InsertCommand.Parameters.AddWithValue("@ARCHIV_ID", sankeyVariable.ArchiveDatabaseID);
                    InsertCommand.Parameters.AddWithValue("@COMPRESSION", sankeyVariable.Compression);
                    // The diagram ID in IMPORT_TAG is what getSankeyVariables filters on and
                    // DeleteAllSankeyVariableFromSankeyDiagramID deletes by.
                    InsertCommand.Parameters.AddWithValue("@IMPORT_TAG", pSankeyDiagram.ID);

                    int result = executeNonQueryCommand(InsertCommand);
                    // Flows already written before a failing one stay committed.
                    if (result == -1) { throw new Exception(" no insert possible"); }
                }
                return 1;
            }
            catch (Exception e)
            {
                Debug.Print("ERROR : " + System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message + " " + e.Source);
                return -1;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes an event class by its numeric ID only; the entry's other fields are ignored. The
        /// row count is not checked, so true means the command was handed over without an
        /// exception; the same holds for the event group and user deletes below.
        /// </summary>
        internal bool DeleteEventClass(EventClassEntry EventClass)
        {
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EVENTCLASS] WHERE [ID]= " + EventClass.ID + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteEventClass: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Deletes an event group by ID under the same rules as DeleteEventClass.
        /// </summary>
        internal bool DeleteEventGroup(EventGroupEntry EventGroup)
        {
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EVENTGROUP] WHERE [ID]= " + EventGroup.ID + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteEventGroup: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Deletes a user by ID under the same rules as DeleteEventClass.
        /// </summary>
        internal bool DeleteUser(UserEntry User)
        {
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[USER] WHERE [ID]= " + User.ID + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteUser: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Removes the equipment's variable links, shift rows and archive links before the
        /// equipment row itself, stopping with false at the first statement that fails; deletions
        /// already done stay committed because each runs in its own transaction. Child equipment
        /// that points at this ID through PARENT_ID is not touched here.
        /// </summary>
        internal bool DeleteEquipment(EquipmentEntry Equipemnt)
        {
            try
            {
                //delete linked variable from equipment
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [EQUIPMENT_ID]= " + Equipemnt.ID + ";");
                if (executeNonQueryCommand(command) == -1)
                {
                    return false;
                }


                //delete Shifts of groups with this equipment.
                command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [EQUIPMENT_ID]= " + Equipemnt.ID + ";");
                // Shift rows reference the equipment by EQUIPMENT_ID and go before the equipment
                // row, like the link rows.
                if (executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                //delete linked archive from equipment
                command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [EQUIPMENT_ID] = " + Equipemnt.ID + ";");
                if (executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                //delete group.
                command = new SqlCommand("DELETE FROM dbo.[EQUIPMENT] WHERE [ID]= " + Equipemnt.ID + ";");
                if (executeNonQueryCommand(command) == -1)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteEquipment: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Deletes the project's shift rows and then the project row, without checking either row
        /// count; variables and archives of the project are not deleted here. Returns false only on
        /// an exception while building the commands.
        /// </summary>
        internal bool DeleteProject(ProjectEntry Project)
        {
            try
            {
                //delete Shifts of the changed project.
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID]= " + Project.ID + ";");
                executeNonQueryCommand(command);

                //delete the changed project.
                command = new SqlCommand("DELETE FROM dbo.[PROJECT] WHERE [ID]= " + Project.ID + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteProject: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Refuses with -4 while any Sankey flow uses the variable; otherwise deletes state names,
        /// equipment links, archive assignments, meanings and waterfall rows, then the variable
        /// itself, returning 1 without checking the individual results, and -1 on an exception,
        /// including a failed check query.
        /// </summary>
        internal int DeleteVariable(VariableEntry Variable)
        {
            try
            {
                SqlDataReader reader = null;
                // The check runs first so that no dependent rows are removed for a variable that
                // must stay.
                reader = selectDataSet("SELECT *" +
                       "FROM dbo.[SANKEY_VARIABLE] " +
                       "WHERE [VARIABLE_ID] = " + Variable.ID + ";");
                if (reader.HasRows)
                {
                    return -4;
                }
                //delete linked statenames from variable
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[STATENAME] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                //delete linked equipment from variable
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                //delete linked archive from variable
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEARCHIV] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                //delete linked meanings from variable
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEMEANING] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                //delete linked waterfalls
                command = new SqlCommand("DELETE FROM dbo.[WATERFALL] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                // The variable row goes last, after every table that refers to it by VARIABLE_ID.
                command = new SqlCommand("DELETE FROM dbo.[VARIABLE] WHERE [ID] = " + Variable.ID.ToString() + ";");
                executeNonQueryCommand(command);

                return 1;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteVariable: " + ex.Message + " " + ex.Source);
                return -1;
            }
        }

        /// <summary>
        /// Removes every variable assignment of one archive; the row count is not checked, so false
        /// comes only from an exception while building the command.
        /// </summary>
        internal bool DeleteVariableArchive(int ArchiveID)
        {
            try
            {
                //delete linked archives from variable
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[VARIABLEARCHIV] WHERE [ARCHIV_ID] = " + ArchiveID.ToString() + ";");
                executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteVariableArchive: " + ex.Message + " " + ex.Source +" "+ ex.InnerException);
                return false;
            }
        }

        /// <summary>
        /// Refuses with -4 while any Sankey flow uses the archive; otherwise removes its variable
        /// assignments, then its equipment links, then the archive row. Returns 1 on success, -2
        /// when removing the assignments threw, -3 when the final delete failed and -1 on an
        /// exception.
        /// </summary>
        internal int DeleteArchive(ArchiveEntry Archive)
        {
            try
            {
                SqlDataReader reader = null;
                reader = selectDataSet("SELECT *" +
                       "FROM dbo.[SANKEY_VARIABLE] " +
                       "WHERE [ARCHIV_ID] = " + Archive.ID + ";");
                if (reader.HasRows)
                {
                    return -4;
                }
                // Assignments go first because they refer to the archive by ARCHIV_ID.
                if (DeleteVariableArchive(Archive.ID))
                {
                    //delete linked equipment from Archive
                    SqlCommand command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + ";");
                    executeNonQueryCommand(command);

                    command = new SqlCommand("DELETE FROM dbo.[ARCHIV] WHERE [ID] = " + Archive.ID.ToString() + ";");

                    int result = executeNonQueryCommand(command);
                    // Only the final delete is checked; the equipment link delete above is not.
                    if (result == -1) { return -3; }

                    return 1;
                }
                // DeleteVariableArchive returns false only on an exception while building its
                // command.
                return -2;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteArchive: " + ex.Message + " " + ex.Source);
                return -1;
            }
        }

        /// <summary>
        /// Deletes every shift row of one project, used before a project's shifts are written
        /// again; the row count is not checked.
        /// </summary>
        internal bool DeleteAllEquipmentShiftsFromProjectGUID(int Project_ID)
        {
            try
            {
                //delete existing entries in shift table if updating a already existing project.
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[EQUIPMENTSHIFT] WHERE [PROJECT_ID] = " + Project_ID.ToString() + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR DeleteAllEquipmentShiftsFromProjectGUID: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Deletes every flow of one diagram, used by UpdateSankeyDiagram before the flows are
        /// rebuilt.
        /// </summary>
        internal bool DeleteAllSankeyVariableFromSankeyDiagramID(int pSankeyDiagramID)
        {
            try
            {
                // IMPORT_TAG of flow rows holds the diagram ID, as written by
                // InsertSankeyVariables; the number is compared without quotes.
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[SANKEY_VARIABLE] WHERE [IMPORT_TAG] = " + pSankeyDiagramID + ";");
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR:  " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " +  ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Deletes one object by database ID; unlike most deletes here it reports a failed
        /// statement as false.
        /// </summary>
        internal bool DeleteSankeyObject(int pID)
        {
            try
            {
                SqlCommand command = new SqlCommand("DELETE FROM dbo.[SANKEY_OBJECT] WHERE [ID] = " + pID + ";");
                int result = executeNonQueryCommand(command);
                if (result == -1) { return false; }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " +  ex.Message + " " + ex.Source);
                return false;
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Updates an event class by ID; VISUALNAME is not in the SET list, so a changed visual
        /// name is not written. Colors and severity are numbers placed in the statement text, while
        /// text fields go through createParameter and so turn null into an empty string. The row
        /// count is not checked.
        /// </summary>
        internal bool UpdateEventClass(EventClassEntry EventClass)
        {
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[EVENTCLASS] " +
                                                    "SET [REFERENCE] = @REFERENCE" +
                                                    ", [DESCRIPTION] = @DESCRIPTION" +
                                                    ", [COLOR_R] = " + EventClass.Color_R +
                                                    ",[COLOR_G] = " + EventClass.Color_G +
                                                    ",[COLOR_B] = " + EventClass.Color_B +
                                                    ",[SEVERITY] = " + EventClass.Severity +
                                                    ",[IMPORT_TAG] = @IMPORT_TAG" +
                                                    " FROM dbo.[EVENTCLASS] " +
                                                    "WHERE [ID] = " + EventClass.ID + ";");
                // Parameter names must match the placeholders in the text; the numeric values are
                // already part of the text.
                command.Parameters.Add(createParameter("@REFERENCE", EventClass.Reference));
                command.Parameters.Add(createParameter("@DESCRIPTION", EventClass.Description));
                command.Parameters.Add(createParameter("@IMPORT_TAG", EventClass.Import_Tag));
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateEventClass: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Updates an event group by ID under the same rules as UpdateEventClass, without severity.
        /// </summary>
        internal bool UpdateEventGroup(EventGroupEntry EventGroup)
        {
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[EVENTGROUP] " +
                                                    "SET [REFERENCE] = @REFERENCE" +
                                                    ", [DESCRIPTION] = @DESCRIPTION" +
                                                    ", [COLOR_R] = " + EventGroup.Color_R +
                                                    ",[COLOR_G] = " + EventGroup.Color_G +
                                                    ",[COLOR_B] = " + EventGroup.Color_B +
                                                    ",[IMPORT_TAG] = @IMPORT_TAG" +
                                                    " FROM dbo.[EVENTGROUP] " +
                                                    "WHERE [ID] = " + EventGroup.ID + ";");
                command.Parameters.Add(createParameter("@REFERENCE", EventGroup.Reference));
                command.Parameters.Add(createParameter("@DESCRIPTION", EventGroup.Description));
                command.Parameters.Add(createParameter("@IMPORT_TAG", EventGroup.Import_Tag));
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateEventGroup: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Updates a user by ID; every text field is a parameter, null becomes an empty string, and
        /// VISUALNAME is not in the SET list.
        /// </summary>
        internal bool UpdateUser(UserEntry User)
        {
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[USER] " +
                                                    "SET [REFERENCE] = @REFERENCE" +
                                                    ", [DESCRIPTION] = @DESCRIPTION" +
                                                    ", [ROLES] = @ROLES" +
                                                    ", [RIGHTS] = @RIGHTS" +
                                                    ", [IMPORT_TAG] = @IMPORT_TAG" +
                                                    " FROM dbo.[USER] " +
                                                    "WHERE [ID] = " + User.ID + ";");
                command.Parameters.Add(createParameter("@REFERENCE", User.Reference));
                command.Parameters.Add(createParameter("@DESCRIPTION", User.Description));
                command.Parameters.Add(createParameter("@ROLES", User.Roles));
                command.Parameters.Add(createParameter("@RIGHTS", User.Rights));
                command.Parameters.Add(createParameter("@IMPORT_TAG", User.Import_Tag));
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateUser: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Resolves the parent GUID to a database ID, then updates the equipment row by ID. Returns
        /// -2 when a non-empty parent GUID is unknown, 1 when the update was handed over and -1 on
        /// an exception. With an empty parent GUID the entry's current ParentId is written as is.
        /// </summary>
        internal int UpdateEquipment(EquipmentEntry Equipment)
        {
            try
            {
                // Guid.Empty marks a root equipment, as set by GetEquipmentEntries when
                // REFERENCE_P is NULL.
                if (Equipment.ParentGuid != Guid.Empty)
                {
                    int id = 0;
                    if (GetEquipmentID(ref id, Equipment.ParentGuid.ToString()))
                    {
                        Equipment.ParentId = id;
                    }
                    else
                    {
                        Debug.Print("Parent not exist in DB!");
                        return -2;
                    }
                }

                // VISUALNAME is not part of the SET list here either.
                SqlCommand command = new SqlCommand("UPDATE dbo.[EQUIPMENT] " +
                                                "SET [REFERENCE]= @REFERENCE" +
                                                 ",[DESCRIPTION]= @DESCRIPTION" +
                                                 ",[NESTINGLEVEL]= @NESTINGLEVEL" +
                                                 ",[PARENT_ID]= @PARENT_ID" +
                                                 ",[MODEL_ID]= @MODEL_ID" +
                                                 ",[IMPORT_TAG]= @IMPORT_TAG" +
                                                " FROM dbo.[EQUIPMENT] " +
                                                "WHERE [ID] = @EQUIPMENTID" + ";");
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@DESCRIPTION", Equipment.Description);
                command.Parameters.AddWithValue("@NESTINGLEVEL", Equipment.NestingLevel);
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == 0 ? DBNull.Value : (object)Equipment.ParentId);
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);
                command.Parameters.AddWithValue("@IMPORT_TAG", Equipment.Import_Tag);
                // Matching by the numeric ID means the REFERENCE itself can be changed by this
                // update.
                command.Parameters.AddWithValue("@EQUIPMENTID", Equipment.ID);

                executeNonQueryCommand(command);
                return 1;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateEquipment: " + ex.Message + " " + ex.Source);
                return -1;
            }
        }

        /// <summary>
        /// Resolves ParentGuid and ModelGuid to IDs and writes both columns for the row with the
        /// entry's REFERENCE. Both lookups run only when ParentGuid is set; a lookup that finds
        /// nothing leaves the current ID on the entry, and a resulting 0 is written as NULL.
        /// Returns false only on an exception.
        /// </summary>
        internal bool UpdateEquipmentParentAndModelID(EquipmentEntry Equipment)
        {
            SqlDataReader reader = null;
            try
            {
                // The model lookup sits inside this branch, so for an equipment without a parent
                // ModelId is written as the entry already holds it.
                if (Equipment.ParentGuid != Guid.Empty)
                {
                    reader = selectDataSet("SELECT *" +
                                             "FROM dbo.[EQUIPMENT] " +
                                             "WHERE [REFERENCE] = @REFERENCE;",
                                             createParameter("@REFERENCE", Equipment.ParentGuid.ToString()));
                    if (reader.HasRows)
                    {
                        reader.Read();
                        Equipment.ParentId = (int)reader["ID"];
                    }

                    reader = selectDataSet("SELECT *" +
                                             "FROM dbo.[EQUIPMENT] " +
                                             "WHERE [REFERENCE] = @REFERENCE;",
                                             createParameter("@REFERENCE", Equipment.ModelGuid.ToString()));
                    if (reader.HasRows)
                    {
                        reader.Read();
                        Equipment.ModelId = (int)reader["ID"];
                    }
                }

                // Matches by REFERENCE rather than ID, so it works right after InsertEquipment,
                // before the new ID is known to the caller.
                SqlCommand command = new SqlCommand("UPDATE dbo.[EQUIPMENT] " +
                                                "SET [PARENT_ID]= @PARENT_ID" +
                                                 ",[MODEL_ID]= @MODEL_ID" +
                                                " FROM dbo.[EQUIPMENT] " +
                                                "WHERE [REFERENCE] = @REFERENCE" + ";");
                command.Parameters.AddWithValue("@REFERENCE", Equipment.Reference);
                command.Parameters.AddWithValue("@PARENT_ID", Equipment.ParentId == 0 ? DBNull.Value : (object)Equipment.ParentId);
                command.Parameters.AddWithValue("@MODEL_ID", Equipment.ModelId == 0 ? DBNull.Value : (object)Equipment.ModelId);

                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateEquipmentParentAndModelID: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// When SourceShortName is set, finds the parent archive by the tag ProjectGuid + '_' +
        /// SourceShortName and writes its ID as PARENT_ID of the archive with this entry's import
        /// tag. If the parent is not found, the entry's current Parent_ID is written as is, and 0
        /// is not mapped to NULL here, unlike in UpdateArchive.
        /// </summary>
        internal bool UpdateParentArchiveID(ArchiveEntry Archive)
        {
            SqlDataReader reader = null;
            try
            {
                // With an empty short name nothing is queried or written and the method returns
                // true.
                if (Archive.SourceShortName != string.Empty)
                {
                    reader = selectDataSet("SELECT *" +
                                             "FROM dbo.[ARCHIV] " +
                                             "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                                             createParameter("@IMPORT_TAG", Archive.ProjectGuid.ToString() + "_" + Archive.SourceShortName));
                    if (reader.HasRows)
                    {
                        reader.Read();
                        Archive.Parent_ID = (int)reader["ID"];
                    }

                    SqlCommand command = new SqlCommand("UPDATE dbo.[ARCHIV] " +
                                                    "SET [PARENT_ID]= @PARENT_ID" +
                                                    " FROM dbo.[ARCHIV] " +
                                                    "WHERE [IMPORT_TAG] = @IMPORT_TAG;");
                    // Parent_ID is also stored on the entry, so the caller sees the resolved ID
                    // afterwards.
                    command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID);
                    command.Parameters.Add(createParameter("@IMPORT_TAG", Archive.Import_Tag));
                    executeNonQueryCommand(command);
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateParentArchiveID: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }

        /// <summary>
        /// Updates a project by ID; all text fields are parameters, null becomes an empty string,
        /// VISUALNAME is not in the SET list and the row count is not checked.
        /// </summary>
        internal bool UpdateProject(ProjectEntry Project)
        {
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[PROJECT] " +
                                                    "SET [REFERENCE] = @REFERENCE" +
                                                    ", [DESCRIPTION] = @DESCRIPTION" +
                                                    ", [SERVER] = @SERVER" +
                                                    ",[STANDBY] = @STANDBY" +
                                                    ",[IMPORT_TAG] = @IMPORT_TAG" +
                                                    " FROM dbo.[PROJECT] " +
                                                    "WHERE [ID] = " + Project.ID + ";");
                command.Parameters.Add(createParameter("@REFERENCE", Project.Reference));
                command.Parameters.Add(createParameter("@DESCRIPTION", Project.Description));
                command.Parameters.Add(createParameter("@SERVER", Project.Server));
                command.Parameters.Add(createParameter("@STANDBY", Project.Standby));
                command.Parameters.Add(createParameter("@IMPORT_TAG", Project.Import_Tag));
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateProject: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// Replaces a variable's stored data and its dependents: state names are deleted and
        /// reinserted when IsRemaLinked is set, the main row is updated by import tag, equipment
        /// links are synchronised with EquipmentGuid, and meanings and waterfall rows are replaced.
        /// Message receives success, information and error lines; IsEquipmentNotLinked is set when
        /// an equipment GUID cannot be resolved. Steps commit one by one, so an exception leaves
        /// the earlier steps applied.
        /// </summary>
        internal bool UpdateVariable(VariableEntry Variable, ref List<string> Message, ref bool IsEquipmentNotLinked)
        {
            SqlCommand command;
            int result;

            try
            {
                //delete existing statenames and make insert with the updated statenames.
                command = new SqlCommand("DELETE FROM dbo.[STATENAME] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                // Its result is overwritten by the update below and not otherwise used.
                result = executeNonQueryCommand(command);

                // The update matches by IMPORT_TAG, while every delete and insert in this method
                // uses Variable.ID, so both have to refer to the same row.
                command = new SqlCommand("UPDATE dbo.[VARIABLE] " +
                                            "SET [REFERENCE] = @REFERENCE" +
                                            ", [DESCRIPTION] = @DESCRIPTION" +
                                            ", [DATATYPE] = " + Variable.Datatype.ToString() +
                                            ",[MEANING] = @MEANING" +
                                            ",[RANGE_MIN] = @RANGE_MIN" +
                                            ",[RANGE_MAX] = @RANGE_MAX" +
                                            ",[UNIT] = @UNIT" +
                                            ",[DECIMALS] = " + Variable.Decimals +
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
                                            " FROM dbo.[VARIABLE] " +
                                            "WHERE [IMPORT_TAG] = @IMPORT_TAG;");
                command.Parameters.Add(createParameter("@REFERENCE", Variable.Reference.ToString()));
                command.Parameters.Add(createParameter("@DESCRIPTION", Variable.Description.ToString()));
                command.Parameters.Add(createParameter("@MEANING", Variable.FirstMeaning.ToString()));
                command.Parameters.Add(createParameter("@UNIT", Variable.Unit));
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
                command.Parameters.Add(createParameter("@IMPORT_TAG", Variable.Import_Tag));

                result = executeNonQueryCommand(command);
                // A row count above 0 adds a success line; 0 rows adds nothing and is not treated
                // as an error.
                if (result > 0)
                {
                    Message.Add("       Update: '" + Variable.Visualname + "' successfull!");
                }

                // Since every state name was deleted at the start, a variable without the
                // IsRemaLinked flag ends with none.
                if (result != -1 && Variable.IsRemaLinked)
                {
                    foreach (StateNameEntry stateNameEntry in Variable.StateNameCollection.Values)
                    {
                        stateNameEntry.VariableID = Variable.ID;
                        InsertStateName(stateNameEntry);
                    }
                }

                // An empty list removes every equipment link of the variable.
                if (Variable.EquipmentGuid.Count == 0)
                {
                    //delete linked equipments from variable if attribute is empty
                    command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + ";");
                    executeNonQueryCommand(command);

                }
                else
                {
                    // Holds the equipment IDs currently linked; every ID still wanted is removed
                    // from this list in the loop, and whatever remains is deleted afterwards.
                    // Example: links {4, 7} and wanted equipment resolving to 7 and 9 insert a
                    // link to 9, drop 7 from the list and delete the link to 4. If the variable's
                    // tag is unknown this is null and the final loop throws, so the method reports
                    // an update error.
                    List<string> AllEquipmentFromVariables = GetEquipemntIDToLinkedVariables(Variable.Import_Tag);
                    foreach (string group in Variable.EquipmentGuid)
                    {
                        if (group != String.Empty)
                        {
                            int EquipmentID = 0;
                            // Empty strings in EquipmentGuid are skipped before this lookup.
                            if (GetEquipmentID(ref EquipmentID, group))
                            {
                                SqlDataReader dr = selectDataSet("SELECT * FROM dbo.[VARIABLEEQUIPMENT] " +
                                                                    "WHERE [EQUIPMENT_ID] = " + EquipmentID + " " +
                                                                    "AND  [VARIABLE_ID] = " + Variable.ID + " ;");
                                if (!dr.HasRows)
                                {
                                    // New links are written with an empty import tag; a failure
                                    // throws and ends the method with an error message.
                                    if (!InsertVariableEquipmentTable(EquipmentID, Variable.ID, String.Empty))
                                    {
                                        throw new Exception(group + " could not updated!");
                                    }
                                }
                                else
                                {
                                    // The string form has to match the one
                                    // GetEquipemntIDToLinkedVariables produced from the
                                    // EQUIPMENT_ID column.
                                    AllEquipmentFromVariables.Remove(EquipmentID.ToString());
                                }
                                closeAndDispose(dr);
                            }
                            else
                            {
                                IsEquipmentNotLinked = true;
                                Message.Add("       Information: Equipment group '" + group
                                                    + "' for Variable '" + Variable.Visualname + "' was not selected!");
                            }
                        }
                    }
                    // Whatever is left was linked in the database but not listed on the entry.
                    foreach (string EquipmentID in AllEquipmentFromVariables)
                    {
                        command = new SqlCommand("DELETE FROM dbo.[VARIABLEEQUIPMENT] WHERE [VARIABLE_ID] = " + Variable.ID.ToString() + " AND [EQUIPMENT_ID] = " + EquipmentID + ";");
                        executeNonQueryCommand(command);
                    }
                }

                // Meanings and waterfall rows are always replaced wholesale: both tables are
                // cleared for the variable and refilled from the entry, so empty lists leave none.
                command = new SqlCommand("DELETE FROM dbo.[VARIABLEMEANING] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                result = executeNonQueryCommand(command);

                command = new SqlCommand("DELETE FROM dbo.[WATERFALL] WHERE VARIABLE_ID = " + Variable.ID.ToString() + ";");
                result = executeNonQueryCommand(command);

                // The reinserted rows use Variable.ID directly, unlike InsertVariable, which first
                // reads the ID back.
                if (Variable.FollowMeanings.Count > 0)
                {
                    foreach (string follow in Variable.FollowMeanings)
                    {
                        command = new SqlCommand("INSERT INTO dbo.[VARIABLEMEANING]" +
                                                    "([VARIABLE_ID]" +
                                                    ",[MEANING]" +
                                                    ",[IMPORT_TAG]) " +
                                                    "VALUES (@VARIABLE_ID," +
                                                    "@MEANING," +
                                                    "@IMPORT_TAG);");
                        command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);
                        command.Parameters.AddWithValue("@MEANING", follow);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        executeNonQueryCommand(command);
                    }
                }

                if (Variable.Waterfalls.Count > 0)
                {
                    foreach(Waterfall waterfall in Variable.Waterfalls)
                    {
                        command = new SqlCommand("INSERT INTO dbo.[WATERFALL]" +
                                                    "([VARIABLE_ID]" +
                                                    ",[WF_MODEL_NAME]" +
                                                    ",[ROW]" +
                                                    ",[COLUMN]" +
                                                    ",[COLOR_R]" +
                                                    ",[COLOR_G]" +
                                                    ",[COLOR_B]" +
                                                    ",[IMPORT_TAG]) " +
                                                    "VALUES (@VARIABLE_ID," +
                                                    "@WF_MODEL_NAME," +
                                                    "@ROW," +
                                                    "@COLUMN," +
                                                    "@COLOR_R," +
                                                    "@COLOR_G," +
                                                    "@COLOR_B," +
                                                    "@IMPORT_TAG);");
                        command.Parameters.AddWithValue("@VARIABLE_ID", Variable.ID);
                        command.Parameters.AddWithValue("@WF_MODEL_NAME", waterfall.Name);
                        command.Parameters.AddWithValue("@ROW", waterfall.Row);
                        command.Parameters.AddWithValue("@COLUMN", waterfall.Column);
                        command.Parameters.AddWithValue("@COLOR_R", waterfall.Color_R);
                        command.Parameters.AddWithValue("@COLOR_G", waterfall.Color_G);
                        command.Parameters.AddWithValue("@COLOR_B", waterfall.Color_B);
                        command.Parameters.AddWithValue("@IMPORT_TAG", Variable.Import_Tag);

                        executeNonQueryCommand(command);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateVariable: " + ex.Message + " " + ex.Source);
                Message.Add("       Update ERROR: '" + Variable.Visualname + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Updates an archive by ID, then synchronises its equipment links the way UpdateVariable
        /// does: missing links are added, existing ones kept and links no longer listed deleted. An
        /// equipment GUID that cannot be resolved only adds an information message; there is no
        /// flag for it here. Returns false and adds an error line on an exception.
        /// </summary>
        internal bool UpdateArchive(ArchiveEntry Archive, ref List<string> Message)
        {
            int result;
            SqlCommand command;

            try
            {
                result = 0;
                command = new SqlCommand("UPDATE dbo.[ARCHIV] " +
                                                "SET " +
                                                "" +
                                                 "[REFERENCE] =@REFERENCE " +
                                                 ",[VISUALNAME]=@VISUALNAME," +
                                                 "[DESCRIPTION] =@DESCRIPTION," +
                                                 "[CYCLETIME]=@CYCLETIME, " +
                                                 "[LOTARCHIV] = @LOTARCHIV," +
                                                 "[PARENT_ID] = @PARENT_ID, " +
                                                 "[IMPORT_TAG]=@IMPORT_TAG " +
                                                 "FROM dbo.[ARCHIV] " +
                                                "WHERE [ID] = @ARCHIVID" + ";");

                command.Parameters.AddWithValue("@PROJECT_ID", Archive.Project_ID);
                command.Parameters.AddWithValue("@REFERENCE", Archive.Reference);
                command.Parameters.AddWithValue("@VISUALNAME", Archive.Visualname);
                command.Parameters.AddWithValue("@DESCRIPTION", Archive.Description);
                command.Parameters.AddWithValue("@CYCLETIME", Archive.Cycletime);
                command.Parameters.AddWithValue("@LOTARCHIV", Archive.BatchArchive);
                // A Parent_ID of 0 is written as NULL, the value GetArchiveEntries reads back as
                // 0.
                command.Parameters.AddWithValue("@PARENT_ID", Archive.Parent_ID == 0 ? DBNull.Value : (object)Archive.Parent_ID);
                command.Parameters.AddWithValue("@IMPORT_TAG", Archive.Import_Tag);
                command.Parameters.AddWithValue("@ARCHIVID", Archive.ID);

                result = executeNonQueryCommand(command);
                // A row count above 0 adds a success line; 0 rows is not treated as an error.
                if (result > 0)
                {
                    Message.Add("       Update: Archive '" + Archive.LongName + "' successfull!");
                }

                if (Archive.EquipmentGuid.Count == 0)
                {
                    //delete linked equipments from archive if attribute is empty
                    command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + ";");
                    executeNonQueryCommand(command);

                }
                else
                {
                    // Current links as equipment ID strings; null when the archive tag is unknown,
                    // in which case the final loop throws into the error path.
                    List<string> AllEquipmentFromArchive = GetEquipemntIDToLinkedArchive(Archive.Import_Tag);
                    foreach (string group in Archive.EquipmentGuid)
                    {
                        if (group != String.Empty)
                        {
                            int EquipmentID = 0;
                            int ArchiveID = 0;
                            // The archive ID is looked up again by import tag rather than taken
                            // from Archive.ID, and a link is written only when both IDs are
                            // nonzero.
                            if (GetEquipmentIDandArchiveID(ref EquipmentID, ref ArchiveID, group, Archive.Import_Tag))
                            {
                                if (EquipmentID != 0 && ArchiveID != 0)
                                {
                                    SqlDataReader dr = selectDataSet("SELECT *" +
                                                                           "FROM dbo.[ARCHIVEQUIPMENT] " +
                                                                           "WHERE [EQUIPMENT_ID] = " + EquipmentID + " " +
                                                                           "AND  [ARCHIV_ID] = " + ArchiveID + " ;");
                                    if (!dr.HasRows)
                                    {
                                        if (!InsertArchiveEquipmentTable(EquipmentID, ArchiveID, String.Empty))
                                        {
                                            throw new Exception(group + " could not updated!");
                                        }
                                    }
                                    else
                                    {
                                        AllEquipmentFromArchive.Remove(EquipmentID.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // The lookup resets EquipmentID to 0 and leaves it there when the
                                // equipment is missing, so this message appears for unknown
                                // equipment.
                                if (EquipmentID == 0)
                                {
                                    Message.Add("       Information: Equipment group '" + group
                                                        + "' for archive '" + Archive.LongName + "' was not selected!");
                                }
                            }
                        }
                    }

                    // Links still in the list were not named on the entry and are removed.
                    foreach (string EquipmentID in AllEquipmentFromArchive)
                    {
                        command = new SqlCommand("DELETE FROM dbo.[ARCHIVEQUIPMENT] WHERE [ARCHIV_ID] = " + Archive.ID.ToString() + " AND [EQUIPMENT_ID] = " + EquipmentID + ";");
                        executeNonQueryCommand(command);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateArchive: " + ex.Message + " " + ex.Source);
                Message.Add("       Update ERROR: '" + Archive.LongName + " " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Updates the diagram's settings by ID, rebuilds its flows and applies the insert, update
        /// and delete flags of its objects. Returns false with an error line when the diagram
        /// update changes no row, when validation fails or when any object or flow step fails;
        /// earlier steps stay committed.
        /// </summary>
        internal bool UpdateSankeyDiagram(SankeyDiagramEntry pSankey, ref List<string> pMessage)
        {
            try
            {
                int result = 0;
                SqlCommand command = new SqlCommand("UPDATE dbo.[SANKEY_DIAGRAM] " +
                                                    "SET [LOSS_DETECTION_ACTIVE] =@LOSS_DETECTION_ACTIVE " +
                                                    ", [LOSS_COLOR_R] =@LOSS_COLOR_R" +
                                                    ",[LOSS_COLOR_G] =@LOSS_COLOR_G" +
                                                    ",[LOSS_COLOR_B] =@LOSS_COLOR_B" +
                                                    ", [UNDEFINED_INPUT_COLOR_R] =@UNDEFINED_INPUT_COLOR_R" +
                                                    ",[UNDEFINED_INPUT_COLOR_G] =@UNDEFINED_INPUT_COLOR_G" +
                                                    ",[UNDEFINED_INPUT_COLOR_B] =@UNDEFINED_INPUT_COLOR_B" +
                                                    ", [RELATIVE_VALUES] =@RELATIVE_VALUES" +
                                                    ",[AGGREGATE_FUNCTION] =@AGGREGATE_FUNCTION" +
                                                    " FROM dbo.[SANKEY_DIAGRAM] " +
                                                    "WHERE [ID] = @ID" + ";");
                command.Parameters.AddWithValue("@LOSS_DETECTION_ACTIVE", pSankey.LossDetectionActive);
                command.Parameters.AddWithValue("@LOSS_COLOR_R", pSankey.LossColorR);
                command.Parameters.AddWithValue("@LOSS_COLOR_G", pSankey.LossColorG);
                command.Parameters.AddWithValue("@LOSS_COLOR_B", pSankey.LossColorB);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_R", pSankey.UndefinedInputColorR);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_G", pSankey.UndefinedInputColorG);
                command.Parameters.AddWithValue("@UNDEFINED_INPUT_COLOR_B", pSankey.UndefinedInputColorB);
                command.Parameters.AddWithValue("@RELATIVE_VALUES", pSankey.RelativeValues);
                command.Parameters.AddWithValue("@AGGREGATE_FUNCTION", pSankey.AggregateFunc);
                command.Parameters.AddWithValue("@ID",pSankey.ID);
                result = executeNonQueryCommand(command);

                // 0 rows or a failed statement both end the method with false before any object or
                // flow is touched.
                if (result > 0)
                {
                    pMessage.Add(" Update: Sankey Diagram '" + pSankey.Visualname + "'");
                }
                else
                {
                    pMessage.Add(" Error Update: Sankey diagram '" + pSankey.Visualname + "'");
                    return false;
                }

                // Validation fills the database IDs of every flow from VARIABLEARCHIV; a missing
                // assignment stops the update before the flows are deleted.
                if (!valitdateSankeyVariables(ref pSankey))
                {
                    throw new Exception("Sankey variables could not be validated!");
                }

                // All flows of the diagram are removed here and rebuilt at the end from the entry,
                // so flows missing from pSankey.SankeyVariables are gone after the update.
                DeleteAllSankeyVariableFromSankeyDiagramID(pSankey.ID);

                foreach (KeyValuePair<int ,SankeyObject> pair in pSankey.SankeyObjects)
                {
                    // The flags are checked independently in the order insert, update, delete, so
                    // one object can go through more than one of these steps.
                    if (pair.Value.IsInsert)
                    {
                        if(InsertSankeyObject(pair.Value, pSankey.ID) != 1)
                        {
                            throw new Exception("Could not insert Sankey object '" +  pair.Value.Name + "' into the DB!");
                        }
                    }
                    if (pair.Value.IsUpdate)
                    {
                        if (!UpdateSankeyObject(pair.Value,ref pMessage))
                        {
                            throw new Exception("Could not update Sankey object '" + pair.Value.Name + "' in the DB!");
                        }
                    }
                    if (pair.Value.IsDeleted)
                    {
                        // Deletion goes by the object's database ID, which must have been loaded
                        // or set by InsertSankeyObject.
                        if(!DeleteSankeyObject(pair.Value.ID))
                        {
                            throw new Exception("Could not delete Sankey object '" + pair.Value.Name + "' from the DB!");
                        }
                    }
                }

                // Validation runs again after the object changes, and InsertSankeyVariables then
                // resolves each endpoint by hash, so flows attached to newly inserted objects get
                // their new IDs.
                if(valitdateSankeyVariables(ref pSankey))
                {
                    if(InsertSankeyVariables(pSankey) != 1)
                    {
                        throw new Exception("Could not insert Sankey variables into the DB!");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                pMessage.Add("       Update ERROR: '" + pSankey.Visualname + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Updates the object row matched by its Import_Tag and the diagram ID stored in
        /// DBDiagrammID; the row count is not checked, so true means the command was handed over.
        /// </summary>
        internal bool UpdateSankeyObject(SankeyObject pSankeyObject, ref List<string> pMessage)
        {
            try
            {
                SqlCommand command = new SqlCommand("UPDATE dbo.[SANKEY_OBJECT] " +
                                                    "SET [NAME] =@NAME " +
                                                    ",[COLOR_R]=@COLOR_R" +
                                                    ",[COLOR_G]=@COLOR_G" +
                                                    ",[COLOR_B]=@COLOR_B" +
                                                    ",[HORIZONTAL_INDEX]=@HORIZONTAL_INDEX" +
                                                    ",[VERTICAL_INDEX]=@VERTICAL_INDEX" +
                                                    ",[IS_START_ELEMENT]=@IS_START_ELEMENT" +
                                                    ",[IS_END_ELEMENT]=@IS_END_ELEMENT" +
                                                    " FROM dbo.[SANKEY_OBJECT] " +
                                                    "WHERE [IMPORT_TAG] = @IMPORT_TAG " +
                                                    "AND [DIAGRAM_ID] = " + pSankeyObject.DBDiagrammID + ";");
                // The diagram ID is an integer in the statement text; the tag is a parameter, with
                // null sent as an empty string.
                command.Parameters.AddWithValue("@NAME", pSankeyObject.Name);
                command.Parameters.AddWithValue("@COLOR_R", pSankeyObject.ColorR);
                command.Parameters.AddWithValue("@COLOR_G", pSankeyObject.ColorG);
                command.Parameters.AddWithValue("@COLOR_B", pSankeyObject.ColorB);
                command.Parameters.AddWithValue("@HORIZONTAL_INDEX", pSankeyObject.HorizontalIndex);
                command.Parameters.AddWithValue("@VERTICAL_INDEX", pSankeyObject.VerticalIndex);
                command.Parameters.AddWithValue("@IS_START_ELEMENT", pSankeyObject.IsStartElement);
                command.Parameters.AddWithValue("@IS_END_ELEMENT", pSankeyObject.IsEndElement);
                command.Parameters.Add(createParameter("@IMPORT_TAG", pSankeyObject.Import_Tag));
                executeNonQueryCommand(command);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                pMessage.Add("       Update ERROR: '" + pSankeyObject.Name + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the listed indexes of the configuration tables offline and refreshes statistics
        /// with resampling, all in one batch sent as a single command. The 10-second command
        /// timeout set in executeNonQueryCommand applies to the whole batch, and its result is not
        /// checked.
        /// </summary>
        internal bool UpdateDBIndexAfterDateExport()
        {
            try
            {
                // The catalog name is placed in brackets with any ']' doubled, which is how SQL
                // Server escapes a closing bracket inside a bracketed identifier.
                SqlCommand command = new SqlCommand("USE [" + (initialCatalog ?? string.Empty).Replace("]", "]]") + "];" +
                                                    "ALTER INDEX [PK_ARCHIV] ON [dbo].[ARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [IX_ARCHIV_PROJECT_ID_REFERENCE] ON [dbo].[ARCHIV]  REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_EQUIPMENT] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [UN_EQUIPMENT_REFERENCE] ON [dbo].[EQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_EQUIPMENTSHIFT] ON [dbo].[EQUIPMENTSHIFT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_EVENTCLASS] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [UN_EVENTCLASS_REFERENCE] ON [dbo].[EVENTCLASS] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_EVENTGROUP] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [UN_EVENTGROUP_REFERENCE] ON [dbo].[EVENTGROUP] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_PROJECT] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [UN_PROJECT_REFERENCE] ON [dbo].[PROJECT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_STATENAME] ON [dbo].[STATENAME] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_USER] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [UN_USER_REFERENCE] ON [dbo].[USER] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_VARIABLE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [IX_VARIABLE_MEANING] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [IX_VARIABLE_PROJECT_ID_REFERENCE] ON [dbo].[VARIABLE] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_VARIABLARCHIV] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [IX_VARIABLEARCHIV_VARIABLE] ON [dbo].[VARIABLEARCHIV] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [PK_VARIABLEEQUIPMENT] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "ALTER INDEX [IX_VARIABLEEQUIPMENT_VARIABLE] ON [dbo].[VARIABLEEQUIPMENT] REBUILD PARTITION = ALL WITH ( PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, IGNORE_DUP_KEY  = OFF, ONLINE = OFF, SORT_IN_TEMPDB = OFF );" +
                                                    "EXEC sp_updatestats 'resample';");
                // A timeout or error is swallowed by executeNonQueryCommand, so this still returns
                // true; false comes only from an exception while building the command.
                executeNonQueryCommand(command);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR UpdateDBIndexAfterDateExport: " + ex.Message + " " + ex.Source);
                return false;
            }
        }

        /// <summary>
        /// True when no equipment has this REFERENCE; false when one exists and also when the query
        /// fails, so false alone does not prove that the row exists.
        /// </summary>
        internal bool EquipmentNotExistInDB(EquipmentEntry Equipment)
        {
            SqlDataReader reader = null;


            try
            {
                reader = selectDataSet("SELECT *" +
                                          "FROM dbo.[EQUIPMENT] " +
                                          "WHERE [REFERENCE] = @REFERENCE;",
                                          createParameter("@REFERENCE", Equipment.Reference));
                if (reader.HasRows)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR CheckEquipmentModelExist: " + ex.Message + " " + ex.Source);
                return false;
            }
            finally
            {
                closeAndDispose(reader);
            }
        }
        #endregion

        #region Private Methodes

        /// <summary>
        /// Execute sql execute command
        /// </summary>
        /// <param name="command"></param>
        /// <returns>Number of inserted, updated or deleted rows</returns>
        private int executeNonQueryCommand(SqlCommand command)
        {
            // Runs one command on a fresh connection inside its own transaction with a 10-second
            // timeout, commits, then clears the pool and closes the connection. Any failure,
            // including opening the connection, is printed, rolled back where a transaction exists
            // and reported as -1; otherwise the row count from ExecuteNonQuery is returned.
            SqlTransaction transaction = null;
            try
            {
                // Overwrites the shared field, so a later closeAndDispose acts on this connection.
                connection = new SqlConnection(builder.ConnectionString);
                // Open connection
                connection.Open();
                // Each call gets its own transaction, so statements issued by one caller method
                // are not atomic together.
                transaction = connection.BeginTransaction();

                // Prepare
                command.CommandTimeout = 10;
                // Text commands only; callers pass complete SQL statements, never stored procedure
                // names.
                command.CommandType = CommandType.Text;
                command.Connection = connection;
                command.Transaction = transaction;

                // Execute
                int result = command.ExecuteNonQuery();

                // Commit
                transaction.Commit();

                // Clearing the pool discards the pooled connections for this connection string, so
                // the next call opens a new physical connection.
                SqlConnection.ClearPool(connection);
                connection.Close();
                connection.Dispose();

                return result;

            }
            catch (Exception ex)
            {
                Debug.Print("ERROR executeNonQueryCommand: " + command.CommandText + " " + ex.Message + " " + ex.Source);

                // If Open or BeginTransaction failed, transaction is still null and Rollback
                // throws; the inner catch prints that and the cleanup still runs.
                try
                {

                    // Roll back
                    transaction.Rollback();

                }
                catch (Exception ex2)
                {
                    Debug.Print("ERROR Rollback: " + ex2.Message);
                }
                finally
                {
                    SqlConnection.ClearPool(connection);
                    connection.Close();
                    connection.Dispose();
                }
                // Callers compare with -1 to detect failure; a successful statement that touched
                // no row returns 0.
                return -1;
            }
        }

        /// <summary>
        /// Executes sql slect statement
        /// </summary>
        /// <param name="Statement"></param>
        /// <param name="Parameters">values used in the statement</param>
        /// <returns>Reader for sql select statement. Please close reader.</returns>
        private SqlDataReader selectDataSet(string Statement, params SqlParameter[] Parameters)
        {
            // Opens a fresh connection into the shared field and returns an open reader on it; the
            // caller owns both and releases them with closeAndDispose, which closes the reader and
            // whatever connection the field holds then. On failure it prints the statement, closes
            // the connection and returns null, so callers that go straight to HasRows or Read
            // throw into their own catch.
            SqlDataReader dr = null;

            try
            {
                connection = new SqlConnection(builder.ConnectionString);
                SqlCommand command = new SqlCommand();

                command.CommandText = Statement;
                command.CommandTimeout = 10;
                command.CommandType = CommandType.Text;
                command.Connection = connection;
                // An empty params array adds nothing, so statements without parameters are sent as
                // built.
                command.Parameters.AddRange(Parameters);

                connection.Open();
                // The reader is returned open, and with it the connection; nothing here closes
                // either on success.
                dr = command.ExecuteReader();

                return dr;
            }
            catch (Exception ex)
            {
                Debug.Print("ERROR selectDataSet: " + Statement + " " + ex.Message + " " + ex.Source);

                SqlConnection.ClearPool(connection);
                connection.Close();
                connection.Dispose();

                // Null is the only failure signal; the exception itself is not passed on.
                return null;
            }
        }

        /// <summary>
        /// Creates a sql parameter, null values are passed as empty string.
        /// </summary>
        private static SqlParameter createParameter(string Name, object Value)
        {
            // The parameter type is inferred from the runtime type of the value, so the empty
            // string used for null is sent as text.
            return new SqlParameter(Name, Value ?? string.Empty);
        }

        /// <summary>
        /// Close with close sql connection and close reader and returns null.
        /// This will release all necessary recources for the sql connection.
        /// </summary>
        /// <param name="reader"></param>
        private void closeAndDispose(SqlDataReader reader)
        {
            // Closes and disposes the reader if there is one, then the connection in the shared
            // field, and clears its pool.
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
            }

            // The field holds the connection of the latest selectDataSet or executeNonQueryCommand
            // call, so this closes that one, whichever reader was passed in.
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                SqlConnection.ClearPool(connection);
            }
        }

        /// <summary>
        /// For each flow, looks up the VARIABLEARCHIV row whose import tag is
        /// ProjectGuid_Archiv_VariableID_Compression and copies its VARIABLE_ID and ARCHIV_ID into
        /// the flow. Returns false at the first flow without such a row or on any exception, and
        /// true for a diagram with no flows. Example: project P, archive 'AB', variable 17 and
        /// compression 0 are looked up as 'P_AB_17_0'.
        /// </summary>
        private bool valitdateSankeyVariables(ref SankeyDiagramEntry pSankeyDiagram)
        {
            SqlDataReader reader = null;
            try
            {
                foreach (SankeyVariable sankeyVariable in pSankeyDiagram.SankeyVariables)
                {
                    // The tag is built in the same shape getSankeyVariables splits apart when
                    // loading.
                    reader = selectDataSet("SELECT *" +
                         "FROM dbo.[VARIABLEARCHIV] " +
                         "WHERE [IMPORT_TAG] = @IMPORT_TAG;",
                         createParameter("@IMPORT_TAG", sankeyVariable.ProjectGuid.ToString() + "_" + sankeyVariable.Archiv + "_" + sankeyVariable.VariableID + "_" + sankeyVariable.Compression));
                    if (!reader.HasRows)
                    {
                        // Flows checked before the failing one keep the IDs already copied into
                        // them.
                        return false;
                    }
                    reader.Read();

                    // These database IDs are what InsertSankeyVariables writes into VARIABLE_ID
                    // and ARCHIV_ID.
                    sankeyVariable.VariableDatabaseID = Convert.ToInt32(reader["VARIABLE_ID"]);
                    sankeyVariable.ArchiveDatabaseID = Convert.ToInt32(reader["ARCHIV_ID"]);
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source);
                return false;
            }
        }
        #endregion
    }
}
