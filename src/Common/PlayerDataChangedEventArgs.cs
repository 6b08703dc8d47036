/*
 * Event arguments holding the new and previous player data; the constructor takes the new value
 * first, then the old.
 */
using System;

namespace Assets.Scripts.Common
{
    public class PlayerDataChangedEventArgs<T> : EventArgs where T : PlayerDataBase
    {
        public PlayerDataChangedEventArgs(T newData, T oldData)
        {
            OldData = oldData;
            NewData = newData;
        }

        public T NewData { get; private set; }

        public T OldData { get; private set; }
    }
}
