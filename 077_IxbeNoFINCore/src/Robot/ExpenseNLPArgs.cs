/*
 * Holds the arguments for an expense smart-query call: the form and expense item field to search,
 * the title, logo URL and cancel tip to display, and two string dictionaries for recognized slots
 * and their field mappings. The constructor validates all five strings before storing anything and
 * throws ArgumentNullException for any that IsNullOrEmptyOrWhiteSpace reports as blank. The public
 * setters apply no such check afterwards. Both dictionaries start empty, so slots can be added at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
namespace IxbeNo.FIN.Core.Robot
{
    /// <summary>
    /// 费用智能查询业务接口
    /// </summary>
    public class ExpenseNLPArgs
    {
        /// <param name="formId">费用类型检索的业务对象标识，如FEE_GeneralExpense</param>
        /// <param name="expItemKey">费用项目字段标识，如FExpenseItemId</param>
        /// <param name="billTitle">智能查询显示的标题，如: 一般费用报销单</param>
        /// <param name="billLogo">显示图片的URL，由调用方处理，公有云上为资源服务器地址，私有云上支持相对虚拟目录</param>
        /// <param name="cancelTips">点击智能查询，提示需要自定义单据取消当前操作静默提示</param>
        public ExpenseNLPArgs(string formId, string expItemKey,
            string billTitle, string billLogo, string cancelTips)
        {
            // Validation runs before any assignment, so a bad argument stops construction with
            // nothing stored.
            Validate(formId, expItemKey, billTitle, billLogo, cancelTips);
            FormId = formId;
            ExpItemKey = expItemKey;
            BillTitle = billTitle;
            BillLogo = billLogo;
            CancelTips = cancelTips;
            SlotNumbers = new Dictionary<string, string>();
            SlotFieldMaps = new Dictionary<string, string>();
        }

        /// <summary>
        /// 费用类型检索的业务对象标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 费用项目字段标识
        /// </summary>
        public string ExpItemKey { get; set; }

        /// <summary>
        /// 智能查询显示的标题
        /// </summary>
        public string BillTitle { get; set; }

        /// <summary>
        /// 显示图片的URL
        /// </summary>
        public string BillLogo { get; set; }

        /// <summary>
        /// 点击智能查询，提示需要自定义单据取消当前操作静默提示
        /// </summary>
        public string CancelTips { get; set; }

        /// <summary>
        /// 槽位参数 userName 等槽位定义
        /// </summary>
        public IDictionary<string, string> SlotNumbers { get; set; }

        /// <summary>
        /// 语义识别后映射到字段的key/value对， 如 FCREATEORGID/222
        /// </summary>
        public IDictionary<string, string> SlotFieldMaps { get; set; }

        private void Validate(params string[] args)
        {
            // Guards the params array itself; the constructor always passes five values, so this
            // only matters for other calls.
            if (null == args || !args.Any()) return;
            foreach (var item in args)
            {
                //输入参数验证
                if (item.IsNullOrEmptyOrWhiteSpace())
                {
                    // The exception receives the rejected value itself, not an argument name, as
                    // its parameter name, so which argument failed cannot be read from it.
                    throw new ArgumentNullException(item);
                }
            }
        }
    }
}
