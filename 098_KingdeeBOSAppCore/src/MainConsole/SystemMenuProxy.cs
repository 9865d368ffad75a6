// Kingdee.BOS.App.Core (part 098): the main console's menu permission helper for the current user, as 058
// SCMConsoleService builds its searchable menu with it: the user's type (T_SEC_USER.FUSERTYPE of Context.UserId),
// the permission object types of a console detail row (FAuthPMObjectTypeid, else its FObjectId), the per-user-type
// action filter and the function-permission check — both through the platform's permission service.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;

namespace Kingdee.BOS.App.Core.MainConsole
{
    public class SystemMenuProxy
    {
        private readonly Context _ctx;

        /// <summary>The user's FUSERTYPE (0 when the user has none).</summary>
        public int userType;

        /// <summary>The filter of candidate permission actions for each user type that has one (1 and 2).</summary>
        public Dictionary<int, Func<List<ObjectPermissionAction>, List<ObjectPermissionAction>>> DictFuncListActions;

        public SystemMenuProxy(Context ctx)
        {
            this._ctx = ctx;
            string type = DBUtils.ExecuteScalar<string>(ctx, "SELECT FUSERTYPE FROM T_SEC_USER WHERE FUSERID = @FUSERID", null,
                new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            int value;
            this.userType = int.TryParse((type ?? "").Trim(), out value) ? value : 0;
            Func<List<ObjectPermissionAction>, List<ObjectPermissionAction>> allowed = this.GetAllowFuncList;
            this.DictFuncListActions = new Dictionary<int, Func<List<ObjectPermissionAction>, List<ObjectPermissionAction>>>
            {
                { 1, allowed },
                { 2, allowed }
            };
        }

        /// <summary>
        /// The permission object types of a console detail row: its FAuthPMObjectTypeid (comma-separated),
        /// or its FObjectId when that is empty.
        /// </summary>
        public List<string> GetAuthPMObjectTypeId(IDataReader reader)
        {
            string authIds = Convert.ToString(reader["FAuthPMObjectTypeid"]);
            if (string.IsNullOrWhiteSpace(authIds))
            {
                authIds = Convert.ToString(reader["FObjectId"]);
            }
            return authIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim()).Where(p => p.Length > 0).Distinct().ToList();
        }

        /// <summary>
        /// True when the user holds the permission item on one of the object types (any organisation when
        /// orgFilter is empty); a row without a permission item is open to everybody.
        /// </summary>
        public bool IsAuthorisedObjectItem(IEnumerable<string> objIds, string permissionItemId, string orgFilter, bool isOrgFilter)
        {
            if (string.IsNullOrWhiteSpace(permissionItemId))
            {
                return true;
            }
            if (objIds == null || !objIds.Any())
            {
                return false;
            }
            IPermissionService service = ServiceHelper.GetService<IPermissionService>();
            List<BusinessObject> bizObjects = objIds.Select(p => new BusinessObject { Id = p }).ToList();
            List<PermissionAuthResult> results = service.FuncPermissionAuth(this._ctx, bizObjects, permissionItemId);
            return results != null && results.Any(p => p.Passed);
        }

        private List<ObjectPermissionAction> GetAllowFuncList(List<ObjectPermissionAction> actions)
        {
            IPermissionService service = ServiceHelper.GetService<IPermissionService>();
            return service.GetAllowFuncList(this._ctx, actions) ?? new List<ObjectPermissionAction>();
        }
    }
}
