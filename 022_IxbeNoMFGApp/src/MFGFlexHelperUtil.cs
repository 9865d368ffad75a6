/*
 * Reads material auxiliary-property setup through direct SQL, and passes one save step to
 * FlexSaveService. Each query method takes a list of material or property ids, removes duplicates
 * with Distinct, and passes them as one integer-table parameter joined through fn_StrSplit, so the
 * ids filter rows without being written into the SQL text. Four query methods return the
 * DynamicObjectCollection from ExecuteDynamicObject unchanged, while GetAuxPtyNumberByMtrId reads
 * through a data reader into a dictionary. The methods share no state and can be called in any
 * order.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 下载辅助属性帮助类
    /// </summary>
    public static class MFGFlexHelperUtil
    {
        /// <summary>
        /// 取得参数物料对应辅助属性信息,辅助属性类添加MFGGetMaterialAuxptyEvent包装类
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialIds">参数物料Id集合</param>
        /// <returns>返回物料对应辅助属性信息集合:
        /// 辅助属性：FID
        /// 辅助属性编码: FNUMBER
        /// 辅助属性名称: FNAME
        /// 辅助属性值类型: FVALUETYPE
        /// 值来源对象: FVALUESOURCE
        /// 辅助属性表：FFLEXNUMBER
        /// 是否是否复合控制: FISCOMCONTROL
        /// </returns>
        public static DynamicObjectCollection GetAuxPtysByMtrId(Context ctx, List<long> materialIds)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            // Rows come from the material-to-property link table with the material id kept, so a
            // property shared by several input materials appears once for each of them.
            sqlBuilder.AppendLine(" SELECT MTLA.FMATERIALID AS FMATERIALID,");
            //辅助属性信息
            sqlBuilder.AppendLine(" FLEXA.FID AS FID, ");
            sqlBuilder.AppendLine(" FLEXA.FNUMBER AS FNUMBER, ");
            sqlBuilder.AppendLine(" FLEXAL.FNAME AS FNAME, ");
            sqlBuilder.AppendLine(" FLEXA.FVALUETYPE AS FVALUETYPE, ");
            sqlBuilder.AppendLine(" FLEXA.FVALUESOURCE,");
            sqlBuilder.AppendLine(" FLEXA.FFLEXNUMBER AS FFLEXNUMBER, ");            
            //物料辅助属性是否是复合控制
            sqlBuilder.AppendLine(" MTLA.FISCOMCONTROL AS FISCOMCONTROL ");
            sqlBuilder.AppendLine(" FROM T_BD_MATERIALAUXPTY MTLA ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FMaterialId, ',',1)) MTLA0 ON MTLA0.FID=MTLA.FMATERIALID");
            // Distinct stops a repeated input id from producing repeated link rows through the
            // join.
            sqlParam.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, materialIds.Distinct().ToArray())); 
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY FLEXA ");
            sqlBuilder.AppendLine(" ON MTLA.FAUXPROPERTYID=FLEXA.FID ");
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY_L FLEXAL ");
            // AppendFormat adds no line break, so the WHERE fragment that follows depends on its
            // own leading space. The locale id from the context is written into the text as a
            // number, so names come only in the user's log locale.
            sqlBuilder.AppendFormat(" ON FLEXA.FID=FLEXAL.FID AND FLEXAL.FLOCALEID={0}", ctx.LogLocale.LCID);
            // Only properties whose FDOCUMENTSTATUS is 'C' and whose link to the material has
            // FISENABLE '1' are returned.
            sqlBuilder.AppendLine(" WHERE FLEXA.FDOCUMENTSTATUS = 'C' ");
            // The FVALUETYPE<2 filter is what sets this method apart from
            // GetAuxPtysByMtrIdForBulkEdit, which returns every value type.
            sqlBuilder.AppendLine(" AND MTLA.FISENABLE = '1' AND FLEXA.FVALUETYPE<2");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), sqlParam.ToArray());
        }

        /// <summary>
        /// 用于批量修改关联查询物料辅助属性对应基础资料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetAuxPtysByMtrIdForBulkEdit(Context ctx, List<long> materialIds)
        {
            // Same joins and filters as GetAuxPtysByMtrId, except that no FVALUETYPE limit applies
            // and FCUSTOMDATASTRMAXLEN is returned as an extra column.
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendLine(" SELECT MTLA.FMATERIALID AS FMATERIALID,");
            //辅助属性信息
            sqlBuilder.AppendLine(" FLEXA.FID AS FID, ");
            sqlBuilder.AppendLine(" FLEXA.FNUMBER AS FNUMBER, ");
            sqlBuilder.AppendLine(" FLEXAL.FNAME AS FNAME, ");
            sqlBuilder.AppendLine(" FLEXA.FVALUETYPE AS FVALUETYPE, ");
            sqlBuilder.AppendLine(" FLEXA.FVALUESOURCE,");
            sqlBuilder.AppendLine(" FLEXA.FFLEXNUMBER AS FFLEXNUMBER, ");
            sqlBuilder.AppendLine(" FLEXA.FCUSTOMDATASTRMAXLEN AS FCUSTOMDATASTRMAXLEN,");
            //物料辅助属性是否是复合控制
            sqlBuilder.AppendLine(" MTLA.FISCOMCONTROL AS FISCOMCONTROL ");
            sqlBuilder.AppendLine(" FROM T_BD_MATERIALAUXPTY MTLA ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FMaterialId, ',',1)) MTLA0 ON MTLA0.FID=MTLA.FMATERIALID");
            sqlParam.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY FLEXA ");
            sqlBuilder.AppendLine(" ON MTLA.FAUXPROPERTYID=FLEXA.FID ");
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY_L FLEXAL ");
            // Same locale restriction as above. The leading space on the next fragment keeps it
            // apart from this line, which has no line break.
            sqlBuilder.AppendFormat(" ON FLEXA.FID=FLEXAL.FID AND FLEXAL.FLOCALEID={0}", ctx.LogLocale.LCID);
            sqlBuilder.AppendLine(" WHERE FLEXA.FDOCUMENTSTATUS = 'C' ");
            sqlBuilder.AppendLine(" AND MTLA.FISENABLE = '1' ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), sqlParam.ToArray());
        }

        /// <summary>
        /// 按照参数辅助属性ID集合返回所有关联辅助属性信息(辅助属性类包装类相关信息)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="auxPropIds">参数辅助属性ID集合</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetFlexsItemDetailByAuxPropId(Context ctx, List<long> auxPropIds)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            // Returns every column of T_BD_FLEXSITEMDETAILV for rows whose FID is among the given
            // property ids. FID is also selected explicitly ahead of the wildcard.
            sqlBuilder.AppendLine(" SELECT FITV.FID AS FID,FITV.* FROM T_BD_FLEXSITEMDETAILV FITV ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FAUXPROPID, ',',1)) FITV0 ON FITV0.FID=FITV.FID");
            sqlParam.Add(new SqlParam("@FAUXPROPID", KDDbType.udt_inttable, auxPropIds.Distinct().ToArray()));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), sqlParam.ToArray());
        }

        /// <summary>
        /// 获取物料对应辅助属性值信息(对应于辅助属性类型为F7或为单选框的物料辅助属性关系信息)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialIds">物料Id集合</param>
        /// <returns>物料对应辅助属性值集合:
        /// 物料ID：FMATERIALID
        /// 物料辅助属性ID: FAUXPROPERTYID
        /// 辅助属性值ID:FAUXPTYID
        /// 辅助属性值编码: FAUXPTYNUMBER
        /// </returns>
        /// <remarks>物料上的辅助属性类型为F7或为单选框类型才写进物料辅助属性值表,支撑模块后面需求使用临时档</remarks>
        public static DynamicObjectCollection GetAuxPtyValueByMtrlId(Context ctx, List<long> materialIds)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            // Each row pairs a material and one of its properties with a single value id and
            // number, so a property with several selected values yields several rows.
            sqlBuilder.AppendLine(" SELECT MTLA.FMATERIALID AS FMATERIALID,");
            // 物料辅助属性ID
            sqlBuilder.AppendLine(" MTLA.FAUXPROPERTYID AS FAUXPROPERTYID, ");
            // FAUXPTYID为物料辅助属性值ID
            sqlBuilder.AppendLine(" AUXVE.FAUXPTYID AS FAUXPTYID, ");
            // FAUXPTYNUMBER为物料辅助属性值编码
            sqlBuilder.AppendLine(" AUXVE.FAUXPTYNUMBER AS FAUXPTYNUMBER ");
            sqlBuilder.AppendLine(" FROM T_BD_MATERIALAUXPTY MTLA ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FMaterialId, ',',1)) MTLA0 ON MTLA0.FID=MTLA.FMATERIALID");
            sqlParam.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, materialIds.Distinct().ToArray())); 
            sqlBuilder.AppendLine(" LEFT JOIN T_BD_AUXPTYVALUE AUXV ");
            // Value headers must match both the property and the material, and headers whose
            // FISSYSPREINSERT is not 0 are skipped.
            sqlBuilder.AppendLine(" ON MTLA.FAUXPROPERTYID=AUXV.FMATERIALAUXPROPERTYID AND MTLA.FMATERIALID=AUXV.FMATERIALID AND AUXV.FISSYSPREINSERT=0 ");
            sqlBuilder.AppendLine(" LEFT JOIN T_BD_AUXPTYVALUEENTITY AUXVE ");
            // Only value entries with FISSELECT=1 and FISDISABLE=0 join.
            sqlBuilder.AppendLine(" ON AUXV.FAUXPTYVALUEID=AUXVE.FAUXPTYVALUEID AND AUXVE.FISSELECT=1 AND AUXVE.FISDISABLE=0 ");
            // Both joins are LEFT JOINs, but this filter drops every link row that found no
            // qualifying value entry. Materials or properties without a selected value therefore
            // do not appear at all.
            sqlBuilder.AppendLine(" WHERE AUXVE.FAUXPTYID IS NOT NULL");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), sqlParam.ToArray());
        }

        /// <summary>
        /// 获取物料对应辅助属性与物料辅助属性(多选F7类辅助属性)关系集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialIds">物料Id集合</param>
        /// <returns>返回物料对应辅助属性与物料辅助属性(多选F7类辅助属性)匹配关系集合</returns>
        /// <remarks>
        /// 物料辅助属性对应基础资料,物料辅助属性再对应其值 
        /// </remarks>
        public static DynamicObjectCollection GetAuxPtyComValueByMtrlId(Context ctx, List<long> materialIds)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            // 辅助属性值与物料匹配关系表中对应的物料ID
            sqlBuilder.AppendLine(" SELECT MTLA.FENTRYMATERIALID AS FMATERIALID,MTLA.* FROM T_BD_AUXPTYVALCOMENTRY MTLA ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FMaterialId, ',',1)) MTLA0 ON MTLA0.FID=MTLA.FENTRYMATERIALID");
            sqlParam.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, materialIds.Distinct().ToArray())); 
            // Only rows with FISEFFECTIVE='1' are kept.
            sqlBuilder.AppendLine(" WHERE FISEFFECTIVE='1'");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), sqlParam.ToArray());
        }

        /// <summary>
        /// 保存属性列
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billBizInfo">业务元数据</param>
        /// <param name="dataEntities">需要保存的实体集合</param>
        /// <param name="optrNumber">操作编码</param>
        public static void SaveFlexFixedColumn(Context ctx, BusinessInfo billBizInfo, DynamicObject[] dataEntities, string optrNumber = "Save")
        {
            // The operation number defaults to "Save" and goes to the FlexSaveService constructor.
            // The metadata and all passed entities then go to its SaveFlexFixedColumn in a single
            // call.
            FlexSaveService flexService = new FlexSaveService(ctx, optrNumber);
            flexService.SaveFlexFixedColumn(billBizInfo, dataEntities);
        }

        /// <summary>
        /// 根据物料ID集合返回对应辅助属性ID对应辅助属性表名key-value键值对集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <returns>
        /// Key：辅助属性ID
        /// value：辅助属性表名
        /// </returns>
        public static Dictionary<long, string> GetAuxPtyNumberByMtrId(Context ctx, List<long> materialIds)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            StringBuilder sqlBuilder = new StringBuilder();
            //辅助属性信息
            sqlBuilder.AppendLine(" SELECT FLEXA.FID AS FID, ");  
            sqlBuilder.AppendLine(" FLEXA.FFLEXNUMBER AS FFLEXNUMBER ");
            sqlBuilder.AppendLine(" FROM T_BD_MATERIALAUXPTY MTLA ");
            sqlBuilder.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@FMaterialId, ',',1)) MTLA0 ON MTLA0.FID=MTLA.FMATERIALID");
            sqlParam.Add(new SqlParam("@FMaterialId", KDDbType.udt_inttable, materialIds.Distinct().ToArray())); 
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY FLEXA ");
            sqlBuilder.AppendLine(" ON MTLA.FAUXPROPERTYID=FLEXA.FID ");
            sqlBuilder.AppendLine(" INNER JOIN T_BD_FLEXAUXPROPERTY_L FLEXAL ");
            // Unlike the other queries, this join has no locale filter and selects no name. A
            // property with names in several locales returns one row per locale, which the
            // duplicate check below absorbs.
            sqlBuilder.AppendLine(" ON FLEXA.FID=FLEXAL.FID ");
            sqlBuilder.AppendLine(" WHERE FLEXA.FDOCUMENTSTATUS = 'C' ");
            sqlBuilder.AppendLine(" AND MTLA.FISENABLE = '1' ");
            Dictionary<long, string> materialAuxNumber = new Dictionary<long, string>();
            // The reader is disposed by the using block once all rows have been read.
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlBuilder.ToString(), sqlParam))
            {
                while (dataReader.Read())
                {
                    // Columns are read by position, so the SELECT must keep FID first and
                    // FFLEXNUMBER second.
                    long auxId = Convert.ToInt64(dataReader.GetValue(0));
                    string auxNumber = Convert.ToString(dataReader.GetValue(1));
                    // The first table name seen for a property id is kept and later rows for that
                    // id are ignored. For example, rows with ids 5, 5 and 7 give two keys, 5 and
                    // 7.
                    if (!materialAuxNumber.Keys.Contains(auxId))
                    {
                        materialAuxNumber.Add(auxId, auxNumber);
                    }
                }
            }

            return materialAuxNumber;
        }
    }
}
