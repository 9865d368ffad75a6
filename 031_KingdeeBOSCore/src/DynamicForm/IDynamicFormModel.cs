using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 单据赋值接口，负责单据中所有的赋值，数据清空，更改等一切单据容器为了重绘需要的数据改动
    /// </summary>
    public interface IDynamicFormModel : IDisposable
    {
        /// <summary>
        /// Context上下文对象
        /// </summary>
        Context Context { get; }

        /// <summary>
        /// 获取当前会话用户所属的任务元数据列表
        /// </summary>
        List<UserType> UserTypes { get; }

        /// <summary>
        /// 打开菜单时传入的参数，客户端加载哪个表单，带的数据协议
        /// </summary>
        DynamicFormOpenParameter OpenParameter { get; set; }

        /// <summary>
        /// 当前Form的菜单定义，控件-数据对应关系等等描述当前容器显示的全部构成要素和之间的显示关系的信息定义
        /// 重绘过程中DyamicForm通过此对象获得正确的控件-数据对应关系，完成重绘赋值工作
        /// </summary>
        BusinessInfo BusinessInfo { get; }

        /// <summary>
        /// 单据元数据，如果框架此属性赋值了，则表示单据存储的有单据元数据，这样应用框架不用每次加载表单
        /// 然后获取单据元素，加载菜单仅用来加载数据包
        /// </summary>
        BusinessInfo BillBusinessInfo { get; }
        /// <summary>
        /// 加载单据元数据所在的子系统ID，如果应用框架不为单据元数据的BillBusinessInfo赋值，那么赋值子系统ID
        /// 框架会主动加载单据元数据，保存到BillBusinessInfo中
        /// </summary>
        string SubSytemId { get; set; }
        /// <summary>
        /// 当前数据包对象，此对象包含一个单据需要的全部数据（完整的类对象）
        /// 动态单据中使用DynamicObject动态数据对象，单据的数据包对象里面有单据的各个属性，
        /// 属性的数据类型，有普通的数据类型和复杂类型，复杂类型的属性是单据，单据带的引用字段数据等
        /// 等等需要的复杂对象结构
        /// </summary>
        DynamicObject DataObject { get; set; }

        /// <summary>
        /// 开始初始化，在重绘时调用，说明应用框架正式开始重绘单据工作，Model接口可以使用它通知用户方法开始重绘的时机
        /// </summary>
        void BeginIniti();

        /// <summary>
        /// 结束初始化，在重绘时调用，说明应用框架已经完成了重绘单据工作，Mode接口可以使用它通知用户方法重绘结束的时机
        /// </summary>
        void EndIniti();

        /// <summary>
        /// Resolves a service of type T through the model, the same pattern
        /// IDynamicFormView.GetService follows; which types resolve depends on what the framework
        /// registered for this form.
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// 数据变化标志，当数据变化之后，此属性为true；数据转载后此属性为false
        /// 每次重绘之后，应用框架会把此属性设置为false
        /// </summary>
        bool DataChanged { get; set; }

        /// <summary>
        /// 参数数据，用于Window关系中，需要传入一个参数时存放此参数的对象
        /// </summary>
        DynamicObject ParameterData { get; set; }

        /// <summary>
        /// 创建新的单据数据对象，传入的数据包对象用来创建单据，重绘之后会把用户传入的对象反回给应用框架
        /// </summary>
        /// <param name="newObject">新单据数据包对象，用户可以通过CommonMethods创建</param>
        void CreateNewData(DynamicObject newObject);

        /// <summary>
        /// 框架自动调用，用户创建新的单据的时候使用
        /// </summary>
        void CreateNewData();

        /// <summary>
        /// 从数据库加载field指向的数据对象
        /// </summary>
        /// <param name="field">字段对象</param>
        /// <param name="pkValue">字段对象主键值</param>
        /// <param name="activeRow">当前重绘处理的数据行</param>
        DynamicObject LoadFieldDataWithCoreFilter(BaseDataField field, object pkValue, DynamicObject activeRow);

        /// <summary>
        /// 从数据库加载field指向的数据对象
        /// </summary>
        /// <param name="field">字段对象</param>
        /// <param name="pkValues">字段对象主键值</param>
        /// <param name="activeRow">当前重绘处理的数据行</param>
        DynamicObject[] LoadFieldDatasWithCoreFilter(BaseDataField field, object[] pkValues, DynamicObject activeRow);

        /// <summary>
        /// 从数据库加载单个主数据数据
        /// </summary>
        /// <param name="dt">指向元类型对象</param>
        /// <param name="pkValue">主键值</param>
        DynamicObject LoadReferenceData(DynamicObjectType dt, object pkValue);

        /// <summary>
        /// 从数据库加载多主数据数据
        /// </summary>
        /// <param name="dt">指向元数据类型对象</param>
        /// <param name="pkValues">主键值数组</param>
        DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, object[] pkValues);

        /// <summary>
        /// 从数据库批量加载符合元数据描述的业务对象，不加载物理对象
        /// </summary>
        /// <param name="dt">指定的元数据类型</param>
        /// <param name="queryParemeter">查询不同元数据条件</param>
        DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, QueryBuilderParemeter queryParemeter);

        /// <summary>
        /// 获取文件存储类型
        /// </summary>
        int GetFileStorgaeType();

        /// <summary>
        /// 根据主键值.获取单据头中细节数据传入FileData的fileId 属性，得到文件路径
        /// </summary>
        /// <param name="fileIds">文件Id</param>
        DynamicObject[] LoadFileInfos(string[] fileIds);

        /// <summary>
        /// 获取分录当前行索引
        /// </summary>
        /// <param name="key">分录key</param>
        int GetEntryCurrentRowIndex(string key);

        /// <summary>
        /// 尝试获取分录当前行
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="row">当前行数据</param>
        /// <param name="rowIndex">当前行索引</param>
        bool TryGetEntryCurrentRow(string entryKey, out DynamicObject row, out int rowIndex);

        /// <summary>
        /// 单据体的当前行（同TryGetEntryCurrentRow；没有时为null）
        /// </summary>
        DynamicObject GetEntryCurrentRow(string entryKey);

        /// <summary>
        /// 设置分录当前焦点字段
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="fieldKey">字段key</param>
        void SetEntryCurrentFieldKey(string entryKey, string fieldKey);

        /// <summary>
        /// 获取分录当前焦点字段
        /// </summary>
        /// <param name="entryKey">分录key</param>
        string GetEntryCurrentFieldKey(string entryKey);

        /// <summary>
        /// 设置分录当前行索引
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="rowIndex">行索引</param>
        void SetEntryCurrentRowIndex(string key, int rowIndex);

        /// <summary>
        /// 获取分录行数
        /// </summary>
        /// <param name="key">分录key</param>
        int GetEntryRowCount(string key);

        /// <summary>
        /// 根据父字段行索引获取子字段行索引
        /// </summary>
        /// <param name="parentField">父字段</param>
        /// <param name="childField">子字段</param>
        /// <param name="parentFieldRowIndex">父字段行索引</param>
        int GetChildFieldRowIndex(Field parentField, Field childField, int parentFieldRowIndex);

        /// <summary>
        /// 新增分录行
        /// </summary>
        /// <param name="key">分录key</param>
        void CreateNewEntryRow(string key);

        /// <summary>
        /// 在父行下新增子分录行
        /// </summary>
        /// <param name="parentRow">父行数据</param>
        /// <param name="entity">子分录</param>
        /// <param name="row">行索引</param>
        void CreateNewEntryRow(DynamicObject parentRow, SubEntryEntity entity, int row);

        /// <summary>
        /// 批量新增分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="rowCount">行数</param>
        void BatchCreateNewEntryRow(string key, int rowCount);

        /// <summary>
        /// 批量新增分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="rowDataEntity">行数据</param>
        /// <param name="rowCount">行数</param>
        void BatchCreateNewEntryRow(string key, DynamicObject rowDataEntity, int rowCount);

        /// <summary>
        /// 清空分录数据
        /// </summary>
        /// <param name="key">分录key</param>
        void DeleteEntryData(string key);

        /// <summary>
        /// 插入分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">行索引</param>
        void InsertEntryRow(string key, int row);

        /// <summary>
        /// 复制分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">源行索引</param>
        /// <param name="newRow">目标行索引</param>
        /// <param name="isCopyLinkEntry">是否复制关联分录</param>
        void CopyEntryRow(string key, int row, int newRow, bool isCopyLinkEntry = false);

        /// <summary>
        /// 复制分录行到当前焦点行之后
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="curFocusRowIndex">当前焦点行索引</param>
        /// <param name="row">源行索引</param>
        /// <param name="isCopyLinkEntry">是否复制关联分录</param>
        void CopyEntryRowFollowCurrent(string key, int curFocusRowIndex, int row, bool isCopyLinkEntry = false);

        /// <summary>
        /// 复制分录列
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">行索引</param>
        /// <param name="field">字段key</param>
        void CopyEntryColumn(string key, int row, string field);

        /// <summary>
        /// 删除分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">行索引</param>
        void DeleteEntryRow(string key, int row);

        /// <summary>
        /// 上移分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">行索引</param>
        void MoveUpEntryRow(string key, int row);

        /// <summary>
        /// 下移分录行
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="row">行索引</param>
        void MoveDownEntryRow(string key, int row);

        /// <summary>
        /// 导入分录
        /// </summary>
        /// <param name="key">分录key</param>
        /// <param name="uploadFile">上传文件</param>
        void ImportEntry(string key, string uploadFile);

        /// <summary>
        /// 获取有权限的组织
        /// </summary>
        /// <param name="perItem">权限项</param>
        List<long> GetPermissionOrg(string perItem);

        /// <summary>
        /// 汇总数据并填充到目标字段
        /// </summary>
        /// <param name="SummaryField">汇总字段</param>
        /// <param name="TargetFieldName">目标字段名</param>
        void SummaryDataAndFill(Field SummaryField, string TargetFieldName);

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="activeRow">数据行</param>
        /// <param name="value">值</param>
        void SetValue(Field field, DynamicObject activeRow, object value);

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="rowDataEntity">数据行</param>
        /// <param name="value">值</param>
        /// <param name="rowIndex">行索引</param>
        void SetValue(Field field, DynamicObject rowDataEntity, object value, int rowIndex);

        /// <summary>
        /// 获取数据行在实体中的索引
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="activeRow">数据行</param>
        int GetRowIndex(Entity entity, DynamicObject activeRow);

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="value">值</param>
        /// <param name="row">行索引</param>
        void SetValue(string key, object value, int row);

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="value">值</param>
        void SetValue(string key, object value);

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="row">行索引</param>
        object GetValue(string key, int row);

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="key">字段key</param>
        object GetValue(string key);

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="row">行索引</param>
        object GetValue(Field field, int row);

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="field">字段</param>
        object GetValue(Field field);

        /// <summary>
        /// 获取实体指定行的数据
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="row">行索引</param>
        DynamicObject GetEntityDataObject(Entity entity, int row);

        /// <summary>
        /// 获取实体的数据集合
        /// </summary>
        /// <param name="entity">实体</param>
        DynamicObjectCollection GetEntityDataObject(Entity entity);

        /// <summary>
        /// 获取字段精度
        /// </summary>
        /// <param name="key">字段key</param>
        int GetDecimal(string key);

        /// <summary>
        /// 清除脏标志
        /// </summary>
        void ClearDirty();

        /// <summary>
        /// 清除指定实体行的脏标志
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <param name="row">行索引</param>
        void ClearDirty(string entityKey, int row);

        /// <summary>
        /// 获取脏标志
        /// </summary>
        bool GetDirty();

        /// <summary>
        /// 清除没有数据的行
        /// </summary>
        void ClearNoDataRow();

        /// <summary>
        /// 设置复合字段的值
        /// </summary>
        /// <param name="combinedKey">复合字段key</param>
        /// <param name="valueKey">值的key</param>
        /// <param name="value">值</param>
        /// <param name="row">行索引</param>
        void SetCombinedValue(string combinedKey, string valueKey, object value, int row);

        /// <summary>
        /// 通过编码设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="number">编码</param>
        /// <param name="row">行索引</param>
        void SetItemValueByNumber(string key, string number, int row = 0);

        /// <summary>
        /// 通过指定字段的值设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="fieldKey">查找字段key</param>
        /// <param name="fieldValue">查找字段值</param>
        /// <param name="row">行索引</param>
        void SetItemValueByField(string key, string fieldKey, string fieldValue, int row);

        /// <summary>
        /// 通过编码批量设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="numbers">编码数组</param>
        /// <param name="startRow">起始行</param>
        void SetItemValueByNumbers(string key, string[] numbers, int startRow);

        /// <summary>
        /// 按编码批量加载基础资料数据
        /// </summary>
        /// <param name="baseDataField">基础资料字段</param>
        /// <param name="numbers">编码数组</param>
        /// <param name="startRow">起始行</param>
        List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BaseDataField baseDataField, string[] numbers, int startRow);

        /// <summary>
        /// 批量加载基础资料数据
        /// </summary>
        /// <param name="queryParam">查询参数</param>
        List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BatchBaseDataQueryInputParam queryParam);

        /// <summary>
        /// 通过ID设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="id">ID</param>
        /// <param name="row">行索引</param>
        void SetItemValueByID(string key, object id, int row);

        /// <summary>
        /// 从客户端通过ID设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="id">ID</param>
        /// <param name="row">行索引</param>
        void SetItemValueByIDFromClient(string key, object id, int row);

        /// <summary>
        /// 从客户端通过文本形式的ID设置基础资料字段的值
        /// </summary>
        /// <param name="key">字段key</param>
        /// <param name="id">ID</param>
        /// <param name="row">行索引</param>
        void SetItemValueByIDFromClientIsText(string key, object id, int row);

        /// <summary>
        /// 根据key获取基础资料字段
        /// </summary>
        /// <param name="key">字段key</param>
        BaseDataField GetBaseDataFieldByKey(string key);

        /// <summary>
        /// 是否弹性域字段
        /// </summary>
        /// <param name="key">字段key</param>
        bool IsFlexField(string key);

        /// <summary>
        /// 新增实体行
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="rowIndex">行索引</param>
        void CreateNewEntryRow(Entity entity, int rowIndex);

        /// <summary>
        /// 使用指定数据新增实体行
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="row">行索引</param>
        /// <param name="obj">行数据</param>
        void CreateNewEntryRow(Entity entity, int row, DynamicObject obj);

        /// <summary>
        /// 功能权限验证
        /// </summary>
        /// <param name="ids">数据主键集合</param>
        /// <param name="strPermissionItemId">权限项Id</param>
        /// <param name="strFuncName">功能名称</param>
        /// <param name="bUseFilterScope">是否使用过滤授权范围</param>
        List<PermissionAuthResult> FuncPermissionAuth(string[] ids, string strPermissionItemId, string strFuncName = null, bool bUseFilterScope = true);

        /// <summary>
        /// 功能权限验证
        /// </summary>
        /// <param name="datas">数据包集合</param>
        /// <param name="strPermissionItemId">权限项Id</param>
        /// <param name="strFuncName">功能名称</param>
        /// <param name="bUseFilterScope">是否使用过滤授权范围</param>
        List<PermissionAuthResult> FuncPermissionAuth(IEnumerable<DynamicObject> datas, string strPermissionItemId, string strFuncName = null, bool bUseFilterScope = true);

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="logObject">日志对象</param>
        void WriteLog(LogObject logObject);

        /// <summary>
        /// 批量写日志
        /// </summary>
        /// <param name="logObjects">日志对象集合</param>
        void BatchWriteLog(List<LogObject> logObjects);

        /// <summary>
        /// 函数库
        /// </summary>
        FunctionManage FunctionLib { get; }

        /// <summary>
        /// 初始化数据监控
        /// </summary>
        void InitDataMonitor();

        /// <summary>
        /// 判断是否使用组织过滤（组织过滤：true，strOrgKey 为组织字段标识）
        /// </summary>
        bool IsUseOrgFilter(out string strOrgKey, BusinessInfo businessInfo = null, string strPermissionItemId = null);
    }
}
