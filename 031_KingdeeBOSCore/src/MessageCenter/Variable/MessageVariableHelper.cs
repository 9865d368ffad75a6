/*
 * Helper for message-template variables. It finds {…} placeholders in text, substitutes values
 * into plain or multi-language (LocaleValue) text, converts any variable into a
 * BusinessFieldMessageVariable, and splits a MessageVariableCollection by ApplyMode. Parsing keeps
 * the braces, so a variable's Key is the whole placeholder, e.g. "{Bill.FNumber}". The LocaleValue
 * overloads differ in ownership: ReplaceByMessageVariableValue returns a new value, while
 * ReplaceLocaleValue edits the one passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.MessageCenter;
using System.Threading;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息变量处理帮助类
    /// </summary>
    public static class MessageVariableHelper
    {
        /// <summary>
        /// 根据传入的文本获取消息变量列表（目前支持 {，} 中间的内容）
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static List<MessageVariable> GetVeriableListFromString(string inputString)
        {
            List<MessageVariable> messageVariables = new List<MessageVariable>();

            // The pattern needs at least one letter, digit, underscore or dot between the braces.
            // In "Dear {Name}, bill {Bill.FNo} {x-y} {}" it yields "{Name}" and "{Bill.FNo}" but
            // not "{x-y}" or "{}". A null inputString makes Regex.Match throw.
            Match match = Regex.Match(inputString, @"{[A-Za-z0-9_\.]+}");

            if (match.Success)
            {
                while (match.Success)
                {
                    // Only Key is set, and it keeps the braces; a repeated placeholder gives a
                    // repeated variable.
                    string matchString = match.Value;
                    //3、新增业务数据变量，格式为 {业务实体标识.业务字段}
                    messageVariables.Add(new BusinessInfoMessageVariable(matchString));
                    match = match.NextMatch();
                }

            }

            return messageVariables;
        }
        /// <summary>
        /// 根据传入的文本获取消息变量列表（目前支持 {，} 中间的内容）
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static List<string> GetVeriableFiledsFromString(string inputString)
        {
            List<string> messageFields = new List<string>();

            // Same scan as GetVeriableListFromString, but it returns the raw placeholder strings,
            // braces and duplicates included, in text order.
            Match match = Regex.Match(inputString, @"{[A-Za-z0-9_\.]+}");

            if (match.Success)
            {
                while (match.Success)
                {
                    string matchString = match.Value;
                    //3、新增业务数据变量，格式为 {业务实体标识.业务字段}
                    messageFields.Add(matchString);
                    match = match.NextMatch();
                }

            }

            return messageFields;
        }
        /// <summary>
        /// 根据传入的消息-值字典替换，传入的文本的变量（目前只支持全名称）
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="messageVariableValueCollection"></param>
        /// <returns></returns>
        public static string ReplaceByMessageVariableValue(string strValue, MessageVariableValueCollection messageVariableValueCollection)
        {
            // With no values to apply, the input is returned unchanged, even when it is null.
            if (messageVariableValueCollection == null || messageVariableValueCollection.Count() == 0)
            {
                return strValue;
            }
            if (strValue == null)
            {
                return strValue;
            }
            var sb = strValue;
            foreach (var mv in messageVariableValueCollection)
            {
                // Each key is replaced literally (ordinal, case-sensitive String.Replace) in
                // collection order, and a null value erases the placeholder. For example, "{Qty}
                // pcs {Unit}" with {Qty}=5 and {Unit}=null gives "5 pcs ".
                sb = sb.Replace(mv.Key, mv.Value == null ? String.Empty : mv.Value.ToString());
            }
            return sb;
        }
        /// <summary>
        /// 根据传入的消息-值字典替换，传入的多语言文本的消息变量替换
        /// </summary>
        /// <param name="localeValue"></param>
        /// <param name="messageVariableValueCollection"></param>
        /// <returns></returns>
        public static LocaleValue ReplaceByMessageVariableValue(LocaleValue localeValue, MessageVariableValueCollection messageVariableValueCollection)
        {
            // Returned for null input, so callers always get a non-null LocaleValue.
            LocaleValue variable = new LocaleValue();
            if (localeValue == null)
            {
                return variable;
            }
            if (messageVariableValueCollection == null || messageVariableValueCollection.Count() == 0)
            {
                // Returns the same instance, not a copy, so the result may be shared with the
                // caller's input.
                return localeValue;
            }
            string result;
            foreach (KeyValuePair<int, string> item in localeValue)
            {
                result = item.Value;

                // Null or empty texts are copied without substitution, so every language entry is
                // kept.
                if (!string.IsNullOrEmpty(result))
                {
                    foreach (var mv in messageVariableValueCollection)
                    {
                        result = result.Replace(mv.Key, mv.Value == null ? String.Empty : mv.Value.ToString());
                    }
                }
                // Writes into the new object; the input LocaleValue is not modified.
                variable[item.Key] = result;
            }

            return variable;
        }
        /// <summary>
        /// 根据传入的变量 replace 新值
        /// </summary>
        /// <param name="localeValue"></param>
        /// <param name="variableKey"></param>
        /// <param name="newValue"></param>
        public static void ReplaceLocaleValue(LocaleValue localeValue, string variableKey, string newValue)
        {
            Boolean hasVariable = false;

            // A blank key is a no-op, which keeps an empty string out of Contains and Replace.
            if (string.IsNullOrWhiteSpace(variableKey))
            {
                return;
            }
            // A blank newValue becomes empty, so the placeholder is simply removed.
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            // Changed texts are collected separately because localeValue cannot be written while
            // it is being enumerated.
            LocaleValue localValue = new LocaleValue();
            foreach (KeyValuePair<int, string> item in localeValue)
            {
                // Only languages whose text contains the key are rewritten; entries without it
                // keep their text.
                if (item.Value.Contains(variableKey))
                {
                    hasVariable = true;
                    localValue[item.Key] = item.Value.Replace(variableKey, newValue);
                }
            }

            // Copies the changed entries back into the caller's LocaleValue in place.
            if (hasVariable)
            {
                foreach (KeyValuePair<int, string> item in localValue)
                {
                    localeValue[item.Key] = item.Value;
                }
            }


        }
        /// <summary>
        /// 根据传入的变量 replace 新值
        /// </summary>
        /// <param name="localeValue"></param>
        /// <param name="variableKey"></param>
        /// <param name="newValue"></param>
        public static void ReplaceLocaleValue(LocaleValue localeValue, string variableKey, LocaleValue newValue)
        {
            if (string.IsNullOrWhiteSpace(variableKey))
            {
                return;
            }
            if (newValue == null)
            {
                // A null replacement becomes empty text under the current culture's LCID, or under
                // 2052 when there is no current culture.
                newValue = new LocaleValue("", (Thread.CurrentThread.CurrentCulture == null) ? 2052 : Thread.CurrentThread.CurrentCulture.LCID);
            }

            Boolean hasVariable = false;
            LocaleValue localValue = new LocaleValue();
            foreach (KeyValuePair<int, string> item in localeValue)
            {
                if (item.Value.Contains(variableKey))
                {
                    hasVariable = true;
                    // The replacement text is looked up under the same language key as the text
                    // being rewritten.
                    var value = newValue[item.Key];
                    localValue[item.Key] = item.Value.Replace(variableKey, value);
                }
            }
            if (hasVariable)
            {
                foreach (KeyValuePair<int, string> item in localValue)
                {
                    localeValue[item.Key] = item.Value;
                }
            }
        }
        /// <summary>
        /// 变量转换，BusinessInfoMessageVariable转成BusinessFieldMessageVariable，由于SendMessageBySql等方法，要使用BusinessFieldMessageVariable类上的Field属性
        /// </summary>
        /// <param name="messageVariable"></param>
        /// <returns></returns>
        public static BusinessFieldMessageVariable ConvertBusinessFieldVariable(this MessageVariable messageVariable)
        {
            // Works on any MessageVariable. Key, FieldKey, Name and ApplyMode are always copied;
            // ObjectTypeId, EntityKey, SummaryCategory and Category come only from a
            // BusinessInfoMessageVariable, otherwise they are empty or the enum's zero value.
            // Field and ColumnWidth stay unset.
            BusinessFieldMessageVariable businessFieldMessageVariable = new BusinessFieldMessageVariable(messageVariable.Key)
            {
                FieldKey = messageVariable.FieldKey,
                Name = messageVariable.Name,
                ObjectTypeId = messageVariable is BusinessInfoMessageVariable ? (messageVariable as BusinessInfoMessageVariable).ObjectTypeId : string.Empty,
                EntityKey = messageVariable is BusinessInfoMessageVariable ? (messageVariable as BusinessInfoMessageVariable).EntityKey : string.Empty,
                ApplyMode = messageVariable.ApplyMode,
                SummaryCategory = messageVariable is BusinessInfoMessageVariable ? (messageVariable as BusinessInfoMessageVariable).SummaryCategory : 0,
                Category = messageVariable is BusinessInfoMessageVariable ? (messageVariable as BusinessInfoMessageVariable).Category : 0
            };
            return businessFieldMessageVariable;
        }
        /// <summary>
        /// 获取普通实体类型变量集合
        /// </summary>
        /// <param name="messageVariableCollection"></param>
        /// <returns></returns>
        public static MessageVariableCollection GetNormalMessageVariableCollection(this MessageVariableCollection messageVariableCollection)
        {
            MessageVariableCollection messageVariableCollection1 = new MessageVariableCollection();
            foreach (var varaible in messageVariableCollection)
            {
                // The result holds the same variable objects, filtered by ApplyMode; modes other
                // than Normal and Table land in neither result.
                if (varaible.ApplyMode == MessageVariableApplyMode.Normal)
                {
                    messageVariableCollection1.Add(varaible);
                }
            }

            return messageVariableCollection1;


        }
        /// <summary>
        /// 获取明细类型变量集合
        /// </summary>
        /// <param name="messageVariableCollection"></param>
        /// <returns></returns>
        public static MessageVariableCollection GetTableMessageVariableCollection(this MessageVariableCollection messageVariableCollection)
        {
            MessageVariableCollection messageVariableCollection1 = new MessageVariableCollection();
            foreach (var varaible in messageVariableCollection)
            {
                // Same filter as GetNormalMessageVariableCollection, but for Table mode.
                if (varaible.ApplyMode == MessageVariableApplyMode.Table)
                {
                    messageVariableCollection1.Add(varaible);
                }
            }

            return messageVariableCollection1;


        }


    }
}
