/*
 * Concrete tip type that passes each constructor straight to KDBizTipsInfoBase and overrides Clone
 * so that the copy comes back typed as KDBizTipsInfo.
 */
using Kingdee.BOS.DataEntity;
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.BizTipsInfo
{
    [DataContract]
    [Serializable]
    public class KDBizTipsInfo : KDBizTipsInfoBase
    {
        #region constructors
        public KDBizTipsInfo()
        {
        }
        public KDBizTipsInfo(KDException ex, KDBizTipsMsgArgs arg)
            : base(ex, arg)
        {

        }
        public KDBizTipsInfo(Exception ex, KDBizTipsMsgArgs arg)
            : base(ex, arg)
        {
        }

        public KDBizTipsInfo(LocaleValue message, LocaleValue description)
            : base(message, description)
        {
        }
        #endregion

        /// <summary>
        /// Round-trips this object through serialization as KDBizTipsInfo, then gives the copy a
        /// new Id.
        /// </summary>
        public override IBizTipsInfo Clone()
        {
            KDBizTipsInfo kdbt = Clone<KDBizTipsInfo>();
            kdbt.Id = Guid.NewGuid().ToString();
            return kdbt;
        }
    }
}
