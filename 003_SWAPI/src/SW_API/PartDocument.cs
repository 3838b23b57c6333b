/*
 * Wraps a SolidWorks part document so callers can read its features, named entities, bodies,
 * bounding-box sizes, materials and decals, set its material, and export sheet metal to DXF. Each
 * method calls the interop object in _partDoc, or the base's _modelDoc, and wraps each returned
 * COM object in this library's Feature, Entity, Body or RenderMaterial type with the shared
 * SWInstance. When the interop call returns no array, the method returns an empty list or set.
 * Some steps change application state: the DXF export sets a user preference and restores it in
 * finally. The private folder helpers move bodies to a root folder and record a dictionary that a
 * later call uses to move them back.
 */
using SolidWorks.Interop.swconst;
using SystemEx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swcommands;

namespace SW_API
{
    public partial class PartDocument : ModelDocument
    {
        /// <summary>
        /// Interop part held by this wrapper; the constructor passes the same object to the base
        /// cast as ModelDoc2, so part-only and generic model calls act on one document.
        /// </summary>
        internal PartDoc _partDoc;

        /// <summary>
        /// Internal, so instances are created only inside this assembly, always with the
        /// application instance used for later IsSame checks and wrappers.
        /// </summary>
        internal PartDocument(PartDoc partDoc, SldWorks swInstance)
            : base(partDoc as ModelDoc2, swInstance)
        {
            _partDoc = partDoc;
        }

        /// <summary>
        /// Wraps the part document itself, not a face or edge, as an Entity.
        /// </summary>
        public Entity AsEntity()
        {
            return new Entity(_partDoc, SWInstance);
        }

        public override bool Equals(object obj)
        {
            // Two wrappers whose parts are both null count as equal. A null obj or one that is not
            // a PartDocument gives a null abPartDoc, so it equals this only when this wrapper's
            // own _partDoc is null too.
            var partDoc = _partDoc;
            var partDocument = obj as PartDocument;
            var abPartDoc = partDocument == null ? null : partDocument._partDoc;
            if (abPartDoc == null && partDoc == null)
                return true;

            if ((partDoc == null) || (abPartDoc == null))
                return false;

            // Identity is decided by SolidWorks rather than by reference, so two wrappers made
            // from separate interop references to one part compare equal.
            return SWInstance.IsSame(partDoc, abPartDoc);
        }

        public override int GetHashCode()
        {
            // Hashes by the document's path string, so wrappers of the same saved file get the
            // same hash; with no part it falls back to the base hash.
            var partDoc = _partDoc as ModelDoc2;

            if (partDoc == null)
                return base.GetHashCode();

            return partDoc.GetPathName().GetHashCode();
        }

        //***********************************************************
        //********* Desktop API Methods *****************************

        public override Feature FeatureByName(string featureName)
        {
            // Any interop failure is rethrown as SWAPIException carrying the original as inner
            // exception. A name with no match gives null, not an exception.
            try
            {
                var f = _partDoc.SW_FeatureByName(featureName);

                if (f == null)
                    return null;

                return f.ToPublic(SWInstance);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
        }

        /// Returns the feature with the specified Id
        /// <param name="id">Integer. That specifies the Id of the feature to return.</param>
        /// <return>The feature if successful, otherwise null.</return>
        public Feature FeatureById(int id)
        {
            // Unlike FeatureByName, exceptions here reach the caller unwrapped.
            var featureById = _partDoc.FeatureById(id);
            return featureById == null ? null : new Feature(featureById, SWInstance);
        }

        /// Returns the entity with the specified name
        /// <param name="name">Name of the entity to return.</param>
        /// <param name="type">Type of the entity to return.</param>
        /// <return>The entity if successful, otherwise null.</return>
        public Entity GetEntityByName(string name, int type)
        {
            var entityByName = _partDoc.GetEntityByName(name, type);
            return entityByName == null ? null : new Entity(entityByName, SWInstance);
        }

        /// <summary>
        /// Items in the interop array that are not Entity objects are skipped, so the list can be
        /// shorter than the array.
        /// </summary>
        public List<Entity> GetNamedEntitiese()
        {
            List<Entity> namedEntities = new List<Entity>();
            var entities = _partDoc.GetNamedEntities() as object[];
            if (entities == null)
                return namedEntities;

            foreach (var entity in entities)
            {
                if (entity is SolidWorks.Interop.sldworks.Entity)
                    namedEntities.Add(new Entity(entity as SolidWorks.Interop.sldworks.Entity, SWInstance));
            }
            return namedEntities;
        }

        /// <summary>
        /// Export order: check visibility, show the requested configuration, activate the document,
        /// check the extension, switch off DXF mapping, select flat patterns, then export.
        /// isFlattenFolder tells whether the flatten operation found a flatten folder.
        /// </summary>
        public bool ExportSheetMetalToDxf(string path, string confName, bool singleFile, int sheetMetalFlags, out bool isFlattenFolder)
        {
            //Get original parameters
            var isDxfDontShowMap = SWInstance.GetUserPreferenceToggle((int)swUserPreferenceToggle_e.swDXFDontShowMap);

            // Any exception in this block, including the visibility and extension checks, reaches
            // the caller as SWAPIException with FunctionFailedError and the cause as inner
            // exception.
            try
            {
                if (!SWInstance.Visible)
                    throw new SWAPIException("This api requires that SW is visible!");

                ShowConfiguration(confName);

                //The export of dxf does not export the current configuration!
                SWInstance.ActivateDoc(PathName, true, (int)swRebuildOnActivation_e.swUserDecision);

                //Check if dxf extension
                if (Path.GetExtension(path).ToLower() != ".dxf")
                    throw new SWAPIException("Invalid externsion for dxf export. Expected .dxf!!!");

                //Dxf should always export without mapping!!!
                SWInstance.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swDXFDontShowMap, true);

                // Fixed 12-value array passed to ExportToDWG2 as its orientation argument; it does
                // not depend on the part.
                double[] viewOrientationClassic = new double[12] { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1 };
                var flattenOperation = GetFlattenOperation();
                isFlattenFolder = flattenOperation.FlattenFolder != null;
                // Flat patterns are selected before exporting, so the export has a selection to
                // act on.
                flattenOperation.SelectFlatPatterns(0);

                return _partDoc.ExportToDWG2(
                    path, this.PathName, (int)swExportToDWG_e.swExportToDWG_ExportSheetMetal, singleFile,
                    viewOrientationClassic, false, false, sheetMetalFlags, null);
            }
            catch (Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }
            finally
            {
                //Revert
                SWInstance.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swDXFDontShowMap, isDxfDontShowMap);
            }
            
        }

        /// <summary>
        /// Only solid bodies; visibleOnly is passed through, so the default false includes hidden
        /// solids. Items that are not Body2 are skipped.
        /// </summary>
        public List<Body> GetAllSolidBodies(bool visibleOnly = false)
        {
            List<Body> bodies = new List<Body>();
            object[] abBodies = _partDoc.GetBodies2((int)swBodyType_e.swSolidBody, visibleOnly) as object[];
            if (abBodies == null)
                return bodies;

            foreach (object abBody in abBodies)
            {
                Body2 abSolidBody = abBody as Body2;
                if (abSolidBody != null)
                    bodies.Add(new Body(abSolidBody, SWInstance));
            }

            return bodies;
        }

        /// <summary>
        /// Uses the enumerator instead of an array, asking for all body types and passing true, the
        /// same arguments as GetAllVisibleBodies.
        /// </summary>
        public List<Body> EnumerateAllVisibleBodies()
        {
            List<Body> bodies = new List<Body>();

            EnumBodies2 abEnumBodies = _partDoc.EnumBodies3((int)swBodyType_e.swAllBodies, true);

            if (abEnumBodies == null)
                return bodies;

            Body2 abSolidBody2;
            int count;

            do
            {
                // count is reset on each pass, so a pass that fetches nothing leaves it at 0 and
                // ends the loop rather than repeating the last count.
                count = 0;
                abEnumBodies.Next(1, out abSolidBody2, ref count);
                if (count > 0)
                    bodies.Add(new Body(abSolidBody2, SWInstance));
            }
            while (count > 0);

            return bodies;
        }

        /// <summary>
        /// Asks for all body types, not only solids, and passes true; compare GetAllSolidBodies,
        /// which asks for solids only.
        /// </summary>
        public List<Body> GetAllVisibleBodies()
        {
            List<Body> bodies = new List<Body>();

            object[] abBodies = _partDoc.GetBodies2((int)swBodyType_e.swAllBodies, true) as object[];
            if (abBodies == null)
                return bodies;

            foreach (object abBody in abBodies)
            {
                Body2 abSolidBody = abBody as Body2;
                if (abSolidBody != null)
                    bodies.Add(new Body(abSolidBody, SWInstance));
            }

            return bodies;
        }

        /// <summary>
        /// Collects face IDs body by body in the order GetAllVisibleBodies returns them. A part
        /// with no visible bodies gives an empty list.
        /// </summary>
        public List<int> GetFaceIds()
        {
            List<int> ids = new List<int>();

            List<Body> bodies = GetAllVisibleBodies();


            foreach (Body body in bodies)
            {
                var faces = body.GetFaces();
                foreach (Face face in faces)
                {
                    ids.Add(face.ID);
                }
            }


            return ids;
        }

        public double getMappingModelSize()
        {
            // The part box holds six values, minimum X, Y, Z and then maximum X, Y, Z, so the
            // result is the box diagonal. For a box from (0,0,0) to (3,4,12) that is sqrt(9 + 16 +
            // 144) = 13.
            double[] abPartBox = (this._partDoc.GetPartBox(false) as double[]);
            double deltaXSquared = Math.Pow(abPartBox[0] - abPartBox[3], 2.0);
            double deltaYSquared = Math.Pow(abPartBox[1] - abPartBox[4], 2.0);
            double deltaZSquared = Math.Pow(abPartBox[2] - abPartBox[5], 2.0);
            return Math.Sqrt(deltaXSquared + deltaYSquared + deltaZSquared);
        }

        /// <summary>
        /// Returns the position, inside the "Solid Bodies" folder, of every body whose feature list
        /// holds a feature with feature.ID. A missing folder, or a feature that is not a body
        /// folder, gives an empty list.
        /// </summary>
        public List<int> GetFeatureBodyIndices(Feature feature)
        {
            List<int> indices = new List<int>();

            Feature bodyFolderFeature = FeatureByName("Solid Bodies");
            if (bodyFolderFeature == null)
                return indices;

            SolidWorks.Interop.sldworks.BodyFolder bodyFolder = bodyFolderFeature._feature.GetSpecificFeature2() as SolidWorks.Interop.sldworks.BodyFolder;
            if (bodyFolder == null)
                return indices;

            var bodies = bodyFolder.GetBodies() as object[] ?? new object[0];

            // i counts all array items, including non-Body2 ones skipped below, so indices always
            // match positions in the folder's array.
            for (int i = 0; i < bodies.Length; i++)
            {
                var body = bodies[i];
                Body2 abBody = body as Body2;
                if (abBody == null)
                    continue;

                var bodyFeatures = abBody.GetFeatures() as object[];
                foreach (var bodyFeature in bodyFeatures)
                {
                    var abFeature = bodyFeature as SolidWorks.Interop.sldworks.Feature;
                    if (abFeature != null && abFeature.GetID() == feature.ID)
                    {
                        // break stops scanning this body's features once one matches, so each body
                        // index is added at most once.
                        indices.Add(i); break;
                    }
                }
            }

            return indices;
        }

        int GetBodyIndex(Body body, string bodiesFolderName, out int folderBodiesCount)
        {
            // Set first so the out value is defined on every return path; -1 is returned when the
            // folder is missing, is not a body folder, is empty, or has no body with that name.
            folderBodiesCount = 0;

            var foldersFeature = FeatureByName(bodiesFolderName);

            if (foldersFeature != null)
            {
                var bodiesFolder = foldersFeature.GetBodyFolderSpecificFeature();
                if (bodiesFolder == null)
                    return -1;

                folderBodiesCount = bodiesFolder.GetBodyCount();

                if (folderBodiesCount == 0)
                    return -1;

                var bodies = bodiesFolder.GetBodies();

                // Bodies are matched by name and the first match wins. If the folder holds A, B, C
                // and body is B, the result is 1 and folderBodiesCount is 3.
                for (int i = 0; i < bodies.Count; i++)
                {
                    var currentBody = bodies[i];
                    if (currentBody.Name == body.Name)
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Walks each body folder under bodiesFolderFeature, selects all of its bodies and calls
        /// MoveToFolder with the root folder's name and this folder's name. Nested folders are
        /// handled by the recursive call below.
        /// </summary>
        void MoveBodiesToRootFolder(Feature rootFolderFeature, Feature bodiesFolderFeature, ref Dictionary<string, List<string>> previousState)
        {
            for (var feature = bodiesFolderFeature.GetFirstSubFeature(); feature != null; feature = feature.GetNextSubFeature())
            {
                var bodyFolder = feature.GetBodyFolderSpecificFeature();
                if (bodyFolder != null)
                {
                    var folderBodies = bodyFolder.GetBodies();
                    var tempList = new List<string>();
                    for (var i = 0; i < folderBodies.Count; i++)
                    {
                        var body = folderBodies[i];
                        // The first body uses append false to clear earlier selections; the rest
                        // use true to add to it, so the move sees exactly this folder's bodies.
                        SelectByID(body.SelectionId, "SOLIDBODY", i != 0, 0);
                        tempList.Add(body.SelectionId);
                    }

                    var moveToFolder = FeatureManager.MoveToFolder(rootFolderFeature.Name, feature.Name, false);

                    // A folder is recorded only when the move reports success, so
                    // MoveBodiesToOriginalFolders replays only moves that happened. Dictionary.Add
                    // throws if two folders share a name.
                    if (moveToFolder)
                        previousState.Add(feature.Name, tempList);

                    MoveBodiesToRootFolder(rootFolderFeature, feature, ref previousState);
                }
            }
        }

        /// <summary>
        /// Replays the state recorded by MoveBodiesToRootFolder: it reselects each folder's bodies
        /// by their saved selection IDs and calls MoveToFolder with that folder's name and the
        /// root's name. The result of each move is ignored.
        /// </summary>
        void MoveBodiesToOriginalFolders(Feature rootFolderFeature, Dictionary<string, List<string>> previousState)
        {
            foreach (var state in previousState)
            {
                var folderName = state.Key;
                var folderBodies = state.Value;
                for (var i = 0; i < folderBodies.Count; i++)
                {
                    var body = folderBodies[i];
                    SelectByID(body, "SOLIDBODY", i != 0, 0);
                }

                FeatureManager.MoveToFolder(folderName, rootFolderFeature.Name, false);
            }
        }

        /// <summary>
        /// Follows the FirstFeature/GetNextFeature chain until it ends, wrapping every feature on
        /// it.
        /// </summary>
        public override List<Feature> GetFeatures(bool visibleOnly = true)
        {
            List<Feature> features = new List<Feature>();
            var current = _partDoc.FirstFeature() as SolidWorks.Interop.sldworks.Feature;

            while (current != null)
            {
                features.Add(new Feature(current, SWInstance));
                current = current.GetNextFeature();
            }

            return features;
        }

        /// <summary>
        /// Set the material for the model given the sdlmat database. It supports the SW material DB so for example: "Sheet Metal\\Aluminum5052.sldmat"
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="material"></param>
        public void SetActiveConfigurationMaterial(string databasePath, string material)
        {
            try
            {
                // A relative databasePath resolves against the process's current directory. For
                // "C:\db\custom.sldmat", dir is "C:\db" and name is "custom.sldmat".
                var fullPath = Path.GetFullPath(databasePath);
                var dir = Path.GetDirectoryName(fullPath);
                var name = Path.GetFileName(fullPath);

                var matDatbases = SWInstance.GetUserPreferenceStringValue((int)swUserPreferenceStringValue_e.swFileLocationsMaterialDatabases);
                var paths = matDatbases.Split(';');

                // The folder is added to the material database locations only if the ';'-separated
                // list holds exactly that string. It stays in the preference after this method
                // returns.
                if (!paths.Contains(dir))
                {
                    matDatbases = matDatbases + ';' + dir;
                    SWInstance.SetUserPreferenceStringValue(
                        (int)swUserPreferenceStringValue_e.swFileLocationsMaterialDatabases, matDatbases);
                }

                string configName = ActiveConfigurationName();
                // The material is set on the active configuration only, using the database file
                // name, not its full path.
                _partDoc.SetMaterialPropertyName2(configName, name, material);

            }
            catch (Exception ex)
            {
                throw new SWAPIException(System.ExceptionEx.FunctionFailedError, ex);
            }


        }

        //********* Desktop API Methods end *************************
        //***********************************************************

        [Flags]
        public enum ExportSheetMetalOptions
        {
            /// <summary>
            /// Values are powers of two, so they combine with |: ExportFlatPattern | BendLines is 1
            /// + 4 = 5.
            /// </summary>
            ExportFlatPattern = 1,
            IncludeHiddenEdges = 2,
            BendLines = 4,
            Sketches = 8,
            MergeCoplanarFaces = 16,
            LibraryFeatures = 32,
            FormingTools = 64,
            NotUsed8 = 128,
            NotUsed9 = 256,
            NotUsed10 = 512,
            NotUsed11 = 1024,
            BoudingBox = 2048
        }

        /// <summary>
        /// Same box diagonal as getMappingModelSize, computed with Vector3 and passing true where
        /// that method passes false. For (0,0,0) to (3,4,12) it is 13.
        /// </summary>
        public override double GetDiagonalLenghth()
        {
            var currentBox = _partDoc.GetPartBox(true);
            var bBoxMin = new Vector3(currentBox[0], currentBox[1], currentBox[2]);
            var bBoxMax = new Vector3(currentBox[3], currentBox[4], currentBox[5]);
            return (bBoxMin - bBoxMax).Length;
        }

        public override double GetMappingWidth()
        {
            double[] partBox = _partDoc.GetPartBox(true);
            Vector3 pMin = new Vector3(partBox[0], partBox[1], partBox[2]);
            Vector3 pMax = new Vector3(partBox[3], partBox[4], partBox[5]);
            Vector3 v3OverAll = pMin - pMax;

            // Largest absolute extent along one axis; for a box from (0,0,0) to (3,4,12) it gives
            // 12.
            return Math.Max(Math.Max(Math.Abs(v3OverAll.X), Math.Abs(v3OverAll.Y)), Math.Abs(v3OverAll.Z));
        }

        public override HashSet<RenderMaterial> GetActiveDecals()
        {
            var activeDecals = new HashSet<RenderMaterial>();

            var modelViewDecals = _modelDoc.Extension.GetDecals() as object[];

            if (modelViewDecals == null)
                return activeDecals;

            foreach (var mvDecal in modelViewDecals)
            {
                var decal = mvDecal as SolidWorks.Interop.sldworks.Decal;

                if (decal != null)
                {

                    // A decal is kept only if its COM object also supports the RenderMaterial
                    // interface, which supplies the entity count.
                    var abRMat = decal as SolidWorks.Interop.sldworks.RenderMaterial;

                    if (abRMat != null)
                    {
                        var abEntitiesCount = abRMat.GetEntitiesCount();

                        // Decals applied to no entity are left out. Decal wrappers go into the
                        // RenderMaterial set, so Decal is a RenderMaterial.
                        if (abEntitiesCount != 0)
                        {
                            activeDecals.Add(new Decal(decal, this, SWInstance));
                        }
                    }
                }
            }

            return activeDecals;
        }

        /// <summary>
        /// Returns the materials of the active configuration
        /// </summary>
        /// <param name="needsUpToDateMaterials">Not used.</param>
        /// <returns>The render materials that are applied to at least one entity</returns>
        public override HashSet<RenderMaterial> GetActiveRenderMaterials(bool needsUpToDateMaterials = false)
        {
            var modelMaterials = new HashSet<RenderMaterial>();

            // Reads materials of the current display state only.
            var modelRenderMaterials = _modelDoc.Extension.GetRenderMaterials2((int)swDisplayStateOpts_e.swThisDisplayState, null) as object[];

            if (modelRenderMaterials == null)
                return modelMaterials;

            foreach (var mRenderMaterial in modelRenderMaterials)
            {
                var renderMaterial = mRenderMaterial as SolidWorks.Interop.sldworks.RenderMaterial;
                if (renderMaterial != null)
                {
                    var entitiesNumber = renderMaterial.GetEntitiesCount();

                    // Materials that cover no entity are dropped, so the set holds only materials
                    // in use.
                    if (entitiesNumber != 0)
                    {
                        modelMaterials.Add(new RenderMaterial(renderMaterial, this, SWInstance));
                    }
                }
            }

            return modelMaterials;
        }

        /// <summary>
        /// Creates a box that encompasses all visible bodies.
        /// </summary>
        /// <param name="boxType">1 for surrounding bounding box, 2 for minimum volume bounding box.</param>
        /// <param name="includeHiddenBodies">True to include hidden bodies, false otherwise.</param>
        /// <param name="includeSurfaceBodies">True to include surface bodies, false otherwise.</param>
        /// <param name="status">Status of the operation.</param>
        /// <returns>The bounding box feature, or null if it was not created.</returns>
        public Feature InsertGlobalBoundingBox(int boxType, bool includeHiddenBodies, bool includeSurfaceBodies,
            out int status)
        {
            // status is filled by SolidWorks whether or not a feature is created; when none is
            // returned, the method returns null.
            var boundingBox = _modelDoc.FeatureManager.InsertGlobalBoundingBox(boxType, includeHiddenBodies,
                includeSurfaceBodies, out status);
            if (boundingBox == null)
                return null;

            return new Feature(boundingBox, SWInstance);
        }

        public Feature GetGlobalBoundingBox()
        {
            // Returns the first feature from FeatureManager.GetFeatures(true) whose type name is
            // "BoundingBoxProfileFeat", or null if there is none.
            var features = _modelDoc.FeatureManager.GetFeatures(true);
            foreach (var featureObj in features)
            {
                var feature = featureObj as SolidWorks.Interop.sldworks.Feature;
                if (feature != null)
                {
                    var featureTypeName = feature.GetTypeName2();
                    if (featureTypeName == "BoundingBoxProfileFeat")
                    {
                        return new Feature(feature, SWInstance);
                    }

                }
            }

            return null;
        }
    }
}
