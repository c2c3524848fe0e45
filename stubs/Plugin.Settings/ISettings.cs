// Stand-in for Xam.Plugins.Settings: the ISettings interface (2.x generic API).
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}
