/*
 * Base for data policies that load rows by primary key and turn BOM data into fault records. Do
 * runs a fixed template: a subclass fills a QueryOption, GetData queries the form's selected
 * fields for the distinct ids through a joined integer-table parameter, and any rows returned go
 * back to the subclass. CheckBomAuxData and CheckBomSelfDatas read lookup dictionaries kept on the
 * shared CheckOption and append BomCheckSimpleView entries to its ResultData. GetAuxPropFilter
 * adds a join that limits a hand-written SQL statement to the auxiliary property ids recorded
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Contracts;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    /// <summary>
    /// 抽象的构建实现类
    /// </summary>
    public abstract class AbstractCheckGetDataPolicy : AbstractCheckDataPolicy
    {
        /// <summary>
        /// 执行数据检查定义的策略
        /// </summary>
        public override void Do()
        {
            // A new option is built on each call, so a previous run's ids or fields never reach
            // this query.
            var queryOption = new QueryOption();
            // 准备数据查询参数
            PrepareQueryOption(queryOption);
            // GetData yields null when PrepareQueryOption left PkIds empty, and the subclass
            // setter is reached only when the check below reports rows.
            var datas = GetData(queryOption);
            // 不为空时，放进要检查的BOM对象中
            if (!ListUtils.IsEmpty(datas))
            {
                SetDataToCheckOption(datas);
            }
        }

        /// <summary>
        /// 准备查询参数
        /// </summary>
        /// <param name="queryOption">查询参数</param>
        protected abstract void PrepareQueryOption(QueryOption queryOption);

        /// <summary>
        /// 将查询的数据放进检查参数
        /// </summary>
        /// <param name="datas">查询的数据</param>
        protected abstract void SetDataToCheckOption(IEnumerable<DynamicObject> datas);

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="queryOption">查询参数</param>
        /// <returns>查询的数据</returns>
        protected virtual IEnumerable<DynamicObject> GetData(QueryOption queryOption)
        {
            // Without ids there is nothing to join against, so the query is skipped and null is
            // returned instead of an empty collection.
            if (ListUtils.IsEmpty(queryOption.PkIds))
            {
                return null;
            }
            // 构建数据库查询参数
            QueryBuilderParemeter qbp = new QueryBuilderParemeter
            {
                FormId = queryOption.FormId,
                SelectItems = SelectorItemInfo.CreateItems(queryOption.SelFields.ToArray())
            };
            // Duplicates are removed so the table parameter holds each id once and the join cannot
            // repeat rows; ids 5, 5, 8 become 5, 8 and the cardinality passed is 2.
            var pkIds = queryOption.PkIds.Distinct().ToArray();
            // 构建查询主键值（FId 信息）
            ExtJoinTableDescription ejtd = new ExtJoinTableDescription
            {
                TableName = StringUtils.GetSqlWithCardinality(pkIds.Length, "@spPKValue", 1, true),
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = queryOption.PkKey,
            };
            // The ids come in as table alias sp, joined on its FId column to the form key named by
            // PkKey, so only rows whose key is in the list are returned.
            qbp.ExtJoinTables.Add(ejtd);

            // 参数
            qbp.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, pkIds));

            return AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, qbp, null);
        }

        /// <summary>
        /// 检查辅助属性BOM数据
        /// </summary>
        /// <param name="data"></param>
        protected virtual void CheckBomAuxData(DynamicObject data)
        {
            // The row is read by position: column 0 material id, 1 auxiliary property value id, 2
            // material number, 3 use organization id, so the query feeding it must select fields
            // in that order; materials absent from MtrlAuxIds are skipped.
            var mtrlId = Convert.ToInt64(data[0]);
            var groupMtrlIdList = this.CheckOption.MtrlAuxIds.Keys;
            if (!groupMtrlIdList.Contains(mtrlId))
            {
                return;
            }
            DynamicObject bomData = data;
            string mtrlNo = Convert.ToString(bomData[2]);
            var userOrgId = Convert.ToInt64(bomData[3]);
            var auxPropValueId = Convert.ToInt64(data[1]);
            // Material and auxiliary value form a dedupe key, e.g. material 1001 with no auxiliary
            // value gives "1001_0"; the set lives on the shared option, so a pair is checked and
            // reported at most once, even across calls.
            var tempKey = string.Format("{0}_{1}", mtrlId, auxPropValueId);
            if (this.CheckOption.ExistsMtrlAuxId.Contains(tempKey))
            {
                return;
            }
            this.CheckOption.ExistsMtrlAuxId.Add(tempKey);

            BomCheckSimpleView bomCheckSimpleView = new BomCheckSimpleView();
            IGrouping<long, DynamicObject> mtrlGroup = null;
            // BomDataGroups holds the BOM versions of each material; a material with no group
            // falls to the else branch and is reported as lacking a standard BOM.
            if (this.CheckOption.BomDataGroups.TryGetValue(mtrlId, out mtrlGroup))
            {
                // Zero means no auxiliary value: any version with document status C and forbid
                // status A ends the check with no fault, otherwise the message names the last
                // version of the group.
                if (auxPropValueId == 0)
                {
                    if (!mtrlGroup.Any((DynamicObject w) => w.GetDynamicValue<string>("FDocumentStatus", null) == "C" && w.GetDynamicValue<string>("FForbidStatus", null) == "A"))
                    {
                        bomCheckSimpleView.FaultMessage = string.Format(ResManager.LoadKDString("物料{0}存在无效的（未审核或禁用）Bom版本{1}.", "015094000025389", SubSystemType.PLN, new object[0]), mtrlNo, mtrlGroup.Last().GetDynamicValue<string>("FNumber", null));
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    IGrouping<long, DynamicObject> auxPropGroup;
                    // An auxiliary value with no loaded detail row cannot be compared, so it
                    // yields no fault.
                    if (!this.CheckOption.AuxPropValueGroups.TryGetValue(auxPropValueId, out auxPropGroup))
                    {
                        return;
                    }
                    HashSet<long> setAuxId;
                    // When MtrlBomAuxGroups is filled and has an entry for this material, values
                    // outside that entry's set are skipped; an empty dictionary or a missing entry
                    // lets every value through.
                    if (!ListUtils.IsEmpty(this.CheckOption.MtrlBomAuxGroups) && this.CheckOption.MtrlBomAuxGroups.TryGetValue(mtrlId, out setAuxId) && !setAuxId.Contains(auxPropValueId))
                    {
                        return;
                    }
                    DynamicObject curAux = auxPropGroup.First<DynamicObject>();
                    // i records the outcome: 0 means no version matched, 1 means versions matched
                    // but none had status C with forbid status A, 11 means such a version matched
                    // and the scan stopped.
                    int i = 0;
                    List<string> bomNumberList = new List<string>();
                    // Versions are matched through their parent auxiliary property id; a version
                    // whose id has no entry in AuxPropValueGroups is ignored.
                    foreach (DynamicObject bomDataEntry in mtrlGroup)
                    {
                        var bomAuxProp = bomDataEntry.GetDynamicValue("FParentAuxPropId", 0L);
                        IGrouping<long, DynamicObject> bomAuxGroup;
                        if (this.CheckOption.AuxPropValueGroups.TryGetValue(bomAuxProp, out bomAuxGroup))
                        {
                            DynamicObject auxData = bomAuxGroup.First<DynamicObject>();
                            List<long> listAuxId = new List<long>();
                            int cflag = 0;
                            // The check at the top proved the material is a key of MtrlAuxIds, so
                            // this lookup finds the list of auxiliary field ids.
                            this.CheckOption.MtrlAuxIds.TryGetValue(mtrlId, out listAuxId);

                            // Every field FF{id} must be equal on both sides and cflag counts
                            // matches up to the first difference: with ids 5 and 7, FF5 Red/Red
                            // and FF7 L/M stop at 7 with cflag 1, so the version does not match;
                            // an empty list gives 0 >= 0 and every version matches.
                            foreach (long auxId in listAuxId)
                            {
                                // MtrlAuxIds 记录的是辅助属性字段的FID
                                string curPropId = curAux.GetDynamicValue<string>($"FF{auxId}", null);
                                // 对应的值（如红）
                                string compPropId = auxData.GetDynamicValue<string>($"FF{auxId}", null);
                                if (curPropId != compPropId)
                                {
                                    break;
                                }
                                cflag++;
                            }
                            if (cflag >= listAuxId.Count)
                            {
                                i = 1;
                                bomNumberList.Add(bomDataEntry.GetDynamicValue<string>("FNumber", null));
                                // Matching version numbers are collected for the message, and the
                                // first matching version with status C and forbid status A settles
                                // the check.
                                if (bomDataEntry.GetDynamicValue<string>("FDocumentStatus", null) == "C" && bomDataEntry.GetDynamicValue<string>("FForbidStatus", null) == "A")
                                {
                                    i = 11;
                                    break;
                                }
                            }
                        }
                    }
                    if (i == 1)
                    {
                        bomCheckSimpleView.FaultMessage = string.Format(ResManager.LoadKDString("物料{0}存在无效的（未审核或禁用）Bom版本{1}.", "015094000025389", SubSystemType.PLN, new object[0]), mtrlNo, string.Join(",", bomNumberList));
                    }
                    else if (i == 0)
                    {
                        bomCheckSimpleView.FaultMessage = string.Format(ResManager.LoadKDString("物料{0}必须存在一个最新版本的用途不是组装/报价的标准BOM.", "015099030051385", SubSystemType.PLN, new object[0]), mtrlNo);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                bomCheckSimpleView.FaultMessage = string.Format(ResManager.LoadKDString("物料{0}必须存在一个最新版本的用途不是组装/报价的标准BOM.", "015099030051385", SubSystemType.PLN, new object[0]), mtrlNo);
            }
            // Branches that found nothing to report have returned already, so one fault row per
            // material and auxiliary value pair is added here with fault level 1 and the use
            // organization from column 3.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomCheckSimpleView.FaultMessage))
            {
                bomCheckSimpleView.MaterialId = mtrlId;
                bomCheckSimpleView.AuxProdId = auxPropValueId;
                bomCheckSimpleView.FaultLevel = 1L;
                bomCheckSimpleView.UseOrgId = userOrgId;
                CheckOption.ResultData.Add(bomCheckSimpleView);
            }
        }     

        /// <summary>
        /// 检查BOM数据本身
        /// </summary>
        /// <param name="datas">BOM数据集合</param>
        protected void CheckBomSelfDatas(IEnumerable<DynamicObject> datas)
        {
            // Each row is taken as an invalid version and reported without further tests; columns
            // are read by name and missing values fall back to 0 or null.
            if (ListUtils.IsEmpty(datas))
            {
                return;
            }
            foreach (DynamicObject data in datas)
            {
                BomCheckSimpleView bomCheckSimpleView = new BomCheckSimpleView();
                bomCheckSimpleView.FaultMessage = string.Format(ResManager.LoadKDString("物料{0}存在无效的（未审核或禁用）Bom版本{1}.", "015094000025389", SubSystemType.PLN, new object[0]), data.GetDynamicValue<string>("FMaterialNumber", null), data.GetDynamicValue<string>("FBomNumber", null));

                bomCheckSimpleView.MaterialId = data.GetDynamicValue<long>("FMaterialId", 0L);
                bomCheckSimpleView.AuxProdId = data.GetDynamicValue<long>("FAuxPropId", 0L);
                bomCheckSimpleView.FaultLevel = 1L;
                bomCheckSimpleView.UseOrgId = data.GetDynamicValue<long>("FUseOrgId", 0L);
                CheckOption.ResultData.Add(bomCheckSimpleView);
            }
        }
        /// <summary>
        /// 物料关联辅助条件
        /// </summary>
        /// <param name="sbSql"></param>
        /// <param name="sqlParas"></param>
        /// <param name="auxFieldStr">关联辅助属性字段</param>
        internal void GetAuxPropFilter(StringBuilder sbSql, List<SqlParam> sqlParas, string auxFieldStr = "T1.FAUXPROPID")
        {
            // Without per-material auxiliary sets nothing is appended and the statement stays
            // unfiltered.
            if (!ListUtils.IsEmpty(this.CheckOption.MtrlBomAuxGroups))
            {
                // The sets of all materials are merged and deduplicated, so the join keeps rows
                // whose auxiliary id belongs to any material, not only to the row's own; {1:[3,4],
                // 2:[4,9]} gives 3, 4, 9.
                var auxArray = this.CheckOption.MtrlBomAuxGroups.SelectMany(s => s.Value).Distinct().ToArray();
                if (!ListUtils.IsEmpty(auxArray))
                {
                    string sqlValue = StringUtils.GetSqlWithCardinality(auxArray.Length, "@AuxPropIds", 1, true);
                    sqlParas.Add(new SqlParam("@AuxPropIds", KDDbType.udt_inttable, auxArray));
                    // The join text and its parameter are added together, so the caller must run
                    // sbSql with sqlParas, and auxFieldStr must name a column of an alias already
                    // in the statement.
                    sbSql.AppendLine($" INNER JOIN {sqlValue} TTAUX ON TTAUX.FID={auxFieldStr} ");
                }
            }
        }
    }
}
