/*
 * Read-only wrapper over a SolidWorks texture. Each method returns one property of the wrapped
 * object directly, with no caching or conversion.
 */
namespace SW_API
{
    public class Texture
    {
        SolidWorks.Interop.sldworks.Texture _texture;

        internal Texture(SolidWorks.Interop.sldworks.Texture texture)
        {
            _texture = texture;
        }

        /// <summary>
        /// Returns the texture's DecalType property.
        /// </summary>
        public bool IsDecal()
        {
            return _texture.DecalType;
        }
        public double Angle()
        {
            return _texture.Angle;
        }
        public bool BlendColor()
        {
            return _texture.BlendColor;
        }
        /// <summary>
        /// TransX and TransY return the stored translation values as they are.
        /// </summary>
        public double TransX()
        {
            return _texture.TransX;
        }
        public double TransY()
        {
            return _texture.TransY;
        }
        public double UDir()
        {
            return _texture.UDir;
        }
        public double VDir()
        {
            return _texture.VDir;
        }
        public double VScale()
        {
            return _texture.VScale;
        }
        public double ScaleFactor()
        {
            return _texture.ScaleFactor;
        }
        public bool IgnoreColorMaterial()
        {
            return _texture.IgnoreColorMaterial;
        }
        /// <summary>
        /// Returns the texture's MaterialName property.
        /// </summary>
        public string FileName()
        {
            return _texture.MaterialName;
        }

    }
}
