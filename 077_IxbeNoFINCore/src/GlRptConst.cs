using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 报表功能相关常量定义
    /// </summary>
    public class GlRptConst
    {
        /// <summary>
        /// 缺省情况下 的核算项目类别Id
        /// </summary>
        public readonly short UnknownItemId;

        /// <summary>
        /// 合计
        /// </summary>
        public readonly string TotalOfDate = ResManager.LoadKDString("本日合计", "003195000009457", SubSystemType.GL);

        /// <summary>
        /// 年初余额
        /// </summary>
        public readonly string BeginYearBalance = ResManager.LoadKDString("年初余额", "003195000009458", SubSystemType.GL);

        /// <summary>
        /// 期初余额
        /// </summary>
        public readonly string BeginPreiodBalance = ResManager.LoadKDString("期初余额", "003195000009459", SubSystemType.GL);

        /// <summary>
        /// 本期合计
        /// </summary>
        public readonly string CurrPeriodTotal = ResManager.LoadKDString("本期合计", "003195000009460", SubSystemType.GL);

        /// <summary>
        /// 本年累计
        /// </summary>
        public readonly string CurrYtdTotal = ResManager.LoadKDString("本年累计", "003195000009461", SubSystemType.GL);

        /// <summary>
        /// 期末余额
        /// </summary>
        public readonly string EndPreiodBalance = ResManager.LoadKDString("期末余额", "003195000009462", SubSystemType.GL);
        /// <summary>
        /// 借
        /// </summary>
        public readonly string Direction_Debit = ResManager.LoadKDString("借", "003195000009463", SubSystemType.GL);

        /// <summary>
        /// 贷
        /// </summary>
        public readonly string Direction_Credit = ResManager.LoadKDString("贷", "003195000009464", SubSystemType.GL);

        /// <summary>
        /// 平
        /// </summary>
        public readonly string Direction_Equal = ResManager.LoadKDString("平", "003195000009465", SubSystemType.GL);

        /// <summary>
        /// 合计
        /// </summary>
        public readonly string TotalAll = ResManager.LoadKDString("合计", "003195000009466", SubSystemType.GL);

        /// <summary>
        /// 小计
        /// </summary>
        public readonly string GroupingTotal = ResManager.LoadKDString("小计", "003195000009467", SubSystemType.GL);

        /// <summary>
        /// 综合本位币
        /// </summary>
        public readonly string CompFunCy = ResManager.LoadKDString("综合本位币", "003195000009468", SubSystemType.GL);


        /// <summary>
        /// 折合本位币
        /// </summary>
        public readonly string ConvertFunCy =ResManager.LoadKDString("折合本位币", "003195000009469", SubSystemType.GL);


        /// <summary>
        /// 未知的项目名
        /// </summary>
        public readonly string UnknownItemName =ResManager.LoadKDString("【未录入】", "003195000009470", SubSystemType.GL);

        /// <summary>
        /// 所有项目的缺省项名称
        /// </summary>
        public readonly string AllItemName = ResManager.LoadKDString("所有", "003195000035752", SubSystemType.GL);

        
        /// <summary>
        /// 未知的项目编码
        /// </summary>
        public readonly string UnknownItemNumber = "ZZZZZZ";

        /// <summary>
        /// 未知的项目名
        /// </summary>
        public readonly string UnknownItemQueryTable = "T_BD_FLEXITEMPROPERTY";

        #region 取核算项目字段表达式用

        /// <summary>
        /// 表达式：字段不是Null，也不是 “ ”， 也不是''
        /// </summary>
        /// <remarks>
        /// {0} 表示数字如1、2，用于匹配不同的核算项目
        /// {1} 表示前面的表行，如t1,t2,t3
        /// </remarks>
        public readonly string ItemNotNullOrWhiteSpace
            = @"(({1}{0}!= '' or {1}{0}!= ' ') and {1}{0} is not null)";

        /// <summary>
        /// 表达式：字段是Null，也不是 “ ”， 也不是''
        /// </summary>
        public readonly string ItemNullOrWhiteSpace
             = @"(({1}{0}= '' or {1}{0}= ' ') or {1}{0} is null)";

        /// <summary>
        /// 表达式：核算项为0、null、空
        /// </summary>
        public readonly string ItemNullOrZero
            = @"({1}{0}='0' or {1}{0}='' or {1}{0} is null)";

        #endregion 取核算项目字段表达式用


        /// <summary>
        /// 明细查询时分隔长度使用的分割符
        /// </summary>
        public readonly string StrDetailSplitTag = "*&";
    }
}
