/*
 * Platform services the shared code calls through: vibration with a 100 ms default, playing a
 * named file, backgrounding control, text file access and Wi-Fi locking.
 */
namespace GasDetectionTraining.Platform
{
    public interface IDeviceCapabilities
    {
        void Vibrate(int milliseconds = 100);
        void Play(string filename);
        void PreventBackgrounding();
        void PermitBackgrounding();
        string ReadTextFile(string fileName);
        void WriteTextFile(string fileName, string contents);
        void LockWifiManager();
        void ReleaseWifiManager();
    }
}
