/*
 * Shared manufacturing helpers on the CommonService partial class. The flex-column methods walk a
 * material's MaterialAuxPty rows and keep the rows whose aux property id is in an id-to-field map,
 * that have IsEnable1 set and, when asked, IsAffectPlan set. They then read each kept property's
 * value from the row's aux field, through the BD_FLEXSITEMDETAILV field metadata.
 * GetPlanDimensionString joins those values with flags from GetMaterialAffectPlanType to build one
 * key string per row. The GCD/LCM methods reduce decimal ratios to whole-number pairs for
 * GetNumeratorDenominator. The remaining methods load stock, material-allocation, field-mapping
 * and organisation data, or hand off to platform services and caches.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.Operation;

using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SQL;
using Kingdee.BOS.Core.SqlBuilder;

using IxbeNo.BD.Contracts;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.BD;
using Enu_AffectPlanType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_AffectPlanType;

namespace IxbeNo.MFG.App
{
    /// <summary>
    ///  通用服务,不适合单放到一个服务里面的公共方法可在这里实现; 不需要define服务,直接FormMetaData调用
    /// </summary>
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// Returns the Name of every qualifying aux property that has no value on the row. A
        /// property qualifies when its id is a key of dictAuxPropId, its IsEnable1 is true and, if
        /// curIsCheckAffectPlan is set, its IsAffectPlan is true. A row with no material gives an
        /// empty list. A row whose aux field is null reports every qualifying property, because
        /// there is nothing to read. dictAuxPropId maps each aux property id to a field key in
        /// flexBussiness, and that field's PropertyName is read from the aux object.
        /// </summary>
        public List<string> CheckInputFlexColumn(string curMaterialName, string curAuxPtyName,
            bool curIsCheckAffectPlan, DynamicObject item,
            Dictionary<long, string> dictAuxPropId, BusinessInfo flexBussiness)
        {
            List<string> result = new List<string>();
            DynamicObject materialEntity = item[curMaterialName] as DynamicObject;
            if (materialEntity == null)
                return result;
            DynamicObjectCollection materialAuxProps = materialEntity["MaterialAuxPty"] as DynamicObjectCollection;
            foreach (DynamicObject materialAuxPtyRow in materialAuxProps)
            {
                DynamicObject auxPropObj = materialAuxPtyRow["AuxPropertyId"] as DynamicObject;
                if (auxPropObj == null)
                    continue;
                long auxPropId = Convert.ToInt64(auxPropObj["Id"]);
                // The (bool) casts read IsEnable1 and IsAffectPlan directly. When
                // curIsCheckAffectPlan is false, the second clause is true whatever IsAffectPlan
                // holds.
                if (dictAuxPropId.Keys.Contains(auxPropId)
                    && (bool)materialAuxPtyRow["IsEnable1"]
                    && (!curIsCheckAffectPlan || (bool)materialAuxPtyRow["IsAffectPlan"])
                    )
                {
                    if (item[curAuxPtyName] == null)
                    {
                        result.Add(auxPropObj["Name"].ToString());
                        continue;
                    }
                    string flexField = dictAuxPropId[auxPropId];
                    // The map gives a field key. flexBussiness turns it into the property name
                    // used on the aux DynamicObject.
                    object flexValue = ((DynamicObject)item[curAuxPtyName])[flexBussiness.GetField(flexField).PropertyName];
                    // A value counts as missing when it is null or equals the default value of its
                    // own type, as compared through DefaultForType. For example, a long of 0
                    // counts as unfilled just like null.
                    if (flexValue == null
                        || flexValue.GetType().EqualsObjects(flexValue, flexValue.GetType().DefaultForType()))
                    {
                        result.Add(auxPropObj["Name"].ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same qualifying filter as CheckInputFlexColumn, but returns a value for each
        /// qualifying property id instead of a list of names. A missing aux field, a null value or
        /// a type-default value each give "". A referenced object gives its Id as text, and any
        /// other value gives Convert.ToString. Each id appears once because the result is keyed by
        /// id, so a later row with the same id overwrites an earlier one. GetPlanDimensionString
        /// calls this with curIsCheckAffectPlan true.
        /// </summary>
        public Dictionary<long, string> GetFlexColumnValue(string curMaterialName, string curAuxPtyName,
            bool curIsCheckAffectPlan, DynamicObject rowData, Dictionary<long, string> dictAuxPropId, BusinessInfo flexBussiness)
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            DynamicObject materialEntity = rowData[curMaterialName] as DynamicObject;
            if (materialEntity == null)
                return result;
            DynamicObjectCollection materialAuxProps = materialEntity["MaterialAuxPty"] as DynamicObjectCollection;
            foreach (DynamicObject materialAuxPtyRow in materialAuxProps)
            {
                DynamicObject auxPropObj = materialAuxPtyRow["AuxPropertyId"] as DynamicObject;
                if (auxPropObj == null)
                    continue;
                long auxPropId = Convert.ToInt64(auxPropObj["Id"]);
                if (dictAuxPropId.Keys.Contains(auxPropId)
                    && (bool)materialAuxPtyRow["IsEnable1"]
                    && (!curIsCheckAffectPlan || (bool)materialAuxPtyRow["IsAffectPlan"])
                    )
                {
                    if (rowData[curAuxPtyName] == null)
                    {
                        result[auxPropId] = "";
                        continue;
                    }
                    string flexField = dictAuxPropId[auxPropId];
                    object flexValue = ((DynamicObject)rowData[curAuxPtyName])[flexBussiness.GetField(flexField).PropertyName];
                    if (flexValue == null
                        || flexValue.GetType().EqualsObjects(flexValue, flexValue.GetType().DefaultForType()))
                    {
                        result[auxPropId] = "";
                    }
                    else if (flexValue is DynamicObject)
                    {
                        result[auxPropId] = ((DynamicObject)flexValue)["Id"].ToString();
                    }
                    else
                    {
                        result[auxPropId] = Convert.ToString(flexValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取物料所有按辅助属性属性核算的属性
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="material">物料对象</param>
        /// <param name="curIsCheckAffectPlan">是否受计划影响，等于false时不考虑属性是否允许影响计划</param>
        /// <returns>辅助属性Id和字段的对应字典</returns>
        public Dictionary<long, string> GetMaterialAuxPropCloumn(Context ctx, DynamicObject material, bool curIsCheckAffectPlan)
        {
            Dictionary<long, string> currentMaterialAuxPropIds = new Dictionary<long, string>();
            long useOrgID = material.GetDynamicObjectItemValue<long>("UseOrgId_Id", 0);
            IFlexService flexService = AppServiceContext.GetService<IFlexService>();
            Dictionary<long, string> dictAuxPropIds = flexService.GetAuxPropIdByOrgId(ctx, useOrgID);
            // If the org has no aux properties, no material row can qualify, so the material's
            // rows are not read.
            if (ListUtils.IsEmpty(dictAuxPropIds.Keys))
                return currentMaterialAuxPropIds;
            DynamicObjectCollection materialAuxProps = material["MaterialAuxPty"] as DynamicObjectCollection;
            foreach (DynamicObject materialAuxPtyRow in materialAuxProps)
            {
                DynamicObject auxPropObj = materialAuxPtyRow["AuxPropertyId"] as DynamicObject;
                if (auxPropObj == null)
                    continue;
                long auxPropId = Convert.ToInt64(auxPropObj["Id"]);
                if (dictAuxPropIds.Keys.Contains(auxPropId)
                    && (bool)materialAuxPtyRow["IsEnable1"]
                    && (!curIsCheckAffectPlan || (bool)materialAuxPtyRow["IsAffectPlan"])
                    )
                {
                    currentMaterialAuxPropIds[auxPropId] = dictAuxPropIds[auxPropId];
                }
            }
            return currentMaterialAuxPropIds;
        }

        /// <summary>
        /// 获得规划维度组合字符串
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="curMaterialName">物料字段名称</param>
        /// <param name="curAuxPtyName">辅助属性字段名称</param>
        /// <param name="bomName">bom字段名</param>
        /// <param name="strMtoNoName">MTO号字段名</param>
        /// <param name="rowData">行数据(一定包含物料)</param>
        /// <returns>规划维度组合字符串</returns>
        public Dictionary<DynamicObject, string> GetPlanDimensionString(Context ctx, 
            string curMaterialName, string curAuxPtyName,
            string bomName, string strMtoNoName,
            List<DynamicObject> rowData)
        {
            Dictionary<DynamicObject, string> result = new Dictionary<DynamicObject, string>();
            // The flex field metadata is loaded once for all rows and passed to GetFlexColumnValue
            // on each pass.
            FormMetadata flexBussinessMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_FLEXSITEMDETAILV");
            //用于计算物料是否受计划影响
            List<long> lstmaterialId = rowData.Select(p => Convert.ToInt64(p[curMaterialName + "_Id"])).ToList();
            // The flags for all materials are fetched in one call before the loop. The loop then
            // only does dictionary lookups, keyed by the material's Id.
            Dictionary<long, Enu_AffectPlanType> dictMaterialAffectPlanType = GetMaterialAffectPlanType(ctx, lstmaterialId);
            // Rows whose material is null get no entry in the result. Callers must expect fewer
            // keys than input rows.
            foreach (DynamicObject row in rowData)
            {
                StringBuilder planDimension = new StringBuilder();
                DynamicObject material = row[curMaterialName] as DynamicObject;
                if (material != null)
                {
                    long materialId = Convert.ToInt64(material["Id"]);
                    long materialmasterId = Convert.ToInt64(material["msterID"]);

                    //规划类型包括">批次策略"、">序列号策略"、">物料行属性"
                    Enu_AffectPlanType affectPlanType = dictMaterialAffectPlanType[materialId];

                    // The key always starts with the material's msterID. Each flag set for the
                    // material appends one more part, with no separator, in a fixed order: BOM,
                    // then MTO number, then aux values. For example, master 100, BOM master 200
                    // and MTO "M1" give "100200M1".
                    planDimension.Append(materialmasterId.ToString());

                    // For APT_Batch, the BOM's MsterID is appended only when the row has a BOM.
                    // Without one, nothing is added for this part.
                    if ((affectPlanType & Enu_AffectPlanType.APT_Batch) == Enu_AffectPlanType.APT_Batch)
                    {
                        DynamicObject bom = row[bomName] as DynamicObject;
                        if (bom != null)
                        {
                            string bomId = bom["Id"].ToString(); 
                            string bomMasterId = Convert.ToString(bom["MsterID"]);
                            planDimension.Append(bomMasterId);
                        }
                    }

                    // A blank or whitespace MTO number is skipped, so it adds nothing to the key.
                    if ((affectPlanType & Enu_AffectPlanType.APT_MTONo) == Enu_AffectPlanType.APT_MTONo)
                    {
                        string MtoNo = row.GetDynamicObjectItemValue(strMtoNoName, string.Empty);
                        if(!string.IsNullOrWhiteSpace(MtoNo))
                        {
                            planDimension.Append(MtoNo);
                        }
                    }

                    // For APT_MtrlAttrItem, the map is built from the material with the
                    // affect-plan check on, and each qualifying value is appended.
                    // KeyValuePair.ToString writes "[key, value]", so id 5 with value "7" appends
                    // "[5, 7]", and an empty value appends "[5, ]".
                    if ((affectPlanType & Enu_AffectPlanType.APT_MtrlAttrItem) == Enu_AffectPlanType.APT_MtrlAttrItem)
                    {
                        Dictionary<long,string> dictAuxPropId = GetMaterialAuxPropCloumn(ctx, material,true);
                        Dictionary<long, string> auxFlexItem = GetFlexColumnValue(curMaterialName, curAuxPtyName, true, row, dictAuxPropId, flexBussinessMeta.BusinessInfo);
                        foreach (KeyValuePair<long, string> flex in auxFlexItem)
                        {
                            planDimension.Append(flex.ToString());
                        }
                    }

                    result[row] = planDimension.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// 取得物料的受计划影响类型
        /// </summary>
        public Dictionary<long, Enu_AffectPlanType> GetMaterialAffectPlanType(Context ctx, List<long> lstmaterialId)
        {
            Dictionary<long, Enu_AffectPlanType> dict = new Dictionary<long, Enu_AffectPlanType>();
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL") as FormMetadata;
            DynamicObject[] material = GetMaterial(ctx, lstmaterialId.Distinct().Cast<object>().ToArray(), meta);
            foreach (DynamicObject row in material)
            {
                long materialId = Convert.ToInt64(row["Id"]);
                Enu_AffectPlanType affectResult = 0;
                DynamicObjectCollection materialInvProps = row["MaterialInvPty"] as DynamicObjectCollection;
                // Only inventory-property rows with both IsAffectPlan and IsEnable true count. A
                // missing value reads as false here.
                var list = materialInvProps.Where(p => p.GetDynamicObjectItemValue<bool>("IsAffectPlan", false)
                     && p.GetDynamicObjectItemValue<bool>("IsEnable", false)).ToList();
                foreach (DynamicObject materialInv in list)
                {
                    long invPtyId = materialInv.GetDynamicObjectItemValue<long>("InvPtyId_Id", 0);
                    // Inventory property id 10003 sets APT_Batch. Id 10006 sets both APT_Serial
                    // and APT_MTONo. Any other id adds no flag.
                    if (invPtyId == 10003)
                    {
                        affectResult = affectResult | Enu_AffectPlanType.APT_Batch;
                    }

                    if (invPtyId == 10006)
                    {
                        affectResult = affectResult | Enu_AffectPlanType.APT_Serial | Enu_AffectPlanType.APT_MTONo;
                    }
                }

                DynamicObjectCollection materialAuxProps = row["MaterialAuxPty"] as DynamicObjectCollection;
                // Unlike the inventory rows, a missing IsEnable1 reads as true here. A single
                // enabled aux row that affects planning is enough to set APT_MtrlAttrItem.
                var listAux = materialAuxProps.Where(p => p.GetDynamicObjectItemValue<bool>("IsEnable1", true)
                    && p.GetDynamicObjectItemValue<bool>("IsAffectPlan", false)).ToList();
                if (!ListUtils.IsEmpty(listAux))
                {
                    // 是否受要素影响
                    affectResult = affectResult | Enu_AffectPlanType.APT_MtrlAttrItem;
                }

                dict[materialId] = affectResult;
            }

            return dict;
        }

        /// <summary>
        /// Loads the given material keys using a sub-business-info that contains only the listed
        /// fields, so the returned objects carry just the MaterialInvPty and MaterialAuxPty values
        /// that GetMaterialAffectPlanType reads.
        /// </summary>
        private DynamicObject[] GetMaterial(Context ctx, object[] materialPks, FormMetadata materialMeta)
        {
            //只取物料是否受计划影响和按数量计划是否影响
            List<string> selectFields = new List<string>();
            selectFields.Add("FInvPtyId");
            selectFields.Add("FIsEnable");
            selectFields.Add("FIsAffectPlan");
            //取辅助属性的影响计划值
            selectFields.Add("FAuxPropertyId");
            selectFields.Add("FIsEnable1");
            selectFields.Add("FIsAffectPlan1");
            BusinessInfo materialBill = materialMeta.BusinessInfo.GetSubBusinessInfo(selectFields);
            //如果物料的这些属性没有修改过，请不要直接调用AppServices.ViewService.Load(ctx, materialPks, materialBill.GetDynamicObjectType());
            //（物料在其他业务单据反写、物料使用后修改辅助属性等操作均会修改物料导致实时读取）
            //建议使用AppServices.ViewService.LoadFromCache()，可节省注入时间提高性能
            //LoadFromCache是从BOS服务器服务端缓存中读取，Load是从实时数据库中读取
            return AppServiceContext.ViewService.LoadFromCache(ctx, materialPks, materialBill.GetDynamicObjectType());
        }

        /// <summary>
        /// 根据业务单元获取对应本位币
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subOrgId">业务单元</param>
        /// <returns>本位币</returns>
        public long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long subOrgId, long acctSystemId = 0)
        {
            // Passes the call straight to the FIN service. acctSystemId defaults to 0 when the
            // caller omits it.
            return AppServiceContext.FINService.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, subOrgId, acctSystemId);
        }

        /// <summary>
        /// 克隆数据包-不克隆隐藏字段
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">需要拷贝的数据包</param>
        /// <param name="crateNew">是否重新创建数据包，如果是true时，返回的是新创建的数据包，否则返回的数据包参数传入的数据包的引用</param>
        /// <returns>返回拷贝后的数据集合,如果crateNew为true时，返回的是新创建的数据包的引用,否则返回传入的数据包的引用</returns>
        public IEnumerable<DynamicObject> CloneData(Context ctx, IEnumerable<DynamicObject> dataEntities, bool crateNew = true)
        {
            // Passes the call straight to MFGDataManagerUtil.CloneData with the same crateNew
            // flag.
            return MFGDataManagerUtil.CloneData(ctx, dataEntities, crateNew);
        }

        /// <summary>
        /// 芝诺公式求最大公约数
        /// </summary>
        /// <param name="num1">分子</param>
        /// <param name="num2">分母</param>
        /// <returns>最大公约数</returns>
        public long GetGCB(long num1, long num2)
        {
            // Euclid's algorithm on longs. Any input of zero or below returns 1 instead of failing
            // on modulo by zero. After the swap num1 is the larger value. Example with 12 and 18:
            // swap to 18 and 12, remainder 6; then 12 and 6, remainder 0; the result is 6.
            if (num1 <= 0 || num2 <= 0)
            {
                return 1;
            }
            long temp;
            if (num1 < num2)
            {
                temp = num2;
                num2 = num1;
                num1 = temp;
            }
            long remainder = num1 % num2;
            while (remainder > 0)
            {
                num1 = num2;
                num2 = remainder;
                remainder = num1 % num2;
            }
            return num2;
        }

        /// <summary>
        /// 芝诺公式求最大公约数
        /// </summary>
        /// <param name="num1">分子</param>
        /// <param name="num2">分母</param>
        /// <returns>最大公约数</returns>
        public decimal GetGCB(decimal num1, decimal num2)
        {
            // The same Euclid loop on decimals. The decimal % operator also works on fractional
            // values, so 1.5 and 0.5 give remainder 0 and return 0.5. Callers in this class scale
            // values to whole numbers before calling it.
            if (num1 <= 0 || num2 <= 0)
            {
                return 1;
            }
            decimal temp;
            if (num1 < num2)
            {
                temp = num2;
                num2 = num1;
                num1 = temp;
            }
            decimal remainder = num1 % num2;
            while (remainder > 0)
            {
                num1 = num2;
                num2 = remainder;
                remainder = num1 % num2;
            }
            return num2;
        }

        /// <summary>
        /// 最大公约数及小数处理方法
        /// </summary>
        /// <param name="dec1">被除数</param>
        /// <param name="dec2">除数</param>
        /// <param name="num1">结果</param>
        /// <param name="num2">商</param>
        public void GetDecimalGcb(decimal dec1, decimal dec2, out long num1, out long num2)
        {
            // Reduces the ratio dec1:dec2 to a whole-number pair. Both values are scaled by 10 to
            // the larger of their two GetNumCount results, then divided by their GCD. Example: if
            // the counts are 1 and 2 for 0.5 and 1.25, scaling by 100 gives 50 and 125, the GCD is
            // 25, and the outputs are 2 and 5. Two whole numbers 4 and 6 skip scaling and give 2
            // and 3.
            int decLen1 = MFGQtyConvertUtil.GetNumCount(dec1);
            int decLen2 = MFGQtyConvertUtil.GetNumCount(dec2);
            if (decLen1 == 0 && decLen2 == 0)
            {
                decimal tgcb = GetGCB(dec1, dec2);
                // Convert.ToInt64 rounds the quotient, and the call throws if the value is outside
                // the long range.
                num1 = Convert.ToInt64(dec1 / tgcb);
                num2 = Convert.ToInt64(dec2 / tgcb);
                return;
            }
            int resultlen = decLen1 > decLen2 ? decLen1 : decLen2;

            decimal dec1Pow = dec1 * Convert.ToDecimal(Math.Pow(10, resultlen));
            decimal dec2Pow = dec2 * Convert.ToDecimal(Math.Pow(10, resultlen));

            decimal sgcb = GetGCB(dec1Pow, dec2Pow);
            num1 = Convert.ToInt64(dec1Pow / sgcb);
            num2 = Convert.ToInt64(dec2Pow / sgcb);
        }

        /// <summary>
        /// 最大公约数及小数处理方法
        /// </summary>
        /// <param name="dec1">被除数</param>
        /// <param name="dec2">除数</param>
        /// <param name="num1">结果</param>
        /// <param name="num2">商(除)</param>
        public void GetPureDecimalGcb(decimal dec1, decimal dec2, out decimal num1, out decimal num2)
        {
            int decLen1 = MFGQtyConvertUtil.GetNumCount(dec1);   // 取小数的有效位数
            int decLen2 = MFGQtyConvertUtil.GetNumCount(dec2);   // 取小数的有效位数
            if (decLen1 == 0 && decLen2 == 0)    // 都是整数时，直接求最大公约数 
            {
                decimal tgcb = GetGCB(dec1, dec2);
                num1 = dec1 / tgcb;
                num2 = dec2 / tgcb;
                return;
            }
            int resultlen = decLen1 > decLen2 ? decLen1 : decLen2;
            int int1 = MFGQtyConvertUtil.GetIntCount(dec1);       // 取整数的有效位数
            int int2 = MFGQtyConvertUtil.GetIntCount(dec2);       // 取整数的有效位数
            // The scale exponent is capped at 13 minus the larger integer-digit count. For
            // example, if the larger value has 3 integer digits, at most 10 decimal places are
            // kept, even if GetNumCount reports 12.
            int z = 13 - (int1 > int2 ? int1 : int2);
            resultlen = z < resultlen ? z : resultlen;              // 小数不能超过瓶颈  1234567890123.1234

            decimal dec1Pow = dec1 * Convert.ToDecimal(Math.Pow(10, resultlen));
            decimal dec2Pow = dec2 * Convert.ToDecimal(Math.Pow(10, resultlen));

            // Rounding makes both scaled values whole, so the decimal GCD runs on integers even
            // after the cap has cut off digits.
            dec1Pow = MathUtil.Round(dec1Pow, 0, RoundMode.MidpointRounding);
            dec2Pow = MathUtil.Round(dec2Pow, 0, RoundMode.MidpointRounding);

            decimal sgcb = GetGCB(dec1Pow, dec2Pow);
            num1 = dec1Pow / sgcb;
            num2 = dec2Pow / sgcb;
        }

        /// <summary>
        /// 求一组数的最小公倍数（按小的尝试）
        /// </summary>
        /// <param name="nums"></param>
        /// <returns>最小公倍数</returns>
        public decimal GetMinCommonMultiple(params decimal[] nums)
        {
            int tempMultiple = Int32.MinValue;
            Boolean isMultiple = true;
            for (long i = 1; i < Int64.MaxValue; i++)
            {
                isMultiple = true;
                long tempNum;
                foreach (decimal tempDec in nums)
                {
                    tempNum = (Int64)tempDec;
                    if (i % tempNum != 0)
                    {
                        isMultiple = false;
                        break;
                    }
                }
                if (isMultiple == true)
                {
                    return (decimal)i;
                }
            }
            return (decimal)tempMultiple;
        }

        /// <summary>
        /// 最小公倍数(芝诺公式，乘以10的n次方后进去，出来再除以相应的倍率)
        /// </summary>
        /// <param name="num1"></param>
        /// <param name="num2"></param>
        /// <returns></returns>
        public decimal GetLCM(decimal num1, decimal num2)
        {
            // Computes the LCM as num1 * num2 divided by their GCD. For decimals, the GCD is found
            // on values scaled to whole numbers and then scaled back. Example: 0.5 and 0.75 scale
            // by 100 to 50 and 75, the GCD is 25, that becomes 0.25, and the LCM is 0.375 / 0.25 =
            // 1.5.
            int decLen1 = MFGQtyConvertUtil.GetNumCount(num1);
            int decLen2 = MFGQtyConvertUtil.GetNumCount(num2);
            decimal gcb = 1;
            if (decLen1 == 0 && decLen2 == 0)
            {
                gcb = GetGCB(num1, num2);
            }
            else
            {
                int resultlen = decLen1 > decLen2 ? decLen1 : decLen2;

                decimal num1Pow = num1 * Convert.ToDecimal(Math.Pow(10, resultlen));
                decimal num2Pow = num2 * Convert.ToDecimal(Math.Pow(10, resultlen));

                gcb = GetGCB(num1Pow, num2Pow) / Convert.ToDecimal(Math.Pow(10, resultlen));
            }
            return (num1 * num2) / gcb;
        }

        /// <summary>
        /// 求得物料父单位之间的转换求母之间的转换关系
        /// </summary>
        /// <param name="baseNumerator">物料的分子</param>
        /// <param name="baseDenominator">物料的分母</param>
        /// <param name="convertRate">单位1 换单位2的关系</param>
        /// <param name="parentConvertRate">单位3 换单位4的关系</param>
        /// <param name="Numerator">求得的分子</param>
        /// <param name="Denominator">求得的分母</param>
        public void GetNumeratorDenominator(decimal baseNumerator, decimal baseDenominator, UnitConvert convertRate, UnitConvert parentConvertRate, out decimal Numerator, out decimal Denominator)
        {
            // A zero numerator skips the reduction. The denominator is just baseDenominator
            // converted through parentConvertRate.
            if (baseNumerator == 0)
            {
                Numerator = baseNumerator;
                Denominator =parentConvertRate.ConvertQty(baseDenominator);
                return;
            }
            //分母最小公倍数
            decimal tempLCM = GetLCM(convertRate.ConvertDenominator, parentConvertRate.ConvertDenominator);
            if (tempLCM < 1)
                tempLCM = 1;
            // The numerator is convertRate's numerator times parentConvertRate's denominator, and
            // the denominator is the reverse, each times the base part. For example, base 1/2 with
            // convertRate 10/1 and parent 5/1 gives 10 and 10, which reduce to 1 and 1. Math.Abs
            // makes both parts positive before reduction.
            Numerator = Math.Abs(convertRate.ConvertNumerator * baseNumerator * tempLCM * parentConvertRate.ConvertDenominator);
            Denominator = Math.Abs(parentConvertRate.ConvertNumerator * baseDenominator * tempLCM * convertRate.ConvertDenominator);
            decimal newNumerator = 0;
            decimal newDenominator = 0;
            // Reduction goes through GetPureDecimalGcb, so very long fractional parts are capped
            // and rounded, not kept exactly.
            GetPureDecimalGcb(Numerator, Denominator, out newNumerator,out newDenominator);
            Numerator = newNumerator;
            Denominator = newDenominator;
        }

        /// <summary>
        /// 获取仓库信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds">组织</param>
        public List<DynamicObject> GetStockInfo(Context ctx, List<long> orgIds)
        {
            // Loads full BD_STOCK records whose use org is one of orgIds. The ids are joined with
            // commas into the IN clause, and IsShowUsed and IsShowApproved are set on the query
            // parameter.
            FormMetadata bsMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_STOCK");
            List<DynamicObject> stockInfoList = AppServiceContext.ViewService.Load(ctx,bsMeta.BusinessInfo.GetDynamicObjectType(), 
                new QueryBuilderParemeter()
                {
                    IsShowUsed = true,
                    IsShowApproved = true,
                    BusinessInfo = bsMeta.BusinessInfo,
                    FormId = "BD_STOCK",
                    FilterClauseWihtKey = string.Format(" FUSEORGID IN ({0}) ", string.Join(",", orgIds.Select(orgId => orgId)))
                }).ToList();
            return stockInfoList;
        }

        /// <summary>
        /// 检查物料是否已分配到指定研发组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMtrl">物料ID列表</param>
        /// <param name="PrdOrgId">研发组织ID</param>
        /// <returns>未分配标记</returns>
        public List<long> ValidateMtrlHasAllocated(Context ctx, List<long> lstMtrl, long PrdOrgId)
        {
            List<long> lstNotExistMtrl = new List<long>();

            if (lstMtrl == null || lstMtrl.Count <= 0 || PrdOrgId <= 0 || !ctx.IsMultiOrg)
                return lstNotExistMtrl;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT t1.FMASTERID,t1.fmaterialid FROM T_BD_MATERIAL AS t1");
            // fn_StrSplit joins the table-valued @FID parameter against FMASTERID, so every id is
            // checked in one query. Distinct() stops duplicate ids from being sent.
            sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) AS t2 ON t1.FMASTERID = t2.FID");
            sb.AppendLine("WHERE t1.FUSEORGID = @prdOrgId AND t1.FDOCUMENTSTATUS = 'C' AND t1.FFORBIDSTATUS='A'");
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstMtrl.Distinct().ToArray()));
            pars.Add(new SqlParam("@prdOrgId", KDDbType.Int64, PrdOrgId));
            DynamicObjectCollection result = AppServiceContext.DBService.ExecuteDynamicObject(
                  ctx, sb.ToString(), null, null, CommandType.Text, pars.ToArray());

            foreach (DynamicObject row in result)
            {
                long materialid = row.GetDynamicValue<long>("FMASTERID", 0);
                //【注意】使用lamad要显示转换为：lstMtrl.RemoveAll(new Predicate<long>(x => x == materialid))，
                // 【否则】attachment.DoCmdOperation('GetMtrlDefRouting') 不成功
                lstMtrl.RemoveAll(new Predicate<long>(x => x == materialid));
            }

            // The result is the same list object that was passed in, now with found ids removed,
            // not a copy. Callers that need the original list must copy it first.
            lstNotExistMtrl = lstMtrl;

            return lstNotExistMtrl;
        }

        /// <summary>
        /// 根据关联关系名称获取关联关系数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mappingName">关联名称</param>
        /// <returns>关联关系数据包</returns>
        public DynamicObject GetFieldMapping(Context ctx, string mappingName)
        {
            // Finds the T_MFG_BILLLINK row whose FBILLNO equals mappingName and loads it as a full
            // MFG_BILLFIELDLINK data object. Returns null when no row matches, and the first row
            // when several match.
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "MFG_BILLFIELDLINK") as FormMetadata;
            DynamicObject billLink = MFGDataManagerUtil.LoadData(ctx, meta.BusinessInfo.GetDynamicObjectType(),
                "SELECT FID FROM T_MFG_BILLLINK WHERE FBILLNO=@fBillNo",
                new List<SqlParam>()
                {
                new SqlParam("@fBillNo",KDDbType.String,mappingName)
                }).OfType<DynamicObject>().FirstOrDefault();
            return billLink;
        }

        /// <summary>
        /// 字段替换
        /// </summary>
        public DynamicObject DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, DynamicObject targetDataEntity)
        {
            // Builds the mapping handles from the link object and applies them from source to
            // target. The target is changed in place and then returned.
            List<FieldMapHandle> handles = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, billLinkDataEntity);
            MFGBillFieldLinkUtil.DoFieldMapping(handles, sourceDataEntity, targetDataEntity);
            return targetDataEntity;
        }

        /// <summary>
        /// 刷新生产基础资料缓存的地方-newclear
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        public void ClearMFGCacheData(Context ctx)
        {
            //刷新元数据缓存，子系统通用需要刷新除元数据缓存和用户授权缓存外的其他缓存
            AppMetadataContext.ClearMetadataCache();
            // 清理BOM默认版本缓存
            MFGBomHelperUtil.RefreshDefBomCache(ctx);
            //刷新字段关联的缓存
            MFGBillFieldLinkUtil.RefreshDataMapObject(ctx);
            // 清理基础资料控制策略缓存
            MFGBaseDataHelperUtil.ClearBaseDataPolicyTypeCache();
        }

        /// <summary>
        /// 刷新系统参数缓存
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        public void ClearSystemProfileCacheData(Context ctx)
        {
        }

        /// <summary>
        /// 获取基础资料控制策略枚举值
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="formId">基础资料关键字</param>
        /// <returns>基础资料控制策略枚举值</returns>
        public Kingdee.BOS.Core.Enums.BOSEnums.Enu_BaseDataPolicyType GetBaseDataPolicyType(Context ctx, string formId)
        {
            // Hands the call to MFGBaseDataHelperUtil, which has its own policy-type cache;
            // ClearMFGCacheData clears that cache.
            return MFGBaseDataHelperUtil.GetBaseDataPolicyEnumsType(ctx, formId);
        }

        /// <summary>
        /// 根据业务关系（业务关系类型ID列表）查找与当前组织存在业务关系的组织ID列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceOrgId">源单组织ID</param>
        /// <param name="bizRelationshipTypeIds">业务关系类型</param>
        /// <returns>存在业务关系的组织ID列表</returns>
        public List<long> GetOrgByBizRelationOrgs(Context ctx, long sourceOrgId, List<long> bizRelationshipTypeIds)
        {
            // Org ids are gathered as objects from the organisation service and converted to long
            // only at the end.
            List<object> result = new List<object>();
            // Invalid input returns null, not an empty list, and so does finding no orgs. Callers
            // must check for null.
            if (sourceOrgId <= 0 || bizRelationshipTypeIds == null || bizRelationshipTypeIds.Count < 1)
            {
                return null;
            }
            foreach (long id in bizRelationshipTypeIds)
            {
                // Each relationship type is queried twice, with the fourth argument set to true
                // and then false, and both results are added. Ids are not de-duplicated, so an org
                // found by both calls or by several types appears more than once.
                object[] orgs1 = AppServiceContext.OrganizationService.GetOrgByBizRelationship(ctx, sourceOrgId, id, true, false);
                if (!ObjectUtils.IsNullOrEmpty(orgs1))
                {
                    result.AddRange(orgs1.ToList());
                }
                object[] orgs2 = AppServiceContext.OrganizationService.GetOrgByBizRelationship(ctx, sourceOrgId, id, false, false);
                if (!ObjectUtils.IsNullOrEmpty(orgs2))
                {
                    result.AddRange(orgs2.ToList());
                }
            }
            if (result.Count < 1)
            {
                return null;
            }
            return result.Select(c => Convert.ToInt64(c)).ToList();
        }
    }
}
