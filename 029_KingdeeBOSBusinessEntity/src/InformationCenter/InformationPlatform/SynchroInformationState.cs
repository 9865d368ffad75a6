/*
 * Holds an app id, an app secret and a salt as plain strings.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.InformationPlatform
{
    public class SynchroInformationState
    {
        public string AppId { get; set; }

        public string AppSecret { get; set; }

        public string Salt { get; set; }
    }
}
