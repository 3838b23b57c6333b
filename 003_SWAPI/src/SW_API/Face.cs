/*
 * Wraps a SolidWorks face object and forwards queries about identity, material, tessellation,
 * textures, decals and geometry to the underlying Face2. Most results come back as COM variants
 * and are turned into typed arrays with as-casts, which give null when the runtime type differs.
 * The held SldWorks instance is passed into each Body, Feature and Entity wrapper this class
 * creates, and Equals uses it, so two wrappers match by the host's IsSame test rather than by
 * reference. FaceIndex chains GetBody, the body's face list and Equals to find where this face
 * sits among faces of the same feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SystemEx;
using SolidWorks.Interop.swconst;


namespace SW_API
{
    public class Face
    {
        /// <summary>
        /// The wrapped host face; Equals reads it from other instances too, so it is internal
        /// rather than private.
        /// </summary>
        internal SolidWorks.Interop.sldworks.Face2 _face;
        /// <summary>
        /// Kept only to build the Body, Feature and Entity wrappers and to run IsSame in Equals.
        /// </summary>
        private SldWorks _swInstance;

        internal Face(SolidWorks.Interop.sldworks.Face2 face, SldWorks swInstance)
        {
            _face = face;
            _swInstance = swInstance;
        }

        public int ID
        {
            get { return _face.GetFaceId(); }
        }
        public string MaterialIdName
        {
            get { return _face.MaterialIdName; }
        }
        public string MaterialUserName
        {
            get { return _face.MaterialUserName; }
        }
        public bool HasMaterial
        {
            get { return  _face.HasMaterialPropertyValues(); }
        }

        public double[] GetMaterialPropertyValues()
        {
            return _face.MaterialPropertyValues;
        }

        public double[] UVBound
        {
            get{return _face.GetUVBounds() as double[]; }
        }

        public float[] GetTessTriStrips(bool convert)
        {
            return _face.GetTessTriStrips(convert) as float[];
        }

        
        public float[] GetTessTriStripNorms()
        {
            return _face.GetTessTriStripNorms() as float[];
        }

        public long[] GetTessTriStripEdges()
        {
            return _face.GetTessTriStripEdges() as long[];
        }

        public int GetTessTriangleCount()
        {
            return _face.GetTessTriangleCount();
        }

        
        public float[] GetTessTriangles(bool convert)
        {
            return _face.GetTessTriangles(!convert) as float[];
        }

        public float[] GetTessNorms()
        {
            return _face.GetTessNorms() as float[];
        }

        public double[] GetTessTextures()
        {
            return _face.GetTessTextures() as double[];
        }

        public Texture GetTexture(string configurationName)
        {
            return new Texture(_face.GetTexture(configurationName));
        }


        public bool IsSurface()
        {
            return _face.GetSurface() != null;
        }

        public int GetTrackingIDsCount(int cookie)
        {
            return _face.GetTrackingIDsCount(cookie);
        }

        /// <summary>
        /// Returns null instead of wrapping when the host gives no Body2, so callers such as
        /// FaceIndex must check for null.
        /// </summary>
        public Body GetBody()
        {
            Body2 body = _face.GetBody() as Body2;
            if (body == null)
                return null;
            return new Body(body, _swInstance);
        }

        public Feature GetFeature()
        {
            SolidWorks.Interop.sldworks.Feature feature = _face.GetFeature() as SolidWorks.Interop.sldworks.Feature;
            if (feature == null)
                return null;
            return new Feature(feature, _swInstance);
        }

        public int FeatureId
        {
            get { return _face.GetFeatureId() ; }
        }

        /// <summary>
        /// Position of this face among the faces of its body that share its feature id, or -1 when
        /// there is no body or no match. For example, if the body lists faces A (feature 5), B
        /// (feature 7) and C (feature 5), C gets index 1.
        /// </summary>
        public int FaceIndex
        {
            get {
                Body body = GetBody();
                if (body == null)
                    return -1;

                List<Face> allFaces = body.GetFaces();
                List<Face> facesInFeature = allFaces.Where(f => f.FeatureId == FeatureId).ToList();
                // IndexOf calls the overridden Equals, so a match is found through IsSame even
                // though GetFaces returns new wrapper objects.
                return facesInFeature.IndexOf(this);
            }
        }

        public Entity AsEntity()
        {
            return new Entity(_face, _swInstance);
        }

        public object AsObject()
        {
            return _face;
        }


        /// <summary>
        /// Two wrappers that both hold a null face count as equal. A non-Face argument is treated
        /// like a null face, so it equals only a wrapper whose face is null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var sw_face = _face;
            var target = obj as Face;
            var sw_other = target != null ? target._face : null;
            
            if (sw_other == null && sw_face == null)
                return true;

            if (sw_face == null || sw_other == null)
                return false;

            return _swInstance.IsSame(sw_face, sw_other);
           
        }
        
        /// <summary>
        /// Faces from the same feature share this hash. That stays consistent with Equals as long
        /// as faces IsSame calls equal have equal feature ids, and Equals still separates the faces
        /// within one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return _face.GetFeatureId().GetHashCode();
        }


        public int GetDecalCount()
        {
            return _face.GetDecalsCount();
        }

        /// <summary>
        /// Gives an empty list, not null, when the host returns nothing. Elements that are not
        /// interop FaceDecalProperties are skipped quietly.
        /// </summary>
        public List<FaceDecalProperties> GetAllDecalProperties()
        {
            List<FaceDecalProperties> faceDecals = new List<FaceDecalProperties>();
            dynamic results = _face.GetAllDecalProperties();
            if (results == null)
                return faceDecals;
            
            // Assigning the dynamic result to IEnumerable makes the runtime check that it is
            // enumerable before the loop starts.
            System.Collections.IEnumerable objects = results;
            foreach (dynamic obj in objects)
            {
                var faceDecal = obj as SolidWorks.Interop.sldworks.FaceDecalProperties;
                if (faceDecal != null)
                    faceDecals.Add(new FaceDecalProperties(faceDecal));

            }
           
            return faceDecals;
        }

        /// <summary>
        /// When the face has no decals, this returns null without calling the host's lookup.
        /// Otherwise the host fills ret through the ref parameter, and ret stays null if the decal
        /// is not on this face.
        /// </summary>
        public FaceDecalProperties GetDecalProperties(Decal decal)
        {
            int count = _face.GetDecalsCount();
            if (count == 0)
                return null;

            SolidWorks.Interop.sldworks.FaceDecalProperties ret = null;
            _face.IGetDecalProperties(decal.AsSwDecal(), ref ret);
            if (ret  != null)
                return new FaceDecalProperties(ret);
            return null;
        }


        // Returns the two corners of the box: [x1, y1, z1, x2, y2, z2]
        public double[] GetBox()
        {
            dynamic box = _face.GetBox();
            // A non-null result is returned as the dynamic value, so the conversion to double[]
            // happens at runtime.
            if (box == null)
                return null;
            return box;
        }

        // http://help.solidworks.com/2016/English/api/sldworksapi/iface2_getbox_example_csharp.htm
        // Returns [abs(x_left-x_right)], [abs(y_top-y_bottom)], [abs(z_front-z_back)])
        public double[] GetDimensions()
        {
            // Each extent is the absolute difference of matching corner coordinates. For example,
            // the box [0,0,0, 2,-3,1] gives v3 = (-2,3,-1) and the result [2,3,1].
            double[] result = new double[3];

            dynamic box = _face.GetBox();

            Vector3 v1 = new Vector3(box[0], box[1], box[2]);
            Vector3 v2 = new Vector3(box[3], box[4], box[5]);

            Vector3 v3 = v1 - v2;
            result[0] = Math.Abs(v3.X);
            result[1] = Math.Abs(v3.Y);
            result[2] = Math.Abs(v3.Z);

            return result;
        }

        // Returns the largest extent of the face's bounding box.
        public double GetMappingWidth()
        {
            // This reads the same six-value box as GetDimensions and keeps the largest axis
            // extent. For the box [0,0,0, 2,-3,1] the result is 3.
            dynamic box1 = _face.GetBox();

            Vector3 v1 = new Vector3(box1[0], box1[1], box1[2]);
            Vector3 v2 = new Vector3(box1[3], box1[4], box1[5]);

            Vector3 v3 = v1 - v2;
            return Math.Max(Math.Max(Math.Abs(v3.X), Math.Abs(v3.Y)), Math.Abs(v3.Z));
        }

        public double[] GetUVBounds()
        {
            // Returns the host array directly, while the UVBound property goes through an as-cast
            // instead.
            return _face.GetUVBounds();
        }

        public double[] ReverseEvaluate(double x, double y, double z)
        {
            return _face.ReverseEvaluate(x, y, z);
        }

        public double GetArea()
        {
            return _face.GetArea();
        }

        public void TestUV()
        {
            Surface surface = _face.GetSurface() as Surface;
            // Reads the surface's parameterization and then its B-spline form. The casts to int[]
            // and double[] throw if the host returns another type, and a null surface makes this
            // line fail.
            SurfaceParameterizationData parameterData = surface.Parameterization2() as SurfaceParameterizationData;

            object ob2 = null;
            ob2 = parameterData.UProperties;
            int[] ibase = (int[])ob2;
            for (int i = 0; i <= ibase.GetUpperBound(0); i++)
            {
            }
            object ob3 = null;
            ob3 = parameterData.VProperties;
            int[] iVbase = (int[])ob3;
            for (int i2 = 0; i2 <= iVbase.GetUpperBound(0); i2++)
            {
            }
            bool isRational;
            // The B-surface data is requested with a tolerance of 0.01, and isRational reports
            // whether the surface is rational.
            BSurfParamData BSurfaceParameters = surface.GetBSurfParams3(false,false,parameterData,0.01, out isRational);
            object Uknots = BSurfaceParameters.UKnots;
            double[] uValues = (double[])Uknots;
            for (int i3 = 0; i3 <= uValues.GetUpperBound(0); i3++)
            {
            }
            object vknots = BSurfaceParameters.VKnots;
            double[] vValues = (double[])vknots;
            for (int i4 = 0; i4 <= vValues.GetUpperBound(0); i4++)
            {
            }
            // pointY is the vector from control point (1,1) to (1,2), and pointY2 is the same for
            // (2,1) to (2,2). Both use one-based indices.
            double[] firstPoint = BSurfaceParameters.GetControlPoints(1, 1) as double[];
            double[] secondPoint = BSurfaceParameters.GetControlPoints(1, 2) as double[];
            double[] pointY = new double[] { secondPoint[0] - firstPoint[0], secondPoint[1] - firstPoint[1], secondPoint[2] - firstPoint[2] };
            double[] firstPointFlip = BSurfaceParameters.GetControlPoints(2, 1) as double[];
            double[] secondPointFlip = BSurfaceParameters.GetControlPoints(2, 2) as double[];
            double[] pointY2 = new double[] { secondPointFlip[0] - firstPointFlip[0], secondPointFlip[1] - firstPointFlip[1], secondPointFlip[2] - firstPointFlip[2] };
            // Walks the control points column by column, with the row index first in the
            // GetControlPoints call.
            for (int i5 = 1; i5 <= BSurfaceParameters.ControlPointColumnCount; i5++)
            {
                for (int i6 = 1; i6 <= BSurfaceParameters.ControlPointRowCount; i6++)
                {
                    double[] point = BSurfaceParameters.GetControlPoints(i6, i5) as double[];
                }
            }
        }
    }
}
