using System;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Shared limits, SQL fragments, session keys and feature codes for the finance module.
    /// </summary>
    public class PublicConst
    {
        /// <summary>
        /// 一个功能最大记录的TreeView数量
        /// </summary>
        public const Int32 MaxTreeViewCount = 200;

        /// <summary>
        /// 数据库执行超时时间定义为1000秒
        /// </summary>
        public const Int32 COMMAND_TIMEOUT = 1000;

        /// <summary>
        /// 最大整数TopSize
        /// </summary>
        public const Int32 COMMON_TOPSIZE = 5000;

        /// <summary>
        /// Row limit of 1000, smaller than COMMON_TOPSIZE (5000); the two limits are separate and
        /// neither is derived from the other.
        /// </summary>
        public const Int32 CN_TOPSIZE = 1000;

        /// <summary>
        /// 大批量数据批量插入数据，每批次值
        /// </summary>
        public const Int32 INSERT_BATCHSIZE = 50000;

        /// <summary>
        /// 最大字符数
        /// </summary>
        public const Int32 MAX_WORDSSIZE = 500;

        /// <summary>
        /// 描述 年
        /// </summary>
        public static readonly String YEAR = ResManager.LoadKDString("年", "003195000017717", SubSystemType.FIN);

        /// <summary>
        /// 描述 月
        /// </summary>
        public static readonly String MONTH = ResManager.LoadKDString("月", "003195000017718", SubSystemType.FIN);

        /// <summary>
        /// 描述 日
        /// </summary>
        public static readonly String DAY = ResManager.LoadKDString("日", "003195000017719", SubSystemType.FIN);

        #region 通用直接SQL常量

        /// <summary>
        /// 描   述 ：记录结算组织
        /// </summary>
        public const String FSETTLEORGID = "FSETTLEORGID";

        /// <summary>
        /// INSERT操作
        /// </summary>
        public const String TMPINSERTINTO = "INSERT /*+append*/ INTO {0}";

        #endregion

        #region 通用会话效验常量

        /// <summary>
        /// 成本定价方式
        /// </summary>
        public const String CodeTime = "CodeTime";

        /// <summary>
        /// 最新单据编号
        /// </summary>
        public const String UpdateMaxNum = "UpdateMaxNum";

        #endregion

        #region 辅助属性类别常量

        /// <summary>
        /// 描   述：库存主组织辅助属性类别常量
        /// </summary>
        public const Int64 FSTOCKINVPTYID = 10001;

        /// <summary>
        /// 描   述：仓库仓位组织辅助属性类别常量
        /// </summary>
        public const Int64 FSTOCKLOCINVPTYID = 10002;

        /// <summary>
        /// 描   述：BOM版本辅助属性类别常量
        /// </summary>
        public const Int64 FBOMINVPTYID = 10003;

        /// <summary>
        /// 描   述：批号辅助属性类别常量
        /// </summary>
        public const Int64 FLOTINVPTYID = 10004;

        /// <summary>
        /// 描   述：辅助属性辅助属性类别常量
        /// </summary>
        public const Int64 FAUXPROPIDINVPTYID = 10006;

        /// <summary>
        /// 描   述：项目编码辅助属性类别常量
        /// </summary>
        public const Int64 FPROJECTNOINVPTYID = 10007;

        #endregion

        #region 字母、字符常量

        /// <summary>
        /// + 
        /// Description 加法运算符
        /// </summary>
        public const Char CHARADD = '+';

        /// <summary>
        /// - 
        /// Description 减法运算符
        /// </summary>
        public const Char CHARMINUS = '-';

        /// <summary>
        /// * 
        /// Description 乘法运算符
        /// </summary>
        public const Char CHARMUL = '*';

        /// <summary>
        /// / 
        /// Description 除法运算符
        /// </summary>
        public const Char CHARDIV = '/';

        /// <summary>
        /// ( 
        /// Description 最左边（
        /// </summary>
        public const Char CHARMINLEFTBRA = '(';

        /// <summary>
        /// ) 
        /// Description 最右边（
        /// </summary>
        public const Char CHARMINRIGHTBRA = ')';

        /// <summary>
        /// [ 
        /// Description 中间括号]
        /// </summary>
        public const Char CHARMIDLEFTBRA = '[';

        /// <summary>
        /// ] 
        /// Description 中间最右边括号]
        /// </summary>
        public const Char CHARMIDRIGHTBRA = ']';

        /// <summary>
        /// &lt; 
        /// Description 小于号&lt;
        /// </summary>
        public const Char CHARLESSTHAN = '<';

        /// <summary>
        /// &gt; 
        /// Description 大于号&gt;
        /// </summary>
        public const Char CHARMORETHAN = '>';

        #endregion

        /// <summary>
        /// 查询日期型字段值标记
        /// </summary>
        public const String DateFieldPrefix = "@@D.";

        /// <summary>
        /// 辅助资料字段 [FDataValue] 
        /// </summary>
        public const String AssistantFieldValue = "FDataValue";


        /// <summary>
        /// 有往来科目
        /// </summary>
        public const String F_STK_IfGene = "FIsInterLegalPerson";

        /// <summary>
        /// 往来单位核算
        /// </summary>
        public const String F_STK_VIRISSAMEACCTORG = "FVirIsSameAcctOrg";

        /// <summary>
        /// Licensed feature codes; each one is compared as a literal string against the licence, so
        /// the text must match exactly, case included.
        /// </summary>
        public const String FeatureCode_ExpenseBudget = "EBGT";

        public const String FeatureCode_CapitalBudget = "CBGT";

        public const String FeatureCode_BusinessBudget = "BBGT";

        public const String FeatureCode_AMB = "AMB";

        /// <summary>
        /// GFS授权
        /// </summary>
        public const String FeatureCode_GFS = "GFSAuth";

        /// <summary>
        /// 描述: 单据识别标准版
        /// </summary>
        public const String FeatureCode_FINOCR = "FINOCR";

        /// <summary>
        /// The OnlineBank code and the OpenBank code are separate licence features; they are not
        /// aliases of each other.
        /// </summary>
        public const String FeatureCode_WB = "OnlineBank";

        public const String FeatureCode_OB = "OpenBank";

        public const String FeatureCode_SC = "SC";

        /// <summary>
        /// Key name used to pass the set of accounting organization IDs; unlike the const members,
        /// this is a static readonly string.
        /// </summary>
        public static readonly String AcctOrgIds = "AcctOrgIds";

        /// <summary>
        /// 会计科目集合，用于域ACCOUNTTYPES取值时使用，此处添加主要是为了提升效率(ACCOUNTTYPES值过多数据源是一堆BD_ACCOUNTTYPE)
        /// </summary>
        public static readonly String AccountTypeRegion = "FIN_GL_ACCOUNTTYPE";

        ///描	述：数据库日期最小值 1900 年 1 月 1 日
        public static readonly DateTime DBDateMinValue = new DateTime(1900, 1, 1);

        /// <summary>
        /// 实例拷贝中用于区分Id类型的常量
        /// </summary>
        public class DimensionType
        {
            /// <summary>
            /// 基础资料
            /// </summary>
            public const String BASEDATA = "0";

            /// <summary>
            /// 辅助资料
            /// </summary>
            public const String ASSISTANTDATA = "1";

            /// <summary>
            /// 自定义的变量
            /// </summary>
            public const String CUSTOMDATA = "2";
        }

        
        /// <summary>
        /// How vouchers are generated. Values run from 0 upward in declaration order
        /// (OnlyBizVoucher=0, OnlyGLVoucher=1, All=2), so inserting a member in the middle would
        /// shift the stored numbers.
        /// </summary>
        public enum VoucherActionType
        {
            /// <summary>
            /// 只生成业务凭证
            /// </summary>
            OnlyBizVoucher=0,
            /// <summary>
            /// 只生成总账凭证
            /// </summary>
            OnlyGLVoucher,
            /// <summary>
            /// 业务凭证总账凭证都生成
            /// </summary>
            All

        }

    }
}
