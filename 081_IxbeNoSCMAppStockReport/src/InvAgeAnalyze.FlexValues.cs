/*
 * Holds part of the state for the inventory aging analysis report and loads flex-field captions
 * for it. GetFlexValues runs one of two SQL queries, chosen by its type argument, and returns a
 * map from flex number to the name in the user's locale. The private fields hold the report's
 * working settings: aging interval definitions, their column keys and text, stock organizations,
 * the number of tracked periods, and whether amounts are shown. They also hold id-keyed
 * DynamicObject caches for auxiliary properties and stock locations, each next to a temporary
 * table name.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.SCM.App.Stock.Report
{
	/// <summary>
	/// 库存账龄分析表
	/// </summary>
	public partial class InvAgeAnalyze : SysReportBaseService
	{
		/// <summary>
		/// Any type other than 0 (for example 1) reads T_BD_FLEXAUXPROPERTY instead of
		/// T_BAS_FLEXVALUES. Both queries return only rows with FDOCUMENTSTATUS 'C' and a non-blank
		/// FFLEXNUMBER.
		/// </summary>
		public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
		{
			Dictionary<string, string> popkeylst = new Dictionary<string, string>();
			// The user's LCID goes into the LEFT JOIN condition, not the WHERE clause, so a flex
			// row with no translation in that locale is still returned. The first query orders by
			// FID and the second by FNUMBER, so entries are added in that order.
			string sql = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID) : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);

			// The using block disposes the reader even when Add throws partway through.
			using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
			{
				while (dataReader.Read())
				{
					// Dictionary.Add throws ArgumentException if two rows share the same
					// FFLEXNUMBER. Such a duplicate stops the whole load rather than keeping one
					// of the names.
					popkeylst.Add(dataReader["FKey"].ToString(), dataReader["FlexValue"].ToString());
				}
				dataReader.Close();
			}
			return popkeylst;
		}

		/// <summary>
		/// Describes one aging interval. It carries the text shown for the interval, the day
		/// bounds, and the field keys of the quantity and amount columns that this interval sums
		/// into.
		/// </summary>
		private class IntervalDayInfo
		{
			/// <summary>
			/// 区间文本
			/// </summary>
			public string IntervalTxt { get; set; }
			/// <summary>
			/// 输入区间数据（区间天数；快速上限天数；快速下限天数）
			/// </summary>
			public int IntervalDay { get; set; }
			/// <summary>
			/// 快速下限天数
			/// </summary>
			public int DownDay { get; set; }
			/// <summary>
			/// 快速上限天数；
			/// </summary>
			public int UpperDay { get; set; }
			/// <summary>
			/// 基本单位账龄分段统计字段标识
			/// </summary>
			public string BaseQtyKey { get; set; }
			/// <summary>
			/// 库存主单位账龄分段统计字段标识
			/// </summary>
			public string QtyKey { get; set; }
			/// <summary>
			/// 辅助单位账龄分段统计字段标识
			/// </summary>
			public string SecQtyKey { get; set; }
			/// <summary>
			/// 账龄分段统计金额字段标识
			/// </summary>
			public string AmountKey { get; set; }
		}

		List<string> tbNameList = new List<string>();

		/// <summary>
		/// Cache of auxiliary-property objects, keyed by a long id.
		/// </summary>
		protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();

		protected string tempAuxTableName = string.Empty;

		/// <summary>
		/// Cache of stock-location objects, keyed by a long id, in the same shape as the
		/// auxiliary-property cache.
		/// </summary>
		protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

		protected string tempStockLocTableName = string.Empty;

		List<string> lstSqlKey = new List<string>();

		/// <summary>
		/// 是否按货主分页
		/// </summary>
		private bool isSplitPageByOwner = true;

		/// <summary>
		/// 单据来源
		/// </summary>
		private string _billSource = "";

		/// <summary>
		/// 期间区间设置
		/// </summary>
		private List<IntervalDayInfo> _intervalInfoList = new List<IntervalDayInfo>();

		/// <summary>
		/// 区间文本列表
		/// </summary>
		private List<string> _intervalStr = new List<string>();

		/// <summary>
		/// 统计字段列表
		/// </summary>
		private List<string> _intervalSumStr = new List<string>();

		/// <summary>
		/// 库存组织列表
		/// </summary>
		private List<long> _stockOrgIds = new List<long>();

		/// <summary>
		/// 合计统计带出字段
		/// </summary>
		private string HsStockFields = "1,2,3";

		/// <summary>
		/// 跟踪期数
		/// </summary>
		private int _trackPeriods = 3;

		/// <summary>
		/// 临时提取表名称
		/// </summary>
		private string m_GetherTableName = string.Empty;
		/// <summary>
		/// 显示金额
		/// </summary>
		private bool _isViewAmout = true;
	}
}
