/*
 * Reports every incoming entity whose production-order BOM entry ID can be found in the BOM form
 * named by PPBomId. Entities that already exceed the error limit are skipped. The remaining entry
 * IDs are looked up in one query, and the matches go to the base AddErrorInfo with an empty
 * message callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 对用料清单分录内码能在用料清单中查到的数据添加校验信息
    /// </summary>
     public class PPBomValidEntryValidator :AbstractMfgServiceValidator
    {

        /// <summary>
        /// Form ID that the lookup query runs against.
        /// </summary>
        public string PPBomId { get; set; }
        /// <summary>
        /// 生产订单BOM分录主键
        /// </summary>
        public string PPBomEntryKey { get; set; }

        /// <summary>
        /// 生产订单BOM分录在ExtendDataEntity中的属性名
        /// </summary>
        public string PPBomEntryOrmProperty { get; set; }

      
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // ExceedErrorCount with 1 drops entities that have already reached the error limit, so
            // they are neither queried nor reported again.
            List<ExtendedDataEntity> actualValidData = dataEntities.Where(x => !validateContext.ExceedErrorCount(x, 1)).ToList();
            // Entities whose property converts to no number give 0, and Distinct keeps one copy of
            // each ID for the query.
            var ppbomEntryIdList = actualValidData.Select(x => x[PPBomEntryOrmProperty].ConvertTo<long>(0)).Distinct().ToList();
            // A HashSet gives constant-time membership tests in the filter below.
            var validPPBomEnryIds = new HashSet<long>(GetValidPPBomIds(ppbomEntryIdList));

            //filter
            var errorData = actualValidData.Where(x => validPPBomEnryIds.Contains(x[PPBomEntryOrmProperty].ConvertTo<long>(0)));

            // Matches are passed with the field list {"FId"} and a callback that returns an empty
            // string for each entity.
            AddErrorInfo(validateContext, errorData, new List<string>() { "FId" }, (errData) => { return ""; });

        }

        /// <summary>
        /// Runs one query for all entry IDs and returns the values read from the PPBomEntryKey
        /// column, or an empty list when nothing matches.
        /// </summary>
        private List<long> GetValidPPBomIds(List<long> ppbomEntryIdList)
        {
            var paramater = new QueryBuilderParemeter
            {
                FormId = PPBomId,
                SelectItems = SelectorItemInfo.CreateItems("FEntity_FEntryId")
            };

            // Joins the query's "FEntity_FEntryId" field to the external table aliased "pre",
            // which is built from the @prePkId parameter.
            var tableDes = new ExtJoinTableDescription
            {
                TableName= "table(fn_StrSplit(@prePkId,',',1))",
                TableNameAs = "pre",
                FieldName = "FId",
                ScourceKey= "FEntity_FEntryId"
            };
            paramater.ExtJoinTables.Add(tableDes);

            // The entry IDs travel as a single integer-table parameter instead of one parameter
            // per value.
            var parameterCol = new List<Kingdee.BOS.SqlParam>
            {
                new Kingdee.BOS.SqlParam("@prePkId", KDDbType.udt_inttable, ppbomEntryIdList)
            };

            var prePPBoms = AppServiceContext.QueryService.GetDynamicObjectCollection(Context, paramater, parameterCol);

            return prePPBoms.Any()? prePPBoms.Select(x => x[PPBomEntryKey].ConvertTo<long>(0) ).ToList():new List<long>();
        }
    }
}
