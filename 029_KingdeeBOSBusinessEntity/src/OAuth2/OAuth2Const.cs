/*
 * Holds the OAuth2 client identifier and client secret as compile-time constants.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OAuth2
{
    public class OAuth2Const
    {
        public const String CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        public const String CLIENT_ID = "YOUR_CLIENT_ID";

    }
}
