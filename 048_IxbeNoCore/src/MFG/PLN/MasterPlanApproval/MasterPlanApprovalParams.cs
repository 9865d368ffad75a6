/*
 * These classes are data holders for a master plan approval flow, with no logic of their own.
 * MasterPlanApprovalQueryParam carries the filters. QueryResultDatas gathers the rows and reserve
 * groupings loaded for those filters, and keeps its adjustments as a list of AdjustObjectView
 * records. ScheduleAdjustOption holds the working state for a single center. Each constructor
 * creates only some collections, so the rest stay null until a caller assigns them.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.PLN.MasterPlanApproval
{
    /// <summary>
    /// One adjustment record. FAdjType selects the kind of adjustment; the remaining properties
    /// carry the org, material, related bill, unit and quantity, date, stock, demand bill and
    /// reserve link values it applies to. There is no constructor, so every string and object
    /// starts null, numbers start at 0 and dates at DateTime.MinValue.
    /// </summary>
    public class AdjustObjectView
    {
        //调整类型，qty：数量调整，day：日期调整
        public string FAdjType { set; get; }
        public long FABizOrgId { set; get; }
        public long FAMaterialId { set; get; }
        public string FARelationFormId { set; get; }
        public string FReleaseType { set; get; }
        public long FARelationInterId { set; get; }
        public long FARelationEntryId { set; get; }
        public string FARelationBillNo { set; get; }
        public string FARelationEntrySeq { set; get; }
        public long FAUnitId { set; get; }
        public decimal FAQty { set; get; }
        public decimal FAAdjustQty { set; get; }
        public long FABaseUnitId { set; get; }
        public decimal FABaseQty { set; get; }
        public decimal FABaseAdjustQty { set; get; }
        public DateTime FADate { set; get; }
        public long FAStockId { set; get; }
        public long FAStockLocId { set; get; }
        public string FDemandBillInfo { set; get; }
        public long FDemandBillId { set; get; }
        public long FDemandBillEntryId { set; get; }
        public string FDemandBillFormId { set; get; }
        /// <summary>
        /// This demand sequence is an int, while FARelationEntrySeq is a string, so comparing or
        /// copying between the two needs a conversion.
        /// </summary>
        public int FDemandBillEntrySeq { set; get; }
        public string FOrderEntryRowID { get; set; }
        public DateTime FAPlanStartDate { get; set; }
        public long FAAuxPropId { get; set; }
        /// <summary>
        /// These hold whole DynamicObject rows next to the id properties, and nothing here keeps
        /// them in step with FAMaterialId or any center id.
        /// </summary>
        public DynamicObject FMaterial { get; set; }
        public DynamicObject FCenterId { get; set; }
        public long FReservLinkId { set; get; }
        public long FReservLinkEntryId { set; get; }
        public bool FIsAddQty { set; get; }
    }

    // 查询参数
    public class MasterPlanApprovalQueryParam
    {
        /// <summary>
        /// Creates OrgIds, ShowFields, WorkShopDays, TimeZoneField and MtoNos as empty collections.
        /// SalOrderNumbers and FoOrderNumbers are not created, so they stay null until assigned.
        /// </summary>
        public MasterPlanApprovalQueryParam()
        {
            OrgIds = new List<long>();
            ShowFields = new Dictionary<string, bool>();
            WorkShopDays = new HashSet<DateTime>();
            TimeZoneField = new List<PLNTimeZoneField>();
            MtoNos = new List<string>();
        }
        public List<long> OrgIds { get; set; }
        /// <summary>
        /// DateTime equality includes the time of day, so the same day stored with two different
        /// times gives two separate entries in this set.
        /// </summary>
        public HashSet<DateTime> WorkShopDays { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public Dictionary<string, bool> ShowFields { get; set; }
        public long PlanerId { get; set; }
        public string BeginMaterialNumber { get; set; }
        public string EndMaterialNumber { get; set; }
        public List<string> SalOrderNumbers { get; set; }
        public List<string> FoOrderNumbers { get; set; }
        public long CustId { get; set; }
        public DateTime CurrDate { get; set; }
        public List<PLNTimeZoneField> TimeZoneField { get; set; }
        public List<string> MtoNos { get; set; }
    }

    public class QueryResultDatas
    {
        /// <summary>
        /// Only the four lists are created here. DemandReserveDataResult, every reserve dictionary,
        /// both UnitConvert dictionaries and CurDailyLoad start null.
        /// </summary>
        public QueryResultDatas()
        {
            OrderEntryDatas = new List<DynamicObject>();
            CenterEntryDatas = new List<DynamicObject>();
            MtrlCapCenter = new List<DynamicObject>();
            PlanOrderAdjustObjects = new List<AdjustObjectView>();
        }
        public List<DynamicObject> DemandReserveDataResult { get; set; }
        /// <summary>
        /// Each value is an IGrouping, which can be enumerated but not added to, so changing the
        /// rows for a key means storing a new grouping under that key.
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> MoSupplyReserveDataResult { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> MoSupplyReserveDataAll { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> SubSupplyReserveDataResult { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> InvSupplyReserveDataResult { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> PlanSupplyReserveDataResult { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> PlanSupplyReserveDataAll { get; set; }
        public Dictionary<long, IGrouping<long, DynamicObject>> ReqSupplyReserveDataResult { get; set; }

        public List<DynamicObject> OrderEntryDatas { get; set; }
        public List<DynamicObject> CenterEntryDatas { get; set; }
        public Dictionary<long, UnitConvert> MtrlUniConvert { get; set; }
        public Dictionary<long, UnitConvert> MtrlUniConvertTBase { get; set; }
        public List<DynamicObject> MtrlCapCenter { get; set; }
        public List<DynamicObject> CurDailyLoad { get; set; }
        public List<AdjustObjectView> PlanOrderAdjustObjects { get; set; }

    }

    /// <summary>
    /// Working context for adjusting one center within one time zone. It has no constructor, so
    /// every list and object starts null and has to be set before use.
    /// </summary>
    public class ScheduleAdjustOption
    {
        public long CenterId { get; set; }
        public DynamicObject CenterObj { get; set; }
        public string ParentRowId { get; set; }
        public DynamicObject ParentRow { get; set; }
        public List<DynamicObject> DailyLoad { get; set; }
        public PLNTimeZoneField CurDateTimeZone { get; set; }
        public List<DynamicObject> CurDateTimeZonePlanOrder { get; set; }
        public UnitConvert CurMtrlUC { get; set; }
        public List<DynamicObject> CurAdjustReturnData { get; set; }
    }
}
