/*
 * One to-do card entry for a user: its id, card type, parameter text and sequence.
 */
namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    public class H5ToDoListInfo
    {
        public string ID { get; set; }
        public string CardType { get; set; }
        public string Parameters { get; set; }
        public int Seq { get; set; }
        public long UserId { get; set; }
    }
}
