/*
 * Describes one accounting check error: which check item failed, the bill, entry and row it
 * concerns, who ran the check, a display mode and message plus suggestion text. Equality and
 * hashing use only the check item and the description, so errors with the same item and text count
 * as one, whatever bill they came from.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    public class AcctgErrorInfo
    {
        #region 字段定义
        private string _billCheckItem;//操作重做类型
        #endregion
        
        #region 构造函数
        
        /// <summary>
        /// 生成一个错误信息对象
        /// </summary>
        /// <param name="checkItemNumber">检查事项</param>
        /// <param name="description">错误描述信息</param>
        public AcctgErrorInfo(string checkItemNumber, string description)
        {
            this.BillCheckItem = checkItemNumber;
            // ShowMode is nullable and stays null until a caller assigns a mode.
            this.ShowMode = null;
            this.Description = description;
        } 
        #endregion

        #region 属性定义

        /// <summary>
        /// 处理单据体内码
        /// </summary>
        public long ProcessEntryId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFromId { get; set; }
        /// <summary>
        /// 单据编号 
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 业务单据Id
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 业务分录Id
        /// </summary>
        public long BillEntryId { get; set; }
        /// <summary>
        /// 业务单据行号
        /// </summary>
        public long BillSeq { get; set; }
        /// <summary>
        /// 检查人
        /// </summary>
        public long CheckUserId { get; set; }
        /// <summary>
        /// 操作重做类型
        /// </summary>
        public string BillCheckItem { 
            get {
                return _billCheckItem;
            } 
            set {
                _billCheckItem = value;
            } 
        }
        /// <summary>
        /// 提示类别
        /// </summary>
        public OutAcctgCheckShowMode? ShowMode { get; set; }
        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 错误提示操作建议
        /// </summary>
        public string OperSuggestMsg { get; set; }
        #endregion

        #region 方法重载

        public override bool Equals(object obj)
        {
            // A null obj fails the type test and returns false. An instance of a derived type
            // passes the test and is compared on the same two fields.
            if (obj is AcctgErrorInfo)
            {
                AcctgErrorInfo objSrc = (AcctgErrorInfo)obj;
                // String == compares by value, ordinal. Two null check items are equal.
                return this.BillCheckItem == objSrc.BillCheckItem && this.Description == objSrc.Description;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Joins the two strings, with null formatted as empty, before hashing. For example
            // ("ab","c") and ("a","bc") hash alike but are not equal, which only costs a collision
            // and keeps the hash consistent with Equals.
            return String.Format("{0}{1}", this.BillCheckItem, this.Description).GetHashCode();
        }
        #endregion
    }
}
