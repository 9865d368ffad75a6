/*
 * Serializable description of a report keyword parameter: its key, localized name, bound field
 * name, value type, data source, whether input is allowed, a sequence number and an optional Field
 * definition. It can be built empty or copied from an RptKeyWord. Its Id is created on first read
 * like the other report field classes.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Mobile.Report
{
    [Serializable]
    public class KeyWordField
    {
        public KeyWordField()
        {
        }

        /// <summary>
        /// Copies six values from the keyword record. DSeq and Field are left at their defaults,
        /// and Id is not copied, so the first read of Id creates a new GUID instead of reusing any
        /// identity from the record.
        /// </summary>
        public KeyWordField(RptKeyWord keyWord)
        {
            this.Key = keyWord.FKEYWORD;
            this.Name = keyWord.FName;
            this.FieldName = keyWord.FFILTERBDFIELDNAME;
            this.ValueType = keyWord.FValueType;
            this.DataSource = keyWord.FDataSource;
            this.IsAllowInput = keyWord.FISALLOWINPUT;
        }

        /// <summary>
        /// Id
        /// </summary>
        protected string id;
        /// <summary>
        /// Id
        /// </summary>
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // The GUID is created once and stored, so repeated reads of Id return the same
                // value until it is set again.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// key
        /// </summary>
        [SimpleProperty]
        public string Key { get; set; }

        /// <summary>
        /// name
        /// </summary>
        [SimpleProperty]
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        [SimpleProperty]
        public string FieldName { get; set; }

        /// <summary>
        /// 值类型
        /// </summary>
        [SimpleProperty]
        public long ValueType { get; set; }

        /// <summary>
        /// 数据源
        /// </summary>
        [SimpleProperty]
        public string DataSource { get; set; }

        /// <summary>
        /// 是否允许输入
        /// </summary>
        [SimpleProperty]
        public bool IsAllowInput { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        public long DSeq { get; set; }

        /// <summary>
        /// 字段对象定义
        /// </summary>
        [ComplexProperty]
        public Field Field { get; set; }
    }
}
