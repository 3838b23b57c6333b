/*
 * Lets the user check configurations and pick an export folder, then on Continue passes the
 * checked names and the form itself to the add-in's RunSheetMetalExport. The form never writes
 * progressTb itself; the box is read-only to the user and public so the export code can write into
 * it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace galtaNo
{
    /// <summary>
    /// Chooses the configurations and the export folder for SheetMetal2DXF and shows its progress.
    /// </summary>
    public class SheetMetalForm : Form
    {
        public CheckedListBox configsClb;
        public TextBox progressTb;
        /// <summary>
        /// Used until a folder is chosen; a cancelled folder dialog leaves it unchanged.
        /// </summary>
        public string TempExportPath = Path.Combine(Path.GetTempPath(), "caddy4sw-dxf");
        public bool IsPart;

        public SheetMetalForm(SwAddin addin, bool isPart)
        {
            IsPart = isPart;
            Text = "SheetMetal2DXF";
            configsClb = new CheckedListBox { Name = "configsClb", Dock = DockStyle.Top, CheckOnClick = true };
            progressTb = new TextBox { Name = "progressTb", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            var exportPathBtn = new Button { Name = "exportPathBtn", Text = "Export folder...", Dock = DockStyle.Bottom };
            exportPathBtn.Click += (s, e) =>
            {
                // The dialog opens at the current folder, so picking again starts from the last
                // choice.
                using (var dialog = new FolderBrowserDialog { SelectedPath = TempExportPath })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        TempExportPath = dialog.SelectedPath;
                    }
                }
            };
            var continueBtn = new Button { Name = "continueBtn", Text = "Continue", Dock = DockStyle.Bottom };
            // The checked items are cast to string, so configsClb must hold strings, or the cast
            // throws; with nothing checked an empty array is passed.
            continueBtn.Click += (s, e) => addin.RunSheetMetalExport(configsClb.CheckedItems.Cast<string>().ToArray(), this);
            // Docking is laid out from the last added control backwards, so the two buttons stack
            // at the bottom, the list sits at the top and progressTb, added first, fills what is
            // left.
            Controls.Add(progressTb);
            Controls.Add(configsClb);
            Controls.Add(exportPathBtn);
            Controls.Add(continueBtn);
        }
    }
}
