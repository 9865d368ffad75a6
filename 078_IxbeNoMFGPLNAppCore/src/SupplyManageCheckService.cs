/*
 * Checks the supply-management setup of materials in the chosen organizations and returns one
 * result row for each problem it finds. GetSupplyManageMaterial first builds a session temp table:
 * it inserts every material whose plan points to a supply-management document, and then fills in
 * the matching supply-org material and its statuses. If property checking is on, it also fills in
 * three ratio-check flags. The four Get…Result methods then query that table by TempTableName and
 * ComputeId. Each passes its raw rows through ReflashMaterialCheckResult so that org and material
 * references are loaded before messages are built. The table is dropped only after all four
 * queries have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 供应管理校验服务
    /// </summary>
    public class SupplyManageCheckService : ISupplyManageCheckService
    {
        #region 供应管理信息校验

        /// <summary>
        /// 获取供应管理校验结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <returns>校验结果</returns>
        public virtual IOperationResult GetSupplyManageMaterial(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            IOperationResult result = new OperationResult();
            List<long> orgIdList = new List<long>();
            string tempTableName = string.Empty;
            // Collects the result rows from every check, in the order the checks run.
            var dclist = new List<DynamicObject>();

            // The session temp table is created, filled, queried and dropped inside this scope.
            using (new SessionScope())
            {
                #region 构建供应管理临时表
               // The table holds one row for each material, use org and supply-management entry.
               // FSUPPLYMATERIALID defaults to 0, and the unallotted query relies on that to find
               // rows the merge did not match. The three check flags default to '0'.
               var tempTableStruct = @"(
                               FUSEORGID int, 
                               FDEMANDORGID int,
                               FMATERIALID int default 0,
                               FMASTERID int default 0,
                               FISPRODUCE  CHAR(1) default '0',
                               FISSUBCONTRACT CHAR(1) default '0', 
                               FISPURCHAS    CHAR(1) default '0',
                               FISPRDCHECK    CHAR(1) default '0',
                               FISSUBCHECK    CHAR(1) default '0',
                               FISPURCHECK    CHAR(1) default '0',
                               FSUPPLYSOURCEID   int,
                               FSUPPLYMATERIALID int default 0,
                               FSUPPLYORGID      int,
                               FSUPRATE          decimal(23,10) default 0 ,
                               FPRDRATE          decimal(23,10) default 0 ,
                               FPURRATE          decimal(23,10) default 0 ,
                               FSUBRATE          decimal(23,10) default 0 ,
                               FSUPPLYTYPE       CHAR(1) default '' ,
                               FSUPPLYDOCUMENTSTATUS   CHAR(1) default '',
                               FSUPPLYFORBIDSTATUS     CHAR(1) default '',
                               FCOMPUTEID           VARCHAR(36)
                          )";
                // The name returned here is the real table name, and every later statement uses
                // it.
                tempTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_SUPPLYMANAGECHECK", tempTableStruct);

                #region 创建索引
                // The index covers the material, use-org and supply-org columns that the later
                // merges and queries join on.
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tempTableName,"FMATERIALID,FUSEORGID,FSUPPLYORGID", "IDX_TM_SUPPLYMANAGECHECK_ITEM");  //创建索引，提高查询速度
                #endregion
                
                // The result methods read the table name from the option, not from a parameter, so
                // it must be set before any of them is called.
                supplyManageCheckOption.TempTableName = tempTableName;

                #region 插入临时表记录
                // Use-org ids come from CreateOrgId_Id. A null or empty collection leaves the list
                // empty, and an empty array is passed to the insert.
                DynamicObjectCollection dc = supplyManageCheckOption.CreateOrgIdColl;
                if (!ListUtils.IsEmpty(dc))
                {
                    orgIdList.AddRange(dc.Select(o => Convert.ToInt64(o["CreateOrgId_Id"])).ToList());
                }

                // The statements are queued here and run together by ExecuteBatch in list order.
                // The insert has to come first, because both merges read the rows it writes.
                List<KeyValuePair<string, List<SqlParam>>> sqlList = new List<KeyValuePair<string, List<SqlParam>>>();
                StringBuilder stri = new StringBuilder();
                List<SqlParam> parama = new List<SqlParam>();
                // Inserts one row per entry of a supply-management document. The material's plan
                // must name that document as its supply source, and the document's demand org must
                // be the material's own use org. The supply material and its statuses stay at
                // their defaults until the next statement.
                stri.AppendFormat("INSERT /*+APPEND*/ INTO {0}(FUSEORGID,FDEMANDORGID,FMATERIALID,FMASTERID,FISPRODUCE,", tempTableName).AppendLine();
                stri.AppendLine("FISSUBCONTRACT,FISPURCHAS,FSUPPLYSOURCEID,FSUPPLYORGID,FSUPRATE,FPRDRATE,FPURRATE,FSUBRATE,FSUPPLYTYPE,FCOMPUTEID)");
                stri.AppendLine("SELECT");
                stri.AppendLine(" a.fuseorgid, m.fdemandorgid, a.FMATERIALID, a.fmasterid, b.fisproduce,b.fissubcontract,");
                stri.AppendLine(" b.fispurchase,c.fsupplysourceid, d.fsupplyorgid, d.fsuprate,d.fprdrate,d.fpurrate,d.fsubrate,d.fsupplytype,");
                // Each row is stamped with this run's ComputeId, and every later statement filters
                // on it.
                stri.AppendLine("@ComputeId");
                stri.AppendLine(" FROM T_BD_MATERIAL a INNER JOIN T_BD_MATERIALBASE b ON a.fmasterid = b.fmaterialid ");
                stri.AppendLine(" INNER JOIN t_BD_MaterialPlan c on a.fmaterialid = c.fmaterialid AND  c.FSUPPLYSOURCEID> 0 ");
                stri.AppendLine(" INNER JOIN T_PLN_SUPPLYMANAGE m on c.FSUPPLYSOURCEID = m.FID and a.fuseorgid = m.fdemandorgid");
                stri.AppendLine(" INNER JOIN T_PLN_SUPPLYMANAGEENTRY d on m.Fid = d.FID");
                // Joins the split org-id parameter against the use org, so only materials in the
                // listed orgs are inserted.
                stri.AppendLine(@" INNER JOIN TABLE(fn_StrSplit(@Fuseorgid, ',',1)) TM0 ON TM0.FID=a.fuseorgid ");
                parama.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));
                parama.Add(new SqlParam("@Fuseorgid", KDDbType.udt_inttable, (orgIdList).ToArray()));
                sqlList.Add(new KeyValuePair<string, List<SqlParam>>(stri.ToString(), parama));//执行插入相应的组织下项目采用供应管理物料的信息
 
                #endregion

                #region 更新临时表供应物料和供应组织下的其他字段
                List<SqlParam> paramb = new List<SqlParam>();
                paramb.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));
                // Finds the material record that shares the demand material's master id and
                // belongs to the supply org. The GROUP BY collapses duplicate joins that arise
                // from several temp rows pointing at the same record.
                string updateOrgMaterialSql = string.Format(@"select t0.fmasterid,t0.fmaterialid ,t0.fuseorgid,t0.Fdocumentstatus,t0.Fforbidstatus from  T_BD_MATERIAL t0 inner join {0} t1 on t0.fmasterid=t1.fmasterid and t0.fuseorgid =t1.fsupplyorgid group by t0.fmasterid,t0.fmaterialid,t0.fuseorgid,t0.Fdocumentstatus,t0.Fforbidstatus ", tempTableName);
                StringBuilder strb = new StringBuilder();
                strb.AppendFormat("MERGE INTO {0} U1 USING( ", tempTableName).AppendLine();
                strb.AppendLine(updateOrgMaterialSql);
                // Only rows with a nonzero supply type are matched. Rows with no matching
                // supply-org material keep FSUPPLYMATERIALID 0 and empty statuses.
                strb.AppendLine(") U2 ON (U1.fmasterid=U2.fmasterid and U1.fsupplyorgid = U2.fuseorgid  and U1.fsupplytype <> 0 and U1.fcomputeid=@ComputeId ) ");
                strb.AppendLine("WHEN MATCHED THEN UPDATE SET  ");
                // The supply-org material id is written here so the forbidden, unaudited and
                // property queries can test for it.
                strb.AppendLine("U1.fsupplymaterialid=U2.fmaterialid,");//更新供应物料ID
                strb.AppendLine("U1.fsupplydocumentstatus=U2.Fdocumentstatus,U1.fsupplyforbidstatus=U2.Fforbidstatus");//更新供应组织物料的禁用和审核状态
                sqlList.Add(new KeyValuePair<string, List<SqlParam>>(strb.ToString(), paramb));

                //更新产出，委外，采购的比例控制是否匹配
                if (supplyManageCheckOption.IsCheckMaterialProperty)
                {
                    List<SqlParam> paramc = new List<SqlParam>();
                    paramc.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));
                    // Each flag becomes 0 only when the activity is not allowed but its ratio is
                    // positive. For example, fisproduce '0' with fprdrate 0.5 gives FISPRDCHECK 0.
                    // Either fisproduce '1' or fprdrate 0 gives 1.
                    string updateSql = string.Format(@"select fuseorgid,fmasterid,fsupplyorgid, fcomputeid, case when fisproduce =0 and fprdrate>0 then 0 else 1 END as FISPRDCHECK ,
                             case when fissubcontract=0 and fsubrate>0 then 0 else 1 END as FISSUBCHECK,
                             case when fispurchas=0 and FPURRATE>0 then 0 else 1 END as FISPURCHECK
                             FROM  {0} where fcomputeid =@ComputeId", tempTableName);
                    StringBuilder strc = new StringBuilder();
                    strc.AppendFormat("MERGE INTO {0} U1 USING( ", tempTableName).AppendLine();
                    strc.AppendLine(updateSql);
                    // Joins back on use org, master, supply org and compute id, so each row
                    // receives the flags computed from its own values.
                    strc.AppendLine(") U2 ON (U1.fuseorgid = U2.fuseorgid and U1.fmasterid=U2.fmasterid and U1.fsupplyorgid=U2.fsupplyorgid and U1.fcomputeid=U2.fcomputeid ) ");
                    strc.AppendLine(" WHEN MATCHED THEN UPDATE SET  ");
                    strc.AppendLine(" U1.fisprdcheck=U2.FISPRDCHECK, ");    //更新产出控制比例是否与允许生产匹配
                    strc.AppendLine(" U1.fissubcheck=U2.fissubcheck,U1.fispurcheck=U2.fispurcheck"); //更新委外、采购比例是否与允许委外、允许采购匹配
                    sqlList.Add(new KeyValuePair<string, List<SqlParam>>(strc.ToString(), paramc));
                }
                #endregion

                // Runs the insert and the merges in the order they were added.
                AppServiceContext.DbUtils.ExecuteBatch(ctx, sqlList);

                #endregion

                #region 获取校验结果
                //禁用
                dclist.AddRange(GetMaterialUnForbidResult(ctx, supplyManageCheckOption));
                //未分配
                dclist.AddRange(GetMaterialUnAllotResult(ctx, supplyManageCheckOption));
                //未审核
                dclist.AddRange(GetMaterialUnAuditResult(ctx, supplyManageCheckOption));
                //比例校验
                if (supplyManageCheckOption.IsCheckMaterialProperty)
                {
                    // This check runs only when the flags were computed. Otherwise they stay at
                    // the default '0', and every row would be reported.
                    dclist.AddRange(GetMaterialPropertyCheckResult(ctx, supplyManageCheckOption));
                }


                // 清除session内的临时表
                DBUtils.DropSessionTemplateTable(ctx, tempTableName);
                #endregion

            }

            // FuncResult carries the combined list: forbidden, then unallotted, then unaudited,
            // then property mismatches.
            result.FuncResult = dclist;
            return result;
        }

        /// <summary>
        /// 刷新物料校验结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <param name="materialDc">物料校验对象（包含物料组织和供应物料组织）</param>
        /// <returns>校验结果</returns>
        public virtual DynamicObjectCollection ReflashMaterialCheckResult(Context ctx, SupplyManageCheckOption supplyManageCheckOption, DynamicObjectCollection materialDc)
        {
            // The output collection uses the check entity's type, so its rows have the reference
            // properties the callers read.
            DynamicObjectCollection dc = new DynamicObjectCollection(supplyManageCheckOption.SupplyManageCheckEntity.DynamicObjectType);
            // This first instance only supplies the type. Each pass of the loop replaces it with a
            // new clone, so each added entry is a separate object.
            DynamicObject kddata = new DynamicObject(supplyManageCheckOption.SupplyManageCheckEntity.DynamicObjectType);
            foreach (DynamicObject item in materialDc)
            {
                kddata = OrmUtils.Clone(item, kddata.DynamicObjectType, false, true) as DynamicObject;
                // The query aliases are copied onto the typed object one by one. These are the
                // values the callers and LoadReferenceObject work from.
                kddata["USEORGID_Id"] = item["USEORGID_Id"];
                kddata["MATERIALID_Id"] = item["MATERIALID_Id"];
                kddata["Isprdcheck"] = item["Isprdcheck"];
                kddata["IsSubCheck"] = item["IsSubCheck"];
                kddata["Ispurcheck"] = item["Ispurcheck"];
                kddata["MasterID"] = item["MasterID"];
    

                dc.Add(kddata);
            }

            // Loads the referenced objects from their _Id values. The callers rely on this when
            // they read USEORGID's Name and MATERIALID's Number.
            AppServiceContext.DBService.LoadReferenceObject(ctx, dc.ToArray(), supplyManageCheckOption.SupplyManageCheckEntity.DynamicObjectType, false);

            return dc;
        }

        /// <summary>
        /// 获取校验结果【物料禁用】
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <returns>校验结果</returns>
        public virtual List<DynamicObject> GetMaterialUnForbidResult(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));

            // Selects rows whose supply-org material is forbidden, with status 'B'. MasterID
            // carries the supply material id, while MATERIALID is the demand-side material.
            // Unmatched rows have an empty forbid status, so they never appear here.
            string sqlBuilder = string.Format(@"select p.fsupplymaterialid as MasterID, p.fsupplyorgid as USEORGID_ID,p.FMATERIALID as MATERIALID_ID,p.fisprdcheck as Isprdcheck ,
              p.fissubcheck as IsSubCheck,p.fispurcheck as Ispurcheck  from {0} p where p.fcomputeid=@ComputeId and p.Fsupplyforbidstatus ='B' ", supplyManageCheckOption.TempTableName);


            DynamicObjectCollection materialDc = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder, sqlParam.ToArray());

            List<DynamicObject> dclist = new List<DynamicObject>();

            // Replaces the raw rows with typed rows whose org and material references are loaded.
            materialDc = ReflashMaterialCheckResult(ctx, supplyManageCheckOption, materialDc);

            foreach (DynamicObject item in materialDc)
            {
                // Sets the language from the context before the localized message is loaded.
                CultureInfoUtils.SetCurrentLanguage(ctx);
                DynamicObject useOrg = item["USEORGID"] as DynamicObject;
                DynamicObject material = item["MATERIALID"] as DynamicObject;
                // CheckType 1 and ErrorLevel 1 mark this as a status problem. The other two status
                // checks use the same values.
                item["CheckType"] = 1;
                // The message names the supply org and then the demand-side material number.
                item["ErrorMsg"] = string.Format(ResManager.LoadKDString("供应组织{0}下物料{1}被禁用", "015094000017201", SubSystemType.MFG, new object[0]),
                        useOrg["Name"].ToString(), material["Number"].ToString());
                item["ErrorLevel"] = 1;
                dclist.Add(item);
            }

            return dclist;
        }

        /// <summary>
        /// 获取校验结果【物料未分配】
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <returns>校验结果</returns>
        public virtual List<DynamicObject> GetMaterialUnAllotResult(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));

            // Finds rows with a nonzero supply type where the merge found no material with the
            // same master id in the supply org. MasterID takes the demand-side master id, because
            // no supply material exists.
            string sqlBuilder = string.Format(@"select p.fmasterid as MasterID, p.fsupplyorgid as USEORGID_ID,p.FMATERIALID as MATERIALID_ID,p.fisprdcheck as Isprdcheck ,
              p.fissubcheck as IsSubCheck,p.fispurcheck as Ispurcheck  from {0} p where p.fcomputeid=@ComputeId and ISNULL(p.fsupplymaterialid,'0') ='0' and p.fsupplytype <>0 ", supplyManageCheckOption.TempTableName);


            DynamicObjectCollection materialDc = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder, sqlParam.ToArray());

            List<DynamicObject> dclist = new List<DynamicObject>();

            // Same loading step as in the forbidden check, so useOrg and material below are
            // filled.
            materialDc = ReflashMaterialCheckResult(ctx, supplyManageCheckOption, materialDc);

            foreach (DynamicObject item in materialDc)
            {
                CultureInfoUtils.SetCurrentLanguage(ctx);
                DynamicObject useOrg = item["USEORGID"] as DynamicObject;
                DynamicObject material = item["MATERIALID"] as DynamicObject;
                item["CheckType"] = 1;
                item["ErrorMsg"] = string.Format(ResManager.LoadKDString("供应组织{0}下物料{1}未分配", "015094000017202", SubSystemType.MFG, new object[0]),
                        useOrg["Name"].ToString(), material["Number"].ToString());
                item["ErrorLevel"] = 1;
                dclist.Add(item);
            }

            return dclist;
        }

        /// <summary>
        /// 获取校验结果【物料未审核】
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <returns>校验结果</returns>
        public virtual List<DynamicObject> GetMaterialUnAuditResult(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));

            // Finds rows where a supply-org material was found but its document status is not 'C'.
            // These filters do not exclude each other, so a row that is both forbidden and
            // unaudited appears in both lists.
            string sqlBuilder = string.Format(@"select p.fsupplymaterialid as MasterID, p.fsupplyorgid as USEORGID_ID,p.FMATERIALID as MATERIALID_ID,p.fisprdcheck as Isprdcheck ,
              p.fissubcheck as IsSubCheck,p.fispurcheck as Ispurcheck from {0} p where p.fcomputeid=@ComputeId and ISNULL(p.fsupplymaterialid,'0') <>'0' and p.Fsupplydocumentstatus <>'C' ", supplyManageCheckOption.TempTableName);


            DynamicObjectCollection materialDc = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder, sqlParam.ToArray());

            List<DynamicObject> dclist = new List<DynamicObject>();

            // Loads the references for the unaudited rows before the messages are built.
            materialDc = ReflashMaterialCheckResult(ctx, supplyManageCheckOption, materialDc);

            foreach (DynamicObject item in materialDc)
            {
                CultureInfoUtils.SetCurrentLanguage(ctx);
                DynamicObject useOrg = item["USEORGID"] as DynamicObject;
                DynamicObject material = item["MATERIALID"] as DynamicObject;
                item["CheckType"] = 1;
                item["ErrorMsg"] = string.Format(ResManager.LoadKDString("供应组织{0}下物料{1}未审核", "015094000017203", SubSystemType.MFG, new object[0]),
                        useOrg["Name"].ToString(), material["Number"].ToString());
                item["ErrorLevel"] = 1;
                dclist.Add(item);
            }

            return dclist;
        }

        /// <summary>
        /// 获取校验结果【物料属性匹配】
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplyManageCheckOption">校验方案参数</param>
        /// <returns>校验结果</returns>
        public virtual List<DynamicObject> GetMaterialPropertyCheckResult(Context ctx, SupplyManageCheckOption supplyManageCheckOption)
        {
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, supplyManageCheckOption.ComputeId));

             // Keeps rows that have a supply-org material, or whose demand org equals their supply
             // org. The NOT EXISTS refers only to p's columns, so it excludes exactly the rows
             // whose three flags are all 1.
             string sqlBuilder = string.Format(@"select p.fsupplymaterialid as MasterID, p.fsupplyorgid as USEORGID_ID ,p.FMATERIALID as MATERIALID_ID,p.fisprdcheck as Isprdcheck ,
              p.fissubcheck as IsSubCheck,p.fispurcheck as Ispurcheck from {0} p where p.fcomputeid=@ComputeId and(ISNULL(p.fsupplymaterialid,'0') <>'0' OR p.fdemandorgid=p.fsupplyorgid)
             and not exists(select 1 from {0} where p.fisprdcheck=1 and p.fissubcheck=1 and p.fispurcheck=1)", supplyManageCheckOption.TempTableName);

            DynamicObjectCollection materialDc = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlBuilder, sqlParam.ToArray());

            List<DynamicObject> dclist = new List<DynamicObject>();

            // Loads org and material references so both names can be placed in each message.
            materialDc = ReflashMaterialCheckResult(ctx, supplyManageCheckOption, materialDc);

            foreach (DynamicObject item in materialDc)
            {
                CultureInfoUtils.SetCurrentLanguage(ctx);
                // This first instance only supplies the type for the clones below.
                var newitem = new DynamicObject(item.DynamicObjectType);
                DynamicObject useOrg = item["USEORGID"] as DynamicObject;
                DynamicObject material = item["MATERIALID"] as DynamicObject;
                // CheckType and ErrorLevel are set on the source row before cloning, so every
                // clone inherits them.
                item["CheckType"] = 2;
                item["ErrorLevel"] = 1;
                // Each failed flag produces its own cloned entry. For example, Isprdcheck '0' and
                // Ispurcheck '0' on one row give two entries with different messages.
                if ("0" == item["Isprdcheck"].ToString())
                {
                    newitem = OrmUtils.Clone(item, newitem.DynamicObjectType, false, true) as DynamicObject;
                    newitem["ErrorMsg"] = string.Format(ResManager.LoadKDString("物料{0}在供应组织{1}中生产比例不为0,物料控制需要勾选“允许生产”", "015094000017204", SubSystemType.MFG, new object[0]),
                        material["Number"].ToString(), useOrg["Name"].ToString());

                    dclist.Add(newitem);

                }
                // The subcontract flag is checked on its own, so this can add a second or third
                // entry for the same row.
                if ("0" == item["IsSubCheck"].ToString())
                {
                    newitem = OrmUtils.Clone(item, newitem.DynamicObjectType, false, true) as DynamicObject;
                    newitem["ErrorMsg"] = string.Format(ResManager.LoadKDString("物料{0}在供应组织{1}中委外比例不为0,物料控制需要勾选“允许委外”", "015094000017205", SubSystemType.MFG, new object[0]),
                        material["Number"].ToString(), useOrg["Name"].ToString());
                    dclist.Add(newitem);

                }
                // The purchase flag follows the same rule: it gets a new clone and its own
                // message.
                if ("0" == item["Ispurcheck"].ToString())
                {
                    newitem = OrmUtils.Clone(item, newitem.DynamicObjectType, false, true) as DynamicObject;
                    newitem["ErrorMsg"] = string.Format(ResManager.LoadKDString("物料{0}在供应组织{1}中采购比例不为0,物料控制需要勾选“允许采购”", "015094000017206", SubSystemType.MFG, new object[0]),
                        material["Number"].ToString(), useOrg["Name"].ToString());
                    dclist.Add(newitem);

                }
            }

            // One source row can contribute up to three entries to the returned list.
            return dclist;
        }
        #endregion

    }
}
