/*
 * Swaps a fixed set of real names in text for generated pseudonyms and back again. The constructor
 * builds the name-to-pseudonym pairs once. The list methods then hand each non-blank element to
 * its own thread-pool task, which runs the private single-string replacer, and gather the results
 * by position. The blocking Done and Undo wrap the async versions and wait on them. Besides the
 * pair list, which the tasks only read, instances hold no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.AI.DataSecurity
{
    /// <summary>
    /// 假名化工具 -- 线程不安全！
    /// </summary>
    public class Pseudonymization
    {
        private struct PseudonymInfo
        {
            /// <summary>
            /// real name
            /// </summary>
            public string OriginalName { get; set; }

            /// <summary>
            /// pseudonym
            /// </summary>
            public string PseudonymName { get; set; }
        }

        /// <summary>
        /// Pairs are kept in the order names first appear; Done replaces in that order, Undo
        /// replaces longer pseudonyms first.
        /// </summary>
        private List<PseudonymInfo> _lstPseudonymInfos;

        /// <summary>
        /// 初始化实例
        /// </summary>
        /// <param name="originalNames">要脱敏的数据信息</param>
        /// <param name="prefix">假名的前缀字符</param>
        public Pseudonymization(List<string> originalNames, string prefix = "")
        {
            // A null list is rejected up front. An empty list yields an instance with no pairs,
            // whose replacers return text unchanged.
            if (originalNames == null)
            {
                throw new ArgumentNullException(nameof(originalNames));
            }

            // Duplicates are removed first so each distinct name gets exactly one pseudonym; for
            // example ["Alice", "Bob", "Alice"] with the default prefix gives Alice to User0 and
            // Bob to User1.
            originalNames = originalNames.Distinct().ToList();
            _lstPseudonymInfos = new List<PseudonymInfo>();

            // A null, empty or whitespace-only prefix falls back to "User".
            if (string.IsNullOrWhiteSpace(prefix))
            {
                prefix = "User";
            }

            for (int i = 0; i < originalNames.Count; i++)
            {
                // The suffix is the position in the de-duplicated list, so pseudonyms are the
                // prefix followed by 0, 1, 2 and so on.
                _lstPseudonymInfos.Add(
                    new PseudonymInfo()
                    {
                        OriginalName = originalNames[i],
                        PseudonymName = prefix + i.ToString(),
                    }
                );
            }
        }

        /// <summary>
        /// 真名转换为假名
        /// （没有检查重复！）
        /// </summary>
        /// <param name="inputs">原始数据</param>
        /// <returns>脱敏数据</returns>
        public List<string> Done(List<string> inputs)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            // The async work runs on a pool thread and the caller blocks on Result, so a failure
            // reaches the caller wrapped in an AggregateException rather than as the original
            // exception.
            List<string> res = Task.Run(async () => { return await DoneAsync(inputs); }).Result;
            return res;
        }

        /// <summary>
        /// 真名转换为假名
        /// （没有检查重复！）
        /// </summary>
        /// <param name="inputs">原始数据</param>
        /// <returns></returns>
        public async Task<List<string>> DoneAsync(List<string> inputs)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            if (inputs.Count == 0)
            {
                // An empty list is returned as the same instance, not a copy.
                return inputs;
            }

            // Results are written by index into a fixed-size array, so output order matches input
            // order whichever task finishes first.
            string[] outputs = new string[inputs.Count];
            List<Task> tsks = new List<Task>();
            for (int i = 0; i < inputs.Count; i++)
            {
                //提取内部类中的input副本，否则异步处理会出现数据发生改变！
                int index = i;
                string input = inputs[index];

                // Null, empty or whitespace-only entries get no task, so their slot in the
                // returned list stays null.
                if (string.IsNullOrWhiteSpace(input))
                {
                    continue;
                }

                tsks.Add(
                    Task.Run(() =>
                    {
                        // Each task writes only its own array slot, so no two tasks write the same
                        // element.
                        return outputs[index] = Done(input);
                    })
                );
            }

            try
            {
                // If any task faults, awaiting WhenAll rethrows its exception, which is logged and
                // passed on; results already produced by other tasks are then discarded.
                await Task.WhenAll(tsks);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", ex.Message, ex);

                throw;
            }

            return outputs.ToList();
        }

        /// <summary>
        /// 真名转换为假名
        /// (没有检查重复！)
        /// </summary>
        /// <param name="input">原始行</param>
        /// <returns>脱敏后的行</returns>
        private string Done(string input)
        {
            // StringBuilder.Replace is ordinal and case-sensitive and replaces every occurrence,
            // so "alice" is left alone when the pair is for "Alice".
            StringBuilder builder = new StringBuilder(input);
            foreach (PseudonymInfo info in _lstPseudonymInfos)
            {
                builder.Replace(info.OriginalName, info.PseudonymName);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 假名转换为真名
        /// </summary>
        /// <param name="inputs">脱敏数据</param>
        /// <returns>原始数据</returns>
        public List<string> Undo(List<string> inputs)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            // Uses the same blocking pattern as Done, so failures here also surface as an
            // AggregateException.
            List<string> res = Task.Run(async () => { return await UndoAsync(inputs); }).Result;
            return res;
        }

        /// <summary>
        /// 假名转换为真名
        /// </summary>
        /// <param name="inputs">脱敏数据</param>
        /// <returns>原始数据</returns>
        public async Task<List<string>> UndoAsync(List<string> inputs)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            if(inputs.Count == 0)
            {
                return inputs;
            }

            string[] outputs = new string[inputs.Count];
            List<Task> tsks = new List<Task>();
            for (int i = 0; i < inputs.Count; i++)
            {
                //提取内部类中的input副本，否则异步处理会出现数据发生改变！
                int index = i;
                string input = inputs[index];

                // Blank entries are skipped here too and come back as null.
                if (string.IsNullOrWhiteSpace(input))
                {
                    continue;
                }

                tsks.Add(
                    Task.Run(() =>
                    {
                        return outputs[index] = Undo(input);
                    })
                );
            }

            try
            {
                await Task.WhenAll(tsks);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", ex.Message, ex);

                throw;
            }

            return outputs.ToList();
        }

        /// <summary>
        /// 假名转换为真名
        /// </summary>
        /// <param name="input">脱敏行</param>
        /// <returns>原始行</returns>
        private string Undo(string input)
        {
            StringBuilder builder = new StringBuilder(input);
            foreach (PseudonymInfo info in _lstPseudonymInfos.OrderByDescending(p => p.PseudonymName.Length))
            {
                // Longer pseudonyms are replaced first, so "User1" never matches inside "User10".
                // Example: "User0 met User1" becomes "Alice met Bob".
                builder.Replace(info.PseudonymName, info.OriginalName);
            }

            return builder.ToString();
        }
    }
}
