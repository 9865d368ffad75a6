/*
 * Holds one label/value pair of a list report title, serialized under the names 'label' and
 * 'value'; TabIndex carries no DataMember attribute.
 */
using Kingdee.BOS.JSON;
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    [DataContract]
    public class KDListRptTitleField
    {
        [DataMember(Name = "label")]
        public string Label { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }

        /// <summary>
        /// 显示时的布局下标
        /// </summary>
        public int TabIndex { get; set; }
        /// <summary>
        /// 解析form变化的值
        /// </summary>
        /// <param name="data"></param>
        public void Load(string[] data)
        {
            // Takes the label from element 0 and the value from element 1; a missing element
            // leaves its property unchanged and extra elements are ignored.
            if (data.Length > 0)
            {
                Label = data[0];
            }
            if (data.Length > 1)
            { 
                Value = data[1];
            }
        }

    }
}
