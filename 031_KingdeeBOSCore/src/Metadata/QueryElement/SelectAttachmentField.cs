using System;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 查询附件字段（列表取数时另行登记附件引用属性）
    /// </summary>
    [Serializable]
    public class SelectAttachmentField : SelectField
    {
    }
}
