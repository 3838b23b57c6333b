// Stand-in for SolidWorks (a CAD system that can't run here): appearances (render materials), decals, display-state settings, textures.
using System.Collections.Generic;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>An appearance applied to entities (faces, bodies, features, components) in some display states. Values are kept, nothing is rendered.</summary>
    public class RenderMaterial
    {
        internal List<object> Entities = new List<object>();
        internal List<string> DisplayStates = new List<string>();
        internal int Id1, Id2;
        double _cx, _cy, _cz, _ux = 1, _uy, _uz, _vx, _vy = 1, _vz;

        public double Ambient { get; set; }
        public double AnisotropicBias { get; set; }
        public double AnisotropicCylinderDistance { get; set; }
        public double AnisotropicFloorHeight { get; set; }
        public double Brightness { get; set; }
        public double BumpAmplitude { get; set; }
        public double BumpBlend { get; set; }
        public int BumpDetail { get; set; }
        public int BumpMap { get; set; }
        public double BumpRadius { get; set; }
        public double BumpRoughHigh { get; set; }
        public double BumpRoughLow { get; set; }
        public double BumpScale { get; set; }
        public double BumpSharpness { get; set; }
        public string BumpTextureFilename { get; set; } = "";
        public bool BumpUseMappingScale { get; set; }
        public bool CausticsCast { get; set; }
        public bool CausticsReceive { get; set; }
        public int ColorForm { get; set; }
        public double DensityOfHoles { get; set; }
        public double Diffuse { get; set; }
        public double Direction1RotationAngle { get; set; }
        public double Direction2RotationAngle { get; set; }
        public bool DoubleSided { get; set; }
        public double Emission { get; set; }
        public string FileName { get; set; } = "";
        public bool FitHeight { get; set; }
        public bool FitWidth { get; set; }
        public bool FixedAspectRatio { get; set; }
        public bool GlobalIlluminationCast { get; set; }
        public bool GlobalIlluminationReceive { get; set; }
        public double Glossy { get; set; }
        public double Height { get; set; }
        public bool HeightMirror { get; set; }
        public bool IgnoreMissingFile { get; set; }
        public int IlluminationShaderType { get; set; }
        public double IndexOfRefraction { get; set; }
        public bool LinkToFile { get; set; }
        public int MappingType { get; set; }
        public int MaterialID => Id1;
        public double MetallicAmplitude { get; set; }
        public int MetallicFlakeMaterial { get; set; }
        public double MetallicMix { get; set; }
        public double MetallicRoughness { get; set; }
        public double MetallicScale { get; set; }
        public double NSamples { get; set; }
        public int ObjectAreaLight { get; set; }
        public double PatternScale { get; set; }
        public int PrimaryColor { get; set; }
        public int ProjectionReference { get; set; }
        public double Reflectivity { get; set; }
        public double RotationAngle { get; set; }
        public double Roughness { get; set; }
        public double RoundSharpEdges { get; set; }
        public int SecondaryColor { get; set; }
        public double Specular { get; set; }
        public int SpecularColor { get; set; }
        public int TertiaryColor { get; set; }
        public string TextureFilename { get; set; } = "";
        public string ToonShaderTextureFilename { get; set; } = "";
        public double Translucency { get; set; }
        public double Transparency { get; set; }
        public int TransparencyMappingShaderType { get; set; }
        public double Width { get; set; }
        public bool WidthMirror { get; set; }
        public double XPosition { get; set; }
        public double YPosition { get; set; }

        public bool AddEntity(object entity)
        {
            if (entity == null || Entities.Contains(entity)) return false;
            Entities.Add(entity);
            return true;
        }

        public bool RemoveAllEntities() { Entities.Clear(); return true; }
        public object[] GetEntities() => Entities.Count == 0 ? null : Entities.ToArray();
        public int GetEntitiesCount() => Entities.Count;
        public void GetMaterialIds(out int id1, out int id2) { id1 = Id1; id2 = Id2; }
        public object GetLinkedDisplayStates() => DisplayStates.ToArray();

        public void GetCenterPoint2(out double x, out double y, out double z) { x = _cx; y = _cy; z = _cz; }
        public bool SetCenterPoint2(double x, double y, double z) { _cx = x; _cy = y; _cz = z; return true; }
        public void GetUDirection2(out double x, out double y, out double z) { x = _ux; y = _uy; z = _uz; }
        public bool SetUDirection2(double x, double y, double z) { _ux = x; _uy = y; _uz = z; return true; }
        public void GetVDirection2(out double x, out double y, out double z) { x = _vx; y = _vy; z = _vz; }
        public bool SetVDirection2(double x, double y, double z) { _vx = x; _vy = y; _vz = z; return true; }
    }

    public class Decal : RenderMaterial, IDecal
    {
        internal List<int> ExcludedColors = new List<int>();

        public int DecalID { get; internal set; }
        public bool Hidden { get; set; }
        public int MaskType { get; set; }
        public string MaskFilename { get; set; } = "";
        public bool MaskInvert { get; set; }
        public int GetMaskExcludedColorsCount() => ExcludedColors.Count;
        public int IGetMaskExcludedColors(int count) => count > 0 && ExcludedColors.Count > 0 ? ExcludedColors[0] : 0;
    }

    /// <summary>How a decal lies on one face.</summary>
    public class FaceDecalProperties
    {
        internal FaceDecalProperties(Decal decal, Face2 face) { Decal = decal; Face = face; }

        internal readonly Decal Decal;
        internal readonly Face2 Face;
    }

    /// <summary>Colour and light values of an entity's appearance; Color -1 = none.</summary>
    public class AppearanceSetting
    {
        public int Color { get; set; } = -1;
        public bool BlurryReflection { get; set; }
        public double Diffuse { get; set; }
        public bool DoubleSided { get; set; }
        public double Luminous { get; set; }
        public double Reflection { get; set; }
        public double RoundSharpEdges { get; set; }
        public double Specular { get; set; }
        public int SpecularColor { get; set; }
        public double SpecularSpread { get; set; }
        public double Transparent { get; set; }

        internal AppearanceSetting Copy() => (AppearanceSetting)MemberwiseClone();
    }

    /// <summary>Which entities and display states an appearance query or change applies to.</summary>
    public class DisplayStateSetting
    {
        public object Entities { get; set; }
        public object Names { get; set; }
        public int Option { get; set; }
        public bool PartLevel { get; set; }
        public bool RemoveAppearance { get; set; }
        public int GetEntityCount() => (Entities as object[])?.Length ?? 0;
        public int GetNameCount() => (Names as string[])?.Length ?? 0;
    }

    public class Texture
    {
        public bool DecalType { get; set; }
        public double Angle { get; set; }
        public bool BlendColor { get; set; }
        public double TransX { get; set; }
        public double TransY { get; set; }
        public double UDir { get; set; }
        public double VDir { get; set; }
        public double VScale { get; set; }
        public double ScaleFactor { get; set; } = 1;
        public bool IgnoreColorMaterial { get; set; }
        public string MaterialName { get; set; } = "";
    }
}
