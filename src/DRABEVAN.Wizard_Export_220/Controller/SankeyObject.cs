/*
 * Describes one node of a Sankey diagram: a name, an RGB colour, a horizontal and vertical grid
 * index, and start and end flags. The constructor sets every number to 0, the flags to false and
 * Name to an empty string instead of null.
 */
namespace DRABEVAN.Wizard_Export_220.Controller
{
	public class SankeyObject : Entry
	{
		public int DBDiagrammID { get; set; }
		/// <summary>
		/// SankeyDiagramEntry uses this value to match the endpoints of variables.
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
		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public SankeyObject()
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
}
