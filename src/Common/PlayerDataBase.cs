using System.Reflection;

namespace Assets.Scripts.Common
{
    public abstract class PlayerDataBase
    {
        protected PlayerDataBase()
        {
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public string Version { get; set; }

        /// <summary>
        /// Called by the player manager's SavePlayerData method just before the data is saved
        /// </summary>
        public virtual void OnSave() { }

        /// <summary>
        /// Called by the player manager's GetPlayerDataFromDisk method just after the data is loaded
        /// </summary>
        public virtual void OnLoad() { }
    }
}
