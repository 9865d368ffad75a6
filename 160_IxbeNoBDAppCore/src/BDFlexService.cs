// IxbeNo.BD.App.Core (part 160, new): the base-data flex service behind 105's IBDFlexService, written from its callers
// (081's and 052's reports join the table it builds on FAUXPROPID / FSTOCKLOCID and read "FAUXPROPID.FF<item>" columns of
// it from the more-filter). The flex values stand in the tree's detail views, one column FF<item id> per flex item:
// T_BD_FLEXSITEMDETAILV (auxiliary properties, as 022 AuxService and 058 read it) and T_BAS_FLEXVALUESDETAIL (stock
// locations, as 058 CheckSalAvailableOutQtyService reads it).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts;

namespace IxbeNo.BD.App.Core
{
    public class BDFlexService : IBDFlexService
    {
        private const int BatchSize = 500;

        /// <summary>
        /// A new table (its name returned; the caller drops it) keyed by a column named fieldName, with the flex item
        /// columns FF... of the flex values of the given ids (auxiliary properties when flexType is 1, stock locations when 0).
        /// Each flex value row read is kept in flexDatas by its id.
        /// </summary>
        public string CreateAuxPropData(Context ctx, Dictionary<long, DynamicObject> flexDatas, IList<long> flexIds, string fieldName, int flexType)
        {
            string source = flexType == 1 ? "T_BD_FLEXSITEMDETAILV" : "T_BAS_FLEXVALUESDETAIL";
            List<string> itemColumns = new List<string>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, "SELECT * FROM " + source + " WHERE 1 = 0"))
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    if (name.StartsWith("FF", StringComparison.OrdinalIgnoreCase))
                    {
                        itemColumns.Add(name.ToUpperInvariant());
                    }
                }
            }
            string columns = "FID AS " + fieldName + (itemColumns.Count == 0 ? string.Empty : ", " + string.Join(", ", itemColumns));
            string tableName = "TM_FLEX_" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            DBUtils.Execute(ctx, string.Format("SELECT {0} INTO {1} FROM {2} WHERE 1 = 0", columns, tableName, source));

            List<long> ids = (flexIds ?? new List<long>()).Where(id => id > 0).Distinct().ToList();
            for (int start = 0; start < ids.Count; start += BatchSize)
            {
                List<SqlParam> paras = new List<SqlParam>();
                List<string> names = new List<string>();
                foreach (long id in ids.Skip(start).Take(BatchSize))
                {
                    string name = "@ID" + paras.Count;
                    names.Add(name);
                    paras.Add(new SqlParam(name, KDDbType.Int64, id));
                }
                string where = " WHERE FID IN (" + string.Join(", ", names) + ")";
                DBUtils.Execute(ctx, string.Format("INSERT INTO {0} SELECT {1} FROM {2}{3}", tableName, columns, source, where), paras);
                if (flexDatas != null)
                {
                    foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, "SELECT * FROM " + source + where, null, null, CommandType.Text, paras.ToArray()))
                    {
                        long id = Convert.ToInt64(row["FID"]);
                        if (!flexDatas.ContainsKey(id))
                        {
                            flexDatas.Add(id, row);
                        }
                    }
                }
            }
            return tableName;
        }
    }
}
