/*
 * Exposes a one-argument expression function that turns text into a lowercase string of initial
 * letters, one per character. GetChineseSpell walks the text, and getSpell maps each character
 * first through a fixed range table on its two-byte encoding, then through IExprFuncService, then
 * through AcronymUtil.GetSpellFromLevelTwo. Only the service step reads the row dictionary, so an
 * instance meeting characters the table misses must come from a constructor that sets it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	/// <summary>
	/// 获取汉字首字母,提供定义的函数
	/// </summary>
	[Serializable]
	public class GetAcronymFuncDefine : AbstractFuncDefine
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public GetAcronymFuncDefine() { }

		/// <summary>
		/// 构造函数
		/// </summary>
		public GetAcronymFuncDefine(Context ctx, object obj)
		{
			this.m_ctx = ctx;
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数V2,缓存了列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj"></param>
		public GetAcronymFuncDefine(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
		{
			this.m_ctx = ctx;
			this.m_objV2 = obj;
		}

		/// <summary>
		/// 表达式函数定义
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
		{
			return new GetAcronymFuncDefine(ctx, obj);
		}

		/// <summary>
		/// 表达式函数定义-V2，实现了新的传参逻辑, 该接口会缓存列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:对象，业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefineV2(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
		{
			return new GetAcronymFuncDefine(ctx, obj);
		}

		/// <summary>
		/// 获取汉字拼音首字母
		/// </summary>
		/// <param name="chineseCharacters">汉字</param>
		/// <returns></returns>
		/// <remarks></remarks>
		public string GetAcronym(string chineseCharacters)
		{
			return GetChineseSpell(chineseCharacters);
		}

		/// <summary>
		/// 获取定义的函数
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public override object GetFuncDefine()
		{
			return new Func<string, string>(GetAcronym);
		}

		/// <summary>
		/// 取得汉字拼音的首字母
		/// </summary>
		/// <param name="strText"></param>
		/// <returns>汉字索引，汉字拼音</returns>
		public string GetChineseSpell(string strText)
		{
			if (string.IsNullOrWhiteSpace(strText))
			{
				return string.Empty;
			}
			int len = strText.Length;
			StringBuilder sb = new StringBuilder();
			// Each UTF-16 char is mapped on its own; a char that yields nothing drops out, so the
			// result can be shorter than the input.
			for (int i = 0; i < len; i++)
			{
				//取得当前汉字的首字母
				sb.Append(this.getSpell(strText.Substring(i, 1)));
			}
			// Lowercasing also covers letters returned by the service or the fallback.
			return sb.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// 取得汉字拼音首字母
		/// </summary>
		/// <param name="cnChar">汉字</param>
		/// <returns>拼音</returns>
		private string getSpell(string cnChar)
		{
			if (string.IsNullOrWhiteSpace(cnChar))
			{
				return string.Empty;
			}
			byte[] arrCn = Encoding.Default.GetBytes(cnChar);
			// A character the process default encoding writes as one byte, such as an ASCII letter
			// or digit, yields an empty string before any lookup.
			if (arrCn.Length <= 1)
			{
				return string.Empty;
			}
			int iCn = (short)(arrCn[0]);
			int iCn2 = (short)(arrCn[1]);
			// The first two bytes combine as high * 256 + low, each in 0..255.
			long iCnV = (long)(iCn) * 256 + iCn2;
			int[] zimuArray_10 = new int[]{45217,  45253,  45761,  46318,  46826,  47010,  47297,  47614,
			 48119,  48119,  49062,  49324,  49896,  50371,  50614,  50622,  50906,  51387,
			 51446,  52218,  52698,  52698,  52698,  52980,  53689,  54481};
			// Bounds ascend, index i covers [bound i, bound i+1) with 55290 closing the last, and
			// a match returns 'a' + i; e.g. 45300 lies in [45253, 45761), so i is 1 and "b" is
			// returned.
			for (int i = 0; i < 26; i++)
			{
				int range = 55290;
				if (i != 25)
				{
					range = zimuArray_10[i + 1];
				}
				if (zimuArray_10[i] <= iCnV && iCnV < range)
				{
					return Encoding.Default.GetString(new byte[] { (byte)(97 + i) });
				}
			}
			// Values outside every range reach the service; the V2 dictionary wins over the V1
			// object, and ActiveObject must be an IBOSDynamicRow.
			System.Collections.Generic.IDictionary<string, Object> vObj = null;
			if (this.m_objV2 != null)
			{
				vObj = (this.m_objV2);
			}
			else
				vObj = (this.m_obj as System.Collections.Generic.IDictionary<string, Object>);
			IBOSDynamicRow activeRow = vObj["ActiveObject"] as IBOSDynamicRow;
			var model = activeRow.Model;
			var exprFunc = model.GetService<IExprFuncService>();

			// 从字符串库里取
			String szRet = exprFunc.GetAcronym(this.m_ctx, cnChar);
			// An empty or null service result falls through to AcronymUtil, whose result is
			// returned as it is.
			if (!string.IsNullOrEmpty(szRet))
			{
				return szRet;
			}

			//到此结束，还没匹配到就是生僻字
			szRet = AcronymUtil.GetSpellFromLevelTwo(cnChar);
			return szRet;
		}
	}
}
