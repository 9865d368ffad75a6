using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Cloud
{
    /// <summary>
    /// Plain data with public fields; with Newtonsoft.Json the field names become the JSON property
    /// names.
    /// </summary>
    public class NewFunItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title;
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description;
        /// <summary>
        /// 功能编号
        /// </summary>
        public string FuntionId;
        /// <summary>
        /// 功能小类(比如基础资料是一个小类，特殊功能是一个小类)
        /// </summary>
        public string FuntionType;
    }
}
