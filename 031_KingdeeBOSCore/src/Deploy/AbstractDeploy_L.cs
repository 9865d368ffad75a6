/*
 * Serializable base for a deploy record that has string Id, PkId and Name plus an integer
 * LocaleId, each marked as a simple property with a default value. The constructor assigns the
 * same defaults that the DefaultValue attributes declare.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 抽象批量部署
    /// </summary>
    [Serializable]
    public abstract class AbstractDeploy_L
    {
        /// <summary>
        /// Backing store for Name, which the getter normalizes before returning it.
        /// </summary>
        private string _strName;

        /// <summary>
        /// 键值
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string Id { get; set; }

        /// <summary>
        /// principal id
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string PkId { get; set; }

        /// <summary>
        /// 地区id
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public virtual int LocaleId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string Name
        {
            get
            {
                // Whenever StringUtils.IsEmpty reports the stored name as empty, the getter writes
                // "" back into the field and returns that.
                if (StringUtils.IsEmpty(_strName))
                {
                    _strName = "";
                }
                return _strName;
            }
            set { _strName = value; }
        }

        /// <summary>
        /// 抽象批量部署
        /// </summary>
        public AbstractDeploy_L()
        {
            // These assignments match the DefaultValue attributes, so a new instance starts with
            // empty strings and locale 0.
            Name = string.Empty;
            Id = string.Empty;
            PkId = string.Empty;
            LocaleId = 0;
        }
    }
}
