/*
 * Describes the STK_OutStockApply form to AbstractOrderDataPolicy through field lookups in the
 * target form's business metadata, a remaining-quantity expression and a model number.
 * OnPrepareExtJoinTalbes adds a join on the target form's own entry key, which keeps only those
 * entries the user selected. Every field getter reads TargetFormMetadata when it is called, so
 * that metadata has to be present before they are used. Customer and salesperson are not provided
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
	public class OSADataPolicy : AbstractOrderDataPolicy
	{
		protected override string _TargetFormId => "STK_OutStockApply";

		protected override string _TargetFEntryId => "FEntity_FEntryID";

		/// <summary>
		/// Organisation comes from FStockOrgIdEntry, an entry-level field key, while date and bill
		/// number use FDate and FBillNo.
		/// </summary>
		protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgIdEntry");

		protected override Field CustField => null;

		protected override Field SalerField => null;

		protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

		protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

		protected override string BillSeqKey => "FEntity_FSeq";

		protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

		protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropId");

		protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId");

		protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMtoNo");

		protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitId");

		/// <summary>
		/// The expression subtracts the normally joined base quantity and adds back returns. For
		/// example, 50 applied, 30 joined and 4 returned give 50-30+4 = 24.
		/// </summary>
		protected override string BusinessQtyField => "FBaseQty-FNormalJoinBaseQty+FReturnBaseQty";

		protected override string MrpMdlNumber => "MRP_DP_OSA_D";

		protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
		{
			// The base joins are prepared first, and this method only adds to qbPara.ExtJoinTables
			// and sqlParams.
			base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
			// No extra join is made when nothing is selected.
			if (!ListUtils.IsEmpty(ODSSOption.SelBillObjs))
			{
				// The filter keeps selections whose related form is STK_OutStockApply, compared
				// ignoring case. It takes their RelationEntryId values and drops duplicates, so
				// each entry id appears once.
				object[] array = ODSSOption.SelBillObjs.Where((DynamicObject w) => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id", null), "STK_OutStockApply")).Select((DynamicObject s) => s.GetDynamicValue<object>("RelationEntryId", null))
					.Distinct()
					.ToArray();
				// If no selection matches this form, no join or parameter is added.
				if (!ListUtils.IsEmpty(array))
				{
					ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
					extJoinTableDescription.TableNameAs = "TTBO";
					extJoinTableDescription.FieldName = "FID";
					// The table-valued parameter @SellBillIds becomes a parenthesised derived
					// table aliased TTBO, matched on its FID column. Its name must agree with the
					// SqlParam below.
					extJoinTableDescription.TableName = $"({StringUtils.GetSqlWithCardinality(array.Length, "@SellBillIds", 1, false)})";
					// The join uses this form's own entry key (_TargetFEntryId), so the selected
					// entry ids are matched directly against the target entries.
					extJoinTableDescription.ScourceKey = _TargetFEntryId;
					sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, array));
					qbPara.ExtJoinTables.Add(extJoinTableDescription);
				}
			}
		}
	}
}
