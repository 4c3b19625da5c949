/*
 * Tests the byte size formatting and HTML stripping extensions on fixed inputs.
 */
using MiroTro.Extensions;
using System.Globalization;
using System.Threading;
using Xunit;

namespace MiroTro.Tests
{
    public class HttpUtilityExtendedTests
    {
        [Fact]
        public void SizeSuffixStepsAndRoundsAndStripHtmlRemovesTags()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture makes the decimal separator a dot, and the finally block
            // restores the thread's culture for later tests.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("500.0 bytes", 500L.SizeSuffix(1));
                // 1023 bytes is 0.999 KB, and the test expects it as 1.0 KB rather than 1023.0
                // bytes.
                Assert.Equal("1.0 KB", 1023L.SizeSuffix(1));
                Assert.Equal("1.5 KB", 1536L.SizeSuffix(1));
                Assert.Equal("5 GB", (5L * 1024 * 1024 * 1024).SizeSuffix(0));
                Assert.Equal("-2.0 KB", (-2048L).SizeSuffix(1));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.Equal("Hallo Welt", "<p>Hallo <b>Welt</b></p>".StripHTML());
            // The tag's attribute follows a newline, and the whole tag must still be removed.
            Assert.Equal("Link", "<a\nhref=\"x\">Link</a>".StripHTML());
        }
    }
}
