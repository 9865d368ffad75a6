/*
 * Reads and writes per-organization settings in T_BAS_SYSTEMPROFILE, keyed by organization,
 * category and key. It also fills default values on bill data entities before they are saved:
 * production and expiry dates from the material's shelf-life settings or the lot master, a default
 * stock and stock status, and a default currency from the organization. The profile reader returns
 * the caller's default when no row exists or when the stored text can't be converted to T, and the
 * writer upserts one text row. The defaulting methods change the ExtendedDataEntity objects in
 * place, and after writing reference ids they call LoadReferenceObject so the referenced objects
 * match the new ids. SetStockDefStatus fills the stock before it derives the status, because the
 * status is read from the stock's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Log;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Resource;
using System.Data;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 功能：获取指定用户用户设置
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="OrgId">组织</param>
        /// <param name="Category">对象类型</param>
        /// <param name="Key">键值</param>
        /// <param name="DefValue">默认值</param>
        /// <returns></returns>
        public T GetUserSystemProfile<T>(Context ctx, long OrgId, string Category, string Key, T DefValue = default(T))
        {
            // The internal lookup already converts to T and falls back to DefValue. For a
            // value-type T the null comparison is always false, so only a reference or nullable T
            // can take the branch below, e.g. a string setting with no row.
            var rsltValue = this.InternalGetUserSystemProfile<T>(ctx, OrgId, Category, Key, DefValue);
            if (rsltValue == null)
            {
                return DefValue;
            }
            try
            {
                // The value already has type T, so ChangeType hands it back. Any conversion
                // failure yields DefValue instead of an exception.
                return (T)Convert.ChangeType(rsltValue, typeof(T));
            }
            catch
            {
                // 如果出错,则返回默认值
                return DefValue;
            }
        }


        /// <summary>
        /// Returns the first matching row's value converted to T, or DefValue when there is no row
        /// or the conversion fails.
        /// </summary>
        internal T InternalGetUserSystemProfile<T>(Context ctx, long OrgId, string Category, string Key, T DefValue = default(T))
        {
            StringBuilder sql = new StringBuilder();
            // Only fvalue is selected, so Properties[0] below is always that column. The
            // three-part key is passed as parameters, not concatenated into the text.
            sql.AppendFormat(@" select fvalue from T_BAS_SYSTEMPROFILE where forgid=@forgid and fcategory=@fcategory and fkey=@fkey ");
            List<SqlParam> listPars = new List<SqlParam>();
            listPars.Add(new SqlParam("@forgid", KDDbType.Int32, OrgId));
            listPars.Add(new SqlParam("@fcategory", KDDbType.String, Category));
            listPars.Add(new SqlParam("@fkey", KDDbType.String, Key));
            // When several rows match, only the first is used. When no row matches, FirstOrDefault
            // gives null and the default is returned.
            var rslt = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql.ToString(), null, null, System.Data.CommandType.Text, listPars.ToArray()).FirstOrDefault();
            if (rslt == null)
            {
                return DefValue;
            }
            try
            {
                // Example: stored "True" with T=bool gives true, while stored "1" with T=bool or
                // "abc" with T=int makes ChangeType throw, and DefValue is returned.
                return (T)Convert.ChangeType(rslt[rslt.DynamicObjectType.Properties[0]], typeof(T));
            }
            catch
            {
                // 如果出错,则返回默认值
                return DefValue;
            }
        }


        /// <summary>
        /// 功能：保存用户设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="OrgId">组织</param>
        /// <param name="Category">对象类型</param>
        /// <param name="Key">键值</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public IOperationResult SaveUserSystemProfile(Context ctx, long OrgId, string Category, string Key, object value)
        {
            // The result object carries any database error in ValidationErrors rather than
            // throwing to the caller.
            IOperationResult rslt = new OperationResult();
            rslt.FuncResult = false;

            List<SqlParam> listPars = new List<SqlParam>();
            // The value is stored as text through Convert.ToString, so a null value becomes an
            // empty string and a bool becomes "True"/"False", which GetUserSystemProfile<bool> can
            // read back.
            listPars.Add(new SqlParam("@forgid", DbType.Int64, OrgId));
            listPars.Add(new SqlParam("@fcategory", DbType.String, Category));
            listPars.Add(new SqlParam("@fkey", DbType.String, Key));
            listPars.Add(new SqlParam("@fvalue", DbType.String, Convert.ToString(value)));

            StringBuilder sql = new StringBuilder();
            // One batch updates the existing row for the key or inserts a new one. On insert, the
            // account book, policy and system columns are written as 0.
            sql.AppendLine(" if exists(select top 1 1 from T_BAS_SYSTEMPROFILE where forgid=@forgid and fcategory=@fcategory and fkey=@fkey )");
            sql.AppendLine(" begin ");
            sql.AppendLine("      update T_BAS_SYSTEMPROFILE set fvalue=@fvalue where forgid=@forgid and fcategory=@fcategory and fkey=@fkey ");
            sql.AppendLine(" end ");
            sql.AppendLine(" else ");
            sql.AppendLine(" begin ");
            sql.AppendLine("      insert into T_BAS_SYSTEMPROFILE (FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID) ");
            sql.AppendLine("      values (@fcategory,@forgid,0,@fkey,@fvalue,0,0) ");
            sql.AppendLine(" end ");

            try
            {
                // Any database exception is caught below and not rethrown.
                AppServiceContext.DBService.Execute(ctx, sql.ToString(), listPars);
            }
            catch (Exception ex)
            {
                // The detailed message holds the SQL text, the exception message and the stack
                // trace. The second text is the short title of the error entry.
                rslt.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, string.Empty, 0, 0
                                                                      , "E0", string.Format(ResManager.LoadKDString("参数保存出错:{0}-->{1}-->{2}", "015064000002252", SubSystemType.SCM), sql.ToString(), ex.Message, ex.StackTrace),
                                                                       ResManager.LoadKDString("参数保存出错", "015064000002253", SubSystemType.SCM), ErrorLevel.Error)
                                                                     );
            }
            // FuncResult is set to true whether or not the catch ran, so callers tell a failed
            // save apart only by inspecting ValidationErrors.
            rslt.FuncResult = true;
            return rslt;
        }

        /// SetDefaultValue
        #region SetDefaultValue
        /// <summary>
        /// 基本资料-过期时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDataes"></param>
        /// <param name="mtrlOrmKey"></param>
        /// <param name="prdDateOrmKey"></param>
        /// <param name="expiryOrmKey"></param>
        /// <returns></returns>
        public ExtendedDataEntity[] SetDefExpiryDate(Context ctx, ExtendedDataEntity[] entityDataes, string mtrlOrmKey, string prdDateOrmKey, string expiryOrmKey)
        {
            // Null or empty input is returned as is, with no database work.
            if (entityDataes == null || entityDataes.Length <= 0)
            {
                return entityDataes;
            }
            DynamicObject mtrl = null;
            DynamicObject mtrlStock = null;
            // Today's system date with the time dropped. It is used as the production date when a
            // row leaves it blank.
            DateTime date = AppServiceContext.GetMFGService<ICommonService>().GetSysDate(ctx).Date;
            // A single option object is reused for every row. Each field it needs is reassigned
            // before NewExpiryDate is read, so no value carries over between rows.
            MtrlExpiryInfoOption opt = new MtrlExpiryInfoOption();
            foreach (var data in entityDataes)
            {
                /// 物料
                mtrl = data.DataEntity[mtrlOrmKey] as DynamicObject;
                // Rows without a material are left untouched.
                if (mtrl == null)
                {
                    continue;
                }
                // 物料库存属性
                mtrlStock = mtrl.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault();
                if (mtrlStock == null)
                {
                    continue;
                }
                /// 物料id赋值
                opt.mtrlId = mtrl.GetDynamicObjectItemValue<long>("Id");
                /// 启用保质期管理
                opt.IsKFPeriod = mtrlStock.GetDynamicObjectItemValue<bool>("IsKFPeriod");
                // Materials without shelf-life management keep both dates exactly as entered.
                if (!opt.IsKFPeriod)
                {
                    continue;
                }
                // The stored unit character is cast to the unit enum, and the period count is read
                // alongside it. Together they drive NewExpiryDate from prdDate.
                opt.expUnit = (Enums.Enu_ExpUnit)mtrlStock.GetDynamicObjectItemValue<char>("ExpUnit");
                opt.expTime = mtrlStock.GetDynamicObjectItemValue<int>("ExpPeriod");
                // A blank production date is filled with today and written back to the row, so the
                // expiry computed below starts from today.
                if (data.DataEntity[prdDateOrmKey].IsNullOrEmptyOrWhiteSpace())
                {
                    opt.prdDate = date;
                    data.DataEntity[prdDateOrmKey] = date;
                }
                else
                {
                    opt.prdDate = data.DataEntity.GetDynamicValue<DateTime>(prdDateOrmKey);
                }
                // An expiry date that is already filled is never overwritten. Only a blank one
                // receives the computed value.
                if (data.DataEntity[expiryOrmKey].IsNullOrEmptyOrWhiteSpace())
                {
                    data.DataEntity[expiryOrmKey] = opt.NewExpiryDate;
                }
            }
            return entityDataes;
        }
        /// <summary>
        /// 批号主档-生产日期和过期日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDataes"></param>
        /// <param name="prdDateOrmKey"></param>
        /// <param name="expiryOrmKey"></param>
        /// <returns></returns>
        public ExtendedDataEntity[] SetLotExpiryDate(Context ctx, ExtendedDataEntity[] entityDataes, string prdDateOrmKey, string expiryOrmKey)
        {
            // Null or empty input is returned unchanged.
            if (entityDataes == null || entityDataes.Length <= 0)
            {
                return entityDataes;
            }

            // Lots are taken only from rows with a nonzero Lot_Id. If none has a lot, there is
            // nothing to look up and the rows are returned as they are.
            List<DynamicObject> lotList = entityDataes.Where(w => w.DataEntity.GetDynamicValue<long>("Lot_Id") != 0)
                .Select(s => s.DataEntity.GetDynamicValue<DynamicObject>("Lot")).ToList();

            if (lotList.IsEmpty())
            {
                return entityDataes;
            }

            // Material master ids and use-organization ids are gathered from every row, not just
            // rows with lots. They feed the two integer filters of the query.
            List<DynamicObject> mtrlList = entityDataes.Select(s => s.DataEntity.GetDynamicValue<DynamicObject>("MaterialId")).ToList();
            List<long> Mtrlids = mtrlList.Select(x => x.GetDynamicValue<long>("msterId")).ToList();
            List<long> userOrgIds = mtrlList.Select(x => x.GetDynamicValue<long>("UseOrgId_Id")).ToList();

            /// 业务单据的所有批号
            List<string> lotNames = new List<string>();
            // Lot numbers are trimmed before they are sent as the lot-number filter.
            lotList.ForEach(lotmaster => { lotNames.Add(lotmaster.GetDynamicValue<string>("NUMBER").Trim()); });

            /// 生产日期和过期日期
            string execSql = @"SELECT LOT.FNUMBER,LOT.FPRODUCEDATE,LOT.FEXPIRYDATE,LOT.FMATERIALID FROM T_BD_LOTMASTER LOT 
INNER JOIN table(fn_StrSplit(@FNUMBER, ',', 3)) LOT0 ON LOT.FNUMBER=LOT0.FID
INNER JOIN table(fn_StrSplit(@MATERIALID, ',', 1)) LOT1 ON LOT.FMATERIALID=LOT1.FID
INNER JOIN table(fn_StrSplit(@USERORGID, ',', 1)) LOT2 ON LOT.FUSEORGID=LOT2.FID
WHERE LOT.FEXPIRYDATE IS NOT NULL";

            // Each list is de-duplicated and passed as a table-valued parameter. The query keeps
            // lot master rows whose number, material and use organization appear in these lists
            // and whose expiry date is not null.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@MATERIALID", KDDbType.udt_inttable, Mtrlids.Distinct().ToArray()));
            pars.Add(new SqlParam("@USERORGID", KDDbType.udt_inttable, userOrgIds.Distinct().ToArray()));
            pars.Add(new SqlParam("@FNUMBER", KDDbType.udt_nvarchartable, lotNames.Distinct().ToArray()));
            Dictionary<string, DateTime> expiryDateDic = new Dictionary<string, DateTime>();
            Dictionary<string, DateTime> prdDateDic = new Dictionary<string, DateTime>();
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(ctx, execSql, pars))
            {
                while (reader.Read())
                {
                    // Reader columns follow the select order: number, production date, expiry
                    // date, material id.
                    string FNUMBER = Convert.ToString(reader[0]);
                    DateTime FPRODUCEDATE = Convert.ToDateTime(reader[1]);
                    DateTime FEXPIRYDATE = Convert.ToDateTime(reader[2]);
                    string FMATERIALID = Convert.ToString(reader[3]);
                    // The key joins material id and lot number, e.g. material 1001 with lot "L01"
                    // gives "1001_L01". The same key is rebuilt per row below from msterId and the
                    // lot number.
                    string matTNumber = $"{FMATERIALID}_{FNUMBER}";

                    // Both dictionaries are always added to together, so the first row read for a
                    // key wins and later duplicates are skipped.
                    if (!prdDateDic.Keys.Contains(matTNumber) || !expiryDateDic.Keys.Contains(matTNumber))
                    {
                        prdDateDic.Add(matTNumber, FPRODUCEDATE);
                        expiryDateDic.Add(matTNumber, FEXPIRYDATE);
                    }
                }
            }
            /// 把值赋值到对应业务单据
            foreach (var item in entityDataes)
            {
                // The row's lot number and material master id rebuild the lookup key used when
                // filling the dictionaries.
                string fnumber = item.DataEntity.GetDynamicValue<DynamicObject>("Lot").GetDynamicValue<string>("NUMBER");
                long fmatrlID = item.DataEntity.GetDynamicValue<DynamicObject>("MaterialId").GetDynamicValue<long>("msterId");
                var key = $"{fmatrlID}_{fnumber}";
                // Rows with a blank lot number are skipped. Rows with no matching lot master row
                // keep their current dates.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fnumber)) continue;
                // A matched lot overwrites any dates already on the row.
                if (prdDateDic.TryGetValue(key, out DateTime prddate))
                {
                    item.DataEntity[prdDateOrmKey] = prddate;
                }
                if (expiryDateDic.TryGetValue(key, out DateTime expirydate))
                {
                    item.DataEntity[expiryOrmKey] = expirydate;
                }
            }

            return entityDataes;
        }
        /// <summary>
        /// 设置现存量状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDataes"></param>
        /// <param name="stockOrmKey"></param>
        /// <param name="stockStatusOrmKey"></param>
        /// <returns></returns>
        public ExtendedDataEntity[] SetStockDefStatus(Context ctx, ExtendedDataEntity[] entityDataes, string stockOrmKey, string stockStatusOrmKey, bool isInStockBill = false)
        {
            #region Code
            // stockStatusId holds each row's computed default. isUpdate records whether any row
            // received a status, so the reference reload happens at most once.
            long stockStatusId = 0;
            bool isUpdate = false;
            /// 1:先SetDefStock,仓库首先取单头仓库,取不到再取单据默认仓库
            /// 检验序列号业务依赖默认仓库得先执行此操作,形态转换单
            SetDefStock(ctx, entityDataes, stockOrmKey, isInStockBill);
            /// 2.设置默认状态
            foreach (var data in entityDataes)
            {
                // A zero result means the row already had a status or its stock has no usable
                // default. Such rows are not changed.
                stockStatusId = GetStockDefStatus(data, stockStatusOrmKey, stockOrmKey, isInStockBill);
                if (stockStatusId > 0)
                {
                    isUpdate = true;
                    data.DataEntity[stockStatusOrmKey] = stockStatusId;
                }
            }
            /// 刷新DB值
            if (isUpdate)
            {
                // Reloads reference objects for all rows so the status reference matches the new
                // ids. The entity type comes from the first row, which exists because some row was
                // updated.
                AppServiceContext.DBService.LoadReferenceObject(ctx, entityDataes.Select(w => w.DataEntity).ToArray(), entityDataes.FirstOrDefault().DataEntity.DynamicObjectType, true);
            }
            return entityDataes;
            #endregion
        }
        /// <summary>
        /// 设置默认仓库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDataes"></param>
        /// <param name="stockOrmKey">仓库字段标识</param>
        /// <param name="isInStockBill">是否入库单</param>
        private void SetDefStock(Context ctx, ExtendedDataEntity[] entityDataes, string stockOrmKey, bool isInStockBill)
        {
            #region Code
            bool isUpdate = false;
            // In-stock bills keep their stock as entered, and no default is filled.
            if (isInStockBill)
            {
                return;
            }
            long stockId;
            foreach (var data in entityDataes)
            {
                // The stock id is read from the "_Id" companion property of the stock field.
                stockId = Convert.ToInt64(data.DataEntity[stockOrmKey + "_Id"]);
                if (stockId <= 0)
                {
                    // When the row has no stock, the parent (header) StockId_Id is used. A header
                    // without a stock leaves the row blank.
                    stockId = (data.DataEntity.Parent as DynamicObject).GetDynamicObjectItemValue<long>("StockId_Id");
                    if (stockId > 0)
                    {
                        data.DataEntity[stockOrmKey + "_Id"] = stockId;
                        isUpdate = true;
                    }
                }
            }
            /// 刷新DB值
            if (isUpdate)
            {
                // The reload turns the new stock ids into stock objects, so GetStockDefStatus can
                // read DefStockStatusId from them afterwards.
                AppServiceContext.DBService.LoadReferenceObject(ctx, entityDataes.Select(w => w.DataEntity).ToArray(), entityDataes.FirstOrDefault().DataEntity.DynamicObjectType, true);
            }
            #endregion
        }

        /// <summary>
        /// 现存量状态-单据保存使用-默认
        /// </summary>
        /// <param name="entityData"></param>
        /// <param name="stockStatusOrmKey"></param>
        /// <param name="stockOrmKey"></param>
        /// <param name="isInStockBill"></param>
        /// <returns></returns>
        private long GetStockDefStatus(ExtendedDataEntity entityData, string stockStatusOrmKey, string stockOrmKey, bool isInStockBill)
        {
            // 单据状态赋值
            DynamicObject defStockStatus = null;
            long stockStatusId = 0;
            // A default is only considered when the status is blank (zero or less) and the stock
            // object is present.
            if (Convert.ToInt64(entityData.DataEntity[stockStatusOrmKey]) <= 0 && entityData.DataEntity[stockOrmKey] != null)
            {
                defStockStatus = ((DynamicObject)entityData.DataEntity[stockOrmKey]).GetDynamicObjectItemValue<DynamicObject>("DefStockStatusId", null);
                if (defStockStatus != null)
                {
                    // For in-stock bills, the stock's default status is taken whatever it is. For
                    // other bills it is taken only when its Number equals "KCZT01_SYS"; otherwise
                    // 0 is returned.
                    if (isInStockBill)
                    {
                        stockStatusId = defStockStatus.GetDynamicObjectItemValue<long>("Id");
                    }
                    else if ("KCZT01_SYS".Equals(defStockStatus.GetDynamicObjectItemValue<string>("Number")))
                    {
                        stockStatusId = defStockStatus.GetDynamicObjectItemValue<long>("Id");
                    }
                }
            }
            // The caller treats a returned 0 as "leave the status as it is".
            return stockStatusId;
        }


        /// <summary>
        /// 设置默认币别和汇率类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="headDataes"></param>
        /// <param name="ownerTypeKey"></param>
        /// <param name="ownerIdKey"></param>
        /// <param name="curridKey"></param>
        [Obsolete("该方法已废弃。")]
        public void SetCurrId(Context ctx, ExtendedDataEntity[] headDataes, string ownerTypeKey, string ownerIdKey, string curridKey)
        {
            // Only rows whose owner type is "BD_OwnerOrg" are considered. They are grouped by
            // owner id so the currency service is called once per distinct organization, e.g. five
            // rows across two owners cause two calls.
            var mutilBizOrg = headDataes.Where(x => x.DataEntity.GetDynamicObjectItemValue<string>(ownerTypeKey).EqualsIgnoreCase("BD_OwnerOrg"))
                .GroupBy(w => w.DataEntity.GetDynamicObjectItemValue<long>(ownerIdKey + "_Id"));
            long currid = 0;
            foreach (var item in mutilBizOrg)
            {
                // A nonpositive result leaves that group's currency unchanged.
                currid = AppServiceContext.FINService.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, item.Key);
                if (currid <= 0)
                {
                    continue;
                }
                List<ExtendedDataEntity> group = item.ToList();
                foreach (var g in group)
                {
                    g.DataEntity[curridKey + "_Id"] = currid;
                }

            }
            // Reloads reference objects for all rows, including ones not changed. The type is
            // taken from the first row, so at least one row must be passed.
            AppServiceContext.DBService.LoadReferenceObject(ctx, headDataes.Select(w => w.DataEntity).ToArray(), headDataes.FirstOrDefault().DataEntity.DynamicObjectType, true);
        }

        /// <summary>
        /// 设置默认币别和汇率类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="headDataes"></param>
        /// <param name="stockOrgIdKey">库存组织Id属性值</param>
        /// <param name="curridKey">币别属性值</param>
        public void SetCurrId(Context ctx, ExtendedDataEntity[] headDataes, string stockOrgIdKey, string curridKey)
        {
            // Every row is grouped by its stock organization, with no owner-type filter, so each
            // distinct organization is looked up once.
            var mutilBizOrg = headDataes.GroupBy(w => w.DataEntity.GetDynamicObjectItemValue<long>(stockOrgIdKey + "_Id"));
            long currid = 0;
            foreach (var item in mutilBizOrg)
            {
                // Returns the organization's default currency id. A nonpositive value is skipped
                // and leaves the group as it was.
                currid = AppServiceContext.FINService.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, item.Key);
                if (currid <= 0)
                {
                    continue;
                }
                List<ExtendedDataEntity> group = item.ToList();
                foreach (var g in group)
                {
                    // Writes the id to the "_Id" companion property. The reload below turns it
                    // into the currency reference object.
                    g.DataEntity[curridKey + "_Id"] = currid;
                }
            }
            // Reloads reference objects for all rows. As with the overload above, the type comes
            // from the first row, so the array must not be empty.
            AppServiceContext.DBService.LoadReferenceObject(ctx, headDataes.Select(w => w.DataEntity).ToArray(), headDataes.FirstOrDefault().DataEntity.DynamicObjectType, true);
        }
        #endregion
    }
}
