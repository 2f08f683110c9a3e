/*
 * Sets the Image on the first child to the on or off sprite, based on the Toggle on the same
 * object. It does nothing unless both sprites are set.
 */
using UnityEngine.UI;
using UnityEngine;

class ToggleButton : MonoBehaviour
{
    public Sprite toggleOffSprite;
    public Sprite toggleOnSprite;

    public void updateImage()
    {
        Toggle _toggle = GetComponent<Toggle>();
        Image _toggleImage = transform.GetChild(0).GetComponent<Image>();

        if (toggleOnSprite != null && toggleOffSprite != null) {
            _toggleImage.sprite = _toggle.isOn ? toggleOnSprite : toggleOffSprite;
        }
    }

}
