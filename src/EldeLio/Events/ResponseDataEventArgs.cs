/*
 * Pairs an HTTP status code with a typed response payload and turns the code into a pass/fail
 * check or a user-facing message.
 */
using System;
using System.Text;

namespace EldeLio.Events
{
    public class ResponseDataEventArgs<T> : EventArgs
    {
        public int StatusCode { get; private set; }
        public T Response { get; private set; }

        public ResponseDataEventArgs(int statusCode, T response)
        {
            StatusCode = statusCode;
            Response = response;
        }

        /// <summary>
        /// Only exactly 200 counts as success, so any other 2xx code is treated as a failure.
        /// </summary>
        public bool IsHttpSuccess()
        {
            return StatusCode == 200;
        }

        public string GetStatusCodeMessage()
        {
            StringBuilder sb = new StringBuilder();

            // -1 is this code's marker for no connection at all, so it gets its own wording; every
            // other code, including 200, reads as a failed request.
            if (StatusCode == -1)
            {
                sb.AppendFormat("Unable to connect \n\nHTTP status code: {0}", StatusCode);
            }
            else
            {
                sb.AppendFormat("Request failed \n\nHTTP status code: {0}", StatusCode);
            }

            return sb.ToString();
        }
    }
}
