/*
 * Parameter objects for data permission filtering. DataRuleFilterParamenter carries the form id,
 * user, organisation, isolation organisations, groups and a set of switches into a data-rule
 * filter. Its defaults are set in its constructors, and it can be shallow-copied through
 * ICloneable. GroupTreeParameter describes how to load a group tree for a BusinessInfo: the group
 * field, given either as an object or by key, an optional parent group, and whether to filter by
 * the user's group rights, sort, or return group ids.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission.Objects
{
    /// <summary>
    /// 过滤条件参数
    /// </summary>
    [Serializable]
    public class DataRuleFilterParamenter : ICloneable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataRuleFilterParamenter(string strFormId)
        {
            // Default permission item used when the caller does not set PermissionItemId; the
            // setter can replace it.
            PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            FormId = strFormId;
            this.IsLookUp = false;
            // UserId stays 0 until a caller sets it. OrgId and GroupParameters are not assigned
            // here, so they start as 0 and null, while the list and dictionary members start
            // empty.
            this.UserId = 0;
            this.bzIsolateOrgIds = new List<long>();
            this.CustomParams = new Dictionary<string, object>();
            // This constructor always starts at V1; use the two-argument constructor to choose
            // another version.
            this.Version = DataRuleFilterVersion.V1;
            this.IsOrgFilter = true;
            this.GroupIds = new List<long>();
            this.IsGroup = true;
            this.IsSupportSqlParam = true;

            this.IsEnabledObjectDRInLookUp = false;//默认不过滤下级基础资料字段权限
            this.IsIsolationOrgDataRule = true;
            this.IsEnabledBaseDataDRForList = true;
            this.IsEnabledObjDRInParentBaseDataDREmpty = true;
            this.IsEnabledIsolateOrgIds = false;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DataRuleFilterParamenter(string strFormId,DataRuleFilterVersion version)
        {
            // Same defaults as the one-argument constructor except Version, which comes from the
            // caller, so a new default has to be added to both constructors.
            PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            FormId = strFormId;
            this.IsLookUp = false;
            this.UserId = 0;
            this.bzIsolateOrgIds = new List<long>();
            this.CustomParams = new Dictionary<string, object>();
            this.Version = version;
            this.IsOrgFilter = true;
            this.GroupIds = new List<long>();
            this.IsGroup = true;
            this.IsSupportSqlParam = true;

            this.IsEnabledObjectDRInLookUp = false;//默认不过滤下级基础资料字段权限
            this.IsIsolationOrgDataRule = true;
            this.IsEnabledBaseDataDRForList = true;
            this.IsEnabledObjDRInParentBaseDataDREmpty = true;
            this.IsEnabledIsolateOrgIds = false;
        }
        /// <summary>
        /// 父单据类型
        /// </summary>
        public string ParentFormId { get; set; }

        /// <summary>
        /// 权限项
        /// </summary>
        public string PermissionItemId { get; set; }

        /// <summary>
        /// 系统
        /// </summary>
        public String SubSystemId { get; set; }

        /// <summary>
        /// 表单类型
        /// </summary>
        public String FormId { get; private set; }

        /// <summary>
        /// 元数据信息
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 是否选单界面
        /// </summary>
        public bool IsLookUp { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 隔离组织
        /// </summary>
        public List<long> bzIsolateOrgIds { get; set; }

        /// <summary>
        /// 用于数据规则自定义的参数
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }

        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 数据规则方案版
        /// </summary>
        public DataRuleFilterVersion Version { get; set; }

        /// <summary>
        /// 是否组织数据规则过滤
        /// </summary>
        public bool IsOrgFilter { get; set; }

        /// <summary>
        /// 是否按群组进行过滤
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// 用于权限控制的群组字段列表
        /// </summary>
        public List<long> GroupIds { get; set; }

        /// <summary>
        /// 群组字段的Key
        /// </summary>
        public string GroupFieldkey { get; set; }

        /// <summary>
        /// 业务对象加载是可以支持sql参数
        /// </summary>
        public bool IsSupportSqlParam { get; set; }

        /// <summary>
        /// 群组信息，包含群组内容信息与群组类型
        /// </summary>
        public List<DataRuleGroupParameter> GroupParameters { get; set; }

        /// <summary>
        /// 是否启用按基础资料的类型进行过滤（选单），需要配置权限下拉到客户端
        /// </summary>
        public bool IsEnabledObjectDRInLookUp { get; set; }

        /// <summary>
        /// 是否启用多隔离组织权限。
        /// </summary>
        public bool IsIsolationOrgDataRule { get; set; }

        /// <summary>
        /// 单据列表是否过滤基础资料关键字段权限
        /// </summary>
        public bool IsEnabledBaseDataDRForList { get; set; }

        /// <summary>
        /// Has no doc comment; both constructors default it to true.
        /// </summary>
        public bool IsEnabledObjDRInParentBaseDataDREmpty { get; set; }

        /// <summary>
        /// 是否启用多隔离组织。
        /// </summary>
        public bool IsEnabledIsolateOrgIds { get; set; }

        /// <summary>
        /// 是否是报表过滤
        /// </summary>
        public bool IsLoadByRPT { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares bzIsolateOrgIds, GroupIds, CustomParams,
        /// GroupParameters and BusinessInfo with the original. Adding an id to the clone's GroupIds
        /// therefore also changes the original's list.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// 群组树加载参数
    /// </summary>
    public class GroupTreeParameter
    {
        /// <summary>
        /// Protected so every public constructor chains through it. It turns on filtering by group
        /// rule and by group id, turns off look-up mode, and stores the BusinessInfo, whose setter
        /// is private.
        /// </summary>
        protected GroupTreeParameter(BusinessInfo businessInfo)
        {
            this.IsFilterGroupDataRule = true;
            this.IsLookUp = false;
            this.BusinessInfo = businessInfo;
            this.IsFilterGroupID = true;

        }

        /// <summary>
        /// Chooses the group field by object and leaves GroupFiledKey null; ParentGroupId stays 0
        /// unless the three-argument form is used.
        /// </summary>
        public GroupTreeParameter(BusinessInfo businessInfo, GroupField groupField)
            : this(businessInfo)
        {
            this.GroupField = groupField;
        }

        public GroupTreeParameter(BusinessInfo businessInfo, GroupField groupField, long parentGroupId)
            : this(businessInfo)
        {
            this.GroupField = groupField;
            this.ParentGroupId = parentGroupId;
        }
        /// <summary>
        /// Chooses the group field by key and leaves GroupField null; ParentGroupId stays 0 unless
        /// the three-argument form below is used.
        /// </summary>
        public GroupTreeParameter(BusinessInfo businessInfo, string groupFieldkey)
            : this(businessInfo)
        {
            this.GroupFiledKey = groupFieldkey;
        }

        public GroupTreeParameter(BusinessInfo businessInfo, string groupFieldkey, long parentGroupId)
            : this(businessInfo)
        {
            this.GroupFiledKey = groupFieldkey;
            this.ParentGroupId = parentGroupId;
        }

        /// <summary>
        /// 父群组的Id
        /// </summary>
        public long ParentGroupId { get; set; }

        /// <summary>
        /// 权限管控的字段Key
        /// </summary>
        public string GroupFiledKey { get; set; }

        /// <summary>
        /// 群组字段
        /// </summary>
        public GroupField GroupField { get; set; }

        /// <summary>
        /// 权限分组的数据实体信息
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 基础资料父窗口表单类型
        /// </summary>
        public string ParentFormId { get; set; }

        /// <summary>
        /// 是否需要根据用户已有的群组权限，群组树只显示用户有权限的群组节点
        /// </summary>
        public bool IsFilterGroupDataRule { get; set; }

        /// <summary>
        /// 是否是选单界面打开
        /// </summary>
        public bool IsLookUp { get; set; }

        /// <summary>
        /// 是否进行群组排序
        /// </summary>
        public GroupField.GroupFieldSortType? SortType { get; set; }

        /// <summary>
        /// 是否需要获取群组ID
        /// </summary>
        public bool IsFilterGroupID { get; set; }
    }
}
