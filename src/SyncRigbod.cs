/*
 * Replicates a rigidbody from the server to observers: Sync goes through ServerSync to the
 * ObserverSync broadcast, observers store an extrapolated target position, velocity and receive
 * tick, and Update moves the local body toward that target advanced by the time since.
 */
using FishNet.Connection;
using FishNet.Managing.Timing;
using FishNet.Object;
using UnityEngine;

public class SyncRigbod : NetworkBehaviour
{
    public Rigidbody rigbod;

    public override void OnStartServer()
    {
        base.OnStartServer();
        RandomizePos();
    }

    void Update()
    {
        // The server broadcasts every frame with serverOnly false, so plain clients accept the
        // update.
        if (IsServer) Sync(false, false);
        else
        {
            // Both being zero means nothing has been received yet, so the body is left alone.
            if (pos != Vector3.zero || vel != Vector3.zero)
            {
                var delta = (float)TimeManager.TimePassed(TimeManager.Tick, tick);

                // A speed of 1 snaps straight to the target; with interpolation it becomes a
                // per-frame fraction, e.g. interpolationSpeed 1 at a 0.016 s frame gives 0.016.
                var speed = 1f;
                if (interPolate)
                {
                    speed = interpolationSpeed * Time.deltaTime;
                }

                rigbod.velocity = (vel - rigbod.velocity) * speed + rigbod.velocity;
                transform.position =
                    RepeatObject.GetNext(transform.position, pos + vel * delta, speed);
            }
        }
    }
    [ObserversRpc]
    void ObserverSync(Vector3 pos, Vector3 newVelocity, NetworkConnection respConn, uint ranOnTick, bool setReal = false, bool serverOnly = true)
    {
        // Skips the sender's own copy, and when serverOnly is set, every non-server peer.
        if (LocalConnection == respConn || (serverOnly && !IsServer)) return;
        
        vel = newVelocity;
        // Tick difference in seconds: 6 ticks at a tick rate of 60 give 0.1 s, so the position is
        // moved ahead by 0.1 times the velocity.
        var delay = (int)(TimeManager.Tick - ranOnTick) / (float)TimeManager.TickRate;
        
        var virtPos = pos + delay * newVelocity;
        if (RepeatObject.center) virtPos = RepeatObject.GetVirtualPos(RepeatObject.center.transform.position, virtPos);
        
        this.pos = virtPos;

        tick = TimeManager.Tick;

        // setReal also sets the body directly instead of only the target.
        if (setReal)
        {
            transform.position = virtPos;
            rigbod.velocity = newVelocity;
        }
    }
    [ServerRpc(RequireOwnership = false)]
    void ServerSync(Vector3 pos, Vector3 velocity, NetworkConnection respConn, uint tick, bool setReal = false, bool serverOnly = true)
    {
        // The server relays only one connection until the window measured from ignoreStartTick has
        // passed; other senders are dropped meanwhile.
        if (ignorance)
        {
            var delta = TimeManager.TimePassed(TimeManager.Tick, ignoreStartTick);
            if (delta >= ignoreDuration) speakingConn = null;
            if (speakingConn != null && speakingConn != respConn) return;
            ignoreDuration = delta;
            speakingConn = respConn;
            ignoreStartTick = TimeManager.Tick;
        }

        ObserverSync(pos, velocity, respConn, tick, setReal, serverOnly);
    }
    public void Sync(bool setReal = false, bool serverOnly = true)
    {
        if (!doSync) return;
        ServerSync(transform.position, rigbod.velocity, LocalConnection, TimeManager.Tick, setReal, serverOnly);
    }
    private void OnEnable()
    {
        if (IsSpawned && IsServer)
        {
            RandomizePos();
        }
    }
    public void RandomizePos()
    {
        if (randomVel)
        {
            rigbod.velocity = Random.insideUnitCircle * maxVel;
            Sync(true);
        }
    }

    public bool doSync = true;
    public bool randomVel = true;
    public float maxVel = 20;
    public bool ignorance;
    private double ignoreDuration = 1;
    public float interpolationSpeed = 1;
    public bool interPolate = true;

    private uint ignoreStartTick;
    private NetworkConnection speakingConn;
    private uint tick;
    private Vector3 pos;
    private Vector3 vel;
}
