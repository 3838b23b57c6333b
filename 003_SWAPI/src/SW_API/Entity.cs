/*
 * Holds any SolidWorks object together with the SldWorks instance and classifies it by trying
 * casts to interop interfaces. Each Is* test pairs with an As* method that builds a typed wrapper
 * (AssemblyDocument, PartDocument, Component, Face, Body, Feature) and passes the instance along.
 * The As* methods do not check the type, so callers test first. Equality is decided by
 * SldWorks.IsSame. GetHashCode, GetFaces and GetMappingWidth dispatch on the same type tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    public class Entity
    {
        /// <summary>
        /// Result of GetEntityType; Unknown covers null and any object that no test recognises.
        /// </summary>
        public enum EntityType { Assembly, Component, Face, Feature, Body, Surface, Part, Unknown };

        /// <summary>
        /// The raw interop object; it can be null or of any type.
        /// </summary>
        object _entity;
        /// <summary>
        /// Handed to every wrapper created here and used by Equals.
        /// </summary>
        SldWorks _swInstance;

        /// <summary>
        /// This is the int code from the SolidWorks Entity's own GetType. It throws when the
        /// wrapped object is not an Entity, because AsNativeEntity then returns null.
        /// </summary>
        public int Type
        {
            get
            {
                return AsNativeEntity().GetType();
            }
        }

        /// <summary>
        /// The getter gives an empty string for non-entities, and the setter silently does nothing
        /// for them.
        /// </summary>
        public string ModelName
        {
            get
            {
                var entity = AsNativeEntity();
                if (entity == null) return "";
                return entity.ModelName;
            }
            set
            {
                var entity = AsNativeEntity();
                if (entity != null)
                    entity.ModelName = value;
            }
        }

        public Entity(object entity, SldWorks instance)
        {
            _swInstance = instance;
            _entity = entity;
        }
        public object AsNativeObject()
        {
            return _entity;
        }
        /// <summary>
        /// The same object as AsNativeObject, typed dynamic so callers can make late-bound calls.
        /// </summary>
        public dynamic AsNativeDynamic()
        {
            return _entity;
        }
        public bool IsEntity()
        {
            return (_entity as SolidWorks.Interop.sldworks.Entity) != null;
        }
        public SolidWorks.Interop.sldworks.Entity AsNativeEntity()
        {
            return _entity as SolidWorks.Interop.sldworks.Entity;
        }
        /// <summary>
        /// Only assemblies and components count. IsPartLevel is the negation, so null and
        /// unrecognised objects are treated as part level.
        /// </summary>
        public bool IsComponentLevel()
        {
            return IsAssembly() || IsComponent();
        }
        public bool IsPartLevel()
        {
            return !IsComponentLevel();
        }
        public bool IsModelDoc()
        {
            return (_entity as SolidWorks.Interop.sldworks.ModelDoc2) != null;
        }
        public bool IsAssembly()
        {
            var doc = _entity as SolidWorks.Interop.sldworks.ModelDoc2;
            return (doc != null) && doc.SW_IsAssembly();
        }
        /// <summary>
        /// With a non-assembly object the wrapper receives null.
        /// </summary>
        public AssemblyDocument AsAssembly()
        {
            return new AssemblyDocument(_entity as SolidWorks.Interop.sldworks.AssemblyDoc, _swInstance);
        }
        public bool IsPart()
        {
            var doc = _entity as SolidWorks.Interop.sldworks.ModelDoc2;
            return (doc != null) && doc.SW_IsPart();
        }
        public PartDocument AsPart()
        {
            return new PartDocument(_entity as SolidWorks.Interop.sldworks.PartDoc, _swInstance);
        }
        public ModelDocument AsModelDoc()
        {
            var doc = _entity as SolidWorks.Interop.sldworks.ModelDoc2;
            return ModelDocument.FromSldWorksInterop(doc, _swInstance);
        }
        public bool IsComponent()
        {
            return (_entity as SolidWorks.Interop.sldworks.Component) != null;
        }
        public Component AsComponent()
        {
            return new Component(_entity as SolidWorks.Interop.sldworks.Component2, _swInstance);
        }
        public bool IsFace()
        {
            return (_entity as SolidWorks.Interop.sldworks.Face2) != null;
        }
        public Face AsFace()
        {
            return new Face(_entity as SolidWorks.Interop.sldworks.Face2, _swInstance);
        }
        public bool IsBody()
        {
            return (_entity as SolidWorks.Interop.sldworks.Body2) != null;
        }
        public Body AsBody()
        {
            return new Body(_entity as SolidWorks.Interop.sldworks.Body2, _swInstance);
        }
        public bool IsFeature()
        {
            return (_entity as SolidWorks.Interop.sldworks.Feature) != null;
        }
        public Feature AsFeature()
        {
            return new Feature(_entity as SolidWorks.Interop.sldworks.Feature, _swInstance);
        }
        public bool IsSurface()
        {
            return (_entity as SolidWorks.Interop.sldworks.Surface) != null;
        }
        /// <summary>
        /// Tests run in this fixed order and the first match wins. Documents are tested before
        /// geometry, and Component is tested last.
        /// </summary>
        public EntityType GetEntityType()
        {
            if (IsAssembly())
                return EntityType.Assembly;
            if (IsPart())
                return EntityType.Part;
            if (IsBody())
                return EntityType.Body;
            if (IsFeature())
                return EntityType.Feature;
            if (IsSurface())
                return EntityType.Surface;
            if (IsFace())
                return EntityType.Face;
            if(IsComponent())
                return EntityType.Component;
            return EntityType.Unknown;
        }

        /// <summary>
        /// Returns null for non-entities and whenever SolidWorks returns no owning component.
        /// </summary>
        public Component GetComponent()
        {
            SolidWorks.Interop.sldworks.Entity entity = _entity as SolidWorks.Interop.sldworks.Entity;
            if (entity == null) return null;

            var comp = entity.GetComponent();
            if (comp == null) return null;
            return new Component(comp, _swInstance);
        }
        /// <summary>
        /// Distinct COM references can point to one SolidWorks object, so IsSame decides instead of
        /// reference equality. Two null wrapped objects are equal. A null wrapped object compared
        /// with any non-Entity, including null, also counts as equal, because both sides resolve to
        /// null.
        /// </summary>
        public override bool Equals(object obj)
        {
            object sldEntity1 = this._entity;
            Entity entity2 = obj as Entity;
            object sldEntity2 = entity2 != null ? entity2._entity : null;
            if (sldEntity1 == null && sldEntity2 == null) return true;
            if (sldEntity1 == null || sldEntity2 == null) return false;
            return _swInstance.IsSame(sldEntity1, sldEntity2);
        }
        /// <summary>
        /// Defers to the typed wrapper's hash, in the order face, feature, body, part, component,
        /// assembly. Otherwise it hashes the Entity type code, or returns 0 when the object is not
        /// an Entity.
        /// </summary>
        public override int GetHashCode()
        {
            var entity = this._entity as SolidWorks.Interop.sldworks.Entity;
            if (IsFace())
                return AsFace().GetHashCode();
            else if (IsFeature())
                return AsFeature().GetHashCode();
            else if (IsBody())
                return AsBody().GetHashCode();
            else if (IsPart())
                return AsPart().GetHashCode();
            else if (IsComponent())
                return AsComponent().GetHashCode();
            else if (IsAssembly())
                return AsAssembly().GetHashCode();
            if (entity == null) return 0;
            return entity.GetType().GetHashCode();
        }

        /// <summary>
        /// A face yields itself, a body its faces, a component the faces of all its bodies, and a
        /// feature its faces. Any other object yields an empty list, never null.
        /// </summary>
        public List<Face> GetFaces(SldWorks swInstance)
        {
            List<Face>  result = new List<Face>();
            if (IsFace())
            {
                var face = AsFace();
                result.Add(face);
            }
            else if(IsBody())
            {
                Body body = AsBody();
                List<Face> faces = body.GetFaces();
                result.AddRange(faces);
            }
            else if(IsComponent())
            {
                SolidWorks.Interop.sldworks.Component2 comp= _entity as SolidWorks.Interop.sldworks.Component2;
                object vBodies;
                // swAllBodies asks for every body type. A null result, for example a component
                // with no bodies, returns the empty list.
                var bodies=comp.GetBodies3((int)swBodyType_e.swAllBodies, out vBodies);
                if (bodies == null) return result;
                foreach(var abody in bodies)
                {
                    SolidWorks.Interop.sldworks.Body2 body = abody as SolidWorks.Interop.sldworks.Body2;
                    Body swBody = new Body(body, _swInstance);
                    List<Face> faces = swBody.GetFaces();
                    result.AddRange(faces);
                }
            }
            else if(IsFeature())
            {
                SolidWorks.Interop.sldworks.Feature feat = _entity as SolidWorks.Interop.sldworks.Feature;
                // A feature without faces gives null, which is turned into an empty result.
                var vfaces = feat.GetFaces();
                if (vfaces == null) return result;
               foreach(var faceobj in vfaces)
                {
                    SolidWorks.Interop.sldworks.Face2 face = faceobj as SolidWorks.Interop.sldworks.Face2;
                    Face swFace = new Face(face, _swInstance);
                    result.Add(swFace);
                }
            }
            return result;
        }

        /// <summary>
        /// Non-components return false without selecting. Components are wrapped against the given
        /// assembly document so the selection happens in that assembly.
        /// </summary>
        public bool SelectIfComponent(AssemblyDocument assDoc, bool append, SelectData selectData)
        {
            SolidWorks.Interop.sldworks.Component2 comp = _entity as SolidWorks.Interop.sldworks.Component2;
            if(comp!=null)
            {
                Component component = new Component(comp, assDoc);
                return component.Select(append, selectData);
            }
            return false;
        }
        /// <summary>
        /// Non-entities count as safe; false comes only from an Entity whose IsSafe is false.
        /// </summary>
        public bool IsSafe()
        {
            return !(IsEntity() && (AsNativeEntity().IsSafe == false));
        }
        public bool Select(bool append, SelectData selectData)
        {
            SolidWorks.Interop.sldworks.Entity entity = _entity as SolidWorks.Interop.sldworks.Entity;
            if (entity == null) return false;
            // When no SelectData is given, Select4 receives null.
            return entity.Select4(append, (selectData!=null) ? selectData._selectData : null);
        }

        /// <summary>
        /// Same dispatch order as GetHashCode; anything unrecognised gives 0.
        /// </summary>
        public double GetMappingWidth()
        {
            if (IsFace())
                return AsFace().GetMappingWidth();
            else if (IsFeature())
                return AsFeature().GetMappingWidth();
            else if (IsBody())
                return AsBody().GetMappingWidth();
            else if (IsPart())
                return AsPart().GetMappingWidth();
            else if (IsComponent())
                return AsComponent().GetMappingWidth();
            else if (IsAssembly())
                return AsAssembly().GetMappingWidth();
            return 0;
        }
    }
}
