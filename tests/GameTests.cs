/*
 * Checks the player and token logic on the stubbed engine: a spawned token picked up on contact, a
 * hard hit that drops the score as tokens until revival, and wrapping plus observer sync in the
 * repeating world. Stub objects, the clock and pending invokes are static, so each test sees what
 * earlier tests left behind.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void PlayerPicksUpSpawnedToken()
    {
        var player = Program.Player();
        var token = GameObject.Instantiate(player.tokenPrfb.gameObject).GetComponent<Token>();
        token.score = 4;
        player.Spawn(token.gameObject);

        // A bodiless object touching the token leaves it undestroyed; only the player's contact
        // takes it.
        Program.Hit(token.gameObject, new GameObject(), 1);
        Assert.True(token);
        Program.Hit(token.gameObject, player.gameObject, 1);
        Assert.Equal(player.startScore + 4, player.character.score);
        Assert.Equal(1 + token.rigbod.mass, player.rigbod.mass);
        Assert.False(token);
    }

    [Fact]
    public void HardHitDropsScoreAsTokensAndPlayerRevives()
    {
        var player = Program.Player();
        var character = player.character;
        var min = player.tokenPrfb.minScore;
        var velocity = player.rigbod.velocity;
        player.rigbod.mass = 3;
        player.OnStartServer(); // as a dedicated server
        character.score = 7.5f;

        var ball = new GameObject();
        ball.AddComponent<Rigidbody>().mass = 0.5f;
        // 0.5 × 40 = 20 stays below maxForce 25, so the score stays.
        Program.Hit(player.gameObject, ball, 40);
        Assert.Equal(7.5f, character.score);

        var before = GameObject.FindObjectsOfType<Token>();
        // The bodiless object gives 1 × 25 = 25, which is not below maxForce 25, so the strict <
        // makes this a hard hit.
        Program.Hit(player.gameObject, new GameObject(), 25);
        player.SpawnTokens(); // another observer's call
        // Tokens present before, including prefabs from other tests, are excluded, so only this
        // hit's drops are summed. A total of 7.5 means the extra SpawnTokens call did not drop the
        // score twice.
        var dropped = GameObject.FindObjectsOfType<Token>().Except(before).ToList();
        Assert.Equal(7.5f, dropped.Sum(t => t.score), 3);
        Assert.All(dropped, t =>
        {
            Assert.InRange(t.score, min, player.tokenPrfb.maxScore);
            Assert.Equal(Mathf.Sqrt(t.score / min), t.transform.localScale.x, 3);
            Assert.Equal(t.score / min, t.rigbod.mass, 3);
        });
        Assert.False(character.alive || player.gameObject.activeSelf);
        Assert.Equal(player.startScore, character.score);
        Assert.Equal(3, player.rigbod.mass);
        for (var i = 0; i < 100; i++)
            Assert.All(TokenSpawner.SetFromSum(7.5f, 1, 20), score => Assert.InRange(score, 1, 20));

        MonoBehaviour.Frame(player.reviveTime);
        Assert.True(character.alive && player.gameObject.activeSelf);
        Assert.NotEqual(velocity, player.rigbod.velocity);
    }

    [Fact]
    public void BodiesKeepInStepAcrossTheRepeatingWorld()
    {
        new GameObject().AddComponent<RepeatObject>().size = new Vector3(10, 10, 0);

        Assert.Equal(new Vector3(-4, 3, 7), RepeatObject.GetVirtualPos(Vector3.zero, new Vector3(6, 3, 7)));
        // On x, -3 - 4 = -7 wraps to 3, half of that is 1.5, and 4 + 1.5 = 5.5 wraps to -4.5.
        Assert.Equal(new Vector3(-4.5f, 0, 0), RepeatObject.GetNext(new Vector3(4, 0, 0), new Vector3(-3, 0, 0), 0.5f));

        // sent on the observer's next tick
        var sync = Program.Player().gameObject.GetComponent<SyncRigbod>();
        // ObserverSync is non-public, so reflection calls it; the tick passed is one past the
        // stub's Tick, which is Time.time × 30.
        typeof(SyncRigbod).GetMethod("ObserverSync", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(sync, new object[] { new Vector3(7, 0, 0), new Vector3(30, 0, 0), null, sync.TimeManager.Tick + 1, true, false });
        Assert.Equal(-4, sync.transform.position.x, 3);
    }
}
