/*
 * Holds the working state of the export wizard. A settings page exposes database connection and
 * export options that are read from and written to a UserSettingsAnalyzerExport object, saving on
 * every assignment. One holder per entity kind (users, event classes, event groups, equipments,
 * projects, variables, archives, sankeys) keeps three string-keyed dictionaries for the DB,
 * Workspace and Merged sets, created empty in its constructor. Parameter_Sankeys also walks its
 * workspace diagrams and sets IsSankey on the archive, archive variable and variable dictionaries
 * passed in, so those lookups depend on how the caller built their keys.
 */
using System;
using System.Collections.Generic;

namespace DRABEVAN.Wizard_Export_220.Controller
{
  /// <summary>
  /// Common base for every parameter holder: it only keeps the name that each derived constructor
  /// passes through base(name).
  /// </summary>
  class Parameter
  {
    private string name;
    public Parameter(string _Name)
    {
      name = _Name;
    }
  }

  class Parameter_SettingPage : Parameter
  {
    #region Member

    /// <summary>
    /// Created once in the constructor; every property below reads and writes this object directly
    /// instead of keeping its own copy.
    /// </summary>
    UserSettingsAnalyzerExport userSettings;

    #endregion Member

    // Getter und Setter of member variables
    #region Getter und Setter

    public string DBHost
    {
      get { return userSettings.DBHost; }
      // Each assignment writes the value and calls Save at once, so setting four properties in a
      // row saves four times, and a value is persisted even if the wizard is cancelled later.
      set
      {
        userSettings.DBHost = value;

        userSettings.Save();
      }
    }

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
    /// This property reads and writes InitialCatalog; the setting's name differs from the
    /// property's.
    /// </summary>
    public string DBInstanze
    {
      get { return userSettings.InitialCatalog; }
      set
      {
        userSettings.InitialCatalog = value;

        userSettings.Save();
      }
    }

    public string DBUserID
    {
      get { return userSettings.UserID; }
      set
      {
        userSettings.UserID = value;

        userSettings.Save();
      }
    }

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
    /// Stored like the other options; nothing in this class checks it against the user ID and
    /// password values.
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

    public bool IsOnlyInsertAllowed
    {
      get { return userSettings.IsOnlyInsertAllowed; }
      set
      {
        userSettings.IsOnlyInsertAllowed = value;

        userSettings.Save();
      }
    }

    public bool IsDBDataSelected
    {
      get { return userSettings.IsDBDataSelected; }
      set
      {
        userSettings.IsDBDataSelected = value;

        userSettings.Save();
      }
    }
    #endregion Getter und Setter


    /// <summary>
    /// The settings object must exist before any property is touched, so it is built here after the
    /// base stores the name.
    /// </summary>
    public Parameter_SettingPage(string name)
      : base(name)
    {
      userSettings = new UserSettingsAnalyzerExport();
    }

  }//Parameter_SettingPage

  /// <summary>
  /// Holds users in three sets that callers fill and compare: DB, Workspace and Merged. The same
  /// pattern repeats for every entity kind below.
  /// </summary>
  class Parameter_Users : Parameter
  {
    private Dictionary<string, UserEntry> usersDB;
    private Dictionary<string, UserEntry> usersWorkspace;
    private Dictionary<string, UserEntry> usersMerged;

    public Parameter_Users(string name)
        : base(name)
    {
      // All three start empty rather than null, so callers can use Count or ContainsKey before any
      // load has happened.
      usersDB = new Dictionary<string, UserEntry>();
      usersWorkspace = new Dictionary<string, UserEntry>();
      usersMerged = new Dictionary<string, UserEntry>();
    }

    public Dictionary<string, UserEntry> UsersDB
    {
      get { return usersDB; }
      // The setter swaps the whole dictionary reference; code still holding the old dictionary
      // keeps seeing the old contents.
      set { usersDB = value; }
    }

    public Dictionary<string, UserEntry> UsersWorkspace
    {
      get { return usersWorkspace; }
      set { usersWorkspace = value; }
    }
    public Dictionary<string, UserEntry> UsersMerged
    {
      get { return usersMerged; }
      set { usersMerged = value; }
    }
  }//Parameter_Users

  class Parameter_EventClasses : Parameter
  {
    private Dictionary<string, EventClassEntry> eventClassesDB;
    private Dictionary<string, EventClassEntry> eventClassesWorkspace;
    private Dictionary<string, EventClassEntry> eventClassesMerged;

    public Parameter_EventClasses(string name)
        : base(name)
    {
      eventClassesDB = new Dictionary<string, EventClassEntry>();
      eventClassesWorkspace = new Dictionary<string, EventClassEntry>();
      eventClassesMerged = new Dictionary<string, EventClassEntry>();
    }

    public Dictionary<string, EventClassEntry> EventClassesDB
    {
      get { return eventClassesDB; }
      set { eventClassesDB = value; }
    }

    public Dictionary<string, EventClassEntry> EventClassesWorkspace
    {
      get { return eventClassesWorkspace; }
      set { eventClassesWorkspace = value; }
    }

    public Dictionary<string, EventClassEntry> EventClassesMerged
    {
      get { return eventClassesMerged; }
      set { eventClassesMerged = value; }
    }
  }//Parameter_EventClasses

  class Parameter_EventGroups : Parameter
  {
    private Dictionary<string, EventGroupEntry> eventGroupsDB;
    private Dictionary<string, EventGroupEntry> eventGroupsWorkspace;
    private Dictionary<string, EventGroupEntry> eventGroupsMerged;

    public Parameter_EventGroups(string name)
        : base(name)
    {
      eventGroupsDB = new Dictionary<string, EventGroupEntry>();
      eventGroupsWorkspace = new Dictionary<string, EventGroupEntry>();
      eventGroupsMerged = new Dictionary<string, EventGroupEntry>();
    }

    public Dictionary<string, EventGroupEntry> EventGroupsDB
    {
      get { return eventGroupsDB; }
      set { eventGroupsDB = value; }
    }

    public Dictionary<string, EventGroupEntry> EventGroupsWorkspace
    {
      get { return eventGroupsWorkspace; }
      set { eventGroupsWorkspace = value; }
    }

    public Dictionary<string, EventGroupEntry> EventGroupsMerged
    {
      get { return eventGroupsMerged; }
      set { eventGroupsMerged = value; }
    }
  }//Parameter_EventGroups

  class Parameter_Equipments : Parameter
  {
    private Dictionary<string, EquipmentEntry> equipmentsDB;
    private Dictionary<string, EquipmentEntry> equipmentsWorkspace;
    private Dictionary<string, EquipmentEntry> equipmentsMerged;

    public Parameter_Equipments(string name)
        : base(name)
    {
      equipmentsDB = new Dictionary<string, EquipmentEntry>();
      equipmentsWorkspace = new Dictionary<string, EquipmentEntry>();
      equipmentsMerged = new Dictionary<string, EquipmentEntry>();
    }

    public Dictionary<string, EquipmentEntry> EquipmentsDB
    {
      get { return equipmentsDB; }
      set { equipmentsDB = value; }
    }

    public Dictionary<string, EquipmentEntry> EquipmentsWorkspace
    {
      get { return equipmentsWorkspace; }
      set { equipmentsWorkspace = value; }
    }

    public Dictionary<string, EquipmentEntry> EquipmentsMerged
    {
      get { return equipmentsMerged; }
      set { equipmentsMerged = value; }
    }
  }//Parameter_Equipments

  /// <summary>
  /// Projects use the same three-set layout as the other holders; each ProjectEntry also carries
  /// its own equipment shift dictionary.
  /// </summary>
  class Parameter_Projects : Parameter
  {
    private Dictionary<string, ProjectEntry> projectsDB;
    private Dictionary<string, ProjectEntry> projectsWorkspace;
    private Dictionary<string, ProjectEntry> projectsMerged;

    public Parameter_Projects(string name)
        : base(name)
    {
      projectsDB = new Dictionary<string, ProjectEntry>();
      projectsWorkspace = new Dictionary<string, ProjectEntry>();
      projectsMerged = new Dictionary<string, ProjectEntry>();
    }

    public Dictionary<string, ProjectEntry> ProjectsDB
    {
      get { return projectsDB; }
      set { projectsDB = value; }
    }

    public Dictionary<string, ProjectEntry> ProjectsWorkspace
    {
      get { return projectsWorkspace; }
      set { projectsWorkspace = value; }
    }

    public Dictionary<string, ProjectEntry> ProjectsMerged
    {
      get { return projectsMerged; }
      set { projectsMerged = value; }
    }
  }

  /// <summary>
  /// Variable dictionaries here are the kind of collection FindArchivAndVariableForInsert expects,
  /// keyed by project guid and variable ID.
  /// </summary>
  class Parameter_Variables : Parameter
  {
    private Dictionary<string, VariableEntry> variablesDB;
    private Dictionary<string, VariableEntry> variablesWorkspace;
    private Dictionary<string, VariableEntry> variablesMerged;

    public Parameter_Variables(string name)
        : base(name)
    {
      variablesDB = new Dictionary<string, VariableEntry>();
      variablesWorkspace = new Dictionary<string, VariableEntry>();
      variablesMerged = new Dictionary<string, VariableEntry>();
    }

    public Dictionary<string, VariableEntry> VariablesDB
    {
      get { return variablesDB; }
      set { variablesDB = value; }
    }

    public Dictionary<string, VariableEntry> VariablesWorkspace
    {
      get { return variablesWorkspace; }
      set { variablesWorkspace = value; }
    }

    public Dictionary<string, VariableEntry> VariablesMerged
    {
      get { return variablesMerged; }
      set { variablesMerged = value; }
    }
  }//Parameter_Variables

  /// <summary>
  /// Archive entries here are looked up by project guid and archive name, and each has its own
  /// archive variable dictionary.
  /// </summary>
  class Parameter_Archives : Parameter
  {
    private Dictionary<string, ArchiveEntry> archivesDB;
    private Dictionary<string, ArchiveEntry> archivesWorkspace;
    private Dictionary<string, ArchiveEntry> archivesMerged;

    public Parameter_Archives(string name)
        : base(name)
    {
      archivesDB = new Dictionary<string, ArchiveEntry>();
      archivesWorkspace = new Dictionary<string, ArchiveEntry>();
      archivesMerged = new Dictionary<string, ArchiveEntry>();
    }

    public Dictionary<string, ArchiveEntry> ArchivesDB
    {
      get { return archivesDB; }
      set { archivesDB = value; }
    }

    public Dictionary<string, ArchiveEntry> ArchivesWorkspace
    {
      get { return archivesWorkspace; }
      set { archivesWorkspace = value; }
    }
    public Dictionary<string, ArchiveEntry> ArchivesMerged
    {
      get { return archivesMerged; }
      set { archivesMerged = value; }
    }
  }//Parameter_Archives

  class Parameter_Sankeys : Parameter
  {
    #region Member

    /// <summary>
    /// Unlike the other holders these fields have no access modifier, so they are private by
    /// default.
    /// </summary>
    Dictionary<string, SankeyDiagramEntry> sankeysDB;
    Dictionary<string, SankeyDiagramEntry> sankeysWorkspace;
    Dictionary<string, SankeyDiagramEntry> sankeysMerged;

    #endregion Member

    #region Getter und Setter

    public Dictionary<string, SankeyDiagramEntry> SankeysDB
    {
      get { return sankeysDB; }
      set { sankeysDB = value; }
    }

    public Dictionary<string, SankeyDiagramEntry> SankeysWorkspace
    {
      get { return sankeysWorkspace; }
      set { sankeysWorkspace = value; }
    }
    public Dictionary<string, SankeyDiagramEntry> SankeysMerged
    {
      get { return sankeysMerged; }
      set { sankeysMerged = value; }
    }
    #endregion Getter und Setter


    public Parameter_Sankeys(string name)
      : base(name)
    {
      sankeysDB = new Dictionary<string, SankeyDiagramEntry>();
      sankeysWorkspace = new Dictionary<string, SankeyDiagramEntry>();
      sankeysMerged = new Dictionary<string, SankeyDiagramEntry>();
    }

    #region Methoden
    /// <summary>
    /// Marks every archive, archive variable and variable used by a workspace sankey diagram by
    /// setting IsSankey to true. Only sankeysWorkspace is scanned, and flags are only ever set,
    /// never cleared, so flags from an earlier call remain on the same entries.
    /// </summary>
    public void FindArchivAndVariableForInsert(Dictionary<string, ArchiveEntry> pArchiveEntry, Dictionary<string, VariableEntry> pVariableEntry)
    {
      // Any exception ends the whole pass; flags already set before it remain set, and the caller
      // gets no result or error back.
      try
      {
        //1.Find Archive
        ArchiveEntry ArchiveEntryTemp;
        //2.Find Archive Variable
        ArchiveVariableEntry ArchiveVariableEntryTemp;
        //3.Find Variable
        VariableEntry VariableEntryTemp;


        // Each diagram can hold several sankey variables, and several of them may point at the
        // same archive or variable; setting the flag again is harmless.
        foreach (SankeyDiagramEntry SankeyDiagramEntryTemp in sankeysWorkspace.Values)
        {
          foreach (SankeyVariable SankeyVariableTemp in SankeyDiagramEntryTemp.SankeyVariables)
          {
            // The archive key is the project guid text, an underscore and the archive name, for
            // example project guid G and archive A1 give "G_A1". Archives not found under that key
            // are skipped silently.
            if (pArchiveEntry.ContainsKey(SankeyVariableTemp.ProjectGuid.ToString() + "_" + SankeyVariableTemp.Archiv))
            {
              ArchiveEntryTemp = null;
              //1. IsSankey property of Archive is true
              pArchiveEntry.TryGetValue(SankeyVariableTemp.ProjectGuid.ToString() + "_" + SankeyVariableTemp.Archiv, out ArchiveEntryTemp);
              // Covers a key that exists but maps to a null entry.
              if (ArchiveEntryTemp != null)
              {
                // The archive is flagged as soon as it is found, even when the sankey variable is
                // not in its archive variable collection.
                ArchiveEntryTemp.IsSankey = true;
                //2. IsSankey property of Archive Variable is true
                if (ArchiveEntryTemp.VariableArchiveCollection.ContainsKey(ArchiveEntryTemp.Import_Tag + "_" + SankeyVariableTemp.VariableID + "_" + SankeyVariableTemp.Compression))
                {
                  ArchiveVariableEntryTemp = null;
                  // The archive variable key is the archive's Import_Tag, the variable ID and the
                  // compression joined by underscores, for example tag T, ID 7 and compression 2
                  // give "T_7_2".
                  ArchiveEntryTemp.VariableArchiveCollection.TryGetValue(ArchiveEntryTemp.Import_Tag + "_" + SankeyVariableTemp.VariableID + "_" + SankeyVariableTemp.Compression, out ArchiveVariableEntryTemp);
                  // The archive variable is flagged only when the compression in the sankey
                  // variable matches the key; a different compression for the same variable leaves
                  // it unflagged.
                  ArchiveVariableEntryTemp.IsSankey = true;
                  //3. IsSankey property of Variable is true
                  VariableEntryTemp = null;
                  // The variable key uses only project guid and variable ID, for example "G_7", so
                  // all compressions of one variable flag the same VariableEntry.
                  pVariableEntry.TryGetValue((SankeyVariableTemp.ProjectGuid.ToString() + "_" + SankeyVariableTemp.VariableID), out VariableEntryTemp);
                  // The variable is flagged only after its archive variable was found, so a
                  // variable whose archive is missing stays unflagged.
                  if (VariableEntryTemp != null)
                  {
                    VariableEntryTemp.IsSankey = true;
                  }//3.
                }//2.
              }//1.
            }//if
          }//foreach SankeyVariableTemp
        }//foreach SankeyDiagramEntryTemp
      }
      catch (Exception ex)
      {
        // Debug.Print is compiled only in debug builds, so in a release build the swallowed
        // exception leaves no trace at all.
        System.Diagnostics.Debug.Print("Error: " + System.Reflection.MethodInfo.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source + " " + ex.InnerException);
      }
    }
    #endregion Methoden
  }
}//Namespace
