// Stand-in for System.AddIn.dll, which Mono lacks at run time: the attribute that marks MyWorkspace as an add-in.
namespace System.AddIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Version { get; set; }

        public string Publisher { get; set; }

        public string Description { get; set; }
    }
}
