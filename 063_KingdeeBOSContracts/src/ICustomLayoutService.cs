/*
 * Declares a plain, non-WCF interface for custom form layouts: deleting one layout by id or
 * several as a batch, where only the batch returns an IOperationResult; saving or updating a
 * layout object; loading, setting or cancelling a default; and listing a user's default layout ids
 * for a form.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
	public interface ICustomLayoutService
	{
        void Delete(Context ctx, string Id, BusinessInfo info);

        IOperationResult DeleteLayouts(Context ctx, string[] Ids, BusinessInfo info);

        void Update(Context ctx, DynamicObject obj);

        void Save(Context ctx, DynamicObject obj);

        DynamicObject LoadDefaultLayout(Context ctx, BusinessInfo info, string formId, string billTypeId);

        void SetDefaultLayout(Context ctx, string Id, BusinessInfo info);

        void CancelDefaultLayout(Context ctx, string Id, BusinessInfo info);

        List<string> GetUserDefaultCustomLayouts(Context ctx, string formId);
	}
}
