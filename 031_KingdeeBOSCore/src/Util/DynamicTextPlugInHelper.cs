/*
 * Validates and rewrites text in which variables are written between braces, checking each name
 * against the variable list given to the constructor. The validators walk the text one character
 * at a time and stop at the first fault. They report the 1-based position of the offending brace,
 * either through out strings or through a ResultInfo carrying a BTipMessageInfo. The converters
 * split the text on '{'. They replace each placeholder name with the matching variable's Key
 * (design to run time), or a Key with its name (run time back to designer). The LocaleValue
 * overloads apply the string conversion to each locale in turn. All lookups compare
 * case-insensitively over Veriablelist in list order. An integer mode chooses how a name must
 * match: by Name alone, by EntityName.Name, or by either.
 */
namespace Kingdee.BOS.Core.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS;
    using Kingdee.BOS.BusinessEntity;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Warn.Message;
    using Kingdee.BOS.Util;
    /// <summary>
    /// Beyond the view, the only state is the variable list, which is shared by every check and
    /// conversion, so one instance can handle any number of texts in any order.
    /// </summary>
    public class DynamicTextPlugInHelper
    {
        public IDynamicFormView View { get; private set; }
        /// <summary>
        /// Scanned front to back by every lookup, where the first case-insensitive match wins; with
        /// two entries of the same name, the earlier entry's Key is the one written out.
        /// </summary>
        public List<WarnMessageVeriable> Veriablelist { get; private set; }
        /// <summary>
        /// Both arguments are kept by reference, so later changes to the caller's list show up in
        /// every later lookup.
        /// </summary>
        public DynamicTextPlugInHelper(IDynamicFormView view, List<WarnMessageVeriable> veriablelist)
        {
            this.View = view;
            this.Veriablelist = veriablelist;
        }

        /// <summary>
        /// Checks placeholder syntax and names and returns false at the first fault, with errTitle
        /// prefixed by fieldName and detailsMsg naming the 1-based position. CheckVariable picks
        /// the name rule: 0 uses CheckVariableName, 1 uses WarnMessageVeriableCheckVariableName and
        /// 2 uses SenderRuleVeriableCheckVariableName. Any other value skips the name check, so any
        /// non-empty name is accepted. The out strings are empty when the method returns true.
        /// </summary>
        public bool CheckDynamicText(string dynamicText, string fieldName, out string errTitle, out string detailsMsg, int CheckVariable = 0)
        {
            errTitle = string.Empty;
            detailsMsg = string.Empty;
            // index only moves forward; a well-formed placeholder is skipped whole, so its inner
            // characters are never seen by the switch.
            int index = 0;
            int length = dynamicText.Length;
            while (index < length)
            {
                switch (dynamicText[index])
                {
                    // At an opening brace the checks run in a fixed order: brace at end of text,
                    // empty braces, no closing brace, an opening brace inside, then an unknown
                    // name. Each failure returns at once.
                    case '{':
                        // A brace in the last slot has no room for a name; for "ab{" the index is
                        // 2 and the reported position is 3.
                        if (index == (length - 1))
                        {
                            errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            return false;
                        }
                        // Checked before searching the rest of the text, so "{}" gets the
                        // empty-braces message rather than a name error.
                        if (dynamicText[index + 1] == '}')
                        {
                            errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确, 不能包含空{}!", "002014030014224", SubSystemType.GL, new object[0]);
                            detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", 不能包含空{}", "002014030014227", SubSystemType.GL, new object[0]));
                            return false;
                        }
                        // str is everything after this brace, and its first '}' closes the
                        // placeholder.
                        string str = dynamicText.Substring(index + 1);
                        if (str.IndexOf("}") == -1)
                        {
                            errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            return false;
                        }
                        // For "x{A}y" with index 1, str is "A}y" and the name is "A".
                        string variableName = str.Substring(0, str.IndexOf("}"));
                        // The name ends at the first '}', so a '{' inside it means a second
                        // opening brace came before the close. For "{a{b}" the name is "a{b", and
                        // the error is reported at position 1.
                        if ((variableName.IndexOf("{") != -1) || (variableName.IndexOf("}") != -1))
                        {
                            errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}不能嵌套!", "002014030014230", SubSystemType.GL, new object[0]);
                            detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",内层包含嵌套的{}", "002014030014233", SubSystemType.GL, new object[0]));
                            return false;
                        }
                        // Only the selected rule runs; the three failure branches build the same
                        // messages.
                        if (CheckVariable == 0)
                        {
                            if (!this.CheckVariableName(variableName))
                            {
                                errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                return false;
                            }
                        }
                        else if (CheckVariable == 1)
                        {
                            if (!this.WarnMessageVeriableCheckVariableName(variableName))
                            {
                                errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                return false;
                            }
                        }
                        else                        if (((CheckVariable == 2) && !this.SenderRuleVeriableCheckVariableName(variableName)))
                        {
                            errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                            detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                            return false;
                        }
                        // Moves past the closing brace. For "x{A}y" the index goes 1 → 1+1+1 = 3
                        // (the '}'), then to 4, the 'y'.
                        index = (index + str.IndexOf("}")) + 1;
                        index++;
                        break;

                    // A pipe is passed over like any ordinary character.
                    case '|':
                        index++;
                        break;

                    // Closing braces that belong to a placeholder are skipped with it, so one
                    // reached here has no opening brace before it.
                    case '}':
                        errTitle = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                        detailsMsg = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                        return false;

                    default:
                        index++;
                        break;
                }
            }
            // Also reached for an empty string, which has no placeholders to fault.
            return true;
        }
        /// <summary>
        /// Applies the same rules and order as CheckDynamicText but returns a ResultInfo. On
        /// failure, Title is prefixed by fieldName, Content holds the position text and Message
        /// copies Content. NumberCode identifies which rule failed, and Parameters carry the
        /// position. variableType selects the name rule the same way CheckVariable does.
        /// </summary>
        public ResultInfo<BTipMessageInfo> ValidateDynamicText(string dynamicText, string fieldName, int variableType = 0)
        {
            ResultInfo<BTipMessageInfo> info = new ResultInfo<BTipMessageInfo>();
            BTipMessageInfo bTipMessageInfo = new BTipMessageInfo();
            info.Result = bTipMessageInfo;
            bTipMessageInfo.Title = string.Empty;
            bTipMessageInfo.Content = string.Empty;
            int index = 0;
            int length = dynamicText.Length;
            // Set before scanning, so the field name parameter is present on success as well as on
            // every failure.
            bTipMessageInfo.Parameters["W.FFieldName"] = fieldName;
            while (index < length)
            {
                switch (dynamicText[index])
                {
                    case '{':
                        if (index == (length - 1))
                        {
                            bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            // The same 1-based position shown in Content, stored as a string
                            // parameter.
                            bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR1";
                            info.Message = bTipMessageInfo.Content;
                            info.Successful = false;
                            return info;
                        }
                        if (dynamicText[index + 1] == '}')
                        {
                            bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确, 不能包含空{}!", "002014030014224", SubSystemType.GL, new object[0]);
                            bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", 不能包含空{}", "002014030014227", SubSystemType.GL, new object[0]));
                            bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR2";
                            info.Message = bTipMessageInfo.Content;
                            info.Successful = false;
                            return info;
                        }
                        string str = dynamicText.Substring(index + 1);
                        if (str.IndexOf("}") == -1)
                        {
                            bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            // This code is shared with the stray closing brace case below, so a
                            // missing close and an unmatched close cannot be told apart by
                            // NumberCode alone.
                            bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3";
                            info.Message = bTipMessageInfo.Content;
                            info.Successful = false;
                            return info;
                        }
                        string variableName = str.Substring(0, str.IndexOf("}"));
                        if ((variableName.IndexOf("{") != -1) || (variableName.IndexOf("}") != -1))
                        {
                            bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}不能嵌套!", "002014030014230", SubSystemType.GL, new object[0]);
                            bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",内层包含嵌套的{}", "002014030014233", SubSystemType.GL, new object[0]));
                            bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR4";
                            info.Message = bTipMessageInfo.Content;
                            info.Successful = false;
                            return info;
                        }
                        // Modes 0, 1 and 2 choose the name rule. Every unknown-name failure uses
                        // the same NumberCode, whichever rule ran.
                        if (variableType == 0)
                        {
                            if (!this.CheckVariableName(variableName))
                            {
                                bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                                bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                                info.Message = bTipMessageInfo.Content;
                                info.Successful = false;
                                return info;
                            }
                        }
                        else if (variableType == 1)
                        {
                            if (!this.WarnMessageVeriableCheckVariableName(variableName))
                            {
                                bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                                bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                                info.Message = bTipMessageInfo.Content;
                                info.Successful = false;
                                return info;
                            }
                        }
                        else                        if (((variableType == 2) && !this.SenderRuleVeriableCheckVariableName(variableName)))
                        {
                            bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                            bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                            bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                            info.Message = bTipMessageInfo.Content;
                            info.Successful = false;
                            return info;
                        }
                        // Skips to the character after the closing brace, as in CheckDynamicText.
                        index = (index + str.IndexOf("}")) + 1;
                        index++;
                        break;

                    case '|':
                        index++;
                        break;

                    case '}':
                        bTipMessageInfo.Title = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                        bTipMessageInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                        bTipMessageInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                        bTipMessageInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3";
                        info.Message = bTipMessageInfo.Content;
                        info.Successful = false;
                        return info;

                    default:
                        index++;
                        break;
                }
            }
            // Title and Content stay empty on success.
            info.Successful = true;
            return info;
        }
        
        /// <summary>
        /// Rewrites each locale's text in place on the given object and returns that same instance;
        /// a null argument is handed straight back.
        /// </summary>
        public LocaleValue SenderRuleDesignToRunTime(LocaleValue localeValue)
        {
            if (localeValue == null)
                return localeValue;
            // Keys are copied to a list first so the loop does not enumerate the collection it is
            // writing into.
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValue[localeId] = this.SenderRuleDesignToRunTime(localeValue[localeId]);
            }
            return localeValue;
        }
        /// <summary>
        /// Splits on '{' and rebuilds the text, turning each placeholder name into "{" + Key. A
        /// one-part name is matched against Name, and a dotted name against EntityName.Name, as in
        /// SenderRuleVeriableCheckVariableName. For "Hi {Amount}!" the pieces are "Hi " and
        /// "Amount}!". If a variable named Amount has Key K, the result is "Hi {K}!".
        /// </summary>
        private string SenderRuleDesignToRunTime(string dynamicText)
        {
            string result = "";
            
            foreach (string item in dynamicText.Split('{'))
            {
                // A piece with no closing brace is plain text (normally only the piece before the
                // first '{') and is copied unchanged.
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));
                    // otherStr starts at the '}', so the closing brace and any text up to the next
                    // '{' are carried over.
                    string otherStr = item.Substring(item.IndexOf('}'));
                    string[] arrayType = variableName.Split('.');
                    // Text is appended only when a variable matches. A placeholder with no match
                    // drops out of the result along with the text that follows it up to the next
                    // '{'.
                    foreach (var veriable in Veriablelist)
                    {
                        string str = $"{veriable.EntityName}.{veriable.Name}";
                        // For a name without a dot the entity prefix is dropped, so only Name is
                        // compared.
                        if (arrayType.Length == 1)
                            str = veriable.Name;
                        if (StringUtils.EqualsIgnoreCase(str, variableName))
                        {
                            result += "{" + veriable.Key + otherStr;
                            break;
                        }
                    }
                }
                else
                {
                    result += item;
                }
                
            }
            
            return result;
        }
        /// <summary>
        /// Converts each locale's text with the string overload, writing the results back into the
        /// given object, and returns it; a null argument is returned as is.
        /// </summary>
        public LocaleValue DynamicTextDesignToRunTime(LocaleValue localeValue)
        {
            if (localeValue == null)
                return localeValue;
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValue[localeId] = this.DynamicTextDesignToRunTime(localeValue[localeId]);
            }
            return localeValue;
        }
        /// <summary>
        /// Rewrites each locale in place with the EntityName.Name rule. It then returns the object
        /// through LocaleValue's conversion to string rather than returning the LocaleValue itself.
        /// </summary>
        public string WarnMessageVeriableTextToRunTime(LocaleValue localeValue)
        {
            if (localeValue == null)
                return (string)localeValue;
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValue[localeId] = this.WarnMessageVeriableTextToRunTime(localeValue[localeId]);
            }
            return (string)localeValue;
        }
        /// <summary>
        /// Replaces each placeholder with "{" + Key, but only when the whole name equals a
        /// variable's EntityName.Name. A bare name such as "{Amount}" finds no match and is dropped
        /// together with its trailing text.
        /// </summary>
        public string WarnMessageVeriableTextToRunTime(string dynamicText)
        {
            string result = "";
            // For "A{Bill.Amount} B" the pieces are "A" and "Bill.Amount} B". The second becomes
            // "{" + Key + "} B" when Bill.Amount is in the list.
            string[] arr = dynamicText.Split('{');

            for (int i = 0; i < arr.Length; i++)
            {
                string item = arr[i];
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));
                    string otherStr = item.Substring(item.IndexOf('}'));
                    foreach (var veriable in Veriablelist)
                    {
                        string str = $"{veriable.EntityName}.{veriable.Name}";
                        if (StringUtils.EqualsIgnoreCase(str, variableName))
                        {
                            result += "{" + veriable.Key + otherStr;
                            break;
                        }
                    }
                }
                else
                {
                    result += item;
                }
            }
            return result;
        }
        /// <summary>
        /// Design-to-run-time rule that ignores the entity: a dotted name is cut down to its second
        /// part and then matched against Name alone.
        /// </summary>
        public string DynamicTextDesignToRunTime(string dynamicText)
        {
            string result = "";
            foreach (string item in dynamicText.Split('{'))
            {
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));
                    string otherStr = item.Substring(item.IndexOf('}'));
                    string[] arrayType = variableName.Split('.');
                    // "Bill.Amount" becomes "Amount", and "a.b.c" becomes "b". Any entity part is
                    // not compared, so the first variable with that Name wins whatever its entity.
                    if (arrayType.Length > 1)
                    {
                        variableName = variableName.Split('.')[1];
                    }
                    foreach (var veriable in Veriablelist)
                    {
                        if (StringUtils.EqualsIgnoreCase(veriable.Name, variableName))
                        {
                            result += "{" + veriable.Key + otherStr;
                            break;
                        }
                    }
                }
                else
                {
                    result += item;
                }
            }
            return result;

        }
        /// <summary>
        /// Maps each locale's run-time text back to designer text in place and returns the same
        /// object; a null argument is returned as is.
        /// </summary>
        public LocaleValue DynamicTextRunTimeToDesigner(LocaleValue localeValue)
        {
            if (localeValue == null)
                return localeValue;
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValue[localeId] = this.DynamicTextRunTimeToDesigner(localeValue[localeId]);
            }
            return localeValue;
        }

        /// <summary>
        /// 确保动态文本中包含的校验规则变量都在下面的列表中
        /// </summary>
        public List<WarnMessageVeriable> WarnMessageExistsVaribales(List<WarnMessageVeriable> list, string dynamicText)
        {
            // Works on a copy, so the caller's list is not changed. Each placeholder must equal a
            // variable's full EntityName.Name to be added.
            var veriableList = list.ToList();
            foreach (var item in dynamicText.Split('{'))
            {
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));

                    foreach (var veriable in Veriablelist)
                    {
                        string str = $"{veriable.EntityName}.{veriable.Name}";
                        // The loop stops after the first variable it adds. A match already in the
                        // list does not stop it, so a later entry with the same full name can
                        // still be added.
                        if (StringUtils.EqualsIgnoreCase(variableName, str) && !veriableList.Contains(veriable))
                        {
                            veriableList.Add(veriable);
                            break;
                        }
                    }
                }
            }
            return veriableList;
        }

        /// <summary>
        /// 确保动态文本中包含的校验规则变量都在下面的列表中
        /// </summary>
        public List<WarnMessageVeriable> ExistsVaribales(List<WarnMessageVeriable> list, string dynamicText)
        {
            // Unlike WarnMessageExistsVaribales, this adds to the caller's list itself and returns
            // that same list. Each placeholder is compared whole against Name, with no dot
            // splitting, so "Bill.Amount" only matches a variable whose Name is that exact string.
            foreach (var item in dynamicText.Split('{'))
            {
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));

                    foreach (var veriable in Veriablelist)
                    {
                        if (StringUtils.EqualsIgnoreCase(veriable.Name, variableName) && !list.Contains(veriable))
                        {
                            list.Add(veriable);
                            break;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Reverses the design-to-run-time conversion by matching each placeholder against Key. A
        /// match is written back as "{EntityName.Name}". As with the other converters, a
        /// placeholder with no matching Key drops out along with its trailing text.
        /// </summary>
        public string DynamicTextRunTimeToDesigner(string dynamicText)
        {
            string result = "";

            foreach (string item in dynamicText.Split('{'))
            {
                if (item.Contains('}'))
                {
                    string variableName = item.Substring(0, item.IndexOf('}'));
                    string otherStr = item.Substring(item.IndexOf('}'));
                    foreach (var veriable in Veriablelist)
                    {
                        // These two names are written back as the bare Name with no entity prefix,
                        // when a variable's Key equals them.
                        if (StringUtils.EqualsIgnoreCase(variableName, "WarnResult.Count") || StringUtils.EqualsIgnoreCase(variableName, "WarnResult.BillCount"))
                        {
                            if (StringUtils.EqualsIgnoreCase(veriable.Key, variableName))
                            {
                                result += "{" + veriable.Name + otherStr;
                                break;
                            }
                        }
                        // Every other Key match gets the entity-qualified form.
                        if (StringUtils.EqualsIgnoreCase(veriable.Key, variableName))
                        {
                            result += "{" + veriable.EntityName + "." + veriable.Name + otherStr;
                            break;
                        }
                    }
                }
                else
                {
                    result += item;
                }
            }
            return result;

        }

        /// <summary>
        /// For a name without a dot, it matches Name alone. For a dotted name, it must equal
        /// EntityName.Name; "Amount" and "Bill.Amount" can both pass for the same variable.
        /// </summary>
        private bool SenderRuleVeriableCheckVariableName(string variableName)
        {
            string[] arrayType = variableName.Split('.');
            foreach (var veriable in Veriablelist)
            {
                if (arrayType.Length == 1)
                {
                    if (StringUtils.EqualsIgnoreCase(veriable.Name, variableName))
                    {
                        return true;
                    }
                    continue;
                }
                string str = $"{veriable.EntityName}.{veriable.Name}";
                if (StringUtils.EqualsIgnoreCase(str, variableName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Accepts only the full EntityName.Name form, so a bare "Amount" is rejected even when a
        /// variable has that Name.
        /// </summary>
        private bool WarnMessageVeriableCheckVariableName(string variableName)
        {
            foreach (var veriable in Veriablelist)
            {
               
                string str = $"{veriable.EntityName}.{veriable.Name}";
                if (StringUtils.EqualsIgnoreCase(str, variableName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A dotted name is reduced to its second part before being compared with Name, so
        /// "Other.Amount" passes whenever any variable is named Amount.
        /// </summary>
        private bool CheckVariableName(string variableName)
        {
            string[] arrayType = variableName.Split('.');
            if (arrayType.Length > 1)
            {
                variableName = variableName.Split('.')[1];
            }
            foreach (var veriable in Veriablelist)
            {
                if (StringUtils.EqualsIgnoreCase(veriable.Name, variableName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks each locale's text after run-time conversion, since replacing names with Keys can
        /// change the length. On the first locale longer than the limit, Result holds that locale
        /// id and Successful is false. A null value, or one that fits, succeeds with Result left at
        /// its default.
        /// </summary>
        public ResultInfo<int> VaildateWarnMessageVeriableTextRunTimeLength(LocaleValue localeValue, int length)
        {
            ResultInfo<int> resultInfo = new ResultInfo<int>();
            resultInfo.Successful = true;
            if (localeValue == null)
                return resultInfo;
            // The conversion produces a new LocaleValue, so the caller's design text is left
            // unchanged.
            LocaleValue runTimeValue = this.ConvertToMessageVeriableRunTimeText(localeValue);
            foreach (KeyValuePair<int, string> item in runTimeValue)
            {
                var currentStr = item.Value;
                // With a limit of 10, a run-time text "{K1} and {K2}" of 13 characters fails for
                // its locale. A text of exactly 10 characters passes.
                if (currentStr.Length > length)
                {
                    resultInfo.Result = item.Key;
                    resultInfo.Successful = false;
                    break;
                }
            }
            return resultInfo;
        }
        /// <summary>
        /// Unlike the other LocaleValue converters, this fills a new LocaleValue and leaves the
        /// input untouched. Each locale uses the EntityName.Name rule; a null argument is returned
        /// as is.
        /// </summary>
        public LocaleValue ConvertToMessageVeriableRunTimeText(LocaleValue localeValue)
        {

            if (localeValue == null)
                return localeValue;
            LocaleValue localeValueTemp = new LocaleValue();
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValueTemp[localeId] = this.WarnMessageVeriableTextToRunTime(localeValue[localeId]);
            }
            return localeValueTemp;
        }

        /// <summary>
        /// Writes the designer form of each locale back into the given object and returns it, in
        /// the same way as the LocaleValue overload of DynamicTextRunTimeToDesigner.
        /// </summary>
        public LocaleValue ConvertToMessageVeriableDesignerText(LocaleValue localeValue)
        {
            if (localeValue == null)
                return localeValue;
            List<int> localeIdList = localeValue.Select(x => x.Key).ToList();
            foreach (int localeId in localeIdList)
            {
                localeValue[localeId] = this.DynamicTextRunTimeToDesigner(localeValue[localeId]);
            }
            return localeValue;
        }

        /// <summary>
        /// Validates every locale's text with ValidateDynamicTextVariable and returns the first
        /// failing result object unchanged. An empty LocaleValue succeeds, and the result then has
        /// an empty Title and Content.
        /// </summary>
        public ResultInfo<BTipMessageInfo> ValidateDynamicText(LocaleValue dynamicText, int texttype)
        {
            ResultInfo<BTipMessageInfo> result = new ResultInfo<BTipMessageInfo>();
            BTipMessageInfo resultInfo = new BTipMessageInfo();
            result.Result = resultInfo;
            resultInfo.Title = string.Empty;
            resultInfo.Content = string.Empty;
            foreach (var item in dynamicText)
            {
                // texttype 0 selects the Name rule and any other value selects the EntityName.Name
                // rule, so only modes 0 and 1 can be reached through this overload.
                ResultInfo<BTipMessageInfo> validateResult = this.ValidateDynamicTextVariable(item.Value,texttype == 0 ? 0 : 1);
                if (!validateResult.Successful)
                {
                    return validateResult;
                }
            }
            result.Successful = true;
            return result;
        }

        /// <summary>
        /// Same scan, checks, positions and NumberCodes as the string ValidateDynamicText. The
        /// Title carries no field name, and no field-name parameter is set, so callers that need
        /// either must add them.
        /// </summary>
        public ResultInfo<BTipMessageInfo> ValidateDynamicTextVariable(string dynamicText, int variableType = 0)
        {
            ResultInfo<BTipMessageInfo> result = new ResultInfo<BTipMessageInfo>();
            BTipMessageInfo resultInfo = new BTipMessageInfo();
            result.Result = resultInfo;
            resultInfo.Title = string.Empty;
            resultInfo.Content = string.Empty;
            int index = 0;
            int length = dynamicText.Length;
            while (index < length)
            {
                switch (dynamicText[index])
                {
                    case '{':
                        if (index == (length - 1))
                        {
                            // The title is the resource text alone, without the field name in
                            // front.
                            resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR1";
                            result.Message = resultInfo.Content;
                            result.Successful = false;
                            return result;
                        }
                        if (dynamicText[index + 1] == '}')
                        {
                            resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确, 不能包含空{}!", "002014030014224", SubSystemType.GL, new object[0]);
                            resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", 不能包含空{}", "002014030014227", SubSystemType.GL, new object[0]));
                            resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR2";
                            result.Message = resultInfo.Content;
                            result.Successful = false;
                            return result;
                        }
                        string str = dynamicText.Substring(index + 1);
                        if (str.IndexOf("}") == -1)
                        {
                            resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                            resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                            resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3";
                            result.Message = resultInfo.Content;
                            result.Successful = false;
                            return result;
                        }
                        string variableName = str.Substring(0, str.IndexOf("}"));
                        if ((variableName.IndexOf("{") != -1) || (variableName.IndexOf("}") != -1))
                        {
                            resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确，{}不能嵌套!", "002014030014230", SubSystemType.GL, new object[0]);
                            resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",内层包含嵌套的{}", "002014030014233", SubSystemType.GL, new object[0]));
                            resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                            resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR4";
                            result.Message = resultInfo.Content;
                            result.Successful = false;
                            return result;
                        }
                        // Mode 0 checks Name after cutting any dotted prefix, 1 requires
                        // EntityName.Name, and 2 accepts either. Any other value leaves the name
                        // unchecked.
                        if (variableType == 0)
                        {
                            if (!this.CheckVariableName(variableName))
                            {
                                resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                                resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                                result.Message = resultInfo.Content;
                                result.Successful = false;
                                return result;
                            }
                        }
                        else if (variableType == 1)
                        {
                            if (!this.WarnMessageVeriableCheckVariableName(variableName))
                            {
                                resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                                resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                                result.Message = resultInfo.Content;
                                result.Successful = false;
                                return result;
                            }
                        }
                        else
                        if (variableType == 2)
                        {
                            if (!this.SenderRuleVeriableCheckVariableName(variableName))
                            {
                                resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002014030014236", SubSystemType.GL, new object[0]);
                                resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002014030014239", SubSystemType.GL, new object[0]));
                                resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                                resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";
                                result.Message = resultInfo.Content;
                                result.Successful = false;
                                return result;
                            }
                        }
                        // Moves past the closing brace; for "{AB}c" at index 0 the index becomes
                        // 0+2+1 = 3, then 4, the 'c'.
                        index = (index + str.IndexOf("}")) + 1;
                        index++;
                        break;

                    case '|':
                        index++;
                        break;

                    // Only an unmatched closing brace reaches here, since a matched one is skipped
                    // along with its placeholder.
                    case '}':
                        resultInfo.Title = ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002014030014215", SubSystemType.GL, new object[0]);
                        resultInfo.Content = ResManager.LoadKDString("位置", "002014030014218", SubSystemType.GL, new object[0]) + (((index + 1)).ToString() + ResManager.LoadKDString(", { 后面必须有 } ", "002014030014221", SubSystemType.GL, new object[0]));
                        resultInfo.Parameters["W.FTEXTINDEX"] = (index + 1).ToString();
                        resultInfo.NumberCode = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3";
                        result.Message = resultInfo.Content;
                        result.Successful = false;
                        return result;

                    default:
                        index++;
                        break;
                }
            }
            // Reached only when every placeholder passed; an empty string also succeeds.
            result.Successful = true;
            return result;
        }

       
    }
}
