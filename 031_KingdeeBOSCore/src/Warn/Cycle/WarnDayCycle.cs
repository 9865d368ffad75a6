/*
 * Day-interval warning cycle that adds nothing to AbstractWarnCycle.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Warn.Cycle
{
    [Serializable]
    public class WarnDayCycle:AbstractWarnCycle
    { 
    }
}
