/*
 * Runs a pooled boss enemy's fight against the three party members held by GameManager. Update
 * fills an attack timer, then Attack hits the marked target or targets for a random amount, and
 * GetRandID picks the next ones and marks them with the two attack indicators. Every
 * attackCountSwitch landed hits, the boss moves to its next attack set, whose damage, speed, bleed
 * and splash depend on bossID and the wave. ModifyHealth applies armor-reduced damage and, at zero
 * HP, DisableBoss pays out gold, despawns the boss and calls WinGame for a final boss; OnEnable
 * resets it on reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject damageText;
    public GameObject attackIndicator1;
    public GameObject attackIndicator2;

    public int maxHP;
    public int HP;
    public int maxDamage;
    public int armor;
    public int goldWorth;

    public bool pause;

    public float attackSpeed;
    public float attackTimer;
    /// <summary>
    /// Per-spawn jitter in [-0.25, 0.25] added to attackSpeed: with attackSpeed 5, one spawn may
    /// attack every 4.8 s and another every 5.2 s.
    /// </summary>
    private float randAttackSpeed;

    public int bossID;

    /// <summary>
    /// Index into gameManager.partyMembers, 0 to 2, of the target the next attack hits; randID2 is
    /// the second target and is used only on splash sets.
    /// </summary>
    public int randID1;
    public int randID2;

    /// <summary>
    /// Current attack set; Attack advances it after every attackCountSwitch landed hits, wrapping
    /// from 4 back to 0.
    /// </summary>
    [Range(0, 4)]
    private int attackSetID;
    /// <summary>
    /// With a value of 3, the set changes on every third landed hit.
    /// </summary>
    public int attackCountSwitch;
    private int attackCount;

    public bool canBleed;

    /// <summary>
    /// When set, each attack hits two different members as long as at least two are alive.
    /// </summary>
    public bool splashDamage;

    public bool finalBoss;

    /// <summary>
    /// Stops the attack timer while the boss is dead or its party-wipe Pause is on; target
    /// re-picking in Update still runs.
    /// </summary>
    private bool disabled;

    private SpriteRenderer sprite;

    private Animator anim;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();

        sprite = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read in Start, after Awake has located the GameManager.
        damageText = gameManager.damageText;
    }

    // Update is called once per frame
    void Update()
    {
        if(!pause)
        {
            if (!disabled)
            {
                // The timer climbs to attackSpeed + randAttackSpeed. On the frame it gets there,
                // the boss attacks and at once picks the next targets, so the markers show who the
                // following attack will hit.
                if (attackTimer < (attackSpeed + randAttackSpeed))
                {
                    attackTimer += Time.deltaTime;
                }
                else if (attackTimer >= (attackSpeed + randAttackSpeed))
                {
                    attackTimer = 0f;
                    Attack();
                    GetRandID();
                }
            }

            // A target that has died since it was picked is replaced on this frame.
            if (gameManager.partyMembers[randID1].HP <= 0)
            {
                GetRandID();
            }
        }

        // These marker checks run even while paused, which keeps the second marker hidden on
        // single-target sets.
        if(!splashDamage)
        {
            attackIndicator2.GetComponent<AttackIndicator>().HideIndicator();
        }

        // At most one marker is hidden per frame: while the first target is dead, the second
        // target's check is skipped.
        if(gameManager.partyMembers[randID1].HP <= 0)
        {
            attackIndicator1.GetComponent<AttackIndicator>().HideIndicator();
        }
        else if(gameManager.partyMembers[randID2].HP <= 0)
        {
            attackIndicator2.GetComponent<AttackIndicator>().HideIndicator();
        }
    }

    /// <summary>
    /// Hides the boss, pays out goldWorth through GameManager, hides both markers, releases every
    /// child of the parent (this boss included), recenters the boss and returns it to the pool.
    /// </summary>
    private void DisableBoss()
    {
        sprite.enabled = false;
        gameManager.DisableBoss(goldWorth);
        disabled = true;
        attackIndicator1.GetComponent<AttackIndicator>().HideIndicator();
        attackIndicator2.GetComponent<AttackIndicator>().HideIndicator();

        transform.parent.DetachChildren();
        ResetPosition();

        SimplePool.Despawn(this.gameObject);

        // WinGame is skipped when gameWon is already set.
        if(finalBoss)
        {
            if(!gameManager.gameWon)
                gameManager.WinGame();
        }
    }

    /// <summary>
    /// Unlike PauseCombat, this also sets disabled, which only OnEnable and GameWon clear, so
    /// UnpauseCombat alone does not restart attacks.
    /// </summary>
    public void Pause()
    {
        pause = true;

        disabled = true;
    }

    public void ResetPosition()
    {
        transform.position = new Vector2(0f, 0f);
    }

    //Chooses member to attack
    public void GetRandID()
    {
        // Draws from the ids 0, 1 and 2 at most twice: a dead first draw is removed and a second
        // draw is taken from the other two, and if that one is dead too, the last id is used
        // unchecked. Example: member 1 is dead, the draw gives 1, it is dropped, the next draw
        // from {0, 2} gives 2, and 2 is kept.
        if(!splashDamage)
        { 
            List<int> IDTemp = new List<int>();

            IDTemp.Add(0);
            IDTemp.Add(1);
            IDTemp.Add(2);

            int randTemp = IDTemp[Random.Range(0, IDTemp.Count)];

            if (gameManager.partyMembers[randTemp].HP <= 0)
            {
                IDTemp.Remove(randTemp);

                randTemp = IDTemp[Random.Range(0, IDTemp.Count)];

                if (gameManager.partyMembers[randTemp].HP <= 0)
                {
                    IDTemp.Remove(randTemp);

                    randID1 = IDTemp[0];
                }
                else
                {
                    randID1 = randTemp;
                }
            }
            else
            {
                randID1 = randTemp;
            }

            // A party HP total of exactly zero pauses the boss through Pause.
            if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP == 0)
            {
                Pause();
            }

            // The marker goes to the member the next Attack will hit.
            attackIndicator1.GetComponent<AttackIndicator>().SetNewPos(gameManager.partyMembers[randID1].transform.position);
        }
        else
        {
            List<int> IDTemp = new List<int>();

            IDTemp.Add(0);
            IDTemp.Add(1);
            IDTemp.Add(2);

            int randTemp = IDTemp[Random.Range(0, IDTemp.Count)];

            if (gameManager.partyMembers[randTemp].HP <= 0)
            {
                IDTemp.Remove(randTemp);

                randTemp = IDTemp[Random.Range(0, IDTemp.Count)];

                if (gameManager.partyMembers[randTemp].HP <= 0)
                {
                    IDTemp.Remove(randTemp);

                    randID1 = IDTemp[0];
                }
                else
                {
                    randID1 = randTemp;
                }
            }
            else
            {
                randID1 = randTemp;
            }

            // The second target comes from the two ids other than randID1, so the two targets
            // always differ; a dead draw falls back to the other id unchecked. Example: randID1 =
            // 2 leaves {0, 1}, and drawing a dead 0 gives randID2 = 1.
            IDTemp = new List<int>();

            IDTemp.Add(0);
            IDTemp.Add(1);
            IDTemp.Add(2);

            IDTemp.Remove(randID1);

            randTemp = IDTemp[Random.Range(0, IDTemp.Count)];

            if (gameManager.partyMembers[randTemp].HP <= 0)
            {
                IDTemp.Remove(randTemp);

                randID2 = IDTemp[0];
            }
            else
            {
                randID2 = randTemp;
            }

            if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP == 0)
            {
                Pause();
            }

            attackIndicator1.GetComponent<AttackIndicator>().SetNewPos(gameManager.partyMembers[randID1].transform.position);
            attackIndicator2.GetComponent<AttackIndicator>().SetNewPos(gameManager.partyMembers[randID2].transform.position);
        }
    }

    /// <summary>
    /// Hits the targets GetRandID marked, then counts the hit toward the next attack-set change.
    /// </summary>
    private void Attack()
    {
        //Random damage
        if(!splashDamage || !TwoOrMorePartyMembersStillAlive())
        {
            // Integer Random.Range excludes its upper bound, so the + 1 makes damage span 0 to
            // maxDamage; with maxDamage 30, a hit deals 0 to 30. Splash sets also take this path
            // once fewer than two members are alive.
            int randDamage = Random.Range(0, maxDamage + 1);

            //Deal Damage
            if (gameManager.partyMembers[randID1].HP != 0)
            {
                gameManager.AttackPartyMember(randID1, randDamage, canBleed);

                anim.Play("EnemyAttack");

                // Only dealt hits count; aiming at a dead member while others live deals nothing
                // and counts nothing.
                attackCount++;
            }
            else if(gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP <= 0)
            {
                print("Your party has been defeated.");
            }
        }
        else
        {
            // One roll is shared, so both splash targets take the same damage.
            int randDamage = Random.Range(0, maxDamage + 1);

            //Deal Damage
            if (gameManager.partyMembers[randID1].HP != 0)
            {
                if(gameManager.partyMembers[randID2].HP != 0)
                {
                    gameManager.AttackPartyMember(randID1, randDamage, canBleed);
                    gameManager.AttackPartyMember(randID2, randDamage, canBleed);

                    anim.Play("EnemyAttack");

                    attackCount++;
                }
                else if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP > 0)
                {
                    // Retries with new targets when a splash target is dead; GetRandID marks living
                    // members, so the retry hits.
                    GetRandID();
                    Attack();
                }
                else
                {
                    print("Your party has been defeated.");
                }
            }
            else if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP > 0)
            {
                // A dead first splash target gets the same re-pick and retry.
                GetRandID();
                Attack();
            }
            else
            {
                print("Your party has been defeated.");
            }
        }

        //Attack sets
        if(attackCount >= attackCountSwitch)
        {
            //set
            if(attackSetID < 4)
            {
                // Ids step 1, 2, 3, 4 and then wrap to 0; because OnEnable starts at 0, the first
                // switch after a spawn goes to set 1.
                attackSetID++;
            }
            else
            {
                attackSetID = 0;
            }

            // Clearing the count means each run of attackCountSwitch landed hits triggers one set
            // change.
            attackCount = 0;

            // Stats scale with the wave as base + floor(base × wave × 0.025): base 100 at wave 20
            // gives 100 + 50 = 150, and base 30 at wave 10 gives 30 + floor(7.5) = 37. No branch
            // covers set 4, so it keeps set 3's values, and any flag a branch leaves alone carries
            // over from earlier sets.
            switch(bossID)
            {
                // Boss 0 alternates a slow, heavy blow without bleed with three faster, lighter
                // bleeding sets; it never touches splashDamage.
                case 0:
                    if (attackSetID == 0)
                    {
                        maxDamage = 30 + Mathf.FloorToInt(30f * (gameManager.wave * .025f));
                        attackSpeed = 8f;
                        canBleed = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 8 + Mathf.FloorToInt(8f * (gameManager.wave * .025f));
                        attackSpeed = 0.25f;
                        canBleed = true;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 6 + Mathf.FloorToInt(6f * (gameManager.wave * .025f));
                        attackSpeed = 0.50f;
                        canBleed = true;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 4 + Mathf.FloorToInt(4f * (gameManager.wave * .025f));
                        attackSpeed = 1f;
                        canBleed = true;
                    }
                    break;
                // After the first cycle, sets 1 and 2 keep splash off as set 0 left it; set 3
                // turns it on, and set 4 keeps it on until the wrap.
                case 1:
                    if (attackSetID == 0)
                    {
                        maxDamage = 66 + Mathf.FloorToInt(66f * (gameManager.wave * .025f));
                        attackSpeed = 7.5f;
                        splashDamage = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 10f;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 66 + Mathf.FloorToInt(66f * (gameManager.wave * .025f));
                        attackSpeed = 7.5f;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 50 + Mathf.FloorToInt(50f * (gameManager.wave * .025f));
                        attackSpeed = 5f;
                        splashDamage = true;
                    }
                    break;
                // Alternates splash and single-target sets; set 4 repeats set 3's slow single hit
                // with a base of 160.
                case 2:
                    if (attackSetID == 0)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 5f;
                        splashDamage = true;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 160 + Mathf.FloorToInt(160f * (gameManager.wave * .025f));
                        attackSpeed = 10f;
                        splashDamage = false;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 5f;
                        splashDamage = true;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 160 + Mathf.FloorToInt(160f * (gameManager.wave * .025f));
                        attackSpeed = 10f;
                        splashDamage = false;
                    }
                    break;
                // Boss 3 never sets canBleed or splashDamage, so both keep whatever values the
                // object already has; hits grow slower and heavier toward set 3.
                case 3:
                    if (attackSetID == 0)
                    {
                        maxDamage = 80 + Mathf.FloorToInt(80f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 80 + Mathf.FloorToInt(80f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 10f;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 175 + Mathf.FloorToInt(175f * (gameManager.wave * .025f));
                        attackSpeed = 15f;
                    }
                    break;
                // Bleed stays off from set 0 until set 3 turns it on, and it stays on through set
                // 4.
                case 4:
                    if (attackSetID == 0)
                    {
                        maxDamage = 70 + Mathf.FloorToInt(70f * (gameManager.wave * .025f));
                        attackSpeed = 3f;
                        canBleed = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 70 + Mathf.FloorToInt(70f * (gameManager.wave * .025f));
                        attackSpeed = 3f;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 70 + Mathf.FloorToInt(70f * (gameManager.wave * .025f));
                        attackSpeed = 3f;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 90 + Mathf.FloorToInt(90f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                        canBleed = true;
                    }
                    break;
                // Bosses 5 to 7 share one pattern: set 1 turns splash on and set 2 turns it off,
                // while set 3 turns bleed on until set 0 clears it. After the first cycle, set 1
                // is a non-bleeding splash and sets 3 and 4 are bleeding single hits.
                case 5:
                    if (attackSetID == 0)
                    {
                        maxDamage = 150 + Mathf.FloorToInt(150f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                        canBleed = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 75 + Mathf.FloorToInt(75f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                        splashDamage = true;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 150 + Mathf.FloorToInt(150f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                        splashDamage = false;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 75 + Mathf.FloorToInt(75f * (gameManager.wave * .025f));
                        attackSpeed = 7f;
                        canBleed = true;
                    }
                    break;
                case 6:
                    if (attackSetID == 0)
                    {
                        maxDamage = 200 + Mathf.FloorToInt(200f * (gameManager.wave * .025f));
                        attackSpeed = 8f;
                        canBleed = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 8f;
                        splashDamage = true;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 200 + Mathf.FloorToInt(200f * (gameManager.wave * .025f));
                        attackSpeed = 8f;
                        splashDamage = false;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 100 + Mathf.FloorToInt(100f * (gameManager.wave * .025f));
                        attackSpeed = 8f;
                        canBleed = true;
                    }
                    break;
                case 7:
                    if (attackSetID == 0)
                    {
                        maxDamage = 150 + Mathf.FloorToInt(150f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = false;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 75 + Mathf.FloorToInt(75f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        splashDamage = true;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 150 + Mathf.FloorToInt(150f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        splashDamage = false;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 75 + Mathf.FloorToInt(75f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = true;
                    }
                    break;
                // Boss 8 keeps a base of 250 and 4 s timing in every set, alternating a
                // non-bleeding splash with a bleeding single hit.
                case 8:
                    if (attackSetID == 0)
                    {
                        maxDamage = 250 + Mathf.FloorToInt(250f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = false;
                        splashDamage = true;
                    }
                    else if (attackSetID == 1)
                    {
                        maxDamage = 250 + Mathf.FloorToInt(250f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = true;
                        splashDamage = false;
                    }
                    else if (attackSetID == 2)
                    {
                        maxDamage = 250 + Mathf.FloorToInt(250f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = false;
                        splashDamage = true;
                    }
                    else if (attackSetID == 3)
                    {
                        maxDamage = 250 + Mathf.FloorToInt(250f * (gameManager.wave * .025f));
                        attackSpeed = 4f;
                        canBleed = true;
                        splashDamage = false;
                    }
                    break;
            }
        }
    }

    private void Heal()
    {

    }

    /// <summary>
    /// Runs whenever the pool reactivates the boss: it restores the sprite and HP, re-rolls the
    /// jitter and restarts at set 0. maxDamage, attackSpeed, splashDamage, canBleed and pause keep
    /// their last values.
    /// </summary>
    private void OnEnable()
    {
        sprite.enabled = true;
        disabled = false;
        HP = maxHP;
        randAttackSpeed = Random.Range(-0.25f, 0.25f);
        attackTimer = 0;
        attackSetID = 0;
    }

    /// <summary>
    /// Negative values are damage and positive ones are healing; zero takes the damage path and
    /// shows a 0.
    /// </summary>
    public void ModifyHealth(int HPtoAdd)
    {
        if (HPtoAdd <= 0)
        {
            // Armor reduces damage here: with armor 20, a hit of -10 becomes ceil(-10 + 2) = -8.
            // CeilToInt rounds toward zero for negatives.
            HP += Mathf.CeilToInt(HPtoAdd - HPtoAdd * (armor / 100f));

            // The number appears half a unit above the boss, offset 0 to 0.5 to the right, at z =
            // -2.
            GameObject damageTextTemp = SimplePool.Spawn(damageText, new Vector3(this.transform.position.x + 0.25f + Random.Range(-0.25f, 0.25f), transform.position.y + 0.5f, -2), Quaternion.identity);
            // The text recomputes the same armored amount, so it matches the HP change.
            damageTextTemp.GetComponent<DamageText>().UpdateText("" + Mathf.CeilToInt(HPtoAdd - HPtoAdd * (armor / 100f)));

            anim.Play("EnemyHurt");
        }
        else if (HPtoAdd > 0)
        {
            HP += HPtoAdd;
        }

        if (HP > maxHP)
        {
            HP = maxHP;
        }

        // Overkill is clamped to 0 only after the death sequence has run.
        if (HP <= 0)
        {
            DisableBoss();
            HP = 0;
        }
    }

    /// <summary>
    /// Revives the boss like OnEnable, but keeps the current attack set and leaves pause as it is.
    /// </summary>
    public void GameWon()
    {
        sprite.enabled = true;
        disabled = false;
        HP = maxHP;
        randAttackSpeed = Random.Range(-0.25f, 0.25f);
        attackTimer = 0;
    }

    /// <summary>
    /// Leaves disabled and attackTimer untouched, so UnpauseCombat resumes the countdown where it
    /// stopped.
    /// </summary>
    public void PauseCombat()
    {
        pause = true;
    }

    public void UnpauseCombat()
    {
        pause = false;
    }

    /// <summary>
    /// True when any two of the three members both have HP above zero.
    /// </summary>
    private bool TwoOrMorePartyMembersStillAlive()
    {
        if (gameManager.partyMembers[0].HP > 0 && gameManager.partyMembers[1].HP > 0)
            return true;
        else if (gameManager.partyMembers[0].HP > 0 && gameManager.partyMembers[2].HP > 0)
            return true;
        else if (gameManager.partyMembers[1].HP > 0 && gameManager.partyMembers[2].HP > 0)
            return true;
        else
            return false;
    }
}
