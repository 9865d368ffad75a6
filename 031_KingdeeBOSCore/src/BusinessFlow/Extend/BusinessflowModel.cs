using System;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow.Extend
{
    /// <summary>
    /// 页头数据实体
    /// </summary>
    [Orm.DataEntity.DataEntityType]
    [Serializable]
    public class BusinessflowModel
    {
        /// <summary>
        /// Starts with an empty definition, so Definition is not null unless a caller sets it to
        /// null.
        /// </summary>
        private FlowElement _designDefinition = new FlowElement();

        /// <summary>
        /// 流程ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 流程编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 关联的业务对象名称
        /// </summary>
        public LocaleValue ObjectTypeName { get; set; }

        /// <summary>
        /// 元数据内核XML
        /// </summary>
        public string KernelXml { get; set; }

        /// <summary>
        /// 元数据设计器XML
        /// </summary>
        public string DesignerXml { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int EnableStatus { get; set; }

        /// <summary>
        /// 元数据状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 源流程ID
        /// </summary>
        public string OldId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 元素定义
        /// </summary>
        public FlowElement Definition
        {
            // The same instance is handed out, so changes to it affect this model.
            get { return _designDefinition; }
            set { _designDefinition = value; }
        }
    }
}
