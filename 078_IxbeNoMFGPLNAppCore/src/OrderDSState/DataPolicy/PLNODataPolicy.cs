/*
 * Describes the PLN_PLANORDER form to AbstractOrderDataPolicy. It uses the child-side fields
 * (material, BOM, auxiliary property, MTO number, unit and demand date), a plain need-quantity
 * field and a model number. OnPrepareExtJoinTalbes restricts the query to the selected bills, and
 * unlike the entry-based policies it matches on the bill id rather than the entry id. The field
 * getters read TargetFormMetadata each time, so that metadata has to be loaded before they run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
	public class PLNODataPolicy : AbstractOrderDataPolicy
	{
		protected override string _TargetFormId => "PLN_PLANORDER";

		protected override string _TargetFEntryId => "FEntity_FEntryID";

		protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId");

		protected override Field CustField => null;

		protected override Field SalerField => null;

		/// <summary>
		/// The date, material, auxiliary property, BOM, MTO and unit lookups all use the ...Child
		/// field keys.
		/// </summary>
		protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDemandDateChild");

		protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

		protected override string BillSeqKey => "FEntity_FSeq";

		protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialIdChild");

		protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropIdChild");

		protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBOMIdChild");

		protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMTONoChild");

		protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitIdChild");

		/// <summary>
		/// The quantity is the single field FBaseNeedQty, with nothing subtracted or added back,
		/// unlike the pick-list and outbound-application policies.
		/// </summary>
		protected override string BusinessQtyField => "FBaseNeedQty";

		protected override string MrpMdlNumber => "MRP_DP_PLBOM_D";

		protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
		{
			// The base call runs first, and this override only appends a join when matching
			// selections exist.
			base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
			// An empty selection list leaves the query with only the base joins.
			if (!ListUtils.IsEmpty(ODSSOption.SelBillObjs))
			{
				// Selections are kept when RelationFormId_Id equals PLN_PLANORDER, ignoring case.
				// RelationInterId is taken instead of RelationEntryId, and duplicates are removed,
				// so several selected lines of one bill yield a single id.
				object[] array = ODSSOption.SelBillObjs.Where((DynamicObject w) => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id", null), "PLN_PLANORDER")).Select((DynamicObject s) => s.GetDynamicValue<object>("RelationInterId", null))
					.Distinct()
					.ToArray();
				// When no selection refers to this form, the join is not added.
				if (!ListUtils.IsEmpty(array))
				{
					ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
					extJoinTableDescription.TableNameAs = "TTBO";
					extJoinTableDescription.FieldName = "FID";
					// The ids go in as a udt_inttable parameter, wrapped as a derived table under
					// alias TTBO and matched on FID. The parameter name must be the same in both
					// places.
					extJoinTableDescription.TableName = $"({StringUtils.GetSqlWithCardinality(array.Length, "@SellBillIds", 1, false)})";
					// The join key is _TargetFId, not _TargetFEntryId, which agrees with the
					// RelationInterId values collected above.
					extJoinTableDescription.ScourceKey = _TargetFId;
					sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, array));
					qbPara.ExtJoinTables.Add(extJoinTableDescription);
				}
			}
		}
	}
}
