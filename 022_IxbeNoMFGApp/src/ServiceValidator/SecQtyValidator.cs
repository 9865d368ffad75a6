/*
 * Asks the user to confirm an operation when entry rows that have a secondary unit carry a
 * secondary quantity of zero. Validate stops early for empty input, when the option already
 * carries SecQtyInteractionFlag, or when the stock parameter IgnoreZeroSecQty is true. Otherwise
 * it loads FormId's metadata to find the secondary-quantity field named by SecQtyKey and collects
 * one message for each offending row. It then throws KDInteractionException so the messages are
 * shown in BOS_K3Displayer with Yes/No buttons. FormId, SecQtyKey, SecUnitOrmName and
 * MaterialOrmName must be set before Validate runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 辅助单位数量验证
    /// </summary>
    public class SecQtyValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 交互标识
        /// </summary>
        private const string SecQtyInteractionFlag = "IxbeNo.MFG.App.ServiceValidator.SecQtyValidator;IxbeNo.MFG.App.ServiceValidatorr";

        #region 属性
        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 物料ORM属性名
        /// </summary>
        public string MaterialOrmName { get; set; }

        /// <summary>
        /// 辅助数量关键字
        /// </summary>
        public string SecQtyKey { get; set; }

        /// <summary>
        /// 辅助单位ORM属性名
        /// </summary>
        public string SecUnitOrmName { get; set; }
        #endregion 属性

        #region 重写
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            if (ObjectUtils.IsNullOrEmpty(dataEntities) || dataEntities.Length == 0)
            {
                return;
            }
            // Once the operation option carries this flag, the check is skipped, so the prompt
            // raised below is not shown again for that option.
            if (this.Option.HasInteractionFlag(SecQtyInteractionFlag))
            {
                return;
            }
            IBDCommonService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(ctx);
            // The parameter is read with organisation 0 and default false. A null or false value
            // keeps the check active.
            object ignoreZeroSecQty = service.GetSystemProfile(ctx, 0L, "STK_StockParameter", "IgnoreZeroSecQty", false);
            if ((ignoreZeroSecQty != null) && Convert.ToBoolean(ignoreZeroSecQty))
            {
                return;
            }
            IMetaDataService svr = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(base.Context);
            FormMetadata formMetadata = (FormMetadata)svr.Load(base.Context, this.FormId, true);
            // secQtyField provides both the property name used to read the quantity and the
            // display name shown in the message.
            Field secQtyField = formMetadata.BusinessInfo.GetField(this.SecQtyKey);
            List<string> entryTipList = new List<string>();
            foreach (ExtendedDataEntity extdEntity in dataEntities)
            {
                DynamicObject entity = extdEntity.DataEntity;
                // A unit Id of 0 means the row has no secondary unit, so its quantity is not
                // checked.
                if (Convert.ToInt64(entity[this.SecUnitOrmName + "_Id"]) == 0L)
                {
                    continue;
                }
                if (Convert.ToDecimal(entity[secQtyField.PropertyName]) != new decimal(0))
                {
                    continue;
                }
                // A row with zero quantity but no material object produces no message and
                // therefore does not by itself trigger the prompt.
                DynamicObject materialData = entity[this.MaterialOrmName] as DynamicObject;
                if (materialData != null)
                {
                    //单据BillNo的第RowNo行分录，物料Code/Name辅助数量[secQtyField.name]为0。
                    entryTipList.Add(string.Format(ResManager.LoadKDString("单据{0}第{1}行分录，物料[{2}]{3}的{4}为0。", "004075000012115", SubSystemType.MFG),
                        new object[] { extdEntity.BillNo, extdEntity.RowIndex + 1, materialData["Number"], materialData["Name"], secQtyField.Name }));
                }
            }
            if (entryTipList.Count() > 0)
            {
                K3DisplayerModel model = K3DisplayerModel.Create(base.Context, ResManager.LoadKDString("异常说明", "004075030003835", SubSystemType.MFG));
                model.Option.SetVariableValue("_FormTitle_",
                    string.Format(ResManager.LoadKDString("{0}部分分录辅助单位数量为0，是否继续？", "004075000014338", SubSystemType.MFG),
                    validateContext.BusinessInfo.GetForm().Name));
                // The button captions are localized for the current user's LCID.
                model.OKButton.Caption = new LocaleValue(ResManager.LoadKDString("是", "004075030003847", SubSystemType.MFG), base.Context.UserLocale.LCID);
                model.CancelButton.Caption = new LocaleValue(ResManager.LoadKDString("否", "004075030003850", SubSystemType.MFG), base.Context.UserLocale.LCID);
                entryTipList.ForEach(delegate(string p)
                {
                    model.AddMessage(p);
                });
                // Throwing stops validation here and hands the prepared displayer model to the
                // interaction. SimpleMessage gives a one-line summary naming the form.
                throw new KDInteractionException(this.Option, SecQtyInteractionFlag)
                {
                    InteractionContext = { 
                        InteractionFormId = "BOS_K3Displayer", 
                        K3DisplayerModel = model, 
                        IsInteractive = true, 
                        SimpleMessage = string.Format(ResManager.LoadKDString("{0}部分分录辅助单位数量为0。", "004075000014339", SubSystemType.MFG),
                            validateContext.BusinessInfo.GetForm().Name)
                    }
                };
            }
        }
        #endregion

        #region 构造
        public SecQtyValidator()
        {
        }
        #endregion 构造
    }
}
