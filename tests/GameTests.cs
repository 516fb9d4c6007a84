/*
 * Starts a game through StartGame and drives it with Wait, key and press commands and direct
 * calls, checking waves and bosses, zones, damage and armor, bleed, the healer's casts, upgrades,
 * game over, the rewarded ad, the final win and endless mode. Many tests pause enemies or party
 * members first, so that a value changes only through the action under test. An attack is forced
 * by setting attackTimer to 100 and waiting one 1/30 s frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 6-13 and 16: waves, combat, healing, upgrades, game over, the ad and the win.</summary>
public class GameTests : Play
{
    [Fact]
    public void WavesSpawnFourScaledEnemiesPayGoldAndBringABossEveryFifthWave()
    {
        GameManager gm = StartGame();
        Assert.Equal(1, gm.wave);
        Assert.Equal(4, gm.enemies.Count);
        Enemy first = gm.enemies[0];
        // Enemy names are Enemy, then an index, then (Clone), so the index is parsed back out of
        // the name.
        int index = int.Parse(first.gameObject.name.Replace("Enemy", "").Replace("(Clone)", ""));
        Assert.InRange(index, 0, 18);
        // One step at wave 1: maxHP 40 + i gains ceil(1.5% of it).
        Assert.Equal(40 + index + Mathf.CeilToInt((40 + index) * 0.015f), first.maxHP);
        int total = 0;
        gm.enemies.ForEach(e => total += e.maxHP);
        Assert.EndsWith("/" + total, gm.enemyHealthText.text);

        int gold = 0;
        gm.enemies.ForEach(e => gold += e.goldWorth);
        // Clearing the wave pays exactly the summed goldWorth and brings wave 2 with four enemies
        // at full HP.
        KillEnemies(gm);
        Assert.Equal(gold, gm.goldEarned);
        Assert.Equal(2, gm.wave);
        Assert.Equal(4, gm.enemies.Count);
        Assert.All(gm.enemies, e => Assert.Equal(e.maxHP, e.HP));

        // The fifth wave is a boss alone, with no regular enemies and the boss bar shown, and its
        // death brings wave 6 with four enemies and hides the bar.
        Boss boss = ReachBoss(gm);
        Assert.Equal(5, gm.wave);
        Assert.Equal("Boss0(Clone)", boss.gameObject.name);
        Assert.Empty(gm.enemies);
        Assert.True(gm.bossHealthBar.enabled);
        Assert.True(boss.maxHP > 300);
        boss.ModifyHealth(-100000);
        Assert.Equal(6, gm.wave);
        Assert.Equal(4, gm.enemies.Count);
        Assert.False(gm.bossHealthBar.enabled);
    }

    [Fact]
    public void TheFifteenthWavesBossMovesToTheNextZone()
    {
        GameManager gm = StartGame();
        Zone zone = gm.GetComponent<Zone>();
        // zoneWave 14 makes the next boss the zone's fifteenth wave, and its death moves to zone 1
        // with background Zone1, zoneWave 2, and enemy indices 20 to 31, since the upper bound 32
        // is excluded.
        gm.wave = 10;
        gm.zoneWave = 14;
        ReachBoss(gm).ModifyHealth(-100000);
        Assert.Equal(1, zone.zoneID);
        Assert.Equal("Zone1", zone.currentZone.sprite.name);
        Assert.Equal(2, gm.zoneWave);
        Assert.Equal(20, gm.enemyIDlower);
        Assert.Equal(32, gm.enemyIDupper);
        Assert.All(gm.enemies, e => Assert.InRange(int.Parse(e.gameObject.name.Replace("Enemy", "").Replace("(Clone)", "")), 20, 31));
        Assert.Equal("Boss1(Clone)", ReachBoss(gm).gameObject.name);
    }

    [Fact]
    public void PartyMembersStrikeLivingEnemiesAndDamageNumbersFadeBackToThePool()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        int before = 0;
        gm.enemies.ForEach(e => before += e.HP);
        // With the enemies paused, only the party's attacks can lower the summed enemy HP over
        // these 2 s.
        Wait(2f);
        int after = 0;
        gm.enemies.ForEach(e => after += e.HP);
        Assert.True(after < before);
        Assert.Equal("Attack", gm.partyMembers[0].GetComponent<Animator>().state);
        Assert.True(Active("DamageText(Clone)") > 0);

        // The wizard is killed and all combat paused, and within 1.3 s every damage number has
        // faded and gone back to the pool.
        gm.partyMembers[2].ModifyHealth(-100000);
        foreach (PartyMember member in gm.partyMembers)
        {
            member.PauseCombat();
        }
        Wait(1.3f);
        Assert.Equal(0, Active("DamageText(Clone)"));

        // Against a boss the living members deal damage again, while the fallen wizard stays
        // disabled.
        Boss boss = ReachBoss(gm);
        foreach (PartyMember member in gm.partyMembers)
        {
            member.UnpauseCombat();
        }
        Wait(2f);
        Assert.True(boss.HP < boss.maxHP);
        Assert.True(gm.partyMembers[2].disabled);
    }

    [Fact]
    public void EnemyHitsTheMarkedMemberAndBleedTicksFiveTimes()
    {
        GameManager gm = StartGame();
        Enemy enemy = gm.enemies[0];
        gm.enemies.GetRange(1, 3).ForEach(e => e.Pause());
        // randID is the member this enemy has marked, and a forced attack with zero maxDamage
        // still plays Hurt on that member.
        int target = enemy.randID;
        enemy.attackTimer = 100f;
        enemy.maxDamage = 0;
        Wait(1f / 30f);
        Assert.Equal("Hurt", gm.partyMembers[target].GetComponent<Animator>().state);
        enemy.Pause();

        // Knight, armor 20: a hit of 20 takes 16; its bleed of -5 takes 4 a second, five times.
        PartyMember knight = gm.partyMembers[0];
        gm.AttackPartyMember(0, 20, true);
        Assert.Equal(134, knight.HP);
        // 150 - 16 = 134, then two ticks by 2.5 s leave 126, and all five ticks by 4 s later leave
        // 134 - 20 = 114.
        Wait(2.5f);
        Assert.Equal(126, knight.HP);
        Wait(4f);
        Assert.Equal(114, knight.HP);
        Assert.Equal("114/150", gm.PM1HealthText.text);
    }

    [Fact]
    public void EnemyAndBossArmorReduceTheDamageTheyTake()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        Enemy enemy = gm.enemies[0];
        // With 20 armor a hit of 10 lands as 8, a fifth less, as with the knight's 20 becoming 16,
        // and the damage number reads -8; a boss with 20 armor loses the same 8.
        enemy.armor = 20;
        int hp = enemy.HP;
        gm.AttackEnemy(0, 10);
        Assert.Equal(hp - 8, enemy.HP);
        Assert.Contains(Host.Objects, go => go.activeSelf && go.name == "DamageText(Clone)" && go.GetComponent<TextMeshPro>().text == "-8");

        Boss boss = ReachBoss(gm);
        boss.armor = 20;
        hp = boss.HP;
        gm.AttackBoss(10);
        Assert.Equal(hp - 8, boss.HP);
    }

    [Fact]
    public void BossChangesAttackSetAfterThreeAttacksAndSplashHitsTwoMembers()
    {
        GameManager gm = StartGame();
        Boss boss = ReachBoss(gm);
        for (int i = 0; i < 3; i++)
        {
            boss.attackTimer = 100f;
            Wait(1f / 30f);
        }
        // Boss 0, set 1 at wave 5: 8 + floor(8 * 0.125) damage every 0.25 s, with bleed.
        Assert.Equal(9, boss.maxDamage);
        Assert.Equal(0.25f, boss.attackSpeed);
        Assert.True(boss.canBleed);

        // With splash on, GetRandID draws the targets afresh, and the 1000-damage hit must land on
        // one or two members.
        boss.splashDamage = true;
        boss.GetRandID();
        int[] hp = { gm.partyMembers[0].HP, gm.partyMembers[1].HP, gm.partyMembers[2].HP };
        boss.maxDamage = 1000;
        boss.attackTimer = 100f;
        Wait(1f / 30f);
        int hit = 0;
        for (int i = 0; i < 3; i++)
        {
            hit += gm.partyMembers[i].HP < hp[i] ? 1 : 0;
        }
        Assert.InRange(hit, 1, 2);
    }

    [Fact]
    public void SplashBossRetargetsWhenItsSecondTargetIsDown()
    {
        GameManager gm = StartGame();
        Boss boss = ReachBoss(gm);
        boss.splashDamage = true;
        boss.GetRandID();
        // randID2 is the splash's second target, and clearing every animator state means a Hurt
        // can only come from this attack: both living members end Hurt while the fallen one is
        // untouched.
        PartyMember down = gm.partyMembers[boss.randID2];
        down.ModifyHealth(-100000);
        foreach (PartyMember member in gm.partyMembers)
        {
            member.GetComponent<Animator>().state = null;
        }
        boss.attackTimer = 100f;
        Wait(1f / 30f);
        Assert.All(gm.partyMembers, m => Assert.Equal(m == down ? null : "Hurt", m.GetComponent<Animator>().state));
    }

    [Fact]
    public void TappingAMemberCastsAHealWithManaThatLandsAfterTheCastTime()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        PlayerManager player = Find<PlayerManager>();
        PartyMember knight = gm.partyMembers[0];
        knight.ModifyHealth(-50);
        // Tapping the knight starts a heal of 25, and half a second in, the preview bar shows the
        // HP it will leave, 135 of 150, while the knight's bar turns yellow.
        Program.Run("press PlayerManager.TargetKnight");
        Wait(0.5f);
        Assert.StartsWith("Casting heal: 3", player.healBar2Text.text);
        Assert.Equal((110f + 25f) / 150f, player.upcomingHealBar.fillAmount, 3);
        Assert.Equal("YellowBar", player.knightHPbar.sprite.name);
        Wait(1.1f);
        Assert.Equal(135, knight.HP);
        Assert.Equal("Idle", player.healBar2Text.text);
        // The heal costs 10 of the 100 mana, and one second later mana has regained 5.
        Assert.Equal(90, player.mana);
        Assert.Contains(Host.Objects, go => go.activeSelf && go.name == "HealText(Clone)" && go.GetComponent<TextMeshPro>().text == "+25");

        Wait(1f);
        Assert.Equal(95, player.mana);
        Assert.Equal("Mana: 95/100", player.manaText.text);
    }

    [Fact]
    public void AFallenMemberIsRevivedForHalfTheManaAndTooLittleManaShowsTheText()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        PlayerManager player = Find<PlayerManager>();
        PartyMember archer = gm.partyMembers[1];
        gm.partyMembers[2].ModifyHealth(-100000);
        // A killing hit that bleeds: the bleed must not outlive the fall.
        gm.AttackPartyMember(1, 1000, true);
        Assert.True(archer.disabled);
        // The wizard is targeted first and the archer 1.5 s later; from that switch the archer
        // stays down for 2.5 s and is up by 3.2 s, revived to 110 / 3 = 36 HP for 50 of the 100
        // mana, with no bleed taking HP in the second after.
        player.TargetWizard();
        Wait(1.5f);
        // Switching to another fallen member starts the revive over.
        player.TargetArcher();
        Wait(2.5f);
        Assert.True(archer.disabled);
        Wait(0.7f);
        Assert.Equal(110 / 3, archer.HP);
        Assert.False(archer.disabled);
        Assert.Equal(50, player.mana);
        Wait(1f);
        Assert.Equal(110 / 3, archer.HP);

        // With 5 mana no cast starts and one NotEnoughManaText appears.
        player.mana = 5;
        player.TargetKnight();
        Assert.False(player.casting);
        Assert.Equal(1, Active("NotEnoughManaText(Clone)"));
    }

    [Fact]
    public void ARevivePreviewUsesTheRevivedMembersMaxHP()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        PlayerManager player = Find<PlayerManager>();
        gm.partyMembers[2].ModifyHealth(-100000);
        gm.partyMembers[1].ModifyHealth(-50);
        player.mana = 45;
        player.TargetArcher();
        Wait(0.2f);
        player.TargetWizard();
        Assert.Equal(0, player.partyMemberID);
        player.mana = 50;
        // The archer falls while targeted, with 50 mana, and within 0.2 s the cast is a resurrect
        // previewed as a third of the archer's own 110 max HP, 36 / 110.
        gm.partyMembers[1].ModifyHealth(-100000);
        Wait(0.2f);
        Assert.Equal("resurrect", player.healCastType);
        Assert.Equal((110 / 3) / 110f, player.upcomingHealBar.fillAmount, 4);
    }

    [Fact]
    public void BoughtLevelsRaiseTheHealersAndThePartysStats()
    {
        // Every upgrade is set to level 1 before StartGame, so the raised stats are expected from
        // the start.
        foreach (Upgrade upgrade in Find<Upgrades>().upgradeDatabase)
        {
            upgrade.SetLevel(1);
        }
        GameManager gm = StartGame();
        PlayerManager player = Find<PlayerManager>();
        PartyMember knight = gm.partyMembers[0];
        // Compared with the defaults the other tests show, level 1 takes the heal from 25 to 30,
        // max mana from 100 to 110 and regen from 5 to 6 a second.
        Assert.Equal(30, player.healAmount);
        Assert.Equal(4, player.healOverTimeAmount);
        Assert.Equal(1.35f, player.castSpeed, 4);
        Assert.Equal(17, knight.maxDamage);
        Assert.Equal(173, knight.maxHP);
        Assert.Equal(173, knight.HP);
        Assert.Equal(1.44f, knight.attackSpeed, 4);
        Assert.Equal(110, player.maxMana);
        Assert.Equal(6f, player.manaRegenRate);
        // The heal level raises the cost to 11, the cost level takes 1 off.
        Assert.Equal(10, player.manaCost);

        PauseEnemies(gm);
        knight.ModifyHealth(-100);
        int hp = knight.HP;
        // The raised heal of 30 lands within 1.4 s, and within 5.1 s more, five heal-over-time
        // ticks of 4 add 20.
        player.TargetKnight();
        Wait(1.4f);
        Assert.Equal(hp + 30, knight.HP);
        Wait(5.1f);
        Assert.Equal(hp + 30 + 5 * 4, knight.HP);
    }

    [Fact]
    public void GameOverSlidesThePanelInStopsCombatAndAddsTheGoldOnce()
    {
        GameManager gm = StartGame();
        gm.goldEarned = 30;
        foreach (PartyMember member in gm.partyMembers)
        {
            member.ModifyHealth(-100000);
        }
        // One second after the last member falls, the game-over panel is at y 0, enemies are
        // paused and the healer is disabled.
        Wait(1f);
        Assert.Equal(0f, gm.gameOverPanel.transform.localPosition.y);
        Assert.StartsWith("You have earned 30 gold.", gm.goldEarnedText[0].text);
        Assert.All(gm.enemies, e => Assert.True(e.pause));
        Assert.True(Find<PlayerManager>().disabled);

        int gold = Find<Upgrades>().gold;
        // Pressing AddEarnedGold twice adds the 30 gold once, both to Upgrades.gold and to the
        // saved goldAmount.
        Program.Run("press GameManager.AddEarnedGold");
        Program.Run("press GameManager.AddEarnedGold");
        Assert.Equal(gold + 30, Find<Upgrades>().gold);
        Assert.Equal(gold + 30, PlayerPrefs.GetInt("goldAmount"));
    }

    [Fact]
    public void AFinishedAdAddsTwentyPercentOnceAndASkippedOrFailedOneNothing()
    {
        GameManager gm = StartGame();
        gm.goldEarned = 11;
        // The outcome is set before each press, and a skipped or failed ad leaves the gold at 11.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.result = result;
            Program.Run("press AdManager.ShowRewardedAd");
            Assert.Equal(11, gm.goldEarned);
        }
        Advertisement.result = ShowResult.Finished;
        Program.Run("press AdManager.ShowRewardedAd");
        // A finished ad raises 11 to 14, so 20% of 11, which is 2.2, is rounded up to 3; one frame
        // later no active AdManager object remains.
        Assert.Equal(14, gm.goldEarned);
        Assert.StartsWith("You have earned 14 gold. You earned 20% more", gm.goldEarnedText[0].text);
        Wait(1f / 30f);
        Assert.Equal(0, Active("AdManager"));
    }

    [Fact]
    public void TwoTapsOnTheAdInARowPayOnce()
    {
        GameManager gm = StartGame();
        gm.goldEarned = 10;
        Program.Run("press AdManager.ShowRewardedAd");
        // The second tap adds nothing, so 10 grows once, by 20%, to 12.
        Program.Run("press AdManager.ShowRewardedAd");
        Assert.Equal(12, gm.goldEarned);
    }

    [Fact]
    public void KillingTheFinalBossWinsAndEndlessModeGoesOnWithEveryZone()
    {
        GameManager gm = StartGame();
        gm.wave = 89;
        // Clearing wave 89 brings wave 90, whose boss is Boss8, and its death wins within a
        // second, showing the win panel with the gold so far and no enemies.
        KillEnemies(gm);
        Assert.Equal("Boss8(Clone)", gm.boss.gameObject.name);
        gm.boss.ModifyHealth(-10000000);
        Wait(1f);
        Assert.True(gm.gameWon);
        Assert.Equal(0f, gm.winGamePanel.transform.localPosition.y);
        Assert.StartsWith("You have earned " + gm.goldEarned + " gold thus far.", gm.goldEarnedText[2].text);
        Assert.Empty(gm.enemies);

        // Endless mode reopens the enemy range 0 to 120 and bosses up to 9, picks a zone
        // background, and resumes at wave 91, so clearing it reaches 92.
        Program.Run("press GameManager.ContinueEndlessMode");
        Assert.True(gm.endlessMode);
        Assert.Equal(4, gm.enemies.Count);
        Assert.Equal(0, gm.enemyIDlower);
        Assert.Equal(120, gm.enemyIDupper);
        Assert.Equal(9, gm.bossIDupper);
        Assert.StartsWith("Zone", gm.GetComponent<Zone>().currentZone.sprite.name);
        KillEnemies(gm);
        Assert.Equal(92, gm.wave);
    }

    [Fact]
    public void KeysQAndWPlayTheAttackAndHurtAnimations()
    {
        GameManager gm = StartGame();
        PauseEnemies(gm);
        // The knight's combat is paused so that only the keys set its animation.
        gm.partyMembers[0].PauseCombat();
        Animator animator = gm.partyMembers[0].GetComponent<Animator>();
        Program.Run("key W");
        Assert.Equal("Hurt", animator.state);
        Program.Run("key Q");
        Assert.Equal("Attack", animator.state);
    }
}
