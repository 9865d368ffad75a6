/*
 * Attribute holding four boolean flags, set through its constructors or properties; the
 * parameterless form sets IsApiService true and the other three false.
 */
using System;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class ApiGatewayAttribute : Attribute
    {
        public ApiGatewayAttribute()
            : this(false, false, true, false)
        {
        }

        /// <summary>
        /// Only forceApi is required; omitted arguments default to deny false, isApi true and
        /// isInternalCall false, which matches the parameterless constructor.
        /// </summary>
        public ApiGatewayAttribute(bool forceApi, bool deny = false, bool isApi = true, bool isInternalCall = false)
        {
            this.ForceApiGateway = forceApi;
            this.Deny = deny;
            this.IsApiService = isApi;
            this.IsInternalCall = isInternalCall;
        }

        public bool IsApiService { get; set; }

        public bool ForceApiGateway { get; set; }

        public bool Deny { get; set; }

        public bool IsInternalCall { get; set; }
    }

}
