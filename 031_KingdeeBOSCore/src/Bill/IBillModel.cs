using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 业务对象数据模型
    /// </summary>
    public interface IBillModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 参数配置
        /// </summary>
        BillGlobalParameter GlobalParameter { get; }

        /// <summary>
        /// 获取主键ID字段值
        /// </summary>
        /// <returns></returns>
        object GetPKValue();
        /// <summary>
        /// 表单自定义布局
        /// </summary>
        BillCustomLayout BillCustomLayout { get; set; }
        /// <summary>
        /// 更新主键ID字段
        /// 需要主键回填的情况调用此方法，TreeGrid数据因为只加载了本级数据造成的主键回填，是通过重载此方法实现的
        /// </summary>
        /// <param name="value">更新后的主键值</param>
        void SetPKValue(object value);
        /// <summary>
        /// 获取单据体分录ID字段值
        /// </summary>
        /// <param name="key">单据体标识</param>
        /// <param name="row">行号</param>
        /// <returns></returns>
        object GetEntryPKValue(string key, int row);

        /// <summary>
        /// 设置单据体分录ID字段
        /// 需要主键回填的情况调用此方法，TreeGrid数据因为只加载了本级数据造成的主键回填，是通过重载此方法实现的
        /// </summary>
        /// <param name="key">单据体标识</param>
        /// <param name="value">更新后的主键值</param>
        /// <param name="row">行号</param>
        void SetEntryPKValue(string key, object value, int row);

        /// <summary>
        /// 更新FORMID字段
        /// </summary>
        /// <param name="value"></param>
        void SetFormIdValue(string value);

        /// <summary>
        /// 获取当前表单方案名称
        /// </summary>
        /// <returns></returns>
        string GetLayoutIdValue();
        /// <summary>
        /// 获取表单标识字段值
        /// </summary>
        /// <returns></returns>
        string GetFormIdValue();

        /// <summary>
        /// 根据数据包加载数据模型（业务对象主键）
        /// </summary>
        /// <param name="pk"></param>
        void Load(object pk);
        /// <summary>
        /// 保存单据（单个业务对象）
        /// </summary>
        /// <returns></returns>
        IOperationResult Save(OperateOption option = null);
        /// <summary>
        /// 保存当前单据为草稿(_d)
        /// </summary>
        /// <returns></returns>
        IOperationResult Draft(OperateOption option = null);
        /// <summary>
        /// 删除单据（单个业务对象）
        /// </summary>
        /// <returns></returns>
        IOperationResult Delete(OperateOption option = null);
        /// <summary>
        /// 复制单据（单个业务对象）
        /// </summary>
        /// <param name="pk"></param>
        void Copy(object pk = null, bool isCopyLinkEntry = false);
        /// <summary>
        /// 动态设置界面元素状态，如单据体、列表、子单据体、字段的隐藏甚至必填等
        /// 引入新的状态值之后利用此方法设置
        /// </summary>
        void SetState(string fieldName, string state);
        /// <summary>
        /// 获取数据初始化系统变量的默认值
        /// </summary>
        void SetSystemData();
        /// <summary>
        /// 从业务数据库中加载指定字段的数据（重置指定字段的脏数据）
        /// </summary>
        /// <param name="keys"></param>
        void SynDataFromDB(List<string> keys);
        /// <summary>
        /// 附件key
        /// </summary>
        List<AttachmentKey> AttachmentKeys { get; set; }
    }
}
