/*
 * Decides whether a form may open under the current product license: it returns a pass or fail
 * result or throws a not-bought or business exception. Verify first settles demo and SaaS trial
 * products, then branches on the main product version: 8.1 and later, exactly 8.0, or older. On
 * most license paths a missing module authorization throws. A present one leads to CheckGroup,
 * which needs a bought "Pro" app group (HavingGroup) and a license under it for the form
 * (HavingUserGroup).
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Security;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.PlugIn;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 生产管理模块插件
    /// </summary>
    public class MFGVersionVerifier : IFormLicVerifierService
    {
        public LicVerificationResult Verify(Context ctx, VerifierArgs form)
        {
            var prodCtrl = ProductModelContainerFactory.TryGetCurrent(ctx);
            // A demo product passes at once, with no module or group check.
            if (prodCtrl.KDProduct != null && prodCtrl.KDProduct.BOS.IsDemoVersion)
            {
                // 免费版
                return new LicVerificationResult(String.Empty, true);
            }
            else if (prodCtrl.KDProduct != null && prodCtrl.KDProduct.ProductType == ProductLicType.SaasTrial)
            {
                // A SaaS trial gets a failing result instead of an exception.
                return new LicVerificationResult(String.Empty, false);
            }

            // The decimal main version chooses the branch below; for example 8.2 takes the first
            // branch and 7.5 the last.
            ProductVersionInfo winp = ProductVersion.GetVersion(prodCtrl.KDProduct.ProductMainVersion);
            decimal verNumber = winp.Version;

            if (verNumber >= 8.1m)
            {
                // 检查是否单体专业应用包
                var hasSimplePro = FeatureVerifier.CheckFeatures(ctx, new List<string> { "SimpleProduction" });
                // A missing key counts the same as a false flag. Only when SimpleProduction is
                // reported true does the form pass without a module or group check.
                if (!hasSimplePro.ContainsKey("SimpleProduction") || hasSimplePro["SimpleProduction"] == false)
                {
                    // 712980 V3.2c-单据新增“更新BOM版本控制”项，打开单据时，报错“未购买生产管理模块[# 55 #]”
                    int amount = LicenseVerifier.GetSystemAuthorizedAmount(ctx, "47");
                    // Module "47" must have a positive authorized amount, or the not-bought
                    // exception stops the form before the group check.
                    if (amount <= 0)
                    {
                        throw new KDNotBuyLicenseException("47", "生产管理", "未购买生产管理模块");
                    }
                    CheckGroup(ctx, form.FormId);
                }
            }
            else if (verNumber == 8.0m)
            {
                // In version 8.0 only these two monthly reports get the module and group check.
                // Every other form depends only on the SimpleProduction feature check.
                List<string> reportFormIds = new List<string>
                {
                    "PRD_InStockMonthRpt",
                    "PRD_PickMtrlMonthRpt"
                };
                if (reportFormIds.Contains(form.FormId))
                {
                    // 检查是否单体专业应用包
                    var hasSimplePro = FeatureVerifier.CheckFeatures(ctx, new List<string> { "SimpleProduction" });
                    if (!hasSimplePro.ContainsKey("SimpleProduction") || hasSimplePro["SimpleProduction"] == false)
                    {
                        // 712980 V3.2c-单据新增“更新BOM版本控制”项，打开单据时，报错“未购买生产管理模块[# 55 #]”
                        int amount = LicenseVerifier.GetSystemAuthorizedAmount(ctx, "47");
                        if (amount <= 0)
                        {
                            throw new KDNotBuyLicenseException("47", "生产管理", "未购买生产管理模块");
                        }
                        CheckGroup(ctx, form.FormId);
                    }
                }
                else
                {
                    // 检查是否单体专业应用包
                    FeatureVerifier.CheckFeature(ctx, "SimpleProduction");
                }
            }
            else
            {
                // Adds the row counts of the four tables into one QTY value. The union keeps equal
                // counts that a plain UNION would merge.
                string sql = @"SELECT SUM(QTY) AS QTY FROM
                (SELECT COUNT(1) AS QTY FROM T_SP_PICKMTRL 
                UNION ALL SELECT COUNT(1) AS QTY  FROM T_SP_INSTOCK  
                UNION ALL SELECT COUNT(1) AS QTY  FROM T_SP_OUTSTOCK 
                UNION ALL SELECT COUNT(1) AS QTY  FROM T_SP_RETURNMTRL
                )T";
                DynamicObjectCollection returnObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, new SqlParam[0]);
                if (!returnObjs.IsEmpty())
                {
                    // If the QTY column has no value, 0 is used, so the shortcut below is not
                    // taken.
                    int amount = returnObjs.FirstOrDefault().GetDynamicObjectItemValue<int>("QTY", 0);
                    // A BizPartner product whose version is above 7.4 and below 8.0, with at least
                    // 10 rows in total, passes without any license check. For example, 7.5 with 12
                    // rows passes here.
                    if (prodCtrl.KDProduct != null && prodCtrl.KDProduct.ProductType == ProductLicType.BizPartner
                        && winp.Version > 7.4m && winp.Version < 8.0m && amount >= 10)
                    {
                        return new LicVerificationResult(String.Empty, true);
                    }
                }
                // On these older versions, products other than BizPartner skip every check and
                // reach the final pass.
                if (prodCtrl.KDProduct != null && prodCtrl.KDProduct.ProductType == ProductLicType.BizPartner)
                {
                    decimal bizPartVer = 7.4m;
                    // Above 7.4 the production module "47" is checked; at 7.4 or below the
                    // inventory module "21" is checked instead. Both use an exact-zero test.
                    if (winp.Version > bizPartVer)
                    {
                        // 控制许可
                        int amount = LicenseVerifier.GetSystemAuthorizedAmount(ctx, "47");
                        if (amount == 0)
                        {
                            throw new KDNotBuyLicenseException("47", "生产管理", "未购买生产管理模块");
                        }
                        CheckGroup(ctx, form.FormId);
                    }
                    else
                    {
                        // 控制许可
                        int invAmount = LicenseVerifier.GetSystemAuthorizedAmount(ctx, "21");
                        if (invAmount == 0)
                        {
                            throw new KDNotBuyLicenseException("21", "库存管理", "未购买库存管理模块");
                        }
                        CheckGroup(ctx, form.FormId);
                    }
                }
            }
            // Any path that neither returned nor threw passes here.
            return new LicVerificationResult(String.Empty, true);
        }

        /// <summary>
        /// Asks whether the current user holds a license in the given app group for this form.
        /// </summary>
        public bool HavingUserGroup(Context ctx, string appGroupId, string formId)
        {
            LicenseVerifierArgs args = new LicenseVerifierArgs(appGroupId, formId);
            return LicenseVerifier.IsHaveLicense(ctx, args);
        }

        /// <summary>
        /// True only when the group has a positive purchased amount.
        /// </summary>
        public bool HavingGroup(Context ctx, string appGroupId)
        {
            int appGroupAmount = LicenseVerifier.GetAppGroupAmount(ctx, appGroupId);
            if (appGroupAmount <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws if "Pro" is not bought, or if it is bought but no license is assigned for this
        /// form.
        /// </summary>
        public void CheckGroup(Context ctx, string fromId)
        {
            if (HavingGroup(ctx, "Pro"))
            {
                if (!HavingUserGroup(ctx, "Pro", fromId))
                {
                    throw new KDBusinessException("###", "您没有专业应用组许可，请联系系统管理员分配许可！");
                }
            }
            else
            {
                throw new KDNotBuyLicenseException("Pro", "专业应用组", "未购买专业应用组模块");
            }
        }
    }
}
