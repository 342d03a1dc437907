/*
 * Plain data holders used by the export: an export history record with non-null defaults,
 * waterfall chart parameters with value equality, and REMA descriptions that map state values to a
 * text and an RGB color. The types hold no logic beyond construction, equality and hashing.
 */
using System;
using System.Collections.Generic;

namespace DRABEVAN.Wizard_Export_300.Model
{
    /// <summary>
    /// Export History is used to compare if an export is needed
    /// </summary>
    public class ExportHistory
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string ChangedProjects { get; set; }
        public Guid GlobalProject { get; set; }

        /// <summary>
        /// Starts with empty strings, Guid.Empty and DateTime.MinValue so a fresh record can be
        /// compared or written without null checks.
        /// </summary>
        public ExportHistory()
        {
            this.UserName = string.Empty;
            this.TimeStamp = new DateTime();
            this.ChangedProjects = string.Empty;
            this.GlobalProject = Guid.Empty;
        }
    }

    /// <summary>
    /// Store export parameter for waterfall charts
    /// </summary>
    public class Waterfall : IEquatable<Waterfall>
    {
        public string Name { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public byte Color_R { get; set; }
        public byte Color_G { get; set; }
        public byte Color_B { get; set; }
        public byte? LossFromSideMachine { get; set; }
        public byte? AddSideMachineLosses { get; set; }
        public byte? SubtractSideMachineLosses { get; set; }

        /// <summary>
        /// Two waterfalls are equal only when all nine properties match; the nullable byte fields
        /// compare equal when both are null.
        /// </summary>
        public bool Equals(Waterfall other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return this.Name.Equals(other.Name) && this.Row.Equals(other.Row) && this.Column.Equals(other.Column) && this.Color_R.Equals(other.Color_R)
                && this.Color_G.Equals(other.Color_G) && this.Color_B.Equals(other.Color_B) && this.LossFromSideMachine.Equals(other.LossFromSideMachine)
                && this.AddSideMachineLosses.Equals(other.AddSideMachineLosses) && this.SubtractSideMachineLosses.Equals(other.SubtractSideMachineLosses);
        }

        /// <summary>
        /// Combines every field with XOR, so equal waterfalls hash alike, and a null Name or null
        /// nullable fields add 0; swapped values collide, e.g. Row 2, Column 3 and Row 3, Column 2
        /// give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            //Get hash codes
            int hashName            = Name != null ? Name.GetHashCode() : 0;
            int hashRow             = Row.GetHashCode();
            int hashColumn          = Column.GetHashCode();
            int hashColorR           = Color_R.GetHashCode();
            int hashColorG          = Color_G.GetHashCode();
            int hashColorB          = Color_B.GetHashCode();
            int hashLossFromSm      = LossFromSideMachine.GetHashCode();
            int hashAddSmLosses     = AddSideMachineLosses.GetHashCode();
            int hashSubtractSmLosses = SubtractSideMachineLosses.GetHashCode();

            //Calculate hash code
            return hashName ^ hashRow ^ hashColumn ^ hashColorR ^ hashColorG ^ hashColorB ^ hashLossFromSm ^ hashAddSmLosses ^ hashSubtractSmLosses;

        }

    }

    /// <summary>
    /// Store export parameter for remas
    /// </summary>
    public class RemaInfo
    {
        public zenOn.tpRema Type;
        public string Name { get; set; }
        /// <summary>
        /// States is created empty for every instance and keyed by a double state value, so entries
        /// can be added without a null check.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Hold state info of current REMA
        /// </summary>
        public Dictionary<double, StateInfo> States = new Dictionary<double, StateInfo>();
    }

    /// <summary>
    /// Store export parameter of state information in a remas
    /// </summary>
    public class StateInfo
    {
        /// <summary>
        /// Each color channel is a byte, so values run from 0 to 255.
        /// </summary>
        public string StateText { get; set; }
        public byte ColorR { get; set; }
        public byte ColorG { get; set; }
        public byte ColorB { get; set; }
    }
}
