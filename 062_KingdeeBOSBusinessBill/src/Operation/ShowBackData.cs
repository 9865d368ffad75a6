/*
 * Opens the archived records of the current bill in a list on a new main tab. ExecuteOperation
 * always reports success and does nothing more unless an archive rule exists for the form.
 * Otherwise ShowBackupBillList first makes sure the archive form metadata matches the current form
 * metadata version, creating or rebuilding it when needed, and then shows the list.
 */
using System;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 显示归档数据
    /// </summary>
    public class ShowBackData : AbstractDynamicFormOperation
    {
        #region CS

        /// <summary>
        /// CS：获取操作实例
        /// </summary>
        /// <returns>操作实例 IFormOperation</returns>
        public override IFormOperation GetNewInstance()
        {
            return new ShowBackData();
        }

        #endregion CS

        #region Public

        /// <summary>
        /// 操作执行
        /// </summary>
        /// <returns>操作结果信息 IOperationResult</returns>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;

            string formId = this.View.BillBusinessInfo.GetForm().Id;
            // A missing archive rule is not an error: the result stays successful and no list
            // opens.
            if ((!BackDataServiceHelper.IsExistsBackDataRule(this.View.Context, formId)))
            {
                return result;
            }
            ShowBackupBillList();
            return result;
        }

        #endregion Public

        #region Private
         
        /// <summary>
        /// 显示归档数据
        /// </summary>
        private void ShowBackupBillList()
        {
            Context ctx = this.View.Context;
            string formId = this.View.BillBusinessInfo.GetForm().Id;
            String backupFormId = BackDataServiceHelper.GetBackDataFormId(ctx, formId);
            FormMetadata meta = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            // The form metadata version is cached under a key that includes the form id, and it
            // marks which metadata the archive form was built from.
            if (!MetaDataServiceHelper.IsExistMetaObjectType(ctx, backupFormId))
            {
                //建立归档数据表
                BackDataServiceHelper.CreateBackupFormMetadata(ctx, formId);
                CacheUtil.SetCache(ctx.GetDBCacheKey(), "BOS", "BackupFormMetadataVersion_" + formId, meta.Version);
            }
            else
            {
                //判断元数据缓存是否存在，如果存在则进行校验
                string metaVersion = CacheUtil.GetCache(ctx.GetDBCacheKey(), "BOS", "BackupFormMetadataVersion_" + formId) as string;
                // A missing or blank cached version counts as stale, as does one that differs from
                // the current metadata. In either case the archive metadata is deleted and created
                // again, and the new version is cached.
                if (string.IsNullOrWhiteSpace(metaVersion) || metaVersion != meta.Version)
                {
                    MetaDataServiceHelper.Delete(ctx, backupFormId);
                    //根据备份模板重建备份数据表
                    BackDataServiceHelper.CreateBackupFormMetadata(ctx, formId);
                    CacheUtil.SetCache(ctx.GetDBCacheKey(), "BOS", "BackupFormMetadataVersion_" + formId, meta.Version);
                }
            }

            // The list opens on the archive form id, not the original form, with this page as its
            // parent.
            ListShowParameter listParameter = new ListShowParameter();
            listParameter.FormId = backupFormId;
            listParameter.ParentPageId = this.View.PageId;
            listParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // The caption joins the current form title, an underscore, and localized text loaded
            // by resource id.
            listParameter.Caption = this.View.GetFormTitle() + "_" + ResManager.LoadKDString("归档查询", "00215177000008145"); //归档查询
            this.View.ShowForm(listParameter);
        }

        #endregion Private
    }
}
