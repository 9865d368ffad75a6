/*
 * Releases stock locks when a bill is saved or audited at the stock update point set for its
 * organization. CheckInitData loads the bill, that system parameter and the service configuration.
 * It then compares each entry row that has a source bill type with its stored quantities and
 * builds a MaterialLinkData record holding the increase to unlock. DoAction resolves each record
 * to entry IDs in the lock bill's table, starting from the row's first link. AutoUnLock turns each
 * resolved ID into a LockStockArgs with the row's material, stock and quantity values and sends
 * the batch to StockLockService. The instance fields are per-call state filled by CheckInitData
 * and read by the later steps, so CheckInitData has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public class AutoUnLockAppBusinessService : AbstractAppBusinessService
    {


        /// <summary>
        ///     保存
        /// </summary>
        private const string OperationNumber_Save = "Save";

        /// <summary>
        ///     审核
        /// </summary>
        private const string OperationNumber_Audit = "Audit";


        /// <summary>
        ///     保存
        /// </summary>
        private const int When_Save = 1;

        /// <summary>
        ///     审核
        /// </summary>
        private const int When_Audit = 2;

        /// <summary>
        ///     单据体明细
        /// </summary>
        private const string FEntity_Link = "FEntity_Link";

        private readonly List<BillNode> _expandNodeList = new List<BillNode>();

        /// <summary>
        /// Filled by CheckInitData with one record for each linked entry row whose quantities grew
        /// or that has no stored row. DoAction sets each record's SrcCollection before AutoUnLock
        /// reads it.
        /// </summary>
        private readonly List<MaterialLinkData> _materialDataList = new List<MaterialLinkData>();

        private string _operationNumber;
        /// <summary>
        /// The main organization's UpdateStockPoint system parameter, compared in IsUpdateStock
        /// with When_Save (1) and When_Audit (2) and with the current operation.
        /// </summary>
        private int _updateStockPoint;
        private long _mainOrgID;
        private DynamicObject _dataEntity;
        private BusinessInfo _businessInfo;
        private DynamicObject[] _enityEntry;
        /// <summary>
        /// Form key of the lock bill from the service configuration. It is used to load that bill's
        /// metadata and is passed to StockLockService.AutoUnLock.
        /// </summary>
        private string _lockSrcBillId;
        /// <summary>
        /// Table name of the lock bill's first link entity with "_LK" removed, so it can be
        /// compared with a link row's STableName; for example, a link table T_X_LK gives T_X.
        /// </summary>
        private string _lockSrcTableName;
        private AutoUnLockBusinessServiceMeta _serviceConfig;
        private string _tranId;
        
        public override void DoAction(AppBusinessServiceArgs e)
        {
            //参数单据为空
            if (!CheckInitData(e)) return;

            // Unlocking happens only when the current operation is the one at which stock is
            // updated; otherwise the gathered records are left unused.
            if (IsUpdateStock() == true)
            {
                foreach (var item in _materialDataList)
                    item.SrcCollection = GetBillIDs(item);
                AutoUnLock(_materialDataList);
            }
           
        }

        private DynamicObjectCollection GetBillIDs(MaterialLinkData materialData)
        {
            // When the row's direct upstream table is the lock bill's own table, the link's source
            // entry ID already is the lock entry. A one-row collection with an FSID column is
            // built in memory, matching the FSID that AutoUnLock reads.
            if (_lockSrcTableName.Equals(materialData.PreTableName))
            {
                var objectType = new DynamicObjectType("AutoUnLock");
                objectType.RegisterSimpleProperty("FSID", typeof(long));
                var collection = new DynamicObjectCollection(objectType);
                var dyNAMIC = new DynamicObject(objectType);
                dyNAMIC["FSID"] = materialData.PreBillDetailID;
                collection.Add(dyNAMIC);
                return collection;
            }
            else
            {
                // Otherwise the bill-tracking service traces from the upstream entry to rows in
                // the lock bill's table, and AutoUnLock reads FSID from each returned row.
                var service = new TrackUpDownService();
                return service.GetConvertBillInfo(Context, materialData.PreTableName, materialData.PreBillDetailID, this._lockSrcTableName);
            }


        }

        private bool CheckInitData(AppBusinessServiceArgs e)
        {
            // Returns false before any state is set when the bill or its metadata is missing; a
            // form without a main organization field also returns false, with only the first few
            // fields set.
            if (e.DataEntity == null || e.BusinessInfo == null) return false;

            //是否传入单据数据和业务对象元数据
            _dataEntity = e.DataEntity;
            _businessInfo = e.BusinessInfo;
            //traid赋值
            _operationNumber = e.FormOperation.Operation;
            _tranId = e.CustParams["OperationId"].ToString();
            //获取单据组织
            var filed = _businessInfo.MainOrgField;
            if (filed == null) return false;

            // The main organization field holds a base-data object, and its Id selects whose
            // system parameter applies.
            _mainOrgID = Convert.ToInt64(((DynamicObject)_dataEntity[filed.PropertyName])["Id"]);

            var commonService = ServiceFactory.GetCommonService(Context);
            //获取系统参数
            _updateStockPoint = Convert.ToInt32(commonService.GetSystemProfile(Context, _mainOrgID, "STK_StockParameter", "UpdateStockPoint", true));

            _serviceConfig = e.FormBusinessService as AutoUnLockBusinessServiceMeta;
            _lockSrcBillId = _serviceConfig.LockFormKey;


            var metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(Context);
            
               FormMetadata lockBillMetaData = (FormMetadata)metaDataService.LoadBaseObjectMetaData(Context, _lockSrcBillId,false);
            this._lockSrcTableName = lockBillMetaData.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].TableName.Replace("_LK", "");

            // On audit the bill is reloaded by its Id, so later steps read the bill as it is
            // stored.
            if (StringUtils.EqualsIgnoreCase(_operationNumber, OperationNumber_Audit))
            {
                var serviceInstance = ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
                _dataEntity = serviceInstance.LoadSingle(Context, _dataEntity["Id"], _businessInfo, null);
            }

            //获取单据单据类型
            var srcBillField = (SourceBillTypeField)_businessInfo.Elements.Where(p => p is SourceBillTypeField).First();
            //获取上游单据类型
            var srcBillKey = srcBillField.PropertyName;
            //单据体FEntity_SRC, 条件：查询单据类型不为空
            var sEntry = (EntryEntity)_businessInfo.Entrys.Where(p => p is EntryEntity).First();
            // Only entry rows with a non-empty source bill type take part; the first
            // SourceBillTypeField and the first EntryEntity of the form are the ones used.
            _enityEntry =
                ((DynamicObjectCollection)_dataEntity[sEntry.EntryName]).Where(p => p[srcBillKey] != null && !string.IsNullOrWhiteSpace((p[srcBillKey]).ToString()))
                    .ToArray();

            // Stored quantities for all the selected rows are fetched in one query before the
            // per-row comparison.
            var oldEntrys = FetOldEntryDate(_enityEntry);
            foreach (var d in _enityEntry)
            {
                var materialLinkData = new MaterialLinkData();
                var srcBillType = (d[srcBillKey]).ToString();
              
                if (IsChangeValue(d, oldEntrys, materialLinkData))
                {
                    // Only the first link row is used, and a row without links is skipped even if
                    // its quantities changed.
                    var src = ((DynamicObjectCollection)d[FEntity_Link]).FirstOrDefault();
                    if (src == null) continue;
                    materialLinkData.EntryId = Convert.ToInt64(d["Id"]);
                    materialLinkData.PreBillDetailID = Convert.ToInt64(src["SId"]);
                    materialLinkData.PreTableName = src[ "STableName"].ToString();
                    _materialDataList.Add(materialLinkData);
                }
            }

            return true;

        }

        /// <summary>
        /// Returns the FSTABLENAME of business-flow instance entries whose instance starts at
        /// formID and whose source entry is detailID. When several distinct names come back, the
        /// last one read is kept; when none come back, the result is an empty string.
        /// </summary>
        private string GetLockSrcBillID(string formID,long detailID)
        {
            string lockFormKey = "";
          string  strSql = $@"
                                            SELECT DISTINCT FSTABLENAME FROM T_BF_INSTANCE T
                                            INNER JOIN T_BF_INSTANCEENTRY E ON T.FINSTANCEID=E.FINSTANCEID
                                            WHERE T.FFIRSTFORMID=@FormId AND E.FSID={detailID}
                                        ";
            var paras = new List<Kingdee.BOS.SqlParam>
            {
                new Kingdee.BOS.SqlParam("@FormId", Kingdee.BOS.KDDbType.String, formID)
            };
            using (var reader = DBUtils.ExecuteReader(Context, strSql, paras))
            {
                while (reader.Read())
                {
                    lockFormKey = reader["FSTABLENAME"].ToString();
                }
            }
            return lockFormKey;
        }

        private DynamicObjectCollection FetOldEntryDate(DynamicObject[] _enityEntry)
        {
            // Duplicate IDs are dropped, and with no rows the list becomes "0" so the IN clause is
            // never empty.
            var entryIds = _enityEntry.Select(p => Convert.ToInt64(p["Id"])).Distinct();
            string entryIds_Str = entryIds.Count() == 0 ? "0" : string.Join<long>(",", entryIds);
            // Stored real, base and auxiliary quantities are read from T_SAL_OUTSTOCKENTRY, and
            // IsChangeValue matches them to rows by FENTRYID.
            string sqlStr = string.Format(
                @"SELECT FENTRYID,FREALQTY,FBASEUNITQTY,FAUXUNITQTY 
                                            FROM T_SAL_OUTSTOCKENTRY
                                            WHERE FENTRYID IN ({0})", entryIds_Str);
            return DBUtils.ExecuteDynamicObject(Context, sqlStr);

        }

        private bool IsChangeValue(DynamicObject d, DynamicObjectCollection oldEntrys, MaterialLinkData materialLinkData)
        {
            // Returns true and fills the unlock quantities when a row is new, or when a stored row
            // with stock flag 1 has at least one quantity that grew. For such a row only increases
            // count: a real quantity going from 5 to 8 sets unLockQty to 3, while a base quantity
            // falling from 10 to 7 leaves unBaseLockQty at 0. A stored row whose stock flag is not
            // 1 falls into the else branch and unlocks its full new quantities.
            var result = false;
            // SingleOrDefault throws if two stored rows share the entry ID and gives null when
            // there is none.
            var oldEntry = oldEntrys.Where(p => Convert.ToInt64(p["FENTRYID"]) == Convert.ToInt64(d["Id"])).SingleOrDefault();
            var qty_new = GetDynamicDecimal(d, _serviceConfig.QtyField);
            var baseQty_new = GetDynamicDecimal(d, _serviceConfig.BaseQtyField);
            var secQty_new = GetDynamicDecimal(d, _serviceConfig.SecQtyField);
            if (oldEntry != null && IsUpdateStock(d))
            {



                var qty_old = Convert.ToDecimal(oldEntry["FREALQTY"]);
                var baseQty_old = Convert.ToDecimal(oldEntry["FBASEUNITQTY"]);
                var secQty_old = Convert.ToDecimal(oldEntry["FAUXUNITQTY"]);
                if (qty_old < qty_new)
                {
                    materialLinkData.unLockQty = qty_new - qty_old;
                    result = true;
                }
                if (baseQty_old < baseQty_new)
                {
                    materialLinkData.unBaseLockQty = baseQty_new - baseQty_old;
                    result = true;
                }
                if (secQty_old < secQty_new)
                {
                    materialLinkData.unSecLockQty = secQty_new - secQty_old;
                    result = true;
                }

            }
            else //新数据
            {
                materialLinkData.unLockQty = qty_new;
                materialLinkData.unBaseLockQty = baseQty_new;
                materialLinkData.unSecLockQty = secQty_new;
                result = true;

            }

            return result;
        }

        private bool IsUpdateStock()
        {
            // Any other combination, including a parameter value other than 1 or 2, gives false.
            var atUpdatePoint = false;
            //保存时
            if (_updateStockPoint == When_Save && StringUtils.EqualsIgnoreCase(_operationNumber, OperationNumber_Save))
                atUpdatePoint = true;
            //审核时
            if (_updateStockPoint == When_Audit && StringUtils.EqualsIgnoreCase(_operationNumber, OperationNumber_Audit))
                atUpdatePoint = true;
            return atUpdatePoint;
        }

        /// <summary>
        /// 自动解锁
        /// </summary>
        /// <param name="materialDataList">解锁信息</param>
        private void AutoUnLock(List<MaterialLinkData> materialDataList)
        {
            // One argument is built for each resolved lock entry of each record. Records with no
            // resolved entries, or whose entry row is no longer in _enityEntry, add nothing.
            var args = new List<LockStockArgs>();
            foreach (MaterialLinkData materialData in materialDataList)
            {
                if (materialData.SrcCollection == null || materialData.SrcCollection.Count == 0)
                {
                    continue;
                }
                //取出对应锁库单据分录物料，仓库等值
                var d = _enityEntry.Where(p => ((dynamic)p["Id"]).Equals(materialData.EntryId)).FirstOrDefault();
                if (d == null) continue;

                //可能会同时锁多个单据的行
                foreach (DynamicObject row in materialData.SrcCollection)
                {
                    // When a row traces to several lock entries, each one gets the same unlock
                    // quantities taken from the record.
                    var arg = new LockStockArgs();
                    arg.BillDetailID = Convert.ToString(row["FSID"]);//获得源单的分录ID
                    arg.MaterialID = GetDynamicValue(d, _serviceConfig.MaterialField);//获得物料ID
                    arg.StockOrgID = GetDynamicValue(_dataEntity, _serviceConfig.StockOrgField);//获得出库组织ID
                    arg.KeeperTypeID = GetDynamicString(d, _serviceConfig.KeeperTypeField);//保管者类型ID
                    arg.KeeperID = GetDynamicValue(d, _serviceConfig.KeeperField);//保管者ID
                    arg.OwnerTypeID = GetDynamicString(d, _serviceConfig.OwnerTypeField);//货主类型ID
                    arg.OwnerID = GetDynamicValue(d, _serviceConfig.OwnerField);//货主ID
                    arg.STOCKID = GetDynamicValue(d, _serviceConfig.StockField);//仓库ID
                    arg.StockStatusID = GetDynamicValue(d, _serviceConfig.StockStatusField);//库存状态ID
                    arg.BOMID = GetDynamicValue(d, _serviceConfig.BomIdField);//物料清单ID
                    arg.BaseUnitID = GetDynamicValue(d, _serviceConfig.BaseUnitIdField);//基本计量单位ID
                    arg.UnLockBaseQty = materialData.unBaseLockQty;//基本计量单位解锁数量
                    arg.UnitID = GetDynamicValue(d, _serviceConfig.UnitIdField);//计量单位ID
                    arg.UnLockQty = materialData.unLockQty;//解锁数量
                    arg.SecUnitID = GetDynamicValue(d, _serviceConfig.SecUnitIdField);//辅助计量单位ID
                    arg.UnLockSecQty = materialData.unSecLockQty;//解锁数量
                    arg.StockLocID = GetDynamicValue(d, _serviceConfig.StockPlaceField);//库位ID
                    arg.AuxPropId = GetDynamicValue(d, _serviceConfig.AuxPropertyField);
                    arg.Lot = GetDynamicValue(d, _serviceConfig.LotField);
                    arg.ProduceDate = GetDynamicTime(d, _serviceConfig.ProductDateField);
                    arg.ExpiryDate = GetDynamicTime(d, _serviceConfig.ValidateToField);
                    args.Add(arg);
                }


            }
            // StockLockService is called once with the whole batch, and not at all when nothing
            // qualified.
            if (args.Count > 0)
            {

                StockLockService service = new StockLockService();
                service.AutoUnLock(Context, args, _lockSrcBillId);

            }
        }

        #region GetDynamicValue
        /// <summary>
        /// 自动锁定动态取值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private long GetDynamicValue(DynamicObject obj, string key)
        {
            // An empty key gives 0. Otherwise the field's base-data object is read, and its master
            // ID is preferred over Id, so an object with both returns the master ID; a null
            // object, or one with neither property, gives 0.
            if (string.IsNullOrWhiteSpace(key)) return 0;
            // First() throws when no form element has the configured key, so every configured
            // field key has to exist on the form.
            var filed = (Field)_businessInfo.Elements.Where(p => StringUtils.EqualsIgnoreCase(p.Key, key)).First();
            var dyObject = (DynamicObject)obj[filed.PropertyName];
            if (dyObject == null) return 0;
            if (dyObject.DynamicObjectType.Properties.ContainsKey(FormConst.MASTER_ID))
            {
                return Convert.ToInt64(dyObject[FormConst.MASTER_ID]);
            }
            if (dyObject.DynamicObjectType.Properties.ContainsKey("Id"))
            {
                return Convert.ToInt64(dyObject["Id"]);
            }
            return 0;
        }

        /// <summary>
        /// 自动锁定动态字段取值
        /// </summary>
        /// <param name="outMaterial"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private String GetDynamicString(DynamicObject outMaterial, string key)
        {
            // An empty key gives an empty string; otherwise the value goes through ToString, which
            // needs a non-null field value.
            if (string.IsNullOrWhiteSpace(key)) return "";
            var filed = (Field)_businessInfo.Elements.Where(p => StringUtils.EqualsIgnoreCase(p.Key, key)).First();
            return outMaterial[filed.PropertyName].ToString();
        }

        private DateTime? GetDynamicTime(DynamicObject outMaterial, string key)
        {
            // An empty key gives null; otherwise the field value is cast to a nullable DateTime,
            // so the field must hold a date or nothing.
            if (string.IsNullOrWhiteSpace(key)) return null;
            var filed = (Field)_businessInfo.Elements.Where(p => StringUtils.EqualsIgnoreCase(p.Key, key)).First();
            return (DateTime?)outMaterial[filed.PropertyName];
        }
        private decimal GetDynamicDecimal(DynamicObject outMaterial, string key)
        {
            // An empty key gives 0; otherwise the value is unboxed straight to decimal, so the
            // field must store a decimal.
            if (string.IsNullOrWhiteSpace(key)) return 0;
            var filed = (Field)_businessInfo.Elements.Where(p => StringUtils.EqualsIgnoreCase(p.Key, key)).First();
            return (decimal)outMaterial[filed.PropertyName];
        }

        private bool IsUpdateStock(DynamicObject outMaterial)
        {
            // The row must have an FStockFlag field, and a value of 1 means the row updates stock.
            var filed = (Field)_businessInfo.Elements.Where(p => StringUtils.EqualsIgnoreCase(p.Key, "FStockFlag")).First();
            return Convert.ToInt32(outMaterial[filed.PropertyName]) == 1;
        }
        #endregion
    }
}
