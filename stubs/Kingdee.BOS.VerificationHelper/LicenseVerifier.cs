// Stand-in for the licence engine's licence, usage-term and form checks (Kingdee.BOS.VerificationHelper). No licence
// server or key is had here and none is made: every check refuses, as on a system with no licence — no application
// group, no authorised amount, no usage term, no feature.
using System;
using System.Collections.Generic;
using Kingdee.BOS.VerificationHelper.PlugIn;

namespace Kingdee.BOS.VerificationHelper
{
    /// <summary>The application group (and form) a licence check asks about.</summary>
    public class LicenseVerifierArgs
    {
        public LicenseVerifierArgs(string appGroupId, string formId)
        {
            this.AppGroupId = appGroupId;
            this.FormId = formId;
        }

        public string AppGroupId { get; private set; }

        public string FormId { get; private set; }
    }

    public static class VerificationUtil
    {
        /// <summary>Whether the licence may be read without its encryption: never here.</summary>
        public static bool NonEncrypted
        {
            get { return false; }
        }
    }
}

namespace Kingdee.BOS.VerificationHelper.Verifiers
{
    public static class LicenseVerifier
    {
        /// <summary>Refuses: no application group is licensed.</summary>
        public static bool IsHaveLicense(Context ctx, LicenseVerifierArgs args)
        {
            return false;
        }

        /// <summary>Refuses the subsystem: throws the licence exception a missing licence gives.</summary>
        public static void CheckSystemLicense(Context ctx, string systemId)
        {
            throw new KDExceptionLicense("LicenseVerifier", "The subsystem " + systemId + " is not licensed.");
        }

        /// <summary>Refuses the user's application group: throws the licence exception a missing licence gives.</summary>
        public static void CheckUserAppGroup(Context ctx, string userName, string appGroupId)
        {
            throw new KDExceptionLicense("LicenseVerifier", "The application group " + appGroupId + " is not licensed for " + userName + ".");
        }

        /// <summary>No amount is licensed for any application group.</summary>
        public static int GetAppGroupAmount(Context ctx, string appGroupId)
        {
            return 0;
        }

        /// <summary>With no licence every user is a view-only user.</summary>
        public static bool IsViewOnlyUser(Context ctx)
        {
            return true;
        }

        /// <summary>Refuses the operation to the view-only user: throws the licence exception a missing licence gives.</summary>
        public static void CheckViewOnlyOperation(Context ctx, string operationName)
        {
            throw new KDExceptionLicense("LicenseVerifier", "The operation " + operationName + " is not licensed for a view-only user.");
        }

        /// <summary>Refuses: no subsystem is licensed.</summary>
        public static bool IsHaveSystemLicense(Context ctx, string systemId)
        {
            return false;
        }

        /// <summary>No amount is authorised for any subsystem.</summary>
        public static int GetSystemAuthorizedAmount(Context ctx, string systemId)
        {
            return 0;
        }
    }

    public static class UsageTermVerifier
    {
        /// <summary>Refuses: no usage term is licensed on any date.</summary>
        public static LicVerificationResult Verify(Context ctx, DateTime date)
        {
            return new LicVerificationResult("The usage term is not licensed.", false);
        }
    }
}

namespace Kingdee.BOS.VerificationHelper.PlugIn
{
    /// <summary>A form's own licence check, called with the form being opened.</summary>
    public interface IFormLicVerifierService
    {
        LicVerificationResult Verify(Context ctx, VerifierArgs form);
    }

    public class VerifierArgs
    {
        public string FormId { get; set; }
    }

    public class LicVerificationResult
    {
        public LicVerificationResult(string message, bool successful)
        {
            this.Message = message;
            this.Successful = successful;
        }

        public string Message { get; private set; }

        public bool Successful { get; private set; }
    }
}

namespace Kingdee.BOS.VerificationHelper
{
    public static class MCloudExpireVerifier
    {
        /// <summary>
        /// The cloud version's service period after a successful login: no licence gives no period, so the login is
        /// turned into a failure with the reason (as an expired period would).
        /// </summary>
        public static void Verify(Context ctx, DateTime today, bool isAdminOrSubAdmin, Kingdee.BOS.Authentication.LoginResult loginResult)
        {
            if (loginResult == null)
            {
                return;
            }
            loginResult.LoginResultType = Kingdee.BOS.Authentication.LoginResultType.Failure;
            loginResult.Message = "The cloud service period is not licensed.";
        }
    }
}
