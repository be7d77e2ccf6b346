/*
 * A typed key-value settings store; the fallback passed to GetOrDefault defaults to default(T).
 */
namespace GasDetectionTraining.Platform
{
    public interface ISettings
    {
        T GetOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdate<T>(string key, T value);
        void Remove(string key);
    }
}
