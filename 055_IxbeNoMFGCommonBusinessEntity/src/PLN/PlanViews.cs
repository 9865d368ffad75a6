// Planning (PLN) form views: plan scheme, forecast, plan area, supply management, write-off wizards.
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// A plan scheme (PLN_PLANSCHEMA).
    /// </summary>
    public class PlanSchemaDataView : DynamicObjectView4Model
    {
        // Members 078 reads (types from their names)
        public string ComputeId
        {
            // Convert.ToString turns both a null entry and DBNull into an empty string, so this
            // getter never returns null. Any other stored value comes back as its text form: a
            // boxed number 42 reads as "42".
            get { return System.Convert.ToString(this.DataEntity["ComputeId"]); }
            // The value is stored exactly as given, null included. A later get still returns an
            // empty string, so a written null and a written empty string cannot be told apart when
            // read back.
            set { this.DataEntity["ComputeId"] = value; }
        }

        /// <summary>
        /// Only the "FFormId" key is read and written. Nothing here compares it with the form the
        /// wrapped object belongs to.
        /// </summary>
        public string FFormId
        {
            get { return System.Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long MsterID
        {
            // Null and DBNull both read as 0, so an unset key and a stored zero look the same. Any
            // other value goes through Convert.ToInt64, which rounds a fraction to the nearest
            // even whole number (2.5 gives 2, 3.5 gives 4) and throws FormatException for
            // non-numeric text.
            get { return this.DataEntity["MsterID"] == null || this.DataEntity["MsterID"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MsterID"]); }
            // The long is written boxed. Assigning 0 stores a real 0, not DBNull, so after any
            // write the getter's null branch no longer applies.
            set { this.DataEntity["MsterID"] = value; }
        }

        /// <summary>
        /// Only this one-argument constructor is used by the implicit conversion from DynamicObject
        /// below. Every property works on this.DataEntity by key name, so the wrapped object must
        /// carry the keys a caller touches.
        /// </summary>
        public PlanSchemaDataView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// The model-taking form is never reached through the implicit conversions. A wrapper that
        /// needs the form model must be built with this constructor explicitly.
        /// </summary>
        public PlanSchemaDataView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator PlanSchemaDataView(DynamicObject obj)
        {
            // A null object maps to a null view instead of a wrapper around null. Every other
            // conversion builds a new wrapper, so converting the same DynamicObject twice gives
            // two objects for which ReferenceEquals is false.
            return obj == null ? null : new PlanSchemaDataView(obj);
        }

        public static implicit operator DynamicObject(PlanSchemaDataView view)
        {
            // Returns the wrapped DataEntity itself, and a null view gives null. This lets a view
            // be passed wherever a DynamicObject is expected without an explicit cast.
            return view == null ? null : view.DataEntity;
        }

        public DynamicObjectViewCollection<DSOption> DSOptionList
        {
            // A fresh DynamicObjectViewCollection is built on every get, so cache it in a local
            // inside loops. When "DSOption" is absent or not a DynamicObjectCollection, an empty
            // collection built from this DataEntity is wrapped instead. That collection is never
            // assigned back under the key, so rows added to it stay outside DataEntity.
            get { return new DynamicObjectViewCollection<DSOption>((this.DataEntity["DSOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DynamicObjectViewCollection<OtherOption> OtherOptionList
        {
            // Same fallback as DSOptionList: a missing "OtherOption" entry yields an empty list
            // that is not stored, so enumeration of an absent key simply runs zero times.
            get { return new DynamicObjectViewCollection<OtherOption>((this.DataEntity["OtherOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DynamicObjectViewCollection<CalcOption> CalcOptionList
        {
            // Rows are exposed as CalcOption through the collection's generic type. Each get
            // rebuilds the wrapper over the same stored collection, so edits made to the rows of
            // one wrapper are seen through the next.
            get { return new DynamicObjectViewCollection<CalcOption>((this.DataEntity["CalcOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public long PlanHorizon
        {
            // The horizon is a bare number. PHTimeUnit below is stored under a separate key and
            // nothing in this class ties the two or converts between units.
            get { return this.DataEntity["PlanHorizon"] == null || this.DataEntity["PlanHorizon"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanHorizon"]); }
            set { this.DataEntity["PlanHorizon"] = value; }
        }

        public string PHTimeUnit
        {
            // PHTimeUnit is read as text, unvalidated; an unset unit reads as an empty string, not
            // null.
            get { return Convert.ToString(this.DataEntity["PHTimeUnit"]); }
            set { this.DataEntity["PHTimeUnit"] = value; }
        }

        public DynamicObjectViewCollection<PlanAreaOption> PlanAreaOptionList
        {
            // The rows are typed as PlanAreaOption, the nested class that also exposes
            // organisation references. An absent "PlanAreaOption" key yields an empty, unstored
            // list.
            get { return new DynamicObjectViewCollection<PlanAreaOption>((this.DataEntity["PlanAreaOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string Name
        {
            get { return Convert.ToString(this.DataEntity["Name"]); }
            set { this.DataEntity["Name"] = value; }
        }

        public bool IsHierPlan
        {
            // Convert.ToBoolean accepts a stored bool, any number (0 is false, anything else true)
            // and the text "True" or "False" in any case. Text such as "1" throws FormatException.
            // Null and DBNull read as false.
            get { return this.DataEntity["IsHierPlan"] == null || this.DataEntity["IsHierPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsHierPlan"]); }
            set { this.DataEntity["IsHierPlan"] = value; }
        }

        /// <summary>
        /// Wraps one row of the DSOption collection. It holds no state of its own, so two wrappers
        /// over the same row see each other's writes.
        /// </summary>
        public class DSOption : DynamicObjectView4Model
        {
            public DSOption(DynamicObject obj) : base(obj) { }

            public DSOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator DSOption(DynamicObject obj)
            {
                // Same null-preserving rule as the outer view's conversion. This is what lets
                // DynamicObjectViewCollection<DSOption> turn stored rows into typed rows.
                return obj == null ? null : new DSOption(obj);
            }

            public static implicit operator DynamicObject(DSOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string FormType
            {
                get { return Convert.ToString(this.DataEntity["FormType"]); }
                set { this.DataEntity["FormType"] = value; }
            }

            public bool IsSelect
            {
                // IsSelect reads false when the row has no value, so an unset row counts as not
                // selected.
                get { return this.DataEntity["IsSelect"] == null || this.DataEntity["IsSelect"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsSelect"]); }
                set { this.DataEntity["IsSelect"] = value; }
            }

            public bool CsdNoApprove
            {
                get { return this.DataEntity["CsdNoApprove"] == null || this.DataEntity["CsdNoApprove"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdNoApprove"]); }
                set { this.DataEntity["CsdNoApprove"] = value; }
            }

            public string BillTypeId_Id
            {
                // In the option rows the bill type id is text, while PlnForecastBillView reads its
                // bill type id as a long. Moving a value between the two goes through string and
                // Int64 conversion.
                get { return Convert.ToString(this.DataEntity["BillTypeId_Id"]); }
                set { this.DataEntity["BillTypeId_Id"] = value; }
            }

            public string FormId_Id
            {
                // FormId_Id holds the identifier as text. Only the key is stored; no form
                // reference object is exposed beside it.
                get { return Convert.ToString(this.DataEntity["FormId_Id"]); }
                set { this.DataEntity["FormId_Id"] = value; }
            }
        }

        /// <summary>
        /// Same row shape as DSOption plus a Priority. Its rows are reached through
        /// SupplyOptionList on the outer view.
        /// </summary>
        public class SupplyOption : DynamicObjectView4Model
        {
            public SupplyOption(DynamicObject obj) : base(obj) { }

            public SupplyOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator SupplyOption(DynamicObject obj)
            {
                return obj == null ? null : new SupplyOption(obj);
            }

            public static implicit operator DynamicObject(SupplyOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string FormType
            {
                get { return Convert.ToString(this.DataEntity["FormType"]); }
                set { this.DataEntity["FormType"] = value; }
            }

            public bool IsSelect
            {
                get { return this.DataEntity["IsSelect"] == null || this.DataEntity["IsSelect"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsSelect"]); }
                set { this.DataEntity["IsSelect"] = value; }
            }

            public bool CsdNoApprove
            {
                get { return this.DataEntity["CsdNoApprove"] == null || this.DataEntity["CsdNoApprove"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdNoApprove"]); }
                set { this.DataEntity["CsdNoApprove"] = value; }
            }

            public string FormId_Id
            {
                get { return Convert.ToString(this.DataEntity["FormId_Id"]); }
                set { this.DataEntity["FormId_Id"] = value; }
            }

     public string BillTypeId_Id
     {
         get { return Convert.ToString(this.DataEntity["BillTypeId_Id"]); }
         set { this.DataEntity["BillTypeId_Id"] = value; }
     }

     public long Priority
     {
         // Priority is read as a long here. The forecast entry keeps its own Priority as an int,
         // so copying from this row into that one can throw OverflowException above 2147483647.
         get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Priority"]); }
         set { this.DataEntity["Priority"] = value; }
     }
        }

        /// <summary>
        /// Rows of the StockOption collection. Each row pairs a use flag with one stock id.
        /// </summary>
        public class StockOption : DynamicObjectView4Model
        {
            public StockOption(DynamicObject obj) : base(obj) { }

            public StockOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator StockOption(DynamicObject obj)
            {
                return obj == null ? null : new StockOption(obj);
            }

            public static implicit operator DynamicObject(StockOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public bool IsUsedStock
            {
                // An unset IsUsedStock reads as false. The flag and StockId_Id are separate keys,
                // so a row can carry a stock id while its flag is false.
                get { return this.DataEntity["IsUsedStock"] == null || this.DataEntity["IsUsedStock"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsUsedStock"]); }
                set { this.DataEntity["IsUsedStock"] = value; }
            }

     public long StockId_Id
     {
         // StockId_Id reads 0 both when unset and when explicitly zero.
         get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
         set { this.DataEntity["StockId_Id"] = value; }
     }
        }

        /// <summary>
        /// Each row of this type holds a demand and a supply organisation, each both as an id and
        /// as a referenced object.
        /// </summary>
        public class PlanAreaOption : DynamicObjectView4Model
        {
            public PlanAreaOption(DynamicObject obj) : base(obj) { }

            public PlanAreaOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PlanAreaOption(DynamicObject obj)
            {
                return obj == null ? null : new PlanAreaOption(obj);
            }

            public static implicit operator DynamicObject(PlanAreaOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long DemandOrgId_Id
            {
                // The id is read straight from "DemandOrgId_Id", independently of the DemandOrgId
                // reference below.
                get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
                set { this.DataEntity["DemandOrgId_Id"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations DemandOrgId
            {
                // Returns a new ORG_Organizations wrapper around the referenced object on each
                // get. When the key holds null or anything that is not a DynamicObject, it returns
                // null. The setter writes only "DemandOrgId" and leaves DemandOrgId_Id as it was,
                // so after a set the id and the reference can disagree.
                get { DynamicObject o = this.DataEntity["DemandOrgId"] as DynamicObject; return o == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations(o); }
                // A null view writes null; otherwise the view's own DataEntity is stored, so the
                // row and the view share one object afterwards.
                set { this.DataEntity["DemandOrgId"] = value == null ? null : value.DataEntity; }
            }

     public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations SupplyOrgId
     {
         // Same pairing as DemandOrgId: setting the reference does not update SupplyOrgId_Id, and
         // a value that is not a DynamicObject reads as null.
         get { DynamicObject o = this.DataEntity["SupplyOrgId"] as DynamicObject; return o == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.ORG_Organizations(o); }
         set { this.DataEntity["SupplyOrgId"] = value == null ? null : value.DataEntity; }
     }
        }

        /// <summary>
        /// Rows of the DemandOption collection. The class has only FormType, IsSelect and two text
        /// ids, and no approval flag like DSOption has.
        /// </summary>
        public class DemandOption : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public string FormType
            {
                get { return System.Convert.ToString(this.DataEntity["FormType"]); }
                set { this.DataEntity["FormType"] = value; }
            }

            public DemandOption(DynamicObject obj) : base(obj) { }

            public DemandOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator DemandOption(DynamicObject obj)
            {
                // Builds a DemandOption around obj, or returns null for a null obj. This is how
                // DemandOptionList produces typed rows.
                return obj == null ? null : new DemandOption(obj);
            }

            public static implicit operator DynamicObject(DemandOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public bool IsSelect
            {
                get { return this.DataEntity["IsSelect"] == null || this.DataEntity["IsSelect"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsSelect"]); }
                set { this.DataEntity["IsSelect"] = value; }
            }

     public string BillTypeId_Id
     {
         // Text id, matching the string form used in the other option rows.
         get { return Convert.ToString(this.DataEntity["BillTypeId_Id"]); }
         set { this.DataEntity["BillTypeId_Id"] = value; }
     }

     public string FormId_Id
     {
         get { return Convert.ToString(this.DataEntity["FormId_Id"]); }
         set { this.DataEntity["FormId_Id"] = value; }
     }
        }

        /// <summary>
        /// The calculation options: flags, day counts and text settings that the outer view exposes
        /// as CalcOptionList rows.
        /// </summary>
        public class CalcOption : DynamicObjectView4Model
        {
            public CalcOption(DynamicObject obj) : base(obj) { }

            public CalcOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator CalcOption(DynamicObject obj)
            {
                return obj == null ? null : new CalcOption(obj);
            }

            public static implicit operator DynamicObject(CalcOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long CsdWillDays
            {
                // CsdWillDays is read as a long, while the ahead, delay and extend day counts
                // below are ints. The narrower ones throw OverflowException on values past
                // 2147483647.
                get { return this.DataEntity["CsdWillDays"] == null || this.DataEntity["CsdWillDays"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CsdWillDays"]); }
                set { this.DataEntity["CsdWillDays"] = value; }
            }

            public string DateUnit
            {
                // The unit is kept as raw text. Nothing here relates it to CsdWillDays or to the
                // other day counts.
                get { return Convert.ToString(this.DataEntity["DateUnit"]); }
                set { this.DataEntity["DateUnit"] = value; }
            }

            public bool FreeLinkByCalBill
            {
                get { return this.DataEntity["FreeLinkByCalBill"] == null || this.DataEntity["FreeLinkByCalBill"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["FreeLinkByCalBill"]); }
                set { this.DataEntity["FreeLinkByCalBill"] = value; }
            }

            public string LinkFreeType
            {
                // LinkFreeType is text and is stored apart from FreeLinkByCalBill. Setting one
                // does not change the other.
                get { return Convert.ToString(this.DataEntity["LinkFreeType"]); }
                set { this.DataEntity["LinkFreeType"] = value; }
            }

            public bool IsOnlyNoCalDemandBill
            {
                get { return this.DataEntity["IsOnlyNoCalDemandBill"] == null || this.DataEntity["IsOnlyNoCalDemandBill"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsOnlyNoCalDemandBill"]); }
                set { this.DataEntity["IsOnlyNoCalDemandBill"] = value; }
            }

            public bool IsOnlyShowUnCalcSO
            {
                get { return this.DataEntity["IsOnlyShowUnCalcSO"] == null || this.DataEntity["IsOnlyShowUnCalcSO"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsOnlyShowUnCalcSO"]); }
                set { this.DataEntity["IsOnlyShowUnCalcSO"] = value; }
            }

            public bool IsPreciseSelBill
            {
                // CalcOption and MrpWizardView each keep an IsPreciseSelBill under their own
                // objects, so one can be true while the other is false.
                get { return this.DataEntity["IsPreciseSelBill"] == null || this.DataEntity["IsPreciseSelBill"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsPreciseSelBill"]); }
                set { this.DataEntity["IsPreciseSelBill"] = value; }
            }

     public bool AllowPartAhead
     {
         get { return this.DataEntity["AllowPartAhead"] == null || this.DataEntity["AllowPartAhead"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowPartAhead"]); }
         set { this.DataEntity["AllowPartAhead"] = value; }
     }

     public bool AllowPartDelay
     {
         get { return this.DataEntity["AllowPartDelay"] == null || this.DataEntity["AllowPartDelay"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowPartDelay"]); }
         set { this.DataEntity["AllowPartDelay"] = value; }
     }

     public int AllowStockAheadDay
     {
         // Convert.ToInt32 rounds a stored fraction to the nearest even number (1.5 gives 2, 2.5
         // gives 2). It throws OverflowException for a stored long such as 3000000000.
         get { return this.DataEntity["AllowStockAheadDay"] == null || this.DataEntity["AllowStockAheadDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["AllowStockAheadDay"]); }
         set { this.DataEntity["AllowStockAheadDay"] = value; }
     }

     public int AllowStockDelayDay
     {
         // The delay day count has no sign check. A stored negative number reads back as negative.
         get { return this.DataEntity["AllowStockDelayDay"] == null || this.DataEntity["AllowStockDelayDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["AllowStockDelayDay"]); }
         set { this.DataEntity["AllowStockDelayDay"] = value; }
     }

     public string ConsumeType
     {
         // The consume type is kept as plain text, unvalidated.
         get { return Convert.ToString(this.DataEntity["ConsumeType"]); }
         set { this.DataEntity["ConsumeType"] = value; }
     }

     public bool CsdDemandPriority
     {
         get { return this.DataEntity["CsdDemandPriority"] == null || this.DataEntity["CsdDemandPriority"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdDemandPriority"]); }
         set { this.DataEntity["CsdDemandPriority"] = value; }
     }

     public bool CsdOrderStrategy
     {
         get { return this.DataEntity["CsdOrderStrategy"] == null || this.DataEntity["CsdOrderStrategy"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdOrderStrategy"]); }
         set { this.DataEntity["CsdOrderStrategy"] = value; }
     }

     public bool CsdSafeStockQty
     {
         get { return this.DataEntity["CsdSafeStockQty"] == null || this.DataEntity["CsdSafeStockQty"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdSafeStockQty"]); }
         set { this.DataEntity["CsdSafeStockQty"] = value; }
     }

     public bool CsdScrapRate
     {
         get { return this.DataEntity["CsdScrapRate"] == null || this.DataEntity["CsdScrapRate"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdScrapRate"]); }
         set { this.DataEntity["CsdScrapRate"] = value; }
     }

     public bool CsdStockQty
     {
         get { return this.DataEntity["CsdStockQty"] == null || this.DataEntity["CsdStockQty"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdStockQty"]); }
         set { this.DataEntity["CsdStockQty"] = value; }
     }

     public bool CsdSubsMtrl
     {
         get { return this.DataEntity["CsdSubsMtrl"] == null || this.DataEntity["CsdSubsMtrl"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdSubsMtrl"]); }
         set { this.DataEntity["CsdSubsMtrl"] = value; }
     }

     public bool CsdWillQty
     {
         get { return this.DataEntity["CsdWillQty"] == null || this.DataEntity["CsdWillQty"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdWillQty"]); }
         set { this.DataEntity["CsdWillQty"] = value; }
     }

     public bool CsdYieldRate
     {
         get { return this.DataEntity["CsdYieldRate"] == null || this.DataEntity["CsdYieldRate"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdYieldRate"]); }
         set { this.DataEntity["CsdYieldRate"] = value; }
     }

     public int DelayExtendDay
     {
         // Like the other int day counts, null or DBNull reads as 0, the same as an explicit zero.
         get { return this.DataEntity["DelayExtendDay"] == null || this.DataEntity["DelayExtendDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["DelayExtendDay"]); }
         set { this.DataEntity["DelayExtendDay"] = value; }
     }

     public bool FreeLinkByForecast
     {
         get { return this.DataEntity["FreeLinkByForecast"] == null || this.DataEntity["FreeLinkByForecast"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["FreeLinkByForecast"]); }
         set { this.DataEntity["FreeLinkByForecast"] = value; }
     }

     public bool GrabReserveByPriority
     {
         get { return this.DataEntity["GrabReserveByPriority"] == null || this.DataEntity["GrabReserveByPriority"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["GrabReserveByPriority"]); }
         set { this.DataEntity["GrabReserveByPriority"] = value; }
     }

     public int LeadExtendDay
     {
         // LeadExtendDay and DelayExtendDay are independent keys. Neither getter or setter looks
         // at the other.
         get { return this.DataEntity["LeadExtendDay"] == null || this.DataEntity["LeadExtendDay"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["LeadExtendDay"]); }
         set { this.DataEntity["LeadExtendDay"] = value; }
     }

     public bool SimulateAdjust
     {
         get { return this.DataEntity["SimulateAdjust"] == null || this.DataEntity["SimulateAdjust"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["SimulateAdjust"]); }
         set { this.DataEntity["SimulateAdjust"] = value; }
     }

     public string SubsResFirstSupply
     {
         // The text is returned as stored, or as an empty string when unset.
         get { return Convert.ToString(this.DataEntity["SubsResFirstSupply"]); }
         set { this.DataEntity["SubsResFirstSupply"] = value; }
     }

     public string SupplyOrder
     {
         // SupplyOrder is kept as text. Any ordering meaning it has is applied by its readers, not
         // here.
         get { return Convert.ToString(this.DataEntity["SupplyOrder"]); }
         set { this.DataEntity["SupplyOrder"] = value; }
     }
        }

        /// <summary>
        /// Holds the scheme's remaining switches, each read from its own key of one OtherOption
        /// row.
        /// </summary>
        public class OtherOption : DynamicObjectView4Model
        {
            public OtherOption(DynamicObject obj) : base(obj) { }

            public OtherOption(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator OtherOption(DynamicObject obj)
            {
                return obj == null ? null : new OtherOption(obj);
            }

            public static implicit operator DynamicObject(OtherOption view)
            {
                return view == null ? null : view.DataEntity;
            }

            public bool IsMPSOnly
            {
                // IsMPSOnly and IsMRPOnly are separate keys. Nothing here keeps them exclusive, so
                // both can read true at once.
                get { return this.DataEntity["IsMPSOnly"] == null || this.DataEntity["IsMPSOnly"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMPSOnly"]); }
                set { this.DataEntity["IsMPSOnly"] = value; }
            }

            public bool IsMRPOnly
            {
                get { return this.DataEntity["IsMRPOnly"] == null || this.DataEntity["IsMRPOnly"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMRPOnly"]); }
                set { this.DataEntity["IsMRPOnly"] = value; }
            }

     public bool AutoAuditMTOINVCON
     {
         get { return this.DataEntity["AutoAuditMTOINVCON"] == null || this.DataEntity["AutoAuditMTOINVCON"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoAuditMTOINVCON"]); }
         set { this.DataEntity["AutoAuditMTOINVCON"] = value; }
     }

     public bool AutoCalcPriority
     {
         get { return this.DataEntity["AutoCalcPriority"] == null || this.DataEntity["AutoCalcPriority"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoCalcPriority"]); }
         set { this.DataEntity["AutoCalcPriority"] = value; }
     }

     public bool AutoCloseDelayFO
     {
         get { return this.DataEntity["AutoCloseDelayFO"] == null || this.DataEntity["AutoCloseDelayFO"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoCloseDelayFO"]); }
         set { this.DataEntity["AutoCloseDelayFO"] = value; }
     }

     public bool AutoMaintainLLC
     {
         get { return this.DataEntity["AutoMaintainLLC"] == null || this.DataEntity["AutoMaintainLLC"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoMaintainLLC"]); }
         set { this.DataEntity["AutoMaintainLLC"] = value; }
     }

     public bool DelNoApproveMTOINVCON
     {
         get { return this.DataEntity["DelNoApproveMTOINVCON"] == null || this.DataEntity["DelNoApproveMTOINVCON"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["DelNoApproveMTOINVCON"]); }
         set { this.DataEntity["DelNoApproveMTOINVCON"] = value; }
     }

     public string ExceptionType
     {
         // The exception type is text. It is independent of NoDealException below, which is read
         // as a bool.
         get { return Convert.ToString(this.DataEntity["ExceptionType"]); }
         set { this.DataEntity["ExceptionType"] = value; }
     }

     public bool ForceOverlay
     {
         get { return this.DataEntity["ForceOverlay"] == null || this.DataEntity["ForceOverlay"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["ForceOverlay"]); }
         set { this.DataEntity["ForceOverlay"] = value; }
     }

     public bool IsPlanSplit
     {
         get { return this.DataEntity["IsPlanSplit"] == null || this.DataEntity["IsPlanSplit"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsPlanSplit"]); }
         set { this.DataEntity["IsPlanSplit"] = value; }
     }

     public bool MTOINVCONBuildZZDB
     {
         get { return this.DataEntity["MTOINVCONBuildZZDB"] == null || this.DataEntity["MTOINVCONBuildZZDB"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["MTOINVCONBuildZZDB"]); }
         set { this.DataEntity["MTOINVCONBuildZZDB"] = value; }
     }

     public bool MTOINVEmptyMapAny
     {
         get { return this.DataEntity["MTOINVEmptyMapAny"] == null || this.DataEntity["MTOINVEmptyMapAny"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["MTOINVEmptyMapAny"]); }
         set { this.DataEntity["MTOINVEmptyMapAny"] = value; }
     }

     public bool NoCheckBomIntegrity
     {
         get { return this.DataEntity["NoCheckBomIntegrity"] == null || this.DataEntity["NoCheckBomIntegrity"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["NoCheckBomIntegrity"]); }
         set { this.DataEntity["NoCheckBomIntegrity"] = value; }
     }

     public bool NoDealException
     {
         get { return this.DataEntity["NoDealException"] == null || this.DataEntity["NoDealException"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["NoDealException"]); }
         set { this.DataEntity["NoDealException"] = value; }
     }

     public bool OnlyDelCurrSchPORO
     {
         get { return this.DataEntity["OnlyDelCurrSchPORO"] == null || this.DataEntity["OnlyDelCurrSchPORO"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["OnlyDelCurrSchPORO"]); }
         set { this.DataEntity["OnlyDelCurrSchPORO"] = value; }
     }

     public bool PurchasePlanOnly
     {
         get { return this.DataEntity["PurchasePlanOnly"] == null || this.DataEntity["PurchasePlanOnly"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["PurchasePlanOnly"]); }
         set { this.DataEntity["PurchasePlanOnly"] = value; }
     }

     public long WriteOffScheme_Id
     {
         // The write-off scheme is held only as an id; no referenced object is exposed for it.
         get { return this.DataEntity["WriteOffScheme_Id"] == null || this.DataEntity["WriteOffScheme_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WriteOffScheme_Id"]); }
         set { this.DataEntity["WriteOffScheme_Id"] = value; }
     }
        }

     public DynamicObjectViewCollection<DSSubEntity> DSSubEntityList
     {
         // DSSubEntity derives from DynamicObjectView rather than DynamicObjectView4Model, and the
         // collection wraps it the same way. An absent "DSSubEntity" key gives an empty, unstored
         // list.
         get { return new DynamicObjectViewCollection<DSSubEntity>((this.DataEntity["DSSubEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public DynamicObjectViewCollection<DemandOption> DemandOptionList
     {
         // DemandOption rows are reached through this list. It is rebuilt on every get, so hold
         // the result in a local while adding or scanning rows.
         get { return new DynamicObjectViewCollection<DemandOption>((this.DataEntity["DemandOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public long Id
     {
         // Reads 0 when the key holds null or DBNull, so a zero Id and an absent Id look the same
         // to callers.
         get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
         set { this.DataEntity["Id"] = value; }
     }

     public bool IsProductLinePlan
     {
         get { return this.DataEntity["IsProductLinePlan"] == null || this.DataEntity["IsProductLinePlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsProductLinePlan"]); }
         set { this.DataEntity["IsProductLinePlan"] = value; }
     }

     public DynamicObjectViewCollection<MergeOption> MergeOptionList
     {
         // Merge rows use MergeOption, which like ReleaseOption has only the one-argument
         // constructor.
         get { return new DynamicObjectViewCollection<MergeOption>((this.DataEntity["MergeOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public string Number
     {
         get { return Convert.ToString(this.DataEntity["Number"]); }
         set { this.DataEntity["Number"] = value; }
     }

     public string PlanModel
     {
         // The plan model is raw text. It is a different key from MfgPolicyView.PlanMode.
         get { return Convert.ToString(this.DataEntity["PlanModel"]); }
         set { this.DataEntity["PlanModel"] = value; }
     }

     public DynamicObjectViewCollection<ReleaseOption> ReleaseOptionList
     {
         // An empty list comes back both when the bill has no "ReleaseOption" entry and when it
         // has an empty collection.
         get { return new DynamicObjectViewCollection<ReleaseOption>((this.DataEntity["ReleaseOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public DynamicObjectViewCollection<StockOption> StockOptionList
     {
         // Rows come back as StockOption views. Each get yields a new wrapper over the same stored
         // collection.
         get { return new DynamicObjectViewCollection<StockOption>((this.DataEntity["StockOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public DynamicObjectViewCollection<SupplyOption> SupplyOptionList
     {
         // SupplyOption rows carry Priority, so code that ranks supply options reads that property
         // from each row returned here.
         get { return new DynamicObjectViewCollection<SupplyOption>((this.DataEntity["SupplyOption"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
     }

     public long UseOrgId_Id
     {
         // The using organisation is held only as an id on this view.
         get { return this.DataEntity["UseOrgId_Id"] == null || this.DataEntity["UseOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UseOrgId_Id"]); }
         set { this.DataEntity["UseOrgId_Id"] = value; }
     }

     /// <summary>
     /// Derives from DynamicObjectView with just the object constructor, so unlike the
     /// DynamicObjectView4Model rows it cannot be built around a form model.
     /// </summary>
     public class ReleaseOption : DynamicObjectView
     {
         public ReleaseOption(DynamicObject obj) : base(obj) { }

         public static implicit operator ReleaseOption(DynamicObject obj)
         {
             return obj == null ? null : new ReleaseOption(obj);
         }

         public static implicit operator DynamicObject(ReleaseOption view)
         {
             return view == null ? null : view.DataEntity;
         }

         public bool AutoAuditRO
         {
             get { return this.DataEntity["AutoAuditRO"] == null || this.DataEntity["AutoAuditRO"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoAuditRO"]); }
             set { this.DataEntity["AutoAuditRO"] = value; }
         }

         public bool AutoRelease
         {
             get { return this.DataEntity["AutoRelease"] == null || this.DataEntity["AutoRelease"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AutoRelease"]); }
             set { this.DataEntity["AutoRelease"] = value; }
         }

         public NameNumberMasterIdView DefPurchaseDeptId
         {
             // Returns a new NameNumberMasterIdView when the key holds a DynamicObject, otherwise
             // null. The reference and DefPurchaseDeptId_Id are separate keys, and the setter
             // updates only the reference.
             get { DynamicObject o = this.DataEntity["DefPurchaseDeptId"] as DynamicObject; return o == null ? null : new NameNumberMasterIdView(o); }
             set { this.DataEntity["DefPurchaseDeptId"] = value == null ? null : value.DataEntity; }
         }

         public long DefPurchaseDeptId_Id
         {
             get { return this.DataEntity["DefPurchaseDeptId_Id"] == null || this.DataEntity["DefPurchaseDeptId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DefPurchaseDeptId_Id"]); }
             set { this.DataEntity["DefPurchaseDeptId_Id"] = value; }
         }

         public long DefPurchaseMan_Id
         {
             // The purchaser is held only as an id. This class has no reference property for it.
             get { return this.DataEntity["DefPurchaseMan_Id"] == null || this.DataEntity["DefPurchaseMan_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DefPurchaseMan_Id"]); }
             set { this.DataEntity["DefPurchaseMan_Id"] = value; }
         }

         public NameNumberMasterIdView DefWorkShopId
         {
             // The workshop is exposed only as a reference, with no companion _Id property here. A
             // caller needing the id must take it from the returned view.
             get { DynamicObject o = this.DataEntity["DefWorkShopId"] as DynamicObject; return o == null ? null : new NameNumberMasterIdView(o); }
             set { this.DataEntity["DefWorkShopId"] = value == null ? null : value.DataEntity; }
         }

         public bool IsPurchaseManByPlan
         {
             get { return this.DataEntity["IsPurchaseManByPlan"] == null || this.DataEntity["IsPurchaseManByPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsPurchaseManByPlan"]); }
             set { this.DataEntity["IsPurchaseManByPlan"] = value; }
         }

         public string MOBillTypeId_Id
         {
             // The bill type ids in this row are all text. Each is stored under its own key and
             // nothing checks them against one another.
             get { return Convert.ToString(this.DataEntity["MOBillTypeId_Id"]); }
             set { this.DataEntity["MOBillTypeId_Id"] = value; }
         }

         public string POBillTypeId_Id
         {
             get { return Convert.ToString(this.DataEntity["POBillTypeId_Id"]); }
             set { this.DataEntity["POBillTypeId_Id"] = value; }
         }

         public string POReleaseStatus
         {
             get { return Convert.ToString(this.DataEntity["POReleaseStatus"]); }
             set { this.DataEntity["POReleaseStatus"] = value; }
         }

         public int PrMaxEntryNo
         {
             // PrMaxEntryNo, ProMaxEntryNo and SubMaxEntryNo are ints. A stored value past the int
             // range throws OverflowException when read.
             get { return this.DataEntity["PrMaxEntryNo"] == null || this.DataEntity["PrMaxEntryNo"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["PrMaxEntryNo"]); }
             set { this.DataEntity["PrMaxEntryNo"] = value; }
         }

         public int ProMaxEntryNo
         {
             get { return this.DataEntity["ProMaxEntryNo"] == null || this.DataEntity["ProMaxEntryNo"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["ProMaxEntryNo"]); }
             set { this.DataEntity["ProMaxEntryNo"] = value; }
         }

         public string SubBillTypeId_Id
         {
             get { return Convert.ToString(this.DataEntity["SubBillTypeId_Id"]); }
             set { this.DataEntity["SubBillTypeId_Id"] = value; }
         }

         public int SubMaxEntryNo
         {
             get { return this.DataEntity["SubMaxEntryNo"] == null || this.DataEntity["SubMaxEntryNo"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["SubMaxEntryNo"]); }
             set { this.DataEntity["SubMaxEntryNo"] = value; }
         }

         public string TrunstBillTypeId_Id
         {
             // The key name is used exactly as written here. The getter reads
             // "TrunstBillTypeId_Id" and nothing else.
             get { return Convert.ToString(this.DataEntity["TrunstBillTypeId_Id"]); }
             set { this.DataEntity["TrunstBillTypeId_Id"] = value; }
         }

         public int ValidDays
         {
             // ValidDays reads 0 when unset, so zero and absent look the same.
             get { return this.DataEntity["ValidDays"] == null || this.DataEntity["ValidDays"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["ValidDays"]); }
             set { this.DataEntity["ValidDays"] = value; }
         }

     }

     /// <summary>
     /// The merge switches of a plan scheme: three allow flags and three text merge types, each
     /// under its own key.
     /// </summary>
     public class MergeOption : DynamicObjectView
     {
         public MergeOption(DynamicObject obj) : base(obj) { }

         public static implicit operator MergeOption(DynamicObject obj)
         {
             return obj == null ? null : new MergeOption(obj);
         }

         public static implicit operator DynamicObject(MergeOption view)
         {
             return view == null ? null : view.DataEntity;
         }

         public bool AllowFOMerge
         {
             // The allow flags and the text merge types are independent. Setting AllowFOMerge
             // false leaves FOMergeType as it was.
             get { return this.DataEntity["AllowFOMerge"] == null || this.DataEntity["AllowFOMerge"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowFOMerge"]); }
             set { this.DataEntity["AllowFOMerge"] = value; }
         }

         public bool AllowMergeAllSource
         {
             get { return this.DataEntity["AllowMergeAllSource"] == null || this.DataEntity["AllowMergeAllSource"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowMergeAllSource"]); }
             set { this.DataEntity["AllowMergeAllSource"] = value; }
         }

         public bool AllowSOMerge
         {
             get { return this.DataEntity["AllowSOMerge"] == null || this.DataEntity["AllowSOMerge"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["AllowSOMerge"]); }
             set { this.DataEntity["AllowSOMerge"] = value; }
         }

         public string FOMergeType
         {
             // The merge type text is returned as stored, or as an empty string when unset.
             get { return Convert.ToString(this.DataEntity["FOMergeType"]); }
             set { this.DataEntity["FOMergeType"] = value; }
         }

         public string POQMergeType
         {
             get { return Convert.ToString(this.DataEntity["POQMergeType"]); }
             set { this.DataEntity["POQMergeType"] = value; }
         }

         public string SOMergeType
         {
             get { return Convert.ToString(this.DataEntity["SOMergeType"]); }
             set { this.DataEntity["SOMergeType"] = value; }
         }

     }

     /// <summary>
     /// A row with a single flag. It is reached through DSSubEntityList.
     /// </summary>
     public class DSSubEntity : DynamicObjectView
     {
         public DSSubEntity(DynamicObject obj) : base(obj) { }

         public static implicit operator DSSubEntity(DynamicObject obj)
         {
             return obj == null ? null : new DSSubEntity(obj);
         }

         public static implicit operator DynamicObject(DSSubEntity view)
         {
             return view == null ? null : view.DataEntity;
         }

         public bool CsdTimeFence
         {
             // Reads false when the row has no CsdTimeFence value.
             get { return this.DataEntity["CsdTimeFence"] == null || this.DataEntity["CsdTimeFence"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["CsdTimeFence"]); }
             set { this.DataEntity["CsdTimeFence"] = value; }
         }

     }
    }

    /// <summary>
    /// A forecast bill (PLN_FORECAST).
    /// </summary>
    public class PlnForecastBillView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps one forecast bill object; all properties read and write it by key.
        /// </summary>
        public PlnForecastBillView(DynamicObject obj) : base(obj) { }

        public PlnForecastBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator PlnForecastBillView(DynamicObject obj)
        {
            // A null object converts to a null view. Otherwise a new wrapper is built each time.
            return obj == null ? null : new PlnForecastBillView(obj);
        }

        public static implicit operator DynamicObject(PlnForecastBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public string BillNo
        {
            // BillNo is text. Unset reads as an empty string.
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public DynamicObjectViewCollection<PLN_FORECASTENTRY> PLN_FORECASTENTRYList
        {
            // The entry collection is read from the key "PLN_FORECASTENTRY". When that key is
            // absent, the fallback list is not stored, so adding entries through it leaves the
            // bill without them.
            get { return new DynamicObjectViewCollection<PLN_FORECASTENTRY>((this.DataEntity["PLN_FORECASTENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public long Id
        {
            // The bill's own Id. Each entry row also has an Id, read from its own row object.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long ForeOrgId_Id
        {
            // The forecasting organisation is held as an id only.
            get { return this.DataEntity["ForeOrgId_Id"] == null || this.DataEntity["ForeOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ForeOrgId_Id"]); }
            set { this.DataEntity["ForeOrgId_Id"] = value; }
        }

        public long BillTypeID_Id
        {
            // Unlike the text bill type ids in PlanSchemaDataView's rows, this one is read with
            // Convert.ToInt64. Stored non-numeric text throws FormatException.
            get { return this.DataEntity["BillTypeID_Id"] == null || this.DataEntity["BillTypeID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BillTypeID_Id"]); }
            set { this.DataEntity["BillTypeID_Id"] = value; }
        }

        /// <summary>
        /// One forecast line: material, BOM, dates, quantities and units, each under its own key of
        /// the row.
        /// </summary>
        public class PLN_FORECASTENTRY : DynamicObjectView4Model
        {
            public PLN_FORECASTENTRY(DynamicObject obj) : base(obj) { }

            public PLN_FORECASTENTRY(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PLN_FORECASTENTRY(DynamicObject obj)
            {
                return obj == null ? null : new PLN_FORECASTENTRY(obj);
            }

            public static implicit operator DynamicObject(PLN_FORECASTENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public int Seq
            {
                // Seq is read as an int and is not checked for uniqueness or order among the rows.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public long MaterialID_Id
            {
                // The material is held as an id only; this row exposes no material reference
                // object.
                get { return this.DataEntity["MaterialID_Id"] == null || this.DataEntity["MaterialID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialID_Id"]); }
                set { this.DataEntity["MaterialID_Id"] = value; }
            }

            public long BomID_Id
            {
                get { return this.DataEntity["BomID_Id"] == null || this.DataEntity["BomID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomID_Id"]); }
                set { this.DataEntity["BomID_Id"] = value; }
            }

            public DateTime StartDate
            {
                // The getter is not nullable: null or DBNull becomes DateTime.MinValue. Stored
                // text is parsed with Convert.ToDateTime using the current culture and throws
                // FormatException if it cannot be parsed.
                get { return this.DataEntity["StartDate"] == null || this.DataEntity["StartDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["StartDate"]); }
                set { this.DataEntity["StartDate"] = value; }
            }

            public decimal Qty
            {
                // Qty and BaseQty are separate keys with no unit conversion between them here.
                // Setting Qty leaves BaseQty unchanged.
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public long UnitID_Id
            {
                // UnitID_Id and BaseUnitID_Id are separate ids, each read as 0 when unset.
                get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                set { this.DataEntity["UnitID_Id"] = value; }
            }

            public int Priority
            {
                // This Priority is an int, while the requirement order and the supply option read
                // theirs as long.
                get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Priority"]); }
                set { this.DataEntity["Priority"] = value; }
            }

            public string ReserveType
            {
                // ReserveType is text, returned empty when unset.
                get { return Convert.ToString(this.DataEntity["ReserveType"]); }
                set { this.DataEntity["ReserveType"] = value; }
            }

            public long AuxPropId_Id
            {
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

            public long CustID_Id
            {
                get { return this.DataEntity["CustID_Id"] == null || this.DataEntity["CustID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CustID_Id"]); }
                set { this.DataEntity["CustID_Id"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public decimal BaseQty
            {
                // BaseQty reads 0 when unset, the same as a stored zero.
                get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
                set { this.DataEntity["BaseQty"] = value; }
            }

            public string MtoNo
            {
                // The MTO number is text and may come back empty.
                get { return Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }
        }
    }

    /// <summary>
    /// A plan area (PLN_PLANAREA).
    /// </summary>
    public class PlanAreaDataView : DynamicObjectView4Model
    {
        /// <summary>
        /// PlanAreaDataView exposes no properties of its own beyond the conversions. Its nested row
        /// types are reached by converting row DynamicObjects with their implicit operators.
        /// </summary>
        public PlanAreaDataView(DynamicObject obj) : base(obj) { }

        public PlanAreaDataView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator PlanAreaDataView(DynamicObject obj)
        {
            // Returns null for null input; otherwise it builds a new wrapper.
            return obj == null ? null : new PlanAreaDataView(obj);
        }

        public static implicit operator DynamicObject(PlanAreaDataView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// A workshop row of the plan area. No list property on the outer view returns these rows.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long WorkshopId_Id
            {
                // Reads the workshop id, 0 when the row has none.
                get { return this.DataEntity["WorkshopId_Id"] == null || this.DataEntity["WorkshopId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkshopId_Id"]); }
                set { this.DataEntity["WorkshopId_Id"] = value; }
            }
        }

        /// <summary>
        /// A row holding one related plan area id.
        /// </summary>
        public class EntityPlanAreaR : DynamicObjectView4Model
        {
            public EntityPlanAreaR(DynamicObject obj) : base(obj) { }

            public EntityPlanAreaR(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator EntityPlanAreaR(DynamicObject obj)
            {
                return obj == null ? null : new EntityPlanAreaR(obj);
            }

            public static implicit operator DynamicObject(EntityPlanAreaR view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long PlanAreaIdR_Id
            {
                // The related plan area is held as an id only, read as 0 when unset.
                get { return this.DataEntity["PlanAreaIdR_Id"] == null || this.DataEntity["PlanAreaIdR_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanAreaIdR_Id"]); }
                set { this.DataEntity["PlanAreaIdR_Id"] = value; }
            }
        }
    }

    /// <summary>
    /// A supply management bill.
    /// </summary>
    public class SupplyManagerView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a supply management bill with its header state fields and its entry rows.
        /// </summary>
        public SupplyManagerView(DynamicObject obj) : base(obj) { }

        public SupplyManagerView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator SupplyManagerView(DynamicObject obj)
        {
            return obj == null ? null : new SupplyManagerView(obj);
        }

        public static implicit operator DynamicObject(SupplyManagerView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long DemandOrgId_Id
        {
            // The demand organisation sits on the header, while the supply organisations are held
            // per row in SUPPLYMANAGEENTRY.
            get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
            set { this.DataEntity["DemandOrgId_Id"] = value; }
        }

        public DynamicObjectViewCollection<SUPPLYMANAGEENTRY> SUPPLYMANAGEENTRYList
        {
            // Each get builds a new wrapper over "SUPPLYMANAGEENTRY", or over an unstored empty
            // collection when the key is absent.
            get { return new DynamicObjectViewCollection<SUPPLYMANAGEENTRY>((this.DataEntity["SUPPLYMANAGEENTRY"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string ForbidStatus
        {
            // ForbidStatus and DocumentStatus are raw text. This view neither validates them nor
            // links them.
            get { return Convert.ToString(this.DataEntity["ForbidStatus"]); }
            set { this.DataEntity["ForbidStatus"] = value; }
        }

        public string DocumentStatus
        {
            get { return Convert.ToString(this.DataEntity["DocumentStatus"]); }
            set { this.DataEntity["DocumentStatus"] = value; }
        }

        public long Id
        {
            // Reads 0 for a null or DBNull Id.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        /// <summary>
        /// One supply management row, exposing only its supply organisation id.
        /// </summary>
        public class SUPPLYMANAGEENTRY : DynamicObjectView4Model
        {
            public SUPPLYMANAGEENTRY(DynamicObject obj) : base(obj) { }

            public SUPPLYMANAGEENTRY(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator SUPPLYMANAGEENTRY(DynamicObject obj)
            {
                return obj == null ? null : new SUPPLYMANAGEENTRY(obj);
            }

            public static implicit operator DynamicObject(SUPPLYMANAGEENTRY view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long SupplyOrgId_Id
            {
                // Each row has its own supply organisation id, independent of the header's
                // DemandOrgId_Id.
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }
        }

     public DateTime DisableDate
     {
         // Not nullable: an unset date reads as DateTime.MinValue. Nothing here checks DisableDate
         // against EffectiveDate, so the disable date may precede the effective date.
         get { return this.DataEntity["DisableDate"] == null || this.DataEntity["DisableDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["DisableDate"]); }
         set { this.DataEntity["DisableDate"] = value; }
     }

     public DateTime EffectiveDate
     {
         // EffectiveDate falls back to DateTime.MinValue when unset, the same rule as DisableDate.
         get { return this.DataEntity["EffectiveDate"] == null || this.DataEntity["EffectiveDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["EffectiveDate"]); }
         set { this.DataEntity["EffectiveDate"] = value; }
     }
    }

    /// <summary>
    /// The supply bill list form.
    /// </summary>
    public class SupplyBillListView : DynamicObjectView4Model
    {
        /// <summary>
        /// The list form has no collection property; BillsEntity rows are converted one at a time
        /// by callers.
        /// </summary>
        public SupplyBillListView(DynamicObject obj) : base(obj) { }

        public SupplyBillListView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator SupplyBillListView(DynamicObject obj)
        {
            return obj == null ? null : new SupplyBillListView(obj);
        }

        public static implicit operator DynamicObject(SupplyBillListView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// One supply line of the list: quantities, dimension ids, source bill identifiers, date
        /// and priority.
        /// </summary>
        public class BillsEntity : DynamicObjectView4Model
        {
            public BillsEntity(DynamicObject obj) : base(obj) { }

            public BillsEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator BillsEntity(DynamicObject obj)
            {
                return obj == null ? null : new BillsEntity(obj);
            }

            public static implicit operator DynamicObject(BillsEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseSupplyQty
            {
                // BaseSupplyQty and BaseSupplyQtyW are separate keys. Nothing here computes one
                // from the other, or from BaseQty.
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal BaseSupplyQtyW
            {
                get { return this.DataEntity["BaseSupplyQtyW"] == null || this.DataEntity["BaseSupplyQtyW"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQtyW"]); }
                set { this.DataEntity["BaseSupplyQtyW"] = value; }
            }

            public decimal BaseQty
            {
                get { return this.DataEntity["BaseQty"] == null || this.DataEntity["BaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseQty"]); }
                set { this.DataEntity["BaseQty"] = value; }
            }

            public decimal SupplyQty
            {
                // SupplyQty, SupplyQtyW and Qty are held independently, as are their base-unit
                // counterparts.
                get { return this.DataEntity["SupplyQty"] == null || this.DataEntity["SupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyQty"]); }
                set { this.DataEntity["SupplyQty"] = value; }
            }

            public decimal SupplyQtyW
            {
                get { return this.DataEntity["SupplyQtyW"] == null || this.DataEntity["SupplyQtyW"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SupplyQtyW"]); }
                set { this.DataEntity["SupplyQtyW"] = value; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public long AuxPropertyId_Id
            {
                // The auxiliary property is an id only, 0 when unset.
                get { return this.DataEntity["AuxPropertyId_Id"] == null || this.DataEntity["AuxPropertyId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropertyId_Id"]); }
                set { this.DataEntity["AuxPropertyId_Id"] = value; }
            }

            public long BaseUnitId_Id
            {
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long LotNo_Id
            {
                // The lot is held as an id here, read as 0 when the row has no lot.
                get { return this.DataEntity["LotNo_Id"] == null || this.DataEntity["LotNo_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["LotNo_Id"]); }
                set { this.DataEntity["LotNo_Id"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public string MtoNo
            {
                get { return Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }

            public string SupplyType_Id
            {
                // The supply type id is text, unlike the numeric organisation and material ids in
                // this row.
                get { return Convert.ToString(this.DataEntity["SupplyType_Id"]); }
                set { this.DataEntity["SupplyType_Id"] = value; }
            }

            public string SupplyBillInterId
            {
                // The source bill's inter id and entry id are kept as text, so comparing them with
                // numeric ids elsewhere requires a conversion.
                get { return Convert.ToString(this.DataEntity["SupplyBillInterId"]); }
                set { this.DataEntity["SupplyBillInterId"] = value; }
            }

            public string SupplyBillEntryId
            {
                get { return Convert.ToString(this.DataEntity["SupplyBillEntryId"]); }
                set { this.DataEntity["SupplyBillEntryId"] = value; }
            }

            public string SupplyBillEntrySeq
            {
                // The sequence is text here, so sorting by it is textual: "10" sorts before "9".
                // Convert it to a number before ordering rows.
                get { return Convert.ToString(this.DataEntity["SupplyBillEntrySeq"]); }
                set { this.DataEntity["SupplyBillEntrySeq"] = value; }
            }

            public string SupplyBillNo
            {
                // The bill number is returned as stored, or empty when unset.
                get { return Convert.ToString(this.DataEntity["SupplyBillNo"]); }
                set { this.DataEntity["SupplyBillNo"] = value; }
            }

            public string SupplyEntityKey
            {
                // SupplyEntityKey is plain text and is not checked here.
                get { return Convert.ToString(this.DataEntity["SupplyEntityKey"]); }
                set { this.DataEntity["SupplyEntityKey"] = value; }
            }

            public long StockId_Id
            {
                get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                set { this.DataEntity["StockId_Id"] = value; }
            }

            public long StockPlaceId_Id
            {
                // StockId_Id and StockPlaceId_Id are separate ids. A place can be set while the
                // stock reads 0.
                get { return this.DataEntity["StockPlaceId_Id"] == null || this.DataEntity["StockPlaceId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockPlaceId_Id"]); }
                set { this.DataEntity["StockPlaceId_Id"] = value; }
            }

            public DateTime? SupplyDate
            {
                // Nullable: null or DBNull gives null, so an unset date stays distinct from any
                // real date. Assigning null stores null, because a boxed empty DateTime? is a null
                // reference.
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public long SupplyPriority
            {
                // SupplyPriority is read as a long. Any ordering it drives is applied by whoever
                // reads it.
                get { return this.DataEntity["SupplyPriority"] == null || this.DataEntity["SupplyPriority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyPriority"]); }
                set { this.DataEntity["SupplyPriority"] = value; }
            }
        }
    }

    /// <summary>
    /// The write-off wizard form.
    /// </summary>
    public class WriteOffWizardView : DynamicObjectView4Model
    {
        // Members 078 reads (types from their names)
        public DynamicObjectViewCollection<EntityResult> EntityResultList
        {
            // Result rows come from the "EntityResult" collection. When that key is absent, an
            // empty list is returned and is not stored on the wizard object.
            get { return new DynamicObjectViewCollection<EntityResult>((this.DataEntity["EntityResult"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public WriteOffWizardView(DynamicObject obj) : base(obj) { }

        public WriteOffWizardView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator WriteOffWizardView(DynamicObject obj)
        {
            // A null object converts to a null view; each other conversion builds a new wrapper.
            return obj == null ? null : new WriteOffWizardView(obj);
        }

        public static implicit operator DynamicObject(WriteOffWizardView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public class EntityResult : DynamicObjectView4Model
        {
            /// <summary>
            /// One result row of the write-off wizard. It has sales and forecast references,
            /// material and unit ids, and four quantities.
            /// </summary>
            public EntityResult(DynamicObject obj) : base(obj) { }

            public EntityResult(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator EntityResult(DynamicObject obj)
            {
                return obj == null ? null : new EntityResult(obj);
            }

            public static implicit operator DynamicObject(EntityResult view)
            {
                return view == null ? null : view.DataEntity;
            }

            // The result row 078 WriteOffService.cs fills from a write-off result (same types).
            public string SoNoR
            {
                get { return System.Convert.ToString(this.DataEntity["SoNoR"]); }
                set { this.DataEntity["SoNoR"] = value; }
            }

            public long SoEntrySeqR
            {
                // The sales entry sequence is a long here, whereas the supply list keeps its entry
                // sequence as text.
                get { return this.DataEntity["SoEntrySeqR"] == null || this.DataEntity["SoEntrySeqR"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["SoEntrySeqR"]); }
                set { this.DataEntity["SoEntrySeqR"] = value; }
            }

            public long CustIdR_Id
            {
                // The customer is held only as an id, 0 when unset.
                get { return this.DataEntity["CustIdR_Id"] == null || this.DataEntity["CustIdR_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["CustIdR_Id"]); }
                set { this.DataEntity["CustIdR_Id"] = value; }
            }

            public string FoNoR
            {
                // FoNoR and FoEntrySeqR identify the forecast side of the row, read from their own
                // keys beside the sales-side SoNoR and SoEntrySeqR.
                get { return System.Convert.ToString(this.DataEntity["FoNoR"]); }
                set { this.DataEntity["FoNoR"] = value; }
            }

            public long FoEntrySeqR
            {
                get { return this.DataEntity["FoEntrySeqR"] == null || this.DataEntity["FoEntrySeqR"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["FoEntrySeqR"]); }
                set { this.DataEntity["FoEntrySeqR"] = value; }
            }

            public long MaterialIdR_Id
            {
                get { return this.DataEntity["MaterialIdR_Id"] == null || this.DataEntity["MaterialIdR_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialIdR_Id"]); }
                set { this.DataEntity["MaterialIdR_Id"] = value; }
            }

            public string SoDocumentStatusR
            {
                // The sales document status is stored as text, read empty when unset.
                get { return System.Convert.ToString(this.DataEntity["SoDocumentStatusR"]); }
                set { this.DataEntity["SoDocumentStatusR"] = value; }
            }

            public long BaseUnitIdR_Id
            {
                get { return this.DataEntity["BaseUnitIdR_Id"] == null || this.DataEntity["BaseUnitIdR_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitIdR_Id"]); }
                set { this.DataEntity["BaseUnitIdR_Id"] = value; }
            }

            public decimal WriteOffQtyR
            {
                // WriteOffQtyR and the two UnWriteOff quantities are separate keys. Setting
                // WriteOffQtyR does not recompute either remaining quantity.
                get { return this.DataEntity["WriteOffQtyR"] == null || this.DataEntity["WriteOffQtyR"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["WriteOffQtyR"]); }
                set { this.DataEntity["WriteOffQtyR"] = value; }
            }

            public decimal UnWriteOffSoQtyR
            {
                get { return this.DataEntity["UnWriteOffSoQtyR"] == null || this.DataEntity["UnWriteOffSoQtyR"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["UnWriteOffSoQtyR"]); }
                set { this.DataEntity["UnWriteOffSoQtyR"] = value; }
            }

            public decimal UnWriteOffFoQtyR
            {
                // Reads 0 when unset, the same as a fully written-off forecast quantity of zero.
                get { return this.DataEntity["UnWriteOffFoQtyR"] == null || this.DataEntity["UnWriteOffFoQtyR"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["UnWriteOffFoQtyR"]); }
                set { this.DataEntity["UnWriteOffFoQtyR"] = value; }
            }

            public decimal ExcuteQtyR
            {
                // The executed quantity is its own key and is not derived from the other
                // quantities here.
                get { return this.DataEntity["ExcuteQtyR"] == null || this.DataEntity["ExcuteQtyR"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["ExcuteQtyR"]); }
                set { this.DataEntity["ExcuteQtyR"] = value; }
            }

            public DateTime? DemandDateR
            {
                // Nullable, so a row without a demand date reads null rather than
                // DateTime.MinValue.
                get { return this.DataEntity["DemandDateR"] == null || this.DataEntity["DemandDateR"] is System.DBNull ? (DateTime?)null : System.Convert.ToDateTime(this.DataEntity["DemandDateR"]); }
                set { this.DataEntity["DemandDateR"] = value; }
            }

            public decimal DeliCommitQtyR
            {
                // DeliCommitQtyR reads 0 when unset.
                get { return this.DataEntity["DeliCommitQtyR"] == null || this.DataEntity["DeliCommitQtyR"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["DeliCommitQtyR"]); }
                set { this.DataEntity["DeliCommitQtyR"] = value; }
            }
        }
    }

    /// <summary>
    /// The multi-organisation write-off wizard form.
    /// </summary>
    public class MultiWriteOffWizardView : DynamicObjectView4Model
    {
        /// <summary>
        /// Exposes no row list. Its result rows are converted individually through the nested
        /// EntityResult type.
        /// </summary>
        public MultiWriteOffWizardView(DynamicObject obj) : base(obj) { }

        public MultiWriteOffWizardView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator MultiWriteOffWizardView(DynamicObject obj)
        {
            // Returns null for null input; otherwise it builds a new wrapper around obj.
            return obj == null ? null : new MultiWriteOffWizardView(obj);
        }

        public static implicit operator DynamicObject(MultiWriteOffWizardView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// A distinct type from WriteOffWizardView.EntityResult despite the same name, so rows of
        /// one wizard cannot be assigned to the other's type. It adds no properties, only the two
        /// conversions.
        /// </summary>
        public class EntityResult : DynamicObjectView4Model
        {
            public EntityResult(DynamicObject obj) : base(obj) { }

            public EntityResult(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator EntityResult(DynamicObject obj)
            {
                return obj == null ? null : new EntityResult(obj);
            }

            public static implicit operator DynamicObject(EntityResult view)
            {
                return view == null ? null : view.DataEntity;
            }
        }
    }

    /// <summary>
    /// A requirement order (PLN_REQUIREMENTORDER).
    /// </summary>
    public class RequirementOrderBillView : DynamicObjectView4Model
    {
        // Members 078 reads (types from their names)
        public PlanOrderBillView.BOM BomId
        {
            // The raw entry is taken as DynamicObject and then turned into PlanOrderBillView.BOM
            // through a conversion that type provides; what a null entry gives depends on that
            // conversion. The setter stores the view's DataEntity and does not touch BomId_Id.
            get { return this.DataEntity["BomId"] as DynamicObject; }
            set { this.DataEntity["BomId"] = value == null ? null : value.DataEntity; }
        }

        public string Description
        {
            // Description is text, empty when unset.
            get { return System.Convert.ToString(this.DataEntity["Description"]); }
            set { this.DataEntity["Description"] = value; }
        }

        public long InStockOrgId_Id
        {
            // The in-stock organisation is held as an id only.
            get { return this.DataEntity["InStockOrgId_Id"] == null || this.DataEntity["InStockOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["InStockOrgId_Id"]); }
            set { this.DataEntity["InStockOrgId_Id"] = value; }
        }

        /// <summary>
        /// Wraps one requirement order object. Both constructors mirror the other views.
        /// </summary>
        public RequirementOrderBillView(DynamicObject obj) : base(obj) { }

        public RequirementOrderBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator RequirementOrderBillView(DynamicObject obj)
        {
            // A null object converts to a null view; otherwise a new wrapper is built.
            return obj == null ? null : new RequirementOrderBillView(obj);
        }

        public static implicit operator DynamicObject(RequirementOrderBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long MaterialId_Id
        {
            // MaterialId_Id and the MaterialId reference below are separate keys and can disagree
            // after either is set.
            get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
            set { this.DataEntity["MaterialId_Id"] = value; }
        }

        public PlanOrderBillView.MATERIAL MaterialId
        {
            // As with BomId, the object found under "MaterialId" reaches
            // PlanOrderBillView.MATERIAL through that type's conversion. Setting it does not
            // update MaterialId_Id.
            get { return this.DataEntity["MaterialId"] as DynamicObject; }
            set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
        }

        public long UnitID_Id
        {
            // UnitID_Id and BaseUnitId_Id are independent ids.
            get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
            set { this.DataEntity["UnitID_Id"] = value; }
        }

        public long BaseUnitId_Id
        {
            get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
            set { this.DataEntity["BaseUnitId_Id"] = value; }
        }

        public decimal FirmQty
        {
            // FirmQty and BaseFirmQty are separate keys. No unit conversion between them takes
            // place here.
            get { return this.DataEntity["FirmQty"] == null || this.DataEntity["FirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["FirmQty"]); }
            set { this.DataEntity["FirmQty"] = value; }
        }

        public decimal ReMainBaseQty
        {
            // ReMainBaseQty and ReMainQty are stored apart; neither is recomputed when the firm or
            // demand quantities change.
            get { return this.DataEntity["ReMainBaseQty"] == null || this.DataEntity["ReMainBaseQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ReMainBaseQty"]); }
            set { this.DataEntity["ReMainBaseQty"] = value; }
        }

        public string BillNo
        {
            // The bill number is returned as text, empty when unset.
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public long SupplyMaterialId_Id
        {
            // SupplyMaterialId_Id is a separate id from MaterialId_Id, so the two may name
            // different materials.
            get { return this.DataEntity["SupplyMaterialId_Id"] == null || this.DataEntity["SupplyMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyMaterialId_Id"]); }
            set { this.DataEntity["SupplyMaterialId_Id"] = value; }
        }

        public DateTime? FirmFinishDate
        {
            // Nullable: an unset firm finish date reads null. This differs from CreateDate and
            // ModifyDate, which fall back to DateTime.MinValue.
            get { return this.DataEntity["FirmFinishDate"] == null || this.DataEntity["FirmFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["FirmFinishDate"]); }
            set { this.DataEntity["FirmFinishDate"] = value; }
        }

        public long BomId_Id
        {
            get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
            set { this.DataEntity["BomId_Id"] = value; }
        }

        public long SupplyOrgId_Id
        {
            // The supply organisation id stands apart from DemandOrgId_Id and from
            // InStockOrgId_Id.
            get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
            set { this.DataEntity["SupplyOrgId_Id"] = value; }
        }

        public long Priority
        {
            // Read as a long. Copying into the forecast entry's int Priority can overflow above
            // 2147483647.
            get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Priority"]); }
            set { this.DataEntity["Priority"] = value; }
        }

        public long AuxPropId_Id
        {
            get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
            set { this.DataEntity["AuxPropId_Id"] = value; }
        }

     public decimal BaseDemandQty
     {
         // BaseDemandQty and DemandQty are separate keys, each 0 when unset.
         get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
         set { this.DataEntity["BaseDemandQty"] = value; }
     }

     public decimal BaseFirmQty
     {
         get { return this.DataEntity["BaseFirmQty"] == null || this.DataEntity["BaseFirmQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseFirmQty"]); }
         set { this.DataEntity["BaseFirmQty"] = value; }
     }

     public string ComputeId
     {
         // ComputeId and ComputerNo are two different text keys.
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
         // Not nullable: an unset creation date reads as DateTime.MinValue.
         get { return this.DataEntity["CreateDate"] == null || this.DataEntity["CreateDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["CreateDate"]); }
         set { this.DataEntity["CreateDate"] = value; }
     }

     public string CreateType
     {
         // The creation type is raw text.
         get { return Convert.ToString(this.DataEntity["CreateType"]); }
         set { this.DataEntity["CreateType"] = value; }
     }

     public long CreatorId_Id
     {
         get { return this.DataEntity["CreatorId_Id"] == null || this.DataEntity["CreatorId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["CreatorId_Id"]); }
         set { this.DataEntity["CreatorId_Id"] = value; }
     }

     public DateTime? DemandDate
     {
         // Nullable, so an unset demand date reads null.
         get { return this.DataEntity["DemandDate"] == null || this.DataEntity["DemandDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["DemandDate"]); }
         set { this.DataEntity["DemandDate"] = value; }
     }

     public long DemandOrgId_Id
     {
         get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
         set { this.DataEntity["DemandOrgId_Id"] = value; }
     }

     public decimal DemandQty
     {
         get { return this.DataEntity["DemandQty"] == null || this.DataEntity["DemandQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["DemandQty"]); }
         set { this.DataEntity["DemandQty"] = value; }
     }

     public string DocumentStatus
     {
         get { return Convert.ToString(this.DataEntity["DocumentStatus"]); }
         set { this.DataEntity["DocumentStatus"] = value; }
     }

     public string FBillTypeID_Id
     {
         // The bill type id is text here, while the forecast bill reads its bill type id as a
         // long.
         get { return Convert.ToString(this.DataEntity["FBillTypeID_Id"]); }
         set { this.DataEntity["FBillTypeID_Id"] = value; }
     }

     public string IsClosed
     {
         // IsClosed is text, not a bool, so test it by comparing strings. Writing
         // Convert.ToString(true) would store "True".
         get { return Convert.ToString(this.DataEntity["IsClosed"]); }
         set { this.DataEntity["IsClosed"] = value; }
     }

     public long ModifierId_Id
     {
         get { return this.DataEntity["ModifierId_Id"] == null || this.DataEntity["ModifierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ModifierId_Id"]); }
         set { this.DataEntity["ModifierId_Id"] = value; }
     }

     public DateTime ModifyDate
     {
         // Not nullable: an unset modify date reads as DateTime.MinValue, like CreateDate.
         get { return this.DataEntity["ModifyDate"] == null || this.DataEntity["ModifyDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
         set { this.DataEntity["ModifyDate"] = value; }
     }

     public string MtoNo
     {
         // The MTO number is text, empty when unset.
         get { return Convert.ToString(this.DataEntity["MtoNo"]); }
         set { this.DataEntity["MtoNo"] = value; }
     }

     public decimal ReMainQty
     {
         // ReMainQty reads 0 when unset, so an unset remainder cannot be told apart from one that
         // is used up.
         get { return this.DataEntity["ReMainQty"] == null || this.DataEntity["ReMainQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ReMainQty"]); }
         set { this.DataEntity["ReMainQty"] = value; }
     }

     public string ReserveType
     {
         // Returned as stored text.
         get { return Convert.ToString(this.DataEntity["ReserveType"]); }
         set { this.DataEntity["ReserveType"] = value; }
     }
    }

    /// <summary>
    /// A manufacturing (planning) policy of a material.
    /// </summary>
    public class MfgPolicyView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps a policy object and exposes only its plan mode.
        /// </summary>
        public MfgPolicyView(DynamicObject obj) : base(obj) { }

        public MfgPolicyView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator MfgPolicyView(DynamicObject obj)
        {
            return obj == null ? null : new MfgPolicyView(obj);
        }

        public static implicit operator DynamicObject(MfgPolicyView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public string PlanMode
        {
            // PlanMode is text, empty when unset. It is a different key from
            // PlanSchemaDataView.PlanModel.
            get { return Convert.ToString(this.DataEntity["PlanMode"]); }
            set { this.DataEntity["PlanMode"] = value; }
        }
    }

    /// <summary>
    /// The MRP compute wizard form: the selected bills and the plan workshops.
    /// </summary>
    public class MrpWizardView : DynamicObjectView4Model
    {
        // Members 078 reads (types from their names)
        public DynamicObjectViewCollection<SelBillData> SelBillDataList
        {
            // Selected bill rows come from "SelBillData". An absent key gives an empty list that
            // is not stored.
            get { return new DynamicObjectViewCollection<SelBillData>((this.DataEntity["SelBillData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public MrpWizardView(DynamicObject obj) : base(obj) { }

        public MrpWizardView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator MrpWizardView(DynamicObject obj)
        {
            // A null object converts to a null view; otherwise a new wrapper is built each call.
            return obj == null ? null : new MrpWizardView(obj);
        }

        public static implicit operator DynamicObject(MrpWizardView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public DateTime? ExecuteDate
        {
            // Nullable: an unset execution date reads null.
            get { return this.DataEntity["ExecuteDate"] == null || this.DataEntity["ExecuteDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["ExecuteDate"]); }
            set { this.DataEntity["ExecuteDate"] = value; }
        }

        public string ExecuteIntervalUnit
        {
            // ExecuteIntervalUnit and ExecuteInterval are stored apart, and nothing here converts
            // the interval by its unit.
            get { return Convert.ToString(this.DataEntity["ExecuteIntervalUnit"]); }
            set { this.DataEntity["ExecuteIntervalUnit"] = value; }
        }

        public long ExecuteInterval
        {
            // Read as a long, with 0 for unset.
            get { return this.DataEntity["ExecuteInterval"] == null || this.DataEntity["ExecuteInterval"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ExecuteInterval"]); }
            set { this.DataEntity["ExecuteInterval"] = value; }
        }

        public DateTime? BeginTime
        {
            // BeginTime and EndTime are both nullable and independent. Nothing here checks that
            // the begin time precedes the end time.
            get { return this.DataEntity["BeginTime"] == null || this.DataEntity["BeginTime"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["BeginTime"]); }
            set { this.DataEntity["BeginTime"] = value; }
        }

        public DateTime? EndTime
        {
            get { return this.DataEntity["EndTime"] == null || this.DataEntity["EndTime"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["EndTime"]); }
            set { this.DataEntity["EndTime"] = value; }
        }

        public long FSchemaId_Id
        {
            // The schema is held only as an id, 0 when unset.
            get { return this.DataEntity["FSchemaId_Id"] == null || this.DataEntity["FSchemaId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["FSchemaId_Id"]); }
            set { this.DataEntity["FSchemaId_Id"] = value; }
        }

        public string BillNo
        {
            // BillNo is text, empty when unset.
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public DateTime? FEndDate
        {
            // Nullable, reading null when FEndDate is unset.
            get { return this.DataEntity["FEndDate"] == null || this.DataEntity["FEndDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["FEndDate"]); }
            set { this.DataEntity["FEndDate"] = value; }
        }

        public bool IsMpsPlan
        {
            // IsMpsPlan and IsMrpPlan are separate flags, and both can be true together.
            get { return this.DataEntity["IsMpsPlan"] == null || this.DataEntity["IsMpsPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMpsPlan"]); }
            set { this.DataEntity["IsMpsPlan"] = value; }
        }

        public bool IsMrpPlan
        {
            get { return this.DataEntity["IsMrpPlan"] == null || this.DataEntity["IsMrpPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMrpPlan"]); }
            set { this.DataEntity["IsMrpPlan"] = value; }
        }

        public bool IsPreciseSelBill
        {
            // This flag is stored on the wizard, separately from the one on CalcOption.
            get { return this.DataEntity["IsPreciseSelBill"] == null || this.DataEntity["IsPreciseSelBill"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsPreciseSelBill"]); }
            set { this.DataEntity["IsPreciseSelBill"] = value; }
        }

        /// <summary>
        /// One selected bill row. It carries material and BOM both as ids and as references, plus a
        /// relation to its source bill.
        /// </summary>
        public class SelBillData : DynamicObjectView4Model
        {
            public SelBillData(DynamicObject obj) : base(obj) { }

            public SelBillData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator SelBillData(DynamicObject obj)
            {
                return obj == null ? null : new SelBillData(obj);
            }

            public static implicit operator DynamicObject(SelBillData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long BomId_Id
            {
                // BomId_Id is a separate key from the BomId reference below. Each set leaves the
                // other unchanged.
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public PlanOrderBillView.BOM BomId
            {
                // The object under "BomId" reaches PlanOrderBillView.BOM through that type's own
                // conversion. Setting it writes only this key.
                get { return this.DataEntity["BomId"] as DynamicObject; }
                set { this.DataEntity["BomId"] = value == null ? null : value.DataEntity; }
            }

            public PlanOrderBillView.MATERIAL MaterialId
            {
                // The material reference converts the same way. It is independent of
                // MaterialId_Id.
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public long RelationSeqNo
            {
                // The relation sequence is a long, while the other relation identifiers in this
                // row are text.
                get { return this.DataEntity["RelationSeqNo"] == null || this.DataEntity["RelationSeqNo"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationSeqNo"]); }
                set { this.DataEntity["RelationSeqNo"] = value; }
            }

            public string RelationBillNo
            {
                // RelationBillNo, RelationEntryId and RelationInterId are kept as text, empty when
                // unset.
                get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
                set { this.DataEntity["RelationBillNo"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public string RelationFormId_Id
            {
                // The relation form id is text, independent of the other relation keys.
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

            public long MaterialId_Id
            {
                // Reads 0 when the row has no material id.
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public long DemandOrgId_Id
            {
                // The demand organisation of the selected row, 0 when unset.
                get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
                set { this.DataEntity["DemandOrgId_Id"] = value; }
            }
        }

        /// <summary>
        /// A plan workshop row. MrpWizardView exposes no list property for these rows, so callers
        /// convert each row themselves.
        /// </summary>
        public class PlanWorkShopData : DynamicObjectView4Model
        {
            public PlanWorkShopData(DynamicObject obj) : base(obj) { }

            public PlanWorkShopData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PlanWorkShopData(DynamicObject obj)
            {
                return obj == null ? null : new PlanWorkShopData(obj);
            }

            public static implicit operator DynamicObject(PlanWorkShopData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long PwsId_Id
            {
                // The workshop is held only as an id.
                get { return this.DataEntity["PwsId_Id"] == null || this.DataEntity["PwsId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PwsId_Id"]); }
                set { this.DataEntity["PwsId_Id"] = value; }
            }
        }
    }

    /// <summary>
    /// The plan workbench form with its detail rows.
    /// </summary>
    public class PlanWorkBenchView : DynamicObjectView4Model
    {
        /// <summary>
        /// Wraps the workbench object; its DetailEntity rows are converted one at a time by
        /// callers.
        /// </summary>
        public PlanWorkBenchView(DynamicObject obj) : base(obj) { }

        public PlanWorkBenchView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator PlanWorkBenchView(DynamicObject obj)
        {
            // A null object converts to a null view; otherwise a new wrapper is built.
            return obj == null ? null : new PlanWorkBenchView(obj);
        }

        public static implicit operator DynamicObject(PlanWorkBenchView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// One workbench line: an adjustment message and type, base quantities, bill and source
        /// identifiers, status texts and keys.
        /// </summary>
        public class DetailEntity : DynamicObjectView4Model
        {
            // Members 078 reads (types from their names)
            public string AdjustDetailMessage
            {
                // The adjustment message and type are plain text, both empty when unset.
                get { return System.Convert.ToString(this.DataEntity["AdjustDetailMessage"]); }
                set { this.DataEntity["AdjustDetailMessage"] = value; }
            }

            public string AdjustType
            {
                get { return System.Convert.ToString(this.DataEntity["AdjustType"]); }
                set { this.DataEntity["AdjustType"] = value; }
            }

            public long AuxpropId_Id
            {
                // The auxiliary property id is read from "AuxpropId_Id" with this exact key
                // casing.
                get { return this.DataEntity["AuxpropId_Id"] == null || this.DataEntity["AuxpropId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["AuxpropId_Id"]); }
                set { this.DataEntity["AuxpropId_Id"] = value; }
            }

            public decimal BaseDemandQty
            {
                // The base quantities are all separate keys, and none is derived from another
                // here. Setting BaseDemandQty leaves BaseNeedQty and BaseSugOrderQty unchanged.
                get { return this.DataEntity["BaseDemandQty"] == null || this.DataEntity["BaseDemandQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseDemandQty"]); }
                set { this.DataEntity["BaseDemandQty"] = value; }
            }

            public decimal BaseInitInvQty
            {
                get { return this.DataEntity["BaseInitInvQty"] == null || this.DataEntity["BaseInitInvQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseInitInvQty"]); }
                set { this.DataEntity["BaseInitInvQty"] = value; }
            }

            public decimal BaseNeedQty
            {
                get { return this.DataEntity["BaseNeedQty"] == null || this.DataEntity["BaseNeedQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseNeedQty"]); }
                set { this.DataEntity["BaseNeedQty"] = value; }
            }

            public decimal BaseSugOrderQty
            {
                // The suggested order quantity reads 0 when unset.
                get { return this.DataEntity["BaseSugOrderQty"] == null || this.DataEntity["BaseSugOrderQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseSugOrderQty"]); }
                set { this.DataEntity["BaseSugOrderQty"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public decimal BaseWillInQty
            {
                // BaseWillInQty and BaseWillInvQty are two distinct keys despite the similar
                // names.
                get { return this.DataEntity["BaseWillInQty"] == null || this.DataEntity["BaseWillInQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseWillInQty"]); }
                set { this.DataEntity["BaseWillInQty"] = value; }
            }

            public decimal BaseWillInvQty
            {
                get { return this.DataEntity["BaseWillInvQty"] == null || this.DataEntity["BaseWillInvQty"] is System.DBNull ? default(decimal) : System.Convert.ToDecimal(this.DataEntity["BaseWillInvQty"]); }
                set { this.DataEntity["BaseWillInvQty"] = value; }
            }

            public string BillEntryId
            {
                // The bill's entry and inter ids are text, while BillSeqNo is read as a long.
                get { return System.Convert.ToString(this.DataEntity["BillEntryId"]); }
                set { this.DataEntity["BillEntryId"] = value; }
            }

            public string BillInterId
            {
                get { return System.Convert.ToString(this.DataEntity["BillInterId"]); }
                set { this.DataEntity["BillInterId"] = value; }
            }

            public string BillNo
            {
                get { return System.Convert.ToString(this.DataEntity["BillNo"]); }
                set { this.DataEntity["BillNo"] = value; }
            }

            public long BillSeqNo
            {
                // Reads 0 when unset, the same as an explicit zero sequence.
                get { return this.DataEntity["BillSeqNo"] == null || this.DataEntity["BillSeqNo"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BillSeqNo"]); }
                set { this.DataEntity["BillSeqNo"] = value; }
            }

            public long BizOrgId_Id
            {
                // The business organisation is held as an id only.
                get { return this.DataEntity["BizOrgId_Id"] == null || this.DataEntity["BizOrgId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BizOrgId_Id"]); }
                set { this.DataEntity["BizOrgId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public string CurrentBillStatus
            {
                // CurrentBillStatus and PlanOrderStatus are separate text keys, not linked to each
                // other.
                get { return System.Convert.ToString(this.DataEntity["CurrentBillStatus"]); }
                set { this.DataEntity["CurrentBillStatus"] = value; }
            }

            public string DimensionKey
            {
                // DimensionKey and EntryKey are text keys held as stored. Nothing here builds them
                // from the row's other fields.
                get { return System.Convert.ToString(this.DataEntity["DimensionKey"]); }
                set { this.DataEntity["DimensionKey"] = value; }
            }

            public string EntryKey
            {
                get { return System.Convert.ToString(this.DataEntity["EntryKey"]); }
                set { this.DataEntity["EntryKey"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public string MtoNo
            {
                get { return System.Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }

            public string PlanOrderStatus
            {
                get { return System.Convert.ToString(this.DataEntity["PlanOrderStatus"]); }
                set { this.DataEntity["PlanOrderStatus"] = value; }
            }

            public long Proprity
            {
                // The getter reads the key "Proprity" exactly as spelled and returns a long, 0
                // when unset.
                get { return this.DataEntity["Proprity"] == null || this.DataEntity["Proprity"] is System.DBNull ? default(long) : System.Convert.ToInt64(this.DataEntity["Proprity"]); }
                set { this.DataEntity["Proprity"] = value; }
            }

            public string SRCBILLNO
            {
                // The SRC keys are all uppercase and all text. SRCFORMID_Id is text as well.
                get { return System.Convert.ToString(this.DataEntity["SRCBILLNO"]); }
                set { this.DataEntity["SRCBILLNO"] = value; }
            }

            public string SRCENTRYID
            {
                get { return System.Convert.ToString(this.DataEntity["SRCENTRYID"]); }
                set { this.DataEntity["SRCENTRYID"] = value; }
            }

            public string SRCFORMID_Id
            {
                get { return System.Convert.ToString(this.DataEntity["SRCFORMID_Id"]); }
                set { this.DataEntity["SRCFORMID_Id"] = value; }
            }

            public string SRCINTERID
            {
                get { return System.Convert.ToString(this.DataEntity["SRCINTERID"]); }
                set { this.DataEntity["SRCINTERID"] = value; }
            }

            public string SupplyOrDemand
            {
                // SupplyOrDemand is raw text and is not checked against a set of values here.
                get { return System.Convert.ToString(this.DataEntity["SupplyOrDemand"]); }
                set { this.DataEntity["SupplyOrDemand"] = value; }
            }

            /// <summary>
            /// This constructor sits after the property block; its position has no effect.
            /// </summary>
            public DetailEntity(DynamicObject obj) : base(obj) { }

            public DetailEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator DetailEntity(DynamicObject obj)
            {
                return obj == null ? null : new DetailEntity(obj);
            }

            public static implicit operator DynamicObject(DetailEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string BillFormId_Id
            {
                // The bill form id is text, independent of SRCFORMID_Id.
                get { return Convert.ToString(this.DataEntity["BillFormId_Id"]); }
                set { this.DataEntity["BillFormId_Id"] = value; }
            }

            public DateTime? BizDate
            {
                // Nullable: an unset business date reads null.
                get { return this.DataEntity["BizDate"] == null || this.DataEntity["BizDate"] is System.DBNull ? (System.DateTime?)null : System.Convert.ToDateTime(this.DataEntity["BizDate"]); }
                set { this.DataEntity["BizDate"] = value; }
            }

            public string IsReserved
            {
                // IsReserved is text, not a bool, so a check for a reserved row has to compare the
                // stored string.
                get { return Convert.ToString(this.DataEntity["IsReserved"]); }
                set { this.DataEntity["IsReserved"] = value; }
            }
        }
    }
}
