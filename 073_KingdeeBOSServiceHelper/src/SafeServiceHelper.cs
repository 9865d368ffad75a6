using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Contracts;
using System;
using System.Collections.Generic;
namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Privacy policy service helper
    /// </summary>
    public class SafeServiceHelper
    {
        /// <summary>
        /// Get the privacy policy version of the given type
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetPrivacyPolicyVersion(Context ctx, int type)
        {
            // Every method in this class opens the privacy service, makes one call and closes it
            // in finally, including when the call throws.
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // The type is a plain int here, while the other lookups take PlicyType and
                // ProductType.
                return serv.GetPrivacyPolicyVersion(ctx, type);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Get the privacy policy version information
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type">policy type</param>
        /// <param name="protype">product type</param>
        /// <returns></returns>
        public static string GetPrivacyPolicyVersionInfo(Context ctx, PlicyType type, ProductType protype)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // Policy type and product type together select which version information is
                // returned.
                return serv.GetPrivacyPolicyVersionInfo(ctx, type, protype);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Update the privacy policy version of the given type
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        public static void UpdatePrivacyPolicyVersion(Context ctx, int type)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // Nothing is returned, so a failed update is seen by the caller only as an
                // exception.
                serv.UpdatePrivacyPolicyVersion(ctx,type);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Save the privacy policy information agreed by the user
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        public static void SavePrivacyPolicyInfo(Context ctx, PrivacyPolicyInfo info)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // The consent record is saved as given; the helper does not check any of its
                // fields first.
                serv.SavePrivacyPolicyInfo(ctx, info);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Get the privacy policy information of a user
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<PrivacyPolicyInfo> GetUserPrivacyPolicyInfo(Context ctx, long userId, PlicyType type, ProductType protype)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // The result is a list, so one user can have several stored policy records for the
                // same type pair.
                return serv.GetUserPrivacyPolicyInfo(ctx, userId, type, protype);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Get the privacy policy version the user agreed to
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="userId">user ID</param>
        /// <param name="type">policy type</param>
        /// <param name="protype">product type</param>
        /// <returns></returns>
        public static string GetUserAgreePlicyVersion(Context ctx, long userId, PlicyType type, ProductType protype)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // The version a user agreed to is looked up per user, policy type and product
                // type.
                return serv.GetUserAgreePlicyVersion(ctx, userId, type, protype);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Check whether the user agreed to the current privacy policy version
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="curVer">current version</param>
        /// <param name="type">policy type</param>
        /// <param name="protype">product type</param>
        /// <returns></returns>
        public static bool IsAgreeCurPrivacyPolicy(Context ctx, long userId, string curVer, PlicyType type, ProductType protype)
        {
            ISafeService serv = ServiceFactory.GetSafeService(ctx);
            try
            {
                // The comparison with curVer is made by the service; the caller supplies the
                // version it regards as current.
                return serv.IsAgreeCurPrivacyPolicy(ctx, userId, curVer, type, protype);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
    }
}
