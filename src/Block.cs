/*
 * Represents one falling colored block that either ends the game or adds to the score, depending
 * on how it leaves play. The spawner sets its color and fall speed right after creating it. A tap
 * routed through GameManager calls HitObject, which plays a burst effect and then either ends the
 * game for a bad block or scores the block's height. A good block that leaves the camera view
 * without being tapped also ends the game.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public Rigidbody2D myBody;
    public GameObject explodingPrefab;
    public bool isBadBlock;
    public Color color;
    public int fallSpeed = -1;
    public bool isItGotHit = false;
    public GameManager gameManager;
    void Awake(){
        myBody = GetComponent<Rigidbody2D>();
        gameManager = FindObjectOfType<GameManager>();
        Debug.Log("Fall Speed "+fallSpeed);
    }
    private void OnBecameInvisible()
    {
        // Missing a good block ends the game, while bad blocks may fall away freely.
        if (!isItGotHit && !isBadBlock) {
            gameManager.GameOver();
        }
        Destroy(gameObject);
    }

    public void SetFallSpeed(int fallSpeed) {
        Debug.Log("Set Fall Speed "+fallSpeed);
        this.fallSpeed = fallSpeed;
        myBody.velocity = new Vector2(myBody.velocity.y,fallSpeed);
    }

    public void SetBadBlockValueAndGenerateColor(bool isBadBlock){
        this.isBadBlock = isBadBlock;
        if (isBadBlock) {
           color = Color.red;
        } else {
           color = Random.ColorHSV(
           0f,1f, // hue range
                1f,1f, // saturation range
                0.5f,1f // value (brightness) range
           );
        }
        ApplyColor();
    }

    public void ApplyColor() {
        GetComponent<SpriteRenderer>().color = color;
    }

    public void HitObject() {
        isItGotHit = true;
        Debug.Log("HIT OBJECT");
        GameObject explodingParticle = Instantiate(explodingPrefab,this.transform.position, Quaternion.identity);
        var explodingMain = explodingParticle.GetComponent<ParticleSystem>().main;
        explodingMain.startColor = color;
        explodingParticle.GetComponent<ParticleSystem>().Play();
        // The effect is destroyed after two seconds on its own timer, because the block itself is
        // destroyed right below.
        Destroy(explodingParticle,2f);
        if (isBadBlock) {
            gameManager.GameOver();
        } else {
            // The score is the whole part of the y scale, so a scale of 2.7 adds 2.
            gameManager.IncreaseScore((int)transform.localScale.y);
        }
        Destroy(this.gameObject);

    }
}
