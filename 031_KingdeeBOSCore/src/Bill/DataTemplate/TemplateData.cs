/*
 * One node of a template tree, holding the entry key it was filled from and its field values;
 * FieldValues starts empty, never null, so builders can add at once.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
    [Serializable]
    public class TemplateData
    {
        /// <summary>
        /// 分录ID
        /// </summary>
        public string EntryKey { get; set; }
        /// <summary>
        /// 数据集对象 [Key：分录字段Key；Value：Object或TemplateDataCollection（子分录集合）]
        /// </summary>
        public Dictionary<string, Object> FieldValues { get; set; }

        public TemplateData()
        {
            FieldValues = new Dictionary<string, object>();
        }
    }
}
