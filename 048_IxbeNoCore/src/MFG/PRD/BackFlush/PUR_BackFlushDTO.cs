using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.BackFlush
{
    /// <summary>
    /// Field keys and ORM property names for the backflush bill. KEY_ values are form field keys
    /// and ORM_ values are data entity property names, and the two must stay in step with the form
    /// metadata.
    /// </summary>
    public static class CONST_PRD_BackFlush
    {
        #region 倒冲状态

        /// <summary>
        /// Status labels are loaded from localized resources on every read, so the text follows the
        /// current language. Each resource id must stay tied to its label.
        /// </summary>
        public class Const_Label
        {
            public static string BackStatus_Sucess
            {
                // Label for a fully successful backflush.
                get { return ResManager.LoadKDString("倒冲成功", "002405030021185", SubSystemType.MFG); }
            }

            public static string BackStatus_UnFinished
            {
                // Label for a backflush that was only partly completed.
                get { return ResManager.LoadKDString("部分倒冲", "002405030021186", SubSystemType.MFG); }
            }

            public static string BackStatus_Failed
            {
                // Label for a backflush that failed.
                get { return ResManager.LoadKDString("倒冲失败", "002405030021187", SubSystemType.MFG); }
            }
        }

        #endregion

        #region 工序任务倒冲单

        /// <summary>
        /// 工序任务倒冲单
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 生产订单倒冲单
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 生产订单倒冲单
            /// </summary>
            public const string ENTITY_ORM_K8b0669fc = "K8b0669fc";
            /// <summary>
            /// 倒冲组织
            /// </summary>
            public const string KEY_FOrgId = "FOrgId";
            /// <summary>
            /// 倒冲组织
            /// </summary>
            public const string ORM_OrgId = "OrgId";
            /// <summary>
            /// OrgId_Id
            /// </summary>
            public const string ORM_OrgId_Id = "OrgId_Id";
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string KEY_FWorkShop = "FWorkShop";
            /// <summary>
            /// 生产车间
            /// </summary>
            public const string ORM_WorkShop = "WorkShop";
            /// <summary>
            /// WorkShop_Id
            /// </summary>
            public const string ORM_WorkShop_Id = "WorkShop_Id";
            /// <summary>
            /// 源单类型
            /// </summary>
            public const string KEY_FSourceBill = "FSourceBill";
            /// <summary>
            /// 源单类型
            /// </summary>
            public const string ORM_SourceBill = "SourceBill";
            /// <summary>
            /// 倒冲状态
            /// </summary>
            public const string KEY_FFlushStatus = "FFlushStatus";
            /// <summary>
            /// 倒冲状态
            /// </summary>
            public const string ORM_FlushStatus = "FlushStatus";
            /// <summary>
            /// 生产订单内码
            /// </summary>
            public const string KEY_FMOBillId = "FMOBillId";
            /// <summary>
            /// 生产订单内码
            /// </summary>
            public const string ORM_MOBillId = "MOBillId";
            /// <summary>
            /// 产品代码
            /// </summary>
            public const string KEY_FMaterialNumber = "FMaterialNumber";
            /// <summary>
            /// 产品代码
            /// </summary>
            public const string ORM_MaterialNumber = "MaterialNumber";
            /// <summary>
            /// 工序任务单号
            /// </summary>
            public const string KEY_FBillNumber = "FBillNumber";
            /// <summary>
            /// 工序任务单号
            /// </summary>
            public const string ORM_BillNumber = "BillNumber";
            /// <summary>
            /// 物料代码
            /// </summary>
            public const string KEY_FChildNumber = "FChildNumber";
            /// <summary>
            /// 物料代码
            /// </summary>
            public const string ORM_ChildNumber = "ChildNumber";
            /// <summary>
            /// 员工
            /// </summary>
            public const string KEY_FMaterialField = "FMaterialField";
            /// <summary>
            /// 员工
            /// </summary>
            public const string ORM_MaterialField = "MaterialField";
            /// <summary>
            /// MaterialField_Id
            /// </summary>
            public const string ORM_MaterialField_Id = "MaterialField_Id";
            /// <summary>
            /// 开工时间
            /// </summary>
            public const string KEY_FBillDate = "FBillDate";
            /// <summary>
            /// 开工时间
            /// </summary>
            public const string ORM_BillDate = "BillDate";
            /// <summary>
            /// 完工时间
            /// </summary>
            public const string KEY_FEndDate = "FEndDate";
            /// <summary>
            /// 完工时间
            /// </summary>
            public const string ORM_EndDate = "EndDate";
            /// <summary>
            /// 物料版本
            /// </summary>
            public const string KEY_FChildMtrlRef = "FChildMtrlRef";
            /// <summary>
            /// 物料版本
            /// </summary>
            public const string ORM_ChildMtrlRef = "ChildMtrlRef";
            /// <summary>
            /// ChildMtrlRef_Id
            /// </summary>
            public const string ORM_ChildMtrlRef_Id = "ChildMtrlRef_Id";
            /// <summary>
            /// 手工倒冲标志
            /// </summary>
            public const string KEY_FInterActiveFlush = "FInterActiveFlush";
            /// <summary>
            /// 手工倒冲标志
            /// </summary>
            public const string ORM_InterActiveFlush = "InterActiveFlush";
            /// <summary>
            /// 业务类型
            /// </summary>
            public const string KEY_FBusinessType = "FBusinessType";
            /// <summary>
            /// 业务类型
            /// </summary>
            public const string ORM_BusinessType = "BusinessType";
        }

        /// <summary>
        /// 工序任务倒冲单
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// 单据分录
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            /// <summary>
            /// 单据分录
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";
            /// <summary>
            /// 行号
            /// </summary>
            public const string KEY_FSeq = "FSeq";
            /// <summary>
            /// 操作选择
            /// </summary>
            public const string KEY_FIsSelected = "FIsSelected";
            /// <summary>
            /// 操作选择
            /// </summary>
            public const string ORM_IsSelected = "IsSelected";
            /// <summary>
            /// 生产订单号
            /// </summary>
            public const string KEY_FMONO = "FMONO";
            /// <summary>
            /// 生产订单号
            /// </summary>
            public const string ORM_MONo = "MONo";
            /// <summary>
            /// 生产订单行号
            /// </summary>
            public const string KEY_FMOSeq = "FMOSeq";
            /// <summary>
            /// 生产订单行号
            /// </summary>
            public const string ORM_MOSeq = "MOSeq";
            /// <summary>
            /// 父项物料内码
            /// </summary>
            public const string KEY_FParentMtrl = "FParentMtrl";
            /// <summary>
            /// 父项物料内码
            /// </summary>
            public const string ORM_ParentMtrl = "ParentMtrl";
            /// <summary>
            /// ParentMtrl_Id
            /// </summary>
            public const string ORM_ParentMtrl_Id = "ParentMtrl_Id";
            /// <summary>
            /// 父项物料名称
            /// </summary>
            public const string KEY_FParentName = "FParentName";
            /// <summary>
            /// 父项物料名称
            /// </summary>
            public const string ORM_ParentName = "ParentName";
            /// <summary>
            /// 工序计划单号
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// 工序计划单号
            /// </summary>
            public const string ORM_BillNo = "BillNo";
            /// <summary>
            /// 工序计划单行号
            /// </summary>
            public const string KEY_FBillSeq = "FBillSeq";
            /// <summary>
            /// 工序计划单行号
            /// </summary>
            public const string ORM_BillSeq = "BillSeq";
            /// <summary>
            /// 领料日期
            /// </summary>
            public const string KEY_FDate = "FDate";
            /// <summary>
            /// 领料日期
            /// </summary>
            public const string ORM_FDate = "FDate";
            /// <summary>
            /// 父项数量
            /// </summary>
            public const string KEY_FQty = "FQty";
            /// <summary>
            /// 父项数量
            /// </summary>
            public const string ORM_Qty = "Qty";
            /// <summary>
            /// 父项单位ID
            /// </summary>
            public const string KEY_FParentUnitID = "FParentUnitID";
            /// <summary>
            /// 父项单位ID
            /// </summary>
            public const string ORM_ParentUnitID = "ParentUnitID";
            /// <summary>
            /// ParentUnitID_Id
            /// </summary>
            public const string ORM_ParentUnitID_Id = "ParentUnitID_Id";
            /// <summary>
            /// 子项物料内码
            /// </summary>
            public const string KEY_FChildMtrl = "FChildMtrl";
            /// <summary>
            /// 子项物料内码
            /// </summary>
            public const string ORM_ChildMtrl = "ChildMtrl";
            /// <summary>
            /// ChildMtrl_Id
            /// </summary>
            public const string ORM_ChildMtrl_Id = "ChildMtrl_Id";
            /// <summary>
            /// 子项物料名称
            /// </summary>
            public const string KEY_FChildName = "FChildName";
            /// <summary>
            /// 子项物料名称
            /// </summary>
            public const string ORM_ChildName = "ChildName";
            /// <summary>
            /// 应倒冲数量
            /// </summary>
            public const string KEY_FNeedQty = "FNeedQty";
            /// <summary>
            /// 应倒冲数量
            /// </summary>
            public const string ORM_NeedQty = "NeedQty";
            /// <summary>
            /// 已倒冲数量
            /// </summary>
            public const string KEY_FFlushQty = "FFlushQty";
            /// <summary>
            /// 已倒冲数量
            /// </summary>
            public const string ORM_FlushQty = "FlushQty";
            /// <summary>
            /// 子项物料单位内码
            /// </summary>
            public const string KEY_FChildUnitID = "FChildUnitID";
            /// <summary>
            /// 子项物料单位内码
            /// </summary>
            public const string ORM_ChildUnitID = "ChildUnitID";
            /// <summary>
            /// ChildUnitID_Id
            /// </summary>
            public const string ORM_ChildUnitID_Id = "ChildUnitID_Id";
            /// <summary>
            /// 倒冲状态
            /// </summary>
            public const string KEY_FFlushLabel = "FFlushLabel";
            /// <summary>
            /// 倒冲状态
            /// </summary>
            public const string ORM_FlushLabel = "FlushLabel";
            /// <summary>
            /// 源单内码
            /// </summary>
            public const string KEY_FSourceBillId = "FSourceBillId";
            /// <summary>
            /// 源单内码
            /// </summary>
            public const string ORM_SourceBillId = "SourceBillId";
            /// <summary>
            /// 源单分录内码
            /// </summary>
            public const string KEY_FSourceEntryId = "FSourceEntryId";
            /// <summary>
            /// 源单分录内码
            /// </summary>
            public const string ORM_SourceEntryId = "SourceEntryId";
            /// <summary>
            /// 倒冲时间
            /// </summary>
            public const string KEY_FBackFlushTime = "FBackFlushTime";
            /// <summary>
            /// 倒冲时间
            /// </summary>
            public const string ORM_BackFlushTime = "BackFlushTime";
            /// <summary>
            /// BOM单分录内码
            /// </summary>
            public const string KEY_FPPBOMEntryId = "FPPBOMEntryId";
            /// <summary>
            /// BOM单分录内码
            /// </summary>
            public const string ORM_PPBOMEntryId = "PPBOMEntryId";
            /// <summary>
            /// 生产订单内码
            /// </summary>
            public const string KEY_FMoId = "FMoId";
            /// <summary>
            /// 生产订单内码
            /// </summary>
            public const string ORM_MoId = "MoId";
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId1 = "FPrdOrgId1";
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// PrdOrgId_Id
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            /// <summary>
            /// 倒冲方式
            /// </summary>
            public const string KEY_FBackFlusType = "FBackFlusType";
            /// <summary>
            /// 倒冲方式
            /// </summary>
            public const string ORM_BackFlusType = "BackFlusType";
            /// <summary>
            /// 需倒冲总数
            /// </summary>
            public const string KEY_FNeedFlushQty = "FNeedFlushQty";
            /// <summary>
            /// 需倒冲总数
            /// </summary>
            public const string ORM_NeedFlushQty = "NeedFlushQty";
            /// <summary>
            /// 实际倒冲系数
            /// </summary>
            public const string KEY_FBackFlushRate = "FBackFlushRate";
            /// <summary>
            /// 实际倒冲系数
            /// </summary>
            public const string ORM_BackFlushRate = "BackFlushRate";
        }

        #endregion
    }

    /// <summary>
    /// Input for one backflush run. The constructor fills both reference properties, so they are
    /// not null unless a caller sets them to null.
    /// </summary>
    public class BackFlushParam
    {
        public BackFlushParam()
        {
            // Starts as an empty list, so a run with no rows adds nothing rather than throwing.
            FlushItems = new List<FlushItem>();
            // Each parameter gets its own new option object, so options set on one run do not
            // carry over to another.
            OperateOption = OperateOption.Create();
        }
        /// <summary>
        /// 倒冲组织
        /// </summary>
        public long FlushOrgId { get; set; }

        /// <summary>
        /// 倒冲单明细
        /// </summary>
        public List<FlushItem> FlushItems { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption OperateOption { get; set; }
    }

    /// <summary>
    /// One selected source row to backflush. The key is turned into a string and the child entry
    /// key is cast to int, as the base row type needs.
    /// </summary>
    public class FlushItem : ListSelectedRow
    {
        /// <summary>
        /// Form id is empty in this overload; use the other constructor when the row must name its
        /// form.
        /// </summary>
        public FlushItem(long primaryKey, string entryKey, long childEntryKey, string billTypeId, decimal needFlushQty = 0, bool isBackFlush = false)
            : base(primaryKey.ToString(), entryKey, (int)childEntryKey, string.Empty)
        {
            // Timestamp is taken from local time when the item is built, not when the flush runs.
            FlushTime = DateTime.Now;
            // Always starts at zero; only NeedFlushQty comes from the caller, defaulting to 0.
            FlushQty = 0;
            FBillTypeId = billTypeId;
            NeedFlushQty = needFlushQty;
            IsBackFlush = isBackFlush;
        }


        /// <summary>
        /// Same as above but with an explicit form id for the base selected row.
        /// </summary>
        public FlushItem(long primaryKey, string entryKey, long childEntryKey, string formId, string billTypeId, decimal needFlushQty = 0, bool isBackFlush = false)
            : base(primaryKey.ToString(), entryKey, (int)childEntryKey, formId)
        {
            FlushTime = DateTime.Now;
            FlushQty = 0;
            FBillTypeId = billTypeId;
            NeedFlushQty = needFlushQty;
            IsBackFlush = isBackFlush;
        }


        /// <summary>
        /// Local time captured at construction unless overwritten.
        /// </summary>
        public DateTime FlushTime { get; set; }

        /// <summary>
        /// Quantity flushed so far; starts at zero.
        /// </summary>
        public decimal FlushQty { get; set; }

        public string FBillTypeId { get; set; }

        /// <summary>
        /// Amount still to be flushed; zero unless given.
        /// </summary>
        public decimal NeedFlushQty { get; set; }
        public bool IsBackFlush { get; set; }
    }

    /// <summary>
    /// Filters for the backflush list query. DateTime fields left unset hold DateTime.MinValue, not
    /// null.
    /// </summary>
    public class SearchParam
    {
        /// <summary>
        /// 工作中心
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 车间
        /// </summary>
        public long DepartmentId { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 倒冲状态
        /// </summary>
        public string FlushStatus { get; set; }
        /// <summary>
        /// 生产订单号
        /// </summary>
        public string MoNo { get; set; }
        /// <summary>
        /// 父物料编码
        /// </summary>
        public string ParentNo { get; set; }
        /// <summary>
        /// 工序计划单号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 子物料编码
        /// </summary>
        public string ChildNo { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 查询选项
        /// </summary>
        public Kingdee.BOS.Orm.OperateOption Option { get; set; }
        /// <summary>
        /// 是否显示已关闭单据
        /// </summary>
        public bool IsShowClosed { get; set; }
    }
}
