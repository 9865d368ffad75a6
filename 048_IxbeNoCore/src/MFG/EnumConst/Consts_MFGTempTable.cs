namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 制造统一临时表定义常量
    /// </summary>
    public class Consts_MFGTempTable
    {
        /// <summary>
        /// 创建预留查询时，单据行的优先级
        /// <para>包含了无需要参与预留的单据或行</para>
        /// </summary>
        public const string TM_PLN_RESERVEQUERY = "TM_PLN_RESERVEQUERY";

        /// <summary>
        /// 单据优先级临时表
        /// </summary>
        public const string TM_PLN_BILLPRIORITY = "TM_PLN_BILLPRIORITY";

        /// <summary>
        /// 单据类型编码没有加密后的优先级临时表
        /// </summary>
        public const string TM_PLN_BILLPRIORITY_INT = "TM_PLN_BILLPRIORITY_INT";


        /// <summary>
        /// 正在计算的需求临时表
        /// </summary>
        public const string TM_MRP_DEMANDDATA = "TM_MRP_DEMANDDATA";

        /// <summary>
        /// 正在计算的供给临时表
        /// </summary>
        public const string TM_MRP_SUPPLYDATA = "TM_MRP_SUPPLYDATA";

        /// <summary>
        /// 规划范围节点
        /// </summary>
        public const string TM_PLN_PLANAREANODE = "TM_PLN_PLANAREANODE";

        /// <summary>
        /// 规划范围关联
        /// </summary>
        public const string TM_PLN_PLANAREANODELINK = "TM_PLN_PLANAREANODELINK";

        /// <summary>
        /// 替代料主表
        /// </summary>
        public const string TM_PLN_SUBSTITUTE = "TM_PLN_SUBSTITUTE";

        /// <summary>
        /// 替代料前提条件
        /// </summary>
        public const string TM_PLN_SUBSTITUTECONDITIONS = "TM_PLN_SUBSTITUTECONDITIONS";

        /// <summary>
        /// 工作中心下的bom关联
        /// </summary>
        public const string TM_PLN_PLANWSBOMRELATION = "TM_PLN_PLANWSBOMRELATION";

        /// <summary>
        /// 与工作中心相关材料映射
        /// </summary>
        public const string TM_PLN_PLANWSMATERIALMAP = "TM_PLN_PLANWSMATERIALMAP";

        /// <summary>
        /// 默认物料/工作中心关联
        /// </summary>
        public const string TM_PLN_PLANWSRELATION = "TM_PLN_PLANWSRELATION";

        /// <summary>
        /// 工作中心物料关系标志
        /// </summary>
        public const string TM_PLN_PLANWSRELATIONFLAG = "TM_PLN_PLANWSRELATIONFLAG";

        /// <summary>
        /// BOM关系结果
        /// </summary>
        public const string TM_MRP_BOMRELATION = "TM_MRP_BOMRELATION";

        /// <summary>
        /// 物料度表
        /// </summary>
        public const string TM_MRP_ITEMINDEGREE = "TM_MRP_ITEMINDEGREE";

        /// <summary>
        /// 低阶码计算明细
        /// </summary>
        public const string TM_MRP_LWBOMCODEITEMS = "TM_MRP_LWBOMCODEITEMS";

        /// <summary>
        /// 低阶码计算临时明细
        /// </summary>
        public const string TM_MRP_LWBOMCODETEMPITEMS = "TM_MRP_LWBOMCODETEMPITEMS";

        /// <summary>
        /// 临时的BOM关系
        /// </summary>
        public const string TM_MRP_TEMPBOMRELATION = "TM_MRP_TEMPBOMRELATION";

        /// <summary>
        /// 低阶码计算结果
        /// </summary>
        public const string TM_MRP_LWBOMCODERESULT = "TM_MRP_LWBOMCODERESULT";

        /// <summary>
        /// 低阶码计算堆栈
        /// </summary>
        public const string TM_MRP_LWBOMCODESTACK = "TM_MRP_LWBOMCODESTACK";

        /// <summary>
        /// PLANT低阶码结果
        /// </summary>
        public const string TM_REM_PLLOWCODERESULT = "TM_REM_PLLOWCODERESULT";

        /// <summary>
        /// 缓冲参数的临时表Head
        /// </summary>
        public const string TM_REM_BUFFERHEAD = "TM_REM_BUFFERHEAD";

        /// <summary>
        /// 缓冲参数的临时表Entry
        /// </summary>
        public const string TM_REM_BUFFERENTRY = "TM_REM_BUFFERENTRY";

        /// <summary>
        /// 存储环路更新的完整路径
        /// </summary>
        public const string TM_REM_CYCLEFULLPATH = "TM_REM_CYCLEFULLPATH";

        /// <summary>
        ///供应链管控的数据检查
        /// </summary>
        public const string TM_PLN_SUPPLYMANAGECHECK = "TM_PLN_SUPPLYMANAGECHECK";

        /// <summary>
        /// 制造临时表占位符表名
        /// <para>将会被替换为实际的数据库字符创建语句(CREATE TABLE xxx)，或替换为实际的保留表字符串(TM_xxx)</para>
        /// <para>表名格式为(XXX_XXX_xxx)：前两部分表名已被系统替换，最后xxx业务自己扩展的部分。</para>
        /// </summary>
        public const string TempTablePlaceHolder = "Mfg_TempTablePlaceHolder";

        /// <summary>
        /// 审批单明细与预留关联关系表
        /// </summary>
        public const string TM_MRP_RESERVELINK = "TM_MRP_RESERVELINK";

        /// <summary>
        /// 审批单明细与预留关联关系明细表
        /// </summary>
        public const string TM_MRP_RESERVELINKENTRY = "TM_MRP_RESERVELINKENTRY";
    }
}
