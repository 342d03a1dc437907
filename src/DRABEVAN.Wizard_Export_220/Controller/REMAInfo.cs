using System;
using System.Collections.Generic;
using zenOn;
using Microsoft.Win32;
using DRABEVAN.Wizard_Export_220.Enumerations;

namespace DRABEVAN.Wizard_Export_220.Controller
{
    /// <summary>
    /// States is created empty with every instance, so callers can add entries without a null
    /// check. Adding an existing state value throws.
    /// </summary>
    public class RemaInfo
    {
        /// <summary>
        /// ID der Restmeldung
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Keyvalue ist der state als Longwert und der Value ist das Statetext
        /// </summary>
        public Dictionary<long, StateInfo> States = new Dictionary<long, StateInfo>();
        /// <summary>
        /// Type der Restmeldung
        /// </summary>
        public tpRema Type;
        /// <summary>
        /// Name der Restmeldung
        /// </summary>
        public string Name { get; set; }
    }
}
