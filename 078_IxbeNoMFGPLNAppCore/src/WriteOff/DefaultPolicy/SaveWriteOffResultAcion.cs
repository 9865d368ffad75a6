/*
 * Persists converted write-off data. It first resets five tables named by the result, relation and
 * relation-result metadata. It then saves the result, relation and relation-result objects through
 * MrpModelUtil.SplitSaveData, and finally has INewWriteOffService assemble relation results across
 * the three new tables. The resets run before any save, and assembly is requested only after all
 * three sets are written.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System.Collections.Generic;


namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    public class SaveWriteOffResultAcion : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public WriteOffTableManager TableManager { get; set; }

        [InputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffResult { get; set; }

        [InputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffRelations { get; set; }

        [InputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffRelationResult { get; set; }

        public override string Name
        {
            get { return "SaveWriteOffResultAcion"; }
        }

        public override void Do()
        {
            // The result and relation-result head tables each have a companion table with the "_A"
            // suffix, which is reset too. The relation table is reset without one.
            this.TableManager.ResetTable(this.TableManager.NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
            this.TableManager.ResetTable(this.TableManager.NewReslutMetadata.BusinessInfo.GetEntity("FBillHead").TableName + "_A");
            this.TableManager.ResetTable(this.TableManager.NewRelationMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
            this.TableManager.ResetTable(this.TableManager.NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName);
            this.TableManager.ResetTable(this.TableManager.NewRelationResultMetadata.BusinessInfo.GetEntity("FBillHead").TableName + "_A");

            // Each set is paired with the dynamic object type from the same metadata whose tables
            // were reset above.
            MrpModelUtil.SplitSaveData(this.Context, ConvertWriteOffResult, TableManager.NewReslutMetadata.BusinessInfo.GetDynamicObjectType());
            MrpModelUtil.SplitSaveData(this.Context, ConvertWriteOffRelations, TableManager.NewRelationMetadata.BusinessInfo.GetDynamicObjectType());
            MrpModelUtil.SplitSaveData(this.Context, ConvertWriteOffRelationResult, TableManager.NewRelationResultMetadata.BusinessInfo.GetDynamicObjectType());

            var service = AppServiceContext.GetMFGService<INewWriteOffService>();
            // Only the three table names are passed; the service is given no objects.
            service.AssembleRelationResult(this.Context, this.TableManager.NewResultTableName, this.TableManager.NewRelationTableName, this.TableManager.NewRelationResultTableName);
        }
    }
}
