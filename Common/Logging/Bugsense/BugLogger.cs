/*
 * Sends crash reports and user feedback to a remote error-tracking endpoint as JSON over HTTP
 * POST. Log and Feedback each build a request with the API key header, take the body from
 * PrepareContent or PrepareFeedbackContent, and await the send through one shared static
 * HttpClient. Both builders fill the same Model graph of client, request, exception, environment
 * and feedback parts, then serialize it with Json.NET; only the values placed in it differ. The
 * response is never read, so to callers a rejected report looks the same as an accepted one.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    /// <summary>
    /// Builds crash and feedback reports as JSON for the error-tracking endpoint.
    /// </summary>
    public class BugLogger
    {
        /// <summary>
        /// Log and Feedback read the key and URL on every request, so changing either one affects
        /// both kinds of report.
        /// </summary>
        private static string bugsenseKey = "YOUR_BUGSENSE_API_KEY";
        private static string bugsenseUrl = "http://www.bugsense.com/api/errors";
        /// <summary>
        /// One client is reused for every report.
        /// </summary>
        private static HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Every exception inside is caught, so logging never fails the caller.
        /// </summary>
        public static async Task Log(Exception exception, String hash)
        {
            try
            {
                // A new request message is built on each call because an HttpRequestMessage cannot
                // be sent twice; only the client is reused.
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, bugsenseUrl);
                httpRequestMessage.Headers.Add("X-BugSense-Api-Key", bugsenseKey);
                // StringContent without encoding or media type arguments sends the JSON as UTF-8
                // with a text/plain content type.
                var content = new StringContent(PrepareContent(exception, hash));
                httpRequestMessage.Content = content;
                await httpClient.SendAsync(httpRequestMessage);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Builds the crash report, whose property names serialize unchanged as JSON field names.
        /// </summary>
        private static string PrepareContent(Exception exception, String hash)
        {
            var m = new Model();
            m.client = new Client()
                       {
                           version = Environment.Version.ToString(),
                           name = "Silverlight5"
                       };
            m.request = new Request()
                        {
                            custom_data = new CustomData()
                                          {
                                              feedback = "", hash = hash,
                                          }
                        };
            // backtrace holds the outer exception's trace, while where takes the innermost one
            // through GetBaseException, so for a wrapped error the two differ; each falls back to
            // fixed text when the exception was never thrown and has no trace.
            m.exception = new MyException()
                          {
                              message = exception.Message,
                              backtrace = exception.StackTrace ?? "no backtrace",

                              klass = exception.GetType().ToString(),
                              where = exception.GetBaseException().StackTrace ?? "no where"
                          };

            var os = Environment.OSVersion;
            // Joins platform and version with a bar, e.g. "Win32NT|6.1.7601.0".
            var version = String.Join("|", os.Platform.ToString(), os.Version.ToString());
            // uid is a fresh GUID for each report, so it links no two reports; the hash argument,
            // placed in both custom_data and feedback.email, is the only value here that can.
            m.application_environment = new MyEnvironment()
                                        {
                                            
                                            appver = AppVer.Version,
                                            appname = "RenbeRia PC",
                                            phone = "PC",
                                            osver = version,
                                            uid = Guid.NewGuid().ToString(),
                                        };
            m.feedback = new Feedback()
                         {
                             email = hash,
                             description = "",
                         };
            // Default serializer settings write null members as null rather than omitting them.
            string json = JsonConvert.SerializeObject(m);
            return json;
        }
        
        /// <summary>
        /// Posts user feedback; send failures are swallowed and the response is ignored.
        /// </summary>
        public static async Task Feedback(string feedback, String hash)
        {
            try
            {
                // Follows the same steps as Log, so a change to the request or headers there
                // should be made here too.
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, bugsenseUrl);
                httpRequestMessage.Headers.Add("X-BugSense-Api-Key", bugsenseKey);
                var content = new StringContent(PrepareFeedbackContent(feedback, hash));
                httpRequestMessage.Content = content;
                await httpClient.SendAsync(httpRequestMessage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same shape as a crash report, with "feedback" in the exception fields to tell it apart.
        /// </summary>
        private static string PrepareFeedbackContent(String feedbackMsg, String hash)
        {
            var m = new Model();
            m.client = new Client()
                       {
                           version = Environment.Version.ToString(),
                           name = "Silverlight5"
                       };
            m.request = new Request()
                        {
                            custom_data = new CustomData()
                                          {
                                              feedback = "feedback", hash = hash,
                                          }
                        };
            // backtrace carries the user's message, the same text that also goes into
            // feedback.description below.
            m.exception = new MyException()
                          {
                              message = "feedback",
                              backtrace = feedbackMsg,

                              klass = "feedback",
                              where = "feedback",
                          };

            var os = Environment.OSVersion;
            // Uses the same platform and version format as crash reports.
            var version = String.Join("|", os.Platform.ToString(), os.Version.ToString());
            m.application_environment = new MyEnvironment()
                                        {
                                            appver = AppVer.Version + "|" + "feedback",
                                            appname = "RenbeRia PC",
                                            phone = "PC",
                                            osver = version,
                                            uid = Guid.NewGuid().ToString(),
                                        };
            m.feedback = new Feedback()
                         {
                             email = hash,
                             description = feedbackMsg,
                         };
            string json = JsonConvert.SerializeObject(m);
            return json;
        }
    }
}
