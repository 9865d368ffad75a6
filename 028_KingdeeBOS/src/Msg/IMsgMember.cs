namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// Members expose only getters; Id is a string, not a number.
    /// </summary>
    public interface IMsgMember
    {
        /// <summary>
        /// Id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 姓名
        /// </summary>
        string Name { get; }
    }
}
