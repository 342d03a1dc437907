using System;

namespace DRABEVAN.Wizard_Export_220.Controller
{
    /// <summary>
    /// Stored as the values in RemaInfo.States. Each colour part ranges from 0 to 255.
    /// </summary>
    public class StateInfo 
    {
        /// <summary>
        /// Text des States
        /// </summary>
        public string StateText { get; set; }
        /// <summary>
        /// Rot Wert im RGB für die Farbe jedes Status
        /// </summary>
        public Byte ColorR { get; set; }
        /// <summary>
        /// Grün Wert im RGB für die Farbe jedes Status
        /// </summary>
        public Byte ColorG { get; set; }
        /// <summary>
        /// Blau Wert im RGB für die Farbe jedes Status
        /// </summary>
        public Byte ColorB { get; set; }
    }
}
