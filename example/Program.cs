// Does the Unity player's part: builds scene Main and plays it from typed commands.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Reads commands until Console.ReadLine returns null at end of input; the loop starts on an
    /// empty line, so the state is printed once before any command. After each command, even an
    /// unknown one, it prints the start prompt while shown, the score, the game-over line while
    /// that canvas is active, and the screen position and colour of every sprite and particle
    /// system.
    /// </summary>
    public static void Main()
    {
        LoadMain();
        for (string line = ""; line != null; line = Console.ReadLine()) {
            var game = FindObjectOfType<GameManager>();
            // The list pattern needs exactly three words, so "tap 300" falls through to the help
            // line; "tap 300 500" presses the screen centre, world 0,0.
            if (line.Split(' ') is ["tap", var left, var up] && float.TryParse(left, out float x) && float.TryParse(up, out float y)) {
                Tap(x, y);
            } else if (line.Split(' ') is ["wait", var time] && float.TryParse(time, out float seconds)) {
                Wait(seconds);
            } else if (line == "restart" && game.isGameOver) {
                game.RestartGame();
                // Looked up again so the lines below print from the GameManager the scene holds
                // after the restart.
                game = FindObjectOfType<GameManager>();
            } else if (line != "") {
                Console.WriteLine("tap X Y, wait SECONDS or restart");
            }
            Console.WriteLine((game.tapToStart.gameObject.activeSelf ? game.tapToStart.text + "  " : "") + "score " + game.scoreText.text);
            if (game.gameOverCanvas.gameObject.activeSelf) {
                Console.WriteLine("GAME OVER  score " + game.gameOverScoreText.text + "  best " + game.gameOverMaxScoreText.text);
            }
            foreach (var sprite in FindObjectsOfType<SpriteRenderer>()) {
                Console.WriteLine("block " + Camera.main.WorldToScreenPoint(sprite.transform.position) + " " + sprite.color);
            }
            foreach (var particles in FindObjectsOfType<ParticleSystem>()) {
                Console.WriteLine("explosion " + Camera.main.WorldToScreenPoint(particles.transform.position) + " " + particles.main.startColor);
            }
        }
    }

    // Scene Main as the editor holds it; the prefabs stay outside it.
    public static void LoadMain()
    {
        // The block prefab and its particle prefab are built before LoadScene, which empties
        // Engine.objects, so neither is a scene object that updates, moves or is listed. The scene
        // code captures this one block, so every reload reuses it.
        var block = new GameObject { tag = "Block" };
        block.AddComponent<Rigidbody2D>();
        block.AddComponent<SpriteRenderer>();
        block.AddComponent<BoxCollider2D>();
        block.AddComponent<Block>().explodingPrefab = new GameObject().AddComponent<ParticleSystem>().gameObject;
        SceneManager.scenes["Main"] = () => {
            var manager = new GameObject();
            var gameOver = new GameObject();
            manager.AddComponent<AudioSource>();
            manager.AddComponent<BlockSpawner>().blockPrefabs = block;
            var game = manager.AddComponent<GameManager>();
            game.scoreText = manager.AddComponent<Text>();
            game.tapToStart = new GameObject().AddComponent<Text>();
            game.tapToStart.text = "TAP TO START";
            game.gameOverCanvas = gameOver.AddComponent<Canvas>();
            game.gameOverScoreText = gameOver.AddComponent<Text>();
            game.gameOverMaxScoreText = gameOver.AddComponent<Text>();
            gameOver.SetActive(false);
        };
        SceneManager.LoadScene("Main");
    }

    // Presses the mouse at screen pixel x,y for one frame.
    public static void Tap(float x, float y)
    {
        // The leftButton setter records a press only on a change from false to true. So it is set
        // back to false after the frame, or the next Tap would raise no press.
        Input.mousePosition = new Vector2(x, y);
        Input.leftButton = true;
        Engine.Step(1f / 60);
        Input.leftButton = false;
    }

    public static void Wait(float seconds)
    {
        // The time is rounded to whole 60 Hz frames: 2.05 seconds gives 123 steps, and 0.008
        // seconds gives none.
        for (int i = 0; i < Math.Round(seconds * 60); i++) {
            Engine.Step(1f / 60);
        }
    }
}
