using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    public class Config
    {
        public void TryFlush(Dictionary<string, string> cfgs, string key)
        {
            if (cfgs.Keys.Contains(key))
            {
                // The key must match a public property name exactly, and only string-typed
                // properties accept the value, so numeric or enum settings such as BlockLength or
                // OSType fail here.
                this.GetType().GetProperty(key).SetValue(this, cfgs[key], null);
            }
        }
    }
}
