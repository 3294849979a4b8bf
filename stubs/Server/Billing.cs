// Stand-in for the remote TV service's billing: package activation by phone number in two steps. Step 1 answers
// an operation key; step 2 refuses the token (TOKEN_NOT_FOUND) while the stand-in is unpaid, which it is unless a
// test's own code has set TvServer.Paid. No money moves and no text message is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TvServiceStandIn
{
    public sealed partial class TvServer
    {
        private sealed class Activation
        {
            public string Msisdn;
            public string Package;
            public bool Confirmed;
        }

        private readonly Dictionary<string, Activation> activations = new Dictionary<string, Activation>();
        private int nextOperation;

        /// <summary>The confirmed activations so far, as "msisdn:package".</summary>
        public IReadOnlyList<string> ConfirmedActivations
        {
            get { lock (sync) { return activations.Values.Where(a => a.Confirmed).Select(a => a.Msisdn + ":" + a.Package).ToList(); } }
        }

        /// <summary>E17. Step 1: a phone number (9 to 11 digits) and one of the catalogue's codes give an operation key.</summary>
        private OperationKeyAnswer ActivationRequest(string msisdn, string package)
        {
            if (!IsMsisdn(msisdn))
            {
                return new OperationKeyAnswer { error = "INPUT_PARAMS_ERROR" };
            }
            if (!data.Packages.Any(p => p.code == package))
            {
                return new OperationKeyAnswer { error = "PACKAGE_NOT_FOUND" };
            }
            lock (sync)
            {
                nextOperation++;
                string key = "op-" + nextOperation;
                activations[key] = new Activation { Msisdn = msisdn, Package = package };
                return new OperationKeyAnswer { error = null, operationKey = key };
            }
        }

        /// <summary>E18. Step 2: the operation key of step 1 for the same number, and a token; accepted only when Paid.</summary>
        private ErrorAnswer ActivationConfirm(string msisdn, string operationKey, string token)
        {
            lock (sync)
            {
                Activation activation;
                if (!IsMsisdn(msisdn) || token.Length == 0 || !activations.TryGetValue(operationKey, out activation) || activation.Msisdn != msisdn)
                {
                    return new ErrorAnswer { error = "INPUT_PARAMS_ERROR" };
                }
                if (!Paid)
                {
                    return new ErrorAnswer { error = "TOKEN_NOT_FOUND" };
                }
                activation.Confirmed = true;
                return new ErrorAnswer { error = null };
            }
        }

        private static bool IsMsisdn(string msisdn)
        {
            return msisdn.Length >= 9 && msisdn.Length <= 11 && msisdn.All(char.IsAsciiDigit);
        }
    }
}
