/*
 * Merges the three write-off relation inputs (same supply org, non-supply org, surplus) into one
 * list and turns each WriteOffRelation into a DynamicObject built from the table manager's new
 * relation metadata, then publishes the list as ConvertWriteOffRelations. Before each object is
 * added, its forecast and write-off quantities are recalculated from its base quantity through
 * UnitConvertDic. TableManager and UnitConvertDic must be set before Do runs, and UnitConvertDic
 * is read for every relation. Any of the three relation inputs may be null and is then skipped.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    /// <summary>
    /// 转换为核销关系临时表
    /// </summary>
    public class ConvertWriteOffRelationAcion : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region [Inputs]
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public WriteOffTableManager TableManager { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffRelation> SurplusWriteOffRelations { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffRelation> SameSupplyOrgWriteOffRelations { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffRelation> NonSupplyOrgWriteOffRelations { get; set; }
        /// <summary>
        /// Keys are (material id, base unit id, target unit id), and a converter is used only when
        /// all three match exactly.
        /// </summary>
        [InputProperty]
        public Dictionary<Tuple<long, long, long>, UnitConvert> UnitConvertDic { get; set; }
        #endregion

        #region [Outputs]
        [OutputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffRelations { get; set; }
        #endregion

        #region [BaseProperty]
        public override string Name
        {
            get
            {
                return "ConvertWriteOffRelationAcion";
            }
        }
        #endregion

        #region [Functions]
        public override void Do()
        {
            var metadata = this.TableManager.NewRelationMetadata;
            // Relations are appended in a fixed order: same supply org, then non-supply org, then
            // surplus; the output keeps that order.
            var writeOffRelations = new List<WriteOffRelation>();
            if (this.SameSupplyOrgWriteOffRelations != null)
                writeOffRelations.AddRange(this.SameSupplyOrgWriteOffRelations);
            if (this.NonSupplyOrgWriteOffRelations != null)
                writeOffRelations.AddRange(this.NonSupplyOrgWriteOffRelations);
            if (this.SurplusWriteOffRelations != null)
                writeOffRelations.AddRange(this.SurplusWriteOffRelations);

            var relationObjs = new List<DynamicObject>();
            DynamicObject relationObj;
            foreach (var relation in writeOffRelations)
            {
                // The object type comes from the new relation metadata, so every output row has
                // the relation table's layout.
                relationObj = relation.ParseToDynamicObject(metadata.BusinessInfo.GetDynamicObjectType());
                this.ConvertUnit(relationObj);
                relationObjs.Add(relationObj);
            }
            this.ConvertWriteOffRelations = relationObjs;
        }

        #region ConvertUnit
        /// <summary>
        /// Both target quantities are derived from the same BaseQty; when no converter exists for a
        /// unit, that quantity keeps whatever ParseToDynamicObject wrote into it.
        /// </summary>
        private void ConvertUnit(DynamicObject relationObj)
        {
            UnitConvert unitConvert;
            var baseQty = Convert.ToDecimal(relationObj["BaseQty"]);
            var key = new Tuple<long, long, long>(Convert.ToInt64(relationObj["MaterialId_Id"]),
                                                      Convert.ToInt64(relationObj["BaseUnitID_Id"]),
                                                      Convert.ToInt64(relationObj["ForecastUnitID_Id"]));
            // Forecast side: the key pairs the base unit with ForecastUnitID.
            if (this.UnitConvertDic.TryGetValue(key, out unitConvert))
                relationObj["ForecastQty"] = unitConvert.ConvertQty(baseQty, string.Empty);

            // Write-off side: the key is rebuilt with WriteOffUnitID in the third slot, so the two
            // units can use different converters.
            key = new Tuple<long, long, long>(Convert.ToInt64(relationObj["MaterialId_Id"]),
                                              Convert.ToInt64(relationObj["BaseUnitID_Id"]),
                                              Convert.ToInt64(relationObj["WriteOffUnitID_Id"]));
            if (this.UnitConvertDic.TryGetValue(key, out unitConvert))
                relationObj["WriteOffQty"] = unitConvert.ConvertQty(baseQty, string.Empty);
        }
        #endregion

        #endregion
    }
}
