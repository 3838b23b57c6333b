// Stand-in for SolidWorks (a CAD system that can't run here): how a document's drawing data, layers and design table are kept in its XML file:
// <Layer name="" description="" color="0" style="0" width="0"/>
// <Dimension feature="Boss-Extrude1" name="D1" value="0.01" [angle="true"]><Value configuration="Big" value="0.02"/></Dimension>   (system units)
// <Parameter name="" type="0|1|2|3" value=""/>   (a document parameter: double, string, integer, or vector "x y z")
// <Texture body="Body1" face="0" configuration="Default" material="wood" angle="0" scale="1" decal="false"/>   (face: index in the body)
// <DesignTable><Row><Cell/><Cell>D1@Sketch1</Cell></Row><Row><Cell>Default</Cell><Cell>10</Cell></Row></DesignTable>   (first row: parameter names)
// <Sheet name="Sheet1" scale1="1" scale2="1" width="0.297" height="0.21" current="true">
//   <View name="Drawing View1" type="7" model="part.SLDPRT" configuration="" orientation="*Front" x="0.1" y="0.1" sizeX="0.1" sizeY="0.05"
//         angle="0" useParentScale="true" scale="1" displayMode="0" broken="false" layer=""> <Break orientation="0" start="0" end="0" style="2"/> </View>
// </Sheet>
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SolidWorks.Interop.sldworks
{
    public partial class ModelDoc2
    {
        internal static double D(XElement e, string name, double fallback = 0) => (double?)e.Attribute(name) ?? fallback;

        partial void LoadDrawing(XElement root)
        {
            var layers = GetLayerManager();
            foreach (var l in root.Elements("Layer"))
                layers.AddLayer((string)l.Attribute("name"), (string)l.Attribute("description") ?? "", (int?)l.Attribute("color") ?? 0, (int?)l.Attribute("style") ?? 0, (int?)l.Attribute("width") ?? 0);
            foreach (var d in root.Elements("Dimension"))
            {
                var feature = FeatureByName((string)d.Attribute("feature"));
                var dimension = new Dimension(this, (string)d.Attribute("name"), feature.Name, D(d, "value"), (bool?)d.Attribute("angle") ?? false);
                foreach (var v in d.Elements("Value")) dimension.Values[(string)v.Attribute("configuration")] = D(v, "value");
                feature.DisplayDimensions.Add(new DisplayDimension(dimension));
            }
            foreach (var p in root.Elements("Parameter"))
            {
                var parameter = new Parameter { Name = (string)p.Attribute("name"), Kind = (int)p.Attribute("type") };
                if (parameter.Kind == 1) parameter.Text = (string)p.Attribute("value");
                else parameter.Numbers = ((string)p.Attribute("value")).Split(' ').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).Concat(new double[2]).Take(3).ToArray();
                Parameters.Add(parameter);
            }
            foreach (var t in root.Elements("Texture"))
                Bodies.First(b => b.Name == (string)t.Attribute("body")).Faces[(int)t.Attribute("face")].Textures[(string)t.Attribute("configuration")] = new Texture
                { MaterialName = (string)t.Attribute("material"), Angle = D(t, "angle"), ScaleFactor = D(t, "scale", 1), DecalType = (bool?)t.Attribute("decal") ?? false };
            var table = root.Element("DesignTable");
            if (table != null)
            {
                var rows = table.Elements("Row").Select(r => r.Elements("Cell").Select(c => c.Value == "" ? null
                    : double.TryParse(c.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : (object)c.Value).ToArray()).ToList();
                DesignTable = new DesignTable(this, rows[0].Skip(1).Select(v => (string)v).ToArray());
                foreach (var r in rows.Skip(1)) DesignTable.AddRow((string)r[0], r.Skip(1).ToArray());
            }
            (this as DrawingDoc)?.LoadSheets(root);
        }

        partial void SaveDrawing(XElement root)
        {
            foreach (var l in GetLayerManager().Layers)
                root.Add(new XElement("Layer", new XAttribute("name", l.Name), new XAttribute("description", l.Description),
                    new XAttribute("color", l.Color), new XAttribute("style", l.Style), new XAttribute("width", l.Width)));
            foreach (var f in AllFeatures())
                foreach (var d in f.DisplayDimensions.Cast<DisplayDimension>().Select(x => x.GetDimension2(0)))
                    root.Add(new XElement("Dimension", new XAttribute("feature", f.Name), new XAttribute("name", d.Name), new XAttribute("value", d.Value), new XAttribute("angle", d.IsAngle),
                        d.Values.Select(v => new XElement("Value", new XAttribute("configuration", v.Key), new XAttribute("value", v.Value)))));
            foreach (var p in Parameters)
                root.Add(new XElement("Parameter", new XAttribute("name", p.Name), new XAttribute("type", p.Kind),
                    new XAttribute("value", p.Kind == 1 ? p.Text : string.Join(" ", p.Numbers.Take(p.Kind == 3 ? 3 : 1).Select(n => n.ToString("R", CultureInfo.InvariantCulture))))));
            foreach (var b in Bodies)
                for (int i = 0; i < b.Faces.Count; i++)
                    foreach (var t in b.Faces[i].Textures)
                        root.Add(new XElement("Texture", new XAttribute("body", b.Name), new XAttribute("face", i), new XAttribute("configuration", t.Key),
                            new XAttribute("material", t.Value.MaterialName), new XAttribute("angle", t.Value.Angle), new XAttribute("scale", t.Value.ScaleFactor), new XAttribute("decal", t.Value.DecalType)));
            if (DesignTable != null)
                root.Add(new XElement("DesignTable", DesignTable.Rows.Select(r => new XElement("Row",
                    r.Select(v => new XElement("Cell", System.Convert.ToString(v, CultureInfo.InvariantCulture)))))));
            (this as DrawingDoc)?.SaveSheets(root);
        }
    }

    public partial class DrawingDoc
    {
        internal void LoadSheets(XElement root)
        {
            if (root.Elements("Sheet").Any()) _sheets = new List<Sheet>();
            foreach (var s in root.Elements("Sheet"))
            {
                var sheet = new Sheet(this, (string)s.Attribute("name")) { Scale1 = D(s, "scale1", 1), Scale2 = D(s, "scale2", 1), Width = D(s, "width", 0.297), Height = D(s, "height", 0.21) };
                foreach (var v in s.Elements("View"))
                {
                    var view = new View(sheet, (string)v.Attribute("name"))
                    {
                        Type = (int?)v.Attribute("type") ?? (int)swconst.swDrawingViewTypes_e.swDrawingNamedView, ReferencedDocument = (string)v.Attribute("model") ?? "",
                        ReferencedConfiguration = (string)v.Attribute("configuration") ?? "", Orientation = (string)v.Attribute("orientation") ?? "",
                        X = D(v, "x"), Y = D(v, "y"), SizeX = D(v, "sizeX"), SizeY = D(v, "sizeY"), Angle = D(v, "angle"),
                        UseParentScale = (bool?)v.Attribute("useParentScale") ?? true, ScaleDecimal = D(v, "scale", 1), DisplayMode = (int?)v.Attribute("displayMode") ?? 0,
                        Broken = (bool?)v.Attribute("broken") ?? false, Layer = (string)v.Attribute("layer") ?? ""
                    };
                    view.Breaks = v.Elements("Break").Select(b => new BreakLine { Orientation = (int)b.Attribute("orientation"), Start = D(b, "start"), End = D(b, "end"), Style = (int)b.Attribute("style") }).ToList();
                    sheet.Views.Add(view);
                    _viewCount++;
                }
                Sheets.Add(sheet);
                if ((bool?)s.Attribute("current") ?? false) _current = Sheets.Count - 1;
            }
        }

        internal void SaveSheets(XElement root)
        {
            foreach (var s in Sheets)
                root.Add(new XElement("Sheet", new XAttribute("name", s.GetName()), new XAttribute("scale1", s.Scale1), new XAttribute("scale2", s.Scale2),
                    new XAttribute("width", s.Width), new XAttribute("height", s.Height), new XAttribute("current", s == CurrentSheet),
                    s.Views.Select(v => new XElement("View", new XAttribute("name", v.Name), new XAttribute("type", v.Type), new XAttribute("model", v.ReferencedDocument),
                        new XAttribute("configuration", v.ReferencedConfiguration), new XAttribute("orientation", v.Orientation), new XAttribute("x", v.X), new XAttribute("y", v.Y),
                        new XAttribute("sizeX", v.SizeX), new XAttribute("sizeY", v.SizeY), new XAttribute("angle", v.Angle), new XAttribute("useParentScale", v.UseParentScale),
                        new XAttribute("scale", v.ScaleDecimal), new XAttribute("displayMode", v.DisplayMode), new XAttribute("broken", v.Broken), new XAttribute("layer", v.Layer),
                        v.Breaks.Select(b => new XElement("Break", new XAttribute("orientation", b.Orientation), new XAttribute("start", b.Start),
                            new XAttribute("end", b.End), new XAttribute("style", b.Style)))))));
        }
    }
}
