/*
 * Serializable list of TemplateData nodes, one per entry row, stored as a child value in a
 * parent's FieldValues. The list given to the list constructor is kept in TemplateDataList and is
 * not added to the collection's own items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
    [Serializable]
    public class TemplateDataCollection : Collection<TemplateData>
    {
        /// <summary>
        /// 分录ID
        /// </summary>
        public string EntityKey { get; set; }

        public TemplateDataCollection(List<TemplateData> templateDataList)
        {
            this.TemplateDataList = templateDataList;
        }

        public TemplateDataCollection()
        {
        }

        public List<TemplateData> TemplateDataList { get;  set; }
    }
}
