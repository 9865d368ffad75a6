namespace Kingdee.BOS.Workflow.Models.Members
{
    /// <summary>
    /// 人员组合逻辑类型
    /// </summary>
    public enum CombinationLogic
    {
        /// <summary>
        /// Zero is invalid data here, not an empty combination.
        /// </summary>
        None = 0,//未知，为非法数据逻辑
        And = 1,//与非
        Or = 2,//或非
        Ex = 3//异或非
    }

    /// <summary>
    /// 部门的参与者层级
    /// </summary>
    public enum DepartmentLatitude
    {
        /// <summary>
        /// Zero has no meaning and is treated as invalid.
        /// </summary>
        None = 0,//无默认值，为非法数据
        PersonsResponsible = 1,//部门负责人
        DirectlyUnder = 2, //直属人员
        All = 3,// 部门全部人
        CreaterDepartment = 4,
        CurrentParticipantDepartment = 5,
        PreviousParticipantDepartment = 6,
    }

    /// <summary>
    /// 部门参与者的格式类别
    /// </summary>
    public enum DepartmentMemeberType
    {
        None = 0,
        /// <summary>
        /// A constant holds the department id itself.
        /// </summary>
        Const = 1,//常量型，值就是部门Id
        Variable = 2//变量型值格式如：##varDeptField##
    }

    /// <summary>
    /// 参照部门的参与者层级
    /// </summary>
    public enum ReferenceLatitude
    {
        /// <summary>
        /// Zero has no meaning and is treated as invalid.
        /// </summary>
        None = 0,//无默认值，为非法数据
        DirectSuperior = 1,//直属上级
        IndirectSuperior = 2,//间接上级部门负责人
        Self = 3,//本部门任一人员
        DirectSubordinates = 4,//直属下级 
        IndirectSubordinates = 5,//间接下级部门
    }

    /// <summary>
    /// 流程角色成员类型
    /// </summary>
    public enum WFRoleMemberType
    {
        /// <summary>
        /// When stored, zero stands for all member types rather than none.
        /// </summary>
        None = 0,//无默认值,存在数据中none代表全部人员类型
        Emp = 1,//人员常量
        Post = 2,//职位常量
        Dept = 3,//部门常量
    }
}
