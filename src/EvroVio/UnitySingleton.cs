using EvroVio.Base;
using UnityEngine;

namespace EvroVio
{
    /// <summary>
    /// One T for the whole game: found in the scene or made on its own GameObject, kept across
    /// scene loads and registered in UnitySingleBuffer, whose Clear makes the next Instance new.
    /// </summary>
    public class UnitySingleton<T> where T : Component
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    Object.DontDestroyOnLoad(instance.gameObject);
                    UnitySingleBuffer.Add(instance.gameObject);
                }
                return instance;
            }
        }
    }
}
