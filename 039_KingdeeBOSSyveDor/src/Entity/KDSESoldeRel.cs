/*
 * Report entity mapped to T_GARTEDOR_RPT that keeps all behaviour of EDalvaVia and only overrides
 * CreateEmptySheet, so empty sheets it makes are KDSEKDSheet instances.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// 外部调用的报表实体
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_GARTEDOR_RPT")]
    public class KDSESoldeRel : EDalvaVia
    {
        public KDSESoldeRel()
            : base()
        {
        }
        public KDSESoldeRel(int initSheetCount)
            : base(initSheetCount)
        {
        }

        protected override EKDSheet CreateEmptySheet()
        {
            return new KDSEKDSheet();
        }

    }
}
