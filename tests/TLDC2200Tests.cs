/*
 * Checks that a session call given an out-of-range operation mode fails with an ExternalException
 * that carries the driver's message and its negative status as ErrorCode.
 */
using System.Runtime.InteropServices;
using Thorlabs.TLDC2200_32.Interop;
using Xunit;

namespace DC2200Tests
{
    public class TLDC2200Tests
    {
        [Fact]
        public void StatusBelowZero_ThrowsExternalException_WithTheDriversMessageAndStatus()
        {
            using (TLDC2200 session = new TLDC2200(DC2200DeviceTests.Second, true, true))
            {
                ExternalException ex = Assert.Throws<ExternalException>(() => session.setOperationMode(7));

                Assert.Equal("The operation mode is outside 0 to 6", ex.Message);
                Assert.Equal(-1006, ex.ErrorCode);
            }
        }
    }
}
