// Stand-in for the zenon Editor's API (namespace zenOn): the projects' objects, read from the workspace file.
namespace zenOn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class Project : ZenObject, IProject, IPasswords, IPfsEngine
    {
        public Project(Workspace workspace, XElement element) : base(workspace, element) { }

        public bool IsGlobal { get { return Attr("IsGlobal") == "true"; } }

        public string Name { get { return Attr("Name"); } }

        public string Guid { get { return new Guid(Attr("Guid")).ToString(); } }

        public bool IsCheckedOut() { return Attr("CheckedOut") == "true"; }

        public IPasswords Passwords() { return this; }

        public int CountUser { get { return element.Elements("User").Count(); } }

        public IUser ItemUser(int index) { return new User(workspace, element.Elements("User").ElementAt(index)); }

        public ISystemModelManager SystemModelManager() { return new SystemModels(Children("SystemModel", e => (ISystemModel)new SystemModelGroup(workspace, e))); }

        public IRemas Remas() { return new Remas(Children("Rema", e => (IRema)new Rema(workspace, e))); }

        public IVariables Variables() { return new Variables(Children("Variable", e => (IVariable)new Variable(workspace, e))); }

        public IArchivesED ArchivesED() { return new Archives(Children("Archive", e => (IArchiveED)new ArchiveED(this, e))); }

        public IPfsEngine Pfs() { return this; }

        /// <summary>The Editor saves the production facility scheduler; here it is the file itself.</summary>
        public void Save() { }

        public IPfsGroups Groups() { return new PfsGroups(Children("PfsGroup", e => (IPfsGroup)new PfsGroup(workspace, e))); }

        public IColorPalettes ColorPalettes() { return new ColorPalettes(workspace, element.Element("ColorPalettes") ?? new XElement("ColorPalettes")); }

        /// <summary>The folder of a module: the attribute named after the path, relative to the workspace file.</summary>
        public string get_ModulePath(tpModulePaths path) { return Path.Combine(workspace.Folder, Attr(path.ToString())); }
    }

    public class User : ZenObject, IUser
    {
        public User(Workspace workspace, XElement element) : base(workspace, element) { }

        public string Identification { get { return Attr("Identification"); } }

        public string Name { get { return Attr("Name"); } }
    }

    public class SystemModels : ZenList<ISystemModel>, ISystemModelManager { public SystemModels(List<ISystemModel> items) : base(items) { } }

    /// <summary>An equipment model or group: its child elements Group are its groups.</summary>
    public class SystemModelGroup : ZenObject, ISystemModel, ISystemModelGroup
    {
        public SystemModelGroup(Workspace workspace, XElement element) : base(workspace, element) { }

        public int Count { get { return element.Elements("Group").Count(); } }

        public ISystemModelGroup Item(int index) { return new SystemModelGroup(workspace, element.Elements("Group").ElementAt(index)); }
    }

    public class Remas : ZenList<IRema>, IRemas { public Remas(List<IRema> items) : base(items) { } }

    public class Rema : ZenObject, IRema
    {
        public Rema(Workspace workspace, XElement element) : base(workspace, element) { }

        public tpRema Type { get { return (tpRema)Enum.Parse(typeof(tpRema), Attr("Type")); } }

        public string Name { get { return Attr("Name"); } }

        public int StateCount { get { return element.Elements("State").Count(); } }

        public IState StateItem(object index) { return new State(workspace, element.Elements("State").ElementAt(Convert.ToInt32(index))); }
    }

    public class State : ZenObject, IState
    {
        public State(Workspace workspace, XElement element) : base(workspace, element) { }

        public int CheckArt { get { return Number("CheckArt"); } }

        public int ReaAlarm { get { return Number("ReaAlarm"); } }

        public int ReaWertMaske { get { return Number("ReaWertMaske"); } }

        public int ReaWert { get { return Number("ReaWert"); } }

        public int ReaWertFlanke { get { return Number("ReaWertFlanke"); } }

        public uint Color { get { return Convert.ToUInt32(Value(element, "Color") ?? 0u); } }

        public string Text { get { return Attr("Text"); } }
    }

    public class Variables : ZenList<IVariable>, IVariables { public Variables(List<IVariable> items) : base(items) { } }

    public class Variable : ZenObject, IVariable, IVarType
    {
        public Variable(Workspace workspace, XElement element) : base(workspace, element) { }

        public string Name { get { return Attr("Name"); } }

        public int PvID { get { return Number("PvID"); } }

        public IEC_TYPES DataType { get { return (IEC_TYPES)Enum.Parse(typeof(IEC_TYPES), Attr("DataType")); } }

        public IVarType BaseType { get { return this; } }

        public int IsSimple() { return Number("IsSimple"); }

        public object RangeMin { get { return Value(element, "RangeMin"); } }

        public object RangeMax { get { return Value(element, "RangeMax"); } }

        public string Unit { get { return Attr("Unit"); } }

        public short Digits { get { return (short)Number("Digits"); } }

        public object Recourceslabel { get { return Attr("Recourceslabel"); } }

        public int EdLimitCount() { return element.Elements("Limit").Count(); }

        public IEdLimit EdLimitItem(int index) { return new EdLimit(workspace, element.Elements("Limit").ElementAt(index)); }

        public bool IsRemaActiv() { return Attr("RemaActiv") == "true"; }
    }

    public class EdLimit : ZenObject, IEdLimit
    {
        public EdLimit(Workspace workspace, XElement element) : base(workspace, element) { }

        public bool IsMax { get { return Attr("IsMax") == "true"; } }

        public double LimitValue { get { return Convert.ToDouble(Value(element, "LimitValue")); } }
    }

    public class Archives : ZenList<IArchiveED>, IArchivesED { public Archives(List<IArchiveED> items) : base(items) { } }

    /// <summary>An archive: its child elements ArchiveVar are its archive variables.</summary>
    public class ArchiveED : ZenObject, IArchiveED
    {
        private readonly Project project;

        public ArchiveED(Project project, XElement element) : base(project.workspace, element) { this.project = project; }

        public int Count() { return element.Elements("ArchiveVar").Count(); }

        public IArchiveVarED Item(int index) { return new ArchiveVarED(project, element.Elements("ArchiveVar").ElementAt(index)); }
    }

    /// <summary>An archive variable: its dynamic property Variable is the project's variable of that name.</summary>
    public class ArchiveVarED : ZenObject, IArchiveVarED
    {
        private readonly Project project;

        public ArchiveVarED(Project project, XElement element) : base(project.workspace, element) { this.project = project; }

        public override object get_DynProperties(string name)
        {
            if (name != "Variable")
            {
                return base.get_DynProperties(name);
            }
            IVariables variables = project.Variables();
            return Enumerable.Range(0, variables.Count).Select(i => variables.Item(i)).FirstOrDefault(v => v.Name == Attr("Variable"));
        }
    }

    public class PfsGroups : ZenList<IPfsGroup>, IPfsGroups { public PfsGroups(List<IPfsGroup> items) : base(items) { } }

    /// <summary>A shift group of the production facility scheduler: its child elements Equipment name equipment groups by GUID.</summary>
    public class PfsGroup : ZenObject, IPfsGroup
    {
        public PfsGroup(Workspace workspace, XElement element) : base(workspace, element) { }

        public string Name { get { return Attr("Name"); } }

        public int SystemModelGroupCount() { return element.Elements("Equipment").Count(); }

        public ISystemModelGroup SystemModelGroupAtIndex(int index) { return workspace.FindGroup((string)element.Elements("Equipment").ElementAt(index).Attribute("Guid")); }
    }

    public class ColorPalettes : ZenObject, IColorPalettes
    {
        public ColorPalettes(Workspace workspace, XElement element) : base(workspace, element) { }
    }
}
