/*
 * Gives a Button pressed feedback through methods wired to EventTrigger entries. On press it
 * multiplies the alpha of each Graphic collected under this object by buttonState.Alpha, swaps in
 * the Press sprite and scales to offPress. On release it divides the alpha back, restores the
 * Normal sprite and returns to offNormal. OnEnable resets the scale so the button starts at rest
 * size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(EventTrigger))]
public class ButtonPress : MonoBehaviour
{

    Graphic[] graphicsArray;
    public ButtonState buttonState;
    private Button button;
    /// <summary>
    /// Looked up lazily and cached; while no Button is found the getter repeats the lookup and
    /// returns null.
    /// </summary>
    public Button Btn
    {
        get
        {
            if (button == null)
            {
                button = transform.GetComponent<Button>();
            }
            return button;
        }
    }

    private void Awake()
    {
        // Collected once at Awake, so graphics added under the button later are not faded.
        graphicsArray = transform.GetComponentsInChildren<Graphic>();
    }


    private void OnEnable()
    {
        Btn.transform.localScale = Vector3.one * buttonState.offNormal;
    }

    public void OnPointerDown()
    {
        if (Btn != null)
        {
            if (Btn.interactable)
            {

                foreach (Graphic graphic in graphicsArray)
                {
                    var temp = graphic.color;
                    // With the default Alpha of 0.5, an alpha of 1 becomes 0.5 here and the
                    // division in OnPointerUp brings it back to 1.
                    graphic.color = new Color(temp.r, temp.g, temp.b, temp.a * buttonState.Alpha);
                }

                if (buttonState.Press != null)
                {
                    Btn.image.sprite = buttonState.Press;
                }
                // With the defaults the button shrinks to 0.8 of its size while held and returns
                // to 1 on release.
                Btn.transform.localScale = Vector3.one * buttonState.offPress;
            }

        }
    }

    public void OnPointerUp()
    {
        if (Btn != null)
        {
            if (Btn.interactable)
            {

                foreach (Graphic graphic in graphicsArray)
                {
                    var temp = graphic.color;
                    graphic.color = new Color(temp.r, temp.g, temp.b, temp.a / buttonState.Alpha);
                }

                if (buttonState.Normal != null)
                {
                    Btn.image.sprite = buttonState.Normal;
                }
                Btn.transform.localScale = Vector3.one * buttonState.offNormal;
            }

        }
    }
}

[Serializable]
public class ButtonState
{
    public Sprite Normal;
    public Sprite Press;
    /// <summary>
    /// Uniform scale factors applied to the button's transform at rest and while pressed.
    /// </summary>
    public float offNormal = 1;
    public float offPress = .8f;
    /// <summary>
    /// Multiplier for alpha on press and divisor on release.
    /// </summary>
    public float Alpha = .5f;
}
