/*
 * Checks TwoKeyDictionary lookups and removals by either key. It also checks that
 * PerfTransactionModule can run Init and Dispose on a bare HttpApplication. The method names
 * RevomeByKey1 and TryGetValueBykey2 are used as written.
 */
using Kingdee.BOS.Performance.Publisher;
using Xunit;

namespace Enterprise.Tests
{
    public class P019_PerformanceTests
    {
        [Fact]
        public void RemovingAValueKeepsTheLaterValuesReachableByEitherKey()
        {
            var dict = new TwoKeyDictionary<string, int, string>();
            dict.Add("a", 1, "A");
            dict.Add("b", 2, "B");
            dict.Add("c", 3, "C");
            // Removing "a" by its first key must leave "c" reachable by its second key 3. Removing
            // 2 by its second key must leave "c" reachable by "c", with one entry left.
            Assert.True(dict.RevomeByKey1("a"));
            string value;
            Assert.True(dict.TryGetValueBykey2(3, out value));
            Assert.Equal("C", value);
            Assert.True(dict.RevomeByKey2(2));
            Assert.True(dict.TryGetValueBykey1("c", out value));
            Assert.Equal("C", value);
            Assert.Equal(1, dict.Count);
        }

        [Fact]
        public void TheTransactionModuleStartsWhenItsSettingIsMissing()
        {
            var module = new PerfTransactionModule();
            // The test passes as long as Init and Dispose do not throw.
            module.Init(new System.Web.HttpApplication());
            module.Dispose();
        }
    }
}
