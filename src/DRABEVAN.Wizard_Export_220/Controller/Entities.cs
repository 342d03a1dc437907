using System;
using System.Collections.Generic;
using System.Linq;

namespace DRABEVAN.Wizard_Export_220.Controller
{
  /// <summary>
  /// Export History of the data
  /// </summary>
  public class ExportHistory
  {
    #region Properties (5) 

    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// UserName
    /// </summary>
    public string UserName { get; set; }
    /// <summary>
    /// actual TimeStamp
    /// </summary>
    public DateTime TimeStamp { get; set; }
    /// <summary>
    /// Amount of the changed projects
    /// </summary>
    public string ChangedProjects { get; set; }
    /// <summary>
    /// GlobalProject)
    /// </summary>
    public Guid GlobalProject { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public ExportHistory()
    {
      UserName = string.Empty;
      // new DateTime() is DateTime.MinValue, not the current time. A record keeps that value until
      // TimeStamp is set.
      TimeStamp = new DateTime();
      ChangedProjects = string.Empty;
      GlobalProject = Guid.Empty;

    }

    #endregion Ctor 
  }

  /// <summary>
  /// Base entry
  /// </summary>
  public class Entry
  {
    #region Properties (12) 

    /// <summary>
    /// Is Entry selected
    /// </summary>
    public bool IsSelected { get; set; }
    /// <summary>
    /// Is Entry inserted
    /// </summary>
    public bool IsInsert { get; set; }
    /// <summary>
    /// Is Entry updated
    /// </summary>
    public bool IsUpdate { get; set; }
    /// <summary>
    /// Is Entry renamed
    /// </summary>
    public bool IsRenamed { get; set; }
    /// <summary>
    /// Is Entry deleted
    /// </summary>
    public bool IsDeleted { get; set; }
    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// Reference
    /// </summary>
    public string Reference { get; set; }
    /// <summary>
    /// Visualname
    /// </summary>
    public string Visualname { get; set; }
    /// <summary>
    /// Description
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// Import_Tag
    /// </summary>
    public string Import_Tag { get; set; }
    /// <summary>
    /// The visualname of the instance is doubled
    /// </summary>
    public bool IsVisualnameDouble { get; set; }
    /// <summary>
    /// Is Sankey
    /// </summary>
    public bool IsSankey { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// Constructor
    /// </summary>
    public Entry()
    {
      IsSelected = false;
      IsInsert = false;
      IsUpdate = false;
      IsRenamed = false;
      IsDeleted = false;

      // IsSankey is not assigned here; as a bool it starts false.
      ID = 0;
      Reference = string.Empty;
      Visualname = string.Empty;
      IsVisualnameDouble = false;
      Description = string.Empty;
      Import_Tag = string.Empty;
    }

    #endregion Ctor 
  }

  #region UserSection
  /// <summary>
  /// User dialog
  /// </summary>
  public class UserEntry : Entry
  {
    #region Properties (3) 

    /// <summary>
    /// Roles
    /// </summary>
    public string Roles { get; set; }
    /// <summary>
    /// /Rights
    /// </summary>
    public string Rights { get; set; }
    /// <summary>
    /// Name
    /// </summary>
    public string Name { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public UserEntry()
    {
      Name = string.Empty;
      Roles = string.Empty;
      Rights = string.Empty;
      Import_Tag = string.Empty;
      
    }

    #endregion Ctor 
  }
  #endregion
  #region EventSection
  /// <summary>
  /// Event group dialog
  /// </summary>
  public class EventGroupEntry : Entry
  {
    #region Properties (4) 

    /// <summary>
    /// Name
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// RGB color red value
    /// </summary>
    public byte Color_R { get; set; }
    /// <summary>
    /// RGB color green value
    /// </summary>
    public byte Color_G { get; set; }
    /// <summary>
    /// RGB color blue value
    /// </summary>
    public byte Color_B { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public EventGroupEntry()
    {
      Name = string.Empty;
      Color_R = 0;
      Color_G = 0;
      Color_B = 0;
    }

    #endregion Ctor 
  }

  /// <summary>
  /// Event class dialog
  /// </summary>
  public class EventClassEntry : Entry
  {
    #region Properties (5) 

    /// <summary>
    /// Name
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// RGB color red value
    /// </summary>
    public byte Color_R { get; set; }
    /// <summary>
    /// RGB color green value
    /// </summary>
    public byte Color_G { get; set; }
    /// <summary>
    /// RGB color blue value
    /// </summary>
    public byte Color_B { get; set; }
    /// <summary>
    /// Severity
    /// </summary>
    public short Severity { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public EventClassEntry()
    {
      Name = string.Empty;
      Color_R = 0;
      Color_G = 0;
      Color_B = 0;
      Severity = 0;
    }

    #endregion Ctor 
  }

  #endregion
  #region ProjectSection
  /// <summary>
  /// Project dialog
  /// </summary>
  public class ProjectEntry : Entry
  {
    #region Properties (4) 

    /// <summary>
    /// Collection of EquipmentShifts of a project
    /// </summary>
    public Dictionary<string, EquipmentShiftEntry> EquipmentShiftCollection;
    /// <summary>
    /// Server
    /// </summary>
    public string Server { get; set; }
    /// <summary>
    /// Standby
    /// </summary>
    public string Standby { get; set; }
    /// <summary>
    /// IsNetworkActive
    /// </summary>
    public bool IsNetworkActive { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public ProjectEntry()
    {
      Server = string.Empty;
      Standby = string.Empty;
      IsNetworkActive = false;
      // Keys use the default string comparer, which is ordinal and case sensitive.
      EquipmentShiftCollection = new Dictionary<string, EquipmentShiftEntry>();
    }

    #endregion Ctor 
  }

  /// <summary>
  /// Equipment dialog
  /// </summary>
  public class EquipmentEntry : Entry
  {
    #region Properties (6) 

    /// <summary>
    /// NestingLevel
    /// </summary>
    public int NestingLevel { get; set; }
    /// <summary>
    /// ParentId
    /// </summary>
    public int ParentId { get; set; }
    /// <summary>
    /// ModelId
    /// </summary>
    public int ModelId { get; set; }
    /// <summary>
    /// ParentGuid
    /// </summary>
    public Guid ParentGuid { get; set; }
    /// <summary>
    /// ModelGuid
    /// </summary>
    public Guid ModelGuid { get; set; }
    /// <summary>
    /// ParentReference
    /// </summary>
    public Guid ParentReference { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public EquipmentEntry()
    {
      NestingLevel = 0;
      ParentId = 0;
      ParentGuid = Guid.Empty;
      ModelId = 0;
      ModelGuid = Guid.Empty;
      
    }

    #endregion Ctor 
  }

  /// <summary>
  /// Variable dialog
  /// </summary>
  public class VariableEntry : Entry
  {
    #region Properties (21) 

    /// <summary>
    /// Collection of StateNames of a digital variable
    /// </summary>
    public Dictionary<string, StateNameEntry> StateNameCollection;
    /// <summary>
    /// ProjectID
    /// </summary>
    public int ProjectID { get; set; }
    /// <summary>
    /// Datatype of the variable
    /// </summary>
    public short Datatype { get; set; }
    /// <summary>
    /// Recourceslabel
    /// </summary>
    public string RecourcesLabel { get; set; }
    /// <summary>
    /// First value of the Meaning filter
    /// </summary>
    public string FirstMeaning { get; set; }
    /// <summary>
    /// FollowMeanings
    /// </summary>
    public List<string> FollowMeanings { get; set; }
    /// <summary>
    /// All values of the Meaning filter
    /// </summary>
    public string Meaning { get; set; }
    /// <summary>
    /// Waterfalls
    /// </summary>
    public List<Waterfall> Waterfalls { get; set; }
    /// <summary>
    /// RangeMax
    /// </summary>
    public double RangeMax { get; set; }
    /// <summary>
    /// RangeMin
    /// </summary>
    public double RangeMin { get; set; }
    /// <summary>
    /// Unit
    /// </summary>
    public string Unit { get; set; }
    /// <summary>
    /// Decimals
    /// </summary>
    public short Decimals { get; set; }
    /// <summary>
    /// Dead band negative
    /// </summary>
    public double HysteresisNeg { get; set; }
    /// <summary>
    /// Dead band positive
    /// </summary>
    public double HysteresisPos { get; set; }
    /// <summary>
    /// Limit[4,2]
    /// </summary>
    public double[,] Limit { get; set; }
    /// <summary>
    /// ProjectGuid
    /// </summary>
    public Guid ProjectGuid { get; set; }
    /// <summary>
    /// EquipmentGuid
    /// </summary>
    public List<string> EquipmentGuid { get; set; }
    /// <summary>
    /// IsRemaLinked
    /// </summary>
    public bool IsRemaLinked { get; set; }
    /// <summary>
    /// LinkedRema
    /// </summary>
    public string LinkedRema { get; set; }
    /// <summary>
    /// PvID
    /// </summary>
    public int PvID { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public VariableEntry()
    {
      ProjectID = 0;
      Datatype = 0;
      RecourcesLabel = string.Empty;
      FirstMeaning = string.Empty;
      // The lists and the dictionary created in this constructor are non-null after construction,
      // and the comparison methods call Count on them without a check. Assigning null through the
      // setters makes those methods throw.
      FollowMeanings = new List<string>();
      Meaning = string.Empty;
      Waterfalls = new List<Waterfall>();
      RangeMax = 0;
      RangeMin = 0;
      Unit = string.Empty;
      Decimals = 0;
      HysteresisNeg = 0;
      HysteresisPos = 0;
      // Four rows of two values, all starting at 0. The second index takes tagLIMITS: 0 for the
      // minimum and 1 for the maximum.
      Limit = new double[4, 2];
      ProjectGuid  = Guid.Empty;
      EquipmentGuid = new List<string>();
      IsRemaLinked = false;
      LinkedRema = string.Empty;
      PvID= 0;
      // StateNameCollection is a public field rather than a property, so it can be replaced or set
      // to null directly.
      StateNameCollection = new Dictionary<string, StateNameEntry>();
    }

    #endregion Ctor 

    #region Properties (1) 

    /// <summary>
    /// All meanings of the meaning list
    /// </summary>
    public string DisplayMeaning
    {
      get
      {
        // A null or empty FirstMeaning hides any FollowMeanings; the result is empty even when the
        // list has items.
        if (string.IsNullOrEmpty(FirstMeaning))
          return string.Empty;

        string strTemp = FirstMeaning;

        // Both branches return the same string; with an empty list the result is FirstMeaning
        // alone. A null FollowMeanings throws here.
        if (FollowMeanings.Count > 0)
        {
          // Values are joined with bare commas and no escaping. For example, FirstMeaning "A" with
          // FollowMeanings ["B", "C"] gives "A,B,C". A comma inside a meaning cannot be told apart
          // from a separator.
          foreach (string sTemp in FollowMeanings)
            strTemp = strTemp + "," + sTemp;

          return strTemp;
        }
        return strTemp;
      }
    }

    #endregion Properties 

    #region Methods (4) 

    /// <summary>
    /// Are Waterfalllists the same?
    /// </summary>
    /// <param name="OtherWaterfall"></param>
    /// <returns></returns>
    public bool IsWaterfallListEqual(List<Waterfall> OtherWaterfall)
    {
      // Both lists are compared as sets: each element is checked for membership in the other list,
      // so order and repeats are ignored. For example, [a, a, b] equals [b, a]. Membership uses
      // Waterfall's Equals. A null argument throws a NullReferenceException here.
      if ( Waterfalls.Count == 0 && OtherWaterfall.Count == 0 )
        return true;

      var myDifferenceCount = from f in Waterfalls
                              where !OtherWaterfall.Contains(f)
                              select f;
      var otherDifferenceCount = from f in OtherWaterfall
                                 where !Waterfalls.Contains(f)
                                 select f;


      // Both queries are deferred and run here. Each Contains scans the whole other list, so the
      // cost grows with the product of the two lengths.
      if (myDifferenceCount.Count() > 0 || otherDifferenceCount.Count() > 0)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// IsEquipmentGuidEqual
    /// </summary>
    /// <param name="OtherEquipmentGuids"></param>
    /// <returns></returns>
    public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
    {
      // This is the same set comparison as for waterfalls, done on plain strings. Order and
      // repeats are ignored, and matching is ordinal and case sensitive, so one GUID written in
      // upper and in lower case counts as two different values.
      if (EquipmentGuid.Count == 0 && OtherEquipmentGuids.Count == 0)
        return true;

      var myDifferenceCount = from f in EquipmentGuid
                              where !OtherEquipmentGuids.Contains(f)
                              select f;
      var otherDifferenceCount = from f in OtherEquipmentGuids
                                 where !EquipmentGuid.Contains(f)
                                 select f;


      if (myDifferenceCount.Count() > 0 || otherDifferenceCount.Count() > 0)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Are FollowingMeanings the same?
    /// </summary>
    /// <param name="OtherFollowMeanings"></param>
    /// <returns></returns>
    public bool IsFollowingMeaningsEqual(List<string> OtherFollowMeanings)
    {
      // Order is ignored here, while DisplayMeaning joins FollowMeanings in list order. Two
      // entries can therefore compare equal yet show different DisplayMeaning strings.
      if (FollowMeanings.Count == 0 && OtherFollowMeanings.Count == 0)
        return true;

      var myDifferenceCount = from f in FollowMeanings
                              where !OtherFollowMeanings.Contains(f)
                              select f;
      var otherDifferenceCount = from f in OtherFollowMeanings
                                 where !FollowMeanings.Contains(f)
                                 select f;


      if (myDifferenceCount.Count() > 0 || otherDifferenceCount.Count() > 0)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Are State name collections the same?
    /// </summary>
    /// <param name="OtherStateNameEntries"></param>
    /// <returns></returns>
    public bool IsStateNameCollectionEqual(Dictionary<string, StateNameEntry> OtherStateNameEntries)
    {
      // Equal counts, plus every own key being found in the other dictionary, mean both hold the
      // same key set. The dictionaries' own comparers decide which keys match.
      if (StateNameCollection.Count != OtherStateNameEntries.Count)
        return false;

      foreach (KeyValuePair<string, StateNameEntry> MyEntry in StateNameCollection)
      {
        if (!OtherStateNameEntries.ContainsKey(MyEntry.Key))
          return false;

        bool IsEqual = true;
        StateNameEntry OtherStateNameEntry = new StateNameEntry();

        // The ContainsKey check above makes this lookup succeed, so the out value replaces the
        // instance created just before.
        OtherStateNameEntries.TryGetValue(MyEntry.Key, out OtherStateNameEntry);

        // Only StateText, StateValue and the three color bytes are compared. RemaName, VariableID
        // and the inherited Entry fields may differ between equal collections. String == is
        // ordinal and case sensitive.
        IsEqual = ((IsEqual) && (MyEntry.Value.StateText == OtherStateNameEntry.StateText));
        IsEqual = ((IsEqual) && (MyEntry.Value.StateValue == OtherStateNameEntry.StateValue));
        IsEqual = ((IsEqual) && (MyEntry.Value.ColorB == OtherStateNameEntry.ColorB));
        IsEqual = ((IsEqual) && (MyEntry.Value.ColorG == OtherStateNameEntry.ColorG));
        IsEqual = ((IsEqual) && (MyEntry.Value.ColorR == OtherStateNameEntry.ColorR));


        if (!IsEqual)
          return false;
      }
      return true;
    }

    #endregion Methods 
  }

  /// <summary>
  /// StateName dialog
  /// </summary>
  public class StateNameEntry : Entry
  {
    #region Properties (7) 

    /// <summary>
    /// VariableID of the digital variable
    /// </summary>
    public int VariableID { get; set; }
    /// <summary>
    /// StateValue
    /// </summary>
    public long StateValue { get; set; }
    /// <summary>
    /// StateText
    /// </summary>
    public string StateText { get; set; }
    /// <summary>
    /// Name of the rema script
    /// </summary>
    public string RemaName { get; set; }
    /// <summary>
    /// RGB color value for red
    /// </summary>
    public byte ColorR { get; set; }
    /// <summary>
    /// RGB color value for green
    /// </summary>
    public byte ColorG { get; set; }
    /// <summary>
    /// RGB color value for blue
    /// </summary>
    public byte ColorB { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public StateNameEntry()
    {
      VariableID = 0;
      StateValue = 0;
      StateText = string.Empty;
      RemaName = string.Empty;
      ColorR = 0;
      ColorG = 0;
      ColorB = 0;      
    }

    #endregion Ctor 
  }

  #endregion
  #region ArchivesSection

  /// <summary>
  /// Archive dialog
  /// </summary>
  public class ArchiveEntry : Entry
  {
    #region Properties (15) 
    /// <summary>
    /// Collection of ArchiveVariables of a archive
    /// </summary>
    public Dictionary<string, ArchiveVariableEntry> VariableArchiveCollection;
    /// <summary>
    /// Project_ID
    /// </summary>
    public int Project_ID { get; set; }
    /// <summary>
    /// Cycletime
    /// </summary>
    public long Cycletime { get; set; }
    /// <summary>
    /// BatchArchive
    /// </summary>
    public bool BatchArchive { get; set; }
    /// <summary>
    /// ProjectGuid
    /// </summary>
    public Guid ProjectGuid { get; set; }
    /// <summary>
    /// LongName
    /// </summary>
    public string LongName { get; set; }
    /// <summary>
    /// SourceShortName
    /// </summary>
    public string SourceShortName { get; set; }
    /// <summary>
    /// ArchiveShortName
    /// </summary>
    public string ArchiveShortName { get; set; }
    /// <summary>
    /// Parent_ID
    /// </summary>
    public int Parent_ID { get; set; }
    /// <summary>
    /// DynPropertyModus
    /// </summary>
    public long DynPropertyModus { get; set; }
    /// <summary>
    /// DynPropertyCyclic
    /// </summary>
    public long DynPropertyCyclic { get; set; }
    /// <summary>
    /// DynPropertyTimeGap
    /// </summary>
    public long DynPropertyTimeGap { get; set; }
    /// <summary>
    /// DynPropertySavingCycle
    /// </summary>
    public long DynPropertySavingCycle { get; set; }
    /// <summary>
    /// FollowArchiveDepth
    /// </summary>
    public int FollowArchiveDepth { get; set; }
    /// <summary>
    /// EquipmentGuid
    /// </summary>
    public List<string> EquipmentGuid { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public ArchiveEntry()
    {
      Project_ID = 0;
      Cycletime = 0;
      BatchArchive = false;
      // new Guid() is the same value as Guid.Empty.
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
      // The keys of this dictionary are all that IsVariableArchiveCollectionEqual compares.
      VariableArchiveCollection = new Dictionary<string, ArchiveVariableEntry>();
      EquipmentGuid = new List<string>();
    }

    #endregion Ctor 

    #region Methods (3) 

    /// <summary>
    /// Calculate the cycletime with DynPropertyModus, DynPropertyCyclic and DynPropertyTimeGap
    /// </summary>
    /// <param name="DynPropertieModus"></param>
    /// <param name="DynPropertiesCyclic"></param>
    /// <param name="DynPropertiesTimeGap"></param>
    public void SetCycletime(long DynPropertieModus, long DynPropertiesCyclic, long DynPropertiesTimeGap)
    {
      //Variable Change Trigger
      if ((DynPropertieModus >= 2048) && (DynPropertieModus < 2052))
      {
        // Only the arguments are read, never this instance's DynProperty properties. Modus values
        // 2048 through 2051 give -1, and this check runs first, so the cyclic argument is ignored
        // for them. For example, (2050, 1, 500) sets -1, not 500.
        Cycletime = -1;
      }
      //Manual Storage
      else if (DynPropertieModus > 4096)
      {
        // Only values strictly above 4096 give -2. 4096 itself, and values from 2052 up to 4096,
        // fall through to the DynPropertiesCyclic checks.
        Cycletime = -2;
      }
      //Cycletime
      else if (DynPropertiesCyclic == 1)
      {
        // The time gap is copied as is, so a gap of 0 or below gives a Cycletime equal to the 0,
        // -1 or -2 set by the other branches.
        Cycletime = DynPropertiesTimeGap;
      }
      //Teilbereich, ...
      else if ((DynPropertiesCyclic == 2) || (DynPropertiesCyclic == 3))
      {
        // Any other DynPropertiesCyclic value matches no branch and leaves Cycletime at its
        // previous value.
        Cycletime = 0;
      }
    }

    /// <summary>
    /// Are EquipmentGuids the same?
    /// </summary>
    /// <param name="OtherEquipmentGuids"></param>
    /// <returns></returns>
    public bool IsEquipmentGuidEqual(List<string> OtherEquipmentGuids)
    {
      // This is the same set comparison as VariableEntry.IsEquipmentGuidEqual: order and repeats
      // are ignored, and string matching is case sensitive.
      if (EquipmentGuid.Count == 0 && OtherEquipmentGuids.Count == 0)
        return true;

      var myDifferenceCount = from f in EquipmentGuid
                              where !OtherEquipmentGuids.Contains(f)
                              select f;
      var otherDifferenceCount = from f in OtherEquipmentGuids
                                 where !EquipmentGuid.Contains(f)
                                 select f;


      if (myDifferenceCount.Count() > 0 || otherDifferenceCount.Count() > 0)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Is VariableArchiveCollection the same?
    /// </summary>
    /// <param name="OtherArchiveVariableEntries"></param>
    /// <returns></returns>
    public bool IsVariableArchiveCollectionEqual(Dictionary<string, ArchiveVariableEntry> OtherArchiveVariableEntries)
    {
      // Only keys are compared. Two collections with the same keys count as equal whatever their
      // ArchiveVariableEntry values hold.
      if (VariableArchiveCollection.Count != OtherArchiveVariableEntries.Count)
        return false;

      foreach (KeyValuePair<string, ArchiveVariableEntry> MyEntry in VariableArchiveCollection)
      {
        if (!OtherArchiveVariableEntries.ContainsKey(MyEntry.Key))
          return false;
      }
      return true;
    }

    #endregion Methods 
  }

  /// <summary>
  /// ArchiveVariable dialog
  /// </summary>
  public class ArchiveVariableEntry : Entry
  {
    #region Properties (6) 

    /// <summary>
    /// Archive_ID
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

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public ArchiveVariableEntry()
    {
      Archive_ID = 0;
      Variable_ID = 0;
      Commpression = 0;
      VarPvID = 0;
      // ProjectGuid is a string here, unlike the Guid-typed ProjectGuid of VariableEntry and
      // ArchiveEntry, so comparing the two needs a conversion.
      ProjectGuid = string.Empty;
    }

    #endregion Ctor 

    #region Methods (1) 

    /// <summary>
    /// Convert DynCalculation to Compression for Metadata
    /// </summary>
    /// <param name="DynCalculation"></param>
    public void ConvertCompressionForMetaData(int DynCalculation)
    {
      int iTemp = DynCalculation;

      // 49 to 52 map to 1 to 4 in order. Every other input, including 0 and negative values, sets
      // Commpression to 0, so an earlier value is always overwritten.
      switch (iTemp)
      {
        case 49: Commpression = 1;
          break;
        case 50: Commpression = 2;
          break;
        case 51: Commpression = 3;
          break;
        case 52: Commpression = 4;
          break;
        default: Commpression = 0;
          break;
      }
    }

    #endregion Methods 
  }

  #endregion ArchivesSection
  #region ProjectShiftSection
  /// <summary>
  /// EquipmentShift dialog
  /// </summary>
  public class EquipmentShiftEntry : Entry
  {
    #region Properties (5) 

    /// <summary>
    /// Project_ID
    /// </summary>
    public int Project_ID { get; set; }
    /// <summary>
    /// Equipment_ID
    /// </summary>
    public int Equipment_ID { get; set; }
    /// <summary>
    /// PfsGrEqGuid on the reference system
    /// </summary>
    public Guid PfsGrEqGuid { get; set; }
    /// <summary>
    /// ProjectGuid
    /// </summary>
    public Guid ProjectGuid { get; set; }
    /// <summary>
    /// Shift
    /// </summary>
    public string Shift { get; set; }

    #endregion Properties 

    #region Ctor (1) 

    /// <summary>
    /// konstruktor
    /// </summary>
    public EquipmentShiftEntry()
    {
      Project_ID = 0;
      Equipment_ID = 0;
      PfsGrEqGuid = Guid.Empty;
      ProjectGuid = Guid.Empty;
      Shift = String.Empty;
    }

    #endregion Ctor 
  }

  #endregion ProjectShiftSection

  /// <summary>
  /// Index of the limit value in VariableEntry.Limit[4,2]
  /// </summary>
  public enum tagLIMITS
  {
    /// <summary>
    /// These values fit only the second dimension of VariableEntry.Limit, which has length 2. The
    /// first dimension has four rows.
    /// </summary>
    MIN = 0,
    MAX = 1
  }

}//Namespace
