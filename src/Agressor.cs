/// <summary>
/// Pairs a scene object with a threat score; each animal keeps a list of these as its aggro list.
/// </summary>
[System.Serializable]
public class Agressor
{
    public float agroPoints;
    public UnityEngine.GameObject obj;

    public Agressor(float _ap, UnityEngine.GameObject _go)
    {
        agroPoints = _ap;
        obj = _go;
    }
    public Agressor()
    {
        
    }
}
