/*
 * Shows one EfficiencyEntry as a row with a checkbox and a fixed drop-down list of
 * NormalisationType values. AttachItem fills the list, copies the entry's values into both
 * controls, and only then subscribes the change handlers. After that, user edits write back into
 * the same entry object. SetCheckBox lets outside code set the selection on the control and the
 * entry together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRABEVAN.Wizard_Export_300.Model;
using System.Drawing;
using DRABEVAN.Wizard_Export_300.Enums;
using DRABEVAN.GeneralClasses;
using DRABEVAN.Wizard_Export_300.ErrorHandling;

namespace WorkspaceAddin.Wizard_Export_300.Views.Controls
{
    internal class EfficiencyItemControl : UserControl
    {
        /// <summary>
        /// Maps each value's description text (the key) to its value, so two values with the same
        /// description would make Add throw.
        /// </summary>
        private Dictionary<string, NormalisationType> comboBoxItems;

        private ComboBox comboBox;
        private CheckBox checkBox;
        private EfficiencyEntry item;

        public EfficiencyItemControl()
        {
            // The width covers the checkbox (10 to 260) and the combo box (270 to 420), with a
            // 10-pixel margin.
            Size = new Size(430, 30);

            checkBox = new CheckBox();
            this.Controls.Add(checkBox);
            checkBox.AutoSize = true;
            checkBox.Location = new Point(10, 5);
            checkBox.Name = "checkBox";
            checkBox.Size = new Size(250, 20);
            checkBox.Text = "checkBox";
            checkBox.UseVisualStyleBackColor = true;

            comboBox = new ComboBox();
            this.Controls.Add(comboBox);
            comboBox.FormattingEnabled = true;
            comboBox.Location = new Point(270, 5);
            comboBox.Name = "comboBox";
            comboBox.Size = new Size(150, 20);
            // DropDownList blocks free text, so the selected value is always one of the bound enum
            // values.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Attach item to control.
        /// </summary>
        /// <param name="item">Instance of EfficiencyEntry.</param>
        public void AttachItem(EfficiencyEntry item)
        {
            try
            {
                // A null entry returns early and leaves the control as it was.
                if (item == null)
                {
                    return;
                }

                // Initialize items.
                if (comboBoxItems == null)
                {
                    comboBoxItems = new Dictionary<string, NormalisationType>();
                }

                // Add enumeration type(s) to combobox.
                comboBox.BeginUpdate();
                // Clearing first lets AttachItem be called again without Add throwing on keys that
                // are already present.
                comboBoxItems.Clear();
                foreach (NormalisationType orderedEnumValue in Enumerations.GetOrderedEnumValues<NormalisationType>())
                {
                    comboBoxItems.Add(Enumerations.GetEnumDescription(orderedEnumValue), orderedEnumValue);
                }

                // Attach data.
                comboBox.DataSource = new BindingSource(comboBoxItems, null);
                comboBox.DisplayMember = "KEY";
                comboBox.ValueMember = "VALUE";

                this.item = item;

                // Set combobox and checkbox values.
                comboBox.SelectedIndex = comboBox.FindString(Enumerations.GetEnumDescription(this.item.Normalisation));
                checkBox.Text = this.item.Visualname;
                checkBox.Checked = this.item.IsSelected;

                // Attach change event handler.
                comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
                checkBox.CheckedChanged += checkbox_CheckedChanded;

                comboBox.EndUpdate();
            }
            catch (Exception ex)
            {
                // Exceptions are reported here and not rethrown, so the control may be only partly
                // set up.
                ErrorMessage.GetDebugPrintErrorMessage(ex);
            }
        }

        /// <summary>
        /// Set checkbox state.
        /// </summary>
        /// <param name="value">State to set.</param>
        public void SetCheckBox(bool value)
        {
            checkBox.Checked = value;
            // Also assigns the entry directly, because CheckedChanged fires only when the state
            // actually changes.
            item.IsSelected = value;
        }

        /// <summary>
        /// Change item states if combobox selection was changed.
        /// </summary>
        /// <param name="sender">Defaults.</param>
        /// <param name="e">Defaults.</param>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (item == null)
            {
                return;
            }

            // Unboxes the enum value chosen through ValueMember, and IsUpdate marks the entry as
            // changed.
            item.Normalisation = (NormalisationType)comboBox.SelectedValue;
            item.IsUpdate = true;
        }

        /// <summary>
        /// Change item state if checkbox state was changed.
        /// </summary>
        /// <param name="sender">Defaults.</param>
        /// <param name="e">Defaults.</param>
        private void checkbox_CheckedChanded(object sender, EventArgs e)
        {
            if (item == null)
            {
                return;
            }

            item.IsSelected = checkBox.Checked;
        }
    }
}
