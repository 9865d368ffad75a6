/*
 * Declares the write-off operations of INewWriteOffService: automatic write-off of a scheme over a
 * date range, write-off of given rows, bill-scope lookup, and result-table names. The scheme is
 * passed as a DynamicObject, or in one overload as a long id. Results come back as
 * IOperationResult, except from the two void AutoWriteOff overloads. The table-name getters return
 * strings of the kind GetWriteOffPersonAndDate takes as its tableName argument.
 */
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
namespace IxbeNo.MFG.Contracts.PLN.WriteOff
{
    public partial interface INewWriteOffService
    {

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay);
        /// <summary>
        /// The AutoWriteOff overloads drop trailing arguments in turn: writeOffFilterOption, then
        /// dateDay or autoSplit. A call with only the schema and the two dates binds to a void
        /// overload, so it gets no IOperationResult.
        /// </summary>
        IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption);
        IOperationResult AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit);
        void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, DateTime dateDay);
        void AutoWriteOff(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate);
        IOperationResult AutoWriteOff(Context ctx, long schemaId);
        IOperationResult DoWriteOff(Context ctx, DynamicObject schema, DynamicObjectCollection writeOffDatas);
        IOperationResult GetAtoWriteOffResutl(Context ctx, string computeId, List<long> lstMaterialMasterId, OperateOption option);
        /// <summary>
        /// The GetBillScope overloads match the three IOperationResult AutoWriteOff overloads that
        /// take a schema object, argument for argument.
        /// </summary>
        IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay);
        IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit, DateTime dateDay, WriteOffFilterOption writeOffFilterOption);
        IOperationResult GetBillScope(Context ctx, DynamicObject schema, DateTime startDate, DateTime endDate, bool autoSplit);
        /// <summary>
        /// Both name getters take the same long scheme id and differ only in which table name they
        /// return.
        /// </summary>
        string GetRelationResultTableName(Context ctx, long schemeId);
        string GetResultTableName(Context ctx, long schemeId);
        DynamicObjectCollection GetWriteOffPersonAndDate(Context ctx, string tableName);
    }
}
