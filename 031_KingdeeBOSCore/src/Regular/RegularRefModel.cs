/*
 * Pairs an Sl-prefixed record (SlFid, SlBillNo, SlName) with the id, number and name of the rule
 * it refers to, all held as strings.
 */
namespace Kingdee.BOS.Core.Regular
{
    public class RegularRefModel
    {
        public string SlFid
        {
            get;set;
        }
        public string SlBillNo
        {
            get;set;
        }
        public string SlName
        {
            get;set;
        }
        public string RegularId
        {
            get;set;
        }
        public string RegularNumber
        {
            get;set;
        }
        public string RegularName
        {
            get;set;
        }
    }
}
