/*
 * Checks that EnableTLS12 sets the process-wide protocols to exactly TLS 1.1 plus 1.2 and enables
 * Expect100Continue.
 */
using System.Net;

using EnableTLS12;
using Xunit;

public class TLSHelperTests
{
    [Fact]
    public void EnableTLS12_OffersOnlyTls11AndTls12()
    {
        new TLSHelper().EnableTLS12();

        Assert.Equal(SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12, ServicePointManager.SecurityProtocol);
        Assert.True(ServicePointManager.Expect100Continue);
    }
}
