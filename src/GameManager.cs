/*
 * Runs the battle. It spawns a wave of enemies from enemyPrefabs into enemyParents, scales their
 * stats by the current wave, and spawns a single boss instead on every fifth wave. Update watches
 * for a cleared wave and spawns the next one. Enemy, Boss and party code call back through
 * AttackEnemy, AttackPartyMember, DisableEnemy and DisableBoss to change HP, credit gold and
 * refresh the health and attack bars. The enemies list is replaced on every spawn and emptied
 * during boss waves, and the UI methods address four enemy slots and three party members by
 * position. GameOver and WinGame freeze the fight and fill in the gold text, and
 * ContinueEndlessMode resumes spawning after a win.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public Upgrades upgrades;
    public PlayerData playerData;
    public Zone zone;
    public LevelManager levelManager;
    public AudioManager audioManager;

    public PartyMember[] partyMembers;

    public List<Enemy> enemies;
    public Boss boss;

    public GameObject[] enemyPrefabs;
    public GameObject[] bossPrefabs;
    public GameObject[] enemyParents;
    public GameObject bossParent;
    public Vector3[] enemySpawnPos;
    public Vector3 bossSpawnPos;

    public GameObject damageText;

    public Image enemyHealthbar;
    public Text enemyHealthText;

    public Image PM1Healthbar;
    public Text PM1HealthText;
    public Image PM2Healthbar;
    public Text PM2HealthText;
    public Image PM3Healthbar;
    public Text PM3HealthText;

    public Slide gameOverPanel;
    public Slide winGamePanel;
    public Text[] goldEarnedText;
    public Text goldEarnedThusFar;

    public Image[] enemyAttackBars;
    public Image[] enemyAttackBarBGs;
    public Image[] enemyHealthBars;
    public Image[] enemyHealthBarsBGs;
    public Image bossAttackBar;
    public Image bossAttackBarBG;
    public Image bossHealthBar;
    public Image bossHealthBarBG;

    public GameObject[] attackIndicators;

    public int wave; // How many waves the player has survived
    public int zoneWave; // How many waves this player has survived in the current zone, is reset when a boss is beaten
    public int bossCount;
    public int goldEarned;
    /// <summary>
    /// Prefab index range passed to Random.Range; the upper value is exclusive.
    /// </summary>
    public int enemyIDlower;
    public int enemyIDupper;
    public int bossIDlower;
    public int bossIDupper;

    public bool enemiesSpawned;
    /// <summary>
    /// When set, Update and SpawnEnemies keep producing waves even after gameWon is true.
    /// </summary>
    public bool endlessMode;

    public bool gameWon;
    /// <summary>
    /// Guards AddEarnedGold so the run's gold reaches upgrades only once.
    /// </summary>
    private bool goldAdded;

    void Awake() {}

    void Start()
    {
        enemies = new List<Enemy>();
        wave = 1;
        zoneWave = 1;

        // Random.Range excludes the upper bound, so regular enemies come from prefab indices
        // enemyIDlower to 18.
        enemyIDupper = 19;

        // The first wave spawns before upgrades, playerData and audioManager are looked up, so the
        // spawn path must not use them.
        SpawnEnemies(enemyIDlower, enemyIDupper);

        upgrades = FindObjectOfType<Upgrades>();
        playerData = FindObjectOfType<PlayerData>();
        audioManager = FindObjectOfType<AudioManager>();

        audioManager.musicTime = 205;
        audioManager.ChangeMusicTrack(1);

        zone = GetComponent<Zone>();

        SimplePool.Preload(damageText, 3);
    }

    void Update()
    {
        if (gameWon == false || endlessMode)
        {
            // Example: clearing wave 4 raises wave to 5, and SpawnEnemies then hands off to
            // SpawnBoss because 5 % 5 is 0. On a boss wave, the else branch only spawns a boss
            // when none is set.
            if (wave % 5 != 0)
            {
                // Relies on dead enemies holding exactly 0 HP. It reads four slots, so
                // enemySpawnPos, which sets the wave size, needs at least four entries.
                if (enemies[0].HP + enemies[1].HP + enemies[2].HP + enemies[3].HP == 0)
                {
                    wave++;
                    zoneWave++;
                    SpawnEnemies(enemyIDlower, enemyIDupper);
                }
            }
            else
            {
                if (!boss)
                {
                    SpawnBoss(bossIDlower, bossIDupper);
                }
            }
        }

        // Runs every frame, including after a win.
        UpdateEnemyAttackBars();
    }
    public void AttackEnemy(int enemyID, int damage)
    {
        enemies[enemyID].ModifyHealth(-damage);
        UpdateEnemyHealthbar();
    }
    public void AttackBoss(int damage)
    {
        boss.ModifyHealth(-damage);
        UpdateEnemyHealthbar();
    }
    public void AttackPartyMember(int partyID, int damage, bool canBleed)
    {
        partyMembers[partyID].ModifyHealth(-damage);

        // Bleed is a quarter of the hit, rounded down toward more damage. Damage 7 gives
        // floor(-1.75) = -2, any hit of 1 or more bleeds at least 1, and a hit of 0 gives no
        // bleed.
        if (canBleed && Mathf.FloorToInt(-damage / 4f) < 0)
        {
            partyMembers[partyID].DamageOverTime(Mathf.FloorToInt(-damage / 4f));
        }
        
        UpdatePartyHealthbars();
    }
    public void HealEnemy(int enemyID, int heal)
    {
        enemies[enemyID].ModifyHealth(heal);
        UpdateEnemyHealthbar();
    }
    public void HealPartyMember(int partyID, int heal)
    {
        partyMembers[partyID].ModifyHealth(heal);
    }
    public void HealOverTimePartyMember(int partyID, int heal)
    {
        partyMembers[partyID].HealOverTime(heal);
    }
    public void IncreasePartyHealth(float multiplier)
    {
        for (int i = 0; i < partyMembers.Length; i++)
        {
            // Rounds up: maxHP 100 with multiplier 0.1 becomes 110, and HP is refilled to the new
            // maximum.
            partyMembers[i].maxHP += Mathf.CeilToInt(partyMembers[i].maxHP * multiplier);
            partyMembers[i].HP = partyMembers[i].maxHP;
        }
        UpdatePartyHealthbars();
    }
    public void IncreasePartyAttackSpeed(float multiplier)
    {
        for (int i = 0; i < partyMembers.Length; i++)
        {
            // Lowers attackSpeed by that fraction of itself: 2.0 with multiplier 0.1 becomes 1.8.
            partyMembers[i].attackSpeed -= partyMembers[i].attackSpeed * multiplier;
        }
    }
    public void IncreasePartyDamage(float multiplier)
    {
        for (int i = 0; i < partyMembers.Length; i++)
        {
            // Rounds up: maxDamage 10 with multiplier 0.15 gains ceil(1.5) = 2 and becomes 12.
            partyMembers[i].maxDamage += Mathf.CeilToInt(partyMembers[i].maxDamage * multiplier);
        }
    }

    public void SpawnEnemies(int enemyIDlower_, int enemyIDupper_)
    {
        if (gameWon == false)
        {
            // From wave 90 on, outside this check, only boss prefab 8 spawns, because the upper
            // bound 9 is exclusive.
            if (wave < 90)
            {
                if (wave % 5 != 0)
                {
                    // A fresh list replaces the previous wave's references. Each enemies[i] below
                    // lines up with slot i of enemyParents, attackIndicators and the four bar
                    // arrays.
                    enemies = new List<Enemy>();
                    if (enemies.Count == 0)
                    {
                        for (int i = 0; i < enemySpawnPos.Length; i++)
                        {
                            int ranEnemy = Random.Range(enemyIDlower_, enemyIDupper_);

                            GameObject go = SimplePool.Spawn(enemyPrefabs[ranEnemy], Vector2.zero, Quaternion.identity);
                            enemies.Add(go.GetComponent<Enemy>());

                            enemies[i].ID = i;
                            enemies[i].transform.SetParent(enemyParents[i].transform);
                            enemies[i].attackIndicator = attackIndicators[i];

                            // GetRandID also moves this enemy's attack indicator, which is why
                            // attackIndicator is assigned first.
                            enemies[i].GetRandID();

                            // Compounds once for each wave reached. Example: maxHP 100 on wave 1
                            // gains ceil(100 × 0.015) = 2 and becomes 102. On wave 2 the next step
                            // adds ceil(102 × 0.015 × 1.025^-0.7 ≈ 1.50) = 2, giving 104. The
                            // falling power of 1.025 slows growth on later waves, and rounding up
                            // adds at least 1 to any positive stat each step.
                            for (int j = 0; j < wave; j++)
                            {
                                enemies[i].maxHP += Mathf.CeilToInt(enemies[i].maxHP * (0.015f * Mathf.Pow(1.025f, -0.7f * j)));
                                // HP grows by the same formula as maxHP, so an enemy that spawned
                                // at full health stays at full health.
                                enemies[i].HP += Mathf.CeilToInt(enemies[i].HP * (0.015f * Mathf.Pow(1.025f, -0.7f * j)));

                                enemies[i].maxDamage += Mathf.CeilToInt(enemies[i].maxDamage * (0.0125f * Mathf.Pow(1.025f, -0.65f * j)));

                                enemies[i].goldWorth += Mathf.CeilToInt(enemies[i].goldWorth * (0.005f * Mathf.Pow(1.025f, -0.5f * j)));
                            }

                            // Shows again the bars that DisableEnemy hid for this slot.
                            enemyAttackBars[i].enabled = true;
                            enemyAttackBarBGs[i].enabled = true;
                            enemyHealthBars[i].enabled = true;
                            enemyHealthBarsBGs[i].enabled = true;
                        }
                    }
                    else
                    {
                        print("There are still enemies present");
                    }
                }
                else
                {
                    SpawnBoss(bossIDlower, bossIDupper);
                }
            }
            else
            {
                SpawnBoss(8, 9);
            }
        }

        // Runs whenever endlessMode is set and has no wave cap, so after a win, regular waves keep
        // coming with a boss on every fifth wave.
        if (endlessMode)
        {
            if (wave % 5 != 0)
            {
                enemies = new List<Enemy>();
                if (enemies.Count == 0)
                {
                    for (int i = 0; i < enemySpawnPos.Length; i++)
                    {
                        int ranEnemy = Random.Range(enemyIDlower_, enemyIDupper_);

                        GameObject go = SimplePool.Spawn(enemyPrefabs[ranEnemy], Vector2.zero, Quaternion.identity);
                        enemies.Add(go.GetComponent<Enemy>());

                        enemies[i].ID = i;
                        enemies[i].transform.SetParent(enemyParents[i].transform);
                        enemies[i].attackIndicator = attackIndicators[i];

                        enemies[i].GetRandID();

                        for (int j = 0; j < wave; j++)
                        {
                            enemies[i].maxHP += Mathf.CeilToInt(enemies[i].maxHP * (0.015f * Mathf.Pow(1.025f, -0.7f * j)));
                            enemies[i].HP += Mathf.CeilToInt(enemies[i].HP * (0.015f * Mathf.Pow(1.025f, -0.7f * j)));

                            enemies[i].maxDamage += Mathf.CeilToInt(enemies[i].maxDamage * (0.0125f * Mathf.Pow(1.025f, -0.65f * j)));

                            enemies[i].goldWorth += Mathf.CeilToInt(enemies[i].goldWorth * (0.005f * Mathf.Pow(1.025f, -0.5f * j)));
                        }

                        enemyAttackBars[i].enabled = true;
                        enemyAttackBarBGs[i].enabled = true;
                        enemyHealthBars[i].enabled = true;
                        enemyHealthBarsBGs[i].enabled = true;
                    }
                }
                else
                {
                    print("There are still enemies present");
                }
            }
            else
            {
                SpawnBoss(bossIDlower, bossIDupper);
            }
        }

        // UpdateEnemyHealthbar shows the boss when one is set, and otherwise the sum over the four
        // enemy slots.
        UpdateEnemyHealthbar();
        UpdateEnemyPos();
    }
    public void SpawnBoss(int bossIDlower_, int bossIDupper_)
    {
        boss = null;

        // Boss prefab index drawn with an exclusive upper bound, like the enemy draw.
        int ranBoss = Random.Range(bossIDlower_, bossIDupper_);

        GameObject b = SimplePool.Spawn(bossPrefabs[ranBoss], Vector2.zero, Quaternion.identity);
        boss = b.GetComponent<Boss>();

        b.transform.SetParent(bossParent.transform);

        // Bosses use attackIndicators 7 and 8, apart from the slots used by regular enemies.
        boss.attackIndicator1 = attackIndicators[7];
        boss.attackIndicator2 = attackIndicators[8];

        boss.GetRandID();

        // Same compounding as regular enemies, but faster: the first step adds 2% HP, 1.5% damage
        // and 1.25% gold, against 1.5%, 1.25% and 0.5% for regular enemies.
        for (int i = 0; i < wave; i++)
        {
            boss.maxHP += Mathf.CeilToInt(boss.maxHP * (0.020f * Mathf.Pow(1.025f, -0.75f * i)));
            boss.HP += Mathf.CeilToInt(boss.HP * (0.020f * Mathf.Pow(1.025f, -0.75f * i)));

            boss.maxDamage += Mathf.CeilToInt(boss.maxDamage * (0.015f * Mathf.Pow(1.025f, -0.65f * i)));

            boss.goldWorth += Mathf.CeilToInt(boss.goldWorth * (0.0125f * Mathf.Pow(1.025f, -0.5f * i)));
        }

        bossAttackBar.enabled = true;
        bossAttackBarBG.enabled = true;
        bossHealthBar.enabled = true;
        bossHealthBarBG.enabled = true;

        boss.ResetPosition();

        // Emptying the list stops the per-enemy loops in UpdateEnemyAttackBars, GameOver and
        // WinGame from reaching the previous wave's enemies while the boss fights.
        enemies = new List<Enemy>();

    }
    /// <summary>
    /// Called by Enemy on death; enemyID is the slot index assigned in SpawnEnemies.
    /// </summary>
    public void DisableEnemy(int enemyID, int goldWorth)
    {
        goldEarned += goldWorth;
        enemyAttackBars[enemyID].enabled = false;
        enemyAttackBarBGs[enemyID].enabled = false;
        enemyHealthBars[enemyID].enabled = false;
        enemyHealthBarsBGs[enemyID].enabled = false;
    }
    void UpdateEnemyPos()
    {
        if (boss)
        {
            boss.ResetPosition();
        }

        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].ResetPosition();
        }
    }

    /// <summary>
    /// Called when the boss dies. Clearing boss makes the health bar go back to the regular enemy
    /// sums on the next wave.
    /// </summary>
    public void DisableBoss(int goldWorth)
    {
        goldEarned += goldWorth;
        bossAttackBar.enabled = false;
        bossAttackBarBG.enabled = false;
        bossHealthBar.enabled = false;
        bossHealthBarBG.enabled = false;
        boss = null;

        // The new zone starts at zoneWave 2, because the reset to 1 is followed by the increment
        // below.
        if (zoneWave >= 15)
        {
            zone.ChangeZone(zone.zoneID + 1);
            zoneWave = 1;
        }

        wave++;
        zoneWave++;
        // From wave 90 on, no new wave spawns here unless the endless check below applies.
        if (wave < 90)
        {
            SpawnEnemies(enemyIDlower, enemyIDupper);
        }

        if (gameWon && endlessMode)
        {
            SpawnEnemies(enemyIDlower, enemyIDupper);
        }
    }

    public void GameOver()
    {
        gameOverPanel.SlideOut();

        goldEarnedText[0].text = "You have earned " + goldEarned + " gold. \n Earn 20% more gold by watching a video ad?";

        // Pause also sets disabled on each enemy, so their attack timers stay stopped.
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].Pause();
        }


        if (boss)
        {
            boss.Pause();
        }

        for (int i = 0; i < partyMembers.Length; i++)
        {
            partyMembers[i].PauseCombat();
        }
    }

    public void WinGame()
    {
        winGamePanel.SlideOut();

        goldEarnedText[1].text = "You have earned " + goldEarned + " gold. \n Earn 20% more gold by watching a video ad?";
        goldEarnedText[2].text = "You have earned " + goldEarned + " gold thus far. \n Continue playing in endless mode?";

        // Stops Update from spawning new waves unless endlessMode is set later.
        gameWon = true;

        for (int i = 0; i < enemies.Count; i++)
        {
            // Gives each listed enemy full HP and a fresh timer.
            enemies[i].GameWon();
        }
    }
    public void ContinueEndlessMode()
    {
        endlessMode = true;
        zone.endlessMode = true;
        // Endless mode restarts from zone 0 but keeps the current wave count, so stat scaling
        // carries on from where the win left off.
        zone.ChangeZone(0);
        SpawnEnemies(enemyIDlower, enemyIDupper);
    }

    public void GoldEarnedUpdate()
    {
        // Only rewrites the two end-panel texts and the running total; goldEarned itself is left
        // as it is.
        goldEarnedText[0].text = "You have earned " + goldEarned + " gold. You earned 20% more gold for watching a video ad.";
        goldEarnedText[1].text = "You have earned " + goldEarned + " gold. You earned 20% more gold for watching a video ad.";
        goldEarnedThusFar.text = "You have earned " + goldEarned + " gold thus far.";
    }
    public void AddEarnedGold()
    {
        if (!goldAdded)
        {
            // Adds the run's gold to upgrades and saves right away; goldAdded keeps a second call
            // from adding it again.
            upgrades.gold += goldEarned;
            playerData.SaveData();
            goldAdded = true;
        }
    }


    void UpdateEnemyHealthbar()
    {
        if (boss)
        {
            // Skips the rewrite when the fill has not changed.
            if ((float)boss.HP / boss.maxHP != enemyHealthbar.fillAmount)
            {
                enemyHealthbar.fillAmount = (float)boss.HP / boss.maxHP;
                enemyHealthText.text = "Wave " + wave + ": " + boss.HP + "/" + boss.maxHP;
                bossHealthBar.fillAmount = (float)boss.HP / boss.maxHP;
            }
        }
        else if (gameWon == false || endlessMode)
        {
            // Reads four fixed slots. A boss wave empties enemies, so this branch relies on boss
            // being set whenever that happens.
            int totalHP = enemies[0].HP + enemies[1].HP + enemies[2].HP + enemies[3].HP;
            int totalMaxHP = enemies[0].maxHP + enemies[1].maxHP + enemies[2].maxHP + enemies[3].maxHP;
            if ((float)totalHP / totalMaxHP != enemyHealthbar.fillAmount)
            {
                // Example: HP 30, 0, 20 and 50, with a maximum of 50 each, gives 100/200, a
                // half-full bar and "Wave n: 100/200".
                enemyHealthbar.fillAmount = (float)totalHP / totalMaxHP;
                enemyHealthText.text = "Wave " + wave + ": " + totalHP + "/" + totalMaxHP;
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                enemyHealthBars[i].fillAmount = (float)enemies[i].HP / enemies[i].maxHP;
            }
        }
    }

    public void UpdatePartyHealthbars()
    {
        // Casting to float makes HP 45 of 60 fill 0.75, where integer division would give 0.
        if (PM1Healthbar.fillAmount != (float)partyMembers[0].HP / partyMembers[0].maxHP)
        {
            PM1Healthbar.fillAmount = (float)partyMembers[0].HP / partyMembers[0].maxHP;

        }
        if (PM2Healthbar.fillAmount != (float)partyMembers[1].HP / partyMembers[1].maxHP)
        {
            PM2Healthbar.fillAmount = (float)partyMembers[1].HP / partyMembers[1].maxHP;

        }
        if (PM3Healthbar.fillAmount != (float)partyMembers[2].HP / partyMembers[2].maxHP)
        {
            PM3Healthbar.fillAmount = (float)partyMembers[2].HP / partyMembers[2].maxHP;
        }

        PM1HealthText.text = partyMembers[0].HP + "/" + partyMembers[0].maxHP;
        PM2HealthText.text = partyMembers[1].HP + "/" + partyMembers[1].maxHP;
        PM3HealthText.text = partyMembers[2].HP + "/" + partyMembers[2].maxHP;
    }

    void UpdateEnemyAttackBars()
    {
        if (enemies.Count > 0)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                // The bar divides by attackSpeed alone, while Enemy attacks at attackSpeed plus
                // its random offset. With attackSpeed 2 and offset -0.2, the bar reaches 0.9 and
                // then resets, and Image clamps fillAmount to the range 0 to 1.
                enemyAttackBars[i].fillAmount = enemies[i].attackTimer / enemies[i].attackSpeed;
            }
        }
        if (boss)
        {
            bossAttackBar.fillAmount = boss.attackTimer / boss.attackSpeed;
        }
    }
}
