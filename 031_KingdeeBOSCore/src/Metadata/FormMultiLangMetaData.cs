/*
 * Serializable container pairing a FormMetadata with its LocaleValueItem list, so form metadata
 * and its multilingual strings travel together.
 */
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Validation;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 动态表单及其相关的多语言信息
    /// </summary>
    [Serializable]
    public class FormMultiLangMetaData
    {
        public FormMetadata MetaData { get; set; } //动态表单元数据信息

        public List<LocaleValueItem> LocaleValueList { get; set; }  //动态对象类型的多语言信息- 按locale id对多语言字符串进行分组
    }
}
