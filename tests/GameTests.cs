/*
 * Drives scene Main through Program's LoadMain, Tap and Wait, then checks the state the
 * GameManager, BlockSpawner and Block scripts leave. xUnit builds a new instance for each test, so
 * the constructor reloads the scene, which clears the objects and pending Invokes. Engine.time,
 * the Input fields and PlayerPrefs carry over between tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;
using static UnityEngine.Object;

// The engine's state is static, so the tests stay in one class.
public class GameTests
{
    public GameTests() => LoadMain();

    static GameManager Game => FindObjectOfType<GameManager>();

    // A good block at world x,y, screen pixel 300+100x, 500+100y.
    static Block Drop(float x, float y) =>
        Instantiate(FindObjectOfType<BlockSpawner>().blockPrefabs, new Vector2(x, y), Quaternion.identity).GetComponent<Block>();

    /// <summary>
    /// One tap starts the game. Then the given number of good blocks and one last bad block are
    /// dropped at the centre and tapped in turn, so Round(3) is meant to end the game at score 3.
    /// </summary>
    static void Round(int points)
    {
        Tap(300, 500);
        for (int i = 0; i <= points; i++) {
            Drop(0, 0).isBadBlock = i == points;
            Tap(300, 500);
        }
    }

    [Fact]
    public void FirstTapOnlyStarts()
    {
        Assert.Equal("000000000", Game.scoreText.text);
        var block = Drop(0, 0);
        // The button stays held after this press, so the Tap below raises no new press. Only this
        // Step counts, and it only starts the game, leaving the block unhit.
        Input.leftButton = true;
        Engine.Step(0);
        Tap(300, 500);
        Assert.False(Game.tapToStart.gameObject.activeSelf);
        Assert.False(block.isItGotHit);
        Wait(2.05f);
        // Index 0 is the dropped block, so index 1 is the first spawned one, expected just below
        // the view's top edge at y 5.
        Assert.InRange(FindObjectsOfType<Block>()[1].transform.position.y, 4.9f, 5);
    }

    [Fact]
    public void SpawnerRules()
    {
        var spawner = FindObjectOfType<BlockSpawner>();
        for (int i = 1; i <= 100; i++) {
            spawner.SpawnRandomBlock();
            var block = FindObjectsOfType<Block>()[i - 1];
            Assert.Equal(spawner.fallSpeed, block.myBody.velocity.y);
            Assert.Equal(block.isBadBlock, block.GetComponent<SpriteRenderer>().color.Equals(Color.red));
            Assert.InRange(spawner.nextBlockToIncreaseFallSpeed - i, 1, 4);
            if (i == 3) {
                Assert.Equal(-2, spawner.fallSpeed);
            }
        }
        Assert.Equal(1, spawner.spawnDiffTime, 0.001f);
        Assert.InRange(FindObjectsOfType<Block>().Count(b => b.isBadBlock), 10, 50);
    }

    [Fact]
    public void TappedGoodBlocksBurstForPoints()
    {
        Tap(300, 500);
        var block = Drop(0, 0);
        block.SetBadBlockValueAndGenerateColor(false);
        // Both boxes hold the tap point, world 0,0: for the tall block, 2 x 0.5 is at most 1 and
        // at most 2.7. So one tap hits both blocks.
        Drop(0.5f, 0.5f).transform.localScale = new Vector2(1, 2.7f);
        Tap(300, 500);
        Assert.Equal("000000003", Game.scoreText.text);
        Assert.Equal(block.color, FindObjectOfType<ParticleSystem>().main.startColor);
        Wait(2.05f);
        Assert.Null(FindObjectOfType<ParticleSystem>());
        Drop(0, 0);
        // A touch instead of the mouse. The touches are emptied after the frame so that later
        // steps don't tap again.
        Input.touches = [new Touch { position = new Vector2(300, 500) }];
        Engine.Step(0);
        Input.touches = [];
        Assert.Equal("000000004", Game.scoreText.text);
    }

    [Fact]
    public void RedBlockTappedEndsTheGameAndSpawning()
    {
        Tap(300, 500);
        Wait(2.5f);
        Round(0);
        Assert.True(Game.gameOverCanvas.gameObject.activeSelf);
        Wait(5);
        Assert.Empty(FindObjectsOfType<Block>());
        var block = Drop(0, 0);
        Tap(300, 500);
        Assert.False(block.isItGotHit);
    }

    [Fact]
    public void OnlyAGoodBlockFallingOutOfViewEndsTheGame()
    {
        Tap(300, 500);
        // The block starts on the view's bottom edge. For a unit-high block, the 6 by 10 view test
        // keeps y no lower than -5.5, so it leaves the view once it has fallen half a unit.
        var red = Drop(0, -5);
        red.isBadBlock = true;
        red.SetFallSpeed(-1);
        Wait(1);
        Assert.Empty(FindObjectsOfType<Block>());
        Assert.False(Game.isGameOver);
        Drop(0, -5).SetFallSpeed(-1);
        Wait(1);
        Assert.True(Game.isGameOver);
    }

    [Fact]
    public void BestScoreIsShownAndKeptThroughARestart()
    {
        // Sets the best to a known 2, whatever earlier tests or a saved file left, so a score of 3
        // beats it.
        PlayerPrefs.SetInt("MAX_SCORE", 2);
        Round(3);
        Assert.Equal("000000003", Game.gameOverMaxScoreText.text);
        Game.RestartGame();
        Assert.True(Game.tapToStart.gameObject.activeSelf);
        Round(1);
        Assert.Equal("000000001", Game.gameOverScoreText.text);
        Assert.Equal("000000003", Game.gameOverMaxScoreText.text);
        Assert.Equal(3, PlayerPrefs.GetInt("MAX_SCORE", 0));
    }
}
