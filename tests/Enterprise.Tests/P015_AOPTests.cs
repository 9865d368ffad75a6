/*
 * Checks the caching interceptor that AOP<IPriceService> puts in front of PriceService. Calls
 * marked with UseCache are answered from a cache, kept apart per DBId, until
 * UseCacheManager.ClearCache drops a form or some of its records. Every call that reaches the
 * target raises Calls, and Next writes that count into the result. A repeated "#n" therefore means
 * the cache answered, and a new one means the target ran. Each test uses a fresh target and a
 * fresh context, so no cached entries carry over between tests.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.AOP;
using Xunit;

namespace Enterprise.Tests
{
    public class P015_AOPTests
    {
        /// <summary>
        /// The tests call only through this interface, and each method is one case for the
        /// interceptor: a form on the attribute, a form on a parameter, several forms, no
        /// attribute, no Context, and a list argument.
        /// </summary>
        public interface IPriceService
        {
            string Price(Context ctx, long materialId);
            string Unit(Context ctx, long unitId);
            string Mixed(Context ctx, long id);
            string Plain(Context ctx, long id);
            string NoContext(long id);
            string Batch(Context ctx, List<long> ids);
        }

        public class PriceService : IPriceService
        {
            /// <summary>
            /// The count of calls that actually reached the target, over the life of this instance.
            /// </summary>
            public int Calls;
            /// <summary>
            /// The pre-increment makes the first call number 1, so Next("price", 5) on a new
            /// instance gives "price5#1".
            /// </summary>
            private string Next(string what, long id) { return what + id + "#" + (++Calls); }

            [UseCache("bd_material")]
            public string Price(Context ctx, long materialId) { return Next("price", materialId); }

            /// <summary>
            /// No form is named on the attribute, so the form comes from BaseDataInfo on the
            /// parameter, and clearing record "7" of bd_unit drops only the entry for unitId 7.
            /// </summary>
            [UseCache]
            public string Unit(Context ctx, [BaseDataInfo("bd_unit")] long unitId) { return Next("unit", unitId); }

            /// <summary>
            /// The entry is tied to both forms, so clearing either one drops it.
            /// </summary>
            [UseCache("bd_a", "bd_b")]
            public string Mixed(Context ctx, long id) { return Next("mixed", id); }

            public string Plain(Context ctx, long id) { return Next("plain", id); }

            /// <summary>
            /// Marked for caching but has no Context, and the test expects every call to reach the
            /// target.
            /// </summary>
            [UseCache("bd_material")]
            public string NoContext(long id) { return Next("free", id); }

            /// <summary>
            /// The result depends only on the list's count, so any two lists of the same length
            /// differ only in the counter.
            /// </summary>
            [UseCache("bd_material")]
            public string Batch(Context ctx, List<long> ids) { return Next("batch", ids.Count); }
        }

        /// <summary>
        /// A new Guid per call gives each context its own DBId, so it starts with no cached
        /// entries.
        /// </summary>
        private static Context NewContext()
        {
            return new Context { DBId = "p015_" + Guid.NewGuid().ToString("N") };
        }

        [Fact]
        public void AMarkedCallIsInterceptedAndAnsweredFromTheCacheUntilItsFormIsCleared()
        {
            var target = new PriceService();
            IPriceService proxy = target.AOP<IPriceService>(typeof(IPriceService));
            Context ctx = NewContext();

            // Traced: the first call runs the target (#1), the repeat is served from the cache
            // (#1), and id 6 runs the target (#2).
            Assert.Equal("price5#1", proxy.Price(ctx, 5));
            Assert.Equal("price5#1", proxy.Price(ctx, 5));
            Assert.Equal("price6#2", proxy.Price(ctx, 6));
            // The same id under another DBId misses the cache and runs the target (#3).
            Assert.Equal("price5#3", proxy.Price(NewContext(), 5)); // another data centre has its own entries
            UseCacheManager.ClearCache(ctx, "bd_material");
            // After bd_material is cleared for ctx, the same call runs the target again (#4).
            Assert.Equal("price5#4", proxy.Price(ctx, 5));
        }

        [Fact]
        public void ListsWhoseElementsRunTogetherAlikeAreCachedApart()
        {
            var target = new PriceService();
            IPriceService proxy = target.AOP<IPriceService>(typeof(IPriceService));
            Context ctx = NewContext();

            // Joined without a separator, {1, 23} and {12, 3} both read "123". The second call
            // getting #2 shows the key keeps the two lists apart, and the third call getting #1
            // shows the first entry survives.
            Assert.Equal("batch2#1", proxy.Batch(ctx, new List<long> { 1, 23 }));
            Assert.Equal("batch2#2", proxy.Batch(ctx, new List<long> { 12, 3 }));
            Assert.Equal("batch2#1", proxy.Batch(ctx, new List<long> { 1, 23 }));
        }

        [Fact]
        public void UnmarkedCallsAndCallsWithoutAContextAlwaysReachTheTarget()
        {
            var target = new PriceService();
            IPriceService proxy = target.AOP<IPriceService>(typeof(IPriceService));
            Context ctx = NewContext();

            proxy.Plain(ctx, 1);
            proxy.Plain(ctx, 1);
            proxy.NoContext(1);
            proxy.NoContext(1);
            // Two Plain calls and two NoContext calls make four target runs, and any caching would
            // leave the count below 4.
            Assert.Equal(4, target.Calls);
        }

        [Fact]
        public void ClearingByRecordDropsOnlyThatRecordsEntriesAndEntriesOfSeveralFormsAreClearedByAnyOfThem()
        {
            var target = new PriceService();
            IPriceService proxy = target.AOP<IPriceService>(typeof(IPriceService));
            Context ctx = NewContext();
            // These three calls run the target as #1 (unit 7), #2 (unit 8) and #3 (mixed 1).
            proxy.Unit(ctx, 7);
            proxy.Unit(ctx, 8);
            proxy.Mixed(ctx, 1);

            // Only record "7" is dropped: unit 7 runs again as #4, while unit 8 still reads its
            // cached #2.
            UseCacheManager.ClearCache(ctx, "bd_unit", new List<string> { "7" });
            Assert.Equal("unit7#4", proxy.Unit(ctx, 7));
            Assert.Equal("unit8#2", proxy.Unit(ctx, 8));

            // Clearing bd_b alone drops Mixed's entry, so the target runs as #5.
            UseCacheManager.ClearCache(ctx, "bd_b");
            Assert.Equal("mixed1#5", proxy.Mixed(ctx, 1));
        }
    }
}
