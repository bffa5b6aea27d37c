/// <summary>
/// What a pickup holds: meat, or a trap that is armed while value is above 0.
/// </summary>
[System.Serializable]
public class Item
{
    public enum ItemType { Meat, Trap };
    public ItemType type;
    public int value;
}
