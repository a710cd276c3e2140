/*
 * Creates one instance of T with its parameterless constructor on the first read of Instance, then
 * returns that instance.
 */
using UnityEngine;

namespace MimeZa
{
    public class Singleton<T> where T : class, new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (null == s_instance)
                {
                    s_instance = new T();
                }

                return s_instance;
            }
        }
    }
}
