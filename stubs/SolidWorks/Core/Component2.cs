// Stand-in for SolidWorks (a CAD system that can't run here): assembly components, each referencing a document file by path.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public partial class AssemblyDoc
    {
        /// <summary>
        /// Keeps each assembly's components as a list that is read from and written to the
        /// Component elements of the document XML. Nested components are built on demand from the
        /// referenced sub-assembly and cached, so later edits there don't show through. Fixing,
        /// suppression and visibility only set values that are saved and mark the owner changed; no
        /// geometry or rebuild takes part.
        /// </summary>
        internal readonly List<Component2> Components = new List<Component2>();

        internal void LoadComponents(XElement root)
        {
            foreach (var c in root.Elements("Component"))
                Components.Add(new Component2(this, null, c));
        }

        internal void SaveComponents(XElement root)
        {
            foreach (var c in Components)
                root.Add(c.ToXml());
        }

        static IEnumerable<Component2> All(IEnumerable<Component2> components) =>
            components.SelectMany(c => new[] { c }.Concat(All(c.Children())));

        public object[] GetComponents(bool ToplevelOnly) => (ToplevelOnly ? Components : All(Components)).ToArray<object>();

        public int GetComponentCount(bool TopLevelOnly) => GetComponents(TopLevelOnly).Length;

        public Component2 GetComponentByName(string CompName) => All(Components).FirstOrDefault(c => c.Name2 == CompName);

        /// <summary>Fixes the selected components in place.</summary>
        public void FixComponent() => SetFixed(true);

        public void UnfixComponent() => SetFixed(false);

        void SetFixed(bool value)
        {
            foreach (var c in SelectedObjects().OfType<Component2>())
                c.Fixed = value;
            Changed();
        }

        /// <summary>Inserts the files as top-level components, each placed by 16 numbers of the transforms.</summary>
        public object AddComponents3(object Names, object Transforms, object CoordinateSystemNames)
        {
            // CoordinateSystemNames is ignored, so a component is placed only by its 16 numbers,
            // unlike SolidWorks, which can align it to a named coordinate system.
            var names = (string[])Names;
            var transforms = (double[])Transforms;
            var added = new List<object>();
            for (int i = 0; i < names.Length; i++)
            {
                var doc = App.Reference(names[i]);
                if (doc == null)
                    return null;
                string stem = Path.GetFileNameWithoutExtension(names[i]);
                int n = 1;
                while (Components.Any(c => c.Name2 == stem + "-" + n))
                    n++;
                var component = new Component2(this, null, null)
                {
                    Name2 = stem + "-" + n,
                    Path = doc.GetPathName(),
                    ReferencedConfiguration = doc.GetActiveConfiguration().Name,
                    Transform = transforms.Skip(16 * i).Take(16).ToArray()
                };
                Components.Add(component);
                added.Add(component);
            }
            Changed();
            return added.ToArray();
        }
    }

    public partial class Component2
    {
        /// <summary>The assembly whose file lists this component (for the root component, the assembly itself).</summary>
        internal readonly AssemblyDoc Owner;
        internal readonly Component2 Parent;
        readonly bool _root;
        string _name = "";
        internal string Path = "";
        internal double[] Transform = { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
        internal bool Fixed;
        int _suppression = (int)swComponentSuppressionState_e.swComponentFullyResolved;
        int _visible = (int)swComponentVisibilityState_e.swComponentVisible;
        List<Component2> _children;

        internal Component2(AssemblyDoc root)
        {
            Owner = root;
            _root = true;
        }

        internal Component2(AssemblyDoc owner, Component2 parent, XElement xml)
        {
            Owner = owner;
            Parent = parent;
            if (xml == null)
                return;
            _name = (string)xml.Attribute("name");
            string dir = System.IO.Path.GetDirectoryName(owner.GetPathName());
            Path = System.IO.Path.GetFullPath(System.IO.Path.Combine(dir == null || dir == "" ? "." : dir, (string)xml.Attribute("path")));
            ReferencedConfiguration = (string)xml.Attribute("configuration") ?? "";
            if ((bool?)xml.Attribute("suppressed") == true)
                _suppression = (int)swComponentSuppressionState_e.swComponentSuppressed;
            if ((bool?)xml.Attribute("visible") == false)
                _visible = (int)swComponentVisibilityState_e.swComponentHidden;
            Fixed = (bool?)xml.Attribute("fixed") ?? false;
            string t = (string)xml.Attribute("transform");
            if (t != null)
                Transform = t.Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        internal XElement ToXml() => new XElement("Component", new XAttribute("name", _name), new XAttribute("path", Path),
            new XAttribute("configuration", ReferencedConfiguration ?? ""), new XAttribute("suppressed", IsSuppressed()),
            new XAttribute("visible", _visible == (int)swComponentVisibilityState_e.swComponentVisible), new XAttribute("fixed", Fixed),
            new XAttribute("transform", string.Join(" ", Transform.Select(d => d.ToString("R", CultureInfo.InvariantCulture)))));

        /// <summary>Components of the document this component references (or the top-level ones, for the root).</summary>
        internal List<Component2> Children()
        {
            if (_root)
                return Owner.Components;
            if (_children == null)
            {
                if (!(GetModelDoc2() is AssemblyDoc sub))
                    return new List<Component2>();
                _children = sub.Components.Select(c => new Component2(sub, this, c.ToXml()) { Path = c.Path }).ToList();
            }
            return _children;
        }

        public string Name2
        {
            get => Parent == null || Parent._root ? _name : Parent.Name2 + "/" + _name;
            set => _name = value;
        }

        public string ReferencedConfiguration { get; set; } = "";

        public string ReferencedDisplayState { get; set; } = "";

        /// <summary>The name SelectByID2 knows the component by: "name@assembly", nested as "sub-1@top/part-1@sub".</summary>
        public string GetSelectByIDString() =>
            (GetParent() == null ? "" : Parent.GetSelectByIDString() + "/") + _name + "@" + System.IO.Path.GetFileNameWithoutExtension(Owner.GetTitle());

        public string GetPathName() => _root ? Owner.GetPathName() : Path;

        /// <summary>The referenced document (loaded in the background when needed); null while suppressed.</summary>
        public object GetModelDoc2() => _root ? Owner : IsSuppressed() ? null : Owner.App.Reference(Path);

        public Component2 GetParent() => Parent == null || Parent._root ? null : Parent;

        public object GetChildren() => Children().ToArray<object>();

        public bool IsSuppressed() => _suppression == (int)swComponentSuppressionState_e.swComponentSuppressed;

        public int SetSuppression2(int State)
        {
            // Any State is stored and the result is always swSuppressionChangeOk; only
            // swComponentSuppressed counts as suppressed, and nothing is resolved or unloaded.
            _suppression = State;
            Owner.Changed();
            return (int)swSuppressionError_e.swSuppressionChangeOk;
        }

        public int Visible
        {
            get => _visible;
            set { _visible = value; Owner.Changed(); }
        }

    }
}
