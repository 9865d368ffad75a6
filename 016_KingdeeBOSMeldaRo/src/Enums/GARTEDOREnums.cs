using System;
using System.Text;
using System.ComponentModel;

namespace Kingdee.BOS.MeldaRo.Enums
{
    /// <summary>
    /// 自定义枚举类型
    /// </summary>
    public class GARTEDOREnums
    {
        /// <summary>
        /// 取值类型
        /// </summary>
        public enum FetchType
        {
            /// <summary>
            /// 未知类型
            /// </summary>
            None,
            /// <summary>
            /// 合计
            /// </summary>
            Sum,
            /// <summary>
            /// 计数
            /// </summary>
            Count,
            /// <summary>
            /// 最大值
            /// </summary>
            Max,
            /// <summary>
            /// 最小值
            /// </summary>
            Min,
            /// <summary>
            /// 取TOP1值
            /// </summary>
            Top1
        }

        /// <summary>
        /// 合并范围边界状态
        /// </summary>
        public enum SelectionMergedStatus
        {
            /// <summary>
            ///完整合并范围
            /// </summary>
            FullMerge = 1,
            /// <summary>
            ///部分合并范围
            /// </summary>
            PartMerge = 2,
            /// <summary>
            ///非合并范围
            /// </summary>
            NotMerge = 0,
            // 046所用的（另一版本的）名称
            selMergeStatusContain = 3
        }
        /// <summary>
        /// 填充方向
        /// </summary>
        public enum KDFillDirection
        {
            /// <summary>
            /// 向左填充
            /// </summary>
            Left,
            /// <summary>
            /// 向右填充
            /// </summary>
            Right,
            /// <summary>
            /// 向上填充
            /// </summary>
            Up,
            /// <summary>
            /// 向下填充
            /// </summary>
            Down,
        }
        /// <summary>
        /// 查找返回值类型
        /// </summary>
        public enum enumFillReutrnType
        {
            /// <summary>
            /// 返回Schema
            /// </summary>
            Schema=0,
            /// <summary>
            /// 返回SampleSheet
            /// </summary>
            SampleSheet=1,
            // 046所用的（另一版本的）名称
            FillTempateShema = Schema,
            FillCRSignleReport = SampleSheet
        }

        /// <summary>
        /// 数据项的方向（同KDBatchFillDirection：0横向，1纵向）
        /// </summary>
        public enum ItemDirection
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// 舍位平衡方向
        /// </summary>
        public enum KDBatchFillDirection
        {
            /// <summary>
            /// 横向
            /// </summary>
            Horizontal,
            /// <summary>
            /// 纵向
            /// </summary>
            Vertical,
            // 046所用的（另一版本的）名称
            Row = Horizontal,
            LeftToRight = Horizontal,
            Column = Vertical,
            TopToBottom = Vertical
        }

        /// <summary>
        /// 滚动条显示方式
        /// </summary>
        public enum KDScrollBarPolicy
        {
            /// <summary>
            /// 不显示
            /// </summary>
            None,
            /// <summary>
            /// 始终显示
            /// </summary>
            Always,
            /// <summary>
            /// 按需求显示
            /// </summary>
            AsNeeded,
            /// <summary>
            /// 永不显示
            /// </summary>
            Never
        }

        /// <summary>
        /// 可选择区域
        /// </summary>
        public enum KDSelectionPolicy
        {
            /// <summary>
            /// 单行或单列可选择
            /// </summary>
            Single,
            /// <summary>
            /// 连续的多行或多列可选择
            /// </summary>
            Range,
            /// <summary>
            /// 不连续的多行或多列可选择
            /// </summary>
            MultiRange
        }

        /// <summary>
        /// 可选择的内容
        /// </summary>
        public enum KDSelectionUnit
        {
            /// <summary>
            /// 单元格
            /// </summary>
            Cell,
            /// <summary>
            /// 行
            /// </summary>
            Row,
            /// <summary>
            /// 列
            /// </summary>
            Column
        }

        /// <summary>
        /// 操作模式
        /// </summary>
        public enum KDOperationMode
        {
            Normal,
            ReadOnly,
            RowMode,
            SingleSelect,
            MultiSelect,
            ExtendedSelect
        }

        /// <summary>
        /// Empty is -1 so that it stays apart from Normal at zero; a default-initialized field
        /// reads as Normal, not Empty.
        /// </summary>
        public enum GARTEDORCreateStyle
        {
            Empty = -1,
            Normal = 0,
            RoundBlance = 1,
            Shared = 2,
            SharedButNoCheckUp = 3,
            Auto = 4,
            Distribute = 5,
            Upload = 6,
            ShortCut = 7,
            CurrencyTranslation = 8,
            // 046所用的（另一版本的）名称
            MANUAL = Normal,
            Rebalance = RoundBlance
        }

        public enum KDSearchFoundFlags
        {
            CellError,
            CellText,
            CellNote,
            CellFormula,
            CellTag
        }

        public enum ExcelType
        {
            xls,
            xlsx
        }

        public enum ReportCalculateType
        {
            JustFormula,
            JustItem,
            FormulaFirst,
            ItemFirst
        }

        /// <summary>
        /// 控制强度
        /// </summary>
        public enum enuControlStrength
        {
            /// <summary>
            /// 提示
            /// </summary>
            Tip,
            /// <summary>
            /// 阻断
            /// </summary>
            NoPass
        }

        /// <summary>
        /// 控制节点
        /// </summary>
        public enum enuControlNode
        {
            Save,
            Commit,
            Audit,
            Report,
            Receive
        }
        /// <summary>
        /// 排序位置
        /// </summary>
        public enum SummaryPosition
        {
            None,
            /// <summary>
            /// 排序汇总数据起始 行 为主表顶部 为明细表起始第一行
            /// </summary>
            FirstLine,
            /// <summary>
            /// 排序汇总数据起始 行 为主表 最后一行 为明细表最后一行
            /// </summary>
            LastLine,
            /// <summary>
            /// 同FirstLine
            /// </summary>
            Front = FirstLine,
            /// <summary>
            /// 同LastLine
            /// </summary>
            Bottom = LastLine
        }

        /// <summary>
        /// 指标取值类型
        /// </summary>
        public enum CalculationMode
        {
            /// <summary>
            /// 忽略（不取值）
            /// </summary>
            Ignore,
            /// <summary>
            /// 自动取值（按公式）
            /// </summary>
            Auto,
            /// <summary>
            /// 手工取值（按指定方式）
            /// </summary>
            Manual,
            // 046所用的（另一版本的）名称
            KDAutomatic = Auto,
            ExcelTManual = Manual,
            ExcelTAutomatic = 3,
            AlwaysRecalc,
            ReCalc,
            CalculationMD
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum KDOperNumber
        {
            /// <summary>
            /// Members have no explicit values, so their integers follow declaration order;
            /// inserting a member shifts every later value and any stored or compared integer with
            /// it.
            /// </summary>
            New,
            Save,
            Edit,
            Delete,
            View,
            Submit,
            Audit,
            UnAudit,
            Forbid,
            Enable,
            Check,
            RoundBalance,
            Empty,
            Close,
            Report,
            CancleReport,
            Receive,
            UnReceive,
            UnReceiveall,
            GetBack
        }
        /// <summary>
        /// 消除对方类型
        /// </summary>
        public enum ElimDataDirection
        {
            /// <summary>
            /// None is zero, so an unset field reads as None and GetDescription returns an empty
            /// string for it.
            /// </summary>
            None,
            /// <summary>
            /// 投资公司
            /// </summary>
            InvestCompany,
            /// <summary>
            /// 被投资公司
            /// </summary>
            InvestedCompany,
            /// <summary>
            /// 销售方
            /// </summary>
            Seller,
            /// <summary>
            /// 购买方
            /// </summary>
            Purchaser,
            /// <summary>
            /// 己方
            /// </summary>
            MySide,
            /// <summary>
            /// 对方
            /// </summary>
            OtherSide
        }

        /// <summary>
        /// 自定义函数参数类型
        /// </summary>
        public enum CustomFunctionParameterType
        {
            /// <summary>
            /// Values are implicit and ordered; adding a member anywhere but the end renumbers
            /// later ones.
            /// </summary>
            None,
            /// <summary>
            /// 基本资料
            /// </summary>
            BaseData,
            /// <summary>
            /// 辅助资料
            /// </summary>
            AssistantData,
            /// <summary>
            /// 整数
            /// </summary>
            Integer,
            /// <summary>
            /// 日期
            /// </summary>
            Date,
            /// <summary>
            /// 字符
            /// </summary>
            String,
            /// <summary>
            /// 科目分类
            /// </summary>
            ItemClass,
            /// <summary>
            /// 科目类别
            /// </summary>
            ItemClassType,
            /// <summary>
            /// 小数
            /// </summary>
            Decimal,
            /// <summary>
            /// 枚举
            /// </summary>
            EnumItem,
            /// <summary>
            /// 复选
            /// </summary>
            CheckBox,
            /// <summary>
            /// 时间
            /// </summary>
            Time,
            /// <summary>
            /// 筛选方案
            /// </summary>
            FilterScheme,
            /// <summary>
            /// 取数组筛选方案
            /// </summary>
            DataGroup,
        }

        ///<summary>
        ///枚举值。返回提取的流类型。
        ///</summary>
        public enum RptExportType
        {
            /// <summary>
            /// Implicit values follow declaration order, so a new member belongs at the end if
            /// these integers are stored.
            /// </summary>
            Excel,
            Fml,
            /// <summary>
            /// 固定本地模板
            /// </summary>
            FixLocalTemplate,
            /// <summary>
            /// 科目数据模板 
            /// </summary>
            ItemDataTemplate,
            /// <summary>
            /// JSON格式
            /// </summary>
            Json,
            /// <summary>
            /// 科目数据JSON格式
            /// </summary>
            ItemDataJson,
            Csv,
            /// <summary>
            /// 公式文件
            /// </summary>
            Formula,
            /// <summary>
            /// 仅数据
            /// </summary>
            DataOnly
        }

        public enum ParamSelectType
        {
            None,
            Single,
            Between,
            MultiSelect
        }

        public enum SendStatus
        {
            /// <summary>
            /// 成功
            /// </summary>
            Suc,
            /// <summary>
            /// 失败
            /// </summary>
            err,
        }

        public enum SendWay
        {
            /// <summary>
            /// 自动下发
            /// </summary>
            Auto,
            /// <summary>
            /// 手动下发
            /// </summary>
            Manual
        }

        /// <summary>
        /// 指标类型 枚举
        /// </summary>
        public enum RptItemDataType
        {
            /// <summary>
            /// 无类型
            /// </summary>
            None,
            /// <summary>
            /// 年初数
            /// </summary>
            BeginOfYear,
            /// <summary>
            /// 期末数
            /// </summary>
            EndOfPeriod,
            /// <summary>
            /// 本期发生数
            /// </summary>
            CurrentPeriod,
            /// <summary>
            /// 本年累计发生数
            /// </summary>
            CurrentYear,
            /// <summary>
            /// 本年累计变动数
            /// </summary>
            ChangeOfYear,
            /// <summary>
            /// 上年同期数
            /// </summary>
            SynPeriodOfLastYear,
            /// <summary>
            /// 上期数
            /// </summary>
            PriorPeriod,
           
        }

        /// <summary>
        /// 指标公式类型
        /// </summary>
        public enum RptItemFormulaType
        {
            /// <summary>
            /// 科目式
            /// </summary>
            Item,
            /// <summary>
            /// D科目式
            /// </summary>
            DItem,
            /// <summary>
            /// 动态科目式（同DItem）
            /// </summary>
            DynamicItem = DItem
        }

        /// <summary>
        /// 数据来源枚举类：
        /// </summary>
        public enum SourceType
        {
            /// <summary>
            /// 无
            /// </summary>
            None,
            /// <summary>
            /// 单据
            /// </summary>
            Bill,
            /// <summary>
            /// 基础资料
            /// </summary>
            BaseData,
            /// <summary>
            /// 报表
            /// </summary>
            Report,
            /// <summary>
            /// 自定义SQL
            /// </summary>
            CustomSql,
            /// <summary>
            /// 自定义接口
            /// </summary>
            CustomInterface,
            /// <summary>
            /// 自定义存储过程
            /// </summary>
            CustomProcedure
        }

        /// <summary>
        /// 模型类别
        /// </summary>
        public enum CRSampleModel
        {
            /// <summary>
            /// None and Unknow both equal zero, so parsing or converting zero back gives the first
            /// name, and the two cannot be told apart; ConsolidationReport then counts on from zero
            /// as 1.
            /// </summary>
            None,
            Unknow = 0,
            ConsolidationReport,
            SummaryReport,
            WorkingPaperReport,
            /// <summary>
            /// 合并模型（同ConsolidationReport）
            /// </summary>
            Combine = ConsolidationReport,
            单户折叠 = 4
        }
        /// <summary>
        /// 维度类别
        /// </summary>
        public enum DimensionCategory
        {
            /// <summary>
            /// AuxPty is fixed at 10 and leaves room after BasicData at 2; members without a value
            /// placed after it would continue from 11.
            /// </summary>
            None,
            /// <summary>
            /// 内置
            /// </summary>
            Org,
            /// <summary>
            /// 基础资料
            /// </summary>
            BasicData,
            /// <summary>
            /// 自定义
            /// </summary>
            AuxPty = 10,
        }

        public enum RptOpenType
        {
            XML,
            JSON,
            Normal,
        }

        public enum enuReportType
        {
            /// <summary>
            /// None is zero and enuUnknown is -1, so a default value differs from an explicit
            /// unknown.
            /// </summary>
            None = 0,
            enuUnknown = -1,
            enuSingle = 1,
            enuTReport = 2,
            enuSample = 3,
            enuSelfDefine = 4,


            /// <summary>
            /// 合并报表模块
            /// </summary>
            /// <remarks>单体模型</remarks>
            enuCRSingleSample = 10,
            /// <summary>
            /// The numbers are not in declaration order, so the sample and report codes of a model
            /// cannot be derived from each other arithmetically; for example the consolidated
            /// sample is 11 and its report is 15.
            /// </summary>
            enuCRSingleReport = 17,
            /// <remarks>合并模型</remarks>
            enuCRConsolidatedSample = 11,
            enuCRConsolidatedReport = 15,
            /// <remarks>汇总模型</remarks>
            enuCRSummarySample = 12,
            enuCRSummaryReport = 14,
            enuCRWorkingPaperSample = 13,
            /// <remarks>底稿模型</remarks>
            enuCRWorkingPaper = 16,
            /// <summary>
            /// Elimination types start at 30, management accounting at 50 and budgeting at 60, so
            /// the numbers group report types by module.
            /// </summary>
            enuCRAdjustReport = 20,
            /// <remarks>抵消模型</remarks>
            enuCREliminationSample = 30,
            enuCREliminationReport = 31,


            /// <summary>
            /// 管理会计块
            /// </summary>
            /// <remarks>调整模板</remarks>
            enuAMBSample = 50,
            enuAMBReport = 51,


            /// <summary>
            /// 预算管理块
            /// </summary>
            /// <remarks>预算编制模板</remarks>
            enuBMSample = 60,
            enuBMReport = 61,
            /// <remarks>实际签出模板</remarks>
            enuBMActualSample = 62,
            enuBMActualReport = 63,
            /// <remarks>实际累计签出模板</remarks>
            enuBMSumPeriodReport = 64,
            /// <remarks>全部签出模板</remarks>
            enuBMSumReport = 65,
            /// <remarks>预算调整模板</remarks>
            enuBMReportAdjust = 66,

            /// <summary>
            /// 科目式查询报表、非科目式查询报表、非科目式财务报表、临时报表
            /// </summary>
            AccExplorReport,
            NoAcctExplorReport,
            NoAcctFinReport,
            Temporary,
            // 046所用的（另一版本的）名称
            CRSingleSample = enuCRSingleSample,
            NONE = Temporary + 1,
            Report,
            Template,
            Common,
            Custom,
            BaseData,
            Combination,
            Conversion,
            ConversionMon,
            DynamicTable,
            FlexDown,
            AnalysisTable,
            ADJUSTMENT,
            ELIMINATION,
            COMBINEFRC,
            RESTFIN,
            RPTSUMMARY,
            SAMPLECONSOLIDATE,
            REPORT_CABINETOPEN,
            REPORT_CONSOLIDATE,
            REPORT_CUSTOM,
            REPORT_INTERNALTRADE,
            REPORT_WP,
            KDBalance,
            KDCash,
            KDMonthlyBalance,
            KDPL,
            KDSingleRpt,
            KDRptByAMB,
            KDRptByAMBDynamic,
            KDRptByCheckupTable,
            KDRptByDG,
            KDRptByGZD,
            KDRptByHBSa,
            KDRptByHBSb,
            KDRptByHBSc,
            KDRptByNudeBalance,
            KDRptByRPTGZD,
            KDRptBySpecial,
            KDRptByStatisticsTable,
            KDRptByVoucherWord,
            KDRptWorkingPaper,
            ManageBalance,
            ManageProfit,
            OperIncomeStmt,
            OperIncomeStmtFlow,
            FullPowerReport,
            FunnelReport,
            BillDistributeReport,
            BillTraceReport,
            AcctSystemCompareReport,
            EmailContentTemplate,
            EnumSummaryData,
            EnumSummarySample,
            EnumT100,
            EnumT101,
            GARTEDORItemFormulaDefine,
            GARTEDORManualAdjustEntry,
            SAPIntegration_BillRule,
            CE_ConsolidationReport,
            CE_ConsolidationReportEx,
            CRAdjust,
            CRConsdtReport,
            CRConsdtSamp,
            CRConsdtSystem,
            CRConsolidated,
            CREliminate,
            CREliminationSample,
            CRIntegrates,
            CRInvest,
            CRMergeSystem,
            CRSingue,
            CRWorkSheet
        }

        public enum enuCycle
        {
            /// <summary>
            /// None is zero and enuUnknown is -1; Custom is 10, which leaves a gap after
            /// One_Third_Month at 8.
            /// </summary>
            None = 0,
            enuUnknown = -1,
            enuPeriod = 1,
            enuDay = 2,
            enuWeek = 3,
            enuMonth = 4,
            enuQuarter = 5,
            enuHalfYeay = 6,
            enuYear = 7,
            One_Third_Month = 8,
            Custom = 10,
            /// <summary>
            /// 与enuXxx同值的名称
            /// </summary>
            Undefined = enuUnknown,
            Period = enuPeriod,
            Day = enuDay,
            Month = enuMonth,
            Quarter = enuQuarter,
            Half_year = enuHalfYeay,
            Year = enuYear,
            /// <summary>
            /// 动态期间
            /// </summary>
            DynamicPeriod = 11,
            // 046所用的（另一版本的）名称
            NONE = None,
            DAY = enuDay,
            CYCLE_DAY = enuDay,
            DATE = 12,
            Date = 13,
            ACCTPERIOD = enuPeriod,
            MONTH = enuMonth,
            QUARTER = enuQuarter,
            HALFYEAR = enuHalfYeay,
            YEAR = enuYear
        }

        /// <summary>
        /// 枚举值。返回表页类型。
        /// </summary>
        public enum enuSheetType
        {
            None,
            /// <summary>
            ///枚举值。普通类型
            ///</summary>
            enuSpread,
            /// <summary>
            ///返回表页为列表表页。
            ///</summary>
            enuList,
            /// <summary>
            /// 图表表页。
            /// </summary>
            enuChart,
            /// <summary>
            /// 数据透视表页。
            /// </summary>
            enuAnalysis,
            /// <summary>
            /// 普通类型（同enuSpread）
            /// </summary>
            Normal = enuSpread,
            /// <summary>
            /// 网络数据表页
            /// </summary>
            NetData = 5,
            // 046所用的（另一版本的）名称
            NormalSheet = enuSpread,
            Help = 6,
            SubForm = 7,
            Summary = 8
        }

        /// <summary>
        /// 枚举值。返回要改变属性的类型。
        /// </summary>
        public enum enuSheetSwitch
        {
            None,
            /// <summary>
            ///枚举值。返回要保护工作表。
            ///</summary>
            enuProtect,
            /// <summary>
            ///枚举值。是否显示零值。
            ///</summary>
            enuShowValue,
            /// <summary>
            ///枚举值。显示或隐藏网格线。
            ///</summary>
            enuShowGrid,
            /// <summary>
            ///枚举值。超副本的单元格变成其它颜色。
            ///</summary>
            enuWarnBound,
            /// <summary>
            ///枚举值。显示或隐藏句柄框。
            ///</summary>
            enuShowSelect,
            /// <summary>
            ///枚举值。显示或隐藏TIP。
            ///</summary>
            enuShowTip,
            /// <summary>
            ///枚举值。显示或隐藏表页。
            ///</summary>
            enuVisible,
            /// <summary>
            ///枚举值。设置工作表自定义函数是否启用。
            ///</summary>
            enuEnableCalculation
        }

        /// <summary>
        /// 枚举值。返回要改变属性的类型。
        /// </summary>
        public enum enuSwitch
        {
            None,
            /// <summary>
            ///枚举值。是否允许锁定刷新。
            ///</summary>
            enuLockPaint,
            /// <summary>
            ///枚举值。是否处于Loading受控模式。
            ///</summary>
            enuLoading,
            /// <summary>
            ///枚举值。是否使用R1C1索引。
            ///</summary>
            enuR1C1,
            /// <summary>
            ///枚举值。是否显示水平滚动条。
            ///</summary>
            enuShowHScrlBar,
            /// <summary>
            ///枚举值。是否显示垂直滚动条。
            ///</summary>
            enuShowVScrlBar,
            /// <summary>
            ///枚举值。是否按图像模式显示控件。
            ///</summary>
            enuBmpMode,
            /// <summary>
            ///枚举值。是否允许拖拽的参数。
            ///</summary>
            enuDragStrParm,
            /// <summary>
            ///枚举值。是否允许启用结构保护。
            ///</summary>
            enuProtectStructure,
            /// <summary>
            ///枚举值。是否允许启用窗口保护。
            ///</summary>
            enuProtectWindow,
            /// <summary>
            ///枚举值。是否允许显示替换单元格前的警告框。
            ///</summary>
            enuAlertBeforeOverwriting,
            /// <summary>
            ///枚举值。是否允许拖放单元格。
            ///</summary>
            enuCellDragAndDrop,
            /// <summary>
            ///枚举值。是否允许回车移动。
            ///</summary>
            enuMoveAfterReturn,
            /// <summary>
            ///枚举值。是否允许事件引发。
            ///</summary>
            enuEnableEvents,
            /// <summary>
            ///枚举值。是否允许零值显示。
            ///</summary>
            enuDisplayZeros,
            /// <summary>
            ///枚举值。是否允许更新对其它工作簿引用。
            ///</summary>
            enuUpdateRemoteReferences,
            /// <summary>
            ///枚举值。是否允许参数报表保存时得到图片对象。
            ///</summary>
            enuNotSavePicture,
            /// <summary>
            ///枚举值。是否允许屏蔽名称保护。
            ///</summary>
            enuDisableNameProtect,
            /// <summary>
            ///枚举值。是否允许连接单元格名字备注。
            ///</summary>
            enuJoinCellNameComment,
            /// <summary>
            ///枚举值。是否允许忽略单元格锁定控制。
            ///</summary>
            enuIgnoranCellLocked,
            /// <summary>
            ///枚举值。是否允许SAX方式载入XML。
            ///</summary>
            enuSaxLoadXml,
            /// <summary>
            ///枚举值。是否自动计算。
            ///</summary>
            enuAutoCalc
        }

        /// <summary>
        /// 枚举值。返回要改变属性的类型。
        /// </summary>
        public enum enuTitleSwitch
        {
            None,
            /// <summary>
            ///枚举值。显示或隐藏垂直表头。
            ///</summary>
            ShowV,
            /// <summary>
            ///枚举值。显示或隐藏水平表头。
            ///</summary>
            ShowH
        }

        /// <summary>
        /// 枚举值。样式类型。
        /// </summary>
        public enum enuRptStyleType
        {
            None,
            /// <summary>
            ///枚举值。固定报表式样区。
            ///</summary>
            Fix,
            /// <summary>
            ///枚举值。动态报表式样区。
            ///</summary>
            Dynamic,
            /// <summary>
            /// 基本样式
            /// </summary>
            Basic,
            /// <summary>
            /// 智能样式（显示维度列）
            /// </summary>
            Smart,
            // 046所用的（另一版本的）名称
            Formulate,
            KDSingleSample,
            KDSumSample,
            REPORT_STYLE_COLLAPSE
        }

        /// <summary>
        /// 枚举值。样式类型。
        /// </summary>
        public enum enumSheetStyle
        {
            /// <summary>
            /// 枚举值。不选择式样
            /// </summary>
            None,
            /// <summary>
            /// 枚举值。固定报表式样区。
            /// </summary>
            Fix,
            /// <summary>
            /// 枚举值。动态报表式样区。
            /// </summary>
            Dynamic
        }

        /// <summary>
        /// 枚举值。返回要改变属性的类型。
        /// </summary>
        public enum enumInsertType
        {
            None,
            /// <summary>
            ///枚举值。返回从拖拽的结构树中拖拽的报表项。
            ///</summary>
            RptItem,
            /// <summary>
            ///枚举值。返回从拖拽的结构树中拖拽的报表项。取数类型
            ///</summary>
            RptItemDataType
        }

        /// <summary>
        /// 枚举值。返回列打印的布局顺序。
        /// </summary>
        public enum enumXlRowCol
        {
            None,
            /// <summary>
            ///枚举值。返回先行后列。
            ///</summary>
            xlRows,
            /// <summary>
            ///枚举值。返回先列后行。
            ///</summary>
            xlColumns
        }

        /// <summary>
        /// 枚举值。拖拽方向。
        /// </summary>
        public enum enuInsertShiftDirection
        {
            /// <summary>
            ///向右拖拽。
            ///</summary>
            enuShiftToRight = -4161,

            /// <summary>
            ///向下拖拽。
            ///</summary>
            enuShiftDown = -4121,

            /// <summary>
            ///默认
            ///</summary>
            enuShiftDefault = 0,
        }

        public enum enuShiftDirection
        {
            /// <summary>
            /// The left and up shifts are negative to match the spreadsheet constants, while entire
            /// row and column are small positive codes.
            /// </summary>
            None = 0,
            enuShiftToLeft = -4159,
            enuShiftUp = -4162,
            enuShiftEntireRow = 1,
            enuShiftEntireCol = 2
        }

        public enum enuDirection
        {
            None = 0,
            /// <summary>
            /// These equal the matching shift values in enuInsertShiftDirection and
            /// enuShiftDirection, so the enums can be converted to one another by integer.
            /// </summary>
            XlDown = -4121,
            XlToLeft = -4159,
            XlToRight = -4161,
            XlUp = -4162,
            // 046所用的（另一版本的）名称
            Left = XlToLeft,
            Right = XlToRight,
            Up = XlUp,
            PageDown = XlDown
        }

        public enum enumBordersIndex
        {
            /// <summary>
            /// None takes zero, and the border indices begin at 5, so zero never clashes with an
            /// edge value.
            /// </summary>
            None,
            xlDiagonalDown = 5,
            xlDiagonalUp = 6,
            xlEdgeBottom = 9,
            xlEdgeLeft = 7,
            xlEdgeRight = 10,
            xlEdgeTop = 8,
            xlInsideHorizontal = 12,
            xlInsideVertical = 11,
        }

        public enum enuBordersIndex
        {
            None,
            /// <summary>
            ///枚举值。对角线右下方向边框。
            ///</summary>
            enuDiagonalDown = 5,
            /// <summary>
            ///枚举值。对角线右上方向边框。
            ///</summary>
            enuDiagonalUp = 6,
            /// <summary>
            ///枚举值。下边框。
            ///</summary>
            enuEdgeBottom = 9,
            /// <summary>
            ///枚举值。左边框。
            ///</summary>
            enuEdgeLeft = 7,
            /// <summary>
            ///枚举值。右边框。
            ///</summary>
            enuEdgeRight = 10,
            /// <summary>
            ///枚举值。上边框。
            ///</summary>
            enuEdgeTop = 8,
            /// <summary>
            ///枚举值。边框内水平边框。
            ///</summary>
            enuInsideHorizontal = 12,
            /// <summary>
            ///枚举值。边框内垂直边框。
            ///</summary>
            enuInsideVertical = 11
        }

        public enum enuBorderWeight
        {
            None = 0,
            enuHairline = 1,
            /// <summary>
            /// Medium is the only negative weight, so ordering by integer does not follow line
            /// thickness.
            /// </summary>
            enuMedium = -4138,
            enuThick = 3,
            enuThin = 2
        }

        public enum enumLineStyle
        {
            /// <summary>
            /// None is zero with no explicit value; the other styles carry spreadsheet constants,
            /// including negative ones.
            /// </summary>
            None,
            xlContinuous = 1,
            xlDash = -4115,
            xlDashDot = 4,
            xlDashDotDot = 5,
            xlDot = -4118,
            xlDouble = -4119,
            xlLineStyleNone = -4142,
            xlSlantDashDot = 13,
        }

        public enum enuLineStyle
        {
            /// <summary>
            /// This mirrors enumLineStyle with enuUnknown in place of None, both zero.
            /// </summary>
            enuUnknown = 0,
            enuContinuous = 1,
            enuDash = -4115,
            enuDashDot = 4,
            enuDashDotDot = 5,
            enuDot = -4118,
            enuDouble = -4119,
            enuLineStyleNone = -4142,
            enuSlantDashDot = 13,
        }

        public enum enumXlBorderCollapse
        {
            Collapse,
            Separate
        }

        public enum enumXlBorderSideStyle
        {
            /// <summary>
            /// Values run 0 to 7, then MediumDashed is 18 and MediumLine 9, so ThickLine is 10 and
            /// DoubleLine 11, continuing from MediumLine.
            /// </summary>
            None,
            Dotted,
            DashDotDot,
            DashDot,
            Dashed,
            ThinLine,
            MediumDashDotDot,
            MediumDashDot,
            MediumDashed = 18,
            MediumLine = 9,
            ThickLine,
            DoubleLine,
        }

        public enum enumXlCharacterSet
        {
            Ascii,
            Alpha,
            AlphaNumeric,
            Numeric
        }

        /// <summary>
        /// 枚举值。图片光源面版的设置。
        /// </summary>
        public enum enumXLAxisPicType
        {
            /// <summary>
            ///枚举值。返回位图（.bmp）类型设置。
            ///</summary>
            xlPicTypeBmp,

            /// <summary>
            ///枚举值。返回jpg图片（.jpg）类型设置。
            ///</summary>
            xlPicTypeJpg,

            /// <summary>
            ///枚举值。返回Gif图片（.Gif）类型设置。
            ///</summary>
            xlPicTypeGif,

            /// <summary>
            ///枚举值。返回TIFF图片（.TIFF）类型设置。
            ///</summary>
            xlPicTypeTiff,

            /// <summary>
            ///枚举值。返回PNG图片（.PNG）类型设置。
            ///</summary>
            xlPicTypePng
        }
        /// <summary>
        /// Kingdee.BOS.MeldaRo.GARTEDOREnums.enuCalculation
        /// </summary>
        public enum enuCalculation
        {
            /// <summary>
            /// 无
            /// </summary>
            None ,
            /// <summary>
            /// xlCalculationAutomatic
            /// </summary>
            xlCalculationAutomatic,
            /// <summary>
            /// xlCalculationManual
            /// </summary>
            xlCalculationManual
        }

        public enum enuReferenceStyle
        {
            enuA1,
            enuR1C1
        }

        public enum enumXlCopyPictureFormat
        {
            None,
            xlBitmap,
            xlPicture
        }

        public enum enumXlCurrencyNegativeFormat
        {
            xlUseRegional,
            xlParenthesesSymbolBefore,
            xlSignSymbolBefore,
            xlSymbolSignBefore,
            xlSymbolBeforeSignAfter,
            xlParenthesesSymbolAfter,
            xlSignBeforeSymbolAfter,
            xlSignSymbolAfter,
            xlSymbolSignAfter,
            xlSignBeforeSpaceSymbolAfter,
            xlSignSymbolSpaceBefore,
            xlSpaceSymbolSignAfter,
            xlSymbolSpaceBeforeSignAfter,
            xlSymbolSpaceSignBefore,
            xlSignSpaceSymbolAfter,
            xlParenthesesSymbolSpaceBefore,
            xlParenthesesSpaceSymbolAfter
        }

        public enum enumXlCurrencyPositiveFormat
        {
            xlUseRegional,
            xlCurrencySymbolBefore,
            xlCurrencySymbolAfter,
            xlCurrencySymbolBeforeWithSpace,
            xlCurrencySymbolAfterWithSpace
        }

        public enum enumXlDateTimeFormat
        {
            XlShortDate,
            XlLongDate,
            XlShortDateWithTime,
            XlLongDateWithTime,
            XlTimeOnly,
            XlUserDefined
        }

        public enum enumXlHorizontalPosition
        {
            Center,
            Left,
            Nearest,
            Right
        }

        public enum enumXlKDBaseFormatType
        {
            xlGeneralFormat,
            xlCurrencyFormat,
            xlDateTimeFormat,
            xlMaskFormat,
            xlNumberFormat,
            xlPercentFormat,
            xlTextFormat,
            xlScientifiCountFormat,
            xlTimeFormat,
            xlChnFormat,
            xlMultilingualFormat,
            xlAccountFormat
        }

        public enum enumXlLegendPosition
        {
            /// <summary>
            /// Values follow the numbers assigned, not declaration order: Left is 0 and Bottom is
            /// 3.
            /// </summary>
            xlLegendPositionBottom = 3,
            xlLegendPositionLeft = 0,
            xlLegendPositionRight = 1,
            xlLegendPositionTop = 2
        }

        public enum enumXlLineStyle
        {
            /// <summary>
            /// These are small sequential codes, unlike enumLineStyle, so the two line-style enums
            /// cannot be cast to each other.
            /// </summary>
            xlContinuous = 0,
            xlDash = 1,
            xlDashDot = 3,
            xlDashDotDot = 4,
            xlDot = 2,
            xlLineStyleNone = 5
        }

        public enum enumXlNumNegativeFormat
        {
            xlUseRegional,
            xlParentheses,
            xlNegativeSignBefore,
            xlNegativeSignBeforeWithSpace,
            xlNegativeSignAfter,
            xlNegativeSignAfterWithSpace
        }

        public enum enumXlPercentNegativeFormat
        {
            xlUseRegional,
            xlPercentAfterWithSpace,
            xlPercentAfter,
            xlPercentBefore
        }
        /// <summary>
        /// 枚举值。图片外观的类型设置。
        /// </summary>
        public enum enumXlPictureAppearance
        {
            None,
            /// <summary>
            /// 枚举值。复制图片的外观和打印机打印出来的外观一致。
            /// </summary>
            xlPrinter ,

            /// <summary>
            /// 枚举值。复制图片的外观和屏幕显示的外观一致。
            /// </summary>
            xlScreen 
        }

        public enum enumXlVerticalPosition
        {
            Bottom,
            Center,
            Nearest,
            Top
        }

        /// <summary>
        /// 枚举值。窗体权限的设置。
        /// </summary>
        public enum xlReportRight
        {
            /// <summary>
            /// 枚举值。无权限。
            /// </summary>
            None,
            /// <summary>
            /// 枚举值。拒绝权限。
            /// </summary>
            xlReportRightReject,
            /// <summary>
            /// 枚举值。读权限。
            /// </summary>
            xlReportRightRead,
            /// <summary>
            /// 枚举值。写权限。
            /// </summary>
            xlReportRightWrite,
            /// <summary>
            /// 枚举值。读、写权限。
            /// </summary>
            xlReportRightAll
        }

        /// <summary>
        /// 枚举值。文件打开方式设置。
        /// </summary>
        public enum enumReportOpenMode
        {
            /// <summary>
            /// None is zero, and the other modes take the byte codes of single characters, so they
            /// are stored or compared as those characters.
            /// </summary>
            None, 

            /// <summary>
            /// 枚举值。只读。
            /// </summary>
            ReadOnly = (byte)'A', 

            /// <summary>
            /// 枚举值。共享。
            /// </summary>
            Shared = (byte)'B', 

            /// <summary>
            /// 枚举值。独占。
            /// </summary>
            Monopoly = (byte)'C',
            // 046所用的（另一版本的）名称
            Share = Shared,
            Mutex = Monopoly
        }

        /// <summary>
        /// 报表业务类型
        /// </summary>
        public enum RptOperateType
        {
            /// <summary>
            /// 分拣
            /// </summary>
            Distribute = 0,
            /// <summary>
            /// 上报汇总
            /// </summary>
            Report = 1,
    }

        public enum RptWizardSchemeStyle
        {
            /// <summary>
            /// Zero means None, so an unset scheme is neither Fixed nor Dynamic.
            /// </summary>
            None = 0,
            Fixed = 1,
            Dynamic = 2
        }

        /// <summary>
        /// 预算结果同步状态
        /// </summary>
        public enum RecalReportState
        {
            /// <summary>
            /// Zero is Waiting, so a default-initialized state reads as Waiting.
            /// </summary>
            Waiting = 0,
            Recaling = 1,
            Finish = 2,
            Error = 3
        }

        /// <summary>
        /// 枚举值。
        /// </summary>
        public enum enuPasteType
        {
            /// <summary>
            /// Values follow the spreadsheet paste-type constants, so zero is the only code that
            /// belongs to this enum alone.
            /// </summary>
            None = 0,
            /// <summary>
            ///枚举值。粘贴所有内容。
            ///</summary>
            enuPasteAll = -4104,
            /// <summary>
            ///枚举值。粘贴除了边框线外的所有内容。
            ///</summary>
            enuPasteAllExceptBorders = 7,
            /// <summary>
            ///枚举值。粘贴列宽。
            ///</summary>
            enuPasteColumnWidths = 8,
            /// <summary>
            ///枚举值。粘贴批注。
            ///</summary>
            enuPasteComments = -4144,
            /// <summary>
            ///枚举值。粘贴格式。
            ///</summary>
            enuPasteFormats = -4122,
            /// <summary>
            ///枚举值。粘贴公式。
            ///</summary>
            enuPasteFormulas = -4123,
            /// <summary>
            ///枚举值。粘贴公式和数字格式。
            ///</summary>
            enuPasteFormulasAndNumberFormats = 11,
            /// <summary>
            ///枚举值。粘贴有效性。
            ///</summary>
            enuPasteValidation = 6,
            /// <summary>
            ///枚举值。粘贴值。
            ///</summary>
            enuPasteValues = -4163,
            /// <summary>
            ///枚举值。粘贴值和数字格式。
            ///</summary>
            enuPasteValuesAndNumberFormats = 12,
            /// <summary>
            /// These two have no documented meaning and carry values outside the other paste
            /// constants.
            /// </summary>
            enuPasteCellName = -4188,
            enuPasteFormulaValueAndNumberFormates = 13
        }

        /// <summary>
        /// 枚举值。相关运算符。
        /// </summary>
        public enum enuPasteSpecialOperation
        {
            /// <summary>
            /// None at zero is distinct from enuPasteSpecialOperationNone at -4142; both mean that
            /// no arithmetic takes place, but they do not compare equal.
            /// </summary>
            None = 0,
            /// <summary>
            ///枚举值。相加。
            ///</summary>
            enuPasteSpecialOperationAdd = 2,
            /// <summary>
            ///被除。
            ///</summary>
            enuPasteSpecialOperationDivide = 5,
            /// <summary>
            ///乘。
            ///</summary>
            enuPasteSpecialOperationMultiply = 4,
            /// <summary>
            ///枚举值。没有运算发生。。
            ///</summary>
            enuPasteSpecialOperationNone = -4142,
            /// <summary>
            ///枚举值。相减。
            ///</summary>
            enuPasteSpecialOperationSubtract = 3
        }

        /// <summary>
        /// 枚举值。查找范围。
        /// </summary>
        public enum enumFindScope
        {
            /// <summary>
            /// 枚举值。查找工作表。
            /// </summary>
            FindInSheet,
            /// <summary>
            /// 枚举值。查找工作簿。
            /// </summary>
            FindInBook	
        }

        public enum enumFindOrder
        {
            OrderByRow,
            OrderByColumn
        }

        public enum enumFindLookIn
        {
            /// <summary>
            /// These values are the same codes as the matching paste types, so Values, Formulas and
            /// Comments share integers with enuPasteType.
            /// </summary>
            None = 0,
            xlValues = -4163,
            xlFormulas = -4123,
            xlComments = -4144,
            xlCellNames = -4103
        }

        /// <summary>
        /// 枚举值。
        /// </summary>
        public enum enuHAlign
        {
            /// <summary>
            /// Center uses the same value -4108 in enuVAlign, so the two alignment enums share a
            /// code for centering.
            /// </summary>
            None = 0,
            /// <summary>
            ///枚举值。水平居中对齐。
            ///</summary>
            enuHAlignCenter = -4108,
            /// <summary>
            ///枚举值。水平左对齐。
            ///</summary>
            enuHAlignLeft = -4131,
            /// <summary>
            ///枚举值。水平右对齐。
            ///</summary>
            enuHAlignRight = -4152,
            /// <summary>
            ///枚举值。水平标准对齐。
            ///</summary>
            enuHAlignGeneral = 1,
            // 046所用的（另一版本的）名称
            Left = enuHAlignLeft,
            HorzAlignLeft = enuHAlignLeft,
            Center = enuHAlignCenter,
            HorzAlignCenter = enuHAlignCenter,
            Right = enuHAlignRight,
            HorzAlignRight = enuHAlignRight,
            General = enuHAlignGeneral,
            HorzAlignNormal = enuHAlignGeneral
        }

        public enum enuVAlign
        {
            None = 0,
            /// <summary>
            /// Center is equal to the center value of horizontal alignment.
            /// </summary>
            enuVAlignCenter = -4108,
            enuVAlignTop = -4160,
            enuVAlignBottom = -4107,
            // 046所用的（另一版本的）名称
            Top = enuVAlignTop,
            VertAlignTop = enuVAlignTop,
            Center = enuVAlignCenter,
            VertAlignCenter = enuVAlignCenter,
            Bottom = enuVAlignBottom,
            VertAlignBottom = enuVAlignBottom
        }

        public enum enuKDEditError
        {
            CellIsLocked,
            ColumnRestricted,
            RowRestricted,
            ColumnAndRowRestricted,
            InvalidCellData,
            TypedInCheckbox,
            InvalidCellFormula,
            InvalidHyperlink,
            InvalidCellValue,
            NoError
        }

        public enum enuVerifyType
        {
            None,
            InReport,
            ItemRelation,
            All
        }

        public enum enumAnalyze
        {
            begAcct,
            endAcct
        }

        /// <summary>
        /// 枚举值。设置找到值后哪个单元格先发生搜索。
        /// </summary>
        public enum enumSearchOrder
        {
            /// <summary>
            /// Columns is 2 and rows is 1 to match the spreadsheet constants, so declaration order
            /// does not match the values.
            /// </summary>
            None,
            /// <summary>
            /// 枚举值。先按列查找。
            /// </summary>
            xlByColumns = 2,

            /// <summary>
            /// 枚举值。先按行查找。
            /// </summary>
            xlByRows = 1
        }

        /// <summary>
        /// 枚举值。设置查找方向。
        /// </summary>
        public enum enumSearchDirection
        {
            /// <summary>
            /// None is zero, so a default direction is neither next nor previous.
            /// </summary>
            None,
            /// <summary>
            ///枚举值。查找下一个。
            ///</summary>
            xlNext = 1,

            /// <summary>
            ///枚举值。查找前一个。
            ///</summary>
            xlPrevious = 2
        }


        /// <summary>
        /// 枚举值。设置查找是按部分匹配还是全部匹配。
        /// </summary>
        public enum enumLookAt
        {
            /// <summary>
            /// Part is 2 and whole is 1, following the spreadsheet constants.
            /// </summary>
            None,
            /// <summary>
            ///枚举值。包含部分全匹配置的字符串。
            ///</summary>
            xlPart = 2,

            /// <summary>
            ///枚举值。包含全匹置的字符串。
            ///</summary>
            xlWhole = 1
        }

        /// <summary>
        /// 枚举值。表页的显示模式。
        /// </summary>
        public enum enumSheetDisplayModel
        {
            /// <summary>
            ///枚举值。显示数据。
            ///</summary>
            Data,

            /// <summary>
            ///枚举值。显示公式。
            ///</summary>
            Formula,

            /// <summary>
            ///枚举值。显示科目。
            ///</summary>
            Item,
            // 046所用的（另一版本的）名称
            Normal = Data
        }

        /// <summary>
        /// 枚举值。窗体操作文件的权限设置。
        /// </summary>
        public enum XlAccessRight
        {
            /// <summary>
            /// 枚举值。不控制权限。
            /// </summary>
            None = 0,
            /// <summary>
            /// 枚举值。允许看到报表内容。限制其他。
            /// </summary>
            XlRightView = 1,
            /// <summary>
            /// 枚举值。允许打开报表。限制其他。
            /// </summary>
            XlRightOpen = 2,
            /// <summary>
            /// 枚举值。允许计算。
            /// </summary>
            XlRightCalculate = 4,
            /// <summary>
            /// 枚举值。允许打印。
            /// </summary>
            XlRightPrint = 8,
            /// <summary>
            /// 枚举值。允许修改报表，自动计算为false。
            /// </summary>
            XlRightModifyWorkBook = 16,
            /// <summary>
            /// 枚举值。允许修改表页，自动计算为false。
            /// </summary>
            XlRightModifyWorkSheet = 32,
            /// <summary>
            /// 枚举值。允许新增和删除行列。
            /// </summary>
            XlRightModifyRowColumn = 64,
            /// <summary>
            /// 枚举值。允许修改公式。
            /// </summary>
            XlRightModifyFormula = 128,
            /// <summary>
            /// 枚举值。允许保存/打开dsn文件，允许连接数据源。
            /// </summary>
            XlRightDsn = 256,
            /// <summary>
            /// 枚举值。允许修改关键字值。
            /// </summary>
            XlRightKeyWord = 512
        }

        /// <summary>
        /// 枚举值。枚举状态标志。
        /// </summary>
        public enum enuBoolState	
        {
            /// <summary>
            ///枚举值。开。
            ///</summary>
            enuTrue = -1,

            /// <summary>
            ///枚举值。关。
            ///</summary>
            enuFalse = 0,

            /// <summary>
            ///枚举值。未知。
            ///</summary>
            enuUnknown = 2
        }

        /// <summary>
        /// 枚举值。填充类型。
        /// </summary>
        public enum enumMsoFillType
        {
            /// <summary>
            ///枚举值。单一颜色。
            ///</summary>
            msoFillSolid,
            /// <summary>
            ///枚举值。渐变色。
            ///</summary>
            msoFillGradient,
            /// <summary>
            ///枚举值。图案。
            ///</summary>
            msoFillPatterned,
            /// <summary>
            ///枚举值。图片。
            ///</summary>
            msoFillPicture
        }

        /// <summary>
        /// 枚举值。返回填充的图案类型。
        /// </summary>
        public enum enumMsoPatternType
        {
            /// <summary>
            /// Several codes are shared: DarkVertical and Plaid are both 35, so converting 35 back
            /// to a name gives only one of the two.
            /// </summary>
            msoPattern10Percent = 8,
            msoPattern20Percent = 16,
            msoPattern25Percent = 24,
            msoPattern30Percent = 32,
            msoPattern40Percent = 40,
            msoPattern50Percent = 1,
            msoPattern5Percent = 0,
            msoPattern60Percent = 9,
            msoPattern70Percent = 17,
            msoPattern75Percent = 25,
            msoPattern80Percent = 33,
            msoPattern90Percent = 41,
            msoPatternDarkDownwardDiagonal = 18,
            msoPatternDarkHorizontal = 43,
            msoPatternDarkUpwardDiagonal = 26,
            msoPatternDarkVertical = 35,
            msoPatternDashedDownwardDiagonal = 4,
            msoPatternDashedHorizontal = 20,
            msoPatternDashedUpwardDiagonal = 12,
            msoPatternDashedVertical = 28,
            msoPatternDiagonalBrick = 21,
            msoPatternDivot = 6,
            msoPatternDottedDiamond = 22,
            msoPatternDottedGrid = 14,
            msoPatternHorizontalBrick = 29,
            msoPatternLargeCheckerBoard = 31,
            msoPatternLargeConfetti = 44,
            msoPatternLargeGrid = 15,
            msoPatternLightDownwardDiagonal = 2,
            msoPatternLightHorizontal = 11,
            msoPatternLightUpwardDiagonal = 10,
            msoPatternLightVertical = 3,
            msoPatternMixed = 45,
            msoPatternNarrowHorizontal = 19,
            msoPatternNarrowVertical = 27,
            msoPatternOutlinedDiamond = 39,
            msoPatternPlaid = 35,
            msoPatternShingle = 30,
            msoPatternSmallCheckerBoard = 23,
            msoPatternSmallConfetti = 36,
            msoPatternSmallGrid = 7,
            msoPatternSolidDiamond = 47,
            msoPatternSphere = 46,
            msoPatternTrellis = 38,
            msoPatternWave = 13,
            msoPatternWeave = 37,
            msoPatternWideDownwardDiagonal = 34,
            msoPatternWideUpwardDiagonal = 42,
            msoPatternZigZag = 5
        }

        /// <summary>
        /// 枚举值。返回EFFECT.MSO的渐变色皮肤。
        /// </summary>
        public enum enumMsoGradientStyle
        {
            /// <summary>
            ///枚举值。返回右下方向渐变色。
            ///</summary>
            msoGradientDiagonalDown,
            /// <summary>
            ///枚举值。返回左下方向渐变色。
            ///</summary>
            msoGradientDiagonalUp,
            /// <summary>
            ///枚举值。返回从中心到四周的渐变。
            ///</summary>
            msoGradientFromCenter,
            /// <summary>
            ///枚举值。返回从左上向右下的渐变色。
            ///</summary>
            msoGradientFromCorner,
            /// <summary>
            ///枚举值。返回水平渐变色。
            ///</summary>
            msoGradientHorizontal,
            /// <summary>
            ///枚举值。返回垂直渐变色。
            ///</summary>
            msoGradientVertical
        }

        /// <summary>
        /// 枚举值。返回控件自动套用格式的范围。
        /// </summary>
        public enum enumRangeAutoFormat
        {
            /// <summary>
            ///枚举值。返回简单的套用格式。
            ///</summary>
            xlRangeAutoFormatEasy,
            /// <summary>
            ///枚举值。返回典雅1式套用格式。
            ///</summary>
            xlRangeAutoFormatClassic1,
            /// <summary>
            ///枚举值。返回典雅2式套用格式。
            ///</summary>
            xlRangeAutoFormatClassic2,
            /// <summary>
            ///枚举值。返回典雅3式套用格式。
            ///</summary>
            xlRangeAutoFormatClassic3,
            /// <summary>
            ///枚举值。返回财务常用套用格式。
            ///</summary>
            xlRangeAutoFormatAccounting,
            /// <summary>
            ///枚举值。返回彩色1式套用格式。
            ///</summary>
            xlRangeAutoFormatColor1,
            /// <summary>
            ///枚举值。返回彩色2式套用格式。
            ///</summary>
            xlRangeAutoFormatColor2,
            /// <summary>
            ///枚举值。返回彩色3式套用格式。
            ///</summary>
            xlRangeAutoFormatColor3,
            /// <summary>
            ///枚举值。返回列表1式套用格式。
            ///</summary>
            xlRangeAutoFormatList1,
            /// <summary>
            ///枚举值。返回列表2式套用格式。
            ///</summary>
            xlRangeAutoFormatList2,
            /// <summary>
            ///枚举值。返回列表3式套用格式。
            ///</summary>
            xlRangeAutoFormatList3,
            /// <summary>
            ///枚举值。返回3D1式套用格式。
            ///</summary>
            xlRangeAutoFormat3DEffects1,
            /// <summary>
            ///枚举值。返回3D2式套用格式。
            ///</summary>
            xlRangeAutoFormat3DEffects2,
            /// <summary>
            ///枚举值。返回不用套用格式。
            ///</summary>
            xlRangeAutoFormatNone
        }

        /// <summary>
        /// 枚举值。MACRO类型。
        /// </summary>
        public enum enumMMacroType
        {
            /// <summary>
            /// None is zero, and the macro types start at 1.
            /// </summary>
            None,
            /// <summary>
            /// 枚举值。宏为函数。
            /// </summary>
            xlFunction = 1,

            /// <summary>
            /// 枚举值。宏为命令。
            /// </summary>
            xlCommand = 2,

            /// <summary>
            /// 枚举值。宏不是XLM（XLM为Excel的古董式宏）。
            /// </summary>
            xlNotXLM = 3
        }

        /// <summary>
        /// 枚举值。坐标轴类型。
        /// </summary>
        public enum enumXlAxisType
        {
            /// <summary>
            /// 枚举值。None
            /// </summary>
            None,
            /// <summary>
            ///枚举值。返回分类坐标。
            ///</summary>
            xlCategory = 1,
            /// <summary>
            ///枚举值。返回数值坐标。
            ///</summary>
            xlValue = 2,
            /// <summary>
            ///枚举值。多系列图表。
            ///</summary>
            xlSeriesAxis = 3
        }

        public enum enumXlAxisGroup
        {
            /// <summary>
            /// None is zero, so Primary is 1 and Secondary 2.
            /// </summary>
            None,
            xlPrimary,
            xlSecondary
        }

        /// <summary>
        /// 枚举值。返回图表类型。
        /// </summary>
        public enum enumXlChartType
        {
            /// <summary>
            ///枚举值。圆柱状图。
            ///</summary>
            xlColumnClustered,
            /// <summary>
            ///枚举值。条状图。
            ///</summary>
            xlBarClustered,
            /// <summary>
            ///枚举值。饼件图。
            ///</summary>
            xl3DPie,
            /// <summary>
            ///枚举值。圆柱堆积图。
            ///</summary>
            xlColumnStacked,
            /// <summary>
            ///枚举值。条状堆积图。
            ///</summary>
            xlBarStacked,
            /// <summary>
            ///枚举值。百分比圆柱状堆积图。
            ///</summary>
            xlColumnStacked100,
            /// <summary>
            ///枚举值。百分比条状图。
            ///</summary>
            xlBarStacked100,
            /// <summary>
            ///枚举值。折线状图。
            ///</summary>
            xlLine,
            /// <summary>
            ///枚举值。面图。
            ///</summary>
            xlArea,
            /// <summary>
            ///枚举值。圆柱状3D图。
            ///</summary>
            xl3DColumnClustered,
            /// <summary>
            ///枚举值。条状3D图。
            ///</summary>
            xl3DBarClustered,
            /// <summary>
            ///枚举值。圆柱状3D堆积图。
            ///</summary>
            xl3DColumnStacked,
            /// <summary>
            ///枚举值。条状3D堆积图。
            ///</summary>
            xl3DBarStacked,
            /// <summary>
            ///枚举值。百分比圆柱状3D堆积图。
            ///</summary>
            xl3DColumnStacked100,
            /// <summary>
            ///枚举值。百分比条状3D堆积图。
            ///</summary>
            xl3DBarStacked100,
            /// <summary>
            ///枚举值。折线3D图。
            ///</summary>
            xl3DLine,
            /// <summary>
            ///枚举值。面3D图。
            ///</summary>
            xl3DArea,
            /// <summary>
            ///枚举值。圆柱条状图。
            ///</summary>
            xlCylinderBarClustered,
            /// <summary>
            ///枚举值。金字塔面型图。
            ///</summary>
            xlPyramidColClustered,
            /// <summary>
            ///枚举值。光滑的平滑线散点图。
            ///</summary>
            xlXYScatterSmooth,
            /// <summary>
            ///枚举值。饼型图。
            ///</summary>
            xlPie
        }

    }
}
