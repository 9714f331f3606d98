/*
 * Keeps the networked score and alive flag; AddScore adds points.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;

public class Character : NetworkBehaviour
{
    [SyncVar] public float score;
    [SyncVar] public bool alive = true;

    public void AddScore(float points) => score += points;
}
