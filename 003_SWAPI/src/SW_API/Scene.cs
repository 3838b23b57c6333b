using System;
using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;
using System.Runtime.InteropServices;

namespace SW_API
{
    /// <summary>
    /// A unique appearance settings object used for each entity appearance.
    ///</summary>
    public class AppearanceSetting
    {
        /// <summary>
        /// Every property below reads and writes this object directly, with no caching and no range
        /// checks, so the documented 0.0-1.0 ranges are not enforced here.
        /// </summary>
        internal SolidWorks.Interop.sldworks.AppearanceSetting _asettings;

        internal AppearanceSetting(SolidWorks.Interop.sldworks.AppearanceSetting asettings)
        {
            _asettings = asettings;
        }

        /// <summary>
        /// The RGB color of the appearance. Red in the red-byte, green in the green-byte, blue in the blue-byte. Each
        /// color takes a full word (4 bytes)
        /// </summary>
        public int Color
        {
            get { return _asettings.Color; }
            set { _asettings.Color = value; }
        }


        /// <summary>
        /// Determines if this appearance has a blurry reflection
        /// </summary>
        /// <value>returns true if blurry false otherwise</value>
        public bool BlurryReflection
        {
            get { return _asettings.BlurryReflection; }
            set { _asettings.BlurryReflection = value; }
        }

        /// <summary>
        /// The diffusion on the appearance
        /// </summary>
        /// <remarks>range 0.0-1.0</remarks>
        public double Diffuse
        {
            get { return _asettings.Diffuse; }
            set { _asettings.Diffuse = value; }
        }

        /// <summary>
        /// Is this appearance double sided? 
        /// </summary>
        /// <returns>returns true if double sided otherwise false</returns>
        public bool DoubleSided
        {
            get { return _asettings.DoubleSided; }
           set { _asettings.DoubleSided = value; }
        }

        /// <summary>
        /// The luminous of the appearance
        /// </summary>
        /// <remarks>range is 0.0-1.0</remarks>
        public double Luminous
        {
            get { return _asettings.Luminous; }
            set { _asettings.Luminous = value; }
        }

        /// <summary>
        /// The reflection of the appearance
        /// </summary>
        /// <remarks>range 0.0-1.0</remarks>
        public double Reflection
        {
            get { return _asettings.Reflection; }
            set { _asettings.Reflection = value; }
        }

        /// <summary>
        /// The round sharp edges preference of the appearance
        /// </summary>
        /// <remarks>range is 0.0-1.0</remarks>
        public double RoundSharpEdges
        {
            get { return _asettings.RoundSharpEdges; }
            set { _asettings.RoundSharpEdges = value; }
        }

        /// <summary>
        /// Sets the specular value for the appearance
        /// </summary>
        /// <remarks>range 0.0-1.0</remarks>
        public double Specular
        {
            get { return _asettings.Specular; }
            set { _asettings.Specular = value; }
        }

        /// <returns>Returns the desired specular color</returns>
        public int SpecularColor
        {
            get { return _asettings.SpecularColor; }
            set { _asettings.SpecularColor = value; }
        }

        /// <summary>
        /// gets the specular spread
        /// </summary>
        /// <remarks>range is 0.0-1.0</remarks>
        public double SpecularSpread
        {
            get { return _asettings.SpecularSpread; }
            set { _asettings.SpecularSpread = value; }
        }

        /// <summary>
        /// Gets the transparent level of the appearance
        /// </summary>
        /// <remarks>range 0.0-1.0</remarks>
        /// <returns>range is 0.0-1.0</returns>
        public double Transparent
        {
            get { return _asettings.Transparent; }
            set { _asettings.Transparent = value; }
        }

        /// <summary>
        /// Does this instance of certain AppearanceSetting equal another object instance? The comparison is done using this class references so two objects acuiqred with the same method will not equal. For that use the Equals method
        /// </summary>
        /// <remarks>This comparison uses the underlying object reference instead of the regular equals method so AppearanceSetting objects for example will not returns true if the have the same properties. For that used the properties in the objects</remarks>
        /// <param name="o2">The o2.</param>
        /// <returns>true if the objects point to the same underlying object, false otherwise</returns>
        public override bool Equals(object o2)
        {
            // A null or non-AppearanceSetting argument is treated as wrapping null, so it compares
            // equal only when this wrapper's own setting is also null.
            var a = _asettings;
            var aSettings = o2 as AppearanceSetting;
            var b = aSettings == null ? null : aSettings._asettings;
            if (b == null && a == null)
                return true;
            if (a == null || b == null)
                return false;
            // This is a plain reference comparison. This class holds no application instance, so
            // it does not use IsSame as Scene.Equals does.
            return a == b;
        }

        public override int GetHashCode()
        {
            // Equal wrappers share one underlying object and therefore one Color, so this stays
            // consistent with Equals. Setting Color changes the hash, so do not mutate an instance
            // while it is a dictionary or set key.
            return Color.GetHashCode();
        }

        /// <summary>
        /// Sets the properties of this object from the asettings objects properties
        /// </summary>
        /// <param name="asettings">The asettings.</param>
        /// <remarks>Used when you need to copy an AppearanceSetting object that was returned by the API. For example copying the floor apperance Floor appearance an used this result to set the properties on the <see cref="Scene.FloorSelection"/></remarks>
        public void setPropertiesFrom(AppearanceSetting asettings)
        {
            // A null argument throws here, before anything is written. Each assignment goes
            // straight to the underlying object, so an exception part way through leaves the
            // earlier properties already changed.
            Color = asettings.Color;
            BlurryReflection = asettings.BlurryReflection;
            Diffuse = asettings.Diffuse;
            DoubleSided = asettings.DoubleSided;
            Luminous = asettings.Luminous;
            Reflection = asettings.Reflection;
            RoundSharpEdges = asettings.RoundSharpEdges;
            Specular = asettings.Specular;
            SpecularColor = asettings.SpecularColor;
            SpecularSpread = asettings.SpecularSpread;
            Transparent = asettings.Transparent;
        }

    }


    /// <summary>
    /// Wraps an interop scene together with the application instance. The instance is needed for
    /// the IsSame comparison in Equals and for creating the math objects in GetFloorNormal.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// None of the Scene properties validate their values. The ranges in the remarks are not
        /// checked before a value reaches the interop scene.
        /// </summary>
        internal SolidWorks.Interop.sldworks.SWScene _scene;
        SldWorks _swInstance;

        internal Scene(SolidWorks.Interop.sldworks.SWScene scene, SldWorks swInstance)
        {
            _scene = scene;
            _swInstance = swInstance;
        }






        /// <summary>
        /// Determines if accurate environment lighting is used or not
        /// </summary>
        /// <value><c>true</c> if [accurate environment lighting]; otherwise, <c>false</c>.</value>
        /// <remarks>You can either see the HDRI enviroment lighting on the reflective part
        /// or the background</remarks>
        public bool AccurateEnvLighting
        {
            get { return _scene.AccurateEnvLighting; }
            set { _scene.AccurateEnvLighting = value; }
        }

        /// <summary>
        /// Gets the aspect ratio.
        /// </summary>
        /// <value>The aspect ratio.</value>
        public double AspectRatio
        {
            get
            {
                return _scene.AspectRatio;
            }
        }


        /// <summary>
        /// Gets or sets the background bottom gradient color.
        /// </summary>
        /// <value>The background bottom gradient color.</value>
        public int BackgroundBottomGradientColor
        {
            get { return _scene.BackgroundBottomGradientColor; }
            set { _scene.BackgroundBottomGradientColor = value; }
        }


        /// <summary>
        /// Gets or sets the background brightness</summary>
        /// <value>The background brightness in the Range 0.0-1.0</value>
        public double BackgroundBrightness
        {
            get { return _scene.BackgroundBrightness; }
            set { _scene.BackgroundBrightness = value; }
        }


        /// <summary>
        /// Gets or sets the background env image.
        /// </summary>
        /// <value>The background env image.</value>
        public string BackgroundEnvImage
        {
            get { return _scene.BackgroundEnvImage; }
            set { _scene.BackgroundEnvImage = value; }
        }


        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>The background image.</value>
        public string BackgroundImage
        {
            get { return _scene.BackgroundImage; }
            set { _scene.BackgroundImage = value; }
        }


        /// <summary>
        /// Gets or sets the background top gradient color.
        /// </summary>
        /// <value>The background top gradient color.</value>
        public int BackgroundTopGradientColor
        {
            get { return _scene.BackgroundTopGradientColor; }
            set { _scene.BackgroundTopGradientColor = value; }
        }


        /// <summary>
        /// Gets or sets the type of the background.
        /// </summary>
        /// <value>The type of the background.</value>
        public int BackgroundType
        {
            get { return _scene.BackgroundType; }
            set { _scene.BackgroundType = value; }
        }


        /// <summary>
        /// Gets or sets the environment rotation
        /// </summary>
        /// <remarks>in the RanGe 0.0 - 1.0</remarks> 
        public double EnvironmentRotation
        {
            get { return _scene.EnvironmentRotation; }
            set { _scene.EnvironmentRotation = value; }
        }



        /// <summary>
        /// Gets or sets the size of the environment
        /// </summary>
        /// <remarks>in the RanGe 0.0 - 1.0</remarks> 
        public double EnvironmentSize
        {
            get { return _scene.EnvironmentSize; }
            set { _scene.EnvironmentSize = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [fit to sw window].
        /// </summary>
        /// <value><c>true</c> if [fit to sw window]; otherwise, <c>false</c>.</value>
        public bool FitToSWWindow
        {
            get { return _scene.FitToSWWindow; }
            set { _scene.FitToSWWindow = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fixed aspect ratio].
        /// </summary>
        /// <value><c>true</c> if [fixed aspect ratio]; otherwise, <c>false</c>.</value>
        public bool FixedAspectRatio
        {
            get { return _scene.FixedAspectRatio; }
            set { _scene.FixedAspectRatio = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [flatten floor].
        /// </summary>
        /// <value><c>true</c> if [flatten floor]; otherwise, <c>false</c>.</value>
        public bool FlattenFloor
        {
            get { return _scene.FlattenFloor; }
            set { _scene.FlattenFloor = value; }
        }


        /// <summary>
        /// Gets or sets the floor alignment.
        /// </summary>
        /// <value>The floor alignment.</value>
        public int FloorAlignment
        {
            get { return _scene.FloorAlignment; }
            set { _scene.FloorAlignment = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [floor auto size].
        /// </summary>
        /// <value><c>true</c> if [floor auto size]; otherwise, <c>false</c>.</value>
        public bool FloorAutoSize
        {
            get { return _scene.FloorAutoSize; }
            set { _scene.FloorAutoSize = value; }
        }



        /// <summary>
        /// Gets or sets the floor depth. 
        /// </summary>
        /// <value>The floor depth.</value>
        /// <remarks>In vrml units. If not autosized consider autosize set to true</remarks>
        public double FloorDepth
        {
            get { return _scene.FloorDepth; }
            set { _scene.FloorDepth = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [floor direction] up (otherwise down )
        /// </summary>
        /// <value><c>true</c> [floor direction] up (otherwise down ); otherwise, <c>false</c>.</value>
        public bool FloorDirection
        {
            get { return _scene.FloorDirection; }
            set { _scene.FloorDirection = value; }
        }


        /// <summary>
        /// Gets or sets the floor offset.
        /// </summary>
        /// <value>The floor offset.</value>
        public double FloorOffset
        {
            get { return _scene.FloorOffset; }
            set { _scene.FloorOffset = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [floor offset direction].
        /// </summary>
        /// <value><c>true</c> if [floor offset direction]; otherwise, <c>false</c>.</value>
        public bool FloorOffsetDirection
        {
            get { return _scene.FloorOffsetDirection; }
            set { _scene.FloorOffsetDirection = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [floor reflections].
        /// </summary>
        /// <value><c>true</c> if [floor reflections]; otherwise, <c>false</c>.</value>
        public bool FloorReflections
        {
            get { return _scene.FloorReflections; }
            set { _scene.FloorReflections = value; }
        }


        /// <summary>
        /// Gets or sets the floor rotation. counter-clockwise positive
        /// </summary>
        /// <value>The floor rotation.</value>
        public double FloorRotation
        {
            get { return _scene.FloorRotation; }
            set { _scene.FloorRotation = value; }
        }


        /// <summary>
        /// Gets or sets the floor selection
        /// </summary>
        /// <value>The floor selection.</value>
        /// <remarks>Null value indicates no selection
        /// A colors specified assigned explicitly to the entity you can either use the setter to set the returned value from the getter
        ///or use the Color setter to assign a particular color</remarks>
        public AppearanceSetting FloorSelection
        {
            get
            {
                // The interop property is read twice, and a fresh wrapper is built on every get,
                // so two reads never return the same wrapper instance.
                return _scene.FloorSelection != null? new AppearanceSetting(_scene.FloorSelection) : null;

            }
            set
            {
                // Null clears the floor selection; otherwise the wrapper's interop object is
                // handed to the scene. To copy values into an existing setting instead, use
                // setPropertiesFrom.
                if (value == null)
                    _scene.FloorSelection = null;
                else
                    _scene.FloorSelection = value._asettings;

            }
        }


        /// <summary>
        /// Determines whether [has floor shadows].
        /// </summary>
        /// <value><c>true</c> if [has floor shadows]; otherwise, <c>false</c>.</value>
        public bool FloorShadows
        {
            get { return _scene.FloorShadows; }
            set { _scene.FloorShadows = value; }
        }


        /// <summary>
        /// Gets or sets the floor width.
        /// </summary>
        /// <value>The floor width. in VRML units</value>
        /// <remarks>If floor auto-size is one, you don't need to set this and vice versa</remarks>
        public double FloorWidth
        {
            get { return _scene.FloorWidth; }
            set { _scene.FloorWidth = value; }
        }


        /// <summary>
        /// Gets or sets the height of the horizon.
        /// </summary>
        /// <value>The height of the horizon.</value>
        public double HorizonHeight
        {
            get { return _scene.HorizonHeight; }
            set { _scene.HorizonHeight = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [keep background].
        /// </summary>
        /// <value><c>true</c> if [keep background]; otherwise, <c>false</c>.</value>
        public bool KeepBackground
        {
            get { return _scene.KeepBackground; }
            set { _scene.KeepBackground = value; }
        }


        /// <summary>
        /// Gets or sets the rendering brightness
        /// </summary>
        /// <value>The rendering brightness in the range 0.0-1.0</value>
        public double RenderingBrightness
        {
            get { return _scene.RenderingBrightness; }
            set { _scene.RenderingBrightness = value; }
        }


        /// <summary>
        /// Gets or sets the scene reflectivity.
        /// </summary>
        /// <value>The scene reflectivity.</value>
        public double SceneReflectivity
        {
            get { return _scene.SceneReflectivity; }
            set { _scene.SceneReflectivity = value; }
        }



        /// <summary>
        /// Gets scene object
        /// </summary>
        /// <returns>Scene object</returns>
        public object AsNative()
        {

            // Exposes the wrapped interop scene typed as object; callers cast it back to reach
            // members this wrapper does not expose.
            return _scene;

        }


        /// <summary>
        /// Does this instance of certain Scene equal another object instance? The comparison is done on the underlying scene objects.
        /// </summary>
        /// <param name="o2">The o2.</param>
        /// <returns>true if the objects point to the same underlying object, false otherwise</returns>
        public override bool Equals(object o2)
        {
            // A null or non-Scene argument counts as wrapping null, so it equals this instance
            // only when this scene is also null.
            var a = _scene;
            var scene = o2 as Scene;
            var b = scene == null ? null : scene._scene;
            if (b == null && a == null)
                return true;
            if (a == null || b == null)
                return false;
            // Compared through IsSame on the application instance rather than by reference
            // equality.
            return _swInstance.IsSame(a, b);

        }

        public override int GetHashCode()
        {
            // A wrapper around a null scene hashes to 0.
            return _scene?.GetHashCode() ?? 0;
        }


        /// <summary>
        /// Deletes floor appearance
        /// </summary>
        /// <returns>true if successful false if not</returns>
        /// <remarks> see [PartDoc.GetBodyAppearance] and [AssemblyDoc.GetComponentAppearance] / [Body2.MaterialPropertyValues2] for a full evaluation of an appearance</remarks>
        public bool DeleteFloorAppearance()
        {

            return _scene.DeleteFloorAppearance();

        }


        /// <summary>
        /// Get the floor normal
        /// </summary>
        /// <param name="point">output: Point in world coordinate space</param>
        /// <param name="normal">output: Normal vector which indicates floor orientation</param>
        public void GetFloorNormal(out SystemEx.Vector3 point, out SystemEx.Vector3 normal)
        {
            // The zero-valued point and vector are placeholders that give the by-ref call below
            // objects to work with.
            var swPoint  =  _swInstance.MathUtility.CreatePoint(new double[3]) ;
            var swNormal =  _swInstance.MathUtility.CreateVector(new double[3]);
            // The inner fields are passed by ref, so the interop call may replace the objects held
            // by swPoint and swNormal. The conversions below read whatever those fields hold
            // afterwards.
            _scene.GetFloorNormal(ref swPoint._mathPoint, ref swNormal._mathVector);
            point = swPoint.ToVector3();
            normal = swNormal.ToVector3();
        }


        /// <summary>
        /// Gets the string name of the environment map for the scene
        /// </summary>
        /// <returns>The filename of the file used to render the environment</returns>
        public string GetP2SFileName()
        {
            // Initialised because a ref argument must be assigned before the call; if the call
            // writes nothing back, this starting value is returned.
            string filename = "";
            _scene.GetP2SFileName(ref filename);
            return filename;

        }

        /// <summary>
        /// Updates the changes of this scene object to SoldWorks
        /// </summary>
        /// <returns>true if modified false otherwise</returns>
        /// <remarks>Setting of properties only changes the values internally. Use this function to make the changes permanent</remarks>
        public bool Modify()
        {
            return _scene.Modify();

        }


        /// <summary>
        /// Places floor lower corner on the origin (0,0,0)
        /// </summary>
        /// <returns>true if the floor is moved to the origin successfully false otherwise</returns>
        /// <remarks> Returns false if FloorAlignment <c>ISceneDef.FloorAlignment</c> has not been called when floor is auto-size
        ///  </remarks>
        public bool OffsetToGeometry()
        {
            return _scene.OffsetToGeometry();
        }

    }
}
