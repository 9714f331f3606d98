// Stand-in for the FishNet networking library; the process is the host: RPCs run where called.
using System;
using System.Linq;
using FishNet.Connection;
using FishNet.Managing.Timing;
using UnityEngine;

namespace FishNet.Connection { public class NetworkConnection { } }

namespace FishNet.Managing.Timing
{
    public class TimeManager
    {
        public ushort TickRate = 30;
        public uint Tick => (uint)(Time.time * TickRate);

        public double TimePassed(uint currentTick, uint previousTick) => ((double)currentTick - previousTick) / TickRate;
    }
}

namespace FishNet.Object.Synchronizing { public class SyncVarAttribute : Attribute { } }

namespace FishNet.CodeGenerating { }
namespace FishNet.Component.Observing { }

namespace FishNet.Object
{
    public class ServerRpcAttribute : Attribute { public bool RequireOwnership; }

    public class ObserversRpcAttribute : Attribute { public bool RunLocally; }

    public class NetworkBehaviour : MonoBehaviour
    {
        static readonly NetworkConnection host = new();
        static readonly TimeManager timeManager = new();

        public bool IsSpawned { get; private set; }
        public bool IsServer => IsSpawned;
        public NetworkConnection LocalConnection => host;
        public TimeManager TimeManager => timeManager;

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }

        /// <summary>
        /// Unlike FishNet's networked spawn, this stub only flags each NetworkBehaviour on the
        /// object as spawned, then runs OnStartServer and OnStartClient immediately.
        /// </summary>
        public void Spawn(GameObject obj)
        {
            var behaviours = obj.components.OfType<NetworkBehaviour>().ToList();
            behaviours.ForEach(behaviour => { behaviour.IsSpawned = true; behaviour.OnStartServer(); });
            behaviours.ForEach(behaviour => behaviour.OnStartClient());
        }

        public void Despawn(GameObject obj)
        {
            obj.SetActive(false);
            Destroy(obj);
        }
    }
}
