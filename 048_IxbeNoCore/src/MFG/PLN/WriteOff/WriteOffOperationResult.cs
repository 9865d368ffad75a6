/*
 * Operation result that adds a WriteOffDataEntities sequence to the base OperationResult; the
 * sequence is null until set.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    /// <summary>
    /// 操作结果集
    /// </summary>
    [Serializable]
    public class WriteOffOperationResult : OperationResult
    {
        #region 构造方法

        public WriteOffOperationResult()
            : base()
        {
            
        }


        #endregion

        public IEnumerable<ExtendedDataEntity> WriteOffDataEntities { get; set; }

    }
}
