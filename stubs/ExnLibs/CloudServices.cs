// Stands in for the maker's CloudServices library (the client of its web server). The server is not part of this
// version, so the client refuses with a clear message.
using System;

namespace CloudServices
{
    public class WebSrvc
    {
        public static WebSrvc GetWebSrvc() { return new WebSrvc(); }

        public bool IsServerAvailable()
        {
            throw new NotSupportedException("The maker's cloud services are not available in this version");
        }
    }
}
