/*
 * Sets the enemy and boss ID ranges on the GameManager of the same GameObject and changes the
 * backdrop sprite. In normal mode, zones 1 to 5 each get fixed ranges and the matching sprite.
 * Other IDs keep the previous ranges but still choose a sprite by their index. Endless mode uses
 * the widest ranges and a random sprite.
 */
using UnityEngine;

public class Zone : MonoBehaviour
{
    public GameManager gameManager;
    public SpriteRenderer currentZone;
    public Sprite[] zoneSprites;
    public int zoneID;

    public bool endlessMode = false;
    //assign zone[1] as the planet that appears at the beginning of the game
    // Use this for initialization
    void Start()
    {
        // Replaces any GameManager assigned in the Inspector, so this component must share its
        // GameObject with one.
        gameManager = GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeZone(int zoneID_)
    {
        if (!endlessMode)
        {
            //Lower and Upper limits for Enemy Spawn IDs
            //Lower and Upper limits for Boss Spawn IDs
            switch (zoneID_)
            {
                // Neighbouring zones share IDs at their edges, for example enemies 20–32 for zone
                // 1 and 30–47 for zone 2.
                case 1:
                    gameManager.enemyIDlower = 20;
                    gameManager.enemyIDupper = 32;
                    gameManager.bossIDlower = 1;
                    gameManager.bossIDupper = 2;
                    break;
                case 2:
                    gameManager.enemyIDlower = 30;
                    gameManager.enemyIDupper = 47;
                    gameManager.bossIDlower = 2;
                    gameManager.bossIDupper = 3;
                    break;
                case 3:
                    gameManager.enemyIDlower = 47;
                    gameManager.enemyIDupper = 62;
                    gameManager.bossIDlower = 3;
                    gameManager.bossIDupper = 4;
                    break;
                case 4:
                    gameManager.enemyIDlower = 54;
                    gameManager.enemyIDupper = 79;
                    gameManager.bossIDlower = 4;
                    gameManager.bossIDupper = 5;
                    break;
                case 5:
                    gameManager.enemyIDlower = 79;
                    gameManager.enemyIDupper = 120;
                    gameManager.bossIDlower = 5;
                    gameManager.bossIDupper = 8;
                    break;
            }

            // Sprites are indexed directly by zone ID, so zone 5 needs at least six entries.
            currentZone.sprite = zoneSprites[zoneID_];
            zoneID = zoneID_;
        }
        else
        {
            // Picks an index from 0 to 5, so zoneSprites needs at least six sprites. The sprite
            // shown can differ from the stored zoneID.
            int num = Random.Range(0, 6);

            // These ranges cover every normal-mode zone range.
            gameManager.enemyIDlower = 0;
            gameManager.enemyIDupper = 120;
            gameManager.bossIDlower = 0;
            gameManager.bossIDupper = 9;

            currentZone.sprite = zoneSprites[num];
            zoneID = zoneID_;
        }
    }
}
