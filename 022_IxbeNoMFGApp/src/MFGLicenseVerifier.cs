/*
 * Gates manufacturing features on the platform license, turning product-model and license-verifier
 * answers into booleans, counts or thrown exceptions. Most license methods first fetch the current
 * product container through ProductModelContainerFactory.TryGetCurrent and treat a null KDProduct
 * or a demo build as a reason to skip the check or return a default. Device, fog-side and e-kanban
 * checks add counts read from the equipment, offline-sync and whitelist tables and compare the sum
 * with group amounts from LicenseVerifier.GetAppGroupAmount, throwing KDException when it is
 * larger. Demo installs instead cap record counts per form through CheckFormRecordsCount,
 * CheckMoblieAvailable and CheckOptRptLicense4Save. Separate helpers apply data-permission rules
 * to ids or bill objects, and no state is kept between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Cvp;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 许可校验工具
    /// </summary>
    public static class MFGLicenseVerifier
    {
        /// <summary>
        /// 校验单据记录条数控制
        /// 示例：MFGLicenseVerifier.CheckFormRecordsCount(this.Context, "PRD_MO", 100, "保存");
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识，取动态表单标识</param>
        /// <param name="count">控制的条数</param>
        /// <param name="isThrow">是否抛出异常</param>
        /// <returns></returns>
        public static bool CheckFormRecordsCount(Context ctx, string formId, long count, bool isThrow = true, string operation = null)
        {
            // ret only turns false on a demo build with encryption active; licensed installs, a
            // null KDProduct or VerificationUtil.NonEncrypted skip the count query and return
            // true.
            bool ret = true;
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (container.KDProduct != null && container.KDProduct.BOS.IsDemoVersion && !VerificationUtil.NonEncrypted)
            {
                var service = ServiceHelper.GetService<IBusinessDataService>();
                var billcount = service.GetFormRecordsCount(ctx, formId);
                // The cap is inclusive: with count 100, 100 stored records pass and 101 fail,
                // because only count < billcount trips it.
                if (count < billcount)
                {
                    ret = false;
                    // With isThrow false the caller just gets false; otherwise the message carries
                    // the form name from metadata, formId, the cap and the operation text, which
                    // falls back to the localized "open" wording when operation is null.
                    if (isThrow)
                    {
                        throw new Exception(string.Format(ResManager.LoadKDString("业务对象“{0}:{1}”超过软件授权{2}条记录的控制，不能{3}！", "015064000013551", SubSystemType.BASE), ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId).Name.ToString(), formId, count, operation ?? ResManager.LoadKDString("打开", "015064000013552", SubSystemType.BASE)));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 校验是否有指定功能
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="feature">功能名称</param>
        public static void CheckFeature(Context ctx, string feature)
        {
            // The feature is checked only when a product model exists and is not a demo build;
            // otherwise the method returns without doing anything.
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                // Any failure comes from FeatureVerifier.CheckFeature itself, since this method
                // has no return value.
                FeatureVerifier.CheckFeature(ctx, feature);
            }
        }

        /// <summary>
        /// 是否是演示版
        /// </summary>
        public static bool IsDemoVersion(Context ctx)
        {
            // A missing product model counts as demo: only a loaded, non-demo KDProduct yields
            // false, so callers that return early on IsDemoVersion also skip when no product is
            // loaded.
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取智慧工厂组许可的设备数量，当智慧工厂组许可数量为0，取设备云许可数
        /// </summary>
        public static int GetDeviceAmountInLicense(Context ctx)
        {
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            Logger.Debug("GetDeviceAmountInLicense，current.KDProduct is null", container.KDProduct == null ? "true" : "false");
            // With no product model there are no licensed devices. Callers that first test
            // IsDemoVersion never get here with a null product, because that case already returned
            // true there.
            if (container.KDProduct == null)
            {
                return 0;
            }
            Logger.Debug("GetDeviceAmountInLicense，current.KDProduct.ProductType", container.KDProduct.ProductType.ToString());

            // SFS_Device is read first and DeviceCloud is used only when it is exactly zero. For
            // example, SFS_Device 0 and DeviceCloud 20 give 20, while SFS_Device 5 and DeviceCloud
            // 20 give 5.
            var deviceAmount = LicenseVerifier.GetAppGroupAmount(ctx, "SFS_Device");
            if (deviceAmount == 0)
            {
                deviceAmount = LicenseVerifier.GetAppGroupAmount(ctx, "DeviceCloud");
            }
            return deviceAmount;
        }

        /// <summary>
        /// 获取设备云组许可的雾端部署个数量
        /// </summary>
        public static int GetOfflineAmountInLicense(Context ctx)
        {
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            Logger.Debug("GetOfflineAmountInLicense，current.KDProduct is null", container.KDProduct == null ? "true" : "false");
            if (container.KDProduct == null)
            {
                return 0;
            }
            Logger.Debug("GetOfflineAmountInLicense，current.KDProduct.ProductType", container.KDProduct.ProductType.ToString());
            // The fog-side allowance comes only from the MistSide group, with no fallback group.
            return LicenseVerifier.GetAppGroupAmount(ctx, "MistSide");
        }

        /// <summary>
        /// 校验软件功能是否已购买
        /// </summary>
        /// <param name="ctx"></param>
        public static void CheckHasSCXSCFeature(Context ctx)
        {
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            //如果是试用版，不校验
            if (container.KDProduct.BOS.IsDemoVersion)
            {
                return;
            }
            // The feature code is fixed, and only non-demo builds reach this call.
            string field = "SCXSC";
            FeatureVerifier.CheckFeature(ctx, field);
        }

        /// <summary>
        /// 判断是否有PLN许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool HavePLNLicense(Context ctx)
        {
            // result starts true, so a null product, a demo build, or a product type other than
            // Commercial or Cloud all report that PLN is licensed.
            bool result = true;
            ProductModelContainer productContainer = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (productContainer.KDProduct != null && !productContainer.KDProduct.BOS.IsDemoVersion)
            {
                if (productContainer.KDProduct.ProductType == ProductLicType.Commercial)
                {
                    // Commercial needs both MFG group membership for the current user and a PLN
                    // system license. Any exception from either call, whatever its kind, is
                    // swallowed and read as unlicensed.
                    try
                    {
                        //获取用户是否属于某个应用模块组(MFG)
                        LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, "MFG");
                        //检查系统PLN是否有许可
                        LicenseVerifier.CheckSystemLicense(ctx, "PLN");
                    }
                    catch
                    {
                        result = false;
                    }
                }
                else if (productContainer.KDProduct.ProductType == ProductLicType.Cloud)
                {
                    // Cloud products only check MFG group membership; the PLN system license is
                    // not consulted.
                    try
                    {
                        //获取用户是否属于某个应用模块组
                        LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, "MFG");
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 判断是否包含指定系统的MFG许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="systemId"></param>
        /// <returns></returns>
        public static bool HaveMFGModuleLicense(Context ctx, string systemId)
        {
            bool result = true;
            // A blank systemId returns false before the product is read, unlike the other defaults
            // in this method, which are true.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(systemId))
            {
                return false;
            }
            ProductModelContainer productContainer = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (productContainer.KDProduct != null && !productContainer.KDProduct.BOS.IsDemoVersion)
            {
                // The branches match HavePLNLicense with the caller's systemId in place of PLN; on
                // Cloud products systemId is not used at all.
                if (productContainer.KDProduct.ProductType == ProductLicType.Commercial)
                {
                    try
                    {
                        LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, "MFG");
                        LicenseVerifier.CheckSystemLicense(ctx, systemId);
                    }
                    catch
                    {
                        result = false;
                    }
                }
                else if (productContainer.KDProduct.ProductType == ProductLicType.Cloud)
                {
                    try
                    {
                        LicenseVerifier.CheckUserAppGroup(ctx, ctx.UserName, "MFG");
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取设备中启动设备联网和计算OEE的设备数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter"></param>
        /// <param name="lstParams"></param>
        /// <returns></returns>
        public static Tuple<long, long> GetNetAndOeeDeviceCount(Context ctx, string filter, List<SqlParam> lstParams)
        {
            StringBuilder sbTotalSql = new StringBuilder();
            // The inner query keeps only enabled equipment (FForbidStatus 'A') with at least one
            // flag on and maps each flag to 0 or 1 per row. The outer isnull makes an empty set
            // sum to 0,0 instead of null. Example: rows with (net, oee) flags (1,0), (1,1), (0,1)
            // give (2,2).
            sbTotalSql.AppendLine(@"select isnull(sum(netCount),0) as netCount,isnull(SUM(oeeCount),0) as oeeCount from 
                (
                select fid,case when FIsDeviceNetWorking = '1' then 1 else 0 end as netCount
                ,case when FIsCalOEE = '1' then 1 else 0 end as oeeCount
                 from T_ENG_EQUIPMENT d where (FIsDeviceNetWorking = '1' or FIsCalOEE = '1') AND FForbidStatus = 'A'
                 ) d   ");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
            {
                // The filter becomes a where clause on the derived table aliased d, so it must be
                // written against d.fid and friends. lstParams must supply any parameter the
                // filter names.
                sbTotalSql.AppendLine($" where {filter}");
            }
            long netCount = 0;
            long oeeCount = 0;

            using (var reader = AppServiceContext.DBService.ExecuteReader(ctx, sbTotalSql.ToString(), lstParams))
            {
                // The aggregate returns one row; if none is read, both counts stay 0.
                while (reader.Read())
                {
                    netCount = Convert.ToInt64(reader[0]);
                    oeeCount = Convert.ToInt64(reader[1]);
                }
            }
            // Item1 is the networked count and Item2 the OEE count, and callers rely on that
            // order.
            return new Tuple<long, long>(netCount, oeeCount);
        }

        /// <summary>
        /// 根据设备保存时，校验正在启动设备状态和计算OEE中的设备数，加上获取的设备数不能超过许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntitys"></param>
        public static void CheckNetAndOeeLicense4Save(Context ctx, DynamicObject[] dataEntitys)
        {
            // Demo builds, or a missing product model, skip the check, and so does an empty batch.
            if (MFGLicenseVerifier.IsDemoVersion(ctx))
            {
                return;
            }
            if (ListUtils.IsEmpty(dataEntitys))
            {
                return;
            }

            //保存中设备启用联网数
            long saveNetCount = 0;
            //保存中设备启用OEE数
            long saveOeeCount = 0;
            //所有设备id
            List<long> lstIds = new List<long>();
            // Each entity's flags are counted, and its Id is collected so that its stored row is
            // left out of the database totals. Without that, re-saving a device that is already
            // networked would count it twice.
            foreach (var dyEntity in dataEntitys)
            {
                lstIds.Add(Convert.ToInt64(dyEntity["Id"]));
                if (Convert.ToBoolean(dyEntity["IsDeviceNetWorking"]))
                {
                    saveNetCount++;
                }
                if (Convert.ToBoolean(dyEntity["IsCalOEE"]))
                {
                    saveOeeCount++;
                }
            }

            // When no entity in the batch turns on either flag, nothing is checked, so such saves
            // never fail even if stored totals exceed the license.
            if (saveNetCount == 0 && saveOeeCount == 0)
            {
                return;
            }
            //别的保存中的设备IDs
            var filter = string.Format(" not EXISTS (SELECT /* + cardinality(b {0} )*/ 1 FROM TABLE(fn_StrSplit(@Ids, ',',1)) t WHERE t.FID = d.fid)", lstIds.Distinct().Count());
            // The deduplicated Ids go in one table-type parameter, which the not EXISTS filter
            // built above uses to drop equipment whose fid is in the batch. The distinct count is
            // also written into the query hint.
            List<SqlParam> lstParams = new List<SqlParam>() { new SqlParam("@Ids", KDDbType.udt_fid_table, lstIds.Distinct().ToArray()) };
            

            //获取其它设备中启用联网，计算OEE个数
            var counts = GetNetAndOeeDeviceCount(ctx, filter, lstParams);
            // These totals cover only equipment outside the current batch.
            var dbNetCount = counts.Item1;
            var dbOeeCount = counts.Item2;
            //获取软件授权设备数
            var licCount = GetDeviceAmountInLicense(ctx);
            // Each limit is tested only when the batch turns that flag on, and both use the same
            // device amount. Example: licCount 10 and 8 stored networked devices; a batch
            // networking 3 gives 11 > 10 and throws with 11, while a batch of 2 gives 10 and
            // passes.
            if (saveNetCount > 0 && saveNetCount + dbNetCount > licCount)
            {
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), string.Format(ResManager.LoadKDString("启用设备联网的设备数为：{0}，大于许可数{1}，操作失败！", "015064000039169", SubSystemType.BASE), saveNetCount + dbNetCount, licCount));
            }
            // The OEE test runs after the networked one, so when both are over the limit only the
            // networking message is seen.
            if (saveOeeCount > 0 && saveOeeCount + dbOeeCount > licCount)
            {
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), string.Format(ResManager.LoadKDString("计算OEE的设备数为：{0}，大于许可数{1}，操作失败！", "015064000039170", SubSystemType.BASE), saveOeeCount + dbOeeCount, licCount));
            }

        }

        /// <summary>
        /// 检查正在启动设备状态的设备数量是否超过指定许可数
        /// </summary>
        /// <param name="ctx"></param>
        public static void CheckDeviceNetCount(Context ctx)
        {
            // Unlike the save variant, this counts every enabled, networked row already stored,
            // with no exclusion. It fails only when that count is strictly greater than the device
            // amount.
            if (MFGLicenseVerifier.IsDemoVersion(ctx))
            {
                return;
            }
            //获取设备联网数
            var count = DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(1) FROM T_ENG_EQUIPMENT WHERE FFORBIDSTATUS = 'A' AND FIsDeviceNetWorking = '1'", 0);
            //获取设备软件授权数
            var licCount = GetDeviceAmountInLicense(ctx);
            Logger.Debug("CheckDeviceNetCount", $"count = {count},licCount = {licCount}");
            if (count > licCount)
            {
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), string.Format(ResManager.LoadKDString("启用设备联网的设备数为：{0}，大于许可数{1}，操作失败！", "015064000039169", SubSystemType.BASE), count, licCount));
            }
        }

        /// <summary>
        /// 检查正在启动计算OEE设备状态的设备数量是否超过指定许可数
        /// </summary>
        /// <param name="ctx"></param>
        public static void CheckOeeCount(Context ctx)
        {
            // Same pattern as CheckDeviceNetCount but over FISCALOEE, compared against the same
            // device amount from GetDeviceAmountInLicense.
            if (MFGLicenseVerifier.IsDemoVersion(ctx))
            {
                return;
            }
            //获取计算OEE设备数
            var count = DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(1) FROM T_ENG_EQUIPMENT WHERE FFORBIDSTATUS = 'A' AND FISCALOEE = '1'", 0);
            //获取设备软件授权数
            var licCount = GetDeviceAmountInLicense(ctx);
            Logger.Debug("CheckDeviceNetCount", $"count = {count},licCount = {licCount}");
            if (count > licCount)
            {
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), string.Format(ResManager.LoadKDString("计算OEE的设备数为：{0}，大于许可数{1}，操作失败！", "015064000039170", SubSystemType.BASE), count, licCount));
            }
        }

        /// <summary>
        /// 检查当前登录用户是否已购买组许可与并发许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupName">
        /// 模块级许可：SFSFactory,WisdomWorkshop,SFS，DeviceCloud,MistSide。
        /// 功能级许可：Andon，SMT（物料合批），ExecuteSequence（主生产线排产）
        /// </param>
        /// <param name="formId">单据标识，取动态表单标识</param>
        public static void CheckAppGroupAndConcurrent(Context ctx, string groupName, string formId)
        {
            // groupCaption is used only in the log and error text. Group names not listed below,
            // such as the function-level ones in the parameter notes, leave it empty, while the
            // license check still uses groupName.
            string groupCaption = string.Empty;
            if (groupName == "SFSFactory")
            {
                groupCaption = ResManager.LoadKDString("智慧工厂", "015064000022973", SubSystemType.BASE);
            }
            else if (groupName == "WisdomWorkshop")
            {
                groupCaption = ResManager.LoadKDString("智慧车间MES云", "015064030040219", SubSystemType.BASE);
            }
            else if (groupName == "DeviceCloud")
            {
                groupCaption = ResManager.LoadKDString("设备云", "015064030040062", SubSystemType.BASE);
            }
            else if (groupName == "MistSide")
            {
                groupCaption = ResManager.LoadKDString("智慧车间雾端部署", "015064030040221", SubSystemType.BASE);
            }
            else if (groupName == "MobileReport")
            {
                groupCaption = ResManager.LoadKDString("PDA轻报工", "015064030040220", SubSystemType.BASE);
            }
            else if (groupName == "EKanban")
            {
                groupCaption = ResManager.LoadKDString("电子看板", "015064030040064", SubSystemType.BASE);
            }
            // The user id and name are logged before the check, so failures can be matched to a
            // user.
            Logger.Info("CheckAppGroupAndConcurrent", string.Format(ResManager.LoadKDString("当前用户：{0}，{1}", "015064000022784", SubSystemType.BASE), ctx.UserId, ctx.UserName));
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            // The license is consulted only for a loaded, non-demo product, with IsHaveLicense
            // given both the group and formId. A false result raises KDNotBuyLicenseException with
            // a two-step hint appended to the message.
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion && !LicenseVerifier.IsHaveLicense(ctx, new LicenseVerifierArgs(groupName, formId)))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.AppendLine(string.Format(ResManager.LoadKDString("1、检查许可购买已包含{0}", "015064030040230", SubSystemType.BASE), groupCaption));
                sb.AppendLine(ResManager.LoadKDString("2、请进入云星空.用户管理列表“同步注册用户”", "015064030040231", SubSystemType.BASE));
                throw new KDNotBuyLicenseException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), groupCaption, string.Format(ResManager.LoadKDString("没有{0}许可或超过最大并发用户数量！{1}", "015064030040232", SubSystemType.BASE), groupCaption, sb.ToString()));
            }
        }

        /// <summary>
        /// 校验PDA轻报工是否已购买组许可与并发许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识，取动态表单标识</param>
        public static void CheckMobileReportAppGroupAndConcurrent(Context ctx, string formId)
        {
            // The group is fixed to MobileReport, so callers pass only the form.
            var groupName = "MobileReport";
            var groupCaption = ResManager.LoadKDString("PDA轻报工", "015064030040220", SubSystemType.BASE);

            Logger.Info("CheckMobileReportAppGroupAndConcurrent", string.Format(ResManager.LoadKDString("当前用户：{0}，{1}", "015064000022784", SubSystemType.BASE), ctx.UserId, ctx.UserName));
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            // Besides IsHaveLicense returning false, a MobileReport group amount of zero also
            // fails, so a license that lists the group with no quantity is rejected.
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion && (!LicenseVerifier.IsHaveLicense(ctx, new LicenseVerifierArgs(groupName, formId)) || (!MFGLicenseVerifier.IsDemoVersion(ctx) && LicenseVerifier.GetAppGroupAmount(ctx, "MobileReport") == 0)))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.AppendLine(string.Format(ResManager.LoadKDString("1、检查许可购买已包含{0}", "015064030040230", SubSystemType.BASE), groupCaption));
                sb.AppendLine(ResManager.LoadKDString("2、请进入云星空.用户管理列表“同步注册用户”", "015064030040231", SubSystemType.BASE));
                throw new KDNotBuyLicenseException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), groupCaption, string.Format(ResManager.LoadKDString("没有{0}许可或超过最大并发用户数量！{1}", "015064030040232", SubSystemType.BASE), groupCaption, sb.ToString()));
            }
        }



        /// <summary>
        /// 是否是已注册用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool CheckIsUserRegistered(Context ctx, string userName)
        {
            // A user counts as registered only when a non-demo product returns a non-blank
            // passport id for that name; demo builds or a missing product always give false.
            var isRegister = false;
            var container = ProductModelContainerFactory.TryGetCurrent(ctx);
            Logger.Info(ResManager.LoadKDString("校验用户注册userName", "015064000018253", SubSystemType.BASE), userName);
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                Logger.Info(ResManager.LoadKDString("校验用户注册current.KDProduct", "015064000018254", SubSystemType.BASE), container.KDProduct.ToString());
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(container.KDProduct.GetKdPassportId(userName)))
                {
                    isRegister = true;
                }
            }
            return isRegister;
        }

        /// <summary>
        /// 是否是已注册用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool CheckIsUserRegistered(Context ctx, int userId)
        {
            var isRegister = false;
            // This overload asks the user service for a passport by id and treats any non-null
            // result as registered, without looking at demo status.
            var userPassport = ServiceFactory.GetUserService(ctx).GetUserPassport(ctx, userId);
            Logger.Info(ResManager.LoadKDString("校验用户注册userId", "015064000018255", SubSystemType.BASE), userId.ToString());
            if (userPassport != null)
            {
                Logger.Info(ResManager.LoadKDString("校验用户注册userPassport", "015064000018256", SubSystemType.BASE), userId.ToString());
                isRegister = true;
            }
            return isRegister;
        }

        /// <summary>
        /// 使用数据权限过滤单据内码，返回有权限的单据内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstPkid"></param>
        /// <returns></returns>
        public static List<object> GetFilterDataByPermisson(Context ctx, string formId, IEnumerable<object> lstPkid)
        {
            List<object> result = new List<object>();
            // An empty input returns a new empty list without loading metadata.
            if (ListUtils.IsEmpty(lstPkid))
            {
                return result;
            }
            // Ids are compared as strings via ToString, and the result holds the string ids
            // returned by the permission service rather than the caller's original objects.
            // Callers comparing against numeric ids must convert.
            List<string> oriId = lstPkid.Select(p => p.ToString()).ToList();
            // formId must load as FormMetadata for the cast to succeed, since its BusinessInfo
            // drives the data-rule filter.
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId);
            FilterObjectByDataRuleParamenter filterParamenter = new FilterObjectByDataRuleParamenter(formMetadata.BusinessInfo, oriId);
            filterParamenter.BusinessInfo = formMetadata.BusinessInfo;
            List<string> existPkIds = AppServiceContext.GetService<IPermissionService>().FilterObjectByDataRule(ctx, filterParamenter);
            foreach (var item in existPkIds)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 使用数据权限过滤单据数据，返回有权限的单据数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstBillData"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetFilterDataByPermisson(Context ctx, string formId, IEnumerable<DynamicObject> lstBillData)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstBillData))
            {
                return result;
            }
            // Keys are each object's Id as a string; ToDictionary throws if two objects share an
            // Id.
            var resultDic = lstBillData.ToDictionary(p => Convert.ToString(p["Id"]));
            var oriId = resultDic.Keys.ToList();
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId);
            FilterObjectByDataRuleParamenter filterParamenter = new FilterObjectByDataRuleParamenter(formMetadata.BusinessInfo, oriId);
            filterParamenter.BusinessInfo = formMetadata.BusinessInfo;
            List<string> existPkIds = AppServiceContext.GetService<IPermissionService>().FilterObjectByDataRule(ctx, filterParamenter);
            // Results follow the order the permission service returns. Each returned id is mapped
            // back to the caller's object, so only objects passed in can come out.
            foreach (var item in existPkIds)
            {
                result.Add(resultDic[item]);
            }
            return result;
        }

        /// <summary>
        /// 获取数据范围过滤条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static DataRuleFilterObject GetDataRuleFilterByPermisson(Context ctx, string formId)
        {
            // The data-range filter is built for the current context from the form's BusinessInfo
            // and returned as-is for callers to apply to their own queries.
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId);
            DataRuleFilterParamenter parameter = new DataRuleFilterParamenter(formId);
            parameter.BusinessInfo = formMetadata.BusinessInfo;
            DataRuleFilterObject filterObject = AppServiceContext.GetService<IPermissionService>().LoadDataRuleFilter(ctx, parameter);
            return filterObject;
        }

        /// <summary>
        /// 检查雾端部署是否超过许可数
        /// </summary>
        /// <param name="ctx"></param>
        public static void CheckOfflineCount(Context ctx, bool isRegister, string fingerprintId, string offlineId, List<string> invalidOfflineIds)
        {
            // A nonzero value stored under that parameter key skips the whole check. A missing row
            // yields the default 0, so the check goes on.
            var count = DBUtils.ExecuteScalar<int>(ctx, @"SELECT FPARAMVALUE FROM T_SFC_PARAMETERS WHERE FPARAMKEY = 'JumpLHDZLic'", 0);
            if (count != 0)
            {
                return;
            }
            if (MFGLicenseVerifier.IsDemoVersion(ctx))
            {
                return;
            }

            // The allowance is the MistSide group amount.
            var licCount = GetOfflineAmountInLicense(ctx);
            List<string> lstOfflineids = new List<string>();
            bool isLstContainsOfflineId = false;
            StringBuilder sbSqlcountLst = new StringBuilder();
            List<SqlParam> lstSqlParamOfflineid = new List<SqlParam>();
            // Offline ids are read from valid cloud sync records, narrowed to the caller's
            // fingerprint when one is given; a blank fingerprint reads every such record.
            sbSqlcountLst.AppendLine("SELECT FFINGERPRINTID,FOFFLINEID  FROM T_SFC_OFFLINESYNCMANAGE T WHERE T.FISVALID = '1' AND T.FISCLOUD = '1'  ");
            if (!string.IsNullOrWhiteSpace(fingerprintId))
            {
                sbSqlcountLst.AppendLine(" AND FFINGERPRINTID = @FingerprintId ");
                lstSqlParamOfflineid.Add(new SqlParam("@FingerprintId", KDDbType.String, fingerprintId));
            }
            // 指纹获取 offlineId 过滤
            using (var reader = DBUtils.ExecuteReader(ctx, sbSqlcountLst.ToString(), lstSqlParamOfflineid))
            {
                while (reader.Read())
                {
                    lstOfflineids.Add(Convert.ToString(reader["FOFFLINEID"]));
                }
            }

            // When the node's offlineId is already among those records, nothing is counted, so
            // re-registering an existing node never hits the limit.
            isLstContainsOfflineId = lstOfflineids.Contains(offlineId);
            //如果雾端点已经注册过，不检查许可数量
            if (isLstContainsOfflineId)
            {
                return;
            }

            // The check also ends when any of the fingerprint's stored ids is in
            // invalidOfflineIds.
            if (!ListUtils.IsEmpty(lstOfflineids) && !ListUtils.IsEmpty(invalidOfflineIds))
            {
                IEnumerable<string> lstIntersection = lstOfflineids.Intersect(invalidOfflineIds);
                if (lstIntersection != null && lstIntersection.Count() > 0)
                {
                    return;
                }
            }

            StringBuilder sbSqlcount = new StringBuilder();
            List<SqlParam> lstSqlParam = new List<SqlParam>();

            // All valid cloud records are counted. When a fingerprint is given and no invalid ids
            // were passed, rows with that fingerprint are left out so the machine's own records do
            // not count against it.
            sbSqlcount.AppendLine("SELECT COUNT(1) FROM T_SFC_OFFLINESYNCMANAGE T WHERE T.FISVALID = '1' AND T.FISCLOUD = '1'   ");
            // 指纹获取 offlineId 过滤
            if (!string.IsNullOrWhiteSpace(fingerprintId) && ListUtils.IsEmpty(invalidOfflineIds))
            {
                sbSqlcount.AppendLine(" AND FFINGERPRINTID <> @FingerprintId ");
                lstSqlParam.Add(new SqlParam("@FingerprintId", KDDbType.String, fingerprintId));
            }
            var dbCount = DBUtils.ExecuteScalar<int>(ctx, sbSqlcount.ToString(), 0, lstSqlParam.ToArray());
            // isRegister adds one for the node being registered now.
            if (isRegister)
            {
                dbCount++;
            }

            Logger.Debug("CheckOfflineCount", $"count = {dbCount},licCount = {licCount}");
            Logger.Debug("CheckOfflineCount-fingerprintId", fingerprintId);
            // The limit is inclusive. Example: licCount 3 with 3 other records and isRegister
            // gives 4 > 3 and throws, and the message then reports 4 minus 1, that is 3.
            if (dbCount > licCount)
            {
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), string.Format(ResManager.LoadKDString("雾端部署个数为：{0}，大于许可数{1}，不能注册，操作失败！", "015064030040225", SubSystemType.BASE), dbCount - 1, licCount));

            }
        }

        /// <summary>
        /// 审核校验 是否具备电子看板许可
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntitys"></param>
        public static void CheckEKanbanLicense4Audit(Context ctx, DynamicObject[] dataEntitys)
        {
            // Demo builds, or a missing product model, skip every check here.
            if (MFGLicenseVerifier.IsDemoVersion(ctx))
            {
                return;
            }

            //有效数量
            long effectiveCount = 0;
            //电子看板白名单ids
            List<long> lstIds = new List<long>();
            // effectiveCount is simply the number of entities being audited, each treated as one
            // new whitelist entry.
            if (!ListUtils.IsEmpty(dataEntitys))
            {
                foreach (var dyEntity in dataEntitys)
                {
                    lstIds.Add(Convert.ToInt64(dyEntity["Id"]));
                    effectiveCount++;
                }
            }
            //检查平台有没有购买“电子看板”组
            try
            {
                // The license's usage term is checked against today's date before any group is
                // checked.
                var usageResutl = UsageTermVerifier.Verify(ctx, System.DateTime.Now.Date);
                if (!usageResutl.Successful)
                {
                    throw new KDBusinessException("CheckWisdomWorkshop", usageResutl.Message);
                }
                var container = ProductModelContainerFactory.TryGetCurrent(ctx);
                // With no product model the method returns inside the try block, skipping the
                // quantity check too.
                if (container.KDProduct == null)
                {
                    return;
                }
                // Commercial products need the WisdomWorkshop, EKanban and SFSFactory groups, the
                // last with form SFS, checked in that order. Other product types check only
                // WisdomWorkshop.
                if (container.KDProduct.ProductType == ProductLicType.Commercial)
                {
                    CheckAppGroupAndConcurrent(ctx, "WisdomWorkshop", "");
                    CheckAppGroupAndConcurrent(ctx, "EKanban", "");
                    CheckAppGroupAndConcurrent(ctx, "SFSFactory", "SFS");
                }
                else
                {
                    CheckAppGroupAndConcurrent(ctx, "WisdomWorkshop", "");
                }
            }
            catch (Exception)
            {
                // Any exception from the try block, including a usage-term failure or
                // KDNotBuyLicenseException, is replaced by one generic message, and the original
                // text is not kept.
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), ResManager.LoadKDString("请检查是否已购买电子看板许可。", "015064030040227", SubSystemType.BASE));
            }

            //获取许可中电子看板最大许可数
            long licCount = GetEKanbanAmountInLicense(ctx);
            // 999999 is the value GetEKanbanAmountInLicense gives for the whitelist case, and it
            // removes the quantity limit.
            if (licCount == 999999)
            {
                return;
            }
            //当前使用数
            var dbCount = GetcurrentEKanbanCount(ctx);
            // Example: licCount 10 with 8 approved whitelist rows; auditing 3 gives 11 > 10 and
            // throws with 11, while auditing 2 passes.
            if (effectiveCount + dbCount > licCount)
            {
                string message = "";
                message = string.Format(ResManager.LoadKDString("电子看板个数为：{0}，大于许可数{1}，操作失败！", "015064030040226", SubSystemType.BASE), effectiveCount + dbCount, licCount);
                throw new KDException(ResManager.LoadKDString("许可校验", "015064000039168", SubSystemType.BASE), message);
            }
        }

        /// <summary>
        /// 获取当前已有电子看板白名单数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static long GetcurrentEKanbanCount(Context ctx)
        {
            // DocStatus = C 已审核 ForbidStatus = A 未禁用
            string sqlcount = "select count(*) from T_SFC_KBBoxWhiteList where FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A' ";
            // ExecuteScalar's default 0 applies when no value comes back, and the int widens to
            // long for callers.
            return DBUtils.ExecuteScalar<int>(ctx, sqlcount, 0);
        }

        /// <summary>
        /// 获取许可中的电子看板数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetEKanbanAmountInLicense(Context ctx)
        {
            // With no product model the e-kanban allowance is 0.
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(ctx);
            if (container.KDProduct == null)
            {
                return 0;
            }
            // Both group amounts are read first, but they are used only when the product has no
            // EKanban group.
            var kanbanEadersCount = LicenseVerifier.GetAppGroupAmount(ctx, "WisdomWorkshop");
            var eadersCount = LicenseVerifier.GetAppGroupAmount(ctx, "SFSFactory");

            KDApplicationGroup group = container.KDProduct.FindApplicationGroup("EKanban");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(group))
            {
                //此处兼容白名单协助客户使用的情况
                //兼容这么写，避免之后客户种子数据更新，影响到客户现场白名单额度控制
                //如果存在白名单协治客户标志，默认999999
                //如果不存在白名单协治客户标志，看板可用数为10
                bool hasSFCCustomerUseWhiteListLicense = HasSFCCustomerUseWhiteListLicense(ctx);
                // Without an EKanban group, the whitelist flag gives 999999. Otherwise 10 is used
                // when either WisdomWorkshop or SFSFactory has a positive sum, and if not, the
                // WisdomWorkshop amount stays as read. Example: WisdomWorkshop 0 and SFSFactory 5
                // give 10.
                if (hasSFCCustomerUseWhiteListLicense)
                {
                    kanbanEadersCount = 999999;
                }
                else
                {
                    if (kanbanEadersCount + eadersCount > 0)
                    {
                        kanbanEadersCount = 10;
                    }
                }
            }
            else
            {
                // When the EKanban group exists, its own amount is returned and the other two
                // groups are ignored.
                kanbanEadersCount = LicenseVerifier.GetAppGroupAmount(ctx, "EKanban");
            }

            return kanbanEadersCount;
        }

        /// <summary>
        /// 判断是否属于可用协助客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static bool HasSFCCustomerUseWhiteListLicense(Context ctx)
        {
            string sql = @" SELECT FPARAMVALUE FROM T_SFC_PARAMETERS WHERE FPARAMKEY = 'CusotmerUseWhiteList' ";
            string erpids = DBUtils.ExecuteScalar<string>(ctx, sql, "");
            // A blank or missing parameter value means no whitelist allowance.
            if (string.IsNullOrWhiteSpace(erpids))
                return false;
            //加密方案设置
            ServiceHelper.GetService<ICvpService>().CreateCvpSetting(ctx, new CvpCreateSetting() { Id = "SFC_SysParameter", Name = "SFC_SysParameter", EnableIV = true, IsSysPreSet = true, IsVisible = false });
            //解密
            string objerpid = ServiceHelper.GetService<ICvpService>().DeCvp(ctx, "SFC_SysParameter", erpids);
            // The stored value is decrypted with the SFC_SysParameter setting registered just
            // above, and only an exact match with the current context's DBId turns the allowance
            // on.
            if (objerpid.Equals(ctx.DBId))
                return true;
            return false;
        }

        /// <summary>
        /// 试用版限制移动端单据数据量，正式版无限制
        /// <paramref name="ctx"/>
        /// <paramref name="formId"/>
        /// </summary>
        public static bool CheckMoblieAvailable(Context ctx, string formId)
        {
            bool ret = true;
            // Caps apply only on demo builds with encryption active, and only when ValidateOffline
            // returns a blank result. Every other case returns true.
            if (MFGLicenseVerifier.IsDemoVersion(ctx) && !VerificationUtil.NonEncrypted)
            {
                int count;
                string requestResult = MFGServiceFactory.GetSFSOfflineService(ctx).ValidateOffline(ctx);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(requestResult))
                {
                    // The three SFC forms are capped at 50 records and QM_InspectBill at 100,
                    // using >=, so a form that already has 50 records blocks the next one. Other
                    // formIds are not limited.
                    switch (formId)
                    {
                        case "SFC_AlertBill":
                            count = GetcurrentBillCount(ctx, "SFC_AlertBill");
                            if (count >= 50)
                                ret = false;
                            break;
                        case "SFC_InspectRecord":
                            count = GetcurrentBillCount(ctx, "SFC_InspectRecord");
                            if (count >= 50)
                                ret = false;
                            break;
                        case "SFC_ProcessRecord":
                            count = GetcurrentBillCount(ctx, "SFC_ProcessRecord");
                            if (count >= 50)
                                ret = false;
                            break;
                        case "QM_InspectBill":
                            count = GetcurrentBillCount(ctx, "QM_InspectBill");
                            Kingdee.BOS.Log.Logger.Info("CheckMoblieAvailable-count", count.ToString());
                            if (count >= 100)
                                ret = false;
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取当前单据记录条数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        public static int GetcurrentBillCount(Context ctx, string formId)
        {
            string sqlcount = string.Empty;
            // SFC_InspectRecord and SFC_ProcessRecord share T_SFC_PROCESSINSPECT, told apart by
            // fformid, while the other two forms count their whole table.
            switch (formId)
            {
                case "SFC_AlertBill":
                    sqlcount = "select count(*) from T_SFC_ALERTBILL  ";
                    break;
                case "SFC_InspectRecord":
                    sqlcount = "select count(*) from T_SFC_PROCESSINSPECT where fformid ='SFC_InspectRecord' ";
                    break;
                case "SFC_ProcessRecord":
                    sqlcount = "select count(*) from T_SFC_PROCESSINSPECT where fformid ='SFC_ProcessRecord' ";
                    break;
                case "QM_InspectBill":
                    sqlcount = "select count(*) from T_QM_INSPECTBILL";
                    break;
            }
            return DBUtils.ExecuteScalar<int>(ctx, sqlcount, 0);
        }

        /// <summary>
        /// 保存时校验生产订单记录数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        public static void CheckOptRptLicense4Save(Kingdee.BOS.Context ctx, BeforeExecuteOperationTransaction e, long count)
        {
            // The form is fixed to PRD_MO, and the caller's count is the record cap passed on to
            // CheckFormRecordsCount.
            string formId = "PRD_MO";
            // As in CheckMoblieAvailable, the check runs only on demo builds with encryption
            // active, and only when ValidateOffline returns blank.
            if (MFGLicenseVerifier.IsDemoVersion(ctx) && !VerificationUtil.NonEncrypted)
            {
                //读取离线状态值判断
                string requestResult = MFGServiceFactory.GetSFSOfflineService(ctx).ValidateOffline(ctx);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(requestResult))
                {
                    try
                    {
                        //调用通用解决方案的校验
                        MFGLicenseVerifier.CheckFormRecordsCount(ctx, formId, count);
                    }
                    catch (Exception)
                    {
                        // The operation transaction is cancelled before the exception is rethrown
                        // with throw;, which keeps the original stack trace for the caller.
                        e.Cancel = true;
                        throw;
                    }
                }
            }
        }
    }
}
