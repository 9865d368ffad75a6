/*
 * Looks up suppliers in currently valid purchase price lists for the materials on a set of demand
 * rows. Each row with a material becomes a "row|material-aux" token. All tokens go to the database
 * as one array parameter, where fn_StrSplit splits them and the temp subquery parses them back
 * into rows. Those rows are joined to price list entries, price list headers, flexible item
 * details and suppliers. Each row's aux-property conditions become branches of a CASE expression
 * returned as isEnable, so non-matching price lines come back flagged 0 rather than dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购服务实现
    /// </summary>
    public partial class PurchaseService : IPurchaseService
    {
        #region 采购价目表相关方法

        /// <summary>
        /// 获取采购价目表里面的供货商信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dynamicObjectCollection">需求申请单列表</param>
        /// <param name="purOrgId">采购组织内码</param>
        /// <returns>供应商集合</returns>
        public DynamicObjectCollection GetSuppliersFromPurchsePriceList(Context ctx, DynamicObjectCollection dynamicObjectCollection, long purOrgId,bool isCataLogSupportAuxProp = false)
        {
            string rowNumStr = string.Empty;
            List<string> str = new List<string>();
            // System time from the time service, bound as @nowdate; an entry qualifies when its
            // effective date is at or before it and its expiry date is after it.
            DateTime dt = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string caseStr = string.Empty;
            if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
            {
                // 循环
                for (int i = 0; i < dynamicObjectCollection.Count; i++)
                {
                    string auxPropWhere = string.Empty;
                    string material = string.Empty;
                    // Rows with no material add neither a token nor a CASE branch, but i still
                    // advances, so row numbers stay tied to each row's position in the input
                    // collection.
                    if (dynamicObjectCollection[i]["MATERIALID"] != null)
                    {
                        rowNumStr += string.Format(" {0} as rowNum", i + 1);
                        DynamicObject obj = dynamicObjectCollection[i]["MATERIALID"] as DynamicObject;
                        if (obj != null)
                        {
                            material = obj["ID"].ToString();
                            DynamicObjectCollection auxProps = obj["MaterialAuxPty"] as DynamicObjectCollection;
                            string auxPropsIdStr = "0";
                            if (auxProps != null && auxProps.Count > 0)
                            {
                                //物料辅助属性启用 并且切允许采购订单参照辅助属性
                                if (isCataLogSupportAuxProp)
                                {
                                    //过滤出启用的辅助属性
                                    List<DynamicObject> auxPropEnables = auxProps.Where(x => (bool)x["IsEnable1"]).ToList();
                                    // Aux filtering needs both at least one enabled aux property
                                    // on the material and an aux value chosen on the demand row;
                                    // otherwise auxPropWhere stays empty.
                                    DynamicObject auxProp = dynamicObjectCollection[i]["AuxPropId"] as DynamicObject;
                                    if (auxPropEnables.Count > 0 && auxProp!=null)
                                    {
                                        List<string> auxPropIds = auxPropEnables.Select(x => x["AuxPropertyId_Id"].ToString()).ToList();
                                        if (auxPropIds.Count > 0)
                                        {
                                            // 循环辅助属性
                                                    auxPropIds.ForEach(a =>
                                                    {
                                                        // 如果需求单上辅助属性做了选择那么 1.判断价目表中是否配置了辅助属性 2.如果配置则比较是否相同
                                                        if (auxProp[string.Format("F{0}_Id", a)] != null
                                                            && !ObjectUtils.IsNullOrEmpty(auxProp[string.Format("F{0}_Id", a)].ToString()))
                                                        {
                                                            // Adds one equality per enabled property that has a
                                                            // value on the row, with single quotes doubled. For
                                                            // property id 7 with value abc this appends and
                                                            // d.FF7='abc', matched against the flexible item
                                                            // detail joined on the entry's aux id.
                                                            auxPropWhere += @" and d.FF" + a + "='" + auxProp[string.Format("F{0}_Id", a)].ToString().Replace("'", "''") + "'";
                                                        }
                                                    });
                                        }
                                    }
                                }
                            }
                            // auxPropsIdStr is never changed from "0", so every token ends in -0.
                            // For example, row 1 with material 100 gives "1|100-0", and the
                            // exists-or-zero condition in the query is met by its zero branch.
                            str.Add(string.Format("{0}|{1}-{2}", i + 1, material, auxPropsIdStr));
                        }

                        // 构建case语句来查询对应的辅助属性和规格型号是否相同并且物料ID也相同
                        if (!ObjectUtils.IsNullOrEmpty(auxPropWhere))
                        {
                            // Example: material 100 on row 1 with one filter gives " when
                            // temp.materialID='100' and d.FF7='abc' and temp.rowNumber=1 then 1".
                            auxPropWhere = " when temp.materialID='" + material + "'" + auxPropWhere + " and temp.rowNumber=" + Convert.ToInt32(i + 1);
                            auxPropWhere += " then 1";
                            caseStr += auxPropWhere;
                        }
                        else
                        {
                            // A row without an aux filter is enabled by a branch tied only to its
                            // 1-based row number, so other rows are still judged by their own branch.
                            auxPropWhere = " when temp.rowNumber=" + Convert.ToInt32(i + 1);
                            auxPropWhere += " then 1";
                            caseStr += auxPropWhere;
                        }
                    }
                }

                // If the input is null or empty, or no row has a material, caseStr stays empty and
                // the query returns no isEnable column.
                if (!ObjectUtils.IsNullOrEmpty(caseStr))
                {
                    // The trailing comma is needed because the expression is placed before
                    // temp.rowNumber in the select list.
                    caseStr = " case " + caseStr + " else 0 end as isEnable,";
                }

            }

            //组织
            string purOrgIdStr = string.Empty;
            // The organization filter and its parameter are added only for a positive id, so zero
            // or a negative id searches price lists of every creating organization.
            if (purOrgId > 0)
            {
                // 采购组织 采购申请单上面会选择采购组织
                purOrgIdStr = " and t.FCREATEORGID=@purOrgId ";
            }

            // 组织需求申请单物料辅助属性
            string fidStr = @"(select rowNumber,materialID,auxpropId from (select substring(fid,1,charindex('|',fid)-1) as rowNumber
                             ,substring(fid,charindex('|',fid)+1,charindex('-',fid)-charindex('|',fid)-1) as materialID
                             ,substring(fid,charindex('-',fid)+1,len(fid)-charindex('-',fid)+1) as auxpropId
                             from (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 2)) tmp)a )b)temp";


            // Placeholders are {0} for the parsed temp table, {1} for the optional isEnable column
            // and {2} for the optional organization filter. Results are ordered by newest
            // effective date first, then supplier number.
            string sql = @"select {1} temp.rowNumber,temp.materialID,t.FSUPPLIERID,e.FMASTERID from {0}   left join T_PUR_PRICELISTENTRY t1 on temp.materialID=t1.FMATERIALID   
                           left join T_PUR_PRICELIST t on t1.FID=t.FID  
                           left join T_BD_FLEXSITEMDETAILV d on t1.FAUXPROPID=d.fid
                           left join T_BD_SUPPLIER e on t.FSUPPLIERID=e.FSUPPLIERID
                              where 
                              t1.FEFFECTIVEDATE<=@nowdate 
                              and t1.FEXPIRYDATE>@nowdate
                              and t.FFORBIDSTATUS='A'
                              and t1.FROWAUDITSTATUS='A'
                              and t.FDOCUMENTSTATUS='C'
                              and t1. FDISABLESTATUS='B'
                              {2}
                              and (exists (select 1 from T_BD_FLEXSITEMDETAILV b where b.fid=temp.auxpropId ) or temp.auxpropId=0)
                              order by t1.FEFFECTIVEDATE  desc,e.FNUMBER";
            sql = string.Format(sql, fidStr, caseStr, purOrgIdStr);

            List<SqlParam> Parameters = new List<SqlParam>();
            // The token list is bound as a string array, which the query splits on commas through
            // fn_StrSplit.
            Parameters.Add(new SqlParam("@FID", DbType.String, str.ToArray()));
            // 判断是否存在组织过滤
            if (!ObjectUtils.IsNullOrEmpty(purOrgIdStr)) 
                Parameters.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            Parameters.Add(new SqlParam("@nowdate", KDDbType.DateTime, dt));
            return DBUtils.ExecuteDynamicObject(ctx,sql, null, null,
                                                                    CommandType.Text,
                                                                    Parameters.ToArray());

        }


        #endregion

        /// <summary>
        /// Value-type key of a material and its source and destination unit ids; as a struct its
        /// default equality compares all three fields.
        /// </summary>
        private struct UnitConvertRateKey
        {

            public long materialId;
            public long sourceUnitId;
            public long destUnitId;
        }

        /// <summary>
        /// Holds whether a matching record exists, its entry id and the SupplyStatisticalData
        /// record itself.
        /// </summary>
        private class ExistRecordValue
        {
            public bool IsExistRecord { get; set; }
            public long Entryid { get; set; }
            public SupplyStatisticalData ExistRecord { get; set; }
        }
        /// <summary>
        /// Grouping key of purchase organization, material, supplier and supply type; default
        /// struct equality compares all four fields, including the supplyType string.
        /// </summary>
        private struct GroupKeyExistRecord
        {
            public long purchaseorgid;
            public long materialid;
            public long supplierid;
            public string supplyType;
        }
    }
}
