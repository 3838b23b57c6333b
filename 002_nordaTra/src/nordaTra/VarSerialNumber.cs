using System.Windows.Forms;

namespace nordaTra
{
    /// <summary>
    /// Dialog asking for the SolidWorks serial number; OK keeps the entered text in <see cref="serial"/>.
    /// </summary>
    public class VarSerialNumber : Form
    {
        public string serial;

        private readonly TextBox serialTb = new TextBox { Name = "serialTb", Left = 12, Top = 12, Width = 260 };

        public VarSerialNumber()
        {
            Text = "Enter SolidWorks serial number";
            ClientSize = new System.Drawing.Size(284, 76);
            var ok = new Button { Name = "okBtn", Text = "OK", Left = 197, Top = 42, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => serial = serialTb.Text;
            Controls.Add(serialTb);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
