using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ProductModel.RegUser
{
    /// <summary>
    /// 许可中的业务用户组，以加密单元键（EncryptionUnit）对应产品的加密单元。The tree gives no key of these two
    /// groups: their names are used as keys (chosen without evidence); with the refusing licence stand-in no unit is found.
    /// </summary>
    public class AppGroup
    {
        public string EncryptionUnit { get; set; }

        /// <summary>网店门户用户组</summary>
        public static AppGroup GetQQDMHAppGroup()
        {
            return new AppGroup { EncryptionUnit = "QQDMH" };
        }

        /// <summary>网店业务中心用户组</summary>
        public static AppGroup GetQQDZXAppGroup()
        {
            return new AppGroup { EncryptionUnit = "QQDZX" };
        }
    }

    /// <summary>产品的一个加密单元（键与许可数量等值）</summary>
    [Serializable]
    public class ProductModelMapEncryptionUnit
    {
        public string EncryptionUnitKey { get; set; }

        public object EncryptionUnitValue { get; set; }
    }
}

namespace Kingdee.BOS.ProductModel
{
    using Kingdee.BOS.ProductModel.RegUser;

    /// <summary>各产品（键如 "AlleTra_ERP"）的加密单元</summary>
    [Serializable]
    public class ProductEncryptionUnits
    {
        private readonly Dictionary<string, List<ProductModelMapEncryptionUnit>> _units = new Dictionary<string, List<ProductModelMapEncryptionUnit>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The units of the product; null when the licence has none for it.</summary>
        public IEnumerable<ProductModelMapEncryptionUnit> this[string productKey]
        {
            get
            {
                List<ProductModelMapEncryptionUnit> units;
                return productKey != null && this._units.TryGetValue(productKey, out units) ? units : null;
            }
        }

        public void Add(string productKey, ProductModelMapEncryptionUnit unit)
        {
            List<ProductModelMapEncryptionUnit> units;
            if (!this._units.TryGetValue(productKey, out units))
            {
                this._units[productKey] = units = new List<ProductModelMapEncryptionUnit>();
            }
            units.Add(unit);
        }
    }

    /// <summary>应用的许可规则</summary>
    [Serializable]
    public class RulesContainer
    {
        private readonly List<KeyValuePair<string, object>> _rules = new List<KeyValuePair<string, object>>();

        public void Add(string key, object rule)
        {
            this._rules.Add(new KeyValuePair<string, object>(key ?? string.Empty, rule));
        }

        /// <summary>The rules of kind T under the key ("": of every key).</summary>
        public IEnumerable<T> FindRulesBy<T>(string key)
        {
            return this._rules.Where(r => string.IsNullOrEmpty(key) || string.Equals(r.Key, key, StringComparison.OrdinalIgnoreCase)).Select(r => r.Value).OfType<T>().ToList();
        }
    }

    /// <summary>使用期限规则</summary>
    [Serializable]
    public class UsageTermRule
    {
        public UsageTermSpan UsageTermSpan { get; set; }
    }

    [Serializable]
    public class UsageTermSpan
    {
        public DateTime SysDateFrom { get; set; }

        public DateTime SysDateTo { get; set; }
    }
}
