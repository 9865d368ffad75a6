using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 核算项目对象
    /// </summary>
    public class FlexBaseObject
    {
        /// <summary>
        /// 核算项目名称
        /// </summary>
        public string FlexBaseName { get; set; }
        /// <summary>
        /// 核算项目值列名
        /// </summary>
        public string FMasterFieldName { get; set; }

        /// <summary>
        /// 核算项目值
        /// </summary>
        public string FMasterValue { get; set; }

        /// <summary>
        /// 核算项目类型
        /// </summary>
        public string FValueType { get; set; }
    }
}
