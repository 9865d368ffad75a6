// Kingdee.BOS.App.Security — plain stand-in for the application server's permission service (the server is not had
// here; 063's ServiceFactory names "Kingdee.BOS.App.Security.Permission.NewPermissionService, Kingdee.BOS.App.Security"
// for IPermissionService and IPermissionInnerService). Only what a login's path calls is served: the user's type, read
// from T_SEC_USER.FUSERTYPE of the context's user (as 098's SystemMenuProxy reads it); the other members say they are
// not in this build.
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessChart;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SensitiveField;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Security.Permission
{
    /// <summary>
    /// Implements both permission service interfaces but answers only one query, the current user's
    /// type; every other member throws a NotSupportedException whose message names that member.
    /// AbtainUserType runs one parameterised SQL query through DBUtils against the context's
    /// database, parses the text it gets back, and falls back to a normal user when the value is
    /// missing or not a number. One object serves both IPermissionService and
    /// IPermissionInnerService. It keeps no state, so calls share nothing and need no order. Code
    /// that reaches any role, organisation, data-rule or permission-item member fails at that call
    /// rather than receiving an empty result.
    /// </summary>
    public class NewPermissionService : IPermissionService, IPermissionInnerService
    {
        /// <summary>The user's type: T_SEC_USER.FUSERTYPE of the context's user (a normal user when it has none).</summary>
        public List<UserType> AbtainUserType(Context ctx)
        {
            // The user id goes in as an Int64 parameter, not as part of the SQL text. The row read
            // is the one matching ctx.UserId in the database that ctx points to.
            string type = DBUtils.ExecuteScalar<string>(ctx, "SELECT FUSERTYPE FROM T_SEC_USER WHERE FUSERID = @FUSERID", null,
                new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            // Receives the parsed number; when parsing fails it is left unset in meaning and the
            // fallback is used instead.
            int value;
            // Null becomes an empty string and whitespace is trimmed before parsing, so " 2 "
            // gives (UserType)2, while null, an empty value or "abc" give UserType.NormalUser. The
            // cast does not check that the number names a defined UserType member. The list always
            // holds exactly one element.
            return new List<UserType> { int.TryParse((type ?? "").Trim(), out value) ? (UserType)value : UserType.NormalUser };
        }

        // The members below have no caller on the paths that run here; they say so when called.
        public void ClearPermissionCache(Context ctx, IEnumerable<string> roleids) { throw NotInBuild("ClearPermissionCache"); }
        /// <summary>
        /// Clearing the caches of all roles or all permissions throws instead of doing nothing, so
        /// a caller that clears caches after a change stops at this call.
        /// </summary>
        public void ClearAllRolesPermissionCache(Context ctx) { throw NotInBuild("ClearAllRolesPermissionCache"); }
        public void ClearAllPermissionCache(Context ctx) { throw NotInBuild("ClearAllPermissionCache"); }
        /// <summary>
        /// Clearing user, organisation and role caches throws the same way, whatever ids are
        /// passed, an empty set included.
        /// </summary>
        public void ClearUserCache(Context ctx, IEnumerable<string> users) { throw NotInBuild("ClearUserCache"); }
        public void ClearOrganizationCache(Context ctx, IEnumerable<string> orgIds) { throw NotInBuild("ClearOrganizationCache"); }
        public void ClearRoleCache(Context ctx, IEnumerable<string> roleIds) { throw NotInBuild("ClearRoleCache"); }
        /// <summary>
        /// Both GetUserOrg overloads throw with the same member name, so the message does not tell
        /// which overload was called.
        /// </summary>
        public List<Organization> GetUserOrg(Context ctx) { throw NotInBuild("GetUserOrg"); }
        public List<Organization> GetUserOrg(Context ctx, long userId) { throw NotInBuild("GetUserOrg"); }
        /// <summary>
        /// Admin organisations, the user's roles and the users in a role throw.
        /// </summary>
        public List<Organization> GetUserAdminOrg(Context ctx) { throw NotInBuild("GetUserAdminOrg"); }
        public List<Role> GetUserRole(Context ctx, bool bOnlyInCurrOrg = true) { throw NotInBuild("GetUserRole"); }
        public List<User> GetUserInRole(Context ctx, Role role) { throw NotInBuild("GetUserInRole"); }
        /// <summary>
        /// Field permission lookups throw for a single object and for a collection, so no allowed
        /// or forbidden field list comes back.
        /// </summary>
        public List<FieldAuthResult> GetAllowFieldList(Context ctx, BusinessObject bussinessObject, FieldInv fieldInv) { throw NotInBuild("GetAllowFieldList"); }
        public Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv) { throw NotInBuild("GetAllowFieldList"); }
        public Dictionary<string, List<string>> GetNotAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv) { throw NotInBuild("GetNotAllowFieldList"); }
        /// <summary>
        /// Function permission checks throw rather than deny, so a caller never receives a refusal
        /// as the outcome.
        /// </summary>
        public PermissionAuthResult FuncPermissionAuth(Context ctx, BusinessObject bizObject, string strPerItemId) { throw NotInBuild("FuncPermissionAuth"); }
        public List<PermissionAuthResult> FuncPermissionAuth(Context ctx, IEnumerable<BusinessObject> lstBizObjects, string strPerItemId) { throw NotInBuild("FuncPermissionAuth"); }
        /// <summary>
        /// A caller that omits curOrgId gets the default of the type it calls through, because C#
        /// binds optional-parameter defaults at the call site. The value is never read here.
        /// </summary>
        public List<ObjectPermissionAction> GetAllowFuncList(Context ctx, IEnumerable<ObjectPermissionAction> objectActions, long curOrgId = -99L) { throw NotInBuild("GetAllowFuncList"); }
        /// <summary>
        /// Permission organisations for a business object throw.
        /// </summary>
        public List<long> GetPermissionOrg(Context ctx, BusinessObject bizObject, string strPermissionItemId) { throw NotInBuild("GetPermissionOrg"); }
        /// <summary>
        /// GetUserTypes throws even though AbtainUserType above answers the same kind of question,
        /// so the user type is available only through AbtainUserType.
        /// </summary>
        public List<UserType> GetUserTypes(Context ctx, bool isFormCache = true) { throw NotInBuild("GetUserTypes"); }
        /// <summary>
        /// Join checks for function and field permission throw for every overload.
        /// </summary>
        public HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<BusinessObject> lstObjectType) { throw NotInBuild("IsJoinFuncPermission"); }
        public HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<string> objectTypes) { throw NotInBuild("IsJoinFuncPermission"); }
        public bool IsJoinFieldPermission(Context ctx, BusinessObject bussinessObject) { throw NotInBuild("IsJoinFieldPermission"); }
        /// <summary>
        /// Reading data rules, loading data-rule filters and looking up base-data rules all throw,
        /// so this service never adds a filter to a query.
        /// </summary>
        public DataRule GetDataRule(Context ctx, DataRule dataRule) { throw NotInBuild("GetDataRule"); }
        public List<DataRule> GetDataRuleInfo(Context ctx, string strObjectTypeId, IEnumerable<string> rules) { throw NotInBuild("GetDataRuleInfo"); }
        public HashSet<OrgIdDataRule> GetBaseDataDataRuleInfo(Context ctx, string strObjectTypeId, string strBaseDataObjectTypeID, HashSet<long> lngRoles) { throw NotInBuild("GetBaseDataDataRuleInfo"); }
        /// <summary>
        /// Permission items by object id throw.
        /// </summary>
        public List<DynamicObject> GetPremissionItemsByObjectID(Context ctx, IEnumerable<string> objectsIds) { throw NotInBuild("GetPremissionItemsByObjectID"); }
        public DataRuleFilterObject LoadDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter) { throw NotInBuild("LoadDataRuleFilter"); }
        /// <summary>
        /// Base-data temporary tables throw for both overloads.
        /// </summary>
        public List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId) { throw NotInBuild("GetBaseDataTempTable"); }
        public List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId, List<long> orgIds) { throw NotInBuild("GetBaseDataTempTable"); }
        /// <summary>
        /// Role information, object filtering by data rule and role data rules throw.
        /// </summary>
        public List<Role> GetRoleInfo(Context ctx, IEnumerable<Role> roles) { throw NotInBuild("GetRoleInfo"); }
        public List<string> FilterObjectByDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjectByDataRuleParamenter) { throw NotInBuild("FilterObjectByDataRule"); }
        public List<RoleDataRule> GetRoleDataRules(Context ctx, RoleDataRuleRequest request) { throw NotInBuild("GetRoleDataRules"); }
        public BaseDataRuleSourceConfig GetBaseDataRuleSourceConfig(Context ctx) { throw NotInBuild("GetBaseDataRuleSourceConfig"); }
        /// <summary>
        /// Throws rather than returning a tuple, so a caller cannot learn whether a form supports
        /// permission control.
        /// </summary>
        public Tuple<bool, string> BizObjectSupportPermissionControl(Context ctx, string formId) { throw NotInBuild("BizObjectSupportPermissionControl"); }
        /// <summary>
        /// Inserting and updating the permission scope throw, writing nothing.
        /// </summary>
        public bool InsertPermissionScope(Context ctx, long ParRoleId, long RoleId) { throw NotInBuild("InsertPermissionScope"); }
        public bool UpdatePermissionScope(Context ctx) { throw NotInBuild("UpdatePermissionScope"); }
        /// <summary>
        /// The subsystem name lookup throws.
        /// </summary>
        public LocaleValue GetSubSystemNameById(Context ctx, string subSystemId) { throw NotInBuild("GetSubSystemNameById"); }
        /// <summary>
        /// Group data-rule filters and group tree queries throw for every parameter kind.
        /// </summary>
        public DataRuleFilterObject LoadGroupDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter) { throw NotInBuild("LoadGroupDataRuleFilter"); }
        public List<GroupTreeNodeInfo> GetGroupTreeChildNodes(Context ctx, GroupTreeParameter gTreeParameter) { throw NotInBuild("GetGroupTreeChildNodes"); }
        public List<GroupTreeNodeInfo> GetGroupTreeNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter) { throw NotInBuild("GetGroupTreeNodes"); }
        public List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter) { throw NotInBuild("GetGroupTreeFullPathNodes"); }
        public List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupFullPathQueryParameter gTreeQueryParameter) { throw NotInBuild("GetGroupTreeFullPathNodes"); }
        /// <summary>
        /// User roles by id, detail data-rule checks and function action status throw.
        /// </summary>
        public List<Role> GetUserRoles(Context ctx, long userId) { throw NotInBuild("GetUserRoles"); }
        public ObjectIdDetialRuleAuthedResult AuthDetailDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjByDRPara) { throw NotInBuild("AuthDetailDataRule"); }
        public List<BusinessObjectPermissionAction> GetObjectFunActionStatus(Context ctx, long userId, List<BusinessObjectPermissionAction> lstObjectPermissionAction) { throw NotInBuild("GetObjectFunActionStatus"); }
        /// <summary>
        /// Base-data data-rule filters and the permission scope throw.
        /// </summary>
        public BaseDataObjFilterObjectCollection LoadBaseDataDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter) { throw NotInBuild("LoadBaseDataDataRuleFilter"); }
        public PermissionScope TakePermissionScope(Context ctx) { throw NotInBuild("TakePermissionScope"); }
        /// <summary>
        /// Both SaveDataRule overloads throw before anything is stored.
        /// </summary>
        public void SaveDataRule(Context ctx, DataRule dataRule) { throw NotInBuild("SaveDataRule"); }
        public void SaveDataRule(Context ctx, BusinessChartCondition businessChartCondition) { throw NotInBuild("SaveDataRule"); }
        /// <summary>
        /// Permission calculation, role copying and role clearing throw, so role permissions stay
        /// as they are.
        /// </summary>
        public void CalculatePermissionCollection(Context ctx, PermissionType type) { throw NotInBuild("CalculatePermissionCollection"); }
        public bool CopyRolePermission(Context ctx, int SourceRoleID, int CurrentlyRoleID) { throw NotInBuild("CopyRolePermission"); }
        public bool ClearRolePermission(Context ctx, List<long> roleList) { throw NotInBuild("ClearRolePermission"); }
        /// <summary>
        /// Permission items by top class or subsystem, and the controlled business objects, throw
        /// whatever filter is passed.
        /// </summary>
        public List<DynamicObject> GetPermissionItemsByTopClassID(Context ctx, string topClassIds) { throw NotInBuild("GetPermissionItemsByTopClassID"); }
        public List<DynamicObject> GetPermissionItemsBySubSysID(Context ctx, string subSysIds) { throw NotInBuild("GetPermissionItemsBySubSysID"); }
        public List<BusinessObject> GetAllPermissionControledBizObjects(Context ctx, string filter = "") { throw NotInBuild("GetAllPermissionControledBizObjects"); }
        /// <summary>
        /// All four allocation overloads throw, the one taking bAsynchronous included, so no
        /// allocation starts.
        /// </summary>
        public bool AllocatePermissionByRole(Context ctx, long[] roleIds, PermissionActionType allocateStatus) { throw NotInBuild("AllocatePermissionByRole"); }
        public bool AllocatePermissionByRole(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null) { throw NotInBuild("AllocatePermissionByRole"); }
        public bool AllocatePermissionByObject(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> objectStatus) { throw NotInBuild("AllocatePermissionByObject"); }
        public bool AllocatePermissionByObject(Context ctx, long[] roleIds, List<BusinessObject> objects, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null, bool bAsynchronous = true) { throw NotInBuild("AllocatePermissionByObject"); }
        /// <summary>
        /// Subsystem and top-class data, and the group and item status maps, throw for every scope.
        /// </summary>
        public IEnumerable<DynamicObject> TakeSubSystemData(Context ctx) { throw NotInBuild("TakeSubSystemData"); }
        public IEnumerable<DynamicObject> TakeTopClassData(Context ctx) { throw NotInBuild("TakeTopClassData"); }
        public Dictionary<string, PermissionActionType> TakePermissionGroupStatusBySubSystem(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> subSystemIds) { throw NotInBuild("TakePermissionGroupStatusBySubSystem"); }
        public Dictionary<string, PermissionActionType> TakePermissionGroupStatusByTopClass(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> topClassIds) { throw NotInBuild("TakePermissionGroupStatusByTopClass"); }
        public Dictionary<string, PermissionActionType> TakePermissionGroupStatusByAllTopClass(Context ctx, IEnumerable<long> lstRoleIds) { throw NotInBuild("TakePermissionGroupStatusByAllTopClass"); }
        public Dictionary<string, PermissionActionType> TakePermissionGroupStatusByObjectType(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> objectTypeIds) { throw NotInBuild("TakePermissionGroupStatusByObjectType"); }
        public Dictionary<string, PermissionActionType> TakePermissionItemStatusBySubSystem(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> subSystemIds) { throw NotInBuild("TakePermissionItemStatusBySubSystem"); }
        public Dictionary<string, PermissionActionType> TakePermissionItemStatusByTopClass(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> topClassIds) { throw NotInBuild("TakePermissionItemStatusByTopClass"); }
        public Dictionary<string, PermissionActionType> TakePermissionItemStatusByAllTopClass(Context ctx, IEnumerable<long> lstRoleIds) { throw NotInBuild("TakePermissionItemStatusByAllTopClass"); }
        public Dictionary<string, PermissionActionType> TakePermissionItemStatusByObjectType(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> objectTypeIds) { throw NotInBuild("TakePermissionItemStatusByObjectType"); }
        /// <summary>
        /// Permission actions and permission item data throw for any filter string.
        /// </summary>
        public List<PermissionAction> GetPermissionActions(Context ctx, string strFilter = "") { throw NotInBuild("GetPermissionActions"); }
        public DynamicObject[] LoadPermissionItemData(Context ctx, string strFilter = "") { throw NotInBuild("LoadPermissionItemData"); }
        /// <summary>
        /// System permission updates throw for every overload, whether a BusinessInfo is passed or
        /// left null.
        /// </summary>
        public bool UpdateSystemPermission(Context ctx, long roleID, string objectTypeID) { throw NotInBuild("UpdateSystemPermission"); }
        public bool UpdateSystemAllPermission(Context ctx, long roleID, string subSystemId, BusinessInfo systemBusinessInfo = null) { throw NotInBuild("UpdateSystemAllPermission"); }
        public bool UpdateSystemAllPermission(Context ctx, long roleID, string[] subSystemIds, BusinessInfo systemBusinessInfo = null) { throw NotInBuild("UpdateSystemAllPermission"); }
        /// <summary>
        /// Importing function permission data throws before any status is written.
        /// </summary>
        public void ImportFuncPermissionData(Context ctx, string strRoleId, string strObjectTypeId, Dictionary<string, string> dctPermissionStatus) { throw NotInBuild("ImportFuncPermissionData"); }
        /// <summary>
        /// Both object-type overloads throw, whatever bFieldControl is.
        /// </summary>
        public IEnumerable<DynamicObject> GetObjectType(Context ctx, PermissionScope permissionScope, bool bFieldControl = false) { throw NotInBuild("GetObjectType"); }
        public IEnumerable<DynamicObject> GetObjectType(Context ctx, string[] modelTypeId, PermissionScope permissionScope, bool bFieldControl = false) { throw NotInBuild("GetObjectType"); }
        /// <summary>
        /// Authorised permission items for roles, and authorised object types for an item, throw.
        /// </summary>
        public IEnumerable<DynamicObject> GetAuthorizePermissionItems(Context ctx, List<string> roleids) { throw NotInBuild("GetAuthorizePermissionItems"); }
        public List<BusinessObject> GetAuthorisedObjectTypes(Context ctx, string strPerItemId) { throw NotInBuild("GetAuthorisedObjectTypes"); }
        /// <summary>
        /// Syncing permission items and parsing data-rule filter strings throw, so listDataRule is
        /// left as it was passed.
        /// </summary>
        public void SyncPermissionItem(Context ctx) { throw NotInBuild("SyncPermissionItem"); }
        public void ParseDataRuleFilterString(Context ctx, BusinessInfo billBusinessInfo, List<DataRule> listDataRule) { throw NotInBuild("ParseDataRuleFilterString"); }
        /// <summary>
        /// System permission info and saving subsystem permission throw.
        /// </summary>
        public DynamicObjectCollection GetSysPermissionInfo(Context ctx, long roleId, bool showAll = false) { throw NotInBuild("GetSysPermissionInfo"); }
        public void SaveSubSystemPermission(Context ctx, long lngRoleId, string strSubSystemId) { throw NotInBuild("SaveSubSystemPermission"); }
        /// <summary>
        /// Scripts for permission objects and items throw, as does reading base-data field
        /// information.
        /// </summary>
        public string GetPermissionObjectScript(Context ctx, string strPermissionObjectId) { throw NotInBuild("GetPermissionObjectScript"); }
        public string GetPermissionItemScript(Context ctx, string strPermissionItemId) { throw NotInBuild("GetPermissionItemScript"); }
        public Dictionary<string, string> GetFieldBaseDataInfo(Context ctx, string strObjectTypeId) { throw NotInBuild("GetFieldBaseDataInfo"); }
        /// <summary>
        /// Updating the base-data rule throws before any role is changed.
        /// </summary>
        public void UpdateBaseDataRule(Context ctx, List<long> roles, List<string> objectTypes, string baseDataObjectTypeId, string dataRuleId) { throw NotInBuild("UpdateBaseDataRule"); }
        /// <summary>
        /// Simple passport certificates throw in both directions, so no certificate bytes are
        /// produced or read.
        /// </summary>
        public byte[] GenerateSimplePassportCertificate(Context ctx, SimplePassport simplePassport) { throw NotInBuild("GenerateSimplePassportCertificate"); }
        public SimplePassport GetSimplePassportCertificate(Context ctx, byte[] certificate) { throw NotInBuild("GetSimplePassportCertificate"); }
        /// <summary>
        /// Forbidden-organisation filters, organisations for a space name, sensitive fields and
        /// role field permissions throw.
        /// </summary>
        public string GetForbiddenOrgFilter(Context ctx, string orgtName) { throw NotInBuild("GetForbiddenOrgFilter"); }
        public List<Organization> GetUserOrgForSpaceName(Context ctx, long userId) { throw NotInBuild("GetUserOrgForSpaceName"); }
        public List<SensitiveFieldInfo> GetSensitiveFieldInfo(Context ctx) { throw NotInBuild("GetSensitiveFieldInfo"); }
        public Dictionary<long, List<PermissionAction>> GetRoleFiledPermission(Context ctx, IEnumerable<long> roleIds) { throw NotInBuild("GetRoleFiledPermission"); }

        /// <summary>
        /// Returns the exception instead of throwing it, so each caller writes throw
        /// NotInBuild(...). The throw, and with it the start of the stack trace, stays at the
        /// member itself, and members with a return type can end in that throw.
        /// </summary>
        private static NotSupportedException NotInBuild(string member)
        {
            // Built from the class name, the member name and a fixed tail:
            // NotInBuild("GetUserOrg") gives "NewPermissionService.GetUserOrg is not in this
            // build."
            return new NotSupportedException("NewPermissionService." + member + " is not in this build.");
        }
    }
}
