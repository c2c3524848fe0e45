// Stand-in for Mono.Android's ResourceIdManager: a no-op, as there are no Android resource ids to update off the device.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
