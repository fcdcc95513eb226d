// Stand-in for the Unity engine's XR and scene packages: there is no headset here, so loading a
// device only records its name and the subsystems have nothing to start.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;
        public static string loadedDeviceName = "";

        public static void LoadDeviceByName(string deviceName)
        {
            loadedDeviceName = deviceName;
        }
    }
}

namespace UnityEngine.XR.Management
{
    public class XRManagerSettings
    {
        public void StartSubsystems()
        {
        }

        public void StopSubsystems()
        {
        }
    }

    public class XRGeneralSettings
    {
        public static XRGeneralSettings Instance { get; } = new XRGeneralSettings();
        public XRManagerSettings Manager { get; } = new XRManagerSettings();
    }
}

namespace UnityEngine.SceneManagement
{
    // Only so that M's using resolves; src/ loads no scene.
    public static class SceneManager
    {
    }
}
