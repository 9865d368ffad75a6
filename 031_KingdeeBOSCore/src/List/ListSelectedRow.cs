/*
 * Holds one selected row of a list: its bill, entry and sub-entry key values, row position, form
 * and layout IDs, display data and a free-form FieldValues map. The constructors that take
 * arguments mark the row selected, set an empty DisplayMessage and create an empty FieldValues.
 * The five-argument one chains to the four-argument one and then adds the sub-entry key. The
 * attached data row is kept out of both binary and JSON serialization, so a copied or deserialized
 * row carries only the key and text values.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表选中行
    /// </summary>
    [Serializable]
    public class ListSelectedRow
    {
        /// <summary>
        /// [NonSerialized] keeps this field out of binary serialization, and DataRow carries
        /// [JsonIgnore], so a deserialized row has DataRow null until something attaches a row
        /// again.
        /// </summary>
        [NonSerialized] private IDataRow _dataRow;

        /// <summary>
        /// Leaves Selected false and DisplayMessage and FieldValues null, unlike the other
        /// constructors; callers using it must create FieldValues before adding entries to it.
        /// </summary>
        public ListSelectedRow()
        {

        }

        public ListSelectedRow(string primaryKeyValue, string entryPrimaryKeyValue, int rowKey, string formID)
        {
            this.PrimaryKeyValue = primaryKeyValue;
            this.EntryPrimaryKeyValue = entryPrimaryKeyValue;
            this.RowKey = rowKey;
            this.Selected = true;
            //默认给用户提示信息
            this.DisplayMessage = "";
            this.FormID = formID;
            this.FieldValues = new Dictionary<string, string>();
        }


        /// <summary>
        /// Runs the four-argument constructor first, so Selected, DisplayMessage and FieldValues
        /// are set the same way before the sub-entry key is stored.
        /// </summary>
        public ListSelectedRow(string primaryKeyValue, string entryPrimaryKeyValue, string subEntryPrimaryKeyValue, int rowKey, string formID)
            : this(primaryKeyValue, entryPrimaryKeyValue, rowKey, formID)
        {
            this.SubEntryPrimaryKeyValue = subEntryPrimaryKeyValue;
        }
        /// <summary>
        /// 主键值
        /// </summary>
        public string PrimaryKeyValue { get; set; }
        /// <summary>
        /// 分录主键值
        /// </summary>
        public string EntryPrimaryKeyValue { get; protected set; }
        /// <summary>
        /// 二级分录主键值
        /// </summary>
        public string SubEntryPrimaryKeyValue { get; protected set; }
        /// <summary>
        /// 多级实体的标识
        /// </summary>
        public string EntryEntityKey { get; set; }
        /// <summary>
        /// 事务类型编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 上级树的组合名称
        /// </summary>
        public string FullParentNamePath { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 行位置
        /// </summary>
        public int RowKey { get; protected set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>
        /// 操作描述
        /// </summary>
        public string DisplayMessage { get; set; }
        /// <summary>
        /// FormID
        /// </summary>
        public string FormID { get; set; }
        /// <summary>
        /// 布局ID
        /// </summary>
        public string LayoutID { get; set; }
        /// <summary>
        /// 单据类型ID
        /// </summary>
        public string BillTypeID { get; set; }
        /// <summary>
        /// 财务组织ID
        /// </summary>
        public long MainOrgId { get; set; }

        /// <summary>
        /// 可以是二级实体中使用的单据体标识 eg:user1_F7673D7C ,使用的时候需要注意
        /// </summary>

        public Dictionary<string, string> FieldValues { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        [JsonIgnore]
        public IDataRow DataRow
        {
            get
            {
                return this._dataRow;
            }
            set
            {
                this._dataRow = value;
            }
        }
    }
}
