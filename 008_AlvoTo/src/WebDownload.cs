using System;
using System.Net;

namespace AlvoTo
{
    /// <summary>
    /// A WebClient whose requests give up after the given time (milliseconds).
    /// </summary>
    public class WebDownload : WebClient
    {
        private readonly int _timeout;

        public WebDownload(int timeout)
        {
            _timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request != null)
                request.Timeout = _timeout;
            return request;
        }
    }
}
