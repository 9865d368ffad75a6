/*
 * Describes the services run when a form update option is ticked or cleared: each service has an
 * Id, a description and a list of field actions. Each FieldAction ties one field key to the
 * business services applied to it.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 单据更新选项勾选变化时的服务
    /// </summary>
    [Serializable, 
    DataEntityType]
    public class FormUpdateActionService
    {
        protected string id;

        /// <summary>
        /// Service的ID
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // An empty Id is replaced by a new GUID on first read and kept after that; setting
                // null or "" makes the next read generate a new one.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Service描述信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 要操作的字段范围
        /// </summary>
        [CollectionProperty]
        public List<FieldAction> FieldActions { get; set; }
        
        public object Clone()
        {
            // Returns the copy made by ObjectUtils.CreateCopy, typed as object.
            return ObjectUtils.CreateCopy(this);
        }
    }
    /// <summary>
    /// 操作字段
    /// </summary>
    [Serializable, DataEntityType]
    public class FieldAction
    {
        public FieldAction()
        {
        }
        /// <summary>
        /// FormFieldDesignOption.Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }
        /// <summary>
        /// 单据业务操作
        /// </summary>
        [CollectionProperty]
        public List<FormBusinessService> FormBusinessServices
        {
            get;
            set;
        }        
    }
}
