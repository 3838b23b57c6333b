/*
 * Builds an About dialog whose caption, label text and description come from the SwAddinAttribute
 * on SwAddin and from the version of SwAddin's assembly.
 */
using System.Windows.Forms;
using SolidWorksTools;

namespace galtaNo
{
    /// <summary>
    /// Shows the add-in's title and version.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            // GetCustomAttribute returns null when SwAddin carries no SwAddinAttribute, and then
            // reading attr.Title on the next line throws.
            var attr = (SwAddinAttribute)System.Attribute.GetCustomAttribute(typeof(SwAddin), typeof(SwAddinAttribute));
            Text = "About " + attr.Title;
            Controls.Add(new Label
            {
                Name = "aboutLbl",
                Dock = DockStyle.Fill,
                Text = attr.Title + " " + typeof(SwAddin).Assembly.GetName().Version + "\n" + attr.Description
            });
        }
    }
}
