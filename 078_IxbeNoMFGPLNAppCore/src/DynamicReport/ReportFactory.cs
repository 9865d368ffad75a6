/*
 * Builds the lists of data-policy objects that the dynamic report runs, picking each policy class
 * from a bill form id. CreateDemandDataPolicy walks the keys of the query's DemandBill dictionary
 * and CreateSupplyDataPolicy walks the keys of SupplyBill, while CreateReserveSupplyDataPolicy
 * maps a single form id given by the caller. Every policy a call creates gets the same
 * DataPolicyContext instance, so they all read one set of query parameters. ResultStandar holds
 * the column alias names that the policies write into their SELECT lists, so rows from different
 * bills can be read under common names.
 */
namespace IxbeNo.MFG.PLN.App.Core.DynamicReport
{
    using Demand;
    using MFG.App;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Stateless factory: each call builds and returns a new list and keeps nothing between calls.
    /// </summary>
    public static class ReportFactory
    {
        /// <summary>
        /// Adds one or more policies for each recognized demand-bill key, in the order the
        /// dictionary yields its keys, and then appends the fixed trailing policies. Unknown keys
        /// fall to the default branch and add nothing.
        /// </summary>
        public static List<AbstractDataPolicy> CreateDemandDataPolicy(DataPolicyContext dataPolicyContext)
        {
            List<AbstractDataPolicy> _list = new List<AbstractDataPolicy>();
            // The three REM keys share a single RemPPBOMDataPolicy, so they only set this flag. If
            // DemandBill holds both REM_INDEPENREQPLAN and REM_MIXEDFLOWPLAN, the flag is set
            // twice and one policy is still added after the loop.
            bool hasIndependReqPlan = false;
            foreach (string _key in dataPolicyContext.QueryParameter.DemandBill.Keys)
            {
                // Keys are compared in upper case with invariant culture, so "prd_mo" and "PRD_MO"
                // both match the same case.
                switch (_key.ToUpperInvariant())
                {
                    case "SUB_SUBREQORDER":
                        _list.Add(new SubPPBOMDataPolicy(dataPolicyContext));
                        break;
                    case "SUB_FEEDMTRL":
                        _list.Add(new SubFMDataPolicy(dataPolicyContext));
                        break;
                    case "SUB_RETURNMTRL":
                        _list.Add(new SubRMDataPolicy(dataPolicyContext));
                        break;
                    case "PRD_MO":
                        _list.Add(new PrdPPBOMDataPolicy(dataPolicyContext));
                        break;
                    case "PRD_FEEDMTRL":
                        _list.Add(new PrdFMDataPolicy(dataPolicyContext));
                        break;
                    case "PRD_RETURNMTRL":
                        _list.Add(new PrdRMDataPolicy(dataPolicyContext));
                        break;
                    case "PLN_PLANORDER":
                        _list.Add(new PLBOMDataPolicy(dataPolicyContext));
                        break;
                    case "PLN_REQUIREMENTORDER":
                        _list.Add(new RODataPolicy(dataPolicyContext));
                        break;
                    case "STK_MISDELIVERY":
                        _list.Add(new OOSDataPolicy(dataPolicyContext));
                        break;
                    case "STK_TRANSFEROUT":
                        _list.Add(new TODataPolicy(dataPolicyContext));
                        break;
                    case "STK_TRANSFERDIRECT":
                        _list.Add(new TDDataPolicy(dataPolicyContext));
                        break;
                    case "REM_INDEPENREQPLAN":
                    case "REM_MIXEDFLOWPLAN":
                    case "REM_PRODSUBDAYPLAN":
                        hasIndependReqPlan = true;
                        break;
                    case "PLN_WRITEOFFRESULT":
                        _list.Add(new WORDataPolicy(dataPolicyContext));
                        break;
                    case "SAL_SALEORDER":
                        _list.Add(new SODataPolicy(dataPolicyContext));
                        // A sales-order key always adds SODataPolicy. It adds SOCSDataPolicy as
                        // well only when the IsConsign setting in the MFG_PLNParam profile, read
                        // with 0 as the second argument, is true; if the setting is absent, the
                        // false default applies.
                        if (AppServiceContext.CommonService.GetSystemProfile<bool>(dataPolicyContext.Context, 0, "MFG_PLNParam", "IsConsign", false))
                        {
                            _list.Add(new SOCSDataPolicy(dataPolicyContext));
                        }
                        break;
                    case "PLN_FORECAST":
                        _list.Add(new FODataPolicy(dataPolicyContext));
                        break;
                    case "STK_TRANSFERAPPLY":
                        _list.Add(new TRANSFERAPPLYDataPolicy(dataPolicyContext));
                        break;
                    case "STK_OUTSTOCKAPPLY":
                        _list.Add(new OutStockApplyDataPolicy(dataPolicyContext));
                        break;
                    case "SUB_EXCONSUME":
                        _list.Add(new SUBExConsumeDataPolicy(dataPolicyContext));
                        break;
                    default:
                        break;
                }
            }
            // This is appended after the loop, so it comes after every key-driven policy whichever
            // REM key set the flag.
            if (hasIndependReqPlan)
            {
                _list.Add(new RemPPBOMDataPolicy(dataPolicyContext));
            }
            // The flag is negated, so the default value false includes SafeStockDataPolicy; the
            // policy is left out only when NoIncludeSS is set.
            if (!dataPolicyContext.QueryParameter.NoIncludeSS)
            {
                _list.Add(new SafeStockDataPolicy(dataPolicyContext));
            }
            // Unlike safe stock, the reserve policy is added only when the caller turns
            // IncludeReserve on.
            if (dataPolicyContext.QueryParameter.IncludeReserve)
            {
                _list.Add(new ReserveBillDataPolicy(dataPolicyContext));
            }
            // MinusStockDataPolicy is added on every call and always comes last, so the demand
            // list is never empty, even when DemandBill has no keys.
            _list.Add(new MinusStockDataPolicy(dataPolicyContext));
            return _list;
        }
        
        /// <summary>
        /// Supply-side counterpart of the key walk over SupplyBill. Some keys map to several
        /// policies; for example, PLN_PLANORDER adds three. There are no fixed trailing policies,
        /// so an empty or unrecognized key set returns an empty list.
        /// </summary>
        public static List<AbstractDataPolicy> CreateSupplyDataPolicy(DataPolicyContext dataPolicyContext)
        {
            List<AbstractDataPolicy> _list = new List<AbstractDataPolicy>();
            foreach (string _key in dataPolicyContext.QueryParameter.SupplyBill.Keys)
            {
                switch (_key.ToUpperInvariant())
                {
                    // The Supply. prefix picks the supply-side classes; in the demand method the
                    // same unqualified names resolve through the Demand import.
                    case "SUB_SUBREQORDER":
                        _list.Add(new Supply.SubconDataPolicy(dataPolicyContext));
                        _list.Add(new Supply.SubPPBOMDataPolicy(dataPolicyContext));
                        break;

                    case "PRD_MO":
                        _list.Add(new Supply.MODataPolicy(dataPolicyContext));
                        _list.Add(new Supply.PrdPPBOMDataPolicy(dataPolicyContext));
                        break;
                    // Here the plan-order policies are added in the order BOM, COBY, PL; the
                    // reserve method below adds PL first.
                    case "PLN_PLANORDER":
                        _list.Add(new Supply.PLBOMDataPolicy(dataPolicyContext));
                        _list.Add(new Supply.PLCOBYDataPolicy(dataPolicyContext));
                        _list.Add(new Supply.PLDataPolicy(dataPolicyContext));
                        break;
                    case "PUR_REQUISITION":
                        _list.Add(new Supply.PRDataPolicy(dataPolicyContext));
                        break;
                    case "PLN_REQUIREMENTORDER":
                        _list.Add(new Supply.RODataPolicy(dataPolicyContext));
                        break;
                    case "PUR_PURCHASEORDER":
                        _list.Add(new Supply.PODataPolicy(dataPolicyContext));
                        break;
                    case "REM_INDEPENREQPLAN":
                        _list.Add(new Supply.REMIndepenReqPlanDataPolicy(dataPolicyContext));
                        break;
                    case "REM_MIXEDFLOWPLAN":
                        _list.Add(new Supply.REMMixedFlowPlanDataPolicy(dataPolicyContext));
                        break;
                    case "REM_PRODSUBDAYPLAN":
                        _list.Add(new Supply.REMProdSubDayPlanDataPolicy(dataPolicyContext));
                        break;
                    case "STK_MISCELLANEOUS":
                        _list.Add(new Supply.OISDataPolicy(dataPolicyContext));
                        break;
                    case "STK_TRANSFERDIRECT":
                        _list.Add(new Supply.TDDataPolicy(dataPolicyContext));
                        break;
                    case "STK_TRANSFERIN":
                        _list.Add(new Supply.TIDataPolicy(dataPolicyContext));
                        break;
                    default:
                        break;
                }
            }
            return _list;
        }
        
        /// <summary>
        /// Maps one form id rather than a dictionary of keys. The component form ids SUB_PPBOM and
        /// PRD_PPBOM are separate cases here, so SUB_SUBREQORDER yields only SubconDataPolicy, not
        /// the pair CreateSupplyDataPolicy adds. formid must not be null, because ToUpperInvariant
        /// is called on it; an unknown id returns an empty list.
        /// </summary>
        public static List<AbstractDataPolicy> CreateReserveSupplyDataPolicy(string formid, DataPolicyContext dataPolicyContext)
        {
            List<AbstractDataPolicy> _list = new List<AbstractDataPolicy>();
            switch (formid.ToUpperInvariant())
            {
                case "SUB_SUBREQORDER":
                    _list.Add(new Supply.SubconDataPolicy(dataPolicyContext));
                    break;
                case "SUB_PPBOM":
                    _list.Add(new Supply.SubPPBOMDataPolicy(dataPolicyContext));
                    break;
                case "PRD_MO":
                    _list.Add(new Supply.MODataPolicy(dataPolicyContext));
                    break;
                case "PRD_PPBOM":
                    _list.Add(new Supply.PrdPPBOMDataPolicy(dataPolicyContext));
                    break;
                case "PLN_PLANORDER":
                    _list.Add(new Supply.PLDataPolicy(dataPolicyContext));
                    _list.Add(new Supply.PLBOMDataPolicy(dataPolicyContext));
                    _list.Add(new Supply.PLCOBYDataPolicy(dataPolicyContext));
                    break;
                case "PUR_REQUISITION":
                    _list.Add(new Supply.PRDataPolicy(dataPolicyContext));
                    break;
                case "PLN_REQUIREMENTORDER":
                    _list.Add(new Supply.RODataPolicy(dataPolicyContext));
                    break;
                case "PUR_PURCHASEORDER":
                    _list.Add(new Supply.PODataPolicy(dataPolicyContext));
                    break;
                case "REM_INDEPENREQPLAN":
                    _list.Add(new Supply.REMIndepenReqPlanDataPolicy(dataPolicyContext));
                    break;
                case "REM_MIXEDFLOWPLAN":
                    _list.Add(new Supply.REMMixedFlowPlanDataPolicy(dataPolicyContext));
                    break;
                case "REM_PRODSUBDAYPLAN":
                    _list.Add(new Supply.REMProdSubDayPlanDataPolicy(dataPolicyContext));
                    break;
                case "STK_MISCELLANEOUS":
                    _list.Add(new Supply.OISDataPolicy(dataPolicyContext));
                    break;
                case "STK_TRANSFERDIRECT":
                    _list.Add(new Supply.TDDataPolicy(dataPolicyContext));
                    break;
                case "STK_TRANSFERIN":
                    _list.Add(new Supply.TIDataPolicy(dataPolicyContext));
                    break;
                default:
                    break;
            }
            return _list;
        }
    }

    /// <summary>
    /// Alias names that the policies put after AS in their SELECT lists; in this document
    /// AbstractSupplyDataPolicy uses Type, DBillNo and DSeq.
    /// </summary>
    public static class ResultStandar
    {
        public static string BillType = "FBILLTYPEID";
        
        public static string Material = "FMATERIALID";
        
        public static string MtrlMastId = "FMtrlMastId";
        
        public static string OrgId = "FORGID";
        
        public static string Date = "FDATE";
        
        public static string Type = "FTYPE";
        
        public static string FormId = "FFORMID";
        
        public static string BillNo = "FBILLNO";
        
        public static string Id = "FID";
        public static string EntryId = "FEntryId";

        public static string Seq = "FSeq";
        
        public static string BomId = "FBOMID";
        
        public static string MtoNo = "FMTONO";
        
        public static string AuxPropId = "FAUXPROPID";
        
        public static string BaseUnitId = "FBASEUNITID";
        
        public static string BusinessQty = "FBusinessQty";
        
        public static string DemandQty = "FDEMANDQTY";
        
        public static string SupplyQty = "FSUPPLYQTY";
        
        public static string ExcuteQty = "FEXCUTEQTY";
        
        public static string DocumentStatus = "FDocumentStatus";
        
        public static string DBillNo = "FDBillNo";
        
        /// <summary>
        /// The property is DSeq but the alias text is FDDSeq; code that reads results should go
        /// through this field, not a typed literal.
        /// </summary>
        public static string DSeq = "FDDSeq";
    }
}
