using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

/// <summary>
/// 常量类：标准工艺
/// </summary>
public static class CONST_ENG_Process
{
    /// <summary>
    /// 常量类：基本信息
    /// </summary>
    public static class CONST_FBillHead
    {
        /// <summary>
        /// Header entity key; the ORM name and the table name follow.
        /// </summary>
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary>
        /// ORM entity name of the process.
        /// </summary>
        public const string ENTITY_ORM_ENG_PROCESS = "ENG_PROCESS";
        /// <summary>
        /// Header table; the entry rows live in the separate table given in CONST_FEntity.
        /// </summary>
        public const string ENTITY_TABLE_T_ENG_PROCESS = "T_ENG_PROCESS";

        /// <summary>
        /// 内码
        /// </summary>
        public const string KEY_FID = "FID";

        /// <summary>
        /// 创建者组织
        /// </summary>
        public const string KEY_FCreateOrgId = "FCreateOrgId";
        /// <summary>
        /// Returns the referenced creating organisation object.
        /// </summary>
        public const string ORM_CreateOrgId = "CreateOrgId";
        /// <summary>
        /// The internal ID of the creating organisation.
        /// </summary>
        public const string ORM_CreateOrgId_Id = "CreateOrgId_Id";

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string KEY_FNumber = "FNumber";
        /// <summary>
        /// ORM property name of the number.
        /// </summary>
        public const string ORM_Number = "Number";

        /// <summary>
        /// 使用组织
        /// </summary>
        public const string KEY_FUseOrgId = "FUseOrgId";
        /// <summary>
        /// Returns the referenced use organisation object.
        /// </summary>
        public const string ORM_UseOrgId = "UseOrgId";
        /// <summary>
        /// The internal ID of the use organisation.
        /// </summary>
        public const string ORM_UseOrgId_Id = "UseOrgId_Id";

        /// <summary>
        /// 工艺名称
        /// </summary>
        public const string KEY_FName = "FName";
        /// <summary>
        /// ORM property name of the process name.
        /// </summary>
        public const string ORM_Name = "Name";

        /// <summary>
        /// 时间单位
        /// </summary>
        public const string KEY_FTIMEUNIT = "FTIMEUNIT";
        /// <summary>
        /// ORM names in this group are upper case, while their keys are mixed case.
        /// </summary>
        public const string ORM_TIMEUNIT = "TIMEUNIT";

        /// <summary>
        /// 准备时间
        /// </summary>
        public const string KEY_FSetupTime = "FSetupTime";
        /// <summary>
        /// The key is mixed case but the ORM name is upper case; use each in its own place.
        /// </summary>
        public const string ORM_SETUPTIME = "SETUPTIME";

        /// <summary>
        /// 工作时间
        /// </summary>
        public const string KEY_FWorkTime = "FWorkTime";
        /// <summary>
        /// The key is mixed case but the ORM name is upper case.
        /// </summary>
        public const string ORM_WORKTIME = "WORKTIME";

        /// <summary>
        /// 工作中心
        /// </summary>
        public const string KEY_FWorkCenterID = "FWorkCenterID";
        /// <summary>
        /// Returns the referenced work centre object.
        /// </summary>
        public const string ORM_WORKCENTERID = "WORKCENTERID";
        /// <summary>
        /// The internal ID of the work centre, with an upper-case stem and a mixed-case _Id suffix.
        /// </summary>
        public const string ORM_WORKCENTERID_Id = "WORKCENTERID_Id";

        /// <summary>
        /// 生效日期
        /// </summary>
        public const string KEY_FEffectDate = "FEffectDate";
        /// <summary>
        /// Effective date; with the expire date below it bounds the period the process is valid.
        /// </summary>
        public const string ORM_EffectDate = "EffectDate";

        /// <summary>
        /// 失效日期
        /// </summary>
        public const string KEY_FExpireDate = "FExpireDate";
        /// <summary>
        /// ORM property name of the expire date.
        /// </summary>
        public const string ORM_ExpireDate = "ExpireDate";

        /// <summary>
        /// 备注
        /// </summary>
        public const string KEY_FDescription = "FDescription";
        /// <summary>
        /// ORM property name of the description.
        /// </summary>
        public const string ORM_Description = "Description";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string KEY_FCreatorId = "FCreatorId";
        /// <summary>
        /// Returns the referenced creator object.
        /// </summary>
        public const string ORM_CreatorId = "CreatorId";
        /// <summary>
        /// The internal ID of the creator.
        /// </summary>
        public const string ORM_CreatorId_Id = "CreatorId_Id";

        /// <summary>
        /// 创建日期
        /// </summary>
        public const string KEY_FCreateDate = "FCreateDate";
        /// <summary>
        /// ORM property name of the create date.
        /// </summary>
        public const string ORM_CreateDate = "CreateDate";

        /// <summary>
        /// 修改人
        /// </summary>
        public const string KEY_FModifierId = "FModifierId";
        /// <summary>
        /// Returns the referenced modifier object.
        /// </summary>
        public const string ORM_ModifierId = "ModifierId";
        /// <summary>
        /// The internal ID of the modifier.
        /// </summary>
        public const string ORM_ModifierId_Id = "ModifierId_Id";

        /// <summary>
        /// 修改日期
        /// </summary>
        public const string KEY_FModifyDate = "FModifyDate";
        /// <summary>
        /// Unlike the material template, this ORM name drops the F prefix.
        /// </summary>
        public const string ORM_ModifyDate = "ModifyDate";

        /// <summary>
        /// 审核人
        /// </summary>
        public const string KEY_FApproverId = "FApproverId";
        /// <summary>
        /// Returns the referenced approver object.
        /// </summary>
        public const string ORM_ApproverId = "ApproverId";
        /// <summary>
        /// The internal ID of the approver.
        /// </summary>
        public const string ORM_ApproverId_Id = "ApproverId_Id";

        /// <summary>
        /// 审批日期
        /// </summary>
        public const string KEY_FApproveDate = "FApproveDate";
        /// <summary>
        /// ORM property name of the approve date.
        /// </summary>
        public const string ORM_ApproveDate = "ApproveDate";

        /// <summary>
        /// 文档状态
        /// </summary>
        public const string KEY_FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// ORM property name of the document status.
        /// </summary>
        public const string ORM_DocumentStatus = "DocumentStatus";

        /// <summary>
        /// 禁用人
        /// </summary>
        public const string KEY_FForbidderId = "FForbidderId";
        /// <summary>
        /// Returns the referenced forbidder object.
        /// </summary>
        public const string ORM_ForbidderId = "ForbidderId";
        /// <summary>
        /// The internal ID of the forbidder.
        /// </summary>
        public const string ORM_ForbidderId_Id = "ForbidderId_Id";

        /// <summary>
        /// 禁用日期
        /// </summary>
        public const string KEY_FForbidDate = "FForbidDate";
        /// <summary>
        /// ORM property name of the forbid date.
        /// </summary>
        public const string ORM_ForbidDate = "ForbidDate";

        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string KEY_FForbidStatus = "FForbidStatus";
        /// <summary>
        /// ORM property name of the forbid status.
        /// </summary>
        public const string ORM_ForbidStatus = "ForbidStatus";

    }

    /// <summary>
    /// 常量类：页面部件
    /// </summary>
    public static class CONST_FControl
    {
        /// <summary>
        /// Key of the form root.
        /// </summary>
        public const string KEY__Bill = "_Bill";

        /// <summary>
        /// 基本信息
        /// </summary>
        public const string KEY_FTabHead = "FTabHead";

        /// <summary>
        /// General page inside the head tab.
        /// </summary>
        public const string KEY_FTabHeadGeneral = "FTabHeadGeneral";

        /// <summary>
        /// Other page inside the head tab.
        /// </summary>
        public const string KEY_FTabHeadOther = "FTabHeadOther";

        /// <summary>
        /// 基本信息
        /// </summary>
        public const string KEY_FPanel = "FPanel";

        /// <summary>
        /// 框架的挂接处，关于框架用户使用，请参考《开发指南-界面-页面布局》大纲“框架规范-标准BOS窗体样式介绍”。
        /// </summary>
        public const string KEY_FPanel1 = "FPanel1";

        /// <summary>
        /// 工序明细
        /// </summary>
        public const string KEY_FTabEntry = "FTabEntry";

        /// <summary>
        /// General page inside the entry tab.
        /// </summary>
        public const string KEY_FTabEntryGeneral = "FTabEntryGeneral";

        /// <summary>
        /// 分录面板
        /// </summary>
        public const string KEY_FSpliteContainer = "FSpliteContainer";

    }

    /// <summary>
    /// 常量类：分录
    /// </summary>
    public static class CONST_FEntity
    {
        /// <summary>
        /// Entry entity key; rows are read through the ORM name below and stored in the table after
        /// it.
        /// </summary>
        public const string ENTITY_FEntity = "FEntity";
        /// <summary>
        /// ORM name of the entry collection.
        /// </summary>
        public const string ENTITY_ORM_Entity = "Entity";
        /// <summary>
        /// Entry table, separate from the header table.
        /// </summary>
        public const string ENTITY_TABLE_T_ENG_PROCESSENTRY = "T_ENG_PROCESSENTRY";

        /// <summary>
        /// 分录内码
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";

        /// <summary>
        /// 序号
        /// </summary>
        public const string KEY_FSeq = "FSeq";

        /// <summary>
        /// 资源
        /// </summary>
        public const string KEY_FResourceID = "FResourceID";
        /// <summary>
        /// Returns the referenced resource object.
        /// </summary>
        public const string ORM_RESOURCEID = "RESOURCEID";
        /// <summary>
        /// The internal ID of the resource.
        /// </summary>
        public const string ORM_RESOURCEID_Id = "RESOURCEID_Id";

        /// <summary>
        /// 资源名称
        /// </summary>
        public const string KEY_FResName = "FResName";
        /// <summary>
        /// ORM property name of the resource name.
        /// </summary>
        public const string ORM_RESNAME = "RESNAME";

        /// <summary>
        /// 资源类型
        /// </summary>
        public const string KEY_FResTypeID = "FResTypeID";
        /// <summary>
        /// This holds only a plain value, with no _Id form.
        /// </summary>
        public const string ORM_RESTYPEID = "RESTYPEID";

        /// <summary>
        /// 数量
        /// </summary>
        public const string KEY_FResQty = "FResQty";
        /// <summary>
        /// ORM property name of the resource quantity.
        /// </summary>
        public const string ORM_RESQTY = "RESQTY";

    }

    /// <summary>
    /// 常量类：单据工具栏菜单
    /// </summary>
    public static class CONST_FMenuBill
    {
        /// <summary>
        /// 工具条
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew = "tbNew";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbClose = "tbClose";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 保存下新增
        /// </summary>
        public const string KEY_tbSplitNew = "tbSplitNew";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

        /// <summary>
        /// 附件
        /// </summary>
        public const string KEY_tbAccessory = "tbAccessory";

        /// <summary>
        /// 保存更新
        /// </summary>
        public const string KEY_tbSplitSave = "tbSplitSave";

        /// <summary>
        /// 保存
        /// </summary>
        public const string KEY_tbSave = "tbSave";

        /// <summary>
        /// 暂存
        /// </summary>
        public const string KEY_tbSaveTemp = "tbSaveTemp";

        /// <summary>
        /// 直接审核
        /// </summary>
        public const string KEY_tbSplitApprove = "tbSplitApprove";

        /// <summary>
        /// 审核
        /// </summary>
        public const string KEY_tbApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string KEY_tbReject = "tbReject";

        /// <summary>
        /// 分页按钮
        /// </summary>
        public const string KEY_tbSplitPrevious = "tbSplitPrevious";

        /// <summary>
        /// 上一页
        /// </summary>
        public const string KEY_tbPrevious = "tbPrevious";

        /// <summary>
        /// 首页
        /// </summary>
        public const string KEY_tbFirst = "tbFirst";

        /// <summary>
        /// 分页按钮
        /// </summary>
        public const string KEY_tbSplitNext = "tbSplitNext";

        /// <summary>
        /// 下一页
        /// </summary>
        public const string KEY_tbNext = "tbNext";

        /// <summary>
        /// 尾页
        /// </summary>
        public const string KEY_tbLast = "tbLast";

        /// <summary>
        /// 复制
        /// </summary>
        public const string KEY_tbCopy = "tbCopy";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbPara = "tbPara";

        /// <summary>
        /// 查看序时簿
        /// </summary>
        public const string KEY_tbCallList = "tbCallList";

        /// <summary>
        /// 禁用
        /// </summary>
        public const string KEY_tbForbid = "tbForbid";

        /// <summary>
        /// 反禁用
        /// </summary>
        public const string KEY_tbEnable = "tbEnable";

        /// <summary>
        /// 被分配信息查询
        /// </summary>
        public const string KEY_tbAllocateInquire = "tbAllocateInquire";

        /// <summary>
        /// 分配
        /// </summary>
        public const string KEY_tbAllocate = "tbAllocate";

        /// <summary>
        /// 取消分配
        /// </summary>
        public const string KEY_tbCancelAllocate = "tbCancelAllocate";

    }

    /// <summary>
    /// 常量类：列表工具栏菜单
    /// </summary>
    public static class CONST_FMenuList
    {
        /// <summary>
        /// 工具条
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 新增
        /// </summary>
        public const string KEY_tbNew = "tbNew";

        /// <summary>
        /// 查看
        /// </summary>
        public const string KEY_tbView = "tbView";

        /// <summary>
        /// 删除
        /// </summary>
        public const string KEY_tbDelete = "tbDelete";

        /// <summary>
        /// 过滤
        /// </summary>
        public const string KEY_tbFilter = "tbFilter";

        /// <summary>
        /// 返回
        /// </summary>
        public const string KEY_tbReturn = "tbReturn";

        /// <summary>
        /// 刷新
        /// </summary>
        public const string KEY_tbRefresh = "tbRefresh";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbClose = "tbClose";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 保存下新增
        /// </summary>
        public const string KEY_tbSplitNew = "tbSplitNew";

        /// <summary>
        /// 附件
        /// </summary>
        public const string KEY_tbAccessory = "tbAccessory";

        /// <summary>
        /// 直接审核
        /// </summary>
        public const string KEY_tbSplitApprove = "tbSplitApprove";

        /// <summary>
        /// 审核
        /// </summary>
        public const string KEY_tbApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string KEY_tbReject = "tbReject";

        /// <summary>
        /// 分页按钮
        /// </summary>
        public const string KEY_tbSplitPrint = "tbSplitPrint";

        /// <summary>
        /// 打印
        /// </summary>
        public const string KEY_tbPrint = "tbPrint";

        /// <summary>
        /// 打印预览
        /// </summary>
        public const string KEY_tbPreview = "tbPreview";

        /// <summary>
        /// 导入导出
        /// </summary>
        public const string KEY_tbInputAndOutPut = "tbInputAndOutPut";

        /// <summary>
        /// 导出序时簿
        /// </summary>
        public const string KEY_tbOutputList = "tbOutputList";

        /// <summary>
        /// 导出序时簿
        /// </summary>
        public const string KEY_tbExportBillList = "tbExportBillList";

        /// <summary>
        /// 复制
        /// </summary>
        public const string KEY_tbCopy = "tbCopy";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbPara = "tbPara";

        /// <summary>
        /// 引入
        /// </summary>
        public const string KEY_tbInput = "tbInput";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

        /// <summary>
        /// 禁用
        /// </summary>
        public const string KEY_tbForbid = "tbForbid";

        /// <summary>
        /// 反禁用
        /// </summary>
        public const string KEY_tbEnabe = "tbEnabe";

        /// <summary>
        /// 批量修改
        /// </summary>
        public const string KEY_tbBulkEdit = "tbBulkEdit";

        /// <summary>
        /// 分配
        /// </summary>
        public const string KEY_tbAllocate = "tbAllocate";

        /// <summary>
        /// 取消分配
        /// </summary>
        public const string KEY_tbCancelAllocate = "tbCancelAllocate";

        /// <summary>
        /// 被分配数据查询
        /// </summary>
        public const string KEY_tbAllocateInquire = "tbAllocateInquire";

    }

    /// <summary>
    /// 常量类：功能菜单
    /// </summary>
    public static class CONST_FMenu_FEntity
    {

        /// <summary>
        /// 分录操作栏
        /// </summary>
        public const string KEY_FEntityToolBar = "FEntityToolBar";

        /// <summary>
        /// 新增行
        /// </summary>
        public const string KEY_tbNewEntry = "tbNewEntry";

        /// <summary>
        /// 插入行
        /// </summary>
        public const string KEY_tbInsertEntryRow = "tbInsertEntryRow";

        /// <summary>
        /// 删除行
        /// </summary>
        public const string KEY_tbDeleteEntry = "tbDeleteEntry";

        /// <summary>
        /// 复制行
        /// </summary>
        public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

        /// <summary>
        /// 上移
        /// </summary>
        public const string KEY_tbMoveUp = "tbMoveUp";

        /// <summary>
        /// 下移
        /// </summary>
        public const string KEY_tbMoveDown = "tbMoveDown";

    }
}
