/*
 * Exposes organization operations as static methods, each bound to the caller's Context. Every
 * method opens a service from ServiceFactory, makes one call on it with its own arguments, and
 * returns whatever that call produced. The class has no fields, so nothing is shared between calls
 * and no call order is imposed. Each service is released by ServiceFactory.CloseService in a
 * finally block, so it is closed whether the inner call returns or throws. AutoAllocLogBackUp is
 * the only method that goes to IAutoAllocLogService; all others use IOrganizationService. The
 * first seven methods also catch and throw the exception again, while the rest use plain
 * try/finally, and in both forms the caller sees the exception only after the service is closed.
 */
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.Organizations.ApplyAllocateMaterials;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// <para>组织服务助手类，提供组织服务实现。</para>
    /// </summary>
    public static class OrganizationServiceHelper
    {
        #region IOrganizationService.GetAllocateOrg(Context, string, long)

        /// <summary>
        /// <para>获取可以分配的源组织主键和名称信息。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="formId"><para>业务对象表单标识</para></param>
        /// <param name="orgId"><para>当前组织编码</para></param>
        /// 
        /// <returns><para>可以分配的源组织主键和名称。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DataTable GetAllocateOrg(Context ctx, string formId, long orgId)
        {
            // The service is obtained before the try block. If GetService itself throws, the
            // finally block is never entered, so CloseService is never handed a service that was
            // not obtained.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // formId and orgId are forwarded as received. The DataTable built by the service
                // goes straight back to the caller, and no rows are filtered or added here.
                return organizationService.GetAllocateOrg(ctx, formId, orgId);
            }
            catch (System.Exception ex)
            {
                // The catch passes the same exception object on. Because finally runs after the
                // catch block, the order on failure is: the inner call throws, this throw starts,
                // CloseService runs, and only then does the exception leave the method.
                throw ex;
            }
            finally
            {
                // Runs on both the return path and the exception path, so each call closes the one
                // service it opened and no proxy is left open between calls.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetAllocateOrgList(Context, string, long, bool, List<long>)

        /// <summary>
        /// <para>获取可以分配的源组织主键和名称信息。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="formId"><para>业务对象表单标识</para></param>
        /// <param name="orgId"><para>当前组织编码</para></param>
        /// <param name="lstOrgnizationIds"><para>组织列表ID</para></param>
        /// 
        /// <returns><para>可以分配的源组织主键和名称。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DataTable GetAllocateOrgList(Context ctx, string formId, long orgId, bool needBasicDataAddPermission, List<long> lstOrgnizationIds)
        {
            // Opens a new service for this call alone. No proxy is reused from GetAllocateOrg or
            // any other method in this class.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // needBasicDataAddPermission sits between orgId and lstOrgnizationIds and keeps
                // that position when forwarded. The list is handed over as the caller's own
                // List<long> reference.
                return organizationService.GetAllocateOrgList(ctx, formId, orgId, needBasicDataAddPermission, lstOrgnizationIds);
            }
            catch (System.Exception ex)
            {
                // Same pattern as GetAllocateOrg: the caught exception is thrown again, and it
                // reaches the caller only after the finally block has closed the service.
                throw ex;
            }
            finally
            {
                // Releases the service whether or not GetAllocateOrgList on it succeeded.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.IsRepeatDefaultBrType(Context, int, int, List<int>)

        /// <summary>
        /// <para>获取结算关系、收款关系、应收关系、应付关系的默认是否重复</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="pk"><para>业务对象表单标识</para></param>
        /// <param name="srcOrgId"><para>组织ID</para></param>
        /// 
        /// <returns><para>默认是否重复。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool IsRepeatDefaultBrType(Context ctx, int pk, int srcOrgId, List<int> listTypeId)
        {
            // The service proxy is requested with ctx, which is also passed into the call below,
            // so both use the same context.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // pk, srcOrgId and listTypeId go to the service untouched. Any handling of a null
                // or empty listTypeId therefore belongs to the service, and its boolean answer is
                // returned unchanged.
                return organizationService.IsRepeatDefaultBrType(ctx, pk, srcOrgId, listTypeId);
            }
            catch (System.Exception ex)
            {
                // The exception is thrown again from the catch, and finally still runs first.
                throw ex;
            }
            finally
            {
                // Closing happens here rather than after the return statement, because code placed
                // after a return would never run.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetBDPolicyCreateOrg(Context, string)

        /// <summary>
        /// <para>获取启用了管理控制单据允许的创建组织列表</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="formId"><para>业务对象表单标识</para></param>
        /// 
        /// <returns><para>创建组织列表。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static List<long> GetBDPolicyCreateOrg(Context ctx, string formId)
        {
            // One service per call. Callers looping over many form IDs open and close a service on
            // each pass.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The List<long> returned is the service's result. This method does not check it
                // for null and does not copy it.
                return organizationService.GetBDPolicyCreateOrg(ctx, formId);
            }
            catch (System.Exception ex)
            {
                // The exception is thrown again unchanged in type, after which the finally block
                // closes the service.
                throw ex;
            }
            finally
            {
                // Releases the service opened at the start of this method.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetBDCtrlLockFieldList(Context, string, long, long)

        /// <summary>
        /// 获取基础资料管控锁定的字段列表
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="formId">帐套表单Id</param>
        /// <param name="createOrgId">创建组织</param>
        /// <param name="useOrgId">使用组织</param>
        public static List<string> GetBDCtrlLockFieldList(Context ctx, string formId, long createOrgId, long useOrgId)
        {
            // Opens the service for a single lookup of one creating/using organization pair.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Handles one pair. For many pairs at once, GetBDCtrlLockFieldLists takes a map
                // from creating organization to using organizations and makes a single service
                // call instead of one call per pair.
                return organizationService.GetBDCtrlLockFieldList(ctx, formId, createOrgId, useOrgId);
            }
            catch (System.Exception ex)
            {
                // The caught exception is thrown again, so callers get it after cleanup.
                throw ex;
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetBDCtrlLockFieldLists(Context, string, Dictionary<long, List<long>>)

        /// <summary>
        /// 批量获取基础资料管控锁定的字段列表
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="formId">帐套表单Id</param>
        /// <param name="orgDic">创建组织与使用组织的对应关系</param>
        public static Dictionary<long, Dictionary<long, List<string>>> GetBDCtrlLockFieldLists(Context ctx, string formId, Dictionary<long, List<long>> orgDic)
        {
            // Opens one service for the whole batch, however many organization pairs orgDic holds.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The outer key and the inner key of the result mirror the two levels of orgDic,
                // creating organization and then using organization. How a pair with no locked
                // fields is represented is up to the service.
                return organizationService.GetBDCtrlLockFieldLists(ctx, formId, orgDic);
            }
            catch (System.Exception ex)
            {
                // The exception is thrown again, and the finally block has already closed the
                // service by the time it reaches the caller.
                throw ex;
            }
            finally
            {
                // Releases the batch service.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetOrgTimeZone(Context, long)

        /// <summary>
        /// <para>获取组织对应的时区</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgId"><para>组织ID</para></param>
        /// 
        /// <returns><para>组织对应的时区。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static KDTimeZone GetOrgTimeZone(Context ctx, long orgId)
        {
            // Opens the service for a single organization's time zone lookup.
            IOrganizationService organizationService = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // orgId is forwarded as is. The KDTimeZone object comes from the service and is
                // returned directly.
                return organizationService.GetOrgTimeZone(ctx, orgId);
            }
            catch (System.Exception ex)
            {
                // This is the last method that catches and throws again. From GetBaseDataType on,
                // the methods rely on try/finally alone, which gives the caller the same
                // exception.
                throw ex;
            }
            finally
            {
                // Closes the service after the time zone lookup, whether it succeeded or failed.
                ServiceFactory.CloseService(organizationService);
            }
        }

        #endregion

        #region IOrganizationService.GetBaseDataType(Context, string)

        /// <summary>
        /// 获取基础资料的数据类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">基础资料ID</param>
        public static int GetBaseDataType(Context ctx, string Id)
        {
            // From here on the local is named service. The pattern is the same: obtain before try,
            // close in finally.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Id is a string key passed straight through. The meaning of the int result is
                // defined by the service, and no mapping happens here.
                return service.GetBaseDataType(ctx, Id);
            }
            finally
            {
                // With no catch block, an exception from the service propagates unchanged once
                // this CloseService call has run.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.IsIssueData(Context, BusinessInfo, string, List<long>)

        /// <summary>
        /// 判断数据是否为下发数据
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="info">业务实体</param>
        /// <param name="pkIdStrings">主键集合</param>
        /// <param name="orgIds">组织ID集合</param>
        public static bool IsIssueData(Context ctx, BusinessInfo info, string pkIdStrings, List<long> orgIds)
        {
            // Opens the service that checks the given records against the listed organizations.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // pkIdStrings travels as one string while orgIds is a List<long>. Both are
                // forwarded as received, together with the BusinessInfo that describes the form.
                return service.IsIssueData(ctx, info, pkIdStrings, orgIds);
            }
            finally
            {
                // Releases the service after the check, on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.GetOrgsInAffiliation(Context, long, long)

        /// <summary>
        /// <para>获取组织单元的KPIZ从属体系相等的组织</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgId"><para>组织ID</para></param>
        /// <param name="affiliationId"><para>从属体系ID</para></param>
        /// 
        /// <returns><para>组织ID列表。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static List<long> GetOrgsInAffiliation(Context ctx, long orgId, long affiliationId)
        {
            // Opens the service for an affiliation lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // orgId and affiliationId keep their order. Swapping two long arguments at a call
                // site would not be caught here, because both have the same type.
                return service.GetOrgsInAffiliation(ctx, orgId, affiliationId);
            }
            finally
            {
                // The service is closed before the returned list reaches the caller.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.GetAssistDataType(Context, string)

        /// <summary>
        /// <para>获取辅助资料的数据类型</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="pkIds">辅助资料的主键ID</param>
        /// 
        /// <returns><para>辅助资料的数据类型列表，特殊辅助资料除外：
        /// 1.如果是一级辅助资料，列表中包含辅助资料的类型。
        /// 2.如果是二级辅助资料，列表中仅包含二级辅助资料的类型，而不包含一级辅助资料的类型。
        /// 3.特殊辅助资料的类型列表将包含一级类型、二级类型和“辅助资料类型”的自身类型。
        /// 4.如果类型为二级辅助资料且关联了辅助资料字段，将同时输出一级类型和二级类型。
        /// 输出字段如下：
        /// 1.FID为辅助资料的类型ID
        /// 2.FNAME为类型的名称
        /// 3.FNUMBER为类型的编码
        /// 4.FPARENTID父类型ID
        /// 5.FLevel辅助资料级别</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DataTable GetAssistDataType(Context ctx, string pkIds)
        {
            // Opens the service for an auxiliary data type query.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns the service's DataTable directly. The column layout described above
                // comes from the service, and nothing here adds, drops or renames columns.
                return service.GetAssistDataType(ctx, pkIds);
            }
            finally
            {
                // Closes the service on both the success and the exception paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.IsMulAssistData(Context, string)

        /// <summary>
        /// <para>判断辅助资料是否是多级辅助资料</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="pkIds">辅助资料的主键ID</param>
        /// 
        /// <returns><para>如果类型时多级辅助资料，返回true。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool IsMulAssistData(Context ctx, string pkIds)
        {
            // Opens a separate service for this query. It is not combined with GetAssistDataType,
            // so asking both questions costs two service round trips.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // pkIds is the same kind of string key taken by GetAssistDataType, and it is
                // forwarded unchanged.
                return service.IsMulAssistData(ctx, pkIds);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.IsAllocatedRecord(Context, BusinessInfo, string)

        /// <summary>
        /// <para>判断是否已经分配（通过适用组织修改）</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="info"><para>业务对象</para></param>
        /// <param name="pkIds">主键</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool IsAllocatedRecord(Context ctx, BusinessInfo info, string pkIds)
        {
            // Opens the service for the allocation check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns true or false as decided by the service for the records named by pkIds
                // under this BusinessInfo. GetAllocatedRecord further down returns the records
                // themselves rather than a flag.
                return service.IsAllocatedRecord(ctx, info, pkIds);
            }
            finally
            {
                // Runs even when the check throws.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.IsCreateBaseData(Context, BusinessInfo, string)

        /// <summary>
        /// <para>
        /// 判断当前记录是否是在当前组织创建（通过将组织修改为创建组织）
        /// </para>
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="info">业务对象实体</param>
        /// <param name="pkIdStrings">主键</param>
        /// <returns>bool 成功/失败</returns>
        /// <exception cref = "KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool IsCreateBaseData(Context ctx, BusinessInfo info, string pkIdStrings)
        {
            // Opens the service for the creating-organization check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Takes the same three arguments as IsAllocatedRecord and forwards them in the
                // same order. Only the service method that is called differs.
                return service.IsCreateBaseData(ctx, info, pkIdStrings);
            }
            finally
            {
                // Closes the service on every path.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.HasSubOrg(Context, long)

        /// <summary> 
        /// 当前组织是否有下级组织
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="orgId">组织ID</param>
        /// <returns>true 有，false 无</returns>
        public static bool HasSubOrg(Context ctx, long orgId)
        {
            // Opens the service for one organization.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Gives a yes/no answer for one organization. FilterOrgsHasSubOrg applies the same
                // test to an array and returns the matching IDs, which saves one service call per
                // organization.
                return service.HasSubOrg(ctx, orgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.GetSubOrgIds(Context, long)

        /// <summary>
        /// 获取当前组织的所有下级组织
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="orgId">组织ID</param>
        /// <returns>组织ID列表</returns>
        /// <exception cref="ArgumentException">当发生错误时引发此异常。</exception>
        public static List<long> GetSubOrgIds(Context ctx, long orgId)
        {
            // Opens the service for the lower-organization lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The result is a List<long> of organization IDs from the service. Whether the
                // given orgId itself is included is decided there, not here.
                return service.GetSubOrgIds(ctx, orgId);
            }
            finally
            {
                // Closes the service after the list is obtained or the call fails.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetDefCurrencyIDByBizOrgID(Context, long)

        /// <summary> 
        /// 获取指定业务组织的本位币
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="bizOrgID">业务组织ID</param>
        /// <returns>本位币ID</returns>
        [System.Obsolete("该方法已作废，请调用财务的方法")]
        public static long GetDefCurrencyIDByBizOrgID(Context ctx, long bizOrgID)
        {

            // The method is marked Obsolete, so call sites are flagged, but it still opens the
            // service and works the same way as the rest.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // bizOrgID is forwarded unchanged, and the long currency ID from the service is
                // returned as is.
                return service.GetDefCurrencyIDByBizOrgID(ctx, bizOrgID);
            }
            finally
            {
                // Closes the service as in the non-obsolete methods.
                ServiceFactory.CloseService(service);
            }

        }


        #endregion

        #region IOrganzationService.GetDefCurrencyAndExchangeTypeByBizOrgID(Context, long)

        /// <summary> 
        /// 获取指定业务组织的本位币和默认汇率类型。返回值的字段有：本位币ID：FPriceCurrencyID,汇率类型ID：FExchangeTypeID，是否会计期间启用：UsedinAccount(启用：1 未启用：0)
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="bizOrgID">业务组织ID</param>
        /// <returns>本位币和默认汇率类型信息</returns>
        [System.Obsolete("该方法已作废，请调用财务的方法")]
        public static Kingdee.BOS.JSON.JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgID)
        {

            // Also marked Obsolete. The call goes through the same open-call-close sequence.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns the JSONObject built by the service. The keys listed in the summary are
                // set there, not in this method.
                return service.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgID);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }


        #endregion

        #region IOrganzationService.GetFinStartInfoByBizOrgID(Context, long)

        /// <summary> 
        /// 获取指定业务组织的财务初始化信息。
        /// 输出字段说明：
        /// 1.UsedInAccount",typeof(int)//会计期间已启用
        /// 2.UsedInBankcheck",typeof(int)//未达账已启用
        /// 3.IsFinFirstYear",typeof(int)//当前会计年度是否为业务组织对应帐簿会计核算组织的第一个年度
        /// 例：业务组织A对应帐簿B，帐簿B的会计年度从2010年1月开始，即: 2010年是该帐簿启用的第一年，那么若调用该API时传入业务组织A，那么将得到该API的返回值{"UsedInAccount":1,"UsedInBankcheck":1,"IsFinFirstYear":1}，
        /// 表示：会计期间已启用，未达账已启用，且当前会计年度是所属帐簿的第一个会计年度。
        /// 4.IsFinFirstPeroid",typeof(int)//当前会计年度是否为业务组织对应帐簿会计核算组织的第一个会计区间
        /// 5.BaseCurrency",typeof(long)//本位币ID
        /// 6.AccountBook",typeof(long)//账簿ID
        /// </summary> 
        /// <param name="ctx">上下文实体</param>
        /// <param name="bizOrgID">业务组织ID</param>
        /// <returns>组织启用信息</returns>
        public static Kingdee.BOS.JSON.JSONObject GetFinStartInfoByBizOrgID(Context ctx, long bizOrgID)
        {
            // Opens the service for the finance start information lookup. This method is not
            // marked Obsolete, unlike the two currency methods before it.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The JSONObject comes back from the service without any key being read or checked
                // here, so a caller that expects a key should check that it is present.
                return service.GetFinStartInfoByBizOrgID(ctx, bizOrgID);
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganizationService.GetOrgByBizRelationship(Context, string, string, bool)

        /// <summary>
        /// 获取有指定关系的组织
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="sourceOrgId">源组织ID</param>
        /// <param name="bizRelationshipTypeId">业务关系类型ID</param>
        /// <param name="isDefault">是否去默认组织</param>
        /// <returns>返回是[FID,FNumber,FName],</returns>
        public static object[] GetOrgByBizRelationship(Context ctx, string sourceOrgId, string bizRelationshipTypeId, bool isDefault)
        {
            // Opens the service for the string-keyed relationship lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // This overload takes string IDs and has no isPositive parameter. C# picks between
                // the two overloads by argument types, so long IDs land in the next overload,
                // where isPositive is available.
                return service.GetOrgByBizRelationship(ctx, sourceOrgId, bizRelationshipTypeId, isDefault);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }

        }

        #endregion

        #region IOrganzationService.GetOrgByBizRelationship(Context, long, long, bool, bool)

        /// <summary> 
        /// 通过业务关系获取指定组织的有业务关系的组织
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="sourceOrgId">业务关系左边组织</param>
        /// <param name="bizRelationshipTypeId">业务关系</param>
        /// <param name="isOnlyDefault">是否同时过滤默认业务组织；当业务关系的类型为采购、销售、委托等关系时该参数有意义，其余业务关系为NA</param>
        /// <returns>有业务关系的组织</returns>
        public static object[] GetOrgByBizRelationship(Context ctx, long sourceOrgId, long bizRelationshipTypeId, bool isPositive = true, bool isOnlyDefault = false)
        {

            // Opens the service for the long-keyed relationship lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // isPositive defaults to true and isOnlyDefault to false. For example,
                // GetOrgByBizRelationship(ctx, 100, 5) forwards (ctx, 100, 5, true, false) to the
                // service.
                return service.GetOrgByBizRelationship(ctx, sourceOrgId, bizRelationshipTypeId, isPositive, isOnlyDefault);
            }
            finally
            {
                // Closes the service after the forwarded call.
                ServiceFactory.CloseService(service);
            }


        }

        #endregion

        #region IOrganzationService.ReadOrgInfoByOrgId(Context, long)

        /// <summary> 
        /// 获取指定组织信息
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="orgId">组织ID</param>
        /// <returns>组织信息</returns>
        public static Kingdee.BOS.BusinessEntity.Organizations.Organization ReadOrgInfoByOrgId(Context ctx, long orgId)
        {

            // Opens the service for reading one organization.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns the Organization object from the service. If no organization matches
                // orgId, the result is whatever the service produces, and it is not checked here.
                return service.ReadOrgInfoByOrgId(ctx, orgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgFuncsInfo(Context)

        /// <summary> 
        /// 获取当前帐套的会计核算体系组织职能信息
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <returns>组织职能信息</returns>
        public static List<Kingdee.BOS.BusinessEntity.Organizations.OrgFuncs> GetOrgFuncsInfo(Context ctx)
        {

            // Opens the service. The only input is the context.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // No organization ID is passed, so what comes back depends only on the data that
                // ctx identifies.
                return service.GetOrgFuncsInfo(ctx);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }


        }

        #endregion

        #region IOrganzationService.GetCreateOrg(Context, string, string)

        /// <summary>
        /// <para>获取业务对象对应的创建组织</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文实体</param>
        /// <param name="fromId">业务对象标识</param>
        /// <param name="strPermissionItemId">权限项(默认为基础资料的查看权限项)</param>
        /// 
        /// <returns>返回是[FID,FNumber,FName],</returns>
        /// 
        /// <exception cref="KDBusinessException">可能异常的情况说明【当ServiceName或者ParamsValue值为空电文上下文环境可能被修改】。</exception>
        public static DynamicObject[] GetCreateOrg(Context ctx, string fromId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34")
        {
            // Opens the service for the creating-organization query.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // When the caller omits strPermissionItemId, the default literal in the signature
                // is forwarded. A value the caller passes, including null, replaces it, because C#
                // defaults apply only to omitted arguments.
                return service.GetCreateOrg(ctx, fromId, strPermissionItemId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetCreateOrgFilter(BusinessInfo, Context, OrgField, string)

        /// <summary>
        /// <para>获取有创建者字段单据的控制组织。</para>
        /// </summary>
        /// 
        /// <param name="business"><para>业务对象</para></param>
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgField"><para>组织字段</para></param>
        /// <param name="strPermissionItemId"><para>权限项</para></param>
        /// 
        /// <returns><para>组织过滤条件。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">可能异常的情况说明【当ServiceName或者ParamsValue值为空电文上下文环境可能被修改】。</exception>
        public static string GetCreateOrgFilter(BusinessInfo business, Context ctx, OrgField orgField, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34")
        {
            // Opens the service using ctx, even though ctx is the second parameter here.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Unlike its neighbours, this method takes business before ctx. The service
                // receives the same order, and ctx is used both to open the service and as an
                // argument.
                return service.GetCreateOrgFilter(business, ctx, orgField, strPermissionItemId);
            }
            finally
            {
                // Closes the service once the filter string has been produced or the call has
                // failed.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgFilter(Context, OrgField, BusinessInfo, long, string)

        /// <summary>
        /// <para>获取组织过滤条件。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgField"><para>组织字段</para></param>
        /// <param name="business"><para>业务对象</para></param>
        /// <param name="lngRefOrgId"><para>参考组织</para></param>
        /// <param name="strPermissionItemId"><para>权限项</para></param>
        /// 
        /// <returns><para>组织过滤条件。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">可能异常的情况说明【当ServiceName或者ParamsValue值为空电文上下文环境可能被修改】。</exception>
        public static string GetOrgFilter(Context ctx, OrgField orgField, BusinessInfo business, long lngRefOrgId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34")
        {
            // Opens the service for building an organization filter.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // GetOrgFilter and GetOrgs take an identical parameter list. This one returns a
                // filter string, while GetOrgs returns the organization records as
                // DynamicObject[].
                return service.GetOrgFilter(ctx, orgField, business, lngRefOrgId, strPermissionItemId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgs(Context, OrgField, BusinessInfo, long, string)

        /// <summary>
        /// <para>获取指定的数据列表。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgField"><para>组织字段</para></param>
        /// <param name="business"><para>业务对象</para></param>
        /// <param name="lngRefOrgId"><para>参考组织</para></param>
        /// <param name="strPermissionItemId"><para>权限项</para></param>
        /// 
        /// <returns><para>组织数据列表。</para></returns>
        /// 
        /// <exception cref="KDBusinessException">可能异常的情况说明【当ServiceName或者ParamsValue值为空电文上下文环境可能被修改】。</exception>
        public static DynamicObject[] GetOrgs(Context ctx, OrgField orgField, BusinessInfo business, long lngRefOrgId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34")
        {
            // Opens the service for fetching organization records.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // lngRefOrgId and the permission item, defaulted as in GetCreateOrg, are
                // forwarded. The DynamicObject array from the service is returned directly.
                return service.GetOrgs(ctx, orgField, business, lngRefOrgId, strPermissionItemId);
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetAllocatedRecord(Context, BusinessInfo, object[])

        /// <summary>
        /// <para>获取已经分配的记录</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文实体</param>
        /// <param name="info">业务对象</param>
        /// <param name="pkIds">主键列表</param>
        /// 
        /// <returns><para>已经分配的记录</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static object[] GetAllocatedRecord(Context ctx, BusinessInfo info, object[] pkIds)
        {
            // Opens the service for fetching allocated records.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // pkIds is an object[], so keys of any type can be supplied. Interpreting them
                // against info is left to the service.
                return service.GetAllocatedRecord(ctx, info, pkIds);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }

        }

        #endregion

        #region IOrganzationService.ClearUserOrgRole(Context)

        /// <summary>
        /// <para>清除当前用户具有的角色</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文实体</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void ClearUserOrgRole(Context ctx)
        {
            // Opens the service for clearing the current user's roles.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Nothing is returned, so success is shown only by the absence of an exception.
                // The finally block closes the service in either case.
                service.ClearUserOrgRole(ctx);
            }
            finally
            {
                // Closes the service after the clear.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.IsExistAssets(Context, long)

        /// <summary>
        /// <para>是否存在资产</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文实体</param>
        /// <param name="orgId">组织id</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool IsExistAssets(Context ctx, long orgId)
        {
            // Opens the service for the assets check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns the service's boolean for orgId as is.
                return service.IsExistAssets(ctx, orgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgIdsByFuncId(Context, string)

        /// <summary>
        /// 查询指定职能的组织ID
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="funcId">职能ID</param>
        /// <returns>组织ID列表</returns>
        public static long[] GetOrgIdsByFuncId(Context ctx, string funcId)
        {
            // Opens the service for the function lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // funcId is a string and the result is a long[]. The array comes from the service
                // and is not copied or checked for null here.
                return service.GetOrgIdsByFuncId(ctx, funcId);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetAllocatedDestInfo(Context, List<AllocateSourceInfo>, bool)

        /// <summary>
        /// <para>获取源组织主键和目标组织对应的已分配记录ID和分配方式。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="sourceInfos"><para>记录来源主键列表</para></param>
        /// <param name="isMasterId"><para>是否主键</para></param>
        /// 
        /// <returns><para>源单ID、分配相关信息（已分配记录ID、分配方式）和源单对应ID：
        /// 1.F_DESTID,已分配的记录ID
        /// 2.F_ALLOCTEDTYPE,，分配方式(0，无分配规则引用方式分配；1，有分配规则引用方式分配)
        /// 3.F_SOURCEID,业务对象ID或源单ID</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DynamicObjectCollection GetAllocatedDestInfo(Context ctx, List<AllocateSourceInfo> sourceInfos, bool isMasterId = true)
        {
            // Opens the service for the allocated-destination query.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // isMasterId defaults to true, so GetAllocatedDestInfo(ctx, infos) forwards (ctx,
                // infos, true). The DynamicObjectCollection returned carries the fields listed
                // above.
                return service.GetAllocatedDestInfo(ctx, sourceInfos, isMasterId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.SetContextMultiOrgProperty(Context)

        /// <summary>
        /// <para>设置上下文的多组织相关属性</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void SetContextMultiOrgProperty(Context ctx)
        {
            // Opens the service using the same context the call will act on.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // ctx is the only argument and nothing is returned, so a caller depends on the
                // effect this call has on ctx rather than on a result value.
                service.SetContextMultiOrgProperty(ctx);
            }
            finally
            {
                // Closes the service after the update, or after it fails.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.FilterOrgsHasSubOrg(Context, long[])

        /// <summary>
        /// <para>过滤出有下级组织的组织列表</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgId"><para>组织ID列表</para></param>
        /// 
        /// <returns><para>组织ID列表</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static List<long> FilterOrgsHasSubOrg(Context ctx, long[] orgId)
        {
            // Opens one service for the whole array of organizations.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Applies the HasSubOrg test to every ID in orgId in a single service call and
                // returns the list the service builds.
                return service.FilterOrgsHasSubOrg(ctx, orgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.ObtainOrgsAndSubOrgsName(Context, long[])

        /// <summary>
        /// <para>获取组织以及下级组织的名称</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgId"><para>组织ID列表</para></param>
        /// 
        /// <returns><para>组织ID列表:
        /// Key：组织ID
        /// Value：组织名称</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static Dictionary<long, List<DynamicObject>> ObtainOrgsAndSubOrgsName(Context ctx, long[] orgId)
        {
            // Opens the service for the name lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Each key in the result maps to a List<DynamicObject>, so a caller reads entries
                // as records rather than as single strings.
                return service.ObtainOrgsAndSubOrgsName(ctx, orgId);
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.ClearOrgFilterCache(Context)

        /// <summary>
        /// <para>清除组织过滤的相关缓存数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void ClearOrgFilterCache(Context ctx)
        {
            // Opens the service that clears the organization filter cache.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Takes only ctx and returns nothing. Methods such as GetOrgFilter and GetOrgs do
                // not call this themselves; a caller must invoke it separately.
                service.ClearOrgFilterCache(ctx);
            }
            finally
            {
                // Releases the service even if the clear throws.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.ExcuteAutoAllocateSolution(Context, DynamicObject)

        /// <summary>
        /// <para>手动执行自动分配方案</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="solutionDObj"><para>执行方案</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void ExcuteAutoAllocateSolution(Context ctx, DynamicObject solutionDObj)
        {
            // Opens the service for running a solution.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Receives the whole solution as a DynamicObject. ExcuteAutoAllocatePlan below
                // takes a plan object in the same way, while Start and Stop take only a long key.
                service.ExcuteAutoAllocateSolution(ctx, solutionDObj);
            }
            finally
            {
                // Closes the service after the run, or after it fails.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.ExcuteAutoAllocatePlan(Context, DynamicObject)

        /// <summary>
        /// <para>手动执行自动分配方案</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="planDObj"><para>执行方案</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void ExcuteAutoAllocatePlan(Context ctx, DynamicObject planDObj)
        {
            // Opens the service for running a plan.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // planDObj is forwarded as the same object reference. The method returns nothing,
                // so any failure shows up only as an exception.
                service.ExcuteAutoAllocatePlan(ctx, planDObj);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.StartAutoAllocatePlan(Context, long)

        /// <summary>
        /// <para>启动分配方案</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="planPKID"><para>分配方案对象主键</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void StartAutoAllocatePlan(Context ctx, long planPKID)
        {
            // Opens the service for starting a plan.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // planPKID is the plan's key as a long. Start and Stop each open and close their
                // own service, so nothing in this class links a start to a later stop.
                service.StartAutoAllocatePlan(ctx, planPKID);
            }
            finally
            {
                // Closes the service after the start request.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.StopAutoAllocatePlan(Context, long)

        /// <summary>
        /// <para>停用分配方案</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="planPKID"><para>分配方案对象主键</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void StopAutoAllocatePlan(Context ctx, long planPKID)
        {
            // Opens the service for stopping a plan.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Mirrors StartAutoAllocatePlan with the same key type. Calling Stop without an
                // earlier Start is not guarded here.
                service.StopAutoAllocatePlan(ctx, planPKID);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IAutoAllocLogService.AutoAllocLogBackUp(Context, int)

        /// <summary>
        /// <para>备份自动分配日志到历史表</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="exceedCount"><para>保留数天</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool AutoAllocLogBackUp(Context ctx, int exceedCount)
        {
            // The only method here that asks ServiceFactory for IAutoAllocLogService instead of
            // IOrganizationService.
            IAutoAllocLogService service = ServiceFactory.GetService<IAutoAllocLogService>(ctx);
            try
            {
                // The service method is BackupToHistory, not a method named like this helper.
                // exceedCount is forwarded as received, and the service's bool is the result.
                return service.BackupToHistory(ctx, exceedCount);
            }
            finally
            {
                // CloseService closes the log service the same way it closes organization
                // services.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.AllocateAfterCopyOrg(Context, DynamicObject, bool)

        /// <summary>
        /// <para>分配后拷贝组织</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="OrgEntry"><para>信息集合</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void AllocateAfterCopyOrg(Context ctx, DynamicObject OrgEntry, bool isAutoSubmit)
        {
            // Opens the service for allocating after an organization copy.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // OrgEntry and isAutoSubmit are forwarded in order. The method returns nothing, so
                // callers learn of failure only through an exception.
                service.AllocateAfterCopyOrg(ctx, OrgEntry, isAutoSubmit);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetBaseDataControlPolicyDObj(Context, long, string)

        /// <summary> 
        /// 基础资料创建者策略对象(基础资料创建时参数组织，null直接覆盖，Modify添加适用组织，Remove移除适用组织)
        /// </summary>     
        /// <param name="ctx">上下文实体</param>
        /// <param name="createOrgId">创建组织ID</param>
        /// <param name="formId">基础资料ID</param>
        public static BaseDataControlPolicy GetBaseDataControlPolicyDObj(Context ctx, long createOrgId, string formId)
        {
            // Opens the service for reading a control policy.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Although this helper's name ends in DObj, it calls GetBaseDataControlPolicy.
                // createOrgId comes before formId in both signatures, and the
                // BaseDataControlPolicy is returned as is.
                return service.GetBaseDataControlPolicy(ctx, createOrgId, formId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }

        }

        #endregion

        #region IOrganzationService.GetDataInCreateOrg(Context, BusinessInfo, object[])

        /// <summary>
        /// <para>获取在创建组织中存在的数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="businessInfo"><para>业务对象</para></param>
        /// <param name="masterIds"><para>主键列表</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DynamicObject[] GetDataInCreateOrg(Context ctx, BusinessInfo businessInfo, int[] masterIds)
        {
            // Opens the service for the int-keyed lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Two overloads share this name and differ only in the key array type. An int[]
                // selects this one and a string[] the next, and each forwards to the service
                // method that takes the same array type.
                return service.GetDataInCreateOrg(ctx, businessInfo, masterIds);
            }
            finally
            {
                // Closes the service.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// <para>获取在创建组织中存在的数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="businessInfo"><para>业务对象</para></param>
        /// <param name="masterIds"><para>主键列表</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static DynamicObject[] GetDataInCreateOrg(Context ctx, BusinessInfo businessInfo, string[] masterIds)
        {
            // Opens the service for the string-keyed lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Same as the int[] overload apart from the key type. A caller holding object keys
                // must convert them to one of the two array types first, because no object[]
                // overload exists.
                return service.GetDataInCreateOrg(ctx, businessInfo, masterIds);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetBDCtrlUnLockFieldList(Context, string, long, long)

        /// <summary>
        /// 获取BOS帐套的未锁定字段
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="formId">帐套表单Id</param>
        /// <param name="createOrgId">创建组织</param>
        /// <param name="useOrgId">使用组织</param>
        public static HashSet<string> GetBDCtrlUnLockFieldList(Context ctx, string formId, long createOrgId, long useOrgId)
        {
            // Opens the service for the unlocked-field lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Takes the same arguments as GetBDCtrlLockFieldList but returns a
                // HashSet<string>. A field key can therefore appear at most once, and membership
                // checks do not scan a list.
                return service.GetBDCtrlUnLockFieldList(ctx, formId, createOrgId, useOrgId);
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.HasBeenCreateOrgRecord(Context, BusinessInfo, object[])

        /// <summary>
        /// <para>记录是否已经在创建组织中修改（通过将组织修改为创建组织）</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="info"><para>业务对象</para></param>
        /// <param name="pkIds"><para>主键列表</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static object[] HasBeenCreateOrgRecord(Context ctx, BusinessInfo info, object[] pkIds)
        {
            // Opens the service for the creating-organization record check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Unlike IsCreateBaseData, which returns one bool for a string key, this takes an
                // object[] of keys and returns an object[] from the service.
                return service.HasBeenCreateOrgRecord(ctx, info, pkIds);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgIdByNumber(Context, string)

        /// <summary>
        /// <para>根据组织编码获取组织Id</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgNumber"><para>组织编码</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static long GetOrgIdByNumber(Context ctx, string orgNumber)
        {
            // Opens the service for looking up an organization ID from its number.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The lookup is the reverse of GetOrgNumberById below. What comes back for an
                // unknown number is decided by the service.
                return service.GetOrgIdByNumber(ctx, orgNumber);
            }
            finally
            {
                // Closes the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetOrgNumberById(Context, long)

        /// <summary>
        /// <para>根据组织Id获取组织编码</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="orgId"><para>组织Id</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static string GetOrgNumberById(Context ctx, long orgId)
        {
            // Opens the service for looking up an organization number from its ID.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Goes the other way from GetOrgIdByNumber. Each direction opens and closes its
                // own service.
                return service.GetOrgNumberById(ctx, orgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrganzationService.GetDefaultOrganizations(Context, long)

        /// <summary>
        /// <para>获取指定用户下的默认组织</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="userId"><para>用户ID</para></param>
        /// 
        /// <returns><para>默认组织</para></returns>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static OrganizationInfo GetDefaultOrganizations(Context ctx, long userId)
        {
            // Opens the service for the default organization lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // userId is passed explicitly rather than read from ctx here, so any user's
                // default organization can be requested with the current context.
                return service.GetDefaultOrganizations(ctx, userId);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.SyncAllocateStatus(Context, DynamicObject, string, string, string)

        /// <summary>
        /// <para>同步下分流程状态</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文</param>
        /// <param name="sourceObj">源单</param>
        /// <param name="opType">操作类型</param>
        /// <param name="formId">业务对象标识</param>
        /// <param name="name">服务名称</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static string SyncAllocateStatus(Context ctx, DynamicObject sourceObj, string name, string opType, string formId)
        {
            // Opens the service for status synchronization.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The positional order is ctx, sourceObj, name, opType, formId, and it is passed
                // on in exactly that order. Swapping name and opType at a call site would not be
                // caught, because both are strings.
                return service.SyncAllocateStatus(ctx, sourceObj, name, opType, formId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.SyncAllocateInfo(Context, DynamicObject, string, string)

        /// <summary>
        /// <para>同步下分流程状态</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文</param>
        /// <param name="sourceObj">源单</param>
        /// <param name="name">服务名称</param>
        /// <param name="formId">单据标识</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static string SyncAllocateInfo(Context ctx, DynamicObject sourceObj, string name, string formId)
        {
            // Opens the service for information synchronization.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Takes the same leading arguments as SyncAllocateStatus but has no opType. The
                // string result from the service is returned unchanged.
                return service.SyncAllocateInfo(ctx, sourceObj, name, formId);
            }
            finally
            {
                // Closes the service after the call.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.SyncSingleFailData(Context, long)

        /// <summary>
        /// <para>同步失败重试</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文</param>
        /// <param name="logId">同步日志</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool SyncSingleFailData(Context ctx, long logId)
        {
            // Opens the service for retrying one failed synchronization.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Only logId is given, so the service has to find the failed entry from that key.
                // The bool it returns is passed back as is.
                return service.SyncSingleFailData(ctx, logId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.HasNeedSyncAllocateData(Context, string[], string, bool)

        /// <summary>
        /// <para>是否需要同步下分数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="ids">主键</param>
        /// <param name="formId">单据标识</param>
        /// <param name="isSave">是否保存操作</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static bool HasNeedSyncAllocateData(Context ctx, string[] ids, string formId, bool isSave)
        {
            // Opens the service for the synchronization check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // ids, formId and isSave are forwarded in order, and the service's yes/no decision
                // is returned without change.
                return service.HasNeedSyncAllocateData(ctx, ids, formId, isSave);
            }
            finally
            {
                // Closes the service on both outcomes.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.IsExistUnreadLog(Context)

        /// <summary>
        /// <para>是否存在未读取的日志</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static string IsExistUnreadLog(Context ctx)
        {
            // Opens the service for the unread log check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // The result is a string from the service, passed back unchanged; callers must
                // interpret its content.
                return service.IsExistUnreadLog(ctx);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetFilterSourceOrgIds(Context, string, long)

        /// <summary>
        /// 获取在目标组织中已创建的单据组织ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="destOrgId">目标组织ID</param>
        /// <returns>已创建的单据组织ID</returns>
        public static HashSet<long> GetFilterSourceOrgIds(Context ctx, string formId, long destOrgId)
        {
            // Opens the service for the source organization filter.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Returns a HashSet<long>, so each organization ID appears at most once in the
                // result.
                return service.GetFilterSourceOrgIds(ctx, formId, destOrgId);
            }
            finally
            {
                // Closes the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetFilterHasAllocatedSourceIds(Context, string, long)

        /// <summary>
        /// <para>基础资料下分，记录校验是否已分配</para>
        /// </summary>
        /// 
        /// <param name="ctx">上下文</param>
        /// <param name="formId">基础资料标识</param>
        /// <param name="destOrgId">目标组织</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception> 
        public static HashSet<string> GetFilterHasAllocatedSourceIds(Context ctx, string formId, long destOrgId)
        {
            // Opens the service for the allocated-source filter.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);

            try
            {
                // Same inputs as GetFilterSourceOrgIds, but the result is a HashSet<string> of
                // source IDs rather than organization IDs.
                return service.GetFilterHasAllocatedSourceIds(ctx, formId, destOrgId);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetBaseDataControlPolicyOrgs(Context, string)

        /// <summary>
        /// 获取基础资料管控的创建组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">基础资料标识</param>
        public static Dictionary<long, HashSet<long>> GetBaseDataControlPolicyOrgs(Context ctx, string formId)
        {
            // Opens the service for the control policy organizations lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // The Dictionary<long, HashSet<long>> comes straight from the service. Each key
                // maps to a set, so the values under one key cannot repeat.
                return service.GetBaseDataControlPolicyOrgs(ctx, formId);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetForbidOrgIds(Context)

        /// <summary>
        /// <para>获取Kis上，在集团小助手中禁用的组织。</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static List<long> GetForbidOrgIds(Context ctx)
        {
            // Opens the service for the forbidden organization lookup.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // Takes only ctx. The List<long> of organization IDs is returned exactly as the
                // service produced it.
                return service.GetForbidOrgIds(ctx);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.NeedAllocateMaterial(Context, Dictionary<string, string>, long)

        /// <summary>
        /// <para>申请分配 ：获取构成单数据类型为分配的物料</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="dicMaterialNumbers"><para>数据集合</para></param>
        /// <param name="mainOrgId"><para>主组织</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static NeedAllocateInfos NeedAllocateMaterial(Context ctx, Dictionary<string, string> dicMaterialNumbers, long mainOrgId)
        {
            // Opens the service for the material allocation check.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // dicMaterialNumbers and mainOrgId are forwarded unchanged. The NeedAllocateInfos
                // result is built by the service.
                return service.NeedAllocateMaterial(ctx, dicMaterialNumbers, mainOrgId);
            }
            finally
            {
                // Closes the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.InsertAllocateLog(Context, string, int, int, string)

        /// <summary>
        /// <para>插入分配日志</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="baseId"><para>动态单据标识</para></param>
        /// <param name="seq"><para>序号</para></param>
        /// <param name="langSeq"><para>目标组织语言序号</para></param>
        /// <param name="runWay"><para>执行途径</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static void InsertAllocateLog(Context ctx, string baseId, int seq, int langSeq, string runWay)
        {
            // Opens the service for writing an allocation log entry.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // seq and langSeq are both int, so their order at the call site matters and is not
                // checked here. The method returns nothing.
                service.InsertAllocateLog(ctx, baseId, seq, langSeq, runWay);
            }
            finally
            {
                // Releases the service even if the insert throws.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetAllocatedRecordFSourceId(Context, BusinessInfo, object[])

        /// <summary>
        /// <para>通过源单获取下分已经分配的数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="info"><para>业务对象</para></param>
        /// <param name="pkIds"><para>主键ID</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static object[] GetAllocatedRecordFSourceId(Context ctx, BusinessInfo info, object[] pkIds)
        {
            // Opens the service for the source-side lookup of allocated data.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // Takes the same arguments as GetAllocatedRecordFDesteId. Only the service method
                // differs, one starting from source records and the other from target records.
                return service.GetAllocatedRecordFSourceId(ctx, info, pkIds);
            }
            finally
            {
                // Closes the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetAllocatedRecordFDesteId(Context, BusinessInfo, object[])

        /// <summary>
        /// <para>通过目标单获取下分已经分配的数据</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文</para></param>
        /// <param name="info"><para>业务对象</para></param>
        /// <param name="pkIds"><para>主键ID</para></param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static object[] GetAllocatedRecordFDesteId(Context ctx, BusinessInfo info, object[] pkIds)
        {
            // Opens the service for the target-side lookup of allocated data.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // The object[] of keys goes in and an object[] from the service comes back, both
                // passed through untouched.
                return service.GetAllocatedRecordFDesteId(ctx, info, pkIds);
            }
            finally
            {
                // Releases the service.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetBaseDataControlCustomPlugIns(Context)

        /// <summary>
        /// 获取管控插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static List<BaseDataPolicyPlugIn> GetBaseDataControlCustomPlugIns(Context ctx)
        {
            // Opens the service for loading the control plug-ins.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // Takes only ctx. The List<BaseDataPolicyPlugIn> is returned as the service built
                // it, with no filtering here.
                return service.GetBaseDataControlCustomPlugIns(ctx);
            }
            finally
            {
                // Closes the service on both paths.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region IOrgService.GetUsedOrganizations(Context, long)

        /// <summary>
        /// <para>获取当前用户具有的组织</para>
        /// </summary>
        /// 
        /// <param name="ctx"><para>上下文实体</para></param>
        /// <param name="userId">当前用户</param>
        /// 
        /// <exception cref="KDBusinessException">当发生错误时引发此异常。</exception>
        public static List<OrganizationInfo> GetUsedOrganizations(Context ctx, long userId)
        {
            // Opens the service for the user's organizations.
            IOrganizationService service = ServiceFactory.GetService<IOrganizationService>(ctx);
            try
            {
                // Returns the List<OrganizationInfo> for userId. GetDefaultOrganizations above
                // returns a single OrganizationInfo for the same kind of key.
                return service.GetUsedOrganizations(ctx, userId);
            }
            finally
            {
                // Closes the service, which ends this method's one open-call-close sequence.
                ServiceFactory.CloseService(service);
            }
        }

        #endregion
    }
}
