/*
 * Describes the PRD_PPBOM form to AbstractOrderDataPolicy. Each override returns the form id, a
 * field looked up by key in the target form's business metadata, a quantity expression or a model
 * number. OnPrepareExtJoinTalbes narrows the query to entries the user picked in
 * ODSSOption.SelBillObjs. The field getters read TargetFormMetadata on every access, so that
 * metadata has to be available before they are used. The customer and salesperson fields are null
 * for this form.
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
	public class MODataPolicy : AbstractOrderDataPolicy
	{
		protected override string _TargetFormId => "PRD_PPBOM";

		protected override string _TargetFEntryId => "FEntity_FEntryID";

		protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId");

		protected override Field CustField => null;

		protected override Field SalerField => null;

		protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");

		protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

		protected override string BillSeqKey => "FEntity_FSeq";

		protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2");

		protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropID");

		protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId2");

		protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMTONO");

		protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitID1");

		/// <summary>
		/// The quantity is a string expression over base-unit fields: need minus picked plus both
		/// kinds of return. For example, need 100, picked 60, good return 5 and defect return 2
		/// give 100-60+5+2 = 47.
		/// </summary>
		protected override string BusinessQtyField => "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty";

		protected override string MrpMdlNumber => "MRP_DP_PrdPPBOM_D";

		protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
		{
			// The base setup runs first, and this override only appends one more join to what it
			// prepared.
			base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
			// With no selected bills nothing is added, so the query keeps only the joins set up by
			// the base call.
			if (!ListUtils.IsEmpty(ODSSOption.SelBillObjs))
			{
				// Only selections whose RelationFormId_Id equals PRD_MO, ignoring case, count
				// here. Their RelationEntryId values are de-duplicated, so two selections of the
				// same entry put one id into the parameter table.
				object[] array = ODSSOption.SelBillObjs.Where((DynamicObject w) => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id", null), "PRD_MO")).Select((DynamicObject s) => s.GetDynamicValue<object>("RelationEntryId", null))
					.Distinct()
					.ToArray();
				// If no selection refers to PRD_MO, the join is skipped rather than linking an
				// empty id table.
				if (!ListUtils.IsEmpty(array))
				{
					ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
					extJoinTableDescription.TableNameAs = "TTBO";
					extJoinTableDescription.FieldName = "FID";
					// The id table is wrapped in parentheses so it acts as a derived table under
					// the alias TTBO and matches on its FID column. The name @SellBillIds must be
					// the same as the SqlParam added below.
					extJoinTableDescription.TableName = $"({StringUtils.GetSqlWithCardinality(array.Length, "@SellBillIds", 1, false)})";
					// The target-side key is FMoEntryId1, so rows are matched through their PRD_MO
					// entry reference instead of through this form's own entry id.
					extJoinTableDescription.ScourceKey = "FMoEntryId1";
					sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, array));
					qbPara.ExtJoinTables.Add(extJoinTableDescription);
				}
			}
		}
	}
}
