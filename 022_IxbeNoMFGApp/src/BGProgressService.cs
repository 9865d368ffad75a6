/*
 * Tracks the progress of a compute run identified by its compute number. A header record in
 * MFG_ProgressMsg holds the number and the server time when the run is created, and detail rows
 * are saved through the form save service. The percentage and status are written and read by
 * direct SQL on T_MFG_PROGRESSMSG, matched on FBILLNO. SetProgressStatus updates no row until a
 * header matching that number exists.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.App
{
    public class BGProgressService : IBGProgressService
    {

        /// <summary>
        /// Builds an empty header object from the MFG_ProgressMsg metadata, stamps it with the
        /// compute number and the server time, and returns the save result, so callers must check
        /// IsSuccess themselves.
        /// </summary>
        public IOperationResult CreateNewProgressLog(Context ctx, string computeNo)
        {
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "MFG_ProgressMsg", true) as FormMetadata;

            DynamicObject newProgressMsg = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
            newProgressMsg["ComputeNO"] = computeNo;
            newProgressMsg["FDatetime"] = AppServiceContext.TimeService.GetSystemDateTime(ctx);

            return AppServiceContext.SaveService.Save(ctx, meta.BusinessInfo, new DynamicObject[] { newProgressMsg },
                OperateOption.Create(), "Save");
        }

        /// <summary>
        /// Saves a caller-built detail object; it must already be of the MFG_ProgressDetail dynamic
        /// type, because only the save target is taken from the metadata.
        /// </summary>
        public IOperationResult SetProgressDetail(Context ctx, DynamicObject progressDetailObject)
        {
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "MFG_ProgressDetail", true) as FormMetadata;

            return AppServiceContext.SaveService.Save(ctx, meta.BusinessInfo, new DynamicObject[] { progressDetailObject }, OperateOption.Create(), "Save");
        }

        /// <summary>
        /// Overwrites both columns together, so callers must pass the current status even when only
        /// the value changes.
        /// </summary>
        public void SetProgressStatus(Context ctx, string computeNo, string status, int progressValue)
        {
            string updateSql = "UPDATE T_MFG_PROGRESSMSG SET FPROGRESSVALUE=@progressValue,FSTATUS=@status WHERE FBILLNO=@computeNo";

            AppServiceContext.DbUtils.Execute(ctx,
                updateSql, new System.Collections.Generic.List<SqlParam>()
                {
                     new SqlParam("@progressValue", KDDbType.Int64, progressValue),
                     new SqlParam("@status", KDDbType.String, status),
                     new SqlParam("@computeNo", KDDbType.String, computeNo)
                });
        }

        public int GetProgressValue(Context ctx, string computeNo)
        {
            string querySql = "SELECT FPROGRESSVALUE FROM T_MFG_PROGRESSMSG WHERE FBILLNO = @computeNo";
            // The 0 passed here is the default value, so an unknown compute number reads the same
            // as a run at 0.
            return AppServiceContext.DbUtils.ExecuteScalar<int>(ctx, querySql, 0, new SqlParam[] { new SqlParam("@computeNo", KDDbType.String, computeNo) });
        }

        public string GetProgressStatus(Context ctx, string computeNo)
        {
            string querySql = "SELECT FSTATUS FROM T_MFG_PROGRESSMSG WHERE FBILLNO = @computeNo";
            // The empty string passed here is the default value for an unknown compute number.
            return AppServiceContext.DbUtils.ExecuteScalar<string>(ctx, querySql, "", new SqlParam[] { new SqlParam("@computeNo", KDDbType.String, computeNo) });
        }

        public DynamicObject[] GetProgressDetails(Context ctx, string computeNo, int msgCount)
        {
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "MFG_ProgressDetail", true) as FormMetadata;

            var builder = new QueryBuilderParemeter
            {
                FormId = "MFG_ProgressDetail",
                SelectItems = SelectorItemInfo.CreateItems("FENTRYID"),
                FilterClauseWihtKey = $"FCOMPUTENO='{(computeNo ?? "").Replace("'", "''")}'",
                OrderByClauseWihtKey = " FDetailTime desc "
            };
            // 是否指定了只取前几条，为0表示取全部
            if (msgCount > 0)
                builder.TopRowCount = msgCount;

            // Only the entry keys are selected in the query, and whole detail objects are then
            // loaded for the matching rows.
            return AppServiceContext.ViewService.Load(ctx, meta.BusinessInfo.GetDynamicObjectType(), builder);
        }
    }

}
