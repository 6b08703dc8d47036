using System;
using System.Collections.Generic;

namespace Assets.Scripts.Common
{
    public static class ObjectPool
    {
        private static readonly Dictionary<Type, Stack<object>> PoolDictionary = new Dictionary<Type, Stack<object>>();
        private static readonly List<object> InUseObjects = new List<object>();

        /// <summary>
        /// Gets an instance of the object in the specified type
        /// </summary>
        /// <typeparam name="T">Type of the object to retrieve</typeparam>
        /// <returns>Instance of the specified type. Null if there are no objects in the pool of that type.</returns>
        public static T GetObject<T>() where T : class
        {
            var type = typeof(T);
            if (!PoolDictionary.ContainsKey(type))
                return null;

            if (PoolDictionary[type].Count == 0)
                return null;

            var result = PoolDictionary[type].Pop() as T;
            InUseObjects.Add(result);
            return result;
        }

        /// <summary>
        /// Stores the specified object to the pool for use later
        /// </summary>
        /// <typeparam name="T">Type of the object to store</typeparam>
        /// <param name="obj">Instance of the type to store</param>
        public static void Store<T>(T obj)
        {
            var type = obj.GetType();
            if (!PoolDictionary.ContainsKey(type))
                PoolDictionary.Add(type, new Stack<object>(50));

            if (!PoolDictionary[type].Contains(obj))
                PoolDictionary[type].Push(obj);

            InUseObjects.Remove(obj);
        }

        /// <summary>
        /// Releases all objects obtained via GetObject and stores them in the pool for later use.
        /// </summary>
        public static void Release()
        {
            var copy = new List<object>(InUseObjects);
            foreach (var inUseObject in copy)
                Store(inUseObject);
        }

        /// <summary>
        /// Clears all objects from the pool
        /// </summary>
        public static void Clear()
        {
            PoolDictionary.Clear();
            InUseObjects.Clear();
        }
    }
}
