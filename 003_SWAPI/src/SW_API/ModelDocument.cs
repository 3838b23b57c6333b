/*
 * Wraps one SolidWorks ModelDoc2 in an abstract ModelDocument, and FromSldWorksInterop picks the
 * Part, Assembly or Drawing subclass from the native interface the document implements. Most
 * members forward to _modelDoc or its Extension, wrap native results in this library's own types,
 * and turn failures into SWAPIException, null or false. The sketch, feature, selection and
 * configuration managers, the three base planes and the origin are built lazily on first access
 * and cached in fields. Dispose clears the cached managers and Close drops _modelDoc. Many edits
 * work through the document's selection: they select native objects, replacing the current
 * selection, and then run an edit command on whatever is selected. The static helpers near the end
 * open files through the Document class from DocumentManager instead of a live document.
 */
namespace SW_API
{
    using DocumentManager;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;
    using SolidWorks.Interop.swcommands;
    using SolidWorks.Interop.swdocumentmgr;
    using SolidWorks.Interop.swpublished;
    using SystemEx;
    using Excel;

    /// <summary>
    /// Model Document Class ModelDocument本身是个抽象类，模型文件本身是分为Part、Assembly、Drawing三种文件分别对应其子类
    /// </summary>
    public abstract class ModelDocument : SWObject, IDisposable
    {
        /// <summary>
        /// 模型文件对象
        /// </summary>
        internal ModelDoc2 _modelDoc;
        /// <summary>
        /// 草图管理器对象
        /// </summary>
        private SketchManager _sketchManager;
        /// <summary>
        /// 特征管理器对象
        /// </summary>
        private FeatureManager _featureManager;
        /// <summary>
        /// 选择管理器对象
        /// </summary>
        private SelectionManager _selectionManager;
        /// <summary>
        /// 配置管理器
        /// </summary>
        private ConfigurationManager _configurationManager;
        /// <summary>
        /// 这是FeatureTree最上面的Feature
        /// </summary>
        private Feature _featureOrigin;
        /// <summary>
        /// 基准面（Top、Front、Right）
        /// </summary>
        private RefPlane[] _basicPlanes;
        /// <summary>
        /// 模型文件对应的SolidWorks页面
        /// </summary>
        public SldWorks SWInstance { get; set; }

        #region Events

        /// <summary>
        /// Each subclass resolves a feature by name in its own way; the base class has no lookup of
        /// its own.
        /// </summary>
        public abstract Feature FeatureByName(string featurename);

        /// <summary>
        /// Each document event is exposed as an abstract register/unregister pair that the Part,
        /// Assembly and Drawing subclasses implement, so how a handler is attached depends on the
        /// concrete document kind.
        /// </summary>
        public abstract void registerDestroyNotifyEventHandler(Func<int, int> handler);
        public abstract void unregisterDestroyNotifyEventHandler(Func<int, int> handler);

        public abstract void registerUserSelectionPostNotifyEventHandler(Func<int> handler);
        public abstract void unregisterUserSelectionPostNotifyEventHandler(Func<int> handler);

        public abstract void registerViewNewNotify2EventHandler(Func<object, int> handler);
        public abstract void unregisterViewNewNotify2EventHandler(Func<object, int> handler);

        public abstract void registerFileSaveAsNotify2EventHandler(Func<string, int> handler);
        public abstract void unregisterFileSaveAsNotify2EventHandler(Func<string, int> handler);

        public abstract void registerFileSaveNotifyEventHandler(Func<string, int> handler);
        public abstract void unregisterFileSaveNotifyEventHandler(Func<string, int> handler);

        public abstract void registerFileSavePostNotifyEventHandler(Func<int, string, int> handler);
        public abstract void unregisterFileSavePostNotifyEventHandler(Func<int, string, int> handler);

        public abstract void registerLoadFromStorageNotifyEventHandler(Func<int> handler);
        public abstract void unregisterLoadFromStorageNotifyEventHandler(Func<int> handler);

        public abstract void registerLoadFromStorageStoreNotifyEventHandler(Func<int> handler);
        public abstract void unregisterLoadFromStorageStoreNotifyEventHandler(Func<int> handler);

        public abstract void registerSaveToStorageNotifyEventHandler(Func<int> handler);
        public abstract void unregisterSaveToStorageNotifyEventHandler(Func<int> handler);

        public abstract void registerSaveToStorageStoreNotifyEventHandler(Func<int> handler);
        public abstract void unregisterSaveToStorageStoreNotifyEventHandler(Func<int> handler);

        public abstract void registerLightingDialogCreateNotifyEventHandler(Func<object, int> handler);
        public abstract void unregisterLightingDialogCreateNotifyEventHandler(Func<object, int> handler);

        #endregion

        /// <summary>
        /// Compares two wrapped entities by persistent reference rather than by wrapper identity.
        /// Each entity is turned into a persist reference through GetPersistReference3, and the two
        /// references go to IsSamePersistentID, so two different wrappers around the same face or
        /// edge still match. Only the swObjectSame result counts as equal; any other equality code
        /// gives false.
        /// </summary>
        public bool IsSamePersistentID(Entity e1, Entity e2)
        {
            var v11 = _modelDoc.Extension.GetPersistReference3(e1.AsNativeObject());
            var v12 = _modelDoc.Extension.GetPersistReference3(e2.AsNativeObject());
            int result = _modelDoc.Extension.IsSamePersistentID(v11, v12);
            return (result == (int)swObjectEquality_e.swObjectSame);
        }

        /// <summary>
        /// Same comparison for raw interop objects that are not wrapped in Entity; the objects go
        /// straight to GetPersistReference3.
        /// </summary>
        public bool IsSamePersistentID(object swObject11, object swObject2)
        {
            var v11 = _modelDoc.Extension.GetPersistReference3(swObject11);
            var v12 = _modelDoc.Extension.GetPersistReference3(swObject2);
            int result = _modelDoc.Extension.IsSamePersistentID(v11, v12);
            return (result == (int)swObjectEquality_e.swObjectSame);
        }

        /// <summary>
        /// 重写object.Equals方法
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two wrappers whose native documents have both been released by Close count as equal.
            if (_modelDoc == null && obj is ModelDocument && (obj as ModelDocument)._modelDoc == null)
            {
                return true;
            }
            // From here on, a closed wrapper never equals an open one. Any obj that is not a
            // ModelDocument also gives false, because the null-conditional access yields null for
            // it.
            if (_modelDoc == null || (obj as ModelDocument)?._modelDoc == null)
            {
                return false;
            }
            // Both sides are live, so SolidWorks decides identity through IsSame on the two native
            // documents, not through the .NET wrapper references.
            return SWInstance.IsSame(_modelDoc, (obj as ModelDocument)?._modelDoc);
        }

        public override int GetHashCode()
        {
            // The hash comes from the native object held in _modelDoc. It is 0 once Close has set
            // that field to null, so two closed wrappers, which Equals treats as equal, also hash
            // alike.
            return _modelDoc?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// ModelDocument的抽象构造函数
        /// </summary>
        internal ModelDocument(ModelDoc2 modeldoc, SldWorks instance)
        {
            // Only the native document and the session are stored. The managers, base planes and
            // origin stay null, and each is built on first use by its property.
            this._modelDoc = modeldoc;
            this.SWInstance = instance;
            _featureOrigin = null;
            _basicPlanes = null;
        }

        /// <summary>
        /// ModelDocumnet 静态构造函数，相当于解析器。特别注意：Part Document是ModelDocument抽象类的子类,而且它直接调用了ModelDoc2接口的子类PartDoc
        /// </summary>
        internal static ModelDocument FromSldWorksInterop(ModelDoc2 modelDoc, SldWorks instance)
        {
            // The concrete wrapper follows the native interface the COM object implements. GetNext
            // also goes through this factory, so any document type other than part, assembly or
            // drawing ends in the NotSupportedException below.
            if (modelDoc is PartDoc)
            {
                return new PartDocument(modelDoc as PartDoc, instance);
            }
            else if (modelDoc is AssemblyDoc)
            {
                return new AssemblyDocument(modelDoc as AssemblyDoc, instance);
            }
            else if (modelDoc is DrawingDoc)
            {
                return new DrawingDocument(modelDoc as DrawingDoc, instance);
            }
            else
            {
                throw new NotSupportedException("Unknow model document type(should not happen)!");
            }
        }

        /// <summary>
        /// 释放权
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The path is read first because PathName queries _modelDoc and CloseDoc needs it
                // after the managers are dropped. Clearing the manager fields means a later access
                // to any manager property builds a fresh wrapper.
                string path = PathName;
                _sketchManager = null;
                _featureManager = null;
                _selectionManager = null;
                _configurationManager = null;
                // With no session attached the document stays open; otherwise SolidWorks closes it
                // by full path. Any failure, including one from reading the path, is rethrown as
                // SWAPIException with the original as inner exception.
                SWInstance?.CloseDoc(path);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 将ModelDocument实体解析为Entity实体
        /// </summary>
        /// <returns>被解析为Entity实体</returns>
        public Entity AsEntity()
        {
            // The Entity wraps the native document itself, not one of its faces or bodies, and is
            // bound to the same session.
            return new Entity(_modelDoc, SWInstance);
        }

        public MathUtility MathUtility
        {
            get { return SWInstance?.MathUtility ?? null; }
        }

        public ModelView ActiveView
        {
            // Each access builds a fresh ModelView wrapper bound to this document; it is null when
            // SolidWorks reports no active view.
            get { return (_modelDoc.ActiveView != null) ? new ModelView(_modelDoc.ActiveView, this) : null; }
        }

        public bool HasMaterial => _modelDoc.Extension.HasMaterialPropertyValues();

        public double[] MaterialPropertyValues => _modelDoc.MaterialPropertyValues;

        public void UpdateRenderMaterialsInSceneGraph()
        {
            _modelDoc.Extension.UpdateRenderMaterialsInSceneGraph(true);
        }

        public void Refresh3DViews()
        {
            _modelDoc.Extension.Refresh3DViews();
        }

        public bool ForceRebuildAll()
        {
            return _modelDoc.Extension.ForceRebuildAll();
        }

        #region Materials and Decal

        /// <summary>
        /// Each subclass gathers its own render materials. GetEntityToMaterialMap calls this with
        /// the default false for needsUpToDateMaterials.
        /// </summary>
        public abstract HashSet<RenderMaterial> GetActiveRenderMaterials(bool needsUpToDateMaterials = false);
        public abstract HashSet<RenderMaterial> GetActiveDecals();


        /// <summary>
        /// The base class returns 0 for this and for GetMappingWidth; callers get another value
        /// only from a subclass that overrides them.
        /// </summary>
        public virtual double GetDiagonalLenghth()
        {
            return 0;
        }

        public virtual double GetMappingWidth()
        {
            return 0;
        }

        /// <summary>
        /// 获取实体到材料的Mapping
        /// </summary>
        /// <returns>实体到材料的Mapping表单</returns>
        public Dictionary<Entity, RenderMaterial> GetEntityToMaterialMap()
        {
            // Builds an inverse index by walking every active render material and each entity it
            // is applied to. When an entity sits under more than one material, the first material
            // met while enumerating the HashSet keeps it and later ones are ignored, so the winner
            // follows the set's enumeration order. Keys are matched through the Equals and
            // GetHashCode that Entity provides.
            Dictionary<Entity, RenderMaterial> entityToMaterialMap = new Dictionary<Entity, RenderMaterial>();
            HashSet<RenderMaterial> renderMaterialSet = GetActiveRenderMaterials();
            foreach(RenderMaterial renderMaterial in renderMaterialSet)
            {
                List<Entity> entities = renderMaterial.GetEntities();
                foreach(Entity e in entities)
                {
                    if(!entityToMaterialMap.TryGetValue(e, out RenderMaterial temp))
                    {
                        entityToMaterialMap.Add(e, renderMaterial);
                    }
                }
            }
            return entityToMaterialMap;
        }

        public string GetEntityName(Entity entity)
        {
            return _modelDoc.GetEntityName(entity.AsNativeEntity());
        }

        /// <summary>
        /// 获取活跃材料的列表
        /// </summary>
        public List<Decal> GetDecals()
        {
            List<Decal> decalList = new List<Decal>();
            // GetDecals returns an untyped variant. Anything that is not an object array,
            // including null when there are no decals, yields an empty list.
            object[] decals = _modelDoc.Extension.GetDecals() as object[];
            if(decals == null)
            {
                return decalList;
            }
            foreach(object obj in decals)
            {
                // Only native decals that also expose the RenderMaterial interface are considered,
                // because the entity count used as the filter comes from that interface.
                if(obj is SolidWorks.Interop.sldworks.Decal decal)
                {
                    if(decal is SolidWorks.Interop.sldworks.RenderMaterial renderMaterual)
                    {
                        int assignedCount = renderMaterual.GetEntitiesCount();
                        // Decals that exist in the document but are assigned to no entity are
                        // skipped, so the list holds only decals that are applied somewhere.
                        if(assignedCount > 0)
                        {
                            decalList.Add(new Decal(decal, this, SWInstance));
                        }
                    }
                }
            }
            return decalList;
        }


        public bool DeleteDisplayStateSpecificRenderMaterial(RenderMaterial rm)
        {
            // The wrapper supplies the material's two ids, and that id pair selects which
            // display-state-specific material entry SolidWorks deletes.
            rm.GetMaterialIds(out int mId, out int mId2);
            
            return _modelDoc.Extension.DeleteDisplayStateSpecificRenderMaterial(mId, mId2);
        }

        /// <summary>
        /// 更新渲染材料设置
        /// </summary>
        public bool UpdateDisplayStateSpecificRenderMaterial(RenderMaterial rm)
        {
            // Re-adds the native material for exactly the display states the wrapper reports as
            // linked. swSpecifyDisplayState makes SolidWorks use the names in the array, and the
            // new ids it returns are discarded.
            string[] displayStateNames = rm.GetLinkedDisplayStates().ToArray();
            
            return _modelDoc.Extension.AddDisplayStateSpecificRenderMaterial(rm._rm, (int)swDisplayStateOpts_e.swSpecifyDisplayState, displayStateNames, out int mId, out int mId2);
        }

        /// <summary>
        /// 添加展示状态相关渲染材质
        /// </summary>
        /// <param name="rm">渲染材料的封装类</param>
        /// <param name="displayStateNames">展示状态名字的数组</param>
        public bool AddDisplayStateSpecificRenderMaterial(RenderMaterial rm, string[] displayStateNames)
        {
            // Same call with caller-supplied display state names; failure comes back as false
            // instead of an exception.
            return _modelDoc.Extension.AddDisplayStateSpecificRenderMaterial(rm._rm, (int)swDisplayStateOpts_e.swSpecifyDisplayState, displayStateNames, out int mId, out int mId2);
        }

        public void AddRenderMaterialToDisplayState(RenderMaterial rm, string displayStateName)
        {
            // A null name switches to swThisDisplayState, which targets the current display state;
            // any other name is targeted through swSpecifyDisplayState. Unlike
            // AddDisplayStateSpecificRenderMaterial, a failure here throws instead of returning
            // false.
            bool success = _modelDoc.Extension.AddDisplayStateSpecificRenderMaterial(rm._rm, displayStateName==null ? (int)swDisplayStateOpts_e.swThisDisplayState : (int)swDisplayStateOpts_e.swSpecifyDisplayState, new string[] { displayStateName }, out int mId, out int mId2);
            
            if (!success)
            {
                throw new SWAPIException($"Failed to add render material {rm.FileName} to display state {displayStateName}!");
            }
        }

        public List<AppearanceSetting> getDisplayStateSpecMaterialPropertyValues(DisplayStateSetting dss)
        {
            List<AppearanceSetting> appearanceSettings = new List<AppearanceSetting>();
            // A null result from SolidWorks means no appearance settings for this display state
            // and becomes an empty list; otherwise each native setting is wrapped in order.
            var settings = _modelDoc.Extension.get_DisplayStateSpecMaterialPropertyValues(dss._dss);
            if (settings == null)
            {
                return appearanceSettings;
            }
            foreach (var setting in settings)
            {
                appearanceSettings.Add(new AppearanceSetting(setting));
            }
            return appearanceSettings;
        }

        public void setDisplayStateSpecMaterialPropertyValues(DisplayStateSetting dss, List<AppearanceSetting> asettings)
        {
            // Unwraps each AppearanceSetting into a native array of the same length and order
            // before passing it to the display-state setter; an empty list sends an empty array.
            SolidWorks.Interop.sldworks.AppearanceSetting[] appearanceSettings = new SolidWorks.Interop.sldworks.AppearanceSetting[asettings.Count];
            for (int i = 0; i < asettings.Count; i++)
            {
                appearanceSettings[i] = asettings[i]._asettings;
            }
            _modelDoc.Extension.set_DisplayStateSpecMaterialPropertyValues(dss._dss, appearanceSettings);
        }

        public AppearanceSetting GetAppearanceSetting()
        {
            return new AppearanceSetting(_modelDoc.Extension.GetAppearanceSetting());
        }

        public DisplayStateSetting GetThisDisplayStateSetting()
        {
            // swThisDisplayState limits the setting to the current display state, while
            // GetAllDisplayStateSetting asks for swAllDisplayState. Both return null rather than a
            // wrapper around nothing.
            SolidWorks.Interop.sldworks.DisplayStateSetting dss = _modelDoc.Extension.GetDisplayStateSetting((int)swDisplayStateOpts_e.swThisDisplayState);
            return (dss != null) ? new DisplayStateSetting(dss, SWInstance) : null;
        }

        public DisplayStateSetting GetAllDisplayStateSetting()
        {
            SolidWorks.Interop.sldworks.DisplayStateSetting dss = _modelDoc.Extension.GetDisplayStateSetting((int)swDisplayStateOpts_e.swAllDisplayState);
            return (dss != null) ? new DisplayStateSetting(dss, SWInstance) : null;
        }

        public string MaterialIdName => _modelDoc.MaterialIdName;

        public string MaterialUserName => _modelDoc.MaterialUserName;

        #endregion

        /// <summary>
        /// 判断曲面细分是否有效
        /// </summary>
        public bool IsTesselationValid => _modelDoc.IsTessellationValid();

        /// <summary>
        /// 判断是否是装配体文件
        /// </summary>
        public bool IsAssembly => SWExtension.SW_IsAssembly(_modelDoc);

        /// <summary>
        /// 判断是否是零件体文件
        /// </summary>
        public bool IsPart => SWExtension.SW_IsPart(_modelDoc);

        /// <summary>
        /// 判断是否是Drawing文件
        /// </summary>
        public bool IsDrawing => SWExtension.SW_IsDrawing(_modelDoc);
        public string Title => SWExtension.SW_GetTitle(_modelDoc);
        public string PathName => SWExtension.SW_GetPathName(_modelDoc);
        /// <summary>
        /// Derived from PathName with Path.GetFileName, so when PathName is empty, as it is for a
        /// document Save treats as only in memory, FileName is empty as well.
        /// </summary>
        public string FileName => Path.GetFileName(PathName);

        /// <summary>
        /// 获取草图管理器
        /// </summary>
        public SketchManager SketchManager
        {
            get
            {
                // The wrapper is created once and cached until Dispose clears the field.
                if (_sketchManager == null)
                {
                    _sketchManager = new SketchManager(SWExtension.SW_GetSketchManager(_modelDoc), this);
                }
                // AddToDB is switched on at every access, not only at creation, so each caller
                // receives the manager in that mode even if an earlier caller changed it.
                _sketchManager.AddToDB = true;
                return _sketchManager;
            }
        }

        /// <summary>
        /// 获取特征管理器
        /// </summary>
        public FeatureManager FeatureManager
        {
            get
            {
                // Lazily built and cached like the other managers. SuppressAllFeatures takes its
                // feature list from this wrapper.
                if (_featureManager == null)
                {
                    _featureManager = new FeatureManager(SWExtension.SW_GetFeatureManager(_modelDoc), this, SWInstance);
                }
                return _featureManager;
            }
        }

        /// <summary>
        /// 获取选择管理器
        /// </summary>
        public SelectionManager SelectionManager
        {
            get
            {
                if (_selectionManager == null)
                {
                    _selectionManager =
                        new SelectionManager(SWExtension.SW_GetSelectionManager(_modelDoc), this);
                }
                return _selectionManager;
            }
        }

        /// <summary>
        /// 获取配置管理器
        /// </summary>
        public ConfigurationManager ConfigurationManager
        {
            get
            {
                if (_configurationManager == null)
                {
                    _configurationManager = new ConfigurationManager(SWExtension.SW_GetConfigurationManager(_modelDoc), this);
                }
                return _configurationManager;
            }
        }

        #region FeatureTreeBaseObject

        /// <summary>
        /// 获取TopPlane
        /// </summary>
        public RefPlane TopPlane
        {
            get
            {
                // The three plane getters and Origin share one lazy scan: InitBaseFeatures fills
                // the whole array the first time any of them finds it null.
                if (_basicPlanes == null)
                {
                    InitBaseFeatures();
                }
                // The enum value is the array slot. The slot holds null when the walk met no
                // reference plane with Top in its name before it reached the feature named Origin.
                return _basicPlanes[(int)RefPlane.SystemPlaneType.Top];
            }
        }

        /// <summary>
        /// 获取FrontPlane
        /// </summary>
        public RefPlane FrontPlane
        {
            get
            {
                if (_basicPlanes == null)
                {
                    InitBaseFeatures();
                }
                return _basicPlanes[(int)RefPlane.SystemPlaneType.Front];
            }
        }

        /// <summary>
        /// 获取RightPlane
        /// </summary>
        public RefPlane RightPlane
        {
            get
            {
                if (_basicPlanes == null)
                {
                    InitBaseFeatures();
                }
                return _basicPlanes[(int)RefPlane.SystemPlaneType.Right];
            }
        }

        /// <summary>
        /// 获取FeatureManager树最上层的的Feature
        /// </summary>
        public Feature Origin
        {
            get
            {
                // Unlike the plane getters, this tests _featureOrigin. If the walk finds no
                // feature named Origin, the field stays null, so every access rescans the tree and
                // rebuilds the plane array.
                if (_featureOrigin == null)
                {
                    InitBaseFeatures();
                }
                return _featureOrigin;
            }
        }

        #endregion

        #region CustomObject

        /// <summary>
        /// 获取Part自定义属性
        /// </summary>
        /// <param name="configurationName">指定配置名称</param>
        public CustomPropertyManager GetCustomPropertyManager(string configurationName)
        {
            // The configuration name goes straight to the native indexed property, which returns
            // the property manager for that configuration, and the result is wrapped.
            SolidWorks.Interop.sldworks.CustomPropertyManager customPropertyManager = _modelDoc.Extension.get_CustomPropertyManager(configurationName);
            return new CustomPropertyManager(customPropertyManager);
        }

        /// <summary>
        /// 获取用户单位
        /// </summary>
        /// <param name="value">用户输入值</param>
        /// <returns>转换后的值</returns>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public string GetUserLengthUnit(double value)
        {
            // ReSharper disable once PossibleNullReferenceException
            UserUnit userUnit = _modelDoc.GetUserUnit((int)swUserUnitsType_e.swLengthUnit) as UserUnit;
            // SolidWorks supplies the document's length-unit settings, and the value is formatted
            // with them, so the result is text in the user's unit rather than a number.
            return userUnit.ConvertToUserUnit(value, false, false);
        }

        #endregion

        /// <summary>
        /// 清除当前选择
        /// </summary>
        public void ClearSelection()
        {
            _modelDoc.ClearSelection2(true);
        }

        /// <summary>
        /// 清除所选的草图
        /// </summary>
        public void BlankSketch()
        {
            _modelDoc.BlankSketch();
        }

        /// <summary>
        /// 进入编辑草图模式
        /// </summary>
        /// <param name="sketch">被编辑的草图</param>
        public void BeginEditSketch(Sketch sketch)
        {
            // EditSketch acts on the current selection, so the sketch is selected first. Because
            // append is false, this replaces any existing selection.
            sketch.Select(false);
            _modelDoc.EditSketch();
        }

        /// <summary>
        /// 退出编辑草图模式
        /// </summary>
        /// <param name="sketch">被编辑的草图</param>
        public void EndEditSketch(Sketch sketch)
        {
            // InsertSketch toggles sketch mode, so calling it while a sketch is being edited
            // closes that sketch; it is meant to follow BeginEditSketch.
            _modelDoc.InsertSketch();
        }

        /// <summary>
        /// 获取方程管理器
        /// </summary>
        public EquationMgr getEquationMgr()
        {
            return new EquationMgr(_modelDoc.GetEquationMgr());
        }

        /// <summary>
        /// 删除设计表
        /// </summary>
        public void DeleteDesignTableIfExists()
        {
            // The design table is selected by its fixed name and type, which replaces the current
            // selection. EditDelete then removes whatever is selected, and nothing is deleted when
            // the select fails.
            var hasDesignTable = _modelDoc.Extension.SelectByID2("Design Table", "DESIGNTABLE", 0, 0, 0, false, 0, null, 0);
            if (hasDesignTable)
            {
                _modelDoc.EditDelete();
            }
        }

        /// <summary>
        /// 获取设计表
        /// </summary>
        public DesignTableData getDesignTable()
        {
            try
            {
                // Reads the table through the SolidWorks design table object. Row 0 holds
                // parameter headers and column 0 holds configuration names, so data cells start at
                // (1,1). Any failure, including the two explicit ones below, reaches the caller as
                // SWAPIException wrapping the cause.
                SolidWorks.Interop.sldworks.DesignTable designTable = _modelDoc.GetDesignTable() as SolidWorks.Interop.sldworks.DesignTable;
                if (designTable == null)
                {
                    throw new SWAPIException("Failed to retrieve design table from this document!");
                }
                // Attach opens the table for access; Detach after the loops releases it again.
                if (!designTable.Attach())
                {
                    throw new SWAPIException("Failed to attach design table!");
                }
                DesignTableData designTableData = new DesignTableData();
                string title = designTable.GetTitle();
                // Both auto-add flags are turned off before any cell is read.
                designTable.AutoAddNewConfigs = false;
                designTable.AutoAddNewParams = false;
                // The row count is re-read on every pass. Reading stops at the first row whose
                // configuration-name text is empty, so rows after a gap are never read.
                for (int i = 1; i <= designTable.GetTotalRowCount(); i++)
                {
                    string configName = designTable.GetEntryText(i, 0);
                    if (string.IsNullOrEmpty(configName))
                    {
                        break;
                    }
                    // The family key is the cell's value converted to text, not the display text
                    // used for the emptiness test above.
                    string family = Convert.ToString(designTable.GetEntryValue(i, 0));
                    if (family == null)
                    {
                        break;
                    }
                    for (int k = 1; k <= designTable.GetTotalColumnCount(); k++)
                    {
                        // Columns are read until the first header cell with empty text. The
                        // parameter key stored is the header cell's value converted to text.
                        string entryKey = designTable.GetEntryText(0, k);
                        if (string.IsNullOrEmpty(entryKey))
                        {
                            break;
                        }
                        string entryValue = Convert.ToString(designTable.GetEntryValue(0, k));
                        object value = designTable.GetEntryValue(i, k);
                        // Each cell is stored under its family and parameter. Example: headers D1
                        // and D2 and a row Default with 10 and 20 give setValue("Default", "D1",
                        // 10) and setValue("Default", "D2", 20).
                        designTableData.setValue(family, entryValue, value);
                    }
                }
                designTable.Detach();
                return designTableData;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 获取设计表(new)
        /// </summary>
        public DesignTable GetDesignTable()
        {
            SolidWorks.Interop.sldworks.DesignTable designTable = _modelDoc.GetDesignTable() as SolidWorks.Interop.sldworks.DesignTable;
            return designTable==null ? null : new DesignTable(designTable);
        }

        public void CloseFamilyTable()
        {
            _modelDoc.CloseFamilyTable();
        }


        /// <summary>
        /// 获取设计表的数据
        /// <param name="designTablePath">Excel表格文件路径</param>
        /// </summary>
        public DesignTableData ExportAndReadDesignTable(string designTablePath)
        {
            try
            {
                // When a file already exists at the path it is read as it is, so an earlier export
                // is not refreshed; the model's table is exported only when the file is missing. A
                // failure in either step surfaces as SWAPIException.
                if (!File.Exists(designTablePath))
                {
                    saveDesignTable(designTablePath);
                }
                return ReadExternalDesignTable(designTablePath);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public DesignTableData ReadExternalDesignTable(string excelPath)
        {
            try
            {
                // The workbook is read with an OpenXML reader, so the file must be an OpenXML
                // spreadsheet; only the first sheet is used, and the file is closed when reading
                // ends.
                using (FileStream fileStream = File.Open(excelPath, FileMode.Open))
                {
                    using (IExcelDataReader excelDataReader = ExcelReaderFactory.CreateOpenXmlReader(fileStream))
                    {
                        // The loops below take Rows[0] of the resulting DataTable as the parameter
                        // header row and column 0 as the family name, and read data from Rows[1]
                        // on.
                        excelDataReader.IsFirstRowAsColumnNames = true;
                        var res = excelDataReader.AsDataSet();
                        var table = res.Tables[0];

                        DesignTableData designTableData = new DesignTableData();
                        var currentRow = table.Rows[0];
                        // Reading stops at the first row whose family cell is null or has empty
                        // text. An empty cell comes back as DBNull, whose text is empty, so it
                        // also ends the loop.
                        for (int i = 1; i < table.Rows.Count; i++)
                        {
                            object familyObj = table.Rows[i][0];
                            if (familyObj == null)
                            {
                                break;
                            }
                            string family = familyObj.ToString();
                            if (string.IsNullOrEmpty(family))
                            {
                                break;
                            }

                            // Columns run from 1 to the header width and stop at the first empty
                            // header, and the header text becomes the parameter key. Example:
                            // header [_, D1, D2] with row [Default, 10, 20] gives two entries for
                            // family Default.
                            for (int k = 1; k < table.Rows[0].ItemArray.Length; k++)
                            {
                                string entryValue = table.Rows[0].ItemArray[k].ToString();
                                if (string.IsNullOrEmpty(entryValue))
                                {
                                    break;
                                }

                                object value = table.Rows[i][k];
                                designTableData.setValue(family, entryValue, value);
                            }
                        }
                        return designTableData;
                    }
                }
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }


        /// <summary>
        /// 保存(输出)设计表为excel格式
        /// </summary>
        /// <param name="outputPath">Excel表格文件路径</param>
        public void saveDesignTable(string outputPath)
        {
            // Attach is needed before SaveAsExcelFile. The finally block detaches again even when
            // saving throws, but only if the table is still active.
            SolidWorks.Interop.sldworks.DesignTable designTable = _modelDoc.GetDesignTable() as SolidWorks.Interop.sldworks.DesignTable;
            if (designTable == null)
            {
                throw new SWAPIException("Failed to retrieve design table from this document!");
            }
            if (!designTable.Attach())
            {
                throw new SWAPIException("Failed to attach design table!");
            }
            try
            {
                if (!designTable.SaveAsExcelFile(outputPath))
                {
                    throw new SWAPIException("Failed to save design table as external file!");
                }
            }
            finally
            {
                if (designTable.IsActive())
                {
                    designTable.Detach();
                }
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="key">参数名</param>
        /// <returns>参数</returns>
        public ParameterBase getParameter(string key)
        {
            // Parameter returns either a dimension or a generic parameter for the name. Null means
            // the name is unknown and is passed back as null instead of throwing, while any other
            // native type throws NotSupportedException naming that type.
            object value = _modelDoc.Parameter(key);
            if (value == null)
            {
                return null;
            }
            if (value is SolidWorks.Interop.sldworks.Dimension)
            {
                return new Dimension(value as SolidWorks.Interop.sldworks.Dimension);
            }
            if (value is SolidWorks.Interop.sldworks.Parameter)
            {
                return new Parameter(value as SolidWorks.Interop.sldworks.Parameter);
            }
            string msg = "Not yet supported implementation parameter type {0}";
            throw new NotSupportedException(string.Format(msg, value.GetType()));
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="fullname">参数完全名</param>
        /// <returns>参数</returns>
        public Dimension getParameterDimension(string fullname)
        {
            // Unlike getParameter, anything that is not a dimension, including a missing name,
            // gives null instead of an exception.
            object value = _modelDoc.Parameter(fullname);
            return (value is SolidWorks.Interop.sldworks.Dimension) ? new Dimension(value as SolidWorks.Interop.sldworks.Dimension) : null;
        }

        /// <summary>
        /// 在指定的配置中设置参数的数值
        /// </summary>
        /// <param name="configurationName">指定的配置名称</param>
        /// <param name="keys">参数名数组</param>
        /// <param name="values">参数数值的数组</param>
        [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly")]
        public void SetConfigurationParameters(string configurationName, string[] keys, string[] values)
        {
            bool success;
            // All values are first set in one batch through ConfigurationManager, and the call is
            // timed to the debug log. Keys and values are paired by index throughout, so values
            // must have an entry for every key.
            using (new DurationMonitor($"{PathName}-{configurationName}: Setting parameters primary ", s => SWLogger.Debug(s)))
            {
                success = ConfigurationManager.SetConfigurationParameters(configurationName, keys.ToArray(), values.ToArray());
            }
            
            // If the batch call fails, each key is set on its own through getParameter and
            // SetValueFromString. Keys that do not resolve are only warned about and skipped,
            // while exceptions are collected. After all keys are tried, every collected message is
            // logged as an error and one SWAPIException is thrown.
            if (!success)
            {
                SWLogger.Warn($"{PathName}-{configurationName}: SetConfigurationParameters failed! Reverting back to per parameter setter...");
                using (new DurationMonitor($"{PathName}-{configurationName}: Setting parameters using fallback ", s => SWLogger.Debug(s)))
                {
                    List<string> failedParamSettings = new List<string>();
                    for (int i = 0; i < keys.Length; i++)
                    {
                        try
                        {
                            string key = keys[i];
                            ParameterBase dimension = getParameter(key);
                            if (dimension == null)
                            {
                                SWLogger.Warn($"Parameter {key} not found in model {PathName}");
                                continue;
                            }
                            dimension.SetValueFromString(values[i]);
                        }
                        catch (Exception ex)
                        {
                            failedParamSettings.Add($"{PathName}-{configurationName}: Cannot set {keys[i]}: {ex.Message}");
                        }
                    }
                    if (failedParamSettings.Any())
                    {
                        foreach (var fps in failedParamSettings)
                        {
                            SWLogger.Error(fps);
                        }
                        throw new SWAPIException("Failed to set all parameters. See log for details!");
                    }
                }
            }

            // The model is rebuilt when SolidWorks reports it as not fully rebuilt, so the
            // read-back below sees the values after they take effect; the rebuild result is not
            // checked.
            var isRebuilt = RebuildIfNeeded();

            using (new DurationMonitor($"{PathName}-{configurationName}: Parameters integrity check ", s => SWLogger.Debug(s)))
            {
                // The configuration's parameters are read back to check that each value took
                // effect. For each key, the query yields the position in afterSetKeys of every
                // requested key that begins with it, and the first of these is used. A position of
                // -1 means that key is absent from the read-back, and its check is skipped.
                ConfigurationManager.GetConfigurationParameters(configurationName, out string[] afterSetKeys, out string[] afterSetValuesString);
                for (int i = 0; i < keys.Length; i++)
                {
                    var key = keys[i];
                    var indexes = from ky in keys
                                  where ky.StartsWith(key)
                                  select Array.IndexOf(afterSetKeys, ky);
                    if (indexes.Any())
                    {
                        int idx = indexes.First();
                        if (idx != -1)
                        {
                            // A position beyond the end of the read-back values means the returned
                            // keys and values do not line up, and the check aborts with an
                            // exception.
                            if (idx >= afterSetValuesString.Count())
                            {
                                throw new IndexOutOfRangeException($"Index is out of range for this parameters!");
                            }
                            string afterSetValueString = afterSetValuesString[indexes.First()];
                            // Both strings are parsed with the invariant culture, so a decimal
                            // point is expected. If either fails to parse, for example a text or
                            // expression value, no comparison is made.
                            bool parsedAfterSetResult = double.TryParse(afterSetValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out double afterSetValue);
                            bool parsedBeforeSetResult = double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out double beforeSetValue);
                            const double epsilon = 0.01;
                            // A value counts as not applied only when it differs by more than
                            // 0.01. Example: a request of 10.0 read back as 10.005 passes, while
                            // 10.0 against 10.02 logs a warning; nothing is thrown either way.
                            if ((parsedAfterSetResult && parsedBeforeSetResult) && (Math.Abs(afterSetValue - beforeSetValue) > epsilon))
                            {
                                SWLogger.Warn($"{PathName}-{configurationName}: Parameter {key} not set with new value {beforeSetValue} old value remains {afterSetValue} on part {PathName} for configuration {configurationName}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 声明插件对外的Method
        /// </summary>
        /// <param name="visibleOnly">是否仅接受被show的features</param>
        /// <returns>List<Feature></returns>
        public virtual List<Feature> GetFeatures(bool visibleOnly = true)
        {
            return new List<Feature>();
        }

        /// <summary>
        /// 删除所有的被suppress的Feature，参见<see cref="Feature.IsSuppressed"/>
        /// </summary>
        /// <param name="exceptFeaturetypes">（除外情况的）特征类型</param>
        /// <param name="topLevelOnly">仅选取顶层的Feature,参见<see cref="ModelDoc2.FeatureManager" /></param>
        /// <param name="deleteOptions">删除的模式，参见<see cref="ModelDoc2.EditDelete"/></param>
        public void DeleteAllSuppressedFeatures(IEnumerable<string> exceptFeaturetypes, bool topLevelOnly = true, int deleteOptions = (int)(swDeleteSelectionOptions_e.swDelete_Absorbed | swDeleteSelectionOptions_e.swDelete_Children))
        {
            try
            {
                // Collects the suppressed features, removes the equations that refer to them, then
                // selects and deletes the features. topLevelOnly is passed to GetFeatures, and any
                // failure is rethrown as SWAPIException.
                IEnumerable<SolidWorks.Interop.sldworks.Feature> features = (_modelDoc.FeatureManager.GetFeatures(topLevelOnly) as object[]).Cast<SolidWorks.Interop.sldworks.Feature>();
                if (features == null)
                {
                    throw new SWAPIException("GetFeatures returned nullptr!");
                }
                List<SolidWorks.Interop.sldworks.Feature> suppressedFeatures = new List<SolidWorks.Interop.sldworks.Feature>();
                foreach (SolidWorks.Interop.sldworks.Feature feature in features)
                {
                    string featureName = feature.GetTypeName2();
                    // A null exception list excludes no feature type. Otherwise a feature whose
                    // type name is listed is kept, whatever its suppression state.
                    if (exceptFeaturetypes == null || !exceptFeaturetypes.Contains(featureName))
                    {
                        bool suppressed = feature.IsSuppressed();
                        if (suppressed)
                        {
                            suppressedFeatures.Add(feature);
                        }
                    }
                }

                // Equations are cleaned before the features are deleted. The names matched are the
                // features' own names, not their type names.
                List<string> suppressedFeatureNames = (from f in suppressedFeatures select f.Name).ToList();
                List<string> foundEquations = new List<string>();

                var equationMgr = _modelDoc.GetEquationMgr();
                int eqCount = equationMgr.GetCount();
                // Equations are walked from the last index down, so deleting one does not shift
                // indices still to be visited. Example: with three equations and a match at index
                // 1, index 2 has already been checked, and index 0 keeps its position after the
                // delete.
                for (int i = eqCount - 1; i >= 0; i--)
                {
                    string equation = equationMgr.get_Equation(i);
                    // A match is @Name followed by a closing quote, the way a dimension reference
                    // names its feature inside an equation. Example: "D1@Boss-Extrude1" matches
                    // the feature Boss-Extrude1.
                    var found = suppressedFeatureNames.Any(fn => equation.Contains($"@{fn}\""));
                    if (found)
                    {
                        int rc = equationMgr.Delete(i);
                        foundEquations.Add(equation);
                    }
                }


                // MultiSelect2 replaces the current selection with the suppressed features.
                // Deletion runs only when at least one was selected, so an empty list leaves the
                // model untouched. deleteOptions defaults to absorbed plus children.
                int count = _modelDoc.Extension.MultiSelect2(suppressedFeatures.ToArray(), false, null);
                if (count > 0)
                {
                    bool rc = _modelDoc.Extension.DeleteSelection2(deleteOptions);
                }

            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 激活被suppress的features
        /// </summary>
        /// <param name="features"></param>
        public void UnsuppressFeatures(IEnumerable<Feature> features)
        {
            // Selecting the native features replaces the current selection, and Unsuppress then
            // applies to everything selected. Neither the selected count nor the unsuppress result
            // reaches the caller.
            IEnumerable<SolidWorks.Interop.sldworks.Feature> nativeFeatures = from Feature f in features select f._feature;
            int count = _modelDoc.Extension.MultiSelect2(nativeFeatures.ToArray(), false, null);
            Unsuppress();
        }

        /// <summary>
        /// 抑制features
        /// </summary>
        /// <param name="features"></param>
        public void SuppresFeatures(IEnumerable<Feature> features)
        {
            // Same pattern as UnsuppressFeatures: select, then EditSuppress2 on the selection.
            IEnumerable<SolidWorks.Interop.sldworks.Feature> nativeFeatures = from Feature f in features select f._feature;
            int count = _modelDoc.Extension.MultiSelect2(nativeFeatures.ToArray(), false, null);
            Suppress();
        }

        /// <summary>
        /// 抑制全部Feature
        /// </summary>
        public void SuppressAllFeatures()
        {
            // Takes every feature from the FeatureManager wrapper, hidden ones included. It
            // suppresses all of them except those whose names appear in the list below or contain
            // __EndTag__.
            List<Feature> allFeatures = FeatureManager.GetFeatures(false);
            string[] ignoreFeaturenames = 
            { 
                "Favorites",
                "History", 
                "Selection Sets", 
                "Sensors", 
                "Design Binder", 
                "Annotations", 
                "Lights, Cameras and Scene", 
                "Solid Bodies", 
                "Surface Bodies", 
                "Ambient", 
                "Directional1", 
                "Design Table", 
                "Comments",
                "Equations", 
                "Material < not specified >", 
                "Front", 
                "Top", 
                "Origin", 
                "Tables", 
                "Axis X", 
                "Axis Y" 
            };
            List<Feature> suppressableFeatures = new List<Feature>();
            foreach (Feature f in allFeatures)
            {
                // Matching is on the exact display name, so a folder or plane with any other name
                // is suppressed along with the rest.
                if (!f.Name.Contains("__EndTag__") && !ignoreFeaturenames.Contains(f.Name))
                {
                    suppressableFeatures.Add(f);
                }
            }

            SWLogger.Debug("Suppressing features...");

            SuppresFeatures(suppressableFeatures);
        }

        /// <summary>
        /// Supress feature
        /// </summary>
        /// <returns>True if successfully, otherwise false</returns>
        public bool Suppress()
        {
            // EditSuppress2 and EditUnsuppress2 act on the current selection, so callers select
            // the features first, as SuppresFeatures and UnsuppressFeatures do.
            return _modelDoc.EditSuppress2();
        }

        /// <summary>
        /// Unsuppress feature
        /// </summary>
        /// <returns>True if successfully, otherwise false</returns>
        public bool Unsuppress()
        {
            return _modelDoc.EditUnsuppress2();
        }


        /// <summary>
        /// Forces a feature rebuild
        /// </summary>
        /// <param name="topLevelOnly"></param>
        public bool ForceRebuild(bool topLevelOnly = true)
        {
            try
            {
                // Goes through SW_ForceRebuild with the topLevelOnly flag and wraps any exception,
                // whereas ForceRebuildAll calls the extension directly without wrapping.
                return SWExtension.SW_ForceRebuild(_modelDoc, topLevelOnly);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        #region MaterialAndAppearance

        /// <summary>
        /// Create Render Material
        /// </summary>
        /// <param name="p2mPath">.p2m file full path</param>
        /// <returns>RenderMaterial</returns>
        public RenderMaterial CreateRenderMaterial(string p2mPath, ModelDocument rootModelDoc, Component component = null)
        {
            // The material is created from the given appearance file through this document, but
            // the returned wrapper is bound to rootModelDoc and the optional component rather than
            // to this document. A null native result gives null.
            SolidWorks.Interop.sldworks.RenderMaterial renderMaterial = _modelDoc.Extension.CreateRenderMaterial(p2mPath);
            if (renderMaterial == null)
            {
                return null;
            }

            return new RenderMaterial(renderMaterial, rootModelDoc, SWInstance, component);
        }

        /// <summary>
        /// 获取Decal
        /// </summary>
        /// <param name="decalId">decal.Id</param>
        public Decal GetDecal(int decalId, ModelDocument rootModelDoc, Component component = null)
        {
            // An unknown id gives null instead of an exception. As with CreateRenderMaterial, the
            // wrapper is bound to rootModelDoc and component rather than to this document.
            SolidWorks.Interop.sldworks.Decal nativeDecal = _modelDoc.Extension.GetDecal(decalId, "");
            if (nativeDecal != null)
            {
                return new Decal(nativeDecal, rootModelDoc, SWInstance, component);
            }
            return null;
        }


        /// <summary>
        /// 创建Decal
        /// </summary>
        /// <returns>Decal</returns>
        public Decal CreateDecal(ModelDocument rootModelDoc, Component component = null)
        {
            // The native decal is created in this document and wrapped against rootModelDoc;
            // AddDecal is the call that adds it and returns its id.
            SolidWorks.Interop.sldworks.Decal nativeDecal = _modelDoc.Extension.CreateDecal();
            if (nativeDecal == null)
            {
                return null;
            }

            return new Decal(nativeDecal, rootModelDoc, SWInstance, component);
        }

        /// <summary>
        /// 删除全部Decal
        /// </summary>
        /// <returns>true if successful</returns>
        public bool DeleteAllDecals()
        {
            return _modelDoc.Extension.DeleteAllDecals();
        }

        /// <summary>
        /// Add Decal
        /// </summary>
        /// <param name="decal">Decal to be added</param>
        /// <returns>decalId if success, otherwise -1</returns>        
        public int AddDecal(Decal decal)
        {
            try
            {
                // Any failure, whether SolidWorks returns false or the call throws, is reported as
                // -1, so callers must check for -1 before using the id.
                bool success = _modelDoc.Extension.AddDecal(decal.AsNative() as SolidWorks.Interop.sldworks.Decal, out int decalId);
                if (success)
                {
                    return decalId;
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Delete Decal
        /// </summary>
        /// <param name="decalId">decal.Id</param>
        /// <param name="reassignIdsAndInvalidate">是否更改所有的DecalIds</param>
        /// <returns>true if successful</returns>
        public bool DeleteDecal(int decalId, bool reassignIdsAndInvalidate = false)
        {
            // When reassignIdsAndInvalidate is true, SolidWorks may give the remaining decals new
            // ids, so ids cached before this call should be fetched again.
            return _modelDoc.Extension.DeleteDecal(decalId, reassignIdsAndInvalidate);
        }


        /// <summary>
        /// 删除所有apply的材料
        /// </summary>
        /// <param name="material">要被移除的RenderMaterial</param>
        /// <returns>
        /// true: 全部删除成功&lt;p/&gt;
        /// false: 未完全删除
        /// </returns>
        public bool DeleteRenderMaterial(RenderMaterial material)
        {
            // The ids are fetched before the entities are removed. The material is then detached
            // from all entities and its display-state entry is deleted through the array overload,
            // with each id wrapped in a one-element array. The result reports only the deletion
            // step.
            material.GetMaterialIds(out int id, out int id2);
            int[] ids = new int[] { id };
            int[] ids2 = new int[] { id2 };
            material.RemoveAllEntities();
            return _modelDoc.Extension.DeleteDisplayStateSpecificRenderMaterial(ids, ids2);
        }


        /// <summary>
        /// 查询是否需要Rebuild
        /// </summary>
        /// <returns>true 如果需要,否则 false</returns>
        public bool NeedsRebuild()
        {
            // Any status other than fully rebuilt counts as needing a rebuild.
            return _modelDoc.Extension.NeedsRebuild2 != (int)swModelRebuildStatus_e.swModelRebuildStatus_FullyRebuilt;
        }

        /// <summary>
        /// Rebuild model if needed
        /// </summary>
        /// <returns>true if success, otherwise false</returns>
        public bool RebuildIfNeeded()
        {
            // A model that is already fully rebuilt returns true without rebuilding.
            if (NeedsRebuild())
            {
                return Rebuild();
            }
            return true;
        }


        /// <summary>
        /// Rebuild
        /// </summary>
        /// <returns>true successful, otherwise false</returns>
        public bool Rebuild()
        {
            try
            {
                return SWExtension.SW_Rebuild(_modelDoc);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Redraw
        /// </summary>
        public void WindowRedraw()
        {
            _modelDoc.WindowRedraw();
        }


        /// <summary>
        /// Save seDeFeatured model
        /// </summary>
        public bool SaveDefeatured(string file)
        {
            try
            {
                return _modelDoc.Extension.SaveDeFeaturedFile(file);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Save as the same name
        /// </summary>
        /// <returns>true successful, otherwise false</returns>
        public bool Save()
        {
            try
            {
                // A document with no path exists only in memory, so SW_Save would have no target.
                // The exception thrown here is caught by the handler below, so the caller just
                // gets false; every failure is logged at debug level and returns false instead of
                // throwing.
                if (string.IsNullOrEmpty(PathName))
                {
                    throw new SWAPIException("Cannot save in memory model document without setting path name first!");
                }
                return SWExtension.SW_Save(_modelDoc);
            }
            catch (Exception)
            {
                SWLogger.Debug($"Document {PathName} save failed");
                return false;
            }
        }

        /// <summary>
        /// Save as assigned file name
        /// </summary>
        /// <param name="savePath">File path</param>
        /// <param name="options"></param>
        /// <returns>true successful, otherwise false</returns>
        public bool SaveAs(string savePath, int options = (int)(swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy))
        {
            try
            {
                // Missing folders are created, and any file already at the path is deleted before
                // saving, so the save never has to overwrite. A bare file name gives an empty
                // directory name, which CreateDirectory rejects, so that input ends in
                // SWAPIException.
                string directory = Path.GetDirectoryName(savePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                // The default options save silently as a copy, so the open document keeps its own
                // path; the file is always written in the current version format.
                return SWExtension.SW_SaveAs(_modelDoc, savePath, options,
                    swSaveAsVersion_e.swSaveAsCurrentVersion);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Close Document
        /// </summary>
        public void Close()
        {
            try
            {
                if (_modelDoc != null)
                {
                    // Locks are released first. A return other than 1 is only logged as a warning,
                    // and closing goes ahead.
                    int rc = _modelDoc.ForceReleaseLocks();
                    if (rc != 1)
                    {
                        SWLogger.Warn("Model doc force release locks failed for", _modelDoc.GetPathName());
                    }
                    // Closes by Title, whereas Dispose closes by PathName.
                    SWInstance?.CloseDoc(Title);
                    // Clearing _modelDoc makes a second Close a no-op and makes Equals treat this
                    // wrapper as closed. Most other members read _modelDoc and cannot be used
                    // afterwards.
                    _modelDoc = null;
                }
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Zoom to fit
        /// </summary>
        public void ZoomToFit()
        {
            try
            {
                SWExtension.SW_ViewZoomtofit(_modelDoc);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// Hide Feature Tree, for performance reason
        /// </summary>
        public bool HideFeatureManager(bool hide = true)
        {
            try
            {
                return _modelDoc.Extension.HideFeatureManager(hide);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public Feature FirstFeature()
        {
            try
            {
                // The first tree feature is wrapped as UnknownFeature; InitBaseFeatures walks the
                // tree from it with GetNext.
                return new UnknownFeature(SWExtension.SW_FirstFeature(_modelDoc), SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 获取基准面Feature
        /// </summary>
        /// <param name="systemPlaneType">基准面类型，参考<see cref="RefPlane.SystemPlaneType"/></param>
        /// <returns>RefPlane</returns>
        public RefPlane GetSystemRefPlane(RefPlane.SystemPlaneType systemPlaneType)
        {
            try
            {
                // Maps the enum to the cached plane getters, so the first call may trigger
                // InitBaseFeatures; any other enum value returns null.
                RefPlane plane = null;
                if (systemPlaneType == RefPlane.SystemPlaneType.Top)
                {
                    plane = TopPlane;
                }
                else if (systemPlaneType == RefPlane.SystemPlaneType.Front)
                {
                    plane = FrontPlane;
                }
                else if (systemPlaneType == RefPlane.SystemPlaneType.Right)
                {
                    plane = RightPlane;
                }
                return plane;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 判断是否存在配置
        /// </summary>
        /// <param name="configurationName">配置名</param>
        /// <returns>true 如果存在</returns>
        public bool ContainsConfiguration(string configurationName)
        {
            try
            {
                // The name must match exactly, including case, because Contains compares each
                // array element with the string through its own Equals. No configuration names at
                // all gives false.
                object[] names = SWExtension.SW_GetConfigurationNames(_modelDoc);
                if (names == null)
                {
                    return false;
                }
                return names.Contains<object>(configurationName);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 获取当前配置的名字
        /// </summary>
        /// <returns>当前配置的名字</returns>
        public string ActiveConfigurationName()
        {
            // Casts the active configuration directly, so it needs the document to have an active
            // configuration.
            return (_modelDoc.GetActiveConfiguration() as SolidWorks.Interop.sldworks.Configuration).Name;
        }

        /// <summary>
        /// 获取活动配置
        /// </summary>
        public Configuration GetActiveConfiguration()
        {
            var configuration = _modelDoc.GetActiveConfiguration() as SolidWorks.Interop.sldworks.Configuration;
            // Returns null when there is no active configuration, instead of failing the way
            // ActiveConfigurationName does.
            return (configuration == null) ? null : new Configuration(configuration, _modelDoc, SWInstance);
        }

        /// <summary>
        /// 显示指定的配置
        /// </summary>
        /// <param name="configurationName">配置名</param>
        /// <returns>true 成功, otherwise false</returns>
        public bool ShowConfiguration(string configurationName)
        {
            try
            {
                // Switching is skipped when the configuration is already active, and a name that
                // does not exist returns false without any switch being attempted.
                if (ActiveConfigurationName() == configurationName)
                {
                    return true;
                }
                if(_modelDoc.GetConfigurationByName(configurationName) != null)
                {
                    return _modelDoc.ShowConfiguration2(configurationName);
                }
                return false;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public string[] GetConfigurationNames()
        {
            try
            {
                return _modelDoc.GetConfigurationNames();
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public int GetConfigurationCount()
        {
            return _modelDoc.GetConfigurationCount();
        }

        public Configuration GetConfiguration(string configurationName)
        {
            try
            {
                // The native lookup result is wrapped as it is; exceptions raised while looking up
                // or wrapping come back as SWAPIException.
                return new Configuration(_modelDoc.GetConfigurationByName(configurationName), _modelDoc, SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public bool DeleteConfiguration(string configurationName)
        {
            try
            {
                // A configuration that does not exist returns false without any delete call.
                if (_modelDoc.GetConfigurationByName(configurationName) != null)
                {
                    return _modelDoc.DeleteConfiguration2(configurationName);
                }
                return false;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        public bool DeleteConfigurations(IEnumerable<string> configurationNames)
        {
            try
            {
                List<SolidWorks.Interop.sldworks.Configuration> nativeConfigurations = new List<SolidWorks.Interop.sldworks.Configuration>();
                // Each name is resolved through GetConfiguration, and the native configurations
                // are selected together, which replaces the current selection.
                foreach (string name in configurationNames)
                {
                    Configuration configuration = GetConfiguration(name);
                    nativeConfigurations.Add(configuration._configuration);
                }
                // Zero selected returns false. Otherwise the selection is deleted with absorbed
                // plus children, and the delete result is returned.
                int selectedCount = _modelDoc.Extension.MultiSelect2(nativeConfigurations.ToArray(), false, null);
                if(selectedCount == 0)
                {
                    return false;
                }
                return _modelDoc.Extension.DeleteSelection2((int)(swDeleteSelectionOptions_e.swDelete_Absorbed | swDeleteSelectionOptions_e.swDelete_Children));
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 增加配置
        /// </summary>
        /// <param name="configurationName">增加的配置的名字</param>
        /// <param name="baseConfigurationName">基础配置的名字</param>
        /// <returns>新增加的配置</returns>
        public Configuration AddConfiguration(string configurationName, string baseConfigurationName)
        {
            try
            {
                // The base configuration is made active first, so the new configuration is added
                // while it is active. A missing base throws, and the handler below wraps that
                // again in SWAPIException.
                bool successfullyShown = ShowConfiguration(baseConfigurationName);
                if (!successfullyShown)
                {
                    throw new SWAPIException($"Base configuration {baseConfigurationName} not found!");
                }
                return new Configuration(SWExtension.SW_AddConfiguration(_modelDoc, configurationName), _modelDoc, SWInstance);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 添加派生配置
        /// </summary>
        /// <param name="name">配置名字</param>
        /// <param name="comment">配置注释</param>
        /// <param name="alternateName">配置别名，该批配置通过码放式创建</param>
        /// <param name="options">添加配置的依据，<see cref="ConfigurationOptions2"/></param>
        /// <param name="parentConfigName">继承自指定配置</param>
        /// <param name="description">配置描述</param>
        /// <returns>Created Configuration</returns>
        public Configuration AddDerivedConfiguration(
            string name,
            string comment,
            string alternateName,
            ConfigurationOptions2 options,
            string parentConfigName,
            string description)
        {
            try
            {
                // Creates the configuration through the cached ConfigurationManager with the named
                // parent; unlike AddConfiguration, nothing is made active first.
                return ConfigurationManager.AddConfiguration(name, comment, alternateName, options, parentConfigName, description);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 删除当前选择的特征
        /// </summary>
        /// <param name="quiet">当目标特征被引用时,true 不删除, otherwise false</param>
        /// <param name="children"> 删除子特征 (仅当目标特征为family特征), otherwise false</param>
        /// <returns>true 成功, otherwise false </returns>
        public bool DeleteSelection(bool quiet = true, bool children = false)
        {
            try
            {
                // The option bits are built by adding the two flags. quiet alone gives
                // swDelete_Absorbed, children alone gives swDelete_Children, both give their sum,
                // and neither gives 0. The delete applies to whatever is currently selected.
                int option = 0;
                if (quiet)
                {
                    option = option + (int)swDeleteSelectionOptions_e.swDelete_Absorbed;
                }
                if (children)
                {
                    option = option + (int)swDeleteSelectionOptions_e.swDelete_Children;
                }

                return _modelDoc.Extension.DeleteSelection2(option);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        #endregion

        #region PrivateMethod

        /// <summary>
        /// 初始化 FeatureManager 其默认特征
        /// </summary>
        /// <returns></returns>
        private void InitBaseFeatures()
        {
            try
            {
                // A fresh three-slot array is created on every scan, so a rescan discards planes
                // found earlier.
                _basicPlanes = new RefPlane[3];
                _featureOrigin = null;
                Feature feature = FirstFeature();
                // Walks the features in tree order from the first one. A RefPlane is placed by the
                // first of Top, Front or Right found in its name, checked in that order, so a name
                // containing two of them goes to the earlier one.
                while (feature != null)
                {
                    string featureName = feature.Name;
                    if (feature.TypeName == "RefPlane")
                    {
                        if (featureName.Contains("Top"))
                        {
                            _basicPlanes[(int)RefPlane.SystemPlaneType.Top] = feature.GetSpecificFeature<RefPlane>();
                        }
                        else if (featureName.Contains("Front"))
                        {
                            _basicPlanes[(int)RefPlane.SystemPlaneType.Front] = feature.GetSpecificFeature<RefPlane>();
                        }
                        else if (featureName.Contains("Right"))
                        {
                            _basicPlanes[(int)RefPlane.SystemPlaneType.Right] = feature.GetSpecificFeature<RefPlane>();
                        }
                    }
                    else if (featureName == "Origin")
                    {
                        // The walk ends at the feature named exactly Origin, so reference planes
                        // after it in the tree are never recorded.
                        _featureOrigin = feature;
                        break;
                    }

                    feature = feature.GetNext();
                }
            }
            catch (Exception e)
            {
                // Any failure during the walk is wrapped with its own message and the original
                // exception.
                throw new SWAPIException("InitBaseFeatures failed!", e);
            }

        }
        #endregion

        #region ModelDim

        /// <summary>
        /// 该方法目前没测通 添加Dimension
        /// </summary>
        /// <param name="dimTextPosition">dimension文本的位置</param>
        /// <param name="dimensionType">尺寸类型</param>
        public DisplayDimension AddDimension(
            Vector3 dimTextPosition,
            DimensionType dimensionType = DimensionType.LinearDimension)
        {
            return new DisplayDimension(SWExtension.SW_AddDimension(this, dimTextPosition, dimensionType));
        }

        /// <summary>
        /// 自动排列
        /// </summary>
        /// <returns>true 成功, otherwise false</returns>
        public bool AutoArrangeDimensions(double spaceValue)
        {
            return AlignDimensions(AlignDimensionType.AutoArrange, spaceValue);
        }

        /// <summary>
        /// 对其方式
        /// </summary>
        /// <param name="alignType">对其类型</param>
        /// <param name="spaceValue">空间数值</param>
        /// <returns>true 成功, otherwise false</returns>
        public bool AlignDimensions(AlignDimensionType alignType, double spaceValue)
        {
            // AutoArrangeDimensions is this call with the auto-arrange type. The type enum is cast
            // straight to the native integer, and the alignment acts on the dimensions currently
            // selected.
            return _modelDoc.Extension.AlignDimensions((int)alignType, spaceValue);
        }

        #endregion

        #region Misc

        /// <summary>
        /// 插入文本
        /// </summary>
        /// <param name="text">插入文本<see cref="Note"/></param>
        /// <param name="drawingView"><see cref="PartExtension.GetModelViewName"/></param>
        /// <param name="style">引用线类型<see cref="LeaderStyle"/></param>
        /// <param name="side">引用线方向<see cref="LeaderSide"/></param>
        /// <param name="smartArrowHead">是否是智能箭头</param>
        /// <param name="perpendicular">引用线是否垂直</param>
        /// <param name="allaround">全部引用线</param>
        /// <param name="dasehed">虚线</param>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="zPos"></param>
        public Note InsertNote(string text, string drawingView = "", LeaderStyle style = LeaderStyle.STRAIGHT, LeaderSide side = LeaderSide.LS_SMART,
            bool smartArrowHead = false, bool perpendicular = false,
            bool allaround = false, bool dasehed = false, double xPos = 0, double yPos = 0, double zPos = 0)
        {
            // The note is created first. Leader style and position are applied only when the note
            // has an annotation, so without one the note is returned with its default leader and
            // position.
            SolidWorks.Interop.sldworks.Note note = SWExtension.SW_InsertNote(_modelDoc, text);
            SolidWorks.Interop.sldworks.Annotation nativeAnnotation = note.GetAnnotation();
            if (nativeAnnotation != null)
            {
                nativeAnnotation.SetLeader3((int)style, (int)side, smartArrowHead, perpendicular, allaround, dasehed);
                nativeAnnotation.SetPosition2(xPos, yPos, zPos);
            }
            return new Note(note);
        }

        /// <summary>
        /// 增加线等级
        /// </summary>
        /// <param name="name">增加的线等级的名字</param>
        /// <param name="weight">线的重量，横线等级<see cref="LineWeights"/></param>
        /// <param name="style">线的类型，参考<see cref="Entity.LineFontStyle"/></param>
        public void AddLayer(string name, LineWeights weight = LineWeights.NONE, LineStyles style = LineStyles.CONTINUOUS)
        {
            SolidWorks.Interop.sldworks.LayerMgr layerMgr = _modelDoc.GetLayerManager();
            layerMgr.AddLayer(name, "", 0, (int)style, (int)weight);
        }

        /// <summary>
        /// 名称属性
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="fieldType">Field的类型</param>
        /// <param name="value">属性值</param>
        /// <param name="overwriteExisting">覆盖已有属性的模式</param>
        public void AddCustomProperty(string name, CustomInfoType fieldType, string value, CustomPropertyAddOption overwriteExisting)
        {
            SolidWorks.Interop.sldworks.CustomPropertyManager customPropertyManager = _modelDoc.Extension.CustomPropertyManager[""];
            // overwriteExisting is cast to the native add option, which decides what happens when
            // a property of that name already exists.
            customPropertyManager.Add3(name, (int)fieldType, value, (int)overwriteExisting);
        }

        /// <summary>
        /// 获取平面化操作
        /// </summary>
        /// <returns>FlattenOperation</returns>
        public FlattenOperation GetFlattenOperation()
        {
            FlattenOperation flattenOperation = new FlattenOperation(this);
            // When a flat pattern folder exists, it is returned alone and no FlatPattern features
            // are collected; otherwise FlattenFolder is left null and the features are searched
            // one by one.
            flattenOperation.FlattenFolder = _modelDoc.FeatureManager.GetFlatPatternFolder() as SolidWorks.Interop.sldworks.FlatPatternFolder;
            if(flattenOperation.FlattenFolder != null)
            {
                return flattenOperation;
            }
            int featureCount = _modelDoc.GetFeatureCount();
            // i runs from featureCount down to 1, so FeatureByPositionReverse receives
            // featureCount - i, counting 0 up to featureCount - 1. Example: with 3 features the
            // positions asked for are 0, 1 and 2. Each feature of type FlatPattern is converted
            // with ToPublic and added in that order.
            for(int i = featureCount; i >= 1; i--)
            {
                SolidWorks.Interop.sldworks.Feature feature = (SolidWorks.Interop.sldworks.Feature)_modelDoc.FeatureByPositionReverse(featureCount - i);
                string typeName = feature.GetTypeName2();
                if (typeName == "FlatPattern")
                {
                    flattenOperation.FlattenFeatures.Add(SWExtension.ToPublic(feature, SWInstance));
                }
            }
            return flattenOperation;
        }

        /// <summary>
        /// 用来插入表Annotation
        /// </summary>
        /// <param name="useAnchorPoint">true 如果&lt;param name="anchorType">被定义&lt;/param></param>
        /// <param name="anchorType">The table anchor, such as upper-left, upper-right, lower-left or lower-right corner, or BOM anchor如果DxF和DWG都是UpperLeft BOM anchor</param>
        /// <param name="x">The x-coordinate (in meters) of the table's location</param>
        /// <param name="y">The y-coordinate (in meters) of the table's location</param>
        /// <param name="tableTemplate">Path and name of the table template (without the SLDTBT filename extension)如果是general table则必须是null；如果为BOM or national tabel, 则是default template</param>
        /// <param name="rows">表的行数</param>
        /// <param name="columns">表的列数</param>
        /// <returns>返回TableAnnotation</returns>
        public TableAnnotation InsertGeneralTableAnnotation(bool useAnchorPoint, TableAnchor anchorType, double x, double y, string tableTemplate, int rows, int columns)
        {
            try
            {
                // The native insert gets the position, anchor, template and size, and the anchor
                // type, anchored flag and position are then written again on the returned table.
                SolidWorks.Interop.sldworks.TableAnnotation tableAnnotation =
                    _modelDoc.Extension.InsertGeneralTableAnnotation(useAnchorPoint, x, y, (int)anchorType, tableTemplate, rows, columns);
                tableAnnotation.AnchorType = (int)anchorType;
                tableAnnotation.Anchored = useAnchorPoint;
                tableAnnotation.GetAnnotation().SetPosition2(x, y, 0);
                return new TableAnnotation(tableAnnotation);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }
        #endregion

        #region View and Visialization

        /// <summary>
        /// 获取当前文件的视图folder
        /// </summary>
        /// <returns>当前文件的视图folder</returns>
        public List<ModelView> GetModelViews()
        {
            List<ModelView> modelViews = new List<ModelView>();
            // Anything other than an object array, including null, gives an empty list, and
            // elements that are not ModelView are skipped.
            object[] nativeModelViews = _modelDoc.Extension.GetModelViews() as object[];
            if (nativeModelViews == null)
            {
                return modelViews;
            }
            foreach (object nativeModelView in nativeModelViews)
            {
                if (nativeModelView is SolidWorks.Interop.sldworks.ModelView modelView)
                {
                    ModelView view = new ModelView(modelView, this);
                    modelViews.Add(view);
                }
            }
            return modelViews;
        }

        /// <summary>
        /// 显示指定视图
        /// </summary>
        /// <param name="modelViewName">视图名</param>
        public void ShowNamedView(string modelViewName)
        {
            try
            {
                // The named view is shown with the Default standard view option, and failures are
                // wrapped in SWAPIException.
                _modelDoc.ShowNamedView2(modelViewName, (int)StandardViews.Default);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 旋转视图，参见
        /// ModelView.RotateAboutCente
        /// </summary>
        /// <param name="xAngle"></param>
        /// <param name="yAngle"></param>
        public void RotateModelView(double xAngle, double yAngle)
        {
            try
            {
                SolidWorks.Interop.sldworks.ModelView view = _modelDoc.ActiveView as SolidWorks.Interop.sldworks.ModelView;
                // The angles go through ToRadians because RotateAboutCenter takes radians. With no
                // active view, the cast yields null and the call throws, which surfaces as
                // SWAPIException; TranslateModelView, ZoomModelView and SetCameraOnActivewView
                // behave the same way.
                view.RotateAboutCenter(xAngle.ToRadians(), yAngle.ToRadians());
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 用来移动视图
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void TranslateModelView(double x, double y)
        {
            try
            {
                SolidWorks.Interop.sldworks.ModelView view = _modelDoc.ActiveView as SolidWorks.Interop.sldworks.ModelView;
                view.TranslateBy(x, y);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 用来设置视图的缩放比例
        /// </summary>
        /// <param name="factor"></param>
        public void ZoomModelView(double factor)
        {
            try
            {
                SolidWorks.Interop.sldworks.ModelView view = _modelDoc.ActiveView as SolidWorks.Interop.sldworks.ModelView;
                view.ZoomByFactor(factor);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 用来设置已激活视图的摄像头
        /// </summary>
        /// <param name="cameraName">指定的摄像头名</param>
        /// <returns>true成功, otherwise false</returns>
        public bool SetCameraOnActivewView(string cameraName)
        {
            try
            {
                SolidWorks.Interop.sldworks.ModelView view = _modelDoc.ActiveView as SolidWorks.Interop.sldworks.ModelView;
                return view.SetCameraByName(cameraName);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 用来为激活视图命名
        /// </summary>
        /// <param name="viewName"></param>
        public void NameView(string viewName)
        {
            try
            {
                _modelDoc.NameView(viewName);
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError, e);
            }
        }

        /// <summary>
        /// 将当前的激活视图作为新的视图添加到视图列表中
        /// </summary>
        /// <returns>新的视图Camera</returns>
        public Camera InsertCamera()
        {
            // The new camera captures the current active view and is wrapped for this session.
            SolidWorks.Interop.sldworks.Camera camera = _modelDoc.Extension.InsertCamera();
            return new Camera(camera, SWInstance);
        }

        /// <summary>
        /// 插入标准摄影机
        /// </summary>
        /// <param name="standardViews"></param>
        /// <returns>创建的摄影机列表</returns>
        public List<Camera> InsertStandardViewCameras(string[] standardViews)
        {
            List<Camera> cameras = new List<Camera>();

            // The feature tree toggle runs once before the loop and is not run again afterwards,
            // so each call flips its visibility.
            ToggleFeatureManager();

            foreach (string standardViewString in standardViews)
            {
                // Names must match a StandardViews member exactly, because this TryParse overload
                // is case-sensitive. An unknown name throws and leaves the cameras already made
                // for earlier names in the model.
                if (!Enum.TryParse(standardViewString, out StandardViews standardView))
                {
                    throw new SWAPIException($"Unknown standard view {standardViewString}!");
                }
                // For each view, the document switches to it and fits twice, then applies a unit
                // zoom and zero rotation and translation through the wrapped helpers before the
                // camera is captured.
                _modelDoc.ShowNamedView2("", (int)standardView);
                ZoomToFit();
                ZoomToFit();
                ZoomModelView(1);
                RotateModelView(0, 0);
                TranslateModelView(0, 0);
                Camera camera = InsertCamera();
                // Each camera is named after the requested view string, so names in the result
                // follow the input array.
                camera.Name = standardViewString.ToString();
                cameras.Add(camera);
            }
            return cameras;
        }

        /// <summary>
        /// 获取视图摄像头列表
        /// </summary>
        /// <returns>视图摄像头列表</returns>
        public List<Camera> GetCameras()
        {
            List<Camera> cameras = new List<Camera>();
            // Camera ids are taken as 0 to count - 1, and each camera is wrapped in id order.
            int count = _modelDoc.Extension.GetCameraCount();
            for (int i = 0; i < count; ++i)
            {
                SolidWorks.Interop.sldworks.Camera nativeCamera = _modelDoc.Extension.GetCameraById(i);
                cameras.Add(new Camera(nativeCamera, SWInstance));
            }
            return cameras;
        }

        /// <summary>
        /// 获取当前激活视图的摄像；
        /// 当没有视图时，视图属性被置为default
        /// </summary>
        /// <returns>当前激活视图的摄像头</returns>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public Camera GetCurrentViewAsCamera()
        {
            // No active view gives null. Otherwise the view's own camera is preferred, and only
            // when it has none does this fall back to the document's camera definition, which can
            // also be null.
            if (_modelDoc.ActiveView == null)
            {
                return null;
            }
            ModelView modelView = new ModelView(_modelDoc.ActiveView, this);
            if (modelView.Camera != null)
            {
                return modelView.Camera;
            }
            SolidWorks.Interop.sldworks.Camera camera = _modelDoc.Extension.GetCameraDefinition();
            if (camera == null)
            {
                return null;
            }
            return new Camera(camera, SWInstance);
        }

        /// <summary>
        /// 获取当前激活视图的摄像头
        /// </summary>
        /// <returns>Camera</returns>
        public Camera GetCameraDefinition()
        {
            SolidWorks.Interop.sldworks.Camera camera = _modelDoc.Extension.GetCameraDefinition();
            return camera == null ? null : new Camera(camera, SWInstance);
        }

        /// <summary>
        /// 切换FeatureManager树的显示
        /// </summary>
        public void ToggleFeatureManager()
        {
            // Runs the toggle command, so each call flips the current visibility of the feature
            // tree rather than setting it.
            _modelDoc.Extension.RunCommand((int)swCommands_e.swCommands_Toggle_Featuremanager, "");
        }
        #endregion

        /// <summary>
        /// 激活下一个ModelDocument
        /// </summary>
        public ModelDocument GetNext()
        {
            // Steps to the next document in SolidWorks' list of open documents. The result goes
            // through FromSldWorksInterop so it gets the matching subclass, and null ends the
            // list.
            var modelDoc2 = _modelDoc.GetNext();
            if(modelDoc2 == null)
            {
                return null;
            }
            return ModelDocument.FromSldWorksInterop(modelDoc2, SWInstance);
        }

        public ModelView GetFirstModelView()
        {
            var firstModelView = _modelDoc.GetFirstModelView();
            return firstModelView == null ? null : new ModelView(firstModelView, this);
        }
        public string GetActivePropertyManagerPage()
        {
            return _modelDoc.Extension.GetActivePropertyManagerPage();
        }

        public static bool UpdateReferences(string modelDocPath, string newReferencePath)
        {
            try
            {
                // Works on the file through Document rather than a document open in the session.
                // The file is opened with false as the second argument and disposed when the using
                // block ends.
                using (var document = new Document(modelDocPath, false))
                {
                    var externalReferences = document.GetAllExternalReferences();
                    // A file with no external references succeeds without being saved.
                    if (externalReferences.Count() == 0)
                    {
                        return true;
                    }
                    // Only the first reference is considered. It is replaced only when its
                    // extension matches the new path's, ignoring case; for example, a .SLDPRT
                    // reference can be swapped for a .sldprt path but not for a .sldasm one. The
                    // document is saved either way.
                    var reference = externalReferences.FirstOrDefault();
                    var isReferenceOfSameKind = Path.GetExtension(reference).ToLower() == Path.GetExtension(newReferencePath).ToLower();
                    if (reference != null && isReferenceOfSameKind)
                    {
                        document.ReplaceReference(reference, newReferencePath);
                    }

                    // A save error, like every other exception here, is logged and turned into
                    // false, so the method never throws.
                    var saveResult = document.Save();
                    if (saveResult != SwDmDocumentSaveError.swDmDocumentSaveErrorNone)
                    {
                        throw new SWAPIException($"Failed to save this document {modelDocPath}");
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                SWLogger.Error($"UpdateReferences failed with: {e.Message}");
                return false;
            }
        }

        #region  PDM Related API
        /*Checks if the model document contains all configurations.
         * Internally Used ToLower so it is case insensitive.
         * <partpath> path of the model document to be loaded
         * <configurations> configurations to be checked
         * <activeConfiguration> name of the active configuration
         */
        public static bool ContainsAllConfigurations(string partPath, IEnumerable<string> configurations, out string activeConfiguration)
        {
            Document document = null;
            try
            {
                // A missing file gives false with an empty active configuration name, without
                // opening anything.
                if (!File.Exists(partPath))
                {
                    activeConfiguration = string.Empty;
                    return false;
                }
                // The active configuration is read before the check, so the caller receives it
                // even when some configurations are missing; Document does the comparison.
                document = new Document(partPath, false);
                activeConfiguration = document.GetActiveConfigurationName();
                return document.ContainsAllConfigurations(configurations);
            }
            catch (Exception e)
            {
                SWLogger.Error(ExceptionEx.FunctionFailedError, e);
                activeConfiguration = string.Empty;
                return false;
            }
            finally
            {
                // The finally block runs on every path, including the early return and errors
                // raised before the Document exists, where document is still null.
                document?.Dispose();
            }

        }

        public static IEnumerable<string> GetAllConfigurationNames(string partPath)
        {
            Document document = null;
            try
            {
                // On any failure the error is logged and null is returned, so callers must handle
                // null rather than an empty sequence; the Document is disposed in finally.
                document = new Document(partPath, false);
                return document.GetAllConfigurationNames();
            }
            catch (Exception e)
            {
                SWLogger.Error(ExceptionEx.FunctionFailedError, e);
                return null;
            }
            finally
            {
                document?.Dispose();
            }
        }

        /// <summary>
        /// Gets the model document components count grouped by name
        /// </summary>
        /// <param name="partPath">path of the model document to be loaded</param>
        /// <returns>grouped by components with count</returns>
        public static Dictionary<string, int> GetAllComponentCount(string partPath)
        {
            Document document = null;
            try
            {
                // Same open, query and dispose pattern as above, with null on failure.
                document = new Document(partPath, false);
                return document.GetAllComponentCount();
            }
            catch (Exception ex)
            {
                SWLogger.Error(ExceptionEx.FunctionFailedError, ex);
                return null;
            }
            finally
            {
                document?.Dispose();
            }
        }
        #endregion

        #region Property Getters/Pagemanager
        /*
         * These properties depend on the property manager page currently active in the SolidWorks window
         */
        public bool EditingMaterial
        {
            get
            {
                // Each Editing property asks SolidWorks for the active PropertyManager page name
                // and compares it with a fixed set, so every one of them returns false when no
                // page is open.
                string pageName = GetActivePropertyManagerPage();
                if (string.IsNullOrEmpty(pageName))
                {
                    return false;
                }
                if (pageName == "materialDveColorDlg_c" || pageName == "materialDveMappingDlg_c"
                    || pageName == "materialDveIlluminationDlg_c" || pageName == "materialDveSurfaceFinishDlg_c")
                {
                    return true;
                }
                return false;
            }
        }

        public bool EditingDecal
        {
            get
            {
                string pageName = GetActivePropertyManagerPage();
                if (pageName == "decalDveMaskDlg_c" || pageName == "decalDveColorDlg_c" || pageName == "decalDveIlluminationDlg_c")
                {
                    return true;
                }
                return false;
            }
        }

        public bool EditingScene
        {
            get
            {
                string pageName = GetActivePropertyManagerPage();
                if (pageName == "sceneDveBasicPage_c" || pageName == "sceneDveAdvancedPage_c" || pageName == "sceneDveIlluminationPage_c")
                {
                    return true;
                }
                return false;
            }
        }

        public bool EditingLight
        {
            get
            {
                string pageName = GetActivePropertyManagerPage();
                if (pageName == "uiDveAmbientLightProps_c" || pageName == "uiDveDirectionalLightPropsBasic_c"
                    || pageName == "uiDveDirectionalLightPropsSW_c" || pageName == "uiDvePVDirectionalLightProps_c"
                    || pageName == "uiDveSpotLightPropsBasic_c" || pageName == "uiDveSpotLightPropsSW_c"
                    || pageName == "uiDvePVSpotLightProps_c" || pageName == "uiDvePointLightPropsBasic_c"
                    || pageName == "uiDvePointLightPropsSW_c" || pageName == "uiDvePVPointLightProps_c"
                    || pageName == "uiDveSunLightProps_c" || pageName == "uiDvePVSunLightProps_c")
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region Selection and Objects
        /// <summary>
        /// Accessor function for persisted swSelectionMgr::GetSelectedObjectCount2().
        /// </summary>
        /// <inheritdoc cref="IModelDoc2.SelectionManager.GetSelectedObjectCount2"/>
        public int GetSelectedObjectCount(int mark)
        {
            // Forwards to the cached SelectionManager wrapper. The helpers below pass mark -1,
            // which counts selections regardless of mark.
            return SelectionManager.GetSelectedObjectCount(mark);
        }

        /// <summary>
        /// Accessor function for persisted swSelectionMgr::GetSelectedObject6().
        /// </summary>
        /// <inheritdoc cref="IModelDoc2.SelectionManager.GetSelectedObject6"/>        
        public object GetSelectedObject(int index, int mark)
        {
            return SelectionManager.GetSelectedObject(index, mark);
        }

        /// <summary>
        /// 获取Entity相关的选择信息；
        /// entity 出口类型信息：Body, edge, face, comp, rfplane, empty.
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="selectionString">选择信息</param>
        /// <param name="objectType"> 对象类型名字 </param>
        /// <param name="type"> 选择类型</param>
        /// <returns></returns>
        public bool GetSelectByIdSpecification(Entity entity, out string selectionString, out string objectType, out int type)
        {
            return this.SelectionManager.GetSelectByIdSpecification(entity, out selectionString, out objectType, out type);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public void GetObjectBySelectID(string selectionString)
        {
            bool success = _modelDoc.Extension.SelectByID2(selectionString, "FACE", -0.00697433509299117,
                0.00085197071911125, 0.00599999999997181, false, 0, null, 0);
            int count = SWExtension.SW_GetSelectionManager(_modelDoc).GetSelectedObjectCount2(-1);
            object obj = SWExtension.SW_GetSelectionManager(_modelDoc).GetSelectedObject6(1, -1);
        }

        public List<Face> GetSelectedFaces()
        {
            List<Face> faces = new List<Face>();
            var count = GetSelectedObjectCount(-1);
            // Selection indices are 1-based, so the loop runs from 1 to count. Only selected faces
            // are wrapped; other selected objects are skipped.
            for (int i = 1; i <= count; i++)
            {
                object obj = GetSelectedObject(i, -1);
                if (obj != null)
                {
                    if (obj is Face2 face)
                    {
                        Face f = new Face(face, SWInstance);
                        faces.Add(f);
                    }
                }
            }
            return faces;
        }

        /// <summary>
        /// 获取Face
        /// </summary>
        /// <returns>面的集合</returns>
        public virtual List<Face> GetFaces(bool visibleOnly = true)
        {
            return new List<Face>();
        }

        public Entity GetCorresponding(Entity entity)
        {
            // Both corresponding lookups pass the native object, give null for a null result and
            // otherwise wrap it as a new Entity; they differ only in which native method is
            // called.
            object obj = _modelDoc.Extension.GetCorresponding(entity.AsNativeObject());
            return (obj == null) ? null : new Entity(obj, SWInstance);
        }

        public Entity GetCorrespondingEntity(Entity input)
        {
            object obj = _modelDoc.Extension.GetCorrespondingEntity(input.AsNativeObject());
            return (obj == null) ? null : new Entity(obj, SWInstance);
        }

        public List<Entity> GetSelectedEntities(int mark = -1)
        {
            List<Entity> entities = new List<Entity>();
            // Every non-null selected object is wrapped as an Entity whatever its type, using
            // 1-based indices and the given mark, which defaults to -1.
            var count = GetSelectedObjectCount(mark);
            for (int i = 1; i <= count; i++)
            {
                object obj = GetSelectedObject(i, mark);
                if (obj != null)
                {
                    Entity entity = new Entity(obj, SWInstance);
                    entities.Add(entity);
                }
            }
            return entities;
        }

        /// <summary>
        /// 给出object的唯一id
        /// </summary>
        /// <param name="swObject"></param>
        /// <returns>all references to this object unless swObject is a part or face.</returns>
        public byte[] GetPersistReference(object swObject)
        {
            // A reference that is not a byte array comes back as null through the as cast; the
            // Entity overload below returns the raw object instead.
            object obj = _modelDoc.Extension.GetPersistReference3(swObject);
            return obj as byte[];
        }
        /// <summary>
        /// 给出Entity的唯一id
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>all references to this object unless swObject is a part or face.</returns>
        public object GetPersistReference(Entity entity)
        {
            return _modelDoc.Extension.GetPersistReference3(entity.AsNativeObject());
        }

        public object GetPersistReference(Component component)
        {
            // The cast to object selects the byte-array overload rather than this one, so the call
            // does not recurse.
            return GetPersistReference((object)component._component);
        }

        /// <summary>
        /// 返回一个Object根据persisId(该id是唯一的)
        /// </summary>
        /// <param name="persistId">唯一id</param>
        /// <param name="errorCode">允许为空</param>
        /// <returns>ImSpector this to find out...</returns>
        public object GetObjectByPersistReference3(object persistId, out int errorCode)
        {
            return _modelDoc.Extension.GetObjectByPersistReference3(persistId, out errorCode);
        }
        /// <summary>
        /// 返回一个Component根据persisId(该id是唯一的)
        /// </summary>
        /// <param name="persistId">唯一id</param>
        /// <returns></returns>
        public Component GetComponentByPersistReference3(object persistId)
        {
            // The error code is discarded, and null is returned when nothing is found or the
            // object is not a component.
            object obj = _modelDoc.Extension.GetObjectByPersistReference3(persistId, out int _);
            if (obj == null)
            {
                return null;
            }
            Component2 comp = obj as Component2;
            if (comp == null)
            {
                return null;
            }
            AssemblyDocument assembly = null;
            // The owning assembly comes from the parent component's document. A top-level
            // component, or a parent whose document is not an assembly, gets a null assembly.
            var parentComponent = comp.GetParent();
            if (parentComponent != null)
            {
                if (parentComponent.GetModelDoc2() is AssemblyDoc assemblyDoc)
                {
                    assembly = new AssemblyDocument(assemblyDoc, SWInstance);
                }
            }
            return new Component(comp, assembly);
        }

        /// <summary>
        /// 得到物体的唯一Id,Persist id
        /// </summary>
        /// <remarks> This is largely based on assumption and could be wrong</remarks>
        /// <param name="body"></param>
        /// <param name="isRoot"></param>
        /// <returns></returns>
        public int GetBodyId(Body body, bool isRoot = false)
        {
            // Returns -1 for a null body, a missing persist reference, or a computed offset below
            // 3.
            if (body == null)
            {
                return -1;
            }
            byte[] obj = GetPersistReference((object)body._body);
            if (obj == null)
            {
                return -1;
            }
            //Check if the last few bytes contains ids of feature history
            //if the last few bytes are all zeros then it is most likely a root part
            int cnt = body.GetFeatureCount();

            // The assumption is four bytes for swBody and then 4 bytes for every
            //other previous Solid body created in command manager
            //and finally 4 bytes zeros
            int offset = (obj.Length - ((cnt - 1) * 4)) - 1;

            // The offset is Length - (featureCount - 1) * 4 - 1. Example: a 32-byte reference with
            // a feature count of 2 gives 32 - 4 - 1 = 27. Below 3 there would not be four bytes to
            // read, so -1 is returned.
            if (offset < 3)
            {
                return -1; //something not right
            }
            // isRoot discards the computed offset and reads from byte 23 instead.
            if (isRoot)
            {
                offset = 23; //starting for root
            }
            // Reads four bytes downwards from the offset, most significant first. With offset 27,
            // the id is byte 27 << 24 | byte 26 << 16 | byte 25 << 8 | byte 24, and a top byte of
            // 0x80 or more makes the int negative.
            int id = (obj[offset--] << 24);
            id |= (obj[offset--] << 16);
            id |= (obj[offset--] << 8);
            id |= obj[offset];
            return (id);
        }

        internal bool SelectByID(string name, string type, bool append, int mark)
        {
            // Selects by name and type at zero coordinates. append and mark are passed through, so
            // callers can build up a marked selection over several calls.
            return _modelDoc.Extension.SelectByID2(name, type, 0, 0, 0, append, mark, null, 0);
        }
        #endregion

        #region Rendering and shading

        public int GetTessellationQuality()
        {
            return _modelDoc.GetTessellationQuality();
        }

        /// <summary>
        /// Default will be 1 for low quality else 2 for high quality ref SolidWorks Enum
        /// swTessellationQuality_e
        /// </summary>
        public void SetTessellationQuality(int qualityNum)
        {
            _modelDoc.SetTessellationQuality(qualityNum);
        }

        /// <summary>
        /// Set whether lighting to all referencing part model documents
        /// </summary>
        /// <param name="enabled">Boolean that specifies whether the lighting is activated to all the referencing part model documents.</param>
        public void SetImageQualityApplyToAllReferencedPartDoc(bool enabled)
        {
            // The toggle is written through SW_SetUserPreference, while the getter below reads it
            // straight from the extension with the same toggle and option.
            SWExtension.SW_SetUserPreference(this, swUserPreferenceToggle_e.swImageQualityApplyToAllReferencedPartDoc,
                enabled, swUserPreferenceOption_e.swDetailingNoOptionSpecified);
        }

        /// <summary>
        /// Get whether lighting is applied to all referencing part model documents
        /// </summary>
        /// <returns>Is true, if the lighting is activated to all referenced model documents, otherwise false</returns>
        public bool GetImageQualityApplyToAllReferencedPartDoc()
        {
            return _modelDoc.Extension.GetUserPreferenceToggle((int)swUserPreferenceToggle_e.swImageQualityApplyToAllReferencedPartDoc, (int)swUserPreferenceOption_e.swDetailingNoOptionSpecified);
        }

        public HashSet<Light> GetActiveLights()
        {
            HashSet<Light> lightEnities = new HashSet<Light>();

            // Uses the virtual GetFeatures, which returns an empty list in this base class, so
            // lights are found only for subclasses that override it.
            var features = GetFeatures();
            foreach (Feature feature in features)
            {
                if (feature.TypeName == "EnvFolder")
                {
                    var subFeatures = GetSubFeatures(feature);
                    foreach (Feature f in subFeatures)
                    {
                        // The sub-features of each EnvFolder feature are checked, and those that
                        // convert to a Light are bound to this document and the feature id before
                        // being added.
                        Light light = f.GetLightSpecificFeature();
                        if (light != null)
                        {
                            light.SetProperties(this, f.ID);
                            lightEnities.Add(light);
                        }
                    }
                }
            }

            return lightEnities;
        }

        public void GetLightSourceExtProperty(int id, int propertyId)
        {
            object obj = _modelDoc.GetLightSourceExtProperty(id, propertyId);
        }

        public List<Feature> GetSubFeatures(Feature feature)
        {
            List<Feature> features = new List<Feature>();
            // Walks the sub-feature chain from the first one until GetNextSubFeature returns null,
            // keeping tree order.
            for (var f = feature.GetFirstSubFeature(); f != null; f = f.GetNextSubFeature())
            {
                features.Add(f);
            }

            return features;
        }

        public void Get3rdPartyStorage(string stringIn, bool isStoring)
        {
            _modelDoc.IGet3rdPartyStorage(stringIn, isStoring);
        }

        public double GetVolume()
        {
            // A new mass property object is created on every call, and only its volume is read.
            MassProperty mp = _modelDoc.Extension.CreateMassProperty() as MassProperty;
            return mp.Volume;
        }
        #endregion

        #region Misc

        /// <summary>
        /// 根据尺寸的名称选择对象；appending 显示的是可用的第一个对象
        /// </summary>
        public DisplayDimension SelectDisplayDimension(string selectionName, bool append = false)
        {
            // Uses the older SelectByID, which replaces or appends according to the flag, and then
            // reads selected object 1 at mark 0. With append true, index 1 is still the first
            // object in the selection, which need not be the dimension just selected. A failed
            // select or a non-dimension result throws.
            bool success = _modelDoc.Extension.SelectByID(selectionName, "DIMENSION", 0, 0, 0, append, 0, null);
            if (!success)
            {
                throw new SWAPIException($"Failed to select display dimension {selectionName}");
            }
            object obj = this.SelectionManager.GetSelectedObject(1, 0);
            if (obj is SolidWorks.Interop.sldworks.DisplayDimension displayDimension)
            {
                return new DisplayDimension(displayDimension);
            }
            else
            {
                throw new SWAPIException($"Selected object is not display dimension!");
            }
        }
        #endregion
    } // ModelDocument.Class
} // SW_API.Namespace
