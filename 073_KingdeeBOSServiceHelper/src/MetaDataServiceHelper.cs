/*
 * Static pass-through layer over the platform's metadata and view services. A typical method asks
 * ServiceFactory for an IMetaDataService bound to the caller's Context, forwards its arguments
 * unchanged, returns the service's result and hands the service back with
 * ServiceFactory.CloseService. Most methods put that close in a finally block, so it runs whether
 * the call succeeds or throws. The typed lookups for top classes, subsystems and release
 * parameters use IViewService instead: they load records of fixed forms and cast each
 * DynamicObject to its typed model. The GetFormMetaData overloads go through this class's own Load
 * overloads, and no static state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.ProductModel.KDElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 元数据服务帮助类
    /// </summary>
    /// <category>基础云</category>
    public static class MetaDataServiceHelper
    {
        /// <summary>
        /// 获取云之家格式的版本信息
        /// </summary>
        public static string GetFormTypeVersionFromMCAppCache(string areaCacheKey, string formId, int modelTypeId = 0)
        {
            // No Context parameter exists here, so the service comes from the string overload of
            // GetMetaDataService rather than the Context overload used by the other metadata calls
            // in this class.
            var svcMgr = ServiceFactory.GetMetaDataService("");
            // This try/finally pairing recurs through the class. Whatever the service call returns
            // or throws, the finally block runs and releases the service instance.
            try
            {
                // areaCacheKey, formId and modelTypeId go through as given. modelTypeId is 0 when
                // the caller omits it, and this helper attaches no meaning of its own to that
                // value.
                return svcMgr.GetFormTypeVersionFromMCAppCache(areaCacheKey, formId, modelTypeId);
            }
            finally
            {
                // Because the close sits in finally, an exception from the cache lookup still
                // releases the service before it leaves this method.
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 从数据库更新远程版本内存中的元数据版本
        /// </summary>
        /// <param name="ctx">上线文</param>
        /// <param name="formId">模板ID</param>
        /// <param name="modelTypeId">模板类型</param>
        /// <param name="version">版本号,可以为空，为空从数据库中直接读取版本号</param>
        public static void UpdateFormTypeVersion(Context ctx, string formId, int modelTypeId, string version)
        {
            // ctx is used twice: once to obtain the service and again as the first argument of the
            // call itself.
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // This helper does not test version for null or empty. How such a value is handled
                // is left entirely to the service.
                svcMgr.UpdateFormTypeVersion(ctx, formId, modelTypeId, version);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获取单据表单元数据的版本信息（包括主版本和补丁版本）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">单据表单元数据ID</param>
        /// <returns>包括主版本号和补丁版本的字符串</returns>
        public static string GetFormMetaDataVison(Context ctx, string formID)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The wrapper is named GetFormMetaDataVison but forwards to the service's
                // GetFormMetaDataVerion. The version string comes back without any parsing or
                // splitting into its parts.
                return svcMgr.GetFormMetaDataVerion(ctx, formID);
            }
            catch (Exception e)
            {
                // Any exception from the service goes back to the caller. The finally block still
                // releases the service before the exception leaves the method.
                throw (e);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获取自定义视图的版本号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="layoutViewID">自定义视图ID</param>
        /// <returns>自定义视图的版本号</returns>
        public static string GetLayoutViewVison(Context ctx, string layoutViewID)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Same shape as GetFormMetaDataVison, but keyed by a custom view id instead of a
                // form id.
                return svcMgr.GetLayoutViewVison(ctx, layoutViewID);
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 判断自定义视图是否存在
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="layoutViewID">自定义视图ID</param>
        /// <returns>表示自定义视图是否存在</returns>
        public static bool IsExistLayoutView(Context ctx, string layoutViewID)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The boolean from the service is returned directly. Nothing is cached here, so
                // each call reaches the service again.
                return svcMgr.IsExistLayoutView(ctx, layoutViewID);
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 根据表单标识，读取表单的元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">表单标识</param>
        /// <returns>表单的元数据对象</returns>
        public static FormMetadata GetFormMetaData(Context ctx, string formID)
        {
            // Goes through Load with bRuntime left at its default true. The cast to FormMetadata
            // throws InvalidCastException if the id resolves to another AbstractBusinessMetadata
            // subtype. A null result stays null.
            return (FormMetadata)Load(ctx, formID);
        }

        /// <summary>
        /// 根据表单标识，读取表单和自定义视图的元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">表单标识ID</param>
        /// <param name="layoutViewId">自定义视图ID</param>
        public static FormMetadata GetFormMetaData(Context ctx, string formID, string layoutViewId)
        {
            // The third argument is a string, so overload resolution picks Load(ctx, id,
            // layoutViewId, bRuntime) rather than the bool overload, again with bRuntime true. The
            // same cast rule applies to the result.
            return (FormMetadata)Load(ctx, formID, layoutViewId);
        }
        
        /// <summary>
        /// 根据基类标识读取元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="baseObjectId">对象标识</param>
        /// <param name="bLoadSubObject">是否加载子对象</param>
        /// <returns>基类元数据</returns>
        public static AbstractBusinessMetadata LoadBaseObjectMetaData(Context ctx, string baseObjectId, bool bLoadSubObject = false)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // bLoadSubObject is forwarded as given, and callers that omit it send false.
                return svcMgr.LoadBaseObjectMetaData(ctx, baseObjectId, bLoadSubObject);
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 根据模板类型，加载模板元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="modelTypeID">模板类型</param>
        /// <returns>表单的元数据</returns>
        public static FormMetadata CreateFormTemplate(Context ctx, int modelTypeID)
        {
            // Delegates to the ISV overload with null, which by that overload's own parameter note
            // adds no ISV and no ISV relation.
            return CreateFormTemplate(ctx, modelTypeID, null);
        }

        /// <summary>
        /// 根据模板类型和isv创建模板元数据（主要用于表单元数据初始化模板和模板同步服务后返回新建的模板）
        /// </summary>
        /// <param name="isv">不为空，增加ISV，同时增加ISV关系,userId参考：模板同步服务返回; 为空，不增加ISV,不增加ISV关系</param>
        public static FormMetadata CreateFormTemplate(Context ctx, int modelTypeID, ISV isv)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The template built by the service is held in a local and returned inside the
                // try. The finally block releases the service after the result is already in hand.
                var data = svcMgr.CreateFormTemplate(ctx, modelTypeID, isv);
                return data;
            }
            catch (Exception ex)
            {
                // Rethrows to the caller, and the finally block still closes the service.
                throw (ex);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #region 领域模型

        /// <summary>
		/// 获取领域模型
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="modelIds">模型ID</param>
        public static List<DomainModel> GetDomainModelList(Context ctx, List<int> modelIds)
        {
            // modelIds is forwarded as given; how a null or empty list is treated is decided by
            // the service.
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            var list = svcMgr.GetDomainModelList(ctx, modelIds);
            // The service is closed once the list has been fetched, and the same list object is
            // then returned to the caller.
            ServiceFactory.CloseService(svcMgr);
            return list;
        }

        /// <summary>
        /// 获取领域模型
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static List<DomainModel> GetDomainModelList(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Parameterless counterpart of the overload above: no id list is sent to the service.
            var list = svcMgr.GetDomainModelList(ctx);
            ServiceFactory.CloseService(svcMgr);
            return list;
        }

        #endregion

        #region 元数据存储
        /// <summary>
        /// 元数据保存
        /// </summary>
        /// <param name="ctx">上下文</param>
        ///<param name="metadata">要保存的元数据</param>
        public static void Save(Context ctx, AbstractBusinessMetadata metadata)
        {
            // Saves without an OperateOption. Use the overload below when operation options must
            // reach the service.
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                svcMgr.Save(ctx, metadata);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 元数据保存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="metadata">要保存的元数据</param>
        /// <param name="option">操作选项</param>
        public static void Save(Context ctx, AbstractBusinessMetadata metadata, OperateOption option)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // option travels along with the metadata. This helper neither creates a default
                // option nor inspects the one it is given.
                svcMgr.Save(ctx, metadata, option);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

		/// <summary>
        /// 元数据保存(IDE使用)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="metadata">要保存的元数据</param>
        public static IDEOperateResult SaveForIDE(Context ctx, AbstractBusinessMetadata metadata)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Unlike Save, the IDE variant returns an IDEOperateResult, so the outcome of the
                // save comes back to the caller as a value.
                return svcMgr.SaveForIDE(ctx, metadata);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 元数据保存(IDE使用)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="metadata">要保存的元数据</param>
        /// <param name="option">操作选项</param>
        public static IDEOperateResult SaveForIDE(Context ctx, AbstractBusinessMetadata metadata, OperateOption option)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Same as the two-argument SaveForIDE, with the OperateOption added to the service
                // call.
                return svcMgr.SaveForIDE(ctx, metadata, option);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }


        /// <summary>
        /// 创建一体化表单
        /// </summary>
        /// <param name="integrateParam">一体化参数</param>
        /// <returns>新表单ID</returns>
        public static string CopyAndSaveIntegratedBill(CreateIntegratedParam integrateParam)
        {
            // The Context is read from integrateParam itself, so integrateParam must not be null.
            // Reading .Context on null throws NullReferenceException before any service is
            // obtained.
            var svcMgr = ServiceFactory.GetMetaDataService(integrateParam.Context);
            try
            {
                // The new form id produced by the service is returned as is, with no check made on
                // it here.
                return svcMgr.CopyAndSaveIntegratedBill(integrateParam);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 绑定弹出列表和过滤方案
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void SaveLookupclass(Context ctx, AbstractBusinessMetadata metadata, string LookupClassID)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // metadata and LookupClassID are handed to the service together. This helper does
                // not check that the lookup class id fits the metadata.
                svcMgr.SaveLookupclass(ctx, metadata, LookupClassID);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 保存序时簿适应性配置
        /// </summary>
        public static void SaveMetaDataSeq(Context ctx, Dictionary<string, int> formIdSeqDic, string rootFormId)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // formIdSeqDic maps form ids to integer sequence values and goes through unchanged
                // with rootFormId. Being a Dictionary, it cannot carry the same form id twice.
                svcMgr.SaveMetaDataSeq(ctx, formIdSeqDic, rootFormId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #endregion

        #region 个性功能

        /// <summary>
        /// 更新单据元数据依赖的表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="metadata">单据元数据</param>
        public static void UpdateFormMetadataTable(Context ctx, FormMetadata metadata)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Forwards the form metadata so the service can update the tables it depends on. The
            // service is closed after the call returns.
            svcMgr.UpdateFormMetadataTable(ctx, metadata);
            ServiceFactory.CloseService(svcMgr);
        }

        #endregion 个性功能

        #region 元数据读取

        /// <summary>
        /// 元数据读取
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据标识</param>
        /// <param name="bRuntime">是否运行态</param>
        /// <returns>元数据对象</returns>
        public static AbstractBusinessMetadata Load(Context ctx, string id, bool bRuntime = true)
        {
            // The single-id GetFormMetaData overload, and through it the ById lookups further
            // down, read metadata via this method.
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // bRuntime defaults to true, and the flag is forwarded unchanged to the service's
                // Load.
                AbstractBusinessMetadata meta = svcMgr.Load(ctx, id, bRuntime);
                return meta;
            }
            catch
            {
                // The bare throw rethrows the original exception object. The finally block then
                // releases the service.
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 元数据读取
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据标识</param>
        /// <param name="layoutViewId">自定义视图ID</param>
        /// <param name="bRuntime">是否运行态</param>
        /// <returns>元数据对象包含自定义视图信息</returns>
        public static AbstractBusinessMetadata Load(Context ctx, string id, string layoutViewId, bool bRuntime = true)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Used by the three-argument GetFormMetaData. layoutViewId and bRuntime pass
                // through unchanged alongside id.
                AbstractBusinessMetadata meta = svcMgr.Load(ctx, id, layoutViewId, bRuntime);
                return meta;
            }
            catch
            {
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 加载指定XML
        /// </summary>
        public static AbstractBusinessMetadata PreLoad(Context ctx, string id, string xml)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The caller supplies the xml text directly, together with id. Any parsing of that
                // text, and any failure on it, happens inside the service.
                AbstractBusinessMetadata meta = svcMgr.PreLoad(ctx, id, xml);
                return meta;
            }
            catch
            {
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 元数据读取(已经合并扩展模型)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据标识</param>
        /// <param name="extendFormIds">对指定的扩展模型进行合并，优先级：数组大的-》数组小的，例如：{"_isv2","_isv1"}
        /// extendFormIds 数组前面的内容优先级大于后面的优先级，也就是优先级：[0]->[length-1]</param>
        /// <returns>元数据对象</returns>
        public static AbstractBusinessMetadata Merge(Context ctx, string id, string[] extendFormIds)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // extendFormIds is forwarded in the caller's order, with no sorting or removal of
                // duplicates. Position in the array decides which extension takes precedence.
                AbstractBusinessMetadata meta = svcMgr.Merge(ctx, id, extendFormIds);
                return meta;
            }
            catch
            {
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// Load variant that also sends modelTypeId to the service. bRuntime defaults to true and
        /// the service is closed in finally, just as in Load.
        /// </summary>
        public static AbstractBusinessMetadata LoadByModelTypeId(Context ctx, string id, int modelTypeId, bool bRuntime = true)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                AbstractBusinessMetadata meta = svcMgr.LoadByModelTypeId(ctx, id, modelTypeId, bRuntime);
                return meta;
            }
            catch
            {
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #endregion 元数据读取

        #region 元数据 - 元数据删除

        /// <summary>
        /// 删除元数据对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">元数据标识</param>
        /// <param name="currentIsv">ISV类型</param>
        public static void Delete(Context ctx, string formId, ISV currentIsv = null)
        {
            // currentIsv is null when omitted and is forwarded that way. The service is closed
            // after the delete call returns.
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            svcMgr.Delete(ctx, formId, currentIsv);
            ServiceFactory.CloseService(svcMgr);
        }

        #endregion 元数据 - 元数据删除

        #region 基础信息查询

        /// <summary>
        /// 根据服务器上下文，获取顶级分类数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>生成的顶级分类集合</returns>
        public static List<Kingdee.BOS.Core.Metadata.SystemElement.TopClass> GetTopClasses(Context ctx)
        {
            // Loads every record of the BOS_TopClass form through the view service with no filter.
            // The order of the result array carries over into the list.
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            DynamicObject[] dyas = svcMgr.Load(ctx, "BOS_TopClass");
            List<TopClass> topClassS = new List<TopClass>();
            foreach (DynamicObject dya in dyas)
            {
                // Each DynamicObject is converted to a TopClass by an explicit cast. An empty
                // array yields an empty list.
                topClassS.Add((TopClass)dya);

            }
            return topClassS;
        }

        /// <summary>
        /// 根据服务器上下文，获取顶级分类数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>生成的顶级分类集合</returns>
        public static TopClass GetTopClassByID(Context ctx, string sClassID)
        {
            // The form metadata is loaded first because LoadSingle needs the form's dynamic object
            // type to build the record. That load goes through GetFormMetaData, so it runs with
            // bRuntime true.
            FormMetadata meta = GetFormMetaData(ctx, "BOS_TopClass");
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            // LoadSingle fetches the single record identified by sClassID, shaped by the type from
            // BusinessInfo.GetDynamicObjectType().
            DynamicObject dy = svcMgr.LoadSingle(ctx, sClassID, meta.BusinessInfo.GetDynamicObjectType());

            // The service is released before the cast. The cast works on the already loaded object
            // and no longer needs the service.
            ServiceFactory.CloseService(svcMgr);
            return (TopClass)dy;
        }

        /// <summary>
        /// 根据服务器上下文，获取顶级子系统数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>生成的顶级分类集合</returns>
        public static List<SubSystem> GetSubSystems(Context ctx)
        {
            // Same approach as GetTopClasses, reading every BOS_SubSystem record with no filter,
            // so records with any FVISIBLE value are included. GetVisibleSubSystems further down
            // adds a visibility filter.
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            DynamicObject[] dyas = svcMgr.Load(ctx, "BOS_SubSystem");
            List<SubSystem> subSystems = new List<SubSystem>();
            foreach (DynamicObject dya in dyas)
            {
                subSystems.Add((SubSystem)dya);

            }
            return subSystems;
        }

        /// <summary>
        /// 根据服务器上下文，获取升级参数数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>生成的顶级分类集合</returns>
        public static List<ReleaseParameter> GetReleaseParameters(Context ctx)
        {
            // Reads every BOS_ReleaseParameter record with no filter and casts each to
            // ReleaseParameter, keeping the order the service returns.
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            DynamicObject[] dyas = svcMgr.Load(ctx, "BOS_ReleaseParameter");
            List<ReleaseParameter> releaseParameters = new List<ReleaseParameter>();
            foreach (DynamicObject dya in dyas)
            {
                releaseParameters.Add((ReleaseParameter)dya);
            }
            return releaseParameters;
        }

        /// <summary>
        /// 根据服务器上下文，获取子系统数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>子系统</returns>
        public static SubSystem GetSubSystemByID(Context ctx, string sSubsystemID)
        {
            // Mirrors GetTopClassByID for subsystems. The BOS_SubSystem metadata must be loaded
            // first so LoadSingle has the object type for the record identified by sSubsystemID.
            FormMetadata meta = GetFormMetaData(ctx, "BOS_SubSystem");
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            DynamicObject dy = svcMgr.LoadSingle(ctx, sSubsystemID, meta.BusinessInfo.GetDynamicObjectType());

            // Released before the cast to SubSystem, which only touches the object already loaded.
            ServiceFactory.CloseService(svcMgr);
            return (SubSystem)dy;
        }

        /// <summary>
        /// 获取对象集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="oFilter">过滤条件</param>
        /// <returns>对象集合</returns>
        public static List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjects(Context ctx, LookUpObjectFilter oFilter)
        {
            // oFilter goes unchanged to the service's GetLookupObjects. GetLookupObjectsRuntime
            // below takes the same filter type but calls the service's runtime method.
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            var list = svcMgr.GetLookupObjects(ctx, oFilter);
            ServiceFactory.CloseService(svcMgr);
            return list;
        }

        /// <summary>
        /// 获取对象集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="oFilter">过滤条件</param>
        /// <returns>对象集合</returns>
        public static List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjectsRuntime(Context ctx, LookUpObjectFilter oFilter)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Same filter and result shape as GetLookupObjects, routed to the service's
            // GetLookupObjectsRuntime.
            var list = svcMgr.GetLookupObjectsRuntime(ctx, oFilter);
            ServiceFactory.CloseService(svcMgr);
            return list;
        }

        #endregion 基础信息查询

        #region 元数据类型管理

        /// <summary>
        /// 获取元数据数据验证相关设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>数据验证类型对象集合</returns>
        /// <remarks>为了支持ISV的扩展，将数据验证设置作为元数据数据，而不再是硬编码了</remarks>
        public static List<FormValidationType> GetFormValidationTypes(Context ctx)
        {
            // The service's list of validation types is returned straight from the call.
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            return svcMgr.GetFormValidationTypes(ctx);
        }

        /// <summary>
        /// 获得条目ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="elementType">元素类型ID</param>
        /// <returns>条目管理器</returns>
        public static BarDataManager GetMenuTemplates(Context ctx, int elementType)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // elementType is forwarded as an int element type id. The BarDataManager built by the
            // service is returned after the service is closed.
            BarDataManager datas = svcMgr.GetMenuTemplates(ctx, elementType);
            ServiceFactory.CloseService(svcMgr);
            return datas;
        }

        /// <summary>
        /// 获取枚举元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>枚举元数据列表</returns>
        public static List<DynamicObject> GetEnumObjectList(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Enum metadata comes back as raw DynamicObject items. No conversion to a typed model
            // is done here, unlike the top-class and subsystem helpers.
            var list = svcMgr.GetEnumObjectList(ctx);
            ServiceFactory.CloseService(svcMgr);
            return list;
        }

        #region 已删除的枚举元数据列表
        /// <summary>
        /// 获取已删除的枚举元数据列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>已删除的枚举元数据列表</returns>
        public static List<EnumObjectHIS> GetRecycleEnumObjectList(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The recycled-enum list comes from the service, and closing happens in finally.
                return svcMgr.GetRecycleEnumObjectList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 将正在使用的枚举元数据删除
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumTypeId">元数据ID</param>
        /// <returns>是否成功</returns>
        public static bool AddEnumObjectToRecycle(Context ctx, string enumTypeId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Moves an in-use enum to the recycle state and returns the service's success
                // flag. RecoverEnumObject below is the reverse step for the same kind of
                // enumTypeId.
                return svcMgr.AddEnumObjectToRecycle(ctx, enumTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 恢复已删除的枚举元数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumTypeId">枚举类型ID</param>
        /// <returns>是否成功</returns>
        public static bool RecoverEnumObject(Context ctx, string enumTypeId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Restores an enum previously recycled with AddEnumObjectToRecycle. The boolean
                // reports the service's outcome.
                return svcMgr.RecoverEnumObject(ctx, enumTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        #endregion



        /// <summary>
        /// 检查枚举同一DEVSERVICENAME下名称是否相同(根据metaname和DEVSERVICENAME)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumObj">枚举动态对象</param>
        /// <returns>Name重复的EnumTypeID</returns>
        public static string CheckEnumObjectNameExists(Context ctx, DynamicObject enumObj)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // enumObj is passed whole, so the service reads both the name and the
                // DEVSERVICENAME from it. What comes back when no conflict exists is decided by
                // the service.
                return svcMgr.CheckEnumObjectNameExists(ctx, enumObj);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #endregion

        #region 菜单
        /// <summary>
        /// 发布单据菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="publishFormList">发布单据列表</param>
        public static void PublishFormMenu(Context ctx, List<MenuPublishInfo> publishFormList)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // PublishFormMenu and UnPublishFormMenu are counterparts taking the same
            // MenuPublishInfo list type. Here the list goes to the service unchanged.
            svcMgr.PublishFormMenu(ctx, publishFormList);
            ServiceFactory.CloseService(svcMgr);
        }

        /// <summary>
        /// 取消发布单据菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="unPublishFormList">取消发布单据列表</param>
        public static void UnPublishFormMenu(Context ctx,
            List<MenuPublishInfo> unPublishFormList)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // The unpublish list is forwarded as given, and the service is closed after the call
            // returns.
            svcMgr.UnPublishFormMenu(ctx, unPublishFormList);
            ServiceFactory.CloseService(svcMgr);
        }

        /// <summary>
        /// 获取单据发布状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">单据元</param>
        public static bool GetFormPublishStatus(Context ctx, string formID)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // The publish status comes back as a bool and is returned once the service is closed.
            bool publishStatus = svcMgr.GetFormPublishStatus(ctx, formID);
            ServiceFactory.CloseService(svcMgr);
            return publishStatus;
        }

        /// <summary>
        /// 设置发布表单菜单明细功能是否可见
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="formID">元数据单据全局唯一标识</param>
        /// <param name="visible">是否可见</param>
        public static bool SetPublishedDetailFuncVisible(Context ctx, string formID, BOSEnums.Enum_ConsoleVisible visible)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // visible is a BOSEnums.Enum_ConsoleVisible value rather than a bool, while the result
            // is the service's boolean.
            bool result = svcMgr.SetPublishedDetailFuncVisible(ctx, formID, visible);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        #endregion

        #region 查看引用功能
        /// <summary>
        /// 获取所有的菜单功能列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>菜单功能列表</returns>
        public static List<ConsoleSubFunc> GetSubFuncList(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Returns the console sub-function list exactly as the service produces it. Nothing is
            // filtered here.
            var result = svcMgr.GetSubFuncList(ctx);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 是否有其他对象继承当前对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">对象ID</param>
        /// <returns>是否存在其他继承对象</returns>
        public static bool IsExistSubClass(Context ctx, string id)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // IsExistSubClass and IsExistRef below differ only in the service method they call:
            // this one checks inheritance, the other checks references.
            var result = svcMgr.IsExistSubClass(ctx, id);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 是否有其他对象引用当前对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">对象ID</param>
        /// <returns>是否存在其他引用对象</returns>
        public static bool IsExistRef(Context ctx, string id)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            var result = svcMgr.IsExistRef(ctx, id);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 获取当前对象引用的对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据ID</param>
        /// <returns>元数据ID集合</returns>
        public static List<string> GetRefMetaObject(Context ctx, string id)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Returns ids of objects that id itself refers to. This is the opposite direction from
            // IsExistRef, which asks whether anything refers to id.
            var result = svcMgr.GetRefMetaObject(ctx, id);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 获得已删除但仍有数据的基础资料的动态数据集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">元数据ID</param>
        /// <returns>动态数据集</returns>
        public static DynamicObjectCollection ListBaseDataDelException(Context ctx, string formId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // This method and ListBaseDataReference below both return a DynamicObjectCollection
            // for a formId, but call different service methods.
            var result = svcMgr.ListBaseDataDelException(ctx, formId);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 获得已删除但仍有数据的基础资料的动态数据集==查看引用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">FormId</param>
        public static DynamicObjectCollection ListBaseDataReference(Context ctx, string formId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Same pattern as ListBaseDataDelException, forwarding formId to the service's
            // ListBaseDataReference.
            var result = svcMgr.ListBaseDataReference(ctx, formId);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }
        #endregion

        #region 根据枚举ID判断是否是预置枚举
        /// <summary>
        /// 根据枚举ID判断是否是预置枚举
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumid">枚举id</param>
        /// <returns>true预置枚举false自定义枚举</returns>
        public static bool IsPresetEnumType(Context ctx, string enumid)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // enumid is forwarded, and the service decides between preset and custom. Closing
                // happens in finally.
                return svcMgr.IsPresetEnumType(ctx, enumid);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        #endregion

        #region 根据id判断元数据类型是否存在
        /// <summary>
        /// 根据id判断元数据类型是否存在
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">id</param>
        /// <param name="modelTypeId">模板类型</param>
        /// <returns>true存在,false不存在</returns>
        public static bool IsExistMetaObjectType(Context ctx, string id, int modelTypeId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Overload that also passes modelTypeId. The two-argument overload below checks by
                // id alone.
                return svcMgr.IsExistMetaObjectType(ctx, id, modelTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        /// <summary>
        /// 根据id判断元数据类型是否存在
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">id</param>
        /// <returns>true存在,false不存在</returns>
        public static bool IsExistMetaObjectType(Context ctx, string id)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Checks by id only, with no model type sent to the service.
                return svcMgr.IsExistMetaObjectType(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        #endregion

        #region 获得该菜单下已经配置了哪些物理菜单节点（单据、基础资料）

        /// <summary>
        /// 根据子功能ID获得已发布列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subFuncID">子功能ID</param>
        /// <returns>已发布列表</returns>
        public static List<MenuPublishInfo> GetMenuPublishList(Context ctx, string subFuncID)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // subFuncID selects which sub-function's published list the service returns.
            var result = svcMgr.GetMenuPublishList(ctx, subFuncID);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        /// <summary>
        /// 查出单据功能中包含子功能的单据
        /// </summary>
        /// <remarks>如果单据在控制台的一级菜单中，但是该菜单又是有子菜单的，那么它仍然不算直接配置在控制台中</remarks>
        /// <param name="ctx">上下文</param>
        /// <param name="strSubFuncID">子功能ID</param>
        /// <returns>控制台详细功能列表</returns>
        public static List<ConsoleDetailFunc> GetConsoleDetailFunc(Context ctx, string strSubFuncID)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The rule in the remarks is applied by the service. This wrapper only forwards
                // strSubFuncID and closes the service in finally.
                return svcMgr.GetConsoleDetailFunc(ctx, strSubFuncID);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #endregion

        #region 单据条目模板相关服务

        /// <summary>
        /// 获取单据模板可用的条目模板后更新领域模型中可用的特征 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="barDataManager">条目管理器</param>
        /// <param name="domainModel">领域模型</param>
        /// <param name="elementTypeID">元素类型Id</param>
        public static void UpdateBarItemTmplate(Context ctx, BarDataManager barDataManager, DomainModel domainModel,
                                         int elementTypeID)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Nothing is returned, so any effect shows only through what the service does with
            // barDataManager, domainModel and elementTypeID.
            svcMgr.UpdateBarItemTmplate(ctx, barDataManager, domainModel, elementTypeID);
            ServiceFactory.CloseService(svcMgr);

        }
        #endregion

        #region 元数据模板管理

        /// <summary>
        /// 元数据是否存在和用户可修改
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据标识</param>
        /// <param name="currentIsv">ISV类型</param>
        /// <returns>是否成功</returns>
        public static bool CanEdit(Context ctx, string id, ISV currentIsv)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // currentIsv is passed as given. The single boolean answer for both existence and
            // editability comes from the service.
            var result = svcMgr.CanEdit(ctx, id, currentIsv);
            ServiceFactory.CloseService(svcMgr);
            return result;
        }
        #endregion

        #region 转换服务
        /// <summary>
        /// <para>获取单据转换过程ID</para>
        /// <para>单据转换细节设计转移到 ConvertServiceHelper 中，本方法已过期</para>
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceFormID">来源单据FormID</param>
        /// <param name="targetFormID">目标单据FormID</param>
        /// <returns>转换过程ID</returns>
        [Obsolete("该方法已迁移到ConvertServiceHelper中，建议尽量使用ConvertServiceHelper中对应定义的方法。")]
        public static string GetConvertFlowID(Context ctx, string sourceFormID, string targetFormID)
        {
            // Marked Obsolete, so callers are warned at build time, but the call still works: both
            // form ids go to the metadata service and its flow id is returned.
            var metaService = ServiceFactory.GetMetaDataService(ctx);
            var result = metaService.GetConvertFlowID(ctx, sourceFormID, targetFormID);
            ServiceFactory.CloseService(metaService);
            return result;
        }

        /// <summary>
        /// <para>获取单据转换规则</para>
        /// <para>单据转换细节设计转移到 ConvertServiceHelper 中，本方法已过期</para>
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceFormID">来源的单据</param>
        /// <param name="targetFormID">目标单据</param>
        /// <returns>单据转换规则</returns>
        [Obsolete("该方法已迁移到ConvertServiceHelper中，建议尽量使用ConvertServiceHelper中对应定义的方法。")]
        public static List<ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID, string targetFormID)
        {
            var metaService = ServiceFactory.GetMetaDataService(ctx);
            // Also obsolete. Returns the ConvertRuleElement list for the source and target forms
            // as the service builds it.
            List<ConvertRuleElement> result = metaService.GetConvertRules(ctx, sourceFormID, targetFormID);
            ServiceFactory.CloseService(metaService);
            return result;
        }


        /// <summary>
        /// <para>业务插件获取列表选中单据转换信息</para>
        /// <para>单据转换细节设计转移到 ConvertServiceHelper 中，本方法已过期</para>
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="op">操作枚举</param>
        /// <param name="formID">单据ID</param>
        /// <returns>单据转换清单</returns>
        [Obsolete("该方法已迁移到ConvertServiceHelper中，建议尽量使用ConvertServiceHelper中对应定义的方法。")]
        public static List<ConvertBillElement> GetConvertBills(Context ctx, FormOperationEnum op, string formID)
        {
            var metaService = ServiceFactory.GetMetaDataService(ctx);
            // Also obsolete. op and formID select which conversion bills the service lists.
            List<ConvertBillElement> result = metaService.GetConvertBills(ctx, op, formID);
            ServiceFactory.CloseService(metaService);
            return result;
        }
        #endregion
        #region WebServer首页图标

        /// <summary>
        /// 获取全部webServer有效首页图标列表
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <returns>作废</returns>
        public static List<string> GetWebServerImageKeyList(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // The service method takes no Context, so ctx is used only to obtain the service
            // instance.
            var result = svcMgr.GetWebServerImageKeyList();
            ServiceFactory.CloseService(svcMgr);
            return result;
        }

        #endregion

        #region 其他
        /// <summary>
        /// 更新所有元数据缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void UpdateAllObjectTypeCache(Context ctx)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            // Asks the service to refresh all object-type caches. Nothing is returned, so a
            // failure shows up only as an exception.
            svcMgr.UpdateAllObjectTypeCache(ctx);
            ServiceFactory.CloseService(svcMgr);

        }

        /// <summary>
        /// 获取指定继承表单（业务模板或者插件模板）的扩展模板标识集合
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="specificFormId">指定元数据标识</param>
        /// <returns>
        /// 如果specificFormId是单据模型，返回的是扩展此表单的插件模型标识列表；
        /// 如果specificFormId是插件模型，返回的是被此扩展的单据模型标识列表
        /// </returns>
        public static List<string> GetExtendObjectTypeId(Context ctx, string specificFormId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Which direction the returned ids point depends on whether specificFormId is a
                // business model or a plug-in model. The wrapper does not distinguish the two.
                return svcMgr.GetExtendObjectTypeId(ctx, specificFormId);
            }
            catch
            {
                throw;
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 根据单据模型标识，获取kde节点信息
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="formId">待加载的元数据</param>
        public static FormInfo GetFormInfoByFormId(Context ctx, string formId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // formId selects the form, and the FormInfo built by the service is returned
                // unchanged.
                return svcMgr.GetFormInfoByFormId(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 反序列化为任意元数据对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="modelTypeID">模型类型</param>
        /// <param name="xml">被反序列化的xml</param>
        /// <param name="baseMetadata">基类元数据对象(必须是扩展的元数据，可以提高序列化速度)</param>
        /// <returns>返回的元数据对象</returns>
        public static AbstractBusinessMetadata DeserializeFromString(Context ctx, int modelTypeID, string xml,
            AbstractBusinessMetadata baseMetadata)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // modelTypeID tells the service which metadata type to produce from xml, and
                // baseMetadata is forwarded with them.
                return svcMgr.DeserializeFromString(ctx, modelTypeID, xml, baseMetadata);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获取控件界面权限
        /// </summary>
        public static List<FieldFuncControlInfo> GetFieldFuncControlInfos(Context ctx, string formId, string controlType)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // controlType is a plain string and is forwarded as given alongside formId.
                return svcMgr.GetFieldFuncControlInfos(ctx, formId, controlType);

            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }

        }

        /// <summary>
        /// 构造在数据库中运行的sql语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterObj">标准过滤对象</param>
        /// <param name="now">当前时间</param>
        /// <param name="returnSQL">是否递归返回sql</param>
        /// <param name="ignoreBlandValue">比较时是否忽略空值，用于大于小于时无效</param>
        /// <returns>生成的Sql语句</returns>
        public static string BuildFilterSQL(Context ctx, FilterObject filterObj,
            DateTime? now, bool returnSQL, bool ignoreBlandValue)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // now is nullable and passes through as is, null included. returnSQL and
                // ignoreBlandValue are forwarded without change, and the SQL text is returned, not
                // executed here.
                return svcMgr.BuildFilterSQL(ctx, filterObj, now, returnSQL, ignoreBlandValue);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 【菜单维护打开后获取菜单树数据&amp;元数据维护-按应用搜索扩展+新建扩展】
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="subsystemIDs">子系统ID(为Null/表示全部)</param>
        /// <param name="modelTypes">模板类型集合(为Null/表示全部)</param>
        /// <param name="isTempalte">是否为取模板(取模板和非模板的数据)</param>
        /// <returns>表单类型数组</returns>
        public static DynamicObject[] GetObjectTypes(Context ctx, List<string> subsystemIDs, List<int> modelTypes, bool isTempalte)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // A null subsystemIDs or modelTypes list is forwarded as null, so the "all"
                // meaning in the parameter notes reaches the service intact.
                return svcMgr.GetObjectTypes(ctx, subsystemIDs, modelTypes, isTempalte);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 元数据维护点击新增继承查询元数据信息（元数据维护没有细分权限，允许操作的则返回所有类型）
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <returns>继承元数据模板</returns>
        public static DynamicObject[] GetTempInheritObjectTypes(Context ctx)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Only ctx is sent. Which inheritable types come back is decided entirely by the
                // service.
                return svcMgr.GetTempInheritObjectTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 过滤停用或者停用到回收站的业务模型
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        public static HashSet<string> GetDisableInheritObjectTypes(Context ctx)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The excluded business models come back as a HashSet of strings, so callers can
                // test membership quickly. GetDisableExtendObjectTypes below does the same for
                // plug-in models.
                return svcMgr.GetDisableInheritObjectTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 过滤停用或者停用到回收站的插件模型
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        public static HashSet<string> GetDisableExtendObjectTypes(Context ctx)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Plug-in model counterpart of GetDisableInheritObjectTypes, also returned as a
                // HashSet.
                return svcMgr.GetDisableExtendObjectTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获得禁用继承的模型和对应的提示信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static Dictionary<string, string> GetInheritShowMessageObjectTypes(Context ctx)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Returns a string-to-string map of models with their messages for inheritance.
                // GetExtendShowMessageObjectTypes below is the extension counterpart.
                return svcMgr.GetInheritShowMessageObjectTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获得禁用扩展的模型和对应的提示信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static Dictionary<string, string> GetExtendShowMessageObjectTypes(Context ctx)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Extension counterpart of GetInheritShowMessageObjectTypes, with the same
                // dictionary shape.
                return svcMgr.GetExtendShowMessageObjectTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        public static DynamicObject[] QueryObjectType(Context ctx, string queryVal)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // queryVal is forwarded as raw text, and how it is matched is decided by the
                // service.
                return svcMgr.QueryObjectType(ctx, queryVal);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 更新元数据类型的扩展名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">元数据类型ID</param>
        public static bool UpdateObjectTypeExtName(Context ctx, string id)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // id names the metadata type whose extension name the service updates. The
                // service's boolean result is returned.
                return svcMgr.UpdateObjectTypeExtName(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 更新主版本号
        /// (原先是改变子类主版本号时，父类也会跟着更新主版本号，
        ///  因父子类的主版本号并不存在关联关系，故取消该功能。)
        /// 扩展与基类主版本号不一致时，无法进行同步
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void UpdateMainVersion(Context ctx, string id)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Only id is sent to the service. No related ids are computed or updated by this
                // helper.
                svcMgr.UpdateMainVersion(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获取历史记录信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="objectId">元数据ID</param>
        /// <param name="objectType">元数据类型ID</param>
        /// <returns>历史记录信息</returns>
        public static DynamicObjectCollection GetMetadataLog(Context ctx, string objectId, int objectType)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // objectId and the int objectType together pick which history list the service
                // returns.
                return svcMgr.GetMetadataLog(ctx, objectId, objectType);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获取历史记录详细信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pkId">历史记录的Pk</param>
        /// <param name="objectType">元数据类型ID</param>
        /// <returns>历史记录详细信息</returns>
        public static string GetMetadataLogDetail(Context ctx, int pkId, int objectType)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // pkId identifies one history record and objectType gives its type. The detail
                // comes back as a string.
                return svcMgr.GetMetadataLogDetail(ctx, pkId, objectType);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 新增元数据历史记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dynamicObject">历史记录实体</param>
        public static void AddMetaDataLog(Context ctx, DynamicObject dynamicObject)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The log entity is built by the caller as a DynamicObject and handed to the
                // service as given.
                svcMgr.AddMetaDataLog(ctx, dynamicObject);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 复制重大修改记录到扩展
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pk">主键</param>
        /// <param name="userId">扩展Id</param>
        public static void CopyMetaDataLog(Context ctx, string pk, long userId)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // pk is a string here, while GetMetadataLogDetail takes an int key. userId is a
                // long.
                svcMgr.CopyMetaDataLog(ctx, pk, userId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 获得元数据重大修改记录的语言
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pk">主键</param>
        /// <returns>元数据重大修改记录的语言</returns>
        public static LocaleValue GetMetaDataLogLang(Context ctx, string pk)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Returns the LocaleValue the service holds for the record identified by pk.
                return svcMgr.GetMetaDataLogLang(ctx, pk);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        #endregion

        /// <summary>
        /// 根据服务器上下文，获取应用系统数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <returns>生成的应用系统集合</returns>
        public static List<SubSystem> GetVisibleSubSystems(Context ctx)
        {
            IViewService svcMgr = ServiceFactory.GetViewService(ctx);
            // The OQL filter keeps a subsystem when FVISIBLE is null or non-zero, so only an
            // explicit 0 hides it. For rows with FVISIBLE 1, null and 0, the first two come back.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter("FVISIBLE IS NULL OR FVISIBLE <> 0");
            // This Load call passes the form id, a null third argument and the filter.
            // GetSubSystems uses the shorter overload with no filter.
            DynamicObject[] dyas = svcMgr.Load(ctx, "BOS_SubSystem", null, filter);
            List<SubSystem> subSystems = new List<SubSystem>();
            // A null result is turned into an empty list, so callers can iterate without a null
            // check of their own.
            if (dyas == null)
            {
                return subSystems;
            }
            foreach (DynamicObject dya in dyas)
            {
                // Each visible record is cast to SubSystem, in the order the service returned
                // them.
                subSystems.Add((SubSystem)dya);

            }
            return subSystems;
        }

        /// <summary>
        /// 根据服务器上下文，获取顶级管理单元，子系统，元数据类型数据
        /// </summary>
        /// <param name="ctx">当前上下文对象</param>
        /// <param name="subsystemIDs">子系统ID</param>
        /// <param name="modelTypes">模板类型集合</param>
        /// <param name="dataRuleFormIdList">数据规则</param>
        public static DynamicObject[] GetObjectTypeWithDataRule(Context ctx, List<string> subsystemIDs,
            List<int> modelTypes, bool isTempalte, List<string> dataRuleFormIdList)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Same arguments as GetObjectTypes plus dataRuleFormIdList, all forwarded
                // unchanged.
                return svcMgr.GetObjectTypeWithDataRule(ctx, subsystemIDs, modelTypes, isTempalte, dataRuleFormIdList);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }

        }

        #region 提示信息管理

        /// <summary>
        /// 删除提示信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">元数据标识</param>
        /// <param name="currentIsv">ISV类型</param>
        public static void DeleteWarnObject(Context ctx, string formId, ISV currentIsv)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // currentIsv has no default here, unlike Delete, so callers must pass it
                // explicitly.
                svcMgr.DeleteWarnObject(ctx, formId, currentIsv);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        #endregion

        /// <summary>
        /// 根据枚举id删除表单缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumTypeId">枚举id</param>
        /// <remarks>修改枚举时，需要删除所有用到该枚举的表单的缓存，否则一直读取缓存的旧数据，界面显示不正确</remarks>
        public static void UpdateMetaCacheByEnumTypeId(Context ctx, string enumTypeId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Only enumTypeId is sent. Finding the forms whose caches depend on that enum is
                // the service's job.
                svcMgr.UpdateMetaCacheByEnumTypeId(ctx, enumTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 2010修改元数据检测
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据</param>
        /// <param name="para">检测方式：2010->5.0 ; 检查哪些属性</param>
        /// <returns>修改的属性列表</returns>
        public static List<MetaChangeModel> GetMetaChangeList(Context ctx, string formId, MetaChangeParameter para)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // para carries the check mode and the properties to inspect. The change list is
                // returned as the service builds it.
                return svcMgr.GetMetaChangeList(ctx, formId, para);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
        /// <summary>
        /// 获取继承的层次结构
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据</param>
        /// <returns>继承的层次结构</returns>
        public static List<ObjectTypeNode> GetObjectTypeNodes(Context ctx, string formId)
        {
            IMetaDataService svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // Returns the inheritance hierarchy of formId as ObjectTypeNode items, in the
                // order the service produces.
                return svcMgr.GetObjectTypeNodes(ctx, formId);

            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 导出枚举类型SQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumTypeId">枚举类型ID</param>
        /// <returns>导出的SQL语句</returns>
        public static string ExportEnumTypeSQL(Context ctx, string enumTypeId)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // The SQL for the enum type is returned as text and is not executed here.
                return svcMgr.ExportEnumTypeSQL(ctx, enumTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }

        /// <summary>
        /// 是否存在查看权限FID
        /// </summary>
        /// <param name="ctx">上下文实体</param>
        /// <param name="fid">权限FID</param>
        /// <returns>true表示存在，false表示不存在</returns>
        public static bool IsExistsViewPermissionItem(Context ctx, string fid)
        {
            var svcMgr = ServiceFactory.GetMetaDataService(ctx);
            try
            {
                // fid is a string permission id. The existence check is done by the service, and
                // its boolean is returned after the finally block releases the service.
                return svcMgr.IsExistsViewPermissionItem(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(svcMgr);
            }
        }
    }
}
