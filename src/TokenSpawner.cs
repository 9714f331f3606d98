/*
 * Breaks a player into tokens on a hard hit: a collision failing the force test makes the server
 * split the character's score into spawned tokens, reset score, mass and alive flag, and call
 * Revive after reviveTime, which reactivates the object on the server and all observers.
 */
using System;
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;
using Random = UnityEngine.Random;
using FishNet.Connection;

public class TokenSpawner : NetworkBehaviour
{
    public Character character;
    public float fataliltyForce = 25;
    public Rigidbody rigbod;
    public Token tokenPrfb;
    public float maxInitVel = 2;
    public float reviveTime = 1;
    public float startScore = 5;
    private float startMass;
    public ForceHandler forceHandler;

    public override void OnStartServer()
    {
        base.OnStartServer();
        character.score = startScore;
        startMass = rigbod.mass;
    }
    
    void OnCollisionEnter(Collision collision)
    {
        // Hits from tokens never count as damage.
        if (collision.gameObject.CompareTag("token")) return;
        if (!forceHandler.TestForce(collision.rigidbody, collision.relativeVelocity))
        {
            SpawnTokens();
            gameObject.SetActive(false);
        }
    }

    [ServerRpc(RequireOwnership = false)]
    public void SpawnTokens()
    {
        if (!character.alive) return;
        var scores = SetFromSum(character.score, tokenPrfb.minScore, tokenPrfb.maxScore);
        
        foreach (var score in scores)
        {
            var newToken = Instantiate(tokenPrfb.gameObject).GetComponent<Token>();
            newToken.transform.position = transform.position;

            // Planar random spread of up to maxInitVel, added to the player's velocity.
            Vector3 rMod = Random.insideUnitCircle * maxInitVel;
            
            newToken.rigbod.velocity = rigbod.velocity + rMod;
            newToken.score = score;
            
            Spawn(newToken.gameObject);

        }
        
        character.score = startScore;
        character.alive = false;
        rigbod.mass = startMass;
        
        Invoke(nameof(Revive), reviveTime);
    }
    /// <summary>
    /// Splits sum into equal parts of a random count: sum 50, min 1, max 20 gives a count from 3 to
    /// 50, so a count of 5 yields five 10s; a sum of 0 yields an empty list.
    /// </summary>
    public static List<float> SetFromSum(float sum, float minVal, float maxVal)
    {
        var minLen = Mathf.CeilToInt(sum / maxVal);
        var  maxLen = Mathf.FloorToInt(sum / minVal);
        // Random.Range on ints excludes the upper bound, hence the +1.
        var len = Random.Range(minLen, maxLen + 1);
        List<float> vals = new List<float>();
        var each = sum / len;
        for (int i = 0; i < len; i++)
        {
            vals.Add(each);
        }
        return vals;
    }

    [ObserversRpc(RunLocally = true)]
    public void Revive()
    {
        character.alive = true;
        gameObject.SetActive(true);
    }
}
