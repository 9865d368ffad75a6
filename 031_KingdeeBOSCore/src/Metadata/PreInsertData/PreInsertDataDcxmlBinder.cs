/*
 * Binds pre-insert data package XML to ORM entity types, and picks the service object that handles
 * each kind of deserialized package. The static constructor fills two lookup tables once per
 * process. The first maps element names to entity types and is read through TryBindToType while
 * DcxmlSerializer parses package text. The second maps a package's runtime type, by
 * assembly-qualified name, to a "type, assembly" string naming its service class.
 * GetPreInsertDataService resolves that string on first request and caches one instance per
 * package type, and GetPreInsertDataServices lists only those cached instances, sorted by each
 * service's display name for a context.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.Metadata.PreInsertData.Visible;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    ///<summary>
    /// 预制数据包 DC序列化绑定
    ///</summary>
    public class PreInsertDataDcxmlBinder : DcxmlBinder
    {
        #region Private Ctor

        #region Static Ctor

        /// <summary>
        /// 初始化预制数据包dc序列化绑定
        /// </summary>
        static PreInsertDataDcxmlBinder()
        {
            // Starts empty; GetPreInsertDataService fills it lazily, one entry per package type
            // that has actually been requested and whose service class resolved.
            _dctServiceInstance = new Dictionary<string, IPreInsertDataService>();

            // Keys are element names exactly as they appear in package XML, compared
            // case-sensitively by the default comparer; a name missing here makes TryBindToType
            // return false for that element.
            _dctDataEntityType = new Dictionary<string, IDataEntityType>();
            // Dictionary.Add throws on a duplicate key, and an exception in a static constructor
            // leaves the whole binder type unusable, so each element name may be registered only
            // once.
            _dctDataEntityType.Add("ObjectTypePermission", OrmUtils.GetDataEntityType(typeof(ObjectTypePermission)));
            _dctDataEntityType.Add("PermissionItem", OrmUtils.GetDataEntityType(typeof(PermissionItem)));
            _dctDataEntityType.Add("PermissionObject", OrmUtils.GetDataEntityType(typeof(PermissionObject)));
            _dctDataEntityType.Add("PermissionObject_L", OrmUtils.GetDataEntityType(typeof(PermissionObject_L)));
            _dctDataEntityType.Add("PermissionItem_L", OrmUtils.GetDataEntityType(typeof(PermissionItem_L)));
            _dctDataEntityType.Add("PermissionItemSync", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.Metadata.PreInsertData.Permission.PermissionItemSync)));

            // Some element types, such as this one, EnumDetail, CodeRuleEntry and the filter
            // scheme entities below, have no entry in the service table, so
            // GetPreInsertDataService returns null for objects of those types.
            _dctDataEntityType.Add("ObjectTypeRefDetail", OrmUtils.GetDataEntityType(typeof(ObjectTypeRefDetail)));
            _dctDataEntityType.Add("ObjectTypeRefTable", OrmUtils.GetDataEntityType(typeof(ObjectTypeRefTable)));
            _dctDataEntityType.Add("LookUpObject", OrmUtils.GetDataEntityType(typeof(LookUpObject)));

            _dctDataEntityType.Add("NeedTypeBill", OrmUtils.GetDataEntityType(typeof(NeedTypeBill)));
            _dctDataEntityType.Add("NeedTypeBill_L", OrmUtils.GetDataEntityType(typeof(NeedTypeBill_L)));

            _dctDataEntityType.Add("EnumDetail", OrmUtils.GetDataEntityType(typeof(EnumDetail)));//枚举值
            _dctDataEntityType.Add("EnumType", OrmUtils.GetDataEntityType(typeof(EnumType)));//枚举类型
            _dctDataEntityType.Add("EnumTypes", OrmUtils.GetDataEntityType(typeof(EnumTypes)));//枚举类型集合
            _dctDataEntityType.Add("EnumDetail_L", OrmUtils.GetDataEntityType(typeof(EnumDetail_L)));//枚举值
            _dctDataEntityType.Add("EnumType_L", OrmUtils.GetDataEntityType(typeof(EnumType_L)));//枚举类型
            _dctDataEntityType.Add("EnumTypes_L", OrmUtils.GetDataEntityType(typeof(EnumTypes_L)));//枚举类型集合

            _dctDataEntityType.Add("BaseDataType", OrmUtils.GetDataEntityType(typeof(DataType.BaseDataType)));//基础资料类型
            _dctDataEntityType.Add("BaseDataType_L", OrmUtils.GetDataEntityType(typeof(DataType.BaseDataType_L)));//基础资料类型

            _dctDataEntityType.Add("BillCodeRuleCollection", OrmUtils.GetDataEntityType(typeof(BillCodeRuleCollection)));//单据编码方案
            _dctDataEntityType.Add("BillCodeRuleObject", OrmUtils.GetDataEntityType(typeof(BillCodeRuleObject)));//编码规则
            _dctDataEntityType.Add("BillCodeRuleObjects_L", OrmUtils.GetDataEntityType(typeof(BillCodeRuleObjects_L)));//编码规则
            _dctDataEntityType.Add("CodeRuleEntry", OrmUtils.GetDataEntityType(typeof(CodeRuleEntry)));//编码规则明细

            _dctDataEntityType.Add("AssistantPreData", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreData)));//辅助数据类别
            _dctDataEntityType.Add("AssistantPreData_L", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreData_L)));//辅助数据类别
            _dctDataEntityType.Add("AssistantPreDataEntry", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreDataEntry)));//辅助数据明细
            _dctDataEntityType.Add("AssistantPreDataEntry_L", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreDataEntry_L)));//辅助数据明细
            _dctDataEntityType.Add("AssistantPreDatas", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreDatas)));//辅助数据集合
            _dctDataEntityType.Add("AssistantPreDatas_L", OrmUtils.GetDataEntityType(typeof(Assistant.AssistantPreDatas_L)));//辅助数据集合

            _dctDataEntityType.Add("NetWorkCtrlInfo", OrmUtils.GetDataEntityType(typeof(NetWorkCtrl.NetWorkCtrlInfo)));//单据控件主表
            _dctDataEntityType.Add("NetWorkCtrlInfo_L", OrmUtils.GetDataEntityType(typeof(NetWorkCtrl.NetWorkCtrlInfo_L)));//单据控件主表
            _dctDataEntityType.Add("NetworkCtrlMutexObject", OrmUtils.GetDataEntityType(typeof(NetWorkCtrl.NetworkCtrlMutexObject)));//网控互斥账套
            _dctDataEntityType.Add("NetworkCtrlObject", OrmUtils.GetDataEntityType(typeof(NetWorkCtrl.NetworkCtrlObject)));//网控账套
            _dctDataEntityType.Add("NetworkCtrlObject_L", OrmUtils.GetDataEntityType(typeof(NetWorkCtrl.NetworkCtrlObject_L)));//网控账套

            _dctDataEntityType.Add("FilterSchemePreData", OrmUtils.GetDataEntityType(typeof(FilterScheme.FilterSchemePreData)));//过滤方案
            _dctDataEntityType.Add("FilterSchemePreDatas", OrmUtils.GetDataEntityType(typeof(FilterScheme.FilterSchemePreDatas)));//过滤方案组
            _dctDataEntityType.Add("FilterSchemePreData_L", OrmUtils.GetDataEntityType(typeof(FilterScheme.FilterSchemePreData_L)));//过滤方案
            _dctDataEntityType.Add("FilterSchemePreDatas_L", OrmUtils.GetDataEntityType(typeof(FilterScheme.FilterSchemePreDatas_L)));//过滤方案组
            _dctDataEntityType.Add("SchemeEntity", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.CommonFilter.SchemeEntity)));//过滤方案
            _dctDataEntityType.Add("SQLFilterSchemeEntity", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.CommonFilter.SQLFilterSchemeEntity)));//sql过滤方案
            _dctDataEntityType.Add("ListFilterSchemeEntity", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ListFilter.ListFilterSchemeEntity)));//列表查询过滤方案
            _dctDataEntityType.Add("WNReportFilterSchemeEntity", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.WNReportFilter.WNReportFilterSchemeEntity)));//报表查询过滤方案
            _dctDataEntityType.Add("ChartEntity", OrmUtils.GetDataEntityType(typeof(Kingdee.BOS.Core.ChartConfig.ChartEntity)));//仪表方案

            _dctDataEntityType.Add("SingleOrgVisible", OrmUtils.GetDataEntityType(typeof(Visible.SingleOrgVisible)));//单一组织可视类，记录组织相关的可视化属性
            _dctDataEntityType.Add("SingleOrgVisibles", OrmUtils.GetDataEntityType(typeof(Visible.SingleOrgVisibles)));//单一组织可视类集合，是SingleOrgVisible的集合

            _dctDataEntityType.Add("BillMultiView", OrmUtils.GetDataEntityType(typeof(BillMultiView)));//CRM跟进

            _dctDataEntityType.Add("BillMultiView_L", OrmUtils.GetDataEntityType(typeof(BillMultiView_L)));//CRM跟进

            _dctDataEntityType.Add("BillMultiViews", OrmUtils.GetDataEntityType(typeof(BillMultiViews)));//CRM跟进集合

            _dctDataEntityType.Add("BillMultiViews_L", OrmUtils.GetDataEntityType(typeof(BillMultiViews_L)));//CRM跟进集合

            _dctDataEntityType.Add("ReportData", OrmUtils.GetDataEntityType(typeof(ReportData)));//统计声明
            _dctDataEntityType.Add("ReportData_L", OrmUtils.GetDataEntityType(typeof(ReportData_L)));//统计声明
            // Keyed by AssemblyQualifiedName rather than the element name, so a lookup matches
            // only the exact runtime type; a subclass of a registered type has a different name
            // and gets no service.
            _dctServiceClass = new Dictionary<string, string>();

            // The value is a type name and assembly name joined by a comma, the form Type.GetType
            // accepts; the service assembly is loaded only when the service is first requested, so
            // a wrong name shows up then as a null service, not at startup.
            _dctServiceClass.Add(typeof(ObjectTypePermission).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.ObjectTypePermissionPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(PermissionObject).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.PermissionObjectPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(ObjectTypeRefTable).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.ObjectTypeRefTablePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(PermissionObject_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.PermissionObjectPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(LookUpObject).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.LookUpObjectPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(Kingdee.BOS.Core.Metadata.PreInsertData.Permission.PermissionItemSync).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.SyncPermissionItegaldeRo,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(NeedTypeBill).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.NeedTypeBillPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(NeedTypeBill_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.NeedTypeBillPIDService,Kingdee.BOS.App.Core");
            // Several package types share one service class, but the cache is keyed by package
            // type, so EnumTypes, EnumTypes_L, EnumType and EnumType_L can each end up with a
            // separate EnumTypePIDService instance.
            _dctServiceClass.Add(typeof(EnumTypes).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.EnumTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(EnumTypes_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.EnumTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(EnumType).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.EnumTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(EnumType_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.EnumTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(DataType.BaseDataType).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BaseDataTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(DataType.BaseDataType_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BaseDataTypePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(BillCodeRuleCollection).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillCodeRulePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(BillCodeRuleObjects_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillCodeRulePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(NetWorkCtrl.NetWorkCtrlInfo).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.NetworkCtrlPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(NetWorkCtrl.NetWorkCtrlInfo_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.NetworkCtrlPIDService,Kingdee.BOS.App.Core");

            _dctServiceClass.Add(typeof(Assistant.AssistantPreDatas).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.AssistantDataPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(Assistant.AssistantPreDatas_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.AssistantDataPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(Assistant.AssistantPreData).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.AssistantDataPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(Assistant.AssistantPreData_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.AssistantDataPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(FilterScheme.FilterSchemePreDatas).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.FilterSchemePIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(FilterScheme.FilterSchemePreDatas_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.FilterSchemePIDService,Kingdee.BOS.App.Core");

            // Only the collection type is registered here; a lone SingleOrgVisible has an element
            // binding but no service.
            _dctServiceClass.Add(typeof(Visible.SingleOrgVisibles).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.SingleOrgVisiblePIDService,Kingdee.BOS.App.Core");

            _dctServiceClass.Add(typeof(BillMultiView).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillMultiViewPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(BillMultiView_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillMultiViewPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(BillMultiViews).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillMultiViewPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(BillMultiViews_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.BillMultiViewPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(ReportData).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.ReportPIDService,Kingdee.BOS.App.Core");
            _dctServiceClass.Add(typeof(ReportData_L).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PreInsertData.ReportPIDService,Kingdee.BOS.App.Core");
        }

        #endregion

        #endregion

        #region 实现序列化绑定

        /// <summary>
        /// 节点名称与元素类型关系
        /// </summary>
        protected static Dictionary<string, IDataEntityType> _dctDataEntityType;
        /// <summary>
        /// 类型全名与服务类的关系
        /// </summary>
        protected static Dictionary<String, string> _dctServiceClass;

        /// <summary>
        /// 类型全名与服务类实例的关系
        /// </summary>
        protected static Dictionary<String, IPreInsertDataService> _dctServiceInstance;

        /// <summary>
        /// 服务容器（双机切换检测）
        /// </summary>
        protected static ServicesContainer _mapServer = null;

        /// <summary>
        /// 根据文本节点（Element）的名称与属性获取元素类型
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            // The attributes are ignored; only the element name selects the type, and an unknown
            // name leaves result null and returns false.
            return _dctDataEntityType.TryGetValue(elementName, out result);
        }

        /// <summary>
        /// 获取元素对应的类型
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public override IDataEntityType GetDataEntityType(object dataEntity)
        {
            // Uses the object's runtime type instead of either lookup table, so any ORM-mapped
            // object resolves here, registered or not.
            return OrmUtils.GetDataEntityType(dataEntity.GetType());
        }


        #endregion

        #region 预制数据包服务插件获取

        /// <summary>
        /// 根据类型获取预制数据包服务类
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IPreInsertDataService GetPreInsertDataService(IPreInsertData obj)
        {
            // A null package yields no service instead of an exception.
            if (obj == null)
            {
                return null;
            }
            // The assembly-qualified name is the key into both the class table and the instance
            // cache, so the two stay aligned per type.
            string name = obj.GetType().AssemblyQualifiedName;
            // Types with no registered service class return null; callers must treat null as
            // "nothing to run".
            if (!_dctServiceClass.ContainsKey(name))
            {
                return null;
            }
            // Creates the instance only on the first request for this type; later calls reuse it,
            // so one service object is shared by every package of the same type.
            if (!_dctServiceInstance.ContainsKey(name))
            {
                // Type.GetType returns null rather than throwing when the named type or its
                // assembly cannot be found.
                Type type = Type.GetType(_dctServiceClass[name]);
                if (type == null)
                {
                    // Nothing is cached on this path, so every later request for the type tries to
                    // load the class again.
                    return null;
                }
                // Activator.CreateInstance needs a public parameterless constructor, and the cast
                // throws if the class does not implement IPreInsertDataService; on either failure
                // nothing is stored.
                _dctServiceInstance[name] = (IPreInsertDataService)Activator.CreateInstance(type);
            }
            return _dctServiceInstance[name];
        }
        #endregion

        /// <summary>
        /// 获取预制数据包类型所有实例化类。
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEnumerable<IPreInsertDataService> GetPreInsertDataServices(Context ctx)
        {
            // Only services already created by GetPreInsertDataService appear, so before any
            // request this is empty, and a class shared by several package types can appear more
            // than once; OrderBy is deferred, so PreInsertDataName runs and the cache is read when
            // the result is enumerated.
            return _dctServiceInstance.Values.OrderBy(o => o.PreInsertDataName(ctx));
        }
    }
}
