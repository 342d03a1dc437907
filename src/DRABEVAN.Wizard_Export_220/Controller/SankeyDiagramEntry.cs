/*
 * Holds one Sankey diagram: its objects keyed by an int, the variables that link a source object
 * to a destination object, and the display options for losses, undefined inputs, relative values
 * and aggregation. The two Is…Equal methods compare these collections with another diagram's
 * collections and return true only when the counts match and each own entry finds a counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zenOn;

namespace DRABEVAN.Wizard_Export_220.Controller
{
	public class SankeyDiagramEntry : Entry
	{
		/// <summary>
		/// IsSankeyObjectsCollectionEqual pairs objects by these keys, not by position or by
		/// SankeyHash.
		/// </summary>
		public Dictionary<int, SankeyObject> SankeyObjects;
		/// <summary>
		/// Each entry points at two objects, and the list comparison matches those objects through
		/// their SankeyHash.
		/// </summary>
		public List<SankeyVariable> SankeyVariables;
		public bool LossDetectionActive { get; set; }
		public byte LossColorR { get; set; }
		public byte LossColorG { get; set; }
		public byte LossColorB { get; set; }
		public byte UndefinedInputColorR { get; set; }
		public byte UndefinedInputColorG { get; set; }
		public byte UndefinedInputColorB { get; set; }
		public bool RelativeValues { get; set; }
		public byte AggregateFunc { get; set; }

		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public SankeyDiagramEntry ()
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
			// Both collections start empty rather than null, so both comparison methods can read
			// Count without a null check.
			this.SankeyObjects = new Dictionary<int, SankeyObject>();
			this.SankeyVariables = new List<SankeyVariable>();

		}

		/// <summary>
		/// Vergleicht die Sankey Variablen Listen
		/// </summary>
		public bool IsSankeyVariableListEqual(List<SankeyVariable> pOtherSankeyVariableList)
		{
			// Two empty lists are equal; the count check and the loop below would also return true
			// for this case.
			if ((SankeyVariables.Count == 0) && (pOtherSankeyVariableList.Count == 0))
				return true;
			if (SankeyVariables.Count != pOtherSankeyVariableList.Count)
				return false;

			// The check runs one way and ignores order: each own variable only needs some match
			// anywhere in the other list. With duplicates, own [A, A] against other [A, B] passes,
			// since A matches twice.
			foreach (SankeyVariable item in SankeyVariables)
			{
				// A match needs the same VariableID, Archiv and Compression, and endpoints with
				// equal SankeyHash. VariableDatabaseID, ArchiveDatabaseID and ProjectGuid are
				// ignored. A null SourceObject or DestinationOject on either side throws
				// NullReferenceException.
				if (!pOtherSankeyVariableList.Exists(f => (f.VariableID == item.VariableID) && (f.Archiv == item.Archiv) && (f.Compression == item.Compression) && (f.DestinationOject.SankeyHash == item.DestinationOject.SankeyHash) && (f.SourceObject.SankeyHash == item.SourceObject.SankeyHash)))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Vergleicht eine SankeyObject Collection
		/// </summary>
		public bool IsSankeyObjectsCollectionEqual(Dictionary<int, SankeyObject> pOtherSankeyObject)
		{
			bool isEqual = false;
			SankeyObject SourceSankeyObject;
			if (SankeyObjects.Count != pOtherSankeyObject.Count)
			{
				return false;
			}
			foreach (KeyValuePair<int, SankeyObject> item in SankeyObjects)
			{
				// A key missing from the other dictionary ends the comparison. Because the counts
				// already match, the two key sets are equal once every own key is found.
				if (!pOtherSankeyObject.ContainsKey(item.Key))
					return false;

				isEqual = true;
				SourceSankeyObject = new SankeyObject();
				// ContainsKey has already passed, so TryGetValue always replaces the freshly
				// created object with the stored one.
				pOtherSankeyObject.TryGetValue(item.Key, out SourceSankeyObject);
				// Only flags, Name, colour and grid indices are compared. DBDiagrammID and
				// SankeyHash may differ between equal collections.
				isEqual = isEqual && (item.Value.IsEndElement == SourceSankeyObject.IsEndElement);
				isEqual = isEqual && (item.Value.IsStartElement == SourceSankeyObject.IsStartElement);
				isEqual = isEqual && (item.Value.Name == SourceSankeyObject.Name);
				isEqual = isEqual && (item.Value.ColorB == SourceSankeyObject.ColorB);
				isEqual = isEqual && (item.Value.ColorG == SourceSankeyObject.ColorG);
				isEqual = isEqual && (item.Value.ColorR == SourceSankeyObject.ColorR);
				isEqual = isEqual && (item.Value.HorizontalIndex == SourceSankeyObject.HorizontalIndex);
				isEqual = isEqual && (item.Value.VerticalIndex == SourceSankeyObject.VerticalIndex);
				if (!isEqual)
					return false;
			}
			return true;
		}
	}
}
