/*
 * Offers a drop-down of five date layouts. Validate checks any entered format against a letter
 * pattern before the base checks run.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 日期格式参数描述
    /// </summary>
    public class DateFormatPropertyDesc : ComboxPropertyDesc
    {
        Dictionary<string, string> _itemDict = new Dictionary<string, string>();
        
        /// <summary>
        /// Adds one item per layout after the base items. Each layout string is both value and
        /// caption, so these captions are not localized. The dictionary is an instance field filled
        /// with Add, so this expects one call per instance.
        /// </summary>
        protected override void InitEnumItems()
        {
            base.InitEnumItems();           
            _itemDict.Add("YYYY-MM-DD", "YYYY-MM-DD");
            _itemDict.Add("YYYYMMDD", "YYYYMMDD");
            _itemDict.Add("YYYY/MM/DD", "YYYY/MM/DD");
            _itemDict.Add("MM/DD/YYYY", "MM/DD/YYYY");
            _itemDict.Add("DD/MM/YYYY", "DD/MM/YYYY");
   
            EnumItem item;
            foreach (var pair in _itemDict)
            {
                item = new EnumItem();
                item.Value = pair.Key;
                item.Caption = new LocaleValue(pair.Value);
                Items.Add(item);
            }
        }

        public override System.Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            string tmpValue;
            // Null or empty input becomes an empty string, which the pattern rejects because it
            // needs at least one Y, M or D letter.
            if (value.IsNullOrEmpty())
            {
                tmpValue = string.Empty;
            }
            else
            {
                tmpValue = value.ToString();
            }
            // Only the letters Y, M and D in either case, plus the separator characters in the
            // pattern, can match. YYYY-MM-DD passes; YYYY.MM.DD fails because a dot is allowed
            // nowhere.
            Match checkMatch = Regex.Match(tmpValue, "^[YyMmDd]+([-/\\]?[YyMmDd])*$");            
            if (!checkMatch.Success)
            {
                return new System.Tuple<bool, string>(false, ResManager.LoadKDString("请输入正确的日期格式!", "002410030020906", SubSystemType.REPORT));
            }
            // Only a value that has passed the pattern reaches the base validation.
            return base.Validate(adpter, value);
        } 
    }
}
