using System;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 消息数量统计数据模型
    /// </summary>
    public class WarnMsgAmountModel
    {
        /// <summary>
        /// 预警Id
        /// </summary>
        public string WarnId { get; set; }

        /// <summary>
        /// 预警名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 画笔颜色
        /// </summary>
        public string Brush { get; set; }

        /// <summary>
        /// 日期（这里预留后续前端手动获取时使用日期动态匹配）
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 数量（这里预留后续前端手动获取时使用日期动态匹配）
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// 第一个日期
        /// </summary>
        public DateTime DateOne { get; set; }

        /// <summary>
        /// 第一个日期数量
        /// </summary>
        public int AmountOne { get; set; }

        /// <summary>
        /// 第二个日期
        /// </summary>
        public DateTime DateTwo { get; set; }

        /// <summary>
        /// 第二个日期数量
        /// </summary>
        public int AmountTwo { get; set; }

        /// <summary>
        /// 第三个日期
        /// </summary>
        public DateTime DateThree { get; set; }

        /// <summary>
        /// 第三个日期数量
        /// </summary>
        public int AmountThree { get; set; }

        /// <summary>
        /// 第四个日期
        /// </summary>
        public DateTime DateFour { get; set; }

        /// <summary>
        /// 第四个日期数量
        /// </summary>
        public int AmountFour { get; set; }
    }
}
