using Kingdee.BOS.Collections.Generic;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 增编删结构类。
    /// 用于批量操作业务流程引用实例数据时涉及的具体的针对DataEntityID的操作
    /// </summary>
    /// <typeparam name="M"></typeparam>
    public sealed class AED<M>
    {
        /// <summary>
        /// 要增加的DataEntityID集合
        /// </summary>
        public ForWriteList<M> AddList = new ForWriteList<M>();
        /// <summary>
        /// 修改的DataEntityID集合
        /// </summary>
        public ForWriteList<Tuple<M, M>> EditList = new ForWriteList<Tuple<M, M>>();
        /// <summary>
        /// 要删除的DataEntityID集合
        /// </summary>
        public ForWriteList<M> DeleteList = new ForWriteList<M>();
    }
}
