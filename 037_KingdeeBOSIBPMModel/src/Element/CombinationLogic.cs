/*
 * Lists the member-selection combination values None, And, Or and Ex, numbered 0 to 3.
 */
namespace Kingdee.BOS.IBPM.Model.Element
{
    /// <summary>
    ///  成员选择集与对应
    /// </summary>
    public enum CombinationLogic
    {
       None=0,
       And=1,
       Or=2,
       Ex=3
    }
}
