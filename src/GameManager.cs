/*
 * Runs the game state. The first tap or click starts the spawner, and later taps raycast at the
 * touch point to hit any tagged blocks there. Blocks report back through IncreaseScore or
 * GameOver. GameOver saves the high score in PlayerPrefs, stops spawning, clears the blocks and
 * shows the end screen. RestartGame reloads the scene to reset everything. Scores are shown
 * zero-padded to nine digits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    public bool isGameRunning = false;
    public bool isGameOver = false;
    public int score=0;

    public Text tapToStart;
    public Text scoreText;

    public BlockSpawner blockSpawner;

    public Canvas gameOverCanvas;
    public Text gameOverScoreText;
    public Text gameOverMaxScoreText;

    public AudioSource audioSource;
    void Start()
    {
        audioSource=GetComponent<AudioSource>();
        // The spawner is taken from this same GameObject, replacing any value set in the
        // inspector.
        blockSpawner = GetComponent<BlockSpawner>();
        scoreText.text = score.ToString().PadLeft(9,'0');
    }

    public void GameOver() {
        // The stored best defaults to 0 on the first run and is only written when beaten, so
        // maxScore ends up as the larger of the two.
        int maxScore = PlayerPrefs.GetInt("MAX_SCORE",0);
        if (score > maxScore) {
            PlayerPrefs.SetInt("MAX_SCORE",score);
            PlayerPrefs.Save();
            maxScore = score;
        }
        isGameOver = true;
        blockSpawner.CancelSpawnBlocks();

        // destroy all blocks
        GameObject[] objectsToDestroy = GameObject.FindGameObjectsWithTag("Block");
        foreach(GameObject obj in objectsToDestroy) {
           Destroy(obj);
        }

        // show gameOverUI
        gameOverCanvas.gameObject.SetActive(true);
        // This copies the already padded score text instead of formatting the score again.
        gameOverScoreText.text = scoreText.text;
        gameOverMaxScoreText.text = maxScore.ToString().PadLeft(9,'0');

    }

    public void IncreaseScore(int scoreToIncrease){
        score+=scoreToIncrease;
        if (scoreText != null) {
            Debug.Log("Score Update "+score);
            scoreText.text = score.ToString().PadLeft(9,'0');
        }
    }

    public void RestartGame(){
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void Update(){
        Vector2 touchPoint = Vector2.zero;
        bool withTouchPoint = false;
        // Only the first touch counts, and only in its Began phase, so holding or dragging a
        // finger does not trigger again.
        if (Input.touchCount > 0) {

            Touch touch = Input.GetTouch(0);

            // Handle finger movements based on touch phase.
            switch (touch.phase) {

                // Record initial touch position.
                case TouchPhase.Began:
                    touchPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    withTouchPoint = true;
                    break;
            }
        }

        // if the user using a mouse
        if(Input.GetMouseButtonDown(0)){
            touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Debug.Log("MOUSE TOUCH WITH touch point "+touchPoint);
            withTouchPoint = true;
        }
        if (withTouchPoint) {
            // The tap that starts the game does not hit any blocks.
            if (isGameRunning == false) {
                Debug.Log("Start Game Click");
                blockSpawner.StartSpawning();
                isGameRunning = true;
                tapToStart.gameObject.SetActive(false);
            } else {
                if (!isGameOver) {
                    // A zero-length ray returns every collider that contains the point, so one tap
                    // hits all overlapping blocks and plays the sound once for each.
                    RaycastHit2D[] hits = Physics2D.RaycastAll(touchPoint, Vector2.zero, 0f);
                    if (hits.Length > 0) {
                        for (int i=0;i<hits.Length;i++) {
                            if (hits[i].collider.CompareTag("Block")) {// hit a block
                                audioSource.Play();
                                hits[i].collider.gameObject.GetComponent<Block>().HitObject();
                            }
                        }

                    }
                }
            }
        }


    }
}
