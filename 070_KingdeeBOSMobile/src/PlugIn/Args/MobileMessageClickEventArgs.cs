/*
 * Arguments for a message-click event. They hand the given list of mobile message entities to
 * handlers through a read-only property.
 */
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class MobileMessageClickEventArgs : EventArgs
    {
        private List<MobileMessageEntity> mobileMessageList;

        /// <summary>
        /// 手机短信集合
        /// </summary>
        public MobileMessageClickEventArgs(List<MobileMessageEntity> mobileMessageList)
        {
            // Keeps the caller's list reference, so changes to that list are seen through
            // MobileMessageList.
            this.mobileMessageList = mobileMessageList;
        }

        public List<MobileMessageEntity> MobileMessageList
        {
            get
            {
                return mobileMessageList;
            }
        }
    }
}
