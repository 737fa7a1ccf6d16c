/*
 * Spawns blocks in a loop where each spawn schedules the next with Invoke until the game ends.
 * Each spawn shortens the delay a little and sometimes raises the fall speed. The block is placed
 * at a random x along the top edge of the camera view, and about 30% of blocks are bad.
 */
using UnityEngine;

public class BlockSpawner : MonoBehaviour
{
    public GameObject blockPrefabs;
    public bool isGameOver = false;
    public float spawnDiffTime = 2.0f;
    public int fallSpeed = -1;
    public int spawnedBlocks = 0;
    public int nextBlockToIncreaseFallSpeed = 3;

    public void StartSpawning() {
        Invoke("SpawnRandomBlock",spawnDiffTime);
    }

    public void SpawnRandomBlock() {
        spawnedBlocks += 1; // track how many blocks has been spawned - for more dynamic fun
        // When the count reaches the target, the next target is 1 to 4 blocks later because the
        // int Range excludes its max; at block 3 the next is 4 to 7, and blocks fall one unit
        // faster.
        if (nextBlockToIncreaseFallSpeed == spawnedBlocks) {
            nextBlockToIncreaseFallSpeed = Random.Range(spawnedBlocks+1,spawnedBlocks+5);
            fallSpeed -= 1;
        }
        spawnDiffTime -=0.01f;// generate time to spawn more dynamic

        // lets define the maxY for spawn random block position
        Vector2 bottomLeftPosition = Camera.main.ViewportToWorldPoint(new Vector2(0f,0f));
        Vector2 topRightPosition = Camera.main.ViewportToWorldPoint(new Vector2(1f,1f));
        Random.Range(20, 70);
        GameObject blockObj = Instantiate(blockPrefabs,new Vector2(Random.Range(bottomLeftPosition.x,topRightPosition.x),topRightPosition.y),Quaternion.identity);
        blockObj.GetComponent<Block>().SetBadBlockValueAndGenerateColor(DiceRandomBadBlock());
        blockObj.GetComponent<Block>().SetFallSpeed(fallSpeed);
        if (!isGameOver) {
            // Scheduling stops once CancelSpawnBlocks has set isGameOver.
            Invoke("SpawnRandomBlock",spawnDiffTime);
        }

    }

    public void CancelSpawnBlocks(){
        isGameOver = true;
        CancelInvoke("SpawnRandomBlock");
    }

    private bool DiceRandomBadBlock () {
        bool isBadBlockCreated = false;
        // Range(0,100) yields 0 to 99, so values 0 to 29 give a 30 in 100 chance.
        int valuePossibility = Random.Range(0,100);
        if (valuePossibility < 30) {
            isBadBlockCreated = true;
        }
        return isBadBlockCreated;
    }
}
