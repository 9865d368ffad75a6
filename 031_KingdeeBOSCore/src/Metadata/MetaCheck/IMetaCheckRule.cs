/*
 * A metadata check rule exposes a list of domain-model ids and checks one metadata object,
 * returning a PropertyCheckResult.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 元数据检查规则接口
    /// </summary>
    public interface IMetaCheckRule
    {
        List<int> FitDomainModelIds { get; }

        PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv);
    }
}
