using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's parts that the night creature drives: its health bar and the win layer, whose
/// object carries the Button that is enabled once the layer has faded in.
/// </summary>
public class CanvasController : MonoBehaviour
{
    public Image bigfootBar;
    public GameObject bigfootHpBar;
    public CanvasGroup winLayer;
}
