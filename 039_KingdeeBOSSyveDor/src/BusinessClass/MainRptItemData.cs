/*
 * Models one uploaded report record for an organization and period. It has header values such as
 * the record id, accounting system, organization, currency, currency unit, year, period, report
 * name and report type. It also holds a list of ItemData rows, each pairing a report item and an
 * item data type with a decimal amount, and rows are added one at a time through AddItemData.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class MainRptItemData
    {
        /// <summary>
        /// This list is readonly and created in the constructor, so it is never null; ItemDataList
        /// returns this same instance, so any change made through it changes the record.
        /// </summary>
        private readonly List<ItemData> _itemDataList;

        public MainRptItemData()
        {
            _itemDataList = new List<ItemData>();
        }

        public string RecordId { get; set; }

        public string AcctSysNumber { get; set; }

        public string AcctSysName { get; set; }

        public long OrgId { get; set; }

        public string OrgNumber { get; set; }

        public string OrgName { get; set; }

        public string CurrencyNumber { get; set; }

        /// <summary>
        /// 货币代码
        /// </summary>
        public string CurrencyCode { get; set; }

        public string CurrencyName { get; set; }

        public string CurrUnitNumber { get; set; }
        public string CurrUnitName { get; set; }

        public int Year { get; set; }

        public int Period { get; set; }

        public string RptName { get; set; }

        /// <summary>
        /// 上传的是合并报表 CR=合并报表  GARTEDOR  
        /// </summary>
        public string RptType { get; set; }

        public string ModifyDate { get; set; }

        public List<ItemData> ItemDataList => _itemDataList;

        /// <summary>
        /// Appends without checking for duplicates, so two rows with the same item number and data
        /// type number can both be present.
        /// </summary>
        public void AddItemData(ItemData itemData)
        {
            _itemDataList.Add(itemData);
        }
    }

    [Serializable]
    public class ItemData
    {
        public ItemData(string rptItemNumber, string rptItemName,
                        string itemDataTypeNumber, string itemDataType, decimal amount)
        {
            RptItemNumber = rptItemNumber;
            RptItemName = rptItemName;
            ItemDataTypeNumber = itemDataTypeNumber;
            ItemDataType = itemDataType;
            Amount = amount;
        }

        public string RptItemNumber { get; set; }

        public string RptItemName { get; set; }

        public string ItemDataTypeNumber { get; set; }

        public string ItemDataType { get; set; }

        public decimal Amount { get; set; }
    }
}
