/*
 * Pins the text ExceptionHelper produces for nested exceptions. The full details must reach inner
 * exceptions inside an AggregateException, including one nested in a second AggregateException.
 * The short form must join messages in a fixed layout.
 */
using System;
using Clear.Common;
using Xunit;

namespace ValbeVan.Tests.ClearCommon
{
    public class ExceptionHelperTests
    {
        [Fact]
        public void GetFullExceptionDetails_PrintsEveryInnerException()
        {
            var error = new AggregateException(
                new InvalidOperationException("sync failed", new TimeoutException("server slow")),
                new AggregateException(new ArgumentException("bad outlet")));

            var details = ExceptionHelper.GetFullExceptionDetails(error);

            Assert.Contains("System.InvalidOperationException: sync failed", details);
            Assert.Contains("--- Inner Exception ---" + Environment.NewLine + "System.TimeoutException: server slow", details);
            // Only the trailing dashes before the ArgumentException are matched, so the test does
            // not depend on the heading written for the nested aggregate.
            Assert.Contains("---" + Environment.NewLine + "System.ArgumentException: bad outlet", details);
        }

        [Fact]
        public void GetAllExceptionMessage_JoinsMessages()
        {
            var error = new InvalidOperationException("sync failed", new TimeoutException("server slow"));

            // The expected text uses a space, a bare \n and [INNER: ...], not Environment.NewLine.
            Assert.Equal("sync failed \n[INNER: server slow]", ExceptionHelper.GetAllExceptionMessage(error));
        }
    }
}
