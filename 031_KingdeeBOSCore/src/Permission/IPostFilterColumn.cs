namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// define post analyze process filter column interface
    /// </summary>
    public interface IPostFilterColumn
    {
        /// <summary>
        /// filter column unique key
        /// </summary>
        string Id { get; }

        /// <summary>
        /// current column whethre is "and" operator
        /// </summary>
        bool IsAnd { get; }

        /// <summary>
        /// analyze results
        /// </summary>
        /// <param name="postContext"></param>
        /// <returns></returns>
        PostAnalysisColumnReult Analyze(PostAnalysisContext postContext);
    }
}
