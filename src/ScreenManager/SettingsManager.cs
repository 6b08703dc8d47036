using Assets.Scripts.General;

namespace Assets.Scripts.ScreenManager
{
    // ReSharper disable once CheckNamespace
    internal class SettingsManager : Photon.MonoBehaviour
    {
    }
}
