using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// Persisted under the T_BM_REPORT alias and extends EDalvaVia with budget settings: scheme,
    /// rate type, cycle, organisation type, budget organisations and fetch precision.
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_BM_REPORT")]
    public class BMEDalvaVia : EDalvaVia
    {
        /// <summary>
        /// Backing field for FSchemeId, which reads and writes it directly with no checks.
        /// </summary>
        private int _mFSchemeId;
        /// <summary>
        /// Not read or written by any member shown here; RateTypeId is an auto-property with its
        /// own storage.
        /// </summary>
        private long _rateTypeIdId;

        public BMEDalvaVia() { }

        /// <summary>
        /// 方案ID
        /// </summary>
        [SimpleProperty]
        public int FSchemeId
        {
            get
            {
                return _mFSchemeId;
            }
            set
            {
                _mFSchemeId = value;
            }
        }

        /// <summary>
        /// 汇率类型ID
        /// </summary>
        [SimpleProperty]
        public int RateTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 周期类型
        /// </summary>
        [SimpleProperty]
        public string CycleType
        {
            get;
            set;
        }

        /// <summary>
        /// 组织类型
        /// </summary>
        [SimpleProperty]
        public string OrgType
        {
            get;
            set;
        }

        /// <summary>
        /// 预算组织
        /// </summary>
        [SimpleProperty]
        public List<long> LstBudgetOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 取数精度（金额）
        /// </summary>
        [SimpleProperty]
        public int AmountDigits
        {
            get;
            set;
        }

        /// <summary>
        /// 取数精度（单价）
        /// </summary>
        [SimpleProperty]
        public int PriceDigits
        {
            get;
            set;
        }
    }
}
