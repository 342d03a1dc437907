/*
 * Connects a SourceObject to a DestinationOject for a variable, together with archive and
 * compression settings. Both object references start out null and must be set before a list
 * comparison reads their SankeyHash.
 */
using System;

namespace DRABEVAN.Wizard_Export_220.Controller
{
	public class SankeyVariable : Entry
	{
		public SankeyObject SourceObject { get; set; }
		public SankeyObject DestinationOject { get; set; }
		public int VariableDatabaseID { get; set; }
		public int ArchiveDatabaseID { get; set; }
		public Guid ProjectGuid { get; set; }
		/// <summary>
		/// The constructor does not set VariableID, so it keeps the int default of 0.
		/// </summary>
		public int VariableID { get; set; }
		public string Archiv { get; set; }
		public int Compression { get; set; }
		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public SankeyVariable ()
		{
			SourceObject = null;
			DestinationOject = null;
			VariableDatabaseID = 0;
			ArchiveDatabaseID = 0;
			ProjectGuid = Guid.Empty;
			Archiv = string.Empty;
			Compression = 0;
		}
	}
}
