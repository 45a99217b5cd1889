// Stand-in for Unity's UI: UnityEngine.UI graphics, selectables and layout, plus Canvas (no Unity here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        private static Material defaultMaterial;

        /// <summary>Without a material of its own, the default UI material shared by every graphic, as in Unity.</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material) return m_Material;
                if (!defaultMaterial) defaultMaterial = new Material(new Shader { name = "UI/Default" });
                return defaultMaterial;
            }
            set { m_Material = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public Text()
        {
            color = new Color(0.196f, 0.196f, 0.196f, 1f);
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    /// <summary>As in Unity it takes the press itself, so a press on it does not go to a parent.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The Image beside it, which the editor makes the target graphic.</summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        /// <summary>
        /// Only the flag is read here; Unity also returns false when a parent CanvasGroup disallows
        /// interaction.
        /// </summary>
        public bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            Selected = this;
        }

        /// <summary>The selected object (the last one pressed or selected), as EventSystem keeps it.</summary>
        internal static Selectable Selected { get; private set; }

        /// <summary>
        /// Any pointer button selects here, while Unity's Selectable ignores presses that are not
        /// the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable()) Select();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>
        /// Any pointer button clicks here, whereas Unity invokes onClick only for the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Raises onValueChanged only when the value changes; in an active group, turning on turns the others off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group) m_Group.RegisterToggle(this);
            }
        }

        /// <summary>The group turns the others off (each raising false) before this one raises its own value.</summary>
        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>
        /// As with Button, any pointer button flips the toggle here; Unity reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [SerializeField] private List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>
        /// Unity throws when the toggle is not registered with the group, but this stub turns the
        /// others off regardless.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle && t) t.isOn = false;
            }
        }

        internal bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t && t.isOn);
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        public int characterLimit;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput;

        /// <summary>
        /// As in Unity, a new text goes through onValidateInput character by character and the
        /// character limit.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\t", "");
                if (m_Text == value) return;
                if (onValidateInput != null)
                {
                    string result = "";
                    int count = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
                    for (int i = 0; i < count; i++)
                    {
                        char c = onValidateInput(result, result.Length, value[i]);
                        if (c != 0) result += c;
                    }
                    m_Text = result;
                }
                else
                {
                    m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
                }
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        private float verticalPosition = 1f;

        /// <summary>1 is the top: the content's hidden height is scrolled by (1 - value).</summary>
        public float verticalNormalizedPosition
        {
            // The getter returns the last value set. Unity computes it from where the content sits
            // relative to the viewport, so moving the content directly changes it there but not
            // here.
            get { return verticalPosition; }
            set
            {
                verticalPosition = Mathf.Clamp01(value);
                if (!content) return;
                RectTransform view = viewport ? viewport : (RectTransform)transform;
                float hidden = Mathf.Max(0f, content.rect.height - view.rect.height);
                Vector2 p = content.anchoredPosition;
                content.anchoredPosition = new Vector2(p.x, (1f - verticalPosition) * hidden);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        internal abstract float Arrange(bool applyPositions);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    /// <summary>Stacks the active children from the top, spacing apart.</summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override float Arrange(bool applyPositions)
        {
            float total = 0f;
            float y = ((RectTransform)transform).rect.yMax;
            int n = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rt)) continue;
                float h = rt.rect.height;
                if (n > 0)
                {
                    total += spacing;
                    y -= spacing;
                }
                if (applyPositions) rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y - (1f - rt.pivot.y) * h);
                y -= h;
                total += h;
                n++;
            }
            return total;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode verticalFit = FitMode.PreferredSize;
    }

    public static class LayoutRebuilder
    {
        /// <summary>An enabled size fitter takes the layout's height, then the layout places the children.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            LayoutGroup layout = layoutRoot.GetComponent<LayoutGroup>();
            // Only this root's own layout group and fitter run here, while Unity also rebuilds the
            // layout groups nested below the root.
            if (!layout || !layout.enabled) return;
            ContentSizeFitter fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            if (fitter && fitter.enabled && fitter.verticalFit != ContentSizeFitter.FitMode.Unconstrained)
            {
                layoutRoot.sizeDelta = new Vector2(layoutRoot.sizeDelta.x, layout.Arrange(false));
            }
            layout.Arrange(true);
        }
    }
}
