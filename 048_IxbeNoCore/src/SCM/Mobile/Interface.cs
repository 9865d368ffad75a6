using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 基础资料编辑页面
    /// </summary>
    public interface IDynamicScmLightAppEdit
    {
        /// <summary>
        /// 获取业务操作对象的编码
        /// </summary>
        /// <returns></returns>
        string GetOperationNumber();

        /// <summary>
        /// 获取ID的字段标识
        /// </summary>
        /// <returns></returns>
        string GetFid();

        /// <summary>
        /// 获取新建时的编辑数据包
        /// </summary>
        /// <returns></returns>
        ICollection<DynamicObject> GetDataWhenNew();
    }

    /// <summary>
    /// 基础资料列表页面分层抽离
    /// </summary>
    public interface IDynamicScmLightAppList
    {
        /// <summary>
        /// 获取列表的查询参数
        /// </summary>
        /// <returns></returns>
        QueryBuilderParemeter GetQueryBuilderParam();

        /// <summary>
        /// 设置列表自定义字段信息
        /// </summary>
        /// <param name="param"></param>
        void SetQueryCustomField(QueryBuilderParemeter param);

        /// <summary>
        /// F7字段、是否启用过滤条件
        /// </summary>
        /// <returns></returns>
        KeyValuePair<string, bool> GetF7Pair();

        /// <summary>
        /// 编辑页面标识
        /// </summary>
        /// <returns></returns>
        string GetEditFormId();
    }

    /// <summary>
    /// 单据View抽离
    /// </summary>
    public interface IDynamicScmLightAppView
    {
        /// <summary>
        /// OnInitialize事件前钩子函数
        /// </summary>
        /// <param name="e"></param>
        void BeforeValidationPermission(InitializeEventArgs e);

        /// <summary>
        /// OnInitialize事件钩子函数
        /// </summary>
        /// <param name="e"></param>
        void OnValidationPermission(InitializeEventArgs e);

        /// <summary>
        /// OnInitialize事件后钩子函数
        /// </summary>
        /// <param name="e"></param>
        void AfterValidationPermission(ValidationPermissionEventArgs e);

        /// <summary>
        /// OnInitialize事件后钩子函数
        /// </summary>
        /// <param name="e"></param>
        void AfterInitialize(InitializeEventArgs e);

        /// <summary>
        /// 初始化Data事件
        /// </summary>
        /// <param name="e"></param>
        void OnInitializeData(EventArgs e);

        /// <summary>
        /// 权限标识对
        /// </summary>
        /// <returns></returns>
        KeyValuePair<string, string> GetPermissionPair();

        /// <summary>
        /// 主实体标识
        /// </summary>
        /// <returns></returns>
        string GetMainEntity();

        /// <summary>
        /// 模型数据
        /// </summary>
        /// <returns></returns>
        ICollection<DynamicObject> GetData();

        /// <summary>
        /// 真实取数操作
        /// </summary>
        void RealFillData();

        /// <summary>
        /// 实际取数前操作
        /// </summary>
        /// <param name="dyCollection"></param>
        void BeforeFillData(ICollection<DynamicObject> dyCollection);

        /// <summary>
        /// 实际取数操作
        /// </summary>
        /// <param name="dyCollection"></param>
        void FillData(ICollection<DynamicObject> dyCollection);

        /// <summary>
        /// 实际取数后操作
        /// </summary>
        /// <param name="dyCollection"></param>
        void AfterFillData(ICollection<DynamicObject> dyCollection);
    }
}
