using IxbeNo.Core.Mobile.Attribute;
using System.ComponentModel;

namespace IxbeNo.Core.Mobile
{
    /// <summary>
    /// 通用枚举
    /// </summary>
    public class MobileEnums
    {

        /// <summary>
        /// 报表阿米巴榜单时间段(0、本月
        ///   1、上月)
        /// </summary>
        public enum AIAmoebaPeriod
        {
            /// <summary>
            /// 本月
            /// </summary>
            [Description("本月")]
            CurrentMon =0,


            /// <summary>
            /// 上月
            /// </summary>
            [Description("上月")]
            LastMon =1
        }

        /// <summary>
        /// 阿米巴统计方法(0、查看下级组织
        /// 1、查看阿米巴盈利能力
        /// 2、查看阿米巴计划完成率)
        /// </summary>
        public enum AmoebaMethod
        {
            /// <summary>
            /// 查看下级组织
            /// </summary>
            GetAmoebaUnit =0,

            /// <summary>
            /// 查看阿米巴盈利能力
            /// </summary>
            GetAmoebaProfitData =1,

            /// <summary>
            /// 查看阿米巴计划完成率
            /// </summary>
            GetAmoebaPlanComPleteData =2
        }

        /// <summary>
        /// V5.1 app的类型
        /// </summary>
        public enum AppType
        {
            /// <summary>
            /// 标准应用
            /// </summary>
            Standard,

            /// <summary>
            /// 自建应用
            /// </summary>
            SelfBuild,

            /// <summary>
            /// 自建扩展
            /// </summary>
            LightForm
        }

        /// <summary>
        /// None is 0 and the banks run from 1 to 19 without gaps. OTHER and CASH sit at 9998 and
        /// 9999, so further banks can take 20 upward without moving them.
        /// </summary>
        public enum BankBgCode
        {
            /// <summary>
            /// As the first member with no value given, None is 0, which is also
            /// default(BankBgCode) for an unset field.
            /// </summary>
            None,
            ABOC =1,
            BCM =2,
            BOC =3,
            CCB =4,
            CMB =5,
            ICBC =6,
            CIB =7,
            CMBC =8,
            BOB =9,
            PAB =10,
            GDB =11,
            CITIC =12,
            HXB =13,
            CEB =14,
            JSB =15,
            PSBC =16,
            HZB =17,
            CBHB =18,
            HSBC =19,
            /// <summary>
            /// The explicit values keep OTHER and CASH fixed even when banks are added above them.
            /// </summary>
            OTHER = 9998,
            CASH = 9999
        }

        /// <summary>
        /// 日志状态
        /// </summary>
        public enum BusinessLogStatus
        {
            /// <summary>
            /// 忽略
            /// </summary>
            Ignore,

            /// <summary>
            /// 已处理，手机端作为提醒 已处理
            /// </summary>
            Handled,

            /// <summary>
            /// 需要手机端处理
            /// </summary>
            UnHandled
        }

        /// <summary>
        /// 日志类型
        /// </summary>
        public enum BusinessLogType
        {
            /// <summary>
            /// 只是请求，手机端看过就可以不处理
            /// </summary>
            Info,

            /// <summary>
            /// 错误提醒 需要手机端进行处理的
            /// </summary>
            Error
        }
        /// <summary>
        /// 时间类型
        /// </summary>
        public enum CalendarType
        {
            /// <summary>
            /// Each member has a short AliasDescription and a longer Description. The names are
            /// lowercase, so Enum.ToString and Enum.Parse use exactly "date" (0) and "range" (1).
            /// </summary>
            [AliasDescription("日期")]
            [Description("日期，只能选择一天")]
            date, 
            [Description("区间，选择一个获取")]
            [AliasDescription("区间")]
            range     
        }

        /// <summary>
        /// 字段视图状态
        /// </summary>
        public enum FieldVisible
        {
            /// <summary>
            /// 详情
            /// </summary>
            View,

            /// <summary>
            /// 编辑
            /// </summary>
            Edit,

            /// <summary>
            /// 列表
            /// </summary>
            List,

            /// <summary>
            /// 列表展开
            /// </summary>
            Expand
        }

        /// <summary>
        /// 表单操作枚举
        /// </summary>
        public enum FormOperationEnum
        {
            /// <summary>
            /// Values follow declaration order from 0: NewEntry is 0, EditEntry 1 and DeleteEntry
            /// 2. Inserting or reordering members changes numbers that were already stored or sent.
            /// </summary>
            NewEntry,
            EditEntry,
            DeleteEntry
        }

        /// <summary>
        /// 商品价目对象
        /// </summary>
        public enum GROUPTYPE
        {
            /// <summary>
            /// Implicit values 0 to 3 in declaration order, with FCustTypeId as the default.
            /// </summary>
            FCustTypeId,
            FGroup,
            FMaterialGroup,
            FSalGroup
        }

        /// <summary>
        /// 请求错误码
        /// </summary>
        public enum HttpHandlerFailCode
        {
            /// <summary>
            /// 没有错误
            /// </summary>
            None = 0,

            /// <summary>
            /// 帐号上下文错误
            /// </summary>
            LoginFail = 101,

            /// <summary>
            /// 单据保存操作出错
            /// </summary>
            SaveFail = 102,

            /// <summary>
            /// 找不到请求的地址
            /// </summary>
            Ordinary = 103,

            /// <summary>
            /// 验证错误或API异常(如 单据保存时验证失败，单据提交时验证失败，单据删除时验证失败)
            /// </summary>
            ValidationOrExcetion = 104,

            /// <summary>
            /// UnKnown keeps 105 inside the run of failure codes from 101 to 108.
            /// </summary>
            UnKnown = 105,

            /// <summary>
            /// 没有数据
            /// </summary>
            NoData = 106,

            /// <summary>
            /// 组织异常
            /// </summary>
            OrganizationAnomaly = 107,

            /// <summary>
            /// 查看权限
            /// </summary>
            ViewPermssion = 108
        }

        /// <summary>
        /// 自建应用发布类型
        /// </summary>
        public enum LightFormPublishType
        {
            /// <summary>
            /// MobileForm is 0 and MobileList is 1 by declaration order.
            /// </summary>
            MobileForm,
            MobileList
        }

        /// <summary>
        /// 数据源接口
        /// </summary>
        public enum MultiSoruceBizMethod
        {
            /// <summary>
            /// 查看销售今日/本周/本月发货额
            /// </summary>
            GetSaleAmount =0,

            /// <summary>
            /// 查看销售 
            ///（今日/本周/本月）（内勤/外勤员工的）
            /// 员工发货量趋势 接口
            /// </summary>
            GetSaleAmountByDepart =1,

            /// <summary>
            /// 查看客户今日/本周/本月的销售量，发货额，
            /// 或当月累计的
            /// 销售量,发货额
            /// </summary>
            GetSaleAmountForCustomer =2,

            /// <summary>
            /// 查看多家客户发货额
            /// 当月的销售额
            /// </summary>
            GetSumSaleAmountForCustomer =3,

            /// <summary>
            /// 查看今日/本周/本月的销售额
            /// 或
            /// 员工当日/本周/本月/的销售量，发货额，
            ///，或当月累计的销售量,发货额
            /// </summary>
            GetSaleAmountForSaler =4,

            /// <summary>
            /// 查看本月/本季度/本年度 历史月/历史季/历史年物料的销售比重（本月/本季度/本年度）
            /// </summary>
            GetMaterialSaleProportion =5,

            /// <summary>
            /// 查看本月/季度/年客户销量比重
            /// </summary>
            GetCustSaleProportion =6
        }
        /// <summary>
        /// 自定义时间段（0：今天，1：本周，2：本月）
        /// </summary>
        public enum PERIOD
        {
            /// <summary>
            /// 今天
            /// </summary>
            TODAY,

            /// <summary>
            /// 本周
            /// </summary>
            WEEK,

            /// <summary>
            /// 本月
            /// </summary>
            MONTH,

            /// <summary>
            /// 会计月
            /// </summary>
            MONTHACCT,

            /// <summary>
            /// 本年
            /// </summary>
            YEAR,

            /// <summary>
            /// 指定时间
            /// </summary>
            DATE
        }

        /// <summary>
        /// 产品多维数据接口
        /// </summary>
        public enum ProductDimeProfitMethod
        {
            /// <summary>
            /// 产品多维利润 - 根据利润结构体系，查询会计核算体系及显示名称
            /// </summary>
            GetAcctOrgs = 0,

            /// <summary>
            /// 产品多维利润 - 根据会计核算体系，查询下级会计核算体系，及该会计体系的产品利润区间
            /// </summary>
            GetAcctOrgsProductProfitRange = 1,

            /// <summary>
            /// 产品多维利润 - 查询会计核算体系的产品利润详情
            /// </summary>
            GetAcctOrgsProductProfitInfo = 2,

            /// <summary>
            /// 产品多维利润 - 根据产品，查询下级会计核算体系，及该会计体系的产品资料
            /// </summary>
            GetAcctOrgsProductInfo = 3,

            /// <summary>
            /// 产品多维利润 - 根据利润结构体系，查询下级会计核算体系，及该会计体系的利润详情
            /// </summary>
            GetAcctOrgsProfitInfo = 4
        }

        /// <summary>
        /// 产品排名枚举
        /// </summary>
        public enum ProductRankingFiled
        {
            /// <summary>
            /// None is 0 and is default(ProductRankingFiled). The other members take 1 to 8 in
            /// declaration order, so moving one renumbers every member after it.
            /// </summary>
            [Description("默认值")]
            None,

            [Description("净利率")]
            FLASTPROFITRATE,

            /// <summary>
            /// Only some members carry AliasDescription, so code that reads it must handle members
            /// that have only a Description.
            /// </summary>
            [AliasDescription("净利润")]
            [Description("净利")]
            FLASTPROFIT,

            [Description("毛利率")]
            FPROFITRATE,

            [AliasDescription("毛利润")]
            [Description("毛利")]
            FPROFIT,

            [Description("产品成本")]
            FCOST,

            [AliasDescription("成本")]
            [Description("总成本")]
            FALLCOST,

            [Description("销售额")]
            [AliasDescription("收入")]
            FSALAMOUNT,

            [Description("销量")]
            [AliasDescription("销售数量")]
            FSALQTY

        }

        /// <summary>
        /// 远程协助状态
        /// </summary>
        public enum RFMStatus
        {
            /// <summary>
            /// 未订阅
            /// </summary>
            Unsubscribed=-1,

            /// <summary>
            /// 未授权
            /// </summary>
            Unauthorized=0,

            /// <summary>
            /// 未上线
            /// </summary>
            NotOnline=1,

            /// <summary>
            /// 请求上线
            /// </summary>
            RequestOnline=2,

            /// <summary>
            /// 已上线
            /// </summary>
            Online=3,

            /// <summary>
            /// 请求下线
            /// </summary>
            RequestOffline=4,

            /// <summary>
            /// 已下线
            /// </summary>
            Offline=5
        }

        /// <summary>
        /// 排序
        /// </summary>
        public enum SortOrder
        {
            /// <summary>
            /// 最低
            /// </summary>
            [Description("最低")]
            Asc,

            /// <summary>
            /// 最高
            /// </summary>
            [Description("最高")]
            Desc
        }

        /// <summary>
        /// 供需平台类型
        /// </summary>
        public enum SupplyDemandPlatformType
        {
            /// <summary>
            /// 钉钉
            /// </summary>
            [Description("钉钉")]
            C_DD,

            /// <summary>
            /// 企业微信
            /// </summary>
            [Description("企业微信")]
            C_WW,

            /// <summary>
            /// 云之家
            /// </summary>
            [Description("云之家")]
            C_XT
        }
        /// <summary>
        /// 供需信息类型
        /// </summary>
        public enum SupplyDemandType
        {
            /// <summary>
            /// 采购寻源
            /// </summary>
            [Description("采购寻源")]
            inquery,

            /// <summary>
            /// 销售寻源
            /// </summary>
            [Description("销售寻源")]
            supply
        }
    }
}
