using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one inventory slot's item type, animation id and its button, highlight and status widgets.
/// </summary>
[System.Serializable]
public class Slot
{
    public Item.ItemType slotType;
    public int animationId;
    public Button slotButton;
    public Image backlight;
    public GameObject statusLight;
    public Text statusText;
}
