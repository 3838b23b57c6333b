using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Forms, settings and the registry are shared by the whole process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Answers the forms and message boxes that a call opens, as a user would: each answer handles the next form that shows.
    /// </summary>
    public static class FormDriver
    {
        public static void Run(Action call, params Action<Form>[] answers)
        {
            // Forms already open before the call are never answered.
            var seen = Application.OpenForms.Cast<Form>().ToList();
            var next = 0;
            Exception failure = null;
            var timer = new Timer { Interval = 100 };
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, so the
            // answers run inside the call's own modal loops.
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
                if (form == null || next >= answers.Length) return;
                seen.Add(form);
                // A failed answer closes its form, so that the call ends and the failure is reported instead of hanging.
                try { answers[next++](form); }
                catch (Exception ex) { failure = failure ?? ex; form.Close(); }
            };
            timer.Start();
            try { call(); }
            finally { timer.Dispose(); }
            if (failure != null) throw new InvalidOperationException("A form's answer failed.", failure);
            // Every answer must be used; fewer forms than answers fails the test.
            if (next < answers.Length) throw new InvalidOperationException($"Only {next} of {answers.Length} forms were shown.");
        }

        /// <summary>The text of a message box (Mono draws it, keeping it in a field).</summary>
        public static string MessageText(Form box) =>
            (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);

        public static Action<Form> Close(Action<string> text = null) => box =>
        {
            text?.Invoke(MessageText(box));
            box.Close();
        };

        /// <summary>
        /// Searches nested controls too; exactly one control must carry the name, or Single throws.
        /// </summary>
        public static T Find<T>(this Form form, string name) where T : Control =>
            (T)form.Controls.Find(name, true).Single();
    }
}
