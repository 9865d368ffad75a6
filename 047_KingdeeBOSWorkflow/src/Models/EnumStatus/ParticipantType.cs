namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 成员类型
    /// </summary>
    public enum ParticipantType
    {
        /// <summary>
        /// Zero marks an unset or unrecognised participant type.
        /// </summary>
        UnKnow = 0,
        /// <summary>
        /// 用户
        /// </summary>
        User = 1,
        /// <summary>
        /// 聘用者
        /// </summary>
        Staff = 2,
        /// <summary>
        /// 职位
        /// </summary>
        Post = 3,
        /// <summary>
        /// 外部联系人
        /// </summary>
        Contact = 4,
        /// <summary>
        /// 部门
        /// </summary>
        Department = 5,
        /// <summary>
        /// 角色
        /// </summary>
        Role = 6,
        /// <summary>
        /// 操作员
        /// </summary>
        Operator = 7,
        /// <summary>
        /// 客户联系人
        /// </summary>
        CustomerContact = 8,
        /// <summary>
        /// 供应商联系人
        /// </summary>
        SupplierContact = 9,
        /// <summary>
        /// 组织
        /// </summary>
        Organization = 10,
        /// <summary>
        /// 人员
        /// </summary>
        Empinfo = 11,
        /// <summary>
        /// 动态
        /// </summary>
        Field = 12,
        /// <summary>
        /// 用户集合
        /// </summary>
        Users = 14,
        /// <summary>
        /// 职位集合
        /// </summary>
        Posts = 15,
        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 99,
        /// <summary>
        /// 联系人变量
        /// </summary>
        ContactVariable = 100,
        CanJiaRenLeiXingWeiKong = 101,
        Member = 102,
        NotSupport = 103,
        BaseProperty = 104,
        Customer = 105,
        Supplier = 106,
        动态文本参数 = 107,
        基础资料属性 = 108,
        多组织 = 109,
        组织架构 = 110,
        活动节点变量 = 111,
        域账户 = 112,
        流程实例 = 113,
        提交人 = 114,
        审批人 = 115,
        CC人员 = 116,
        FreeText = 117,
        DynamicFromRuntimeMultiUser = 118,
        DynamicMultiPostFromRuntimeMultiUser = 119,
    }
}
