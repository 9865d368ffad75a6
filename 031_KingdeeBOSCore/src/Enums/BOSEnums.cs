using System;

namespace Kingdee.BOS.Core.Enums
{
    /// <summary>
    /// Holds shared enumerations; instances carry no state.
    /// </summary>
    public class BOSEnums
    {
        public BOSEnums()
        {
        }

        /// <summary>
        /// The kind of allocation operation. None is 0, the default.
        /// </summary>
        public enum Enu_AllocateType
        {
            /// <summary>
            /// 无分配操作
            /// </summary>
            None,
            /// <summary>
            /// 分配
            /// </summary>
            Allocate,
            /// <summary>
            /// 取消分配
            /// </summary>
            CancelAllocate,
            /// <summary>
            /// 部分覆盖分配
            /// </summary>
            PartOrgAllocate,
            /// <summary>
            /// 部分覆盖取消分配
            /// </summary>
            PartOrgCancelAllocate
        }

        /// <summary>审核结果</summary>
        public enum Enu_AuditStatus
        {
            /// <summary>驳回</summary>
            KdReject,
            /// <summary>通过</summary>
            KdPass,
            /// <summary>未审核</summary>
            KdUnAudit
        }

        /// <summary>
        /// The base data control policy. KdNone is 0, the default for an unset value.
        /// </summary>
        public enum Enu_BaseDataPolicyType
        {
            /// <summary>
            /// 未配置策略
            /// </summary>
            KdNone,
            /// <summary>
            /// 共享策略
            /// </summary>
            KdShared,
            /// <summary>
            /// 分配策略
            /// </summary>
            KdAllocated,
            /// <summary>
            /// 私有策略
            /// </summary>
            KdPrivate,
            CentralPure = 4,
            /// <summary>核心组织基础资料. 5 is the next free number, chosen without evidence.</summary>
            CoreOrgBaseData = 5,
            /// <summary>当前组织. 6 is the next free number, chosen without evidence.</summary>
            CurrentOrg = 6,
            /// <summary>系统级. 7 is the next free number, chosen without evidence.</summary>
            SYS = 7
        }

        /// <summary>
        /// Values are character codes, KdCreated = 'A' = 65 to KdCreatedTemp = 'Z' = 90, so they
        /// match single-letter stored status values. None is 0.
        /// </summary>
        public enum Enu_BillStatus
        {
            /// <summary>
            /// Value 0, which matches no letter code.
            /// </summary>
            None,
            /// <summary>创建</summary>
            KdCreated = (int)'A',
            /// <summary>待审核</summary>
            KdWaitToApprove = (int)'B',
            /// <summary>已审核</summary>
            KdApproved = (int)'C',
            /// <summary>重新审核</summary>
            KdReapproved = (int)'D',
            /// <summary>新建临时单据</summary>
            KdCreatedTemp = (int)'Z',
            /// <summary>创建（同KdCreated）</summary>
            CAISSUE = KdCreated,
            /// <summary>重新审核（同KdReapproved）</summary>
            DOOPENED = KdReapproved,
            /// <summary>已审核（同KdApproved）</summary>
            AUDITED = KdApproved,
            /// <summary>暂存（同KdCreatedTemp）</summary>
            Temporary = KdCreatedTemp,
            /// <summary>创建（同KdCreated）</summary>
            Saved = KdCreated,
            /// <summary>审核中（同KdWaitToApprove）</summary>
            Publishing = KdWaitToApprove,
            /// <summary>审核（同KdApproved）</summary>
            Create = KdApproved,
            /// <summary>重新审核（同KdReapproved）</summary>
            ReCreate = KdReapproved,
            /// <summary>已审核，状态码C（同KdApproved）</summary>
            C = KdApproved,
            /// <summary>已审核（同KdApproved）</summary>
            Audited = KdApproved,
        }

        /// <summary>作废状态</summary>
        public enum Enu_CancelStatus
        {
            /// <summary>
            /// Value 0; KdNormal is 'A' (65) and KdCancel is 'B' (66).
            /// </summary>
            None,
            /// <summary>正常</summary>
            KdNormal = (int)'A',
            /// <summary>作废</summary>
            KdCancel = (int)'B',
            /// <summary>已作废（同KdCancel）</summary>
            Cancel = KdCancel,
            /// <summary>未作废（同KdNormal）</summary>
            NonCancel = KdNormal,
        }

        /// <summary>
        /// 关闭状态
        /// </summary>
        public enum Enu_CloseStatus
        {
            /// <summary>
            /// Value 0; the other members use letter codes 'A' and 'B'.
            /// </summary>
            None,
            /// <summary>
            /// 正常
            /// </summary>
            KdNormal = (int)'A',
            /// <summary>
            /// 自动关闭
            /// </summary>
            KdAutoClose = (int)'B'
        }
        /// <summary>
        /// 事务域控制模式
        /// </summary>
        public enum Enu_ControlModel
        {
            /// <summary>
            /// 自动
            /// </summary>
            Limited,
            /// <summary>
            /// 手动
            /// </summary>
            NotLimited
        }

        /// <summary>
        /// 数据源向导步骤
        /// </summary>
        public enum Enu_DataSourceWizardStatus
        {
            /// <summary>
            /// 新增
            /// </summary>
            Enu_DataSourceWizardStatus_New,
            /// <summary>
            /// 修改
            /// </summary>
            Enu_DataSourceWizardStatus_Modify,
            /// <summary>
            /// 测试
            /// </summary>
            Enu_DataSourceWizardStatus_Test,
            /// <summary>
            /// 预览
            /// </summary>
            Enu_DataSourceWizardStatus_Preview
        }

        /// <summary>
        /// 数据源的类型
        /// </summary>
        public enum Enu_DevReportType
        {
            /// <summary>占位符</summary>
            Zero = 0,
            /// <summary>此类型(无特定数据源编号)</summary>
            None = -99,
            /// <summary>单据数据源</summary>
            Bill = 1,
            /// <summary>列表数据源</summary>
            List = 2,
            /// <summary>系统数据源：KSql 和 Sql脚本</summary>
            System = 3,
            /// <summary>SQL脚本数据源，继承KSqlDataSource</summary>
            SqlOver = 4,
            /// <summary>SQL脚本数据源，继承DataSource</summary>
            SqlDataSource = 5,
            /// <summary>KSql数据源</summary>
            SimpleSql = 6,
            /// <summary>报表透视数据源</summary>
            SumDataSource = 7,
            /// <summary>
            /// Value 8, between SumDataSource (7) and DataSource (100).
            /// </summary>
            CrossDataSource = 8,
            /// <summary>
            /// 公共数据源
            /// </summary>
            DataSource = 100,
            /// <summary>
            /// BIRT报表
            /// </summary>
            BIRT = 9,
            WNPreview = 101
        }

        /// <summary>
        /// 空值过滤模式
        /// </summary>
        public enum Enu_EmptyFilterLimitType
        {
            /// <summary>
            /// 非空
            /// </summary>
            Limited,
            /// <summary>
            /// 任意
            /// </summary>
            NotLimited
        }

        /// <summary>加密方式</summary>
        public enum Enu_EncyptType
        {
            /// <summary>DES</summary>
            DES,
            /// <summary>AES</summary>
            AES256
        }

        /// <summary>
        /// 文件存储类型
        /// </summary>
        [Obsolete("这个枚举类不支持第三方文件服务拓展，将被废弃。")]
        public enum Enu_FileStorageType
        {
            /// <summary>
            /// 数据库存储（默认）
            /// 0表示DB
            /// </summary>
            [Obsolete("请使用数值“0”代替该枚举值。")]
            DB = 0,

            /// <summary>
            /// 文件服务器存储
            /// 1表示FileServer
            /// </summary>
            [Obsolete("请使用数值“1”代替该枚举值。")]
            FileServer = 1,
            /// <summary>
            /// 亚马逊云储存
            /// 2表示AmazonCloudStorage
            /// </summary>
            [Obsolete("请使用数值“2”代替该枚举值。")]
            AmazonCloudStorage = 2,

            /// <summary>
            /// 云储存
            /// 3表示KingdeeCloudStorage
            /// </summary>
            [Obsolete("请使用数值“3”代替该枚举值。")]
            KingdeeCloudStorage = 3
        }

        /// <summary>
        /// Spaced by 5, from Default 0 up to Dim 15; the numbers are kept as declared.
        /// </summary>
        public enum Enu_FlexDimFormatType
        {
            Default,
            /// <summary>
            /// Value 5.
            /// </summary>
            Flex_Dim = 5,
            Dim_Flex = 10,
            Dim = 15
        }

        /// <summary>科目与核算项目之间的分隔标识</summary>
        public enum Enu_FlexDividerIndex
        {
            /// <summary>
            /// Value 0, followed by 1, 2 and 3 in order.
            /// </summary>
            None,
            Beginning,
            Middle,
            End
        }

        /// <summary>核算项目的值类型</summary>
        public enum Enu_FlexValueType
        {
            /// <summary>固定值</summary>
            None,
            /// <summary>VarChar(10)</summary>
            BaseData,
            /// <summary>int</summary>
            AssistantData,
            /// <summary>Decimal(28, 6)</summary>
            FlexValue
        }

        /// <summary>禁用状态</summary>
        public enum Enu_ForbidStatus
        {
            /// <summary>
            /// Value 0; KdNormal is 'A' (65) and KdForbid is 'B' (66).
            /// </summary>
            None,
            /// <summary>正常</summary>
            KdNormal = (int)'A',
            /// <summary>禁用</summary>
            KdForbid = (int)'B',
            /// <summary>正常（同KdNormal）</summary>
            Normal = KdNormal,
        }

        /// <summary>单据转换功能下标</summary>
        public enum Enu_FunControlExtIndex
        {
            /// <summary>
            /// 转换菜单
            /// </summary>
            ConvertTote
        }

        /// <summary>
        /// The values 0 to 9 are explicit, so they stay the same if members are reordered.
        /// </summary>
        public enum Enu_FunControlExtendEditIndex
        {
            /// <summary>
            /// 批量修改
            /// </summary>
            BulkEdit = 0,
            /// <summary>
            /// 多选
            /// </summary>
            Multi = 1,
            /// <summary>
            /// 导入
            /// </summary>
            Import = 2,
            /// <summary>
            /// 导出
            /// </summary>
            Export = 3,
            /// <summary>
            /// 单据复制
            /// </summary>
            Copy = 4,
            /// <summary>
            /// 批量新增行
            /// </summary>
            SeriesNewNote = 5,
            /// <summary>
            /// 是否批量填充
            /// </summary>
            BatchFill = 6,

            /// <summary>
            /// 单据转换菜单
            /// </summary>
            ConvertTote = 7,

            /// <summary>
            /// 导出模板
            /// </summary>
            DefaultExpFieldTmp = 8,

            /// <summary>
            /// 交叉报表切换菜单
            /// </summary>
            CrossReport = 9



        }

        /// <summary>
        /// What list data is fetched for; None (0) is an ordinary fetch.
        /// </summary>
        public enum Enu_GetListDataType
        {
            /// <summary>
            /// 普通取列表数据
            /// </summary>
            None,
            /// <summary>
            /// 列表显示取数据
            /// </summary>
            List,
            /// <summary>
            /// 导出取数据
            /// </summary>
            Export,
            /// <summary>
            /// 打印取数据
            /// </summary>
            Print
        }

        /// <summary>
        /// 限制模式
        /// </summary>
        public enum Enu_LimitType
        {
            /// <summary>
            /// 强制
            /// </summary>
            Forceful,

            /// <summary>
            /// 可取消
            /// </summary>
            Cancelable,

            /// <summary>
            /// 按单据日期限制
            /// </summary>
            BillDate
        }

        /// <summary>业务单据类型：名称即单据的表单标识（调用方取 ToString()）; the numbers are the declaration order, chosen without evidence</summary>
        public enum Enu_BOSBillType
        {
            /// <summary>生产订单</summary>
            PRD_MO,
            /// <summary>委外订单（委外用料申请）</summary>
            SUB_SUBREQORDER,
            /// <summary>预测单</summary>
            PLN_FORECAST
        }

        /// <summary>列表类型</summary>
        public enum Enu_ListType
        {
            /// <summary>
            /// Value 0, the default.
            /// </summary>
            None,
            /// <summary>列表</summary>
            List,
            /// <summary>基础资料列表</summary>
            BaseList,
            /// <summary>选单列表</summary>
            SelBill,
            /// <summary>联查分析列表</summary>
            TrackBill,
            /// <summary>联查分析过滤列表</summary>
            FilterTrackList,
            /// <summary>查看列表. 6 is the next free number, chosen without evidence.</summary>
            ViewList = 6,
            /// <summary>关闭表单后刷新. 7 is the next free number, chosen without evidence.</summary>
            CloseFormRefurbish = 7
        }

        /// <summary>NS中定义的语言代码</summary>
        public enum Enu_LocaleLCID
        {
            /// <summary>
            /// Value 0; the others are Windows LCIDs: 2052 zh-cn, 3076 zh-hk, 1033 en-us.
            /// </summary>
            None,
            /// <summary>zh-cn</summary>
            ZhCn = 2052,
            /// <summary>zh-hk</summary>
            ZhHk = 3076,
            /// <summary>en-us</summary>
            EnUs = 1033
        }



        /// <summary>
        /// The implicit values are 0, 1 and 2, in declaration order.
        /// </summary>
        public enum Enu_LockedExtIndex
        {
            /// <summary>
            /// 固定条件
            /// </summary>
            FilterHideShowLocker,
            /// <summary>
            /// 视图地址锁定
            /// </summary>
            ViewLocker,
            /// <summary>
            /// 扩展锁定（附件控件编辑时锁定）
            /// </summary>
            ExtLocked
        }

        /// <summary>物料基本类型</summary>
        public enum Enu_MaterialType
        {
            /// <summary>未定义</summary>
            None,
            /// <summary>外购</summary>
            KdWG = 1,
            /// <summary>自制</summary>
            KdZZ = 2,
            /// <summary>委外</summary>
            KdWW = 3,
            /// <summary>虚拟</summary>
            KdXN = 5,
            /// <summary>特征</summary>
            KdTZ = 4,
            /// <summary>临时</summary>
            KdLS = 7,
            /// <summary>费用</summary>
            KdFW = 6,
            /// <summary>资产</summary>
            KdPZ = 9
        }

        /// <summary>
        /// 映射状态
        /// </summary>
        public enum Enu_MetaLangMapStatus
        {
            /// <summary>无未开始</summary>
            NoExist,
            /// <summary>一致</summary>
            Same,
            /// <summary>不一致</summary>
            Different
        }

        /// <summary>元数据对象待翻译单元状态</summary>
        public enum Enu_MetaObjTransStatus
        {
            /// <summary>未开始</summary>
            NotStart,
            /// <summary>进行中</summary>
            InProcess,
            /// <summary>已完成</summary>
            Finished
        }

        /// <summary>
        /// 移动方式
        /// </summary>
        public enum Enu_MoveType
        {
            /// <summary>
            /// Value 0; First through Last are 1 to 4.
            /// </summary>
            None,
            /// <summary>首条</summary>
            First,
            /// <summary>下一条</summary>
            Next,
            /// <summary>上一条</summary>
            Previous,
            /// <summary>末条</summary>
            Last
        }

        /// <summary>消息队列消息类型</summary>
        public enum Enu_MqMsgType
        {
            /// <summary>
            /// Value 0, the null char.
            /// </summary>
            None = '\0',
            /// <summary>
            /// Each value is the code of its letter; for example 'W' is 87.
            /// </summary>
            Workflow = 'W',
            /// <summary>
            /// 'L' is 76.
            /// </summary>
            LogPlatform = 'L',
            /// <summary>
            /// 'C' is 67.
            /// </summary>
            Common = 'C',
            /// <summary>
            /// 'O' is 79.
            /// </summary>
            Other = 'O',

            /// <summary>
            /// 日志平台订阅msyql数据表变化的消息队列类型
            /// </summary>
            ApmDataLog = 'D',

            /// <summary>
            /// 车间（SFS/MES）消息
            /// </summary>
            ResMsg = 'R',
        }

        /// <summary>多语言资源类型</summary>
        public enum Enu_MultiLang_ResType
        {
            /// <summary>CodeString资源</summary>
            CodeString,
            /// <summary>初始化数据多语言资源</summary>
            InitData,
            /// <summary>元数据资源</summary>
            MetaData,
            /// <summary>公共文本</summary>
            CommonWord,
            /// <summary>统一术语</summary>
            DomainWord,
            /// <summary>xml数据</summary>
            XmlData
        }

        /// <summary>组织机构功能</summary>
        public enum Enu_OrgFuncs
        {
            /// <summary>
            /// 无
            /// </summary>
            None,
            /// <summary>销售组织</summary>
            SaleOrg = 0x65,
            /// <summary>采购组织</summary>
            PurchaseOrg = 0x66,
            /// <summary>销售组织（同SaleOrg）</summary>
            STD_SALORG = SaleOrg,
            /// <summary>采购组织（同PurchaseOrg）</summary>
            STD_PURCHASEORG = PurchaseOrg,
            /// <summary>库存组织</summary>
            StockOrg = 0x67,
            /// <summary>工厂</summary>
            FactoryOrg = 0x68,
            /// <summary>人力资源</summary>
            HROrg = 0x6A,
            /// <summary>结算组织</summary>
            SettleOrg = 0x6B,
            /// <summary>资产组织</summary>
            AssetOrg = 0x6C,
            /// <summary>行政组织</summary>
            AdminOrg = 0x69,
            /// <summary>质量管理</summary>
            QualityOrg = 0x6D,
            /// <summary>收支组织</summary>
            ReceiptAndPayBox = 0x6E,
            /// <summary>资金组织</summary>
            CapitalBox = 0x6F,
            /// <summary>营销组织</summary>
            Marketing = 0x70,
            /// <summary>售后组织</summary>
            Service = 0x71,
            /// <summary>采购职能（同PurchaseOrg）</summary>
            FUF_Buy = PurchaseOrg,
            /// <summary>采购职能（同PurchaseOrg）</summary>
            MFG_Purchase = PurchaseOrg,
            /// <summary>采购职能（同PurchaseOrg）</summary>
            MFG_PURCHASEORG = PurchaseOrg,
            /// <summary>采购职能（同PurchaseOrg）</summary>
            Purchase = PurchaseOrg,
            /// <summary>工厂职能（同FactoryOrg）</summary>
            FUF_Factory = FactoryOrg,
            /// <summary>工厂职能（同FactoryOrg）</summary>
            Factory = FactoryOrg,
            /// <summary>库存职能（同StockOrg）</summary>
            Inventory = StockOrg,
            /// <summary>采购职能（同PurchaseOrg; 079 WORDataPolicy; chosen by the name)</summary>
            PUR = PurchaseOrg,
            /// <summary>销售职能（同SaleOrg; 079 WORDataPolicy: the distribution centre; chosen by the name)</summary>
            SAL = SaleOrg,
            /// <summary>供应职能（同FactoryOrg; 079 SODataPolicy: the supply organisation under plan control; chosen here)</summary>
            GYS_Func = FactoryOrg,
            /// <summary>采购机构（同PurchaseOrg; 079 SODataPolicy: the purchase-only organisation)</summary>
            Purchase_Institution = PurchaseOrg,
            /// <summary>生产部门（同FactoryOrg; 078 SODataPolicy's production organisations; chosen here)</summary>
            Enu_OrgFuncs_ManuDepartment = FactoryOrg,
            /// <summary>采购部门（同PurchaseOrg; 078 SODataPolicy's purchase organisations)</summary>
            Enu_OrgFuncs_PurDept = PurchaseOrg,
        }

        /// <summary>权限分配组织</summary>
        public enum Enu_PermissionAllocateMode
        {
            /// <summary>
            /// 全部
            /// </summary>
            All,
            /// <summary>
            /// 分组
            /// </summary>
            Group,
            /// <summary>
            /// 个别
            /// </summary>
            Item
        }

        /// <summary>权限可见范围</summary>
        public enum Enu_PermissionVisible
        {
            /// <summary>
            /// Value 0; the two visibility scopes follow as 1 and 2.
            /// </summary>
            None,
            /// <summary>单组织可见</summary>
            SingleOrgVisible,
            /// <summary>多组织可见</summary>
            MultiOrgVisible
        }

        /// <summary>快速录入匹配方式</summary>
        public enum Enu_QuickInputSearchType
        {
            /// <summary>完全匹配</summary>
            ExactMatch,
            /// <summary>模糊匹配</summary>
            ContainsMath
        }

        /// <summary>
        /// The implicit values are 0, 1 and 2.
        /// </summary>
        public enum Enu_ReportCellType
        {
            /// <summary>
            /// Value 0, the default for a cell.
            /// </summary>
            Normal,
            /// <summary>
            /// Value 1.
            /// </summary>
            Total,
            /// <summary>
            /// Value 2.
            /// </summary>
            SubTotal,
            /// <summary>标题单元格. 3 is the next free number, chosen without evidence.</summary>
            TitleCell = 3
        }

        /// <summary>
        /// 报表图表样式
        /// </summary>
        public enum Enu_ReportChartStyle
        {
            /// <summary>
            /// Value 0, meaning no chart; the chart styles follow from 1.
            /// </summary>
            None,
            /// <summary>
            /// 条形图样式
            /// </summary>
            BarViews,
            /// <summary>
            /// 折线图样式
            /// </summary>
            LineViews,
            /// <summary>
            /// 面积图样式
            /// </summary>
            AreaViews,
            /// <summary>
            /// 饼图样式
            /// </summary>
            PieViews,
            /// <summary>
            /// 雷达图
            /// </summary>
            RadarViews,
            /// <summary>
            /// 甘特图
            /// </summary>
            GanttViews
        }

        /// <summary>
        /// 报表列分组样式
        /// </summary>
        public enum Enu_ReportGroupStyle
        {
            /// <summary>
            /// 无样式
            /// </summary>
            None,
            /// <summary>
            /// 分组头在上
            /// </summary>
            Top,
            /// <summary>
            /// 分组尾在上
            /// </summary>
            Buttom,
            /// <summary>
            /// 合并居中
            /// </summary>
            Middle
        }

        /// <summary>
        /// 报表展示类型
        /// </summary>
        public enum Enu_ReportMainStyle
        {
            /// <summary>
            /// 列表样式
            /// </summary>
            List,
            /// <summary>
            /// 分组汇总样式
            /// </summary>
            GroupSum,
            /// <summary>
            /// 透视样式
            /// </summary>
            Pivot,
            /// <summary>
            /// 图表样式
            /// </summary>
            Chart,
            /// <summary>
            /// 图表列表样式
            /// </summary>
            ChartList
        }

        /// <summary>
        /// 机器人任务状态枚举
        /// </summary>
        public enum Enu_RobotTaskStatus
        {
            /// <summary>
            /// 等待节点确认
            /// </summary>
            Waiting,
            /// <summary>
            /// 节点确认
            /// </summary>
            Confimed,
            /// <summary>
            /// 节点已经接收
            /// </summary>
            Receive,
            /// <summary>
            /// 执行中
            /// </summary>
            Doing,
            /// <summary>
            /// 执行完成
            /// </summary>
            Finished
        }

        /// <summary>
        /// The rounding method. None is 0; KdRound to KdToEven are 1 to 4.
        /// </summary>
        public enum Enu_RoundType
        {
            /// <summary>
            /// Value 0, the default.
            /// </summary>
            None,
            /// <summary>四舍五入</summary>
            KdRound,
            /// <summary>向上舍入</summary>
            KdCeiling,
            /// <summary>向下舍入</summary>
            KdFloor,
            /// <summary>银行家舍入</summary>
            KdToEven,
            /// <summary>四舍五入（同KdRound）</summary>
            RoundHALF_UP = KdRound,
            /// <summary>四舍五入（同KdRound）</summary>
            RoundHalfUp = KdRound,
            /// <summary>四舍五入（同KdRound）</summary>
            Round = KdRound,
            /// <summary>进位（同KdCeiling）</summary>
            Ceil = KdCeiling,
            /// <summary>进位（同KdCeiling）</summary>
            RoundUp = KdCeiling,
            /// <summary>进位（同KdCeiling）</summary>
            Up = KdCeiling,
            /// <summary>舍去（同KdFloor）</summary>
            Discard = KdFloor,
            /// <summary>舍去（同KdFloor）</summary>
            RoundDown = KdFloor,
            /// <summary>OnBlue. 5 is the next free number, chosen without evidence.</summary>
            OnBlue = 5
        }

        /// <summary>系统脚本类型</summary>
        public enum Enu_SQLType
        {
            /// <summary>
            /// Value 0; the scripts are 1 to 3.
            /// </summary>
            None,
            /// <summary>SQL Server脚本</summary>
            SQLServer = 1,
            /// <summary>Oracle脚本</summary>
            Oracle = 2,
            /// <summary>K/SQL脚本</summary>
            KSQL = 3
        }

        /// <summary>
        /// Default and BeforeOperation are both 0, so they compare equal and ToString on 0 may give
        /// either name.
        /// </summary>
        public enum Enu_ServiceActionPoint
        {
            /// <summary>默认</summary>
            Default,
            /// <summary>操作前</summary>
            BeforeOperation = 0,
            /// <summary>操作后</summary>
            AfterOperation = 1,
            /// <summary>页面显示后. 2 is the next free number, chosen without evidence.</summary>
            AfterShowPageAction = 2
        }

        /// <summary>分组汇总类型</summary>
        public enum Enu_SummaryType
        {
            /// <summary>不汇总</summary>
            NONE = -1,
            /// <summary>加和</summary>
            SUM = 1,
            /// <summary>计数</summary>
            COUNT = 2,
            /// <summary>最大值</summary>
            MAX = 3,
            /// <summary>最小值</summary>
            MIN = 4,
            /// <summary>均价</summary>
            AVERAGE = 5,
            /// <summary>不汇总（同NONE）</summary>
            NULL = NONE,
            /// <summary>均价（同AVERAGE）</summary>
            AVG = AVERAGE,
            /// <summary>自定义. 6 is the next free number, chosen without evidence.</summary>
            CUSTOMIZE = 6,
            /// <summary>单价. 7 is the next free number, chosen without evidence.</summary>
            PRICE = 7,
            /// <summary>空白. 8 is the next free number, chosen without evidence.</summary>
            BLANK = 8,
            /// <summary>计算. 9 is the next free number, chosen without evidence.</summary>
            CAL = 9,
            /// <summary>默认. 10 is the next free number, chosen without evidence.</summary>
            DEFAULT = 10,
            /// <summary>自定义（同CUSTOMIZE）</summary>
            Customize = CUSTOMIZE,
            /// <summary>空（同BLANK: the summary cell stays empty）</summary>
            EMPTY = BLANK,
            /// <summary>不输出（同BLANK: nothing is shown in the summary row, e.g. for prices）</summary>
            NOPRINT = BLANK
        }

        /// <summary>以哪种数据库对象，创建临时表</summary>
        public enum Enu_TempTableType
        {
            /// <summary>
            /// Value 0, the default.
            /// </summary>
            Table,
            /// <summary>
            /// Value 1.
            /// </summary>
            View,
            /// <summary>
            /// Value 2.
            /// </summary>
            CDEX
        }

        /// <summary>时间的单位</summary>
        public enum Enu_TimeUnit
        {
            /// <summary>
            /// Value 0. Each other value is the number of that unit in a day: 1, 24 hours, 1440
            /// minutes and 86400 seconds.
            /// </summary>
            None,
            /// <summary>天</summary>
            KdDay = 1,
            /// <summary>小时</summary>
            KdHour = 0x18,
            /// <summary>分钟</summary>
            KdMin = 0x5a0,
            /// <summary>秒</summary>
            KdSec = 0x15180
        }


        /// <summary>
        /// Implicit 0 to 7, used as indexes, so reordering changes them.
        /// </summary>
        public enum Enu_VisibleExtIndex
        {
            /// <summary>
            /// 进入显示
            /// </summary>
            InitialLoadVisible,
            /// <summary>
            /// 上下一张显示
            /// </summary>
            UpDownVisible,
            /// <summary>
            /// 查询方案
            /// </summary>
            FormSelectVisible,
            /// <summary>
            /// 查询按钮显示
            /// </summary>
            CommonListVisible,
            /// <summary>
            /// 单组织控件显示
            /// </summary>
            SingleOrgVisible,
            /// <summary>
            /// 多组织控件显示
            /// </summary>
            MultiVisible,
            /// <summary>
            /// 列表主键列表显示
            /// </summary>
            IsColPageVisible,
            /// <summary>
            /// 自由行过滤
            /// </summary>
            IsFQkFilterVisible,
            /// <summary>调用门户. 8 is the next free number, chosen without evidence.</summary>
            CallPortal = 8
        }

        /// <summary>
        /// Monday is 1 and Sunday is 7. The names for 2 and 3 do not follow their summaries; the
        /// numbers as declared are what count.
        /// </summary>
        public enum Enu_WeekDays
        {
            /// <summary>
            /// Value 0, not a weekday.
            /// </summary>
            None,
            /// <summary>星期日</summary>
            KdSunday = 7,
            /// <summary>星期一</summary>
            KdMonday = 1,
            /// <summary>星期二</summary>
            KdWednesday = 2,
            /// <summary>星期三</summary>
            KdTuesday = 3,
            /// <summary>星期四</summary>
            KdThursday = 4,
            /// <summary>星期五</summary>
            KdFriday = 5,
            /// <summary>星期六</summary>
            KdSaturday = 6
        }

        /// <summary>工作日日期类型</summary>
        public enum Enu_WorkDateType
        {
            /// <summary>
            /// Value 0, no type.
            /// </summary>
            None,
            /// <summary>
            /// Value 1.
            /// </summary>
            Workday,
            /// <summary>
            /// Value 2.
            /// </summary>
            Restdays,
            /// <summary>
            /// Value 3.
            /// </summary>
            LegalHolidays,
        }

        /// <summary>
        /// Implicit values 0 to 3, with None as the default.
        /// </summary>
        public enum Enum_BusinessObjectOperation
        {
            /// <summary>
            /// 元数据业务对象操作
            /// 无
            /// </summary>
            None,
            /// <summary>
            /// 元数据业务对象操作
            /// 添加
            /// </summary>
            Add,
            /// <summary>
            /// 元数据业务对象操作
            /// 删除
            /// </summary>
            Delete,
            /// <summary>
            /// 元数据业务对象操作
            /// 修改
            /// </summary>
            Modify
        }

        /// <summary>
        /// 检出状态
        /// </summary>
        public enum Enum_CheckOutStatus
        {
            /// <summary>
            /// 无
            /// </summary>
            None = 0,
            /// <summary>
            /// 当前单签用户签入
            /// </summary>
            CheckOutByCurrentUser,
            /// <summary>
            /// 其他用户签入
            /// </summary>
            CheckOutByOtherUser,
            /// <summary>
            /// 正常
            /// </summary>
            Normal = 4
        }

        //BOS扩展属性控制台 (需要注意，扩展属性菜单列表中，控制台显示居后)
        [Flags]
        public enum Enum_ConsoleVisible
        {
            /// <summary>
            /// A flags enum: values combine with bitwise or, and 0 means none is visible.
            /// </summary>
            NotVisible = 0,
            /// <summary>
            /// Bit 0.
            /// </summary>
            FBCVisible = 1,
            /// <summary>
            /// Bit 1.
            /// </summary>
            FDCVisible = 2,
            /// <summary>
            /// Bit 2.
            /// </summary>
            FMCVisible = 4,
            /// <summary>
            /// Bit 3.
            /// </summary>
            FSNVisible = 8,
            /// <summary>
            /// Bit 4, value 16.
            /// </summary>
            FMOVisible = 0x10,
            /// <summary>云部署（bit 5）. The bits from here on are the next free ones, chosen without evidence.</summary>
            Cloud = 0x20,
            /// <summary>多组织（bit 6）</summary>
            MultiOrg = 0x40,
            /// <summary>单组织（bit 7）</summary>
            SingleOrg = 0x80,
            /// <summary>单机部署（bit 8）</summary>
            StandAlone = 0x100,
            /// <summary>标准部署（bit 9）</summary>
            Standard = 0x200
        }

        /// <summary>
        /// Implicit 0 to 3, from header to sub-entity.
        /// </summary>
        public enum Enum_EntityType
        {
            /// <summary>
            /// Value 0.
            /// </summary>
            Header,
            /// <summary>
            /// Value 1.
            /// </summary>
            SubHeader,
            /// <summary>
            /// Value 2.
            /// </summary>
            Entity,
            /// <summary>
            /// Value 3.
            /// </summary>
            SubEntity,
            /// <summary>
            /// 单据头（同 Header）
            /// </summary>
            Head = Header,
            /// <summary>
            /// 主实体（同 Header）
            /// </summary>
            MainEntity = Header,
            BILL = 4,
            ENTRY = 5,
            SUBTABLE = 6,
            EntityType_Entry = ENTRY
        }


        /// <summary>
        /// 表单（元数据）类型，取值即表单元素的 ElementType
        /// </summary>
        public enum Enu_BOSElementType
        {
            /// <summary>单据</summary>
            BOS_BillForm = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILL,
            /// <summary>业务单据（此树中没有它的元素类型常量，取一个不与其他表单类型相重的值）</summary>
            BOS_BizBill = 101,
            /// <summary>报表</summary>
            BOS_Report = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SYSREPORT
        }

        /// <summary>
        /// 转换字段类型（FieldType）
        /// </summary>
        public enum Enu_ConvertFieldTypes
        {
            /// <summary>XML</summary>
            XML = 1
        }

        /// <summary>
        /// 字段类型，取值即字段元素的 ElementType（用于 switch (field.ElementType)）。
        /// 此树中没有元素类型常量的字段种类取负值，不与任何字段相重。
        /// </summary>
        public static class Enu_FormFieldType
        {
            public const int DecimalField = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DECIMALFIELD;
            public const int Date = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            public const int DateTime = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD;
            public const int CheckBoxField = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD;
            public const int Combo = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_COMBOFIELD;
            public const int BaseData = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BASEDATAFIELD;
            public const int BaseProperty = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BASEPROPERTYFIELD;
            public const int ItemClassType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ITEMCLASSFIELD;
            public const int Lot = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_LOTFIELD;
            public const int PriceField = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRICEFIELD;
            public const int AmountField = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_AMOUNTFIELD;
            public const int QtyField = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_QTYFIELD;
            public const int MulCombAssistant = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_MULASSISTANTFIELD;
            public const int BillStatus = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLSTATUSFIELD;
            public const int BillType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLTYPEFIELD;
            public const int SrcBillTypId = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SOURCEBILLTYPEFIELD;
            public const int RelatedFlexGroup = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_RELATEDFLEXGROUPFIELD;
            public const int MulGroup = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_GROUPFIELD;
            public const int Entry = -1;
            public const int EntryCombo = -2;
            public const int Time = -3;
            public const int UnitConvert = -4;
            public const int Warehouse = -5;
            public const int Location = -6;
            public const int Project = -7;
            public const int TrackNo = -8;
            public const int Stock = -9;
            public const int StockLocation = -10;
            public const int StockStatusGroup = -11;
            public const int StockTime = -12;
        }

        /// <summary>
        /// Excel文件格式类型
        /// </summary>
        public enum ExcelFileType
        {
            /// <summary>
            /// Value 0, the default.
            /// </summary>
            XLSX,
            /// <summary>
            /// Value 1.
            /// </summary>
            XLS
        }

        /// <summary>
        /// 操作类型
        /// Export 纯粹的导出操作
        /// ExportByImportTemplate 带导入格式的单据导出数据
        /// ExportByExportTemplate 带导出模板的导出
        /// ExportAllPage2OneSheet 全部导出单据列表数据到一个工作薄
        /// ExportAllPage 全部导出单据列表数据
        /// </summary>
        public enum ExportOperateType
        {
            /// <summary>
            /// Value 0, no export.
            /// </summary>
            None,
            /// <summary>
            /// Value 1; the other members follow as 2 to 5.
            /// </summary>
            Export,
            /// <summary>
            /// Value 2.
            /// </summary>
            ExportByImportTemplate,
            /// <summary>
            /// Value 3.
            /// </summary>
            ExportByExportTemplate,
            /// <summary>
            /// Value 4.
            /// </summary>
            ExportAllPage2OneSheet,
            /// <summary>
            /// Value 5.
            /// </summary>
            ExportAllPage,
            ExportData = 6,
            ExportOperateBillList = 7
        }

        /// <summary>
        /// 文件预览类型
        /// </summary>
        public enum FilePreviewServiceType
        {
            /// <summary>
            /// -1 sits below the lowest real type, 0.
            /// </summary>
            None = -1,
            /// <summary>
            /// flash格式（该格式已经逐渐处于弃用状态）
            /// </summary>
            [Obsolete("Flash预览方式已过时，默认改用Pdf预览")]
            Flash = 0,

            /// <summary>
            /// pdf格式
            /// </summary>
            Pdf = 1,

            /// <summary>
            ///远程文档格式编译服务（仅支持图片和文本格式转pdf）
            /// </summary>
            LocalFileService = 2,

            /// <summary>
            /// 远程文档格式编译服务，可以支持将Office文档转Pdf
            /// </summary>
            OtherViewService = 3,

            /// <summary>
            /// 图片格式
            /// </summary>
            Picture = 4,
            /// <summary>
            /// 作用于运智家的视图服务
            /// </summary>
            VelvaLiaViewService = 5,
            UnSupportViewService = 6,
            OfficeWebViewService = 7,
            InternalParse = 8
        }

        /// <summary>
        /// Implicit values 0 and 1.
        /// </summary>
        public enum FormGroupUpdateType
        {
            /// <summary>
            /// Value 0.
            /// </summary>
            UpdateFormGroupLevelById,
            /// <summary>
            /// Value 1.
            /// </summary>
            DeleteFormGroupLevelByIds

        }

        /// <summary>
        /// Implicit 0 to 9, then C_Unknown fixed at 99, so new members can come before it without a
        /// clash.
        /// </summary>
        public enum ThirdPlatformType
        {
            /// <summary>
            /// 星图商城
            /// </summary>
            C_XT,

            /// <summary>
            /// 企业微信
            /// </summary>
            C_WW,

            /// <summary>
            /// 钉钉
            /// </summary>
            C_DD,

            /// <summary>
            /// 物流控
            /// </summary>
            C_WLK,

            /// <summary>
            ///物品
            /// </summary>
            C_WP,

            /// <summary>
            /// 微信小程序
            /// </summary>
            C_WXMP,

            /// <summary>
            /// 分时
            /// </summary>
            C_FS,

            /// <summary>
            /// 泛微协同
            /// </summary>
            C_WEAVER,

            /// <summary>
            /// 5G消息
            /// </summary>
            C_5G,

            /// <summary>
            /// 康灯
            /// </summary>
            C_VELRAVEL,

            /// <summary>
            /// 未知
            /// </summary>
            C_Unknown = 99

        }

        #region 元数据模型

        /// <summary>
        /// Holds the metadata model enumerations; instances carry no state.
        /// </summary>
        public class MDLEnums
        {
            public MDLEnums()
            {
            }

            /// <summary>
            /// 元数据域模型类型枚举
            /// </summary>
            public enum Enu_DomainModelType
            {
                /// <summary>
                /// Value 0, no model.
                /// </summary>
                None = 0x0,
                /// <summary>
                /// 单据类模型
                /// </summary>
                KdBillForm = 100,
                /// <summary>
                /// Value 400.
                /// </summary>
                KdBaseForm = 400,
                /// <summary>
                /// Value 500.
                /// </summary>
                KdDynamicForm = 500,
                /// <summary>
                /// Value 900.
                /// </summary>
                DalvaViaForm = 900
            }

            /// <summary>
            /// 元数据类型，对应于N-Tier中的XXXTypeId类型
            /// </summary>
            public enum Enu_ElementTypeId
            {
                /// <summary>
                /// 临时
                /// </summary>
                None = 0x0,
                /// <summary>文本</summary>
                KdText = 1,
                /// <summary>数值</summary>
                KdDecimal = 2,
                /// <summary>整数</summary>
                KdInteger = 3,
                /// <summary>日期</summary>
                KdDate = 4,
                /// <summary>长日期</summary>
                KdLongDate = 5,
                /// <summary>备注</summary>
                KdRemarks = 6,
                /// <summary>组织机构</summary>
                KdOrganization = 7,
                /// <summary>复选框</summary>
                KdCheckBox = 8,
                /// <summary>下拉列表</summary>
                KdDropDownList = 9,
                /// <summary>单据编号</summary>
                KdBillNo = 12,
                /// <summary>基础资料</summary>
                KdMasterData = 13,
                /// <summary>基础资料属性</summary>
                KdMasterDataProperty = 14,
                /// <summary>多类型基础资料</summary>
                KdMulMasterType = 15,
                /// <summary>多类型基础资料属性</summary>
                KdMulMasterTypeData = 16,
                /// <summary>创建人</summary>
                KdCreator = 17,
                /// <summary>用户(复用：单据创建人、创建组织、使用组织、审核人、禁用人)</summary>
                KdUser = 18,
                /// <summary>标准批号</summary>
                KdLot = 19,
                /// <summary>单价</summary>
                KdUnitPrice = 20,
                /// <summary>金额</summary>
                KdAmount = 21,
                /// <summary>数量</summary>
                KdQty = 22,
                /// <summary>多类型基础资料</summary>
                KdMulMasterData = 24,
                /// <summary>单选按钮</summary>
                KdRadioButton = 25,
                /// <summary>创建日期</summary>
                KdCreateDate = 26,
                /// <summary>修改人</summary>
                KdModifyer = 27,
                /// <summary>修改日期</summary>
                KdModifyDate = 28,
                /// <summary>多选下拉列表</summary>
                KdMulDropDownList = 29,
                /// <summary>辅助属性列表</summary>
                KdDropDownAssistantList = 30,
                /// <summary>多选辅助属性列表</summary>
                KdMulDropDownAssistantList = 31,
                /// <summary>计量单位</summary>
                KdUnit = 46,
                /// <summary>基本数量</summary>
                KdBaseQty = 47,
            }
        }

        #endregion 元数据模型
    }
}
