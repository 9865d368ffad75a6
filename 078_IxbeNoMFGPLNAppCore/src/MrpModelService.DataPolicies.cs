/*
 * Builds data-policy SQL text for the MRP model service from a fixed sequence of group helper
 * calls, each given a shared key-to-SQL dictionary and a flag saying whether all text is wanted.
 * With no id, every group's returned text is joined line by line into one script. With an id,
 * groups are called in order until the dictionary holds that id, and only that entry is returned.
 */
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// MRP动态模型服务
    /// </summary>
    public partial class MrpModelService  : IMrpModelService
    {
        #region 数据策略

        /// <summary>
        /// Returns the combined policy script when id is omitted or null, the single entry stored
        /// under id, or null when no group call leaves id in the dictionary.
        /// </summary>
        private string GetDataPolicyDataSql(string id = null)
        {
            // Only a null id selects whole-script mode; an empty string is treated as an ordinary
            // lookup key.
            bool isbgetAll = id == null;

            StringBuilder polocySqlBuilder = new StringBuilder();

            // The same dictionary goes by ref to every group call, so entries from earlier groups
            // stay in it while later groups run.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            String dataPolicySql = string.Empty;
            //计划需求分组 5.2-5.4
            dataPolicySql = GetDataPolicyDataSql52To54(ref dic, isbgetAll);
            // In lookup mode the groups after the one that supplied id are never called, so the
            // order of these calls decides which group answers first and how many helpers run.
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];

            if (isbgetAll)
            {
                // In whole-script mode the dictionary is not consulted; each group's returned text
                // is appended with a line break, so the script follows the call order below.
                polocySqlBuilder.AppendLine(dataPolicySql);
            }
            //计划订单分组 5.5-5.8
            dataPolicySql = GetDataPolicyDataSql55To58(ref dic, isbgetAll);
            // Every group repeats this check-then-append pair, and a new group needs both steps to
            // work in both modes.
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {
                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //采购订单分组 5.9-5.11
            dataPolicySql = GetDataPolicyDataSql59To61(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }




            //生产订单分组 5.12-5.14
            dataPolicySql = GetDataPolicyDataSql62To64(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }


            //工单分组 5.15-5.17
            dataPolicySql = GetDataPolicyDataSql65To67(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //期初输入量分组 5.18-5.20
            dataPolicySql = GetDataPolicyDataSql68To70(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //期初输出量分组 5.21-5.23
            dataPolicySql = GetDataPolicyDataSql71To73(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //单据关联关系分组 5.24-5.26
            dataPolicySql = GetDataPolicyDataSql74To76(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //缺料信息分组 5.31-5.34
            dataPolicySql = GetDataPolicyDataSql77To80(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //工序计划分组 6.3-6.11
            dataPolicySql = GetDataPolicyDataSql216To224(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }
            //工序计划数据关联关系分组 6.12-6.15
            dataPolicySql = GetDataPolicyDataSql225To228(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //MPS计划参数分组 6.20-6.29
            dataPolicySql = GetDataPolicyDataSql259To269(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //MRP计划参数分组 6.30-6.77
            dataPolicySql = GetDataPolicyDataSql270To321(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //计划产品明细 8.6-8.9
            dataPolicySql = GetDataPolicyDataSql326To337(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }



            //生产线边库 14.100-14.115
            dataPolicySql = GetDataPolicyDataSql758To773(ref dic, isbgetAll);
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            //供应商提前期 15.18-15.22
            dataPolicySql = GetDataPolicyDataSql787To791(ref dic, isbgetAll);
            // This is the last group, so if id is still absent after it, control falls through to
            // the null return below.
            if (!isbgetAll && dic.Keys.Contains(id)) return dic[id];
            if (isbgetAll)
            {

                polocySqlBuilder.AppendLine(dataPolicySql);
            }

            if (isbgetAll)
            {
                // The result concatenates all sixteen group texts, each followed by a line break,
                // so a group that returns an empty string still adds a blank line.
                return polocySqlBuilder.ToString();
            }

            // Reached only in lookup mode when no group supplied id. For example, a key found in
            // no group returns null here after all sixteen group calls have run.
            return null;
        }

        #endregion
    }
}
