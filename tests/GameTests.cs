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
}
