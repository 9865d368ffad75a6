/*
 * Turns production-platform queries into rows of one shared list layout: each public method asks a
 * query helper for raw rows of one kind (sales orders, FC orders, MO records, Sub records, or
 * MO/Sub rows tied to given source data), then shapes them the same way. The layout comes from the
 * FOrderEntity entry of the PLN_PCPLATFORM form, so every method returns objects of that entry's
 * type and callers can treat all the lists alike. Shaping has four steps: load the form metadata,
 * create an empty collection typed by the entry, fill it from the raw rows, then load referenced
 * objects. The methods keep no state between calls and reload the metadata on every call. The list
 * goes back in an OperationResult's FuncResult.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    /// <summary>
    /// 生产平台服务
    /// </summary>
    public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
    {
        /// <summary>
        /// 基于销售订单的请求来源查询销售订单列表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryOption"></param>
        /// <returns></returns>
        public IOperationResult GetSalOrderDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            // Nothing here catches exceptions, so if a call below throws, the exception leaves the
            // method and no result is returned.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 获取销售订单列表数据
            IEnumerable<DynamicObject> billListDatas = QuerySalBillListData(ctx, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // If the load does not yield a FormMetadata, the as cast gives null and this line
            // throws a NullReferenceException.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            // The collection takes the entry's DynamicObjectType, so the filled rows get exactly
            // the fields that entry defines.
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            // The metadata loaded above goes into the FromDataSource call under the key
            // FormMetadata.
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // An empty query result gives an empty collection, and the method still returns
            // success with an empty list.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // ToList copies the collection's objects into a new List, which is what callers get in
            // FuncResult.
            result.FuncResult = billCollection.ToList();
            // Success is set only here, after every step has run without throwing.
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 基于订单类的请求来源查询订单列表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryOption"></param>
        /// <returns></returns>
        public IOperationResult GetFCOrderDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            // Same steps as GetSalOrderDatas; only the query helper that supplies the raw rows
            // differs.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 获取加工订单列表数据
            IEnumerable<DynamicObject> billListDatas = QueryFCBillListData(ctx, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // The same form and entry as the sales-order method, so the FC order rows have the
            // same shape as sales-order rows.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // Rows from QueryFCBillListData become objects of the FOrderEntity type here.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // The list holds the same objects that LoadReferenceObject just filled in.
            result.FuncResult = billCollection.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 基于生产任务的请求来源查询生产任务列表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryOption"></param>
        /// <returns></returns>
        public IOperationResult GetMoDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            // Same steps as the methods above, fed by QueryMoBillListData.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 获取生产任务列表数据
            IEnumerable<DynamicObject> billListDatas = QueryMoBillListData(ctx, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // The entry's type fixes the fields each MO row will carry.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // Rows from QueryMoBillListData are copied into the typed collection here.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // The list goes out with references already loaded.
            result.FuncResult = billCollection.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 基于计划工单的请求来源查询计划工单列表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryOption"></param>
        /// <returns></returns>
        public IOperationResult GetSubDatas(Context ctx, PCPlatQueryOption queryOption)
        {
            // Same steps again, fed by QuerySubBillListData.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // 获取计划工单列表数据
            IEnumerable<DynamicObject> billListDatas = QuerySubBillListData(ctx, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // Sub rows are also shaped by FOrderEntity, so callers can mix them with MO rows.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // Rows from QuerySubBillListData become typed objects here.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // The list holds the filled Sub rows; it is empty when the query found nothing.
            result.FuncResult = billCollection.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 根据源数据查询生产任务或者计划工单列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcDatas"></param>
        /// <param name="reqSrc"></param>
        /// <returns></returns>
        public IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc)
        {
            // This overload has no search option; the other overload of the same name takes one
            // from the caller.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // A new option with default values is passed, so the shared query helper always gets
            // an option, never null.
            PCPlatQueryOption queryOption = new PCPlatQueryOption();
            // reqSrc and srcDatas go unchanged to QueryMoOrSubDatasBySrcData, which picks which
            // rows to read.
            IEnumerable<DynamicObject> billListDatas = QueryMoOrSubDatasBySrcData(ctx, srcDatas, reqSrc, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // The same FOrderEntity entry shapes MO and Sub rows found from source data.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // Rows from the source-data query are copied into the typed collection here.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // The returned list has the same layout as GetMoDatas and GetSubDatas.
            result.FuncResult = billCollection.ToList();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 根据源数据查询生产任务或者计划工单列表(界面搜索)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryOption"></param>
        /// <param name="srcDatas"></param>
        /// <param name="reqSrc"></param>
        /// <returns></returns>
        public IOperationResult GetMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc, PCPlatQueryOption queryOption)
        {
            // Works like the overload above, except that the caller's queryOption goes to the
            // query helper.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            // queryOption is passed on without a null check, so any handling of null rests with
            // QueryMoOrSubDatasBySrcData.
            IEnumerable<DynamicObject> billListDatas = QueryMoOrSubDatasBySrcData(ctx, srcDatas, reqSrc, queryOption);
            // 组织返回列表数据
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PCPLATFORM", true) as FormMetadata;
            // The same entry as every other method here, so search results match the unfiltered
            // lists.
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FOrderEntity");
            DynamicObjectCollection billCollection = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("FormMetadata", formMetadata);
            // Rows from the filtered source-data query become typed objects here.
            billCollection.FromDataSource(billListDatas, true, null, null, operateOption);
            // 引用类型属性进行加载
            AppServiceContext.DBService.LoadReferenceObject(ctx, billCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // The list goes out with references loaded, as in every other method.
            result.FuncResult = billCollection.ToList();
            result.IsSuccess = true;
            return result;
        }
    }
}
