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
                // The key must match a public property name exactly, and the value is converted
                // to the property's type, so numeric or enum settings such as BlockLength or
                // OSType are applied as well.
                var prop = this.GetType().GetProperty(key);
                var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                object value = type.IsEnum ? Enum.Parse(type, cfgs[key]) : Convert.ChangeType(cfgs[key], type);
                prop.SetValue(this, value, null);
            }
        }
    }
}
