using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;
using System.Collections.Generic;
using System;
using System.Linq;

namespace SW_API
{
	/// <summary>
	/// SolidWorks Assembly Document.
	/// </summary>
	public partial class AssemblyDocument : ModelDocument
	{

		#region Assembly Doc functions

		/// <summary>
		/// Internal reference kept of the assembly to allow quick access to various functions of SolidWorks
		/// </summary>
		internal SolidWorks.Interop.sldworks.AssemblyDoc _assemblyDoc;

		/// <summary>
		/// Internal constructor
		/// </summary>
		internal AssemblyDocument(SolidWorks.Interop.sldworks.AssemblyDoc assemblyDoc, SldWorks instance) : base(assemblyDoc as SolidWorks.Interop.sldworks.ModelDoc2, instance)
		{
			_assemblyDoc = assemblyDoc;
		}

		/// <summary>
		/// Gets the bounding box for the document, with the option of including or excluding certain elements from the box
		/// dimensions (e.g. reference planes, sketches)
		/// This retrieves the box in SolidWorks Modeling Space coordinates
		/// </summary>
		/// <param name="includeRefPlanes">Include reference planes in the box</param>
		/// <param name="includeSketches">Include free sketches in the box</param>
		/// <returns>Modeling Space Bounding Box of the assembly</returns>
		public double[] GetBox(bool includeRefPlanes = false, bool includeSketches = false)
		{
			// Both options false gives flags 0, the plain box. Each option adds its own bit.
			int flags = 0;

			if (includeRefPlanes)
			{
				flags = flags | (int)swBoundingBoxOptions_e.swBoundingBoxIncludeRefPlanes;
			}
			if (includeSketches)
			{
				flags = flags | (int)swBoundingBoxOptions_e.swBoundingBoxIncludeSketches;
			}

			return _assemblyDoc.GetBox(flags) as double[];
		}

		/// <summary>
		/// Retrieves the feature with the provided name, if it exists
		/// </summary>
		/// <param name="featureName">The feature name</param>
		/// <returns>The feature, or null if it does not exist</returns>
		public override Feature FeatureByName(string featureName)
		{
			try
			{
				SolidWorks.Interop.sldworks.Feature atTargetFeature = _assemblyDoc.FeatureByName(featureName);

				if (atTargetFeature == null)
				{
					return null;
				}

				return atTargetFeature.ToPublic(SWInstance);
			}
			catch (Exception ex)
			{
				// Every failure reaches the caller as an SWAPIException with the original kept as
				// the inner exception.
				throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
			}
		}

		/// <summary>
		/// Inserts multiple declarative components and stores them in the SolidWorks tree
		/// </summary>
		/// <param name="componentNames">List of component names</param>
		/// <param name="filePaths">List of component file paths (matching the names list - read first component to second and so on)</param>
		/// <param name="configurationNames">List of configuration names (match the order of names and paths)
		/// If specified, then the component must already be part of the assembly.</param>
		/// <returns>The list of successfully added components</returns>
		public Component[] AddComponents(string[] componentNames, string[] filePaths, string[] configurationNames, double[] transforms, string[] coordSystemNames)
		{
			try
			{
				object[] verCom;
				using (new DurationMonitor("Inserting omponents:", s => SWLogger.Debug(s)))
				{
					verCom = _assemblyDoc.SW_AddComponents(filePaths,transforms,coordSystemNames);

					if (verCom == null)
					{
						// Null is returned here, not an empty array. The using block still
						// disposes the monitor on this early return.
						return null;
					}
				}

				using (new DurationMonitor("Renaming and configuring components:", s => SWLogger.Debug(s)))
				{
					Component convCom = null;
					string configName = string.Empty;
					Component[] outputComps = new Component[verCom.Length];
					for (int i = 0; i < verCom.Length; i++)
					{
						// Names and configurations are matched by position i. A null array, one
						// shorter than the result, or an empty entry leaves that component's name
						// or configuration unchanged.
						configName = configurationNames?.Length > i ? configurationNames[i] : null;
						convCom = new Component(verCom[i] as SolidWorks.Interop.sldworks.Component2, this);
						if (componentNames?.Length > i && !string.IsNullOrEmpty(componentNames[i]))
						{
							convCom._component.Name2 = componentNames[i];
						}
						if (!string.IsNullOrEmpty(configName))
						{
							convCom.ReferencedConfiguration = configName;
						}
						outputComps[i] = convCom;
					}
					return outputComps;
				}
			}
			catch (Exception ex)
			{
				throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
			}
		}

		/// <summary>
		/// Deletes the components of the assembly.
		/// </summary>
		/// <param name="topLevel">If set to <c>true</c> only top level sub-components/sub-assemblies are deleted, meaning 
		/// all the rest of the structure is kept the same. (default = <c>true</c>)</param>
		public void RemoveAllComponents(bool topLevel = true)
		{
			try
			{
				//select all the components
				SelectData selData = SelectionManager.CreateSelectData();

				var _comps = _assemblyDoc.SW_GetComponents(topLevel);

				// Every component must be selected before the single DeleteSelection call, so one
				// failed selection aborts before anything is deleted.
				foreach (var _comp in _comps)
				{
					var status = _comp.SW_Select(true, selData);
					if (!status)
					{
						throw new SWAPIException($"Cannot select component: {_comp.Name2}");
					}
				}
				//delete selected components
				DeleteSelection(true, false);
			}
			catch (Exception ex)
			{
				// Errors thrown inside the try, including the selection failure above, reach the
				// caller as an SWAPIException with FunctionFailedError, keeping the original as
				// the inner exception.
				throw new SWAPIException(ExceptionEx.FunctionFailedError, ex);
			}
		}

		/// <summary>
		/// Gets the number of components.
		/// </summary>
		/// <param name="topLevelOnly">If set to <c>true</c> top level only.</param>
		/// <returns>The number of components</returns>
		public int GetComponentCount(bool topLevelOnly)
		{
			return _assemblyDoc.GetComponentCount(topLevelOnly);
		}

		/// <summary>
		/// Get a list of all components that are visible.
		/// </summary>
		/// <param name="topLevelOnly">If set as True, returns only the top level components.
		/// Use <code>False</code> to retrieve all levels</param>
		/// <param name="visibleOnly">To include all components use <code>False</code>.
		/// To include only the visible components use <code>True</code></param>
		/// <returns>A list of components</returns>
		public List<Component> GetComponentList(bool topLevelOnly, bool visibleOnly)
		{
			List<Component> _listOfComponents = new List<Component>();
			var _comps = _assemblyDoc.GetComponents(topLevelOnly) as object[];

			if (_comps == null)
			{
				return _listOfComponents;
			}

			foreach (var  _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;

				if (component != null)
				{
					// With visibleOnly, a component is kept only when it is unsuppressed and its
					// Visible value is 1.
					if (visibleOnly == false || (component.IsSuppressed() == false && component.Visible == 1))
					{
						_listOfComponents.Add(new Component(component, this));
					}
				}
			}

			return _listOfComponents;
		}

		/// <summary>
		/// Get all unique components
		/// </summary>
		/// <param name="topLevelOnly">If set to <c>true</c> top level only.</param>
		/// <param name="visibleOnly">If set to <c>true</c> visible only.</param>
		/// <returns>A list of all the unique components in the current assembly</returns>
		public List<Component> GetUniqueComponent(bool topLevelOnly, bool visibleOnly)
		{
			Dictionary<string, Component> _uniqueComponentsMap = new Dictionary<string, Component>();

			var _comps = _assemblyDoc.GetComponents(topLevelOnly) as object[];

			if (_comps == null)
			{
				return _uniqueComponentsMap.Values.ToList();
			}

			foreach(var _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;

				if (component != null)
				{
					if (visibleOnly == false || (component.IsSuppressed() == false && component.Visible == 1))
					{
						Component _curComp = new Component(component, this);
						// Uniqueness is keyed on the file name without extension, and the first
						// component seen wins. Paths a\Bolt.sldprt and b\Bolt.sldasm both map to
						// Bolt, so only one is kept.
						var path = System.IO.Path.GetFileNameWithoutExtension(_curComp.PathName);
						if (_uniqueComponentsMap.ContainsKey(path) == false)
						{
							_uniqueComponentsMap.Add(path, _curComp);
						}
					}
				}
			}

			return _uniqueComponentsMap.Values.ToList();
		}

		/// <summary>
		/// Gets a list of all the components contained in the current assembly using the <code>Component</code> abstraction.
		/// </summary>
		/// <param name="topLevelOnly">If set to <c>true</c> top level only.</param>
		/// <returns>List of components</returns>
		public IEnumerable<Component> GetComponents(bool topLevelOnly)
		{
			var _comps = _assemblyDoc.SW_GetComponents(topLevelOnly);

			// The Select is deferred, so each enumeration of the result builds new Component
			// wrappers.
			return _comps.Select(c => new Component(c, this));
		}

		/// <summary>
		/// Get the root components of the assembly
		/// </summary>
		/// <returns>List of root components</returns>
		public List<Component> GetRootComponents()
		{
			List<Component> _listToOutput = new List<Component>();

			// Get root components
			var _comps = _assemblyDoc.GetComponents(true) as object[];

			if (_comps == null)
			{
				return _listToOutput;
			}

			foreach (var _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;
				if (component != null)
				{
					Component _curComp = new Component(component, this);
					_listToOutput.Add(_curComp);
				}
			}

			return _listToOutput;
		}

		/// <summary>
		/// Get all components (all sub components as well).
		/// </summary>
		/// <returns>List of all components</returns>
		public List<Component> GetAllComponents()
		{
			List<Component> _listToOutput = new List<Component>();

			// Get all components, including sub components in sub assemblies
			var _comps = _assemblyDoc.GetComponents(false) as object[];

			if (_comps == null)
			{
				return _listToOutput;
			}

			foreach (var _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;

				if (component != null)
				{
					Component _curComp = new Component(component, this);
					_listToOutput.Add(_curComp);
				}
			}

			return _listToOutput;
		}
		
		/// <summary>
		/// Get all components that have a part document component reference (doesn't include assemblies)
		/// </summary>
		/// <returns>List of all part document components</returns>
		public List<Component> GetPartComponents()
		{
			List<Component> _listToOutput = new List<Component>();

			// Get all components, including sub components in sub assemblies
			var _comps = _assemblyDoc.GetComponents(false) as object[];

			if (_comps == null)
			{
				return _listToOutput;
			}

			foreach (var _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;

				if (component != null)
				{
					Component _curComp = new Component(component, this);

					// Part Document Check
					if (_curComp.PartDocument != null)
					{
						_listToOutput.Add(_curComp);
					}
				}
			}

			return _listToOutput;
		}
		/// <summary>
		/// Gets the component by name.
		/// </summary>
		/// <returns>The component by name.</returns>
		/// <param name="name">Name.</param>
		/// <param name="topLevelOnly">If set to <c>true</c> top level only.</param>
		public Component GetComponentByName(string name, bool topLevelOnly)
		{
			// Get all components
			var _comps = _assemblyDoc.GetComponents(topLevelOnly);

			// Empty components check
			if (_comps == null)
			{
				return null;
			}

			foreach (var _comp in _comps)
			{
				Component curComp = new Component(_comp, SWInstance);
				// This matches on SelectByIDString, not on Name2, and returns null when nothing
				// matches.
				if (curComp.SelectByIDString == name)
				{
					return curComp;
				}
			}

			return null;
		}

		public Component GetComponentByName(string name)
		{
		   var comp = _assemblyDoc.GetComponentByName(name);

		   if (comp == null)
		   {
			  // Unlike the overload above, a missing name throws here instead of returning null.
			  throw new System.NullReferenceException($"Failed to retrieve component by name {name}!");
		   }

		   return new Component(comp, this);
		}

		/// <summary>
		/// Fix the specified component as is, without any transformations.
		/// </summary>
		/// <param name="component">Component to fix</param>
		public void FixComponent(Component component)
		{
			try
			{
				SelectData selData = SelectionManager.CreateSelectData();
				// Fixing acts on the current selection, so the component is selected first. The
				// same holds for unfixing.
				component.Select(false, selData);

				_assemblyDoc.SW_FixComponent();
			}
			catch (Exception ex)
			{
				throw new SWAPIException("FixComponent failed!", ex);
			}
		}

		/// <summary>
		/// Unfix the specified component.
		/// </summary>
		/// <param name="component">Component to unfix</param>
		public void UnfixComponent(Component component)
		{
			try
			{
				SelectData selData = SelectionManager.CreateSelectData();
				component.Select(false, selData);

				_assemblyDoc.SW_UnfixComponent();
			}
			catch (Exception ex)
			{
				throw new SWAPIException("UnfixComponent failed!", ex);
			}
		}

		/// <summary>
		/// Suppress the passed in component.
		/// </summary>
		/// <param name="component">Component to suppress.</param>
		public void SuppressComponent(Component component)
		{
			component.SetSuppression(ComponentSuppressionState.Suppressed);
		}

		/// <summary>
		/// Emergency function that allows suppression of components from a list of component names.
		/// </summary>
		/// <param name="componentNameList">List of component names to suppress.</param>
		public void SuppressComponents(List<string> componentNameList)
		{
			// The first unknown name throws and stops the loop. Components suppressed before it
			// stay suppressed.
			foreach (string compName in componentNameList)
			{
				// Get the component by name and suppress it
				Component comp = GetComponentByName(compName);
				SuppressComponent(comp);
			}
		}

		/// <summary>
		/// Gets the assembly document as an Entity
		/// </summary>
		/// <returns>The assembly document as an entity</returns>
		public Entity AsEntity()
		{
			return new Entity(_assemblyDoc, SWInstance);
		}

		/// <summary>
		/// Gets the components that are selected by the passed in Feature
		/// </summary>
		/// <param name="feature">Feature.</param>
		public List<Component> GetFeatureScope(Feature feature)
		{
			List<Component> _listToOutput = new List<Component>();

			var _comps =_assemblyDoc.GetFeatureScope(feature._feature) as object[];
 
			if (_comps == null)
			{
				return _listToOutput;
			}

			foreach (var _comp in _comps)
			{
				var component = _comp as SolidWorks.Interop.sldworks.Component2;

				if (component != null)
				{
					_listToOutput.Add(new Component(component, this));
				}
			}

			return _listToOutput;
		}

		public override List<Feature> GetFeatures(bool visibleOnly = true)
		{
			List<Feature> FeaturesList = new List<Feature>();
			// Body features are gathered from components at every level, filtered by visibleOnly.
			List<Component> _components = GetComponentList(false, visibleOnly);

			foreach (Component _curComponent in _components)
			{
				List<Body> _bodies = _curComponent.GetBodies();

				foreach (Body _curBody in _bodies)
				{
					List<Feature> _features = _curBody.GetFeatures();
					FeaturesList.AddRange(_features);
				}
			}

			return FeaturesList;
		}

		public override List<Face> GetFaces(bool visibleOnly = true)
		{
			List<Face> FaceList = new List<Face>();
			List<Component> _components = GetComponentList(false, visibleOnly);

			foreach (Component _curComponent in _components)
			{
				List<Body> _bodies = _curComponent.GetBodies();

				foreach (Body _curBody in _bodies)
				{
					List<Face> _faces = _curBody.GetFaces();
					FaceList.AddRange(_faces);
				}
			}

			return FaceList;
		}

		public override double GetDiagonalLenghth ()
		{
			// max point - min point vectors
			double[] _minMaxArray = _assemblyDoc.GetBox(0) as double[];

			// The box holds the minimum corner in indexes 0 to 2 and the maximum corner in 3 to 5.
			// For min (0,0,0) and max (3,4,0) the difference vector is (3,4,0), and its length is
			// the diagonal.
			var _minPoint = new Vector3(_minMaxArray[0], _minMaxArray[1], _minMaxArray[2]);
			var _maxPoint = new Vector3(_minMaxArray[3], _minMaxArray[4], _minMaxArray[5]);

			return (_maxPoint - _minPoint).Length;
		}

		/// <summary>
		/// Gets all unique render materials from all bodies in all components that are currently active in the assembly
		/// </summary>
		/// <returns>List of render materials used to paint the bodies</returns>
		/// <param name="needsUpToDateMaterials">Supply <code>True</code> to have the values refresh from SOLIDWORKS. The command
		/// used to do so may degrade performance, as it must recompute all the aspects of the assembly.</param>
		public override HashSet<RenderMaterial> GetActiveRenderMaterials (bool needsUpToDateMaterials = false)
		{
			// This starts from the document-level materials and then adds those of each
			// unsuppressed, visible component at every level.
			HashSet<RenderMaterial> _allRenderMaterials = GetRootRenderMaterials();

			List<Component> _components = GetComponentList(false, true);

			foreach (Component _curComponent in _components)
			{
				HashSet<RenderMaterial> _matList = _curComponent.GetRenderMaterials(needsUpToDateMaterials, false);

				_allRenderMaterials.UnionWith(_matList);
			}

			return _allRenderMaterials;
		}

		/// <summary>
		/// Gets all unique decals from all bodies in all components that are currently active in the assembly
		/// </summary>
		/// <returns>List of decals used to paint the bodies</returns>
		public override HashSet<RenderMaterial> GetActiveDecals()
		{
			HashSet<RenderMaterial> _allDecals = GetRootDecals();

			List<Component> _components = GetComponentList(false, true);

			foreach (Component _curComponent in _components)
			{
				_allDecals.UnionWith(_curComponent.GetDecals());
			}

			return _allDecals;
		}

		/// <summary>
		/// Gets the root decals (scope is the top level assembly).
		/// </summary>
		/// <returns>The list of decals</returns>
		public HashSet<RenderMaterial> GetRootDecals()
		{
			HashSet<RenderMaterial> _matList = new HashSet<RenderMaterial>();

			var _matData = _modelDoc.Extension.GetDecals() as object[];

			if (_matData == null)
			{
				return _matList;
			}

			foreach (var _decal in _matData)
			{
				var matData = _decal as SolidWorks.Interop.sldworks.Decal;

				if (matData != null)
				{
					// A decal that is not also a RenderMaterial is skipped.
					var _baseMat = matData as SolidWorks.Interop.sldworks.RenderMaterial;

					if (_baseMat != null)
					{
						// Materials applied to no entity are skipped before their entities are
						// fetched.
						if (_baseMat.GetEntitiesCount() == 0) continue;

						var _affectedEntities = _baseMat.GetEntities();
						foreach (var _entity in _affectedEntities)
						{
							// Passing a dynamic argument makes the Entity constructor overload be
							// chosen at run time from the actual COM object type.
							var entity = new Entity(_entity as dynamic, SWInstance);

							// Assembly-level entries carry no component and component-level
							// entries carry their owner. An entity of any other kind adds nothing,
							// and an entry equal to one already in the set is not added again.
							if (entity.IsAssembly())
							{
								_matList.Add(new Decal(matData, this, SWInstance, null));
							}
							else if (entity.IsComponent())
							{
								var comp = entity.AsComponent();
								_matList.Add(new Decal(matData, this, SWInstance, comp));
							}
						}
					}
				}
			}

			return _matList;
		}

		/// <summary>
		/// Gets the root render materials (applied to the document itself).
		/// </summary>
		/// <returns>The list of render materials.</returns>
		public HashSet<RenderMaterial> GetRootRenderMaterials()
		{
			HashSet<RenderMaterial> _matList = new HashSet<RenderMaterial>();

			var _matData = _modelDoc.Extension.GetRenderMaterials2((int)swDisplayStateOpts_e.swThisDisplayState, null) as object[];

			if (_matData == null)
			{
				return _matList;
			}

			foreach (var _material in _matData)
			{
				var matData = _material as SolidWorks.Interop.sldworks.RenderMaterial;

				if (matData != null)
				{
					if (matData.GetEntitiesCount() == 0) continue;

					var _affectedEntities = matData.GetEntities();

					foreach (var _entity in _affectedEntities)
					{

						var entity = new Entity(_entity as dynamic, SWInstance);

						if (entity.IsAssembly())
						{
							_matList.Add(new RenderMaterial(matData, this, SWInstance, null));
						}
						else if (entity.IsComponent())
						{
							var comp = entity.AsComponent();
							_matList.Add(new RenderMaterial(matData, this, SWInstance, comp));
						}
					}
				}
			}

			return _matList;
		}

		/// <summary>
		/// Finds the owner component of the passed in SOLIDWORKS entity, if such an owner exists.
		/// </summary>
		/// <param name="entity">SldWorks entity possibly owned by one of the assembly components.</param>
		/// <returns>The entity owner component, if it exists; otherwise, returns null</returns>
		public Component GetEntityOwnerComponent(Entity entity)
		{
			Component result = null;
			// Iterate through all of the assembly part components
			List<Component> assemblyComponents = GetPartComponents();
			foreach (Component currentComponent in assemblyComponents)
			{
				if (entity.IsFeature())
				{
					Feature rawFeature = entity.AsFeature();

					// Find all of the current component's features
					List<Feature> componentFeatures = currentComponent.GetFeatures();

					foreach (Feature currentFeature in componentFeatures)
					{
						// Check if the assembly contains a given feature
						if (currentFeature.Equals(rawFeature))
						{
							// Found the feature owner component
							result = currentComponent;
							// This break leaves only the inner loop. The outer loop keeps going,
							// so a later component holding an equal feature replaces result. The
							// same applies to bodies.
							break;
						}
					}
				}
				else if (entity.IsFace())
				{
					// Faces are immediated associated with components, no complex searching is required
					if (currentComponent.Equals(entity.GetComponent()))
					{
						// Found the face owner component!
						result = currentComponent;
						break;
					}
				}
				else if (entity.IsBody())
				{
					Body rawBody = entity.AsBody();

					// Find all of the current component's bodies
					List<Body> componentBodies = currentComponent.GetBodies();

					foreach (Body currentBody in componentBodies)
					{
						// Check if the assembly contains a given body
						if (currentBody.Equals(rawBody))
						{
							// Found the body owner component
							result = currentComponent;
							break;
						}
					}
				}
				else if (entity.IsPart())
				{
					PartDocument rawPart = entity.AsPart();

					// Check if the part references are equal
					if (currentComponent.PartDocument.Equals(rawPart))
					{
						// Found the part owner component
						result = currentComponent;
						break;
					}
				}
			}
			return result;
		}

		#endregion Assembly Doc functions
	}
}
