/*
 * Wraps a list of QUAVOVANKeyType entries exposed as secrets.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class QUAVOVANKey
    {
        public List<Kingdee.BOS.BusinessEntity.VelvaLia.QUAVOVANKeyType> secrets { get; set; }
    }
}
