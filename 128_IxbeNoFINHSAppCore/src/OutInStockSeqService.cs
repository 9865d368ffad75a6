// Assembly IxbeNo.FIN.HS.App.Core (in no part before; 052's stock reports call it): the in/out stock sequence builder.
// Written from its callers (052 AbstractOutInStockRpt.BuildInOutSeqData, InStockEstimateRptReport.BuildInOutSeqData)
// and from the events of 077's AbstractOutInStockSeqPlugIn that 052's plug-ins override: for each row of the
// out-stock index configuration (T_HS_OutStockIndexEntry: one row per stock bill, its columns naming the bill's fields),
// the bill's rows of the period are queried through the platform's query service and written into the caller's
// sequence table (columns as 052's BuildInOutSeq creates them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.PlugIn;
using IxbeNo.FIN.Core.PlugIn.Arg;

namespace IxbeNo.FIN.HS.App.Core
{
    public class OutInStockSeqService
    {
        /// <summary>The sequence table's columns filled from the bill: column, configuration column naming the bill field.</summary>
        private static readonly string[][] FieldMap =
        {
            new[] { "FBILLID", BusinessObjectConst.FBILLIDKEY },
            new[] { "FBILLENTRYID", BusinessObjectConst.FENTRYIDKEY },
            new[] { "FBILLNO", BusinessObjectConst.FBILLNOKEY },
            new[] { "FBILLDATE", BusinessObjectConst.FBILLDATEFIELD },
            new[] { "FBILLSEQID", BusinessObjectConst.FBILLSEQKEY },
            new[] { "FBILLTYPEID", BusinessObjectConst.FBILLTYPEID },
            new[] { "FMATERIALID", BusinessObjectConst.FMATERIALFIELD },
            new[] { "FBASEUNITID", BusinessObjectConst.FBASICUNITFIELD },
            new[] { "FQTY", BusinessObjectConst.FQTYFIELD },
            new[] { "FPRICE", BusinessObjectConst.FPRICEFIELD },
            new[] { "FAMOUNT", BusinessObjectConst.FAMOUNTFIELD },
            new[] { "FSTOCKORGID", BusinessObjectConst.FSTOCKORGFIELD },
            new[] { "FSTOCKID", BusinessObjectConst.FSTOCKFIELD },
            new[] { "FSTOCKLOCID", BusinessObjectConst.FSTOCKLOCFIELD },
            new[] { "FLOT", BusinessObjectConst.FBATCHFIELD },
            new[] { "FAUXPROPID", BusinessObjectConst.FAIDPROPERTYFIELD },
            new[] { "FOWNERTYPE", BusinessObjectConst.FCARGOOWNERTYPE },
            new[] { "FOWNERID", BusinessObjectConst.FCARGOOWNERID },
            new[] { "FGIVEAWAY", BusinessObjectConst.FGIVEAWAYFIELD },
            new[] { "FISGENFORIOS", BusinessObjectConst.FISGENFORIOSFIELD },
            new[] { "FCreateDate", BusinessObjectConst.FCREATEDATEFELID }
        };

        /// <summary>
        /// Fills seqTableName with the in/out stock rows of the bills configured in the out-stock index whose date lies in
        /// [param.StartDate, param.EndDate) and whose stock organisation is one of the business organisations (option
        /// "BizOrgId", else param.BizOrgIds, else the accounting organisation). The option "ConfigFilterKey" names the
        /// configuration column holding each bill's extra filter (default FAcctgFiterText). Plug-ins see each step.
        /// </summary>
        public void BuildInOutStockSeqData(Context ctx, OutInSeqParam param, string seqTableName)
        {
            List<AbstractOutInStockSeqPlugIn> plugIns = param.PlugIns ?? new List<AbstractOutInStockSeqPlugIn>();
            InitalArgs initArgs = new InitalArgs
            {
                OutInSeqParam = param,
                AcctgSystemId = param.AcctgSystemId,
                AcctgOrgId = param.AcctgOrgId,
                AcctgPolicyId = param.AcctgPolicyId,
                DicConfigColumns = new Dictionary<string, ConfigColumnProperty>(StringComparer.OrdinalIgnoreCase),
                ConfigColumnKeys = new List<string> { BusinessObjectConst.FBILLFROMID, BusinessObjectConst.FINOUTINDEX, BusinessObjectConst.FOUTINSTOCKTYPE, BusinessObjectConst.FISOTHERACCTG }
            };
            string filterKey;
            if (param.Option == null || !param.Option.TryGetVariableValue<string>("ConfigFilterKey", out filterKey) || string.IsNullOrWhiteSpace(filterKey))
            {
                filterKey = BusinessObjectConst.FACCTGFITERTEXT;
            }
            initArgs.ConfigColumnKeys.Add(filterKey);
            initArgs.ConfigColumnKeys.AddRange(FieldMap.Select(f => f[1]));
            foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
            {
                plugIn.OnInitalContext(initArgs);
            }

            List<long> orgIds = null;
            if (param.Option == null || !param.Option.TryGetVariableValue<List<long>>("BizOrgId", out orgIds) || orgIds == null || orgIds.Count == 0)
            {
                orgIds = param.BizOrgIds != null && param.BizOrgIds.Count > 0 ? param.BizOrgIds : new List<long> { param.AcctgOrgId };
            }

            string configSql = string.Format("SELECT {0} FROM {1}", string.Join(",", initArgs.ConfigColumnKeys.Distinct(StringComparer.OrdinalIgnoreCase)), TableConst.HS_OUTSTOCKINDEXENTRY);
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            foreach (DynamicObject configRow in DBUtils.ExecuteDynamicObject(ctx, configSql))
            {
                BeforeExecuteArgs beforeArgs = new BeforeExecuteArgs { ConfigRow = configRow, Option = param.Option };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.BeforeActionExecute(beforeArgs);
                }
                if (beforeArgs.Cancel)
                {
                    continue;
                }
                string formId = Convert.ToString(configRow[BusinessObjectConst.FBILLFROMID]);
                FormMetadata formMetadata = metaService.Load(ctx, formId, true) as FormMetadata;
                if (formMetadata == null)
                {
                    continue;
                }

                // The sequence columns that this bill configures, with the bill field keys selected for them.
                List<string> columns = new List<string>();
                List<string> fields = new List<string>();
                foreach (string[] map in FieldMap)
                {
                    string fieldKey = Convert.ToString(configRow[map[1]]);
                    if (!string.IsNullOrWhiteSpace(fieldKey))
                    {
                        columns.Add(map[0]);
                        fields.Add(fieldKey.Trim());
                    }
                }
                if (columns.Count == 0)
                {
                    continue;
                }
                OnPreFieldArgs fieldArgs = new OnPreFieldArgs { ConfigRow = configRow, Fields = new List<string>(fields) };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.OnPreSelectFields(fieldArgs);
                }

                string dateField = Convert.ToString(configRow[BusinessObjectConst.FBILLDATEFIELD]);
                string orgField = Convert.ToString(configRow[BusinessObjectConst.FSTOCKORGFIELD]);
                StringBuilder filter = new StringBuilder();
                filter.AppendFormat(" {0} >= @FStartDate AND {0} < @FEndDate ", dateField);
                if (!string.IsNullOrWhiteSpace(orgField))
                {
                    filter.AppendFormat(" AND {0} IN ({1}) ", orgField, string.Join(",", orgIds));
                }
                string configFilter = Convert.ToString(configRow[filterKey]);
                if (!string.IsNullOrWhiteSpace(configFilter))
                {
                    filter.AppendFormat(" AND ({0}) ", configFilter);
                }
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter
                {
                    FormId = formId,
                    FilterClauseWihtKey = filter.ToString(),
                    SelectItems = fieldArgs.Fields.Select(f => new SelectorItemInfo(f)).ToList(),
                    DefaultJoinOption = QueryBuilderParemeter.JoinOption.NotUsePermission
                };
                List<SqlParam> sqlParams = new List<SqlParam>
                {
                    new SqlParam("@FStartDate", KDDbType.DateTime, param.StartDate),
                    new SqlParam("@FEndDate", KDDbType.DateTime, param.EndDate)
                };
                OnPreQueryParam queryArgs = new OnPreQueryParam { ConfigRow = configRow, QueryParam = queryParam, SqlParams = sqlParams, SourceBusinessInfo = formMetadata.BusinessInfo };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.OnPreQueryParameter(queryArgs);
                }
                queryParam.SqlParams.AddRange(queryArgs.SqlParams);

                QueryObject queryObject = queryService.GetQueryObject(ctx, queryParam);
                if (queryObject == null)
                {
                    continue;
                }
                BeforeQueryArgs beforeQueryArgs = new BeforeQueryArgs { ConfigRow = configRow, QueryObject = queryObject };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.BeforeQueryExecute(beforeQueryArgs);
                }

                // The query's output columns come in the order of the select items: the first ones are the mapped fields.
                string[] queryFields = queryObject.SQLFields.Split(',').Select(f => f.Trim()).ToArray();
                long startId = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT MAX(FENTRYID) FROM {0}", seqTableName), 0L);
                StringBuilder insert = new StringBuilder();
                insert.AppendFormat("INSERT INTO {0} (FENTRYID, FBILLFROMID, FINOUTINDEX, FOUTINSTOCKTYPE, FISOTHERACCTG, FCOMPUTEID, {1}) ", seqTableName, string.Join(", ", columns));
                insert.AppendFormat("SELECT {0} + ROW_NUMBER() OVER (ORDER BY {1}), @FBillFromId, @FInOutIndex, @FOutInStockType, @FIsOtherAcctg, @FComputeId",
                    startId, string.Join(", ", queryFields.Take(Math.Min(2, columns.Count)).Select(f => "SEQ." + f)));
                for (int i = 0; i < columns.Count; i++)
                {
                    insert.AppendFormat(", SEQ.{0}", queryFields[i]);
                }
                insert.AppendFormat(" FROM ({0}) SEQ", queryObject.ToSqlQueryString());
                List<SqlParam> insertParams = new List<SqlParam>(queryParam.SqlParams)
                {
                    new SqlParam("@FBillFromId", KDDbType.String, formId),
                    new SqlParam("@FInOutIndex", KDDbType.String, Convert.ToString(configRow[BusinessObjectConst.FINOUTINDEX])),
                    new SqlParam("@FOutInStockType", KDDbType.String, Convert.ToString(configRow[BusinessObjectConst.FOUTINSTOCKTYPE])),
                    new SqlParam("@FIsOtherAcctg", KDDbType.String, Convert.ToString(configRow[BusinessObjectConst.FISOTHERACCTG])),
                    new SqlParam("@FComputeId", KDDbType.String, param.ComputeId ?? string.Empty)
                };
                DBUtils.Execute(ctx, insert.ToString(), insertParams);

                AfterSaveActionArgs saveArgs = new AfterSaveActionArgs { ConfigRow = configRow, SourceBusinessInfo = formMetadata.BusinessInfo, TableName = seqTableName, OutInSeqParam = param };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.AfterSaveAction(saveArgs);
                }
                AfterExecuteArgs afterArgs = new AfterExecuteArgs { ConfigRow = configRow, OutInSeqParam = param, SrcBusinessInfo = formMetadata.BusinessInfo, TableName = seqTableName };
                foreach (AbstractOutInStockSeqPlugIn plugIn in plugIns)
                {
                    plugIn.AfterActionExecute(afterArgs);
                }
            }
        }
    }
}
