/*
 * Wraps a SolidWorks assembly component and turns its COM results into SW_API objects: child
 * components, solid bodies, features, render materials, decals, the component's document and
 * corresponding entities. Every wrapper it builds is given the SldWorks instance. Children get the
 * owning AssemblyDocument, and materials and decals get that assembly when it is known. Equality
 * is decided by SldWorks.IsSame and hashing by the component's name, so two wrappers of one
 * component collapse together in a HashSet.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    /// <summary>
    /// A component of an assembly.
    /// </summary>
    public class Component : SWObject
    {
        internal Component2 _component;
        /// <summary>
        /// Null for components built from the object constructor until GetChildren copies the
        /// parent's value in; materials and decals then fall back to the component's own document.
        /// </summary>
        private AssemblyDocument _assembly;
        private SldWorks _swInstance;

        internal Component(Component2 component, AssemblyDocument assembly)
        {
            _component = component;
            _assembly = assembly;
            // The SldWorks instance is taken from the assembly, so a null assembly leaves it null.
            _swInstance = assembly?.SWInstance;
        }

        internal Component(object component, SldWorks swInstance)
        {
            // The cast throws InvalidCastException when the object is not a Component2.
            _component = (Component2)component;
            _swInstance = swInstance;
        }

        public string PathName => _component.GetPathName();

        public string SelectByIDString => _component.GetSelectByIDString();

        public string ReferencedConfiguration
        {
            get { return _component.ReferencedConfiguration; }
            set { _component.ReferencedConfiguration = value; }
        }

        public string ReferencedDisplayState => _component.ReferencedDisplayState;

        /// <summary>
        /// The document of the component, null when it is not loaded.
        /// </summary>
        public ModelDocument ModelDocument
        {
            get
            {
                var doc = _component.SW_GetModelDocument();
                // A null native document gives null; otherwise FromSldWorksInterop picks the
                // matching document wrapper.
                return doc == null ? null : ModelDocument.FromSldWorksInterop(doc, _swInstance);
            }
        }

        /// <summary>
        /// Null when there is no document or when the document is not a part.
        /// </summary>
        public PartDocument PartDocument => ModelDocument as PartDocument;

        public Entity AsEntity()
        {
            return new Entity(_component, _swInstance);
        }

        public override bool Select(bool append, SelectData selectData)
        {
            return _component.SW_Select(append, selectData);
        }

        public void SetSuppression(ComponentSuppressionState state)
        {
            _component.SetSuppression2((int)state);
        }

        public IEnumerable<Component> GetChildren(bool recursive)
        {
            var children = new List<Component>();
            var objs = _component.GetChildren() as object[];
            if (objs == null)
            {
                // When GetChildren gives anything other than an object array, an empty list is
                // returned.
                return children;
            }
            foreach (var obj in objs)
            {
                // Each child inherits this component's assembly and SldWorks instance. With
                // recursive set, a child's descendants come right after it, giving depth-first
                // order: children A (with A1) and B give A, A1, B.
                var child = new Component(obj, _swInstance) { _assembly = _assembly };
                children.Add(child);
                if (recursive)
                {
                    children.AddRange(child.GetChildren(true));
                }
            }
            return children;
        }

        public List<Body> GetBodies()
        {
            var bodies = new List<Body>();
            object bodyInfo;
            // Only solid bodies are requested, and the body info out value is ignored.
            var objs = _component.GetBodies3((int)swBodyType_e.swSolidBody, out bodyInfo) as object[];
            if (objs == null)
            {
                return bodies;
            }
            foreach (var obj in objs)
            {
                bodies.Add(new Body((Body2)obj, _swInstance));
            }
            return bodies;
        }

        public List<Feature> GetFeatures()
        {
            var features = new List<Feature>();
            // Follows the feature chain from the first feature through GetNextFeature until it
            // reaches null. A next item that is not a Feature also ends the loop.
            for (var feature = _component.SW_FirstFeature(); feature != null; feature = feature.GetNextFeature() as SolidWorks.Interop.sldworks.Feature)
            {
                features.Add(new Feature(feature, _swInstance));
            }
            return features;
        }

        /// <summary>
        /// The render materials of the component's document, as applied to this component.
        /// </summary>
        public HashSet<RenderMaterial> GetRenderMaterials(bool needsUpToDateMaterials, bool includeDecals)
        {
            var materials = new HashSet<RenderMaterial>();
            var doc = ModelDocument;
            if (doc == null)
            {
                // With no loaded document the result is empty, and decals are not added even when
                // includeDecals is set.
                return materials;
            }
            foreach (var material in doc.GetActiveRenderMaterials(needsUpToDateMaterials))
            {
                // Each material is rebuilt for this component, owned by the assembly when known
                // and by the component's document otherwise. Duplicates collapse according to
                // RenderMaterial's own equality.
                materials.Add(new RenderMaterial(material._rm, _assembly ?? doc, _swInstance, this));
            }
            if (includeDecals)
            {
                // GetDecals' set can be merged into a set of RenderMaterial because Decal is
                // assignable to RenderMaterial.
                materials.UnionWith(GetDecals());
            }
            return materials;
        }

        public HashSet<Decal> GetDecals()
        {
            var decals = new HashSet<Decal>();
            var doc = ModelDocument;
            if (doc == null)
            {
                return decals;
            }
            foreach (var decal in doc.GetDecals())
            {
                decals.Add(new Decal(decal._decal, _assembly ?? doc, _swInstance, this));
            }
            return decals;
        }

        public Entity GetCorrespondingEntity(Entity entity)
        {
            // The entity is passed in its native form, and a null result from SolidWorks becomes
            // null.
            var corresponding = _component.GetCorrespondingEntity(entity.AsNativeObject());
            return corresponding == null ? null : new Entity(corresponding, _swInstance);
        }

        /// <summary>
        /// Gets the biggest dimension of the 3D-box around the component
        /// </summary>
        public double GetMappingWidth()
        {
            var box = _component.GetBox(false, false) as double[];
            if (box == null)
            {
                return 0;
            }
            // Indexes 0 to 2 are paired with 3 to 5, one pair per axis. For example, the box (0,
            // 0, 0, 0.2, 0.5, 0.1) gives max(0.2, 0.5, 0.1) = 0.5. A missing box gives 0.
            return Math.Max(Math.Max(Math.Abs(box[3] - box[0]), Math.Abs(box[4] - box[1])), Math.Abs(box[5] - box[2]));
        }

        public override bool Equals(object obj)
        {
            // An object that is not a Component counts as having no native component, so it equals
            // only a wrapper whose own _component is null.
            var other = (obj as Component)?._component;
            if (_component == null || other == null)
            {
                return _component == null && other == null;
            }
            // SolidWorks decides whether both refer to the same component, because separate
            // wrappers may hold different COM references to one component.
            return _swInstance.IsSame(_component, other);
        }

        public override int GetHashCode()
        {
            // The hash uses Name2, and a null component or null name hashes to 0.
            return _component?.Name2?.GetHashCode() ?? 0;
        }
    }
}
