using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 触发依赖规则的事件类型（可组合，一批事件的类型按位合并）
    /// </summary>
    [Flags]
    public enum RaiseEventType
    {
        None = 0,

        /// <summary>
        /// 字段值改变
        /// </summary>
        ValueChanged = 1,

        /// <summary>
        /// 新增行
        /// </summary>
        ItemAdded = 2,

        /// <summary>
        /// 删除行
        /// </summary>
        ItemRemoved = 4,

        /// <summary>
        /// 行重置
        /// </summary>
        ItemReset = 8,

        /// <summary>
        /// 数据重置
        /// </summary>
        Reset = 16,

        /// <summary>
        /// 初始化完成
        /// </summary>
        Initialized = 32,

        /// <summary>
        /// 选择行改变
        /// </summary>
        SelectRowExtChanged = 64,

        /// <summary>
        /// 当前行改变
        /// </summary>
        SelectRowChanged = 128,

        /// <summary>
        /// 字段值改变（同ValueChanged）
        /// </summary>
        Modified = ValueChanged,
        /// <summary>失去焦点. 256 is the next free bit, chosen without evidence.</summary>
        Lostfocus = 256,
        /// <summary>数据包创建后的值改变. 512 is the next free bit, chosen without evidence.</summary>
        DataChangedAfterDynamicObjectCreated = 512,
        /// <summary>单据类型改变. 1024 is the next free bit, chosen without evidence.</summary>
        SetBillTypeChanged = 1024,

        /// <summary>
        /// 初始化完成（同Initialized）
        /// </summary>
        Initialize = Initialized,

        /// <summary>
        /// 新增行（同ItemAdded）
        /// </summary>
        NewItemAdd = ItemAdded,

        /// <summary>
        /// 删除行（同ItemRemoved）
        /// </summary>
        ItemRemove = ItemRemoved,

        /// <summary>
        /// 模型中字段值已改变
        /// </summary>
        DataChanged = 256,

        /// <summary>
        /// 模型中新增了行
        /// </summary>
        RowAdded = 512,

        /// <summary>
        /// 模型中成批新增了行
        /// </summary>
        RowAddedPacked = 1024,

        /// <summary>
        /// 模型中删除了行
        /// </summary>
        RowDeleted = 2048,

        /// <summary>
        /// 模型中删除了整个分录的行
        /// </summary>
        EntryDeleted = 4096,

        /// <summary>
        /// 一般的数据改变
        /// </summary>
        Normal = 8192,

        /// <summary>
        /// 客户端刷新界面
        /// </summary>
        ClientUpdateView = 16384,

        /// <summary>
        /// 操作前
        /// </summary>
        Before = 32768,

        /// <summary>
        /// 操作后
        /// </summary>
        After = 65536,

        /// <summary>
        /// 确认时
        /// </summary>
        Confirm = 131072,
        /// <summary>值改变后. 2048 is the next free bit, chosen without evidence.</summary>
        AfterChange = 2048,
        /// <summary>设置默认值后. 4096 is the next free bit, chosen without evidence.</summary>
        AfterSetDefValue = 4096,
        /// <summary>批量设值后的值改变. 8192 is the next free bit, chosen without evidence.</summary>
        DataChanged_AfterSetFieldsValue = 8192,
        /// <summary>动态与静态. 16384 is the next free bit, chosen without evidence.</summary>
        DynamicAndStatic = 16384,
        /// <summary>动态行复制. 32768 is the next free bit, chosen without evidence.</summary>
        DynamicRowCopy = 32768,
        /// <summary>分录控制. 65536 is the next free bit, chosen without evidence.</summary>
        EntryController = 65536,
        /// <summary>字段. 131072 is the next free bit, chosen without evidence.</summary>
        Field = 131072,
        /// <summary>加载. 262144 is the next free bit, chosen without evidence.</summary>
        Load = 262144,
        /// <summary>绑定后. 524288 is the next free bit, chosen without evidence.</summary>
        OnAfterBind = 524288,
        /// <summary>数据修改（同ValueChanged）</summary>
        DataModified = ValueChanged,
        /// <summary>属性改变（同ValueChanged）</summary>
        PropertyChanged = ValueChanged,
        /// <summary>值改变（同ValueChanged）</summary>
        FieldValueChanged = ValueChanged,
        /// <summary>值改变（同ValueChanged）</summary>
        WhenFieldValueChanged = ValueChanged,
        /// <summary>值改变（同ValueChanged）</summary>
        UpdateValue = ValueChanged,
        /// <summary>值改变（同ValueChanged）</summary>
        ValueUpdate = ValueChanged,
        /// <summary>行数据修改（同DataModified）</summary>
        RowDataModified = DataModified,
        /// <summary>属性改变后（同AfterChange）</summary>
        AfterPropertyChanged = AfterChange,
        /// <summary>设值后（同AfterChange）</summary>
        AfterSetValue = AfterChange,
        /// <summary>取默认值（同AfterSetDefValue）</summary>
        GetDefValue = AfterSetDefValue,
        /// <summary>模型中字段值已改变（同DataChanged）</summary>
        DataChange = DataChanged,
        /// <summary>模型中字段值已改变（同DataChanged）</summary>
        OnDataChange = DataChanged,
        /// <summary>新增行（同ItemAdded）</summary>
        WhenAddRow = ItemAdded,
        /// <summary>模型中新增了行（同RowAdded）</summary>
        RowInserted = RowAdded,
        /// <summary>行复制（同DynamicRowCopy）</summary>
        RowCopied = DynamicRowCopy,
        /// <summary>复制新行（同DynamicRowCopy）</summary>
        CloneNewLine = DynamicRowCopy,
        /// <summary>加载后（同Load）</summary>
        AfterLoad = Load,
        /// <summary>数据加载完成（同Load）</summary>
        DataLoaded = Load,
        /// <summary>单据加载（同Load）</summary>
        BillOnLoad = Load,
        /// <summary>F7选择后. 1048576 is the next free bit, chosen without evidence.</summary>
        AfterF7Select = 1048576,
        /// <summary>界面数据改变前. 2097152 is the next free bit, chosen without evidence.</summary>
        BeforeDataChange_UI = 2097152,
        /// <summary>刷新界面前. 4194304 is the next free bit, chosen without evidence.</summary>
        BeforeUpDateView = 4194304,
        /// <summary>更新值前. 8388608 is the next free bit, chosen without evidence.</summary>
        BeforeUpdateValue = 8388608,
        /// <summary>逻辑规则. 16777216 is the next free bit, chosen without evidence.</summary>
        Logic = 16777216,
        /// <summary>执行BOS动作时. 33554432 is the next free bit, chosen without evidence.</summary>
        RaiseOnBosActionExecute = 33554432,
        /// <summary>全部事件（所有位）</summary>
        All = -1,
        /// <summary>表单加载完成（同Load）</summary>
        FormLoaded = Load,
        /// <summary>单据加载完成（同Load）</summary>
        BillLoaded = Load,
        /// <summary>加载完成（同Load）</summary>
        Loaded = Load,
        /// <summary>加载数据（同Load）</summary>
        LoadData = Load,
        /// <summary>绑定数据后（同OnAfterBind）</summary>
        AfterBindData = OnAfterBind,
        /// <summary>字段数据绑定后（同OnAfterBind）</summary>
        AfterFieldDataBind = OnAfterBind,
        /// <summary>删除行后（同RowDeleted）</summary>
        AfterDeleteRow = RowDeleted,
        /// <summary>新建数据后（同Initialized）</summary>
        AfterCreateNewData = Initialized,
        /// <summary>内嵌视图初始化后（同Initialized）</summary>
        OnInnerViewInitialized = Initialized,
        /// <summary>按编码设值前（同BeforeUpdateValue）</summary>
        BeforeSetItemValueByNumber = BeforeUpdateValue,
        /// <summary>按编码设值后（同AfterSetValue）</summary>
        AfterSetItemValueByNumber = AfterSetValue,
        /// <summary>当前分录行改变后（同SelectRowChanged）</summary>
        AfterEntryChanged = SelectRowChanged,
        /// <summary>当前分录行改变前. 67108864 is the next free bit, chosen without evidence.</summary>
        BeforeEntryChanged = 67108864,
        /// <summary>F7字段点击. 134217728 is the next free bit, chosen without evidence.</summary>
        F7FieldClick = 134217728,
        /// <summary>创建者. 268435456 is the next free bit, chosen without evidence.</summary>
        Creator = 268435456
    }
}
