/*
 * Wraps a SolidWorks light source and caches its properties so lights can be compared and copied.
 * A Light is built internally from a native ILight and the SldWorks instance. SetProperties must
 * then be called with the owning model document; it reads the names and a packed property array
 * into plain properties. Equals first asks SolidWorks whether both wrappers hold the same native
 * light, then compares every cached field. Clone copies all fields onto a new wrapper sharing the
 * same native light. The PV properties are not filled by SetProperties, so they hold only what
 * callers assign.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Ext = SystemEx.Ext;
using static SystemEx.Ext;

namespace SW_API
{
    public class Light : ICloneable
    {
        ILight _light = default;
        SldWorks SWInstance;
        /// <summary>
        /// Read from the native light on every access rather than cached, and used as the key for
        /// every document lookup in SetProperties.
        /// </summary>
        public int ID { get => _light.GetID(); }

        public string SourceName { get; set; }
        public string UserName { get; set; }
        public int FeatureID { get; internal set; }

        public LightType Type { get; set; }
        public double Intensity { get; set; }
        public int Color { get; set; }
        public SystemEx.Vector3 Position { get; set; }
        public SystemEx.Vector3 Direction { get; set; }
        public double ConeAngle { get; set; }
        public double[] Falloff { get; set; }
        public double Ambient { get; set; }
        public double Specular { get; set; }
        public bool Disabled { get; set; }
        public double SpotExponent { get; set; }

        public bool EnabledInPV { get; set; }
        public double PVBrightness { get; set; }
        public bool PVShadowEnabled { get; set; }
        public double PVShadowQuality { get; set; }
        public double PVShadowSoftness { get; set; }
        public double PVSoftEdge { get; set; }
        public double PVSpotLightRadius { get; set; }
        public double PVPointLightRadius { get; set; }

        /// <summary>
        /// Only the native handles are stored here; every cached property keeps its default until
        /// SetProperties runs.
        /// </summary>
        internal Light(ILight light, SldWorks swInstance)
        {
            _light = light;
            SWInstance = swInstance;
        }

        public void SetProperties(ModelDocument modelDoc, int featureId)
        {
            // The returned array is indexed up to 18 below, so it must hold at least 19 entries.
            dynamic val = modelDoc._modelDoc.get_LightSourcePropertyValues(ID);
            SourceName = modelDoc._modelDoc.GetLightSourceName(ID);
            UserName = modelDoc._modelDoc.get_LightSourceUserName(ID);
            FeatureID = featureId;
            Type = (LightType) SystemEx.Unpack.AsInt(val[0]);
            Intensity = val[1];
            // Packs three 0–1 channel fractions into one int, with the first channel in the low
            // byte; each cast truncates. For example 1.0, 0.5, 0.0 gives 255 + (127 << 8) + 0 =
            // 32767.
            Color = (int)(val[2] * 255) + ((int)(val[3] * 255) << 8) + ((int)(val[4] * 255) << 16);
            Position = new SystemEx.Vector3(val[5], val[6], val[7]);
            Direction = new SystemEx.Vector3(val[8], val[9], val[10]);
            ConeAngle = val[11];
            Falloff = new double[] { val[12], val[13], val[14] };
            Ambient = val[15];
            Specular = val[16];
            // Any nonzero value at index 17 counts as disabled.
            Disabled = SystemEx.Unpack.AsInt(val[17]) != 0;
            SpotExponent = val[18];
        }

        public object AsNative() => _light;

        public override bool Equals(object o2)
        {
            var l1 = _light;
            var l2 = o2 is Light l ? l._light : null;
            if (l2 == null && l1 == null) return true;
            if (l1 == null || l2 == null) return false;
            // Wrappers around different native lights are unequal even if every cached value
            // matches; identical native lights can still differ below if one wrapper's cache is
            // stale.
            if (!SWInstance.IsSame(l1, l2)) return false;
            if (ID != ((Light)o2).ID) return false;
            if (SourceName != ((Light)o2).SourceName) return false;
            if (UserName != ((Light)o2).UserName) return false;
            if (FeatureID != ((Light)o2).FeatureID) return false;
            if (Type != ((Light)o2).Type) return false;
            if (Intensity != ((Light)o2).Intensity) return false;
            if (Color != ((Light)o2).Color) return false;
            if (Position != ((Light)o2).Position) return false;
            if (Direction != ((Light)o2).Direction) return false;
            if (ConeAngle != ((Light)o2).ConeAngle) return false;
            // Arrays compare by reference with !=, so the three falloff values are converted to
            // vectors to compare by content.
            if (Falloff.ToVector3() != ((Light)o2).Falloff.ToVector3()) return false;
            if (Ambient != ((Light)o2).Ambient) return false;
            if (Specular != ((Light)o2).Specular) return false;
            if (Disabled != ((Light)o2).Disabled) return false;
            if (SpotExponent != ((Light)o2).SpotExponent) return false;
            if (EnabledInPV != ((Light)o2).EnabledInPV) return false;
            if (PVBrightness != ((Light)o2).PVBrightness) return false;
            if (PVShadowEnabled != ((Light)o2).PVShadowEnabled) return false;
            if (PVShadowQuality != ((Light)o2).PVShadowQuality) return false;
            if (PVShadowSoftness != ((Light)o2).PVShadowSoftness) return false;
            if (PVSoftEdge != ((Light)o2).PVSoftEdge) return false;
            if (PVSpotLightRadius != ((Light)o2).PVSpotLightRadius) return false;
            if (PVPointLightRadius != ((Light)o2).PVPointLightRadius) return false;
            return true;
        }

        /// <summary>
        /// A constant hash keeps GetHashCode consistent with Equals while every compared field
        /// stays mutable, at the cost of putting all lights in one hash bucket.
        /// </summary>
        public override int GetHashCode() => 0;

        public object Clone()
        {
            // The clone shares the native light and SldWorks instance with this one; only the
            // cached values are copied.
            Light newLight = new Light(_light, SWInstance);
            newLight.SourceName = SourceName;
            newLight.UserName = UserName;
            newLight.FeatureID = FeatureID;
            newLight.Type = Type;
            newLight.Intensity = Intensity;
            newLight.Color = Color;
            newLight.Position = Position;
            newLight.Direction = Direction;
            newLight.ConeAngle = ConeAngle;
            // Falloff is the one field copied into a new array, so edits to the clone's falloff
            // don't reach the original. It must already hold three entries, as SetProperties
            // leaves it.
            newLight.Falloff = new double[] { Falloff[0], Falloff[1], Falloff[2] };
            newLight.Ambient = Ambient;
            newLight.Specular = Specular;
            newLight.Disabled = Disabled;
            newLight.SpotExponent = SpotExponent;
            newLight.EnabledInPV = EnabledInPV;
            newLight.PVBrightness = PVBrightness;
            newLight.PVShadowEnabled = PVShadowEnabled;
            newLight.PVShadowQuality = PVShadowQuality;
            newLight.PVShadowSoftness = PVShadowSoftness;
            newLight.PVSoftEdge = PVSoftEdge;
            newLight.PVSpotLightRadius = PVSpotLightRadius;
            newLight.PVPointLightRadius = PVPointLightRadius;
            return newLight;
        }
    }
}
