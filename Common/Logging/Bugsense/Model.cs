/*
 * Plain data classes for a crash report: Model groups client, request, exception, environment and
 * feedback parts, with the lower-case property names kept as they stand.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    public class Model
    {
        public Client client { get; set; }
        public Request request { get; set; }
        public MyException exception { get; set; }
        public MyEnvironment application_environment { get; set; }
        public Feedback feedback { get; set; }
    }

    public class Client
    {
        public String name { get; set; }
        public String version { get; set; }
    }

    /// <summary>
    /// Exception details, each kept as a plain string.
    /// </summary>
    public class MyException
    {
        public String message { get; set; }
        public String where { get; set; }
        public String klass { get; set; }
        public String backtrace { get; set; }
    }
}
