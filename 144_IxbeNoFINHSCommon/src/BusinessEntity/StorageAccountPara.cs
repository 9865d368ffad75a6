// IxbeNo.FIN.HS.Common: the stock-accounting request of one accounting dimension (StorageAccountWizard), over 077's
// StorageAccountParaBase (org, system, policy, in-stock calc types...) with the wizard's own members.
using System;
using IxbeNo.FIN.Core.Object.Acctg;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class StorageAccountPara : StorageAccountParaBase
    {
    }
}
