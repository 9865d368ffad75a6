/*
 * Declares a write-off match strategy: Initialize prepares it, and Match returns true or false for
 * one WriteOffMatchEventArgs.
 */
using IxbeNo.Core.MFG.PLN.WriteOff;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
    public interface IWriteOffMatchStrategy
    {
        void Initialize();

        /// <summary>
        /// 进行匹配
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        bool Match(WriteOffMatchEventArgs e);
    }
}
