// Stand-in for Xam.Plugin.Connectivity: CrossConnectivity.Current.IsConnected, online unless the host sets it false.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected { get; set; } = true;
    }
}
