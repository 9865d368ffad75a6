/*
 * Picks lots automatically for bill rows during a conversion push. LotPicking takes its settings
 * from a LotPickingBusinessServiceMeta, and LotPickPivotalField maps the service field names in
 * the mapping list to bill field keys. These cover stock organization, material, lot, dates,
 * quantities and units. The service stops early when the configuration is incomplete or a mapped
 * lot or date field sits on a header entity. Otherwise the mapping, sort, reserve and flag
 * settings go onto a BillLotPicker, which receives the whole data set in one PickBillLot call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 单据自动挑批次
    /// </summary>
    public class LotPicking : AbstractPushBusinessService
    {
        /// <summary>
        /// Returning true selects batch processing, so DoActionBatch receives the full data set at
        /// once.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        public override void DoActionBatch(PushBusinessServiceArgs e)
        {
            // A missing data set means there is nothing to pick, and the service returns without
            // work.
            if (e.DataEntitySet == null)
            {
                return;
            }

            // Any other service meta type is ignored, because the picker settings below exist only
            // on LotPickingBusinessServiceMeta.
            if (!(e.FormBusinessService is LotPickingBusinessServiceMeta))
            {
                return;
            }
            LotPickingBusinessServiceMeta formBusinessService = (LotPickingBusinessServiceMeta)e.FormBusinessService;

            // Only the count of mappings is checked here. Which fields are actually mapped is
            // tested after parsing.
            if (formBusinessService.FieldList == null || formBusinessService.FieldList.Count < 3)
            {
                // 最少应该有3个关键字段：物料、批号、组织
                    return;
            }

            // Parsing fills only the keys whose service fields appear in the list, and every other
            // key stays null.
            LotPickPivotalField lotPickPivotalField = new LotPickPivotalField();
            lotPickPivotalField.ParseLotPickSet(formBusinessService.FieldList);

            // Stock organization and material are both required, and a blank key for either stops
            // the service.
            if (string.IsNullOrWhiteSpace(lotPickPivotalField.StockOrgKey) ||
                string.IsNullOrWhiteSpace(lotPickPivotalField.MaterialKey))
            {
                return;
            }

            // At least one of lot, production date or expiry date must be mapped. A list that maps
            // only the expiry date besides organization and material passes this check.
            if (string.IsNullOrWhiteSpace(lotPickPivotalField.LotKey) &&
                string.IsNullOrWhiteSpace(lotPickPivotalField.ProduceDatekey) &&
                string.IsNullOrWhiteSpace(lotPickPivotalField.ExpiryDateKey))
            {
                return;
            }

            // 检查当前批号是否表头的
            LotField billLotField = e.BusinessInfo.GetField(lotPickPivotalField.LotKey) as LotField;
            // The as casts yield null when a key names a field of another type. A null field skips
            // its header check below.
            DateField produceDate = e.BusinessInfo.GetField(lotPickPivotalField.ProduceDatekey) as DateField;
            DateField expiryDate = e.BusinessInfo.GetField(lotPickPivotalField.ExpiryDateKey) as DateField;
            // Picking runs only when each of these fields that was found lies on a row-level
            // entity. A lot, production date or expiry date field on a head or subhead entity
            // stops the service.
            if (billLotField != null)
            {
                if (billLotField.Entity is HeadEntity || billLotField.Entity is SubHeadEntity)
                {
                    return;
                }
            }
            if (produceDate != null)
            {
                if (produceDate.Entity is HeadEntity || produceDate.Entity is SubHeadEntity)
                {
                    return;
                }
            }
            if (expiryDate != null)
            {
                if (expiryDate.Entity is HeadEntity || expiryDate.Entity is SubHeadEntity)
                {
                    return;
                }
            }

            // Every setting is assigned before PickBillLot runs. All of them come from the service
            // meta except the business info, context, parsed pivotal fields and the precondition
            // expression, which come from the push arguments.
            BillLotPicker lotPicker = new BillLotPicker();
            lotPicker.BillInfo = e.BusinessInfo;
            lotPicker.Ctx = e.Context;
            // The lot picker's entity comes from the lot field, or from a date field when the
            // mapping has only date fields.
            lotPicker.Entity = billLotField != null ? billLotField.Entity
                : (produceDate != null ? produceDate.Entity : (expiryDate != null ? expiryDate.Entity : null));
            lotPicker.FieldSets = formBusinessService.FieldList;
            // The parsed keys, including the quantity and unit keys that no check here uses, reach
            // the picker only through this property.
            lotPicker.PivotalField = lotPickPivotalField;
            lotPicker.LinkEntityKey = formBusinessService.LinkEntityKey;
            lotPicker.LinkControlField = formBusinessService.BaseControlField;
            lotPicker.BaseDemandQtyField = formBusinessService.DemandBaseQtyField;
            lotPicker.PickSortRule = formBusinessService.SortRule;
            lotPicker.SortFields = formBusinessService.SortFieldList;
            lotPicker.AlwaysDoPicking = formBusinessService.AlwaysPickLot;
            lotPicker.PickRetFlagField = formBusinessService.PickRetFlagField;
            lotPicker.ReserveUseObjList = formBusinessService.ReserveObjSet;
            lotPicker.PreConditionExpress = e.PreConditionExpression;
            lotPicker.PlugInClassFullName = formBusinessService.PlugInClassFullName;
            lotPicker.KeepNonZeroQty = formBusinessService.KeepNonZeroQty;
            lotPicker.ConsiderPickingByStock = formBusinessService.ConsiderPickingByStock;
            lotPicker.FilterBlankMto = formBusinessService.FilterBlankMto;
            // The whole data set is passed, and the picker works on it in place.
            lotPicker.PickBillLot(e.DataEntitySet);

        }
    }

    /// <summary>
    /// 挑批次，关联的关键属性
    /// </summary>
    public class LotPickPivotalField
    {
        #region 基本属性
        /// <summary>
        /// 库存组织
        /// </summary>
        public string StockOrgKey { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public string MaterialKey { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string LotKey { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProduceDatekey { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public string ExpiryDateKey { get; set; }

        /// <summary>
        /// 数量(基本 = 基本数量)
        /// </summary>
        public string BaseQtyKey { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitKey { get; set; }

        /// <summary>
        /// 数量(实际)
        /// </summary>
        public string QtyKey { get; set; }
        /// <summary>
        /// 辅助单位数量(实际 = 实际数量)
        /// </summary>
        public string SecQtyKey { get; set; }
        /// <summary>
        /// 辅助单位
        /// </summary>
        public string SecUnitKey { get; set; }
        #endregion

        /// <summary>
        /// 库存单位
        /// </summary>
        public string BaseUnitKey { get; set; }

        /// <summary>
        /// 根据单据设置解析关键字段
        /// </summary>
        /// <param name="fieldSets"></param>
        public void ParseLotPickSet(List<LotPickingFieldSet> fieldSets)
        {
            // Each lookup compares service field names case-insensitively and keeps the first
            // match, so later duplicates are ignored. A matched entry contributes its bill field
            // key. A property whose service field is absent keeps its current value, which is null
            // on a new instance.
            LotPickingFieldSet fieldSet;


            // The lot key may stay null here. LotPicking still continues when a production or
            // expiry date field is mapped instead.
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FLot"));
            if (fieldSet != null)
            {
                LotKey = fieldSet.BillField;
            }

            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FStockOrgId"));
            if (fieldSet != null)
            {
                StockOrgKey = fieldSet.BillField;
            }

            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FProduceDate"));
            if (fieldSet != null)
            {
                ProduceDatekey = fieldSet.BillField;
            }

            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FExpiryDate"));
            if (fieldSet != null)
            {
                ExpiryDateKey = fieldSet.BillField;
            }

            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FMaterialId"));
            if (fieldSet != null)
            {
                MaterialKey = fieldSet.BillField;
            }


            //记录保留对象关键属性
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FBaseQty"));
            // These quantity and unit keys are optional. LotPicking checks none of them before
            // picking.
            if (fieldSet != null)
            {
                BaseQtyKey = fieldSet.BillField;
            }
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FUnitId"));
            if (fieldSet != null)
            {
                UnitKey = fieldSet.BillField;
            }
            // The base unit mapping fills BaseUnitKey, which is kept apart from UnitKey, the unit
            // read from FUnitId.
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FBaseUnitId"));
            if (fieldSet != null)
            {
                BaseUnitKey = fieldSet.BillField;
            }
            // FQty feeds QtyKey, and FBaseQty above feeds BaseQtyKey. The bill can therefore map
            // its actual quantity and its base quantity to different fields.
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FQty"));
            if (fieldSet != null)
            {
                QtyKey = fieldSet.BillField;
            }
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FSecQty"));
            if (fieldSet != null)
            {
                SecQtyKey = fieldSet.BillField;
            }
            // There are eleven lookups, one for each property. When all eleven service fields are
            // mapped, every key of this object is set.
            fieldSet = fieldSets.FirstOrDefault(p => p.ServiceField.EqualsIgnoreCase("FSecUnitId"));
            if (fieldSet != null)
            {
                SecUnitKey = fieldSet.BillField;
            }
        }
    }
}
