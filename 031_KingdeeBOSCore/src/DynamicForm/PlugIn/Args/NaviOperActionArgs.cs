/*
 * Carries one navigation bar action. Constants name the action keys New, Del, Edit, Click and two
 * index changes, and Key, Index, SelectItemId and Data describe the target. Every property stays
 * writable after construction.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	/// <summary>
	/// 导航条处理结果
	/// </summary>
	public class NaviOperActionArgs
	{
		/// <summary>
		/// 导航条的新增
		/// </summary>
		public const string NewOper = "New";

		/// <summary>
		/// 导航条的删除
		/// </summary>
		public const string DelOper = "Del";

		/// <summary>
		/// 导航条的编辑
		/// </summary>
		public const string EditOper = "Edit";

        /// <summary>
        /// Unlike the first three constants, the index constants carry their own names as values,
        /// e.g. ChangeIndexOper equals "ChangeIndexOper".
        /// </summary>
        public const string ClickOper = "Click";

        public const string ChangeIndexOper = "ChangeIndexOper";

        public const string ChangeIndexRangeOper = "ChangeIndexRangeOper";


        public string ActionKey { get; set; }

        public string Key { get; set; }

        public int Index { get; set; }

        public string SelectItemId { get; set; }

        public JSONObject Data { get; set; }

        public NaviOperActionArgs(string actionKey, string key, int index, string selectItemId, JSONObject data)
        {
            this.ActionKey = actionKey;
            this.Key = key;
            this.Index = index;
            this.SelectItemId = selectItemId;
            this.Data = data;
        }
    }
}
