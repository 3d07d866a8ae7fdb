// Stands in for PhotonView of the Photon PUN classic networking API: the network identity of
// an object and the way to call its RPCs. A plain stand-in: every player is in this process, so
// an RPC runs here at once for the targets it reaches.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The network identity of an object: id, owner, instantiation data, and RPC calls by name.
/// </summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    private static int lastViewID;
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    // Private, so a copy made by Instantiate starts without an id; PhotonNetwork sets them.
    private int id;
    private PhotonPlayer ownerPlayer;
    private object[] data;
    private bool runtimeInstantiated;

    /// <summary>
    /// The view's id, given the first time it is asked for (scene views: when they wake).
    /// </summary>
    public int viewID
    {
        get
        {
            if (id == 0)
            {
                lastViewID++;
                id = lastViewID;
                views[id] = this;
            }
            return id;
        }
    }

    /// <summary>
    /// The player who instantiated the object; null for scene views and scene objects.
    /// </summary>
    public PhotonPlayer owner
    {
        get { return ownerPlayer; }
    }

    public object[] instantiationData
    {
        get { return data; }
    }

    public bool isRuntimeInstantiated
    {
        get { return runtimeInstantiated; }
    }

    /// <summary>
    /// Owned by the local player, or a scene view while the local player is master.
    /// </summary>
    public bool isMine
    {
        get
        {
            if (ownerPlayer == null)
            {
                return PhotonNetwork.isMasterClient;
            }
            return ownerPlayer == PhotonNetwork.player;
        }
    }

    private void Awake()
    {
        int unused = viewID;
    }

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        if (views.TryGetValue(viewID, out view) && view != null)
        {
            return view;
        }
        return null;
    }

    /// <summary>
    /// Runs the [PunRPC] method of that name on the components of this object, when the target
    /// includes a player in this process (the local one).
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
        {
            parameters = new object[0];
        }

        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
        {
            return;
        }

        List<KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>> calls = new List<KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>>();

        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = FindRpcMethod(script.GetType(), methodName, parameters);
            if (method != null)
            {
                calls.Add(new KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>(script, method));
            }
        }

        if (calls.Count == 0)
        {
            Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName + " taking these " + parameters.Length + " arguments on " + gameObject.name);
            return;
        }

        foreach (KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo> call in calls)
        {
            try
            {
                call.Value.Invoke(call.Key, parameters);
            }
            catch (TargetInvocationException exception)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }

    private static MethodInfo FindRpcMethod(System.Type type, string methodName, object[] parameters)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        for (System.Type current = type; current != null; current = current.BaseType)
        {
            foreach (MethodInfo method in current.GetMethods(flags))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && ArgumentsFit(method.GetParameters(), parameters))
                {
                    return method;
                }
            }
        }

        return null;
    }

    private static bool ArgumentsFit(ParameterInfo[] expected, object[] parameters)
    {
        if (expected.Length != parameters.Length)
        {
            return false;
        }

        for (int i = 0; i < expected.Length; i++)
        {
            System.Type type = expected[i].ParameterType;
            if (parameters[i] == null)
            {
                if (type.IsValueType)
                {
                    return false;
                }
            }
            else if (!type.IsInstanceOfType(parameters[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Called by PhotonNetwork on each view of a new network copy, before it wakes.
    /// </summary>
    internal void SetInstantiated(PhotonPlayer newOwner, object[] instantiationData)
    {
        int unused = viewID;
        ownerPlayer = newOwner;
        data = instantiationData;
        runtimeInstantiated = true;
    }

    internal static void ResetViews()
    {
        lastViewID = 0;
        views.Clear();
    }
}
