using System;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 序列号子单据体：单据体行下的序列号明细
    /// </summary>
    [Serializable]
    public class SNSubEntryEntity : SubEntryEntity
    {
    }
}
