/*
 * Loads the REQ_DATAPOLICY records whose document status is 'C' and forbid status is 'A', and
 * splits them by BillCategory into forecast ("A") and write-off ("B") policy dictionaries keyed by
 * DstFormId_Id. It then builds the SQL variable dictionary from the MFG_PLNParam system profile.
 * All three results are output properties for later steps. When no policy record is found, Do
 * returns early and none of the three outputs is assigned, including SchemeSqlVarItems, which does
 * not depend on the policies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    public class InitDataPolicyAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        #endregion

        #region OutputProperty

        /// <summary>
        /// 预测池数据来源(池:MRP_EXCESSDATASOURCE)
        /// </summary>
        [OutputProperty]
        public Dictionary<string, DynamicObject> ForecastDataPolicies { get; set; }

        /// <summary>
        /// 核销池数据来源(池:MRP_EXCESSDATASOURCE)
        /// </summary>
        [OutputProperty]
        public Dictionary<string, DynamicObject> WriteOffDataPolicies { get; set; }

        /// <summary>
        /// SQL变量(用于生成预测池/核销池数据库脚本时使用)
        /// </summary>
        [OutputProperty]
        public Dictionary<string, string> SchemeSqlVarItems { get; set; }
        #endregion

        public override string Name
        {
            get
            {
                return "InitDataPolicyAction";
            }
        }

        public override void Do()
        {
            #region 一、初始化数据来源对象

            #region  初始化标准数据来源池子和需求类型对应关系

            // The form metadata is needed only for its dynamic object type, which tells the view
            // service how to shape the loaded records.
            FormMetadata dataPolicyMeta = AppMetadataContext.LoadWithNoVerCheck(this.Context, "REQ_DATAPOLICY");
            
            QueryBuilderParemeter para = new QueryBuilderParemeter
            {
                FormId = "REQ_DATAPOLICY",
                FilterClauseWihtKey = "FDocumentStatus = 'C' AND FForbidStatus = 'A' "
            };

            // Records come from the view service cache, filtered by the clause in para.
            DynamicObject[] dataPolicyItems = AppServiceContext.ViewService.LoadFromCache(this.Context, dataPolicyMeta.BusinessInfo.GetDynamicObjectType(), para);
            // Both null and an empty array end the action here, before any output property is set.
            if (dataPolicyItems == null ||
                dataPolicyItems.Count() == 0)
            {
                return;
            }

            // ToDictionary throws if two category "A" records share the same DstFormId_Id, so each
            // target form may have only one policy per category. Records whose category is neither
            // "A" nor "B" are ignored.
            ForecastDataPolicies = dataPolicyItems
            .Where(p => p["BillCategory"].ToString() == "A")
            .ToDictionary(o => o["DstFormId_Id"].ToString());
            WriteOffDataPolicies = dataPolicyItems
            .Where(p => p["BillCategory"].ToString() == "B")
            .ToDictionary(o => o["DstFormId_Id"].ToString());

            #endregion

            #endregion

            #region 三、初始化Scheme表达式变量集合

            // Built only after the policies load successfully, because of the early return above.
            SchemeSqlVarItems = CreateMrpSchemaSqlVarDictionary();

            #endregion

            return;
        }

        /// <summary>
        /// 初始化Scheme表达式变量集合  SQL模版中需要替换的变量。
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> CreateMrpSchemaSqlVarDictionary()
        {
            Dictionary<string, string> sqlVarDict = new Dictionary<string, string>(new IxbeNo.Core.MFG.Utils.IgnoreCaseStringComparer());
            // 核销是否是委外的影响
            bool isConsign = AppServiceContext.CommonService.GetSystemProfile<bool>(Context, 0, "MFG_PLNParam", "IsConsign", false);

            // The flag is wrapped in single quotes so it can be placed into SQL text as a string
            // literal; for example, true becomes '1' and false, which is also the default when the
            // parameter is unset, becomes '0'.
            sqlVarDict["MRP.IsConsign"] = string.Format("'{0}'", isConsign ? "1" : "0");

            return sqlVarDict;
        }
    }
}
