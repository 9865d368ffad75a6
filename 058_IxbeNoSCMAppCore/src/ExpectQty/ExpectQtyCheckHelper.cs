/*
 * Works out, for each line of a direct transfer, sales outbound or delivery notice bill, how much
 * sales-order reserved stock backs it, and trims the check table down to the lines still short.
 * SetLockQtyForCurrentBill picks one path by the control bill form id. Each path collects the
 * lines' sales-order entry ids, loads their reserve rows once per bill through GetLockDetails, and
 * keeps, for each line, the rows whose enabled dimensions match. TakeLockQty adds each matching
 * row's amount to the line, while a per-bill dictionary records how much of each reserve row
 * earlier lines used. Each check row gets the locked quantity and its gap to demand, and rows
 * whose demand is covered are removed.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.ExpectQty;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static IxbeNo.Core.ExpectQty.ExpectQtySystemParameter;

namespace IxbeNo.SCM.App.Core.ExpectQty
{
    public static class ExpectQtyCheckHelper
    {
        /// <summary>
        /// 提供当前单据检查单内部分唯锁的方式
        /// 提供销售出库单虚拟锁定：销售订单锁定，销售出库全部虚拟锁定（不区分有无上游单）
        /// 提供发货通知单虚拟锁定：销售订单锁定，发货通知单全部虚拟锁定（不区分有无上游单）
        /// 提供调拔单虚拟锁定:查预留跟单
        /// </summary>
        public static void SetLockQtyForCurrentBill(Context ctx, ExpectControlSetting billControlSetting, DynamicObject[] checkEntities, DataTable checkDataTable)
        {
            // The form id is compared without regard to case. Because the three ids differ, at
            // most one branch runs, and a setting naming any other bill leaves checkDataTable
            // untouched.
            if (StringUtils.EqualsIgnoreCase(billControlSetting.ControlBill, "SAL_DELIVERYNOTICE"))
            {
                // Delivery notice lines are matched against their own stock, location, owner and
                // keeper fields.
                SetLockQtyForDeliveryNotice(ctx, billControlSetting, checkEntities, checkDataTable);
            }
            if (StringUtils.EqualsIgnoreCase(billControlSetting.ControlBill, "SAL_OUTSTOCK"))
            {
                // Sales outbound lines use the same line fields as delivery notices.
                SetLockQtyForOutStock(ctx, billControlSetting, checkEntities, checkDataTable);
            }
            if (StringUtils.EqualsIgnoreCase(billControlSetting.ControlBill, "STK_TransferDirect"))
            {
                // Direct transfer lines are matched against their outgoing side: source stock,
                // source location, out owner and out keeper.
                SetLockQtyForTransferDirect(ctx, billControlSetting, checkEntities, checkDataTable);
            }
        }

        /// <summary>
        /// Walks every transfer bill. For each line linked to a sales-order entry, it sums the
        /// reserved base quantity found for that line, writes the sum and its gap to the line's
        /// check row, and drops the row when the sum covers the line's demand. Lines without a
        /// positive SOEntryId keep their check rows as they were.
        /// </summary>
        private static void SetLockQtyForTransferDirect(Context ctx, ExpectControlSetting billControlSetting, DynamicObject[] checkEntities, DataTable checkDataTable)
        {
            foreach (var checkEntity in checkEntities)
            {
                var bill = checkEntity;
                // Lines are read through the entry property named in the setting. Only lines whose
                // SOEntryId is present and above 0 feed the reserve query.
                var billEntryKeyFields =bill[billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection;
                //销售订单内码分录
                var lockEntryIds = billEntryKeyFields.Where(en => en["SOEntryId"] != null && Convert.ToInt64(en["SOEntryId"]) > 0).Select(en => Convert.ToString(en["SOEntryId"])).ToList();
                // A bill with no linked line skips both the query and the line loop.
                if (lockEntryIds.Any())
                {
                    // One query per bill loads the reserve rows for all linked entries. Duplicate
                    // entry ids are removed inside GetLockDetails.
                    var docLockDetails = GetLockDetails(ctx, lockEntryIds);
                    // Holds, per reserve entry id, how much earlier lines of this bill have used
                    // of that reserve row. It is shared by all lines of the bill and starts empty
                    // for the next bill.
                    var usedLockQtys = new Dictionary<long, decimal>();
                    // Narrows the bill's reserve rows to one sales-order entry by FSOEntryId. It
                    // scans the whole loaded list on each call.
                    Func<long, List<DynamicObject>> getLockDetails = (lockEntryId) =>
                    {
                        return docLockDetails.Where(ld =>
                        {
                            return Convert.ToInt64(ld["FSOEntryId"]) == lockEntryId;
                        }).ToList();
                    };
                    // Every line is visited, but only lines with a linked entry that has reserve
                    // rows reach the check table.
                    foreach (var daEntryRow in billEntryKeyFields)
                    {
                        // lockedBaseQty sums what matching reserve rows give this line.
                        // takenBaseQty counts how much of the line's demand those rows have met so
                        // far. Both restart for each line.
                        decimal lockedBaseQty = 0;
                        //基本单位需求数量
                        var baseQty = Convert.ToDecimal(daEntryRow[billControlSetting.BaseQtyKeyFieldProp.PropName]);
                        // The line's Id is the key later matched against the FENTRYID column of
                        // checkDataTable.
                        var sourceEntryId = Convert.ToInt64(daEntryRow["Id"]);
                        long soEntryId;
                        decimal takenBaseQty = 0;
                        // TryParse leaves soEntryId at 0 when the value is empty or not a number,
                        // and the next test treats 0 as unlinked.
                        long.TryParse(Convert.ToString(daEntryRow["SOEntryId"]), out soEntryId);
                        if (soEntryId > 0)
                        {
                            // An entry with no reserve rows leaves its check row as it was,
                            // neither updated nor removed.
                            var billRecordDetails = getLockDetails(soEntryId);
                            if (billRecordDetails != null && billRecordDetails.Any())
                            {
                                // The setting decides which dimensions must match. A disabled
                                // dimension is ignored, so, for example, a reserve row in another
                                // stock still counts when the stock check is off.
                                var avaSysArg = billControlSetting.GetAvaSysArg();
                                foreach (var billRecordDetail in billRecordDetails)
                                {
                                    // Each reserve row starts as a match and is ruled out by the
                                    // first enabled dimension that differs. Once checkPassed is
                                    // false, the later checks are skipped.
                                    var checkPassed = true;
                                    //检查维度信息是否都是一致的
                                    if (daEntryRow != null)
                                    {
                                        if (checkPassed && avaSysArg.CheckFBomId)
                                        {
                                            var bomid = Convert.ToInt64(billRecordDetail["FBomId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["BOMID_ID"]) == bomid;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockId)
                                        {
                                            var stockId = Convert.ToInt64(billRecordDetail["FStockId"]);
                                            // Transfer lines compare the stock the goods leave
                                            // from, not the receiving stock.
                                            checkPassed = Convert.ToInt64(daEntryRow["SrcStockId_ID"]) == stockId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockLocId)
                                        {
                                            var stockLocId = Convert.ToInt64(billRecordDetail["FStockLocId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["SrcStockLocId_Id"]) == stockLocId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFLot)
                                        {
                                            // Lot numbers are compared as trimmed text. A reserve
                                            // row without a lot master row has no FLOT_TEXT, and
                                            // Convert.ToString turns that into an empty string.
                                            var lot = Convert.ToString(billRecordDetail["FLOT_TEXT"]).Trim();
                                            checkPassed = Convert.ToString(daEntryRow["LOT_TEXT"]).Trim() == lot;
                                        }
                                        if (checkPassed && avaSysArg.CheckFAuxPropId)
                                        {
                                            var auxPropId = Convert.ToInt64(billRecordDetail["FAuxpropId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["AuxpropId_Id"]) == auxPropId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFOwnerId)
                                        {
                                            var ownerId = Convert.ToInt64(billRecordDetail["FOWNERID"]);
                                            // Owner and keeper are taken from the outgoing side of
                                            // the transfer line.
                                            checkPassed = Convert.ToInt64(daEntryRow["FOwnerOutId_Id"]) == ownerId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFKeeperId)
                                        {
                                            var keeperId = Convert.ToInt64(billRecordDetail["FKEEPERID"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["KeeperOutId_Id"]) == keeperId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFMtoNo)
                                        {
                                            var mtoNo = Convert.ToString(billRecordDetail["FMTONO"]).Trim();
                                            // MTO numbers are compared as trimmed text, like lots.
                                            checkPassed = Convert.ToString(daEntryRow["MTONO"]).Trim() == mtoNo;
                                        }
                                    }
                                    // Only reserve rows that passed every enabled dimension add to
                                    // lockedBaseQty.
                                    if (checkPassed)
                                    {
                                        //允许检查出来的有FBOMID维度等
                                        var baseLockQty = Convert.ToDecimal(billRecordDetail["FBASELOCKQTY"]);
                                        // Example: a reserve row has FBASELOCKQTY 10, earlier
                                        // lines used 4, and this line needs 5. TakeLockQty records
                                        // 5 more as used, making 9, and adds 6 to lockedBaseQty.
                                        lockedBaseQty += TakeLockQty(billRecordDetail, baseLockQty, usedLockQtys, baseQty, ref takenBaseQty);
                                    }
                                }
                                // Selects the check row whose FENTRYID equals this line's Id.
                                var filter = string.Format("FENTRYID = {0}", sourceEntryId);
                                // The writes below expect checkDataTable to hold a row with this
                                // FENTRYID.
                                var checkRow = checkDataTable.Select(filter).FirstOrDefault();
                                //退回完整的锁定信息
                                checkRow["FLockBaseQty"] = lockedBaseQty;
                                //并且返回完整的差异信息
                                checkRow["FAVBBASEQTY"] = lockedBaseQty - baseQty;
                                //真实锁库存数 >= 需求数量才允许检查通过
                                if (lockedBaseQty >= baseQty)
                                {
                                    // Example: locked 6 against demand 5 gives FAVBBASEQTY 1 and
                                    // removes the row. Locked 4 gives -1, and the row stays as a
                                    // shortage.
                                    checkDataTable.Rows.Remove(checkRow);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the transfer path, for sales outbound bills. Linked lines sum their
        /// matching reserve quantity, and covered lines lose their check row.
        /// </summary>
        private static void SetLockQtyForOutStock(Context ctx, ExpectControlSetting billControlSetting, DynamicObject[] checkEntities, DataTable checkDataTable)
        {
            foreach (var checkEntity in checkEntities)
            {
                var bill = checkEntity;
                // Entries come from the property named by ControlEntryKeyFieldProp. Only lines
                // with a positive SOEntryId are sent to the reserve query.
                var billEntryKeyFields = bill[billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection;
                //销售订单内码分录
                var lockEntryIds = billEntryKeyFields.Where(en => en["SOEntryId"] != null && Convert.ToInt64(en["SOEntryId"]) > 0).Select(en => Convert.ToString(en["SOEntryId"])).ToList();
                if (lockEntryIds.Any())
                {
                    // Reserve rows are loaded once per outbound bill and filtered per line by the
                    // lambda below.
                    var docLockDetails = GetLockDetails(ctx, lockEntryIds);
                    // Used quantities restart with each outbound bill. Reserve rows drawn on by
                    // another bill in the same call are therefore seen at full size again.
                    var usedLockQtys = new Dictionary<long, decimal>();
                    Func<long, List<DynamicObject>> getLockDetails = (lockEntryId) =>
                    {
                        return docLockDetails.Where(ld =>
                        {
                            return Convert.ToInt64(ld["FSOEntryId"]) == lockEntryId;
                        }).ToList();
                    };
                    foreach (var daEntryRow in billEntryKeyFields)
                    {
                        // The locked sum and the taken demand are per line, while usedLockQtys
                        // spans the whole bill.
                        decimal lockedBaseQty = 0;
                        //基本单位需求数量
                        var baseQty = Convert.ToDecimal(daEntryRow[billControlSetting.BaseQtyKeyFieldProp.PropName]);
                        var sourceEntryId = Convert.ToInt64(daEntryRow["Id"]);
                        long soEntryId;
                        decimal takenBaseQty = 0;
                        // A missing or non-numeric SOEntryId parses to 0, and the line is skipped.
                        long.TryParse(Convert.ToString(daEntryRow["SOEntryId"]), out soEntryId);
                        if (soEntryId > 0)
                        {
                            var billRecordDetails = getLockDetails(soEntryId);
                            if (billRecordDetails != null && billRecordDetails.Any())
                            {
                                // Read once for each line that has reserve rows, before the
                                // reserve row loop.
                                var avaSysArg = billControlSetting.GetAvaSysArg();
                                foreach (var billRecordDetail in billRecordDetails)
                                {
                                    var checkPassed = true;
                                    //检查维度信息是否都是一致的
                                    if (daEntryRow != null)
                                    {
                                        if (checkPassed && avaSysArg.CheckFBomId)
                                        {
                                            var bomid = Convert.ToInt64(billRecordDetail["FBomId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["BOMID_ID"]) == bomid;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockId)
                                        {
                                            var stockId = Convert.ToInt64(billRecordDetail["FStockId"]);
                                            // Unlike transfers, outbound lines compare their own
                                            // stock and location fields.
                                            checkPassed = Convert.ToInt64(daEntryRow["StockId_ID"]) == stockId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockLocId)
                                        {
                                            var stockLocId = Convert.ToInt64(billRecordDetail["FStockLocId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["StockLocId_Id"]) == stockLocId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFLot)
                                        {
                                            var lot = Convert.ToString(billRecordDetail["FLOT_TEXT"]).Trim();
                                            checkPassed = Convert.ToString(daEntryRow["LOT_TEXT"]).Trim() == lot;
                                        }
                                        if (checkPassed && avaSysArg.CheckFAuxPropId)
                                        {
                                            var auxPropId = Convert.ToInt64(billRecordDetail["FAuxpropId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["AuxpropId_Id"]) == auxPropId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFOwnerId)
                                        {
                                            var ownerId = Convert.ToInt64(billRecordDetail["FOWNERID"]);
                                            // Owner and keeper come from the line's own OwnerId
                                            // and KeeperId fields.
                                            checkPassed = Convert.ToInt64(daEntryRow["OwnerId_Id"]) == ownerId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFKeeperId)
                                        {
                                            var keeperId = Convert.ToInt64(billRecordDetail["FKEEPERID"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["KeeperId_Id"]) == keeperId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFMtoNo)
                                        {
                                            var mtoNo = Convert.ToString(billRecordDetail["FMTONO"]).Trim();
                                            checkPassed = Convert.ToString(daEntryRow["MTONO"]).Trim() == mtoNo;
                                        }
                                    }
                                    if (checkPassed)
                                    {
                                        //允许检查出来的有FBOMID维度等
                                        var baseLockQty = Convert.ToDecimal(billRecordDetail["FBASELOCKQTY"]);
                                        // Every reserve row that passes all enabled dimensions
                                        // adds the part of its base-unit reserved quantity not
                                        // yet taken by earlier lines of this bill.
                                        lockedBaseQty += TakeLockQty(billRecordDetail, baseLockQty, usedLockQtys, baseQty, ref takenBaseQty);
                                    }
                                }
                                // Each lookup runs against the table as it stands, after rows for
                                // earlier lines may have been removed.
                                var filter = string.Format("FENTRYID = {0}", sourceEntryId);
                                var checkRow = checkDataTable.Select(filter).FirstOrDefault();
                                //退回完整的锁定信息
                                checkRow["FLockBaseQty"] = lockedBaseQty;
                                //并且返回完整的差异信息
                                checkRow["FAVBBASEQTY"] = lockedBaseQty - baseQty;
                                //真实锁库存数 >= 需求数量才允许检查通过
                                if (lockedBaseQty >= baseQty)
                                {
                                    // A line whose reserve rows are found but fall short keeps its
                                    // row, now showing the locked quantity and a negative gap.
                                    checkDataTable.Rows.Remove(checkRow);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow again, for delivery notice bills. Lines tied to a sales-order entry sum their
        /// matching reserve quantity, and covered lines are removed from the check table.
        /// </summary>
        private static void SetLockQtyForDeliveryNotice(Context ctx, ExpectControlSetting billControlSetting, DynamicObject[] checkEntities, DataTable checkDataTable)
        {
            foreach (var checkEntity in checkEntities)
            {
                var bill = checkEntity;
                var billEntryKeyFields = bill[billControlSetting.ControlEntryKeyFieldProp.PropName] as DynamicObjectCollection;
                //销售订单内码分录
                var lockEntryIds = billEntryKeyFields.Where(en => en["SOEntryId"] != null && Convert.ToInt64(en["SOEntryId"]) > 0).Select(en => Convert.ToString(en["SOEntryId"])).ToList();
                if (lockEntryIds.Any())
                {
                    // Reserve rows for all linked entries of this notice are fetched in one call.
                    var docLockDetails = GetLockDetails(ctx, lockEntryIds);
                    // Per-notice record of how much each reserve row has given to earlier lines.
                    var usedLockQtys = new Dictionary<long, decimal>();
                    Func<long, List<DynamicObject>> getLockDetails = (lockEntryId) =>
                    {
                        return docLockDetails.Where(ld =>
                        {
                            return Convert.ToInt64(ld["FSOEntryId"]) == lockEntryId;
                        }).ToList();
                    };
                    foreach (var daEntryRow in billEntryKeyFields)
                    {
                        decimal lockedBaseQty = 0;
                        //基本单位需求数量
                        var baseQty = Convert.ToDecimal(daEntryRow[billControlSetting.BaseQtyKeyFieldProp.PropName]);
                        var sourceEntryId = Convert.ToInt64(daEntryRow["Id"]);
                        long soEntryId;
                        decimal takenBaseQty = 0;
                        long.TryParse(Convert.ToString(daEntryRow["SOEntryId"]), out soEntryId);
                        // Only lines tied to a sales-order entry go on. Others keep whatever check
                        // row they have.
                        if (soEntryId > 0)
                        {
                            var billRecordDetails = getLockDetails(soEntryId);
                            if (billRecordDetails != null && billRecordDetails.Any())
                            {
                                var avaSysArg = billControlSetting.GetAvaSysArg();
                                // Dimension checks match the outbound path field for field.
                                foreach (var billRecordDetail in billRecordDetails)
                                {
                                    var checkPassed = true;
                                    //检查维度信息是否都是一致的
                                    if (daEntryRow != null)
                                    {
                                        if (checkPassed && avaSysArg.CheckFBomId)
                                        {
                                            var bomid = Convert.ToInt64(billRecordDetail["FBomId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["BOMID_ID"]) == bomid;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockId)
                                        {
                                            var stockId = Convert.ToInt64(billRecordDetail["FStockId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["StockId_ID"]) == stockId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFStockLocId)
                                        {
                                            var stockLocId = Convert.ToInt64(billRecordDetail["FStockLocId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["StockLocId_Id"]) == stockLocId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFLot)
                                        {
                                            var lot = Convert.ToString(billRecordDetail["FLOT_TEXT"]).Trim();
                                            checkPassed = Convert.ToString(daEntryRow["LOT_TEXT"]).Trim() == lot;
                                        }
                                        if (checkPassed && avaSysArg.CheckFAuxPropId)
                                        {
                                            var auxPropId = Convert.ToInt64(billRecordDetail["FAuxpropId"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["AuxpropId_Id"]) == auxPropId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFOwnerId)
                                        {
                                            var ownerId = Convert.ToInt64(billRecordDetail["FOWNERID"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["OwnerId_Id"]) == ownerId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFKeeperId)
                                        {
                                            var keeperId = Convert.ToInt64(billRecordDetail["FKEEPERID"]);
                                            checkPassed = Convert.ToInt64(daEntryRow["KeeperId_Id"]) == keeperId;
                                        }
                                        if (checkPassed && avaSysArg.CheckFMtoNo)
                                        {
                                            var mtoNo = Convert.ToString(billRecordDetail["FMTONO"]).Trim();
                                            checkPassed = Convert.ToString(daEntryRow["MTONO"]).Trim() == mtoNo;
                                        }
                                    }
                                    if (checkPassed)
                                    {
                                        //允许检查出来的有FBOMID维度等
                                        var baseLockQty = Convert.ToDecimal(billRecordDetail["FBASELOCKQTY"]);
                                        // Adds what is left on this reserve row and records the
                                        // line's take against it.
                                        lockedBaseQty += TakeLockQty(billRecordDetail, baseLockQty, usedLockQtys, baseQty, ref takenBaseQty);
                                    }
                                }
                                var filter = string.Format("FENTRYID = {0}", sourceEntryId);
                                var checkRow = checkDataTable.Select(filter).FirstOrDefault();
                                //退回完整的锁定信息
                                checkRow["FLockBaseQty"] = lockedBaseQty;
                                //并且返回完整的差异信息
                                checkRow["FAVBBASEQTY"] = lockedBaseQty - baseQty;
                                //真实锁库存数 >= 需求数量才允许检查通过
                                if (lockedBaseQty >= baseQty)
                                {
                                    // Covered demand removes the row, so the table ends up listing
                                    // only the short lines.
                                    checkDataTable.Rows.Remove(checkRow);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The part of a reserve row's base-unit quantity that earlier lines of the bill have not taken. The line
        /// takes what it still needs of it, and the taken quantity is recorded per reserve row.
        /// </summary>
        private static decimal TakeLockQty(DynamicObject lockDetail, decimal baseLockQty, Dictionary<long, decimal> usedLockQtys, decimal baseQty, ref decimal takenBaseQty)
        {
            // Reserve rows are tracked by FLOCKENTRYID, so the same row reached from several lines
            // shares one used total.
            var lockEntryKey = Convert.ToInt64(lockDetail["FLOCKENTRYID"]);
            decimal usedLockQty;
            // A reserve row not seen yet reads as 0 used.
            usedLockQtys.TryGetValue(lockEntryKey, out usedLockQty);
            // leftLockQty falls to 0 once earlier lines have used the whole row.
            var leftLockQty = baseLockQty - usedLockQty;
            // The line takes the smaller of what is left on the row and what it still needs.
            // Math.Max keeps the need from dropping below 0 after earlier rows covered the line.
            // Example: left 6, demand 5, taken 3, so it takes 2.
            var takeQty = Math.Min(leftLockQty, Math.Max(0m, baseQty - takenBaseQty));
            takenBaseQty += takeQty;
            // Records the take against this reserve row, so later lines of the bill see less left.
            usedLockQtys[lockEntryKey] = usedLockQty + takeQty;
            // Returns what the row had left before this take, not the take itself. Example: left 6
            // with a take of 2 returns 6.
            return leftLockQty;
        }

        /// <summary>
        /// 提供外部调用的接口来获取锁定记录行的信息
        /// </summary>
        /// <param name="lockEntryIds">销售订单分录内码</param>
        public static DynamicObjectCollection GetLockDetails(Context ctx, List<string> lockEntryIds)
        {
            // An empty id list returns null without touching the database. The callers here only
            // call with a non-empty list.
            if (!lockEntryIds.Any())
                return null;
            // Reserve link entries are joined to their link header, whose demand form is the sales
            // order, and to inventory records as supply. Each row carries the inventory dimensions
            // plus the reserved base and secondary quantities. The lot master is left-joined on
            // stock org and lot id, so FLOT_TEXT is empty when no lot master row exists.
            var lockCols = @"
SELECT TPRL.FDEMANDENTRYID AS FSOEntryId,TPRLE.FENTRYID AS FLOCKENTRYID, TSI.FLOT, TBLM.FNUMBER AS FLOT_TEXT, TSI.FSTOCKID,TSI.FSTOCKLOCID,TSI.FOWNERTYPEID,TSI.FOWNERID,TSI.FKEEPERTYPEID,TSI.FKEEPERID,
  TSI.FSTOCKSTATUSID,TSI.FAUXPROPID,TSI.FSTOCKUNITID AS FUNITID,TSI.FBASEUNITID,TPRLE.FBASEQTY AS FBASELOCKQTY,TSI.FPRODUCEDATE,TSI.FEXPIRYDATE,
  TSI.FBOMID,TSI.FMTONO,TSI.FPROJECTNO,TSI.FSECUNITID, TPRLE.FSECQTY AS FSECLOCKQTY
  FROM T_PLN_RESERVELINKENTRY TPRLE
INNER JOIN T_PLN_RESERVELINK TPRL ON TPRL.FID= TPRLE.FID AND TPRL.FDEMANDFORMID = 'SAL_SaleOrder'
INNER JOIN T_STK_INVENTORY TSI ON TPRLE.FSUPPLYINTERID = TSI.FID AND TPRLE.FSUPPLYFORMID = 'STK_Inventory'
LEFT JOIN T_BD_LOTMASTER TBLM ON TBLM.FUSEORGID = TSI.FSTOCKORGID AND TBLM.FLOTID = TSI.FLOT

WHERE EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@LockedEntryIds,',',2)) B WHERE B.FID=TPRL.FDEMANDENTRYID)";
            // Ids are made distinct and sent as one table-type varchar parameter, which the query
            // matches against FDEMANDENTRYID.
            var strInParam = new List<SqlParam>() { new SqlParam("@LockedEntryIds", KDDbType.udt_varchartable, lockEntryIds.Distinct().ToArray()) };
            // Rows come back as dynamic objects whose property names are the SQL aliases the
            // callers read, such as FSOEntryId, FLOCKENTRYID and FBASELOCKQTY.
            return DBUtils.ExecuteDynamicObject(ctx, lockCols, null, null, System.Data.CommandType.Text, strInParam.ToArray());
        }
    }
}
