/*
 * Describes one parameter field: its key, display name, the bill field key it maps to, and flags
 * for filtering and for writing back to the caller. Instances are gathered in an operation
 * parameter's InParamFieldList.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    [Serializable]
    public class ParmValue
    {
        public ParmValue()
        { }
        /// <summary>
        /// Sets only the two keys; FieldName stays null and both flags stay false.
        /// </summary>
        public ParmValue(string key, string billkey)
        {
            this.FieldKey = key;
            this.BillFieldKey = billkey;
        }

        /// <summary>
        /// 参数字段Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }
        /// <summary>
        /// 参数字段名称
        /// </summary>
        [SimpleProperty]
        public string FieldName { get; set; }
        /// <summary>
        /// 单据的字段Key
        /// </summary>
        [SimpleProperty]
        public string BillFieldKey { get; set; }
        /// <summary>
        /// 是否需要过滤
        /// </summary>
        [SimpleProperty]
        public bool NeedFilter { get; set; }
        /// <summary>
        /// 是否需要回写调用者
        /// </summary>
        [SimpleProperty]
        public bool NeedWriteBack { get; set; }
    }
}
