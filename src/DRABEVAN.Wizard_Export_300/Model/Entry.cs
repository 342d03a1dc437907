/*
 * Defines plain record types for configuration items, all deriving from Entry, which carries the
 * shared ID, reference, visual name, description, import tag and the insert, update, rename and
 * delete flags. Subclasses add per-kind columns and, where an item owns children, a dictionary or
 * list that the constructor creates empty. The comparison methods take another collection of the
 * same kind and return false at the first difference found, checking counts or emptiness before
 * looking at members. SetCycletime and ConvertCompressionForMetaData turn raw numeric codes into
 * the stored Cycletime and Commpression values, and no state is shared between instances.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DRABEVAN.Wizard_Export_300.Enums;

namespace DRABEVAN.Wizard_Export_300.Model
{
  /// <summary>
  /// Base for every record in this file; the constructor and the property initializers both leave
  /// numbers at 0, flags at false and strings empty, except VisualnameAnalyzer, which stays null.
  /// </summary>
  public class Entry
  {
    #region Public methods
    public bool IsSelected { get; set; } = false;
    #endregion

    #region Flags

    /// <summary>
    /// The change flags are independent booleans that all start false; no code in these classes
    /// sets them or keeps them mutually exclusive, so one entry may carry several at once.
    /// </summary>
    public bool IsInsert { get; set; } = false;

    public bool IsUpdate { get; set; } = false;

    public bool IsRenamed { get; set; } = false;

    public bool IsDeleted { get; set; } = false;

    public bool IsVisualNameUpate { get; set; } = false;

    #endregion

    #region Default Columns

    /// <summary>
    /// This ID is equal to the ID from the database element
    /// </summary>
    public int ID { get; set; } = 0;

    public string Reference { get; set; } = string.Empty;

    public string Visualname { get; set; } = string.Empty;

    public string VisualnameAnalyzer { get; set; }

    public string Description { get; set; } = string.Empty;

    public string Import_Tag { get; set; } = string.Empty;

    public bool IsVisualnameDouble { get; set; } = false;

    #endregion

    #region QuickWindow specific properties

    public bool IsSankey { get; set; } = false;

    #endregion

    #region Constructor
    /// <summary>
    /// Repeats the values the initializers already set, so it changes nothing observable; IsSankey
    /// and VisualnameAnalyzer are left to their initializer or default.
    /// </summary>
    public Entry()
    {
      IsSelected = false;
      IsInsert = false;
      IsUpdate = false;
      IsRenamed = false;
      IsDeleted = false;
      IsVisualNameUpate = false;
      ID = 0;
      Reference = string.Empty;
      Visualname = string.Empty;
      IsVisualnameDouble = false;
      Description = string.Empty;
      Import_Tag = string.Empty;
    }
    #endregion
  }


  /// <summary>
  /// Adds three string columns, all set to empty; Import_Tag is reassigned the empty string the
  /// base constructor already gave it.
  /// </summary>
  public class UserEntry : Entry
  {
    #region Default Columns
    public string Roles { get; set; }

    public string Rights { get; set; }

    public string Name { get; set; }
    #endregion

    #region Constructor
    public UserEntry() : base()
    {
      Name = string.Empty;
      Roles = string.Empty;
      Rights = string.Empty;
      Import_Tag = string.Empty;
    }
    #endregion
  }


  /// <summary>
  /// Stores a color as three separate bytes, each 0 to 255, all starting at 0.
  /// </summary>
  public class EventGroupEntry : Entry
  {
    #region Default Columns
    public byte Color_R { get; set; }

    public byte Color_G { get; set; }

    public byte Color_B { get; set; }
    #endregion

    #region Constructor
    public EventGroupEntry() : base()
    {
      Color_R = 0;
      Color_G = 0;
      Color_B = 0;
    }
    #endregion
  }


  /// <summary>
  /// Same three color bytes as EventGroupEntry plus a short Severity; every column starts at 0.
  /// </summary>
  public class EventClassEntry : Entry
  {
    #region Default Columns
    public byte Color_R { get; set; }

    public byte Color_G { get; set; }

    public byte Color_B { get; set; }

    public short Severity { get; set; }
    #endregion

    #region Constructor
    public EventClassEntry() : base()
    {
      Color_R = 0;
      Color_G = 0;
      Color_B = 0;
      Severity = 0;
    }
    #endregion
  }


  public class ProjectEntry : Entry
  {
    /// <summary>
    /// Public field created empty in the constructor and keyed by string; it is not read-only, so
    /// outside code can replace it.
    /// </summary>
    public Dictionary<string, EquipmentShiftEntry> EquipmentShiftCollection;

    #region Default Columns
    public string Server { get; set; }

    public string Standby { get; set; }

    public bool IsNetworkActive { get; set; }
    #endregion

    #region Constructor
    public ProjectEntry() : base()
    {
      Server = string.Empty;
      Standby = string.Empty;
      IsNetworkActive = false;

      EquipmentShiftCollection = new Dictionary<string, EquipmentShiftEntry>();
    }
    #endregion
  }


  /// <summary>
  /// Describes one equipment node; parent links are kept both as a numeric ParentId and as Guid
  /// values.
  /// </summary>
  public class EquipmentEntry : Entry
  {
    #region Default Columns
    /// <summary>
    /// Equals ChildIndex + 1. So this property represents the number of equipment levels.
    /// Parent elements have a Nesting value 0(=no child elements).
    /// All direct(only 1 level down) child(sub) elements of a parent element have the number 1.
    /// All 2,3,4,...,n level need to be processed by another child index
    /// </summary>
    public int NestingLevel { get; set; }

    /// <summary>
    /// Nullable, yet the constructor sets 0 rather than null, so a new entry reports a parent id of
    /// 0 until a caller assigns null or a real id.
    /// </summary>
    public int? ParentId { get; set; }

    public Guid ParentGuid { get; set; }

    public int ModelId { get; set; }

    public Guid ModelGuid { get; set; }

    /// <summary>
    /// Not assigned in the constructor, so it keeps the Guid default, which is Guid.Empty.
    /// </summary>
    public Guid ParentReference { get; set; }
    #endregion

    #region Constructor
    public EquipmentEntry() : base()
    {
      NestingLevel = 0;
      ParentId = 0;
      ParentGuid = Guid.Empty;
      ModelId = 0;
      ModelGuid = Guid.Empty;
    }
    #endregion
  }


  /// <summary>
  /// Carries the columns of one variable plus its state names; the collection-valued columns are
  /// created empty, so the comparison methods can read Count on this side without null checks.
  /// </summary>
  public class VariableEntry : Entry
  {

    #region  Statename fields

    /// <summary>
    /// Keyed by string; created in the constructor and compared field by field in
    /// IsStateNameCollectionEqual.
    /// </summary>
    public Dictionary<string, StateNameEntry> StateNameCollection;

    #endregion

    #region Default Columns
    public int ProjectID { get; set; } = 0;

    public short Datatype { get; set; } = 0;

    public string RecourcesLabel { get; set; } = string.Empty;

    public string FirstMeaning { get; set; } = string.Empty;

    /// <summary>
    /// Appended after FirstMeaning by DisplayMeaning; compared as a set in
    /// IsFollowingMeaningsEqual.
    /// </summary>
    public List<string> FollowMeanings { get; set; } = new List<string>();

    public string Meaning { get; set; } = string.Empty;

    public List<Waterfall> Waterfalls { get; set; } = new List<Waterfall>();

    public double RangeMax { get; set; } = 0.0;

    public double RangeMin { get; set; } = 0.0;

    public string Unit { get; set; } = string.Empty;

    public short Decimals { get; set; } = 0;

    public double HysteresisNeg { get; set; } = 0.0;

    public double HysteresisPos { get; set; } = 0.0;

    /// <summary>
    /// Allocated as a 4 by 2 array whose cells all start at 0.0; the shape is fixed only by this
    /// initializer.
    /// </summary>
    public double[,] Limit { get; set; } = new double[4, 2];

    public Guid ProjectGuid { get; set; } = Guid.Empty;

    /// <summary>
    /// Guid strings compared as plain strings, so case and formatting must match for
    /// IsEquipmentGuidEqual to count two values as the same.
    /// </summary>
    public List<string> EquipmentGuid { get; set; } = new List<string>();

    public bool IsRemaLinked { get; set; } = false;

    public string LinkedRema { get; set; } = string.Empty;

    public int PvID { get; set; } = 0;

    #endregion

    #region Constructor
    public VariableEntry() : base()
    {
      StateNameCollection = new Dictionary<string, StateNameEntry>();
    }
    #endregion

    #region Calculated Properties
    /// <summary>
    /// Joins FirstMeaning and each FollowMeanings item with commas and no spaces; for FirstMeaning
    /// "A" and FollowMeanings ["B", "C"] it yields "A,B,C".
    /// </summary>
    public string DisplayMeaning
    {
      get
      {
        // An empty or null FirstMeaning yields an empty string even if FollowMeanings holds items.
        if (string.IsNullOrEmpty(FirstMeaning))
        {
          return string.Empty;
        }

        string OutputString = FirstMeaning;
        // Both branches return the same string; with no follow meanings the result is FirstMeaning
        // unchanged.
        if (FollowMeanings.Count > 0)
        {
          foreach (string item in FollowMeanings)
          {
            OutputString = $"{OutputString},{item}";
          }
          return OutputString;
        }

        return OutputString;
      }
    }
    #endregion

    #region PublicMethods

    /// <summary>
    /// Treats both lists as sets: Except works through Waterfall's Equals and GetHashCode, ignores
    /// order and drops duplicates, so [a, a, b] and [b, a] count as equal. The argument must not be
    /// null because its Count is read.
    /// </summary>
    public bool IsWaterfallListEqual(List<Waterfall> OtherWaterfall)
    {
      // Shortcut for two empty lists; the Except checks below would give the same true result
      // without it.
      if (Waterfalls.Count == 0 && OtherWaterfall.Count == 0)
      {
        return true;
      }

      IEnumerable<Waterfall> Except = Waterfalls.Except(OtherWaterfall);
      IEnumerable<Waterfall> ExceptReverse = OtherWaterfall.Except(Waterfalls);

      // Count() enumerates each lazy Except result in full; any element present on only one side
      // makes the lists unequal.
      if (Except.Count() > 0 || ExceptReverse.Count() > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same set comparison as IsWaterfallListEqual, over strings with ordinal, case-sensitive
    /// equality; for example [x, y, x] and [y, x] are equal.
    /// </summary>
    public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
    {
      if (EquipmentGuid.Count == 0 && OtherEquipmentGuids.Count == 0)
      {
        return true;
      }

      IEnumerable<string> Except = EquipmentGuid.Except(OtherEquipmentGuids);
      IEnumerable<string> ExceptReverse = OtherEquipmentGuids.Except(EquipmentGuid);

      if (Except.Count() > 0 || ExceptReverse.Count() > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same set rule for follow meanings: order and repeats are ignored, so [B, C] and [C, B, B]
    /// compare equal even though DisplayMeaning renders them differently.
    /// </summary>
    public bool IsFollowingMeaningsEqual(List<string> OtherFollowMeanings)
    {
      if (FollowMeanings.Count == 0 && OtherFollowMeanings.Count == 0)
      {
        return true;
      }

      IEnumerable<string> Except = FollowMeanings.Except(OtherFollowMeanings);
      IEnumerable<string> ExceptReverse = OtherFollowMeanings.Except(FollowMeanings);

      if (Except.Count() > 0 || ExceptReverse.Count() > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks that both dictionaries have the same keys and that each pair of state names agrees on
    /// text, value and color.
    /// </summary>
    public bool IsStateNameCollectionEqual(Dictionary<string, StateNameEntry> OtherStateNameEntries)
    {
      bool isEqual = true;

      // With equal counts, finding every local key in the other dictionary also proves the other
      // holds no extra keys.
      if(StateNameCollection.Count != OtherStateNameEntries.Count)
      {
        return false;
      }

      foreach (var item in StateNameCollection)
      {
        if (!OtherStateNameEntries.ContainsKey(item.Key))
        {
          return false;
        }

        // The new instance is only a placeholder; TryGetValue overwrites it, and the key is known
        // to exist from the check above.
        StateNameEntry OtherEntry = new StateNameEntry();
        OtherStateNameEntries.TryGetValue(item.Key, out OtherEntry);

        // Only these five fields count; VariableID, RemaName and the base Entry columns may differ
        // without affecting the result, and StateValue uses exact double equality, so 0.1 + 0.2
        // does not match 0.3.
        isEqual = isEqual &&
          item.Value.StateText == OtherEntry.StateText &&
          item.Value.StateValue == OtherEntry.StateValue &&
          item.Value.ColorB == OtherEntry.ColorB &&
          item.Value.ColorG == OtherEntry.ColorG &&
          item.Value.ColorR == OtherEntry.ColorR;

        if (!isEqual)
        {
          return false;
        }
      }

      return true;
    }

    #endregion

  }

  /// <summary>
  /// One named state of a variable: a numeric StateValue, its StateText and a color as three bytes;
  /// all columns start at 0 or empty.
  /// </summary>
  public class StateNameEntry : Entry
  {
    #region Default Columns
    public int VariableID { get; set; }

    public double StateValue { get; set; }

    public string StateText { get; set; }

    public string RemaName { get; set; }

    public byte ColorR { get; set; }

    public byte ColorG { get; set; }

    public byte ColorB { get; set; }

    #endregion

    #region Constructor
    public StateNameEntry() : base()
    {
      VariableID = 0;
      StateValue = 0.0;
      StateText = string.Empty;
      RemaName = string.Empty;
      ColorR = 0;
      ColorG = 0;
      ColorB = 0;
    }
    #endregion
  }


  /// <summary>
  /// Describes one archive with its timing columns, equipment links and the variables recorded in
  /// it, keyed by string in VariableArchiveCollection.
  /// </summary>
  public class ArchiveEntry : Entry
  {
    #region KPI Analyzer properties
    public Dictionary<string, ArchiveVariableEntry> VariableArchiveCollection;
    #endregion

    #region Default Columns
    public int Project_ID { get; set; }

    /// <summary>
    /// Set by SetCycletime, which uses -1 and -2 as markers alongside real time gaps and 0.
    /// </summary>
    public long Cycletime { get; set; }

    public bool BatchArchive { get; set; }

    public Guid ProjectGuid { get; set; }

    public string LongName { get; set; }

    public string SourceShortName { get; set; }

    public string ArchiveShortName { get; set; }

    public int Parent_ID { get; set; }

    public long DynPropertyModus { get; set; }

    public long DynPropertyCyclic { get; set; }

    public long DynPropertyTimeGap { get; set; }

    public long DynPropertySavingCycle { get; set; }

    public int FollowArchiveDepth { get; set; }

    public List<string> EquipmentGuid { get; set; }

    #endregion

    #region Constructor
    /// <summary>
    /// SourceShortName is not assigned here, so it starts null while the other strings start empty.
    /// </summary>
    public ArchiveEntry() : base()
    {
      Project_ID = 0;
      Cycletime = 0;
      BatchArchive = false;
      ProjectGuid = new Guid();
      LongName = string.Empty;
      ArchiveShortName = string.Empty;
      ArchiveShortName = string.Empty;
      Parent_ID = 0;
      DynPropertyModus = 0;
      DynPropertyCyclic = 0;
      DynPropertyTimeGap = 0;
      DynPropertySavingCycle = 0;
      FollowArchiveDepth = 0;

      VariableArchiveCollection = new Dictionary<string, ArchiveVariableEntry>();
      EquipmentGuid = new List<string>();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Tests the codes in a fixed order and stops at the first match: a mode from 2048 to 2051
    /// gives -1, a mode above 4096 gives -2, otherwise cyclic 1 copies the time gap and cyclic 2 or
    /// 3 gives 0. Any other combination, such as mode 4096 with cyclic 0, leaves Cycletime
    /// unchanged. It reads only its arguments, not the DynProperty properties.
    /// </summary>
    public void SetCycletime(long DynPropertieModus, long DynPropertiesCyclic, long DynPropertiesTimeGap)
    {
      //Comparison for OCA archives
      if (DynPropertieModus >= 2048 && DynPropertieModus < 2052)
      {
        Cycletime = -1;
      }
      //comparison for SQL archives
      else if (DynPropertieModus > 4096)
      {
        Cycletime = -2;
      }
      //Cycletime cyclic on event
      else if (DynPropertiesCyclic == 1)
      {
        // For example, cyclic 1 with a time gap of 500 stores 500, as long as the mode matched
        // neither range above.
        Cycletime = DynPropertiesTimeGap;
      }
      //Cycletime cyclic on change or any change
      else if (DynPropertiesCyclic == 2 || DynPropertiesCyclic == 3)
      {
        Cycletime = 0;
      }
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// Same set comparison as VariableEntry.IsEquipmentGuidEqual: order and repeated Guid strings
    /// are ignored.
    /// </summary>
    public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
    {
      if (EquipmentGuid.Count == 0 && OtherEquipmentGuids.Count == 0)
      {
        return true;
      }

      IEnumerable<string> Except = EquipmentGuid.Except(OtherEquipmentGuids);
      IEnumerable<string> ExceptReverse = OtherEquipmentGuids.Except(EquipmentGuid);

      if (Except.Count() > 0 || ExceptReverse.Count() > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Compares only key sets: equal counts plus every local key present in the other dictionary.
    /// The ArchiveVariableEntry values are never inspected, so a changed compression under the same
    /// key still returns true.
    /// </summary>
    public bool IsVariableArchiveCollectionEqual(Dictionary<string, ArchiveVariableEntry> OtherArchiveVariableEntries)
    {
      if (VariableArchiveCollection.Count != OtherArchiveVariableEntries.Count)
      {
        return false;
      }

      foreach (var item in VariableArchiveCollection)
      {
        if (!OtherArchiveVariableEntries.ContainsKey(item.Key))
        {
          return false;
        }
      }

      return true;
    }

    #endregion
  }


  /// <summary>
  /// Links one variable to one archive by their IDs and holds the compression code set by
  /// ConvertCompressionForMetaData; ArchiveShortName is not assigned in the constructor and starts
  /// null.
  /// </summary>
  public class ArchiveVariableEntry : Entry
  {
    #region Default Columns
    public int Archive_ID { get; set; }

    public int Variable_ID { get; set; }

    public int Commpression { get; set; }

    public int VarPvID { get; set; }

    public string ProjectGuid { get; set; }

    public string ArchiveShortName { get; set; }
    #endregion

    #region Constructor
    public ArchiveVariableEntry() : base()
    {
      Archive_ID = 0;
      Variable_ID = 0;
      Commpression = 0;
      VarPvID = 0;
      ProjectGuid = string.Empty;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Maps a calculation code to a compression code: 1 to 4 stay as they are, 49 to 52 map to 1 to
    /// 4 (the code minus 48), and everything else becomes 0. For example, 51 gives 3 and 5 gives 0.
    /// </summary>
    public void ConvertCompressionForMetaData(int DynCalculation)
    {
      switch (DynCalculation)
      {
        //average
        case 1:
          Commpression = 1;
          break;
        //sum
        case 2:
          Commpression = 2;
          break;
        //min
        case 3:
          Commpression = 3;
          break;
        //max
        case 4:
          Commpression = 4;
          break;
        //average with description using fixed rect LMC
        //no extra configuration in RS-DB
        case 49:
          Commpression = 1;
          break;
        //sum with description using fixed rect LMC
        //no extra configuration in RS-DB
        case 50:
          Commpression = 2;
          break;
        //min with description using fixed rect LMC
        //no extra configuration in RS-DB
        case 51:
          Commpression = 3;
          break;
        //max with description using fixed rect LMC
        //no extra configuration in RS-DB
        case 52:
          Commpression = 4;
          break;
        //No Compression
        default:
          // Also covers 0 and negative codes, so every call overwrites Commpression.
          Commpression = 0;
          break;

      }
    }

    #endregion
  }


  /// <summary>
  /// Ties a shift string to one equipment within one project, by both numeric IDs and Guids;
  /// numbers start at 0, Guids and Shift start empty.
  /// </summary>
  public class EquipmentShiftEntry : Entry
  {
    #region Default Columns
    public int Project_ID { get; set; }
    public int Equipment_ID { get; set; }

    public Guid PfsGrEqGuid { get; set; }
    public Guid ProjectGuid { get; set; }

    public string Shift { get; set; }
    #endregion

    #region Constructor
    public EquipmentShiftEntry() : base()
    {
      Project_ID = 0;
      Equipment_ID = 0;
      PfsGrEqGuid = Guid.Empty;
      ProjectGuid = Guid.Empty;
      Shift = string.Empty;
    }
    #endregion
  }



  /// <summary>
  /// Holds one diagram's settings, its nodes keyed by int in SankeyObjects and its links in
  /// SankeyVariables, both created empty.
  /// </summary>
  public class SankeyDiagramEntry : Entry
  {
    public Dictionary<int, SankeyObject> SankeyObjects;

    public List<SankeyVariable> SankeyVariables;

    #region Default Columns
    public bool LossDetectionActive { get; set; }
    public byte LossColorR { get; set; }
    public byte LossColorG { get; set; }
    public byte LossColorB { get; set; }

    public byte UndefinedInputColorR { get; set; }
    public byte UndefinedInputColorG { get; set; }
    public byte UndefinedInputColorB { get; set; }

    public bool RelativeValues { get; set; }

    /// <summary>
    /// A byte code that starts at 0; nothing in this class interprets it.
    /// </summary>
    public byte AggregateFunc { get; set; }

    #endregion

    #region Public
    public SankeyDiagramEntry() : base()
    {
      LossDetectionActive = false;
      LossColorB = 0;
      LossColorG = 0;
      LossColorR = 0;
      UndefinedInputColorB = 0;
      UndefinedInputColorG = 0;
      UndefinedInputColorR = 0;
      RelativeValues = false;
      AggregateFunc = 0;

      SankeyObjects = new Dictionary<int, SankeyObject>();
      SankeyVariables = new List<SankeyVariable>();
    }
    #endregion


    #region Comparison Methods
    /// <summary>
    /// Equal when both lists are empty, or when they have the same length and every local variable
    /// finds some entry in the other list with the same VariableID, Archiv, Compression and
    /// endpoint hashes. Other columns such as VariableDatabaseID and ProjectGuid are not compared.
    /// </summary>
    public bool IsSankeyVariableListEqual(List<SankeyVariable> pOtherSankeyVariableList)
    {
      if (SankeyVariables.Count == 0 && pOtherSankeyVariableList.Count == 0)
      {
        return true;
      }

      if (SankeyVariables.Count == pOtherSankeyVariableList.Count)
      {
        foreach (SankeyVariable Variable in SankeyVariables)
        {
          // Endpoints are matched by SankeyHash, not by reference, so SourceObject and
          // DestinationOject must be set on every variable on both sides before calling; the
          // constructor leaves them null.
          if(!pOtherSankeyVariableList.Exists(f => (f.VariableID == Variable.VariableID && 
                                                    f.Archiv == Variable.Archiv &&
                                                    f.Compression == Variable.Compression &&
                                                    f.DestinationOject.SankeyHash == Variable.DestinationOject.SankeyHash &&
                                                    f.SourceObject.SankeyHash == Variable.SourceObject.SankeyHash)))
          {
            return false;
          }

        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Requires the same int keys on both sides and, per key, matching start and end flags, name,
    /// color and grid position.
    /// </summary>
    public bool IsSankeyObjectsCollectionEqual(Dictionary<int, SankeyObject> pOtherSankeyObject)
    {
      if (SankeyObjects.Count != pOtherSankeyObject.Count)
      {
        return false;
      }

      foreach (var item in SankeyObjects)
      {
        if (!pOtherSankeyObject.ContainsKey(item.Key))
        {
          return false;
        }

        SankeyObject OtherEntry = new SankeyObject();
        pOtherSankeyObject.TryGetValue(item.Key, out OtherEntry);

        bool isEqual = true;

        // SankeyHash and DBDiagrammID are left out, so two nodes with the same position and look
        // compare equal even when their hashes differ.
        isEqual = isEqual &&
          item.Value.IsEndElement == OtherEntry.IsEndElement &&
          item.Value.IsStartElement == OtherEntry.IsStartElement &&
          item.Value.Name == OtherEntry.Name &&
          item.Value.ColorB == OtherEntry.ColorB && 
          item.Value.ColorG == OtherEntry.ColorG && 
          item.Value.ColorR == OtherEntry.ColorR &&
          item.Value.HorizontalIndex == OtherEntry.HorizontalIndex && 
          item.Value.VerticalIndex == OtherEntry.VerticalIndex;

        if (!isEqual)
        {
          return false;
        }
      }

      return true;
    }
    #endregion
  }

  /// <summary>
  /// One node of a diagram, placed by HorizontalIndex and VerticalIndex and flagged as start or end
  /// element.
  /// </summary>
  public class SankeyObject : Entry
  {
    #region Default Columns
    public int DBDiagrammID { get; set; }

    /// <summary>
    /// Used by IsSankeyVariableListEqual as the identity of a link's endpoints.
    /// </summary>
    public int SankeyHash { get; set; }

    public string Name { get; set; }

    public byte ColorR { get; set; }

    public byte ColorG { get; set; }

    public byte ColorB { get; set; }

    public int HorizontalIndex { get; set; }

    public int VerticalIndex { get; set; }

    public bool IsStartElement { get; set; }

    public bool IsEndElement { get; set; }
    #endregion

    public SankeyObject() : base()
    {
      DBDiagrammID = 0;
      SankeyHash = 0;
      Name = string.Empty;
      ColorR = 0;
      ColorG = 0;
      ColorB = 0;
      HorizontalIndex = 0;
      VerticalIndex = 0;
      IsStartElement = false;
      IsEndElement = false;
    }
  }

  /// <summary>
  /// One link between two SankeyObject nodes, tied to a variable and an archive; VariableID is not
  /// assigned in the constructor and keeps its default 0.
  /// </summary>
  public class SankeyVariable : Entry
  {
    #region  Default Columns
    public SankeyObject SourceObject { get; set; }

    public SankeyObject DestinationOject { get; set; } 

    public int VariableDatabaseID { get; set; }

    public int ArchiveDatabaseID { get; set; }

    public Guid ProjectGuid { get; set; }

    public int VariableID { get; set; }

    public string Archiv { get; set; }

    public int Compression { get; set; }


    #endregion

    #region Public
    public SankeyVariable() : base()
    {
      SourceObject = null;
      DestinationOject = null;
      VariableDatabaseID = 0;
      ArchiveDatabaseID = 0;
      ProjectGuid = Guid.Empty;
      Archiv = string.Empty;
      Compression = 0;
    }

    #endregion
  }


  /// <summary>
  /// Holds items keyed by string, a unit and a normalisation setting; Items is a public field
  /// created empty in the constructor.
  /// </summary>
  public class EfficiencyEntry : Entry
  {
    #region Default Columns

    public Dictionary<string, EfficiencyItem> Items;


    public string Unit { get; set; }

    public NormalisationType Normalisation { get; set; }
    #endregion

    #region Public
    /// <summary>
    /// Calls the base Entry constructor implicitly; Normalisation defaults to FifteenMinutes.
    /// </summary>
    public EfficiencyEntry()
    {
      Normalisation = NormalisationType.FifteenMinutes;
      Items = new Dictionary<string, EfficiencyItem>();
      Unit = string.Empty;
    }

    /// <summary>
    /// Same count and key checks as the other dictionary comparisons, then compares Visualname,
    /// From, To and the color bytes for each item.
    /// </summary>
    public bool IsItemCollectionEqual(Dictionary<string, EfficiencyItem> otherItemDictionary)
    {
      if (Items.Count != otherItemDictionary.Count)
      {
        return false;
      }

      foreach (var item in Items)
      {
        if (!otherItemDictionary.ContainsKey(item.Key))
        {
          return false;
        }

        bool isEqual = true;

        EfficiencyItem OtherEntry = new EfficiencyItem();
        otherItemDictionary.TryGetValue(item.Key, out OtherEntry);

        //else-condition can happen if e.g the method eddy current = true, but there are no items
        //that have the calculation method eddy current and so the item entries have a visualname and an "empty" item.
        if (OtherEntry == null)
        {
          return  false;
        }

        // From and To are nullable, so two nulls compare equal while null against any number
        // compares unequal.
        isEqual = isEqual && 
          item.Value.Visualname == OtherEntry.Visualname &&
          item.Value.From == OtherEntry.From &&
          item.Value.To == OtherEntry.To &&
          item.Value.ColorB == OtherEntry.ColorB &&
          item.Value.ColorG == OtherEntry.ColorG &&
          item.Value.ColorR == OtherEntry.ColorR;

        if (!isEqual)
        {
          return false;
        }
      }

      return true;

    }

    #endregion
  }

  /// <summary>
  /// A single item with an optional From and To and a color; the empty constructor leaves From and
  /// To null and the color bytes 0.
  /// </summary>
  public class EfficiencyItem : Entry
  {
    #region Default Columns

    public float? From { get; set; }

    public float? To { get; set; }

    public byte ColorR { get; set; }

    public byte ColorG { get; set; }

    public byte ColorB { get; set; }
    #endregion

    #region Public
    public EfficiencyItem()
    {
      
    }

    #endregion
  }
}
