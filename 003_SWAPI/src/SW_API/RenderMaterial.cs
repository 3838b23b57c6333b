/*
 * Wraps a native SolidWorks render material together with the root model document it was read
 * from, an optional assembly component and the SolidWorks instance. Most members pass straight
 * through to the native object, and the constructor classifies where the material sits and packs
 * its two native material ids into one 64-bit ID. Equality uses that ID, then matches entities
 * position by position with SldWorks.IsSame. Appearance reads and writes for part-level entities
 * in an assembly briefly switch the component's own document to the component's referenced
 * configuration and display state, do the work there, then switch back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swcommands;


using SystemEx;
using Microsoft.Win32;
using NLog;
using Excel;


namespace SW_API
{
    public class RenderMaterial
    {
        /// <summary>
        /// Queries entities once to classify the material: a non-assembly root gives ML_PART, an
        /// assembly with no component gives ML_ASSEMBLY, a component with no entities gives
        /// ML_UNKNOWN, and otherwise the first entity decides between component and part-component
        /// level. ID is computed last, after _rm is stored, because GetID reads it.
        /// </summary>
        internal RenderMaterial(SolidWorks.Interop.sldworks.RenderMaterial renderMaterial, ModelDocument rootModelDoc, SldWorks swInstance, Component component = null)
        {
            _swInstance = swInstance;
            _rm = renderMaterial;
            RootModelDocument = rootModelDoc;
            Component = component;

            // This local shadows the Entities property and is not stored in it, so later
            // GetEntities calls query the native material again unless the property has been
            // assigned.
            List<Entity> Entities = GetEntitiesPrivate();

            if (rootModelDoc.IsAssembly)
            {
                if (component == null)
                    Level = MaterialLevel.ML_ASSEMBLY;
                else
                {
                    if (Entities.Count == 0)
                    {
                        Level = MaterialLevel.ML_UNKNOWN;
                    }
                    else
                    {
                        if (Entities[0].IsComponent())
                            Level = MaterialLevel.ML_ASSEMBLY_COMPONENT;
                        else
                            Level = MaterialLevel.ML_ASSEMBLY_PART_COMPONENT;
                    }
                }
            }
            else
                Level = MaterialLevel.ML_PART;

            // Only the first entity is checked, so a material whose entities mix levels takes the
            // level of whichever entity comes first.
            if (Entities.Count > 0)
                IsComponentLevelMaterial = Entities[0].IsComponentLevel();

            // ReferencedConfiguration stays null when no component is given.
            if (component != null)
                ReferencedConfiguration = component.ReferencedConfiguration;

            ID = GetID();
        }

        /// <summary>
        /// Compares entity counts, then the entities pair by pair in the order each material
        /// returns them, so the same entities in a different order count as unequal. When both have
        /// zero entities it returns true without comparing components. Otherwise the owning
        /// components must also be the same native object; two null components are passed to IsSame
        /// as they are.
        /// </summary>
        public bool EqualEntities(Object o2)
        {
            var other = o2 as RenderMaterial;
            if (other == null)
                return false;

            // Counts come from the native material, while the lists below come from GetEntities,
            // which may return the assigned Entities property instead.
            if (GetEntitiesCount() != other.GetEntitiesCount())
                return false;

            if (GetEntitiesCount() == 0)
                return true;

            List<Entity> thisEnts = GetEntities();
            List<Entity> otherEnts = other.GetEntities();

            for (int i = 0; i < thisEnts.Count(); i++)
            {
                if (!_swInstance.IsSame(thisEnts[i].AsNativeObject(), otherEnts[i].AsNativeObject()))
                    return false;
            }

            return _swInstance.IsSame(Component?._component, other?.Component?._component);
        }

        /// <summary>
        /// Like EqualEntities, but each entity of the other material is first mapped into this
        /// material's component with GetCorrespondingEntity before comparing. This lets a material
        /// on one component be matched against the same geometry seen through another context. It
        /// returns false whenever this instance has no component, and it never compares the
        /// components themselves.
        /// </summary>
        public bool EqualCorrespondingEntities(Object o2)
        {
            if (Component == null)
                return false;

            var other = o2 as RenderMaterial;
            if (other == null)
                return false;

            if (GetEntitiesCount() != other.GetEntitiesCount())
                return false;

            if (GetEntitiesCount() == 0)
                return true;

            List<Entity> thisEnts = GetEntities();
            List<Entity> otherEnts = other.GetEntities();

            for (int i = 0; i < thisEnts.Count(); i++)
            {
                Entity otherEnt = otherEnts[i];
                // When no corresponding entity is found, the other material's entity is compared
                // directly instead.
                Entity thisEnt = Component.GetCorrespondingEntity(otherEnt);

                if (!_swInstance.IsSame(thisEnts[i].AsNativeObject(), thisEnt?.AsNativeObject() ?? otherEnt.AsNativeObject()))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Two wrappers without native materials are equal, and one with and one without are not.
        /// Otherwise the packed IDs must match before the more costly entity comparison runs.
        /// </summary>
        public override bool Equals(object o2)
        {
            var o1 = _rm;
            var other = o2 as RenderMaterial;
            var o2a = other?._rm;
            if (o1 == null && o2a == null) return true;
            if (o1 == null | o2a == null) return false;
            if (ID != other.ID)
                return false;

            return EqualEntities(other);
        }

        /// <summary>
        /// Hashes only ID, which is consistent with Equals because equal instances with native
        /// materials share an ID. ID has a public setter, so changing it while the instance sits in
        /// a hash-based collection leaves it in the wrong bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
		
		/// <summary>
		/// Builds an appearance from the shader values alone, starting from the root document's
		/// default setting. ColorForm 1 or 4 takes SecondaryColor, 2 or 3 takes PrimaryColor, and
		/// any other value keeps the default colour. It reads _rm.ColorForm directly, so the cached
		/// fallback in the ColorForm property does not apply here.
		/// </summary>
		public AppearanceSetting CreateAppearanceSettingFromShader()
		{
			AppearanceSetting s = RootModelDocument.GetAppearanceSetting();
			
			if (_rm.ColorForm == 1)
				s.Color = _rm.SecondaryColor;
			else if (_rm.ColorForm == 2)
				s.Color = _rm.PrimaryColor;
			else if (_rm.ColorForm == 3)
				s.Color = _rm.PrimaryColor;
			else if (_rm.ColorForm == 4)
				s.Color = _rm.SecondaryColor;

			// These four values are fixed rather than read from the shader: no blurry reflection,
			// double-sided, no edge rounding.
			s.BlurryReflection = false;
			s.Luminous = _rm.Emission;
			s.Reflection = _rm.Reflectivity;
			s.DoubleSided = true;
			s.RoundSharpEdges = 0;
			s.Diffuse = _rm.Diffuse;
			s.Specular = _rm.Specular;
			s.SpecularColor = _rm.SpecularColor;
			// The shader's Roughness is used as the specular spread and Emission as luminosity,
			// since the names differ between the two models.
			s.SpecularSpread = _rm.Roughness;
			s.Transparent = _rm.Transparency;

			return s;
		}

        /// <summary>
        /// Returns a "this display state" setting aimed at the first entity, or null when the
        /// material has no entities or the document gives no setting. Part-level entities in an
        /// assembly must be addressed through the component's own document, so Component must be
        /// set in that case.
        /// </summary>
        public DisplayStateSetting GetThisDisplayStateSettings()
        {
            Entity e = null;
            if (_rm.GetEntitiesCount() > 0)
                e = new Entity(_rm.GetEntities()[0], _swInstance);
            else
                return null;
            ModelDocument eModelDoc = RootModelDocument;
            if (e.IsPartLevel() && RootModelDocument is AssemblyDocument)
                eModelDoc = Component.ModelDocument;
            DisplayStateSetting dss = eModelDoc.GetThisDisplayStateSetting();
            if (dss == null)
                return null;
            dss.SetOneEntity(e);
            dss.Option = (int)swDisplayStateOpts_e.swThisDisplayState;
            // A one-element array whose single name is left null.
            dss.Names = new string[1];
            dss.PartLevel = e.IsPartLevel();

            return dss;
        }

        /// <summary>
        /// Picks the document that owns the first entity by the same rule as
        /// GetThisDisplayStateSettings: the component's document for part-level entities under an
        /// assembly root, else the root. It returns null when there are no entities.
        /// </summary>
        public ModelDocument GetOwnerModelDoc()
        {
            Entity e = null;
            if (_rm.GetEntitiesCount() > 0)
                e = new Entity(_rm.GetEntities()[0], _swInstance);
            else
                return null;
            ModelDocument eModelDoc = RootModelDocument;
            if (e.IsPartLevel() && RootModelDocument is AssemblyDocument)
                eModelDoc = Component.ModelDocument;

            return eModelDoc;
        }

        /// <summary>
        /// Pushes this material into its owner document for every display state it is already
        /// linked to. Both out ids are zeroed first so they are defined when the method returns
        /// false early without calling SolidWorks.
        /// </summary>
        public bool Update(out int materialId1, out int materialId2)
        {
            materialId1 = 0;
            materialId2 = 0;
            var eModelDoc = GetOwnerModelDoc();
            if (eModelDoc == null)
                return false;

            string[] dsnames = GetLinkedDisplayStates().ToArray();

            return eModelDoc._modelDoc.Extension.AddDisplayStateSpecificRenderMaterial(_rm, (int)swDisplayStateOpts_e.swSpecifyDisplayState, dsnames, out materialId1, out materialId2);
        }
		
		/// <summary>
		/// Writes one appearance to the single entity held by dss. For a part-level setting under
		/// an assembly, the write must happen in the component's document while it shows the
		/// configuration and display state the component references. The current configuration name
		/// and first display state name are recorded first, then restored after the write, with
		/// graphics updates off throughout so the switch is not redrawn. Returns false only when
		/// dss holds no entity.
		/// </summary>
		public bool SetThisAppearanceSetting(AppearanceSetting asettings, DisplayStateSetting dss)
        {
            Entity e = dss.GetOneEntity();
			if (e == null)
				return false;

            string ActiveConfigurationName = "";
            string ActiveDisplayStateName = "";
            ModelDocument refDoc = RootModelDocument;
            if (dss.PartLevel && RootModelDocument is AssemblyDocument)
            {
                RootModelDocument.ActiveView.EnableGraphicsUpdate = false;
                ActiveConfigurationName = Component.ModelDocument.GetActiveConfiguration().Name;
                // The restore step reapplies whichever display state name is listed first for the
                // active configuration.
                ActiveDisplayStateName = Component.ModelDocument.GetActiveConfiguration().GetDisplayStateNames()[0];
                refDoc = Component.ModelDocument;

                refDoc.ShowConfiguration(Component.ReferencedConfiguration);
                refDoc.GetActiveConfiguration().ApplyDisplayState(Component.ReferencedDisplayState);
            }

            refDoc.setDisplayStateSpecMaterialPropertyValues(dss, new List<AppearanceSetting>() { asettings });

            if (dss.PartLevel && RootModelDocument is AssemblyDocument)
            {
                refDoc.ShowConfiguration(ActiveConfigurationName);
                refDoc.GetActiveConfiguration().ApplyDisplayState(ActiveDisplayStateName);
                RootModelDocument.ActiveView.EnableGraphicsUpdate = true;
            }
			
			return true;
		}

        /// <summary>
        /// Reads the appearance for the first entity in "this display state", using the same switch
        /// and restore of configuration and display state as SetThisAppearanceSetting. It returns
        /// null when there is no setting or entity, when the read gives anything other than exactly
        /// one result, or when that result's Color is -1. dss is always assigned and may itself be
        /// null.
        /// </summary>
        public AppearanceSetting GetThisAppearanceSetting(out DisplayStateSetting dss)
        {
            dss = GetThisDisplayStateSettings();
            if (dss == null)
                return null;
            Entity e = dss.GetOneEntity();
			if (e == null)
				return null;

            string ActiveConfigurationName = "";
            string ActiveDisplayStateName = "";
            ModelDocument refDoc = RootModelDocument;
            if (dss.PartLevel && RootModelDocument is AssemblyDocument)
            {
                RootModelDocument.ActiveView.EnableGraphicsUpdate = false;
                ActiveConfigurationName = Component.ModelDocument.GetActiveConfiguration().Name;
                ActiveDisplayStateName = Component.ModelDocument.GetActiveConfiguration().GetDisplayStateNames()[0];
                refDoc = Component.ModelDocument;

                refDoc.ShowConfiguration(Component.ReferencedConfiguration);
                refDoc.GetActiveConfiguration().ApplyDisplayState(Component.ReferencedDisplayState);
            }
            // The read must happen before the restore below, while the component's referenced
            // configuration is showing.
            List<AppearanceSetting> ms = refDoc.getDisplayStateSpecMaterialPropertyValues(dss);

            if (dss.PartLevel && RootModelDocument is AssemblyDocument)
            {
                refDoc.ShowConfiguration(ActiveConfigurationName);
                refDoc.GetActiveConfiguration().ApplyDisplayState(ActiveDisplayStateName);
                RootModelDocument.ActiveView.EnableGraphicsUpdate = true;
            }

            if (ms.Count != 1)
                return null;
            AppearanceSetting m = ms[0];

            if (m.Color == -1)
                return null;

            return m;
        }
		
		/// <summary>
		/// Reads the appearance for a given entity, or for the first entity when none is passed.
		/// Passing display state names switches the query from "this display state" to those named
		/// states. With no entities at all, or when the read returns Color -1, it falls back to
		/// CreateAppearanceSettingFromShader instead of returning null. It returns null only when
		/// the read does not give exactly one result, which includes the case where the document
		/// gives no display state setting.
		/// </summary>
		public AppearanceSetting GetAppearanceSetting(Entity entity = null, string[] displayStateNames = null)
		{
            if (entity == null)
            {
                if (_rm.GetEntitiesCount() > 0)
                    entity = new Entity(_rm.GetEntities()[0], _swInstance);
                else
                    return CreateAppearanceSettingFromShader();
            }
			
            string ActiveConfigurationName = "";
            string ActiveDisplayStateName = "";
            ModelDocument refDoc = RootModelDocument;
            if (entity.IsPartLevel() && RootModelDocument is AssemblyDocument)
            {
                RootModelDocument.ActiveView.EnableGraphicsUpdate = false;
                ActiveConfigurationName = Component.ModelDocument.GetActiveConfiguration().Name;
                ActiveDisplayStateName = Component.ModelDocument.GetActiveConfiguration().GetDisplayStateNames()[0];
                refDoc = Component.ModelDocument;

                refDoc.ShowConfiguration(Component.ReferencedConfiguration);
                refDoc.GetActiveConfiguration().ApplyDisplayState(Component.ReferencedDisplayState);
            }
            // Any entities already in the setting are replaced so that only the requested entity
            // is queried.
            DisplayStateSetting dss = refDoc.GetThisDisplayStateSetting();
            if (dss != null)
                dss.Entities = new List<Entity>() { entity };

            if (dss != null && displayStateNames != null)
            {
                dss.Option = (int)swDisplayStateOpts_e.swSpecifyDisplayState;
                dss.Names = displayStateNames;
            }
			
            // A missing display state setting becomes an empty list so the restore below still
            // runs, and the count check then returns null.
            List<AppearanceSetting> ms = dss == null ? new List<AppearanceSetting>() : refDoc.getDisplayStateSpecMaterialPropertyValues(dss);

            if (entity.IsPartLevel() && RootModelDocument is AssemblyDocument)
            {
                refDoc.ShowConfiguration(ActiveConfigurationName);
                refDoc.GetActiveConfiguration().ApplyDisplayState(ActiveDisplayStateName);
                RootModelDocument.ActiveView.EnableGraphicsUpdate = true;
            }

            // Checked only after the configuration and display state are restored, so every path
            // that reached the switch also leaves through the restore.
            if (ms.Count != 1)
                return null;
            AppearanceSetting m = ms[0];


            if (m.Color == -1)
            {
				return CreateAppearanceSettingFromShader();
            }

            return m;
		}

        /// <summary>
        /// Each property from here on reads and writes the native material directly, with no
        /// caching unless stated.
        /// </summary>
        public double Ambient
        {
            get { return _rm.Ambient; }
            set { _rm.Ambient = value; }
        }
        public double AnisotropicBias
        {
            get { return _rm.AnisotropicBias; }
            set { _rm.AnisotropicBias = value; }
        }
        public double AnisotropicCylinderDistance
        {
            get { return _rm.AnisotropicCylinderDistance; }
            set { _rm.AnisotropicCylinderDistance = value; }
        }
        public double AnisotropicFloorHeight
        {
            get { return _rm.AnisotropicFloorHeight; }
            set { _rm.AnisotropicFloorHeight = value; }
        }
        public double Brightness
        {
            get { return _rm.Brightness; }
            set { _rm.Brightness = value; }
        }
        public double BumpAmplitude
        {
            get { return _rm.BumpAmplitude; }
            set { _rm.BumpAmplitude = value; }
        }
        public double BumpBlend
        {
			get { return _rm.BumpBlend; }
            set { _rm.BumpBlend = value; }
        }
        public int BumpDetail
        {
            get { return _rm.BumpDetail; }
            set { _rm.BumpDetail = value; }
        }
        public int BumpMap
        {
            get { return _rm.BumpMap; }
            set { _rm.BumpMap = value; }
        }
        public double BumpRadius
        {
            get { return _rm.BumpRadius; }
            set { _rm.BumpRadius = value; }
        }
        public double BumpRoughHigh
        {
            get { return _rm.BumpRoughHigh; }
            set { _rm.BumpRoughHigh = value; }
        }
        public double BumpRoughLow
        {
            get { return _rm.BumpRoughLow; }
            set { _rm.BumpRoughLow = value; }
        }
        public double BumpScale
        {
            get { return _rm.BumpScale; }
            set { _rm.BumpScale = value; }
        }
        public double BumpSharpness
        {
            get { return _rm.BumpSharpness; }
            set { _rm.BumpSharpness = value; }
        }
        public string BumpTextureFilename
        {
            get { return _rm.BumpTextureFilename; }
            set { _rm.BumpTextureFilename = value; }
        }
        public bool BumpUseMappingScale
        {
            get { return _rm.BumpUseMappingScale; }
            set { _rm.BumpUseMappingScale = value; }
        }
        public bool CausticsCast
        {
            get { return _rm.CausticsCast; }
            set { _rm.CausticsCast = value; }
        }
        public bool CausticsReceive
        {
            get { return _rm.CausticsReceive; }
            set { _rm.CausticsReceive = value; }
        }
        public double DensityOfHoles
        {
            get { return _rm.DensityOfHoles; }
            set { _rm.DensityOfHoles = value; }
        }
        public double Diffuse
        {
            get { return _rm.Diffuse; }
            set { _rm.Diffuse = value; }
        }
        public double Direction1RotationAngle
        {
            get { return _rm.Direction1RotationAngle; }
            set { _rm.Direction1RotationAngle = value; }
        }
        public double Direction2RotationAngle
        {
            get { return _rm.Direction2RotationAngle; }
            set { _rm.Direction2RotationAngle = value; }
        }
        public bool DoubleSided
        {
            get { return _rm.DoubleSided; }
            set { _rm.DoubleSided = value; }
        }
        public double Emission
        {
            get { return _rm.Emission; }
            set { _rm.Emission = value; }
        }
        public string FileName
        {
            get { return _rm.FileName; }
            set { _rm.FileName = value; }
        }
        public bool FitHeight
        {
            get { return _rm.FitHeight; }
            set { _rm.FitHeight = value; }
        }
        public bool FitWidth
        {
            get { return _rm.FitWidth; }
            set { _rm.FitWidth = value; }
        }
        public bool FixedAspectRatio
        {
            get { return _rm.FixedAspectRatio; }
            set { _rm.FixedAspectRatio = value; }
        }
        public bool GlobalIlluminationCast
        {
            get { return _rm.GlobalIlluminationCast; }
            set { _rm.GlobalIlluminationCast = value; }
        }
        public bool GlobalIlluminationReceive
        {
            get { return _rm.GlobalIlluminationReceive; }
            set { _rm.GlobalIlluminationReceive = value; }
        }
        public double Glossy
        {
            get { return _rm.Glossy; }
            set { _rm.Glossy = value; }
        }
        public double Height
        {
            get { return _rm.Height; }
            set { _rm.Height = value; }
        }
        public bool HeightMirror
        {
            get { return _rm.HeightMirror; }
            set { _rm.HeightMirror = value; }
        }
        public bool IgnoreMissingFile
        {
            get { return _rm.IgnoreMissingFile; }
            set { _rm.IgnoreMissingFile = value; }
        }
        public int IlluminationShaderType
        {
            get { return _rm.IlluminationShaderType; }
            set { _rm.IlluminationShaderType = value; }
        }
        public double IndexOfRefraction
        {
            get { return _rm.IndexOfRefraction; }
            set { _rm.IndexOfRefraction = value; }
        }
        public bool LinkToFile
        {
            get { return _rm.LinkToFile; }
            set { _rm.LinkToFile = value; }
        }
        /// <summary>
        /// The enum's declared order gives MT_SURFACE 0 through MT_AUTOMATIC 4, matching the native
        /// integer by position; other integers cast to undeclared enum values without error.
        /// </summary>
        public TextureMappingType MappingType
        {
            get { return (TextureMappingType)_rm.MappingType; }
            set { _rm.MappingType = (int)value; }
        }
        /// <summary>
        /// Read-only; this is a single native value, separate from the packed ID.
        /// </summary>
        public int MaterialID
        {
            get { return _rm.MaterialID; }
        }
        /// <summary>
        /// Falls back to a cached value when the native call throws. The setter caches the value
        /// whether or not the native set succeeds, so a later failing get returns the last value
        /// written through this property, or 0 if none was.
        /// </summary>
        public int ColorForm
        {
            get
            {
                try
                {
                    return _rm.ColorForm;
                }
                catch (System.Exception ex)
                {
                    return _colorForm;
                }
            }
            set
            {
                try
                {
                    _rm.ColorForm = value;
                    _colorForm = value;
                }
                catch (System.Exception ex)
                {
                    _colorForm = value;
                }
            }
        }
        private int _colorForm;
        /// <summary>
        /// Set by the constructor from GetID; assigning it changes both equality and hashing.
        /// </summary>
        public ulong ID { get; set; }
        public double MetallicAmplitude
        {
            get { return _rm.MetallicAmplitude; }
            set { _rm.MetallicAmplitude = value; }
        }
        public int MetallicFlakeMaterial
        {
            get { return _rm.MetallicFlakeMaterial; }
            set { _rm.MetallicFlakeMaterial = value; }
        }
        public double MetallicMix
        {
            get { return _rm.MetallicMix; }
            set { _rm.MetallicMix = value; }
        }
        public double MetallicRoughness
        {
            get { return _rm.MetallicRoughness; }
            set { _rm.MetallicRoughness = value; }
        }
        public double MetallicScale
        {
            get { return _rm.MetallicScale; }
            set { _rm.MetallicScale = value; }
        }
        public double NSamples
        {
            get { return _rm.NSamples; }
            set { _rm.NSamples = value; }
        }
        public int ObjectAreaLight
        {
            get { return _rm.ObjectAreaLight; }
            set { _rm.ObjectAreaLight = value; }
        }
        public double PatternScale
        {
            get { return _rm.PatternScale; }
            set { _rm.PatternScale = value; }
        }
        public int PrimaryColor
        {
            get { return _rm.PrimaryColor; }
            set { _rm.PrimaryColor = value; }
        }
        public int ProjectionReference
        {
            get { return _rm.ProjectionReference; }
            set { _rm.ProjectionReference = value; }
        }
        public double Reflectivity
        {
            get { return _rm.Reflectivity; }
            set { _rm.Reflectivity = value; }
        }
        public double RotationAngle
        {
            get { return _rm.RotationAngle; }
            set { _rm.RotationAngle = value; }
        }
        public double Roughness
        {
            get { return _rm.Roughness; }
            set { _rm.Roughness = value; }
        }
        public double RoundSharpEdges
        {
            get { return _rm.RoundSharpEdges; }
            set { _rm.RoundSharpEdges = value; }
        }
        public int SecondaryColor
        {
            get { return _rm.SecondaryColor; }
            set { _rm.SecondaryColor = value; }
        }
        public double Specular
        {
            get { return _rm.Specular; }
            set { _rm.Specular = value; }
        }
        public int SpecularColor
        {
            get { return _rm.SpecularColor; }
            set { _rm.SpecularColor = value; }
        }
        public int TertiaryColor
        {
            get { return _rm.TertiaryColor; }
            set { _rm.TertiaryColor = value; }
        }
        public string TextureFilename
        {
            get { return _rm.TextureFilename; }
            set { _rm.TextureFilename = value; }
        }
        public string ToonShaderTextureFilename
        {
            get { return _rm.ToonShaderTextureFilename; }
            set { _rm.ToonShaderTextureFilename = value; }
        }
        public double Translucency
        {
            get { return _rm.Translucency; }
            set { _rm.Translucency = value; }
        }
        public double Transparency
        {
            get { return _rm.Transparency; }
            set { _rm.Transparency = value; }
        }
        public int TransparencyMappingShaderType
        {
            get { return _rm.TransparencyMappingShaderType; }
            set { _rm.TransparencyMappingShaderType = value; }
        }
        public double Width
        {
            get { return _rm.Width; }
            set { _rm.Width = value; }
        }
        public bool WidthMirror
        {
            get { return _rm.WidthMirror; }
            set { _rm.WidthMirror = value; }
        }
        public double XPosition
        {
            get { return _rm.XPosition; }
            set { _rm.XPosition = value; }
        }
        public double YPosition
        {
            get { return _rm.YPosition; }
            set { _rm.YPosition = value; }
        }

        /// <summary>
        /// Packs the two native material ids into one key: materialId2 in the high 32 bits and
        /// materialId1 in the low 32 bits. For example ids 5 and 2 give (2 &lt;&lt; 32) | 5 =
        /// 8589934597. Casting materialId1 to uint keeps a negative value from sign-extending over
        /// the high half, so -1 fills only the low 32 bits. UInt64.MaxValue is returned when there
        /// is no native material.
        /// </summary>
        public ulong GetID()
        {
            if (_rm == null)
                return UInt64.MaxValue;

            int materialId1, materialId2;
            _rm.GetMaterialIds(out materialId1, out materialId2);
            return ((ulong)materialId2 << 32) | (uint)materialId1;
        }

        /// <summary>
        /// Overwrites IsComponentLevelMaterial with the level of the entity just added, whatever
        /// the existing entities are, then returns the native add result.
        /// </summary>
        public bool AddEntity(Entity entity)
        {
            IsComponentLevelMaterial = entity.IsComponentLevel();

            return _rm.AddEntity(entity.AsNativeObject());
        }
        public object[] GetEntitiesNative()
        {
            return _rm.GetEntities() as object[];
        }
        /// <summary>
        /// Adds without touching IsComponentLevelMaterial, unlike AddEntity.
        /// </summary>
        public object AddEntityNative(object obj)
        {
            return _rm.AddEntity(obj);
        }

        /// <summary>
        /// Virtual, so a subclass may supply its own entity list.
        /// </summary>
        public virtual List<Entity> GetEntities()
        {
            return GetEntitiesPrivate();
        }

        /// <summary>
        /// Returns the Entities property as-is when it has been assigned. Otherwise it builds a new
        /// list of wrappers on every call, empty when there is no native material or the native
        /// call gives no object array.
        /// </summary>
        private List<Entity> GetEntitiesPrivate()
        {
            if (Entities != null)
                return Entities;

            var entities = new List<Entity>();

            if (_rm == null)
                return entities;

            object[] ents = _rm.GetEntities() as object[];
            if (ents == null)
                return entities;

            foreach (var e in ents)
                entities.Add(new Entity(e, _swInstance));
            return entities;
        }

        public Entity GetFirstEntity()
        {
            List<Entity> ents = GetEntities();
            if (ents.Count == 0)
                return null;
            return ents[0];
        }

        /// <summary>
        /// Always asks the native material, even when the Entities property holds a different list.
        /// </summary>
        public virtual int GetEntitiesCount()
        {
            return _rm.GetEntitiesCount();
        }

        /// <summary>
        /// Finds a native face to stand for the material. A face entity is returned itself, while a
        /// body or feature gives its first face. Any other entity type, an empty material, or a
        /// body or feature with no face gives null.
        /// </summary>
        public object GetFirstEntitySwFace()
        {
            var entity = GetFirstEntity();
            if (entity == null)
                return null;

            if (entity.IsFace())
                return entity.AsNativeObject();

            if (entity.IsBody())
            {
                Face face = entity.AsBody().GetFirstFace();
                if (face != null)
                    return face.AsObject();
            }
            else if (entity.IsFeature())
            {
                Face face = entity.AsFeature().GetFirstFace();
                if (face != null)
                    return face.AsObject();
            }
            return null;
        }

        /// <summary>
        /// Same two ids that GetID packs into ID.
        /// </summary>
        public void GetMaterialIds(out int mId1, out int mId2)
        {
            _rm.GetMaterialIds(out mId1, out mId2);
        }

        public object AsNative()
        {
            return _rm;
        }

        /// <summary>
        /// These accessors use the native Get/Set...2 calls and convert between the out triples and
        /// Vector3.
        /// </summary>
        public Vector3 GetCenterPoint()
        {
            double cX, cY, cZ;
            _rm.GetCenterPoint2(out cX, out cY, out cZ);
            return new Vector3(cX, cY, cZ);
        }
        public Vector3 GetUDirection()
        {
            double uX, uY, uZ;
            _rm.GetUDirection2(out uX, out uY, out uZ);
            return new Vector3(uX, uY, uZ);
        }
        public Vector3 GetVDirection()
        {
            double vX, vY, vZ;
            _rm.GetVDirection2(out vX, out vY, out vZ);
            return new Vector3(vX, vY, vZ);
        }
        public void RemoveAllEntities()
        {
            _rm.RemoveAllEntities();
        }
        public void SetCenterPoint(double cX, double cY, double cZ)
        {
            _rm.SetCenterPoint2(cX, cY, cZ);
        }

        public void SetCenterPoint(Vector3 c)
        {
            _rm.SetCenterPoint2(c.X, c.Y, c.Z);
        }

        public void SetUDirection(double uX, double uY, double uZ)
        {
            _rm.SetUDirection2(uX, uY, uZ);
        }
        public void SetUDirection(Vector3 udir)
        {
            _rm.SetUDirection2(udir.X, udir.Y, udir.Z);
        }
        public void SetVDirection(double vX, double vY, double vZ)
        {
            _rm.SetVDirection2(vX, vY, vZ);
        }
        public void SetVDirection(Vector3 vdir)
        {
            _rm.SetVDirection2(vdir.X, vdir.Y, vdir.Z);
        }

        /// <summary>
        /// Copies the listed shader properties from another material, then its U and V directions
        /// and centre point, and finally appends its entities. Existing entities are not removed
        /// first, so repeated calls add entities again. ColorForm goes through the property, so its
        /// cached fallback applies on both read and write.
        /// </summary>
        public void setPropertiesFrom(RenderMaterial rm)
        {
            Ambient = rm.Ambient;
            AnisotropicBias = rm.AnisotropicBias;
            AnisotropicCylinderDistance = rm.AnisotropicCylinderDistance;
            AnisotropicFloorHeight = rm.AnisotropicFloorHeight;
            Brightness = rm.Brightness;
            BumpAmplitude = rm.BumpAmplitude;
            BumpBlend = rm.BumpBlend;
            BumpDetail = rm.BumpDetail;
            BumpMap = rm.BumpMap;
            BumpRadius = rm.BumpRadius;
            BumpRoughHigh = rm.BumpRoughHigh;
            BumpRoughLow = rm.BumpRoughLow;
            BumpScale = rm.BumpScale;
            BumpSharpness = rm.BumpSharpness;
            BumpTextureFilename = rm.BumpTextureFilename;
            BumpUseMappingScale = rm.BumpUseMappingScale;
            CausticsCast = rm.CausticsCast;
            CausticsReceive = rm.CausticsReceive;
            ColorForm = rm.ColorForm;
            DensityOfHoles = rm.DensityOfHoles;
            Diffuse = rm.Diffuse;
            Direction1RotationAngle = rm.Direction1RotationAngle;
            Direction2RotationAngle = rm.Direction2RotationAngle;
            DoubleSided = rm.DoubleSided;
            Emission = rm.Emission;
            FitHeight = rm.FitHeight;
            FitWidth = rm.FitWidth;
            FixedAspectRatio = rm.FixedAspectRatio;
            GlobalIlluminationCast = rm.GlobalIlluminationCast;
            GlobalIlluminationReceive = rm.GlobalIlluminationReceive;
            Glossy = rm.Glossy;
            Height = rm.Height;
            HeightMirror = rm.HeightMirror;
            IgnoreMissingFile = rm.IgnoreMissingFile;
            IlluminationShaderType = rm.IlluminationShaderType;
            IndexOfRefraction = rm.IndexOfRefraction;
            LinkToFile = rm.LinkToFile;
            MappingType = rm.MappingType;
            MetallicAmplitude = rm.MetallicAmplitude;
            MetallicFlakeMaterial = rm.MetallicFlakeMaterial;
            MetallicMix = rm.MetallicMix;
            MetallicRoughness = rm.MetallicRoughness;
            MetallicScale = rm.MetallicScale;
            NSamples = rm.NSamples;
            ObjectAreaLight = rm.ObjectAreaLight;
            PatternScale = rm.PatternScale;
            PrimaryColor = rm.PrimaryColor;
            ProjectionReference = rm.ProjectionReference;
            Reflectivity = rm.Reflectivity;
            RotationAngle = rm.RotationAngle;
            Roughness = rm.Roughness;
            RoundSharpEdges = rm.RoundSharpEdges;
            SecondaryColor = rm.SecondaryColor;
            Specular = rm.Specular;
            SpecularColor = rm.SpecularColor;
            TertiaryColor = rm.TertiaryColor;
            TextureFilename = rm.TextureFilename;
            ToonShaderTextureFilename = rm.ToonShaderTextureFilename;
            Translucency = rm.Translucency;
            Transparency = rm.Transparency;
            TransparencyMappingShaderType = rm.TransparencyMappingShaderType;
            Width = rm.Width;
            WidthMirror = rm.WidthMirror;
            XPosition = rm.XPosition;
            YPosition = rm.YPosition;

            // Mapping directions and centre are not properties, so they are copied through their
            // getter and setter pairs.
            SetUDirection(rm.GetUDirection());
            SetVDirection(rm.GetVDirection());
            SetCenterPoint(rm.GetCenterPoint());

            setEntitiesFrom(rm);
        }

        /// <summary>
        /// Adds each native entity of the other material to this one; a null native array is
        /// treated as empty. AddEntityNative is used, so IsComponentLevelMaterial is left
        /// unchanged.
        /// </summary>
        public void setEntitiesFrom(RenderMaterial rm)
        {
            object[] ents = rm.GetEntitiesNative() ?? new object[0];
            foreach (var e in ents)
                AddEntityNative(e);
        }

        /// <summary>
        /// Where the material is applied, as decided in the constructor; ML_UNKNOWN marks a
        /// component material that has no entities.
        /// </summary>
        public enum MaterialLevel
        {
            ML_ASSEMBLY,
            ML_ASSEMBLY_COMPONENT,
            ML_ASSEMBLY_PART_COMPONENT,
            ML_PART,
            ML_UNKNOWN
        }

        public MaterialLevel Level { get; private set; }

        /// <summary>
        /// Taken from the first entity at construction and overwritten by each AddEntity call.
        /// </summary>
        public bool IsComponentLevelMaterial { get; private set; }

        /// <summary>
        /// Returns null in this class; being virtual, a subclass can return a decal view of itself.
        /// </summary>
        public virtual Decal AsSwApiDecal()
        {
            return null;
        }

        internal virtual SolidWorks.Interop.sldworks.Decal AsSwDecal()
        {
            return null;
        }

        /// <summary>
        /// When assigned, GetEntities returns this list instead of querying the native material.
        /// </summary>
        internal List<Entity> Entities { get; set; }

        public enum TextureMappingType
        {
            MT_SURFACE,
            MT_PROJECTION,
            MT_SPHERICAL,
            MT_CYLINDRICAL,
            MT_AUTOMATIC
        }

        /// <summary>
        /// Copies the native display state names into a list, giving an empty list when the native
        /// call returns no string array.
        /// </summary>
        public List<string> GetLinkedDisplayStates()
        {
            var sDisplayStateNames = _rm.GetLinkedDisplayStates() as string[] ?? new string[0];
            var names = new List<string>();
            foreach (var s in sDisplayStateNames)
                names.Add(s);
            return names;
        }

        /// <summary>
        /// Copied from the component at construction and not updated afterwards; null when there is
        /// no component.
        /// </summary>
        public string ReferencedConfiguration;

        public Component Component { get; set; }
        public ModelDocument RootModelDocument { get; set; }
        /// <summary>
        /// The wrapped native material that almost every member reads or writes.
        /// </summary>
        internal SolidWorks.Interop.sldworks.RenderMaterial _rm;
        /// <summary>
        /// Used to compare native objects with IsSame and to wrap native entities.
        /// </summary>
        private SldWorks _swInstance;
    }
}
