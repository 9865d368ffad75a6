using System;

namespace IxbeNo.Core.MFG.PLN.DynamicReport
{
    /// <summary>
    /// PLN-时区信息
    /// </summary>
    public class PLNTimeZoneField
    {
        /// <summary>
        /// Columns default to 100 wide when the caller does not set Width.
        /// </summary>
        public PLNTimeZoneField()
        {
            Width = 100;
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 页面绑定所需的key,带列标识符(使用库存报表转带列报表)
        /// <para>下单量[column1]</para>
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 页面属性Key
        /// </summary>
        public string PropertyKey { get; set; }

        /// <summary>
        /// 页面排序字段
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 开始日期 （用于单据查询）
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束日期（用于单据查询）
        /// </summary>
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// 时区字段，具体配置
    /// </summary>
    public class PLNTimeZoneSetting
    {
        /// <summary>
        /// All settings keep their type defaults: zero for counts and sequence, null for Unit, and
        /// false for IsKeepNatural. Unit holds a code from 1 to 5 as text, not a number.
        /// </summary>
        public PLNTimeZoneSetting()
        {

        }
        /// <summary>
        /// 间隔数量
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 间隔单位 ，1-天，2-周，3-月，4-季度，5-年
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 循环次数
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// 单据日期的时区，是否按日历天处理
        /// </summary>
        public bool IsKeepNatural { get; set; }
    }
}
