using UnityEngine;

namespace EvroVio
{
    /// <summary>
    /// MonoBehaviour whose engine messages can be overridden; subclasses call the base first.
    /// </summary>
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void Update() { }
        protected virtual void FixedUpdate() { }
        protected virtual void LateUpdate() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }
}
