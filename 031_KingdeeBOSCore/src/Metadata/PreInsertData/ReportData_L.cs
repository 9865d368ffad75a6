/*
 * Base for multi-language preset data, which adds a Name that starts as an empty string. The
 * report's language row extends it with its own key and the owning report Id.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 报表多语言数据包
    /// </summary>
    [Serializable]
    public abstract class AbstractPreInsertData_L : AbstractPreInsertData
    {
        private  string _strName;
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractPreInsertData_L()
        {
            // Starting from "" means an instance whose Name is never set still returns an empty
            // string instead of null.
            _strName = "";
        }
        /// <summary>
        /// 名称
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string Name
        {
            get
            {
                // Any value StringUtils.IsEmpty treats as empty is replaced in the field by ""
                // before it is returned, so the getter normalizes the stored value as well as
                // reporting it.
                if (StringUtils.IsEmpty(_strName))
                {
                    _strName = "";
                }
                return _strName;
            }
            set
            {
                _strName = value;
            }
        }
    }

    /// <summary>
    /// 报表多语言数据包
    /// </summary>
    [Serializable]
    public class ReportData_L : AbstractPreInsertData_L
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        [SimpleProperty]
        public String PKID { get; set; }

        /// <summary>
        /// 报表Id
        /// </summary>
        [SimpleProperty]
        public String ReportId { get; set; }
    }
}
