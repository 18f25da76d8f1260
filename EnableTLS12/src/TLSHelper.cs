/*
 * Sets process-wide ServicePointManager defaults for HTTP connections opened after the call.
 */
using System.Net;

namespace EnableTLS12 {
    public class TLSHelper {
        public void EnableTLS12() {
            ServicePointManager.Expect100Continue = true;
            // Assignment replaces the set, allowing only TLS 1.1 and 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
    }
}
