/*
 * Exposes a camera feature through the Feature base while keeping the native camera handle for its
 * own members. Most properties read or write straight through to that handle. Enum properties cast
 * to and from the native int, and wrapper-typed properties unwrap on set and build a new wrapper
 * on get. Vector getters copy the first three values of the native vector's data array into a
 * Vector3. The SldWorks instance is kept so Entity results can be built with it.
 */
using SystemEx;

namespace SW_API
{
    public class Camera : Feature
    {
        internal SolidWorks.Interop.sldworks.Camera _camera;
        private SldWorks _swInstance;

        /// <summary>
        /// The same native object goes to the base as a Feature via an as-cast, so if it does not
        /// implement Feature the base receives null while _camera is still set.
        /// </summary>
        internal Camera(SolidWorks.Interop.sldworks.Camera camera, SldWorks swInstance)
            : base(camera as SolidWorks.Interop.sldworks.Feature, swInstance)
        {
            _camera = camera;
            _swInstance = swInstance;
        }

        /// <summary>
        /// Only checks that a native handle was supplied; it does not query the camera itself.
        /// </summary>
        public bool IsValid()
        {
            return _camera != null;
        }

        public double AspectRatio
        {
            get { return _camera.AspectRatio; }
        }

        public bool DepthOfFieldEnabled
        {
            get { return _camera.DepthOfFieldEnabled; }
        }

        public double DepthOfFieldOffset
        {
            get { return _camera.DepthOfFieldOffset; }
        }

        public double FieldOfViewAngle
        {
            get { return _camera.FieldOfViewAngle; }
        }

        public double FieldOfViewDepth
        {
            get { return _camera.FieldOfViewDepth; }
        }

        public double FieldOfViewHeight
        {
            get { return _camera.FieldOfViewHeight; }
        }

        public int ID
        {
            get { return _camera.ID; }
        }

        public bool LockCameraPosition
        {
            set { _camera.LockCameraPosition = value; }
            get { return _camera.LockCameraPosition; }
        }

        public bool Perspective
        {
            get { return _camera.Perspective; }
        }

        public double Pitch
        {
            set { _camera.Pitch = value; }
            get { return _camera.Pitch; }
        }

        public CameraPositionType PositionType
        {
            set { _camera.PositionType = (int)value; }
            get { return (CameraPositionType)_camera.PositionType; }
        }

        public double RotationRollAngle
        {
            set { _camera.RotationRollAngle = value; }
            get { return _camera.RotationRollAngle; }
        }

        public bool RotationRollBySelection
        {
            set { _camera.RotationRollBySelection = value; }
            get { return _camera.RotationRollBySelection; }
        }

        public Entity RotationRollEntity
        {
            set { _camera.RotationRollEntity = value.AsNativeObject(); }
            // The setter unwraps the Entity to its native object; the getter builds a new Entity
            // on every read, with no null check on the native value.
            get { return new Entity(_camera.RotationRollEntity, _swInstance); }
        }

        public bool RotationRollFlipDirection
        {
            set { _camera.RotationRollFlipDirection = value; }
            get { return _camera.RotationRollFlipDirection; }
        }

        public bool TargetPointBySelection
        {
            set { _camera.TargetPointBySelection = value; }
            get { return _camera.TargetPointBySelection; }
        }

        public MathPoint TargetPointPosition
        {
            set { _camera.TargetPointPosition = value._mathPoint; }
            // Writes the wrapped native point; each read wraps the returned native point in a new
            // MathPoint.
            get { return new MathPoint(_camera.TargetPointPosition); }
        }

        public CameraType Type
        {
            set { _camera.Type = (int)value; }
            get { return (CameraType)_camera.Type; }
        }

        public double Yaw
        {
            set { _camera.Yaw = value; }
            get { return _camera.Yaw; }
        }

        public Vector3 GetViewVector()
        {
            // ArrayData is cast to double[] and indices 0, 1 and 2 are read as x, y and z, so the
            // array must hold at least three values.
            double[] data = _camera.GetViewVector().ArrayData as double[];

            return new Vector3(data[0], data[1], data[2]);
        }

        public Vector3 GetUpVector()
        {
            double[] data = _camera.GetUpVector().ArrayData as double[];

            return new Vector3(data[0], data[1], data[2]);
        }

        public Vector3 GetPosition()
        {
            // The position comes back as a native math object as well and is flattened the same
            // way into a Vector3.
            double[] data = _camera.GetPosition().ArrayData as double[];

            return new Vector3(data[0], data[1], data[2]);
        }

        public double GetFocalDistance()
        {
            return _camera.GetFocalDistance();
        }

        public double GetPointOfInterestDistance()
        {
            return _camera.GetPointOfInterestDistance();
        }
    }
}
