/*
 * Holds, as a data entity, the table and field names for one selected control used by the SQL
 * builder, with an Id created on demand.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 按钮select出的控件的在SQLBuilder中的信息
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseTableInfo1
    {
        /// <summary>
        /// Backing value for Id; it stays empty until it is assigned or Id is first read.
        /// </summary>
        private string _id;

        public BaseTableInfo1() { }

        /// <summary>
        /// Assigns every property; a null or empty id still leads to a generated Id on first read.
        /// </summary>
        public BaseTableInfo1(string id, int lookUpId, string formId, string fieldKey
            , string tableName, string fieldName, string srcTableName, string srcFieldName
            , string dspTableName, string dspFieldName)
        {
            this.DspFieldName = dspFieldName;
            this.DspTableName = dspTableName;
            this.FieldName = fieldName;
            this.FormId = formId;
            this.Id = id;
            this.LookUpId = lookUpId;
            this.SrcFieldName = srcFieldName;
            this.SrcTableName = srcTableName;
            this.TableName = tableName;
            this.FieldKey = fieldKey;
        }

        [SimpleProperty]
        public string DspFieldName { get; set; }

        [SimpleProperty]
        public string DspTableName { get; set; }

        [SimpleProperty]
        public string FieldName { get; set; }

        [SimpleProperty]
        public string FormId { get; set; }

        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // An empty or null Id is replaced with a new GUID on read. An entity built with
                // the parameterless constructor therefore gets its Id on first read, and that Id
                // stays the same until it is assigned again. Assigning null or empty makes the
                // next read generate another one.
                if (string.IsNullOrEmpty(this._id))
                {
                     this._id = Guid.NewGuid().ToString();
                }
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [SimpleProperty]
        public int LookUpId { get; set; }

        [SimpleProperty]
        public string SrcFieldName { get; set; }

        [SimpleProperty]
        public string SrcTableName { get; set; }

        [SimpleProperty]
        public string TableName { get; set; }

        [SimpleProperty]
        public string FieldKey { get; set; }

    }
}
