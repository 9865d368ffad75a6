/*
 * Method-only attribute whose Secured flag starts true and can be turned off with a named
 * argument.
 */
using System;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    [AttributeUsage(AttributeTargets.Method)]
    public class KDSecuredServiceAttribute : Attribute
    {
        public KDSecuredServiceAttribute()
        {
            this.Secured = true;
        }

        public bool Secured { get; set; }
    }
}
