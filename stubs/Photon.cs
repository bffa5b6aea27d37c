// Stand-in for Photon networking (PUN), written from what the game's scripts call. There is one
// client here: every RPC runs at once on this machine, and views are owned as the scene sets them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets { All }

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public bool isMine;
    public int ownerId;

    /// <summary>Calls the [PunRPC] method of that name on the components of this view's object.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
        {
            Engine.Call(behaviour, methodName, m => m.IsDefined(typeof(PunRPC)), parameters);
        }
    }
}

public static class PhotonNetwork
{
    public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
}
