/*
 * Runs the licence checks for the manufacturing module as static methods that each take a Context.
 * Most checks first read the current product model from ProductModelContainerFactory. On a demo
 * product that is not NonEncrypted, the record-count checks limit how many rows a form may hold;
 * on a licensed product, the feature, app-group and system checks go through the platform
 * verifiers. Those verifiers signal failure by throwing, which CheckMFGFeature catches and turns
 * into an error box that closes the view. The only shared state is the IsViewOnlyUserTipMsg format
 * string.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;

namespace IxbeNo.MFG.BusinessCommon
{
    /// <summary>
    /// 制造业软件授权验证工具类
    /// </summary>
    public static class MFGLicenseVerifier
    {
        /// <summary>
        /// {0} is where the user's name goes in this message.
        /// </summary>
        public static readonly string IsViewOnlyUserTipMsg = "用户“{0}”为仅查询许可用户，不能执行该操作，请联系系统管理员！ ";

        /// <summary>
        /// 验证列表记录数,是否超过视图权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="count"></param>
        /// <param name="isThrow"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static bool CheckFormRecordsCount(Context ctx, string formId, long count, bool isThrow = true, string operation = null)
        {
            // Starts as true, so a product that is not a demo, an unencrypted environment or a
            // missing product model passes without counting rows.
            bool checkRlt = true;
            KDProduct product = ProductModelContainerFactory.TryGetCurrent(ctx).KDProduct;
            // Only an encrypted demo product is limited by record count.
            if (product != null && product.BOS.IsDemoVersion && !VerificationUtil.NonEncrypted)
            {
                long len = BusinessDataServiceHelper.GetFormRecordsCount(ctx, formId);
                
                // The limit is exclusive: with count 300, a form holding 300 records passes and
                // one holding 301 fails.
                if (len > count)
                {
                    checkRlt = false;
                    if (isThrow)
                    {
                        // The message gets the form's display name from its metadata, the form id,
                        // the limit and the operation, which is the localized word for "open" when
                        // operation is null.
                        throw new Exception(string.Format(ResManager.LoadKDString("业务对象“{0}:{1}”超过软件授权{2}条记录的控制，不能{3}！", "015065000013556", SubSystemType.MFG), MetaDataServiceHelper.Load(ctx, formId, true).Name.ToString(), formId, count, operation ?? ResManager.LoadKDString("打开", "015065000013557", SubSystemType.MFG)));
                    }
                }
            }
            // False is returned only when the limit is exceeded and isThrow is false.
            return checkRlt;
        }

        /// <summary>
        /// 检查是否购买了指定特性
        /// </summary>
        public static void CheckFeature(Context ctx, string feature)
        {
            // This works the other way round from the record-count check: the feature verifier
            // runs only on a product that is not a demo, and a demo or missing product skips it.
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                FeatureVerifier.CheckFeature(ctx, feature);
            }
        }

        /// <summary>
        /// A dedicated product checks the user's app group and then the subsystem licence, and a
        /// normal product checks only the app group. Any other product type, a demo or a missing
        /// product model returns without checking.
        /// </summary>
        public static void CheckAppGroupAndSubSystem(Context ctx, string groupName, string subSystem)
        {
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(ctx);
            // 试用软件退出
            if (container.KDProduct == null || container.KDProduct.BOS.IsDemoVersion)
            {
                return;
            }
            // 专版
            if (container.KDProduct.ProductType == ProductLicType.Dedicated)
            {
                // The group check runs before the system check, so a user outside the group fails
                // there even when the subsystem is licensed.
                LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, groupName);
                LicenseVerifier.CheckSystemLicense(ctx, subSystem);
            }
            // 普版
            else if (container.KDProduct.ProductType == ProductLicType.Normal)
            {
                LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, groupName);
            }
        }

        /// <summary>
        /// 制造业特性参数检查
        /// </summary>
        /// <param name="view"></param>
        /// <param name="ctx"></param>
        /// <param name="feature">特性编码到软件授权编码生成里找</param>
        public static void CheckMFGFeature(this IDynamicFormView view, Context ctx, string feature)
        {
            // Only the negative value changes what happens; 1 and 0 both leave the view open.
            int re = 0;
            try
            {
                // Unlike CheckFeature, there is no demo-version test here, so the feature is
                // verified on trial products as well.
                Kingdee.BOS.VerificationHelper.Verifiers.FeatureVerifier.CheckFeature(ctx, feature);
                re = 1;
            }
            catch
            {
                // Any exception from the verifier counts as "feature not purchased", not only a
                // licence failure.
                re = -1;
            }
            if (re < 0)
            {
                var strMsg = string.Format(ResManager.LoadKDString("对不起，您没有购买{0}特性", "015065000027560", SubSystemType.MFG), GetFeatureName(feature));
                Action<MessageBoxResult> callBack=null;
                // The callback closes the calling view once the user dismisses the box, so the
                // form cannot be used without the feature.
                callBack = result => view.Close();
                // The view is closed later by the callback, not by this method.
                view.ShowMessage(strMsg, MessageBoxOptions.OK, callBack, string.Empty, MessageBoxType.Error);
            }
        }

        /// <summary>
        /// Turns the four known feature codes into localized display names; any other code is shown
        /// as it is, so "XYZ" appears in the message as "XYZ".
        /// </summary>
        private static string GetFeatureName(string feature)
        {
            string featureName = feature;

            switch (feature)
            {
                case "PDB":
                    featureName = ResManager.LoadKDString("模型配置", "015065000027982", SubSystemType.MFG);
                    break;

                case "ECN":
                    featureName = ResManager.LoadKDString("工程变更", "015065000027981", SubSystemType.MFG);
                    break;

                case "QM":
                    featureName = ResManager.LoadKDString("质量管理", "015065000012767", SubSystemType.MFG);
                    break;

                case "QT":
                    featureName = ResManager.LoadKDString("质量追溯", "015065000012768", SubSystemType.MFG);
                    break;
            }
            return featureName;
        }

        /// <summary>
        /// 检查日产业务是否可用
        /// </summary>
        /// <param name="ctx"></param>
        public static void CheckDailyProduction(Context ctx, int maxCount = 300)
        {
            // On an encrypted demo, this throws only when both production orders and subcontract
            // orders exceed maxCount. With maxCount 300, 350 production orders and 200 subcontract
            // orders still pass.
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(ctx);
            // 试用版校验
            if (container.KDProduct != null && container.KDProduct.BOS.IsDemoVersion && !VerificationUtil.NonEncrypted)
            {
                // The subcontract table is counted only when production orders are already over
                // the limit.
                long count1 = BusinessDataServiceHelper.GetFormRecordsCount(ctx, "PRD_MO");
                // 超过300条
                if (count1 > maxCount)
                {
                    // 分开校验，保留任意一个表在300行以内就能继续使用
                    long count2 = BusinessDataServiceHelper.GetFormRecordsCount(ctx, "SUB_SUBREQORDER");
                    if (count2 > maxCount)
                    {
                        // The message is built in place rather than through ResManager, and shows
                        // the actual maxCount.
                        throw new Exception($"业务对象“生产订单和委外订单:PRD_MO和SUB_SUBREQORDER”都超过软件授权{maxCount}条记录的控制，不能打开！");
                    }
                }
            }
            else
            {
                // 标准版
                bool daily = Kingdee.BOS.VerificationHelper.Verifiers.FeatureVerifier.IsExistsFeature(ctx, "DailyProductionScheduling");
                // 授权包含日产特性
                if (daily)
                {
                    // The feature is still verified here, so a licence that lists the feature but
                    // fails its check throws.
                    Kingdee.BOS.VerificationHelper.Verifiers.FeatureVerifier.CheckFeature(ctx, "DailyProductionScheduling");
                }
                // 专版
                else if (container.KDProduct != null && container.KDProduct.ProductType == ProductLicType.Dedicated)
                {
                    // Applies only to a dedicated product that lacks the feature. The subcontract
                    // system licence is checked only when the authorized amount for "47" is zero.
                    // A normal product without the feature is not checked at all.
                    int amount = Kingdee.BOS.VerificationHelper.Verifiers.LicenseVerifier.GetSystemAuthorizedAmount(ctx, "47");
                    if (amount == 0)
                    {
                        Kingdee.BOS.VerificationHelper.Verifiers.LicenseVerifier.CheckSystemLicense(ctx, "SUB");
                    }
                }
            }
        }

        /// <summary>
        /// 是否是“仅查询”许可用户
        /// </summary>
        public static bool IsViewOnlyUser(Context ctx)
        {
            // This is a thin pass-through to the platform's view-only licence test.
            bool result = LicenseVerifier.IsViewOnlyUser(ctx);
            return result;
        }

        /// <summary>
        /// 校验用户是否有该操作权限 
        /// </summary>
        /// <param name="operationName">操作名称</param>
        public static void CheckViewOnlyOperation(Context ctx, string operationName)
        {
            // The platform verifier decides whether a view-only user may perform operationName.
            LicenseVerifier.CheckViewOnlyOperation(ctx, operationName);
        }

        /// <summary>
        /// 函数重载，传入默认“打开单据”
        /// </summary>
        public static void CheckViewOnlyOperation(Context ctx)
        {
            // The default operation name is hard-coded and not localized.
            string operationName = "打开单据";
            LicenseVerifier.CheckViewOnlyOperation(ctx, operationName);
        }
    }
}
