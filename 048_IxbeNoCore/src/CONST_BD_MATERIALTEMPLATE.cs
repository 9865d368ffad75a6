using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

/// <summary>
/// 常量类：物料通用档案
/// </summary>
public static class CONST_BD_MATERIALTEMPLATE
{
    /// <summary>
    /// 常量类：基本信息
    /// </summary>
    public static class CONST_FBillHead
    {
        /// <summary>
        /// Entity key of the header; the ENTITY_TABLE constant below is the physical table behind
        /// it.
        /// </summary>
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary>
        /// Database table name, for raw SQL; use the KEY_ and ORM_ constants when going through the
        /// metadata model instead.
        /// </summary>
        public const string ENTITY_TABLE_T_BD_MATERIALTEMPLATE = "T_BD_MATERIALTEMPLATE";
        /// <summary>
        /// 内码
        /// </summary>
        public const string KEY_FID = "FID";

        /// <summary>
        /// 编码
        /// </summary>
        public const string KEY_FNumber = "FNumber";
        /// <summary>
        /// The KEY_ constant is the field key used by forms and filters, while ORM_ is the property
        /// name inside the data entity; the two differ by the leading F.
        /// </summary>
        public const string ORM_Number = "Number";

        /// <summary>
        /// 文档状态
        /// </summary>
        public const string KEY_FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// Read from the data entity by this name, not by the F-prefixed field key.
        /// </summary>
        public const string ORM_DocumentStatus = "DocumentStatus";

        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string KEY_FForbidStatus = "FForbidStatus";
        /// <summary>
        /// ORM property name of the forbid status.
        /// </summary>
        public const string ORM_ForbidStatus = "ForbidStatus";


        /// <summary>
        /// 模板名称
        /// </summary>
        public const string KEY_FName = "FName";
        /// <summary>
        /// ORM property name of the template name.
        /// </summary>
        public const string ORM_Name = "Name";

        /// <summary>
        /// 备注
        /// </summary>
        public const string KEY_FDescription = "FDescription";
        /// <summary>
        /// ORM property name of the description.
        /// </summary>
        public const string ORM_Description = "Description";

        /// <summary>
        /// 创建组织
        /// </summary>
        public const string KEY_FCreateOrgId = "FCreateOrgId";
        /// <summary>
        /// Base data fields have two ORM names: this one returns the referenced object, and the _Id
        /// form returns only its internal ID.
        /// </summary>
        public const string ORM_CreateOrgId = "CreateOrgId";
        /// <summary>
        /// The internal ID of the creating organisation, read without loading the referenced
        /// object.
        /// </summary>
        public const string ORM_CreateOrgId_Id = "CreateOrgId_Id";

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
        /// 创建日期
        /// </summary>
        public const string KEY_FCreateDate = "FCreateDate";
        /// <summary>
        /// ORM property name of the create date.
        /// </summary>
        public const string ORM_CreateDate = "CreateDate";

        /// <summary>
        /// 修改日期
        /// </summary>
        public const string KEY_FModifyDate = "FModifyDate";
        /// <summary>
        /// Unlike the other ORM names here, this one keeps the F prefix, so it equals the field
        /// key; dropping the prefix would not match.
        /// </summary>
        public const string ORM_FModifyDate = "FModifyDate";

        /// <summary>
        /// 默认模板
        /// </summary>
        public const string KEY_FIsDefaultTemplate = "FIsDefaultTemplate";
        /// <summary>
        /// ORM property name of the default-template flag.
        /// </summary>
        public const string ORM_IsDefaultTemplate = "IsDefaultTemplate";

        /// <summary>
        /// 物料编码
        /// </summary>
        public const string KEY_FMaterialId = "FMaterialId";
        /// <summary>
        /// Returns the referenced material object.
        /// </summary>
        public const string ORM_MaterialId = "MaterialId";
        /// <summary>
        /// The internal ID of the material, read without loading the referenced object.
        /// </summary>
        public const string ORM_MaterialId_Id = "MaterialId_Id";

        /// <summary>
        /// 物料规格
        /// </summary>
        public const string KEY_FMaterialSpecification = "FMaterialSpecification";
        /// <summary>
        /// This ORM name keeps the F prefix, the same as its field key.
        /// </summary>
        public const string ORM_FMaterialSpecification = "FMaterialSpecification";

        /// <summary>
        /// 物料名称
        /// </summary>
        public const string KEY_FMaterialName = "FMaterialName";
        /// <summary>
        /// This ORM name also keeps the F prefix.
        /// </summary>
        public const string ORM_FMaterialName = "FMaterialName";

    }

    /// <summary>
    /// 常量类：页面部件
    /// </summary>
    public static class CONST_FControl
    {
        /// <summary>
        /// Key of the form root, with a double underscore between KEY and the leading underscore of
        /// the value.
        /// </summary>
        public const string KEY__Bill = "_Bill";
        /// <summary>
        /// Key of the tab control that holds the pages below.
        /// </summary>
        public const string KEY_FTab = "FTab";

        /// <summary>
        /// 基本信息
        /// </summary>
        public const string KEY_FTab_P1 = "FTab_P1";
        /// <summary>
        /// Another tab page key; it differs from FTab_P1 only by the trailing digit, so check the
        /// exact string before use.
        /// </summary>
        public const string KEY_FTab_P = "FTab_P";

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
        /// 直接提交
        /// </summary>
        public const string KEY_tbSplitSubmit = "tbSplitSubmit";

        /// <summary>
        /// 保存下新增
        /// </summary>
        public const string KEY_tbSplitNew = "tbSplitNew";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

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
        /// 附件
        /// </summary>
        public const string KEY_tbAccessory = "tbAccessory";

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
        /// 分割线
        /// </summary>
        public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

        /// <summary>
        /// 工作流图
        /// </summary>
        public const string KEY_tbWorkflowchart = "tbWorkflowchart";

        /// <summary>
        /// 取消指派
        /// </summary>
        public const string KEY_tbCancelAssign = "tbCancelAssign";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 多语言
        /// </summary>
        public const string KEY_tbLangTextTransla = "tbLangTextTransla";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbParaList = "tbParaList";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbPara = "tbPara";

        /// <summary>
        /// 分隔符5
        /// </summary>
        public const string KEY_PSeperator_5 = "PSeperator_5";

        /// <summary>
        /// 分隔符995
        /// </summary>
        public const string KEY_PSeperator_995 = "PSeperator_995";

        /// <summary>
        /// 分隔符999_2
        /// </summary>
        public const string KEY_PSeperator_999_2 = "PSeperator_999_2";

        /// <summary>
        /// 下载
        /// </summary>
        public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";

        /// <summary>
        /// 在线查看
        /// </summary>
        public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";

        /// <summary>
        /// 在线打印
        /// </summary>
        public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";

        /// <summary>
        /// 被分配信息查询
        /// </summary>
        public const string KEY_tbAllocateInquires = "tbAllocateInquires";

        /// <summary>
        /// 分配
        /// </summary>
        public const string KEY_tbAllocates = "tbAllocates";

        /// <summary>
        /// 取消分配
        /// </summary>
        public const string KEY_tbCancelAllocates = "tbCancelAllocates";

        /// <summary>
        /// 分隔符7_3
        /// </summary>
        public const string KEY_PSeperator_7_3 = "PSeperator_7_3";

        /// <summary>
        /// 分隔符7_7
        /// </summary>
        public const string KEY_PSeperator_7_7 = "PSeperator_7_7";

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
        public const string KEY_tbReturnData = "tbReturnData";

        /// <summary>
        /// 刷新
        /// </summary>
        public const string KEY_tbRefresh = "tbRefresh";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbClose = "tbClose";

        /// <summary>
        /// 直接提交
        /// </summary>
        public const string KEY_tbSplitSubmit = "tbSplitSubmit";

        /// <summary>
        /// 保存下新增
        /// </summary>
        public const string KEY_tbSplitNew = "tbSplitNew";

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
        /// 分割线
        /// </summary>
        public const string KEY_tbSplitInput = "tbSplitInput";

        /// <summary>
        /// 引入文本
        /// </summary>
        public const string KEY_tbImportTemplate = "tbImportTemplate";

        /// <summary>
        /// 引入
        /// </summary>
        public const string KEY_tbInput = "tbInput";

        /// <summary>
        /// 附件
        /// </summary>
        public const string KEY_tbAccessory = "tbAccessory";

        /// <summary>
        /// 复制
        /// </summary>
        public const string KEY_tbCopy = "tbCopy";

        /// <summary>
        /// 导入导出
        /// </summary>
        public const string KEY_tbInputAndOutPut = "tbInputAndOutPut";

        /// <summary>
        /// 业务操作
        /// </summary>
        public const string KEY_tbPSplitBussinessOpt = "tbPSplitBussinessOpt";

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
        /// 导出序时簿
        /// </summary>
        public const string KEY_tbExportBillList = "tbExportBillList";

        /// <summary>
        /// 导出序时簿
        /// </summary>
        public const string KEY_tbOutputList = "tbOutputList";

        /// <summary>
        /// 分割线
        /// </summary>
        public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

        /// <summary>
        /// 工作流图
        /// </summary>
        public const string KEY_tbWorkflowchart = "tbWorkflowchart";

        /// <summary>
        /// 提交
        /// </summary>
        public const string KEY_tbSubmit = "tbSubmit";

        /// <summary>
        /// 取消指派
        /// </summary>
        public const string KEY_tbCancelAssign = "tbCancelAssign";

        /// <summary>
        /// 多语言文本替换
        /// </summary>
        public const string KEY_tbBLangTextTranslate = "tbBLangTextTranslate";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbParaLists = "tbParaLists";

        /// <summary>
        /// 参数设置
        /// </summary>
        public const string KEY_tbParas = "tbParas";

        /// <summary>
        /// 输出
        /// </summary>
        public const string KEY_tbOutputData = "tbOutputData";

        /// <summary>
        /// 打印
        /// </summary>
        public const string KEY_tbPrint = "tbPrint";

        /// <summary>
        /// 打印预览
        /// </summary>
        public const string KEY_tbPreview = "tbPreview";

        /// <summary>
        /// 分隔符3
        /// </summary>
        public const string KEY_PLSeperator_3 = "PLSeperator_3";

        /// <summary>
        /// 分隔符9
        /// </summary>
        public const string KEY_PLSeperator_9 = "PLSeperator_9";

        /// <summary>
        /// 分隔符998
        /// </summary>
        public const string KEY_PLSeperator_998 = "PLSeperator_998";

        /// <summary>
        /// 分隔符999_1
        /// </summary>
        public const string KEY_PLSeperator_999_1 = "PLSeperator_999_1";

        /// <summary>
        /// 分隔符999_4
        /// </summary>
        public const string KEY_PLSeperator_999_4 = "PLSeperator_999_4";

        /// <summary>
        /// 分隔符999_7
        /// </summary>
        public const string KEY_PLSeperator_999_7 = "PLSeperator_999_7";

        /// <summary>
        /// 导出设置
        /// </summary>
        public const string KEY_tbExportSetting = "tbExportSetting";
        /// <summary>
        /// The constants from here to the end of this group carry no description; their keys are
        /// kept exactly as the toolbar defines them.
        /// </summary>
        public const string KEY_tbReturn = "tbReturn";
        /// <summary>
        /// Return key for data that is inserted rather than replaced.
        /// </summary>
        public const string KEY_tbReturnInsertData = "tbReturnInsertData";
        /// <summary>
        /// Split button that groups the add-to-collection actions.
        /// </summary>
        public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
        /// <summary>
        /// Adds the selected rows to the data collection.
        /// </summary>
        public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";
        /// <summary>
        /// Opens the data collection.
        /// </summary>
        public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";
        /// <summary>
        /// Closes the return data.
        /// </summary>
        public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";
        /// <summary>
        /// Returns the data and then clears it.
        /// </summary>
        public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas";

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

        /// <summary>
        /// 分隔符13_3
        /// </summary>
        public const string KEY_PLSeperator_13_3 = "PLSeperator_13_3";

        /// <summary>
        /// 分隔符13_7
        /// </summary>
        public const string KEY_PLSeperator_13_7 = "PLSeperator_13_7";

        /// <summary>
        /// 取消分配 【此功能是多级分配时不直接的上级分配来源的数据不能直接取消分配，须由上级取消分配时，此下级也被取消分配】
        /// </summary>
        public const string KEY_tbUnAllocate = "tbUnAllocate";

        /// <summary>
        /// 自动分配信息
        /// </summary>
        public const string KEY_tbAutoAllocInfo = "tbAutoAllocInfo";
    }
}
