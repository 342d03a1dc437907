/*
 * Abstract source of export data: each of the nine abstract methods returns one kind of entry as a
 * dictionary keyed by string, and a concrete subclass decides how the entries are collected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DRABEVAN.Wizard_Export_300.Model
{
    public abstract class DataCollector
    {
        /// <summary>
        /// Callers receive whatever dictionary the subclass builds; the key format and what an
        /// empty result looks like are set by each implementation.
        /// </summary>
        public abstract Dictionary<string, UserEntry> GetUserEntries();
        public abstract Dictionary<string, EventClassEntry> GetEventClassEntries();
        public abstract Dictionary<string, EventGroupEntry> GetEventGroupEntries();
        public abstract Dictionary<string, ProjectEntry> GetProjectEntries();
        public abstract Dictionary<string, EquipmentEntry> GetEquipmentEntries();
        public abstract Dictionary<string, VariableEntry> GetVariableEntries();
        public abstract Dictionary<string, ArchiveEntry> GetArchiveEntries();
        public abstract Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram();
        public abstract Dictionary<string, EfficiencyEntry> GetEfficiencyEntries();
    }
}
