// A working replacement for Unity Netcode: the server and its clients in one process.
using System;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission
    {
        Everyone
    }

    public enum NetworkVariableWritePermission
    {
        Server
    }

    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkVariable<T>
    {
        private T _value;
        public Action<T, T> OnValueChanged;

        /// <summary>
        /// Both permissions are ignored, so clients can write Value too, unlike Netcode, where only
        /// the server writes a server-write variable.
        /// </summary>
        public NetworkVariable(T value, NetworkVariableReadPermission readPermission, NetworkVariableWritePermission writePermission)
        {
            _value = value;
        }

        public T Value
        {
            get => _value;
            set
            {
                var oldValue = _value;
                _value = value;
                if (!Equals(oldValue, value))
                {
                    OnValueChanged?.Invoke(oldValue, value);
                }
            }
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkBehaviour[] _clients;

        public bool IsServer { get; private set; }

        public virtual void OnNetworkSpawn()
        {
        }

        public virtual void OnNetworkDespawn()
        {
        }

        // This object becomes the server's, the given ones its client copies sharing its variables.
        public void Spawn(params NetworkBehaviour[] clients)
        {
            IsServer = true;
            _clients = clients;
            var type = GetType();
            foreach (var method in AccessTools.GetDeclaredMethods(type))
            {
                if (method.IsDefined(typeof(ClientRpcAttribute)) && Harmony.GetPatchInfo(method) == null)
                {
                    new Harmony("Unity.Netcode").Patch(method, new HarmonyMethod(typeof(NetworkBehaviour), nameof(RouteClientRpc)));
                }
            }
            OnNetworkSpawn();
            foreach (var client in clients)
            {
                foreach (var field in type.GetFields())
                {
                    // Public fields are copied by reference, so server and client share each
                    // NetworkVariable and its handlers instead of separately synced instances as
                    // in Netcode.
                    field.SetValue(client, field.GetValue(this));
                }
                client.OnNetworkSpawn();
            }
        }

        public void Despawn()
        {
            OnNetworkDespawn();
            foreach (var client in _clients)
            {
                client.OnNetworkDespawn();
            }
        }

        // On the server, runs the RPC on each client copy instead of its own body.
        private static bool RouteClientRpc(NetworkBehaviour __instance, MethodBase __originalMethod, object[] __args)
        {
            if (!__instance.IsServer)
            {
                return true;
            }
            foreach (var client in __instance._clients)
            {
                __originalMethod.Invoke(client, __args);
            }
            return false;
        }
    }
}
