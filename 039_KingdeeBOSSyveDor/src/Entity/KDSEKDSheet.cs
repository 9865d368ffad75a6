using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Runtime.Serialization;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// Sheet entity mapped to T_GARTEDOR_SHEET. It adds nothing to EKDSheet and only passes
    /// serialization through to it.
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_GARTEDOR_SHEET")]
    public class KDSEKDSheet : EKDSheet
    {
        #region 构造
        public KDSEKDSheet()
            : base()
        {
        }

        /// <summary>
        /// Needed so that deserialization can build this subclass. ISerializable looks for this
        /// exact constructor signature.
        /// </summary>
        public KDSEKDSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion 构造

        #region 保留的服务器端代码

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion 保留的服务器端代码

    }
}
