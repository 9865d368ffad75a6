/*
 * Builds a SQL filter fragment for a lot-number lookup on one bill row. It keeps a lot only when
 * an effective inventory record in T_STK_INVENTORY matches the row's material and stock
 * organization, plus every other row value that is set: warehouse, location, auxiliary property,
 * owner, keeper, BOM, stock status, MTO number and project number. GetItemValue and GetFieldValue
 * read raw values and IDs from the bill model by field key, and a blank or zero result drops that
 * condition. HaveBlankFlexProperty decides whether an auxiliary-property or location flex value is
 * incomplete, in which case that value is not filtered on. The user's bill parameters can add a
 * nonzero-quantity condition or suppress the filter altogether.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// Stateless static helper; everything it reads comes from the bill view passed in.
    /// </summary>
    public class F8GetLotForStockBill
    {
        /// <summary>
        /// Returns "" when the plug-in or arg is null, when the stock org or material field key is
        /// blank, or when the material value on entry row index is null.
        /// </summary>
        public static string GetLotF8InvFilter(AbstractBillPlugIn billPlugIn, LotF8InvFilterArgBD arg, int index)
        {
            string str = "";
            if (billPlugIn == null || arg == null || string.IsNullOrWhiteSpace(arg.StockOrgFieldKey) || string.IsNullOrWhiteSpace(arg.MaterialFieldKey))
            {
                return str;
            }
            DynamicObject materialData = GetItemValue(billPlugIn.View, arg.MaterialFieldKey, index) as DynamicObject;
            if (materialData == null)
            {
                return str;
            }
            // Stays empty unless the user parameter turns on hiding zero-stock lots.
            string hideZeroCondition = "";
            Form ff = billPlugIn.View.BillBusinessInfo.GetForm();
            // Falls back to the generic bill user parameter form when the bill declares no
            // parameter object of its own.
            string userParaId = "BOS_BillUserParameter";
            if (!string.IsNullOrWhiteSpace(ff.ParameterObjectId))
            {
                userParaId = ff.ParameterObjectId;
            }
            FormMetadata fmdata = MetaDataServiceHelper.Load(billPlugIn.View.Context, userParaId, true) as FormMetadata;
            if (fmdata != null)
            {
                DynamicObject userParam = UserParamterServiceHelper.Load(billPlugIn.View.Context, fmdata.BusinessInfo, billPlugIn.View.Context.UserId, ff.Id, "UserParameter");
                if (userParam != null)
                {
                    // 隐藏库存为0的批号
                    bool hideZeroInv = false;
                    // If the property is missing from the parameter type or its value is blank,
                    // hideZeroInv stays false.
                    if (userParam.DynamicObjectType.Properties.ContainsKey("HideZeroInvLot") && userParam["HideZeroInvLot"] != null && !string.IsNullOrWhiteSpace(userParam["HideZeroInvLot"].ToString()))
                    {
                        hideZeroInv = Convert.ToBoolean(userParam["HideZeroInvLot"]);
                    }
                    if (hideZeroInv)
                    {
                        // Defaults to "1" when the parameter is absent, and "1" makes the method
                        // return "", so with hiding on no lot filter is built at all.
                        string invMatchType = "1";
                        if (userParam.DynamicObjectType.Properties.ContainsKey("InvMatchType") && userParam["InvMatchType"] != null && !string.IsNullOrWhiteSpace(userParam["InvMatchType"].ToString()))
                        {
                            invMatchType = userParam["InvMatchType"].ToString();
                        }
                        if (invMatchType == "1")
                        {
                            return str;
                        }
                        // Keeps only inventory rows where the base or the secondary quantity is
                        // nonzero.
                        hideZeroCondition = " AND (TI.FBASEQTY <> 0 OR TI.FSECQTY <> 0) ";
                    }
                }
            }
            // 物料ID
            long materialId = Convert.ToInt64(materialData[FormConst.MASTER_ID]);
            // 保管者
            long keeperId = GetFieldValue(billPlugIn.View, arg.KeeperFieldKey, index);
            // 货主
            long ownerId = GetFieldValue(billPlugIn.View, arg.OwnerFieldKey, index);
            // 辅助属性
            long auxPropId = 0;
            DynamicObject item = GetItemValue(billPlugIn.View, arg.AuxpropFieldKey, index) as DynamicObject;
            // The auxiliary property is used only when the material has at least one enabled
            // auxiliary dimension and the row has an auxiliary value.
            if (materialData != null && item != null)
            {
                DynamicObjectCollection objA = materialData["MaterialAuxPty"] as DynamicObjectCollection;
                if (objA != null && objA.Count<DynamicObject>(p => Convert.ToBoolean(p["IsEnable1"])) > 0)
                {
                    auxPropId = 0;
                    // If any enabled dimension is blank, auxPropId stays 0; a lookup that finds no
                    // ID becomes -1 here and is turned back into 0 below, so both cases omit the
                    // condition.
                    if (!HaveBlankFlexProperty(item, materialData, true))
                    {
                        auxPropId = Kingdee.BOS.ServiceHelper.FlexServiceHelper.GetFlexDataId(billPlugIn.View.Context, item, "BD_FLEXSITEMDETAILV");
                        auxPropId = auxPropId == 0 ? -1 : auxPropId;
                    }
                }
            }
            if (auxPropId == -1)
            {
                auxPropId = 0;
            }
            // BOM
            long bomId = GetFieldValue(billPlugIn.View, arg.BomFieldKey, index);
            // 库存组织
            long org = GetFieldValue(billPlugIn.View, arg.StockOrgFieldKey, index);
            // 仓库
            DynamicObject stockData = GetItemValue(billPlugIn.View, arg.StockFieldKey, index) as DynamicObject;
            // The warehouse is matched by its plain Id, not by a master ID as GetFieldValue would
            // prefer.
            long stockId = (stockData == null) ? 0L : Convert.ToInt64(stockData["Id"]);
            // 库位
            long locationId = 0;
            item = GetItemValue(billPlugIn.View, arg.StockLocFieldKey, index) as DynamicObject;
            // A location is considered only when the warehouse type has IsOpenLocation and it is
            // true.
            if (stockData != null && item != null && stockData.DynamicObjectType.Properties.Contains("IsOpenLocation") && Convert.ToBoolean(stockData["IsOpenLocation"]))
            {
                locationId = 0;
                if (!HaveBlankFlexProperty(item, stockData, false))
                {
                    locationId = Kingdee.BOS.ServiceHelper.FlexServiceHelper.GetFlexDataId(billPlugIn.View.Context, item, "BD_FLEXVALUESDETAIL");
                    locationId = locationId == 0 ? -1 : locationId;
                }
            }
            if (locationId == -1)
            {
                locationId = 0;
            }
            // 库存状态
            long stockStatus = GetFieldValue(billPlugIn.View, arg.StockStatusFieldKey, index);
            // 保管者类型
            string keeperTypeId = Convert.ToString(GetItemValue(billPlugIn.View, arg.KeeperTypeFieldKey, index));
            // 货主类型
            string ownerTypeId = Convert.ToString(GetItemValue(billPlugIn.View, arg.OwnerTypeFieldKey, index));
            // 计划跟踪号
            string mtoNo = Convert.ToString(GetItemValue(billPlugIn.View, arg.MtoFieldKey, index));
            // 项目编号
            string projectNo = Convert.ToString(GetItemValue(billPlugIn.View, arg.ProjectFieldKey, index));

            // {0} and {1} each appear twice, once against the outer query's columns and once
            // inside EXISTS. Every other slot is "" or a leading " AND ..." clause, and single
            // quotes in text values are doubled. With material 100, org 1, warehouse 5 and nothing
            // else set, the result is (FMaterialId = 100 AND FUSEORGID = 1 AND EXISTS(...
            // TI.FMATERIALID = 100 AND TI.FSTOCKORGID = 1 AND TI.FLOT = FLOTID AND
            // TI.FISEFFECTIVED = '1' AND TI.FSTOCKID = 5)).
            str = string.Format(" (FMaterialId = {0} AND FUSEORGID = {1} AND EXISTS(SELECT 1 FROM T_STK_INVENTORY TI \r\nWHERE TI.FMATERIALID = {0} AND TI.FSTOCKORGID = {1} AND TI.FLOT = FLOTID AND TI.FISEFFECTIVED = '1' {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} ))", new object[] { materialId, org,
                        (stockId != 0L) ? string.Format(" AND TI.FSTOCKID = {0}", stockId) : "",
                        (stockStatus != 0L) ? string.Format(" AND TI.FSTOCKSTATUSID = {0}", stockStatus) : "",
                        (auxPropId != 0L) ? string.Format(" AND TI.FAUXPROPID = {0}", auxPropId) : "",
                        (locationId != 0L) ? string.Format(" AND TI.FSTOCKLOCID = {0}", locationId) : "",
                        !string.IsNullOrWhiteSpace(ownerTypeId) ? " AND TI.FOWNERTYPEID = '" + ownerTypeId.Replace("'", "''") + "'" : "",
                        (ownerId != 0L) ? string.Format(" AND TI.FOWNERID = {0}", ownerId) : "",
                        !string.IsNullOrWhiteSpace(keeperTypeId) ? " AND TI.FKEEPERTYPEID = '" + keeperTypeId.Replace("'", "''") + "'" : "",
                        (keeperId != 0L) ? string.Format(" AND TI.FKEEPERID = {0}", keeperId) : "",
                        (bomId != 0L) ? string.Format(" AND TI.FBOMID = {0}", bomId) : "",
                        !string.IsNullOrWhiteSpace(mtoNo) ? " AND TI.FMTONO = '" + mtoNo.Replace("'", "''") + "'" : "",
                        !string.IsNullOrWhiteSpace(projectNo) ? " AND TI.FPROJECTNO = '" + projectNo.Replace("'", "''") + "'" : "",
                        hideZeroCondition
            });
            return str;
        }
        /// <summary>
        /// Returns null for a blank key or a key the bill does not contain; otherwise returns the
        /// model value at the row.
        /// </summary>
        private static object GetItemValue(IBillView view, string key, int row)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            object result = null;
            if (view.BillBusinessInfo.ContainsKey(key))
            {
                result = view.Model.GetValue(key, row);
            }
            return result;
        }
        /// <summary>
        /// Returns the ID of a reference value, taking the MASTER_ID property when the object type
        /// has one and Id otherwise. It returns 0 for a blank or unknown key, a value that is not a
        /// DynamicObject, or an object that has neither property.
        /// </summary>
        private static long GetFieldValue(IBillView view, string key, int row)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return 0L;
            }
            DynamicObject dy = null;
            if (view.BillBusinessInfo.ContainsKey(key))
            {
                dy = (view.Model.GetValue(key, row) as DynamicObject);
            }
            long result = 0L;
            if (dy != null)
            {
                if (dy.DynamicObjectType.Properties.ContainsKey(FormConst.MASTER_ID))
                {
                    result = Convert.ToInt64(dy[FormConst.MASTER_ID]);
                }
                else if (dy.DynamicObjectType.Properties.ContainsKey("Id"))
                {
                    result = Convert.ToInt64(dy["Id"]);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true when the flex item is null or when any of its dimension properties that the
        /// reference data declares is blank. Property names are matched as "F" plus the dimension's
        /// Id, so dimension 100001 maps to property F100001. Id, OPCODE and undeclared properties
        /// are skipped.
        /// </summary>
        private static bool HaveBlankFlexProperty(DynamicObject dyFlexItem, DynamicObject refFieldData, bool isAuxProp)
        {
            if (dyFlexItem == null)
            {
                return true;
            }
            bool result = false;
            DynamicObjectType type = dyFlexItem.DynamicObjectType;
            foreach (DynamicProperty dproperty in type.Properties)
            {
                if (!(dproperty.Name == "Id") && !dproperty.Name.Equals("OPCODE"))
                {
                    bool isExistField = false;
                    if (isAuxProp)
                    {
                        DynamicObjectCollection auxPropColl = refFieldData["MaterialAuxPty"] as DynamicObjectCollection;
                        foreach (DynamicObject item in auxPropColl)
                        {
                            DynamicObject auxProp = item["AuxPropertyId"] as DynamicObject;
                            string propField = string.Format("F{0}", auxProp["Id"]);
                            // Auxiliary dimensions count only when they are enabled on the
                            // material; location dimensions have no enable flag checked.
                            if (propField.Equals(dproperty.Name) && Convert.ToBoolean(item["IsEnable1"]))
                            {
                                isExistField = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        DynamicObjectCollection dyStkFextData = refFieldData["StockFlexItem"] as DynamicObjectCollection;
                        foreach (DynamicObject item in dyStkFextData)
                        {
                            DynamicObject stkFieldData = item["FlexId"] as DynamicObject;
                            string flexField = string.Format("F{0}", stkFieldData["Id"]);
                            if (flexField.Equals(dproperty.Name))
                            {
                                isExistField = true;
                                break;
                            }
                        }
                    }
                    if (!isExistField)
                    {
                        continue;
                    }
                    string text = "";
                    object objValue = dproperty.GetValue(dyFlexItem);
                    if (dproperty.PropertyType == typeof(string))
                    {
                        // A null or whitespace-only string counts as blank.
                        text = ((objValue == null) ? "" : objValue.ToString().Trim());
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            continue;
                        }
                        result = true;
                        break;
                    }
                    else
                    {
                        if (dproperty.PropertyType == typeof(DynamicObject))
                        {
                            // A reference counts as blank when it is null or its Id text is empty.
                            text = ((objValue == null) ? "" : ((DynamicObject)objValue)["Id"].ToString().Trim());
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                continue;
                            }
                            result = true;
                            break;
                        }
                        else if (dproperty.PropertyType == typeof(int) || dproperty.PropertyType == typeof(long))
                        {
                            // A null or zero integer counts as blank; properties of any other type
                            // are never treated as blank.
                            long num = (objValue == null) ? 0L : Convert.ToInt64(objValue);
                            if (num == 0L)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

    }
}
