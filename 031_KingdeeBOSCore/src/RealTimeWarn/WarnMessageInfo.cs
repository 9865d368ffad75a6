/*
 * Links one wrapped warning row to a message id, a rule name and an integer model.
 */
namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnMessageInfo
    {
        public RLWarnData WarnData { get; set; }
        
        public int Model { get; set; }
        
        public string MessageId { get; set; }
        
        public string RuleName { get; set; }
    }
}
