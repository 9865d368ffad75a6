/*
 * Serializable entity holding one source field key, with an Id that generates itself when read.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using System;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /**********************移动端已废弃****************************/
    /// <summary>
    /// 记录“当前页面”详情字段，基础资料下推
    /// </summary>
    [Serializable]
    public class MSrcField
    {
        public MSrcField()
        {

        }

        protected string id;
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // Reading a null or empty id stores a new GUID so repeated reads agree; assigning
                // null or empty makes the next read create a fresh one.
                id = String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        [SimpleProperty]
        public string SrcKey { get; set; }

    }
}
