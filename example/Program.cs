/*
 * Assembles a token prefab and a player whose spawner and sync component share one Rigidbody, then
 * scripts a run on the stubbed engine. A spawned token worth 4 meets the player, a bodiless object
 * strikes the player at speed 30, and twelve 0.1-second frames pass. Print reports score, mass and
 * alive after each step.
 */
using System;
using System.Linq;
using UnityEngine;

// the engine's and the host's part
public static class Program
{
    public static TokenSpawner Player()
    {
        var prefab = new GameObject { tag = "token" };
        var token = prefab.AddComponent<Token>();
        token.rigbod = prefab.AddComponent<Rigidbody>();

        var player = new GameObject { tag = "Player" };
        var spawner = player.AddComponent<TokenSpawner>();
        spawner.rigbod = player.AddComponent<Rigidbody>();
        spawner.character = player.AddComponent<Character>();
        spawner.forceHandler = player.AddComponent<ForceHandler>();
        spawner.tokenPrfb = token;
        player.AddComponent<SyncRigbod>().rigbod = spawner.rigbod;
        spawner.Spawn(player);
        return spawner;
    }

    /// <summary>
    /// The collision's rigidbody is null when other has no Rigidbody, and the x-only relative
    /// velocity makes speed its magnitude.
    /// </summary>
    public static void Hit(GameObject target, GameObject other, float speed) =>
        target.SendMessage("OnCollisionEnter", new Collision { gameObject = other, rigidbody = other.GetComponent<Rigidbody>(), relativeVelocity = new Vector3(speed, 0, 0) });

    static void Main()
    {
        new GameObject().AddComponent<RepeatObject>().size = new Vector3(100, 100, 0);
        var player = Player();
        var token = GameObject.Instantiate(player.tokenPrfb.gameObject).GetComponent<Token>();
        token.score = 4;
        player.Spawn(token.gameObject);
        Hit(token.gameObject, player.gameObject, 1);
        Print("picked up a token of 4");
        // ForceHandler rates this as 1 × 30 = 30, which is not below its maxForce of 25.
        Hit(player.gameObject, new GameObject(), 30);
        Print("hit a wall, dropped " + string.Join(", ", GameObject.FindObjectsOfType<Token>().Where(t => t.IsSpawned).Select(t => $"{t.score:0.##}")));
        for (var frame = 0; frame < 12; frame++) MonoBehaviour.Frame(0.1f);
        Print($"revived, speed {player.rigbod.velocity.magnitude:0.##}");

        void Print(string step) => Console.WriteLine($"{step}: score {player.character.score}, mass {player.rigbod.mass}, alive {player.character.alive}");
    }
}
