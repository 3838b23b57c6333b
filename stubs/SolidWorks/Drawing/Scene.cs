// Stand-in for SolidWorks (a CAD system that can't run here): lights, cameras, model views and the scene. Values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>A light source of a document: its id, names and the 19 values of LightSourcePropertyValues
    /// (type, intensity, r, g, b, position xyz, direction xyz, cone angle, 3 falloff, ambient, specular, disabled, spot exponent).</summary>
    public class Light : ILight
    {
        internal int Id;
        internal string Name, UserName;
        internal double[] Values = new double[19];

        internal Light(int id, string name, string userName) { Id = id; Name = name; UserName = userName; }

        public int GetID() => Id;
    }

    class LightFeature : Feature
    {
        readonly Light _light;
        internal LightFeature(ModelDoc2 doc, Light light) : base(doc, light.Name, light.Id == 0 ? "AmbientLight" : "DirectionLight") { _light = light; }
        internal override object Specific => _light;
    }

    public class Camera : Feature
    {
        internal Camera(ModelDoc2 doc, string name) : base(doc, name, "CameraFeature") { }

        public double AspectRatio { get; set; } = 4.0 / 3;
        public bool DepthOfFieldEnabled { get; set; }
        public double DepthOfFieldOffset { get; set; }
        public double FieldOfViewAngle { get; set; } = Math.PI / 6;
        public double FieldOfViewDepth { get; set; } = 1;
        public double FieldOfViewHeight => 2 * FieldOfViewDepth * Math.Tan(FieldOfViewAngle / 2);
        public int ID { get; internal set; }
        public bool LockCameraPosition { get; set; }
        public bool Perspective { get; set; } = true;
        public double Pitch { get; set; }
        public int PositionType { get; set; }
        public double RotationRollAngle { get; set; }
        public bool RotationRollBySelection { get; set; }
        public object RotationRollEntity { get; set; }
        public bool RotationRollFlipDirection { get; set; }
        public bool TargetPointBySelection { get; set; }
        public MathPoint TargetPointPosition { get; set; }
        public int Type { get; set; }
        public double Yaw { get; set; }

        double[] Target => (double[])(TargetPointPosition?.ArrayData ?? new double[3]);

        /// <summary>Direction the camera looks in, from its yaw (about Y) and pitch.</summary>
        double[] View() => new[] { -Math.Cos(Pitch) * Math.Sin(Yaw), -Math.Sin(Pitch), -Math.Cos(Pitch) * Math.Cos(Yaw) };

        public MathVector GetViewVector() => new MathVector(View());
        public MathVector GetUpVector() => new MathVector(new[] { -Math.Sin(Pitch) * Math.Sin(Yaw), Math.Cos(Pitch), -Math.Sin(Pitch) * Math.Cos(Yaw) });

        public MathPoint GetPosition()
        {
            double[] t = Target, v = View();
            return new MathPoint(new[] { t[0] - v[0] * FieldOfViewDepth, t[1] - v[1] * FieldOfViewDepth, t[2] - v[2] * FieldOfViewDepth });
        }

        public double GetFocalDistance() => FieldOfViewDepth + DepthOfFieldOffset;
        public double GetPointOfInterestDistance() => FieldOfViewDepth;
    }

    /// <summary>The window of a document: orientation, zoom and camera are kept.</summary>
    public class ModelView
    {
        static int _windows;
        readonly int _hwnd = ++_windows;
        internal ModelDoc2 Doc;
        internal double RotationX, RotationY, TranslationX, TranslationY, Scale = 1;
        internal string Orientation = "*Isometric";

        internal ModelView(ModelDoc2 doc) { Doc = doc; }

        public bool EnableGraphicsUpdate { get; set; } = true;
        public Camera Camera { get; set; }
        public int FrameWidth { get; set; } = 1024;
        public int FrameHeight { get; set; } = 768;
        public int FrameState { get; set; }
        public int DisplayMode { get; set; }

        /// <summary>
        /// Always null here, since no second window is ever made for a document. In SolidWorks this
        /// gives the document's next model view.
        /// </summary>
        public object GetNext() => null;
        /// <summary>
        /// This is a counter that starts at 1 and goes up for each ModelView made, not a real
        /// window handle as SolidWorks returns.
        /// </summary>
        public int GetViewHWnd() => _hwnd;
        public long GetViewHWndx64() => _hwnd;
        public void GraphicsRedraw(object rect) { }
        public void Activate() => Doc.ActiveModelView = this;
        public void RotateAboutCenter(double x, double y) { RotationX += x; RotationY += y; }
        public void TranslateBy(double x, double y) { TranslationX += x; TranslationY += y; }
        public void ZoomByFactor(double factor) => Scale *= factor;

        public bool SetCameraByName(string name)
        {
            var camera = Doc.Cameras.Find(c => c.Name == name);
            if (camera == null) return false;
            Camera = camera;
            return true;
        }
    }

    public class SWScene
    {
        public bool AccurateEnvLighting { get; set; }
        public double AspectRatio { get; set; } = 4.0 / 3;
        public int BackgroundBottomGradientColor { get; set; }
        public double BackgroundBrightness { get; set; } = 1;
        public string BackgroundEnvImage { get; set; } = "";
        public string BackgroundImage { get; set; } = "";
        public int BackgroundTopGradientColor { get; set; } = 0xFFFFFF;
        public int BackgroundType { get; set; }
        public double EnvironmentRotation { get; set; }
        public double EnvironmentSize { get; set; } = 1;
        public bool FitToSWWindow { get; set; } = true;
        public bool FixedAspectRatio { get; set; }
        public bool FlattenFloor { get; set; }
        public int FloorAlignment { get; set; }
        public bool FloorAutoSize { get; set; } = true;
        public double FloorDepth { get; set; } = 1;
        public bool FloorDirection { get; set; }
        public double FloorOffset { get; set; }
        public bool FloorOffsetDirection { get; set; }
        public bool FloorReflections { get; set; }
        public double FloorRotation { get; set; }
        public AppearanceSetting FloorSelection { get; set; }
        public bool FloorShadows { get; set; }
        public double FloorWidth { get; set; } = 1;
        public double HorizonHeight { get; set; }
        public bool KeepBackground { get; set; }
        public double RenderingBrightness { get; set; } = 1;
        public double SceneReflectivity { get; set; }
        public string P2SFileName { get; set; } = "";

        public bool DeleteFloorAppearance()
        {
            if (FloorSelection == null) return false;
            FloorSelection = null;
            return true;
        }

        /// <summary>The floor lies at FloorOffset along Y, or along -Y when FloorDirection is flipped.</summary>
        public void GetFloorNormal(ref MathPoint point, ref MathVector normal)
        {
            double sign = FloorDirection ? -1 : 1;
            point = new MathPoint(new[] { 0, (FloorOffsetDirection ? -FloorOffset : FloorOffset), 0 });
            normal = new MathVector(new[] { 0, sign, 0 });
        }

        public void GetP2SFileName(ref string fileName) => fileName = P2SFileName;
        public bool Modify() => true;
        /// <summary>
        /// Only sets FloorOffset to zero, with no geometry measured. SolidWorks instead moves the
        /// floor to the model's geometry.
        /// </summary>
        public bool OffsetToGeometry() { FloorOffset = 0; return true; }
    }
}
