/*
 * Keeps one player data object per manager, stored as JSON under one PlayerPrefs key. Construction
 * loads it, or creates and saves a default; each save runs under a lock and raises
 * PlayerDataChanged.
 */
using System;
using Assets.Scripts.General;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public abstract class PlayerManagerBase<T> where T : PlayerDataBase, new()
    {
        private readonly object _saveLock = new object();

        protected PlayerManagerBase()
        {
            PlayerData = GetPlayerDataFromDisk();
            if (PlayerData == null)
            {
                PlayerData = new T();
                // No handler can be subscribed while the constructor runs, so this first save
                // raises the event to nobody.
                SavePlayerData();
            }
        }

        public event EventHandler PlayerDataChanged;

        protected T PlayerData { get; private set; }

        /// <summary>
        /// Called to save player progression to PlayerPrefs.
        /// </summary>
        public void SavePlayerData()
        {
            if (PlayerData == null)
                return;

            lock (_saveLock)
            {
                PlayerData.OnSave();

                // Set after OnSave, so this stamp replaces any version from OnSave or the assembly
                // version given at construction.
                PlayerData.Version = GlobalConstants.Version;
                PlayerPrefs.SetString("PlayerData", JsonConvert.SerializeObject(PlayerData));
                PlayerPrefs.Flush();

                if (PlayerDataChanged != null)
                    PlayerDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the current player's saved game data. Return null if there is none.
        /// </summary>
        public T GetPlayerDataFromDisk()
        {
            if (!PlayerPrefs.HasKey("PlayerData"))
                return null;

            var data = JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString("PlayerData"));
            // Stored JSON of "null" yields null here, which the constructor treats like a missing
            // key.
            if (data != null)
                data.OnLoad();

            return data;
        }
    }
}
