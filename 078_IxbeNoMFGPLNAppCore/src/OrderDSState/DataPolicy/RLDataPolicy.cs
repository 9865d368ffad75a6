/*
 * Loads reservation link headers, together with their entries, into ODSSOption.RLDatas using one
 * SQL query. That query can be narrowed by material master ids and is always limited to the demand
 * form ids in ODSSOption.ObjectTypeIds. The result replaces RLDatas rather than adding to it.
 * ParentDemandDataPolicy reads RLDatas, so this policy has to run before that one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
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
	public class RLDataPolicy : AbstractDataPolicy
	{
		public override void OnExecute()
		{
			base.OnExecute();
			GetRLDatas();
		}

		private void GetRLDatas()
		{
			// The statement is built in stages, and any table-valued parameters it needs are
			// collected in list.
			StringBuilder stringBuilder = new StringBuilder();
			List<SqlParam> list = new List<SqlParam>();
			// A left join keeps headers that have no entries. For such a header, ISNULL turns the
			// entry columns into 0 or ' ' (ReserveLinkEntryId 0, ReserveQty 0.0), while SupplyDate
			// stays null because it is not wrapped. FSRCSEQ and FPARENTSEQ are fixed to 0 in the
			// query.
			stringBuilder.AppendLine(" \r\nSELECT T0.FID AS ReserveLinkId, ISNULL(T1.FENTRYID,0) AS ReserveLinkEntryId,\r\nT0.FDEMANDFORMID AS DemandFormId, T0.FDEMANDINTERID AS DemandInterId, T0.FDEMANDENTRYID AS DemandEntryId, \r\nT0.FMATERIALID AS MaterialId_Id, T0.FDEMANDDATE AS DemandDate, T0.FBASEDEMANDUNITID AS BaseDemandUnitId, T0.FBASEDEMANDQTY AS NeedQty, \r\nT0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, \r\nT0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T0.FPARENTBILLNO, 0 AS FPARENTSEQ, \r\nISNULL(T1.FSUPPLYFORMID, ' ') AS DObjectTypeId_Id, ISNULL(T1.FSUPPLYORGID, 0) AS DOrgId_Id, \r\nISNULL(T1.FSUPPLYBILLNO, ' ') AS DBillNo, ISNULL(T1.FSUPPLYINTERID, ' ') AS DBillId, ISNULL(T1.FSUPPLYENTRYID, 0) AS DBillEId, \r\nISNULL(T1.FMATERIALID, 0) AS DMaterialId_Id, ISNULL(T1.FBOMID, 0) AS DBomId_Id, ISNULL(T1.FAUXPROPID, 0) AS DAuxpropId_Id, ISNULL(T1.FMTONO, ' ') AS DMTONO, \r\nT1.FDATE AS SupplyDate, ISNULL(T1.FBASEUNITID, 0) AS DBaseUnitId_Id, ISNULL(T1.FBASEQTY, 0.0) AS ReserveQty, T0.FRESERVETYPE AS ReserveType, \r\nISNULL(T1.FSTOCKID, 0) AS DStockId_Id, ISNULL(T1.FSTOCKLOCID, 0) AS DStockLocId_Id, ISNULL(T1.FSUPPLYENTITYKEY, ' ') AS SupplyEntityKey \r\nFROM T_PLN_RESERVELINK T0 \r\nLEFT JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID ");
			// The material joins are added only when master ids are given. Otherwise every
			// material passes this stage.
			if (!ListUtils.IsEmpty(ODSSOption.MtrlMasterIds))
			{
				// Duplicate master ids are removed before they become the @MaterialIds parameter
				// table.
				long[] array = ODSSOption.MtrlMasterIds.Distinct().ToArray();
				string sqlWithCardinality = StringUtils.GetSqlWithCardinality(array.Length, "@MaterialIds", 1, true);
				// The demand's material is joined to T_BD_MATERIAL, and its FMASTERID is then
				// matched against the id table TT1. Only demands whose material belongs to a
				// listed master remain.
				stringBuilder.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T0.FMATERIALID ");
				stringBuilder.AppendFormat(" INNER JOIN {0} TT1 ON TT1.FID=TM.FMASTERID ", sqlWithCardinality).AppendLine();
				list.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, array));
			}
			// Each form id has its single quotes doubled and null turned into empty, and then the
			// ids are joined inside IN('...'). For example, A and B'X produce IN('A','B''X').
			stringBuilder.AppendFormat(" WHERE T0.FDEMANDFORMID IN('{0}') ", string.Join("','", ODSSOption.ObjectTypeIds.Select((string id) => (id ?? string.Empty).Replace("'", "''")))).AppendLine();
			// The whole result list is assigned, so rows from any earlier run are discarded.
			ODSSOption.RLDatas = AppServiceContext.DBService.ExecuteDynamicObject(Context, stringBuilder.ToString(), null, null, CommandType.Text, list.ToArray()).ToList();
		}
	}
}
