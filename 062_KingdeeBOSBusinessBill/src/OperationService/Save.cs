/*
 * Saves a bill from a web-service request. It reads the request DTO's Model property, then either
 * creates a new bill or loads an existing one by the DTO's primary key. It copies the DTO values
 * into the bill data, recalculates summary fields and saves. An optional NeedUpDateFields set from
 * the request is passed on to the mapping. On success, the bill's Id is written back into the
 * response DTO, either directly or into a new Result object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>功能描述：单据保存服务。
    ///  </summary>
    public class Save : MapPropertyService
    {
        /// <summary>
        /// Stays false for new bills and is set only when an existing bill is loaded; the
        /// HasPKValue override exposes it.
        /// </summary>
        private bool _hasPKValue = false;

        protected override bool HasPKValue
        {
            get { return _hasPKValue; }
        }

        /// <summary>
        /// 创建服务模型并保存单据。
        /// </summary>
        /// <returns>无</returns>
        public override void Execute()
        {
            DTOComplexProperty modelProperty = ServiceContext.ServiceModel.RequestDTOType["Model"] as DTOComplexProperty;
            HashSet<string> UpDateFileds = null;
            // The field set is read only if the request DTO type declares NeedUpDateFields;
            // otherwise null is passed to the mapping.
            if (ServiceContext.ServiceModel.RequestDTOType.Properties.Where(p => p.Name == "NeedUpDateFields").Count() > 0)
            {
                var operratiorProperty = ServiceContext.ServiceModel.RequestDTOType["NeedUpDateFields"];
                UpDateFileds = (HashSet<string>)operratiorProperty.GetValue(ServiceContext.RequestDTO);
            }
            object requestObject = modelProperty.GetValue(ServiceContext.RequestDTO);

            // Only the first primary-key property of the model type is used.
            List<DTOProperty> keFuProperty = modelProperty.Type.Properties.Where(property => property is DTOPKProperty).ToList();
            object pkValue = null;
            if (keFuProperty.Count > 0)
            {
                pkValue = keFuProperty[0].GetValue(requestObject);
            }

            // A missing key or one whose text is "0" means a new bill: Id 0 creates new data,
            // while Id 1001 loads bill 1001.
            if (pkValue == null || pkValue.ToString() == "0")
            {
                Model.BeginIniti();
                Model.CreateNewData();
                Model.EndIniti();
            }
            else
            {
                _hasPKValue = true;
                ((IBillModel)Model).Load(pkValue);
            }

            // Mapping runs after the create or load, so DTO values are written onto the loaded or
            // freshly created data object.
            MapComplexProperty(modelProperty.Type, requestObject, Model.DataObject, 0, UpDateFileds);
            // Summaries run after mapping so they reflect the incoming values, and before saving
            // so the totals are stored.
            SummaryDataAndFill();
            ServiceContext.OperationResult = (Model as IBillModel).Save(null);
            if (ServiceContext.OperationResult.IsSuccess)
            {
                dynamic responseDto = ServiceContext.ResponseDTO;

                // Reflection picks the response shape: a top-level Id property takes precedence
                // over a Result object. A null Id is reported as an empty string.
                if (ServiceContext.ResponseDTO.GetType().GetProperty("Id") != null)
                {
                    responseDto.Id = Model.DataObject["Id"] == null ? "" : Model.DataObject["Id"].ToString();
                }
                else if (responseDto.GetType().GetProperty("Result") != null)
                {
                    DTOComplexProperty ResultProperty = ServiceContext.ServiceModel.ResponseDTOType["Result"] as DTOComplexProperty;
                    // Result is set to a new instance before its Id is assigned.
                    ResultProperty.SetValue(responseDto, ResultProperty.Type.NewInstance());
                    responseDto.Result.Id = Model.DataObject["Id"] == null ? "" : Model.DataObject["Id"].ToString();
                }
            }
        }

        /// <summary>
        /// 执行所有的字段汇总
        /// </summary>
        protected void SummaryDataAndFill()
        {
            // Collects the decimal fields that name a summary link field.
            List<DecimalField> summaryLinkFields = Model.BillBusinessInfo.GetFieldList().Where(f => f is DecimalField 
                && !((DecimalField)f).SummaryLinkField.IsNullOrEmpty()).Select(f => (DecimalField)f).ToList();
            if (summaryLinkFields.Count > 0)
            {
                Field sumField;
                foreach (DecimalField summaryLinkField in summaryLinkFields)
                {
                    sumField = Model.BillBusinessInfo.GetField(summaryLinkField.SummaryLinkField);
                    // Links whose target field has an empty FieldName are skipped. Otherwise the
                    // decimal field and the link key are passed to the model's summary fill.
                    if (!sumField.FieldName.IsNullOrEmpty())
                    {
                        Model.SummaryDataAndFill(summaryLinkField, summaryLinkField.SummaryLinkField);
                    }
                }
            }
        }
    }
}
