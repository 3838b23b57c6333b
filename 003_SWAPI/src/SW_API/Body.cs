/*
 * Wraps a native SolidWorks body together with the SolidWorks instance it came from, so each face,
 * feature or entity it returns is a new wrapper carrying that same instance. Most members forward
 * straight to the native body. The face and feature lists filter or expand the native arrays, and
 * a missing array yields an empty list. Equality is decided by the SolidWorks instance rather than
 * by reference, and the bounding box gives the largest extent used for mapping.
 */
using SolidWorks.Interop.sldworks;
using SystemEx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SW_API
{
    public class Body
    {
        internal Body2 _body;
        SldWorks _swInstance;

        internal Body(Body2 body, SldWorks instance)
        {
            _body = body;
            _swInstance = instance;
        }

        public string Name
        {
            get
            {
                return _body.Name;
            }

            set
            {
                _body.Name = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _body.Visible;
            }
        }

        public int Type
        {
            get
            {
                // The cast selects the native GetType, which returns an int type code, instead of
                // object.GetType.
                return ((IBody2)_body).GetType();
            }
        }

        public object asNativeObject()
        {
            return _body;
        }

        public bool HasMaterial
        {
            get
            {
                return _body.HasMaterialPropertyValues();
            }
        }

        public Face GetFirstFace()
        {
            // Checking the count first means a body with no faces gives null instead of a wrapper
            // around whatever the native call returns.
            if (_body.GetFaceCount() == 0)
                return null;

            return new Face(_body.GetFirstFace(), _swInstance);
        }

        public List<Face> GetFaces()
        {

            return _body.SW_GetFaces().Select(s => new Face(s, _swInstance)).ToList();

        }

        public List<Face> GetFeatureFaces(Feature feature)
        {
            var faces = new List<Face>();
            var faceArray = _body.GetFaces() as object[];
            if (faceArray == null)
                return faces;
            // Walks the native array backwards, so matching faces come out in reverse of the
            // body's face order; entries that are not Face2 are skipped.
            for (int i = faceArray.Length - 1; i >= 0; i--)
            {
                var comFace = faceArray[i] as SolidWorks.Interop.sldworks.Face2;
                if (comFace is object)
                {
                    // A face belongs to the feature when its feature id equals feature.ID; a
                    // feature owning no face on this body gives an empty list.
                    if (comFace.GetFeatureId() == feature.ID)
                        faces.Add(new Face(comFace, _swInstance));
                }
            }
            return faces;
        }

        public string SelectionId
        {
            get
            {
                return _body.GetSelectionId();
            }
        }

        public List<Feature> GetFeatures()
        {
            var features = _body.GetFeatures() as object[];
            if (features == null) return new List<Feature>();
            return features.Select(f => new Feature(f as SolidWorks.Interop.sldworks.Feature, _swInstance)).ToList();
        }

        public List<Feature> GetFeaturesWithFacesRec()
        {

            var list = new List<Feature>();
            var features = _body.GetFeatures() as object[];
            if (features == null)
                return list;
            // A feature with faces is kept as is; a faceless one is replaced by whatever parent
            // features with faces it reports. The list is not de-duplicated, so a parent reached
            // from two faceless features appears twice.
            foreach (var f in features)
            {
                var feature = f as SolidWorks.Interop.sldworks.Feature;
                if (feature is object)
                {
                    var fe = new Feature(feature, _swInstance);
                    if (fe.GetFaceCount() > 0)
                    {
                        list.Add(fe);
                    }
                    else
                    {
                        var list1 = fe.GetParentFeaturesWithFacesRec();
                        list.AddRange(list1);
                    }
                }
            }
            return list;
        }

        public int GetFeatureCount()
        {
            return _body.GetFeatureCount();
        }


        public bool IsSheetMetal
        {
            get
            {
                return _body.IsSheetMetal();
            }
        }

        public double[] BodyBox
        {
            get
            {
                return _body.GetBodyBox() as double[];
            }
        }

        public Entity AsEntity()
        {
            return new Entity(_body, _swInstance);
        }

        public bool Select(bool append, SelectData selectData)
        {
            return _body.Select2(append, selectData._selectData);
        }

        public string GetModelName()
        {
            // Only a body that also exposes the native Entity interface has a model name;
            // otherwise the empty string is returned.
            if (_body is SolidWorks.Interop.sldworks.Entity entity)
            {
                return entity.ModelName;
            }
            return "";

        }


        public override bool Equals(object obj)
        {
            // Two null natives compare equal and one null is unequal; otherwise SolidWorks decides
            // identity through IsSame, so two wrappers around the same body are equal even as
            // different references.
            var b1 = _body;
            var b2 = (obj as Body)?._body;
            if (b1 == null && b2 == null)
                return true;
            else if ((b1 == null) || (b2 == null))
                return false;
            else return _swInstance.IsSame(b1, b2);
        }

        public override int GetHashCode()
        {
            // The hash depends on the body name, so renaming a body through Name changes its hash
            // while it sits in a set or dictionary key.
            return _body?.Name.GetHashCode() ?? base.GetHashCode();
        }

        /// <summary>
        /// Returns the maximum axis difference in body bounding box.
        /// </summary>
        /// <returns>respecting box length</returns>
        public double GetMappingWidth()
        {
            // The box array holds the minimum corner in elements 0 to 2 and the maximum corner in
            // 3 to 5.
            dynamic dBody = _body.GetBodyBox();
            Vector3 minp = new Vector3(dBody[0], dBody[1], dBody[2]);
            Vector3 maxp = new Vector3(dBody[3], dBody[4], dBody[5]);
            // Min minus max gives negative components, so Abs is needed; e.g. a box from (0,0,0)
            // to (2,5,1) gives (-2,-5,-1) and a width of 5.
            Vector3 v = minp - maxp;
            return Math.Max(Math.Max(Math.Abs(v.X), Math.Abs(v.Y)), Math.Abs(v.Z));
        }

        public void Save(System.IO.Stream stream)
        {
            _body.Save(stream);
        }
    }
}
