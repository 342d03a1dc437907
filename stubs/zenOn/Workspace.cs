// Stand-in for the zenon Editor's API (namespace zenOn): plain in-memory objects behind the interfaces, filled
// from a workspace XML file of the stand-in's own: one element per object, its attributes its properties and
// dynamic properties, child elements its collections. Every value comes from the file.
namespace zenOn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    /// <summary>An object of the workspace file: its attributes are its dynamic properties.</summary>
    public class ZenObject : IDynObject, IDynProperties
    {
        protected internal readonly Workspace workspace;
        protected internal readonly XElement element;

        public ZenObject(Workspace workspace, XElement element)
        {
            this.workspace = workspace;
            this.element = element;
        }

        public IDynProperties DynProperties { get { return this; } }

        public object this[string name] { get { return get_DynProperties(name); } }

        /// <summary>"Name" is an attribute; "List[i].Name" the attribute of the i-th child element List; "List[-1]" their count.</summary>
        public virtual object get_DynProperties(string name)
        {
            Match m = Regex.Match(name, @"^(\w+)\[(-?\d+)\](?:\.(\w+))?$");
            if (!m.Success)
            {
                return Value(element, name);
            }
            List<XElement> list = element.Elements(m.Groups[1].Value).ToList();
            int index = int.Parse(m.Groups[2].Value);
            if (index < 0)
            {
                return (uint)list.Count;
            }
            return Value(list[index], m.Groups[3].Value);
        }

        /// <summary>An attribute with the type zenon gives it: bool, unsigned (colours, counts), int, double or string; null when missing.</summary>
        public static object Value(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return null;
            bool b; uint u; int i; double d;
            if (bool.TryParse(a.Value, out b)) return b;
            if (uint.TryParse(a.Value, NumberStyles.None, CultureInfo.InvariantCulture, out u)) return u;
            if (int.TryParse(a.Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return i;
            if (double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            return a.Value;
        }

        protected string Attr(string name)
        {
            return (string)element.Attribute(name) ?? string.Empty;
        }

        protected int Number(string name)
        {
            return Convert.ToInt32(Value(element, name) ?? 0);
        }

        protected List<T> Children<T>(string name, Func<XElement, T> create)
        {
            return element.Elements(name).Select(create).ToList();
        }
    }

    /// <summary>A numbered list as zenon's collections give it: Count and Item(i).</summary>
    public class ZenList<T>
    {
        protected readonly List<T> items;

        public ZenList(List<T> items) { this.items = items; }

        public int Count { get { return items.Count; } }

        public T Item(int index) { return items[index]; }
    }

    public class ProjectList : ZenList<IProject>, IProjects, IWorkspaceParent
    {
        public ProjectList(List<IProject> items) : base(items) { }

        public IProjects Projects() { return this; }
    }

    /// <summary>The workspace: a file whose root element holds the projects; a project with Loaded="false" is unloaded.</summary>
    public class Workspace : ZenObject, IZenWorkspace, IApplication
    {
        private readonly List<Project> all;
        private readonly List<IProject> loadedList;
        private readonly ProjectList loaded;

        public Workspace(string file) : this(XElement.Load(file), Path.GetDirectoryName(Path.GetFullPath(file))) { }

        private Workspace(XElement root, string folder) : base(null, root)
        {
            Folder = folder;
            all = root.Elements("Project").Select(e => new Project(this, e)).ToList();
            loadedList = all.Where(p => (string)p.element.Attribute("Loaded") != "false").Cast<IProject>().ToList();
            loaded = new ProjectList(loadedList);
        }

        public string Folder { get; private set; }

        public IApplication Application { get { return this; } }

        public int VersionNumber { get { return Number("VersionNumber"); } }

        public string Name { get { return Attr("Name"); } }

        public IWorkspaceParent Parent { get { return loaded; } }

        public IProject ActiveDocument { get { return all.FirstOrDefault(p => p.Name == Attr("ActiveProject") && IsLoaded(p)); } }

        public object UnloadedProjects
        {
            get
            {
                string[] names = all.Where(p => !IsLoaded(p)).Select(p => p.Name).ToArray();
                return names.Length > 0 ? names : null;
            }
        }

        public IProject LoadProjectByName(string name)
        {
            Project project = all.First(p => p.Name == name);
            if (!IsLoaded(project))
            {
                loadedList.Add(project);
            }
            return project;
        }

        private bool IsLoaded(Project project)
        {
            return loadedList.Contains(project);
        }

        /// <summary>The equipment group with this GUID, in any project's equipment models.</summary>
        internal ISystemModelGroup FindGroup(string guid)
        {
            return all.SelectMany(p => p.element.Descendants("Group")).Where(e => new Guid((string)e.Attribute("Guid")) == new Guid(guid))
                .Select(e => (ISystemModelGroup)new SystemModelGroup(this, e)).FirstOrDefault();
        }
    }
}
