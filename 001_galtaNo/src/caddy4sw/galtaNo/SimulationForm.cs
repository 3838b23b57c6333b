/*
 * Exports the studies selected in the list into the given folder, each under its own name, and
 * then closes. The form does not fill the list; its rows must follow the order of studyManager's
 * studies.
 */
using System.Windows.Forms;
using SW_API.CosmosWorks;

namespace galtaNo
{
    /// <summary>
    /// Lists the Simulation studies and exports the chosen ones (with a valid mesh) into a folder.
    /// </summary>
    public class SimulationForm : Form
    {
        public ListBox simulationListBox;

        public SimulationForm(CWStudyManager studyManager, string folder)
        {
            Text = "Export simulations";
            simulationListBox = new ListBox { Name = "simulationListBox", Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
            var exportBtn = new Button { Name = "exportBtn", Text = "Export", Dock = DockStyle.Bottom };
            exportBtn.Click += (s, e) =>
            {
                // Each selected row's index is used directly as the study index, so the list order
                // must match the study manager's order.
                foreach (int index in simulationListBox.SelectedIndices)
                {
                    var study = studyManager.GetStudy(index);
                    // Studies whose mesh is not valid are skipped without any message.
                    if (study.MeshValid)
                    {
                        study.ExportSimulationStudy(folder, study.Name, 0, 0, 0, 0, 0);
                    }
                }
                // Runs even when nothing was selected or exported.
                Close();
            };
            Controls.Add(simulationListBox);
            Controls.Add(exportBtn);
        }
    }
}
