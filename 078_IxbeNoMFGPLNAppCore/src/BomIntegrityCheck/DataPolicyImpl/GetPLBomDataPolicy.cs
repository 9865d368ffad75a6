/*
 * Supplies the planned order BOM entries to check. PrepareQueryOption sets the PLN_PLANORDER form,
 * the child material and auxiliary property fields, and the entry key, then limits the entries
 * through GetPkIds. GetPkIds keeps only entries from CheckOption.PLBomEIds whose material is a key
 * of CheckOption.MtrlAuxIds and whose FAUXPROPID is above 0, so MtrlAuxIds must be filled first.
 * Each loaded row then goes to CheckBomAuxData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl
{
    /// <summary>
    /// 获取计划订单物料清单数据策略
    /// </summary>
    public class GetPLBomDataPolicy : AbstractCheckGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.FormId = "PLN_PLANORDER";
            option.SelFields = new List<string>()
            {
                "FMaterialIdChild",
                "FAuxPropIdChild",
                "FMaterialIdChild.FNumber",
                "FMaterialIdChild.FUseOrgId.Id",
            };
            //计划订单单据主键
            option.PkKey = "FEntity_FEntryID";
            // Runs the database lookup while the option is being prepared, and gets an empty list
            // back when PLBomEIds is empty.
            option.PkIds = GetPkIds();
        }

        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas)
        {
            // Each loaded entry row is handed to the base class check one at a time.
            foreach (var data in datas)
            {
                this.CheckBomAuxData(data);
            }
        }

        private List<long> GetPkIds()
        {
            List<long> entryIds = new List<long>();
            if (CheckOption.PLBomEIds.IsEmpty())
            {
                return entryIds;
            }
            var bomEntryIds = CheckOption.PLBomEIds.Distinct().ToArray();
            List<SqlParam> parameters = new List<SqlParam>();
            var sql = new StringBuilder();
            sql.AppendLine("SELECT DISTINCT T1.FENTRYID FROM T_PLN_PLBOMENTRY T1 ");
            sql.AppendFormat("INNER JOIN {0} TT ON TT.FID=T1.FENTRYID ", StringUtils.GetSqlWithCardinality(bomEntryIds.Length, "@EntryIds")).AppendLine();
            // This second join keeps only entries whose material has auxiliary property ids
            // recorded in MtrlAuxIds and whose own FAUXPROPID is nonzero.
            sql.AppendFormat("INNER JOIN {0} T ON T.FID=T1.FMaterialId AND T1.FAUXPROPID>0 ", StringUtils.GetSqlWithCardinality(CheckOption.MtrlAuxIds.Keys.Count, "@FID"));
            parameters.Add(new SqlParam("@EntryIds", KDDbType.Object, bomEntryIds));
            parameters.Add(new SqlParam("@FID", KDDbType.Object, CheckOption.MtrlAuxIds.Keys.ToArray()));
            // GetAuxPropFilter receives the builder, the parameter list and the column name, so it
            // can extend the query before it runs.
            GetAuxPropFilter(sql, parameters, "T1.FAUXPROPID");
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql.ToString(), parameters))
            {
                while (reader.Read())
                {
                    // DISTINCT in the SQL keeps each entry id once in the list.
                    entryIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return entryIds;
        }

    }
}
