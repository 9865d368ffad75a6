// (written for 055) Views over the MRP computation's data objects as 079 reads and writes them
// (ORM property name = view property name), from 079's uses. Members only the callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    public partial class MrpCalcBillView
    {
        /// <summary>
        /// Wraps one DynamicObject that holds per-material planning settings. Every property reads
        /// and writes the wrapped object by key through DataEntity, so the view keeps no state of
        /// its own. Two views built over the same object therefore see each other's writes at once.
        /// </summary>
        public class MaterialData : DynamicObjectView
        {
            /// <summary>
            /// The object is handed to DynamicObjectView. Every property below reaches it only
            /// through DataEntity, so a view built over null fails on the first property read, not
            /// here.
            /// </summary>
            public MaterialData(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// Lets a caller assign a DynamicObject straight to a MaterialData variable. A null
            /// object gives a null view, not a view over nothing. Reading a property through that
            /// result throws NullReferenceException rather than returning defaults.
            /// </summary>
            public static implicit operator MaterialData(DynamicObject obj)
            {
                return obj == null ? null : new MaterialData(obj);
            }

            /// <summary>
            /// The reverse conversion hands back DataEntity, so a view can be passed wherever the
            /// ORM expects a DynamicObject. A null view gives null instead of throwing.
            /// </summary>
            public static implicit operator DynamicObject(MaterialData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public bool AllowPartAhead
            {
                // Boolean pattern used throughout the file: a null or DBNull value reads as false,
                // and anything else goes through Convert.ToBoolean. A stored string "True" reads
                // as true, while a string such as "yes" throws FormatException. A read cannot tell
                // an unset flag from a stored false.
                get { return this.DataEntity["AllowPartAhead"] == null || this.DataEntity["AllowPartAhead"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowPartAhead"]); }
                // The setter stores the boxed bool. It never writes DBNull, so after any write the
                // getter takes the Convert path.
                set { this.DataEntity["AllowPartAhead"] = value; }
            }

            public bool AllowPartDelay
            {
                // Same unset-reads-false rule as AllowPartAhead. Code that needs a default of true
                // for a missing value has to check the raw key itself.
                get { return this.DataEntity["AllowPartDelay"] == null || this.DataEntity["AllowPartDelay"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowPartDelay"]); }
                set { this.DataEntity["AllowPartDelay"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitID
            {
                // Reads the key as a DynamicObject, and any other stored value, including a bare
                // number, reads as null. A new UNIT view is built on every get, so two reads
                // return different view instances over the same object.
                get { DynamicObject obj = this.DataEntity["BaseUnitID"] as DynamicObject; return obj == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT(obj); }
                // Writes only the "BaseUnitID" key. BaseUnitID_Id below is a separate key that
                // this setter leaves unchanged, so the two can differ until both are written.
                set { this.DataEntity["BaseUnitID"] = value == null ? null : value.DataEntity; }
            }

            public long BaseUnitID_Id
            {
                // Long pattern used throughout: null or DBNull reads as 0, and other values go
                // through Convert.ToInt64. A stored decimal 2.5 rounds to the nearest even value,
                // 2, and a non-numeric string throws FormatException. A read of 0 cannot be told
                // apart from an unset id.
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public long BomId_Id
            {
                // Raw BOM id, held as a plain long with no paired reference object in this view,
                // unlike BaseUnitID and SupplyManagerId.
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public decimal CheckLeadTime
            {
                // Decimal pattern used throughout: null or DBNull reads as 0m, and other values go
                // through Convert.ToDecimal, so a stored double 1.5 reads as 1.5m. An unset value
                // and a stored zero look the same to callers.
                get { return this.DataEntity["CheckLeadTime"] == null || this.DataEntity["CheckLeadTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["CheckLeadTime"]); }
                set { this.DataEntity["CheckLeadTime"] = value; }
            }

            public string CheckLeadTimeType
            {
                // String pattern used throughout: Convert.ToString turns both null and DBNull into
                // an empty string, so this never returns null. The setter stores whatever it is
                // given, including null, so writing null and reading back gives an empty string.
                get { return Convert.ToString(this.DataEntity["CheckLeadTimeType"]); }
                set { this.DataEntity["CheckLeadTimeType"] = value; }
            }

            public string ConfigType
            {
                // Read with the same Convert.ToString rule, so comparisons against it never need a
                // null check.
                get { return Convert.ToString(this.DataEntity["ConfigType"]); }
                set { this.DataEntity["ConfigType"] = value; }
            }

            public bool CsdOrderStrategy
            {
                // The Csd flags below all share the unset-reads-false rule. A material whose
                // object lacks one of them behaves as if the flag were stored as false.
                get { return this.DataEntity["CsdOrderStrategy"] == null || this.DataEntity["CsdOrderStrategy"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdOrderStrategy"]); }
                set { this.DataEntity["CsdOrderStrategy"] = value; }
            }

            public bool CsdScrap
            {
                get { return this.DataEntity["CsdScrap"] == null || this.DataEntity["CsdScrap"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdScrap"]); }
                set { this.DataEntity["CsdScrap"] = value; }
            }

            public bool CsdYieldRate
            {
                get { return this.DataEntity["CsdYieldRate"] == null || this.DataEntity["CsdYieldRate"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdYieldRate"]); }
                set { this.DataEntity["CsdYieldRate"] = value; }
            }

            public bool DSMatchByLot
            {
                get { return this.DataEntity["DSMatchByLot"] == null || this.DataEntity["DSMatchByLot"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["DSMatchByLot"]); }
                set { this.DataEntity["DSMatchByLot"] = value; }
            }

            public long DefSupplierId
            {
                // Plain long supplier id. 0 is the reading for both an unset value and a stored 0.
                get { return this.DataEntity["DefSupplierId"] == null || this.DataEntity["DefSupplierId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DefSupplierId"]); }
                set { this.DataEntity["DefSupplierId"] = value; }
            }

            public decimal EOQ
            {
                // Unset reads as 0m, like every decimal here. Any logic that treats 0 as "no
                // value" sees a missing key the same way.
                get { return this.DataEntity["EOQ"] == null || this.DataEntity["EOQ"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["EOQ"]); }
                set { this.DataEntity["EOQ"] = value; }
            }

            public string ErpClsId
            {
                // String-typed, unlike the long ids around it, so an unset value reads as an empty
                // string rather than 0.
                get { return Convert.ToString(this.DataEntity["ErpClsId"]); }
                set { this.DataEntity["ErpClsId"] = value; }
            }

            public long ExtendControl
            {
                // Separate flag word from MrpPlanOrderBillView.ExtendControl. The
                // HasExtendAttribute and AddExtendAttribute helpers at the end of the file act
                // only on the plan order view's key, never on this one.
                get { return this.DataEntity["ExtendControl"] == null || this.DataEntity["ExtendControl"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExtendControl"]); }
                set { this.DataEntity["ExtendControl"] = value; }
            }

            public decimal FixLeadTime
            {
                // Lead-time numbers are stored apart from their Type strings (FixLeadTimeType
                // below). Nothing in this view keeps a number and its type in step.
                get { return this.DataEntity["FixLeadTime"] == null || this.DataEntity["FixLeadTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FixLeadTime"]); }
                set { this.DataEntity["FixLeadTime"] = value; }
            }

            public string FixLeadTimeType
            {
                get { return Convert.ToString(this.DataEntity["FixLeadTimeType"]); }
                set { this.DataEntity["FixLeadTimeType"] = value; }
            }

            public decimal IncreaseQty
            {
                // Same decimal rule. An unset value reads as 0m.
                get { return this.DataEntity["IncreaseQty"] == null || this.DataEntity["IncreaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["IncreaseQty"]); }
                set { this.DataEntity["IncreaseQty"] = value; }
            }

            public bool IsBomAffectPlan
            {
                get { return this.DataEntity["IsBomAffectPlan"] == null || this.DataEntity["IsBomAffectPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsBomAffectPlan"]); }
                set { this.DataEntity["IsBomAffectPlan"] = value; }
            }

            public bool IsMrpComBill
            {
                // IsMrpComBill and IsMrpComReq below are independent keys. Setting one never
                // touches the other.
                get { return this.DataEntity["IsMrpComBill"] == null || this.DataEntity["IsMrpComBill"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMrpComBill"]); }
                set { this.DataEntity["IsMrpComBill"] = value; }
            }

            public bool IsMrpComReq
            {
                get { return this.DataEntity["IsMrpComReq"] == null || this.DataEntity["IsMrpComReq"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMrpComReq"]); }
                set { this.DataEntity["IsMrpComReq"] = value; }
            }

            public bool IsMtoAffectPlan
            {
                get { return this.DataEntity["IsMtoAffectPlan"] == null || this.DataEntity["IsMtoAffectPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMtoAffectPlan"]); }
                set { this.DataEntity["IsMtoAffectPlan"] = value; }
            }

            public bool IsProductLine
            {
                get { return this.DataEntity["IsProductLine"] == null || this.DataEntity["IsProductLine"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsProductLine"]); }
                set { this.DataEntity["IsProductLine"] = value; }
            }

            public bool IsVmiBusiness
            {
                get { return this.DataEntity["IsVmiBusiness"] == null || this.DataEntity["IsVmiBusiness"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsVmiBusiness"]); }
                set { this.DataEntity["IsVmiBusiness"] = value; }
            }

            public long LowLevelCode
            {
                // Unset reads as 0, the same value as a stored level 0.
                get { return this.DataEntity["LowLevelCode"] == null || this.DataEntity["LowLevelCode"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["LowLevelCode"]); }
                set { this.DataEntity["LowLevelCode"] = value; }
            }

            public long MasterId
            {
                // MasterId and MaterialId below are separate keys, both read with the long rule,
                // and nothing here links them.
                get { return this.DataEntity["MasterId"] == null || this.DataEntity["MasterId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MasterId"]); }
                set { this.DataEntity["MasterId"] = value; }
            }

            public long MaterialId
            {
                get { return this.DataEntity["MaterialId"] == null || this.DataEntity["MaterialId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId"]); }
                set { this.DataEntity["MaterialId"] = value; }
            }

            public string MaterialNumber
            {
                // Never null when read, for the Convert.ToString reason given at
                // CheckLeadTimeType.
                get { return Convert.ToString(this.DataEntity["MaterialNumber"]); }
                set { this.DataEntity["MaterialNumber"] = value; }
            }

            public decimal MinPOQty
            {
                get { return this.DataEntity["MinPOQty"] == null || this.DataEntity["MinPOQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["MinPOQty"]); }
                set { this.DataEntity["MinPOQty"] = value; }
            }

            public decimal OrderIntervalTime
            {
                get { return this.DataEntity["OrderIntervalTime"] == null || this.DataEntity["OrderIntervalTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["OrderIntervalTime"]); }
                set { this.DataEntity["OrderIntervalTime"] = value; }
            }

            public string OrderIntervalTimeType
            {
                get { return Convert.ToString(this.DataEntity["OrderIntervalTimeType"]); }
                set { this.DataEntity["OrderIntervalTimeType"] = value; }
            }

            public string OrderPolicy
            {
                get { return Convert.ToString(this.DataEntity["OrderPolicy"]); }
                set { this.DataEntity["OrderPolicy"] = value; }
            }

            public decimal PlanBatchSplitQty
            {
                // Decimal rule again: an unset value reads as 0m.
                get { return this.DataEntity["PlanBatchSplitQty"] == null || this.DataEntity["PlanBatchSplitQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["PlanBatchSplitQty"]); }
                set { this.DataEntity["PlanBatchSplitQty"] = value; }
            }

            public int PlanIntervalsDays
            {
                // Read through Convert.ToInt32, so a stored long outside the int range throws
                // OverflowException. A stored decimal 2.5 rounds to 2. Unset reads as 0.
                get { return this.DataEntity["PlanIntervalsDays"] == null || this.DataEntity["PlanIntervalsDays"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["PlanIntervalsDays"]); }
                set { this.DataEntity["PlanIntervalsDays"] = value; }
            }

            public string PlanMode
            {
                get { return Convert.ToString(this.DataEntity["PlanMode"]); }
                set { this.DataEntity["PlanMode"] = value; }
            }

            public string PlanningStrategy
            {
                get { return Convert.ToString(this.DataEntity["PlanningStrategy"]); }
                set { this.DataEntity["PlanningStrategy"] = value; }
            }

            public long PrdUnitId
            {
                // PrdUnitId, PurUnitId and SubUnitId are plain long ids with no paired reference
                // object, unlike BaseUnitID.
                get { return this.DataEntity["PrdUnitId"] == null || this.DataEntity["PrdUnitId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdUnitId"]); }
                set { this.DataEntity["PrdUnitId"] = value; }
            }

            public long PurUnitId
            {
                get { return this.DataEntity["PurUnitId"] == null || this.DataEntity["PurUnitId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurUnitId"]); }
                set { this.DataEntity["PurUnitId"] = value; }
            }

            public string ReserveType
            {
                get { return Convert.ToString(this.DataEntity["ReserveType"]); }
                set { this.DataEntity["ReserveType"] = value; }
            }

            public DateTime? StartDate
            {
                // Nullable date: null or DBNull reads as null, not DateTime.MinValue. Writing null
                // stores null rather than DBNull, and it reads back as null either way.
                get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["StartDate"]); }
                set { this.DataEntity["StartDate"] = value; }
            }

            public long SubUnitId
            {
                get { return this.DataEntity["SubUnitId"] == null || this.DataEntity["SubUnitId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SubUnitId"]); }
                set { this.DataEntity["SubUnitId"] = value; }
            }

            public SUPPLYMANAGE SupplyManagerId
            {
                // Same read rules as BaseUnitID. A new SUPPLYMANAGE view, defined below, wraps the
                // stored DynamicObject on each get.
                get { DynamicObject obj = this.DataEntity["SupplyManagerId"] as DynamicObject; return obj == null ? null : new SUPPLYMANAGE(obj); }
                // Writes only "SupplyManagerId". SupplyManagerId_Id is a separate key that stays
                // as it was.
                set { this.DataEntity["SupplyManagerId"] = value == null ? null : value.DataEntity; }
            }

            public long SupplyManagerId_Id
            {
                get { return this.DataEntity["SupplyManagerId_Id"] == null || this.DataEntity["SupplyManagerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyManagerId_Id"]); }
                set { this.DataEntity["SupplyManagerId_Id"] = value; }
            }

            public long UseOrgId_Id
            {
                get { return this.DataEntity["UseOrgId_Id"] == null || this.DataEntity["UseOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UseOrgId_Id"]); }
                set { this.DataEntity["UseOrgId_Id"] = value; }
            }

            public decimal VarLeadTime
            {
                // VarLeadTime and VarLeadTimeLotSize below are separate decimals. Each reads 0m
                // when unset, and nothing here combines them.
                get { return this.DataEntity["VarLeadTime"] == null || this.DataEntity["VarLeadTime"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["VarLeadTime"]); }
                set { this.DataEntity["VarLeadTime"] = value; }
            }

            public decimal VarLeadTimeLotSize
            {
                get { return this.DataEntity["VarLeadTimeLotSize"] == null || this.DataEntity["VarLeadTimeLotSize"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["VarLeadTimeLotSize"]); }
                set { this.DataEntity["VarLeadTimeLotSize"] = value; }
            }

            public string VarLeadTimeType
            {
                get { return Convert.ToString(this.DataEntity["VarLeadTimeType"]); }
                set { this.DataEntity["VarLeadTimeType"] = value; }
            }

            public long WorkCalId
            {
                // Plain long work calendar id. 0 when unset.
                get { return this.DataEntity["WorkCalId"] == null || this.DataEntity["WorkCalId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId"]); }
                set { this.DataEntity["WorkCalId"] = value; }
            }

            public long WorkShopId
            {
                // Last MaterialData field, read with the same long rule.
                get { return this.DataEntity["WorkShopId"] == null || this.DataEntity["WorkShopId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkShopId"]); }
                set { this.DataEntity["WorkShopId"] = value; }
            }

        }

        /// <summary>
        /// Wraps the object reached through MaterialData.SupplyManagerId. It exposes its own Id, a
        /// demand org id and a list of SUPPLYMANAGEENTRY rows, all read and written by key like the
        /// other views.
        /// </summary>
        public class SUPPLYMANAGE : DynamicObjectView
        {
            public SUPPLYMANAGE(DynamicObject obj) : base(obj) { }

            public static implicit operator SUPPLYMANAGE(DynamicObject obj)
            {
                // Null-safe conversion from DynamicObject, with the same null-in, null-out rule as
                // MaterialData.
                return obj == null ? null : new SUPPLYMANAGE(obj);
            }

            public static implicit operator DynamicObject(SUPPLYMANAGE view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long Id
            {
                // A missing Id reads as 0, so code that matches on 0 treats an unset Id as a
                // stored 0.
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public long DemandOrgId_Id
            {
                // Plain long id read with the shared long rule.
                get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
                set { this.DataEntity["DemandOrgId_Id"] = value; }
            }

            public DynamicObjectViewCollection<SUPPLYMANAGEENTRY> SUPPLYMANAGEENTRYList
            {
                // Wraps the collection stored under "SUPPLYMANAGEENTRY". When the key holds no
                // DynamicObjectCollection, a new empty one is built with this entity passed as
                // parent and is not stored back under the key. The caller then gets an empty list,
                // each read builds another one, and a new view collection is built on every read
                // in either case.
                get { return new DynamicObjectViewCollection<SUPPLYMANAGEENTRY>((this.DataEntity["SUPPLYMANAGEENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

        }

        /// <summary>
        /// One row of the supply management list: rates, owner rule, supply type and a supply
        /// organization reference with its separate id.
        /// </summary>
        public class SUPPLYMANAGEENTRY : DynamicObjectView
        {
            public SUPPLYMANAGEENTRY(DynamicObject obj) : base(obj) { }

            public static implicit operator SUPPLYMANAGEENTRY(DynamicObject obj)
            {
                // Same null-in, null-out conversion as the other views.
                return obj == null ? null : new SUPPLYMANAGEENTRY(obj);
            }

            public static implicit operator DynamicObject(SUPPLYMANAGEENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public bool CreatedByHand
            {
                // Unset reads as false, the same as a stored false.
                get { return this.DataEntity["CreatedByHand"] == null || this.DataEntity["CreatedByHand"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CreatedByHand"]); }
                set { this.DataEntity["CreatedByHand"] = value; }
            }

            public decimal FSUPRate
            {
                // FSUPRate, PurRate and SubRate below are independent decimals that read 0m when
                // unset. No property here keeps them summing to any total.
                get { return this.DataEntity["FSUPRate"] == null || this.DataEntity["FSUPRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FSUPRate"]); }
                set { this.DataEntity["FSUPRate"] = value; }
            }

            public string OwnerRuleType
            {
                // Empty string when unset, never null.
                get { return Convert.ToString(this.DataEntity["OwnerRuleType"]); }
                set { this.DataEntity["OwnerRuleType"] = value; }
            }

            public decimal PurRate
            {
                get { return this.DataEntity["PurRate"] == null || this.DataEntity["PurRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["PurRate"]); }
                set { this.DataEntity["PurRate"] = value; }
            }

            public decimal SubRate
            {
                get { return this.DataEntity["SubRate"] == null || this.DataEntity["SubRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SubRate"]); }
                set { this.DataEntity["SubRate"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations SupplyOrgId
            {
                // Wraps the stored DynamicObject in the PRD namespace's ORG_Organizations view on
                // every get. Any non-DynamicObject value reads as null.
                get { DynamicObject obj = this.DataEntity["SupplyOrgId"] as DynamicObject; return obj == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations(obj); }
                // Writes only "SupplyOrgId". SupplyOrgId_Id below is not updated here, so the two
                // can disagree until both are written.
                set { this.DataEntity["SupplyOrgId"] = value == null ? null : value.DataEntity; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public string SupplyType
            {
                // Read with Convert.ToString, so an unset supply type reads as an empty string.
                get { return Convert.ToString(this.DataEntity["SupplyType"]); }
                set { this.DataEntity["SupplyType"] = value; }
            }

        }

    }

    /// <summary>
    /// Wraps a plan order object. It exposes head fields and three row collections, PLBOMENTRY,
    /// PLCOBYENTRY and PLSubHead. It ends with two helpers that test and set bits in the
    /// ExtendControl long.
    /// </summary>
    public class MrpPlanOrderBillView : DynamicObjectView
    {
        public MrpPlanOrderBillView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpPlanOrderBillView(DynamicObject obj)
        {
            // Null-safe conversion, with the same rule as the nested views.
            return obj == null ? null : new MrpPlanOrderBillView(obj);
        }

        public static implicit operator DynamicObject(MrpPlanOrderBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public DateTime? ApproveDate
        {
            // Nullable: an unset approval date reads as null, unlike CreateDate, which reads as
            // DateTime.MinValue.
            get { return this.DataEntity["ApproveDate"] == null || this.DataEntity["ApproveDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["ApproveDate"]); }
            set { this.DataEntity["ApproveDate"] = value; }
        }

        public long ApproverId_Id
        {
            get { return this.DataEntity["ApproverId_Id"] == null || this.DataEntity["ApproverId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ApproverId_Id"]); }
            set { this.DataEntity["ApproverId_Id"] = value; }
        }

        public long AuxPropId_Id
        {
            get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
            set { this.DataEntity["AuxPropId_Id"] = value; }
        }

        public decimal BaseDemandQty
        {
            // BaseDemandQty, BaseFirmQty, BaseOrderQty, BaseSugQty and BaseSupplyQty are
            // independent keys. Writing one never changes another, so setting BaseOrderQty leaves
            // BaseSugQty as it was.
            get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
            set { this.DataEntity["BaseDemandQty"] = value; }
        }

        public decimal BaseFirmQty
        {
            get { return this.DataEntity["BaseFirmQty"] == null || this.DataEntity["BaseFirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFirmQty"]); }
            set { this.DataEntity["BaseFirmQty"] = value; }
        }

        public decimal BaseOrderQty
        {
            get { return this.DataEntity["BaseOrderQty"] == null || this.DataEntity["BaseOrderQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOrderQty"]); }
            set { this.DataEntity["BaseOrderQty"] = value; }
        }

        public decimal BaseSugQty
        {
            get { return this.DataEntity["BaseSugQty"] == null || this.DataEntity["BaseSugQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSugQty"]); }
            set { this.DataEntity["BaseSugQty"] = value; }
        }

        public decimal BaseSupplyQty
        {
            get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
            set { this.DataEntity["BaseSupplyQty"] = value; }
        }

        public long BaseUnitId_Id
        {
            get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
            set { this.DataEntity["BaseUnitId_Id"] = value; }
        }

        public string BillNo
        {
            // Empty string when unset.
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public long BomId_Id
        {
            get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
            set { this.DataEntity["BomId_Id"] = value; }
        }

        public long BuyerId_Id
        {
            get { return this.DataEntity["BuyerId_Id"] == null || this.DataEntity["BuyerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BuyerId_Id"]); }
            set { this.DataEntity["BuyerId_Id"] = value; }
        }

        public string ComputeId
        {
            // ComputeId and ComputerNo below are separate string keys, each read as empty when
            // unset.
            get { return Convert.ToString(this.DataEntity["ComputeId"]); }
            set { this.DataEntity["ComputeId"] = value; }
        }

        public string ComputerNo
        {
            get { return Convert.ToString(this.DataEntity["ComputerNo"]); }
            set { this.DataEntity["ComputerNo"] = value; }
        }

        public DateTime CreateDate
        {
            // Non-nullable: a missing value reads as DateTime.MinValue, so callers cannot tell
            // unset from that value.
            get { return this.DataEntity["CreateDate"] == null || this.DataEntity["CreateDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["CreateDate"]); }
            set { this.DataEntity["CreateDate"] = value; }
        }

        public long CreatorId_Id
        {
            get { return this.DataEntity["CreatorId_Id"] == null || this.DataEntity["CreatorId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CreatorId_Id"]); }
            set { this.DataEntity["CreatorId_Id"] = value; }
        }

        public string DataSource
        {
            get { return Convert.ToString(this.DataEntity["DataSource"]); }
            set { this.DataEntity["DataSource"] = value; }
        }

        public DateTime? DemandDate
        {
            // Nullable, unlike PlanStartDate and PlanFinishDate, so a missing demand date reads as
            // null.
            get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
            set { this.DataEntity["DemandDate"] = value; }
        }

        public long DemandOrgId_Id
        {
            get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
            set { this.DataEntity["DemandOrgId_Id"] = value; }
        }

        public string DemandType
        {
            get { return Convert.ToString(this.DataEntity["DemandType"]); }
            set { this.DataEntity["DemandType"] = value; }
        }

        public string DocumentStatus
        {
            get { return Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public string FBillTypeID_Id
        {
            // Ends in _Id but is string-typed, so an unset value reads as an empty string rather
            // than 0.
            get { return Convert.ToString(this.DataEntity["FBillTypeID_Id"]); }
            set { this.DataEntity["FBillTypeID_Id"] = value; }
        }

        public string FFormId
        {
            // Empty string when unset.
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public DateTime FirmFinishDate
        {
            // Non-nullable here, while PLCOBYENTRY.FirmFinishDate is nullable. The same key name
            // reads as DateTime.MinValue on the head and as null on a row when unset.
            get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
            set { this.DataEntity["FirmFinishDate"] = value; }
        }

        public DateTime FirmStartDate
        {
            // Non-nullable: unset reads as DateTime.MinValue.
            get { return this.DataEntity["FirmStartDate"] == null || this.DataEntity["FirmStartDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["FirmStartDate"]); }
            set { this.DataEntity["FirmStartDate"] = value; }
        }

        public long Id
        {
            // Long Id. PkId below is a separate string key, and nothing here keeps the two in
            // step.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public long InStockOrgId_Id
        {
            get { return this.DataEntity["InStockOrgId_Id"] == null || this.DataEntity["InStockOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InStockOrgId_Id"]); }
            set { this.DataEntity["InStockOrgId_Id"] = value; }
        }

        public long MaterialId_Id
        {
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public long ModifierId_Id
        {
            get { return this.DataEntity["ModifierId_Id"] == null || this.DataEntity["ModifierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ModifierId_Id"]); }
            set { this.DataEntity["ModifierId_Id"] = value; }
        }

        public DateTime? ModifyDate
        {
            // Nullable: unset reads as null.
            get { return this.DataEntity["ModifyDate"] == null || this.DataEntity["ModifyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
            set { this.DataEntity["ModifyDate"] = value; }
        }

        public long OwnerId_Id
        {
            get { return this.DataEntity["OwnerId_Id"] == null || this.DataEntity["OwnerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["OwnerId_Id"]); }
            set { this.DataEntity["OwnerId_Id"] = value; }
        }

        public string OwnerTypeId
        {
            // String owner type, read as empty when unset. OwnerId_Id above is stored apart from
            // it.
            get { return Convert.ToString(this.DataEntity["OwnerTypeId"]); }
            set { this.DataEntity["OwnerTypeId"] = value; }
        }

        public DynamicObjectViewCollection<PLCOBYENTRY> PLCOBYENTRYList
        {
            // Same fallback as SUPPLYMANAGEENTRYList: without a stored collection the caller gets
            // a fresh empty one that is never written under "PLCOBYENTRY".
            get { return new DynamicObjectViewCollection<PLCOBYENTRY>((this.DataEntity["PLCOBYENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DynamicObjectViewCollection<PLSubHead> PLSubHeadList
        {
            // Same fallback rule, for the "PLSubHead" key.
            get { return new DynamicObjectViewCollection<PLSubHead>((this.DataEntity["PLSubHead"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string PkId
        {
            get { return Convert.ToString(this.DataEntity["PkId"]); }
            set { this.DataEntity["PkId"] = value; }
        }

        public DateTime PlanFinishDate
        {
            // Non-nullable: unset reads as DateTime.MinValue. PlanStartDate below follows the same
            // rule, and nothing here orders the two dates.
            get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
            set { this.DataEntity["PlanFinishDate"] = value; }
        }

        public DateTime PlanStartDate
        {
            get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
            set { this.DataEntity["PlanStartDate"] = value; }
        }

        public long PlanerId_Id
        {
            get { return this.DataEntity["PlanerId_Id"] == null || this.DataEntity["PlanerId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanerId_Id"]); }
            set { this.DataEntity["PlanerId_Id"] = value; }
        }

        public long PrdDeptId_Id
        {
            get { return this.DataEntity["PrdDeptId_Id"] == null || this.DataEntity["PrdDeptId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdDeptId_Id"]); }
            set { this.DataEntity["PrdDeptId_Id"] = value; }
        }

        public long PurDeptId_Id
        {
            get { return this.DataEntity["PurDeptId_Id"] == null || this.DataEntity["PurDeptId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurDeptId_Id"]); }
            set { this.DataEntity["PurDeptId_Id"] = value; }
        }

        public string ReleaseType
        {
            get { return Convert.ToString(this.DataEntity["ReleaseType"]); }
            set { this.DataEntity["ReleaseType"] = value; }
        }

        public long SaleOrderEntryId
        {
            get { return this.DataEntity["SaleOrderEntryId"] == null || this.DataEntity["SaleOrderEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderEntryId"]); }
            set { this.DataEntity["SaleOrderEntryId"] = value; }
        }

        public int SaleOrderEntrySeq
        {
            // Read through Convert.ToInt32, so a stored value outside the int range throws
            // OverflowException.
            get { return this.DataEntity["SaleOrderEntrySeq"] == null || this.DataEntity["SaleOrderEntrySeq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SaleOrderEntrySeq"]); }
            set { this.DataEntity["SaleOrderEntrySeq"] = value; }
        }

        public long SaleOrderId
        {
            // SaleOrderId, SaleOrderEntryId, SaleOrderEntrySeq and SaleOrderNo are independent
            // keys that no property links.
            get { return this.DataEntity["SaleOrderId"] == null || this.DataEntity["SaleOrderId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SaleOrderId"]); }
            set { this.DataEntity["SaleOrderId"] = value; }
        }

        public string SaleOrderNo
        {
            get { return Convert.ToString(this.DataEntity["SaleOrderNo"]); }
            set { this.DataEntity["SaleOrderNo"] = value; }
        }

        public long SupplierId_Id
        {
            get { return this.DataEntity["SupplierId_Id"] == null || this.DataEntity["SupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplierId_Id"]); }
            set { this.DataEntity["SupplierId_Id"] = value; }
        }

        public long SupplyMaterialId_Id
        {
            get { return this.DataEntity["SupplyMaterialId_Id"] == null || this.DataEntity["SupplyMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialId_Id"]); }
            set { this.DataEntity["SupplyMaterialId_Id"] = value; }
        }

        public long SupplyOrgId_Id
        {
            get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
            set { this.DataEntity["SupplyOrgId_Id"] = value; }
        }

        public long UnitID_Id
        {
            get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
            set { this.DataEntity["UnitID_Id"] = value; }
        }

        public long ExtendControl
        {
            // The flag word tested by HasExtendAttribute and changed by AddExtendAttribute. Unset
            // reads as 0, so no bit counts as present until one is written.
            get { return this.DataEntity["ExtendControl"] == null || this.DataEntity["ExtendControl"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExtendControl"]); }
            set { this.DataEntity["ExtendControl"] = value; }
        }

        public DynamicObjectViewCollection<PLBOMENTRY> PLBOMENTRYList
        {
            // Same fallback rule as the other lists: a missing "PLBOMENTRY" collection gives an
            // unsaved empty one.
            get { return new DynamicObjectViewCollection<PLBOMENTRY>((this.DataEntity["PLBOMENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        /// <summary>
        /// One BOM row of a plan order: base numerator and denominator, use rate and its own Id.
        /// </summary>
        public class PLBOMENTRY : DynamicObjectView
        {
            public PLBOMENTRY(DynamicObject obj) : base(obj) { }

            public static implicit operator PLBOMENTRY(DynamicObject obj)
            {
                return obj == null ? null : new PLBOMENTRY(obj);
            }

            public static implicit operator DynamicObject(PLBOMENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BASEDENOMINATOR
            {
                // The key is upper-case as written. This property and BaseNumerator are separate
                // decimals that read 0m when unset, and no code here combines them.
                get { return this.DataEntity["BASEDENOMINATOR"] == null || this.DataEntity["BASEDENOMINATOR"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BASEDENOMINATOR"]); }
                set { this.DataEntity["BASEDENOMINATOR"] = value; }
            }

            public decimal BaseNumerator
            {
                get { return this.DataEntity["BaseNumerator"] == null || this.DataEntity["BaseNumerator"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseNumerator"]); }
                set { this.DataEntity["BaseNumerator"] = value; }
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public decimal UseRate
            {
                // Reads 0m when unset, the same as a stored zero.
                get { return this.DataEntity["UseRate"] == null || this.DataEntity["UseRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["UseRate"]); }
                set { this.DataEntity["UseRate"] = value; }
            }

        }

        /// <summary>
        /// One co-product or by-product row: demand, firm and order quantities, base quantities, a
        /// type string, dates and a sequence number.
        /// </summary>
        public class PLCOBYENTRY : DynamicObjectView
        {
            public PLCOBYENTRY(DynamicObject obj) : base(obj) { }

            public static implicit operator PLCOBYENTRY(DynamicObject obj)
            {
                return obj == null ? null : new PLCOBYENTRY(obj);
            }

            public static implicit operator DynamicObject(PLCOBYENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseDemandQty
            {
                get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
                set { this.DataEntity["BaseDemandQty"] = value; }
            }

            public decimal BaseFirmQty
            {
                get { return this.DataEntity["BaseFirmQty"] == null || this.DataEntity["BaseFirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFirmQty"]); }
                set { this.DataEntity["BaseFirmQty"] = value; }
            }

            public decimal BaseOrderQty
            {
                get { return this.DataEntity["BaseOrderQty"] == null || this.DataEntity["BaseOrderQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseOrderQty"]); }
                set { this.DataEntity["BaseOrderQty"] = value; }
            }

            public decimal CobyBaseQty
            {
                // CobyBaseQty, CopyBaseYieldQty and KeyBaseQty are independent decimals that read
                // 0m when unset.
                get { return this.DataEntity["CobyBaseQty"] == null || this.DataEntity["CobyBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["CobyBaseQty"]); }
                set { this.DataEntity["CobyBaseQty"] = value; }
            }

            public decimal CopyBaseYieldQty
            {
                get { return this.DataEntity["CopyBaseYieldQty"] == null || this.DataEntity["CopyBaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["CopyBaseYieldQty"]); }
                set { this.DataEntity["CopyBaseYieldQty"] = value; }
            }

            public string CopyType
            {
                // Empty string when unset.
                get { return Convert.ToString(this.DataEntity["CopyType"]); }
                set { this.DataEntity["CopyType"] = value; }
            }

            public DateTime? DemandDate
            {
                // DemandDate and FirmFinishDate below are nullable on this row, so each reads null
                // when unset.
                get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
                set { this.DataEntity["DemandDate"] = value; }
            }

            public DateTime? FirmFinishDate
            {
                get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
                set { this.DataEntity["FirmFinishDate"] = value; }
            }

            public decimal KeyBaseQty
            {
                get { return this.DataEntity["KeyBaseQty"] == null || this.DataEntity["KeyBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["KeyBaseQty"]); }
                set { this.DataEntity["KeyBaseQty"] = value; }
            }

            public int Seq
            {
                // Read through Convert.ToInt32, and 0 when unset, so a row without a stored Seq
                // looks like Seq 0.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

        }

        /// <summary>
        /// One sub-head row: base yield quantity, skip flag, note text and yield rate.
        /// </summary>
        public class PLSubHead : DynamicObjectView
        {
            public PLSubHead(DynamicObject obj) : base(obj) { }

            public static implicit operator PLSubHead(DynamicObject obj)
            {
                return obj == null ? null : new PLSubHead(obj);
            }

            public static implicit operator DynamicObject(PLSubHead view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseYieldQty
            {
                get { return this.DataEntity["BaseYieldQty"] == null || this.DataEntity["BaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseYieldQty"]); }
                set { this.DataEntity["BaseYieldQty"] = value; }
            }

            public bool IsSkip
            {
                // Unset reads as false, so a row without the key counts as not skipped.
                get { return this.DataEntity["IsSkip"] == null || this.DataEntity["IsSkip"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsSkip"]); }
                set { this.DataEntity["IsSkip"] = value; }
            }

            public string MrpNote
            {
                // Empty string when unset, never null.
                get { return Convert.ToString(this.DataEntity["MrpNote"]); }
                set { this.DataEntity["MrpNote"] = value; }
            }

            public decimal YieldRate
            {
                // Reads 0m when unset, the same as a stored zero.
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

        }

        /// <summary>Whether the plan order carries every bit of the control flag (ExtendControl), as 079 MrpNetCalcUtil reads the demand/supply flags.</summary>
        public bool HasExtendAttribute(IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpPlanOrderControl attribute)
        {
            // True only when every bit of the attribute is set in ExtendControl. With
            // ExtendControl 6 (binary 110), attribute 2 gives 6 & 2 = 2, which is true. Attribute
            // 3 gives 6 & 3 = 2, not 3, which is false. Attribute 0 always gives true.
            return (this.ExtendControl & (long)attribute) == (long)attribute;
        }

        /// <summary>
        /// Sets any bits of the attribute that ExtendControl lacks and returns the resulting flag
        /// word. Bits already set stay set, and no bit is ever cleared. With ExtendControl 4 and
        /// attribute 2, it stores and returns 6.
        /// </summary>
        public long AddExtendAttribute(IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpPlanOrderControl attribute)
        {
            // Skips the write when all bits are already present, so an unchanged entity is not
            // written. A partly present multi-bit attribute still goes on to the OR step.
            if (!this.HasExtendAttribute(attribute))
            {
                // The compound assignment reads ExtendControl through the getter, with unset as 0,
                // ORs in the bits and writes back through the setter. With 0 and attribute 2, the
                // stored long becomes 2.
                this.ExtendControl |= (long)attribute;
            }
            // Re-reads the entity through the getter, so the returned value is whatever is now
            // stored under "ExtendControl".
            return this.ExtendControl;
        }

    }
}
