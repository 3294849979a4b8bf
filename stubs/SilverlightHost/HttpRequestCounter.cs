// Part of the plug-in stand-in: counts the program's HTTP requests in flight (HttpClient and
// WebClient both report through the framework's HTTP diagnostic events), so the host can wait for
// network calls to finish before it shows the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace SilverlightHost
{
    internal sealed class HttpRequestCounter : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private int inFlight;

        public HttpRequestCounter()
        {
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
