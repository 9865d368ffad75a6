using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;

namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 自定义事件Key
    /// </summary>
    public class Consts_CustomEventKey
    {
        /// <summary>
        /// 自定义选择单据下推
        /// </summary>
        public const string EventKey_CustomSelBill = "CustomSelBill";
    }

    /// <summary>
    /// 操作按钮编码
    /// </summary>
    public class Consts_OperationNumber
    {
        #region 通用操作编码

        /// <summary>
        /// 启用
        /// </summary>
        public const string Use = "Use";

        /// <summary>
        /// 禁用
        /// </summary>
        public const string UnUse = "UnUse";
        /// <summary>
        /// 复制
        /// </summary>
        public const string Copy = "Copy";
        /// <summary>
        /// 删除
        /// </summary>
        public const string Delete = "Delete";
        /// <summary>
        /// 修改
        /// </summary>
        public const string Edit = "Edit";

        /// <summary>
        /// 新增
        /// </summary>
        public const string New = "New";

        /// <summary>
        /// 暂存
        /// </summary>
        public const string Draft = "Draft";

        /// <summary>
        /// 保存
        /// </summary>
        public const string Save = "Save";
        /// <summary>
        /// 查看
        /// </summary>
        public const string View = "View";
        /// <summary>
        /// 第一张
        /// </summary>
        public const string First = "First";

        /// <summary>
        /// 上一张
        /// </summary>
        public const string Previous = "Previous";

        /// <summary>
        /// 下一张
        /// </summary>
        public const string Next = "Next";

        /// <summary>
        /// 末张
        /// </summary>
        public const string Last = "Last";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string Close = "Close";
        /// <summary>
        /// 刷新
        /// </summary>
        public const string Refresh = "Refresh";
        /// <summary>
        /// 过滤
        /// </summary>
        public const string Filter = "Filter";
        /// <summary>
        /// 打印
        /// </summary>
        public const string Print = "Print";

        /// <summary>
        /// 导出数据
        /// </summary>
        public const string ExportData = "ExportData";

        /// <summary>
        /// 导入数据
        /// </summary>
        public const string ImportData = "ImportData";

        /// <summary>
        /// 导出
        /// </summary>
        public const string Export = "Export";
        /// <summary>
        /// 退回
        /// </summary>
        public const string ReturnData = "ReturnData";
        /// <summary>
        /// 单据套打
        /// </summary>
        public const string NoteTemplateSetting = "NoteTemplateSetting";
        /// <summary>
        /// 打印预览
        /// </summary>
        public const string PrintPreview = "PrintPreview";
        /// <summary>
        /// 附件管理
        /// </summary>
        public const string AttachmentMgr = "AttachmentMgr";
        /// <summary>
        /// 打印预览
        /// </summary>
        public const string PatchSelectedPrintPreview = "PatchSelectedPrintPreview";
        /// <summary>
        /// 预览
        /// </summary>
        public const string PatchAllPrintPreview = "PatchAllPrintPreview";
        /// <summary>
        /// 打印
        /// </summary>
        public const string PatchSelectedPrint = "PatchSelectedPrint";
        /// <summary>
        /// 全部打印
        /// </summary>
        public const string PatchAllPrint = "PatchAllPrint";

        /// <summary>
        /// 提交
        /// </summary>
        public const string Submit = "Submit";

        /// <summary>
        /// 撤消分配
        /// </summary>
        public const string CancelAssign = "CancelAssign";

        /// <summary>
        /// 审核
        /// </summary>
        public const string Audit = "Audit";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string UnAudit = "UnAudit";

        /// <summary>
        /// 分配
        /// </summary>
        public const string Allocate = "Allocate";

        /// <summary>
        /// 取消分配
        /// </summary>
        public const string CancelAllocate = "CancelAllocate";

        /// <summary>
        /// 用户参数设置
        /// </summary>
        public const string UserParameterSetting = "UserParameterSetting";

        /// <summary>
        /// 新增行
        /// </summary>
        public const string NewEntry = "NewEntry";

        /// <summary>
        /// 删除行
        /// </summary>
        public const string DeleteEntry = "DeleteEntry";

        /// <summary>
        /// 插入行
        /// </summary>
        public const string InsertEntry = "InsertEntry";

        /// <summary>
        /// 复制行
        /// </summary>
        public const string CopyEntryRow = "CopyEntryRow";

        /// <summary>
        /// 填充行
        /// </summary>
        public const string CopyEntryColumn = "CopyEntryColumn";

        /// <summary>
        /// 批量填充
        /// </summary>
        public const string BatchFill = "BatchFill";

        /// <summary>
        /// 上一行
        /// </summary>
        public const string PreviousEntry = "PreviousEntry";

        /// <summary>
        /// 下一行
        /// </summary>
        public const string NextEntry = "NextEntry";

        /// <summary>
        /// 引出
        /// </summary>
        public const string Draw = "Draw";
        /// <summary>
        /// 下推
        /// </summary>
        public const string Push = "Push";
        /// <summary>
        /// 作废
        /// </summary>
        public const string Cancel = "Cancel";

        /// <summary>
        /// 反作废
        /// </summary>
        public const string UnCancel = "UnCancel";
        /// <summary>
        /// 下游跟踪
        /// </summary>
        public const string Track = "Track";
        /// <summary>
        /// 上游跟踪
        /// </summary>
        public const string TrackUp = "TrackUp";
        /// <summary>
        /// 下游跟踪
        /// </summary>
        public const string TrackDown = "TrackDown";
        /// <summary>
        /// 第一行
        /// </summary>
        public const string FirstEntry = "FirstEntry";
        /// <summary>
        /// 最后行
        /// </summary>
        public const string LastEntry = "LastEntry";
        #region 物料批号
        /// <summary>
        /// 批号库存查询
        /// </summary>
        public const string QueryInvLot = "QueryInvLot";
        /// <summary>
        /// 批号主档维护
        /// </summary>
        public const string QueryLotMaster = "QueryLotMaster";
        /// <summary>
        /// 库存查询
        /// </summary>
        public const string QueryStock = "QueryStock";
        #endregion
        #endregion
        #region PRD_MO
        public class PRD_MO
        {

            /// <summary>
            /// Each constant sits next to its opposite. The Undo names follow the state they return
            /// to, not the step being undone.
            /// </summary>
            public const string ToPlanConfirm = "ToPlanConfirm";          // "计划确认";
            public const string UndoToPlan = "UndoToPlan";       // "撤消计划确认";
            public const string ToRelease = "ToRelease";          // "生产下达";
            public const string UndoToPlanConfirm = "UndoToPlanConfirm";       // "撤消生产下达";
            public const string ToStart = "ToStart";             // "生产开工";
            public const string UndoToRelease = "UndoToRelease";        // "撤消生产开工";
            public const string ToFinish = "ToFinish";            // "生产完工";
            public const string UndoToStart = "UndoToStart";         // "撤消生产完工";
            public const string ToClose = "ToClose";             // "结案";
            public const string ForceClose = "ForceClose";          // 强制结案
            public const string UndoToFinish = "UndoToFinish";        //反结案
        }
        #endregion
        #region SUB_REQORDER
        /// <summary>
        /// These use the same operation codes as PRD_MO.
        /// </summary>
        public class SUB_REQORDER
        {
            public const string ToPlanConfirm = "ToPlanConfirm";          // "计划确认";
            public const string UndoToPlan = "UndoToPlan";       // "撤消计划确认";
            public const string ToRelease = "ToRelease";          // "生产下达";
            public const string UndoToPlanConfirm = "UndoToPlanConfirm";       // "撤消生产下达";
            public const string ToStart = "ToStart";             // "生产开工";
            public const string UndoToRelease = "UndoToRelease";        // "撤消生产开工";
            public const string ToFinish = "ToFinish";            // "生产完工";
            public const string UndoToStart = "UndoToStart";         // "撤消生产完工";
            public const string ToClose = "ToClose";             // "结案";
            public const string ForceClose = "ForceClose";          // 强制结案
            public const string UndoToFinish = "UndoToFinish";        //反结案
        }
        #endregion
        #region SFC_OperationPlanning
        public class SFC_OperationPlanning
        {
            public const string ToPlanConfirm = "ToPlanConfirm";          // "计划确认";
            /// <summary>
            /// In this class the undo codes use "UnDo" with a capital D, unlike PRD_MO. Operation
            /// codes are matched as exact strings.
            /// </summary>
            public const string UndoToPlan = "UnDoToPlan";       // "撤消计划确认";
            public const string ToRelease = "ToRelease";          // "生产下达";
            public const string UndoToPlanConfirm = "UnDoToPlanConfirm";       // "撤消生产下达";
            public const string ToStart = "ToStart";             // "生产开工";
            public const string UndoToRelease = "UnDoToRelease";        // "撤消生产开工";
            public const string ToFinish = "ToFinish";            // "生产完工";
            public const string UndoToStart = "UnDoToStart";         // "撤消生产完工";
            public const string ToClose = "ToClose";             // "结案";
            public const string UndoToFinish = "UnDoToFinish";        //反结案
        }
        #endregion
    }

    /// <summary>
    /// 主菜单Key
    /// </summary>
    public class Consts_HeadMenuKey
    {
        /// <summary>
        /// 新增
        /// </summary>
        public const string MenuNew = "tbNew";

        /// <summary>
        /// 拆分-新增
        /// </summary>
        public const string MenuSplitNew = "tbSplitNew";

        /// <summary>
        /// 复制
        /// </summary>
        public const string MenuCopy = "tbCopy";

        /// <summary>
        /// 暂存
        /// </summary>
        public const string MenuSaveTemp = "tbSaveTemp";

        /// <summary>
        /// 编辑
        /// </summary>
        public const string MenuModify = "tbModify";

        /// <summary>
        /// 保存
        /// </summary>
        public const string MenuSave = "tbSave";

        /// <summary>
        /// 拆分-保存
        /// </summary>
        public const string MenuSplitSave = "tbSplitSave";

        /// <summary>
        /// 删除
        /// </summary>
        public const string MenuDelete = "tbDelete";

        /// <summary>
        /// 第一张
        /// </summary>
        public const string MenuFirst = "tbFirst";

        /// <summary>
        /// 上一张
        /// </summary>
        public const string MenuPrevious = "tbPrevious";

        /// <summary>
        /// 拆分-上一张
        /// </summary>
        public const string MenuSplitPrevious = "tbSplitPrevious";

        /// <summary>
        /// 下一张
        /// </summary>
        public const string MenuNext = "tbNext";

        /// <summary>
        /// 末张
        /// </summary>
        public const string MenuLast = "tbLast";

        /// <summary>
        /// 拆分-下一张
        /// </summary>
        public const string MenuSplitNext = "tbSplitNext";

        /// <summary>
        /// 提交
        /// </summary>
        public const string MenuSubmit = "tbSubmit";

        /// <summary>
        /// 拆分-提交
        /// </summary>
        public const string MenuSplitSubmit = "tbSplitSubmit";

        /// <summary>
        /// 批量提交
        /// </summary>
        public const string MenuAllSubmit = "tbAllSubmit";

        /// <summary>
        /// 撤消分配
        /// </summary>
        public const string MenuCancelAssign = "tbCancelAssign";

        /// <summary>
        /// 审核
        /// </summary>
        public const string MenuApprove = "tbApprove";

        /// <summary>
        /// 反审核
        /// </summary>
        public const string MenuReject = "tbReject";

        /// <summary>
        /// 拆分-审核
        /// </summary>
        public const string MenuSplitApprove = "tbSplitApprove";

        /// <summary>
        /// 批量审核
        /// </summary>
        public const string MenuAllApprove = "tbAllApprove";

        /// <summary>
        /// 人员分配
        /// </summary>
        public const string MenuAllocate = "tbAllocate";

        /// <summary>
        /// 取消分配
        /// </summary>
        public const string MenuCancelAllocate = "tbCancelAllocate";

        /// <summary>
        /// 分配进度
        /// </summary>
        public const string MenuAllocateInquire = "tbAllocateInquire";

        /// <summary>
        /// 禁用
        /// </summary>
        public const string MenuForbid = "tbForbid";

        /// <summary>
        /// 启用
        /// </summary>
        public const string MenuEnable = "tbEnable";

        /// <summary>
        /// 作废
        /// </summary>
        public const string MenuCancel = "tbCancel";

        /// <summary>
        /// 反作废
        /// </summary>
        public const string MenuUnCancel = "tbUnCancel";

        /// <summary>
        /// 预览
        /// </summary>
        public const string MenuPreview = "tbPreview";

        /// <summary>
        /// 打印
        /// </summary>
        public const string MenuPrint = "tbPrint";

        /// <summary>
        /// 拆分-打印
        /// </summary>
        public const string MenuSplitPrint = "tbSplitPrint";

        /// <summary>
        /// 附件
        /// </summary>
        public const string MenuAccessory = "tbAccessory";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string MenuClose = "tbClose";
        /// <summary>
        /// 工具按钮
        /// </summary>
        public const string MenuPara = "tbPara";
        /// <summary>
        /// 下拉按钮
        /// </summary>
        public const string MenuParaList = "tbParaList";
        /// <summary>
        /// 拆分-下推 按钮
        /// </summary>
        public const string MenuTbSplitDraw = "tbSplitPull";
        /// <summary>
        /// 下推 按钮
        /// </summary>
        public const string MenuTbDraw = "tbPull";
        /// <summary>
        /// 下推BOM 按钮
        /// </summary>
        public const string MenuTbDrawBOM = "tbPullBOM";
        /// <summary>
        /// 下推SPick 按钮
        /// </summary>
        public const string MenuTbDrawPick = "tbPullSPick";
        /// <summary>
        /// 下推 按钮
        /// </summary>
        public const string MenuTbPush = "tbPush";

        /// <summary>
        /// 拆分-下推 按钮
        /// </summary>
        public const string MenuTbSplitPush = "tbSplitPush";
        /// <summary>
        /// 拆分-使用物料BOM 按钮
        /// </summary>
        public const string MenuTbSplitUseBom = "tbSplitUseBOM";
        /// <summary>
        /// 使用物料BOM 按钮
        /// </summary>
        public const string MenuTbUseBom = "tbBtnUseBOM";
        /// <summary>
        /// 物料BOM 反使用按钮
        /// </summary>
        public const string MenuTbUnUse = "tbBtnUnUse";

        /// <summary>
        /// These are menu keys for the BOM tree, BOM configuration and synchronized update buttons.
        /// </summary>
        public const string MenutbBomTree = "tbBomTree";
        public const string MenutbBomConfig = "tbBomConfig";
        public const string MenutbBomSynUpdate = "tbBomSynUpdate";
    }

    /// <summary>
    /// 分录菜单Key
    /// </summary>
    public class Consts_EntryMenuKey
    {
        /// <summary>
        /// 新增分录行
        /// </summary>
        public const string MenuNewEntry = "tbNewEntry";

        /// <summary>
        /// 插行
        /// </summary>
        public const string MenuInsertEntryRow = "tbInsertEntryRow";

        /// <summary>
        /// 删除分录行
        /// </summary>
        public const string MenuDeleteEntry = "tbDeleteEntry";

        /// <summary>
        /// 复制分录行
        /// </summary>
        public const string MenuCopyEntryRow = "tbCopyEntryRow";
        /// <summary>
        /// 填充分录行
        /// </summary>
        public const string MenuCopyRow = "tbCopyRow";

        /// <summary>
        /// 上移
        /// </summary>
        public const string MenuMoveUp = "tbMoveUp";

        /// <summary>
        /// 下移
        /// </summary>
        public const string MenuMoveDown = "tbMoveDown";

        /// <summary>
        /// 变更
        /// </summary>
        public const string MenuChange = "tbChange";

        /// <summary>
        /// 展开明细
        /// </summary>
        public const string MenuExpand = "tbExpand";

        /// <summary>
        /// 批量填充
        /// </summary>
        public const string MenuBatchFill = "tbBatchFill";

        /// <summary>
        /// 必读确认
        /// </summary>
        public const string MenuMustModify = "tbMustModify";

        /// <summary>
        /// 批量替换
        /// </summary>
        public const string MenuReplace = "tbReplace";
        /// <summary>
        /// 行复制菜单
        /// </summary>
        public const string MenuEntryBatchFill = "tbEntryBatchFill";
    }

    /// <summary>
    /// 权限管理Key，存储的是权限控制点Key
    /// </summary>
    public class Consts_PermItemKey
    {
        /// <summary>
        /// 打印预览
        /// </summary>
        public const string PKEY_PRINTPREVIEW = "PrintPreview";
    }


    /// <summary>
    /// These are fixed primary key values of business relation types between organizations. Values
    /// 108, 110 and 111 are not defined here.
    /// </summary>
    public class Consts_Organization
    {
        /// <summary>
        /// 组织间业务关系类型--采购销售-寄售销售
        /// </summary>
        public const long BrTypePk_ConsignSale = 101L;

        /// <summary>
        /// 组织间业务关系类型--生产制造-领料
        /// </summary>
        public const long BrTypePk_PickMtrl = 102L;

        /// <summary>
        /// 组织间业务关系类型--库存管理-组间调拨
        /// </summary>
        public const long BrTypePk_StockAllot = 103L;

        /// <summary>
        /// 组织间业务关系类型--采购销售-寄售采购
        /// </summary>
        public const long BrTypePk_ConsignPurchase = 104L;

        /// <summary>
        /// 组织间业务关系类型--采购销售-合同采购
        /// </summary>
        public const long BrTypePk_PayPurchase = 105L;

        /// <summary>
        /// 组织间业务关系类型--采购销售-合同销售
        /// </summary>
        public const long BrTypePk_PaySale = 106L;

        /// <summary>
        /// 组织间业务关系类型--资金管理-资金往来
        /// </summary>
        public const long BrTypePk_CapitalDeposit = 107L;

        /// <summary>
        /// 组织间业务关系类型--生产制造-加工进仓
        /// </summary>
        public const long BrTypePk_Product = 109L;

        /// <summary>
        /// 组织间业务关系类型--仓存管理-委外入库
        /// </summary>
        public const long BrTypePk_Storage = 112L;


    }
    #region 表名
    /// <summary>
    /// The table names below must match the database names exactly, because they are used as fixed
    /// strings.
    /// </summary>
    public class Consts_MFGTable
    {
        #region 领料单
        /// <summary>
        /// 生产领料单
        /// </summary>
        public const string T_PRD_PICKMTRL = "T_PRD_PICKMTRL";//生产领料单
        /// <summary>
        /// _L tables are the localized companions of their base tables.
        /// </summary>
        public const string T_PRD_PICKMTRL_L = "T_PRD_PICKMTRL_L";//生产领料单
        public const string T_PRD_PICKMTRLDATA = "T_PRD_PICKMTRLDATA";//生产领料单明细

        /// <summary>
        /// These are the production material return header, localized and entry tables.
        /// </summary>
        public const string T_PRD_RETURNMTRL = "T_PRD_RETURNMTRL";//生产退料单
        public const string T_PRD_RETURNMTRL_L = "T_PRD_RETURNMTRL_L";//生产退料单
        /// <summary>
        /// This is the entry table, despite its comment.
        /// </summary>
        public const string T_PRD_RETURNMTRLENTRY = "T_PRD_RETURNMTRLENTRY";//生产退料单


        /// <summary>
        /// These are the production feed header and localized tables.
        /// </summary>
        public const string T_PRD_FEEDMTRL = "T_PRD_FEEDMTRL";//生产补料单
        public const string T_PRD_FEEDMTRL_L = "T_PRD_FEEDMTRL_L";//生产补料单
        /// <summary>
        /// These are the subcontract picking header and localized tables.
        /// </summary>
        public const string T_SUB_PICKMTRL = "T_SUB_PICKMTRL";//委外领料单
        public const string T_SUB_PICKMTRL_L = "T_SUB_PICKMTRL_L";//委外领料单

        /// <summary>
        /// These are the detail tables for subcontract picking and production feed.
        /// </summary>
        public const string T_SUB_PICKMTRLDATA = "T_SUB_PICKMTRLDATA";//委外领料单明细
        public const string T_PRD_FEEDMTRLDATA = "T_PRD_FEEDMTRLDATA";//生产补料单明细

        /// <summary>
        /// These are the subcontract feed header, localized and entry tables.
        /// </summary>
        public const string T_SUB_FEEDMTRL = "T_SUB_FEEDMTRL";//委外补料单
        public const string T_SUB_FEEDMTRL_L = "T_SUB_FEEDMTRL_L";//委外补料单
        public const string T_SUB_FEEDMTRLENTRY = "T_SUB_FEEDMTRLENTRY";//委外补料单

        /// <summary>
        /// These are the subcontract return header, localized and entry tables.
        /// </summary>
        public const string T_SUB_RETURNMTRL = "T_SUB_RETURNMTRL";//委外退料单
        public const string T_SUB_RETURNMTRL_L = "T_SUB_RETURNMTRL_L";//委外退料单
        public const string T_SUB_RETURNMTRLENTRY = "T_SUB_RETURNMTRLENTRY";//委外退料单

        #endregion
    }
    #endregion

    #region 面板布局
    /// <summary>
    /// 标准表单布局
    /// </summary>
    public class Consts_StdLayout
    {
        /// <summary>
        /// 标准垂直布局间距
        /// </summary>
        public const int CST_VPADDING = 4;

        /// <summary>
        /// 标准水平布局间距
        /// </summary>
        public const int CST_HPADDING = 16;

        /// <summary>
        /// 标准容器左边距
        /// </summary>
        public const int CST_LEFTMARGIN = 4;

        /// <summary>
        /// 标准容器上边距
        /// </summary>
        public const int CST_TOPMARGIN = 8;

        /// <summary>
        /// 标准字段宽度
        /// </summary>
        public const int CST_FIELDWIDTH = 318;

        /// <summary>
        /// 标准字段高度
        /// </summary>
        public const int CST_FIELDHEIGHT = 21;

        /// <summary>
        /// 标准字段Label宽度
        /// </summary>
        public const int CST_FIELDLABELWIDTH = 100;

        /// <summary>
        /// 标准单行显示字段个数
        /// </summary>
        public const int CST_FIELDCOUNTPERROW = 3;

    }
    #endregion
}
