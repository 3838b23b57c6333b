/*
 * Decal wraps a native decal and gives it to RenderMaterial as well, so a decal can be used
 * wherever a render material is. Its overrides return the wrapper itself and the native decal.
 * FaceDecalProperties only holds a native object.
 */
namespace SW_API
{
    /// <summary>
    /// A decal: an image applied like a render material.
    /// </summary>
    public class Decal : RenderMaterial
    {
        internal SolidWorks.Interop.sldworks.Decal _decal;

        /// <summary>
        /// The as cast yields null if the native decal is not a RenderMaterial, and the base then
        /// gets null.
        /// </summary>
        internal Decal(SolidWorks.Interop.sldworks.Decal decal, ModelDocument rootModelDoc, SldWorks swInstance, Component component = null)
            : base(decal as SolidWorks.Interop.sldworks.RenderMaterial, rootModelDoc, swInstance, component)
        {
            _decal = decal;
        }

        public override Decal AsSwApiDecal()
        {
            return this;
        }

        internal override SolidWorks.Interop.sldworks.Decal AsSwDecal()
        {
            return _decal;
        }
    }

    public class FaceDecalProperties
    {
        internal SolidWorks.Interop.sldworks.FaceDecalProperties _properties;

        internal FaceDecalProperties(SolidWorks.Interop.sldworks.FaceDecalProperties properties)
        {
            _properties = properties;
        }
    }
}
