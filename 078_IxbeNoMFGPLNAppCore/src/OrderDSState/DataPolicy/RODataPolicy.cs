/*
 * Describes the PLN_REQUIREMENTORDER form to AbstractOrderDataPolicy. Its fields are looked up in
 * the target form's business metadata, and it supplies a remaining-quantity field and a model
 * number. This form gives no entry key and no sequence key, which differs from the entry-based
 * order policies. OnPrepareExtJoinTalbes limits the query to the selected requirement orders by
 * bill id. Because each field getter reads TargetFormMetadata, that metadata must exist before the
 * getters are called.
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
	public class RODataPolicy : AbstractOrderDataPolicy
	{
		protected override string _TargetFormId => "PLN_REQUIREMENTORDER";

		protected override string _TargetFEntryId => string.Empty;

		protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId");

		protected override Field CustField => null;

		protected override Field SalerField => null;

		/// <summary>
		/// The date comes from FFirmFinishDate, and the material from FSupplyMaterialId.
		/// </summary>
		protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate");

		protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

		protected override string BillSeqKey => string.Empty;

		protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FSupplyMaterialId");

		protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropId");

		protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId");

		protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMtoNo");

		protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitId");

		/// <summary>
		/// The quantity is the single field FReMainBaseQty, with no arithmetic between several
		/// fields.
		/// </summary>
		protected override string BusinessQtyField => "FReMainBaseQty";

		protected override string MrpMdlNumber => "MRP_DP_RO_D";

		protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
		{
			// The base joins are prepared first, and this override appends at most one more.
			base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
			// Without selected bills, the query keeps only the base joins.
			if (!ListUtils.IsEmpty(ODSSOption.SelBillObjs))
			{
				// Only selections whose related form is PLN_REQUIREMENTORDER, ignoring case, are
				// used. Their RelationInterId values are de-duplicated, so each bill id enters the
				// parameter table once.
				object[] array = ODSSOption.SelBillObjs.Where((DynamicObject w) => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id", null), "PLN_REQUIREMENTORDER")).Select((DynamicObject s) => s.GetDynamicValue<object>("RelationInterId", null))
					.Distinct()
					.ToArray();
				// No join is added when none of the selections refer to this form.
				if (!ListUtils.IsEmpty(array))
				{
					ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
					extJoinTableDescription.TableNameAs = "TTBO";
					extJoinTableDescription.FieldName = "FID";
					// The @SellBillIds integer table becomes a parenthesised derived table aliased
					// TTBO and is matched on FID. The SqlParam below must use the same name.
					extJoinTableDescription.TableName = $"({StringUtils.GetSqlWithCardinality(array.Length, "@SellBillIds", 1, false)})";
					// Matching on _TargetFId fits this form, since it provides no entry key and
					// the selections supply bill ids.
					extJoinTableDescription.ScourceKey = _TargetFId;
					sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, array));
					qbPara.ExtJoinTables.Add(extJoinTableDescription);
				}
			}
		}
	}
}
