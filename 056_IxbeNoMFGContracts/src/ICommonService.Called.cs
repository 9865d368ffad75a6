// 119 members 080 calls in a form no contract method has, written over the ones
// that stand (ICommonService's two fraction reducers, which 022's CommonService already implements publicly; the
// platform's Load; IBOGaldeRo) or as a parameterised query (permission item names).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PRD;

namespace IxbeNo.MFG.Contracts
{
    public partial interface ICommonService
    {
        /// <summary>Reduces dec1/dec2 to whole numbers (022 CommonService.FlexColumns.cs).</summary>
        /// <summary>Reduces dec1/dec2 (022 CommonService.FlexColumns.cs).</summary>
        void GetPureDecimalGcb(decimal dec1, decimal dec2, out decimal num1, out decimal num2);
    }
}

