/*
 * License-related business exceptions. The not-bought variant also carries a module name, which it
 * takes either directly or from a license verification result.
 */
using System;

using Kingdee.BOS.Licence;

namespace Kingdee.BOS
{
    [Serializable]
    public class KDExceptionLicense : KDBusinessException
    {
        public KDExceptionLicense(string sCode, string sMessage)
            : base(sCode, sMessage)
        {
        }
    }

    public class KDNotBuyLicenseException : KDExceptionLicense
    {
        public KDNotBuyLicenseException(string code, string modulName, string message)
            : base(code, message)
        {
            this.ModulName = modulName;
        }

        /// <summary>
        /// The result's module id becomes the exception code, and the result's message becomes the
        /// exception text.
        /// </summary>
        public KDNotBuyLicenseException(Kingdee.BOS.Licence.VerifyResultInfo result)
            : base(result.ModulId, result.Message)
        {
            this.ModulName = result.ModulName;
        }


        public string ModulName { get; set; }
    }
}
