/*
 * Helpers for the mobile forms. They build redirect URLs for light apps, X apps and H5 pages from
 * a MobUrlArgs, which GetUrlArgs fills from the current request's query string or from the Context
 * when there is no request. Money helpers clone the region NumberFormatInfo and apply currency
 * symbol, placement and decimal settings before "C" formatting. SQL helpers build filter fragments
 * and their SqlParam for IN, equality or table-valued EXISTS conditions. The rest covers period
 * parsing and shifting, toast and control-style calls on an IMobileView, bank background keys and
 * Chinese uppercase amounts.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VersionInfor;
using Kingdee.BOS.Resource;
using IxbeNo.Core.Mobile.Objects;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using Kingdee.BOS.Orm.DataEntity;
using System.IO;

namespace IxbeNo.Core.Mobile.Utils
{
	/// <summary>
	/// 通用工具类
	/// </summary>
	public class MobCommonUtils
	{
		/// <summary>
		/// Walks the current stack and returns the reflected type name of the frame at index. Frame
		/// 0 is this method and frame 1 is its direct caller, so the default of 2 names the class
		/// of the caller's caller.
		/// </summary>
		public static string GetCallClassName(int index = 2)
		{
			StackTrace st = new StackTrace();
			StackFrame sf = st.GetFrame(index);
			MethodBase current = sf.GetMethod();
			return current.ReflectedType.Name;
		}

        /// <summary>
        /// 获取[相对路径下]的图片 Base64
        /// 要求必须在 HttpContext 上下文下才可获取 Server 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetBase64Img(string path)
        {
            // Without a live HttpContext the relative path can't be mapped to disk, so an empty
            // string is returned instead of an image.
            string imgBase64 = string.Empty;
            if (HttpContext.Current == null || HttpContext.Current.Server == null)
                return imgBase64;
            string serverPath = HttpContext.Current.Server.MapPath(path);
            imgBase64 = ImageUtil.ImageFileToBase64(serverPath);
            return imgBase64;
        }

        /// <summary>
        /// 检测是否为 升级请求
        /// S1. 基于 MOB09000.6 dmfhandler.aspx文件 文件是否存在
        /// </summary>
        /// <returns></returns>
        public static bool CheckUpgradeVersionTo90()
        {
            //1. 通过文件判断是否存在 dmfhandler.aspx
            string path = PathUtils.GetPhysicalPath("mobile", "dmfhandler.aspx");
            // The check only tests whether the mapped file exists. An existing file means true and
            // a missing one means false.
            try
            {
                return File.Exists(path);
            }
            catch (Exception ioex)
            {
                var logStr = string.Format("{0} {1}", path ?? "", ioex.Message);
                Logger.Error("MOB MobCommonUtils", logStr, ioex);
                // Any exception while probing is logged with the path and then treated the same as
                // "upgraded", so callers take the upgraded branch on failure.
                return true; //如果 出错了 我们则认为是升级
            }
        }

		/// <summary>
		/// 期间值转化为枚举
		/// </summary>
		/// <param name="period">期间</param>
		/// <returns></returns>
		public static MobileEnums.PERIOD ParseToEnums(string period)
		{
			// Enum.Parse is case-sensitive here. An undefined name throws ArgumentException and a
			// null string throws ArgumentNullException, so callers of this and of the two period
			// methods below get exceptions rather than a false or default result.
			return (MobileEnums.PERIOD)Enum.Parse(typeof(MobileEnums.PERIOD), period);
        }

		/// <summary>
		/// 是否非法期间值，目前仅限制报表钻取使用
		/// </summary>
		/// <param name="period"></param>
		/// <returns></returns>
		public static bool IsUnexpectedPeriod(string period)
		{
			// Only the six listed periods count as expected. Any other value that Enum.Parse
			// accepts, such as a numeric string, reaches the final return true.
			MobileEnums.PERIOD value = ParseToEnums(period);
			MobileEnums.PERIOD pERIOD = value;
			switch (pERIOD)
			{
				case (MobileEnums.PERIOD.DATE):
				case (MobileEnums.PERIOD.MONTHACCT):
				case (MobileEnums.PERIOD.WEEK):
				case (MobileEnums.PERIOD.MONTH):
				case (MobileEnums.PERIOD.TODAY):
				case (MobileEnums.PERIOD.YEAR):
					return false;
			}
			return true;
		}

		/// <summary>
		/// 指定日期计算上一期间日期
		/// </summary>
		/// <param name="period">期间,</param>
		/// <param name="currentDateTime"></param>
		/// <returns></returns>
		public static DateTime GetLastPeriod(string period, DateTime currentDateTime)
		{
			DateTime lastDateTime = default(DateTime);
			MobileEnums.PERIOD intype = ParseToEnums(period);
			MobileEnums.PERIOD since = intype;
			// Each case shifts back by one period: TODAY by 1 day, WEEK by 7 days, MONTH and YEAR
			// by calendar units. DATE returns the input unchanged. AddMonths clamps the day, so
			// the 31st of a month stepped back into a 30-day month lands on the 30th.
			switch (since)
			{
				case MobileEnums.PERIOD.TODAY:
					lastDateTime = currentDateTime.AddDays(-1.0);
					break;
				case MobileEnums.PERIOD.WEEK:
					lastDateTime = currentDateTime.AddDays(-7.0);
					break;
				case MobileEnums.PERIOD.MONTH:
					lastDateTime = currentDateTime.AddMonths(-1);
					break;
				case MobileEnums.PERIOD.YEAR:
					lastDateTime = currentDateTime.AddYears(-1);
					break;
				case MobileEnums.PERIOD.DATE:
					lastDateTime = currentDateTime;
					break;
				// Periods without a case here, MONTHACCT among them, return DateTime.MinValue,
				// which callers can test as "no previous period".
				default:
					return DateTime.MinValue;
			}
			return lastDateTime;
		}

        /// <summary>
        /// 获取[当前]的毫秒
        /// </summary>
        /// <param name="nowDate"></param>
        /// <returns></returns>
        public static long GetCurrentTimeMillis(DateTime nowDate)
        {
            // ToUniversalTime treats Unspecified and Local kinds as local time, so the result is
            // the Unix epoch offset in milliseconds of the local instant. A Utc-kind input is used
            // as is.
            DateTime utcDate = nowDate.ToUniversalTime();
            return (long)(utcDate - Jan1st1970).TotalMilliseconds;
        }

		/// <summary>
		/// 对金额数值进行 格式化
		/// </summary>
		///<param name="amount">金额值</param>
		///<param name="digits">小数位数</param>
		///<param name="unit">计量单位</param>
		/// <returns></returns>
		public static decimal AmountFormat(decimal amount, int digits, out string unit)
		{
			// The unit is chosen from the digit count of the integer part of the decimal's string
			// form, taken before the first '.'.
			string strAmount = amount.ToString();
			unit = string.Empty;
			string[] items = strAmount.Split('.');
			var intPartLength = items[0].Length;
			// With 5 to 8 integer digits the value is shown in units of ten thousand. For example
			// 123456.789 with digits 2 has 6 digits, so it becomes 12.3456789 rounded to 12.35 and
			// unit is set to the 万 resource.
			if (intPartLength >= 5 && intPartLength < 9)
			{
				unit = ResManager.LoadKDString("万", "002405000004048", Kingdee.BOS.Resource.SubSystemType.MOBILEMANAGEMENT);
				return amount = Math.Round(amount / 10000, digits, MidpointRounding.AwayFromZero);
			}
			else if (intPartLength >= 9)
			{
				unit = ResManager.LoadKDString("亿", "002405000004049", Kingdee.BOS.Resource.SubSystemType.MOBILEMANAGEMENT);
                // With 9 or more integer digits the value is divided by one hundred million. For
                // example 123456789 with digits 2 gives 1.23 with the 亿 unit. Fewer than 5 digits
                // only rounds and leaves unit empty.
                return amount = Math.Round(amount / 100000000, digits, MidpointRounding.AwayFromZero);
			}
			return amount = Math.Round(amount, digits, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 获取货币格式
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="isShowSysmbol">是否显示货币符号</param>
		/// <param name="sysmbol">货币符号</param>
		/// <param name="digits">金额小数位</param>
		/// <param name="formatOrder">显示顺序:货币符号大于金额; 1是货币符号在前，2是货币符号在后</param>
		public static System.Globalization.NumberFormatInfo GetMoneyFormat(Context ctx, bool isShowSysmbol, string sysmbol, int digits = 2, int formatOrder = 1)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			// The region format is cloned so that the symbol and digit changes below never alter
			// the shared Context region settings. A clone that isn't a NumberFormatInfo makes the
			// method return null.
			var numberFormatInfo = ctx.Region.NumberFormat.Clone() as System.Globalization.NumberFormatInfo;      // 货币格式
			if (numberFormatInfo == null)
			{
				return null;
			}
			if (isShowSysmbol)
			{                
				numberFormatInfo.CurrencySymbol = ObjectUtils.IsNullOrEmpty(sysmbol) ? string.Empty : sysmbol;
				// In .NET, negative pattern 2 with positive pattern 0 puts the symbol first ($-n,
				// $n), and 5 with 1 puts it after (-n$, n$). Any other formatOrder keeps the
				// region's own patterns, and a null or empty symbol becomes an empty string.
				switch (formatOrder)
				{
					case 1:
						numberFormatInfo.CurrencyNegativePattern = 2;
						numberFormatInfo.CurrencyPositivePattern = 0;
						break;
					case 2:
                        numberFormatInfo.CurrencyNegativePattern = 5;
                        numberFormatInfo.CurrencyPositivePattern = 1;					
						break;
				}
			}
			// Digits of 0, or outside 1 to 99, leave the region's decimal digits in place. The
			// currency-object overload below also accepts 0.
			if (digits > 0 && digits <= 99)
			{
				numberFormatInfo.CurrencyDecimalDigits = digits;
				numberFormatInfo.NumberDecimalDigits = digits;
			}
			return numberFormatInfo;
		}

		/// <summary>
		/// 获取货币格式
		/// </summary>
		public static System.Globalization.NumberFormatInfo GetMoneyFormat(Context ctx, DynamicObject currency,bool isPrice)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			if (currency == null)
				throw new ArgumentNullException("currency");
			var numberFormatInfo = ctx.Region.NumberFormat.Clone() as System.Globalization.NumberFormatInfo;      // 货币格式
			if (numberFormatInfo == null)
			{
				return null;
			}
			// Missing properties fall back to the defaults passed here: no symbol shown, format
			// order 0 (region patterns kept), and 0 decimal digits.
			bool isShowSysmbol = ExtendUtil.GetPropertyValue(currency, "IsShowCSymbol", false);
			string sysmbol = ExtendUtil.GetPropertyValue<string>(currency, "Sysmbol");
			int formatOrder = ExtendUtil.GetPropertyValue(currency, "FormatOrder", 0);
			string digitsPropertyName = isPrice ? "PriceDigits" : "AmountDigits";
			var digits = ExtendUtil.GetPropertyValue(currency, digitsPropertyName, 0);
			if (isShowSysmbol)
			{
				numberFormatInfo.CurrencySymbol = ObjectUtils.IsNullOrEmpty(sysmbol) ? string.Empty : sysmbol;
				switch (formatOrder)
				{
					case 1:
						numberFormatInfo.CurrencyNegativePattern = 2;
						numberFormatInfo.CurrencyPositivePattern = 0;
						break;
					case 2:
						numberFormatInfo.CurrencyNegativePattern = 5;
						numberFormatInfo.CurrencyPositivePattern = 1;
						break;
				}
			}
			// Here 0 is applied as a real setting, so a currency whose digit property is missing
			// or 0 formats with no decimals.
			if (digits >= 0 && digits <= 99)
			{
				numberFormatInfo.CurrencyDecimalDigits = digits;
				numberFormatInfo.NumberDecimalDigits = digits;
			}
			return numberFormatInfo;
		}

		public static string FormatToMoney(Context ctx, DynamicObject currency, decimal value, bool isPrice = false)
		{
			// The "C" format uses the prepared NumberFormatInfo. If GetMoneyFormat returns null,
			// formatting falls back to the current thread culture.
			var moneyFormat = GetMoneyFormat(ctx, currency, isPrice);
			var moneyStr = value.ToString("C", moneyFormat);
			return moneyStr;
		}

		/// <summary>
		/// 格式化 X应用 轻应用跳转 URL
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="formId">表单标识</param>
		/// <param name="formType">表单类型</param>
		/// <param name="otherParams">其他参数</param>
		/// <param name="defaultAppId">默认应用</param>
		/// <returns></returns>
		public static string FormatXLightAppRedirectUrl(Context ctx, string formId, string formType, string otherParams, string defaultAppId = "")
		{
			MobUrlArgs args = GetUrlArgs(ctx, defaultAppId);
			// appId is filled only when the entry role is "XT" and is otherwise left empty. A
			// fresh GUID becomes the pageId on every call, and otherParams is appended verbatim,
			// so it must start with "&" to form a valid query.
			var urlBase = string.Format("../../xmobile/index.mb#/form?appId={0}&formId={1}&formType={2}&menuformId=&menupageId=&acctid={3}&wxappid={4}&entryrole={5}&pageId={6}&lcid={7}&state=&openstyle=13&dialogHeight=&dialogWidth=&islookup=false&vOffset=-1&hOffset=-1&offsetStyle=&layerOptions&pageopenstyle=", args.EntryRole != "XT" ? "" : args.AppId, formId, formType, args.AcctId, args.WxAppId, args.EntryRole, Convert.ToString(Guid.NewGuid()), ctx.UserLocale.LCID);
			return string.Format("{0}{1}", urlBase, ObjectUtils.IsNullOrEmptyOrWhiteSpace(otherParams) ? "" : otherParams);
		}

        /// <summary>
        /// 格式化 轻应用跳转 URL
        /// </summary>
        public static string FormatLightAppRedirectUrl(string formId, string formType, MobUrlArgs args, string otherParams)
        {
            //根据X应用参数，生成URL
            var urlBase = string.Format("../../mobile/dForm.aspx?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}", args.EntryRole != "XT" ? "" : args.AppId, formId, formType, args.AcctId, args.WxAppId, args.EntryRole);
            // otherParams is appended exactly as given, so a caller passes something like
            // "&billId=5" including the leading ampersand. A blank value adds nothing.
            return string.Format("{0}{1}", urlBase, ObjectUtils.IsNullOrEmptyOrWhiteSpace(otherParams) ? "" : otherParams);
        }

        /// <summary>
        /// 格式化 轻应用跳转 URL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单标识</param>
        /// <param name="formType">表单类型</param>
        /// <param name="args">自定义参数</param>
        /// <param name="otherParams">其他参数</param>
        /// <returns></returns>
        public static string FormatLightAppRedirectUrl(Context ctx, string formId, string formType, MobUrlArgs args, string otherParams)
		{
            // The base light-app URL is built first and the user's LCID is added after it, so any
            // otherParams sit between entryrole and lcid.
            var url = FormatLightAppRedirectUrl(formId, formType, args, otherParams);         
			return string.Format("{0}&lcid={1}", url, ctx.UserLocale.LCID);
		}

		/// <summary>
		/// 格式化 轻应用跳转 URL
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="formId">表单标识</param>
		/// <param name="formType">表单类型</param>
		/// <param name="args">自定义参数</param>
		/// <param name="otherParams">其他参数</param>
		/// <returns></returns>
		public static string FormatLightAppRedirectUrlWithPageId(Context ctx, string formId, string formType, MobUrlArgs args, string otherParams)
		{
			var url = FormatLightAppRedirectUrl(ctx, formId, formType, args, otherParams);
			// The chain is base URL, then lcid, then a new GUID pageId. Each call yields a
			// different pageId.
			return string.Format("{0}&pageId={1}", url, Convert.ToString(Guid.NewGuid()));
		}

		/// <summary>
		/// 轻分析应用，内存型线程模式，跳转URL
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="formType"></param>
		/// <param name="otherParams"></param>
		/// <returns></returns>
		public static string FormatNativeAIRedirectUrlWithPageId(Context ctx, string formId, string formType, MobUrlArgs args, string otherParams)
		{
			var urlBase = string.Format("./dForm.aspx?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}", args.EntryRole != "XT" ? "" : args.AppId, formId, formType, args.AcctId, args.WxAppId, args.EntryRole);
			// Same query layout as the light-app URL but relative to the current folder.
			// otherParams is inserted before lcid and pageId, and whitespace-only values are
			// skipped.
			urlBase = string.IsNullOrWhiteSpace(otherParams) ? urlBase : string.Format("{0}{1}", urlBase, otherParams);
			return string.Format("{0}&lcid={1}&pageId={2}", urlBase, ctx.UserLocale.LCID, Convert.ToString(Guid.NewGuid()));
		}

		/// <summary>
		/// 轻分析X应用，内存型线程模式，跳转URL
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="formType"></param>
		/// <param name="otherParams"></param>
		/// <returns></returns>
		public static string FormatNativeAIRedirectXUrlWithPageId(Context ctx, string formId, string formType, MobUrlArgs args, string otherParams)
		{
			//根据X应用参数，生成URL
			var urlBase = string.Format("../../xmobile/index.html#/form?appId={0}&formId={1}&formType={2}&acctId={3}&wxappId={4}&entryrole={5}", args.EntryRole != "XT" ? "" : args.AppId, formId, formType, args.AcctId, args.WxAppId, args.EntryRole);
			urlBase = string.IsNullOrWhiteSpace(otherParams) ? urlBase : string.Format("{0}{1}", urlBase, otherParams);
			return string.Format("{0}&lcid={1}&pageId={2}", urlBase, ctx.UserLocale.LCID, Convert.ToString(Guid.NewGuid()));
		}

		/// <summary>
		/// 格式化 H5应用 跳转 URL
		/// </summary>
		/// <param name="h5Url">H5请求地址</param>
		/// <param name="args">自定义参数</param>
		/// <returns></returns>
		public static string FormatH5RedirectUrl(string h5Url, MobUrlArgs args)
		{
			var custparam = string.Empty;
			if (HttpContext.Current != null)
			{
				var query = HttpContext.Current.Request.QueryString;
				// custparam is copied from the current request's query string as read and is empty
				// when there is no HttpContext or no such key. The other values come from args.
				custparam = query["custparam"] ?? "";
			}
			var urlBase = string.Format("{0}?appId={1}&acctId={2}&wxappId={3}&entryrole={4}&custparam={5}", h5Url, args.EntryRole != "XT" ? "" : args.AppId, args.AcctId, args.WxAppId, args.EntryRole, custparam);
			return urlBase;
		}

		/// <summary>
		/// 获取url拼接参数
		/// </summary>
		/// <returns></returns>
		public static MobUrlArgs GetUrlArgs(Context ctx, string defaultAppId = "")
		{
			NameValueCollection parameters = null;
			if (HttpContext.Current != null && HttpContext.Current.Request != null)
			{
				parameters = HttpContext.Current.Request.QueryString;
			}

			// Two sources are used: with no request every value comes from the Context, and with a
			// request non-blank query values win and the Context or defaultAppId fills the gaps.
			MobUrlArgs urlArgs = new MobUrlArgs();
			// In this branch a LightApp whose appid is null leaves AppId null. The request branch
			// below substitutes defaultAppId in the same case.
			if (parameters == null)
			{
				if (ctx.LightApp != null)
				{
					urlArgs.AppId = ctx.LightApp.appid;
				}
				else
				{
					urlArgs.AppId = defaultAppId;
				}
				urlArgs.AcctId = ctx.DBId;
				urlArgs.WxAppId = "";
				urlArgs.EntryRole = ctx.EntryRole;
				urlArgs.ScreenHeight = "";
				urlArgs.ScreenWidth = "";
			}
			else
			{
				// appId resolution order is the query value, then ctx.LightApp.appid, then
				// defaultAppId.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameters["appId"]))
				{
					urlArgs.AppId = parameters["appId"];
				}
				else if (ctx.LightApp != null)
				{
					if (ctx.LightApp.appid != null)
					{
						urlArgs.AppId = ctx.LightApp.appid;
					}
					else
					{
						urlArgs.AppId = defaultAppId;
					}
				}
				else
				{
					urlArgs.AppId = defaultAppId;
				}
				// acctId and entryrole fall back to ctx.DBId and ctx.EntryRole when blank. wxappid
				// and the screen sizes fall back to empty strings only when absent.
				urlArgs.AcctId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameters["acctId"]) ? ctx.DBId : parameters["acctId"];
				urlArgs.WxAppId = parameters["wxappid"] ?? "";
				urlArgs.EntryRole = ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameters["entryrole"]) ? ctx.EntryRole : parameters["entryrole"];
				urlArgs.ScreenHeight = parameters["screenHeight"] ?? "";
				urlArgs.ScreenWidth = parameters["screenWidth"] ?? "";
			}

			return urlArgs;
		}

		/// <summary>
		/// 获取 H5 的URL 参数
		/// </summary>
		/// <param name="custparam"></param>
		/// <returns></returns>
		public static NameValueCollection GetKeyValueCustparam(string custparam)
		{
			//需求: 同时兼容传递的 custparam=billNo@XSDD202003070011 / custparam=billNo@XSDD202003070011;billType@XSDD
			var kv = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
			// Blank input yields an empty collection. Keys are compared case-insensitively, so
			// "BillNo" and "billno" share one entry.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(custparam))
			{
				var kvp = custparam.Split(';');  //1. 按照[ ; 分号 ] 分割
				if (kvp.Length > 0)
				{
					foreach (string k in kvp)
					{
						// Segments are split on '@'. Exactly two parts give key and value. Any
						// other count stores the first part with an empty value, so "a@1;b" gives
						// a="1" and b="", and "a@b@c" gives a="".
						var pair = k.Split('@');     // KEY@VALUE
						if (pair.Length == 2)
						{
							// The indexer overwrites, so a repeated key keeps the last value. A
							// trailing ';' adds an empty key with an empty value.
							kv[pair[0]] = pair[1];
						}
						else  //兼容 只有 custparam=billNo
						{
							kv[pair[0]] = string.Empty;
						}
					}
				}
			}

			return kv;
		}

		/// <summary>
		/// 快捷构造 小于 10 个元素 IN 过滤条件
		/// 效率最高 且 SQL 不会但变化
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="filterString"></param>
		/// <param name="fieldName"></param>
		/// <param name="data"></param>
		/// <param name="paras"></param>
		/// <returns></returns>
		public static string BuildUdtFilterString<T>(string filterString, string fieldName, T[] data, List<SqlParam> paras)
		{
			SqlParam param = null;
			// The inner overload sets param only when it needs a parameter, so the list grows only
			// in the single-value and EXISTS cases.
			string filter = BuildUdtFilterString<T>(fieldName, data, ref param);
			if (param != null)
			{
				paras.Add(param);
			}
			// An empty data array produces no condition, and the original filter string is
			// returned untouched rather than joined with an empty clause.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
			{
				return filterString;
			}
			return StringUtils.JoinFilterString(filterString, filter);
		}

		/// <summary>
		/// 用于构建 在列表过滤条件中使用 IN(UDT) 批量方法；
		/// 大于 8 个IN 则构建 EXISTS(UDT...)
		/// </summary>
		/// <typeparam name="T">int | long | string </typeparam>
		/// <param name="fieldName">待过滤的字段名称</param>
		/// <param name="param">构造的SQL.ECXISTS 参数</param>
		/// <returns></returns>
		public static string BuildUdtFilterString<T>(string fieldName, T[] data, ref SqlParam param)
		{
			#region 参数，以及构造 类型字典
			if (fieldName == null)
				throw new ArgumentNullException("fieldName");
			if (data == null)
				throw new ArgumentNullException("data");
			// Duplicates are removed first, so the case choice below counts distinct values:
			// {3,1,3} is treated as two values.
			data = data.Distinct().ToArray(); // 去除重复 FID

			// The parameter name comes from the last dotted segment of the field, so "t0.FID"
			// gives "@spFID". Two calls on fields with the same last segment produce the same
			// name.
			var ParaName = string.Format("@sp{0}", fieldName.Split('.').Last());
			var udtDic = new Dictionary<Type, KeyValuePair<KDDbType, int>>();
			udtDic[typeof(int)] = new KeyValuePair<KDDbType, int>(KDDbType.udt_inttable, 1);
			udtDic[typeof(long)] = new KeyValuePair<KDDbType, int>(KDDbType.udt_inttable, 1);
			udtDic[typeof(string)] = new KeyValuePair<KDDbType, int>(KDDbType.udt_nvarchartable, 3);
			var dbTypeDic = new Dictionary<Type, KDDbType>();
			dbTypeDic[typeof(int)] = KDDbType.Int32;
			dbTypeDic[typeof(long)] = KDDbType.Int64;
			dbTypeDic[typeof(string)] = KDDbType.String;

			var t = typeof(T);
			// The type check runs after the null checks and Distinct, so a null array throws
			// ArgumentNullException before an unsupported T is reported.
			if (udtDic.ContainsKey(t) == false)
				throw new ArgumentException("T must be int/long/string.", "data");

			#endregion

			string filter;

			switch (data.Length)
			{
				// With no values the method returns an empty filter and leaves param as the caller
				// passed it.
				case 0:
					return string.Empty;  //分程序内即可判断，不会让结果覆盖当前列表数据
				case 1:
					// A single value becomes an equality against a typed scalar parameter using
					// the Int32, Int64 or String mapping.
					filter = string.Format(" {0} = {1} ", fieldName, ParaName);
					param = new SqlParam(ParaName, dbTypeDic[t], data.First());
					break;
				default: //>=2
					// For 2 to 9 numeric values the literals are written straight into the SQL and
					// no parameter is created. For example {3,1} on "t0.FID" gives " t0.FID IN
					// (3,1) ".
					if (data.Length < 10 && t != typeof(string))
					{
						filter = string.Format(" {0} IN ({1}) ", fieldName, string.Join(",", data.ToArray()));
					}
					else
					{
						// Strings of any count of two or more, and 10 or more numbers, use a
						// table-valued parameter of the UDT type. The fragment tests b.FID from
						// the query produced by GetSqlWithCardinality against the filtered field.
						filter = string.Format(" EXISTS ({0} WHERE b.FID = {1}) ", StringUtils.GetSqlWithCardinality(data.Length, ParaName, udtDic[t].Value), fieldName);
						param = new SqlParam(ParaName, udtDic[t].Key, data.ToArray());
					}
					break;
			}

			return filter;
		}

		/// <summary>
		/// 获取任务单标识
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="view"></param>
		/// <returns></returns>
		public static string GetAssignId(Context ctx, IDynamicFormView view)
		{
			// Looks up assignment records whose receiver is the current user, whose object type is
			// the view's form id and whose bill number matches the view's current bill number.
			QueryBuilderParemeter para = new QueryBuilderParemeter();
			para.FormId = "WF_AssignmentBill";
			para.SelectItems.Add(new SelectorItemInfo("FAssignId"));
			var filter = string.Format(" FReceiverId = {0} and FOBJECTTYPEID = @FObjectTypeId and fbillnumber = @FBillNumber", ctx.UserId);
			var paras = new List<SqlParam>
			{
				new SqlParam("@FObjectTypeId", KDDbType.String, Convert.ToString(view.BillBusinessInfo.GetForm().Id)),
				new SqlParam("@FBillNumber", KDDbType.String, Convert.ToString(view.Model.GetValue(view.Model.BillBusinessInfo.GetBillNoField().Key)))
			};
			para.FilterClauseWihtKey = filter;
			// Sorting by creation time descending makes row 0 the newest matching assignment.
			para.OrderByClauseWihtKey = " FCREATETIME Desc ";
			DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(ctx, para, paras);
			// No rows, or a null collection, returns an empty string rather than null.
			if (collection != null && collection.Count() > 0)
				return collection[0]["FAssignId"].ToString();
			return "";
		}

		/// <summary>
		/// 通用方法设置Toast消息
		/// </summary>
		/// <param name="view"></param>
		/// <param name="msg"></param>
		/// <param name="clientCacheKey"></param>
		/// <param name="operation"></param>
		/// <param name="logo"></param>
		/// <param name="id"></param>
		public static void SetToastMsg(IMobileView view, string msg, string clientCacheKey, string operation = null, string logo = null, string id = null)
		{
			JSONObject option = new JSONObject();    //options键值对
			// Null or blank logo and operation become empty strings, so the client always receives
			// both option keys.
			option["logo"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(logo) ? "" : logo;
			option["operation"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(operation) ? "" : operation;
			JSONObject kv = new JSONObject();     //toast json对象
			kv["type"] = "toast";
			kv["msg"] = msg;
			kv["option"] = option;
			// The toast JSON is stored in the client cache under the given key and id, so it is
			// shown by the client rather than invoked immediately as ToastMsg does.
			view.SetClientCache(clientCacheKey, kv, id);
		}

		/// <summary>
		/// 通用显示Toast消息
		/// </summary>
		/// <param name="view"></param>
		/// <param name="msg"></param>
		public static void ToastMsg(IMobileView view, string msg)
		{
			// Calls the client JS method at once with a single message field.
			JSONObject kv = new JSONObject();
			kv["message"] = msg;
			view.InvokeMobileClientJsMethod("jdy.toast.show", kv);
		}

		/// <summary>
		/// 设置伸展宽度属性为0
		/// </summary>
		/// <param name="view">视图</param>
		/// <param name="controlKey">当前控件标识</param>
		/// <param name="affectControlKeys">相关联受影响控件标识</param>
		/// <param name="isZero">是否设置为0</param>

		public static void SetZeroWidthStyle(IMobileView view, string controlKey, List<string> affectControlKeys, bool isZero)
		{
			var control = view.GetControl(controlKey);
			// With isZero true, addLength is 0 and every width is set back to its current
			// appearance value. With false, the control's whole width is handed over.
			int addLength = isZero ? 0 : (int)control.ControlAppearance.Width;

			// Each affected control gets the source control's width added. For example, a source
			// of 100 and two affected controls of 50 each become 150.
			affectControlKeys.ForEach(x =>
			{
				var item = view.GetControl(x);
				view.GetControl(x).SetCustomPropertyValue("width", (int)item.ControlAppearance.Width + addLength);
			});
			// The source control is set to its own width minus addLength, which is 0 when the
			// width was moved and unchanged otherwise.
			control.SetCustomPropertyValue("width", (int)control.ControlAppearance.Width - addLength);
		}

		/// <summary>
		/// 设置伸展高度属性为0
		/// </summary>
		/// <param name="view">视图</param>
		/// <param name="controlKey">当前控件标识</param>
		/// <param name="affectControlKeys">相关联受影响控件标识</param>
		/// <param name="isZero">是否设置为0</param>
		public static void SetZeroHeightStyle(IMobileView view, string controlKey, List<string> affectControlKeys, bool isZero)
		{
			var control = view.GetControl(controlKey);
			// Same transfer as the width version, applied to height. isZero true keeps heights,
			// and false moves the control's full height onto each affected control and sets the
			// control's height to 0.
			int addLength = isZero ? 0 : (int)control.ControlAppearance.Height;

			affectControlKeys.ForEach(x =>
			{
				var item = view.GetControl(x);
				view.GetControl(x).SetCustomPropertyValue("height", (int)item.ControlAppearance.Height + addLength);
			});
			control.SetCustomPropertyValue("height", (int)control.ControlAppearance.Height - addLength);
		}

		/// <summary>
		/// 将 Input控件 按照 div控件 方式呈现
		/// </summary>
		/// <param name="view"></param>
		/// <param name="controlKeys"></param>
		public static void SetInputToDiv(IMobileView view, params string[] controlKeys)
		{
			// Each key is resolved through view.GetControl and the control is flagged with
			// forceView, so an input renders as a read-only div.
			foreach (Control ctl in controlKeys.Select(view.GetControl))
			{
				ctl.SetCustomPropertyValue("forceView", true);
			}
		}

		/// <summary>
		/// 获取当前产品版本
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public static Edition GetProductEdition(Context ctx)
		{
			// The numeric ProductEdition from the context is cast directly to the Edition enum
			// with no range check.
			return (Edition)ctx.ProductEdition;
		}

		/// <summary>
		/// 判断是否不展示组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public static bool CheckIsHideOrganization(Context ctx)
		{
			// Returns true only when ProductEdition equals 1. Every other edition value shows
			// organizations.
			return ctx.ProductEdition == 1;
		}

		/// <summary>
		/// 银行图片背景Key
		/// </summary>
		/// <param name="bankName">银行名称Key</param>
		/// <returns></returns>
		public static string GetBankBgKey(string bankName)
		{
			if (string.IsNullOrWhiteSpace(bankName))
			{
				// A null or blank bank name maps to CASH. A non-blank name with no match in
				// BankBgImgDic maps to OTHER.
				return MobileEnums.BankBgCode.CASH.ToString();
			}
			string res = MobileEnums.BankBgCode.OTHER.ToString();
			// Matching is by substring, with the first dictionary entry whose name occurs in the
			// input winning. For example "中国工商银行北京分行" contains "工商银行" and yields ICBC.
			var detail = BankBgImgDic.FirstOrDefault(x => bankName.IndexOf(x.Value) >= 0);
			// With no match, FirstOrDefault returns a default pair whose Value is null, so this
			// test keeps the OTHER result.
			if (!string.IsNullOrWhiteSpace(detail.Value))
			{
				res = detail.Key.ToString();
			}
			return res;
		}

		/// 银行图片列表
		public static Dictionary<MobileEnums.BankBgCode, string> BankBgImgDic = new Dictionary<MobileEnums.BankBgCode, string>
		{
			{MobileEnums.BankBgCode.ABOC, "农业银行"},
			{MobileEnums.BankBgCode.BCM, "交通银行"},
			{MobileEnums.BankBgCode.BOB, "北京银行"},
			{MobileEnums.BankBgCode.BOC, "中国银行"},
			{MobileEnums.BankBgCode.CBHB, "渤海银行"},
			{MobileEnums.BankBgCode.CCB, "建设银行"},
			{MobileEnums.BankBgCode.CEB, "光大银行"},
			{MobileEnums.BankBgCode.CIB, "兴业银行"},
			{MobileEnums.BankBgCode.CITIC, "中信银行"},
			{MobileEnums.BankBgCode.CMB, "招商银行"},
			{MobileEnums.BankBgCode.CMBC, "民生银行"},
			{MobileEnums.BankBgCode.GDB, "广发银行"},
			{MobileEnums.BankBgCode.HSBC, "汇丰银行"},
			{MobileEnums.BankBgCode.HXB, "华夏银行"},
			{MobileEnums.BankBgCode.HZB, "杭州银行"},
			{MobileEnums.BankBgCode.ICBC, "工商银行"},
			{MobileEnums.BankBgCode.JSB, "江苏银行"},
			{MobileEnums.BankBgCode.PAB, "平安银行"},
			{MobileEnums.BankBgCode.PSBC, "邮政"},
		};

        /// <summary>
        /// Unix epoch in UTC, subtracted from a UTC time in GetCurrentTimeMillis.
        /// </summary>
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 转换为中文大写金额
        /// </summary>
        /// <returns></returns>
        public static string ConvertToChinese(decimal number)
        {
            // The custom format interleaves unit marker letters between the digit positions and
            // ends with a decimal part marked with B and A, so each digit is followed by a letter
            // naming its place.
            var str = number.ToString("#L#E#D#C#K#E#D#C#J#E#D#C#I#E#D#C#H#E#D#C#G#E#D#C#F#E#D#C#.0B0A");

            // The regex removes leading non-significant characters and collapses runs of zeros and
            // unit letters. It keeps one zero only where a nonzero digit follows, and it keeps the
            // large-unit letters F to L where their group is nonzero.
            var compactCode = Regex.Replace(str, @"((?<=-|^)[^1-9]*)|((?'z'0)[0A-E]*((?=[1-9])|(?'-z'(?=[F-L\.]|$))))|((?'b'[F-L])(?'z'0)[0A-L]*((?=[1-9])|(?'-z'(?=[\.]|$))))", "${b}${z}");
            // Each remaining character is mapped by its offset from '-' into the lookup string:
            // '-' gives 负, '.' gives 元, '0' gives 零, '1' (offset 4) gives 壹, 'A' (offset 20) gives
            // 分 and 'B' gives 角.
            return Regex.Replace(compactCode, ".", m => "负元空零壹贰叁肆伍陆柒捌玖空空空空空空空分角拾佰仟万亿兆京垓秭穰"[m.Value[0] - '-'].ToString());
        }

        /// <summary>
        /// 币别查询
        /// </summary>
        public static DynamicObjectCollection GetCurrencyDetail(Context ctx, long currencyId)
        {
            
            // Only the id, price digits, amount digits, name and symbol columns are read from the
            // currency form.
            var selectorItemInfo = new List<SelectorItemInfo>();
            selectorItemInfo.Add(new SelectorItemInfo("FCURRENCYID"));
            selectorItemInfo.Add(new SelectorItemInfo("FPRICEDIGITS"));
            selectorItemInfo.Add(new SelectorItemInfo("FAMOUNTDIGITS"));
            selectorItemInfo.Add(new SelectorItemInfo("FName"));
            selectorItemInfo.Add(new SelectorItemInfo("FSYSMBOL"));
            // The currency id is formatted into the filter as a number, so the query returns the
            // one matching currency or an empty collection.
            var paremeter = new QueryBuilderParemeter
            {
                FormId = "BD_Currency",
                SelectItems = selectorItemInfo,
                FilterClauseWihtKey = string.Format("FCURRENCYID = {0}", currencyId)
            };
            // Returns the raw collection. Callers take row 0 themselves and must handle the empty
            // case.
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, paremeter);
        }
    }
}
