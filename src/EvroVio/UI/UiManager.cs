using EvroVio.Lua;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EvroVio.UI
{
    /// <summary>
    /// Makes the game's panels by name, under one UI root kept across scenes.
    /// </summary>
    public class UiManager : MonoBehaviour
    {
        private Transform uiRoot;

        public void Init()
        {
            if (uiRoot != null) return;
            var root = new GameObject("UIRoot");
            root.transform.SetParent(transform);
            root.AddComponent<EventSystem>();
            uiRoot = root.transform;
        }

        /// <summary>
        /// The prefab UI/name when there is one, else an empty object; a LuaUiPanel (script
        /// name) is added when it holds no panel. Args and ParentPanel are set before Awake.
        /// </summary>
        public UiPanel NewPanel(string panelName, object[] args, UiPanel parent)
        {
            GameObject prefab = SResources.Load<GameObject>("UI/" + panelName, LoadType.Assets);
            GameObject go;
            bool active = true;
            if (prefab != null)
            {
                active = prefab.activeSelf;
                prefab.SetActive(false);
                go = Instantiate(prefab);
                prefab.SetActive(active);
            }
            else
            {
                go = new GameObject();
                go.SetActive(false);
            }
            go.name = panelName;
            go.transform.SetParent(parent != null ? parent.transform : uiRoot);

            UiPanel panel = go.GetComponent<UiPanel>();
            if (panel == null)
            {
                panel = go.AddComponent<LuaUiPanel>();
            }
            panel.Args = args;
            panel.ParentPanel = parent;
            go.SetActive(active);
            return panel;
        }
    }
}
