/*
 * Pairs a model Guid with its group Guids; struct copies share one list.
 */
using DRABEVAN.Wizard_Export_300.Enums;
using System;
using System.Collections.Generic;

namespace DRABEVAN.Wizard_Export_300.Model
{
    #region structs

    public struct RootElement
    {
        public Guid ModelGuid;
        public List<Guid> ModelGroups;
    }

    #endregion
}
