/*
 * Groups state for the settings page and for each kind of record into Parameter subclasses, each
 * constructed with a name. The settings page passes every property through to a
 * UserSettingsAnalyzerExport instance and saves it on each write. Each record class holds three
 * string-keyed dictionaries, named for database, workspace and merged sets, created empty and
 * exposed through plain get and set properties.
 */
using System.Collections.Generic;

namespace DRABEVAN.Wizard_Export_300.Model
{
  /// <summary>
  /// Base holding a name passed to the constructor; the field is private and has no accessor in
  /// this class.
  /// </summary>
  class Parameter
  {
    private string name;
    #region Constructor
    public Parameter(string _Name)
    {
      name = _Name;
    }
    #endregion
  }

  class Parameter_SettingPage : Parameter
  {
    /// <summary>
    /// Created in the constructor and used by every property below, which read and write through it
    /// rather than keeping their own copies.
    /// </summary>
    private UserSettingsAnalyzerExport userSettings;

    #region setter / getter
    /// <summary>
    /// Each setter assigns the value and calls Save at once, so every single assignment persists;
    /// setting several properties saves once per property.
    /// </summary>
    public string DBHost
    {
      get { return userSettings.DBHost; }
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
    /// Maps to the settings' UserID, not to a member named DBUserID.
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
    /// Maps to the settings' Password and is saved the same way as the other values.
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
    /// Stored and saved like the others; nothing in this class acts on the flag.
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

    #endregion
    #region Constructor
    /// <summary>
    /// Each instance builds its own settings object, which every property then uses.
    /// </summary>
    public Parameter_SettingPage(string name) : base(name)
    {
      userSettings = new UserSettingsAnalyzerExport();
    }
    #endregion
  }

  /// <summary>
  /// Holds user entries in three separate dictionaries keyed by string; nothing in this class
  /// fills, combines or checks them.
  /// </summary>
  class Parameter_Users : Parameter
  {
    private Dictionary<string, UserEntry> usersDB;
    private Dictionary<string, UserEntry> usersWorkspace;
    private Dictionary<string, UserEntry> usersMerged;

    #region setter / getter
    /// <summary>
    /// The setters replace the dictionary reference without copying it and accept null, so later
    /// reads return whatever was assigned.
    /// </summary>
    public Dictionary<string, UserEntry> UsersDB
    {
      get { return usersDB; }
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
    #endregion
    #region Constructor
    /// <summary>
    /// All three dictionaries start empty, so reads return non-null until a setter assigns null.
    /// </summary>
    public Parameter_Users(string name) : base(name)
    {
      usersDB = new Dictionary<string, UserEntry>();
      usersWorkspace = new Dictionary<string, UserEntry>();
      usersMerged = new Dictionary<string, UserEntry>();
    }
    #endregion
  }

  /// <summary>
  /// Same three-dictionary layout as Parameter_Users, holding event class entries.
  /// </summary>
  class Parameter_EventClasses : Parameter
  {
    private Dictionary<string, EventClassEntry> eventClassesDB;
    private Dictionary<string, EventClassEntry> eventClassesWorkspace;
    private Dictionary<string, EventClassEntry> eventClassesMerged;

    #region setter / getter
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
    #endregion
    #region Constructor
    public Parameter_EventClasses(string name) : base(name)
    {
      eventClassesDB = new Dictionary<string, EventClassEntry>();
      eventClassesWorkspace = new Dictionary<string, EventClassEntry>();
      eventClassesMerged = new Dictionary<string, EventClassEntry>();
    }
    #endregion
  }

  /// <summary>
  /// Same three-dictionary layout, holding event group entries.
  /// </summary>
  class Parameter_EventGroups : Parameter
  {
    private Dictionary<string, EventGroupEntry> eventGroupsDB;
    private Dictionary<string, EventGroupEntry> eventGroupsWorkspace;
    private Dictionary<string, EventGroupEntry> eventGroupsMerged;
    #region setter / getter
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
    #endregion
    #region Constructor
    public Parameter_EventGroups(string name) : base(name)
    {
      eventGroupsDB = new Dictionary<string, EventGroupEntry>();
      eventGroupsWorkspace = new Dictionary<string, EventGroupEntry>();
      eventGroupsMerged = new Dictionary<string, EventGroupEntry>();
    }
    #endregion
  }

  /// <summary>
  /// Same three-dictionary layout, holding equipment entries.
  /// </summary>
  class Parameter_Equipments : Parameter
  {
    private Dictionary<string, EquipmentEntry> equipmentsDB;
    private Dictionary<string, EquipmentEntry> equipmentsWorkspace;
    private Dictionary<string, EquipmentEntry> equipmentsMerged;

    #region setter / getter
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
    #endregion
    #region Constructor
    public Parameter_Equipments(string name) : base(name)
    {
      equipmentsDB = new Dictionary<string, EquipmentEntry>();
      equipmentsWorkspace = new Dictionary<string, EquipmentEntry>();
      equipmentsMerged = new Dictionary<string, EquipmentEntry>();
    }

    #endregion
  }

  /// <summary>
  /// Same three-dictionary layout, holding project entries; each ProjectEntry carries its own
  /// EquipmentShiftCollection.
  /// </summary>
  class Parameter_Projects : Parameter
  {
    private Dictionary<string, ProjectEntry> projectsDB;
    private Dictionary<string, ProjectEntry> projectsWorkspace;
    private Dictionary<string, ProjectEntry> projectsMerged;
    #region setter / getter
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
    #endregion
    #region Constructor
    public Parameter_Projects(string name) : base(name)
    {
      projectsDB = new Dictionary<string, ProjectEntry>();
      projectsWorkspace = new Dictionary<string, ProjectEntry>();
      projectsMerged = new Dictionary<string, ProjectEntry>();
    }


    #endregion
  }


}
