/*
 * Declares exception types named for parameter, package, activation, operator SMS, token and
 * device-unregistering failures, plus a device service that reports whether networking is up. Most
 * exceptions carry only a message from the caller, while the last two set their own fixed Polish
 * text for the user.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    /// <summary>
    /// Each message-only exception passes its text straight to Exception, so the code that throws
    /// it chooses the wording.
    /// </summary>
    public class ParamInputException : Exception
    {
        public ParamInputException(string msg) : base(msg) { }
    }

    public class PackageNotFoundException : Exception
    {
        public PackageNotFoundException(string msg) : base(msg) { }
    }

    public class TooFrequentActivationRequestException : Exception
    {
        public TooFrequentActivationRequestException(string msg) : base(msg) { }
    }

    public class ActivationInProgressException : Exception
    {
        public ActivationInProgressException(string msg) : base(msg) { }
    }

    public class ActivePromotionPackagesException : Exception
    {
        public ActivePromotionPackagesException(string msg) : base(msg) { }
    }

    public class PackageActiveException : Exception
    {
        public PackageActiveException(string msg) : base(msg) { }
    }

    public class SupportContactRequiredException : Exception
    {
        public SupportContactRequiredException(string msg) : base(msg) { }
    }

    public class OperatorErrorException : Exception
    {
        public OperatorErrorException(string msg) : base(msg) { }
    }

    public class UnknownErrorException : Exception
    {
        public UnknownErrorException(string msg) : base(msg) { }
    }

    public class OperatorSMSPasswordSendingException : Exception
    {
        public OperatorSMSPasswordSendingException(string msg) : base(msg) { }
    }

    public class OperatorSMSTokenSendingException : Exception
    {
        public OperatorSMSTokenSendingException(string msg) : base(msg) { }
    }

    public class WrongTokenException : Exception
    {
        public WrongTokenException(string msg) : base(msg) { }
    }

    /// <summary>
    /// Reports whether any network interface of the device is up.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public bool IsNetworkConnectionAvailable()
        {
            // The result reflects only the state of the local interfaces and does not test whether
            // a remote server can be reached, so requests can still fail after a true result.
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }
    }

    public class DeviceUnregisteringException : Exception
    {
        /// <summary>
        /// The fixed message says a wrong device identifier was given and asks the user to contact
        /// the helpline.
        /// </summary>
        public DeviceUnregisteringException() : base("Podany został błędnu identyfikator urządzenia. Proszę o kontakt z infolinią.") { }
    }

    public class UserNotFoundException : Exception
    {
        /// <summary>
        /// The fixed message says the user session has expired and asks the user to log in again
        /// and repeat device unregistering.
        /// </summary>
        public UserNotFoundException() : base("Sesja użytkownika wygasła - proszę ponownie zalogować się do aplikacji i wykonać procedure wyrejestrowania urządzenia.") { }
    }
}
