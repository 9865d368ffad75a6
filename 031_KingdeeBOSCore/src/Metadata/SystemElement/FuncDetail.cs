using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// 功能明细类，显示在报表中心或分析中心
    /// </summary>
    [Serializable]
    public class FuncDetail
    {
        /// <summary>
        /// 结果属性-功能明细
        /// </summary>        
        public string ID { get; set; }


        /// <summary>
        /// 结果属性-功能明细
        /// </summary>        
        public string Name { get; set; }


        /// <summary>
        /// 结果属性-功能分类
        /// </summary>      
        public string ObjectID { get; set; }


        /// <summary>
        /// 非结果属性,用于传递参数
        /// </summary>      
        public string Param { get; set; }

        /// <summary>
        /// 结果属性-为了区分中心类型，如"报表中心"、"分析中心
        /// </summary>     
        public int Type { get; set; }
    }
}
