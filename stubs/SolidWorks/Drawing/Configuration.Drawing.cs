// Stand-in for SolidWorks (a CAD system that can't run here): a configuration's scene and display-state appearance.
namespace SolidWorks.Interop.sldworks
{
    public partial class Configuration
    {
        SWScene _scene;

        public SWScene GetScene() => _scene ?? (_scene = new SWScene());

        /// <summary>The document's own appearance in the display state: red, green, blue, ambient, diffuse, specular, shininess, transparency, emission.</summary>
        public double[] GetDisplayStateProperties(string displayState)
        {
            if (!Doc.Appearances.TryGetValue(System.Tuple.Create((object)Doc, displayState), out var a)) return Doc.MaterialPropertyValues;
            return new[] { (a.Color & 0xFF) / 255.0, (a.Color >> 8 & 0xFF) / 255.0, (a.Color >> 16 & 0xFF) / 255.0, 1 - a.Diffuse, a.Diffuse, a.Specular, a.SpecularSpread, a.Transparent, a.Luminous };
        }
    }
}
