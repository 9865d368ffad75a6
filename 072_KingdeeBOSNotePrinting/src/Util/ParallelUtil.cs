/*
 * Runs an action over every item of a sequence with Parallel.ForEach under the given options, and
 * returns the elapsed time of the whole loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Kingdee.BOS.NotePrinting.Util
{
    static class ParallelUtil
    {
        public static TimeSpan ParallelAction<T>(ParallelOptions options, IEnumerable<T> source, Action<T> action)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            Parallel.ForEach(source, options
                , action);
            stopwatch.Stop();

            return stopwatch.Elapsed;
        }
    }
}
