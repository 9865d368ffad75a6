/*
 * Offers a drop-down for the cash-flow amount basis, with entries Z and Y and a default of Y.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CachFlowTakingTypePropertyDesc : ComboxPropertyDesc
    {
         Dictionary<string, string> _itemDict = new Dictionary<string, string>();
       
        /// <summary>
        /// Keeps the items base.InitEnumItems creates and adds one entry per dictionary pair, using
        /// the key as Value and the localized text as the caption. The dictionary is an instance
        /// field filled with Add, so this expects one call per instance.
        /// </summary>
        protected override void InitEnumItems()
        {
            base.InitEnumItems();           
            _itemDict.Add("Z", ResManager.LoadKDString("Z   折合本位币金额", "002410030021620", SubSystemType.REPORT));
            _itemDict.Add("Y", ResManager.LoadKDString("Y   原币金额", "002410030021621", SubSystemType.REPORT));

            
            EnumItem item;
            foreach (var pair in _itemDict)
            {
                item = new EnumItem();
                item.Value = pair.Key;
                item.Caption = new LocaleValue(pair.Value);
                Items.Add(item);
            }
        }
        
        /// <summary>
        /// Y must remain one of the added keys for this default to match an entry.
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return "Y";
            }
        }
    }
}
