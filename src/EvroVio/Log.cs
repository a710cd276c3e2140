/*
 * Forwards info and error messages to Unity's Debug.Log and Debug.LogError.
 */
using UnityEngine;

namespace EvroVio
{
    public static class Log
    {
        public static void Info(object message)
        {
            Debug.Log(message);
        }

        public static void Error(object message)
        {
            Debug.LogError(message);
        }
    }
}
