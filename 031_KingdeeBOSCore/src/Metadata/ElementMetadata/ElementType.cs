/*
 * Holds the integer codes that tag forms, entities, controls, fields, bar items, reports and
 * conversion rules in metadata, and describes one element type: its names, its class names and the
 * editable properties it exposes. A caller builds an instance around a dictionary of static
 * property definitions keyed by id, then registers ids with AddPropertyID or AddProperty. Each
 * registration wraps a definition in an ElementProperty and stores it under its property name.
 * ElementPropertys turns that map into a cached list, which the business and appearance filters
 * read. CreateElement and CreateAppearance build the class named in ElementClass or
 * AppearanceClass by reflection, or fall back to a built-in class chosen by Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 元素属性类型
    /// </summary>
    [Serializable]
    public class ElementType
    {
        /// <summary>
        /// Values for the Type property; the switches in GetElementObjectType,
        /// GetAppearanceObjectType, CreateElement and CreateAppearance read them when no class name
        /// is set. TYPE_CONTROL has only an appearance class, and TYPE_BARITEM and TYPE_OPERATION
        /// have neither.
        /// </summary>
        public const int TYPE_FORM               = 1;
        public const int TYPE_ENTITY             = 2;
        public const int TYPE_CONTROL            = 3;
        public const int TYPE_FIELD              = 4;
        public const int TYPE_BARITEM            = 5;
        public const int TYPE_OPERATION          = 6;

        #region 字段类型
        public const int ELEMENTTYPE_TEXTFIELD         = 1;
        public const int ELEMENTTYPE_DECIMALFIELD      = 2;
        public const int ELEMENTTYPE_INTEGERFIELD      = 3;
        public const int ELEMENTTYPE_DATEFIELD         = 4;
        public const int ELEMENTTYPE_DATETIMEFIELD     = 5;
        public const int ELEMENTTYPE_TEXTAREAFIELD     = 6;
        public const int ELEMENTTYPE_ORGFIELD          = 7;
        public const int ELEMENTTYPE_CHECKBOXFIELD     = 8;

        public const int ELEMENTTYPE_BILLNOFIELD       = 12;
        public const int ELEMENTTYPE_BASEDATAFIELD     = 13;
        public const int ELEMENTTYPE_BASEPROPERTYFIELD = 14;
        public const int ELEMENTTYPE_CREATERFIELD      = 17;
        public const int ELEMENTTYPE_USERFIELD         = 18;
        public const int ELEMENTTYPE_LOTFIELD          = 19;
        public const int ELEMENTTYPE_PRICEFIELD        = 20;
        public const int ELEMENTTYPE_AMOUNTFIELD       = 21;
        public const int ELEMENTTYPE_AMOUNTDISPLAYFIELD= 1020;
        public const int ELEMENTTYPE_QTYFIELD          = 22;
        public const int ELEMENTTYPE_CREATEDATEFIELD   = 26;
        public const int ELEMENTTYPE_MODIFYERFIELD     = 27;
        public const int ELEMENTTYPE_MODIFYDATEFIELD   = 28;
        public const int ELEMENTTYPE_PROXYFIELD        = 39;
        public const int ELEMENTTYPE_ASSISTANTFIELD    = 30;
        public const int ELEMENTTYPE_MULASSISTANTFIELD = 31;
        public const int ELEMENTTYPE_GROUPFIELD        = 33;
        public const int ELEMENTTYPE_BILLSTATUSFIELD   = 40;
        public const int ELEMENTTYPE_BILLTYPEFIELD     = 44;
        public const int ELEMENTTYPE_LARGETEXTFIELD    = 45;
        public const int ELEMENTTYPE_BASEQTYFIELD      = 47;
        public const int ELEMENTTYPE_BUSINESSFLOWFIELD = 56;

        public const int ELEMENTTYPE_IMAGEFIELD        = 1011;
        public const int ELEMENTTYPE_ATTACHMENT        = 60014;
        public const int ELEMENTTYPE_IMAGEFILESERVER   = 60015;
        public const int ELEMENTTYPE_ATTACHMENTS       = 60016;

        public const int ELEMENTTYPE_TAXDETAILSUBENTRYENTITY = 60528;
        public const int ELEMENTTYPE_DISAFIELD = 41;
        public const int ELEMENTTYPE_SNSUBENTRYENTITY    = 60531; // 序列号子单据体
        public const int ELEMENTTYPE_MULBASEDATAFIELD    = 24;
        public const int ELEMENTTYPE_ITEMTYPECLASSFIELD  = 15;
        public const int ELEMENTTYPE_ITEMCLASSFIELD      = 16;
        public const int ELEMENTTYPE_COMBOFIELD          = 9;
        public const int ELEMENTTYPE_MULCOMBOFIELD       = 29;
        public const int ELEMENTTYPE_MULTILANGTEXTFIELD  = 36;
        public const int ELEMENTTYPE_BASEDATATEXTFIELD   = 42;
        public const int ELEMENTTYPE_UNITFIELD           = 46;
        public const int ELEMENTTYPE_WATERMARK           = 80236;
        public const int ELEMENTTYPE_ESIGNATURE          = 82479;
        public const int ELEMENTTYPE_RADIOGROUPFIELD     = 32;
        public const int ELEMENTTYPE_RADIOFIELD          = 25;
        public const int ELEMENTTYPE_SINGLEROWENTITY     = 80;
        public const int ELEMENTTYPE_RICHEDITFIELD       = 83;

        public const int ELEMENTTYPE_PRINTTIMES          = 82469;
        public const int ELEMENTTYPE_PRINTDATETIME       = 82472;
        public const int ELEMENTTYPE_PICTURE             = 82473;

        public const int ELEMENTTYPE_PRIVATECOMBO        = 2011;
        public const int ELEMENTTYPE_LARGERICHTEXTFIELD  = 85;
        public const int ELEMENTTYPE_COMBINEFIELD        = 1800;
        public const int ELEMENTTYPE_RELATEDFLEXGROUPFIELD = 60523;
        public const int ELEMENTTYPE_PRINTER             = 84571;//打印机

        public const int ELEMENTTYPE_PRINTEXPORTTIMES    = 84865;
        public const int ELEMENTTYPE_ATTACHMENTDB        = 84;
        public const int ELEMENTTYPE_PRINTACTIONTIMES    = 85738;
        public const int ELEMENTTYPE_TREESUBENTRY        = 88;

        public const int ELEMENTTYPE_MOBILEPROXYENTRY        = 1064;

        public const int ELEMENTTYPE_BILL_MODEL = -100;

        #endregion

        #region 业务对象类型
        public const int ELEMENTTYPE_DYNAMICFORM         = 500;//动态表单
        public const int ELEMENTTYPE_DYNAMICFILTER       = 502;//动态条件过滤

        public const int ELEMENTTYPE_Note                = 600;//批注
        public const int ELEMENTTYPE_DIALOG              = 220;//自定义对话框
        public const int ELEMENTTYPE_COMBINUI            = 210;//集成UI
        public const int ELEMENTTYPE_BILL                = 100;//单据类型
        public const int ELEMENTTYPE_FLEX                = 800;//弹性域类型
        public const int ELEMENTTYPE_LOGBILL             = 2200;//日志构件
        public const int ELEMENTTYPE_BASE                = 400;//基础资料类型
        public const int ELEMENTTYPE_ASSISTANTDATA       = 401;//辅助资料类型
        public const int ELEMENTTYPE_ITEMCLASS           = 402;//物料分类类型
        public const int ELEMENTTYPE_FILTER              = 200;//过滤类型
        public const int ELEMENTTYPE_WORKFLOW            = 300;//工作流
        public const int ELEMENTTYPE_SYSREPORT           = 900;//系统报表类型
        public const int ELEMENTTYPE_EASYSUMMARYREPORT   = 901;//轻量化汇总表
        public const int ELEMENTTYPE_EASYDETAILREPORT    = 902;//轻量化明细表
        public const int ELEMENTTYPE_EASYCROSSREPORT     = 903;//轻量化交叉表
        public const int ELEMENTTYPE_WNREPORT            = 1600;//WN报表类型
        public const int ELEMENTTYPE_BOSEXPRESSION          = 1200;//表达式
        /// <summary>
        /// The form kind whose StrategyType decides field permission deny-first (StrategyType.LimitMode): the business
        /// bill, as MetadataUtil.IsFieldAllow tests it (Enu_BOSElementType.BOS_BizBill).
        /// </summary>
        public const int ElementType_Form = (int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_BOSElementType.BOS_BizBill;

        #endregion

        #region 报表树形节点类型
        public const int ELEMENTTYPE_GRID               = 1000;//网格

        /// <summary>
        /// These report-tree values reuse numbers from the business-object group above (900 to
        /// 903), so a bare value does not tell which group it came from. For example, 901 is both
        /// ELEMENTTYPE_EASYSUMMARYREPORT and ELEMENTTYPE_TREESYSREPORT.
        /// </summary>
        public const int ELEMENTTYPE_SIMPLESYSREPORT    = 900;//系统报表类型
        public const int ELEMENTTYPE_TREESYSREPORT      = 901;//树型报表类型
        public const int ELEMENTTYPE_PAEGEDSYSREPORT    = 902;//分页报表类型
        public const int ELEMENTTYPE_CROSSREPORT        = 904;//交叉报表类型

        public const int ELEMENTTYPE_SQLREPORT          = 903;//SQL报表类型

        #endregion

        #region 转换规则关系

        public const int ELEMENTTYPE_CONVERT            = 700;//转换关系
        public const int ELEMENTTYPE_TRACKER            = 710;//追踪关系

        #endregion

        public const int ELEMENTTYPE_BILLHEAD            = 34;//单据头
        public const int ELEMENTTYPE_SUBBILLHEAD            = 38;//子单据头
        public const int ELEMENTTYPE_BILLBODY               = 35;//单据体
        public const int ELEMENTTYPE_TREEBILLBODY               = 48;//树型单据体
        public const int ELEMENTTYPE_SUBBILLBODY            = 60502;//子单据体
        public const int ELEMENTTYPE_GANTTCHART         = 60530;//甘特图

        public const int ELEMENTTYPE_CUSTOMFILTERPANEL   = 201;    //条件过滤面板
        public const int ELEMENTTYPE_FILTERPANEL   = 202;    //条件过滤面板
        public const int ELEMENTTYPE_SORTPANEL     = 203;    //排序面板
        public const int ELEMENTTYPE_GROUPPANEL    = 204;    //分组面板

        public const int ELEMENTTYPE_COMBINUITOPPANEL = 211;            //集成UI组件
        public const int ELEMENTTYPE_COMBINUIPLUGIN   = 212;            //集成UI插件

        public const int ELEMENTTYPE_TABCONTROL     = 1005;//tabcontrol
        public const int ELEMENTTYPE_TABPAGE        = 1004;//tabpage
        /// <summary>
        /// Same value as ELEMENTTYPE_BILLNOFIELD, so code testing either name matches the same
        /// elements.
        /// </summary>
        public const int ELEMENTTYPE_BILLNO         = 12;//billno
        public const int ELEMENTTYPE_LINKBTN        = 1014;//超链接
        public const int ELEMENTTYPE_BUTTON         = 1002;
        public const int ELEMENTTYPE_SOURCEBILLTYPEFIELD    = 50;//上游单据类型
        public const int ELEMENTTYPE_SOURCEBILLNOFIELD = 51;//上游精确单据编号

        public const int ELEMENTTYPE_ISMULTIORG = 12088;//是否多组织字段，后台唯一，不枚举
        public const int ELEMENTTYPE_CURRENTORGID = 12078;//当前组织id,后台唯一，不枚举


        #region 工具栏类型标识
        public const int BarItemElementType_MenuBar           = 2000;//菜单栏
        public const int BarItemElementType_ToolBar           = 2001;//工具栏
        public const int BarItemElementType_PopupMenu         = 2002;//弹出菜单栏
        public const int BarItemElementType_StatusBar         = 2003;//状态栏
        public const int BarItemElementType_Seperator         = 2004;//分隔符
        public const int BarItemElementType_Button            = 2005;//普通按钮
        public const int BarItemElementType_SplitButton       = 2018;//分割按钮
        public const int BarItemElementType_Check             = 2006;//二态按钮
        public const int BarItemElementType_Combox            = 2007;//组合框
        public const int BarItemElementType_DropDownButton    = 2008;//下拉按钮
        public const int BarItemElementType_SubDropDownButton = 2009;//下层下拉按钮（上面的下拉按钮嵌套另一个下拉按钮时）
        public const int BarItemElementType_TextField         = 2010;//一般文本
        public const int BarItemElementType_SubItem           = 2015;//下层子项（单据体菜单项里的子项菜单）
        public const int BarItemElementType_SubCategory       = 2016;//下层分类（上面的子项如果想再嵌套一个）

        public const int FormElement_WizardStep    = 2017;//向导式填写表单-Step
        #endregion

        public const int ELEMENTTYPE_BASEUNITFIELD      = 52;//单位类型字段

        public const int ELEMENTTYPE_FLEXGROUPFIELD     = 60520;//弹性域组合字段
        public const int ELEMENTTYPE_POSTFIELD               = 90190;//岗位类型字段
        /// <summary>
        /// Aliases that take their value from the ELEMENTTYPE_ constant they name, so the two
        /// spellings can never differ.
        /// </summary>
        public const int ELE_ORG                             = ELEMENTTYPE_ORGFIELD;
        public const int ELE_PRICE                           = ELEMENTTYPE_PRICEFIELD;
        public const int ELE_RADIOBUTTON                     = ELEMENTTYPE_RADIOFIELD;
        public const int ELE_OPTIONGROUP                     = ELEMENTTYPE_RADIOGROUPFIELD;
        // 以下类型此前只以别名出现（ControlElementType、ElementCategory、FormSystemProperties…），在此给出编号
        public const int ELEMENTTYPE_IOSBIZTYPEFIELD         = 90191;//IOS业务类型字段
        public const int ELEMENTTYPE_SCANFIELD               = 90192;//扫描字段
        public const int ELEMENTTYPE_AMOUNTDBENCRYPTFIELD    = 90193;//数据库加密金额字段
        public const int ELEMENTTYPE_COLORFIELD              = 90194;//颜色字段
        public const int ELEMENTTYPE_CHART                   = 90195;//图表
        public const int ELEMENTTYPE_CHARTCONTAINER          = 90196;//图表容器
        public const int ELEMENTTYPE_SCHEDULECHART           = 90197;//排程图
        public const int ELEMENTTYPE_SERIALPORT              = 90198;//串口
        public const int ELEMENTTYPE_PROGRESSFIELD           = 90199;//进度
        public const int ELEMENTTYPE_XMLFIELD                = 90200;//XML编辑器
        public const int ELEMENTTYPE_EXPRESSIONFIELD         = 90201;//表达式
        public const int ELEMENTTYPE_DISCOUNTRATEFIELD       = 90202;//折扣率
        public const int ELEMENTTYPE_F7ANDTEXTFIELD          = 90203;//可录入文本的基础资料
        public const int ELEMENTTYPE_LINE                    = 90204;//线条
        public const int ELEMENTTYPE_OPERATEGROUP            = 90205;//操作分组
        public const int ELEMENTTYPE_JSONWEBCONTROL          = 90206;//JSON网页控件
        public const int ELEMENTTYPE_MULTILINE               = 90207;//多行文本区
        public const int ELEMENTTYPE_SUBSYSTEMSALARY         = 90208;//子系统（薪酬）
        public const int ELEMENTTYPE_SUBSYSTEMCOMMON         = 90209;//子系统（公共）
        // 导入导出过滤元素类型时所用的名字
        public const int TAB_CONTAINER                       = ELEMENTTYPE_TABCONTROL;
        /// <summary>
        /// Each of these equals the ELEMENTTYPE_ constant it is built from, so filters written with
        /// either name select the same elements.
        /// </summary>
        public const int LINE                                = ELEMENTTYPE_LINE;
        public const int OPERATE_GROUP                       = ELEMENTTYPE_OPERATEGROUP;
        public const int JSONWEBCONTROL                      = ELEMENTTYPE_JSONWEBCONTROL;
        public const int MultiLine                           = ELEMENTTYPE_MULTILINE;
        public const int SubsystemSalary                     = ELEMENTTYPE_SUBSYSTEMSALARY;
        public const int SubsystemCommon                     = ELEMENTTYPE_SUBSYSTEMCOMMON;

        /// <summary>
        /// Catalogue of static property definitions keyed by property id, shared with the caller.
        /// It is kept by reference, so entries the caller adds later are visible to AddPropertyID
        /// and GetPropertyById.
        /// </summary>
        private Dictionary<string, StaticElementProperty> m_AllPropertyList;
        /// <summary>
        /// Properties registered on this type, keyed by PropertyName rather than by id. Where two
        /// ids give the same PropertyName, the first one registered is kept.
        /// </summary>
        private Dictionary<string, ElementProperty> _propertyMap;
        /// <summary>
        /// Every id passed to AddPropertyID or AddProperty, recorded even when no definition was
        /// found. Later calls with the same id return at once.
        /// </summary>
        private List<string> _propertyIds;

        /// <summary>
        /// Cached snapshot of _propertyMap values, built by ElementPropertys. Clear resets it to
        /// null, and AddProperty appends to it when it already exists.
        /// </summary>
        private List<ElementProperty> _propertyList;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="allPropertyList">属性字典集合</param>
        public ElementType(Dictionary<string, StaticElementProperty> allPropertyList)
        {
            // Name and Description start as empty LocaleValue objects, so ToString and callers get
            // an object rather than null unless someone assigns null later.
            _propertyIds = new List<string>();
            _propertyMap = new Dictionary<string, ElementProperty>();
            Name = new LocaleValue();
            Description = new LocaleValue();
            m_AllPropertyList = allPropertyList;
        }

        public bool Visible { get; set; }

        public int EntryId { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 缺省图标索引
        /// </summary>
        public string ImgKey { get; set; }

        private LocaleValue _name = null;

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private LocaleValue _description = null;

        /// <summary>
        /// 说明
        /// </summary>
        public LocaleValue Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// 顺序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 业务对象类型
        /// </summary>
        public string ElementClass { get; set; }

        /// <summary>
        /// 业务显示类型
        /// </summary>
        public string AppearanceClass { get; set; }

        /// <summary>
        /// 属性分组ID
        /// 只针对单据属性表单的页面进行分组
        /// </summary>
        public int GroupID { get; set; }

        public override string ToString()
        {
            // Relies on LocaleValue's explicit conversion to string, so the text depends on that
            // conversion and the current locale handling.
            return (string)Name;
        }

        /// <summary>
        /// Forgets every registered id and property and drops the cached list. The shared
        /// catalogue, the names and the class settings stay as they are.
        /// </summary>
        public void Clear()
        {
            _propertyIds.Clear();
            _propertyMap.Clear();
            _propertyList = null;
        }

        /// <summary>
        /// Registers one catalogue property by id. The id is recorded even when the catalogue has
        /// no entry, so a retry after the catalogue gains the entry is ignored.
        /// </summary>
        public void AddPropertyID(string id)
        {
            if (_propertyIds.Contains(id))
                return;
            _propertyIds.Add(id);
            StaticElementProperty sep;
            m_AllPropertyList.TryGetValue(id, out sep);
            // An id missing from the catalogue leaves sep null, and no property is created.
            if (sep != null)
            {
                ElementProperty ep = new ElementProperty(sep);
                // The map key is the definition's PropertyName. A second id with the same
                // PropertyName is recorded in _propertyIds but adds nothing.
                if (!_propertyMap.ContainsKey(ep.PropertyName))
                    _propertyMap.Add(ep.PropertyName, ep);
            }
        }

        /// <summary>
        /// Registers a property under a new id by copying another property's static definition.
        /// Unlike AddPropertyID, it does not need the id to be in the catalogue.
        /// </summary>
        public void AddProperty(string id, ElementProperty epSource)
        {
            // A null epSource still records the id, so a later call with the same id and a real
            // source is skipped.
            if (_propertyIds.Contains(id)) return;

            _propertyIds.Add(id);
            if (epSource != null)
            {
                // The definition is copied before being renamed, so renaming does not change
                // epSource's definition, which other element types may share.
                StaticElementProperty sp = ObjectUtils.CreateCopy(epSource.StaticProperty) as StaticElementProperty;
                // The copy takes the id as its PropertyName, so the map key is the id. For
                // example, AddProperty("MyKey", src) can be found with GetProperty("MyKey") but
                // not with GetPropertyById, which looks in the catalogue.
                sp.PropertyName = id;
                ElementProperty ep = new ElementProperty(sp);
                if (!_propertyMap.ContainsKey(ep.PropertyName))
                {
                    _propertyMap.Add(ep.PropertyName, ep);
                    // Keeps an already built ElementPropertys list in step with the map. When the
                    // list is null, the next read of ElementPropertys rebuilds it from the map.
                    if (_propertyList != null)
                        _propertyList.Add(ep);
                }
            }
        }

        /// <summary>
        /// Registers a catalogue property and then applies the spec's Seq and DefaultValue to it.
        /// The merge runs even when the id was registered earlier, so a later spec overrides an
        /// earlier one on the same property.
        /// </summary>
        public void AddPropertyID(string id, ElementPropertySpec propertySpec)
        {
            AddPropertyID(id);
            ElementProperty ep = GetPropertyById(id);
            if (ep != null)
            {
                // GetPropertyById goes id → catalogue PropertyName → map, so nothing is merged for
                // an id missing from the catalogue.
                MergeProperty(ep, propertySpec);
            }
        }

        /// <summary>
        /// Copies only Seq and DefaultValue; a null property or spec leaves everything unchanged.
        /// </summary>
        private void MergeProperty(ElementProperty property, ElementPropertySpec propertySpec)
        {
            if (property == null || propertySpec == null) return;

            property.Seq = propertySpec.Seq;
            property.DefaultValue = propertySpec.DefaultValue;
        }

        /// <summary>
        /// Returns a new list of properties whose BindingFlags is Business or Both, in
        /// ElementPropertys order. A property marked Both appears here and in
        /// GetAppearancePropertys.
        /// </summary>
        public List<ElementProperty> GetBusinessPropertys()
        {
            List<ElementProperty> businessProperList = new List<ElementProperty>();

            for (int i = 0; i < this.ElementPropertys.Count; i++)
            {
                ElementProperty ep = this.ElementPropertys[i];
                if (ep != null)
                {
                    // The test is an equality check, so a flag value other than Business or Both,
                    // even one combined with Business, is not included.
                    if (ep.BindingFlags == PropertyBindingFlags.Business
                        || ep.BindingFlags == PropertyBindingFlags.Both)
                    {
                        businessProperList.Add(ep);
                    }
                }
            }

            return businessProperList;
        }

        /// <summary>
        /// Same filter as GetBusinessPropertys but for Appearance or Both; the result is a new
        /// list, so callers may change it freely.
        /// </summary>
        public List<ElementProperty> GetAppearancePropertys()
        {
            List<ElementProperty> appearanceProperList = new List<ElementProperty>();

            for (int i = 0; i < this.ElementPropertys.Count; i++)
            {
                ElementProperty ep = this.ElementPropertys[i];
                if (ep != null)
                {
                    if (ep.BindingFlags == PropertyBindingFlags.Appearance
                        || ep.BindingFlags == PropertyBindingFlags.Both)
                    {
                        appearanceProperList.Add(ep);
                    }
                }
            }

            return appearanceProperList;
        }

        /// <summary>
        /// Returns the cached list itself, not a copy, so a caller that adds to or removes from it
        /// changes what later readers see until Clear runs.
        /// </summary>
        public List<ElementProperty> ElementPropertys
        {
            get
            {
                // Built once, and again after Clear; properties added later through AddPropertyID
                // are not reflected in the cached list.
                if (_propertyList == null)
                {
                    List<ElementProperty> propertyList = new List<ElementProperty>();
                    ElementProperty property;
                    // The order follows the enumeration order of _propertyMap's keys.
                    foreach (string id in _propertyMap.Keys)
                    {
                        property = _propertyMap[id];
                        propertyList.Add(property);
                    }
                    this._propertyList = propertyList;
                    propertyList = null;
                }
                return this._propertyList;
            }
        }

        /// <summary>
        /// Looks up by PropertyName (the map key), not by id. Returns null when absent; a null name
        /// throws from Dictionary.TryGetValue.
        /// </summary>
        public ElementProperty GetProperty(string propertyName)
        {
            ElementProperty ep = null;
            _propertyMap.TryGetValue(propertyName, out ep);
            return ep;
        }

        /// <summary>
        /// Turns an id into a PropertyName through the shared catalogue and then reads the map. It
        /// returns null if the id is not in the catalogue or the property was never registered.
        /// </summary>
        public ElementProperty GetPropertyById(string propertyId)
        {
            StaticElementProperty SEP;
            m_AllPropertyList.TryGetValue(propertyId, out SEP);

            if (SEP == null)
                return null;

            // For ids registered through AddProperty, the map key is the id itself, so this
            // catalogue-based lookup may not find them.
            string propertyname = SEP.PropertyName;
            ElementProperty ep = null;
            _propertyMap.TryGetValue(propertyname, out ep);
            return ep;
        }

        /// <summary>
        /// Returns the first registered property named "Key" (any case) whose BindingFlags is
        /// exactly Both, or null. Which one is first follows the map's key enumeration order.
        /// </summary>
        public ElementProperty GetKeyProperty()
        {
            foreach (string key in _propertyMap.Keys)
            {
                ElementProperty property = _propertyMap[key];

                //是实体属性
                if (property.BindingFlags == PropertyBindingFlags.Both
                    && property.PropertyName.Equals("Key", StringComparison.OrdinalIgnoreCase))
                {
                    return property;
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the CLR type for the element side. An explicit ElementClass always wins over
        /// Type.
        /// </summary>
        public Type GetElementObjectType()
        {
            if (!StringUtils.IsEmpty(this.ElementClass))
            {
                // TypesContainer.GetOrRegister resolves the class name; this returns whatever type
                // it gives, without checking Type.
                return TypesContainer.GetOrRegister(this.ElementClass);
            }

            // Only the entity, field and form codes have a built-in element class; TYPE_CONTROL
            // and the other codes give null.
            switch (this.Type)
            {
                case ElementType.TYPE_ENTITY: return typeof(EntityElement.Entity);

                case ElementType.TYPE_FIELD: return typeof(FieldElement.Field);

                case ElementType.TYPE_FORM: return typeof(FormElement.Form);

                default: return null;
            }
        }

        /// <summary>
        /// Appearance counterpart of GetElementObjectType. Here TYPE_CONTROL also maps to a
        /// built-in class, ControlAppearance.
        /// </summary>
        public Type GetAppearanceObjectType()
        {

            if (!StringUtils.IsEmpty(this.AppearanceClass))
            {
                return TypesContainer.GetOrRegister(this.AppearanceClass);
            }
            // Entity, field, form and control codes have built-in appearance classes; any other
            // Type with no AppearanceClass gives null.
            switch (this.Type)
            {
                case ElementType.TYPE_CONTROL: return typeof(ControlElement.ControlAppearance);
                case ElementType.TYPE_ENTITY: return typeof(EntityElement.EntityAppearance);

                case ElementType.TYPE_FIELD: return typeof(FieldElement.FieldAppearance);

                case ElementType.TYPE_FORM: return typeof(FormElement.FormAppearance);
                default: return null;
            }
        }

        /// <summary>
        /// Creates an element with the given key, using the same ElementClass-first rule as
        /// GetElementObjectType. An unknown Type with no class name returns null.
        /// </summary>
        public Element CreateElement(string key)
        {
            AbstractElement aEle = null;
            if (!StringUtils.IsEmpty(this.ElementClass))
            {
                aEle = CreateAbstractElement(this.ElementClass, key);
            }
            else
            {
                switch (this.Type)
                {
                    case ElementType.TYPE_ENTITY: aEle = new EntityElement.Entity(key); break;

                    case ElementType.TYPE_FIELD: aEle = new FieldElement.Field(key); break;

                    case ElementType.TYPE_FORM: aEle = new FormElement.Form(key); break;

                    default: return null;
                }
            }
            // A class named in ElementClass must derive from Element, or this cast throws
            // InvalidCastException.
            return (Element)aEle;
        }

        /// <summary>
        /// Creates an appearance with the given key. AppearanceClass takes priority over Type, and
        /// an unknown Type with no class name returns null.
        /// </summary>
        public Appearance CreateAppearance(string key)
        {
            AbstractElement aEle = null;
            if (!StringUtils.IsEmpty(this.AppearanceClass))
            {
                aEle = CreateAbstractElement(this.AppearanceClass, key);
            }
            else
            {
                switch (this.Type)
                {
                    case ElementType.TYPE_CONTROL: aEle = new ControlElement.ControlAppearance(key); break;
                    case ElementType.TYPE_ENTITY: aEle = new EntityElement.EntityAppearance(key); break;

                    case ElementType.TYPE_FIELD: aEle = new FieldElement.FieldAppearance(key); break;

                    case ElementType.TYPE_FORM: aEle = new FormElement.FormAppearance(key); break;

                    default: return null;
                }
            }
            return (Appearance)aEle;
        }

        /// <summary>
        /// Builds an instance by reflection, passing key to its constructor. The class must derive
        /// from AbstractElement and have a public constructor taking one string.
        /// </summary>
        private AbstractElement CreateAbstractElement(string className, string key)
        {
            Type t = TypesContainer.GetOrRegister(className);
            // Looks for a public instance constructor with exactly one string parameter.
            ConstructorInfo ci = t.GetConstructor(new Type[] { typeof(string) });
            // The key is the only argument passed, so any other setup must happen inside that
            // constructor.
            AbstractElement aEle = (AbstractElement)ci.Invoke(new object[] { key });
            return aEle;
        }
    }
}
