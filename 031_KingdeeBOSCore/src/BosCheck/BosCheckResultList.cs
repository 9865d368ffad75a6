/*
 * Serializable BosCheckResult list; each AbstractBosCheck creates one as its CheckResults.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BosCheck
{
    [Serializable]
    public class BosCheckResultList : List<BosCheckResult>
    {
    }
}
