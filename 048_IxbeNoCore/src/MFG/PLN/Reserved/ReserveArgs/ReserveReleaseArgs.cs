/*
 * Arguments for releasing reserves: the rows to release, and a flag that stays false unless a
 * caller sets it.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    /// <summary>
    /// 取消预留参数
    /// </summary>
    public class ReserveReleaseArgs : ReserveArgs<ReleaseRowInfo>
    {
        bool _isReleaseStrongInv = false;
        /// <summary>
        /// 是否取消强制预留库存
        /// </summary>
        public bool IsReleaseStrongInv { get { return _isReleaseStrongInv; } set { _isReleaseStrongInv = value; } }
    }
}
