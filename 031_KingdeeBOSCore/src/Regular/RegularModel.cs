/*
 * A rule definition as plain data: its id, number and name, the object it applies to, and an
 * integer subsystem id. It also holds ComConditionId and TarConditionId references and a
 * ChoseCondition string.
 */
namespace Kingdee.BOS.Core.Regular
{
    public class RegularModel
    {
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
        public string RegularObject
        {
            get;set;
        }
        public int SubSysid
        {
            get;set;
        }
        public string ComConditionId
        {
            get;set;
        }
        public string TarConditionId
        {
            get;set;
        }
        public string ChoseCondition
        {
            get;set;
        }
    }
}
