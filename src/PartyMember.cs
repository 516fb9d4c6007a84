/*
 * Runs one party member's automatic combat. Each frame, Update fills an attack bar, and when the
 * bar reaches attackSpeed, Attack hits the boss or an enemy slot chosen by GetRandID; if the slot
 * is empty or dead, it retries once more than 0.01 s has built up. Heal-over-time and
 * damage-over-time run as five one-second ticks, and all healing and damage go through
 * ModifyHealth. ModifyHealth applies armor, spawns floating text, caps HP and disables the member
 * at zero HP. When gameManager's first three party members are all down, the game ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PartyMember : MonoBehaviour
{
    public GameManager gameManager;
    public PlayerManager playerManager;

    public PlaySound attackSound;
    public PlaySound hurtSound;
    public PlaySound armorSound;

    public GameObject parent;
    public GameObject damageText;
    public GameObject healText;
    public GameObject HOTobject;
    public GameObject DOTobject;

    public Image attackBar;
    public Image attackBarBG;
    public Image healthBar;
    public Image healthBarBG;

    public int maxHP;
    public int HP;
    public int maxDamage;
    public int armor;
    /// <summary>
    /// Seconds between attacks, since attackTimer grows by Time.deltaTime until it reaches this
    /// value.
    /// </summary>
    public float attackSpeed;

    private int healOverTimeAmount;
    private int damageOverTimeAmount;

    /// <summary>
    /// Ticks left in each effect; each new effect sets this to 5.
    /// </summary>
    private int healOverTimeCount;
    private int damageOverTimeCount;

    private float healOverTimer;
    private float damageOverTimer;

    public float attackTimer;
    private float particleSpawnTimer1;
    private float particleSpawnTimer2;

    private float rerollIDTimer;
    /// <summary>
    /// Set when Attack lands on a null or dead enemy slot, so Update calls Attack again until a hit
    /// succeeds.
    /// </summary>
    private bool rerollID;
    public int randID;
    private bool pause;

    // Status
    public bool disabled;

    private bool healOverTime;
    private bool damageOverTime;

    private SpriteRenderer sprite;

    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        // Start fills these references before the first Update, and Attack, EnablePartyMember and
        // DisablePartyMember rely on them. The object must also have a parent transform.
        sprite = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        parent = transform.parent.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (!pause && !disabled)
        {
            if (!gameManager.gameWon || gameManager.endlessMode)
            {
                // The frame that fires does not add deltaTime, so time beyond attackSpeed is
                // dropped and the bar restarts from zero.
                if (attackTimer < attackSpeed)
                {
                    attackTimer += Time.deltaTime;
                    attackBar.fillAmount = (attackTimer / attackSpeed);
                }
                else if (attackTimer >= attackSpeed)
                {
                    attackTimer = 0f;
                    Attack();
                }

                if (healOverTime)
                {
                    if (healOverTimeCount > 0)
                    {
                        healOverTimer += Time.deltaTime;
                        // With HPperTick 4, the member gains 4 HP once per second, five times, for
                        // 20 HP in total.
                        if (healOverTimer >= 1f)
                        {
                            ModifyHealth(healOverTimeAmount);
                            healOverTimeCount--;
                            healOverTimer = 0;
                        }
                    }
                    else
                    {
                        // The flag is cleared only on the frame after the last tick, so particles
                        // still spawn through that frame.
                        healOverTime = false;
                        healOverTimer = 0f;
                    }
                    particleSpawnTimer1 += Time.deltaTime;
                    if (particleSpawnTimer1 >= 0.5f)
                    {
                        particleSpawnTimer1 = 0f;
                        SimplePool.Spawn(HOTobject, new Vector3(Random.Range(transform.position.x - 0.25f, transform.position.x + 0.25f), Random.Range(transform.position.y, transform.position.y + 0.25f), -3f), Quaternion.identity);
                    }
                }
                // damageOverTimeAmount is passed to ModifyHealth unchanged, so only a zero or
                // negative amount is treated as damage there.
                if (damageOverTime)
                {
                    if (damageOverTimeCount > 0)
                    {
                        damageOverTimer += Time.deltaTime;
                        if (damageOverTimer >= 1f)
                        {
                            ModifyHealth(damageOverTimeAmount);
                            damageOverTimeCount--;
                            damageOverTimer = 0;
                        }
                    }
                    else
                    {
                        damageOverTime = false;
                        damageOverTimer = 0f;
                    }
                    particleSpawnTimer2 += Time.deltaTime;
                    if (particleSpawnTimer2 >= 0.5f)
                    {
                        particleSpawnTimer2 = 0;
                        SimplePool.Spawn(DOTobject, new Vector3(Random.Range(transform.position.x - 0.25f, transform.position.x + 0.25f), Random.Range(transform.position.y, transform.position.y + 0.25f), -3f), Quaternion.identity);
                    }
                }

                if (rerollID)
                {
                    rerollIDTimer += Time.deltaTime;
                    // This runs alongside the attack timer, so a retry is not delayed by
                    // attackSpeed.
                    if (rerollIDTimer > 0.01f)
                    {
                        rerollIDTimer = 0;
                        Attack();
                    }
                }
            }
        }
    }

    private void EnablePartyMember()
    {
        sprite.enabled = true;
        disabled = false;
        attackBar.enabled = true;
        attackBarBG.enabled = true;
        healthBar.enabled = true;
        healthBarBG.enabled = true;
        // Integer division: with maxHP 100, the member comes back with 33 HP and the bar shows
        // 0.33.
        HP = (maxHP / 3);
        healthBar.fillAmount = (float)HP / maxHP;
        // A bleed from before the fall ends with it and does not go on after the revive.
        damageOverTime = false;
    }

    private void DisablePartyMember()
    {
        sprite.enabled = false;
        disabled = true;
        attackBar.enabled = false;
        attackBarBG.enabled = false;
        healthBar.enabled = false;
        healthBarBG.enabled = false;

        // Only the first three party members are checked, so the list must hold at least three.
        if(gameManager.partyMembers[0].disabled && gameManager.partyMembers[1].disabled && gameManager.partyMembers[2].disabled)
        {
            gameManager.GameOver();
            playerManager.disabled = true;
        }
    }

    void Attack()
    {
        // The integer overload of Random.Range excludes its upper bound, so damage runs from 0 to
        // maxDamage inclusive.
        int randDamage = Random.Range(0, maxDamage + 1);

        if (gameManager.boss)
        {
            gameManager.AttackBoss(randDamage);
            attackSound.PlaySoundID();
            anim.Play("Attack");
            rerollID = false;
        }
        else
        {
            GetRandID();
            // GetRandID's last fallback is not checked for life, so this check can still fail and
            // set up a retry.
            if ((gameManager.enemies[randID] != null))
            {
                if (gameManager.enemies[randID].HP != 0)
                {
                    gameManager.AttackEnemy(randID, randDamage);
                    attackSound.PlaySoundID();
                    anim.Play("Attack");
                    rerollID = false;
                }
                else
                {
                    rerollID = true;
                }
            }
            else
            {
                rerollID = true;
            }
        }
    }

    public void GetRandID()
    {
        List<int> candidateList = new List<int>();
        candidateList.Add(0);
        candidateList.Add(1);
        candidateList.Add(2);
        candidateList.Add(3);
        // Enemy slots 0 to 3 are read, so gameManager.enemies needs at least four entries.
        int temp = candidateList[Random.Range(0, candidateList.Count)];
        if (gameManager.enemies[temp] == null || gameManager.enemies[temp].HP <= 0)
        {
            candidateList.Remove(temp);
            // For example, if slot 2 is dead, the second pick comes from [0, 1, 3].
            temp = candidateList[Random.Range(0, candidateList.Count)];
            if (gameManager.enemies[temp] == null || gameManager.enemies[temp].HP <= 0)
            {
                candidateList.Remove(temp);
                // If slot 1 is also dead, the list is now [0, 3], so randID becomes 0 without a
                // check.
                randID = candidateList[0];
            }
            else
            {
                randID = temp;
            }
        }
        else
        {
            randID = temp;
        }
    }

    public void ResurrectPartyMember()
    {
        EnablePartyMember();
        gameManager.UpdatePartyHealthbars();
    }

    public void ResetActionBar()
    {
        attackTimer = 0f;
    }

    public void HealOverTime(int HPperTick)
    {
        healOverTime = true;
        healOverTimeAmount = HPperTick;
        // A new heal overwrites the amount and restarts at five ticks rather than stacking. The
        // tick timer keeps any elapsed time.
        healOverTimeCount = 5;
        SimplePool.Spawn(HOTobject, new Vector3(Random.Range(transform.position.x - 0.25f, transform.position.x + 0.25f), Random.Range(transform.position.y - 0.25f, transform.position.y), -3f), Quaternion.identity);
    }

    public void DamageOverTime(int HPperTick)
    {
        damageOverTime = true;
        damageOverTimeAmount = HPperTick;
        damageOverTimeCount = 5;
        //hit fx here
        SimplePool.Spawn(DOTobject, new Vector3(Random.Range(transform.position.x - 0.25f, transform.position.x + 0.25f), Random.Range(transform.position.y, transform.position.y + 0.25f), -3f), Quaternion.identity);
    }

    public void ModifyHealth(int HPtoAdd)
    {
        if (!disabled)
        {
            //Damage calculation
            if (HPtoAdd <= 0)
            {
                // Armor removes that percentage of the hit, and flooring rounds toward more
                // damage. A hit of -10 with armor 25 gives -10 + 2.5 = -7.5, which floors to -8.
                // Armor 100 makes the hit 0.
                HP += Mathf.FloorToInt(HPtoAdd + (-HPtoAdd * (armor / 100f))); 

                GameObject tempText = SimplePool.Spawn(damageText, new Vector3(transform.position.x + 0.25f + Random.Range(-0.25f, 0.25f), transform.position.y + 0.5f, -2f), Quaternion.identity);
                // The same expression is computed again, so the text shows the HP change actually
                // applied, such as "-8".
                tempText.GetComponent<DamageText>().UpdateText("" + Mathf.FloorToInt(HPtoAdd + (-HPtoAdd * (armor / 100f))));
                healthBar.fillAmount = (float)HP / maxHP;
                // A zero-point hit also lands in this branch, so it plays the sounds and the Hurt
                // animation and shows "0".
                hurtSound.PlaySoundID();
                armorSound.PlaySoundID();
                anim.Play("Hurt");
            }
            //Heal
            else if (HPtoAdd > 0)
            {
                HP += HPtoAdd;
                GameObject tempText = SimplePool.Spawn(healText, new Vector3(transform.position.x + 0.25f + Random.Range(-0.25f, 0.25f), transform.position.y + 0.5f, -2f), Quaternion.identity);
                tempText.GetComponent<DamageText>().UpdateText("+" + HPtoAdd);
                healthBar.fillAmount = (float)HP / maxHP;
            }    

            //Caps for HP
            if (HP > maxHP)
            {
                // The bar fill was set before this cap, so a heal past maxHP sets HP back to maxHP
                // only here.
                HP = maxHP;
            }
            // A damage-over-time tick that lands here stops further ticks, since Update skips a
            // disabled member and a revive ends the bleed.
            if (HP <= 0)
            {
                DisablePartyMember();    
                // HP is clamped after disabling, so GameOver may run while HP is still negative.
                HP = 0;
            }
            // This call is made after every damage or heal, including the one that downs the
            // member.
            gameManager.UpdatePartyHealthbars();
        }
    }


    public void PauseCombat()
    {
        // While paused, ModifyHealth ignores all damage and healing because it checks disabled.
        pause = true;
        // Pausing also sets disabled; unpausing re-enables only a member that is still standing.
        disabled = true;
    }

    public void UnpauseCombat()
    {
        pause = false;
        disabled = HP <= 0;
    }
}
