/*
 * Checks that every row whose selected warehouse has stock locations turned on has a value in each
 * location dimension that the warehouse defines. It adds one warning per row that lists the empty
 * dimensions. The caller sets the property keys for material, warehouse, location field, entry and
 * bill before Validate runs. Validate loads the dimension definitions once into a lookup by Id. It
 * then walks the rows and matches each warehouse dimension item against that lookup to find which
 * property to read on the row's location value object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 仓库维度值的检查
    /// 传入表体单据体标识，物料字段，仓库字段，仓库维度项KEY
    /// </summary>
    public class StockLocValueValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// Property key used to read the material object from each row; rows where it yields null
        /// are skipped.
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// Key of the location field in the form's business info; if the form has no such field,
        /// Validate returns without checking anything.
        /// </summary>
        public string StockLocKey { get; set; }
        /// <summary>
        /// Property key used to read the warehouse object from each row, whose IsOpenLocation flag
        /// and StockFlexItem collection drive the check.
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// Text substituted for the message's first placeholder, just before the row's Seq.
        /// </summary>
        public string EntryName { get; set; }
        /// <summary>
        /// When not blank, it is prepended to the message template, so the bill name appears before
        /// the entry name.
        /// </summary>
        public string BillName { get; set; }
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            if (ObjectUtils.IsNullOrEmpty(dataEntities) || dataEntities.Length == 0) { return; }
            Field fieldPro = validateContext.BusinessInfo.GetField(StockLocKey);
            if (fieldPro == null)
            {
                return;
            }
            //获取维度值的元数据
            IMetaDataService metaService = AppServiceContext.MetadataService;
            // Dimension definitions are loaded once per call and shared by every row instead of
            // being queried per row.
            FormMetadata flexMeta = (FormMetadata)metaService.Load(ctx, "BOS_FLEXVALUE", true);
            BusinessInfo flexBizInfo = flexMeta.BusinessInfo;
            //获取已审核未禁用的维度值
            QueryBuilderParemeter flexQueryBuilder = new QueryBuilderParemeter();
            flexQueryBuilder.BusinessInfo = flexBizInfo;
            flexQueryBuilder.FilterClauseWihtKey = " FDocumentStatus = 'C' AND FForbidStatus = 'A' ";
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            DynamicObject[] flexBizDatas = viewService.Load(ctx, flexBizInfo.GetDynamicObjectType(), flexQueryBuilder) as DynamicObject[];
            // With no definitions returned, no dimension item could be matched, so the whole
            // validation is skipped rather than run.
            if (flexBizDatas == null || flexBizDatas.Length < 1)
            {
                return;
            }
            Dictionary<long, DynamicObject> flexDictionary = new Dictionary<long, DynamicObject>();
            foreach (var item in flexBizDatas)
            {
                // Indexer assignment means a repeated Id keeps the last object instead of
                // throwing.
                flexDictionary[Convert.ToInt64(item["Id"])] = item;
            }
            string prefix = "【";
            string suffix = "】";
            string fieldName = ((Element)fieldPro).Name.ToString();
            // Template placeholders in order: entry name, row Seq, material number, material name,
            // location field name, and the bracketed list of empty dimensions.
            string js = ResManager.LoadKDString("{0}第{1}行物料【{2}】【{3}】的{4}维度{5}不能为空", "015064000023430", SubSystemType.MFG, new object[0]);
            if (!string.IsNullOrWhiteSpace(BillName))
            {
                js = BillName + js;
            }

            foreach (var extendedDataEntity in dataEntities)
            {
                DynamicObject Material = extendedDataEntity[MaterialName] as DynamicObject;
                if (Material == null)
                {
                    continue;
                }

                DynamicObject stockBusinessData = extendedDataEntity[StockName] as DynamicObject;
                if(stockBusinessData==null)
                {
                    continue;
                }
                // Warehouses without locations turned on need no dimension values, so their rows
                // pass.
                bool IsOpenLoc = Convert.ToBoolean(stockBusinessData["IsOpenLocation"]);
                if (!IsOpenLoc)
                {
                    continue;
                }
                //获取仓库的维度项
                DynamicObjectCollection flexCollection = stockBusinessData["StockFlexItem"] as DynamicObjectCollection;

                // 当仓库打开库存维度时，检查看维度是否有值
                DynamicObject StockLocValus = extendedDataEntity[fieldPro.PropertyName] as DynamicObject;

                StringBuilder errItems = new StringBuilder();
                foreach (DynamicObject flexItem in flexCollection)
                {
                    DynamicObject flexBusinessData = null;
                    // Dimension items whose definition is not in the lookup, such as ones excluded
                    // by the status filter, are ignored.
                    flexDictionary.TryGetValue(Convert.ToInt64(flexItem["FlexId_Id"]), out flexBusinessData);
                    if (flexBusinessData == null)
                        continue;
                    string sKey = flexBusinessData["FlexNumber"].ToString();
                    if (string.IsNullOrWhiteSpace(sKey))
                        continue;
                    // The first character of the flex number is dropped to form the property name
                    // on the location object; for example "AB" becomes "B".
                    sKey = sKey.Substring(1, sKey.Length - 1);
                    string sName = flexBusinessData["Name"].ToString();
                    // With no location object at all, every remaining matched dimension is
                    // reported as empty.
                    if (StockLocValus == null)
                    {
                        errItems.AppendFormat("{0}{1}{2}", prefix, sName, suffix);
                        continue;
                    }
                    // A reference-type dimension is judged by its companion _Id property, where an
                    // empty Id or "0" counts as not filled; other dimensions are judged by their
                    // own text value.
                    if (StockLocValus[sKey] is DynamicObject)
                    {
                        //基础资料
                        string LocID = Convert.ToString(StockLocValus[sKey + "_Id"]);
                        if (string.IsNullOrWhiteSpace(LocID) || LocID == "0")
                        {
                            errItems.AppendFormat("{0}{1}{2}", prefix, sName, suffix);
                        }
                    }
                    else
                    {
                        string Locvalue = Convert.ToString(StockLocValus[sKey]);
                        if (string.IsNullOrWhiteSpace(Locvalue))
                        {
                            errItems.AppendFormat("{0}{1}{2}", prefix, sName, suffix);
                        }
                    }
                }
                // Only rows with at least one empty dimension get an error, and each such row gets
                // exactly one.
                if (errItems.Length > 0)
                {
                    string msg = string.Format(js, this.EntryName, extendedDataEntity["Seq"], Material["Number"], Material["Name"], fieldName,  errItems.ToString());
                    // Raised at Warning level with code StockLoc001, against the row's Id, entity
                    // index and row index.
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo(
                          "",
                          extendedDataEntity["Id"].ToString(),
                          extendedDataEntity.DataEntityIndex,
                          extendedDataEntity.RowIndex,
                          "StockLoc001",
                          msg, "",        //传入多语言
                          ErrorLevel.Warning);
                    validateContext.AddError(extendedDataEntity.DataEntity, errorInfo);
                }
            }
        }     
    }
}
