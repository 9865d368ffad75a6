/*
 * Reports licensing details for the current data center. GetSoftwareUniqueCode returns the machine
 * code. GetBBCLic first requires the caller to echo that same code back, then collects demo
 * status, user counts for five encryption units and the usage-term dates. It timestamps and signs
 * the collected fields so the receiver can check them. Both methods read the session's AppContext,
 * so a login must precede them. Every exception is logged and turned into ErrorCode 500 with
 * Successful false instead of being thrown.
 */
using System;
using System.Linq;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Lic;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.ProductModel.RegUser;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;


namespace Kingdee.BOS.WebApi.ServicesStub
{
    /// <summary>
    /// 网店平台提供的Web API服务
    /// </summary>
    public class LicService : KDBaseService
    {
        public LicService(KDServiceContext context) : base(context) { }

        /// <summary>
        /// 得到机器码
        /// </summary>
        /// <returns></returns>
        public ResultInfo<string> GetSoftwareUniqueCode()
        {
            // Starts as a success with ErrorCode 0; only the catch block changes these fields.
            var result = new ResultInfo<string>(string.Empty, string.Empty);
            result.ErrorCode = 0;
            try
            {
                string softwareUniqueCode = DataCenterService.GetSoftwareUniqueCode(this.KDContext.Session.AppContext);
                result.Result = softwareUniqueCode;
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Kingdee.BOS.WebApi.ServicesStub", ex.Message, ex);

                result.ErrorCode = 500;
                result.Message = ex.Message;
                result.Successful = false;
            }
            return result;
        }

        /// <summary>
        /// 得到bbclic许可
        /// </summary>
        /// <param name="softwareUniqueCode">机器码</param>
        /// <returns></returns>
        public ResultInfo<BBCLicInfo> GetBBCLic(string softwareUniqueCode)
        {
            // bbcLicInfo is placed into result immediately, so fields filled before an exception
            // still appear in the error result.
            var bbcLicInfo = new BBCLicInfo();
            var result = new ResultInfo<BBCLicInfo>(string.Empty, bbcLicInfo);
            try
            {
                // The caller must send back exactly the code this server computes; any mismatch
                // returns ErrorCode 100 before any license data is read.
                string strSoftwareUniqueCode = DataCenterService.GetSoftwareUniqueCode(this.KDContext.Session.AppContext);
                //机器码不是自己的拒绝
                if (strSoftwareUniqueCode != softwareUniqueCode)
                {
                    result.ErrorCode = 100;
                    result.Message = "softwareUniqueCode error";
                    result.Successful = false;
                    return result;
                }

                var productModel = ProductModelContainerFactory.TryGetCurrent(this.KDContext.Session.AppContext);
                //是否演示产品
                if (productModel.KDProduct.BOS.IsDemoVersion)
                {
                    // IsDemo is sent as the string "1" or "0" because it is one of the signed text
                    // fields.
                    bbcLicInfo.IsDemo = "1";
                }
                else
                {
                    bbcLicInfo.IsDemo = "0";
                }
                //得到网店的业务用户组
                AppGroup bbcMHApp = AppGroup.GetQQDMHAppGroup();
                // The first two units are found through AppGroup keys; the other three are matched
                // by the literal keys below.
                AppGroup bbcYWZXApp = AppGroup.GetQQDZXAppGroup();
                ProductModelMapEncryptionUnit bbcMHAppUser = null;
                ProductModelMapEncryptionUnit bbcYWZXAppUser = null;
                ProductModelMapEncryptionUnit bbcFXMHAppUser = null;
                ProductModelMapEncryptionUnit bbcMDMHAppUser = null;
                ProductModelMapEncryptionUnit bbcYWZXAppUes = null;
                var tm = productModel.KDProduct.EncryptionUnit["AlleTra_ERP"];
                // When the "AlleTra_ERP" unit list is absent, all five users stay null and their
                // counts keep BBCLicInfo's starting values.
                if (tm != null)
                {
                    //QQDMHUser
                    bbcMHAppUser = tm.FirstOrDefault(u => u.EncryptionUnitKey == bbcMHApp.EncryptionUnit);
                    //QQDZXUser
                    bbcYWZXAppUser = tm.FirstOrDefault(u => u.EncryptionUnitKey == bbcYWZXApp.EncryptionUnit);
                    //BBCFXMHUser
                    bbcFXMHAppUser = tm.FirstOrDefault(u => u.EncryptionUnitKey == "131");
                    //BBCMDMHUser
                    bbcMDMHAppUser = tm.FirstOrDefault(u => u.EncryptionUnitKey == "132");
                    //BBCYWZXUser
                    bbcYWZXAppUes = tm.FirstOrDefault(u => u.EncryptionUnitKey == "133");
                }

                // A count is set only when its unit was found and has a value; a value that is not
                // an integer throws and ends in the 500 path.
                if (bbcMHAppUser != null && bbcMHAppUser.EncryptionUnitValue != null)
                    bbcLicInfo.QQDMH = int.Parse(bbcMHAppUser.EncryptionUnitValue.ToString());
                if (bbcYWZXAppUser != null && bbcYWZXAppUser.EncryptionUnitValue != null)
                    bbcLicInfo.QQDZX = int.Parse(bbcYWZXAppUser.EncryptionUnitValue.ToString());
                if (bbcFXMHAppUser != null && bbcFXMHAppUser.EncryptionUnitValue != null)
                    bbcLicInfo.BBCFXMH = int.Parse(bbcFXMHAppUser.EncryptionUnitValue.ToString());
                if (bbcMDMHAppUser != null && bbcMDMHAppUser.EncryptionUnitValue != null)
                    bbcLicInfo.BBCMDMH = int.Parse(bbcMDMHAppUser.EncryptionUnitValue.ToString());
                if (bbcYWZXAppUes != null && bbcYWZXAppUes.EncryptionUnitValue != null)
                    bbcLicInfo.BBCYWZX = int.Parse(bbcYWZXAppUes.EncryptionUnitValue.ToString());

                bbcLicInfo.SoftwareUniqueCode = softwareUniqueCode;

                // Only the first UsageTermRule is used. Without one, both dates are sent as empty
                // strings, which are still part of the signature.
                var usageTermRule = productModel.KDProduct.BOS.RulesContainer.FindRulesBy<UsageTermRule>("").FirstOrDefault();
                // 判断合法性
                if (usageTermRule != null)
                {
                    bbcLicInfo.LicBeginDate = usageTermRule.UsageTermSpan.SysDateFrom.ToString("yyyy-MM-dd");
                    bbcLicInfo.LicEndDate = usageTermRule.UsageTermSpan.SysDateTo.ToString("yyyy-MM-dd");

                }
                else
                {
                    bbcLicInfo.LicBeginDate = string.Empty;
                    bbcLicInfo.LicEndDate = string.Empty;
                }

                // The timestamp is signed as well, so it must be taken before the signature array
                // is built.
                bbcLicInfo.Timestamp = DateTimeFormatUtils.GetTimestamp(DateTime.Now);
                string privateKeyStr = "LIC_SIGNATURE_KEY_PLACEHOLDER";

                // Signed fields in this exact order: the five counts, demo flag, begin and end
                // dates, machine code, timestamp, then the key. A verifier must rebuild the same
                // array.
                string[] sa = new string[] { bbcLicInfo.BBCFXMH.ToString(), bbcLicInfo.BBCMDMH.ToString(), bbcLicInfo.QQDMH.ToString(),bbcLicInfo.QQDZX.ToString()
                    ,bbcLicInfo.BBCYWZX.ToString(),bbcLicInfo.IsDemo,
                    bbcLicInfo.LicBeginDate, bbcLicInfo.LicEndDate,
                    bbcLicInfo.SoftwareUniqueCode, bbcLicInfo.Timestamp.ToString(), privateKeyStr };
                bbcLicInfo.Signature = SHA1Util.GetSignature(sa);
                result.Result = bbcLicInfo;
                return result;
            }
            catch (Exception ex)
            {
                // Logged under the service namespace; the message also goes back to the caller.
                Log.Logger.Error("Kingdee.BOS.WebApi.ServicesStub", ex.Message, ex);

                result.ErrorCode = 500;
                result.Message = ex.Message;
                result.Successful = false;
            }
            return result;
        }
    }
}
