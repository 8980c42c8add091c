// A stand-in for Unity's UNet, not Unity itself. Commands and RPCs run where called (host mode).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer, isLocalPlayer;
        public virtual void OnStartLocalPlayer() {}
    }

    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public class CommandAttribute : Attribute {}
    public class ClientRpcAttribute : Attribute {}
    public class SyncListStruct<T> : List<T> where T : struct {}
}
