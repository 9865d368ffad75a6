using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using System.ComponentModel;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// Derives from BOSEnums, so the platform enums are reachable through this one class along with
    /// the business enums nested below.
    /// </summary>
    public class Enums : BOSEnums
    {
        public enum FormType
        {
            /// <summary>
            /// 移动表单
            /// </summary>
            MOBILE = 0,
            /// <summary>
            /// 移动表单单据
            /// </summary>
            MOBILEFORM,
            /// <summary>
            /// 移动表单列表
            /// </summary>
            MOBILELIST,
            /// <summary>
            /// 移动url
            /// </summary>
            MOBILEURL
        }
        /// <summary>
        /// 勾兑单类型
        /// </summary>
        public enum ARAPMatchType
        {
            /// <summary>
            /// The numeric values are fixed codes. Changing them breaks any stored or compared
            /// values.
            /// </summary>
            APPay = 1,

            APOpen = 2,

            ARReceive = 3,
            AROpen = 4,
            /// <summary>
            /// ER is a separate match type with value 5 and sits outside the AR and AP pairs.
            /// </summary>
            ER =5,
            // Names 050 ShowMatchRecord uses: the payment/receipt matches are the members above;
            // the invoice and other-payment matches have no evidence for their values (next free).
            PayMatchAP = APPay,
            PayMatchAR = ARReceive,
            IVMatchAP = 6,
            IVMatchAR = 7,
            OtherPayMatch = 8
        }

        /// <summary>
        /// 账期确认日类型
        /// </summary>
        public enum AcountDayConfirmType : int
        {
            /// <summary>
            /// 单据日期
            /// </summary>
            TransactionDate = 1,

            /// <summary>
            /// 延后n天
            /// </summary>
            AfterSeveralDay = 2,

            /// <summary>
            /// 月底
            /// </summary>
            TheEndOfMonth = 3,

            /// <summary>
            /// 固定日期
            /// </summary>
            FixedDate = 4,

            /// <summary>
            /// 季度
            /// </summary>
            Season = 5

        }

        /// <summary>
        /// 物料ERP分类ID
        /// </summary>
        public enum Enu_MtrlErpClsID
        {
            /// <summary>
            /// Enu_MtrlErpClsID - 外购
            /// </summary>
            WG = 1,
            /// <summary>Names 050 uses: 服务 (FW), 委外 (WW), 资产 (ZC).</summary>
            Service = 6,
            OUTWORK = 3,
            Asset = 10,
            /// <summary>
            /// Enu_MtrlErpClsID - 自制
            /// </summary>
            ZZ = 2,
            /// <summary>
            /// Enu_MtrlErpClsID - 委外
            /// </summary>
            WW = 3,
            /// <summary>
            /// Enu_MtrlErpClsID - 特征
            /// </summary>
            TZ = 4,
            /// <summary>
            /// Enu_MtrlErpClsID - 虚拟
            /// </summary>
            XN = 5,
            /// <summary>
            /// Enu_MtrlErpClsID - 服务
            /// </summary>
            FW = 6,
            ///<summary>
            ///Enu_MtrlErpClsID - 应税劳务
            ///</summary>
            YCX = 7,
            ///<summary>
            ///Enu_MtrlErpClsID - 配置
            ///</summary>
            PZ = 9,
            ///<summary>
            ///Enu_MtrlErpClsID - 资产
            ///</summary>
            ZC = 10,
            ///<summary>
            ///Enu_MtrlErpClsID - 费用
            ///</summary>
            FY = 11,
            ///<summary>
            ///Enu_MtrlErpClsID - 模型
            ///</summary>
            MX = 12,
            ///<summary>
            ///Enu_MtrlErpClsID - 产品系列
            ///</summary>
            CPXL = 13
        }
        /// <summary>
        /// 属性互检启用状态
        /// </summary>
        public enum Enu_MtrlInvpty
        {
            /// <summary>
            /// 库存
            /// </summary>
            Stock = 10001,
            /// <summary>
            /// 仓位
            /// </summary>
            StockLoc = 10002,
            /// <summary>
            /// BOM
            /// </summary>
            Bom = 10003,
            /// <summary>
            /// 批号
            /// </summary>
            LotNo = 10004,
            /// <summary>
            /// 有效期
            /// </summary>
            ExpPeriod = 10005,
            /// <summary>
            /// 计划跟踪号
            /// </summary>
            MtoNo = 10006,
            /// <summary>
            /// 项目号
            /// </summary>
            ProjectNo = 10007,
            // Names 058's price services use: the BOM version and lot dimensions.
            BomID = Bom,
            BomInvpty = Bom,
            BomUnitPriceEffect = Bom,
            LotInvPty = LotNo,
            LotUnitPriceEffect = LotNo,
            // The article-number dimension: no evidence for its value, the next free number.
            ArtNumID = 10008,
            InterecdItem = 10009, // 079 (AbstractPPBomSubStrategy.cs:1242); no value for it in the tree: the next free number
            WIP = 10010, // 079 (MrpNetCalcUtil.cs:579); no value for it in the tree: the next free number
            PLAN = 10011, // 057 (ReverseView.DemandData.cs:184); value without evidence: the next free number
        }
        /// <summary>
        /// 属性互检启用状态
        /// </summary>
        public enum Enu_MtrlInvptyEnableType
        {
            /// <summary>
            /// 启用
            /// </summary>
            IsNable = 1,
            /// <summary>
            /// 单价
            /// </summary>
            IsAffectPrice = 2,
            /// <summary>
            /// 计划
            /// </summary>
            IsAffectPlan = 3,
            /// <summary>
            /// 成本
            /// </summary>
            IsAffectCost = 4,
            CanCalc = 5, // 079 (MrpNetCalcUtil.cs:579); no value for it in the tree: the next free number
            EnableInv_Plan = 6, // 079 (AbstractPPBomSubStrategy.cs:1242); no value for it in the tree: the next free number
        }       

        /// <summary>
        /// 是否重名枚举
        /// </summary>
        public enum Enu_SameNameType
        {
            /// <summary>
            /// 不重复类型
            /// </summary>
            [Description("不重复")]
            NotSame = 0,
            /// <summary>
            /// 重复并且存在非禁用状态
            /// </summary>
            [Description("非禁用状态下重复")]
            SameWithUnForbid = 1,
            /// <summary>
            /// 重复并且只存在禁用状态
            /// </summary>
            [Description("禁用状态下重复")]
            SameWithForbid = 2
        }
        /// <summary>
        /// 计量单位换算界面展示字段标签
        /// </summary>
        [System.Flags]
        public enum Enu_UnitConvertShowField : long
        {
            /// <summary>
            /// 名称/单位组/状态
            /// </summary>
            MustFields = 0,
            /// <summary>
            /// 精度
            /// </summary>
            Precision = 1,
            /// <summary>
            /// 舍位方式
            /// </summary>
            RoundType = 2,
            /// <summary>
            /// 换算率
            /// </summary>
            Rate = 4,
            /// <summary>
            /// 默认计量单位
            /// </summary>
            IsGroup = 8,
            /// <summary>
            /// 换算形式
            /// </summary>
            ConvertType = 16,
            /// <summary>
            /// 分子
            /// </summary>
            RateNum = 32,
            /// <summary>
            /// 分母
            /// </summary>
            RateNom = 64,
            /// <summary>
            /// 所有字段
            /// </summary>
            AllFields = MustFields | Precision | RoundType | Rate | IsGroup | ConvertType | RateNum | RateNom
        }

        /// <summary>
        /// 期间
        /// </summary>
        public enum Period
        {
            /// <summary>
            /// 今天
            /// </summary>
            [Description("今天")]
            TODAY,
            /// <summary>
            /// 本周
            /// </summary>
            [Description("本周")]
            WEEK,
            /// <summary>
            /// 本季
            /// </summary>
            [Description("本季")]
            QUARTER,
            /// <summary>
            /// 本月
            /// </summary>
            [Description("本月")]
            MONTH,
            /// <summary>
            /// 本年
            /// </summary>
            [Description("本年")]
            YEAR,
            /// <summary>
            /// 自定义
            /// </summary>
            [Description("自定义")]
            CUSTOM
        }
    }
}
