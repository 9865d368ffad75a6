/*
 * Holds a business object's form-level metadata and turns parts of it into runtime objects: key
 * column and field names, business settings, operations and plugin configuration. Both
 * constructors go through Init, so collections start empty rather than null. GetPkFieldType and
 * GetPkFieldDbType map the same PkFieldType to a CLR type and a column type. The Register methods
 * add FFormId and msterID properties to a header DynamicObjectType and cache them in
 * non-serialized fields, so they must be called before the matching getters return anything. The
 * Create methods build plugins from enabled configs in OrderId order, and GetForgaldeRoProvider
 * assembles the services a form needs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 表单元素：业务对象（单据、基础资料、动态表单、报表…）本身的元数据
    /// </summary>
    [Serializable]
    public class Form : Element
    {
        /// <summary>表单内码属性在数据包中的名字</summary>
        public const string FormIdPropertyName = "FFormId";

        /// <summary>基础资料主内码属性在数据包中的名字</summary>
        public const string MasterIdPropertyName = "msterID";

        /// <summary>
        /// Both constructors end in Init, so a form built either way has empty collections and FID
        /// as its key column.
        /// </summary>
        public Form()
            : base()
        {
            this.Init();
        }

        public Form(string key)
            : base(key)
        {
            this.Init();
        }

        /// <summary>
        /// Creates the operation, plugin, group and tracker lists and the link, permission and
        /// interface objects, so code reading them right after construction need not check for
        /// null.
        /// </summary>
        private void Init()
        {
            this.FormOperations = new List<FormOperation>();
            this.WebFormBuilderPlugins = new List<PlugIn>();
            this.FormPlugins = new List<PlugIn>();
            this.ListPlugins = new List<PlugIn>();
            this.FormGroups = new List<FormGroup>();
            this.BillTrackers = new List<BillTrackerElement>();
            this.LinkSet = new LinkTableSet();
            this.PermissionConfig = new PermissionConfig();
            this.FuncInterfaces = new ObjectFuncInterfaces();
            // Matches the DefaultValue on PkFieldName, so the constructed value and the declared
            // default agree.
            this.PkFieldName = "FID";
        }

        #region 主键与关键字段

        /// <summary>主键字段名</summary>
        [SimpleProperty]
        [DefaultValue("FID")]
        public string PkFieldName { get; set; }

        /// <summary>主键类型</summary>
        [SimpleProperty]
        public EnumPkFieldType PkFieldType { get; set; }

        /// <summary>基础资料主内码字段名（多组织下同一资料各组织共用的内码）</summary>
        [SimpleProperty]
        public string MasterPKFieldName { get; set; }

        /// <summary>表单内码字段名（多个表单共用一张表时区分行）</summary>
        [SimpleProperty]
        public string FormIdFieldName { get; set; }

        [SimpleProperty]
        public string NumberFieldKey { get; set; }

        [SimpleProperty]
        public string NameFieldKey { get; set; }

        [SimpleProperty]
        public string DocumentStatusFieldKey { get; set; }

        [SimpleProperty]
        public string CreateOrgFieldKey { get; set; }

        [SimpleProperty]
        public string UseOrgFieldKey { get; set; }

        #endregion

        #region 业务属性

        [SimpleProperty]
        public string SubsysId { get; set; }

        [SimpleProperty]
        public int ModeTypeSubId { get; set; }

        /// <summary>基础资料的控制策略（0 不控制，2 分配…）</summary>
        [SimpleProperty]
        public int StrategyType { get; set; }

        [SimpleProperty]
        public int IsCanIssue { get; set; }

        [SimpleProperty]
        public int IsNotUseFormIdForFilter { get; set; }

        [SimpleProperty]
        public int BaseDataSeqType { get; set; }

        [SimpleProperty]
        public bool IsBaseDataTypeControl { get; set; }

        [SimpleProperty]
        public bool DataMonitorEnabled { get; set; }

        [SimpleProperty]
        public bool IsDisableCache { get; set; }

        [SimpleProperty]
        public string ListObject { get; set; }

        /// <summary>过滤方案所用的过滤表单</summary>
        [SimpleProperty]
        public string FilterObject { get; set; }

        /// <summary>列表缺省排序字段</summary>
        [SimpleProperty]
        public string ListSortField { get; set; }

        /// <summary>表单服务名（打开表单时的服务）</summary>
        [SimpleProperty]
        public string ForgaldeRoName { get; set; }

        /// <summary>是否记录操作日志（0 否）</summary>
        [SimpleProperty]
        public int WriteOperateLog { get; set; }

        [CollectionProperty]
        public List<FormGroup> FormGroups { get; set; }

        /// <summary>列表的快捷过滤字段</summary>
        [CollectionProperty]
        public List<QKFField> ListQKFFields { get; set; }

        [SimpleProperty]
        public string ParameterObjectId { get; set; }

        [SimpleProperty]
        public string DataRuleObject { get; set; }

        [SimpleProperty]
        public string PermissionObjectId { get; set; }

        /// <summary>是否受权限控制（0 否，1 是）</summary>
        [SimpleProperty]
        public int SupportPermissionControl { get; set; }

        [ComplexProperty]
        public PermissionConfig PermissionConfig { get; set; }

        [SimpleProperty]
        public string BillCodeRule { get; set; }

        [SimpleProperty]
        public string BillTypePara { get; set; }

        [SimpleProperty]
        public string Note { get; set; }

        [ComplexProperty]
        public AttachmentMenuControlInfo AttachmentMenuControlInfo { get; set; }

        [ComplexProperty]
        public LinkTableSet LinkSet { get; set; }

        [CollectionProperty]
        public List<BillTrackerElement> BillTrackers { get; set; }

        [ComplexProperty]
        public ObjectFuncInterfaces FuncInterfaces { get; set; }

        /// <summary>多级审批实体</summary>
        public Entity MultiApprovalEntity { get; set; }

        public EntityAppearance MultiApprovalEntityAppearance { get; set; }

        /// <summary>凭证信息实体</summary>
        public Entity VchEntity { get; set; }

        public EntityAppearance VchEntityAppearance { get; set; }

        #endregion

        #region 操作

        [CollectionProperty]
        public List<FormOperation> FormOperations { get; set; }

        /// <summary>按操作代码（忽略大小写）找表单操作</summary>
        public FormOperation GetOperation(string operationKey)
        {
            // A missing operation list or a blank key gives null rather than throwing.
            if (this.FormOperations == null || string.IsNullOrWhiteSpace(operationKey))
            {
                return null;
            }
            // Matching ignores case, so "save" finds an operation coded Save. With duplicate codes
            // the first in list order wins, and no match gives null.
            return this.FormOperations.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Operation, operationKey));
        }

        #endregion

        #region 主键类型

        public Type GetPkFieldType()
        {
            // Keep this in step with GetPkFieldDbType: INT pairs int with INT, STRING pairs string
            // with VARCHAR(36), and every other value pairs long with BIGINT.
            switch (this.PkFieldType)
            {
                case EnumPkFieldType.INT:
                    return typeof(int);
                case EnumPkFieldType.STRING:
                    return typeof(string);
                default:
                    return typeof(long);
            }
        }

        /// <summary>主键在建表语句中的类型</summary>
        public string GetPkFieldDbType()
        {
            // Any PkFieldType other than INT or STRING falls to BIGINT, the same catch-all that
            // makes GetPkFieldType return long.
            switch (this.PkFieldType)
            {
                case EnumPkFieldType.INT:
                    return "INT";
                case EnumPkFieldType.STRING:
                    return "VARCHAR(36)";
                default:
                    return "BIGINT";
            }
        }

        #endregion

        #region 数据包附加属性

        /// <summary>
        /// Marked NonSerialized, so a deserialized form has both cached properties null until the
        /// Register methods run again on a type.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _formIdDynamicProperty;

        [NonSerialized]
        private DynamicProperty _masterIdDynamicProperty;

        /// <summary>
        /// Null when FormIdFieldName was blank at the last RegisterFormIdDynamicProperty call, or
        /// when that method was never called.
        /// </summary>
        public DynamicProperty FormIdDynamicProperty
        {
            get { return this._formIdDynamicProperty; }
        }

        public DynamicProperty MasterIdDynamicProperty
        {
            get { return this._masterIdDynamicProperty; }
        }

        /// <summary>有表单内码字段时，在单据头类型上登记 FFormId 属性，缺省值为本表单标识</summary>
        public void RegisterFormIdDynamicProperty(DynamicObjectType dt)
        {
            // Clearing the cache here keeps the getter from returning a property left over from an
            // earlier type.
            if (string.IsNullOrWhiteSpace(this.FormIdFieldName))
            {
                this._formIdDynamicProperty = null;
                return;
            }
            // An FFormId property already on the type is reused rather than registered twice;
            // otherwise a string property is added with FormIdFieldName as its alias.
            this._formIdDynamicProperty = dt.Properties.ContainsKey(FormIdPropertyName)
                ? dt.Properties[FormIdPropertyName]
                : dt.RegisterSimpleProperty(FormIdPropertyName, typeof(string), this.Id, false,
                    new SimplePropertyAttribute { Alias = this.FormIdFieldName });
        }

        /// <summary>有主内码字段时，在单据头类型上登记 msterID 属性，类型与主键相同</summary>
        public void RegisterMasterIdDynamicProperty(DynamicObjectType dt, Type pkType)
        {
            // Same pattern as the form id: a blank master key column clears the cached property.
            if (string.IsNullOrWhiteSpace(this.MasterPKFieldName))
            {
                this._masterIdDynamicProperty = null;
                return;
            }
            // The property type is whatever the caller passes, so it should match the key type,
            // for example typeof(long) when GetPkFieldType returns long. Null is passed where the
            // form id path passes Id.
            this._masterIdDynamicProperty = dt.Properties.ContainsKey(MasterIdPropertyName)
                ? dt.Properties[MasterIdPropertyName]
                : dt.RegisterSimpleProperty(MasterIdPropertyName, pkType, null, false,
                    new SimplePropertyAttribute { Alias = this.MasterPKFieldName });
        }

        #endregion

        #region 插件

        /// <summary>表单插件</summary>
        [CollectionProperty]
        public List<PlugIn> FormPlugins { get; set; }

        /// <summary>列表插件</summary>
        [CollectionProperty]
        public List<PlugIn> ListPlugins { get; set; }

        /// <summary>按表单插件配置创建插件，停用的跳过，创建失败的不加入</summary>
        public virtual List<AbstractDynamicFormPlugIn> CreateFormPlugIns()
        {
            // Each call builds a new list; a null FormPlugins is treated as empty.
            List<AbstractDynamicFormPlugIn> list = new List<AbstractDynamicFormPlugIn>();
            // Disabled entries are skipped, and the rest are created in ascending OrderId; OrderBy
            // is stable, so equal OrderIds keep their configured order. Example: OrderIds 2, 1 and
            // a disabled 0 yield the plugins for 1, then 2.
            foreach (PlugIn plugIn in (this.FormPlugins ?? new List<PlugIn>()).Where(p => p.IsEnabled).OrderBy(p => p.OrderId))
            {
                AbstractDynamicFormPlugIn instance = CreateFormPlugIn(this, plugIn);
                // CreateFormPlugIn returns null on any failure, so the result can be shorter than
                // the number of enabled entries.
                if (instance != null)
                {
                    list.Add(instance);
                }
            }
            return list;
        }

        /// <summary>按列表插件配置创建插件，停用的跳过，创建失败的不加入</summary>
        public virtual List<AbstractDynamicFormPlugIn> CreateListPlugIns()
        {
            List<AbstractDynamicFormPlugIn> list = new List<AbstractDynamicFormPlugIn>();
            foreach (PlugIn plugIn in (this.ListPlugins ?? new List<PlugIn>()).Where(p => p.IsEnabled).OrderBy(p => p.OrderId))
            {
                AbstractDynamicFormPlugIn instance;
                try
                {
                    // Script plugins become PythonListPlugIn here, where form plugins use
                    // PythonPlugIn. Other entries are resolved by class name, and the cast means a
                    // class not derived from AbstractDynamicFormPlugIn throws and is dropped by
                    // the catch.
                    instance = plugIn.PlugInType == 1
                        ? new PythonListPlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript)
                        : (AbstractDynamicFormPlugIn)Activator.CreateInstance(TypesContainer.GetOrRegister(plugIn.ClassName));
                }
                catch (Exception)
                {
                    // Any failure, from an unresolved type to a failed script build, leaves the
                    // entry out instead of stopping the other plugins.
                    instance = null;
                }
                if (instance != null)
                {
                    list.Add(instance);
                }
            }
            return list;
        }

        /// <summary>创建一个表单插件：Python 脚本插件（PlugInType 1）或按类名创建；失败时为 null</summary>
        protected static AbstractDynamicFormPlugIn CreateFormPlugIn(Form form, PlugIn plugIn)
        {
            try
            {
                // PlugInType 1 marks a script plugin built from the compiled script, base code and
                // script text; any other value is treated as a class name.
                if (plugIn.PlugInType == 1)
                {
                    return new PythonPlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript);
                }
                Type type = TypesContainer.GetOrRegister(plugIn.ClassName);
                return (AbstractDynamicFormPlugIn)Activator.CreateInstance(type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>网页控件生成插件</summary>
        [CollectionProperty]
        public List<PlugIn> WebFormBuilderPlugins { get; set; }

        public virtual List<AbstractDynamicWebFormBuilderPlugIn> CreateWebFormBuilderPlugIns()
        {
            List<AbstractDynamicWebFormBuilderPlugIn> list = new List<AbstractDynamicWebFormBuilderPlugIn>();
            // A null list yields an empty list rather than null.
            if (this.WebFormBuilderPlugins == null)
            {
                return list;
            }
            // Same filtering and ordering as the form plugins: enabled entries only, in ascending
            // OrderId.
            foreach (PlugIn plugIn in this.WebFormBuilderPlugins.Where(p => p.IsEnabled).OrderBy(p => p.OrderId))
            {
                AbstractDynamicWebFormBuilderPlugIn newPlugIn = this.CreateWebFormBuilderPlugIn(plugIn);
                if (newPlugIn != null)
                {
                    list.Add(newPlugIn);
                }
            }
            return list;
        }

        /// <summary>按插件类名创建；脚本插件（PlugInType 1）用脚本插件包装</summary>
        protected AbstractDynamicWebFormBuilderPlugIn CreateWebFormBuilderPlugIn(PlugIn plugIn)
        {
            if (plugIn == null)
            {
                return null;
            }
            // The script check comes before the class name check, so a script plugin without a
            // class name is still created.
            if (plugIn.PlugInType == 1)
            {
                return new PythonFormBuilderPlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript);
            }
            if (string.IsNullOrWhiteSpace(plugIn.ClassName))
            {
                return null;
            }
            // Errors while resolving or creating the class are not caught here and reach the
            // caller of CreateWebFormBuilderPlugIns.
            Type type = TypesContainer.GetOrRegister(plugIn.ClassName);
            return (AbstractDynamicWebFormBuilderPlugIn)Activator.CreateInstance(type);
        }

        #endregion

        #region 服务

        /// <summary>
        /// 表单运行所需服务的提供者：插件代理、缺省值计算、数据库模型服务
        /// </summary>
        public virtual IResourceServiceProvider GetForgaldeRoProvider(bool isMobile = false)
        {
            ForgaldeRoProvider provider = new ForgaldeRoProvider();
            // The two plugin proxies are always registered; the three services below are
            // registered only when their types resolve.
            provider.Add(typeof(DynamicFormViewPlugInProxy), new DynamicFormViewPlugInProxy());
            provider.Add(typeof(DynamicFormModelPlugInProxy), new DynamicFormModelPlugInProxy());
            // Resolving by assembly-qualified name means the implementing assembly only has to be
            // present at run time.
            AddServiceByName(provider, typeof(IDefaultValueCalculator),
                "Kingdee.BOS.Business.DynamicForm.DefaultValue.DefaultValueCalculator,Kingdee.BOS.Business.DynamicForm");
            AddServiceByName(provider, typeof(IDBModelService),
                "Kingdee.BOS.Business.DynamicForm.DBModel.DBModelService,Kingdee.BOS.Business.DynamicForm");
            AddServiceByName(provider, typeof(ISysParamterService), "Kingdee.BOS.App.Core.SystemParameterService,Kingdee.BOS.App.Core");
            return provider;
        }

        /// <summary>服务实现所在的程序集不在时不登记，取服务的地方得到 null</summary>
        protected static void AddServiceByName(ForgaldeRoProvider provider, Type serviceType, string typeName)
        {
            // Type.GetType with false returns null instead of throwing when the type or its
            // assembly cannot be found, so a missing assembly just skips registration.
            Type type = Type.GetType(typeName, false);
            if (type != null)
            {
                // The instance is created once here and registered under the service interface,
                // not under its own type.
                provider.Add(serviceType, Activator.CreateInstance(type));
            }
        }

        #endregion
    }
}
