/*
 * Holds the Id, Number and Name of a basic-data record. It is either left blank or read from a
 * DynamicObject, where a missing Id becomes 0 and a missing Number becomes an empty string.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 基础资料信息（编码-ID-名称）
    /// </summary>
    [Serializable]
    public class NumberNameId
    {
        /// <summary>
        /// 基础资料Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 基础资料名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 基础资料编码
        /// </summary>
        public string Number { get; set; }

        public NumberNameId()
        {
            this.Id = 0;
            this.Name = string.Empty;
            this.Number = string.Empty;
        }

        public NumberNameId(DynamicObject dy)
        {
            Id = (long)dy.GetValue<long>("Id", 0);
            Number = (string)dy.GetValue<string>("Number", string.Empty);
            // Name is read as a LocaleValue and turned into a string with ToString. An absent Name
            // falls back to the text of a newly constructed LocaleValue.
            Name = dy.GetValue<LocaleValue>("Name", new LocaleValue()).ToString();
        }
    }

}
