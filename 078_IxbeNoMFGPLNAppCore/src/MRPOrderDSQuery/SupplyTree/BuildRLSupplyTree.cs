/*
 * Builds a demand–supply tree from reserve-link records for a list of selected root rows.
 * GetRLDatas loads the reserve-link headers whose source keys match the selections, then loads
 * those headers' entries. BuildInfoGroups indexes both row sets into dictionaries keyed by
 * "form|inter|entry" strings. BuildODEntrys creates a root entry for each matched selection, and
 * AddOneTreeEntrys recursively appends supply child rows linked through FROWID/FPARENTROWID. All
 * shared state lives in one RLSupplyTreeOption, and each method reads what the previous one
 * stored, so the three public methods must run in that order on the same option.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.SupplyTree
{
    /// <summary>
    /// 构建需求满足树的类
    /// </summary>
    public class BuildRLSupplyTree
    {
        /// <summary>
        /// 获取需求关系源数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bdOption"></param>
        public virtual void GetRLDatas(Context ctx, RLSupplyTreeOption bdOption)
        {
            // Column list for the header query; the blank and zero placeholder columns (FLEVEL,
            // FROWID, FPARENTROWID, FROWEXPANDTYPE, supply fields) give each header row the
            // tree-entry shape, so rows cloned in InitOneOdEntry already carry the properties it
            // sets.
            var sbDemDatas = new StringBuilder();
            sbDemDatas.AppendLine(@" 
T0.FID AS ReserveLinkId, ' ' AS ReserveLinkEntryId, 0 AS FLEVEL, ' ' AS FROWID, ' ' AS FPARENTROWID, 0 AS FROWEXPANDTYPE, 
T0.FMATERIALID, T0.FBASEDEMANDUNITID AS FBASEUNITID, T0.FBASEDEMANDQTY AS FBASEQTY, 
T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, T0.FDEMANDBILLNO, 0 AS FDEMANDSEQ, 
T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, 
T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T0.FPARENTBILLNO, 0 AS FPARENTSEQ,
' ' AS FSUPPLYFORMID, ' ' AS FSUPPLYINTERID, ' ' AS FSUPPLYENTRYID, ' ' AS FSUPPLYBILLNO, 0 AS FSUPPLYSEQ ");

            var arrSrcEntryId = new List<string>();
            // Each row of this table is one set of key values for the batch query, which matches
            // T_PLN_RESERVELINK rows on FSRCFORMID, FSRCINTERID and FSRCENTRYID.
            var dtReserveLinkKeyInfo = new DataTable();
            dtReserveLinkKeyInfo.Columns.Add("FSRCFORMID");
            dtReserveLinkKeyInfo.Columns.Add("FSRCINTERID");
            dtReserveLinkKeyInfo.Columns.Add("FSRCENTRYID");
            DataRow keyRow = null;

            // De-duplicates selections by their raw source key, so two selected rows with the same
            // form, inter and entry ids add only one key row. Entry ids are not normalised here,
            // so they are matched as stored.
            var sKeyInfos = new HashSet<string>();
            foreach (var item in bdOption.SelEntrys)
            {
                string sSrcFormId = item.GetDynamicValue<string>("FSRCFORMID", null);
                string sSrcInterId = item.GetDynamicValue<string>("FSRCINTERID", null);
                string sSrcEntryId = item.GetDynamicValue<string>("FSRCENTRYID", null);
                var sKeyInfo = string.Format("{0}|{1}|{2}", sSrcFormId, sSrcInterId, sSrcEntryId);
                if (!sKeyInfos.Contains(sKeyInfo))
                {
                    sKeyInfos.Add(sKeyInfo);
                    keyRow = dtReserveLinkKeyInfo.NewRow();
                    keyRow["FSRCFORMID"] = sSrcFormId;
                    keyRow["FSRCINTERID"] = sSrcInterId;
                    keyRow["FSRCENTRYID"] = sSrcEntryId;
                    dtReserveLinkKeyInfo.Rows.Add(keyRow);
                }
            }

            // Each where expression ties a T0 column to the key-table column of the same name.
            var parames = new BatchSqlParam("T_PLN_RESERVELINK", dtReserveLinkKeyInfo, "");
            parames.TableAliases = "T0";
            parames.AddWhereExpression("FSRCFORMID", KDDbType.String, "FSRCFORMID", "T0");
            parames.AddWhereExpression("FSRCINTERID", KDDbType.String, "FSRCINTERID", "T0");
            parames.AddWhereExpression("FSRCENTRYID", KDDbType.String, "FSRCENTRYID", "T0");
            // On an empty result, RlInfos and RleInfos stay the empty lists from the constructor,
            // so the later steps build nothing.
            var rlInfos = DBUtils.ExecuteDynamicObject(ctx, parames, sbDemDatas.ToString(), "");
            if (ListUtils.IsEmpty(rlInfos))
                return;
            bdOption.RlInfos = rlInfos.ToList();

            // Distinct header ids are passed as one integer table parameter. The table expression
            // from GetSqlWithCardinality is joined as TT, so only entries of the fetched headers
            // are returned.
            var assignFids = rlInfos.Select(s => s.GetDynamicValue<long>("ReserveLinkId", 0)).Distinct().ToArray();
            var fids = StringUtils.GetSqlWithCardinality(assignFids.Length, "@FID", 1, true);
            string sql = string.Format(@" 
SELECT T1.FID AS ReserveLinkId, T1.FENTRYID AS ReserveLinkEntryId, 
T1.FMATERIALID, T1.FBOMID, T1.FAUXPROPID, T1.FMTONO, T1.FBASEUNITID, T1.FBASEQTY, 
T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID, T1.FSUPPLYBILLNO, 0 AS FSUPPLYSEQ 
FROM T_PLN_RESERVELINKENTRY T1 
INNER JOIN {0} TT ON TT.FID=T1.FID 
", fids);
            var rls = new List<SqlParam>();
            rls.Add(new SqlParam("@FID", KDDbType.udt_inttable, assignFids));
            // Entry rows carry the supply document keys that the recursion turns into child tree
            // rows; FSUPPLYSEQ is a constant 0.
            var rleInfos = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, rls.ToArray());
            bdOption.RleInfos = rleInfos.ToList();
        }

        /// <summary>
        /// 构建需求树的"DemInfoGroups"、"DemSrcInfoGroups"、"PreSrcInfoGroups"、"SupInfoGroups"
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bdOption"></param>
        public virtual void BuildInfoGroups(Context ctx, RLSupplyTreeOption bdOption)
        {
            // Without headers there is nothing to group, and RleInfos can only be non-empty when
            // RlInfos is.
            if (ListUtils.IsEmpty(bdOption.RlInfos))
                return;

            // 构建需求信息分组信息
            foreach (var dyObj in bdOption.RlInfos)
            {
                string sDemFormId = dyObj.GetDynamicValue<string>("FDEMANDFORMID", null);
                string sDemInterId = dyObj.GetDynamicValue<string>("FDEMANDINTERID", null);
                string sDemEntryId = dyObj.GetDynamicValue<string>("FDEMANDENTRYID", null);
                // A blank or "0" entry id becomes empty, so a header-level demand stored either
                // way maps to the same key, e.g. "F|1001|".
                sDemEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sDemEntryId) || sDemEntryId.Equals("0")) ? string.Empty : sDemEntryId;
                var sDemKey = string.Format("{0}|{1}|{2}", sDemFormId, sDemInterId, sDemEntryId);
                // Rows with no demand form id are left out of DemInfoGroups but still go into the
                // two composite groups below.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sDemFormId))
                {
                    if (bdOption.DemInfoGroups.Keys.Contains(sDemKey))
                    {
                        bdOption.DemInfoGroups[sDemKey].Add(dyObj);
                    }
                    else
                    {
                        bdOption.DemInfoGroups[sDemKey] = new List<DynamicObject>() { dyObj };
                    }
                }

                // 根据需求与再上游需求维度构建信息分组
                string sSrcFormId = dyObj.GetDynamicValue<string>("FSRCFORMID", null);
                string sSrcInterId = dyObj.GetDynamicValue<string>("FSRCINTERID", null);
                string sSrcEntryId = dyObj.GetDynamicValue<string>("FSRCENTRYID", null);
                sSrcEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSrcEntryId) || sSrcEntryId.Equals("0")) ? string.Empty : sSrcEntryId;
                var sSrcKey = string.Format("{0}|{1}|{2}", sSrcFormId, sSrcInterId, sSrcEntryId);
                // Composite key "demandKey&sourceKey", e.g. "A|1|2&B|3|". AddOneTreeEntrys looks
                // it up with a supply key as the first half to find the next level.
                var sDemSrcKey = string.Format("{0}&{1}", sDemKey, sSrcKey);
                if (bdOption.DemSrcInfoGroups.Keys.Contains(sDemSrcKey))
                {
                    bdOption.DemSrcInfoGroups[sDemSrcKey].Add(dyObj);
                }
                else
                {
                    bdOption.DemSrcInfoGroups[sDemSrcKey] = new List<DynamicObject>() { dyObj };
                }

                // 根据需求与再再上游需求维度构建信息分组
                string sPreFormId = dyObj.GetDynamicValue<string>("FPARENTFORMID", null);
                string sPreInterId = dyObj.GetDynamicValue<string>("FPARENTINTERID", null);
                string sPreEntryId = dyObj.GetDynamicValue<string>("FPARENTENTRYID", null);

                sPreEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sPreEntryId) || sPreEntryId.Equals("0")) ? string.Empty : sPreEntryId;
                var sPreKey = string.Format("{0}|{1}|{2}", sPreFormId, sPreInterId, sPreEntryId);
                // Same shape with the parent key in front; the recursion searches this map only
                // when DemSrcInfoGroups has no match.
                var sPreSrcKey = string.Format("{0}&{1}", sPreKey, sSrcKey);
                if (bdOption.PreSrcInfoGroups.Keys.Contains(sPreSrcKey))
                {
                    bdOption.PreSrcInfoGroups[sPreSrcKey].Add(dyObj);
                }
                else
                {
                    bdOption.PreSrcInfoGroups[sPreSrcKey] = new List<DynamicObject>() { dyObj };
                }
            }

            // Entries are grouped by header id so the recursion can fetch all supply rows of one
            // reserve link directly.
            foreach (var dyObj in bdOption.RleInfos)
            {
                long lRleId = dyObj.GetDynamicValue<long>("ReserveLinkId", 0);
                if (bdOption.RlIdInfoGroups.Keys.Contains(lRleId))
                {
                    bdOption.RlIdInfoGroups[lRleId].Add(dyObj);
                }
                else
                {
                    bdOption.RlIdInfoGroups[lRleId] = new List<DynamicObject>() { dyObj };
                }

                // 构建供应信息单据分组信息
                string sSupFormId = dyObj.GetDynamicValue<string>("FSUPPLYFORMID", null);
                // Only entries naming a supply form are indexed by supply key; their entry id is
                // normalised the same way as above.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSupFormId))
                {
                    string sSupInterId = dyObj.GetDynamicValue<string>("FSUPPLYINTERID", null);
                    string sSupEntryId = dyObj.GetDynamicValue<string>("FSUPPLYENTRYID", null);
                    sSupEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSupEntryId) || sSupEntryId.Equals("0")) ? string.Empty : sSupEntryId;
                    var sSupKey = string.Format("{0}|{1}|{2}", sSupFormId, sSupInterId, sSupEntryId);
                    if (bdOption.SupInfoGroups.Keys.Contains(sSupKey))
                    {
                        bdOption.SupInfoGroups[sSupKey].Add(dyObj);
                    }
                    else
                    {
                        bdOption.SupInfoGroups[sSupKey] = new List<DynamicObject>() { dyObj };
                    }
                }
            }
        }

        /// <summary>
        /// 构建出单方向的需求树 - 构建头子节点
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bdOption"></param>
        public virtual void BuildODEntrys(Context ctx, RLSupplyTreeOption bdOption)
        {
            // A selection becomes a root only if its source key equals the demand key of some
            // loaded header; unmatched selections produce no entries.
            foreach (var item in bdOption.SelEntrys)
            {
                string sSrcFormId = item.GetDynamicValue<string>("FSRCFORMID", null);
                string sSrcInterId = item.GetDynamicValue<string>("FSRCINTERID", null);
                string sSrcEntryId = item.GetDynamicValue<string>("FSRCENTRYID", null);
                sSrcEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSrcEntryId) || sSrcEntryId == "0") ? string.Empty : sSrcEntryId;
                var sSrcInfoKey = string.Format("{0}|{1}|{2}", sSrcFormId, sSrcInterId, sSrcEntryId);
                List<DynamicObject> lstDemInfos;
                if (bdOption.DemInfoGroups.TryGetValue(sSrcInfoKey, out lstDemInfos))
                {
                    bdOption.SelEntry = item;
                    int level = 0;
                    // The root is a clone of the first header in the group, at level 0 with an
                    // empty parent row id.
                    var odEntry = InitOneOdEntry(lstDemInfos.First(), level);
                    bdOption.OdEntrys.Add(odEntry);

                    if (bdOption.DemInfoGroups.TryGetValue(sSrcInfoKey, out lstDemInfos))
                    {
                        // The root's row id becomes FPARENTROWID for its direct children.
                        var curOdEntry = odEntry.GetDynamicValue<string>("FROWID", null);
                        AddOneTreeEntrys(odEntry, lstDemInfos, bdOption, level, curOdEntry);
                    }
                }
            }
        }

        /// <summary>
        /// 构建出单方向的需求树 - 递归构建单方向需求分录树信息
        /// </summary>
        /// <param name="odEntry"></param>
        /// <param name="demInfoGroup"></param>
        /// <param name="bdOption"></param>
        /// <param name="level"></param>
        /// <param name="preRowId"></param>
        public void AddOneTreeEntrys(DynamicObject odEntry, List<DynamicObject> demInfoGroup, RLSupplyTreeOption bdOption, int level, string preRowId = "")
        {
            // Caps the depth so cyclic link data cannot recurse forever. Tracing: root level 0
            // gives children level 1, a call at 29 gives children level 30, and a call at 30
            // returns, so the deepest rows have level 30.
            if (level >= 30)
                return;
            level++;
            foreach (var demInfo in demInfoGroup)
            {
                // Overwrites the parent entry with this demand row's fields, leaving out tree and
                // supply fields. With several rows in the group, the last row's values remain.
                CopyValueToEntry(odEntry, demInfo);

                long rlId = demInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                List<DynamicObject> subOdEntryGroup;
                // A header with no entries adds no children.
                if (bdOption.RlIdInfoGroups.TryGetValue(rlId, out subOdEntryGroup))
                {
                    string sSrcFormId = demInfo.GetDynamicValue<string>("FSRCFORMID", null);
                    string sSrcInterId = demInfo.GetDynamicValue<string>("FSRCINTERID", null);
                    string sSrcEntryId = demInfo.GetDynamicValue<string>("FSRCENTRYID", null);
                    sSrcEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSrcEntryId) || sSrcEntryId.Equals("0")) ? string.Empty : sSrcEntryId;
                    // The current demand's source key is reused below, paired with each supply
                    // key, to find demand that continues the same source chain.
                    var sSrcKey = string.Format("{0}|{1}|{2}", sSrcFormId, sSrcInterId, sSrcEntryId);

                    foreach (var dyObj in subOdEntryGroup)
                    {
                        string sSupFormId = dyObj.GetDynamicValue<string>("FSUPPLYFORMID", null);
                        // Entries without a supply form are skipped and produce no tree row.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSupFormId))
                        {
                            string sSupInterId = dyObj.GetDynamicValue<string>("FSUPPLYINTERID", null);
                            string sSupEntryId = dyObj.GetDynamicValue<string>("FSUPPLYENTRYID", null);

                            // The child starts as a clone of the parent entry, so it inherits the
                            // demand fields. The supply entry is then copied over it with isSupply
                            // true, which lets the supply fields through.
                            var newOdEntry = InitOneOdEntry(odEntry, level, preRowId);
                            CopyValueToEntry(newOdEntry, dyObj, true);
                            bdOption.OdEntrys.Add(newOdEntry);

                            sSupEntryId = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSupEntryId) || sSupEntryId.Equals("0")) ? string.Empty : sSupEntryId;
                            var sSupInfoKey = string.Format("{0}|{1}|{2}", sSupFormId, sSupInterId, sSupEntryId);
                            // Key "supplyKey&sourceKey": the supply document is looked up as the
                            // demand of another link with the same source, or failing that as its
                            // parent. A match recurses with this child as the new parent.
                            var sSupSrcKey = string.Format("{0}&{1}", sSupInfoKey, sSrcKey);

                            List<DynamicObject> subDemInfoGroups;
                            if (bdOption.DemSrcInfoGroups.TryGetValue(sSupSrcKey, out subDemInfoGroups)
                                || bdOption.PreSrcInfoGroups.TryGetValue(sSupSrcKey, out subDemInfoGroups))
                            {
                                var curOdEntry = newOdEntry.GetDynamicValue<string>("FROWID", null);
                                AddOneTreeEntrys(newOdEntry, subDemInfoGroups, bdOption, level, curOdEntry);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 构建初始化需求满足树分录
        /// </summary>
        /// <param name="demInfo"></param>
        /// <param name="level"></param>
        /// <param name="preRowId">父行ID</param>
        /// <returns></returns>
        private DynamicObject InitOneOdEntry(DynamicObject demInfo, int level, string preRowId = "")
        {
            // Each entry gets a new sequential GUID as FROWID; children store it as FPARENTROWID,
            // which is how the flat OdEntrys list encodes the tree.
            var odEntry = OrmUtils.Clone(demInfo, false, true) as DynamicObject;
            var sRowId = SequentialGuid.NewGuid().ToString();
            odEntry.SetDynamicObjectItemValue("FLEVEL", level);
            odEntry.SetDynamicObjectItemValue("FROWID", sRowId);
            odEntry.SetDynamicObjectItemValue("FPARENTROWID", preRowId);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(preRowId))
            {
                odEntry.SetDynamicObjectItemValue("FROWEXPANDTYPE", 16);
            }
            else
            {
                odEntry.SetDynamicObjectItemValue("FROWEXPANDTYPE", 16);
            }

            return odEntry;
        }

        /// <summary>
        /// Copies values from sEntry to entry by matching property name. It skips the primary key,
        /// properties that sEntry lacks, the tree-structure fields, and the supply fields unless
        /// isSupply is set.
        /// </summary>
        private void CopyValueToEntry(DynamicObject entry, DynamicObject sEntry, bool isSupply = false)
        {
            var excFiels = new List<string>()
            {
                "FLEVEL", "FROWID", "FPARENTROWID", "FROWEXPANDTYPE"
            };
            if (!isSupply)
            {
                excFiels.AddRange(new List<string>()
            {
                "FSUPPLYFORMID", "FSUPPLYINTERID", "FSUPPLYENTRYID", "FSUPPLYBILLNO", "FSUPPLYSEQ"
            });
            }

            DynamicProperty proSEntry = null;
            foreach (var dyPro in entry.DynamicObjectType.Properties)
            {
                // Property names are upper-cased before the exclusion check, so the list matches
                // regardless of the names' casing.
                if (dyPro.Equals(entry.DynamicObjectType.PrimaryKey)
                    || !sEntry.DynamicObjectType.Properties.TryGetValue(dyPro.Name, out proSEntry)
                    || excFiels.Contains(dyPro.Name.ToUpperInvariant()))
                    continue;
                var val = proSEntry.GetValue(sEntry);
                if (string.Equals(dyPro.PropertyType.Name, "Boolean"))
                {
                    if (val is bool)
                    {
                        dyPro.SetValue(entry, val);
                    }
                    else
                    {
                        // Non-bool values for a Boolean property are parsed as a long: "1" gives
                        // true, while "0", null or "abc" leave sVal at 0 and give false.
                        long sVal = 0;
                        long.TryParse(val as string, out sVal);
                        dyPro.SetValue(entry, sVal > 0);
                    }
                }
                else if (!(val is DynamicObject))
                {
                    dyPro.SetValue(entry, val);
                }
            }
        }

    }

    /// <summary>
    /// 需求满足树配置参数
    /// </summary>
    [System.Serializable]
    public class RLSupplyTreeOption
    {
        /// <summary>
        /// Every collection except SelEntrys starts empty, so the builder methods can add to them
        /// without null checks; SelEntrys is stored as passed.
        /// </summary>
        public RLSupplyTreeOption(List<DynamicObject> selEntrys)
        {
            this.SelEntrys = selEntrys;
            this.RlInfos = new List<DynamicObject>();
            this.RleInfos = new List<DynamicObject>();
            this.OdEntrys = new List<DynamicObject>();
            this.DemInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.DemSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.PreSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.SupInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.RlIdInfoGroups = new Dictionary<long, List<DynamicObject>>();
        }
        /// <summary>
        /// 选择的树根信息
        /// </summary>
        public DynamicObject SelEntry { get; set; }
        /// <summary>
        /// 选择树根信息集合（支持查询多个树根）
        /// </summary>
        public List<DynamicObject> SelEntrys { get; set; }
        /// <summary>
        /// 需求关系信息集合
        /// </summary>
        public List<DynamicObject> RlInfos { get; set; }
        /// <summary>
        /// 分配关系信息集合
        /// </summary>
        public List<DynamicObject> RleInfos { get; set; }
        /// <summary>
        /// 需求满足树分录信息集合
        /// </summary>
        public List<DynamicObject> OdEntrys { get; set; }

        #region 需求关系分组信息
        /// <summary>
        /// 需求信息分组信息
        /// </summary>
        public Dictionary<string, List<DynamicObject>> DemInfoGroups { get; set; }
        /// <summary>
        /// 需求+上游需求分组信息
        /// </summary>
        public Dictionary<string, List<DynamicObject>> DemSrcInfoGroups { get; set; }
        /// <summary>
        /// 需求+再上游分组信息
        /// </summary>
        public Dictionary<string, List<DynamicObject>> PreSrcInfoGroups { get; set; }
        #endregion

        #region 分配关系分组信息
        /// <summary>
        /// 需求关系对应的供应关系分组信息
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupInfoGroups { get; set; }
        /// <summary>
        /// 需求关系对应的需求关系ID分组信息
        /// </summary>
        public Dictionary<long, List<DynamicObject>> RlIdInfoGroups { get; set; }
        #endregion
    }
}
