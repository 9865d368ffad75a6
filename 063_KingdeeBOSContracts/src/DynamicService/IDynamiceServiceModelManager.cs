/*
 * Declares lookup, list, create, update and delete operations for ForgaldeRoModel records, each
 * scoped by a Context, with svcId keying single records.
 */
using Kingdee.BOS.Core.DynamicService;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.DynamicService
{
    public interface IDynamiceServiceModelManager
    {
        IEnumerable<ForgaldeRoModel> GetByFormId(Context ctx, string formid);
        IEnumerable<ForgaldeRoModel> GetAll(Context ctx);
        void Delete(Context ctx, string svcId);
        ForgaldeRoModel Get(Context ctx, string svcId);
        void New(Context ctx, ForgaldeRoModel model);
        void Update(Context ctx, ForgaldeRoModel model);
    }
}
