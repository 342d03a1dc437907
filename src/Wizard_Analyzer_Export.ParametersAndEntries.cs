using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Windows.Forms;

using zenOn;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : Form
    {
        #region Classen der Parameter

        #region WizardExportParameter
        /// <summary>
        /// Index der Parameter in der Parameterliste des Wizards
        /// </summary>
        private enum WizardExportParameter
        {
            /// <summary>
            /// The numeric values are positions in the wizard's parameter list. Reordering or
            /// renumbering them changes which list element each name addresses.
            /// </summary>
            Settings = 0,
            Equipments = 1,
            EventClasses = 2,
            EventGroups = 3,
            Users = 4,
            Projects = 5,
            Archives = 6,
            Variables = 7
        }
        #endregion

        #region Basisklasse Parameter
        /// <summary>
        /// Basisklasse Parameter
        /// </summary>
        private class Parameter
        {
            /// <summary>
            /// Name des Parameter
            /// </summary>
            private string name;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="_Name">Name des Parameter</param>
            public Parameter(string _Name)
            {
                // Stored only in this base class; none of the shown members read it back.
                name = _Name;
            }
        }
        #endregion

        #region Parameter_SettingPage
        /// <summary>
        /// Klasse für den Parameter SettingPage
        /// </summary>
        private class Parameter_SettingPage : Parameter
        {
            /// <summary>
            /// Die Benutzereinstellungen
            /// </summary>
            UserSettingsAnalyzerExport userSettings;

            /// <summary>
            /// Der Name des Hostservers des SQL-Servers
            /// </summary>
            public string DBHost
            {
                // Every property reads straight from userSettings, so values reflect the last Save
                // or load, not a local copy.
                get { return userSettings.DBHost; }
                set
                {
                    userSettings.DBHost = value;
                    // Each setter saves immediately. Changing several properties in a row triggers
                    // one Save per assignment, and a Save failure surfaces from the setter itself.
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Der Name der Datenbank
            /// </summary>
            public string DBName
            {
                get { return userSettings.DBName; }
                set
                {
                    userSettings.DBName = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Der Name der Instanz
            /// </summary>
            public string DBInstanze
            {
                // DBInstanze is backed by userSettings.InitialCatalog, not by a separate instance
                // field.
                get { return userSettings.InitialCatalog; }
                set
                {
                    userSettings.InitialCatalog = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Der Datenbankbenutzer
            /// </summary>
            public string DBUserID
            {
                get { return userSettings.UserID; }
                set
                {
                    userSettings.UserID = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Das Passwort des Datenbankbenutzers
            /// </summary>
            public string DBPassword
            {
                get { return userSettings.Password; }
                set
                {
                    userSettings.Password = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Verbindung Integrierte Sicherheit
            /// </summary>
            public bool IsWindows
            {
                get { return userSettings.IsWindows; }
                set
                {
                    userSettings.IsWindows = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Nur Einfügen erlaubt
            /// </summary>
            public bool IsOnlyInsertAllowed
            {
                get { return userSettings.IsOnlyInsertAllowed; }
                set
                {
                    userSettings.IsOnlyInsertAllowed = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// angezeigte Daten: Datenbank/workspace
            /// </summary>
            public bool IsDBDataSelected
            {
                get { return userSettings.IsDBDataSelected; }
                set
                {
                    userSettings.IsDBDataSelected = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Alle Projekte im Workspace
            /// </summary>
            public bool IsAllProjectInWorkspace
            {
                get { return userSettings.IsAllProjectInWorkspace; }
                set
                {
                    userSettings.IsAllProjectInWorkspace = value;
                    userSettings.Save();
                }
            }

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_SettingPage(string name)
                : base(name)
            {
                // Each Parameter_SettingPage gets its own UserSettingsAnalyzerExport object. Two
                // instances do not share unsaved state.
                userSettings = new UserSettingsAnalyzerExport();
            }
        }
        #endregion

        #region Parameter_Users
        /// <summary>
        /// Klasse für den Parameter Users
        /// </summary>
        private class Parameter_Users : Parameter
        {
            /// <summary>
            /// UserEntry-Liste in der Datenbanktabelle
            /// Key = UserEntry ID
            /// </summary>
            private Dictionary<string, UserEntry> usersDB;

            /// <summary>
            /// UserEntry-Liste im Workspace
            /// Key = UserEntry ID
            /// </summary>
            private Dictionary<string, UserEntry> usersWorkspace;

            /// <summary>
            /// UserEntry-Liste zusammengeführt
            /// Key = UserEntry ID
            /// </summary>
            private Dictionary<string, UserEntry> usersMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_Users(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null; the DB, workspace and merged
                // views are kept as separate maps.
                usersDB = new Dictionary<string, UserEntry>();
                usersWorkspace = new Dictionary<string, UserEntry>();
                usersMerged = new Dictionary<string, UserEntry>();
            }

            /// <summary>
            /// UserDB
            /// </summary>
            public Dictionary<string, UserEntry> UsersDB
            {
                get { return this.usersDB; }
                // The setter replaces the whole dictionary reference. Code holding the previous
                // dictionary keeps the old contents, and assigning null is not rejected.
                set { this.usersDB = value; }
            }

            /// <summary>
            /// UserWorkspace
            /// </summary>
            public Dictionary<string, UserEntry> UsersWorkspace
            {
                get { return this.usersWorkspace; }
                set { this.usersWorkspace = value; }
            }

            /// <summary>
            /// UserMerged
            /// </summary>
            public Dictionary<string, UserEntry> UsersMerged
            {
                get { return this.usersMerged; }
                set { this.usersMerged = value; }
            }
        }
        #endregion

        #region Parameter_EventClasses
        /// <summary>
        /// Klasse für den Parameter EventClasses
        /// </summary>
        private class Parameter_EventClasses : Parameter
        {
            /// <summary>
            /// EventClassEntry-Liste in DB
            /// Key = EventClass ID
            /// </summary>
            private Dictionary<string, EventClassEntry> eventClassesDB;

            /// <summary>
            /// EventClassEntry-Liste im Workspace
            /// Key = EventClass ID
            /// </summary>
            private Dictionary<string, EventClassEntry> eventClassesWorkspace;

            /// <summary>
            /// EventClassEntry-Liste zusammengeführt
            /// Key = EventClass ID
            /// </summary>
            private Dictionary<string, EventClassEntry> eventClassesMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_EventClasses(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                eventClassesDB = new Dictionary<string, EventClassEntry>();
                eventClassesWorkspace = new Dictionary<string, EventClassEntry>();
                eventClassesMerged = new Dictionary<string, EventClassEntry>();
            }

            /// <summary>
            /// EventClassDB
            /// </summary>
            public Dictionary<string, EventClassEntry> EventClassesDB
            {
                get { return this.eventClassesDB; }
                set { this.eventClassesDB = value; }
            }

            /// <summary>
            /// EventClassWorkspace
            /// </summary>
            public Dictionary<string, EventClassEntry> EventClassesWorkspace
            {
                get { return this.eventClassesWorkspace; }
                set { this.eventClassesWorkspace = value; }
            }

            /// <summary>
            /// EventClassMerged
            /// </summary>
            public Dictionary<string, EventClassEntry> EventClassesMerged
            {
                get { return this.eventClassesMerged; }
                set { this.eventClassesMerged = value; }
            }
        }
        #endregion
        
        #region Parameter_EventGroups
        /// <summary>
        /// Klasse für den Parameter EventGroups
        /// </summary>
        private class Parameter_EventGroups : Parameter
        {
            /// <summary>
            /// EventGroupEntry-Liste in DB
            /// Key = EventGroup ID
            /// </summary>
            private Dictionary<string, EventGroupEntry> eventGroupsDB;

            /// <summary>
            /// EventGroupEntry-Liste im Workspace
            /// Key = EventGroup ID
            /// </summary>
            private Dictionary<string, EventGroupEntry> eventGroupsWorkspace;

            /// <summary>
            /// EventGroupEntry-Liste zusammengeführt
            /// Key = EventGroup ID
            /// </summary>
            private Dictionary<string, EventGroupEntry> eventGroupsMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_EventGroups(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                eventGroupsDB = new Dictionary<string, EventGroupEntry>();
                eventGroupsWorkspace = new Dictionary<string, EventGroupEntry>();
                eventGroupsMerged = new Dictionary<string, EventGroupEntry>();
            }

            /// <summary>
            /// EventGroupsDB
            /// </summary>
            public Dictionary<string, EventGroupEntry> EventGroupsDB
            {
                get { return this.eventGroupsDB; }
                set { this.eventGroupsDB = value; }
            }

            /// <summary>
            /// EventGroupsWorkspace
            /// </summary>
            public Dictionary<string, EventGroupEntry> EventGroupsWorkspace
            {
                get { return this.eventGroupsWorkspace; }
                set { this.eventGroupsWorkspace = value; }
            }

            /// <summary>
            /// EventGroupsMerged
            /// </summary>
            public Dictionary<string, EventGroupEntry> EventGroupsMerged
            {
                get { return this.eventGroupsMerged; }
                set { this.eventGroupsMerged = value; }
            }
        }
        #endregion

        #region Parameter_Equipments
        /// <summary>
        /// Klasse für den Parameter Equipments
        /// </summary>
        private class Parameter_Equipments : Parameter
        {
            /// <summary>
            /// Equipment-Liste in der Datenbanktabelle
            /// Key = Equipment ID
            /// </summary>
            private Dictionary<string, EquipmentEntry> equipmentsDB;

            /// <summary>
            /// Equipment-Liste im Workspace
            /// Key = Equipment ID
            /// </summary>
            private Dictionary<string, EquipmentEntry> equipmentsWorkspace;

            /// <summary>
            /// Equipment-Liste zusammengeführt
            /// Key = Equipment ID
            /// </summary>
            private Dictionary<string, EquipmentEntry> equipmentsMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_Equipments(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                equipmentsDB = new Dictionary<string, EquipmentEntry>();
                equipmentsWorkspace = new Dictionary<string, EquipmentEntry>();
                equipmentsMerged = new Dictionary<string, EquipmentEntry>();
            }

            /// <summary>
            /// EquipmentDB
            /// </summary>
            public Dictionary<string, EquipmentEntry> EquipmentsDB
            {
                get { return this.equipmentsDB; }
                set { this.equipmentsDB = value; }
            }

            /// <summary>
            /// EquipmentWorkspace
            /// </summary>
            public Dictionary<string, EquipmentEntry> EquipmentsWorkspace
            {
                get { return this.equipmentsWorkspace; }
                set { this.equipmentsWorkspace = value; }
            }

            /// <summary>
            /// EquipmentMerged
            /// </summary>
            public Dictionary<string, EquipmentEntry> EquipmentsMerged
            {
                get { return this.equipmentsMerged; }
                set { this.equipmentsMerged = value; }
            }
        }
        #endregion

        #region Parameter_Projects
        /// <summary>
        /// Klasse für den Parameter Projects
        /// </summary>
        private class Parameter_Projects : Parameter
        {
            /// <summary>
            /// Project-Liste in der Datenbanktabelle
            /// Key = Project ID
            /// </summary>
            private Dictionary<string, ProjectEntry> projectsDB;

            /// <summary>
            /// Project-Liste im Workspace
            /// Key = Project ID
            /// </summary>
            private Dictionary<string, ProjectEntry> projectsWorkspace;

            /// <summary>
            /// Project-Liste zusammengeführt
            /// Key = Project ID
            /// </summary>
            private Dictionary<string, ProjectEntry> projectsMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_Projects(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                projectsDB = new Dictionary<string, ProjectEntry>();
                projectsWorkspace = new Dictionary<string, ProjectEntry>();
                projectsMerged = new Dictionary<string, ProjectEntry>();
            }

            /// <summary>
            /// ProjectDB
            /// </summary>
            public Dictionary<string, ProjectEntry> ProjectsDB
            {
                get { return this.projectsDB; }
                set { this.projectsDB = value; }
            }

            /// <summary>
            /// ProjectWorkspace
            /// </summary>
            public Dictionary<string, ProjectEntry> ProjectsWorkspace
            {
                get { return this.projectsWorkspace; }
                set { this.projectsWorkspace = value; }
            }

            /// <summary>
            /// ProjectMerged
            /// </summary>
            public Dictionary<string, ProjectEntry> ProjectsMerged
            {
                get { return this.projectsMerged; }
                set { this.projectsMerged = value; }
            }
        }
        #endregion

        #region Parameter_Variables
        /// <summary>
        /// Klasse für den Parameter Variables
        /// </summary>
        private class Parameter_Variables : Parameter
        {
            /// <summary>
            /// Variable-Liste in der Datenbanktabelle
            /// Key = VariableEntry ID
            /// </summary>
            private Dictionary<string, VariableEntry> variablesDB;

            /// <summary>
            /// Variable-Liste im Workspace
            /// Key = VariableEntry ID
            /// </summary>
            private Dictionary<string, VariableEntry> variablesWorkspace;

            /// <summary>
            /// Variable-Liste zusammengeführt
            /// Key = VariableEntry ID
            /// </summary>
            private Dictionary<string, VariableEntry> variablesMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_Variables(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                variablesDB = new Dictionary<string, VariableEntry>();
                variablesWorkspace = new Dictionary<string, VariableEntry>();
                variablesMerged = new Dictionary<string, VariableEntry>();
            }

            /// <summary>
            /// VariablesDB
            /// </summary>
            public Dictionary<string, VariableEntry> VariablesDB
            {
                get { return this.variablesDB; }
                set { this.variablesDB = value; }
            }

            /// <summary>
            /// VariablesWorkspace
            /// </summary>
            public Dictionary<string, VariableEntry> VariablesWorkspace
            {
                get { return this.variablesWorkspace; }
                set { this.variablesWorkspace = value; }
            }

            /// <summary>
            /// VariablesMerged
            /// </summary>
            public Dictionary<string, VariableEntry> VariablesMerged
            {
                get { return this.variablesMerged; }
                set { this.variablesMerged = value; }
            }
        }
        #endregion

        #region Parameter_Archives
        /// <summary>
        /// Klasse für den Parameter Archives
        /// </summary>
        private class Parameter_Archives : Parameter
        {
            /// <summary>
            /// Archiv-Liste in der Datenbanktabelle
            /// Key = ArchiveEntry ID
            /// </summary>
            private Dictionary<string, ArchiveEntry> archivesDB;

            /// <summary>
            /// Archiv-Liste im Workspace
            /// Key = ArchiveEntry ID
            /// </summary>
            private Dictionary<string, ArchiveEntry> archivesWorkspace;

            /// <summary>
            /// Archiv-Liste zusammengeführt
            /// Key = ArchiveEntry ID
            /// </summary>
            private Dictionary<string, ArchiveEntry> archivesMerged;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="name">Name des Parameter</param>
            public Parameter_Archives(string name)
                : base(name)
            {
                // All three dictionaries start empty and non-null.
                archivesDB = new Dictionary<string, ArchiveEntry>();
                archivesWorkspace = new Dictionary<string, ArchiveEntry>();
                archivesMerged = new Dictionary<string, ArchiveEntry>();
            }

            /// <summary>
            /// ArchivesDB
            /// </summary>
            public Dictionary<string, ArchiveEntry> ArchivesDB
            {
                get { return this.archivesDB; }
                set { this.archivesDB = value; }
            }

            /// <summary>
            /// ArchivesWorkspace
            /// </summary>
            public Dictionary<string, ArchiveEntry> ArchivesWorkspace
            {
                get { return this.archivesWorkspace; }
                set { this.archivesWorkspace = value; }
            }

            /// <summary>
            /// ArchivesMerged
            /// </summary>
            public Dictionary<string, ArchiveEntry> ArchivesMerged
            {
                get { return this.archivesMerged; }
                set { this.archivesMerged = value; }
            }
        }
        #endregion

        #region ExportHistory Class
        /// <summary>
        /// Klasse dia eine Zeile der Exporthistory darstellt
        /// </summary>
        public class ExportHistory
        {
            /// <summary>
            /// ID des Exports
            /// </summary>
            public int ID { get; set; }

            /// <summary>
            /// Benutzername
            /// </summary>
            public string UserName { get; set; }

            /// <summary>
            /// Zeitstempel des Exports
            /// </summary>
            public DateTime TimeStamp { get; set; }

            public string ChangedProjects { get; set; }

            public Guid GlobalProject { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ExportHistory()
            {
                // The string members start empty rather than null, so they can be concatenated or
                // written without null checks.
                this.UserName = string.Empty;
                // new DateTime() is DateTime.MinValue, which marks a timestamp that was never set.
                this.TimeStamp = new DateTime();
                this.ChangedProjects = string.Empty;
                // Guid.Empty marks a global project that was not assigned.
                this.GlobalProject = Guid.Empty;
            }
        }
        #endregion

        #region Entry(base) Class
        /// <summary>
        /// Basisklasse für die Einträge der Listen
        /// </summary>
        public class Entry
        {
            /// <summary>
            /// Eintrag ist in ListView angewält
            /// </summary>
            public bool IsSelected { get; set; }

            /// <summary>
            /// Eintrag muss am Ende in die Tabelle eingefügt werden
            /// </summary>
            public bool IsInsert { get; set; }

            /// <summary>
            /// Eintrag ist in Tabelle existent und muss am ENde geändert werden
            /// </summary>
            public bool IsUpdate { get; set; }

            /// <summary>
            /// Variable wurde umbenannt
            /// </summary>
            public bool IsRenamed { get; set; }

            /// <summary>
            /// Eintrag wird am Ende aus der Tabelle gelöscht
            /// </summary>
            public bool IsDeleted { get; set; }

            /// <summary>
            /// PrimaryKey in der Datenbanktabelle
            /// </summary>
            public int ID { get; set; }

            /// <summary>
            /// Einzigartiger Identifier in der Datenbank (speziell für die Variablensuche im Analyzer)
            /// </summary>
            public string Reference { get; set; }

            /// <summary>
            /// Eintragsname in der REMA oder in der Datenbank
            /// </summary>
            public string Visualname { get; set; }

            /// <summary>
            /// Eintragsbeschreibung
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Tags, die auf welche Entrys in der Datenbank verweisen
            /// </summary>
            public string Import_Tag { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public Entry()
            {
                // All flags start false, so a new entry is neither insert, update, rename nor
                // delete until a flag is set explicitly.
                this.IsSelected = false;
                this.IsInsert = false;
                this.IsUpdate = false;
                this.IsRenamed = false;
                this.IsDeleted = false;
                // 0 is used as the ID of an entry not yet read from the table.
                this.ID = 0;
                // The string members start as empty strings, never null.
                this.Reference = string.Empty;
                this.Visualname = string.Empty;
                this.Description = string.Empty;
                this.Import_Tag = string.Empty;
            }
        }
        #endregion

        #region UserEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Usertabelle darstellt
        /// </summary>
        public class UserEntry : Entry
        {
            /// <summary>
            /// Rollen und Projekte der Berechtigung
            /// </summary>
            public string Roles { get; set; }

            /// <summary>
            /// Rechte der Berechtigun
            /// </summary>
            public string Rights { get; set; }

            /// <summary>
            /// Username in der REMA
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public UserEntry()
            {
                // Import_Tag was already emptied by the Entry constructor; this sets it again to
                // the same value.
                this.Name = string.Empty;
                this.Roles = string.Empty;
                this.Rights = string.Empty;
                this.Import_Tag = string.Empty;
            }
        }
        #endregion

        #region EventGroupEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der EventGroups darstellt
        /// </summary>
        public class EventGroupEntry : Entry
        {
            /// <summary>
            /// Name der Eventgroup
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_R { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_G { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_B { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public EventGroupEntry()
            {
                // Each color component is a byte from 0 to 255, and all three start at 0.
                this.Name = string.Empty;
                this.Color_R = 0;
                this.Color_G = 0;
                this.Color_B = 0;
            }
        }
        #endregion

        #region EventClassEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Eventclasses darstellt
        /// </summary>
        public class EventClassEntry : Entry
        {
            /// <summary>
            /// Name der Eventclass
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_R { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_G { get; set; }

            /// <summary>
            /// Die Anteile der Farben
            /// </summary>
            public byte Color_B { get; set; }

            /// <summary>
            /// Priorität der Eventclass
            /// </summary>
            public short Severity { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public EventClassEntry()
            {
                // Severity is a short and starts at 0, as do the three byte color components.
                this.Name = string.Empty;
                this.Color_R = 0;
                this.Color_G = 0;
                this.Color_B = 0;
                this.Severity = 0;
            }
        }
        #endregion

        #region ProjectEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Projekte darstellt
        /// </summary>
        public class ProjectEntry : Entry
        {
            /// <summary>
            /// Bildschirmname der primären Station, auf der das Projekt gestartet werden soll
            /// </summary>
            public string Server { get; set; }

            /// <summary>
            /// Bildschirmname der Standbyserver, auf der das Projekt gestartet werden soll
            /// </summary>
            public string Standby { get; set; }

            /// <summary>
            /// Laufen andere Projekte auf der primären- bzw. Redundanzstation
            /// </summary>
            public bool IsNetworkActive { get; set; }

            /// <summary>
            /// EquipmentShiftEntry-Liste im Workspace
            /// </summary>
            public Dictionary<string, EquipmentShiftEntry> EquipmentShiftCollection;

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ProjectEntry()
            {
                this.Server = string.Empty;
                this.Standby = string.Empty;
                this.IsNetworkActive = false;
                // Starts empty, so callers can add shifts without checking for null.
                EquipmentShiftCollection = new Dictionary<string, EquipmentShiftEntry>();
            }
        }
        #endregion

        #region EquipmentEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Equipment darstellt
        /// </summary>
        public class EquipmentEntry : Entry
        {
            /// <summary>
            /// Verschachtelungsebene des Equipments
            /// </summary>
            public int NestingLevel { get; set; }

            /// <summary>
            /// ID des übergeordnete Equipments
            /// </summary>
            public int ParentId { get; set; }

            /// <summary>
            /// Guid des übergeordnete Equipments
            /// </summary>
            public Guid ParentGuid { get; set; }

            /// <summary>
            /// ID des zugehörigen Modelequipments
            /// </summary>
            public int ModelId { get; set; }

            /// <summary>
            /// Guid des zugehörigen Modelequipments
            /// </summary>
            public Guid ModelGuid { get; set; }

            /// <summary>
            /// Parent-ID des Equipments
            /// </summary>
            public Guid ParentReference { get; set; }

            /// <summary>
            /// Die Informationen des Equipments liegen in der Datenbank vor
            /// </summary>
            public bool DbInfoAvailable { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public EquipmentEntry()
                : base()
            {
                // The IDs start at 0 and the Guids at Guid.Empty. DbInfoAvailable is not set here
                // and keeps its default of false.
                this.NestingLevel = 0;
                this.ParentId = 0;
                this.ParentGuid = Guid.Empty;
                this.ModelId = 0;
                this.ModelGuid = Guid.Empty;
                this.ParentReference = Guid.Empty;
            }
        }
        #endregion

        #region VariableEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Variable darstellt
        /// </summary>
        public class VariableEntry : Entry
        {
            /// <summary>
            /// ID des Projekts in der Variable relevant ist
            /// </summary>
            public int ProjectID { get; set; }

            /// <summary>
            /// Datentyp
            /// </summary>
            public short Datatype { get; set; }

            /// <summary>
            /// Bedeutung
            /// </summary>
            public string Meaning { get; set; }

            /// <summary>
            /// erste Bedeutung
            /// </summary>
            public string FirstMeaning { get; set; }

            /// <summary>
            /// Folgebdeutungen
            /// </summary>
            public List<string> FollowMeanings { get; set; }

            /// <summary>
            /// Stati
            /// Dictionary<string, StateNameEntry>
            /// Key = VariableID + StateValue
            /// </summary>
            public Dictionary<string, StateNameEntry> StateNameCollection;

            /// <summary>
            /// Laufzeitstati
            /// </summary>
            public List<Waterfall> Waterfalls { get; set; }

            /// <summary>
            /// Bereichsgrenzen
            /// </summary>
            public double RangeMax { get; set; }

            /// <summary>
            /// Bereichsgrenzen
            /// </summary>
            public double RangeMin { get; set; }

            public string Unit { get; set; }

            public short Decimals { get; set; }

            public double HysteresisNeg { get; set; }

            public double HysteresisPos { get; set; }

            /// <summary>
            /// Grenzwertmeldungen
            /// </summary>
            public double[,] Limit { get; set; }

            /// <summary>
            /// Guid des Projekts in der Variable steht
            /// </summary>
            public Guid ProjectGuid { get; set; }

            /// <summary>
            /// Guids der Equipments in der Variable steht
            /// </summary>
            public List<string> EquipmentGuid { get; set; }

            /// <summary>
            /// Ist ein Rema-Prozessbild der Variable verknüpft
            /// </summary>
            public bool IsRemaLinked { get; set; }

            /// <summary>
            /// Name des Rema-Prozessbildes
            /// </summary>
            public string LinkedRema { get; set; }

            /// <summary>
            /// Equipment, in dem die Variable steht
            /// </summary>
            public EquipmentEntry Equipment { get; set; }

            /// <summary>
            /// PV-ID
            /// </summary>
            public int PvID { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public VariableEntry()
            {
                this.ProjectID = 0;
                this.Datatype = 0;
                this.Meaning = string.Empty;
                this.FirstMeaning = string.Empty;
                // All list members start empty rather than null, which the Is...Equal methods
                // depend on when they read Count.
                this.FollowMeanings = new List<string>();
                this.Waterfalls = new List<Waterfall>();
                // The float literal widens to an exact double 0.0.
                this.RangeMax = 0.0f;
                this.RangeMin = 0.0f;
                this.Unit = string.Empty;
                this.Decimals = 0;
                this.HysteresisNeg = 0.0;
                this.HysteresisPos = 0.0;
                // A 4 by 2 array with every cell starting at 0.0. Code reading Limit relies on
                // these dimensions; a different shape throws IndexOutOfRangeException for indices
                // that no longer exist.
                double[,] _Limit = new double[4, 2];
                this.Limit = _Limit;
                this.ProjectGuid = Guid.Empty;
                this.EquipmentGuid = new List<string>();
                this.IsRemaLinked = false;
                this.LinkedRema = string.Empty;
                this.PvID = 0;
                // Initialized so that IsStateNameCollectionEqual can read Count without a null
                // check. Equipment is not set here and stays null.
                this.StateNameCollection = new Dictionary<string, StateNameEntry>();
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei Waterfalllisten identisch sind
            /// </summary>
            /// <param name="OtherWaterfall">Zu vergleichende Waterfallliste</param>
            /// <returns>sind die Listne gleich</returns>
            public bool IsWaterfallListEqual(List<Waterfall> OtherWaterfall)
            {
                // The empty check only short-circuits; Except would give the same answer. A null
                // argument throws on .Count.
                if (this.Waterfalls.Count == 0 &&
                    OtherWaterfall.Count == 0)
                {
                    return true;
                }

                // Except works as a set difference, so order and duplicates are ignored: [a, a, b]
                // equals [b, a]. Matching uses Waterfall's default equality comparer, so the
                // result depends on how Waterfall defines Equals and GetHashCode.
                IEnumerable<Waterfall> aMissingInB = this.Waterfalls.Except(OtherWaterfall);
                IEnumerable<Waterfall> bMissingInA = OtherWaterfall.Except(this.Waterfalls);

                // The lists are equal only when neither side has an element missing from the
                // other. Count() enumerates each deferred Except query once here.
                if (aMissingInB.Count() > 0 ||
                    bMissingInA.Count() > 0)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei Equipmentlisten identisch sind
            /// </summary>
            /// <param name="OtherEquipmentGuids">Zu vergleichende Equipmentliste</param>
            /// <returns>sind die Listen gleich</returns>
            public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
            {
                // A null argument throws on .Count. Two empty lists are equal.
                if (this.EquipmentGuid.Count == 0 &&
                    OtherEquipmentGuids.Count == 0)
                {
                    return true;
                }

                // This is a set comparison with the default string comparer, which is ordinal and
                // case-sensitive. ["a", "a"] equals ["a"], but "A" differs from "a".
                IEnumerable<string> aMissingInB = this.EquipmentGuid.Except(OtherEquipmentGuids);
                IEnumerable<string> bMissingInA = OtherEquipmentGuids.Except(this.EquipmentGuid);

                if (aMissingInB.Count() > 0 ||
                    bMissingInA.Count() > 0)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei Folgebedeutungslisten identisch sind
            /// </summary>
            /// <param name="OtherFollowMeanings">Zu vergleichende Folgenbedeutunhslistel</param>
            /// <returns>sind die Listen gleich</returns>
            public bool IsFollowingMeaningsEqual(List<string> OtherFollowMeanings)
            {
                // Same rules as the other list comparisons: null throws, and two empty lists are
                // equal.
                if (this.FollowMeanings.Count == 0 &&
                    OtherFollowMeanings.Count == 0)
                {
                    return true;
                }

                // Order and repetition of follow meanings are ignored. ["x", "y"] and ["y", "x",
                // "x"] count as equal under this ordinal set comparison.
                IEnumerable<string> aMissingInB = this.FollowMeanings.Except(OtherFollowMeanings);
                IEnumerable<string> bMissingInA = OtherFollowMeanings.Except(this.FollowMeanings);

                if (aMissingInB.Count() > 0 ||
                    bMissingInA.Count() > 0)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei Stateslisten identisch sind
            /// </summary>
            /// <param name="OtherStateNameEntries">Zu vergleichende Stateslistel</param>
            /// <returns>sind die Listen gleich</returns>
            public bool IsStateNameCollectionEqual(Dictionary<string, StateNameEntry> OtherStateNameEntries)
            {
                // Equal counts plus every key of this collection present in the other means both
                // hold exactly the same key set, since dictionary keys are unique.
                if (this.StateNameCollection.Count != OtherStateNameEntries.Count)
                {
                    return false;
                }

                // Only keys are compared. Two collections with the same keys but a different
                // StateText, RemaName or other value count as equal.
                foreach (KeyValuePair<string, StateNameEntry> stateName in this.StateNameCollection)
                {
                    if (!OtherStateNameEntries.ContainsKey(stateName.Key))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion
        
        #region StateNameEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Stati darstellt
        /// </summary>
        public class StateNameEntry : Entry
        {
            /// <summary>
            /// Die ID der Variaben ist dem State zugeordnet ist
            /// </summary>
            public int VariableID { get; set; }

            /// <summary>
            /// Statuswert
            /// </summary>
            public Int64 StateValue { get; set; }

            /// <summary>
            /// Statustext
            /// </summary>
            public string StateText { get; set; }

            /// <summary>
            /// Remaname
            /// </summary>
            public string RemaName { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public StateNameEntry()
            {
                this.VariableID = 0;
                this.StateValue = 0;
                this.StateText = string.Empty;
                this.RemaName = string.Empty;
            }
        }
        #endregion

        #region ArchiveEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Archive darstellt
        /// </summary>
        public class ArchiveEntry : Entry
        {
            /// <summary>
            /// ProjektID
            /// </summary>
            public int Project_ID { get; set; }

            /// <summary>
            /// Cycletime
            /// </summary>
            public Int64 Cycletime { get; set; }

            /// <summary>
            /// Stapelarchiv
            /// </summary>
            public bool BatchArchive { get; set; }

            /// <summary>
            /// Projektguid
            /// </summary>
            public Guid ProjectGuid { get; set; }

            /// <summary>
            /// LongName
            /// </summary>
            public string LongName { get; set; }

            /// <summary>
            /// Quelle
            /// </summary>
            public string SourceShortName { get; set; }

            /// <summary>
            /// ShortName
            /// </summary>
            public string ArchiveShortName { get; set; }

            /// <summary>
            /// Parent ID
            /// </summary>
            public int Parent_ID { get; set; }

            /// <summary>
            /// Auslösemodus (On Change, Periodisch, On Change sofort sichern, Kommando sofort Sichern)
            /// </summary>
            public Int64 DynPropertyModus { get; set; }

            /// <summary>
            /// Auslösung (Zyklische Sicherung, An, Aus)
            /// </summary>
            public Int64 DynPropertyCyclic { get; set; }

            /// <summary>
            /// Zeitdifferenz
            /// </summary>
            public Int64 DynPropertyTimeGap { get; set; }

            /// <summary>
            /// Scanrate in Millisekunden
            /// </summary>
            public Int64 DynPropertySavingCycle { get; set; }

            /// <summary>
            /// Entkopplung des Archivs vom darüberliegende Archiv
            /// 0 = hirachische Mitarchivierung
            /// 1 = Sicherung im packet-basierten Modus
            /// 2 = Sicherung im Ereignis-Modus
            /// </summary>
            public int FollowArchiveDepth { get; set; }

            /// <summary>
            /// VariableArchiveCollection
            /// </summary>
            public Dictionary<string, ArchiveVariableEntry> VariableArchiveCollection;

            /// <summary>
            /// Guids of Equipments or GEquipments
            /// </summary>
            public List<string> EquipmentGuid { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ArchiveEntry()
            {
                // Project_ID and Parent_ID of 0 are the same defaults Entry uses for an unsaved
                // ID.
                this.Project_ID = 0;
                this.Cycletime = 0;
                this.BatchArchive = false;
                // new Guid() is the same value as Guid.Empty.
                this.ProjectGuid = new Guid();
                this.LongName = string.Empty;
                this.SourceShortName = string.Empty;
                this.ArchiveShortName = string.Empty;
                this.Parent_ID = 0;
                this.DynPropertyModus = 0;
                this.DynPropertyCyclic = 0;
                this.DynPropertyTimeGap = 0;
                this.DynPropertySavingCycle = 0;
                this.FollowArchiveDepth = 0;
                // Both collections start empty and non-null, which
                // IsVariableArchiveCollectionEqual and IsEquipmentGuidEqual rely on.
                VariableArchiveCollection = new Dictionary<string, ArchiveVariableEntry>();
                this.EquipmentGuid = new List<string>();
            }

            /// <summary>
            /// Setzen des Cycletimes
            /// </summary>
            public void SetCycletime(Int64 DynPropertieModus, Int64 DynPropertiesCyclic, Int64 DynPropertiesTimeGap)
            {
                // The order of the checks matters. Both DynPropertieModus ranges are tested before
                // DynPropertiesCyclic, so modus 2050 with cyclic 1 yields -1, not the time gap.
                // The range is 2048 to 2051 inclusive.
                if(DynPropertieModus >= 2048 &&
                    DynPropertieModus < 2052)
                {
                    this.Cycletime = -1;
                    return;
                }

                // Strictly greater: 4096 itself falls through to the cyclic checks.
                if(DynPropertieModus > 4096)
                {
                    this.Cycletime = -2;
                    return;                    
                }

                // Only here does a caller-supplied value become the cycle time. For example, a
                // time gap of 500 stores 500 unchanged.
                if(DynPropertiesCyclic == 1)
                {
                    this.Cycletime = DynPropertiesTimeGap;
                    return;             
                }

                // For any cyclic value other than 1, 2 or 3, Cycletime is left at its previous
                // value, which is 0 for a freshly constructed entry.
                if(DynPropertiesCyclic == 2 ||
                    DynPropertiesCyclic == 3)
                {
                    this.Cycletime = 0;
                    return;
                }
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei Equipmentlisten identisch sind
            /// </summary>
            /// <param name="OtherEquipmentGuids">Zu vergleichende Equipmentliste</param>
            /// <returns>sind die Listen gleich</returns>
            public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
            {
                // A null argument throws on .Count. Two empty lists are equal.
                if (this.EquipmentGuid.Count == 0 &&
                    OtherEquipmentGuids.Count == 0)
                {
                    return true;
                }

                // Set comparison with the ordinal, case-sensitive default string comparer. Order
                // and duplicates do not affect the result.
                IEnumerable<string> aMissingInB = this.EquipmentGuid.Except(OtherEquipmentGuids);
                IEnumerable<string> bMissingInA = OtherEquipmentGuids.Except(this.EquipmentGuid);

                if (aMissingInB.Count() > 0 ||
                    bMissingInA.Count() > 0)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Methode gibt zurück, ob zwei VariableArchiveCollection-Listen identisch sind
            /// </summary>
            /// <param name="OtherArchiveVariableEntries">Zu vergleichende VariableArchiveCollection-Liste</param>
            /// <returns>sind die Listen gleich</returns>
            public bool IsVariableArchiveCollectionEqual(Dictionary<string, ArchiveVariableEntry> OtherArchiveVariableEntries)
            {
                // Equal counts plus all keys present in the other dictionary means identical key
                // sets.
                if (this.VariableArchiveCollection.Count != OtherArchiveVariableEntries.Count)
                {
                    return false;
                }

                // Only keys are checked. A changed Commpression or Variable_ID under an existing
                // key is not detected.
                foreach (KeyValuePair<string, ArchiveVariableEntry> stateName in this.VariableArchiveCollection)
                {
                    if (!OtherArchiveVariableEntries.ContainsKey(stateName.Key))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion

        #region ArchiveVariableEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der Archivvariablen darstellt
        /// </summary>
        public class ArchiveVariableEntry : Entry
        {
            /// <summary>
            /// ArchiveID
            /// </summary>
            public int Archive_ID { get; set; }

            /// <summary>
            /// Variable_ID
            /// </summary>
            public int Variable_ID { get; set; }

            /// <summary>
            /// Commpression
            /// </summary>
            public int Commpression { get; set; }

            /// <summary>
            /// VarPvID
            /// </summary>
            public int VarPvID { get; set; }

            /// <summary>
            /// ProjectGuid
            /// </summary>
            public string ProjectGuid { get; set; }

            /// <summary>
            /// ArchiveShortName
            /// </summary>
            public string ArchiveShortName { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ArchiveVariableEntry()
            {
                // ArchiveShortName is not assigned here and stays null, unlike ProjectGuid, which
                // starts as an empty string.
                this.Archive_ID = 0;
                this.Variable_ID = 0;
                this.Commpression = 0;
                this.VarPvID = 0;
                this.ProjectGuid = string.Empty;
            }

            /// <summary>
            /// Zuweisung des Kompressions anhand des Komprissionstyps des REMAs
            /// </summary>
            public void ConvertCompressionForMetaData(int DynCalculation)
            {
                // Maps 49, 50, 51 and 52 to 1, 2, 3 and 4 in that order, i.e. DynCalculation - 48
                // for those four. Every other input, including 48 and 53, resets Commpression to
                // 0.
                switch (DynCalculation)
                {
                    case 49:
                        { 
                            this.Commpression = 1;
                            break;
                        }
                    case 50:
                        { 
                            this.Commpression = 2;
                            break;
                        }
                    case 51:
                        { 
                            this.Commpression = 3;
                            break;
                        }
                    case 52:
                        { 
                            this.Commpression = 4;
                            break;
                        }
                    default:                        { 
                            this.Commpression = 0;
                            break;
                        }                        
                }
            }
        }
        #endregion

        #region EquipmentShiftEntry Class
        /// <summary>
        /// Klasse dia eine Zeile der Liste der GrEquipmentShifts darstellt
        /// </summary>
        public class EquipmentShiftEntry : Entry
        {
            /// <summary>
            /// ProjectID
            /// </summary>
            public int Project_ID { get; set; }

            /// <summary>
            /// EquipmentID
            /// </summary>
            public int Equipment_ID { get; set; }

            /// <summary>
            /// Equipment GUID
            /// </summary>
            public Guid PfsGrEqGuid { get; set; }

            /// <summary>
            /// ProjectGUID
            /// </summary>
            public Guid ProjectGuid { get; set; }

            /// <summary>
            /// Shift
            /// </summary>
            public string Shift { get; set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public EquipmentShiftEntry()
                : base()
            {
                // Both Guid fields start as Guid.Empty and both IDs as 0.
                this.Project_ID = 0;
                this.Equipment_ID = 0;
                this.PfsGrEqGuid = Guid.Empty;
                this.ProjectGuid = Guid.Empty;
                this.Shift = string.Empty;
            }
        }
        #endregion

        #endregion
    }

    #region    "Workspace Collector DataCollector"
    #region WorkspaceCollector_new
    public partial class Wizard_Analyzer_Export : System.Windows.Forms.Form
    {
        /// <summary>
        /// WorkspaceCollector
        /// </summary>
        public partial class WorkspaceCollector : DataCollector
        {
            #region "remaList"
            /// <summary>
            /// Sucht in einem Rema-Prozessbild alle Binärstati und alle gesetzten Bits. Weiterhin wird die linkedVarId auf Basis des ReaMask bestimmmt.
            /// Die Angaben werden dann in der global existierende Liste remaList abgelegt. 
            /// Da im spez Fall dann auch jede ID einzigartig sein muss, wird ein einfaches IF genutzt. Alternativ wäre evtl auch ein Dictionary ohne
            /// ID als Key möglich, das aber ist sehr grob (man erinnere sich alleine daran wieviele Prozessbilder auch mehrfach die Variablen 
            /// verwenden)
            /// </summary>
            /// <param name="pZRema">übergebene IRema</param>
            private void checkStateMultiBinaerRema(IRema pZRema)
            {
                try
                {
                    // The ID is converted inside the try block. If "ID" cannot be converted to
                    // Int32, the exception skips this whole Rema and nothing reaches remaList.
                    RemaInfo remaInformation = new RemaInfo
                    {
                        Name = pZRema.Name,
                        ID = Convert.ToInt32(pZRema.get_DynProperties("ID")),
                        Type = pZRema.Type
                    };

                    // Reads state indices 1 through StateCount - 1; the upper bound is exclusive
                    // and StateItem(0) is never requested, so a Rema with a StateCount of 0 or 1
                    // adds no states.
                    for (int lngStateCnt = 1; lngStateCnt < pZRema.StateCount; lngStateCnt++)
                    {
                        IState State;
                        State = pZRema.StateItem((object)(lngStateCnt));

                        // Only binary states are collected. Every other CheckArt is passed over
                        // without touching remaInformation.
                        if (State.CheckArt == (int)tpState.tpS_BINAER)
                        {
                            // States with ReaWertFlanke above zero are skipped. Only states whose
                            // ReaWertFlanke is zero or negative can contribute a bit pattern.
                            if (State.ReaWertFlanke > 0)
                            {
                                continue;
                            }

                            // Both properties go through Convert.ToInt64. A value that cannot be
                            // converted throws, and the catch below abandons the remaining states
                            // of this Rema as well.
                            Int64 ReaWertMaske = Convert.ToInt64(State.get_DynProperties("ReaWertMaske"));
                            Int64 ReaWert = Convert.ToInt64(State.get_DynProperties("ReaWert"));

                            // isMultiBinary is passed as true, so masks of up to 32 bits (2^32 -
                            // 1) are accepted here. A state whose mask is not of the form 2^n - 1
                            // is ignored.
                            if (checkReaMask(ReaWertMaske, true))
                            {
                                // Bits of ReaWert outside the mask are dropped. With mask 7,
                                // ReaWert 5 and ReaWert 13 both give 5, so those two states land
                                // on the same key.
                                Int64 remaRelatedBit = ReaWertMaske & ReaWert;

                                // The first state text per masked value wins. Later states with
                                // the same masked value are ignored rather than overwriting it or
                                // throwing on Add.
                                if (!remaInformation.States.ContainsKey(remaRelatedBit))
                                {
                                    remaInformation.States.Add(remaRelatedBit, State.Text);
                                }
                            }
                        }
                        // Drops the local reference before the next iteration. The next StateItem
                        // call assigns a new object anyway.
                        State = null;
                    }

                    // A Rema is stored only if it produced at least one binary state and its ID is
                    // not yet in remaList. For Remas that share an ID, the first one processed is
                    // kept.
                    if (remaInformation.States.Count > 0 && !remaList.ContainsKey(remaInformation.ID))
                    {
                        remaList.Add(remaInformation.ID, remaInformation);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only written with Debug.Print. The caller gets no signal, and a
                    // partly filled remaInformation is discarded.
                    Debug.Print("Error checkStateBinaerRema: " + ex.Message + " " + ex.Source);
                }

            }
            #endregion

            #region "checkReaMask"
            /// <summary>
            /// Prüft, ob die ReaMask eine gültige Bitmaske (2^n - 1, bis 16 bzw. 32 Bit) ist
            /// </summary>
            /// <param name="ReaMask">übergebene ReaMask des Binäraus</param>
            /// <returns>boolscher Wert ob gültige ReaMask gefunden wurde</returns>
            private bool checkReaMask(Int64 ReaMask, bool isMultiBinary)
            {
                // Accepts only masks of the form 2^n - 1, with n from 1 to 16, or up to 32 when
                // isMultiBinary is true. Zero, negative values and masks with gaps such as 5 are
                // rejected.
                try
                {
                    int end = 16;
                    if (isMultiBinary)
                    {
                        end = 32;
                    }

                    // Walks n upward. For 7 the loop ends at n = 3 with true. For 6 it also ends
                    // at n = 3, with false, because 7 already exceeds 6. At most end iterations
                    // run.
                    for (int lngCnt = 1; lngCnt <= end; lngCnt++)
                    {
                        // Math.Pow returns a double. Every value up to 2^32 - 1 is exact in a
                        // double, so the conversion to Int64 loses nothing. Example: n = 4 gives
                        // 15.
                        Int64 lngPow = Convert.ToInt64(Math.Pow(2, lngCnt) - 1);

                        if (ReaMask == lngPow)
                        {
                            return true;
                        }
                        else
                        {
                            // The candidates grow strictly, so once one exceeds the mask no later
                            // one can match. This ends the search early.
                            if (lngPow > ReaMask)
                            {
                                return false;
                            }
                        }
                    }

                    // Reached only when the mask is larger than every candidate. Examples are 2^17
                    // - 1 with isMultiBinary false, or any mask above 4294967295.
                    return false;
                }
                catch (Exception ex)
                {
                    // Any failure is logged through Debug.Print and treated as an invalid mask.
                    Debug.Print("Error checkReaMask: " + ex.Message);
                    return false;
                }
            }
            #endregion
        }
    }
    #endregion
    #endregion
}
