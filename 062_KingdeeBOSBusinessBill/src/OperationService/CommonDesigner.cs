/*
 * Chooses request and response DTO shapes for several shared web API operations by comparing
 * OperationId against the names of EWebAPiCommonOptType members. Each matched branch creates a
 * request type named formId_OperationId and registers the fields that operation carries. An
 * unmatched operation gets a type with the $NoData$ marker in its name and an empty property name.
 * The response is always the base response type, and only the conversion rule query extends it
 * with a NeedReturnData collection.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class CommonDesigner : OperationWebServiceDesigner
    {
		/// <summary>
		/// Branches are checked in order and compared as exact, case-sensitive strings. OperationId
		/// must therefore equal the enum member name that ToString writes out, for example
		/// TransRuleQuery, or it falls through to the last branch.
		/// </summary>
		protected  override DTOType CreateRequestDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            if (this.OperationId == EWebAPiCommonOptType.TransRuleQuery.ToString())//转换规则获取。
            {
                // NumberSearch is passed as the first property with type bool. The later
                // registrations add the remaining options, using list and set types for the
                // field-name collections.
                DTOType requestType = DTOType.CreateSimpleDTOType<bool>(formid + "_" + OperationId, "NumberSearch", "", "");
                requestType.RegisterSimpleProperty<bool>("ValidateFlag");
                requestType.RegisterSimpleProperty<bool>("IsDeleteEntry");
                requestType.RegisterSimpleProperty<bool>("IsEntryBatchFill");
                requestType.RegisterSimpleProperty<List<string>>("NeedUpDateFields");
                requestType.RegisterSimpleProperty<HashSet<string>>("NeedReturnFields");
                requestType.RegisterSimpleProperty<string>("SubSystemId");
                requestType.RegisterSimpleProperty<string>("InterationFlags");
                requestType.RegisterSimpleProperty<List<string>>("Model");
                requestType.RegisterSimpleProperty<int>("BatchCount");
                requestType.RegisterSimpleProperty<bool>("IsVerifyBaseDataField");
                requestType.RegisterSimpleProperty<bool>("IsAutoAdjustField");
                requestType.RegisterSimpleProperty<bool>("IgnoreInterationFlag");
                return requestType;
            }
            else if (this.OperationId == EWebAPiCommonOptType.ApprovalDataFilter.ToString())//表单数据过滤
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "FormId", "", "");
                requestType.RegisterSimpleProperty<string>("FieldKeys");
                requestType.RegisterSimpleProperty<List<string>>("FilterString");
                requestType.RegisterSimpleProperty<string>("OrderString");
                requestType.RegisterSimpleProperty<int>("TopRowCount");
                requestType.RegisterSimpleProperty<int>("StartRow");
                requestType.RegisterSimpleProperty<int>("Limit");
                requestType.RegisterSimpleProperty<string>("SubSystemId");
                return requestType;
            }
            else if (this.OperationId == EWebAPiCommonOptType.AdvDataRetrieval.ToString())//参照数据获取。
            {
                // FormId is the only property described for this operation.
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "FormId", "", "");
                return requestType;
            }
            else if (this.OperationId == EWebAPiCommonOptType.ApprovalOrgNUmberUpGrade.ToString())//根据新的授权体系升级数据中心数据
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "OrgNumber", "", "");
                return requestType;
            }
            else if (this.OperationId == EWebAPiCommonOptType.ApprovalInstanceFlowDesign.ToString())//获取工作流审批结果
            {
                DTOType requestType = DTOType.CreateSimpleDTOType<string>(formid + "_" + OperationId, "FormId", "", "");
                requestType.RegisterSimpleProperty<List<string>>("Ids");
                requestType.RegisterSimpleProperty<List<string>>("Numbers");
                requestType.RegisterSimpleProperty<int>("UserId");
                requestType.RegisterSimpleProperty<string>("UserName");
                requestType.RegisterSimpleProperty<int>("ApprovalType");
                requestType.RegisterSimpleProperty<string>("ActionResultId");
                requestType.RegisterSimpleProperty<int>("PostId");
                requestType.RegisterSimpleProperty<string>("PostNumber");
                return requestType;
            }
            else
            {
                // With form id F1 and operation X, the name becomes F1_$NoData$_X. This keeps it
                // distinct from the F1_X names that the matched branches produce.
                DTOType faceTypeReq = DTOType.CreateSimpleDTOType<string>(formid + "_$NoData$_" + OperationId, "", "", "");
                return faceTypeReq;
            }
		}

		protected  override DTOType CreateResponseDTOType(Context ctx, FormMetadata info, ServiceDesignParameter parameter)
		{
            string formid = info.Id;
            // With form id F1 and operation TransRuleQuery, the response type is named
            // F1_TransRuleQueryResponse.
            string faceTypeName = formid + "_" + OperationId + "Response";
            DTOType faceTypeReq = base.NewResponseDTOType(faceTypeName);
            if (this.OperationId == EWebAPiCommonOptType.TransRuleQuery.ToString())//转换规则获取。
            {

                // The collection's type is a new DTOType named NeedReturnData, and no properties
                // are registered on it here.
                faceTypeReq.RegisterProperty(new DTOCollectionProperty()
                {
                    Name = "NeedReturnData",
                    Type = new DTOType("NeedReturnData")
                });
            }
            return faceTypeReq;
		}
	}
}
