/*
 * Rebuilds the factory MRP records by generating SQL text and running it against the database.
 * Each public Reset method asks a private builder for its script, skips the call when the script
 * is null or blank, wraps it in a begin/end block and sends it through
 * AppServiceContext.DBService.Execute. GetBusinessModelDataSql returns the delete-and-insert
 * script for one business model when an id is given, or for both models when the id is null. Each
 * model script removes its rows by FID before inserting them again, so running it a second time
 * leaves the same data rather than duplicating it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    ///  mrp服务內部實現類
    /// 包括重建mrp業務插件、重建為分配數據、重建邏輯單元數據等實現
    /// </summary>
    public partial class MrpModelService : IMrpModelService
    {
        /// <summary>
        /// 重建mrp業務插件數據
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">初始化id(如果id為空，初始化所有的業務插件數據)</param>
        public void ResetBusinessModelData(Context ctx, string id = null)
        {
            StringBuilder sb = new StringBuilder();
            string exeSql = GetBusinessModelDataSql(id);
            // A null or blank script comes back when the id matches no known model, and in that
            // case nothing is executed at all.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(exeSql))
            {
                return;
            }
            // Wrapping the generated statements in a begin/end block sends them all to the
            // database in a single Execute call.
            sb.AppendLine(" begin ");
            sb.AppendLine(exeSql);
            sb.AppendLine(" end; ");
            AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }

        /// <summary>
        /// 重建mrp分配數據
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">初始化id(如果id為空，初始化所有的分配數據)</param>
        public void ResetDataPolicyData(Context ctx, string id = null)
        {
            StringBuilder sb = new StringBuilder();
            // The builder is called the same way as in ResetBusinessModelData, and the same guard
            // and begin/end wrapping follow.
            string exeSql = GetDataPolicyDataSql(id);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(exeSql))
            {
                return;
            }
            sb.AppendLine(" begin ");
            sb.AppendLine(exeSql);
            sb.AppendLine(" end; ");
            AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }

        /// <summary>
        /// 重建mrp邏輯單元數據
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">初始化id(如果id為空，初始化所有的邏輯單元數據)</param>
        public void ResetLogicUnitData(Context ctx, string id = null)
        {
            StringBuilder sb = new StringBuilder();
            // The builder is called the same way as in ResetBusinessModelData, and the same guard
            // and begin/end wrapping follow.
            string exeSql = GetLogicUnitDataSql(id);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(exeSql))
            {
                return;
            }
            sb.AppendLine(" begin ");
            sb.AppendLine(exeSql);
            sb.AppendLine(" end; ");
            AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }


        /// <summary>
        /// 得到reset出廠的業務插件数据
        /// </summary>
        private string GetBusinessModelDataSql(string id = null)
        {
            // Only null counts as "no id". An empty string is treated as a real id, matches no key
            // and ends in a null result, so the caller executes nothing.
            bool noId = id == null;
            StringBuilder sb = new StringBuilder();
            // The dictionary is filled only when an id is given. It maps each model FID string to
            // that model's own script so a match can be returned as soon as it is built.
            Dictionary<string, string> sqlDict = new Dictionary<string, string>();

            #region 標準MRP算法模型

            // Deleting by FID first lets the following insert restore the header row without a
            // duplicate-key clash.
            sb.AppendLine("DELETE T_MRP_BIZMODEL WHERE FID =40167;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODEL(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FISSYSTEMSET,FMRPPLUGIN) VALUES (40167,N'STD_MRP_ALG','C','A',110,{ts'2012-08-21  05:23:05'},110,{ts'2012-08-21  06:22:54'},null,null,null,null,'1',' ') ;");

            sb.AppendLine("DELETE T_MRP_BIZMODELENTRY WHERE FID =40167;");
            // Each entry row ties model 40167 to one logic unit id, and the rows carry rising
            // FORDER values from 1 to 50.
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40169,1,40158) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40170,5,40159) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40171,10,40160) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40254,12,40255) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40173,20,40162) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40174,25,40163) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40175,30,40164) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40176,35,40165) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40177,40,40166) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,40319,45,40317) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40167,41067,50,41065) ;");

            // Only the 2052 locale row is deleted and re-inserted, so name rows for other locales
            // are left as they are.
            sb.AppendLine("DELETE T_MRP_BIZMODEL_L WHERE  FID =40167 AND FLOCALEID=2052;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODEL_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40168,40167,2052,N'标准MRP算法模型',N'通用行业产品的MRP算法模型') ;");

            if (!noId)
            {
                sqlDict.Add("40167", sb.ToString());
            }

            // Example: with id "40167" the first block is returned here, and the second model is
            // never built.
            if (!noId && sqlDict.Keys.Contains(id))
            {
                return sqlDict[id];
            }

            if (!noId)
            {
                // Clearing the buffer means the next dictionary entry holds only the second
                // model's statements. When no id is given, the buffer is never cleared, so both
                // blocks accumulate in it.
                sb.Clear();
            }

            #endregion

            #region 预计量算法模型

            // The second model follows the same pattern: header, entry rows, then the 2052 name
            // row, all keyed by FID 40290.
            sb.AppendLine("DELETE T_MRP_BIZMODEL WHERE FID  =40290;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODEL(FID,FNUMBER,FDOCUMENTSTATUS,FFORBIDSTATUS,FCREATORID,FCREATEDATE,FMODIFIERID,FMODIFYDATE,FAPPROVERID,FAPPROVEDATE,FFORBIDDERID,FFORBIDDATE,FISSYSTEMSET,FMRPPLUGIN) VALUES (40290,N'STD_DS_ALG','C','A',106394,{ts'2012-12-08  10:21:26'},106394,{ts'2012-12-08  10:39:42'},null,null,null,null,'1',' ') ;");

            sb.AppendLine("DELETE T_MRP_BIZMODELENTRY WHERE FID  =40290;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40290,40296,1,40158) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40290,40297,5,40159) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40290,40303,8,40160) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40290,40298,10,40162) ;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODELENTRY(FID,FENTRYID,FORDER,FLOGICUNITID) VALUES (40290,40299,15,40163) ;");

            sb.AppendLine("DELETE T_MRP_BIZMODEL_L  WHERE FID =40290 AND FLOCALEID=2052;");
            sb.AppendLine("INSERT INTO T_MRP_BIZMODEL_L(FPKID,FID,FLOCALEID,FNAME,FDESCRIPTION) VALUES (40291,40290,2052,N'标准预计量算法模型',N'通用行业产品的预计量算法模型') ;");

            if (!noId)
            {
                sqlDict.Add("40290", sb.ToString());
            }

            // Example: with id "40290", the first block was stored and cleared above, and this
            // check returns only the second block.
            if (!noId && sqlDict.Keys.Contains(id))
            {
                return sqlDict[id];
            }

            #endregion
            // Example: a null id returns both model scripts joined in one string. An unknown id
            // such as "123" falls through and returns null.
            if (noId)
            {
                return sb.ToString();
            }
            return null;
        }
    }
}
