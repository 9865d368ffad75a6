/*
 * Adds or deletes a card from its config, each returning a bool, and reports the shown column
 * count.
 */
namespace Kingdee.BOS.Core.Objects.CardLayout
{
    /// <summary>
    /// 卡片布局表单接口
    /// </summary>
    public interface IKDCardLayoutForm
    {
        bool AddCard(KDCardLayoutSignleConfig cardconfig);

        bool DeleteCard(KDCardLayoutSignleConfig cardconfig);

        int GetShowColumnNum();
    }
}
