/*
 * Packs an approval-line filter string into an OperateOption and reads it back.
 * GetApproveLineOption parses the string into a table key and a last-record flag, and the two
 * getters read those variables back from the option under the same constant names.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.ExcelPrint;
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.ExcelPrint
{
    public class ExcelPrintHelper
    {
        // 审批流相关信息
        public const string ApproveLine_FilterKey = "ApproveLine_FilterKey";
        public const string ApproveLine_LastApproveRecordKey = "ApproveLine_LastApproveRecordKey";

        /// <summary>
        /// 获取审批流，解析出审批流表标识和是否获取最近一条审批记录
        /// </summary>
        /// <param name="approveLineFilter"></param>
        /// <returns></returns>
        public static OperateOption GetApproveLineOption(string approveLineFilter)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(approveLineFilter))
            {
                return null;
            }
            bool lastApproveRecord = false;
            string key = string.Empty;

            // Example: ac_approve_FXYZ;Node-LastApproveRecord gives key XYZ and flag true, and
            // Node-LastApproveRecord alone gives an empty key and true. Three or more parts leave
            // both defaults but still return an option.
            string[] tables = approveLineFilter.Split(';');
            if (tables.Length == 1)
            {
                if (StringUtils.EqualsIgnoreCase(tables[0].Trim(), "Node-LastApproveRecord"))
                    lastApproveRecord = true;
                else
                    key = tables[0].Trim().Replace("ac_approve_F", "");
            }
            else if (tables.Length == 2)
            {
                // Replace is case-sensitive and strips every occurrence of the prefix, not only a
                // leading one.
                key = tables[0].Trim().Replace("ac_approve_F", "");
                if (StringUtils.EqualsIgnoreCase(tables[1].Trim(), "Node-LastApproveRecord"))
                    lastApproveRecord = true;
            }
            var option = OperateOption.Create();
            option.SetVariableValue(ApproveLine_FilterKey, key);
            option.SetVariableValue(ApproveLine_LastApproveRecordKey, lastApproveRecord);
            return option;
        }

        public static string GetApproveLineFilter(OperateOption option)
        {
            string key = string.Empty;
            if (option != null)
            {
                // A null option yields the empty string; otherwise the value comes from
                // TryGetVariableValue.
                option.TryGetVariableValue<string>(ApproveLine_FilterKey, out key);
            }
            return key;
        }

        public static bool IsGetLastApproveRecord(OperateOption option)
        {
            bool isLast = false;
            if (option != null)
            {
                option.TryGetVariableValue(ApproveLine_LastApproveRecordKey, out isLast);
            }
            return isLast;
        }
    }
}
