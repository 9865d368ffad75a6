/*
 * Two event argument classes of identical shape, one for a record and one for its entry rows. The
 * extended data entity is fixed at construction. A handler may set Cancel and MsgInfo, which is a
 * plain string through the MsgType alias, for the raising code to read once the event returns.
 */
using System;
using MsgType = System.String;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.Business.Args
{
    /// <summary>
    /// 加载数据前事件参数
    /// </summary>
    public class BeforeLoadDataArgs : EventArgs
    {
        private UpdateCreditBusinessServiceMeta UpdateSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extDataEntity">扩展数据模型</param>
        public BeforeLoadDataArgs(ExtendedDataEntity extDataEntity)
        {
            // The private setter makes this the only assignment; a null entity is stored as given.
            this.ExtDataEntity = extDataEntity;
        }

        /// <summary>
        /// 扩展数据模型
        /// </summary>
        public ExtendedDataEntity ExtDataEntity { get; private set; }

        /// <summary>
        /// 设置为true可以取消本实体后续的保存操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 信息提示
        /// </summary>
        public MsgType MsgInfo { get; set; }
    }

    /// <summary>
    /// 加载单据体数据前事件参数
    /// </summary>
    public class BeforeLoadEntryDataArgs : EventArgs
    {
        private UpdateCreditBusinessServiceMeta UpdateSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extDataEntity">扩展数据模型</param>
        public BeforeLoadEntryDataArgs(ExtendedDataEntity extDataEntity)
        {
            // As in BeforeLoadDataArgs, Cancel starts false and MsgInfo starts null until a
            // handler sets them.
            this.ExtDataEntity = extDataEntity;
        }

        /// <summary>
        /// 扩展数据模型
        /// </summary>
        public ExtendedDataEntity ExtDataEntity { get; private set; }

        /// <summary>
        /// 设置为true可以取消本实体后续的保存操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 信息提示
        /// </summary>
        public MsgType MsgInfo { get; set; }
    }
}
