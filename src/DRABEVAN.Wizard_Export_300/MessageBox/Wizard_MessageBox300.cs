/*
 * Builds a modal dialog listing renamed objects in a two-column table with OK and Cancel buttons,
 * and turns the user's choice into a true or false return value.
 */
namespace DRABEVAN.Wizard_Export_300.MessageBox
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The renamed-objects dialog of the export wizards: shows the objects renamed in the workspace since the last export.
    /// </summary>
    public static class Wizard_MessageBox300
    {
        /// <summary>
        /// Shows the rows {kind, "Renamed from 'x' to 'y'"}.
        /// </summary>
        /// <returns>true = go on with the export, false = the user cancelled</returns>
        public static bool ShowBox(List<string[]> rows)
        {
            // The using block disposes the form after ShowDialog returns, because a form shown
            // modally is only hidden when it closes.
            using (Form form = new Form())
            {
                form.Text = "Renamed objects";
                form.Size = new Size(640, 400);
                form.StartPosition = FormStartPosition.CenterScreen;

                Label label = new Label();
                label.Text = "The following objects were renamed in the workspace. Their names in the Analyzer database will be updated.";
                label.Dock = DockStyle.Top;
                label.Height = 40;

                ListView list = new ListView();
                list.Dock = DockStyle.Fill;
                list.View = View.Details;
                list.FullRowSelect = true;
                list.Columns.Add("Type", 150);
                list.Columns.Add("Change", 450);
                // Element 0 of each array fills the Type column and element 1 the Change sub-item.
                // An empty list still shows the dialog.
                foreach (string[] row in rows)
                {
                    list.Items.Add(new ListViewItem(row));
                }

                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.Height = 35;
                // Right-to-left flow places the first-added Cancel button at the right edge, with
                // OK to its left.
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);

                // The fill-docked list is added first so that the label and the button panel claim
                // their edges before the list takes the remaining space.
                form.Controls.Add(list);
                form.Controls.Add(label);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Enter triggers OK and Escape triggers Cancel. Closing the window by other means
                // also yields Cancel, so only OK returns true.
                return form.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
