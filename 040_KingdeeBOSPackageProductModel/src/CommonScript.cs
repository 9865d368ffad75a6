/*
 * Wraps one DbScript of common scripts, which the constructor creates so a new instance starts
 * with one.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class CommonScript
    {
        public CommonScript()
        {
            CommonScripts = new DbScript();
        }

        public DbScript CommonScripts { get; set; }
    }
}
