// Stand-in for the zenon Editor's API (namespace zenOn): the interfaces and enums exactly as the add-in's
// wizards call them. Where the generations use two names for one thing, both stand here with the same value.
namespace zenOn
{
    public enum IEC_TYPES { BOOL = 1, IEC_BOOL = 1, INT = 2, IEC_INT = 2, DINT = 3, IEC_DINT = 3, REAL = 4, IEC_REAL = 4, LREAL = 5, IEC_LREAL = 5, STRING = 6, IEC_STRING = 6 }

    public enum tpRema { tpR_ANALOG_RANGE = 0, RMA_ANAKOMMA = 0, tpR_BINARY_RANGE_NUM = 1, RMA_ANAZAHL = 1, tpR_MULTI_BINARY = 2, RMA_MULTIBIN = 2, tpR_BINARY_STATE = 3, RMA_BINAER = 3 }

    public enum tpState { tpS_BINAER = 0, tpS_VALUE_MAX = 1, tpS_VALUE_MIN = 2, tpS_VALUE_EQUAL = 3, tpS_VALUE_MINMAX = 4 }

    public enum tpModulePaths { CPZENON_PATH_MODUL = 0, tpMP_Reports = 1 }

    /// <summary>The dynamic properties of an object, read as DynProperties["Name"].</summary>
    public interface IDynProperties
    {
        object this[string name] { get; }
    }

    public interface IDynObject
    {
        IDynProperties DynProperties { get; }
        object get_DynProperties(string name);
    }

    public interface IApplication
    {
        int VersionNumber { get; }
        string Name { get; }
    }

    public interface IWorkspaceParent
    {
        IProjects Projects();
    }

    public interface IZenWorkspace
    {
        IApplication Application { get; }
        IWorkspaceParent Parent { get; }
        IProject ActiveDocument { get; }
        object UnloadedProjects { get; }
        IProject LoadProjectByName(string name);
    }

    public interface IProjects { int Count { get; } IProject Item(int index); }

    public interface IProject : IDynObject
    {
        bool IsGlobal { get; }
        string Name { get; }
        string Guid { get; }
        bool IsCheckedOut();
        IPasswords Passwords();
        ISystemModelManager SystemModelManager();
        IRemas Remas();
        IVariables Variables();
        IArchivesED ArchivesED();
        IPfsEngine Pfs();
        IColorPalettes ColorPalettes();
        string get_ModulePath(tpModulePaths path);
    }

    public interface IPasswords { int CountUser { get; } IUser ItemUser(int index); }

    public interface IUser { string Identification { get; } string Name { get; } }

    public interface ISystemModelManager { int Count { get; } ISystemModel Item(int index); }

    public interface ISystemModel : IDynObject { int Count { get; } ISystemModelGroup Item(int index); }

    public interface ISystemModelGroup : IDynObject { int Count { get; } ISystemModelGroup Item(int index); }

    public interface IRemas { int Count { get; } IRema Item(int index); }

    public interface IRema : IDynObject
    {
        tpRema Type { get; }
        string Name { get; }
        int StateCount { get; }
        IState StateItem(object index);
    }

    public interface IState : IDynObject
    {
        int CheckArt { get; }
        int ReaAlarm { get; }
        int ReaWertMaske { get; }
        int ReaWert { get; }
        int ReaWertFlanke { get; }
        uint Color { get; }
        string Text { get; }
    }

    public interface IVariables { int Count { get; } IVariable Item(int index); }

    public interface IVariable : IDynObject
    {
        string Name { get; }
        int PvID { get; }
        IEC_TYPES DataType { get; }
        IVarType BaseType { get; }
        object RangeMin { get; }
        object RangeMax { get; }
        string Unit { get; }
        short Digits { get; }
        object Recourceslabel { get; }
        int EdLimitCount();
        IEdLimit EdLimitItem(int index);
        bool IsRemaActiv();
    }

    public interface IVarType { int IsSimple(); }

    public interface IEdLimit { bool IsMax { get; } double LimitValue { get; } }

    public interface IArchivesED { int Count { get; } IArchiveED Item(int index); }

    public interface IArchiveED : IDynObject { int Count(); IArchiveVarED Item(int index); }

    public interface IArchiveVarED : IDynObject { }

    public interface IPfsEngine { void Save(); IPfsGroups Groups(); }

    public interface IPfsGroups { int Count { get; } IPfsGroup Item(int index); }

    public interface IPfsGroup
    {
        string Name { get; }
        int SystemModelGroupCount();
        ISystemModelGroup SystemModelGroupAtIndex(int index);
    }

    public interface IColorPalettes : IDynObject { }
}
