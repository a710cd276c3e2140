/*
 * Gives each component type T one shared instance that is kept across scene loads. Reading
 * Instance first uses the cached static, then searches the loaded scene, and only then builds a
 * new GameObject named after T and adds the component to it. Awake registers the first copy,
 * destroys the GameObject of any later duplicate, keeps the survivor alive across scene loads and
 * calls the overridable Init hook. OnDestroy and DestroyInstance clear the static, so the next
 * read finds or builds a fresh one.
 */
using UnityEngine;

namespace MimeZa
{
    public class MonoSingleton<T> : MonoBehaviour where T : Component
    {
        private static T _instance;

        public static T Instance
        {
            get { return GetInstance(); }
        }

        public static T GetInstance()
        {
            if (_instance == null)
            {
                var t = typeof(T);
                _instance = (T)FindObjectOfType(t);
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    // AddComponent runs Awake before it returns, so the new object is already
                    // registered, persistent and initialised when this line stores the same
                    // reference again.
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }

        public static void DestroyInstance()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
            }
            // Cleared at once because Destroy only takes effect at the end of the frame.
            _instance = null;
        }

        protected virtual void Awake()
        {
            // A duplicate removes its whole GameObject and skips the setup below. Destroy cannot
            // be used outside play mode, so DestroyImmediate is used there.
            if (_instance != null && _instance.gameObject != gameObject)
            {
                if (Application.isPlaying)
                {
                    Destroy(gameObject);
                }
                else
                {
                    DestroyImmediate(gameObject);
                }
                return;
            }
            else if (_instance == null)
            {
                _instance = GetComponent<T>();
            }

            DontDestroyOnLoad(gameObject);
            Init();
        }

        protected virtual void OnDestroy()
        {
            // Only the registered copy clears the static, so a destroyed duplicate leaves it
            // untouched.
            if (_instance != null && _instance.gameObject == gameObject)
            {
                _instance = null;
            }
        }

        public static bool HasInstance()
        {
            return _instance != null;
        }

        protected virtual void Init() { }
    }
}
