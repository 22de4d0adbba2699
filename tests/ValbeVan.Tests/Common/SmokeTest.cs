using Xunit;

namespace ValbeVan.Tests.Common
{
    public class SmokeTest
    {
        [Fact]
        public void TestRunnerRuns() => Assert.True(true);
    }
}
