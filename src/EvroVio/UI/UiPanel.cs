using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvroVio.UI
{
    /// <summary>
    /// A UI panel: its named UI components, its buttons wired to BtnClick, and its child panels.
    /// Args and ParentPanel are set by UiManager before Awake runs.
    /// </summary>
    public class UiPanel : BaseBehaviour
    {
        /// <summary>Name prefix of a descendant and the UI component it stands for.</summary>
        private static readonly Dictionary<string, Type> componentPrefixes = new Dictionary<string, Type>
        {
            { "Lab_", typeof(Text) },
            { "Btn_", typeof(Button) },
            { "Slider_", typeof(Slider) },
            { "Img_", typeof(Image) },
            { "RawImg_", typeof(RawImage) },
        };

        public object[] Args;
        public UiPanel ParentPanel;
        public Dictionary<string, Component> UIComponents = new Dictionary<string, Component>();

        private readonly Dictionary<string, UiPanel> childPanels = new Dictionary<string, UiPanel>();

        protected override void Awake()
        {
            base.Awake();
            CollectComponents(transform);
        }

        private void CollectComponents(Transform parent)
        {
            foreach (Transform child in parent)
            {
                // A nested panel keeps its own components.
                if (child.GetComponent<UiPanel>() != null) continue;
                foreach (var prefix in componentPrefixes)
                {
                    if (!child.name.StartsWith(prefix.Key)) continue;
                    Component component = child.GetComponent(prefix.Value);
                    if (component == null) continue;
                    UIComponents[child.name] = component;
                    if (component is Button button)
                    {
                        GameObject btn = child.gameObject;
                        button.onClick.AddListener(() => BtnClick(btn));
                    }
                }
                CollectComponents(child);
            }
        }

        public virtual void BtnClick(GameObject btn)
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the panel and its children. isAssetBundle tells a panel loaded from an asset
        /// bundle; panels here come from Resources, so there is no bundle to unload.
        /// </summary>
        public virtual void Close(bool isAssetBundle = true)
        {
            if (ParentPanel != null && ParentPanel.GetChildPanel(name) == this)
            {
                ParentPanel.childPanels.Remove(name);
            }
            Destroy(gameObject);
        }

        public UiPanel NewPanel(string panelName, object[] args)
        {
            return UnitySingleton<UiManager>.Instance.NewPanel(panelName, args, null);
        }

        public UiPanel NewChildPanel(string panelName, object[] args)
        {
            UiPanel panel = UnitySingleton<UiManager>.Instance.NewPanel(panelName, args, this);
            childPanels[panelName] = panel;
            return panel;
        }

        public UiPanel GetChildPanel(string panelName)
        {
            UiPanel panel;
            if (childPanels.TryGetValue(panelName, out panel) && panel != null)
            {
                return panel;
            }
            return null;
        }

        public void HideAllChildPanel()
        {
            foreach (var panel in childPanels.Values)
            {
                if (panel != null)
                {
                    panel.Hide();
                }
            }
        }
    }
}
