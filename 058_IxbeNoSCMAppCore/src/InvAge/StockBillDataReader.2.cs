using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.SCM.App.Core.InvAge
{
    internal partial class StockBillDataReader
    {
        private List<long> _unCloseOrgIds = new List<long>();
        private string _billDateFilter = "";

        private void WriteLog(string formId, long maxId)
        {
        }

        /// <summary>
        /// 获取单据优先级
        /// </summary>
        /// <param name="billFormId"></param>
        /// <param name="isOutOrder">是否是出库单</param>
        /// <returns></returns>
        private int GetBillOrderLevel(string billFormId, bool isOutOrder = false)
        {
            int level = -10;
            //出库单
            if (isOutOrder)
            {
                return 0;
            }

            var keyValuePair= _schemeInfo.InstockOrderSet.FirstOrDefault(p => p.Key.Equals(billFormId));
            if(!string.IsNullOrWhiteSpace(keyValuePair.Key))
            {
                level = keyValuePair.Value;
            }

            return level;
        }

        private void CreateTableIndex()
        {
            string sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATMASTERID)","IM"+ BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FFORMID)", "IF" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FENTRYID)", "IE" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);

             sqlStr = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FSRCFORMID)", "IRF" + BillDataTable.ToUpper(), BillDataTable);
            DBUtils.Execute(_context, sqlStr);
        }

        /// <summary>数据重建
        ///
        /// </summary>
        private void ReIndexOnTable(string tableName)
        {
            List<string> sqls = IxbeNo.SCM.App.Utils.CommonFunction.GetReIndexSqls(_context, new HashSet<string> { tableName });
            DBUtils.ExecuteBatch(_context, sqls, sqls.Count);
        }
    }
}
