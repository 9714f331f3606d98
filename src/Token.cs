/*
 * Collectible score token: the server may randomize its synced score, each client scales size and
 * mass from it, and touching a player asks the server to credit the score, add the token's mass to
 * the player and despawn it.
 */
using System;
using FishNet.Connection;
using FishNet.CodeGenerating;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using FishNet.Component.Observing;
using Random = UnityEngine.Random;

public class Token : NetworkBehaviour
{
    [SyncVar] public float score;
    
    public float minScore = 1;
    public float maxScore = 20;
    public bool randomizeScore;
    public Rigidbody rigbod;
    public bool increaseCharacterMass = true;
    public bool clientCollisions = true;

    public override void OnStartServer()
    {
        base.OnStartServer();
        if (randomizeScore) score = Random.Range(minScore, maxScore);
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        
        // start client scaling
        var scaleFactor = score / minScore;
        // A score of 4 with minScore 1 gives factor 4: mass times 4 and size times 2, the square
        // root, applied uniformly from the world x scale.
        var newScale = Mathf.Sqrt(scaleFactor);

        transform.localScale = (newScale * transform.lossyScale.x) * Vector3.one;
        rigbod.mass *= scaleFactor;
    }

    void OnCollisionEnter(Collision collision)
    {
        // With clientCollisions off, only the server handles touches.
        if (!clientCollisions && !IsServer) return;
        
        if (collision.gameObject.CompareTag("Player"))
        {
            var character = collision.gameObject.GetComponent<Character>();
            AddPoints(character);
            // Hidden locally at once; the two server RPCs do the scoring and despawn.
            gameObject.SetActive(false);
            DespawnToken(this);
        }
    }
    [ServerRpc(RequireOwnership = false)]
    public void DespawnToken(Token token) => Despawn(token.gameObject);

    [ServerRpc(RequireOwnership = false)]
    public void AddPoints(Character character)
    {
        // Dead or missing characters get no score or mass.
        if (character && character.alive)
        {
            character.AddScore(score);
            Despawn(gameObject);
            if (increaseCharacterMass)
            {
                var bod = character.gameObject.GetComponent<Rigidbody>();
                if (bod)
                {
                    bod.mass += rigbod.mass;
                }
            }
        }
    }
}
