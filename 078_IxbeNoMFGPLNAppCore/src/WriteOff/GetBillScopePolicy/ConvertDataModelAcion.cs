/*
 * Turns the selected rows of one bill-type split into WriteOffObject values and sets aside the
 * rows sourced from sales orders. For each selected row that is not sales-order sourced, Do first
 * writes material, product-line, write-off person and time fields back onto the row itself. It
 * then parses the row and fills the BOM and customer master ids from the supplied dictionaries.
 * Rows that are not selected go into neither output. Forecast-sourced rows get IsFoPushedSo, which
 * makes WriteOffUnit skip all matching for that object.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    /// <summary>
    /// 将实体数据转换成简单数据类型
    /// </summary>
    public class ConvertDataModelAcion : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        /// <summary>
        /// 插件代理
        /// </summary>
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文对象
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 分割的数据集，集合里面的单据类型一致
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> SplitDataEntities { get; set; }
        /// <summary>
        /// 物料ID - 对应的物料对象 
        /// </summary>
        [InputProperty]
        public Dictionary<long, IGrouping<long, DynamicObject>> MaterialMasterIdDic { get; set; }
        /// <summary>
        /// BOM id 对应的BOM对象
        /// </summary>
        [InputProperty]
        public Dictionary<long, IGrouping<long, DynamicObject>> BomMasterIdDic { get; set; }
        /// <summary>
        /// 客户id 对应的客户对象
        /// </summary>
        [InputProperty]
        public Dictionary<long, IGrouping<long, DynamicObject>> CustMasterIdDic { get; set; }
        /// <summary>
        /// 被核销、核销的数据
        /// </summary>
        [OutputProperty]
        public IEnumerable<WriteOffObject> SimpleDataEntities { get; set; }
        /// <summary>
        /// 不是被核销、核销的数据
        /// </summary>
        [OutputProperty]
        public IEnumerable<DynamicObject> NoWriteOffDataEntities { get; set; }
        /// <summary>
        /// Returns the class name as the unit's name.
        /// </summary>
        public override string Name
        {
            get
            {
                return nameof(ConvertDataModelAcion);
            }
        }

        public override void Do()
        {
            List<WriteOffObject> tempResult = new List<WriteOffObject>();
            List<DynamicObject> noWriteOffRows = new List<DynamicObject>();
            IGrouping<long, DynamicObject> dynamicObjectGroup;

            // Read once before the loop, so every converted row gets the same write-off time.
            DateTime dbtime = AppServiceContext.GetService<ITimeService>().GetSystemDateTime(this.Context);

            foreach (DynamicObject dataEntity in this.SplitDataEntities)
            {
                long matId = Convert.ToInt64(dataEntity["MaterialId_Id"]);
                string srcBillType = Convert.ToString(dataEntity["SourceBillType"]);

                if (Convert.ToBoolean(dataEntity["IsSelect"]))
                {
                    // 销售订单是被核销方，不等于销售订单是核销方，数据集合包含预测单、销售订单
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcBillType) || !StringUtils.EqualsIgnoreCase(srcBillType, "SAL_SaleOrder"))
                    {
                        // 设置物料主ID、该物料归属的产品线的主ID
                        if (this.MaterialMasterIdDic.TryGetValue(Convert.ToInt64(dataEntity["MaterialId_Id"]), out dynamicObjectGroup))
                        {
                            // Each dictionary value is a group keyed by id; only its first row
                            // supplies the material data.
                            DynamicObject materialInfo = dynamicObjectGroup.FirstOrDefault();
                            long masterId = Convert.ToInt64(materialInfo["MASTERID"]);
                            dataEntity["MaterialMasterId_Id"] = masterId;
                            dataEntity["WriteOffScale"] = Convert.ToDecimal(materialInfo["WRITEOFFSCALE"]);
                            dataEntity["SaleURNum"] = Convert.ToDecimal(materialInfo["SALEURNUM"]);
                            dataEntity["SaleURNom"] = Convert.ToDecimal(materialInfo["SALEURNOM"]);
                            // The product line is looked up in the same material dictionary, so a
                            // product line is itself a material entry there. When the id is 0 or
                            // is not found, ProductLineMasterId falls back to the material's own
                            // master id. For example, a material with master id 500 and no product
                            // line gets 500 in both MaterialMasterId_Id and ProductLineMasterId.
                            long productLineId = Convert.ToInt64(materialInfo["PRODUCTLINE"]);
                            if (productLineId > 0 && this.MaterialMasterIdDic.TryGetValue(productLineId, out IGrouping<long, DynamicObject> productLine))
                            {
                                masterId = Convert.ToInt64(productLine.FirstOrDefault()["MASTERID"]);
                            }
                            dataEntity["ProductLineMasterId"] = masterId;
                        }
                        // Person and time are set whether or not the material was found. A row
                        // whose material is missing from the dictionary keeps whatever master id,
                        // scale and product-line values it already had.
                        dataEntity["WriteOffPerson_Id"] = Context.UserId;
                        dataEntity["WriteOffTime"] = dbtime;
                        // Parsing happens after the fields above are written, so the parsed object
                        // is built from the enriched row.
                        WriteOffObject writeOffObject = WriteOffObject.Parse(dataEntity);
                        // BOM and customer master ids are looked up by the parsed ids and are not
                        // assigned here when the id is absent from its dictionary.
                        if (this.BomMasterIdDic.TryGetValue(writeOffObject.BomId, out dynamicObjectGroup))
                        {
                            writeOffObject.BomMasterId = Convert.ToInt64(dynamicObjectGroup.FirstOrDefault()["MASTERID"]);
                        }
                        if (this.CustMasterIdDic.TryGetValue(writeOffObject.CustId, out dynamicObjectGroup))
                        {
                            writeOffObject.CustMasterId = Convert.ToInt64(dynamicObjectGroup.FirstOrDefault()["MASTERID"]);
                        }
                        // The comparison ignores case. Rows from any other source that is not a
                        // sales order are not flagged here.
                        if (StringUtils.EqualsIgnoreCase(srcBillType, "PLN_FORECAST"))
                        {
                            writeOffObject.IsFoPushedSo = true;
                        }
                        tempResult.Add(writeOffObject);
                    }
                    else
                    {
                        noWriteOffRows.Add(dataEntity);
                    }
                }
            }

            // Both outputs are replaced on each call.
            this.SimpleDataEntities = tempResult;
            // Holds the selected rows whose source bill type is a sales order.
            this.NoWriteOffDataEntities = noWriteOffRows;
        }
    }
}
