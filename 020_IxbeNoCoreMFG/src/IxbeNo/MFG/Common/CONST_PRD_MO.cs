#pragma warning disable CS1591, CS1573 // 缺少可靠性源代码注释错误排除

using System;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;

namespace IxbeNo.MFG.Common
{
    /// <summary>
    /// Outer holder for all groups; being static it cannot be instantiated, and members are reached
    /// through two levels, as in CONST_PRD_MO.CONST_FTreeEntity.KEY_FQty. Every member is const, so
    /// the string is copied into each referencing assembly when that assembly is compiled: changing
    /// a value here takes effect in a consumer only after the consumer is rebuilt as well. Const
    /// strings can also be used as switch case labels and attribute arguments, which a static
    /// readonly field could not.
    /// </summary>
    public static class CONST_PRD_MO
    {
        #region 公共属性
        /// <summary>
        /// 公共属性：单据窗体ID
        /// </summary>
        public const String KEY_FFORMID = "FFORMID";
        #endregion

        #region FBillHead:单据头
        /// <summary>
        /// FBillHead:单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 实体:单据头
            /// </summary>
            public const String ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 实体:单据头
            /// </summary>
            public const String ENTITY_ORM_PRD_MO = "PRD_MO";
            /// <summary>
            /// 实体:单据头
            /// </summary>
            public const String ENTITY_TABLE_T_PRD_MO = "T_PRD_MO";
            /// <summary>
            /// 属性:FID
            /// </summary>
            public const String KEY_FID = "FID";
            /// <summary>
            /// 属性:单据编号
            /// </summary>
            public const String KEY_FBillNo = "FBillNo";
            /// <summary>
            /// ORM属性:单据编号
            /// </summary>
            public const String ORM_BillNo = "BillNo";
            /// <summary>
            /// 属性:单据类型
            /// </summary>
            public const String KEY_FBillType = "FBillType";
            /// <summary>
            /// ORM属性:单据类型
            /// </summary>
            public const String ORM_BillType = "BillType";
            /// <summary>
            /// ORM属性:单据类型
            /// </summary>
            public const String ORM_BillType_Id = "BillType_Id";

            /// <summary>
            /// 属性:日期
            /// </summary>
            public const String KEY_FDate = "FDate";
            /// <summary>
            /// ORM属性:日期
            /// </summary>
            public const String ORM_Date = "Date";

            /// <summary>
            /// 属性:单据状态
            /// </summary>
            public const String KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// ORM属性:单据状态
            /// </summary>
            public const String ORM_DocumentStatus = "DocumentStatus";

            /// <summary>
            /// 属性:生产组织
            /// </summary>
            public const String KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// ORM属性:生产组织
            /// </summary>
            public const String ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// ORM属性:生产组织
            /// </summary>
            public const String ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            /// 属性:生产车间
            /// </summary>
            public const String KEY_FWorkShopID0 = "FWorkShopID0";
            /// <summary>
            /// ORM属性:生产车间
            /// </summary>
            public const String ORM_WorkShopID = "WorkShopID";
            /// <summary>
            /// ORM属性:生产车间
            /// </summary>
            public const String ORM_WorkShopID_Id = "WorkShopID_Id";

            /// <summary>
            /// 属性:生产班组
            /// </summary>
            public const String KEY_FWorkGroupId = "FWorkGroupId";
            /// <summary>
            /// ORM属性:生产班组
            /// </summary>
            public const String ORM_WorkGroupId = "WorkGroupId";
            /// <summary>
            /// ORM属性:生产班组
            /// </summary>
            public const String ORM_WorkGroupId_Id = "WorkGroupId_Id";

            /// <summary>
            /// 属性:计划员
            /// </summary>
            public const String KEY_FPlannerID = "FPlannerID";
            /// <summary>
            /// ORM属性:计划员
            /// </summary>
            public const String ORM_PlannerID = "PlannerID";
            /// <summary>
            /// ORM属性:计划员
            /// </summary>
            public const String ORM_PlannerID_Id = "PlannerID_Id";

            /// <summary>
            /// 属性:货主类型
            /// </summary>
            public const String KEY_FOwnerTypeId = "FOwnerTypeId";
            /// <summary>
            /// ORM属性:货主类型
            /// </summary>
            public const String ORM_OwnerTypeId = "OwnerTypeId";

            /// <summary>
            /// 属性:货主
            /// </summary>
            public const String KEY_FOwnerId = "FOwnerId";
            /// <summary>
            /// ORM属性:货主
            /// </summary>
            public const String ORM_OwnerId = "OwnerId";
            /// <summary>
            /// ORM属性:货主
            /// </summary>
            public const String ORM_OwnerId_Id = "OwnerId_Id";

            /// <summary>
            /// 属性:业务类型
            /// </summary>
            public const String KEY_FBusinessType = "FBusinessType";
            /// <summary>
            /// ORM属性:业务类型
            /// </summary>
            public const String ORM_BusinessType = "BusinessType";

            /// <summary>
            /// 属性:是否返工
            /// </summary>
            public const String KEY_FIsRework = "FIsRework";
            /// <summary>
            /// ORM属性:是否返工
            /// </summary>
            public const String ORM_IsRework = "IsRework";

            /// <summary>
            /// 属性:受托加工
            /// </summary>
            public const String KEY_FTrustteed = "FTrustteed";
            /// <summary>
            /// ORM属性:受托加工
            /// </summary>
            public const String ORM_Trustteed = "Trustteed";

            /// <summary>
            /// 属性:备注
            /// </summary>
            public const String KEY_FDescription = "FDescription";
            /// <summary>
            /// ORM属性:备注
            /// </summary>
            public const String ORM_Description = "Description";

            /// <summary>
            /// 属性:创建人
            /// </summary>
            public const String KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// ORM属性:创建人
            /// </summary>
            public const String ORM_CreatorId = "CreatorId";
            /// <summary>
            /// ORM属性:创建人
            /// </summary>
            public const String ORM_CreatorId_Id = "CreatorId_Id";

            /// <summary>
            /// 属性:创建日期
            /// </summary>
            public const String KEY_FCreateDate = "FCreateDate";
            /// <summary>
            /// ORM属性:创建日期
            /// </summary>
            public const String ORM_CreateDate = "CreateDate";

            /// <summary>
            /// 属性:修改人
            /// </summary>
            public const String KEY_FModifierId = "FModifierId";
            /// <summary>
            /// ORM属性:修改人
            /// </summary>
            public const String ORM_ModifierId = "ModifierId";
            /// <summary>
            /// ORM属性:修改人
            /// </summary>
            public const String ORM_ModifierId_Id = "ModifierId_Id";

            /// <summary>
            /// 属性:修改日期
            /// </summary>
            public const String KEY_FModifyDate = "FModifyDate";
            /// <summary>
            /// ORM属性:修改日期
            /// </summary>
            public const String ORM_ModifyDate = "ModifyDate";

            /// <summary>
            /// 属性:审核人
            /// </summary>
            public const String KEY_FApproverId = "FApproverId";
            /// <summary>
            /// ORM属性:审核人
            /// </summary>
            public const String ORM_ApproverId = "ApproverId";
            /// <summary>
            /// ORM属性:审核人
            /// </summary>
            public const String ORM_ApproverId_Id = "ApproverId_Id";

            /// <summary>
            /// 属性:审核日期
            /// </summary>
            public const String KEY_FApproveDate = "FApproveDate";
            /// <summary>
            /// ORM属性:审核日期
            /// </summary>
            public const String ORM_ApproveDate = "ApproveDate";

            /// <summary>
            /// 属性:作废人
            /// </summary>
            public const String KEY_FCanceler = "FCanceler";
            /// <summary>
            /// ORM属性:作废人
            /// </summary>
            public const String ORM_CANCELER = "CANCELER";
            /// <summary>
            /// ORM属性:作废人
            /// </summary>
            public const String ORM_CANCELER_Id = "CANCELER_Id";

            /// <summary>
            /// 属性:作废日期
            /// </summary>
            public const String KEY_FCancelDate = "FCancelDate";
            /// <summary>
            /// ORM属性:作废日期
            /// </summary>
            public const String ORM_CancelDate = "CancelDate";

            /// <summary>
            /// 属性:作废状态
            /// </summary>
            public const String KEY_FCancelStatus = "FCancelStatus";
            /// <summary>
            /// ORM属性:作废状态
            /// </summary>
            public const String ORM_CancelStatus = "CancelStatus";

            /// <summary>
            /// 属性:允许工厂流转
            /// </summary>
            public const String KEY_FIsEntrust = "FIsEntrust";
            /// <summary>
            /// ORM属性:允许工厂流转
            /// </summary>
            public const String ORM_IsEntrust = "IsEntrust";

            /// <summary>
            /// 属性:关联组织
            /// </summary>
            public const String KEY_FEnTrustOrgId = "FEnTrustOrgId";
            /// <summary>
            /// ORM属性:关联组织
            /// </summary>
            public const String ORM_ENTrustOrgId = "ENTrustOrgId";
            /// <summary>
            /// ORM属性:关联组织
            /// </summary>
            public const String ORM_ENTrustOrgId_Id = "ENTrustOrgId_Id";

            /// <summary>
            /// 属性:生成计划订单类型
            /// </summary>
            public const String KEY_FPPBOMType = "FPPBOMType";
            /// <summary>
            /// ORM属性:生成计划订单类型
            /// </summary>
            public const String ORM_PPBOMType = "PPBOMType";
        }
        #endregion 
        
        #region FControl:控件
        /// <summary>
        /// FControl:控件
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 单据界面标识
            /// </summary>
            public const String KEY__Bill = "_Bill";
            /// <summary>
            /// 属性:FWaterMark
            /// </summary>
            public const String KEY_FWaterMark = "FWaterMark";
            /// <summary>
            /// 属性:FTab
            /// </summary>
            public const String KEY_FTab = "FTab";
            /// <summary>
            /// 属性:FTab_P0
            /// </summary>
            public const String KEY_FTab_P0 = "FTab_P0";
            /// <summary>
            /// 属性:FTab1
            /// </summary>
            public const String KEY_FTab1 = "FTab1";
            /// <summary>
            /// 属性:FTab1_P0
            /// </summary>
            public const String KEY_FTab1_P0 = "FTab1_P0";
            /// <summary>
            /// 属性:FTab1_P1
            /// </summary>
            public const String KEY_FTab1_P1 = "FTab1_P1";
            /// <summary>
            /// 属性:FTab_P
            /// </summary>
            public const String KEY_FTab_P = "FTab_P";
            /// <summary>
            /// 属性:FTab_P2
            /// </summary>
            public const String KEY_FTab_P2 = "FTab_P2";
            /// <summary>
            /// 属性:FTab_P3
            /// </summary>
            public const String KEY_FTab_P3 = "FTab_P3";

            /// <summary>
            /// 属性:产品信息
            /// </summary>
            public const String KEY_FMATERIALGIDTITLE = "FMATERIALGIDTITLE";
            /// <summary>
            /// 属性:计划状态
            /// </summary>
            public const String KEY_FStatusTitle = "FStatusTitle";
            /// <summary>
            /// 属性:数量
            /// </summary>
            public const String KEY_FQtyTitle = "FQtyTitle";
            /// <summary>
            /// 属性:辅助属性
            /// </summary>
            public const String KEY_FAuxPropIdTitle = "FAuxPropIdTitle";
            /// <summary>
            /// 属性:计划&物料清单
            /// </summary>
            public const String KEY_FContrasTitle = "FContrasTitle";
            /// <summary>
            /// 属性:库存&批次
            /// </summary>
            public const String KEY_FStockTitle = "FStockTitle";
            /// <summary>
            /// 属性:生产日期
            /// </summary>
            public const String KEY_FProductDateTitle = "FProductDateTitle";
            /// <summary>
            /// 属性:生产入库
            /// </summary>
            public const String KEY_FProductQtyTitle = "FProductQtyTitle";
            /// <summary>
            /// 属性:备注
            /// </summary>
            public const String KEY_FMemoTitle = "FMemoTitle";

            /// <summary>
            /// 属性:产品信息工具栏
            /// </summary>
            public const String KEY_Toolbar11 = "Toolbar11";
            /// <summary>
            /// 属性:计划&物料清单工具栏
            /// </summary>
            public const String KEY_Toolbar12 = "Toolbar12";
            /// <summary>
            /// 属性:库存&批次工具栏
            /// </summary>
            public const String KEY_Toolbar2 = "Toolbar2";

            /// <summary>
            /// 组合面板标识
            /// </summary>
            public const String KEY_FSpliteContainer = "FSpliteContainer";
            /// <summary>
            /// 属性:FGropTitle
            /// </summary>
            public const String KEY_FGropTitle = "FGropTitle";
            /// <summary>
            /// 属性:FGropTitle1
            /// </summary>
            public const String KEY_FGropTitle1 = "FGropTitle1";
            /// <summary>
            /// 属性:报检数量
            /// </summary>
            public const String KEY_FQCQtyGropTitle = "FQCQtyGropTitle";
            /// <summary>
            /// 属性:紧急
            /// </summary>
            public const String KEY_FEmergencyGropTitle = "FEmergencyGropTitle";
            /// <summary>
            /// 属性:强制完工
            /// </summary>
            public const String KEY_FGropForceClose = "FGropForceClose";

            /// <summary>
            /// 属性:序列号标签页
            /// </summary>
            public const String FTab_AuxSN = "FTab_AuxSN";
            /// <summary>
            /// 属性:序列号操作面板
            /// </summary>
            public const String KEY_FPnl_AuxSN = "FPnl_AuxSN";
            /// <summary>
            /// 属性:序列号工具栏
            /// </summary>
            public const String KEY_FToorBar_AuxSN = "FToorBar_AuxSN";
        }
        #endregion 
        
        #region FMenuBill:单据菜单
        /// <summary>
        /// FMenu:菜单
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 工具栏：ToolBar
            /// </summary>
            public const String KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 关闭：tbClose
            /// </summary>
            public const String KEY_tbClose = "tbClose";
            /// <summary>
            /// 拆分保存：tbSplitSave
            /// </summary>
            public const String KEY_tbSplitSave = "tbSplitSave";
            /// <summary>
            /// 保存：tbSave
            /// </summary>
            public const String KEY_tbSave = "tbSave";
            /// <summary>
            /// 保存为草稿：tbSaveTemp
            /// </summary>
            public const String KEY_tbSaveTemp = "tbSaveTemp";
            /// <summary>
            /// 附件：tbAccessory
            /// </summary>
            public const String KEY_tbAccessory = "tbAccessory";
            /// <summary>
            /// 拆分上一：tbSplitPrevious
            /// </summary>
            public const String KEY_tbSplitPrevious = "tbSplitPrevious";
            /// <summary>
            /// 上一：tbPrevious
            /// </summary>
            public const String KEY_tbPrevious = "tbPrevious";
            /// <summary>
            /// 第一：tbFirst
            /// </summary>
            public const String KEY_tbFirst = "tbFirst";
            /// <summary>
            /// 拆分下一：tbSplitNext
            /// </summary>
            public const String KEY_tbSplitNext = "tbSplitNext";
            /// <summary>
            /// 下一：tbNext
            /// </summary>
            public const String KEY_tbNext = "tbNext";
            /// <summary>
            /// 最后：tbLast
            /// </summary>
            public const String KEY_tbLast = "tbLast";
            /// <summary>
            /// 拆分新增：tbSNew
            /// </summary>
            public const String KEY_tbSNew = "tbSNew";
            /// <summary>
            /// 新增：tbNew
            /// </summary>
            public const String KEY_tbNew = "tbNew";
            /// <summary>
            /// 复制：tbCopy
            /// </summary>
            public const String KEY_tbCopy = "tbCopy";
            /// <summary>
            /// 协同：tbWBShare
            /// </summary>
            public const String KEY_tbWBShare = "tbWBShare";
            /// <summary>
            /// 按钮：tbCallList
            /// </summary>
            public const String KEY_tbCallList = "tbCallList";
            /// <summary>
            /// 拆分关联查询：tbSplitRelaQuery
            /// </summary>
            public const String KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            /// <summary>
            /// 拆分业务操作：tbSplitBussinessOpt
            /// </summary>
            public const String KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// 拆分业务查询：tbSplitBussinessQuery
            /// </summary>
            public const String KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            /// <summary>
            /// 流程图：tbWorkflowchart
            /// </summary>
            public const String KEY_tbWorkflowchart = "tbWorkflowchart";
            /// <summary>
            /// 选项列表：tbOptionList
            /// </summary>
            public const String KEY_tbOptionList = "tbOptionList";
            /// <summary>
            /// 设置：tbPrintSet
            /// </summary>
            public const String KEY_tbPrintSet = "tbPrintSet";
            /// <summary>
            /// 分割符：PSeperator_999_5
            /// </summary>
            public const String KEY_PSeperator_999_5 = "PSeperator_999_5";
            /// <summary>
            /// 打印：tbPrint
            /// </summary>
            public const String KEY_tbPrint = "tbPrint";
            /// <summary>
            /// 预览：tbPreview
            /// </summary>
            public const String KEY_tbPreview = "tbPreview";
            /// <summary>
            /// 分割符：PSeperator_5
            /// </summary>
            public const String KEY_PSeperator_5 = "PSeperator_5";
            /// <summary>
            /// 分割符：PSeperator_995
            /// </summary>
            public const String KEY_PSeperator_995 = "PSeperator_995";
            /// <summary>
            /// 按钮：tbB_BOS_FileDownLoad
            /// </summary>
            public const String KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";
            /// <summary>
            /// 按钮：tbB_BOS_FileOnLineView
            /// </summary>
            public const String KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";
            /// <summary>
            /// 按钮：tbB_BOS_FileOnLinePrint
            /// </summary>
            public const String KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";
            /// <summary>
            /// 按钮：tbB_BOS_NotePrintSetAlluser
            /// </summary>
            public const String KEY_tbB_BOS_NotePrintSetAlluser = "tbB_BOS_NotePrintSetAlluser";
            /// <summary>
            /// 拆分提交：tbSplitSubmit
            /// </summary>
            public const String KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// 拆分审核：tbSplitApprove
            /// </summary>
            public const String KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// 审核：tbApprove
            /// </summary>
            public const String KEY_tbApprove = "tbApprove";
            /// <summary>
            /// 反审核：tbReject
            /// </summary>
            public const String KEY_tbReject = "tbReject";
            /// <summary>
            /// 提交：tbSubmit
            /// </summary>
            public const String KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// 取消指派：tbCancelAssign
            /// </summary>
            public const String KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// 流程跟踪：tbTrackAllFlows
            /// </summary>
            public const String KEY_tbTrackAllFlows = "tbTrackAllFlows";
            /// <summary>
            /// 参数设置：tbPara
            /// </summary>
            public const String KEY_tbPara = "tbPara";
            /// <summary>
            /// 分割符：Seperator_1
            /// </summary>
            public const String KEY_Seperator_1 = "Seperator_1";
            /// <summary>
            /// 选项：tbOption
            /// </summary>
            public const String KEY_tbOption = "tbOption";
            /// <summary>
            /// 分割符：PSeperator_999_1
            /// </summary>
            public const String KEY_PSeperator_999_1 = "PSeperator_999_1";
            /// <summary>
            /// 联查单据详情：tbTrack
            /// </summary>
            public const String KEY_tbTrack = "tbTrack";
            /// <summary>
            /// 联查下游单据：tbTrackDown
            /// </summary>
            public const String KEY_tbTrackDown = "tbTrackDown";
            /// <summary>
            /// 选单：tbPull
            /// </summary>
            public const String KEY_tbPull = "tbPull";
            /// <summary>
            /// 下推：tbPush
            /// </summary>
            public const String KEY_tbPush = "tbPush";
            /// <summary>
            /// 新增：tbNew_MFG
            /// </summary>
            public const String KEY_tbNew_MFG = "tbNew_MFG";
            /// <summary>
            /// 分割符：Seperator
            /// </summary>
            public const String KEY_Seperator = "Seperator";
            /// <summary>
            /// 联查上游单据据：tbTrackUp
            /// </summary>
            public const String KEY_tbTrackUp = "tbTrackUp";
            /// <summary>
            /// 作废：tbCancel
            /// </summary>
            public const String KEY_tbCancel = "tbCancel";
            /// <summary>
            /// 分割符：Seperator_2
            /// </summary>
            public const String KEY_Seperator_2 = "Seperator_2";
            /// <summary>
            /// 分割：Seperator_3
            /// </summary>
            public const String KEY_Seperator_3 = "Seperator_3";
        }
        #endregion 
        
        #region FMenuList:列表菜单
        /// <summary>
        /// FMenu:菜单
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// 工具栏：ToolBar
            /// </summary>
            public const String KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 复制：tbCopy
            /// </summary>
            public const String KEY_tbCopy = "tbCopy";
            /// <summary>
            /// 查看分录视图：tbView
            /// </summary>
            public const String KEY_tbView = "tbView";
            /// <summary>
            /// 删除：tbDelete
            /// </summary>
            public const String KEY_tbDelete = "tbDelete";
            /// <summary>
            /// 过滤：tbFilter
            /// </summary>
            public const String KEY_tbFilter = "tbFilter";
            /// <summary>
            /// 刷新：tbRefresh
            /// </summary>
            public const String KEY_tbRefresh = "tbRefresh";
            /// <summary>
            /// 关闭：tbClose
            /// </summary>
            public const String KEY_tbClose = "tbClose";
            /// <summary>
            /// 新增：tbNew
            /// </summary>
            public const String KEY_tbNew = "tbNew";
            /// <summary>
            /// 协同：tbWBShare
            /// </summary>
            public const String KEY_tbWBShare = "tbWBShare";
            /// <summary>
            /// 导入导出：tbSplitInput
            /// </summary>
            public const String KEY_tbSplitInput = "tbSplitInput";
            /// <summary>
            /// 设置：tbPrintSet
            /// </summary>
            public const String KEY_tbPrintSet = "tbPrintSet";
            /// <summary>
            /// 拆分按钮：tbSplitButton_1
            /// </summary>
            public const String KEY_tbSplitButton_1 = "tbSplitButton_1";
            /// <summary>
            /// 输出：tbOutput
            /// </summary>
            public const String KEY_tbOutput = "tbOutput";
            /// <summary>
            /// 拆分新增：tbSNew
            /// </summary>
            public const String KEY_tbSNew = "tbSNew";
            /// <summary>
            /// 返回：tbReturn
            /// </summary>
            public const String KEY_tbReturn = "tbReturn";
            /// <summary>
            /// 导入导出：tbInputOutput
            /// </summary>
            public const String KEY_tbInputOutput = "tbInputOutput";
            /// <summary>
            /// 拆分关联查询：tbSplitRelaQuery
            /// </summary>
            public const String KEY_tbSplitRelaQuery = "tbSplitRelaQuery";
            /// <summary>
            /// 拆分业务操作：tbSplitBussinessOpt
            /// </summary>
            public const String KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";
            /// <summary>
            /// 拆分业务查询：tbSplitBussinessQuery
            /// </summary>
            public const String KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";
            /// <summary>
            /// 输出为清单：tbOutputBillList
            /// </summary>
            public const String KEY_tbOutputBillList = "tbOutputBillList";
            /// <summary>
            /// 流程图：tbWorkflowchart
            /// </summary>
            public const String KEY_tbWorkflowchart = "tbWorkflowchart";
            /// <summary>
            /// 输出数据：tbOutputData
            /// </summary>
            public const String KEY_tbOutputData = "tbOutputData";
            /// <summary>
            /// 导入：tbInput
            /// </summary>
            public const String KEY_tbInput = "tbInput";
            /// <summary>
            /// 下载导入模板：tbInputTemplate
            /// </summary>
            public const String KEY_tbInputTemplate = "tbInputTemplate";
            /// <summary>
            /// 选项列表：tbOptionLists
            /// </summary>
            public const String KEY_tbOptionLists = "tbOptionLists";
            /// <summary>
            /// 打印列表：tbPrintAll
            /// </summary>
            public const String KEY_tbPrintAll = "tbPrintAll";
            /// <summary>
            /// 打印选中：tbPrintSelectId
            /// </summary>
            public const String KEY_tbPrintSelectId = "tbPrintSelectId";
            /// <summary>
            /// 预览列表：tbPreviewAll
            /// </summary>
            public const String KEY_tbPreviewAll = "tbPreviewAll";
            /// <summary>
            /// 预览选中：tbPriviewSelected
            /// </summary>
            public const String KEY_tbPriviewSelected = "tbPriviewSelected";
            /// <summary>
            /// 合并打印列表：tbMergeAll
            /// </summary>
            public const String KEY_tbMergeAll = "tbMergeAll";
            /// <summary>
            /// 合并打印选中：tbMergeSelected
            /// </summary>
            public const String KEY_tbMergeSelected = "tbMergeSelected";
            /// <summary>
            /// 合并预览列表：tbMergePreviewAll
            /// </summary>
            public const String KEY_tbMergePreviewAll = "tbMergePreviewAll";
            /// <summary>
            /// 合并预览选中：tbMergePreviewSelect
            /// </summary>
            public const String KEY_tbMergePreviewSelect = "tbMergePreviewSelect";
            /// <summary>
            /// 附件：tbAttachMent
            /// </summary>
            public const String KEY_tbAttachMent = "tbAttachMent";
            /// <summary>
            /// 打印：tbPrint
            /// </summary>
            public const String KEY_tbPrint = "tbPrint";
            /// <summary>
            /// 预览：tbPreview
            /// </summary>
            public const String KEY_tbPreview = "tbPreview";
            /// <summary>
            /// 分割符：PLSeperator_999_8
            /// </summary>
            public const String KEY_PLSeperator_999_8 = "PLSeperator_999_8";
            /// <summary>
            /// 分割符：PLSeperator_999_5
            /// </summary>
            public const String KEY_PLSeperator_999_5 = "PLSeperator_999_5";
            /// <summary>
            /// 分割符：PLSeperator_3
            /// </summary>
            public const String KEY_PLSeperator_3 = "PLSeperator_3";
            /// <summary>
            /// 分割符：PLSeperator_10
            /// </summary>
            public const String KEY_PLSeperator_10 = "PLSeperator_10";
            /// <summary>
            /// 分割符：PLSeperator_998
            /// </summary>
            public const String KEY_PLSeperator_998 = "PLSeperator_998";
            /// <summary>
            /// 导出设置：tbExportSetting
            /// </summary>
            public const String KEY_tbExportSetting = "tbExportSetting";
            /// <summary>
            /// 打印导出：tbPrintExport
            /// </summary>
            public const String KEY_tbPrintExport = "tbPrintExport";
            /// <summary>
            /// 数据收集（拆分）：tbSplitButton_AddToDataCollection
            /// </summary>
            public const String KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";
            /// <summary>
            /// 数据收集：tbButton_AddToDataCollection
            /// </summary>
            public const String KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";
            /// <summary>
            /// 查看收集数据：tbButton_OpenDataCollection
            /// </summary>
            public const String KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";
            /// <summary>
            /// 关闭返回：tbButton_CloseReturnDatas
            /// </summary>
            public const String KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";
            /// <summary>
            /// 关闭返回并清空：tbButton_ReturnAndClearDatas
            /// </summary>
            public const String KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas";
            /// <summary>
            /// 快捷打印选中行：tbPrintSelectedQuick
            /// </summary>
            public const String KEY_tbPrintSelectedQuick = "tbPrintSelectedQuick";
            /// <summary>
            /// 快捷打印全部：tbPrintAllQuick
            /// </summary>
            public const String KEY_tbPrintAllQuick = "tbPrintAllQuick";
            /// <summary>
            /// 拆分提交：tbSplitSubmit
            /// </summary>
            public const String KEY_tbSplitSubmit = "tbSplitSubmit";
            /// <summary>
            /// 拆分审核：tbSplitApprove
            /// </summary>
            public const String KEY_tbSplitApprove = "tbSplitApprove";
            /// <summary>
            /// 审核：tbApprove
            /// </summary>
            public const String KEY_tbApprove = "tbApprove";
            /// <summary>
            /// 反审核：tbReject
            /// </summary>
            public const String KEY_tbReject = "tbReject";
            /// <summary>
            /// 提交：tbSubmit
            /// </summary>
            public const String KEY_tbSubmit = "tbSubmit";
            /// <summary>
            /// 取消指派：tbCancelAssign
            /// </summary>
            public const String KEY_tbCancelAssign = "tbCancelAssign";
            /// <summary>
            /// 流程跟踪：tbTrackAllFlows
            /// </summary>
            public const String KEY_tbTrackAllFlows = "tbTrackAllFlows";
            /// <summary>
            /// 分割符：Seperator_1
            /// </summary>
            public const String KEY_Seperator_1 = "Seperator_1";
            /// <summary>
            /// 联查上游单据据：tbTrackUp
            /// </summary>
            public const String KEY_tbTrackUp = "tbTrackUp";
            /// <summary>
            /// 作废：tbCancel
            /// </summary>
            public const String KEY_tbCancel = "tbCancel";
            /// <summary>
            /// 下推：tbPush
            /// </summary>
            public const String KEY_tbPush = "tbPush";
            /// <summary>
            /// 新增：tbNew_MFG
            /// </summary>
            public const String KEY_tbNew_MFG = "tbNew_MFG";
            /// <summary>
            /// 联查下游单据：tbTrackDown
            /// </summary>
            public const String KEY_tbTrackDown = "tbTrackDown";
            /// <summary>
            /// 分割符：Seperator
            /// </summary>
            public const String KEY_Seperator = "Seperator";
            /// <summary>
            /// 联查单据详情：tbTrack
            /// </summary>
            public const String KEY_tbTrack = "tbTrack";
            /// <summary>
            /// 参数设置：tbPara
            /// </summary>
            public const String KEY_tbPara = "tbPara";
            /// <summary>
            /// 流程图：tbShowFlowChart
            /// </summary>
            public const String KEY_tbShowFlowChart = "tbShowFlowChart";
            /// <summary>
            /// 流程图：tbWorkFlowChart
            /// </summary>
            public const String KEY_tbWorkFlowChart = "tbWorkFlowChart";
            /// <summary>
            /// 分割符：Seperator_2
            /// </summary>
            public const String KEY_Seperator_2 = "Seperator_2";
            /// <summary>
            /// 拆分按钮：状态操作：tbSplitBtnTo
            /// </summary>
            public const String KEY_tbSplitBtnTo = "tbSplitBtnTo";
            /// <summary>
            /// 拆分按钮：状态反操作：tbSplitBtnUnDoTo
            /// </summary>
            public const String KEY_tbSplitBtnUnDoTo = "tbSplitBtnUnDoTo";
            /// <summary>
            /// 按钮：计划确认：tbBtnToPlanConfirm
            /// </summary>
            public const String KEY_tbBtnToPlanConfirm = "tbBtnToPlanConfirm";
            /// <summary>
            /// 按钮：下达：tbBtnToRelease
            /// </summary>
            public const String KEY_tbBtnToRelease = "tbBtnToRelease";
            /// <summary>
            /// 按钮：开工：tbBtnToStart
            /// </summary>
            public const String KEY_tbBtnToStart = "tbBtnToStart";
            /// <summary>
            /// 按钮：完工：tbBtnToFinish
            /// </summary>
            public const String KEY_tbBtnToFinish = "tbBtnToFinish";
            /// <summary>
            /// 按钮：结案：tbBtnToClose
            /// </summary>
            public const String KEY_tbBtnToClose = "tbBtnToClose";
            /// <summary>
            /// 按钮：反计划确认：tbBtnUndoToPlan
            /// </summary>
            public const String KEY_tbBtnUndoToPlan = "tbBtnUndoToPlan";
            /// <summary>
            /// 按钮：反下达：tbBtnUndoToPlanConfirm
            /// </summary>
            public const String KEY_tbBtnUndoToPlanConfirm = "tbBtnUndoToPlanConfirm";
            /// <summary>
            /// 按钮：反开工：tbBtnUndoToRelease
            /// </summary>
            public const String KEY_tbBtnUndoToRelease = "tbBtnUndoToRelease";
            /// <summary>
            /// 按钮：反完工：tbBtnUndoToStart
            /// </summary>
            public const String KEY_tbBtnUndoToStart = "tbBtnUndoToStart";
            /// <summary>
            /// 按钮：反结案：tbBtnUndoToFinish
            /// </summary>
            public const String KEY_tbBtnUndoToFinish = "tbBtnUndoToFinish";
            /// <summary>
            /// 按钮：挂起暂停：tbSuspend
            /// </summary>
            public const String KEY_tbSuspend = "tbSuspend";
            /// <summary>
            /// 按钮：取消挂起暂停：tbUnSuspend
            /// </summary>
            public const String KEY_tbUnSuspend = "tbUnSuspend";
            /// <summary>
            /// 按钮：展开子件批号：tbExpandMOdddd
            /// </summary>
            public const String KEY_tbExpandMOdddd = "tbExpandMOdddd";
            /// <summary>
            /// 按钮：查看BOM确认单：tbViewPPBOMBill
            /// </summary>
            public const String KEY_tbViewPPBOMBill = "tbViewPPBOMBill";
            /// <summary>
            /// 预留：tbReserveOpt
            /// </summary>
            public const String KEY_tbReserveOpt = "tbReserveOpt";
            /// <summary>
            /// 生成预留：tbReserve
            /// </summary>
            public const String KEY_tbReserve = "tbReserve";
            /// <summary>
            /// 预留关联查询：tbReserveLinkQuery
            /// </summary>
            public const String KEY_tbReserveLinkQuery = "tbReserveLinkQuery";
            /// <summary>
            /// 预留关联追溯：tbReserveLinkTraceBack
            /// </summary>
            public const String KEY_tbReserveLinkTraceBack = "tbReserveLinkTraceBack";
            /// <summary>
            /// 释放预留：tbReleaseReserve
            /// </summary>
            public const String KEY_tbReleaseReserve = "tbReleaseReserve";
            /// <summary>
            /// 修改预留：tbReserveEdit
            /// </summary>
            public const String KEY_tbReserveEdit = "tbReserveEdit";
            /// <summary>
            /// 按钮：生成工序计划：tbGenOperationPlanning
            /// </summary>
            public const String KEY_tbGenOperationPlanning = "tbGenOperationPlanning";
            /// <summary>
            /// 分割符：Seperator_3
            /// </summary>
            public const String KEY_Seperator_3 = "Seperator_3";
            /// <summary>
            /// 分割符：Seperator_4
            /// </summary>
            public const String KEY_Seperator_4 = "Seperator_4";
            /// <summary>
            /// 按钮：查看工序计划：tbViewOperationPlanning
            /// </summary>
            public const String KEY_tbViewOperationPlanning = "tbViewOperationPlanning";
            /// <summary>
            /// 按钮：tbButton_1
            /// </summary>
            public const String KEY_tbButton_1 = "tbButton_1";
            /// <summary>
            /// 按钮：生产质检：tbListQAIP
            /// </summary>
            public const String KEY_tbListQAIP = "tbListQAIP";
            /// <summary>
            /// 分割符：Seperator_5
            /// </summary>
            public const String KEY_Seperator_5 = "Seperator_5";
            /// <summary>
            /// 按钮：排程下达：tbSchedule
            /// </summary>
            public const String KEY_tbSchedule = "tbSchedule";
            /// <summary>
            /// 计算排序号：tbCalcScheSeq
            /// </summary>
            public const String KEY_tbCalcScheSeq = "tbCalcScheSeq";
            /// <summary>
            /// 分割符：Seperator_6
            /// </summary>
            public const String KEY_Seperator_6 = "Seperator_6";
            /// <summary>
            /// 按钮：排程日志：tbViewScheduleLog
            /// </summary>
            public const String KEY_tbViewScheduleLog = "tbViewScheduleLog";
            /// <summary>
            /// 按钮：强制完工：tbForceClose
            /// </summary>
            public const String KEY_tbForceClose = "tbForceClose";
            /// <summary>
            /// 按钮：MRP运算：tbMrpCalculate
            /// </summary>
            public const String KEY_tbMrpCalculate = "tbMrpCalculate";
        }
        #endregion 
        
        #region FMenu_FSerialSubEntity:序列号条码菜单
        /// <summary>
        /// FMenu:菜单
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            /// <summary>
            /// 工具栏：ToolBarSN
            /// </summary>
            public const String KEY_ToolBarSN = "ToolBarSN";

            /// <summary>
            /// 新增序列号：tbNewSN
            /// </summary>
            public const String KEY_tbNewSN = "tbNewSN";

            /// <summary>
            /// 删除序列号：tbDelSN
            /// </summary>
            public const String KEY_tbDelSN = "tbDelSN";

            /// <summary>
            /// 挑选序列号：tbChoseSN
            /// </summary>
            public const String KEY_tbChoseSN = "tbChoseSN";

            /// <summary>
            /// 主文件：tbViewSNMainFile
            /// </summary>
            public const String KEY_tbViewSNMainFile = "tbViewSNMainFile";

            /// <summary>
            /// 批量维护序列号：tbBatchSN
            /// </summary>
            public const String KEY_tbBatchSN = "tbBatchSN";
        }
        #endregion 
        
        #region FMenu_FTreeEntity:明细详情操作菜单
        /// <summary>
        /// FMenu:菜单
        /// </summary>
        public static class CONST_FMenu_FTreeEntity
        {
            /// <summary>
            /// 工具栏：ToolBar
            /// </summary>
            public const String KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 删除分录：tbDeleteEntry
            /// </summary>
            public const String KEY_tbDeleteEntry = "tbDeleteEntry";
            /// <summary>
            /// 批量填充：tbBatchFill
            /// </summary>
            public const String KEY_tbBatchFill = "tbBatchFill";
            /// <summary>
            /// 上移：tbMoveUp
            /// </summary>
            public const String KEY_tbMoveUp = "tbMoveUp";
            /// <summary>
            /// 下移：tbMoveDown
            /// </summary>
            public const String KEY_tbMoveDown = "tbMoveDown";
            /// <summary>
            /// 附件管理：tbEntityAttachmentMgr
            /// </summary>
            public const String KEY_tbEntityAttachmentMgr = "tbEntityAttachmentMgr";
            /// <summary>
            /// 拆分分录业务查询：tbESplitBussinessQuery
            /// </summary>
            public const String KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";
            /// <summary>
            /// 分割符：Seperator
            /// </summary>
            public const String KEY_Seperator = "Seperator";
            /// <summary>
            /// 查询库存：tbQueryStock
            /// </summary>
            public const String KEY_tbQueryStock = "tbQueryStock";
            /// <summary>
            /// 拆分分录业务操作：tbESplitBussinessOpt
            /// </summary>
            public const String KEY_tbESplitBussinessOpt = "tbESplitBussinessOpt";
            /// <summary>
            /// 拆分按钮：tbSplitButton
            /// </summary>
            public const String KEY_tbSplitButton = "tbSplitButton";
            /// <summary>
            /// 复制分录行：tbCopyEntryRow
            /// </summary>
            public const String KEY_tbCopyEntryRow = "tbCopyEntryRow";
            /// <summary>
            /// 拆分按钮：返还备避：tbSplitBtnBack
            /// </summary>
            public const String KEY_tbSplitBtnBack = "tbSplitBtnBack";
            /// <summary>
            /// 查询批次库存：tbQueryLot
            /// </summary>
            public const String KEY_tbQueryLot = "tbQueryLot";
            /// <summary>
            /// 按钮：计划确认：tbBtnToPlanConfirm
            /// </summary>
            public const String KEY_tbBtnToPlanConfirm = "tbBtnToPlanConfirm";
            /// <summary>
            /// 按钮：下达：tbBtnToRelease
            /// </summary>
            public const String KEY_tbBtnToRelease = "tbBtnToRelease";
            /// <summary>
            /// 按钮：开工：tbBtnToStart
            /// </summary>
            public const String KEY_tbBtnToStart = "tbBtnToStart";
            /// <summary>
            /// 按钮：完工：tbBtnToFinish
            /// </summary>
            public const String KEY_tbBtnToFinish = "tbBtnToFinish";
            /// <summary>
            /// 按钮：结案：tbBtnToClose
            /// </summary>
            public const String KEY_tbBtnToClose = "tbBtnToClose";
            /// <summary>
            /// 按钮：反计划确认：tbBtnUndoToPlan
            /// </summary>
            public const String KEY_tbBtnUndoToPlan = "tbBtnUndoToPlan";
            /// <summary>
            /// 按钮：反下达：tbBtnUndoToPlanConfirm
            /// </summary>
            public const String KEY_tbBtnUndoToPlanConfirm = "tbBtnUndoToPlanConfirm";
            /// <summary>
            /// 按钮：反开工：tbBtnUndoToRelease
            /// </summary>
            public const String KEY_tbBtnUndoToRelease = "tbBtnUndoToRelease";
            /// <summary>
            /// 按钮：反完工：tbBtnUndoToStart
            /// </summary>
            public const String KEY_tbBtnUndoToStart = "tbBtnUndoToStart";
            /// <summary>
            /// 按钮：反结案：tbBtnUndoToFinish
            /// </summary>
            public const String KEY_tbBtnUndoToFinish = "tbBtnUndoToFinish";
            /// <summary>
            /// 拆分按钮：状态操作：tbSplitBtnTo
            /// </summary>
            public const String KEY_tbSplitBtnTo = "tbSplitBtnTo";
            /// <summary>
            /// 分割符：Seperator_1
            /// </summary>
            public const String KEY_Seperator_1 = "Seperator_1";
            /// <summary>
            /// 按钮：生成批号：tbGenLot
            /// </summary>
            public const String KEY_tbGenLot = "tbGenLot";
            /// <summary>
            /// 按钮：取消挂起暂停：tbUnSuspend
            /// </summary>
            public const String KEY_tbUnSuspend = "tbUnSuspend";
            /// <summary>
            /// 按钮：展开子件批号：tbExpandMO
            /// </summary>
            public const String KEY_tbExpandMO = "tbExpandMO";
            /// <summary>
            /// 按钮：查看BOM确认单：tbViewPPBOM
            /// </summary>
            public const String KEY_tbViewPPBOM = "tbViewPPBOM";
            /// <summary>
            /// 按钮：挂起暂停：tbSuspend
            /// </summary>
            public const String KEY_tbSuspend = "tbSuspend";
            /// <summary>
            /// 分割符：Seperator_2
            /// </summary>
            public const String KEY_Seperator_2 = "Seperator_2";
            /// <summary>
            /// 分割符：Seperator_3
            /// </summary>
            public const String KEY_Seperator_3 = "Seperator_3";
            /// <summary>
            /// 按钮：物料清单明细配置：tbBomConfig
            /// </summary>
            public const String KEY_tbBomConfig = "tbBomConfig";
            /// <summary>
            /// 预留：tbReserveOpt
            /// </summary>
            public const String KEY_tbReserveOpt = "tbReserveOpt";
            /// <summary>
            /// 生成预留：tbReserve
            /// </summary>
            public const String KEY_tbReserve = "tbReserve";
            /// <summary>
            /// 预留关联查询：tbReserveLinkQuery
            /// </summary>
            public const String KEY_tbReserveLinkQuery = "tbReserveLinkQuery";
            /// <summary>
            /// 预留关联追溯：tbReserveLinkTraceBack
            /// </summary>
            public const String KEY_tbReserveLinkTraceBack = "tbReserveLinkTraceBack";
            /// <summary>
            /// 释放预留：tbReleaseReserve
            /// </summary>
            public const String KEY_tbReleaseReserve = "tbReleaseReserve";
            /// <summary>
            /// 修改预留：tbReserveEdit
            /// </summary>
            public const String KEY_tbReserveEdit = "tbReserveEdit";
            /// <summary>
            /// 按钮：生成工序计划：tbGenOperationPlanning
            /// </summary>
            public const String KEY_tbGenOperationPlanning = "tbGenOperationPlanning";
            /// <summary>
            /// 分割符：Seperator_4
            /// </summary>
            public const String KEY_Seperator_4 = "Seperator_4";
            /// <summary>
            /// 分割符：Seperator_5
            /// </summary>
            public const String KEY_Seperator_5 = "Seperator_5";
            /// <summary>
            /// 按钮：查看工序计划：tbViewOperationPlanning
            /// </summary>
            public const String KEY_tbViewOperationPlanning = "tbViewOperationPlanning";
            /// <summary>
            /// 按钮：分拆分录行：tbSplitRow
            /// </summary>
            public const String KEY_tbSplitRow = "tbSplitRow";
            /// <summary>
            /// 按钮：新增分录行：tbNewRow
            /// </summary>
            public const String KEY_tbNewRow = "tbNewRow";
            /// <summary>
            /// 按钮：质检检验：tbEQAIP
            /// </summary>
            public const String KEY_tbEQAIP = "tbEQAIP";
            /// <summary>
            /// 按钮：强制完工：tbForceClose
            /// </summary>
            public const String KEY_tbForceClose = "tbForceClose";
        }
        #endregion 
        
        #region FScheduledEntity:排程子单据体
        /// <summary>
        /// Scheduling sub-entity: its entity names, its table and its fields. Most fields come as a
        /// form key FXxx plus an ORM name Xxx; reference fields (material, both units, production
        /// line) add a third constant, the ORM name with _Id appended. The row key and sequence key
        /// stand alone with no ORM twin.
        /// </summary>
        public static class CONST_FScheduledEntity
        {
            /// <summary>
            /// Entity key as used on the form; the ORM name on the next line is the same text
            /// without the leading F.
            /// </summary>
            public const String ENTITY_FScheduledEntity = "FScheduledEntity";
            /// <summary>
            /// Entity name used through the ORM data objects; it differs from the form key only by
            /// the dropped F.
            /// </summary>
            public const String ENTITY_ORM_ScheduledEntity = "ScheduledEntity";
            /// <summary>
            /// Database table name; it is a separate literal, so nothing here keeps it aligned with
            /// the two entity names above if either changes.
            /// </summary>
            public const String ENTITY_TABLE_T_PRD_MOSCHEDULEDETAIL = "T_PRD_MOSCHEDULEDETAIL";
            /// <summary>
            /// Row key of this entity, spelled FEntryID with a capital D; the tree entity class
            /// spells its own key FEntryId, so the two strings differ only by case.
            /// </summary>
            public const String KEY_FEntryID = "FEntryID";
            /// <summary>
            /// Sequence key in upper case; CONST_FTreeEntity.KEY_FSeq is "FSeq", and whether a
            /// lookup ignores that case difference is up to the platform, so copy the exact
            /// constant of the class being addressed.
            /// </summary>
            public const String KEY_FSEQ = "FSEQ";
            /// <summary>
            /// Form key FMOENTRYID; the ORM name below drops only the leading F and keeps the upper
            /// case.
            /// </summary>
            public const String KEY_FMOENTRYID = "FMOENTRYID";
            /// <summary>
            /// ORM twin of FMOENTRYID.
            /// </summary>
            public const String ORM_MOENTRYID = "MOENTRYID";
            /// <summary>
            /// Form key FMOSEQ, paired with ORM_MOSEQ on the next line.
            /// </summary>
            public const String KEY_FMOSEQ = "FMOSEQ";
            /// <summary>
            /// ORM twin of FMOSEQ.
            /// </summary>
            public const String ORM_MOSEQ = "MOSEQ";
            /// <summary>
            /// First member of a three-constant group: form key, ORM name, and ORM name with _Id
            /// appended.
            /// </summary>
            public const String KEY_FDetailMaterialId = "FDetailMaterialId";
            /// <summary>
            /// ORM name of the detail material reference.
            /// </summary>
            public const String ORM_DetailMaterialId = "DetailMaterialId";
            /// <summary>
            /// The _Id form of DetailMaterialId; keeping it as a constant avoids building
            /// ORM_DetailMaterialId + "_Id" at each use, and the two must be renamed together.
            /// </summary>
            public const String ORM_DetailMaterialId_Id = "DetailMaterialId_Id";
            /// <summary>
            /// Form key for the detail material name; unlike the material reference above it has no
            /// _Id companion.
            /// </summary>
            public const String KEY_FDetailMaterialName = "FDetailMaterialName";
            /// <summary>
            /// ORM twin of FDetailMaterialName.
            /// </summary>
            public const String ORM_DetailMaterialName = "DetailMaterialName";
            /// <summary>
            /// Form key in upper case; its ORM twin keeps the same upper-case spelling minus the F.
            /// </summary>
            public const String KEY_FDAILYOUTPUTQTY = "FDAILYOUTPUTQTY";
            /// <summary>
            /// ORM twin of FDAILYOUTPUTQTY.
            /// </summary>
            public const String ORM_DAILYOUTPUTQTY = "DAILYOUTPUTQTY";
            /// <summary>
            /// FBASE-prefixed twin of FDAILYOUTPUTQTY; the two are distinct keys and each has its
            /// own ORM name.
            /// </summary>
            public const String KEY_FBASEDAILYOUTPUTQTY = "FBASEDAILYOUTPUTQTY";
            /// <summary>
            /// ORM twin of FBASEDAILYOUTPUTQTY.
            /// </summary>
            public const String ORM_BASEDAILYOUTPUTQTY = "BASEDAILYOUTPUTQTY";
            /// <summary>
            /// Unit reference, three constants: key FDetailUnitID, ORM DetailUnitID, and
            /// DetailUnitID_Id.
            /// </summary>
            public const String KEY_FDetailUnitID = "FDetailUnitID";
            /// <summary>
            /// ORM name of the detail unit reference.
            /// </summary>
            public const String ORM_DetailUnitID = "DetailUnitID";
            /// <summary>
            /// The _Id form of DetailUnitID, suffix appended after the upper-case ID already in the
            /// name.
            /// </summary>
            public const String ORM_DetailUnitID_Id = "DetailUnitID_Id";
            /// <summary>
            /// Key whose "Id" sits inside the name rather than at the end: FBaseUnitIdDetail maps
            /// to ORM BaseUnitIdDetail, and the suffixed form below is BaseUnitIdDetail_Id, not
            /// BaseUnitId_IdDetail.
            /// </summary>
            public const String KEY_FBaseUnitIdDetail = "FBaseUnitIdDetail";
            /// <summary>
            /// ORM twin of FBaseUnitIdDetail.
            /// </summary>
            public const String ORM_BaseUnitIdDetail = "BaseUnitIdDetail";
            /// <summary>
            /// The _Id form of BaseUnitIdDetail, suffix appended after Detail.
            /// </summary>
            public const String ORM_BaseUnitIdDetail_Id = "BaseUnitIdDetail_Id";
            /// <summary>
            /// Form key FPLANQTY, upper case throughout.
            /// </summary>
            public const String KEY_FPLANQTY = "FPLANQTY";
            /// <summary>
            /// ORM twin of FPLANQTY.
            /// </summary>
            public const String ORM_PLANQTY = "PLANQTY";
            /// <summary>
            /// FBASE-prefixed twin of FPLANQTY.
            /// </summary>
            public const String KEY_FBASEPLANQTY = "FBASEPLANQTY";
            /// <summary>
            /// ORM twin of FBASEPLANQTY.
            /// </summary>
            public const String ORM_BASEPLANQTY = "BASEPLANQTY";
            /// <summary>
            /// Listed before its non-base twin FSCHEDULEDQTY; order within the class carries no
            /// meaning for const fields.
            /// </summary>
            public const String KEY_FBASESCHEDULEDQTY = "FBASESCHEDULEDQTY";
            /// <summary>
            /// ORM twin of FBASESCHEDULEDQTY.
            /// </summary>
            public const String ORM_BASESCHEDULEDQTY = "BASESCHEDULEDQTY";
            /// <summary>
            /// Form key FSCHEDULEDQTY; the tree entity's FScheduledQtySum is a different key.
            /// </summary>
            public const String KEY_FSCHEDULEDQTY = "FSCHEDULEDQTY";
            /// <summary>
            /// ORM twin of FSCHEDULEDQTY.
            /// </summary>
            public const String ORM_SCHEDULEDQTY = "SCHEDULEDQTY";
            /// <summary>
            /// Production line reference, three constants in upper case.
            /// </summary>
            public const String KEY_FPRODUCTIONLINEID = "FPRODUCTIONLINEID";
            /// <summary>
            /// ORM name of the production line reference.
            /// </summary>
            public const String ORM_PRODUCTIONLINEID = "PRODUCTIONLINEID";
            /// <summary>
            /// The _Id form of PRODUCTIONLINEID, keeping the upper-case body and a mixed-case
            /// suffix.
            /// </summary>
            public const String ORM_PRODUCTIONLINEID_Id = "PRODUCTIONLINEID_Id";
            //计划开工日期
            public const String KEY_FPlanStartDateD = "FPlanStartDateD";
            /// <summary>
            /// ORM twin of FPlanStartDateD; the trailing D separates it from the tree entity's
            /// PlanStartDate, which is a different property.
            /// </summary>
            public const String ORM_PlanStartDateD = "PlanStartDateD";
            //计划完工日期
            public const String KEY_FPlanFinishDateD = "FPlanFinishDateD";
            /// <summary>
            /// ORM twin of FPlanFinishDateD; likewise distinct from the tree entity's
            /// PlanFinishDate.
            /// </summary>
            public const String ORM_PlanFinishDateD = "PlanFinishDateD";

            /// <summary>
            /// Form key FISLOCKED, upper case.
            /// </summary>
            public const String KEY_FISLOCKED = "FISLOCKED";
            /// <summary>
            /// ORM twin of FISLOCKED.
            /// </summary>
            public const String ORM_ISLOCKED = "ISLOCKED";
            /// <summary>
            /// Form key FSchDtlRowId, used as it stands; its ORM twin drops the F.
            /// </summary>
            public const String KEY_FSchDtlRowId = "FSchDtlRowId";
            /// <summary>
            /// ORM twin of FSchDtlRowId.
            /// </summary>
            public const String ORM_SchDtlRowId = "SchDtlRowId";
        }
        #endregion
        
        #region FSerialSubEntity:序列号子单据体
        /// <summary>
        /// Serial-number sub-entity: entity names, table and fields. Its quantity key is FSNQty1
        /// while the ORM name is SNQty, so here the key is not always the ORM name with an F in
        /// front.
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            /// <summary>
            /// Entity key on the form; the ORM name below drops the F.
            /// </summary>
            public const String ENTITY_FSerialSubEntity = "FSerialSubEntity";
            /// <summary>
            /// ORM entity name of the serial sub-entity.
            /// </summary>
            public const String ENTITY_ORM_SerialSubEntity = "SerialSubEntity";
            /// <summary>
            /// Database table name, a separate literal from the entity names.
            /// </summary>
            public const String ENTITY_TABLE_T_PRD_MOSNDETAIL = "T_PRD_MOSNDETAIL";
            /// <summary>
            /// Row key of this sub-entity, named FDetailID rather than FEntryID, with no ORM twin.
            /// </summary>
            public const String KEY_FDetailID = "FDetailID";
            /// <summary>
            /// Same text as CONST_FScheduledEntity.KEY_FSEQ; the class prefix picks which entity
            /// the caller means.
            /// </summary>
            public const String KEY_FSEQ = "FSEQ";
            /// <summary>
            /// Key ends in 1 while its ORM name below is plain SNQty; the tree entity class has
            /// KEY_FSNQty = "FSNQty" with the same ORM text SNQty, so the form keys must not be
            /// swapped between the two classes.
            /// </summary>
            public const String KEY_FSNQty1 = "FSNQty1";
            /// <summary>
            /// ORM name SNQty, identical text to CONST_FTreeEntity.ORM_SNQty but on a different
            /// entity.
            /// </summary>
            public const String ORM_SNQty = "SNQty";
            /// <summary>
            /// Serial number text field; it has no _Id companion, unlike FSerialId below.
            /// </summary>
            public const String KEY_FSerialNo = "FSerialNo";
            /// <summary>
            /// ORM twin of FSerialNo.
            /// </summary>
            public const String ORM_SerialNo = "SerialNo";
            /// <summary>
            /// Serial reference, three constants: key, ORM name and _Id form.
            /// </summary>
            public const String KEY_FSerialId = "FSerialId";
            /// <summary>
            /// ORM name of the serial reference.
            /// </summary>
            public const String ORM_SerialId = "SerialId";
            /// <summary>
            /// The _Id form of SerialId.
            /// </summary>
            public const String ORM_SerialId_Id = "SerialId_Id";
            //汇报选单数量
            public const String KEY_FSNRptSelQty = "FSNRptSelQty";
            /// <summary>
            /// ORM twin of FSNRptSelQty.
            /// </summary>
            public const String ORM_SNRptSelQty = "SNRptSelQty";
            //入库选单数量
            public const String KEY_FSNStockInSelQty = "FSNStockInSelQty";
            /// <summary>
            /// ORM twin of FSNStockInSelQty.
            /// </summary>
            public const String ORM_SNStockInSelQty = "SNStockInSelQty";
            /// <summary>
            /// Form key for the serial note.
            /// </summary>
            public const String KEY_FSerialNote = "FSerialNote";
            /// <summary>
            /// ORM twin of FSerialNote.
            /// </summary>
            public const String ORM_SerialNote = "SerialNote";
            //基本单位序列号数量
            public const String KEY_FBaseSNQty = "FBaseSNQty";
            /// <summary>
            /// ORM twin of FBaseSNQty; the non-base twin is the FSNQty1/SNQty pair above.
            /// </summary>
            public const String ORM_BaseSNQty = "BaseSNQty";
            //基本单位已汇报数量
            public const String KEY_FBaseSNRptSelQty = "FBaseSNRptSelQty";
            /// <summary>
            /// ORM twin of FBaseSNRptSelQty, the base form of SNRptSelQty.
            /// </summary>
            public const String ORM_BaseSNRptSelQty = "BaseSNRptSelQty";
            //基本单位已入库数量
            public const String KEY_FBaseSNStockInSelQty = "FBaseSNStockInSelQty";
            /// <summary>
            /// ORM twin of FBaseSNStockInSelQty, the base form of SNStockInSelQty.
            /// </summary>
            public const String ORM_BaseSNStockInSelQty = "BaseSNStockInSelQty";
        }
        #endregion
        
        #region FTREEENTITY_Link:链接子单据体
        /// <summary>
        /// Link sub-entity of the tree entity. Its field keys are built as the entity name, an
        /// underscore, then the field name, for example "FTREEENTITY_Link" + "_" + "FFlowId"; the
        /// ORM names keep only the field part, dropping the F for some fields and keeping it for
        /// the FLnk fields.
        /// </summary>
        public static class CONST_FTREEENTITY_Link
        {
            /// <summary>
            /// Entity key, and the prefix of every field key in this class.
            /// </summary>
            public const String ENTITY_FTREEENTITY_Link = "FTREEENTITY_Link";
            /// <summary>
            /// Same text as the form key, F included; in the other entity classes the ORM name
            /// drops the F, so this one cannot be derived by that rule.
            /// </summary>
            public const String ENTITY_ORM_FTREEENTITY_Link = "FTREEENTITY_Link";
            /// <summary>
            /// Database table name, spelled with _LK rather than _Link.
            /// </summary>
            public const String ENTITY_TABLE_T_PRD_MOENTRY_LK = "T_PRD_MOENTRY_LK";
            /// <summary>
            /// Row key of the link rows, plain FLinkId without the entity prefix and without an ORM
            /// twin.
            /// </summary>
            public const String KEY_FLinkId = "FLinkId";
            /// <summary>
            /// Prefixed key: "FTREEENTITY_Link_" + "FFlowId"; its ORM name below is FlowId, the
            /// field part minus its F.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FFlowId = "FTREEENTITY_Link_FFlowId";
            /// <summary>
            /// ORM name FlowId.
            /// </summary>
            public const String ORM_FlowId = "FlowId";
            /// <summary>
            /// Prefixed key for FFlowLineId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FFlowLineId = "FTREEENTITY_Link_FFlowLineId";
            /// <summary>
            /// ORM name FlowLineId.
            /// </summary>
            public const String ORM_FlowLineId = "FlowLineId";
            /// <summary>
            /// Prefixed key for FRuleId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FRuleId = "FTREEENTITY_Link_FRuleId";
            /// <summary>
            /// ORM name RuleId.
            /// </summary>
            public const String ORM_RuleId = "RuleId";
            /// <summary>
            /// Prefixed key for FSTableId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FSTableId = "FTREEENTITY_Link_FSTableId";
            /// <summary>
            /// ORM name STableId.
            /// </summary>
            public const String ORM_STableId = "STableId";
            /// <summary>
            /// Prefixed key for FSTableName.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FSTableName = "FTREEENTITY_Link_FSTableName";
            /// <summary>
            /// ORM name STableName.
            /// </summary>
            public const String ORM_STableName = "STableName";
            /// <summary>
            /// Prefixed key for FSBillId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FSBillId = "FTREEENTITY_Link_FSBillId";
            /// <summary>
            /// ORM name SBillId.
            /// </summary>
            public const String ORM_SBillId = "SBillId";
            /// <summary>
            /// Prefixed key for FSId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FSId = "FTREEENTITY_Link_FSId";
            /// <summary>
            /// ORM name SId.
            /// </summary>
            public const String ORM_SId = "SId";
            /// <summary>
            /// Prefixed key for FBaseUnitQtyOld.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FBaseUnitQtyOld = "FTREEENTITY_Link_FBaseUnitQtyOld";
            /// <summary>
            /// ORM name BaseUnitQtyOld, separate from BaseUnitQty below.
            /// </summary>
            public const String ORM_BaseUnitQtyOld = "BaseUnitQtyOld";
            /// <summary>
            /// Prefixed key for FBaseUnitQty; the tree entity has its own unprefixed key
            /// FBaseUnitQty.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FBaseUnitQty = "FTREEENTITY_Link_FBaseUnitQty";
            /// <summary>
            /// Same text BaseUnitQty as CONST_FTreeEntity.ORM_BaseUnitQty, but read from link rows,
            /// not entry rows.
            /// </summary>
            public const String ORM_BaseUnitQty = "BaseUnitQty";
            /// <summary>
            /// Prefixed key for FLnkTrackerId; from here on the ORM names keep the F, so the ORM
            /// name is "FLnkTrackerId", not "LnkTrackerId".
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkTrackerId = "FTREEENTITY_Link_FLnkTrackerId";
            /// <summary>
            /// ORM name with its F kept; the constant name ORM_FLnkTrackerId shows the F too.
            /// </summary>
            public const String ORM_FLnkTrackerId = "FLnkTrackerId";
            /// <summary>
            /// Prefixed key for FLnkSState.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkSState = "FTREEENTITY_Link_FLnkSState";
            /// <summary>
            /// ORM name FLnkSState, F kept.
            /// </summary>
            public const String ORM_FLnkSState = "FLnkSState";
            /// <summary>
            /// Prefixed key for FLnkAmount.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkAmount = "FTREEENTITY_Link_FLnkAmount";
            /// <summary>
            /// ORM name FLnkAmount, F kept.
            /// </summary>
            public const String ORM_FLnkAmount = "FLnkAmount";
            /// <summary>
            /// Prefixed key for FLnkSeToMoTrackerId, a second tracker set beside FLnkTrackerId.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkSeToMoTrackerId = "FTREEENTITY_Link_FLnkSeToMoTrackerId";
            /// <summary>
            /// ORM name FLnkSeToMoTrackerId, F kept.
            /// </summary>
            public const String ORM_FLnkSeToMoTrackerId = "FLnkSeToMoTrackerId";
            /// <summary>
            /// Prefixed key for FLnkSeToMoSState.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkSeToMoSState = "FTREEENTITY_Link_FLnkSeToMoSState";
            /// <summary>
            /// ORM name FLnkSeToMoSState, F kept.
            /// </summary>
            public const String ORM_FLnkSeToMoSState = "FLnkSeToMoSState";
            /// <summary>
            /// Prefixed key for FLnkSeToMoAmount.
            /// </summary>
            public const String KEY_FTREEENTITY_Link_FLnkSeToMoAmount = "FTREEENTITY_Link_FLnkSeToMoAmount";
            /// <summary>
            /// ORM name FLnkSeToMoAmount, F kept.
            /// </summary>
            public const String ORM_FLnkSeToMoAmount = "FLnkSeToMoAmount";
        }
        #endregion
        
        #region FTreeEntity:单据体
        /// <summary>
        /// Entry (tree) entity, the largest group. Most members pair a key FXxx with an ORM name
        /// Xxx; reference fields add an Xxx_Id constant. Exceptions where the ORM name is not the
        /// key minus F are FSTOCKREADY, FMTONO, FMemoItem and FSeq, each noted at its line; the
        /// scheduling, serial and link classes point back to rows of this entity.
        /// </summary>
        public static class CONST_FTreeEntity
        {
            /// <summary>
            /// Entity key on the form; its ORM name drops the F.
            /// </summary>
            public const String ENTITY_FTreeEntity = "FTreeEntity";
            /// <summary>
            /// ORM entity name TreeEntity.
            /// </summary>
            public const String ENTITY_ORM_TreeEntity = "TreeEntity";
            /// <summary>
            /// Database table name.
            /// </summary>
            public const String ENTITY_TABLE_T_PRD_MOENTRY = "T_PRD_MOENTRY";
            /// <summary>
            /// Row key FEntryId; the scheduling class spells its own FEntryID, a different case.
            /// </summary>
            public const String KEY_FEntryId = "FEntryId";
            /// <summary>
            /// Sequence key FSeq in mixed case, unlike the FSEQ of the sub-entity classes.
            /// </summary>
            public const String KEY_FSeq = "FSeq";
            /// <summary>
            /// Constant named in upper case but holding "Seq"; use the value, not the constant
            /// name, to see the spelling.
            /// </summary>
            public const String ORM_SEQ = "Seq";
            /// <summary>
            /// Form key FProductType.
            /// </summary>
            public const String KEY_FProductType = "FProductType";
            /// <summary>
            /// ORM twin of FProductType.
            /// </summary>
            public const String ORM_ProductType = "ProductType";
            /// <summary>
            /// Material reference, three constants; the scheduling class has a separate
            /// FDetailMaterialId group.
            /// </summary>
            public const String KEY_FMaterialId = "FMaterialId";
            /// <summary>
            /// ORM name of the material reference.
            /// </summary>
            public const String ORM_MaterialId = "MaterialId";
            /// <summary>
            /// The _Id form of MaterialId.
            /// </summary>
            public const String ORM_MaterialId_Id = "MaterialId_Id";
            /// <summary>
            /// Material name field, without an _Id companion.
            /// </summary>
            public const String KEY_FMaterialName = "FMaterialName";
            /// <summary>
            /// ORM twin of FMaterialName.
            /// </summary>
            public const String ORM_MaterialName = "MaterialName";
            /// <summary>
            /// Form key FSpecification.
            /// </summary>
            public const String KEY_FSpecification = "FSpecification";
            /// <summary>
            /// ORM twin of FSpecification.
            /// </summary>
            public const String ORM_Specification = "Specification";
            /// <summary>
            /// Entry-level workshop key FWorkShopID; the header class uses FWorkShopID0 for its own
            /// workshop, yet both map to the ORM text WorkShopID, so only the entity decides which
            /// one is read.
            /// </summary>
            public const String KEY_FWorkShopID = "FWorkShopID";
            /// <summary>
            /// Same ORM text as CONST_FBillHead.ORM_WorkShopID.
            /// </summary>
            public const String ORM_WorkShopID = "WorkShopID";
            /// <summary>
            /// The _Id form of WorkShopID, also shared in text with the header class.
            /// </summary>
            public const String ORM_WorkShopID_Id = "WorkShopID_Id";
            /// <summary>
            /// Unit reference, three constants.
            /// </summary>
            public const String KEY_FUnitId = "FUnitId";
            /// <summary>
            /// ORM name of the unit reference.
            /// </summary>
            public const String ORM_UnitId = "UnitId";
            /// <summary>
            /// The _Id form of UnitId.
            /// </summary>
            public const String ORM_UnitId_Id = "UnitId_Id";
            /// <summary>
            /// Form key FQty.
            /// </summary>
            public const String KEY_FQty = "FQty";
            /// <summary>
            /// ORM twin of FQty.
            /// </summary>
            public const String ORM_Qty = "Qty";
            /// <summary>
            /// Form key FYieldQty; FBaseYieldQty below is its base twin.
            /// </summary>
            public const String KEY_FYieldQty = "FYieldQty";
            /// <summary>
            /// ORM twin of FYieldQty.
            /// </summary>
            public const String ORM_YieldQty = "YieldQty";
            /// <summary>
            /// Form key FStatus.
            /// </summary>
            public const String KEY_FStatus = "FStatus";
            /// <summary>
            /// ORM twin of FStatus.
            /// </summary>
            public const String ORM_Status = "Status";
            /// <summary>
            /// Entry-level planned start; the scheduling class has FPlanStartDateD with a trailing
            /// D as a separate key.
            /// </summary>
            public const String KEY_FPlanStartDate = "FPlanStartDate";
            /// <summary>
            /// ORM twin of FPlanStartDate.
            /// </summary>
            public const String ORM_PlanStartDate = "PlanStartDate";
            /// <summary>
            /// Entry-level planned finish; compare FPlanFinishDateD in the scheduling class.
            /// </summary>
            public const String KEY_FPlanFinishDate = "FPlanFinishDate";
            /// <summary>
            /// ORM twin of FPlanFinishDate.
            /// </summary>
            public const String ORM_PlanFinishDate = "PlanFinishDate";
            /// <summary>
            /// Request organisation reference, three constants.
            /// </summary>
            public const String KEY_FRequestOrgId = "FRequestOrgId";
            /// <summary>
            /// ORM name of RequestOrgId.
            /// </summary>
            public const String ORM_RequestOrgId = "RequestOrgId";
            /// <summary>
            /// The _Id form of RequestOrgId.
            /// </summary>
            public const String ORM_RequestOrgId_Id = "RequestOrgId_Id";
            /// <summary>
            /// BOM reference, three constants.
            /// </summary>
            public const String KEY_FBomId = "FBomId";
            /// <summary>
            /// ORM name of BomId.
            /// </summary>
            public const String ORM_BomId = "BomId";
            /// <summary>
            /// The _Id form of BomId.
            /// </summary>
            public const String ORM_BomId_Id = "BomId_Id";
            /// <summary>
            /// Form key FISBACKFLUSH, upper case, and so is its ORM twin.
            /// </summary>
            public const String KEY_FISBACKFLUSH = "FISBACKFLUSH";
            /// <summary>
            /// ORM twin of FISBACKFLUSH.
            /// </summary>
            public const String ORM_ISBACKFLUSH = "ISBACKFLUSH";
            /// <summary>
            /// Lot reference, three constants.
            /// </summary>
            public const String KEY_FLot = "FLot";
            /// <summary>
            /// ORM name Lot.
            /// </summary>
            public const String ORM_Lot = "Lot";
            /// <summary>
            /// The _Id form of Lot.
            /// </summary>
            public const String ORM_Lot_Id = "Lot_Id";
            /// <summary>
            /// Stock-in organisation reference, three constants.
            /// </summary>
            public const String KEY_FStockInOrgId = "FStockInOrgId";
            /// <summary>
            /// ORM name of StockInOrgId.
            /// </summary>
            public const String ORM_StockInOrgId = "StockInOrgId";
            /// <summary>
            /// The _Id form of StockInOrgId.
            /// </summary>
            public const String ORM_StockInOrgId_Id = "StockInOrgId_Id";
            /// <summary>
            /// Reference key FBFLowId, used as it stands, three constants.
            /// </summary>
            public const String KEY_FBFLowId = "FBFLowId";
            /// <summary>
            /// ORM name BFLowId.
            /// </summary>
            public const String ORM_BFLowId = "BFLowId";
            /// <summary>
            /// The _Id form of BFLowId.
            /// </summary>
            public const String ORM_BFLowId_Id = "BFLowId_Id";
            /// <summary>
            /// Base twin of FYieldQty.
            /// </summary>
            public const String KEY_FBaseYieldQty = "FBaseYieldQty";
            /// <summary>
            /// ORM twin of FBaseYieldQty.
            /// </summary>
            public const String ORM_BaseYieldQty = "BaseYieldQty";
            /// <summary>
            /// Form key FReqType.
            /// </summary>
            public const String KEY_FReqType = "FReqType";
            /// <summary>
            /// ORM twin of FReqType.
            /// </summary>
            public const String ORM_ReqType = "ReqType";
            /// <summary>
            /// Form key FPriority.
            /// </summary>
            public const String KEY_FPriority = "FPriority";
            /// <summary>
            /// ORM twin of FPriority.
            /// </summary>
            public const String ORM_Priority = "Priority";
            /// <summary>
            /// Form key FSrcBillType; one of several FSrc fields with FSrcBillId, FSrcBillNo,
            /// FSrcBillEntryId and FSrcBillEntrySeq.
            /// </summary>
            public const String KEY_FSrcBillType = "FSrcBillType";
            /// <summary>
            /// ORM twin of FSrcBillType.
            /// </summary>
            public const String ORM_SrcBillType = "SrcBillType";
            /// <summary>
            /// Key in upper case, but its ORM twin is the mixed-case "StockReady", so the ORM name
            /// cannot be got by stripping the F; FBaseStockReady below is mixed case on both sides.
            /// </summary>
            public const String KEY_FSTOCKREADY = "FSTOCKREADY";
            /// <summary>
            /// Mixed-case ORM name for the upper-case key FSTOCKREADY.
            /// </summary>
            public const String ORM_StockReady = "StockReady";
            /// <summary>
            /// Base twin of FSTOCKREADY, spelled in mixed case.
            /// </summary>
            public const String KEY_FBaseStockReady = "FBaseStockReady";
            /// <summary>
            /// ORM twin of FBaseStockReady.
            /// </summary>
            public const String ORM_BaseStockReady = "BaseStockReady";
            /// <summary>
            /// Base twin of FScrapQty, listed first.
            /// </summary>
            public const String KEY_FBaseScrapQty = "FBaseScrapQty";
            /// <summary>
            /// ORM twin of FBaseScrapQty.
            /// </summary>
            public const String ORM_BaseScrapQty = "BaseScrapQty";
            /// <summary>
            /// Form key FScrapQty.
            /// </summary>
            public const String KEY_FScrapQty = "FScrapQty";
            /// <summary>
            /// ORM twin of FScrapQty.
            /// </summary>
            public const String ORM_ScrapQty = "ScrapQty";
            /// <summary>
            /// Base twin of FRepairQty.
            /// </summary>
            public const String KEY_FBaseRepairQty = "FBaseRepairQty";
            /// <summary>
            /// ORM twin of FBaseRepairQty.
            /// </summary>
            public const String ORM_BaseRepairQty = "BaseRepairQty";
            /// <summary>
            /// Form key FRepairQty.
            /// </summary>
            public const String KEY_FRepairQty = "FRepairQty";
            /// <summary>
            /// ORM twin of FRepairQty.
            /// </summary>
            public const String ORM_RepairQty = "RepairQty";
            /// <summary>
            /// Base twin of FStockInScrapSelQty; the Sel forms stand beside the plain forms
            /// FStockInScrapQty below.
            /// </summary>
            public const String KEY_FBaseStockInScrapSelQty = "FBaseStockInScrapSelQty";
            /// <summary>
            /// ORM twin of FBaseStockInScrapSelQty.
            /// </summary>
            public const String ORM_BaseStockInScrapSelQty = "BaseStockInScrapSelQty";
            /// <summary>
            /// Form key FStockInScrapSelQty.
            /// </summary>
            public const String KEY_FStockInScrapSelQty = "FStockInScrapSelQty";
            /// <summary>
            /// ORM twin of FStockInScrapSelQty.
            /// </summary>
            public const String ORM_StockInScrapSelQty = "StockInScrapSelQty";
            /// <summary>
            /// Base twin of FStockInScrapQty.
            /// </summary>
            public const String KEY_FBaseStockInScrapQty = "FBaseStockInScrapQty";
            /// <summary>
            /// ORM twin of FBaseStockInScrapQty.
            /// </summary>
            public const String ORM_BaseStockInScrapQty = "BaseStockInScrapQty";
            /// <summary>
            /// Form key FStockInScrapQty.
            /// </summary>
            public const String KEY_FStockInScrapQty = "FStockInScrapQty";
            /// <summary>
            /// ORM twin of FStockInScrapQty.
            /// </summary>
            public const String ORM_StockInScrapQty = "StockInScrapQty";
            /// <summary>
            /// Base twin of FRptFinishQty.
            /// </summary>
            public const String KEY_FBaseRptFinishQty = "FBaseRptFinishQty";
            /// <summary>
            /// ORM twin of FBaseRptFinishQty.
            /// </summary>
            public const String ORM_BaseRptFinishQty = "BaseRptFinishQty";
            /// <summary>
            /// Form key FRptFinishQty.
            /// </summary>
            public const String KEY_FRptFinishQty = "FRptFinishQty";
            /// <summary>
            /// ORM twin of FRptFinishQty.
            /// </summary>
            public const String ORM_RptFinishQty = "RptFinishQty";
            /// <summary>
            /// Key is all upper case FMTONO while its ORM twin is "MTONo", so again the ORM
            /// spelling must be taken from the next constant, not derived.
            /// </summary>
            public const String KEY_FMTONO = "FMTONO";
            /// <summary>
            /// Mixed-case ORM name MTONo.
            /// </summary>
            public const String ORM_MTONo = "MTONo";
            /// <summary>
            /// Form key FSrcBillEntryId.
            /// </summary>
            public const String KEY_FSrcBillEntryId = "FSrcBillEntryId";
            /// <summary>
            /// ORM twin of FSrcBillEntryId.
            /// </summary>
            public const String ORM_SrcBillEntryId = "SrcBillEntryId";
            /// <summary>
            /// Form key FIsSuspend.
            /// </summary>
            public const String KEY_FIsSuspend = "FIsSuspend";
            /// <summary>
            /// ORM twin of FIsSuspend.
            /// </summary>
            public const String ORM_IsSuspend = "IsSuspend";
            /// <summary>
            /// Form key FSaleOrderEntryId, with FSaleOrderId, FSaleOrderNo and FSaleOrderEntrySeq
            /// further down.
            /// </summary>
            public const String KEY_FSaleOrderEntryId = "FSaleOrderEntryId";
            /// <summary>
            /// ORM twin of FSaleOrderEntryId.
            /// </summary>
            public const String ORM_SaleOrderEntryId = "SaleOrderEntryId";
            /// <summary>
            /// AuxQty form of FStockInFailSelQty; the plain form appears further down.
            /// </summary>
            public const String KEY_FStockInFailSelAuxQty = "FStockInFailSelAuxQty";
            /// <summary>
            /// ORM twin of FStockInFailSelAuxQty.
            /// </summary>
            public const String ORM_StockInFailSelAuxQty = "StockInFailSelAuxQty";
            /// <summary>
            /// Form key FSaleOrderId, a plain pair with no _Id companion.
            /// </summary>
            public const String KEY_FSaleOrderId = "FSaleOrderId";
            /// <summary>
            /// ORM twin of FSaleOrderId.
            /// </summary>
            public const String ORM_SaleOrderId = "SaleOrderId";
            /// <summary>
            /// Form key FSrcBillId.
            /// </summary>
            public const String KEY_FSrcBillId = "FSrcBillId";
            /// <summary>
            /// ORM twin of FSrcBillId.
            /// </summary>
            public const String ORM_SrcBillId = "SrcBillId";
            /// <summary>
            /// Form key FStockInUlRatio; FStockInLlRatio below is the other ratio of the pair.
            /// </summary>
            public const String KEY_FStockInUlRatio = "FStockInUlRatio";
            /// <summary>
            /// ORM twin of FStockInUlRatio.
            /// </summary>
            public const String ORM_StockInUlRatio = "StockInUlRatio";
            /// <summary>
            /// Key ending in Id that still has no _Id companion here, only the plain ORM twin.
            /// </summary>
            public const String KEY_FAuxPropId = "FAuxPropId";
            /// <summary>
            /// ORM twin of FAuxPropId.
            /// </summary>
            public const String ORM_AuxPropId = "AuxPropId";
            /// <summary>
            /// Owner type key for stock-in, a plain pair beside the FInStockOwnerId reference
            /// below.
            /// </summary>
            public const String KEY_FInStockOwnerTypeId = "FInStockOwnerTypeId";
            /// <summary>
            /// ORM twin of FInStockOwnerTypeId.
            /// </summary>
            public const String ORM_InStockOwnerTypeId = "InStockOwnerTypeId";
            /// <summary>
            /// Base form of FStockInLimitH; FBaseStockInLimitL is the L counterpart.
            /// </summary>
            public const String KEY_FBaseStockInLimitH = "FBaseStockInLimitH";
            /// <summary>
            /// ORM twin of FBaseStockInLimitH.
            /// </summary>
            public const String ORM_BaseStockInLimitH = "BaseStockInLimitH";
            /// <summary>
            /// Stock-in owner reference, three constants.
            /// </summary>
            public const String KEY_FInStockOwnerId = "FInStockOwnerId";
            /// <summary>
            /// ORM name of InStockOwnerId.
            /// </summary>
            public const String ORM_InStockOwnerId = "InStockOwnerId";
            /// <summary>
            /// The _Id form of InStockOwnerId.
            /// </summary>
            public const String ORM_InStockOwnerId_Id = "InStockOwnerId_Id";
            /// <summary>
            /// Form key FSrcBillNo.
            /// </summary>
            public const String KEY_FSrcBillNo = "FSrcBillNo";
            /// <summary>
            /// ORM twin of FSrcBillNo.
            /// </summary>
            public const String ORM_SrcBillNo = "SrcBillNo";
            /// <summary>
            /// Form key FInStockType.
            /// </summary>
            public const String KEY_FInStockType = "FInStockType";
            /// <summary>
            /// ORM twin of FInStockType.
            /// </summary>
            public const String ORM_InStockType = "InStockType";
            /// <summary>
            /// Form key FStockInLlRatio, counterpart of FStockInUlRatio.
            /// </summary>
            public const String KEY_FStockInLlRatio = "FStockInLlRatio";
            /// <summary>
            /// ORM twin of FStockInLlRatio.
            /// </summary>
            public const String ORM_StockInLlRatio = "StockInLlRatio";
            /// <summary>
            /// Form key FCheckProduct.
            /// </summary>
            public const String KEY_FCheckProduct = "FCheckProduct";
            /// <summary>
            /// ORM twin of FCheckProduct.
            /// </summary>
            public const String ORM_CheckProduct = "CheckProduct";
            /// <summary>
            /// Form key FCopyEntryId.
            /// </summary>
            public const String KEY_FCopyEntryId = "FCopyEntryId";
            /// <summary>
            /// ORM twin of FCopyEntryId.
            /// </summary>
            public const String ORM_CopyEntryId = "CopyEntryId";
            /// <summary>
            /// Form key FOutPutOptQueue, spelled as it stands.
            /// </summary>
            public const String KEY_FOutPutOptQueue = "FOutPutOptQueue";
            /// <summary>
            /// ORM twin of FOutPutOptQueue.
            /// </summary>
            public const String ORM_OutPutOptQueue = "OutPutOptQueue";
            /// <summary>
            /// Base form of FStockInLimitL.
            /// </summary>
            public const String KEY_FBaseStockInLimitL = "FBaseStockInLimitL";
            /// <summary>
            /// ORM twin of FBaseStockInLimitL.
            /// </summary>
            public const String ORM_BaseStockInLimitL = "BaseStockInLimitL";
            /// <summary>
            /// Unprefixed entry key FBaseUnitQty; the link class has its own prefixed key for a
            /// field of the same ORM name.
            /// </summary>
            public const String KEY_FBaseUnitQty = "FBaseUnitQty";
            /// <summary>
            /// ORM text BaseUnitQty, shared with CONST_FTREEENTITY_Link.ORM_BaseUnitQty.
            /// </summary>
            public const String ORM_BaseUnitQty = "BaseUnitQty";
            /// <summary>
            /// Form key FQAIP, upper case.
            /// </summary>
            public const String KEY_FQAIP = "FQAIP";
            /// <summary>
            /// ORM twin of FQAIP.
            /// </summary>
            public const String ORM_QAIP = "QAIP";
            /// <summary>
            /// Form key FSrcBillEntrySeq.
            /// </summary>
            public const String KEY_FSrcBillEntrySeq = "FSrcBillEntrySeq";
            /// <summary>
            /// ORM twin of FSrcBillEntrySeq.
            /// </summary>
            public const String ORM_SrcBillEntrySeq = "SrcBillEntrySeq";
            /// <summary>
            /// AuxQty form of FRepQuaSelQty.
            /// </summary>
            public const String KEY_FRepQuaSelAuxQty = "FRepQuaSelAuxQty";
            /// <summary>
            /// ORM twin of FRepQuaSelAuxQty.
            /// </summary>
            public const String ORM_RepQuaSelAuxQty = "RepQuaSelAuxQty";
            /// <summary>
            /// AuxQty form of FRepQuaQty.
            /// </summary>
            public const String KEY_FRepQuaAuxQty = "FRepQuaAuxQty";
            /// <summary>
            /// ORM twin of FRepQuaAuxQty.
            /// </summary>
            public const String ORM_RepQuaAuxQty = "RepQuaAuxQty";
            /// <summary>
            /// Form key FProjectNo.
            /// </summary>
            public const String KEY_FProjectNo = "FProjectNo";
            /// <summary>
            /// ORM twin of FProjectNo.
            /// </summary>
            public const String ORM_ProjectNo = "ProjectNo";
            /// <summary>
            /// AuxQty form of FRepFailSelQty.
            /// </summary>
            public const String KEY_FRepFailSelAuxQty = "FRepFailSelAuxQty";
            /// <summary>
            /// ORM twin of FRepFailSelAuxQty.
            /// </summary>
            public const String ORM_RepFailSelAuxQty = "RepFailSelAuxQty";
            /// <summary>
            /// Key FMemoItem maps to the ORM name "Memo", not "MemoItem": the one pair in this
            /// class where more than the F differs.
            /// </summary>
            public const String KEY_FMemoItem = "FMemoItem";
            /// <summary>
            /// Constant and value both say Memo, while the key says MemoItem.
            /// </summary>
            public const String ORM_Memo = "Memo";
            /// <summary>
            /// Routing reference, three constants.
            /// </summary>
            public const String KEY_FRoutingId = "FRoutingId";
            /// <summary>
            /// ORM name of RoutingId.
            /// </summary>
            public const String ORM_RoutingId = "RoutingId";
            /// <summary>
            /// The _Id form of RoutingId.
            /// </summary>
            public const String ORM_RoutingId_Id = "RoutingId_Id";
            /// <summary>
            /// AuxQty form of FRepFailQty.
            /// </summary>
            public const String KEY_FRepFailAuxQty = "FRepFailAuxQty";
            /// <summary>
            /// ORM twin of FRepFailAuxQty.
            /// </summary>
            public const String ORM_RepFailAuxQty = "RepFailAuxQty";
            /// <summary>
            /// AuxQty form of FStockInQuaQty.
            /// </summary>
            public const String KEY_FStockInQuaAuxQty = "FStockInQuaAuxQty";
            /// <summary>
            /// ORM twin of FStockInQuaAuxQty.
            /// </summary>
            public const String ORM_StockInQuaAuxQty = "StockInQuaAuxQty";
            /// <summary>
            /// AuxQty form of FStockInQuaSelQty.
            /// </summary>
            public const String KEY_FStockInQuaSelAuxQty = "FStockInQuaSelAuxQty";
            /// <summary>
            /// ORM twin of FStockInQuaSelAuxQty.
            /// </summary>
            public const String ORM_StockInQuaSelAuxQty = "StockInQuaSelAuxQty";
            /// <summary>
            /// AuxQty form of FStockInFailQty.
            /// </summary>
            public const String KEY_FStockInFailAuxQty = "FStockInFailAuxQty";
            /// <summary>
            /// ORM twin of FStockInFailAuxQty.
            /// </summary>
            public const String ORM_StockInFailAuxQty = "StockInFailAuxQty";
            /// <summary>
            /// Form key FSaleOrderNo.
            /// </summary>
            public const String KEY_FSaleOrderNo = "FSaleOrderNo";
            /// <summary>
            /// ORM twin of FSaleOrderNo.
            /// </summary>
            public const String ORM_SaleOrderNo = "SaleOrderNo";
            /// <summary>
            /// Form key FStockInQuaSelQty.
            /// </summary>
            public const String KEY_FStockInQuaSelQty = "FStockInQuaSelQty";
            /// <summary>
            /// ORM twin of FStockInQuaSelQty.
            /// </summary>
            public const String ORM_StockInQuaSelQty = "StockInQuaSelQty";
            /// <summary>
            /// Form key FStockInQuaQty.
            /// </summary>
            public const String KEY_FStockInQuaQty = "FStockInQuaQty";
            /// <summary>
            /// ORM twin of FStockInQuaQty.
            /// </summary>
            public const String ORM_StockInQuaQty = "StockInQuaQty";
            /// <summary>
            /// Base unit reference of the entry, three constants; the scheduling class uses the
            /// differently named FBaseUnitIdDetail.
            /// </summary>
            public const String KEY_FBaseUnitId = "FBaseUnitId";
            /// <summary>
            /// ORM name of BaseUnitId.
            /// </summary>
            public const String ORM_BaseUnitId = "BaseUnitId";
            /// <summary>
            /// The _Id form of BaseUnitId.
            /// </summary>
            public const String ORM_BaseUnitId_Id = "BaseUnitId_Id";
            /// <summary>
            /// Form key FStockInFailSelQty.
            /// </summary>
            public const String KEY_FStockInFailSelQty = "FStockInFailSelQty";
            /// <summary>
            /// ORM twin of FStockInFailSelQty.
            /// </summary>
            public const String ORM_StockInFailSelQty = "StockInFailSelQty";
            /// <summary>
            /// Stock reference, three constants.
            /// </summary>
            public const String KEY_FStockId = "FStockId";
            /// <summary>
            /// ORM name of StockId.
            /// </summary>
            public const String ORM_StockId = "StockId";
            /// <summary>
            /// The _Id form of StockId.
            /// </summary>
            public const String ORM_StockId_Id = "StockId_Id";
            /// <summary>
            /// Form key FStockInFailQty.
            /// </summary>
            public const String KEY_FStockInFailQty = "FStockInFailQty";
            /// <summary>
            /// ORM twin of FStockInFailQty.
            /// </summary>
            public const String ORM_StockInFailQty = "StockInFailQty";
            /// <summary>
            /// Form key FSaleOrderEntrySeq.
            /// </summary>
            public const String KEY_FSaleOrderEntrySeq = "FSaleOrderEntrySeq";
            /// <summary>
            /// ORM twin of FSaleOrderEntrySeq.
            /// </summary>
            public const String ORM_SaleOrderEntrySeq = "SaleOrderEntrySeq";
            /// <summary>
            /// Form key FRepQuaSelQty.
            /// </summary>
            public const String KEY_FRepQuaSelQty = "FRepQuaSelQty";
            /// <summary>
            /// ORM twin of FRepQuaSelQty.
            /// </summary>
            public const String ORM_RepQuaSelQty = "RepQuaSelQty";
            /// <summary>
            /// Key ending in Id that, unlike FStockId just above, has no _Id companion here.
            /// </summary>
            public const String KEY_FStockLocId = "FStockLocId";
            /// <summary>
            /// ORM twin of FStockLocId.
            /// </summary>
            public const String ORM_StockLocId = "StockLocId";
            /// <summary>
            /// Form key FRepQuaQty.
            /// </summary>
            public const String KEY_FRepQuaQty = "FRepQuaQty";
            /// <summary>
            /// ORM twin of FRepQuaQty.
            /// </summary>
            public const String ORM_RepQuaQty = "RepQuaQty";
            /// <summary>
            /// Non-base form of FBaseStockInLimitH.
            /// </summary>
            public const String KEY_FStockInLimitH = "FStockInLimitH";
            /// <summary>
            /// ORM twin of FStockInLimitH.
            /// </summary>
            public const String ORM_StockInLimitH = "StockInLimitH";
            /// <summary>
            /// Form key FRepFailSelQty.
            /// </summary>
            public const String KEY_FRepFailSelQty = "FRepFailSelQty";
            /// <summary>
            /// ORM twin of FRepFailSelQty.
            /// </summary>
            public const String ORM_RepFailSelQty = "RepFailSelQty";
            /// <summary>
            /// Form key FRepFailQty.
            /// </summary>
            public const String KEY_FRepFailQty = "FRepFailQty";
            /// <summary>
            /// ORM twin of FRepFailQty.
            /// </summary>
            public const String ORM_RepFailQty = "RepFailQty";
            /// <summary>
            /// Base twin of FReMadeQty.
            /// </summary>
            public const String KEY_FBaseReMadeQty = "FBaseReMadeQty";
            /// <summary>
            /// ORM twin of FBaseReMadeQty.
            /// </summary>
            public const String ORM_BaseReMadeQty = "BaseReMadeQty";
            /// <summary>
            /// Form key FReMadeQty.
            /// </summary>
            public const String KEY_FReMadeQty = "FReMadeQty";
            /// <summary>
            /// ORM twin of FReMadeQty.
            /// </summary>
            public const String ORM_ReMadeQty = "ReMadeQty";
            /// <summary>
            /// Base twin of FStockInReMadeQty.
            /// </summary>
            public const String KEY_FBaseStockInReMadeQty = "FBaseStockInReMadeQty";
            /// <summary>
            /// ORM twin of FBaseStockInReMadeQty.
            /// </summary>
            public const String ORM_BaseStockInReMadeQty = "BaseStockInReMadeQty";
            /// <summary>
            /// Form key FStockInReMadeQty.
            /// </summary>
            public const String KEY_FStockInReMadeQty = "FStockInReMadeQty";
            /// <summary>
            /// ORM twin of FStockInReMadeQty.
            /// </summary>
            public const String ORM_StockInReMadeQty = "StockInReMadeQty";
            /// <summary>
            /// Base twin of FStockInReMadeSelQty.
            /// </summary>
            public const String KEY_FBaseStockInReMadeSelQty = "FBaseStockInReMadeSelQty";
            /// <summary>
            /// ORM twin of FBaseStockInReMadeSelQty.
            /// </summary>
            public const String ORM_BaseStockInReMadeSelQty = "BaseStockInReMadeSelQty";
            /// <summary>
            /// Form key FStockInReMadeSelQty.
            /// </summary>
            public const String KEY_FStockInReMadeSelQty = "FStockInReMadeSelQty";
            /// <summary>
            /// ORM twin of FStockInReMadeSelQty.
            /// </summary>
            public const String ORM_StockInReMadeSelQty = "StockInReMadeSelQty";
            /// <summary>
            /// Non-base form of FBaseStockInLimitL.
            /// </summary>
            public const String KEY_FStockInLimitL = "FStockInLimitL";
            /// <summary>
            /// ORM twin of FStockInLimitL.
            /// </summary>
            public const String ORM_StockInLimitL = "StockInLimitL";
            /// <summary>
            /// Form key FOperId, a plain pair; FProcessId below is the one with an _Id companion.
            /// </summary>
            public const String KEY_FOperId = "FOperId";
            /// <summary>
            /// ORM twin of FOperId.
            /// </summary>
            public const String ORM_OperId = "OperId";
            /// <summary>
            /// Process reference, three constants.
            /// </summary>
            public const String KEY_FProcessId = "FProcessId";
            /// <summary>
            /// ORM name of ProcessId.
            /// </summary>
            public const String ORM_ProcessId = "ProcessId";
            /// <summary>
            /// The _Id form of ProcessId.
            /// </summary>
            public const String ORM_ProcessId_Id = "ProcessId_Id";
            /// <summary>
            /// Form key FCostRate.
            /// </summary>
            public const String KEY_FCostRate = "FCostRate";
            /// <summary>
            /// ORM twin of FCostRate.
            /// </summary>
            public const String ORM_CostRate = "CostRate";
            /// <summary>
            /// First of a run of date keys; each pairs with an ORM name minus the F.
            /// </summary>
            public const String KEY_FPlanConfirmDate = "FPlanConfirmDate";
            /// <summary>
            /// ORM twin of FPlanConfirmDate.
            /// </summary>
            public const String ORM_PlanConfirmDate = "PlanConfirmDate";
            /// <summary>
            /// Form key FScheduleDate.
            /// </summary>
            public const String KEY_FScheduleDate = "FScheduleDate";
            /// <summary>
            /// ORM twin of FScheduleDate.
            /// </summary>
            public const String ORM_ScheduleDate = "ScheduleDate";
            /// <summary>
            /// Form key FConveyDate.
            /// </summary>
            public const String KEY_FConveyDate = "FConveyDate";
            /// <summary>
            /// ORM twin of FConveyDate.
            /// </summary>
            public const String ORM_ConveyDate = "ConveyDate";
            /// <summary>
            /// Form key FStartDate, distinct from FPlanStartDate.
            /// </summary>
            public const String KEY_FStartDate = "FStartDate";
            /// <summary>
            /// ORM twin of FStartDate.
            /// </summary>
            public const String ORM_StartDate = "StartDate";
            /// <summary>
            /// Form key FFinishDate, distinct from FPlanFinishDate.
            /// </summary>
            public const String KEY_FFinishDate = "FFinishDate";
            /// <summary>
            /// ORM twin of FFinishDate.
            /// </summary>
            public const String ORM_FinishDate = "FinishDate";
            /// <summary>
            /// Form key FCloseDate; FCloseType further down is a separate field.
            /// </summary>
            public const String KEY_FCloseDate = "FCloseDate"; 
            /// <summary>
            /// ORM twin of FCloseDate.
            /// </summary>
            public const String ORM_CloseDate = "CloseDate";
            /// <summary>
            /// Form key FCostDate.
            /// </summary>
            public const String KEY_FCostDate = "FCostDate";
            /// <summary>
            /// ORM twin of FCostDate.
            /// </summary>
            public const String ORM_CostDate = "CostDate";
            /// <summary>
            /// Form key FCreateType.
            /// </summary>
            public const String KEY_FCreateType = "FCreateType";
            /// <summary>
            /// ORM twin of FCreateType.
            /// </summary>
            public const String ORM_CreateType = "CreateType";
            /// <summary>
            /// Form key FYieldRate.
            /// </summary>
            public const String KEY_FYieldRate = "FYieldRate";
            /// <summary>
            /// ORM twin of FYieldRate.
            /// </summary>
            public const String ORM_YieldRate = "YieldRate";
            /// <summary>
            /// Form key FGroup.
            /// </summary>
            public const String KEY_FGroup = "FGroup";
            /// <summary>
            /// ORM twin of FGroup.
            /// </summary>
            public const String ORM_Group = "Group";
            /// <summary>
            /// Form key FParentRowId; FRowId below is the matching row key.
            /// </summary>
            public const String KEY_FParentRowId = "FParentRowId";
            /// <summary>
            /// ORM twin of FParentRowId.
            /// </summary>
            public const String ORM_ParentRowId = "ParentRowId";
            /// <summary>
            /// Form key FNoStockInQty.
            /// </summary>
            public const String KEY_FNoStockInQty = "FNoStockInQty";
            /// <summary>
            /// ORM twin of FNoStockInQty.
            /// </summary>
            public const String ORM_NoStockInQty = "NoStockInQty";
            /// <summary>
            /// Form key FRowExpandType.
            /// </summary>
            public const String KEY_FRowExpandType = "FRowExpandType";
            /// <summary>
            /// ORM twin of FRowExpandType.
            /// </summary>
            public const String ORM_RowExpandType = "RowExpandType";
            /// <summary>
            /// Base twin of FNoStockInQty.
            /// </summary>
            public const String KEY_FBaseNoStockInQty = "FBaseNoStockInQty";
            /// <summary>
            /// ORM twin of FBaseNoStockInQty.
            /// </summary>
            public const String ORM_BaseNoStockInQty = "BaseNoStockInQty";
            /// <summary>
            /// Form key FRowId, the value FParentRowId is named after.
            /// </summary>
            public const String KEY_FRowId = "FRowId";
            /// <summary>
            /// ORM twin of FRowId.
            /// </summary>
            public const String ORM_RowId = "RowId";
            /// <summary>
            /// Form key FReqSrc.
            /// </summary>
            public const String KEY_FReqSrc = "FReqSrc";
            /// <summary>
            /// ORM twin of FReqSrc.
            /// </summary>
            public const String ORM_ReqSrc = "ReqSrc";
            /// <summary>
            /// Reference key FREMWorkShopId, three constants; a different field from FWorkShopID.
            /// </summary>
            public const String KEY_FREMWorkShopId = "FREMWorkShopId";
            /// <summary>
            /// ORM name REMWorkShopId.
            /// </summary>
            public const String ORM_REMWorkShopId = "REMWorkShopId";
            /// <summary>
            /// The _Id form of REMWorkShopId.
            /// </summary>
            public const String ORM_REMWorkShopId_Id = "REMWorkShopId_Id";
            /// <summary>
            /// Form key FScheduleSeq.
            /// </summary>
            public const String KEY_FScheduleSeq = "FScheduleSeq";
            /// <summary>
            /// ORM twin of FScheduleSeq.
            /// </summary>
            public const String ORM_ScheduleSeq = "ScheduleSeq";
            /// <summary>
            /// Form key FCloseType.
            /// </summary>
            public const String KEY_FCloseType = "FCloseType";
            /// <summary>
            /// ORM twin of FCloseType.
            /// </summary>
            public const String ORM_CloseType = "CloseType";
            /// <summary>
            /// Form key FScheduleStartTime.
            /// </summary>
            public const String KEY_FScheduleStartTime = "FScheduleStartTime";
            /// <summary>
            /// ORM twin of FScheduleStartTime.
            /// </summary>
            public const String ORM_ScheduleStartTime = "ScheduleStartTime";
            /// <summary>
            /// Force closer reference, three constants.
            /// </summary>
            public const String KEY_FForceCloserId = "FForceCloserId";
            /// <summary>
            /// ORM name ForceCloserId.
            /// </summary>
            public const String ORM_ForceCloserId = "ForceCloserId";
            /// <summary>
            /// The _Id form of ForceCloserId.
            /// </summary>
            public const String ORM_ForceCloserId_Id = "ForceCloserId_Id";
            /// <summary>
            /// Form key FScheduleFinishTime.
            /// </summary>
            public const String KEY_FScheduleFinishTime = "FScheduleFinishTime";
            /// <summary>
            /// ORM twin of FScheduleFinishTime.
            /// </summary>
            public const String ORM_ScheduleFinishTime = "ScheduleFinishTime";
            /// <summary>
            /// Serial-number unit reference, three constants.
            /// </summary>
            public const String KEY_FSNUnitID = "FSNUnitID";
            /// <summary>
            /// ORM name SNUnitID, upper-case ID.
            /// </summary>
            public const String ORM_SNUnitID = "SNUnitID";
            /// <summary>
            /// The _Id form of SNUnitID.
            /// </summary>
            public const String ORM_SNUnitID_Id = "SNUnitID_Id";
            /// <summary>
            /// Entry key FSNQty without the trailing 1 used by the serial class's key, though both
            /// classes map to ORM SNQty.
            /// </summary>
            public const String KEY_FSNQty = "FSNQty";
            /// <summary>
            /// ORM name SNQty, same text as CONST_FSerialSubEntity.ORM_SNQty.
            /// </summary>
            public const String ORM_SNQty = "SNQty";
            /// <summary>
            /// Form key FScheduleProcSplit.
            /// </summary>
            public const String KEY_FScheduleProcSplit = "FScheduleProcSplit";
            /// <summary>
            /// ORM twin of FScheduleProcSplit.
            /// </summary>
            public const String ORM_ScheduleProcSplit = "ScheduleProcSplit";
            /// <summary>
            /// Form key FReStkQty.
            /// </summary>
            public const String KEY_FReStkQty = "FReStkQty";
            /// <summary>
            /// ORM twin of FReStkQty.
            /// </summary>
            public const String ORM_ReStkQty = "ReStkQty";
            /// <summary>
            /// Base twin of FReStkQty.
            /// </summary>
            public const String KEY_FBaseReStkQty = "FBaseReStkQty";
            /// <summary>
            /// ORM twin of FBaseReStkQty.
            /// </summary>
            public const String ORM_BaseReStkQty = "BaseReStkQty";
            /// <summary>
            /// Form key FPickMtlQty; FPickMtrlStatus below spells Mtrl differently.
            /// </summary>
            public const String KEY_FPickMtlQty = "FPickMtlQty";
            /// <summary>
            /// ORM twin of FPickMtlQty.
            /// </summary>
            public const String ORM_PickMtlQty = "PickMtlQty";
            /// <summary>
            /// Base twin of FPickMtlQty.
            /// </summary>
            public const String KEY_FBasePickMtlQty = "FBasePickMtlQty";
            /// <summary>
            /// ORM twin of FBasePickMtlQty.
            /// </summary>
            public const String ORM_BasePickMtlQty = "BasePickMtlQty";
            /// <summary>
            /// Key spelled with Mtrl, unlike the Mtl of FPickMtlQty; copy each spelling exactly.
            /// </summary>
            public const String KEY_FPickMtrlStatus = "FPickMtrlStatus";
            /// <summary>
            /// ORM twin of FPickMtrlStatus.
            /// </summary>
            public const String ORM_PickMtrlStatus = "PickMtrlStatus";
            /// <summary>
            /// First of the FSrcSplit group: bill number, seq, entry id and id.
            /// </summary>
            public const String KEY_FSrcSplitBillNo = "FSrcSplitBillNo";
            /// <summary>
            /// ORM twin of FSrcSplitBillNo.
            /// </summary>
            public const String ORM_SrcSplitBillNo = "SrcSplitBillNo";
            /// <summary>
            /// Form key FSrcSplitSeq.
            /// </summary>
            public const String KEY_FSrcSplitSeq = "FSrcSplitSeq";
            /// <summary>
            /// ORM twin of FSrcSplitSeq.
            /// </summary>
            public const String ORM_SrcSplitSeq = "SrcSplitSeq";
            /// <summary>
            /// Form key FSrcSplitEntryId.
            /// </summary>
            public const String KEY_FSrcSplitEntryId = "FSrcSplitEntryId";
            /// <summary>
            /// ORM twin of FSrcSplitEntryId.
            /// </summary>
            public const String ORM_SrcSplitEntryId = "SrcSplitEntryId";
            /// <summary>
            /// Form key FSrcSplitId.
            /// </summary>
            public const String KEY_FSrcSplitId = "FSrcSplitId";
            /// <summary>
            /// ORM twin of FSrcSplitId.
            /// </summary>
            public const String ORM_SrcSplitId = "SrcSplitId";
            /// <summary>
            /// Form key FISNEWLC, upper case.
            /// </summary>
            public const String KEY_FISNEWLC = "FISNEWLC";
            /// <summary>
            /// ORM twin of FISNEWLC.
            /// </summary>
            public const String ORM_ISNEWLC = "ISNEWLC";
            /// <summary>
            /// Form key FScheduledQtySum, a different key from the scheduling class's
            /// FSCHEDULEDQTY.
            /// </summary>
            public const String KEY_FScheduledQtySum = "FScheduledQtySum";
            /// <summary>
            /// Constant name keeps the F (ORM_FScheduledQtySum) but the value does not: it holds
            /// "ScheduledQtySum", matching the rule the other ORM names follow.
            /// </summary>
            public const String ORM_FScheduledQtySum = "ScheduledQtySum";
            /// <summary>
            /// Base twin of FScheduledQtySum.
            /// </summary>
            public const String KEY_FBaseScheduledQtySum = "FBaseScheduledQtySum";
            /// <summary>
            /// ORM twin of FBaseScheduledQtySum; its constant name has no F, unlike the non-base
            /// one above.
            /// </summary>
            public const String ORM_BaseScheduledQtySum = "BaseScheduledQtySum";
            /// <summary>
            /// Form key FScheduleStatus.
            /// </summary>
            public const String KEY_FScheduleStatus = "FScheduleStatus";
            /// <summary>
            /// ORM twin of FScheduleStatus.
            /// </summary>
            public const String ORM_ScheduleStatus = "ScheduleStatus";
            /// <summary>
            /// Form key FIsFirstInspect.
            /// </summary>
            public const String KEY_FIsFirstInspect = "FIsFirstInspect";
            /// <summary>
            /// ORM twin of FIsFirstInspect.
            /// </summary>
            public const String ORM_IsFirstInspect = "IsFirstInspect";
            /// <summary>
            /// Form key FFirstInspectStatus, the last field of the entry class.
            /// </summary>
            public const String KEY_FFirstInspectStatus = "FFirstInspectStatus";
            /// <summary>
            /// ORM twin of FFirstInspectStatus.
            /// </summary>
            public const String ORM_FirstInspectStatus = "FirstInspectStatus";
        }
        #endregion
    }
}
