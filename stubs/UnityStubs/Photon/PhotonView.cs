// Stand-in for PUN classic's PhotonView, PunRPC, PhotonTargets and Photon.MonoBehaviour/PunBehaviour: RPCs run here or go to the other player.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets
{
    Others = 1,
    OthersBuffered = 4
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : MonoBehaviour
{
    private int id;

    // Setting the id registers the view, so RPCs from the other player reach it.
    public int viewID
    {
        get { return id; }
        set
        {
            id = value;
            PhotonNetwork.views[value] = this;
        }
    }

    // As PUN: nothing is sent outside a room.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            return;
        }
        PhotonCloud.ToOther(methodName, parameters);
    }

    // Runs the [PunRPC] method of that name on this object's scripts; false when none has it.
    internal bool Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length && x.IsDefined(typeof(PunRPC), false));
            if (m != null)
            {
                ParameterInfo[] ps = m.GetParameters();
                m.Invoke(script, args.Select((a, i) => ToType(a, ps[i].ParameterType)).ToArray());
                found = true;
            }
        }
        return found;
    }

    // Typed input comes as strings: "3" to int, "true" to bool, "A1,B2" (or "[A1,B2]") to string[].
    private static object ToType(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type == typeof(string[]))
        {
            return value.ToString().Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries);
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
    }
}
