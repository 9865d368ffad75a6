// Assembly IxbeNo.FIN.CB.Common.BusinessEntity: small types 051's cost reports use, placed in namespaces their users import
// (the CB common core assembly, where the constants may rather belong, is in no part either).
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.CB.Common.BusinessEntity
{
    /// <summary>A report work-table column: the source key, its alias in the work table and its column definition.</summary>
    public class KeyAlais
    {
        public KeyAlais(string key, string alais, string create)
        {
            this.Key = key;
            this.Alais = alais;
            this.Create = create;
        }

        public string Key { get; set; }
        public string Alais { get; set; }
        /// <summary>The column's definition in CREATE TABLE (" FNAME nvarchar(255) null default ''").</summary>
        public string Create { get; set; }
    }

    /// <summary>The columns one source contributes to a report work table.</summary>
    public class KeyAlaises : List<KeyAlais>
    {
    }

    /// <summary>The texts the cost reports write into their rows (production kinds, product kinds), in the user's language.</summary>
    public class CBInternationalConst
    {
        public string Producted_Comm { get { return ResManager.LoadKDString("普通生产", "CBInternationalConst.Producted_Comm", SubSystemType.FIN); } }
        public string Producted_WW { get { return ResManager.LoadKDString("委外生产", "CBInternationalConst.Producted_WW", SubSystemType.FIN); } }
        public string Producted_Sim { get { return ResManager.LoadKDString("简单生产", "CBInternationalConst.Producted_Sim", SubSystemType.FIN); } }
        public string Producted_Rem { get { return ResManager.LoadKDString("重复生产", "CBInternationalConst.Producted_Rem", SubSystemType.FIN); } }
        public string MainProduct { get { return ResManager.LoadKDString("主产品", "CBInternationalConst.MainProduct", SubSystemType.FIN); } }
        public string JoinProduct { get { return ResManager.LoadKDString("联产品", "CBInternationalConst.JoinProduct", SubSystemType.FIN); } }
        public string SecondaryProduct { get { return ResManager.LoadKDString("副产品", "CBInternationalConst.SecondaryProduct", SubSystemType.FIN); } }
    }
}

namespace IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition
{
    /// <summary>A two-valued flag written as its number (FISCURPERIOD: 1 current period, 0 the compared one).</summary>
    public enum CB_TrueFalse
    {
        False_False = 0,
        True_True = 1
    }
}
