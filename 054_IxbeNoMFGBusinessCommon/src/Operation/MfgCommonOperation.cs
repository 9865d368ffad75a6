/*
 * Runs a bill operation as a sequence of pluggable commands built from the operation's configured
 * parameter string. The string is parsed into ordered key/value pairs, and values written as
 * GetFieldValue(key) are read from the current view's model. Each pair whose key ends in COMMAND
 * becomes a command that receives the view, operation, option, entity key and the full pair list.
 * The commands run in configuration order until one returns false.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.Operation.Command;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 制造通用作业
    /// </summary>
    public class MfgCommonOperation : AbstractBillOperation
    {
        /// <summary>
        /// 获取作业实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new MfgCommonOperation();
        }

        /// <summary>
        /// 执行作业
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteOperation()
        {
            // With no commands configured the loop never runs and the operation reports success.
            var result = true;
            var commands = this.GetOperationCommand();
            foreach (var command in commands)
            {
                // A command returning false stops the loop, so later commands are skipped and
                // false is returned.
                result = command.Execute();
                if (!result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 获取执行命令
        /// </summary>
        /// <returns></returns>
        public List<IOperationCommand> GetOperationCommand()
        {
            var result = new List<IOperationCommand>();
            List<KeyValuePair<string, string>> configParms = null;
            // Without a parameter expression configParms stays null and an empty command list is
            // returned.
            if (this.FormOperation.Parmeter != null && !string.IsNullOrWhiteSpace(this.FormOperation.Parmeter.ExpressValue))
            {
                configParms = this.GetParas(this.FormOperation.Parmeter.ExpressValue);
            }

            if (!ListUtils.IsEmpty(configParms))
            {
                foreach (var configParm in configParms)
                {
                    // Matching ignores case, so a key such as "SaveCommand" qualifies; its value
                    // is passed to the command factory, and null factory results are skipped.
                    if (configParm.Key.EndsWith("COMMAND", StringComparison.OrdinalIgnoreCase))
                    {
                        var operationCommand = MFGCommonUtil.CreateOperationCommandService(configParm.Value);
                        if (operationCommand != null)
                        {
                            var command = operationCommand.GetNewInstance();
                            command.Initialize(this.View);
                            command.FormOperation = this.FormOperation;
                            command.Option = this.Option;
                            command.EntityKey = this.EntityKey;
                            // Every command receives the whole pair list, including the
                            // non-command entries, so it can read its own settings.
                            command.ListConfigParms = configParms;
                            result.Add(command);
                        }
                    }
                }
            }

            return result;
        }

        private List<KeyValuePair<string, string>> GetParas(string paraString)
        {
            if (string.IsNullOrWhiteSpace(paraString))
            {
                return null;
            }

            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            // Entries are split on one marker with empty entries dropped, and each entry is then
            // split on a second marker into its key and its raw value.
            var paras = paraString.Split(new string[] { "!@;@" }, StringSplitOptions.RemoveEmptyEntries);
            if (paras.Length > 0)
            {
                string[] keyValue = null;
                foreach (string para in paras)
                {
                    keyValue = para.Split(new string[] { "#$(!" }, StringSplitOptions.None);
                    result.Add(new KeyValuePair<string, string>(keyValue[0], this.GetParaValue(keyValue[1])));
                }
            }

            return result;
        }

        private string GetParaValue(string oriValueString)
        {

            if (string.IsNullOrWhiteSpace(oriValueString))
            {
                return "";
            }

            string text = oriValueString.Trim();
            if (!text.StartsWith("GetFieldValue(") || !text.EndsWith(")"))
            {
                // Plain values come back as given, untrimmed.
                return oriValueString;
            }

            // 14 is the length of "GetFieldValue(" and the extra 1 drops the closing parenthesis;
            // for example, "GetFieldValue(FQty)" has length 19, and Substring(14, 4) yields
            // "FQty".
            string fieldKey = text.Substring(14, text.Length - 15).Trim();
            Field field = base.View.BusinessInfo.GetField(fieldKey);
            if (field == null)
            {
                // An unknown field key yields a null value rather than an error.
                return null;
            }

            // Header fields are read at row 0, while entry fields are read at the entry's current
            // row.
            string key = (field.Entity is HeadEntity) ? "" : field.EntityKey;
            int num = 0;
            if (!string.IsNullOrWhiteSpace(key))
            {
                // An empty entry has no current row to read, so the value is null.
                if (base.View.Model.GetEntryRowCount(key) == 0)
                {
                    return null;
                }

                num = base.View.Model.GetEntryCurrentRowIndex(key);
            }

            if (num < 0)
            {
                return null;
            }

            object value = base.View.Model.GetValue(fieldKey, num);
            if (value == null)
            {
                return "";
            }

            if (value is DynamicObject)
            {
                // Reference values such as base data are reduced to their Id.
                return ((DynamicObject)value)["Id"].ToString();
            }

            return value.ToString();
        }
    }
}
