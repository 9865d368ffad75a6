using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 模型服务接口，用于单据模型日常维护、转载等工作时调用的后台服务对象接口
    /// </summary>
    public interface IDynamicFormModelService
    {
        /// <summary>
        /// 设置模型需要的资源，它在重绘一张新的表单时被调用，不需要重新构建模型服务对象
        /// </summary>
        /// <param name="ctx">Kingdee.BOS.Core.Context表示上下文对象，表示当前会话的所有信息</param>
        /// <param name="businessInfo">Kingdee.BOS.Core.Metadata.BusinessInfo表示表单元数据业务描述</param>
        /// <param name="provider">Kingdee.BOS.Core.IResourceServiceProvider资源提供对象，构建模型服务需要的服务资源在此对象中</param>
        void SetContext(Context ctx, BusinessInfo businessInfo, IResourceServiceProvider provider);

        /// <summary>
        /// 设置业务信息需要，用于查询单据编号（or标准单据单据体），单据头元素信息
        /// </summary>
        /// <param name="businessInfo">单据元数据业务对象</param>
        void SetBillBusinessInfo(BusinessInfo businessInfo);
        /// <summary>
        /// 表单赋值之后的回发功能
        /// </summary>
        /// <param name="key">创读控件标志</param>
        /// <param name="value">新的数据值</param>
        /// <param name="row">所在的行索引</param>
        void PostBack(string key, object value, int row);
        /// <summary>
        /// 获取树视图中定义的子节点数据，用于动态载入单据的树型展示（两级）树下面需要异步展示的数据结点
        /// </summary>
        /// <param name="key">表示在DynamicObject中文本对应的子节点描述属性</param>
        /// <param name="parentNodeId">主数据头表中，树型结构的父节点ID的值</param>
        List<TreeNode> GetTreeViewData(string key, string parentNodeId);

        /// <summary>
        /// 数据发送变化之后的事件
        /// </summary>
        event ModelDataChangedHandle ModelDataChanged;

        /// <summary>
        /// Raised alongside ModelDataChanged when the changed data belongs to a flex field, so
        /// handlers subscribe here to react only to flex-field changes without filtering every
        /// ModelDataChanged call; it shares the ModelDataChangedHandle signature.
        /// </summary>
        event ModelDataChangedHandle ModelFlexDataChanged;

        /// <summary>
        ///发生变化后触发的事件
        /// </summary>
        event ModelDataChangedHandle AfterFieldDataChanged;

        /// <summary>
        /// 数据合并计算之前的事件，在此事件中通知外界即将进行合并数据计算
        /// </summary>
        event ModelDataSummaryHandle ModelDataSummary;

        /// <summary>
        /// 设置数据方法的异常事件，当客户端F7，超链接等操作方法输入的数据正确性判断后有一个取消权
        /// </summary>
        event EventHandler<ModelCanelUpdateValueEventArgs> ModelCanelUpdateValue;

        /// <summary>
        /// 获取有权限的字段集合
        /// </summary>
        /// <param name="ids">对象ID的集合</param>
        /// <param name="fieldInv">权限唯一表示的字段，每个字段有一个权限标识。这里制定的是以哪个为准来进行的权限验证</param>
        Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(string[] ids, FieldInv fieldInv);

        /// <summary>
        /// 开始Form附件上传
        /// </summary>
        void BeginFileUpload();

        /// <summary>
        /// 结束Form附件上传
        /// </summary>
        void EndFileUpload();

        /// <summary>
        /// 移动数据行
        /// </summary>
        /// <param name="row">原行</param>
        /// <param name="newRow">目标行</param>
        void MoveToSpecifyRow(string key, int row, int newRow);

        /// <summary>
        /// 添加最近查询日志信息
        /// </summary>
        /// <param name="dynamicObj">当前节点对象</param>
        /// <param name="baseDataField">字段信息</param>
        void AddRecentSearchDataLog(DynamicObject dynamicObj, BaseDataField baseDataField);
    }
}
