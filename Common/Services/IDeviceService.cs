/*
 * Offers a single check of whether a network connection is available.
 */
namespace RenbeRia.Silverlight.Play.Common.Services
{
    public interface IDeviceService
    {
        bool IsNetworkConnectionAvailable();
    }
}
