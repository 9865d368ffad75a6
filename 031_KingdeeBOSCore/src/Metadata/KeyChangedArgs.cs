/*
 * Event arguments for a key rename, holding the new and the previous key, both set once in the
 * constructor.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    #region ===类定义重构===
    public class KeyChangedArgs : EventArgs
    {
        /// <summary>
        /// The first argument is the new key and the second the old one.
        /// </summary>
        public KeyChangedArgs(string key, string oldKey)
        {
            NewKey = key;
            OldKey = oldKey;
        }


        public string NewKey
        {
            get;
            private set;
        }

        public string OldKey
        {
            get;
            private set;
        }
    }
    #endregion
}
