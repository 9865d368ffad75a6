/*
 * Forwards import, export and permission-import calls for business forms to a remote service. Each
 * data method checks the inherited EnabledInputKingdeeXML flag. When the flag is off, the
 * arguments are serialized to JSON or reduced to the form id and handed to a
 * NewInOutDataServiceProxy built by GetNewProxy. When it is on, the original objects go through
 * ExecuteService under the matching operation name. ImportFuncPermissionData has no such branch
 * and always uses ExecuteService.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class InOutDataServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.InOutDataService";
            }
        }

        /// <summary>
        /// Builds a new secondary proxy on every call, copying this proxy's host URL, compression
        /// and statelessness settings so both transport paths reach the same server in the same
        /// way; settings changed on this instance apply only to later calls.
        /// </summary>
        private NewInOutDataServiceProxy GetNewProxy()
        {
            return new NewInOutDataServiceProxy()
            {
                HostURL = this.HostURL,
                Compressed = this.Compressed,
                CompressedApk = this.CompressedApk,
                Stateless = this.Stateless
            };
        }

        /// 获取模版数据
        public DataSet GetImportTemplateData(BusinessInfo businessInfo)
        {
            // When the flag is off only the form id is sent, so businessInfo must be non-null and
            // return a form; the full metadata object travels only on the ExecuteService path.
            if (!EnabledInputKingdeeXML)
            {
                return this.GetNewProxy().GetImportTemplateData(businessInfo.GetForm().Id);
            }
            return this.ExecuteService<DataSet>("GetImportTemplateData", new object[]
                    {
                        businessInfo
                    });
        }

        /// 导出Excel
        public DataSet GetImportOutData
            (BusinessInfo businessInfo, DynamicObject[] datas)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The dynamic objects are turned into JSON with the dynamic-object helper before
                // they cross to the secondary proxy.
                var proxyDatas = KDDynamicObjectJsonConvertHelper.Serialize(datas);

                return this.GetNewProxy().GetImportOutData(
                    businessInfo.GetForm().Id, proxyDatas);
            }
            return this.ExecuteService<DataSet>("GetImportOutData", new object[]
                    {
                        businessInfo,
                        datas
                    });
        }

        /// 数据导入
        public InputOutputRetParameter ImportData
            (InputOutputParameter parameter)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Here the whole parameter object is serialized with the general JSON helper, not
                // the dynamic-object helper used for export.
                var proxyData = KDJsonConverterHelper.Serialize(parameter);
                return this.GetNewProxy().ImportData( proxyData);
            }
            return this.ExecuteService<InputOutputRetParameter>("ImportData", new object[]
                    {
                        parameter
                    });
        }


        /// 数据导入
        public InputOutputRetParameter ImportData
            (InputOutputParameter parameter, List<Field> matchFields)
        {
            if (!EnabledInputKingdeeXML)
            {

                // Parameter and match fields are serialized separately and passed as two
                // arguments, which selects the two-argument ImportData on the secondary proxy.
                var proxyData = KDJsonConverterHelper.Serialize(parameter);
                var proxyFieldsData = KDJsonConverterHelper.Serialize(matchFields);
                return this.GetNewProxy().ImportData(proxyData,proxyFieldsData);
            }
            return this.ExecuteService<InputOutputRetParameter>("ImportData", new object[]
                    {
                        parameter, matchFields
                    });
        }

        /// <summary>
        /// Sends role id, object type id and the permission-status map in that order; the reply is
        /// typed as bool for the call but not returned to the caller.
        /// </summary>
        public void ImportFuncPermissionData(String strRoleId, String strObjectTypeId, System.Collections.Generic.Dictionary<String, String> dctPermissionStatus)
        {
            this.ExecuteService<bool>("ImportFuncPermissionData", new object[]
                    {
                        strRoleId, strObjectTypeId, dctPermissionStatus
                    });
        }
    }
}
