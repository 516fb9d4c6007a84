/*
 * Runs the player's healing spell for a three-member party: it tracks mana, regenerates it once
 * per second, runs timed heal or resurrect casts on a chosen member and keeps the health, mana and
 * cast bars in step. Each Target method highlights one member's bars and calls HealTarget, which
 * checks mana and starts or redirects a cast. Update then advances the cast timer each frame and
 * hands a finished heal to the GameManager or a finished resurrection to the party member. Start
 * scales heal size, cost, cast time, mana and party stats from nine upgrade levels before filling
 * mana, so the upgrade levels must be loaded before this component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    public GameManager gameManager;

    public Upgrades upgrades;

    public GameObject notEnoughManaText;
    public AttackIndicator healingIndicator;
    public PlaySound playSound;

    // Healthbars
    public Image knightHPbar;
    public Image archerHPbar;
    public Image wizardHPbar;

    public Image knightHPbarFrame;
    public Image archerHPbarFrame;
    public Image wizardHPbarFrame;

    public Image knightHPbarBG;
    public Image archerHPbarBG;
    public Image wizardHPbarBG;

    // Mana Bar
    public Image healBarFrame;
    public Image manaBarUnit;
    public Image manaBar;
    public Image manaToRemoveBar;
    public Text manaText;

    // Healthbar Sprites
    public Sprite greenbar;
    public Sprite greenbarFrame1;
    public Sprite greenbarFrame2;
    public Sprite emptybarBG;

    public Sprite yellowbarFrame1;
    public Sprite yellowbarFrame2;
    public Sprite yellowbarBG;
    public Sprite yellowbar;

    // Healbar Cast Bar
    public Sprite healBarYellow;
    public Sprite healBarGreen;
    public Image healBar;
    public Image healBar2;
    public Text healBar2Text;

    // Upcoming Healbar
    public Image upcomingHealBar;
    public RectTransform upcomingHealBarRect;
    /// <summary>
    /// Indexed by castingOnID, so it needs one entry per party member; only each Rect's position is
    /// used, to place the preview bar.
    /// </summary>
    public Rect[] upcomingHealBarPos;

    /// <summary>
    /// partyMemberID is the member picked by the last click (0, 1 or 2 from the Target methods),
    /// while castingOnID is the member the running cast applies to; HealTarget copies the first
    /// into the second when they differ.
    /// </summary>
    public int partyMemberID;
    public int castingOnID;

    public int mana;
    public int maxMana;

    /// <summary>
    /// While true, Update does nothing, which freezes both casting and mana regeneration.
    /// </summary>
    public bool disabled;

    public bool casting;
    /// <summary>
    /// Either "heal" or "resurrect"; it only feeds the cast-progress text.
    /// </summary>
    public string healCastType;

    /// <summary>
    /// The timers accumulate Time.deltaTime, so castSpeed and rezSpeed are the seconds a heal or a
    /// resurrection takes to complete.
    /// </summary>
    public float castSpeed;
    public float rezSpeed;
    /// <summary>
    /// Added to mana once per second and truncated to an int when applied.
    /// </summary>
    public float manaRegenRate;
    private float manaRegenTimer;

    /// <summary>
    /// Heal cost, copied from baseManaCost after upgrades; a resurrection instead costs half of
    /// maxMana.
    /// </summary>
    public int manaCost;
    public int baseManaCost;
    public int healAmount;
    public int healOverTimeAmount;

    private float castTimer;
    private float rezTimer;

    void Awake()
    {
        
    }

    void Start()
    {
        upgrades = FindObjectOfType<Upgrades>();
        ApplyUpgrades();
        // Assigned after ApplyUpgrades, which does not use it, and replaces any Inspector value
        // with the PlaySound on this GameObject.
        playSound = GetComponent<PlaySound>();
    }

    void Update()
    {
        if (disabled == false)
        {
            if (casting == true)
            {
                // A living target advances a heal cast; a fallen target turns the same cast into a
                // resurrection if enough mana remains, or cancels it.
                if (gameManager.partyMembers[castingOnID].HP > 0)
                {
                    if (gameManager.partyMembers[castingOnID].HP + healAmount != upcomingHealBar.fillAmount)
                    {
                        if (gameManager.partyMembers[castingOnID].HP <= 0)
                        {
                            ResetUpcomingHealBar();
                        } else
                        {
                            UpdateUpcomingHealBar(castingOnID);
                        }
                    } 

                    castTimer += Time.deltaTime;
                    // Progress is castTimer / castSpeed; for example, 0.5 s into a 2 s cast gives
                    // a fill of 0.25 and the text "Casting heal: 25 %".
                    healBar.fillAmount = castTimer / castSpeed;
                    healBar2.fillAmount = castTimer / castSpeed;
                    healBar2Text.text = "Casting " + healCastType + ": " + Mathf.FloorToInt((castTimer / castSpeed) * 100) + " %";

                    // During a cast, manaBar shows mana after paying the cost while manaBarUnit
                    // still shows current mana, so the gap previews what the spell will take.
                    manaBar.fillAmount = (float)(mana - manaCost) / maxMana;

                    if (castTimer >= castSpeed)
                    {
                        if (gameManager.partyMembers[castingOnID].HP != 0)
                        {
                            // Mana is deducted only after the heal lands, so a cancelled cast
                            // costs nothing. The target highlight is cleared before the optional
                            // heal over time is applied.
                            gameManager.HealPartyMember(castingOnID, healAmount);
                            ResetTargets();
                            // Heal over time requires upgrade slot 1 to be at level 1 or higher.
                            if (upgrades.upgradeDatabase[1].upgradeLevel > 0)
                            {
                                gameManager.HealOverTimePartyMember(castingOnID, healOverTimeAmount);
                            }
                            ResetUpcomingHealBar();

                            mana -= manaCost;
                            manaBar.fillAmount = (float)mana / maxMana;
                            manaBarUnit.fillAmount = (float)mana / maxMana;
                            manaText.text = "Mana: " + mana + "/" + maxMana;

                            castTimer = 0;
                            rezTimer = 0;
                            healBar.fillAmount = castTimer / castSpeed;
                            healBar2.fillAmount = castTimer / castSpeed;
                            healBar2Text.text = "Idle";
                            manaBar.fillAmount = (float)mana / maxMana;
                            healBarFrame.sprite = healBarGreen;
                            healingIndicator.HideIndicator();
                            playSound.PlaySoundID();

                            casting = false;
                        } else
                        {
                            print("That party member has fallen.");
                            ResetUpcomingHealBar();
                            healBarFrame.sprite = healBarGreen;
                            castTimer = 0;
                            casting = false;
                        }
                    }
                }
                else
                {
                    // Resurrection needs half of maxMana by integer division; for example, a
                    // maxMana of 105 requires 52.
                    if (mana >= maxMana / 2)
                    {
                        // The conversion uses up one frame, and the resurrection resumes from
                        // rezTimer on the next frame, measured against rezSpeed. For example, 1 s
                        // into a 2 s heal with rezSpeed 4 resumes at 25%.
                        if (castTimer > 0)                                      // Converting a heal cast into a resurrection, without losing castTimer
                        {
                            rezTimer = castTimer;
                            castTimer = 0;
                        }
                        else
                        {
                            // The resurrection preview shows HP plus a third of maxHP.
                            if (gameManager.partyMembers[castingOnID].HP + (gameManager.partyMembers[castingOnID].maxHP / 3) != upcomingHealBar.fillAmount)
                            {
                                if (gameManager.partyMembers[castingOnID].HP <= 0)
                                {
                                    UpdateUpcomingHealBar(castingOnID);
                                }
                            }

                            if (healCastType != "resurrect")
                            {
                                healCastType = "resurrect";
                            }                      

                            rezTimer += Time.deltaTime;
                            healBar.fillAmount = rezTimer / rezSpeed;
                            healBar2.fillAmount = rezTimer / rezSpeed;
                            healBar2Text.text = "Casting " + healCastType + ": " + Mathf.FloorToInt((rezTimer / rezSpeed) * 100) + " %";

                            manaBar.fillAmount = (float)(mana - (maxMana/2)) / maxMana;

                            if (rezTimer >= rezSpeed)
                            {
                                // On completion the member is revived, highlights and preview are
                                // cleared, and half of maxMana is paid.
                                gameManager.partyMembers[castingOnID].ResurrectPartyMember();
                                ResetTargets();
                                ResetUpcomingHealBar();

                                mana -= maxMana / 2;
                                manaBar.fillAmount = (float)mana / maxMana;
                                manaBarUnit.fillAmount = (float)mana / maxMana;
                                manaText.text = "Mana: " + mana + "/" + maxMana;

                                castTimer = 0;
                                rezTimer = 0;
                                healBar.fillAmount = castTimer / castSpeed;
                                healBar2.fillAmount = castTimer / castSpeed;
                                healBar2Text.text = "Idle";
                                healBarFrame.sprite = healBarGreen;
                                healingIndicator.HideIndicator();
                                playSound.PlaySoundID();

                                casting = false;
                            }
                        }
                    }
                    else
                    {
                        // With too little mana the cast is dropped and nothing is spent; a warning
                        // is spawned from the pool at a fixed world position.
                        casting = false;
                        ResetUpcomingHealBar();
                        castTimer = 0;
                        healBar.fillAmount = castTimer / castSpeed;
                        healBar2.fillAmount = castTimer / castSpeed;
                        healBar2Text.text = "Idle";
                        manaBarUnit.fillAmount = (float)mana / maxMana;
                        manaBar.fillAmount = (float)mana / maxMana;
                        healBarFrame.sprite = healBarGreen;
                        SimplePool.Spawn(notEnoughManaText, new Vector3(0, -3, -3), Quaternion.identity);
                    }
                }
            }

            // Regeneration is gated on manaBar rather than mana. While casting, manaBar shows
            // post-cost mana, so ticks can still occur at full mana, and the clamp below holds
            // mana at maxMana.
            if (manaBar.fillAmount < 1)
            {
                manaRegenTimer += Time.deltaTime;

                // The timer resets to 0 instead of subtracting 1, so any overshoot past one second
                // is dropped.
                if (manaRegenTimer >= 1)
                {
                    mana += (int)manaRegenRate;

                    manaBarUnit.fillAmount = (float)mana / maxMana;

                    manaToRemoveBar.fillAmount = (float)mana / maxMana;

                    if (casting == false)
                    {
                        manaBar.fillAmount = manaToRemoveBar.fillAmount;
                    }

                    // The clamp runs after the bar updates, so only the text below and later
                    // frames see the clamped value.
                    if (mana >= maxMana)
                    {
                        mana = maxMana;
                    }

                    manaText.text = "Mana: " + mana + "/" + maxMana;

                    manaRegenTimer = 0;
                }
            }
        }       
    }

    /// <summary>
    /// Each slot's level n applies n compounding steps whose percentage shrinks with step i. For
    /// example, with healAmount 10 in slot 0, step 0 adds ceil(10 × 0.2) = 2, giving 12, and step 1
    /// adds ceil(12 × 0.2 × 1.025^-0.75 ≈ 2.36) = 3, giving 15. Slots 0, 1, 2, 6, 7 and 8 change
    /// this component's numbers; slots 3, 4 and 5 pass fractions to the GameManager.
    /// </summary>
    private void ApplyUpgrades()
    {
        // Unity's object bool test is false for a null or destroyed reference; in that case the
        // Inspector values stay, but the healthbars and mana are still refreshed below.
        if (upgrades)
        {
            for (int i = 0; i < upgrades.upgradeDatabase[0].upgradeLevel; i++)
            {
                healAmount += Mathf.CeilToInt(healAmount * (0.2f * Mathf.Pow(1.025f, -0.75f * i)));
                baseManaCost += Mathf.CeilToInt(baseManaCost * (0.1f * Mathf.Pow(1.025f, -0.75f * i)));
                print(baseManaCost);
            }

            for (int i = 0; i < upgrades.upgradeDatabase[1].upgradeLevel; i++)
            {
                healOverTimeAmount += Mathf.CeilToInt(healOverTimeAmount * (0.2f * Mathf.Pow(1.015f, -0.75f * i)));
            }

            for (int i = 0; i < upgrades.upgradeDatabase[2].upgradeLevel; i++)
            {
                // Cast time shrinks by a fraction each step and so stays above 0; step 0 cuts 10%,
                // taking 2 s to 1.8 s.
                castSpeed -= castSpeed * (0.1f * Mathf.Pow(1.15f, -0.75f * i));
            }

            for (int i = 0; i < upgrades.upgradeDatabase[3].upgradeLevel; i++)
            {
                // Each step sends its own fraction, starting at 0.15, rather than one combined
                // total.
                gameManager.IncreasePartyDamage(0.15f * Mathf.Pow(1.025f, -0.75f * i));
            }

            for (int i = 0; i < upgrades.upgradeDatabase[5].upgradeLevel; i++)
            {
                gameManager.IncreasePartyAttackSpeed(0.10f * Mathf.Pow(1.025f, -1.5f * i));
            }

            for (int i = 0; i < upgrades.upgradeDatabase[4].upgradeLevel; i++)
            {
                gameManager.IncreasePartyHealth(0.15f * Mathf.Pow(1.025f, -0.75f * i));                
            }

            for (int i = 0; i < upgrades.upgradeDatabase[6].upgradeLevel; i++)
            {
                maxMana += Mathf.CeilToInt(maxMana * (0.1f * Mathf.Pow(1.025f, -0.75f * i)));
            }

            for (int i = 0; i < upgrades.upgradeDatabase[7].upgradeLevel; i++)
            {
                // The increment is rounded up, so each step adds at least 1 while the rate is
                // positive; for example, a rate of 2 adds ceil(0.3) = 1, giving 3.
                manaRegenRate += Mathf.CeilToInt(manaRegenRate * (0.15f * Mathf.Pow(1.25f, -0.85f * i)));               
            }

            for (int i = 0; i < upgrades.upgradeDatabase[8].upgradeLevel; i++)
            {
                // Rounding up removes at least 1 per step while the cost is positive; for example,
                // 30 loses ceil(1.5) = 2, giving 28.
                baseManaCost -= Mathf.CeilToInt(baseManaCost * (0.05f * Mathf.Pow(1.25f, -0.85f * i)));                
            }

            // manaCost is fixed here, and this private method runs only from Start, so later edits
            // to baseManaCost take no effect.
            manaCost = baseManaCost;
            print(manaCost);
        }

        gameManager.UpdatePartyHealthbars();
        // Mana is filled after the upgrades so it starts at the upgraded maxMana.
        FillMana();
    }

    private void FillMana()
    {
        mana = maxMana;
        manaBar.fillAmount = (float)mana / maxMana;
        manaText.text = "Mana: " + mana + "/" + maxMana;
    }

    /// <summary>
    /// Called by each Target method after partyMemberID is set; a living member gets a heal and a
    /// fallen member gets a resurrection.
    /// </summary>
    public void HealTarget()
    {
        if (gameManager.partyMembers[partyMemberID].HP > 0)
        {
            if (mana >= manaCost)
            {
                casting = true;
                healingIndicator.SetNewPos(transform.position);
                healBarFrame.sprite = healBarYellow;
                healCastType = "heal";

                // Switching to a new target restarts the timer, while clicking the current target
                // again keeps its progress.
                if (castingOnID != partyMemberID)
                {
                    if (gameManager.partyMembers[partyMemberID].HP != 0)                        //Can change their target to a member that is still living
                    {
                        castingOnID = partyMemberID;
                        castTimer = 0;
                    }
                }
            } else if (mana < manaCost)        // Not enough mana to cast healing spell here...
            {
                // Any cast already running keeps going, because casting is not cleared;
                // ResetTargets also puts partyMemberID back to 0.
                SimplePool.Spawn(notEnoughManaText, new Vector3(0, -3, -3), Quaternion.identity);
                ResetTargets();
            }
        }
        else
        {
            if (mana >= maxMana / 2)
            {
                casting = true;
                healingIndicator.SetNewPos(transform.position);
                healBarFrame.sprite = healBarYellow;
                healCastType = "resurrect";

                if (castingOnID != partyMemberID)
                {
                    // Retargeting a resurrection clears both timers so no earlier progress carries
                    // over.
                    castingOnID = partyMemberID;
                    castTimer = 0;
                    rezTimer = 0;
                }
            } else
            {
                SimplePool.Spawn(notEnoughManaText, new Vector3(0, -3, -3), Quaternion.identity);
                ResetTargets();
            }
        }      
    }

    private void UpdateUpcomingHealBar(int partyID)
    {
        if (gameManager.partyMembers[partyID].HP > 0)
        {
            // Reads castingOnID rather than partyID; every call in this class passes castingOnID,
            // so the two match.
            upcomingHealBarRect.localPosition = upcomingHealBarPos[castingOnID].position;
            upcomingHealBar.fillAmount = (float)(gameManager.partyMembers[castingOnID].HP + healAmount) / gameManager.partyMembers[castingOnID].maxHP;
        } else
        {
            upcomingHealBarRect.localPosition = upcomingHealBarPos[castingOnID].position;
            // Uses integer division; for example, a maxHP of 100 previews 33 HP, a fill of 0.33
            // from 0 HP.
            upcomingHealBar.fillAmount = (float)(gameManager.partyMembers[castingOnID].HP + (gameManager.partyMembers[castingOnID].maxHP / 3)) / gameManager.partyMembers[castingOnID].maxHP;
        }
    }

    private void ResetUpcomingHealBar()
    {
        upcomingHealBar.fillAmount = 0;
        manaToRemoveBar.fillAmount = 0;
        healBar.fillAmount = castTimer / castSpeed;
        healBar2.fillAmount = castTimer / castSpeed;
    }

    /// <summary>
    /// Returns all three bars to green, with the knight on frame 1 and the other two on frame 2,
    /// and sets partyMemberID to 0, the knight's index.
    /// </summary>
    public void ResetTargets()
    {
        knightHPbar.sprite = greenbar;
        knightHPbarFrame.sprite = greenbarFrame1;
        knightHPbarBG.sprite = emptybarBG;

        archerHPbar.sprite = greenbar;
        archerHPbarFrame.sprite = greenbarFrame2;
        archerHPbarBG.sprite = emptybarBG;

        wizardHPbar.sprite = greenbar;
        wizardHPbarFrame.sprite = greenbarFrame2;
        wizardHPbarBG.sprite = emptybarBG;

        partyMemberID = 0;
    }

    /// <summary>
    /// The Target methods fix IDs 0, 1 and 2, which must match the order of
    /// gameManager.partyMembers and upcomingHealBarPos.
    /// </summary>
    public void TargetKnight()
    {
        knightHPbar.sprite = yellowbar;
        knightHPbarFrame.sprite = yellowbarFrame1;
        knightHPbarBG.sprite = yellowbarBG;

        archerHPbar.sprite = greenbar;
        archerHPbarFrame.sprite = greenbarFrame2;
        archerHPbarBG.sprite = emptybarBG;

        wizardHPbar.sprite = greenbar;
        wizardHPbarFrame.sprite = greenbarFrame2;
        wizardHPbarBG.sprite = emptybarBG;

        partyMemberID = 0;
        HealTarget();
    }

    public void TargetArcher()
    {
        knightHPbar.sprite = greenbar;
        knightHPbarFrame.sprite = greenbarFrame1;
        knightHPbarBG.sprite = emptybarBG;

        archerHPbar.sprite = yellowbar;
        archerHPbarFrame.sprite = yellowbarFrame2;
        archerHPbarBG.sprite = yellowbarBG;

        wizardHPbar.sprite = greenbar;
        wizardHPbarFrame.sprite = greenbarFrame2;
        wizardHPbarBG.sprite = emptybarBG;

        partyMemberID = 1;
        HealTarget();
    }

    public void TargetWizard()
    {
        knightHPbar.sprite = greenbar;
        knightHPbarFrame.sprite = greenbarFrame1;
        knightHPbarBG.sprite = emptybarBG;

        archerHPbar.sprite = greenbar;
        archerHPbarFrame.sprite = greenbarFrame2;
        archerHPbarBG.sprite = emptybarBG;

        wizardHPbar.sprite = yellowbar;
        wizardHPbarFrame.sprite = yellowbarFrame2;
        wizardHPbarBG.sprite = yellowbarBG;

        partyMemberID = 2;
        HealTarget();
    }
}
