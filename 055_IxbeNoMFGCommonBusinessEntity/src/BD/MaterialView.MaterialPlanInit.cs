/*
 * Builds the ORM metadata for the MaterialPlan entity, which is nested in MaterialView. When the
 * runtime first touches MaterialPlan, its static constructor registers each plan field on
 * MaterialView.MaterialPlanType. Each registration's returned handle is stored in a matching
 * static Property field. Scalar fields are mapped to database columns through
 * SimplePropertyAttribute aliases. Each reference field is registered twice: once as an
 * object-valued complex property that is kept out of the database, and once as a long key property
 * that holds the stored column.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using System.Data;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
	public partial class MaterialView : NameNumberMasterIdView
	{
        public partial class MaterialPlan : IdView
        {
            /// <summary>
            /// Runs once, before the first use of any MaterialPlan static member. Because it reads
            /// MaterialView.MaterialPlanType and several other MaterialView type fields, those type
            /// objects must already exist by then, or every registration fails. Registrations are
            /// listed alphabetically by property name, ignoring case. Every simple registration
            /// passes the same null and false arguments after the CLR type.
            /// </summary>
            static MaterialPlan()
            {
                // The three bool properties (AllowPartAhead, AllowPartDelay and IsMrpComReq) are
                // the only ones that set DbType.StringFixedLength, so their flags map to a
                // fixed-length string column instead of the column type implied by bool.
                AllowPartAheadProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("AllowPartAhead", typeof(bool), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FALLOWPARTAHEAD", DbType = DbType.StringFixedLength } });
                AllowPartDelayProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("AllowPartDelay", typeof(bool), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FALLOWPARTDELAY", DbType = DbType.StringFixedLength } });
                // Quantity-like values are registered as decimal and day or time counts as long.
                // Picking the wrong CLR type here changes how the column value is materialised
                // into the entity.
                BaseVarLeadTimeLotSizeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("BaseVarLeadTimeLotSize", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FBASEVARLEADTIMELOTSIZE" } });
                // Each column alias is "F" followed by the property name in upper case. For
                // example, CanDelayDays maps to FCANDELAYDAYS, and the ..._Id key properties drop
                // the "_Id" suffix (MfgPolicyId_Id maps to FMFGPOLICYID).
                CanDelayDaysProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("CanDelayDays", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FCANDELAYDAYS" } });
                CanLeadDaysProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("CanLeadDays", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FCANLEADDAYS" } });
                // CheckLeadTime is a long value with a separate string CheckLeadTimeType
                // registered right after it. FixLeadTime, OrderIntervalTime, PlanOffsetTime and
                // VarLeadTime follow the same value-plus-type pairing.
                CheckLeadTimeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("CheckLeadTime", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FCHECKLEADTIME" } });
                CheckLeadTimeTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("CheckLeadTimeType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FCHECKLEADTIMETYPE" } });
                DelayExtendDayProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("DelayExtendDay", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FDELAYEXTENDDAY" } });
                // EOQ keeps its name as registered, and its column alias is FEOQ.
                EOQProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("EOQ", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FEOQ" } });
                FixLeadTimeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("FixLeadTime", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FFIXLEADTIME" } });
                FixLeadTimeTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("FixLeadTimeType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FFIXLEADTIMETYPE" } });
                IncreaseQtyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("IncreaseQty", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FINCREASEQTY" } });
                IsMrpComReqProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("IsMrpComReq", typeof(bool), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FISMRPCOMREQ", DbType = DbType.StringFixedLength } });
                LeadExtendDayProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("LeadExtendDay", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FLEADEXTENDDAY" } });
                MaxPOQtyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("MaxPOQty", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FMAXPOQTY" } });
                // The complex property carries the referenced object of type
                // MaterialView.MANUFACTUREPOLICYType. DbIgnoreAttribute keeps it out of column
                // mapping, so the value actually persisted is the key in MfgPolicyId_Id registered
                // next.
                MfgPolicyIdProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("MfgPolicyId", MaterialView.MANUFACTUREPOLICYType, false,
                    new object[] { new DbIgnoreAttribute() });
                // This long key is the stored side of the MfgPolicyId pair. Renaming either the
                // property or its alias breaks the link between the two properties.
                MfgPolicyId_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("MfgPolicyId_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FMFGPOLICYID" } });
                MinPOQtyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("MinPOQty", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FMINPOQTY" } });
                OrderIntervalTimeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("OrderIntervalTime", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FORDERINTERVALTIME" } });
                OrderIntervalTimeTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("OrderIntervalTimeType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FORDERINTERVALTIMETYPE" } });
                OrderPolicyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("OrderPolicy", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FORDERPOLICY" } });
                PlanBatchSplitQtyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanBatchSplitQty", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANBATCHSPLITQTY" } });
                // PlanerID keeps its spelling as registered. Its complex half targets
                // MaterialView.BD_PLANNERType and is excluded from the database, while PlanerID_Id
                // holds the FPLANERID column.
                PlanerIDProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("PlanerID", MaterialView.BD_PLANNERType, false,
                    new object[] { new DbIgnoreAttribute() });
                PlanerID_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanerID_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANERID" } });
                // This reference pair points at MaterialView.V_BD_OPERATORGROUPType, with the key
                // stored in FPLANGROUPID.
                PlanGroupIdProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("PlanGroupId", MaterialView.V_BD_OPERATORGROUPType, false,
                    new object[] { new DbIgnoreAttribute() });
                PlanGroupId_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanGroupId_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANGROUPID" } });
                PlanIntervalsDaysProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanIntervalsDays", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANINTERVALSDAYS" } });
                PlanModeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanMode", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANMODE" } });
                PlanningStrategyProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanningStrategy", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANNINGSTRATEGY" } });
                PlanOffsetTimeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanOffsetTime", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANOFFSETTIME" } });
                PlanOffsetTimeTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanOffsetTimeType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANOFFSETTIMETYPE" } });
                // PLANSAFESTOCKQTY is registered in upper case. Code that looks this property up
                // by name must use that exact name.
                PLANSAFESTOCKQTYProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PLANSAFESTOCKQTY", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANSAFESTOCKQTY" } });
                // PlanTimeZone and RequestTimeZone are both plain long values with their own
                // columns, not reference pairs.
                PlanTimeZoneProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanTimeZone", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANTIMEZONE" } });
                // PlanWorkshop references MaterialView.PLN_PLANAREAType through the same
                // complex-plus-key pattern, with the key in FPLANWORKSHOP.
                PlanWorkshopProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("PlanWorkshop", MaterialView.PLN_PLANAREAType, false,
                    new object[] { new DbIgnoreAttribute() });
                PlanWorkshop_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("PlanWorkshop_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FPLANWORKSHOP" } });
                // QtyFactorId and TimeFactorId both reference MaterialView.PriorityOptionViewType.
                // They are separate properties with separate key columns (FQTYFACTORID and
                // FTIMEFACTORID), so one type backs two independent references.
                QtyFactorIdProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("QtyFactorId", MaterialView.PriorityOptionViewType, false,
                    new object[] { new DbIgnoreAttribute() });
                QtyFactorId_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("QtyFactorId_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FQTYFACTORID" } });
                RequestTimeZoneProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("RequestTimeZone", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FREQUESTTIMEZONE" } });
                ReserveTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("ReserveType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FRESERVETYPE" } });
                // SupplySourceId completes the set of seven complex references: MfgPolicyId,
                // PlanerID, PlanGroupId, PlanWorkshop, QtyFactorId, SupplySourceId and
                // TimeFactorId. Every one of them carries DbIgnoreAttribute and is immediately
                // followed by its ..._Id key registration.
                SupplySourceIdProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("SupplySourceId", MaterialView.SUPPLYMANAGEType, false,
                    new object[] { new DbIgnoreAttribute() });
                SupplySourceId_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("SupplySourceId_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FSUPPLYSOURCEID" } });
                // The second PriorityOptionViewType reference. Its key is registered next as
                // TimeFactorId_Id.
                TimeFactorIdProperty = MaterialView.MaterialPlanType.RegisterComplexProperty("TimeFactorId", MaterialView.PriorityOptionViewType, false,
                    new object[] { new DbIgnoreAttribute() });
                TimeFactorId_IdProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("TimeFactorId_Id", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FTIMEFACTORID" } });
                // VarLeadTime, VarLeadTimeLotSize and BaseVarLeadTimeLotSize are three independent
                // properties. The lot-size values are decimal while VarLeadTime is long.
                VarLeadTimeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("VarLeadTime", typeof(long), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FVARLEADTIME" } });
                // VarLeadTimeLotSize is distinct from BaseVarLeadTimeLotSize, which was registered
                // earlier with its own FBASEVARLEADTIMELOTSIZE column.
                VarLeadTimeLotSizeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeLotSize", typeof(decimal), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FVARLEADTIMELOTSIZE" } });
                // This is the last registration, and it completes the VarLeadTime value-plus-type
                // pair. Any new plan field must be added in this constructor with a matching
                // static field, and it should follow the alias and reference-pair conventions
                // above.
                VarLeadTimeTypeProperty = MaterialView.MaterialPlanType.RegisterSimpleProperty("VarLeadTimeType", typeof(string), null, false,
                    new object[] { new SimplePropertyAttribute { Alias = "FVARLEADTIMETYPE" } });
            }
        }
	}
}
