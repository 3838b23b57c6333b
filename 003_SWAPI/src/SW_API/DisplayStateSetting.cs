using System.Collections.Generic;
using System.Linq;

namespace SW_API
{
    /// <summary>
    /// Wraps the setting that picks which entities a display state change applies to.
    /// </summary>
    public class DisplayStateSetting
    {
        internal SolidWorks.Interop.sldworks.DisplayStateSetting _dss;
        private SldWorks _swInstance;

        internal DisplayStateSetting(SolidWorks.Interop.sldworks.DisplayStateSetting dss, SldWorks instance)
        {
            _dss = dss;
            _swInstance = instance;
        }

        public List<Entity> Entities
        {
            get { return GetEntities(); }
            set { SetEntities(value); }
        }

        public string[] Names
        {
            get { return _dss.Names as string[]; }
            set { _dss.Names = value; }
        }

        public int Option
        {
            get { return _dss.Option; }
            set { _dss.Option = value; }
        }

        public bool PartLevel
        {
            get { return _dss.PartLevel; }
            set { _dss.PartLevel = value; }
        }

        public bool RemoveAppearance
        {
            get { return _dss.RemoveAppearance; }
            set { _dss.RemoveAppearance = value; }
        }

        /// <summary>
        /// Sets the entities based on the provided entity.
        /// If the entity is a part, the root component is set.
        /// If the entity is an assembly, the root component is set.
        /// If the entity is a component, the component is set.
        /// If the entity is a body, the body is set.
        /// </summary>
        public bool SetOneEntity(Entity entity)
        {
            // Returns false, leaving Entities unchanged, for a null entity, a null native object
            // or an unsupported type.
            if (entity == null) return false;

            if (entity.AsNativeObject() == null) return false;

            Entity.EntityType type = entity.GetEntityType();
            // Assemblies and parts cannot be stored directly. They are replaced by the root
            // component of their active configuration.
            if (type == Entity.EntityType.Assembly)
            {
                var assembly = entity.AsAssembly();
                Entity root = assembly.GetActiveConfiguration().GetRootComponent().AsEntity();

                _dss.Entities = new[] { root.AsNativeObject() as SolidWorks.Interop.sldworks.Component2 };
            }
            else if(type == Entity.EntityType.Part)
            {
                var part = entity.AsPart();
                Entity root = part.GetActiveConfiguration().GetRootComponent().AsEntity();
                _dss.Entities = new[] { root.AsNativeObject() as SolidWorks.Interop.sldworks.Component2 };
            }
            else if (type == Entity.EntityType.Component)
            {
                _dss.Entities = new[] { entity.AsNativeObject() as SolidWorks.Interop.sldworks.Component2 };
            }
            else if (type == Entity.EntityType.Body)
            {
                _dss.Entities = new[] { entity.AsNativeObject() as SolidWorks.Interop.sldworks.Body2 };
            }
            else if (type == Entity.EntityType.Feature)
            {
                _dss.Entities = new[] { entity.AsNativeObject() as SolidWorks.Interop.sldworks.Feature };
            }
            else if (type == Entity.EntityType.Surface)
            {
                // Surfaces are stored as Body2, the same as bodies.
                _dss.Entities = new[] {entity.AsNativeObject() as SolidWorks.Interop.sldworks.Body2 };
            }
            else if (type == Entity.EntityType.Face)
            {
                _dss.Entities = new[] { entity.AsNativeObject() as SolidWorks.Interop.sldworks.Face2 };
            }
            else
            {
                return false;
            }

            return true;
        }

        public Entity GetOneEntity()
        {
            // Only the first stored entity is returned. Returns null when none are stored.
            object[] entities = _dss.Entities as object[];
            if (entities != null && entities.Count() > 0)
            {
                return new Entity(entities[0], _swInstance);
            }

            return null;
        }

        /// <summary>
        /// Gets the number of entities to hold in the display state.
        /// </summary>
        public int GetEntityCount()
        {
            return _dss.GetEntityCount();
        }

        /// <summary>
        /// Gets all entities as list of <see cref="Entity"/>.
        /// </summary>
        public List<Entity> GetEntities()
        {
            List<Entity> entities = new List<Entity>();

            object[] seqObj = _dss.Entities as object[];
            // Returns null rather than an empty list when nothing is stored. The Entities property
            // passes that null on.
            if (seqObj == null) return null;

            foreach (object obj in seqObj)
            {
                entities.Add(new Entity(obj, _swInstance));
            }
            return entities;
        }

        /// <summary>
        /// Sets all entities to hold in display state.
        /// Assemblies will be converted to their root component.
        /// MalformedSW document are ignored
        /// All entities must be the same type.
        /// It is not a good idea to add a feature of a model two times: one with the model and with the feature. This will lead to an exception.
        /// </summary>
        void SetEntities(List<Entity> entities)
        {
            // Null, empty or mixed-type lists leave the current entities as they were. Types
            // without a branch below do the same.
            if (entities == null) return;

            if (entities.Count == 0) return;

            //Check, if all entities have the same type
            Entity first = entities[0];
            Entity.EntityType type = first.GetEntityType();
            foreach (var item in entities)
            {
                if (type != item.GetEntityType())
                {
                    return;
                }
            }

            // Each branch below replaces the whole stored list; it does not add to it.
            if (type == Entity.EntityType.Assembly)
            {
                SetAssemblies(entities);
            }
            else if (type == Entity.EntityType.Part)
            {
                SetParts(entities);
            }
            else if (type == Entity.EntityType.Component)
            {
                SetComponents(entities);
            }
            else if (type == Entity.EntityType.Body)
            {
                SetBodies(entities);
            }
            else if (type == Entity.EntityType.Feature)
            {
                SetFeatures(entities);
            }
            else if (type == Entity.EntityType.Surface)
            {
                SetBodies(entities);
            }
            else if (type == Entity.EntityType.Face)
            {
                SetFaces(entities);
            }
        }

        /// <summary>
        /// Sets the assemblies (root components of the assemblies are used) to hold in display state
        /// </summary>
        public void SetAssemblies(List<Entity> entities)
        {
            // Entities that are not assemblies are dropped. If none remain, the stored entities
            // become an empty array.
            var assemblies = new List<SolidWorks.Interop.sldworks.Component2>();
            foreach (var entity in entities)
            {
                if (entity.IsAssembly())
                {
                    var assembly = entity.AsAssembly();
                    Entity root = assembly.GetActiveConfiguration().GetRootComponent().AsEntity();
                    assemblies.Add(root.AsNativeObject() as SolidWorks.Interop.sldworks.Component2);
                }
            }
            _dss.Entities = assemblies.ToArray();
        }

        /// <summary>
        /// Sets the parts (root components of the parts are used) to hold in display state
        /// </summary>
        public void SetParts(List<Entity> entities)
        {
            // Non-parts are skipped, and each part is replaced by its root component.
            var parts = new List<SolidWorks.Interop.sldworks.Component2>();
            foreach (var entity in entities)
            {
                if (entity.IsPart())
                {
                    var part = entity.AsModelDoc();
                    Entity root = part.GetActiveConfiguration().GetRootComponent().AsEntity();
                    parts.Add(root.AsNativeObject() as SolidWorks.Interop.sldworks.Component2);
                }
            }
            _dss.Entities = parts.ToArray();
        }
        
        /// <summary>
        /// Sets the ModelDocs to hold in display state.
        /// </summary>
        public void SetModelDocs(List<Entity> entities)
        {
            // Stores the documents themselves, not their root components. SetEntities never routes
            // to this method.
            var modelDocs = new List<SolidWorks.Interop.sldworks.ModelDoc2>();
            foreach (var entity in entities)
            {
                if (entity.IsModelDoc())
                {
                    modelDocs.Add(entity.AsNativeObject() as SolidWorks.Interop.sldworks.ModelDoc2);
                }
            }
            _dss.Entities = modelDocs.ToArray();
        }

        /// <summary>
        /// Sets the Components to hold in display state.
        /// </summary>
        public void SetComponents(List<Entity> entities)
        {
            // Non-components are dropped, so a list with no components clears the stored entities.
            var components = new List<SolidWorks.Interop.sldworks.Component2>();
            foreach (var entity in entities)
            {
                if (entity.IsComponent())
                {
                    components.Add(entity.AsNativeObject() as SolidWorks.Interop.sldworks.Component2);
                }
            }
            _dss.Entities = components.ToArray();
        }

        /// <summary>
        /// Sets the Faces to hold in display state.
        /// </summary>
        public void SetFaces(List<Entity> entities)
        {
            // Only faces are kept. Everything else is silently dropped.
            var faces = new List<SolidWorks.Interop.sldworks.Face2>();
            foreach (var entity in entities)
            {
                if (entity.IsFace())
                {
                    faces.Add(entity.AsNativeObject() as SolidWorks.Interop.sldworks.Face2);
                }
            }
            _dss.Entities = faces.ToArray();
        }

        /// <summary>
        /// Sets the features to be put into the display state
        /// </summary>
        public void SetFeatures(List<Entity> entities)
        {
            // Only features are kept. Passing a model together with one of its features leads to
            // an exception, as noted above.
            var features = new List<SolidWorks.Interop.sldworks.Feature>();
            foreach (var entity in entities)
            {
                if (entity.IsFeature())
                {
                    features.Add(entity.AsNativeObject() as SolidWorks.Interop.sldworks.Feature);
                }
            }
            _dss.Entities = features.ToArray();
        }

        /// <summary>
        /// Sets the bodies (e.g. surface, solid body) to hold in display state
        /// </summary>
        public void SetBodies(List<Entity> entities)
        {
            // Both solid and surface bodies pass the IsBody check and are stored as Body2.
            var bodies = new List<SolidWorks.Interop.sldworks.Body2>();
            foreach (var entity in entities)
            {
                if (entity.IsBody())
                {
                    bodies.Add(entity.AsNativeObject() as SolidWorks.Interop.sldworks.Body2);
                }
            }
            _dss.Entities = bodies.ToArray();
        }

        /// <summary>
        /// Gets the number of names to hold in display state.
        /// </summary>
        public int GetNameCount()
        {
            return _dss.GetNameCount();
        }
    }
}
