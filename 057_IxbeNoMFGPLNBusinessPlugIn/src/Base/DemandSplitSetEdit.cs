/*
 * Keeps the demand-split entry rows consistent with the header material: each row gets the header
 * material and a release-type code of A, B or C. When the header material changes, each row's BOM
 * and auxiliary property are also cleared. When a row's BOM changes, the code comes from the BOM's
 * use, falling back to the material's ERP class; new rows and header changes use the ERP class
 * directly. The BOM picker is limited to the BOM ids the helper returns for the material's master
 * id, the supply organisation and the row's auxiliary property. Rules registered in OnInitialize
 * tie these handlers to the value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.ENG;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// <see cref="Description"> 需求拆分单据插件</see>
    /// </summary>
    [Description("需求拆分单据插件")]
    public class DemandSplitSetEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// <see cref="Description"> 初始化时</see>
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 头部物料编码、分单前
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.ValueChanged,
                this.SynEntryMaterial, "FMaterialId");
            // Entry-level rule: a change to one row's BOM recomputes that row's release type.
            this.View.RuleContainer.AddPluginRule("FEntity",
                RaiseEventType.ValueChanged,
                this.SetReleaseTypeByBomUse, "FBomId");
        }

        /// <summary>
        /// <see cref="Description"> 字段F7之前事件</see>
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            bool isCancel = false;
            string BomFieldFilter = e.ListFilterParameter.Filter;

            switch (e.FieldKey)
            {
                case "FBomId":
                    isCancel = this.GetBomFilter(e.Row, out BomFieldFilter);
                    break;
            }

            // A cancelled lookup also gets " 1 = 0 " appended, so the list query returns no rows.
            if (isCancel)
            {
                e.Cancel = isCancel;
                e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, " 1 = 0 ");
            }
            else
            {
                // The built filter is joined with AND to the list's existing filter.
                e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, BomFieldFilter);
            }
        }

        /// <summary>
        /// <see cref="Description"> 新行创建之后</see>
        /// </summary>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // 对下型
            long matItemId = Convert.ToInt64(this.Model.DataObject["MaterialId_Id"]);
            string matErpCls = GetMaterialErpCls();

            this.View.Model.SetValue("FEMaterialId", matItemId, e.Row);
            // With no header material the ERP class is empty, and the release type is left unset.
            if (!string.IsNullOrWhiteSpace(matErpCls))
            {
                // 加工方式
                string strReleaseType = GetReleaseTypeByMtrCls(matErpCls);

                this.View.Model.SetValue("FReleaseType", strReleaseType, e.Row);
            }
        }

        /// <summary>
        /// <see cref="Description"> 获取BOM版本的过滤条件</see>
        /// </summary>
        private bool GetBomFilter(int eRow, out string filter)
        {
            filter = null;
            // Entry rows are read straight from the data object; eRow indexes the row whose picker
            // was opened.
            var entity = this.View.Model.DataObject["DemandSplitEntry"] as DynamicObjectCollection;
            var mtrlObj = this.View.Model.DataObject["MaterialId"] as DynamicObject;
            long supplyOrgId = this.View.Model.DataObject.GetDynamicValue("SupplyOrgId_Id", 0L);
            // With no header material, the picker is narrowed to FMATERIALID = 0.
            if (mtrlObj == null)
            {
                filter = string.Format(" FMATERIALID = {0} ", 0);
                return false;
            }
            long matMasterId = 0L;
            // The material's master id, not its own id, is passed to the BOM lookup.
            matMasterId = mtrlObj.GetDynamicValue("msterID", 0L);

            List<long> bomIds = new List<long>();
            var auxProp = entity[eRow]["AuxPropId"] as DynamicObject;
            bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, matMasterId, supplyOrgId, auxProp);

            if (!ListUtils.IsEmpty(bomIds))
            {
                // Example: ids 101 and 205 give " FID IN (101,205) ".
                filter = string.Format(" FID IN ({0}) ", string.Join(",", bomIds));
                return false;
            }

            filter = string.Format(" FID = {0} ", 0);
            return false;
        }

        /// <summary>
        /// 除了分单前，改变表头物料编码，同步改变明细物料编码
        /// </summary>
        /// <param name="splitRowObject"></param>
        /// <param name="SplitValueObject"></param>
        private void SynEntryMaterial(DynamicObject splitRowObject, object SplitValueObject)
        {
            // 对下型
            long matItemId = Convert.ToInt64(this.Model.DataObject["MaterialId_Id"]);
            string matErpCls = GetMaterialErpCls();

            // Each existing row is updated, so a header material change spreads to the whole
            // entry.
            int iEntryCount = this.View.Model.GetEntryRowCount("FEntity");

            for (int i = 0; i < iEntryCount; i++)
            {
                this.View.Model.SetValue("FEMaterialId", matItemId, i);
                this.View.Model.SetValue("FBomId", 0, i);// 必须先清除BOM、在更改bomid
                                                         // 清空辅助属性
                this.Model.SetValue("FAuxPropId", 0, i);
                if (!string.IsNullOrWhiteSpace(matErpCls))
                {
                    // 加工方式
                    string strReleaseType = GetReleaseTypeByMtrCls(matErpCls);

                    this.View.Model.SetValue("FReleaseType", strReleaseType, i);
                }
            }
        }

        private void SetReleaseTypeByBomUse(DynamicObject splitRowObject, object SplitValueObject)
        {
            // BOM use takes precedence; an empty result (failed parse, or a use other than
            // production or subcontracting) falls back to the material's ERP class.
            string strReleaseType = GetReleaseTypeByBomUse(splitRowObject);
            if (string.IsNullOrWhiteSpace(strReleaseType))
            {
                string matErpCls = GetMaterialErpCls(); // 物料的下列类型
                strReleaseType = GetReleaseTypeByMtrCls(matErpCls);
            }

            if (!string.IsNullOrWhiteSpace(strReleaseType))
            {
                splitRowObject["ReleaseType"] = strReleaseType;
            }
        }

        private string GetMaterialErpCls()
        {
            // Stays empty when the header has no material.
            string ret = string.Empty;
            var materialFObj = this.View.Model.DataObject["MaterialId"] as DynamicObject;
            if (materialFObj != null)
            {
                var baseObjs = materialFObj["MaterialBase"] as DynamicObjectCollection;
                // The ERP class comes from the first MaterialBase row of the header material.
                ret = baseObjs.FirstOrDefault()["ErpClsID"].ToString(); // 再次获取
            }

            return ret;
        }

        /// <summary>
        /// 通过物料下型获取加工方式
        /// </summary>
        /// <param name="strErpClsId"></param>
        /// <returns></returns>
        private string GetReleaseTypeByMtrCls(string strErpClsId)
        {
            // K3发料 自制A 委外加工B 直接领料C
            string strReleaseType = "A";
            int iErpCls = 0;
            // An empty or non-numeric class parses to 0, so it falls to the default branch and
            // gives C.
            int.TryParse(strErpClsId, out iErpCls);
            // Example: class "3" gives B, "2" gives A, "1" gives C.
            switch (iErpCls)
            {
                case 2: // 制造
                case 5: // 配置
                case 9: // 虚拟件
                case 12:// 特征
                case 13:// 特征数量
                    strReleaseType = "A";
                    break;
                case 3: // 委外
                    strReleaseType = "B";
                    break;
                default: // 外购, 资源
                    strReleaseType = "C";
                    break;
            }

            return strReleaseType;
        }

        /// <summary>
        /// 通过BOM用途获取加工方式
        /// </summary>
        /// <param name="rowData"></param>
        /// <returns></returns>
        private string GetReleaseTypeByBomUse(DynamicObject rowData)
        {
            string strReleaseType = string.Empty;
            if (rowData == null)
            {
                return strReleaseType;
            }
            var bomIdObj = rowData["BomId"] as DynamicObject;
            // BOMUSE is read as a string and parsed into Enu_BOMUse; if the parse fails, the
            // result stays empty.
            string bomUseH = bomIdObj.GetDynamicValue<string>("BOMUSE", null);
            if (Enum.TryParse(bomUseH, out Enums.Enu_BOMUse bomUse))
            {
                // K3发料 自制A 委外加工B 直接领料C
                switch (bomUse)
                {
                    case Enums.Enu_BOMUse.SUBCONTRACTING: // 委外
                        strReleaseType = "B";
                        break;
                    case Enums.Enu_BOMUse.PRODUCTION: // 生产
                        strReleaseType = "A";
                        break;
                    default:
                        strReleaseType = string.Empty;
                        break;
                }
            }

            return strReleaseType;
        }
    }
}
