using System;

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// 额外的源单信息
    /// </summary>
    public class ExtendInfo
    {
        /// <summary>
        /// Plain property bag; nothing here checks that the ID, form and currency fields agree.
        /// </summary>
        public string fbillno { get; set; } //源单编号
        public long entryId { get; set; }   //源单内码
        public string formId { get; set; }  //源单单据标识

        public int currencyId { get; set; }//币别
        public int contactunitId { get; set; }//往来单位

        public string sTableName { get; set; }//单据表名
    }
}
