/*
 * Shows the saved barcode rules as grid rows, one row per rule with its two variable names. The
 * Save button rebuilds a BarcodeSettings from the rows, stores its XML in the user settings and
 * closes the form.
 */
using System;
using System.Windows.Forms;

namespace galtaNo.Barcode
{
    /// <summary>
    /// Edits the barcode rules and saves them into the settings.
    /// </summary>
    public class BarcodeSettingsForm : Form
    {
        public DataGridView rulesDgv;

        public BarcodeSettingsForm(string xml)
        {
            Text = "Barcode settings";
            rulesDgv = new DataGridView { Name = "rulesDgv", Dock = DockStyle.Fill };
            rulesDgv.Columns.Add("FromVariable", "From variable");
            rulesDgv.Columns.Add("ToVariable", "To variable");
            // With the default setting "<BarcodeSettings />" the rules list is empty, so the grid
            // starts with no rows.
            foreach (var rule in BarcodeSettings.fromXml(xml).Rules)
            {
                rulesDgv.Rows.Add(rule.FromVariable, rule.ToVariable);
            }
            var saveBtn = new Button { Name = "saveBtn", Text = "Save", Dock = DockStyle.Bottom };
            saveBtn.Click += SaveBtn_Click;
            Controls.Add(rulesDgv);
            Controls.Add(saveBtn);
        }

        private void SaveBtn_Click(object sender, EventArgs e)
        {
            var settings = new BarcodeSettings();
            foreach (DataGridViewRow row in rulesDgv.Rows)
            {
                // The grid's trailing blank row for entering a new rule is not a rule, so it is
                // left out.
                if (!row.IsNewRow)
                {
                    // A cell the user never filled holds null, so the rule gets a null variable
                    // name.
                    settings.Rules.Add(new BarcodeRule { FromVariable = (string)row.Cells[0].Value, ToVariable = (string)row.Cells[1].Value });
                }
            }
            // The whole rule list is replaced; deleted rows are gone, and row order becomes rule
            // order.
            Properties.Settings.Default.BarcodeSettings = settings.toXml();
            Properties.Settings.Default.Save();
            Close();
        }
    }
}
