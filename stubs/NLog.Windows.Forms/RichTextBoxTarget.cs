// Stand-in for NLog.Windows.Forms (not served): the RichTextBox log target, writing each log line into a RichTextBox
// (found by ControlName, else added) on the form given as TargetForm.
using System.Drawing;
using System.Linq;
using NLog.Targets;

namespace NLog.Windows.Forms
{
    /// <summary>
    /// Writes each rendered line only into a box found or added on TargetForm; FormName, Width,
    /// Height, ToolWindow and ShowMinimized are ignored, and default coloring sets text color
    /// alone, without NLog's fonts and backgrounds.
    /// </summary>
    public class RichTextBoxTarget : TargetWithLayout
    {
        public bool ToolWindow { get; set; }
        public bool AutoScroll { get; set; }
        public string ControlName { get; set; }
        public string FormName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool ShowMinimized { get; set; }
        public System.Windows.Forms.Form TargetForm { get; set; }
        public bool UseDefaultRowColoringRules { get; set; }

        System.Windows.Forms.RichTextBox _box;

        protected override void InitializeTarget()
        {
            base.InitializeTarget();
            _box = TargetForm.Controls.Find(ControlName, true).OfType<System.Windows.Forms.RichTextBox>().FirstOrDefault();
            if (_box == null)
            {
                _box = new System.Windows.Forms.RichTextBox { Name = ControlName, Dock = System.Windows.Forms.DockStyle.Fill, ReadOnly = true };
                TargetForm.Controls.Add(_box);
            }
        }

        protected override void Write(LogEventInfo logEvent)
        {
            string line = Layout.Render(logEvent) + "\n";
            Color color = !UseDefaultRowColoringRules ? _box.ForeColor
                : logEvent.Level >= LogLevel.Error ? Color.Red : logEvent.Level == LogLevel.Warn ? Color.Orange : logEvent.Level <= LogLevel.Debug ? Color.Gray : _box.ForeColor;
            System.Action append = () =>
            {
                _box.SelectionStart = _box.TextLength;
                _box.SelectionLength = 0;
                _box.SelectionColor = color;
                _box.AppendText(line);
                if (AutoScroll) _box.ScrollToCaret();
            };
            if (_box.InvokeRequired) _box.Invoke(append);
            else append();
        }
    }
}
