/*
 * Offers a combo of sixteen report information codes, RN through FI. Each is stored as an EnumItem
 * whose Value is the short code and whose Caption is loaded text beginning with the same code. No
 * default is set in this class, so the ComboxPropertyDesc default applies.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ReportInfoTypePropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// 构造环境
        /// </summary>
        Dictionary<string, string> _itemDict = new Dictionary<string, string>();

        /// <summary>
        /// 初始化枚举项
        /// </summary>
        protected override void InitEnumItems()
        {
            // Items are appended after base initialization; all sixteen keys must stay distinct,
            // since Dictionary.Add throws on a repeat.
            base.InitEnumItems();

            _itemDict.Add("RN", ResManager.LoadKDString("RN 报表名称", "002410030040335", SubSystemType.GL)); //rptName
            // C here means currency, while other descriptors in this namespace use C for opening
            // figures, so the code alone does not fix its meaning without the descriptor.
            _itemDict.Add("C", ResManager.LoadKDString("C 币别", "002410030040320", SubSystemType.GL)); //currency
            _itemDict.Add("RC", ResManager.LoadKDString("RC 报表周期", "002410030040321", SubSystemType.GL)); //rptCycle
            _itemDict.Add("RY", ResManager.LoadKDString("RY 报表年度", "002410030040322", SubSystemType.GL)); //rptYear
            _itemDict.Add("RP", ResManager.LoadKDString("RP 报表期间", "002410030040323", SubSystemType.GL)); //rptPeriod
            _itemDict.Add("O", ResManager.LoadKDString("O 核算组织", "002410030040324", SubSystemType.GL)); //ORG
            _itemDict.Add("SD", ResManager.LoadKDString("SD 开始日期", "002410030040325", SubSystemType.GL)); //startDate
            _itemDict.Add("ED", ResManager.LoadKDString("ED 结束日期", "002410030040326", SubSystemType.GL)); //endDate
            _itemDict.Add("SP", ResManager.LoadKDString("SP 开始期间", "002410030040327", SubSystemType.GL)); //startPeriod
            _itemDict.Add("EP", ResManager.LoadKDString("EP 结束期间", "002410030040328", SubSystemType.GL)); //endPeriod
            _itemDict.Add("CR", ResManager.LoadKDString("CR 创建人", "002410030040329", SubSystemType.GL)); //creator
            _itemDict.Add("CS", ResManager.LoadKDString("CS 当前合并范围", "002410030040330", SubSystemType.GL)); //curScope
            _itemDict.Add("ON", ResManager.LoadKDString("ON 编制单位名称", "002410030040331", SubSystemType.GL)); //unitName
            _itemDict.Add("PC", ResManager.LoadKDString("PC 当前利润中心", "002410030040332", SubSystemType.GL)); //curProCenter
            _itemDict.Add("AB", ResManager.LoadKDString("AB 账簿", "002410030040333", SubSystemType.GL)); //accountBook
            _itemDict.Add("FI", ResManager.LoadKDString("FI 核算维度", "002410030040334", SubSystemType.GL)); //accountDimesion
            // Each entry yields one EnumItem, so Items gains sixteen entries per call.
            foreach (var item in _itemDict)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Value = item.Key;
                enumItem.Caption = new LocaleValue(item.Value);
                this.Items.Add(enumItem);
            }
        }
    }
}
