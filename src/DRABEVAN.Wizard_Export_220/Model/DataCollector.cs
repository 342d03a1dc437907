using System;
using System.Collections.Generic;
using DRABEVAN.Wizard_Export_220.Controller;

namespace DRABEVAN.Wizard_Export_220.Model
{
    /// <summary>
    /// Each Get method returns its entries keyed by a string.
    /// </summary>
    public abstract class DataCollector
    {
        #region Methods

        public abstract Dictionary<string, UserEntry> GetUserEntries();
        public abstract Dictionary<string, EventClassEntry> GetEventClassEntries();
        public abstract Dictionary<string, EventGroupEntry> GetEventGroupEntries();
        public abstract Dictionary<string, ProjectEntry> GetProjectEntries();
        public abstract Dictionary<string, EquipmentEntry> GetEquipmentEntries();
        public abstract Dictionary<string, VariableEntry> GetVariableEntries();
        public abstract Dictionary<string, ArchiveEntry> GetArchiveEntries();
        public abstract Dictionary<string, SankeyDiagramEntry> GetSankeyDiagram();
        #endregion

        #region internal functions
        //
        // Summary:
        //     Konvertiert einen UInt Wert in einen RGB Wert
        //
        // Parameters:
        //   color:
        //     UInt Wert der umgewandelt werden soll
        //
        // Returns:
        //     RGB Wert in Form eines Byte Array
        internal Byte[] convertUIntToRGB(UInt32 color)
        {
            //Annahme cColor.to_unsigned erhaelt die Farbinfo im BGR
            Byte B = (Byte)(color >> 16);
            // Each cast keeps only the low eight bits, so the top byte is dropped. Example:
            // 0x00FF8040 gives R 64, G 128, B 255.
            Byte G = (Byte)(color >> 8);
            Byte R = (Byte)(color);

            return new[] { R, G, B }; //cDeColor.tprgb_fields es wird ein RGB Wert erwartet
        }
        #endregion
    }
}
