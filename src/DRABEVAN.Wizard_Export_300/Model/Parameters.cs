/*
 * Per-kind export parameter holders: each class extends Parameter with three string-keyed
 * dictionaries of one entry type, labeled DB, Workspace and Merged, all created empty by the
 * constructor and swappable through setters. Parameter_Sankeys also cross-links data: it walks the
 * sankey variables of every workspace diagram and marks the matching archive, archive variable and
 * variable entries, passed in by the caller, as sankey-relevant by setting IsSankey. Lookups use
 * composite string keys, so those dictionaries must be keyed in the same format for any flag to be
 * set.
 */
using System;
using System.Collections.Generic;

namespace DRABEVAN.Wizard_Export_300.Model
{
    class Parameter_Variables : Parameter
    {
        /// <summary>
        /// The three maps are independent instances; none is null after construction unless a
        /// setter assigns null.
        /// </summary>
        private Dictionary<string, VariableEntry> variablesDB;
        private Dictionary<string, VariableEntry> variablesWorkspace;
        private Dictionary<string, VariableEntry> variablesMerged;

        public Parameter_Variables(string name) : base(name)
        {
            variablesDB = new Dictionary<string, VariableEntry>();
            variablesWorkspace = new Dictionary<string, VariableEntry>();
            variablesMerged = new Dictionary<string, VariableEntry>();
        }

        /// <summary>
        /// The setter stores the caller's reference, so later changes made through either side show
        /// up in both.
        /// </summary>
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
    }

    /// <summary>
    /// Same three-map layout as Parameter_Variables, for archive entries.
    /// </summary>
    class Parameter_Archives : Parameter
    {
        private Dictionary<string, ArchiveEntry> archivesDB;
        private Dictionary<string, ArchiveEntry> archivesWorkspace;
        private Dictionary<string, ArchiveEntry> archivesMerged;

        public Parameter_Archives(string name) : base(name)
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
    }

    /// <summary>
    /// Same three-map layout, for sankey diagrams; only SankeysWorkspace is read by
    /// FindArchivAndVariableForInsert.
    /// </summary>
    class Parameter_Sankeys : Parameter
    {
        private Dictionary<string, SankeyDiagramEntry> sankeysDB;
        private Dictionary<string, SankeyDiagramEntry> sankeysWorkspace;
        private Dictionary<string, SankeyDiagramEntry> sankeysMerged;

        public Parameter_Sankeys(string name) : base(name)
        {
            sankeysDB = new Dictionary<string, SankeyDiagramEntry>();
            sankeysWorkspace = new Dictionary<string, SankeyDiagramEntry>();
            sankeysMerged = new Dictionary<string, SankeyDiagramEntry>();
        }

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

        /// <summary>
        /// Parse all Sankey-Variables which are relevant for AnalyzerExport and try to find Archive and Variable
        /// which should be inserted into AnalyzerData database.
        /// </summary>
        public void FindArchivAndVariableForInsert(Dictionary<string, ArchiveEntry> pArchiveEntry, Dictionary<string, VariableEntry> pVariableEntry)
        {
            // Any exception stops the walk and is only printed to debug output; flags already set
            // before the failure stay set, and the caller gets no error.
            try
            {
                foreach (SankeyDiagramEntry diagram in this.sankeysWorkspace.Values)
                {
                    foreach (SankeyVariable sankeyVariable in diagram.SankeyVariables)
	                {
                        //If Archive and Variable which is connected to current Sankey-Variable was found in export:
                        if (pArchiveEntry.ContainsKey(sankeyVariable.ProjectGuid.ToString() + "_" + sankeyVariable.Archiv))
                        {
                            //Search and get current Archive
                            ArchiveEntry tempArchive = null;
                            // ContainsKey already passed, so tempArchive is null here only if a
                            // null value was stored under that key.
                            pArchiveEntry.TryGetValue(sankeyVariable.ProjectGuid.ToString() + "_" + sankeyVariable.Archiv, out tempArchive);

                            //Just if Archive was found, continue to try to find Variable-Archive in Archive (Dictionary)
                            if (tempArchive != null)
                            {
                                // The archive is flagged as soon as it is found, even when none of
                                // its variable archives matches below.
                                tempArchive.IsSankey = true;

                                //If Variable-Archive was found in Archive, set IsSankey to true for Varible-Archive and Variable:
                                if (tempArchive.VariableArchiveCollection.ContainsKey(tempArchive.Import_Tag + "_" + sankeyVariable.VariableID + "_" + sankeyVariable.Compression))
                                {
                                    ArchiveVariableEntry tempArchiveVariable = null;
                                    tempArchive.VariableArchiveCollection.TryGetValue(tempArchive.Import_Tag + "_" + sankeyVariable.VariableID + "_" + sankeyVariable.Compression, out tempArchiveVariable);
                                    tempArchiveVariable.IsSankey = true;

                                    VariableEntry tempVariable = null;
                                    // The variable is looked up by project GUID and variable ID,
                                    // not by archive, and is flagged only when its archive
                                    // variable matched; a variable missing from pVariableEntry is
                                    // skipped.
                                    pVariableEntry.TryGetValue(sankeyVariable.ProjectGuid.ToString() + "_" + sankeyVariable.VariableID, out tempVariable);
                                    if (tempVariable != null)
                                    {
                                        tempVariable.IsSankey = true;
                                    }
                                }
                            }
                        }
	                }
                }
            }
            catch (Exception ex)
            {
                // The message joins the method name found by reflection, the exception message,
                // its source and the inner exception, which adds nothing when there is none.
                System.Diagnostics.Debug.Print("Error: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message + " " + ex.Source + " " + ex.InnerException);
            }
        }
    }

    /// <summary>
    /// Same three-map layout, for efficiency entries; the public properties are named
    /// EfficienyClassesDB, EfficienyClassesWorkspace and EfficienyClassesMerged.
    /// </summary>
    class Parameter_EfficiencyClasses : Parameter
    {
        private Dictionary<string, EfficiencyEntry> efficiencyDB;
        private Dictionary<string, EfficiencyEntry> efficiencyWorkspace;
        private Dictionary<string, EfficiencyEntry> efficiencyMerged;

        public Parameter_EfficiencyClasses(string name) : base(name)
        {
            efficiencyDB = new Dictionary<string, EfficiencyEntry>();
            efficiencyWorkspace = new Dictionary<string, EfficiencyEntry>();
            efficiencyMerged = new Dictionary<string, EfficiencyEntry>();
        }

        public Dictionary<string, EfficiencyEntry> EfficienyClassesDB
        {
            get { return efficiencyDB; }
            set { efficiencyDB = value; }
        }

        public Dictionary<string, EfficiencyEntry> EfficienyClassesWorkspace
        {
            get { return efficiencyWorkspace; }
            set { efficiencyWorkspace = value; }
        }

        public Dictionary<string, EfficiencyEntry> EfficienyClassesMerged
        {
            get { return efficiencyMerged; }
            set { efficiencyMerged = value; }
        }
    }
}
