/*
 * Drives one pooled enemy in the party battle. Update counts a timer up to a slightly randomized
 * attack interval, then Attack deals a random hit to the party member chosen by GetRandID, and a
 * new target is picked at once. Damage from the party arrives through ModifyHealth, which applies
 * armor and shows a floating number. At zero HP it calls DisableEnemy, which credits gold to
 * GameManager and returns the object to SimplePool. OnEnable and GameWon restore full HP and a
 * fresh timer, so a reused object starts clean, while Pause stops the timer until one of them
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Enemy : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject damageText;
    public GameObject attackIndicator;

    public int maxHP;
    public int HP;
    public int ID;
    public int randID;

    public int maxDamage;
    public int armor;

    public int goldWorth;

    public float attackSpeed;
    public float attackTimer;
    public bool pause;
    public bool canBleed;
    /// <summary>
    /// Random offset between -0.25 and 0.25 seconds added to attackSpeed. It is re-rolled on each
    /// enable, so enemies of the same kind drift out of step.
    /// </summary>
    private float randAttackSpeed;

    private bool disabled;
    private SpriteRenderer sprite;

    private Animator anim;

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        damageText = gameManager.damageText;
    }

    void Update()
    {
        if (pause == false)
        {
            if (disabled == false)
            {
                // Example: attackSpeed 2 with randAttackSpeed -0.2 makes this enemy attack every
                // 1.8 seconds, and the timer returns to 0 before the attack.
                if (attackTimer < attackSpeed + randAttackSpeed)
                {
                    attackTimer += Time.deltaTime;
                }
                else if (attackTimer >= attackSpeed + randAttackSpeed)
                {
                    attackTimer = 0;
                    Attack();
                    // Attack leaves randID at 3, so a new target has to be chosen here, before the
                    // check below uses randID to index partyMembers.
                    GetRandID();
                }
            }

            // Retargets as soon as the current target dies, so the attack indicator moves off a
            // defeated member.
            if (gameManager.partyMembers[randID].HP <= 0)
            {
                GetRandID();
            }
        }
    }
    void DisableEnemy()
    {
        sprite.enabled = false;
        // Gold is credited and this slot's bars are hidden before the object leaves its parent and
        // goes back to the pool.
        gameManager.DisableEnemy(ID, goldWorth);
        disabled = true;
        attackIndicator.GetComponent<AttackIndicator>().HideIndicator();
        transform.parent.DetachChildren();
        ResetPosition();
        SimplePool.Despawn(this.gameObject);
    }
    public void Pause()
    {
        pause = true;
        // Unlike PauseCombat, this also sets disabled, which only OnEnable or GameWon clear, so
        // UnpauseCombat alone does not restart attacks.
        disabled = true;
    }
    /// <summary>
    /// Draws from indices 0 to 2. A dead pick is removed and drawn again once, and if the second
    /// pick is also dead, the one remaining index is taken unchecked. Example: with member 1 dead,
    /// a first draw of 1 leaves 0 and 2 for the second draw.
    /// </summary>
    public void GetRandID()
    {
        List<int> indexList = new List<int>();
        indexList.Add(0);
        indexList.Add(1);
        indexList.Add(2);

        int ran = indexList[Random.Range(0, indexList.Count)];

        if (gameManager.partyMembers[ran].HP <= 0)
        {
            indexList.Remove(ran);
            ran = indexList[Random.Range(0, indexList.Count)];
            if (gameManager.partyMembers[ran].HP <= 0)
            {
                indexList.Remove(ran);
                randID = indexList[0];
            }
            else
            {
                randID = ran;
            }
        }
        else
        {
            randID = ran;
        }

        // When the three HP values add up to 0, this enemy stops attacking.
        if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP == 0)
        {
            Pause();
        }

        attackIndicator.GetComponent<AttackIndicator>().SetNewPos(gameManager.partyMembers[randID].parent.transform.position);
    }
    void Attack()
    {
        // Integer Random.Range excludes its upper bound, so maxDamage 5 gives a hit from 0 to 5.
        int damage = Random.Range(0, maxDamage + 1);

        if (gameManager.partyMembers[randID].HP != 0)
        {
            gameManager.AttackPartyMember(randID, damage, canBleed);

            // Clears the target after a hit; Update calls GetRandID right after Attack returns.
            randID = 3;

            anim.Play("EnemyAttack");
        }
        else if (gameManager.partyMembers[0].HP + gameManager.partyMembers[1].HP + gameManager.partyMembers[2].HP <= 0)
        {
            print("Your party has been defeated.");
        }
    }
    void Heal()
    {

    }

    /// <summary>
    /// Runs whenever the object is enabled, giving a reused enemy full HP, a zero timer and a new
    /// random interval.
    /// </summary>
    private void OnEnable()
    {
        sprite.enabled = true;
        disabled = false;

        HP = maxHP;

        attackTimer = 0;
        randAttackSpeed = Random.Range(-0.25f, 0.25f);

    }
    public void ResetPosition()
    {
        transform.position = new Vector2(0, 0);
    }
    public void ModifyHealth(int HPtoAdd)
    {
        // A zero amount also takes this branch, so it plays the hurt animation and shows 0.
        if (HPtoAdd <= 0)
        {
            // Armor is a percent of the hit taken off. For example, -10 with armor 20 gives -8,
            // and -10 with armor 15 gives -8.5, which CeilToInt rounds to -8.
            HP += Mathf.CeilToInt(HPtoAdd + (-HPtoAdd * (armor / 100f)));
            if (damageText)
            {
                GameObject go = SimplePool.Spawn(damageText, new Vector3(transform.position.x + 0.25f + Random.Range(-0.25f, 0.25f), transform.position.y + 0.5f, -2), Quaternion.identity);
                go.GetComponent<DamageText>().UpdateText("" + Mathf.CeilToInt(HPtoAdd + (-HPtoAdd * (armor / 100f))));
            }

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

        // HP is forced to exactly 0 after death, because GameManager detects a cleared wave by the
        // four enemies' HP adding up to 0.
        if (HP <= 0)
        {
            DisableEnemy();
            HP = 0;
        }
    }

    /// <summary>
    /// The same reset as OnEnable, done without re-enabling the object.
    /// </summary>
    public void GameWon()
    {
        sprite.enabled = true;
        disabled = false;

        HP = maxHP;

        randAttackSpeed = Random.Range(-0.25f, 0.25f);
        attackTimer = 0;
    }
    public void PauseCombat()
    {
        pause = true;
    }
    public void UnpauseCombat()
    {
        pause = false;
    }
}
