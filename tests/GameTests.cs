using UnityEngine;
using Xunit;
using static Program;
using static UnityEngine.Object;

// The engine's state is static: one class, so the tests run one at a time.
public class GameTests
{
    public GameTests() => LoadMain();

    static GameManager Game => FindObjectOfType<GameManager>();

    // A good block at world x,y, screen pixel 300+100x, 500+100y.
    static Block Drop(float x, float y) =>
        Instantiate(FindObjectOfType<BlockSpawner>().blockPrefabs, new Vector2(x, y), Quaternion.identity).GetComponent<Block>();

    // Starts, scores points, then taps a red block.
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
        Tap(300, 500);
        Assert.False(Game.tapToStart.gameObject.activeSelf);
        Assert.False(block.isItGotHit);
        Wait(2.05f);
        Assert.InRange(FindObjectsOfType<Block>()[1].transform.position.y, 4.9f, 5);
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
    public void BestScoreIsShownAndKeptThroughARestart()
    {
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
