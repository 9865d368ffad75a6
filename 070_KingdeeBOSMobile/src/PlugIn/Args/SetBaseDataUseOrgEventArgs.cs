/*
 * Arguments raised when an organization is set on a base-data control. Key is fixed at
 * construction. The single organization id and the multi-list id string have public setters, so
 * receivers can replace them.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    /// <summary>
    /// 设置基础资料控件组织时
    /// </summary>
    public class SetBaseDataUseOrgEventArgs : EventArgs
    {
        public string Key
        {
            get;
            private set;
        }
        public long UseOrgId
        {
            get;
            set;
        }

        public string MutilListUseOrgId
        {
            get;
            set;
        }
        public SetBaseDataUseOrgEventArgs(string key,long useOrgId,string mutilListUseOrgId)
        {
            this.Key = key;
            this.UseOrgId = useOrgId;
            this.MutilListUseOrgId = mutilListUseOrgId;
        }

      
    }
}
