using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using zenOn;
using System.Configuration;
using System.Collections;

namespace WorkspaceAddin
{
    /// <summary>
    /// represents a new revision of wizard "Import from Excel" for exporting the analyzer information in the excel file
    /// includes some improvements and features, such as:
    /// the information "beginning of project", "create continuing and other waterfalls" is not saving to the excel, as it that was in the "old" wizard
    /// instead of this user is able to setup such information in this wizard, using checkboxes.
    /// Also here is a new ability - to create waterfalls without/despite of the defined source and/or destination model.
    /// When xls files are exported the informarion is saved in them - in list "Waterfalls" which is added by wizard
    /// </summary>
    public partial class Wizard_Analyzer_Export : Form
    {
        #region Declaration

        /// <summary>
        /// struct for the root element of model (for step 1)
        /// </summary>
        public struct RootElement
        {
            /// <summary>
            /// ModelGuid is matched against EquipmentsMerged keys in its default string form, so
            /// those keys must use the same format.
            /// </summary>
            public Guid ModelGuid;
            /// <summary>
            /// Guids of the model's groups. Each is looked up in EquipmentsMerged as a string. The
            /// list must not be null when a root matches, because it is enumerated directly.
            /// </summary>
            public List<Guid> ModelGroups;
        }
        /// <summary>
        /// food for the delegates functions
        /// </summary>
        /// <param name="text"></param>
        public delegate void InvokeDeleagelblLoadInformation(String text);
        /// <summary>
        /// food for the delegates functions
        /// </summary>
        /// <param name="progressValue"></param>
        public delegate void InvokeDelegatepgbLoadData(Int32 progressValue);

        /// <summary>
        /// creating settings for the form
        /// </summary>
        private partial class UserSettingsAnalyzerExport : ApplicationSettingsBase
        {
            /// <summary>
            /// password
            /// </summary>
            [UserScopedSettingAttribute(),
            DefaultSettingValueAttribute("PASSWORD_PLACEHOLDER")]
            public String Password
            {
                get
                {
                    // The indexer key must equal the property name, because
                    // ApplicationSettingsBase resolves the setting by that name. The cast throws
                    // if the stored value has another type.
                    return ((String)(this["Password"]));
                }
                set
                {
                    this["Password"] = (String)value;
                }
            }
            /// <summary>
            /// checkbbox "is windows authorization"
            /// </summary>
            [UserScopedSettingAttribute(),
            DefaultSettingValueAttribute("true")]
            public Boolean IsWindows
            {
                get
                {
                    return ((Boolean)(this["IsWindows"]));
                }
                set
                {
                    this["IsWindows"] = (Boolean)value;
                }
            }
            /// <summary>
            /// checkbbox "is "is project's database""
            /// </summary>
            [UserScopedSettingAttribute(),
            DefaultSettingValueAttribute("true")]
            public Boolean IsDBDataSelected
            {
                get
                {
                    return ((Boolean)(this["IsDBDataSelected"]));
                }
                set
                {
                    this["IsDBDataSelected"] = (Boolean)value;
                }
            }

            /// <summary>
            /// Defaults to true, like IsWindows and IsDBDataSelected. Being user-scoped, the value
            /// is kept per user.
            /// </summary>
            [UserScopedSettingAttribute(),
            DefaultSettingValueAttribute("true")]
            public Boolean IsOnlyInsertAllowed
            {
                get
                {
                    return ((Boolean)(this["IsOnlyInsertAllowed"]));
                }
                set
                {
                    this["IsOnlyInsertAllowed"] = (Boolean)value;
                }
            }
            [UserScopedSettingAttribute(),
            DefaultSettingValueAttribute("false")]
            public Boolean IsAllProjectInWorkspace
            {
                get
                {
                    return ((Boolean)(this["IsAllProjectInWorkspace"]));
                }
                set
                {
                    this["IsAllProjectInWorkspace"] = (Boolean)value;
                }
            }
        }

        /// <summary>
        /// comparer for sorting listview columns
        /// </summary>
        public class ListViewColumnSorter : IComparer
        {
            /// <summary>
            /// column to sort
            /// </summary>
            private Int32 ColumnToSort;

            /// <summary>
            /// order
            /// </summary>
            private SortOrder OrderOfSort;

            /// <summary>
            /// compare objects
            /// </summary>
            private CaseInsensitiveComparer ObjectCompare;


            /// <summary>
            /// sorting initialization
            /// </summary>
            public ListViewColumnSorter()
            {
                // With SortOrder.None, Compare returns 0 for every pair, so no order is applied
                // until Order is set.
                ColumnToSort = 0;
                OrderOfSort = SortOrder.None;
                ObjectCompare = new CaseInsensitiveComparer();
            }

            /// <summary>
            /// comparing method 
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public Int32 Compare(Object x, Object y)
            {
                ListViewItem itemX = (ListViewItem)x;
                ListViewItem itemY = (ListViewItem)y;
                // Both arguments must be ListViewItems and SortColumn must be a valid subitem
                // index in each, or the cast or SubItems throws. Text is compared
                // case-insensitively as strings, so '10' sorts before '9'.
                Int32 compareResult = ObjectCompare.Compare(itemX.SubItems[ColumnToSort].Text, itemY.SubItems[ColumnToSort].Text);
                if (OrderOfSort == SortOrder.Ascending)
                {
                    return compareResult;
                }
                else if (OrderOfSort == SortOrder.Descending)
                {
                    return (-compareResult);

                }
                return 0;

            }

            /// <summary>
            /// TColumnToSort - column to sort
            /// </summary>
            public Int32 SortColumn
            {
                set { ColumnToSort = value; }
                get { return ColumnToSort; }
            }


            /// <summary>
            /// Order - sort order 
            /// </summary>
            public SortOrder Order
            {
                set { OrderOfSort = value; }
                get { return OrderOfSort; }
            }
        }
        #endregion

        /// <summary>
        /// represents complex wf for comparison and hashing
        /// </summary>
        public class Waterfall : IEquatable<Waterfall>
        {
            //complex waterfall
            public string Name { get; set; }
            /// <summary>
            /// Row and Column take part in equality and hashing, so two waterfalls with the same
            /// name in different cells are distinct.
            /// </summary>
            public int Row { get; set; }
            public int Column { get; set; }
            public byte Color_R { get; set; }
            public byte Color_G { get; set; }
            public byte Color_B { get; set; }

            //equals function
            public bool Equals(Waterfall other)
            {
                // If parameter other is null, return false.
                if (Object.ReferenceEquals(other, null))
                {
                    return false;
                }

                // Optimization for a common success case.
                if (Object.ReferenceEquals(this, other))
                {
                    return true;
                }

                // Check whether the complex waterfall' properties are equal.
                return (this.Name.Equals(other.Name) && this.Row.Equals(other.Row) && this.Column.Equals(other.Column) &&
                        this.Color_R.Equals(other.Color_R) && this.Color_G.Equals(other.Color_G) && this.Color_B.Equals(other.Color_B));
            }

            // build-in function for the searching
            public override int GetHashCode()
            {
                // Values
                var hashText = this.Name;
                var hashRow = this.Row;
                var hashColumn = this.Column;
                var hashColorR = this.Color_R;
                var hashColorG = this.Color_G;
                var hashColorB = this.Color_B;

                // A null Name contributes 0 instead of throwing.
                var hashTextInt = hashText == null ? 0 : hashText.GetHashCode();
                var hashRowInt = hashRow.GetHashCode();
                var hashIntColumn = hashColumn.GetHashCode();
                var hashIntColorR = hashColorR.GetHashCode();
                var hashIntColorG = hashColorG.GetHashCode();
                var hashIntColorB = hashColorB.GetHashCode();


                // XOR keeps equal waterfalls on equal hashes, but symmetric values collide: Row 2,
                // Column 5 and Row 5, Column 2 hash the same. That only slows lookups and never
                // breaks equality.
                return hashTextInt ^ hashRowInt ^ hashIntColumn ^ hashIntColorR ^ hashIntColorG ^ hashIntColorB;
            }
        }

        /// <summary>
        /// helps to work with models and their selecting
        /// </summary>
        public class RemaInfo
        {
            public zenOn.tpRema Type;
            public string Name { get; set; }
            public int ID { get; set; }
            /// <summary>
            /// Created per instance, so each RemaInfo starts with its own empty, non-null state
            /// map.
            /// </summary>
            public Dictionary<long, string> States = new Dictionary<long, string>();        

      }
    }
}
