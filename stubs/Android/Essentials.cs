// Stand-in for Xamarin.Essentials' Connectivity: off the phone the real one throws, so the
// phone's network state is kept here. It is Internet until the device or a test sets it.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}
