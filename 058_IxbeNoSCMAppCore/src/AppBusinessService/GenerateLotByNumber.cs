/*
 * Runs only on Save and turns lot numbers typed on the bill into links to lot master records. It
 * first keeps the lot fields that take a typed code and name both an org field and a material
 * field, then asks the lot service to produce lot masters for the rows holding each field. Each
 * row is then bound to the master whose number, use org and material master all match its own, and
 * the lot is cleared otherwise. DoAction builds _entityValueReader and refills _fieldFuncs for
 * each lot field before reading any rows, and GetRelateFieldData depends on that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using System.Reflection;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 批号生成服务
    /// </summary>
    public class GenerateLotByNumber : AbstractAppBusinessService
    {
        /// <summary>
        /// 实体字段取值器
        /// </summary>
        private EntityFieldValueReader _entityValueReader;

        /// <summary>
        /// 根据单据类型获取取值方法集合用
        /// </summary>
        private Dictionary<string, Func<Field, DynamicObject, object>> _fieldFuncs;

        /// <summary>
        /// 操作执行后调用执行环节
        /// 内部调用库存服务前，根据编码生成批号主档
        /// </summary>
        /// <param name="e"></param>
        public override void DoAction(AppBusinessServiceArgs e)
        {
            // The operation code is compared with "Save" ignoring case, so "save" also gets
            // through and any other operation returns at once.
            string operationName = e.FormOperation.Operation;

            //只需要保存前进行处理，如果调用顺序变动这里需要优化
            if (!StringUtils.EqualsIgnoreCase(operationName, "Save"))
            {
                return;
            }

            //获取业务对象信息
            if (e.DataEntity == null || e.BusinessInfo == null)
            {
                return;
            }


            //获取批号录入为1-编码的批号字段
            LotField[] lotFields = e.BusinessInfo.GetFieldList()
                .Where(p => p is LotField &&
                ((LotField)p).InputModel == LotField.Enum_InputModel.Code &&
                !String.IsNullOrWhiteSpace(((BaseDataField)(LotField)p).OrgFieldKey) &&
                !String.IsNullOrWhiteSpace(((Field)(LotField)p).ControlFieldKey))
                .Select(p => (LotField)p)
                .ToArray();

            // A lot field needs both the org and the material value to find its master record, so
            // fields lacking either key were filtered out above; with none left there is nothing
            // to do.
            if (lotFields == null || lotFields.Length < 1)
            {
                return;
            }

            // The reader is rebuilt on each call for this bill's metadata, and Initilize must run
            // before GetReadValueFuncs or EntityLevels are used.
            this._entityValueReader = new EntityFieldValueReader();
            this._entityValueReader.BillInfo = e.BusinessInfo;
            this._entityValueReader.Context = this.Context;
            this._entityValueReader.Initilize();

            ExtendedDataEntitySet entitySet = new ExtendedDataEntitySet();

            // Parsing the one bill into an entity set lets FindByEntityKey return the rows of
            // whichever entity holds each lot field.
            entitySet.Parse(new DynamicObject[] { e.DataEntity }, e.BusinessInfo);
            ILotService lotService = Contracts.ServiceFactory.GetLotService(e.Context);
            long stockOrgId = 0;
            long materialMasterId = 0;

            //库存转入单跨组织调拨情况的处理
            //发货跨组织的数据的时候，调拨会生成一张库存转入单草稿，那么此时批号值的使用组织应该是库存转出组织的组织，而不能是库存转入单本身的组织
            long stockInOrgId = 0;
            // Only a transfer-in whose FTransferBizType upper-cases to OVERORGTRANSFER gets a
            // nonzero stockInOrgId, taken from its stock-out org; a missing value leaves 0 and the
            // normal call is used.
            if (e.DataEntity.DynamicObjectType.ExtendName == "STK_STKTRANSFERIN")
            {
                var transferType = e.DataEntity["FTransferBizType"] == null ? "" : e.DataEntity["FTransferBizType"].ToString().ToUpper();
                if ("OVERORGTRANSFER".Equals(transferType))
                {
                    stockInOrgId = e.DataEntity["StockOutOrgID_Id"] == null ? 0 : Convert.ToInt64(e.DataEntity["StockOutOrgID_Id"].ToString());
                }
            }
            foreach (LotField lotField in lotFields)
            {
                ExtendedDataEntity[] billData = entitySet.FindByEntityKey(lotField.Entity.Key);


                IEnumerable<DynamicObject> lots;
                if (stockInOrgId == 0)
                {
                    lots = lotService.GeneratrLotMasterByNumber(e.Context, e.BusinessInfo,
                    lotField, billData);
                }
                else
                {
                    lots = lotService.GeneratrLotMasterByNumber(e.Context, e.BusinessInfo,
                        lotField, billData, stockInOrgId);
                }


                // When the service returns no lots, the rows of this field are left exactly as
                // they were, not cleared.
                if (lots == null || lots.Count() < 1)
                {
                    continue;
                }

                Field orgField = e.BusinessInfo.GetField(lotField.OrgFieldKey);
                Field materialField = e.BusinessInfo.GetField(lotField.ControlFieldKey);

                List<string> readFieldKeys = new List<string>();
                readFieldKeys.Add(orgField.Key);
                readFieldKeys.Add(materialField.Key);
                // The read functions are rebuilt for each lot field because its entity, and so the
                // key level, can differ.
                this._fieldFuncs = this._entityValueReader.GetReadValueFuncs(readFieldKeys, lotField.Entity);

                for (int j = 0; j < billData.Length; j++)
                {
                    string lotNumber = "";
                    var billEntity = billData[j];
                    object value;
                    value = lotField.TextDynamicProperty.GetValue(billEntity.DataEntity);
                    if (value != null)
                    {
                        lotNumber = value.ToString();
                    }
                    // Both ids are reset on every row so a value from the previous row cannot
                    // carry over when this row's field is empty.
                    stockOrgId = 0;
                    materialMasterId = 0;
                    value =
                        GetRelateFieldData<object>(billEntity.DataEntity, orgField, lotField.Entity, null);
                    if (value != null)
                    {
                        stockOrgId = (long)((DynamicObject)value)["Id"];
                    }
                    value =
                        GetRelateFieldData<object>(billEntity.DataEntity, materialField, lotField.Entity, null);
                    if (value != null)
                    {
                        // The material is taken by its master id, because lot records are matched
                        // on MaterialID_Id against that id and not the row's material id.
                        materialMasterId = (long)((DynamicObject)value)[FormConst.MASTER_ID];
                    }
                    // A row with no lot text, no org or no material gets its lot cleared, so a
                    // stale link never remains.
                    if (String.IsNullOrWhiteSpace(lotNumber) ||
                        stockOrgId == 0 ||
                        materialMasterId == 0)
                    {
                        SetLotFieldValue(null, lotField, billEntity.DataEntity);
                        continue;
                    }
                    // All three must match: a row with text "L1", org 100 and material master 200
                    // binds only to a lot numbered "L1" with UseOrgId_Id 100 and MaterialID_Id
                    // 200. The number comparison is case-sensitive, and no match gives null, which
                    // clears the field.
                    DynamicObject lot = lots.FirstOrDefault(p =>
                                        p["Number"].ToString().Equals(lotNumber) &&
                                        Convert.ToInt64(p["UseOrgId_Id"]) == stockOrgId &&
                                        Convert.ToInt64(p["MaterialID_Id"]) == materialMasterId);
                    SetLotFieldValue(lot, lotField, billEntity.DataEntity);
                }
            }
        }

        #region 函数
        /// <summary>
        /// 根据属性和单据数据获取关联属性取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowData"></param>
        /// <param name="field"></param> 
        /// <param name="curEntity"></param>
        /// <param name="deftValue"></param>
        /// <returns></returns>
        private T GetRelateFieldData<T>(DynamicObject rowData, Field field, Entity curEntity, T deftValue)
        {
            if (field != null)
            {
                // The lookup key joins the field key, the separator and the entity's level, and
                // must equal a key produced by GetReadValueFuncs; a missing key makes the
                // dictionary indexer throw.
                string fieldFunOpt = string.Format("{0}{1}{2}", field.Key, EntityFieldValueReader.FUNCSEPSTRING, this._entityValueReader.EntityLevels[curEntity.Key].ToString());
                object orgId = this._fieldFuncs[fieldFunOpt].Invoke(field, rowData);
                // A null result or a value of another type returns deftValue, which the callers
                // pass as null.
                if (orgId is T)
                {
                    return (T)orgId;
                }
                return deftValue;
            }
            return deftValue;
        }

        /// <summary>
        /// 设置批号字段值
        /// </summary>
        /// <param name="lot"></param>
        /// <param name="lotField"></param>
        /// <param name="entity"></param>
        private void SetLotFieldValue(DynamicObject lot, LotField lotField, DynamicObject entity)
        {
            // The object, its reference id and its text are always set together, so the three
            // properties describe one lot.
            if (lot != null)
            {
                lotField.DynamicProperty.SetValue(entity, lot);
                lotField.RefIDDynamicProperty.SetValue(entity, lot["Id"]);
                lotField.TextDynamicProperty.SetValue(entity, lot["Number"]);
            }
            else
            {
                // Clearing writes null, 0 and an empty string, which the matching checks treat as
                // having no lot.
                lotField.DynamicProperty.SetValue(entity, null);
                lotField.RefIDDynamicProperty.SetValue(entity, 0);
                lotField.TextDynamicProperty.SetValue(entity, "");
            }
        }
        #endregion
    }
}
