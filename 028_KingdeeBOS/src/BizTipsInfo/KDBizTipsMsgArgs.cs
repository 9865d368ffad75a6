/*
 * Collects the named string values that describe where a tip arose, such as form, method, bill
 * number, user, machine and OS, and uses them to turn tip text into templates and back. Every
 * named property reads and writes one dictionary through Get and Put. The constructor seeds the
 * machine name and OS version, and SetContext copies the user fields from a Context.
 * RegularMessage swaps concrete field, bill and form values in a message for their placeholders.
 * FillIn goes the other way: it replaces each stored key's placeholder with its value, blanks the
 * placeholders of unset built-in keys, and inserts the current time. Placeholder text always comes
 * from KDBizTipsInfoBase.GetParaPlaceHolder.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Cache;

namespace Kingdee.BOS.BizTipsInfo
{
    [Serializable]
    public class KDBizTipsMsgArgs
    {
        /// <summary>
        /// IsNull treats this text, compared case-insensitively, the same as a blank value.
        /// </summary>
        public const string C_Null = "NaN";
        public const string C_FormId = "FormId";
        public const string C_FormName = "FormName";
        public const string C_BillNo = "BillNo";
        public const string C_FNAME = "FNAME";
        public const string C_MethodName = "MethodName";
        public const string C_UserId = "UserId";
        public const string C_UserName = "UserName";
        public const string C_IpAddress = "IpAddress";
        public const string C_BizTipsNumber = "BizTipsNumber";
        public const string C_ClientInfo = "ClientInfo";
        public const string C_ISV = "ISV";
        public const string C_OSVersion = "OSVersion";

        public const string C_MachineName = "MachineName";
        public const string C_CustomName = "CustomName";


        public const string C_OperationKey = "OperationKey";
        #region OperationKey相关参数  Begin
        public const string C_SubSystemId = "SubSystemId";
        public const string C_TopClassId = "TopClassId";
        public const string C_ConsoleDetailId = "ConsoleDetailId";

        public const string C_ObjectTypeId = "ObjectTypeId";
        public const string C_LayoutId = "LayoutId";
        #endregion OperationKey相关参数  End

        public const string C_ASM_VER = "AsmVer";
        /// <summary>
        /// 社区解决方案代码
        /// </summary>
        public const string C_CommunitySolutionCode = "CommunitySolutionCode";

        public const string C_HasGuardCheckItem = "HasGuardCheckItem";

        public const string C_GuardCheckItems = "GuardCheckItems";

        public const string C_BizTipsSuffix = "BizTipsSuffix";


        /// <summary>
        /// Caps the recursion in ReplaceParameter. The calls run at counter 0 to 10 and each
        /// replaces one occurrence, so at most 11 occurrences of one placeholder are filled per
        /// FillIn pass, and any further ones remain as they are.
        /// </summary>
        private const int C_KeyRepeat_Limit = 10;

        /// <summary>
        /// Built-in keys whose placeholders FillIn always blanks when no value was stored, so a
        /// template never shows them unreplaced.
        /// </summary>
        private static List<string> _innerKeys;

        /// <summary>
        /// Recursion depth for the placeholder currently being replaced; it is reset to 0 whenever
        /// one key's replacement chain ends.
        /// </summary>
        private int _CurKeyRepeat;

        static KDBizTipsMsgArgs()
        {
            _innerKeys = new List<string>();
            _innerKeys.Add(C_FormId);
            _innerKeys.Add(C_MethodName);
            _innerKeys.Add(C_MachineName);
            _innerKeys.Add(C_OSVersion);
            _innerKeys.Add(C_ClientInfo);
            _innerKeys.Add(C_IpAddress);
            _innerKeys.Add(C_UserName);
            _innerKeys.Add(C_UserId);

            _innerKeys.Add(C_SubSystemId);
            _innerKeys.Add(C_ObjectTypeId);
            _innerKeys.Add(C_LayoutId);

            _innerKeys.Add(C_ASM_VER);

            _innerKeys.Add(C_CommunitySolutionCode);
        }

        private Context _ctx;

        /// <summary>
        /// Single store behind every property. Put never writes a null key or value, so setting a
        /// property to null leaves its old value.
        /// </summary>
        private Dictionary<string, string> _dynamicArgs = new Dictionary<string, string>();

        public KDBizTipsMsgArgs()
        {
            // Stores an empty OperationKey so that it reads as "" rather than null; other unset
            // keys read as null through Get.
            OperationKey = string.Empty;
            Put(C_MachineName, System.Environment.MachineName);
            Put(C_OSVersion, System.Environment.OSVersion.VersionString);
        }

        public KDBizTipsMsgArgs(Context ctx)
            : this()
        {
            SetContext(ctx);
        }

        public void SetContext(Context ctx)
        {
            // OperationKey is cleared on every call. With a null ctx the user fields set earlier
            // are kept, but GetContext will return null.
            OperationKey = string.Empty;
            _ctx = ctx;
            if (_ctx != null)
            {
                CustomName = _ctx.CustomName;
                IpAddress = _ctx.IpAddress;
                UserName = _ctx.UserName;
                // UserId is stored as the text of the context's UserId.
                UserId = _ctx.UserId.ToString();
            }
        }

        public Context GetContext()
        {
            return _ctx;
        }

        public string FormId
        {
            get
            {
                return Get(C_FormId);
            }
            set
            {
                Put(C_FormId, value);
            }
        }

        public string FormName
        {
            get
            {
                return Get(C_FormName);
            }
            set
            {
                this.Put(C_FormName, value);
            }
        }

        public string BillNo
        {
            get
            {
                return this.Get(C_BillNo);
            }
            set
            {
                this.Put(C_BillNo, value);
            }
        }

        public string FNAME
        {
            get
            {
                return this.Get(C_FNAME);
            }
            set
            {
                this.Put(C_FNAME, value);
            }
        }

        public string MethodName
        {
            get
            {
                return this.Get(C_MethodName);
            }
            set
            {
                this.Put(C_MethodName, value);
            }
        }

        public string BizTipsNumber
        {
            get
            {
                return this.Get(C_BizTipsNumber);
            }
            set
            {
                this.Put(C_BizTipsNumber, value);
            }
        }

        public string ISV
        {
            get
            {
                return this.Get(C_ISV);
            }
            set
            {
                this.Put(C_ISV, value);
            }
        }

        public string CustomName
        {
            get
            {
                return this.Get(C_CustomName);
            }
            set
            {
                this.Put(C_CustomName, value);
            }
        }

        public string IpAddress
        {
            get
            {
                return this.Get(C_IpAddress);
            }
            set
            {
                this.Put(C_IpAddress, value);
            }
        }

        /// <summary>
        /// 登录名
        /// </summary>
        public string UserName
        {
            get
            {
                return this.Get(C_UserName);
            }
            set
            {
                this.Put(C_UserName, value);
            }
        }

        /// <summary>
        /// 登录Code
        /// </summary>
        public string UserId
        {
            get
            {
                return this.Get(C_UserId);
            }
            set
            {
                this.Put(C_UserId, value);
            }
        }

        public string OperationKey
        {
            get
            {
                return this.Get(C_OperationKey);
            }
            set
            {
                this.Put(C_OperationKey, value);
            }
        }
        /// <summary>
        /// 二级产品标识
        /// </summary>
        public string SubSystemId
        {
            get
            {
                return this.Get(C_SubSystemId);
            }
            set
            {
                this.Put(C_SubSystemId, value);
            }
        }
        /// <summary>
        /// 目标表单--对象类型
        /// </summary>
        public string ObjectTypeId
        {
            get
            {
                return this.Get(C_ObjectTypeId);
            }
            set
            {
                this.Put(C_ObjectTypeId, value);
            }
        }
        /// <summary>
        /// 控制台功能项
        /// </summary>
        public string ConsoleDetailId
        {
            get
            {
                return this.Get(C_ConsoleDetailId);
            }
            set
            {
                this.Put(C_ConsoleDetailId, value);
            }
        }
        /// <summary>
        /// 菜单所属一级分类
        /// </summary>
        public string TopClassId
        {
            get
            {
                return this.Get(C_TopClassId);
            }
            set
            {
                this.Put(C_TopClassId, value);
            }
        }

        /// <summary>
        /// 布局切点ID
        /// </summary>
        public string LayoutId
        {
            get
            {
                return Get(C_LayoutId);
            }
            set
            {
                Put(C_LayoutId, value);
            }
        }

        #region  社区解决方案代码
        /// <summary>
        /// 社区解决方案代码信息
        /// </summary>
        public string CommunitySolutionCode
        {
            get
            {
                // An explicitly set value wins. Otherwise a code is computed on every read and is
                // never stored.
                string strV = Get(C_CommunitySolutionCode);
                if (string.IsNullOrWhiteSpace(strV))
                {
                    // Passes an empty string for the param slot, so the hash covers TopClassId,
                    // SubSystemId, ConsoleDetailId, FormId and BizTipsNumber in that order.
                    strV = GetCommunityErrorSolutionsCode(this.TopClassId, this.SubSystemId,
                        this.ConsoleDetailId, this.FormId, "", this.BizTipsNumber);
                }
                return strV;
            }
            set
            {
                Put(C_CommunitySolutionCode, value);
            }
        }
        /// <summary>
        /// Blank parts become empty strings before concatenation, and the result is the uppercase
        /// MD5 of the joined text. For example, domain "A", module null, bizentity "  ", formid
        /// "F", param "" and tipsnumber "KD1" hash the text "AFKD1". tipsnumber is not trimmed, so
        /// a whitespace-only value stays in the hashed text.
        /// </summary>
        public static string GetCommunityErrorSolutionsCode(string domain, string module,
            string bizentity, string formid, string param, string tipsnumber)
        {
            if (string.IsNullOrWhiteSpace(domain))
            {
                domain = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(module))
            {
                module = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(bizentity))
            {
                bizentity = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(formid))
            {
                formid = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(param))
            {
                param = string.Empty;
            }
            return Util.MD5ComputeUtil.GetMD5UPString(string.Format("{0}{1}{2}{3}{4}{5}", domain, module, bizentity, formid, param, tipsnumber));
        }
        #endregion

        #region AsmVer
        /// <summary>
        /// 物理部署模块版本
        /// </summary>
        public string AsmVer
        {
            get
            {
                // Read lazily: the first read fetches the deployed version from KDBizTipsUtils and
                // stores it through the private setter, and later reads return the stored text. A
                // null version is not stored, because Put ignores nulls.
                string strV = this.Get(C_ASM_VER);
                if (string.IsNullOrWhiteSpace(strV))
                {
                    strV = GetAsmVersion("");
                    this.AsmVer = strV;
                }
                return strV;
            }
            private set
            {
                this.Put(C_ASM_VER, value);
            }
        }
        #endregion

        public string RegularMessage(string msg)
        {
            KDBizTipsMsgArgs args = this;
            string newMessage = msg;
            // FNAME, BillNo and FormName are replaced in that order. Each is skipped when blank or
            // "NaN", and every exact, case-sensitive occurrence of the value becomes its
            // placeholder. So if the FNAME value is contained in BillNo, its part of the bill
            // number is replaced first.
            if (args != null && !args.IsNull(C_FNAME))
            {
                newMessage = newMessage.Replace(args.FNAME, KDBizTipsInfoBase.GetParaPlaceHolder(C_FNAME));
            }
            if (args != null && !args.IsNull(C_BillNo))
            {
                newMessage = newMessage.Replace(args.BillNo, KDBizTipsInfoBase.GetParaPlaceHolder(C_BillNo));
            }
            // IsNameNull checks FormName, so this is the same blank-or-NaN test as the two above.
            if (args != null && !args.IsNameNull())
            {
                newMessage = newMessage.Replace(args.FormName, KDBizTipsInfoBase.GetParaPlaceHolder(C_FormName));
            }
            return newMessage;
        }


        private static string GetAsmVersion(string defVer = "")
        {
            string verString = defVer;

            // The default passed in is handed to KDBizTipsUtils as its fallback.
            verString = KDBizTipsUtils.GetAsmVersion(verString);
            return verString;
        }

        public string BizTipsSuffix
        {
            get
            {
                return this.Get(C_BizTipsSuffix);
            }
            set
            {
                this.Put(C_BizTipsSuffix, value);
            }
        }

        public void Put(string key, string value)
        {
            // Silently ignores null keys and values; there is no way to remove a key through this
            // class.
            if (key != null && value != null)
            {
                this._dynamicArgs[key] = value;
            }
        }

        public bool IsNameNull()
        {
            return IsNull(C_FormName);
        }

        public bool IsNull(string ParamName)
        {
            string paramValue = Get(ParamName);
            // True for a missing key (Get returns null), for whitespace, or for "NaN" in any case.
            return string.IsNullOrWhiteSpace(paramValue)
                || KDBizTipsMsgArgs.C_Null.Equals(paramValue, StringComparison.OrdinalIgnoreCase);
        }

        #region 


        public string FillIn(LocaleValue input)
        {
            // A null LocaleValue gives an empty string rather than null.
            string ret = string.Empty;
            if (input != null)
            {
                string newString = input.ToString();
                ret = FillIn(newString);
            }
            return ret;
        }

        public string FillIn(string input)
        {
            string result = input;

            // Stored values are applied first, so a built-in key that has a value is filled before
            // the blanking loop below could clear its placeholder.
            foreach (KeyValuePair<string, string> keyValue in this._dynamicArgs)
            {
                result = ReplaceParameter(result, keyValue.Key, keyValue.Value);
            }

            //未赋值的_innerKeys占位符替换为空
            foreach (string key in (IEnumerable<string>)_innerKeys)
                result = ReplaceParameter(result, key, "");

            // HH is a 24-hour clock, so 14:05:09 renders as 14:05:09.
            result = ReplaceParameter(result, "DateTime", DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss"));

            // Context values are not applied here; the input comes back unchanged.
            result = this.FillContextIn(result);

            return result;
        }

        /// <summary>
        /// 为避免处理时间过长，此处采用具象化参数处理，不足需进行扩充。
        /// </summary>
        private string ReplaceParameter(string input, string key, string value)
        {
            string result = input;
            // Matching is case-insensitive: the placeholder and the text are compared in
            // lowercase, and the cut is made on the original text at the index found.
            string oldPara = KDBizTipsInfoBase.GetParaPlaceHolder(key).ToLowerInvariant();
            int oldLength = oldPara.Length;

            // Replaces only the first occurrence; the recursion below handles any repeats up to
            // C_KeyRepeat_Limit.
            int from = result.ToLowerInvariant().IndexOf(oldPara);
            if (from >= 0 && oldLength > 0)
            {

                StringBuilder newStr = new StringBuilder();
                if (from > 0)
                {
                    newStr.Append(result.Substring(0, from));
                }
                newStr.Append(value);

                newStr.Append(result.Substring(from + oldLength));

                result = newStr.ToString();
            }
            from = result.ToLowerInvariant().IndexOf(oldPara);
            // A value that itself contains the placeholder would be found again here, and the
            // counter cap is what ends that loop.
            if (from >= 0 && oldLength > 0 && _CurKeyRepeat < C_KeyRepeat_Limit)
            {
                //继续递归
                _CurKeyRepeat++;
                result = ReplaceParameter(result, key, value);
            }
            else
            {
                _CurKeyRepeat = 0;
            }
            return result;
        }

        /// <summary>
        /// 替换全局上下文信息
        /// </summary>
        private string FillContextIn(string input)
        {
            string result = input;
            return result;
        }

        public string Get(string key)
        {
            string result = string.Empty;
            // On a miss TryGetValue overwrites the empty default with null, so an unset key
            // returns null, not "".
            this._dynamicArgs.TryGetValue(key, out result);
            return result;
        }
        #endregion
    }
}
