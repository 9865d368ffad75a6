/*
 * Per-user related-query display settings that can be locked. Once SetFrozen is called, either
 * property setter logs an error and throws a KDException before assigning, so the old value stays.
 * Convert2String and ConvertFormString round-trip the two public properties through Newtonsoft
 * JSON. The protected frozen flag is not written, so a parsed object starts unfrozen.
 */
using Kingdee.BOS.Log;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    [Serializable]
    public class RqUserParameter
    {
        private int _listPanelHeight;

        public int ListPanelHeight
        {
            get { return _listPanelHeight; }
            set { CheckSetVal(); _listPanelHeight = value; }
        }

        private bool _openBillInMainTab;

        public bool OpenBillInMainTab
        {
            get { return _openBillInMainTab; }
            set { CheckSetVal(); _openBillInMainTab = value; }
        }

        protected bool _isFrozen;

        public bool IsFrozen()
        {
            return _isFrozen;
        }

        /// <summary>
        /// No member shown here clears the flag, so freezing lasts for the life of the instance.
        /// </summary>
        public void SetFrozen()
        {
            _isFrozen = true;
        }

        protected void CheckSetVal()
        {
            if (_isFrozen)
            {
                var e = new InvalidOperationException("RqUserParameter CheckSetVal Error");
                Logger.Error(GetType().Name, "RqUserParameter CheckSetVal Error", e);
                throw new KDException(GetType().Name, "RqUserParameter CheckSetVal Error", e);
            }
        }

        public string Convert2String()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static RqUserParameter ConvertFormString(string strVal)
        {
            return JsonConvert.DeserializeObject<RqUserParameter>(strVal);
        }
        
    }
}
