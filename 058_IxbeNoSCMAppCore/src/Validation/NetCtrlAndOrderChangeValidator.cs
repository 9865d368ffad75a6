#region 程序信息
//意 图：销售单据提交/暂存时销售订单引用校验
//创建时间：2015-02-27
#endregion
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;
using ServiceFactory = IxbeNo.SCM.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core.Validation
{
    /// <summary>
    /// 销售单据提交/暂存时销售订单引用校验
    /// </summary>
    public class NetCtrlAndOrderChangeValidator : AbstractValidator
    {
        /// <summary>
        /// 表和实体转换模型
        /// </summary>
        private class TableEntityMap
        {
            /// <summary>
            /// 实体名
            /// </summary>
            public string TargetEntity { get; set; }

            /// <summary>
            /// 数据表
            /// </summary>
            public string TargetTable { get; set; }

            /// <summary>
            /// 目标单据体标识
            /// </summary>
            public string EntryEntity { get; set; }

            /// <summary>
            /// 目标单据体数据表
            /// </summary>
            public string TargetEntryTable { get; set; }

        }

        /// <summary>
        /// 校验器
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // A null or empty batch has nothing to check, so the validator adds no errors.
            if (dataEntities == null || dataEntities.Length <= 0) return;

            // Each map pairs a form's entity name with its header table, its entry-entity key and
            // its entry table. The chosen map's table names and entry key are passed to
            // GetChangeOrderList.
            List<TableEntityMap> mapList = new List<TableEntityMap> {
                new TableEntityMap{TargetEntity="SAL_DELIVERYNOTICE",TargetTable="T_SAL_DELIVERYNOTICE",
                    EntryEntity="FEntity",TargetEntryTable="T_SAL_DELIVERYNOTICEENTRY"},

                new TableEntityMap{TargetEntity="SAL_OUTSTOCK",TargetTable="T_SAL_OUTSTOCK",
                    EntryEntity="FEntity",TargetEntryTable="T_SAL_OUTSTOCKENTRY"},

                new TableEntityMap{TargetEntity="SAL_INITOUTSTOCK",TargetTable="T_SAL_INITOUTSTOCK",
                    EntryEntity="FEntity",TargetEntryTable="T_SAL_INITOUTSTOCKENTRY"},

                new TableEntityMap{TargetEntity="SAL_RETURNSTOCK",TargetTable="T_SAL_RETURNSTOCK",
                    EntryEntity="FEntity",TargetEntryTable="T_SAL_RETURNSTOCKENTRY"},

               new TableEntityMap{TargetEntity="TransferDirect",TargetTable="T_STK_STKTRANSFERIN",
                    EntryEntity="FBillEntry",TargetEntryTable="T_STK_STKTRANSFERINENTRY"}
             };

            // Only the first entity's type name picks the map, so the whole batch is treated as
            // one form. A form not in the list leaves mapList empty, and the check ends at the
            // next line.
            mapList = mapList.Where(o => o.TargetEntity == dataEntities[0].DataEntity.GetDataEntityType().Name).ToList();
            //过滤
            if (mapList.Count < 1) return;

            //获取实际的单据内码
            List<long> saleorderids = dataEntities.Where(o => CheckIsGenforios(mapList[0].TargetEntity, o) == false).Select(o => Convert.ToInt64(o["Id"])).ToList();

            // saleorderids holds the Id of each document being validated, not of any sales order.
            // Documents whose finance row has ISGENFORIOS set are left out by CheckIsGenforios,
            // and if every document is left out, no query is made.
            if (saleorderids.Count < 1) return;

            //获取销售服务
            var _SaleServices = ServiceFactory.GetSaleService(ctx);
            //获取上游销售订单变更列表
            var dycXChange = _SaleServices.GetChangeOrderList(ctx, saleorderids, mapList[0].TargetEntryTable,
                mapList[0].TargetTable, validateContext.BusinessInfo.GetForm().Id, mapList[0].EntryEntity);

            // The rows returned are read below by FID (the validated document), FSALORDERID,
            // FSALORDERBILLNO, FBILLNO and FCHANGEFLAG. No rows means none of these documents
            // references an upstream sales order.
            if (dycXChange == null || dycXChange.Count() < 1)
            {
                return;
            }

            // The network-control records are fetched for the sales-order id of every change row.
            // Their FINTERID is matched back against FSALORDERID to find which documents each
            // control message applies to.
            var dycNetworkCtrls = _SaleServices.GetNetworkCtrlList(ctx, dycXChange.Select(o => Convert.ToInt64(o["FSALORDERID"])).ToList(), true);

            // Each error pairs a document Id, as a string, with its message. A single document can
            // collect both a network-control message and a change message.
            var errors = new List<KeyValuePair<string, string>>();

            //组织网控的错误数据
            if (dycNetworkCtrls != null && dycNetworkCtrls.Count > 0)
            {
                //根据上游单据变更信息与网控信息组装失败的提示
                errors.AddRange(dycNetworkCtrls
                    .SelectMany(o => dycXChange.Where(d => Convert.ToString(d["FSALORDERID"]) == Convert.ToString(o["FINTERID"]))
                    .Select(d => Convert.ToString(d["FID"])).Distinct()
                    .Select(fid => new KeyValuePair<string, string>(fid, Convert.ToString(o["FOPERATIONDESC"]))))
                    .ToList());
            }

            //组织变更的错误数据
            var tmpOrderChangeError = new List<KeyValuePair<string, string>>();
            if (dycXChange != null && dycXChange.Count > 0)
            {
                // Only rows whose FCHANGEFLAG is "I" count as an order under change. For example,
                // two entry rows of one document that point at the same changing order build
                // identical key/message pairs, and Distinct folds them into one error.
                var queryError = dycXChange.Where(o => Convert.ToString(o["FCHANGEFLAG"]) == "I");
                //根据上游订单变更获取已经组织的上游单据信息
                tmpOrderChangeError = queryError.Select(o =>
                        new KeyValuePair<string, string>(Convert.ToString(o["FID"]), string.Format(ResManager.LoadKDString("单据编号为“{0}”的{1}，上游销售订单“{2}”变更中，请稍后再使用。", "004001000021569", SubSystemType.SCM),
                            Convert.ToString(o["FBILLNO"]), validateContext.BusinessInfo.GetForm().Name, o["FSALORDERBILLNO"]))).Distinct().ToList();

                if (tmpOrderChangeError.Count > 0)
                {
                    errors.AddRange(tmpOrderChangeError);
                }
            }


            // Each error key is matched to the batch entity whose Id string equals it. That
            // entity's DataEntityIndex ties the error to its row, and the entry index passed is 0.
            errors.ForEach(o =>
            {
                validateContext.AddError(null, new ValidationErrorInfo(string.Empty, o.Key,
                    dataEntities.ToList().Where(d => o.Key == Convert.ToString(d["Id"])).FirstOrDefault().DataEntityIndex,
                    0, "NetCtrlAndOrderChange", o.Value, string.Empty, ErrorLevel.Error));
            });

        }

        /// <summary>
        /// 检查财务信息中的ISGENFORIOS标记
        /// </summary>
        /// <param name="targetEntity"></param>
        /// <param name="dEntity"></param>
        /// <returns></returns>
        private bool CheckIsGenforios(string targetEntity, ExtendedDataEntity dEntity)
        {
            // The result defaults to false. So forms other than SAL_OUTSTOCK and SAL_RETURNSTOCK,
            // and documents with no finance row or no ISGENFORIOS property, all stay in the check.
            bool isGenForIos = false;
            DynamicObjectCollection sFin = null;
            if (targetEntity == "SAL_OUTSTOCK")
            {
                // Outbound and return documents keep this flag in a finance sub-entity collection,
                // and only its first row is consulted.
                sFin = dEntity["SAL_OUTSTOCKFIN"] as DynamicObjectCollection;
            }
            else if (targetEntity == "SAL_RETURNSTOCK")
            {
                sFin = dEntity["SAL_RETURNSTOCKFIN"] as DynamicObjectCollection;
            }

            if (sFin != null && sFin.Count > 0)
            {
                // Contains keeps the lookup from reading a property the finance row's type does
                // not have.
                if (sFin[0].Contains("ISGENFORIOS"))
                {
                    isGenForIos = Convert.ToBoolean(sFin[0]["ISGENFORIOS"]);
                }
            }

            return isGenForIos;
        }

    }
}
