// Stand-in for SolidWorks (a CAD system that can't run here): entities and features of the feature tree
// (name, type name, id, parents, sub-features, suppression per configuration, specific data), folders, feature data,
// equations and parameters.
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>Anything that can be selected in a document.</summary>
    public class Entity : IEntity
    {
        internal ModelDoc2 Doc;
        internal Component2 Component;
        internal virtual string SelType => "";
        internal virtual string SelName => "";
        public string ModelName { get; set; } = "";
        public new int GetType() => (int)(this is RefPlane ? swSelectType_e.swSelDATUMPLANES : this is Face2 ? swSelectType_e.swSelFACES
            : this is Feature ? swSelectType_e.swSelBODYFEATURES : this is Body2 ? swSelectType_e.swSelSOLIDBODIES : swSelectType_e.swSelNOTHING);
        public Component2 GetComponent() => Component;
        object IEntity.GetComponent() => Component;
        /// <summary>
        /// This is always true here, whereas SolidWorks reports whether the entity pointer is still
        /// valid.
        /// </summary>
        public bool IsSafe => true;
        public bool Select4(bool Append, SelectData Data) => Doc.SelectionManager.Select(this, Append, Data);
        public bool Select2(bool Append, SelectData Data) => Select4(Append, Data);
    }

    public class Feature : Entity
    {
        internal int Id;
        internal string TypeName = "";
        internal readonly List<Feature> Parents = new List<Feature>();
        internal readonly List<Feature> Subs = new List<Feature>();
        internal Feature Owner;
        internal readonly HashSet<string> SuppressedIn = new HashSet<string>();
        internal object Definition;
        internal bool Hidden;
        internal readonly List<object> DisplayDimensions = new List<object>();
        internal double[] MaterialValues;
        internal object[] Scope;

        internal Feature() { }
        internal Feature(ModelDoc2 doc, string name, string type) { Doc = doc; Name = name; TypeName = type; Id = doc.NewId(); }

        internal override string SelType => this is RefPlane ? "PLANE" : this is Sketch ? "SKETCH" : this is BodyFolder ? "BDYFOLDER" : "BODYFEATURE";
        internal override string SelName => Name;
        internal virtual object Specific => null;
        internal List<Feature> Siblings => Owner?.Subs ?? Doc.Tree;

        public string Name { get; set; }
        public string Description { get; set; } = "";
        public int Visible => (int)(Hidden ? swVisibilityState_e.swVisibilityStateHide : swVisibilityState_e.swVisibilityStateShown);
        public int GetID() => Id;
        public string GetTypeName2() => TypeName;
        public Feature GetOwnerFeature() => Owner;
        public bool HasMaterialPropertyValues() => MaterialValues != null;
        public object GetParents() => Parents.Count == 0 ? null : Parents.ToArray<object>();
        public object GetChildren()
        {
            var c = Doc.AllFeatures().Where(f => f.Parents.Contains(this)).ToArray<object>();
            return c.Length == 0 ? null : c;
        }
        public dynamic GetDefinition() => Definition;
        public object GetSpecificFeature2() => Specific;
        /// <summary>
        /// TopDoc and Component are ignored and any non-null definition is accepted, whereas
        /// SolidWorks applies the definition in the context of the given document and component.
        /// </summary>
        public bool ModifyDefinition(object Definition, ModelDoc2 TopDoc, Component2 Component)
        {
            this.Definition = Definition;
            Doc.Changed();
            return Definition != null;
        }
        public object GetFirstDisplayDimension() => DisplayDimensions.FirstOrDefault();
        public object GetNextDisplayDimension(object DisplayDim)
        {
            int i = DisplayDimensions.IndexOf(DisplayDim);
            return i >= 0 && i + 1 < DisplayDimensions.Count ? DisplayDimensions[i + 1] : null;
        }

        internal bool Suppressed => SuppressedIn.Contains(Doc.GetActiveConfiguration().Name) || (Owner?.Suppressed ?? false);
        IEnumerable<string> Configs(int opts, object names) =>
            opts == (int)swInConfigurationOpts_e.swAllConfiguration ? Doc.GetConfigurationNames()
            : opts == (int)swInConfigurationOpts_e.swSpecifyConfiguration ? (string[])names
            : new[] { Doc.GetActiveConfiguration().Name };
        public bool IsSuppressed() => Suppressed;
        public object IsSuppressed2(int Config_opt, object Config_names) => Configs(Config_opt, Config_names).Select(c => SuppressedIn.Contains(c)).ToArray();
        public bool SetSuppression2(int SuppressionState, int Config_opt, object Config_names)
        {
            foreach (var c in Configs(Config_opt, Config_names))
                if (SuppressionState == (int)swFeatureSuppressionAction_e.swSuppressFeature)
                    SuppressedIn.Add(c);
                else
                    SuppressedIn.Remove(c);
            Doc.Changed();
            return true;
        }

        public bool Select2(bool Append, int Mark) => Doc.SelectionManager.Select(this, Append, Mark);
        public object GetFirstSubFeature() => Subs.FirstOrDefault();
        public object GetNextSubFeature() => Owner == null ? null : Next(Owner.Subs);
        public Feature GetNextFeature() => Next(Siblings);
        Feature Next(List<Feature> list)
        {
            int i = list.IndexOf(this);
            return i >= 0 && i + 1 < list.Count ? list[i + 1] : null;
        }
        public int GetEditStatus() => (int)(Doc.SketchManager.ActiveSketch == this ? swFeatureEditStatus_e.swFeature_UnderEditing : swFeatureEditStatus_e.swFeature_NotUnderEditing);
        public string GetNameForSelection(out string SelectType)
        {
            SelectType = SelType;
            return Component == null ? Name : Name + "@" + Component.Name2 + "@" + System.IO.Path.GetFileNameWithoutExtension(Doc.GetTitle());
        }
        /// <summary>
        /// This always reports no error and no warning, whereas SolidWorks returns the feature's
        /// rebuild error code and whether it is only a warning.
        /// </summary>
        public int GetErrorCode2(out bool IsWarning)
        {
            IsWarning = false;
            return 0;
        }

        internal IEnumerable<Face2> Faces => Doc.LiveBodies().SelectMany(b => b.LiveFaces).Where(f => f.Feature == this);
        public object[] GetFaces() => Faces.Any() ? Faces.ToArray<object>() : null;
        public int GetFaceCount() => Faces.Count();
        public virtual bool GetBox(ref object Box)
        {
            var boxes = Faces.Select(f => f.Box).ToList();
            if (boxes.Count == 0)
                return false;
            Box = Geometry.Union(boxes);
            return true;
        }
    }

    /// <summary>A reference plane: origin and in-plane axes (sketch X and Y); its normal is X x Y.</summary>
    public class RefPlane : Feature
    {
        internal double[] Origin, XAxis, YAxis;
        internal double Size = 0.1;

        internal RefPlane(ModelDoc2 doc, string name, double[] origin, double[] x, double[] y) : base(doc, name, "RefPlane")
        {
            Origin = origin;
            XAxis = Geometry.Unit(x);
            YAxis = Geometry.Unit(y);
        }

        internal override object Specific => this;
        internal double[] Normal => Geometry.Cross(XAxis, YAxis);
        /// <summary>Plane (sketch) coordinates to model coordinates.</summary>
        public MathTransform Transform => new MathTransform(XAxis.Concat(YAxis).Concat(Normal).Concat(Origin).Concat(new double[] { 1, 0, 0, 0 }).ToArray());
        public object CornerPoints => new[] { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, 1 }, new[] { 1, -1 } }
            .Select(c => (object)new MathPoint(Geometry.Add(Origin, Geometry.Add(Geometry.Scale(XAxis, c[0] * Size), Geometry.Scale(YAxis, c[1] * Size))))).ToArray();
    }

    public class BodyFolder : Feature
    {
        internal BodyFolder(ModelDoc2 doc, string name) : base(doc, name, "SolidBodyFolder") { }
        internal override object Specific => this;
        public object GetBodies() => Doc.LiveBodies().Any() ? Doc.LiveBodies().ToArray<object>() : null;
        public int GetBodyCount() => Doc.LiveBodies().Count();
        public Feature GetFeature() => this;
    }

    /// <summary>The folder of a part's flat patterns.</summary>
    public class FlatPatternFolder : Feature
    {
        internal FlatPatternFolder(ModelDoc2 doc, string name) : base(doc, name, "FlatPatternFolder") { }
        internal override object Specific => this;
        public Feature GetFeature() => this;
        public object GetFlatPatterns() => Subs.Where(f => f.TypeName == "FlatPattern").ToArray<object>();
    }

    /// <summary>The folder of a part's sheet-metal features.</summary>
    public class SheetMetalFolder : Feature
    {
        internal SheetMetalFolder(ModelDoc2 doc, string name) : base(doc, name, "SheetMetalFolder") { }
        internal override object Specific => this;
        public Feature GetFeature() => this;
        public object GetSheetMetals() => Subs.Where(f => f.Definition is SheetMetalFeatureData).ToArray<object>();
    }

    /// <summary>A mate of an assembly between its entities.</summary>
    public class Mate2 : Feature
    {
        internal Mate2(ModelDoc2 doc, string name) : base(doc, name, "MateCoincident") { }
        internal override object Specific => this;
    }

    public class SheetMetalFeatureData
    {
        public double Thickness { get; set; }
    }

    /// <summary>Data of a variable (table driven) pattern: controlling dimensions and instances with their values.</summary>
    public class DimPatternFeatureData
    {
        internal readonly List<string> Dimensions = new List<string>();
        internal readonly List<string> Instances = new List<string>();
        internal readonly Dictionary<(int, string), double> Values = new Dictionary<(int, string), double>();
        internal ModelDoc2 Doc;

        public int GetControllingDimensionCount() => Dimensions.Count;
        public string GetControllingDimensionName(int Index) => Dimensions[Index];
        public bool AccessSelections(object TopDoc, object Component)
        {
            Doc = (ModelDoc2)TopDoc;
            return true;
        }
        public void ReleaseSelectionAccess() => Doc = null;
        public string GetInstanceNameByIndex(int Index) => Instances[Index];
        public int GetInstanceCount() => Instances.Count;
        public string GetInstanceDimensionName(string Instance, string Dimension) => Dimension.Split('@')[0] + "@" + Instance;
        /// <summary>
        /// Before is ignored, so the new instance goes at Index (or at the end when Index is
        /// negative), whereas SolidWorks uses Before to insert before or after the instance at
        /// Index.
        /// </summary>
        public bool AddInstanceAt(bool Before, int Index)
        {
            Instances.Insert(Index < 0 ? Instances.Count : Index, "Instance" + (Instances.Count + 1));
            return true;
        }
        public bool SetInstanceDimensionValue(int Index, string Dimension, double Value)
        {
            Values[(Index, Dimension)] = Value;
            return true;
        }
        /// <summary>Adds the dimension selected in the document as a controlling dimension.</summary>
        public bool AddDimension()
        {
            var name = Doc?.SelectionManager.Selected(-1).Select(o => Doc.NameOf(o)).FirstOrDefault(n => n != null);
            if (name == null || Dimensions.Contains(name))
                return false;
            Dimensions.Add(name);
            return true;
        }
        public bool DeleteDimension(string Name) => Dimensions.Remove(Name);
        public bool DeleteInstanceAt(int Index)
        {
            if (Index < 0 || Index >= Instances.Count)
                return false;
            Instances.RemoveAt(Index);
            foreach (var k in Values.Keys.ToList())
            {
                double v = Values[k];
                Values.Remove(k);
                if (k.Item1 != Index)
                    Values[(k.Item1 > Index ? k.Item1 - 1 : k.Item1, k.Item2)] = v;
            }
            return true;
        }
        /// <summary>Writes the table (instances down, dimensions across) as a real .xlsx.</summary>
        public bool ExportToExcel(string FileName, bool Overwrite)
        {
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.AddWorksheet("Sheet1");
                for (int c = 0; c < Dimensions.Count; c++)
                    ws.Cell(1, c + 2).Value = Dimensions[c];
                for (int r = 0; r < Instances.Count; r++)
                {
                    ws.Cell(r + 2, 1).Value = Instances[r];
                    for (int c = 0; c < Dimensions.Count; c++)
                        if (Values.TryGetValue((r, Dimensions[c]), out double v))
                            ws.Cell(r + 2, c + 2).Value = v;
                }
                wb.SaveAs(FileName);
            }
            return true;
        }
        public bool ImportFromExcel(string FileName)
        {
            using (var wb = new ClosedXML.Excel.XLWorkbook(FileName))
            {
                var ws = wb.Worksheet(1);
                int cols = ws.LastColumnUsed()?.ColumnNumber() ?? 1, rows = ws.LastRowUsed()?.RowNumber() ?? 1;
                Dimensions.Clear();
                Instances.Clear();
                Values.Clear();
                for (int c = 2; c <= cols; c++)
                    Dimensions.Add(ws.Cell(1, c).GetString());
                for (int r = 2; r <= rows; r++)
                {
                    Instances.Add(ws.Cell(r, 1).GetString());
                    for (int c = 2; c <= cols; c++)
                        if (ws.Cell(r, c).TryGetValue(out double v))
                            Values[(r - 2, Dimensions[c - 2])] = v;
                }
            }
            return true;
        }
    }

    /// <summary>Data of a component linear pattern: counts and spacings in two directions.</summary>
    public class LocalLinearPatternFeatureData { }

    /// <summary>The equations of a document ("\"D1@Sketch1\" = 10").</summary>
    public class EquationMgr
    {
        internal readonly List<string> Equations = new List<string>();
        public int GetCount() => Equations.Count;
        public string get_Equation(int Index) => Equations[Index];
        public int Delete(int Index)
        {
            if (Index < 0 || Index >= Equations.Count)
                return 0;
            Equations.RemoveAt(Index);
            return 1;
        }
    }

    public interface IParameter
    {
        string GetName();
        int GetType();
        double GetDoubleValue();
        string GetStringValue();
        void GetVector(out double X, out double Y, out double Z);
        bool SetDoubleValue(double Value);
        bool SetStringValue(string Value);
        bool SetVector(double X, double Y, double Z);
    }

    /// <summary>A named value of a document (type 0 double, 1 string, 2 integer, 3 vector).</summary>
    public class Parameter : IParameter
    {
        internal string Name;
        internal int Kind;
        internal double[] Numbers = new double[3];
        internal string Text = "";

        public string GetName() => Name;
        public new int GetType() => Kind;
        public double GetDoubleValue() => Numbers[0];
        public string GetStringValue() => Text;
        public void GetVector(out double X, out double Y, out double Z)
        {
            X = Numbers[0];
            Y = Numbers[1];
            Z = Numbers[2];
        }
        public bool SetDoubleValue(double Value)
        {
            Numbers[0] = Value;
            return true;
        }
        public bool SetStringValue(string Value)
        {
            Text = Value;
            return true;
        }
        public bool SetVector(double X, double Y, double Z)
        {
            Numbers = new[] { X, Y, Z };
            return true;
        }
    }
}
