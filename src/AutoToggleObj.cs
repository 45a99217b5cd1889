/*
 * Mirrors a Toggle onto two objects: "select" is active while the toggle is on and "unselect"
 * while it is off.
 */
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// 自动切换物体
/// </summary>
public class AutoToggleObj : MonoBehaviour
{
    private Toggle _toggle;
    public GameObject select;
    public GameObject unselect;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(OnValueChanged);
        // Applying the current value once makes both objects match the starting state, since the
        // listener fires only on later changes.
        OnValueChanged(_toggle.isOn);
    }


    private void OnValueChanged(bool isOn)
    {
        if (select)
        {
            select.SetActive(isOn);
        }

        if (unselect)
        {
            unselect.SetActive(!isOn);

        }

    }
}
