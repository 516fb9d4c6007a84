/*
 * Builds the two scenes in code: each builder creates objects, adds components and assigns the
 * fields that the game's scripts read. Host.Load runs a builder when its scene loads. The helper
 * methods at the end make positioned UI objects, images with named placeholder sprites, texts,
 * sound players, indicators and inactive templates. Templates such as the butterfly, enemies,
 * bosses, popups and particles are deactivated right after they are built. That keeps them out of
 * the wake-up pass and out of Find and Show, and leaves them only as sources for other scripts.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the "Menu" and "Game" scenes in code, as loading a scene file would: the objects, their
/// components and the fields that the scripts read but never set (the inspector's values). Art and
/// sound are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only stores the builders. Host.Load calls one later and wakes the new objects after it
    /// returns, so every field set here is in place before any Awake or OnEnable runs.
    /// </summary>
    public static void Register()
    {
        Host.scenes["Menu"] = Menu;
        Host.scenes["Game"] = Game;
    }

    /// <summary>
    /// The pairs differ only in alpha (white opaque vs. transparent, black opaque vs. transparent),
    /// so a fade between them changes visibility but not hue.
    /// </summary>
    static readonly Color White = new Color(1f, 1f, 1f, 1f);
    static readonly Color Clear = new Color(1f, 1f, 1f, 0f);
    static readonly Color Black = new Color(0f, 0f, 0f, 1f);
    static readonly Color ClearBlack = new Color(0f, 0f, 0f, 0f);

    static void Menu()
    {
        new GameObject("Upgrades").AddComponent<Upgrades>();
        new GameObject("PlayerData").AddComponent<PlayerData>();

        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        Sound(audio, true, "MenuMusic");
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        // The order matters: index 0 is "MenuMusic" and index 1 is "GameMusic".
        audioManager.musics = new[] { new AudioClip("MenuMusic"), new AudioClip("GameMusic") };
        audioManager.musicTime = 145f;

        UIInfo ui = new GameObject("UIInfo").AddComponent<UIInfo>();
        ui.upgradeNameText = MakeText("UpgradeName", "");
        ui.upgradeDescText = MakeText("UpgradeDescription", "");
        ui.upgradeCostText = MakeText("UpgradeCost", "");
        ui.goldText = MakeText("Gold", "");
        // Nine labels, indices 0 to 8, each starting at "0".
        ui.upgradeLevelText = new Text[9];
        for (int i = 0; i < 9; i++)
        {
            ui.upgradeLevelText[i] = MakeText("UpgradeLevel" + i, "0");
        }
        ui.musicCheckbox = Box("MusicCheckbox");
        ui.soundCheckbox = Box("SoundCheckbox");

        // Gives the menu its own LevelManager and full-screen fade image; Game calls Fader again
        // for its own copy.
        Fader();

        GameObject butterfly = new GameObject("Butterfly");
        butterfly.AddComponent<SpriteRenderer>().sprite = new Sprite("Butterfly");
        // With the stub's Rigidbody2D, drag 2 divides velocity by 1 + 2·dt each frame; at 1/30 s
        // that is a factor of about 0.94.
        butterfly.AddComponent<Rigidbody2D>().drag = 2f;
        Inspect(butterfly.AddComponent<Butterfly>(), "moveSpeed", 3f);
        // Deactivated after its fields are set, so this template never wakes, and only the
        // Spawner's prefabs array refers to it.
        butterfly.SetActive(false);
        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        Inspect(spawner, "prefabs", new[] { butterfly });
        // Spawned objects are parented to the spawner's own object.
        Inspect(spawner, "objectToParentTo", spawner.gameObject);
        Inspect(spawner, "amountToSpawn", 5);

        GameObject clouds = new GameObject("Scroll");
        clouds.AddComponent<SpriteRenderer>().sprite = new Sprite("Clouds");
        Scroll scroll = clouds.AddComponent<Scroll>();
        // Two endpoints each for position and colour: the clouds go from the origin to x = -20 and
        // from opaque to transparent, with scrollTime 30.
        scroll.lerpPos = new[] { new Vector2(0f, 0f), new Vector2(-20f, 0f) };
        scroll.fadeColors = new[] { White, Clear };
        scroll.scrollTime = 30f;
        GameObject moreClouds = new GameObject("CloudsFront");
        moreClouds.AddComponent<SpriteRenderer>().sprite = new Sprite("CloudsFront");
        // Parented under "Scroll", so the front clouds move with the clouds behind them.
        moreClouds.transform.SetParent(clouds.transform);

        // Title image at (0, 4). The pulse scale values go between 1 and 1.1 with lerpTime 1.5.
        Pulse pulse = MakeImage("Title", "Title", 0f, 4f).gameObject.AddComponent<Pulse>();
        pulse.scaleAmounts = new[] { new Vector2(1f, 1f), new Vector2(1.1f, 1.1f) };
        pulse.lerpTime = 1.5f;

        // A full-screen overlay whose colours go from opaque black to transparent black with
        // fadeTime 1.
        Fade fade = MakeImage("Fade", "Overlay", 0f, 0f).gameObject.AddComponent<Fade>();
        fade.fadeTime = 1f;
        fade.colors = new[] { Black, ClearBlack };

        GameObject play = MakeUI("PlayButton", 0f, -3f);
        play.AddComponent<Touchable>().text = "Play";
    }

    static void Game()
    {
        GameObject cameraObject = new GameObject("Camera");
        // A camera at z = -10 looks at the z = 0 plane. An orthographic size of 5 gives a view 10
        // units high, and aspect 9/19.5 ≈ 0.46 makes it about 4.6 units wide, x from -2.3 to 2.3.
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.aspect = 9f / 19.5f;
        camera.orthographicSize = 5f;
        CameraScale cameraScale = cameraObject.AddComponent<CameraScale>();

        GameObject[] indicators = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            // Nine red indicators and one green one; Indicator hides each image until a script
            // enables it.
            indicators[i] = Indicator("AttackIndicator" + i, new Color(1f, 0f, 0f, 1f)).gameObject;
        }
        AttackIndicator healingIndicator = Indicator("HealingIndicator", new Color(0f, 1f, 0f, 1f));

        // Knight, archer, wizard: max HP, damage, armor, attack period.
        string[] names = { "Knight", "Archer", "Wizard" };
        int[] hp = { 150, 110, 90 };
        int[] damage = { 14, 16, 18 };
        int[] armor = { 20, 10, 5 };
        float[] speed = { 1.6f, 1.4f, 1.8f };
        PartyMember[] party = new PartyMember[3];
        cameraScale.attackBars = new GameObject[3];
        cameraScale.attackBarPositions = new Rect[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = new GameObject(names[i] + "Slot");
            // Slots stand at x = -3, with y = 2, 0 and -2 for knight, archer and wizard. Each
            // member sits at its slot and is parented to it.
            slot.transform.position = new Vector3(-3f, 2f - 2f * i, 0f);
            GameObject member = new GameObject(names[i]);
            member.transform.SetParent(slot.transform);
            member.transform.position = slot.transform.position;
            member.AddComponent<SpriteRenderer>().sprite = new Sprite(names[i]);
            member.AddComponent<Animator>();
            PartyMember pm = party[i] = member.AddComponent<PartyMember>();
            // Three PlaySound components per member, each holding one clip. All three members use
            // the same "ArmorHit" clip name.
            pm.attackSound = Sound(member, false, names[i] + "Attack");
            pm.hurtSound = Sound(member, false, names[i] + "Hurt");
            pm.armorSound = Sound(member, false, "ArmorHit");
            pm.parent = slot;
            // Each member starts at full health.
            pm.maxHP = pm.HP = hp[i];
            pm.maxDamage = damage[i];
            pm.armor = armor[i];
            pm.attackSpeed = speed[i];
            // For slot y, the attack bar sits at y + 0.6 and the health bar at y + 0.8. Each
            // background shares its bar's position, e.g. 2.6 and 2.8 for the knight.
            pm.attackBar = MakeImage(names[i] + "AttackBar", "AttackBar", -3f, 2.6f - 2f * i);
            pm.attackBarBG = MakeImage(names[i] + "AttackBarBG", "BarBG", -3f, 2.6f - 2f * i);
            pm.healthBar = MakeImage(names[i] + "HealthBar", "HealthBar", -3f, 2.8f - 2f * i);
            pm.healthBarBG = MakeImage(names[i] + "HealthBarBG", "BarBG", -3f, 2.8f - 2f * i);
            cameraScale.attackBars[i] = pm.attackBar.gameObject;
            // CameraScale gets separate positions for the attack bars: y = 3, 0.5 and -2.
            cameraScale.attackBarPositions[i] = new Rect { position = new Vector2(-3f, 3f - 2.5f * i) };
        }
        // Only the knight gets TestAnimScript.
        party[0].gameObject.AddComponent<TestAnimScript>();

        GameObject[] enemyParents = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            enemyParents[i] = new GameObject("EnemySlot" + i);
            // Enemy slots at x = 3, with y = 3, 1, -1 and -3. The boss slot is at (3, 0), between
            // the middle two.
            enemyParents[i].transform.position = new Vector3(3f, 3f - 2f * i, 0f);
        }
        GameObject bossParent = new GameObject("BossSlot");
        bossParent.transform.position = new Vector3(3f, 0f, 0f);

        // Inactive templates. The same instances are handed to every party member below.
        GameObject damageText = Popup("DamageText", "");
        GameObject healText = Popup("HealText", "");
        GameObject notEnoughMana = Popup("NotEnoughManaText", "Not enough mana");
        GameObject healParticle = MakeParticle("HealOverTimeParticle");
        GameObject bleedParticle = MakeParticle("BleedParticle");

        // Enemies: max HP 40 rising with the index, damage 4-15, an attack every 2.5-3.5 s.
        GameObject[] enemyPrefabs = new GameObject[120];
        for (int i = 0; i < 120; i++)
        {
            enemyPrefabs[i] = Character("Enemy" + i);
            Enemy enemy = enemyPrefabs[i].AddComponent<Enemy>();
            // For example, i = 27 gives HP 67, damage 4 + 3 = 7, armor 2·5 = 10, attack speed 2.5,
            // gold 5 + 2 = 7, and canBleed, since 27 % 4 == 3.
            enemy.maxHP = enemy.HP = 40 + i;
            enemy.maxDamage = 4 + i % 12;
            enemy.armor = i % 5 * 5;
            enemy.attackSpeed = 2.5f + i % 3 * 0.5f;
            enemy.goldWorth = 5 + i / 10;
            enemy.canBleed = i % 4 == 3;
            enemyPrefabs[i].SetActive(false);
        }
        GameObject[] bossPrefabs = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            bossPrefabs[i] = Character("Boss" + i);
            Boss boss = bossPrefabs[i].AddComponent<Boss>();
            boss.bossID = i;
            // For example, i = 8 gives HP 1100, damage 60 and gold 250. Only that last boss is
            // marked final.
            boss.maxHP = boss.HP = 300 + 100 * i;
            boss.maxDamage = 20 + 5 * i;
            boss.armor = 10;
            boss.attackSpeed = 5f;
            boss.attackCountSwitch = 3;
            boss.goldWorth = 50 + 25 * i;
            boss.finalBoss = i == 8;
            bossPrefabs[i].SetActive(false);
        }

        GameObject managers = new GameObject("GameManager");
        GameManager gm = managers.AddComponent<GameManager>();
        Zone zone = managers.AddComponent<Zone>();
        // The background's starting sprite and zoneSprites[0] are distinct Sprite objects; only
        // their names match.
        zone.currentZone = new GameObject("Background").AddComponent<SpriteRenderer>();
        zone.currentZone.sprite = new Sprite("Zone0");
        zone.zoneSprites = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            zone.zoneSprites[i] = new Sprite("Zone" + i);
        }
        gm.partyMembers = party;
        gm.enemyPrefabs = enemyPrefabs;
        gm.bossPrefabs = bossPrefabs;
        gm.enemyParents = enemyParents;
        gm.bossParent = bossParent;
        // Four spawn positions, all zero vectors.
        gm.enemySpawnPos = new Vector3[4];
        gm.damageText = damageText;
        gm.attackIndicators = indicators;
        gm.enemyHealthbar = MakeImage("EnemyHealthBar", "HealthBar", 0f, 4.5f);
        gm.enemyHealthText = MakeText("EnemyHealthText", "");
        gm.enemyAttackBars = new Image[4];
        gm.enemyAttackBarBGs = new Image[4];
        gm.enemyHealthBars = new Image[4];
        gm.enemyHealthBarsBGs = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            gm.enemyAttackBars[i] = MakeImage("EnemyAttackBar" + i, "AttackBar", 3f, 3.6f - 2f * i);
            gm.enemyAttackBarBGs[i] = MakeImage("EnemyAttackBarBG" + i, "BarBG", 3f, 3.6f - 2f * i);
            gm.enemyHealthBars[i] = MakeImage("EnemyHealthBar" + i, "HealthBar", 3f, 3.8f - 2f * i);
            gm.enemyHealthBarsBGs[i] = MakeImage("EnemyHealthBarBG" + i, "BarBG", 3f, 3.8f - 2f * i);
        }
        gm.bossAttackBar = MakeImage("BossAttackBar", "AttackBar", 3f, 1f);
        gm.bossAttackBarBG = MakeImage("BossAttackBarBG", "BarBG", 3f, 1f);
        gm.bossHealthBar = MakeImage("BossHealthBar", "HealthBar", 3f, 1.2f);
        gm.bossHealthBarBG = MakeImage("BossHealthBarBG", "BarBG", 3f, 1.2f);
        // The chained assignment hides all four boss bars at the start.
        gm.bossAttackBar.enabled = gm.bossAttackBarBG.enabled = gm.bossHealthBar.enabled = gm.bossHealthBarBG.enabled = false;
        // Empty at first, so the first wave's spawn writes the health text.
        gm.enemyHealthbar.fillAmount = 0f;

        // The healer's party frames: GameManager fills them, PlayerManager highlights the target.
        Image[] frames = new Image[3];
        Text[] hpTexts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Frames at y = -3.5 and x = -1.5, 0 and 1.5, in knight, archer, wizard order. The HP
            // texts sit at the origin.
            frames[i] = MakeImage(names[i] + "HPBar", "GreenBar", -1.5f + 1.5f * i, -3.5f);
            hpTexts[i] = MakeText(names[i] + "HPText", "");
        }
        gm.PM1Healthbar = frames[0];
        gm.PM2Healthbar = frames[1];
        gm.PM3Healthbar = frames[2];
        gm.PM1HealthText = hpTexts[0];
        gm.PM2HealthText = hpTexts[1];
        gm.PM3HealthText = hpTexts[2];

        GameObject playerObject = new GameObject("PlayerManager");
        playerObject.transform.position = new Vector3(-5f, 0f, 0f);
        Sound(playerObject, false, "HealCast");
        PlayerManager player = playerObject.AddComponent<PlayerManager>();
        player.gameManager = gm;
        player.notEnoughManaText = notEnoughMana;
        player.healingIndicator = healingIndicator;
        // The same three images GameManager holds, so both managers act on one set of frames.
        player.knightHPbar = frames[0];
        player.archerHPbar = frames[1];
        player.wizardHPbar = frames[2];
        // These frames and backgrounds sit at the same positions as the bars; only the knight's
        // frame starts with "GreenFrame1".
        player.knightHPbarFrame = MakeImage("KnightHPFrame", "GreenFrame1", -1.5f, -3.5f);
        player.archerHPbarFrame = MakeImage("ArcherHPFrame", "GreenFrame2", 0f, -3.5f);
        player.wizardHPbarFrame = MakeImage("WizardHPFrame", "GreenFrame2", 1.5f, -3.5f);
        player.knightHPbarBG = MakeImage("KnightHPBG", "EmptyBG", -1.5f, -3.5f);
        player.archerHPbarBG = MakeImage("ArcherHPBG", "EmptyBG", 0f, -3.5f);
        player.wizardHPbarBG = MakeImage("WizardHPBG", "EmptyBG", 1.5f, -3.5f);
        player.healBarFrame = MakeImage("HealBarFrame", "HealBarGreen", 0f, -4.5f);
        player.manaBarUnit = MakeImage("ManaBarUnit", "ManaBar", 0f, -5f);
        player.manaBar = MakeImage("ManaBar", "ManaBar", 0f, -5f);
        player.manaToRemoveBar = MakeImage("ManaToRemoveBar", "ManaBarDark", 0f, -5f);
        player.manaText = MakeText("ManaText", "");
        // New Sprite objects: they share names with the sprites on the images above but not
        // identity.
        player.greenbar = new Sprite("GreenBar");
        player.greenbarFrame1 = new Sprite("GreenFrame1");
        player.greenbarFrame2 = new Sprite("GreenFrame2");
        player.emptybarBG = new Sprite("EmptyBG");
        player.yellowbar = new Sprite("YellowBar");
        player.yellowbarFrame1 = new Sprite("YellowFrame1");
        player.yellowbarFrame2 = new Sprite("YellowFrame2");
        player.yellowbarBG = new Sprite("YellowBG");
        player.healBarYellow = new Sprite("HealBarYellow");
        player.healBarGreen = new Sprite("HealBarGreen");
        player.healBar = MakeImage("HealBar", "HealBar", 0f, -4.5f);
        player.healBar2 = MakeImage("HealBar2", "HealBar", 0f, -4.5f);
        player.healBar2Text = MakeText("HealBarText", "Idle");
        player.upcomingHealBar = MakeImage("UpcomingHealBar", "UpcomingHeal", -1.5f, -3.5f);
        player.upcomingHealBarRect = player.upcomingHealBar.GetComponent<RectTransform>();
        // The cast and upcoming-heal bars start empty.
        player.healBar.fillAmount = player.healBar2.fillAmount = player.upcomingHealBar.fillAmount = 0f;
        player.upcomingHealBarPos = new Rect[3];
        for (int i = 0; i < 3; i++)
        {
            // Entry i has the same x and y as frames[i].
            player.upcomingHealBarPos[i] = new Rect { position = new Vector2(-1.5f + 1.5f * i, -3.5f) };
            party[i].gameManager = gm;
            party[i].playerManager = player;
            party[i].damageText = damageText;
            party[i].healText = healText;
            party[i].HOTobject = healParticle;
            party[i].DOTobject = bleedParticle;
        }
        // The healer's tuning values; healing and mana amounts are integers, rates and speeds are
        // floats.
        player.maxMana = 100;
        player.manaRegenRate = 5f;
        player.healAmount = 25;
        player.baseManaCost = 10;
        player.castSpeed = 1.5f;
        player.rezSpeed = 3f;
        player.healOverTimeAmount = 3;

        // GameOver and WinGame call SlideOut to show a panel: SlidePos[0] is hidden, [1] shown.
        gm.gameOverPanel = Panel("GameOverPanel");
        gm.winGamePanel = Panel("WinPanel");
        Transform gameOver = gm.gameOverPanel.transform;
        Transform win = gm.winGamePanel.transform;
        // Index 0 is on the game-over panel; indices 1 and 2 are on the win panel. MakeText places
        // each at its panel's local origin.
        gm.goldEarnedText = new[] { MakeText("GameOverGoldText", "", gameOver), MakeText("WinGoldText", "", win), MakeText("EndlessGoldText", "", win) };
        gm.goldEarnedThusFar = MakeText("GoldThusFarText", "", win);
        // Each panel gets its own AdManager text, "Watch an ad".
        MakeText("AdManager", "Watch an ad", gameOver).gameObject.AddComponent<AdManager>();
        MakeText("WinAdManager", "Watch an ad", win).gameObject.AddComponent<AdManager>();

        Fader();
    }

    /// <summary>
    /// Passing typeof(RectTransform) makes the transform a RectTransform, which Host.Clone checks
    /// when copying. The z coordinate is always 0.
    /// </summary>
    static GameObject MakeUI(string name, float x, float y)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    static Image MakeImage(string name, string sprite, float x, float y)
    {
        Image image = MakeUI(name, x, y).AddComponent<Image>();
        image.sprite = new Sprite(sprite);
        return image;
    }

    /// <summary>
    /// "if (parent)" uses Unity's Object truth test, so a null parent leaves the text at the
    /// origin.
    /// </summary>
    static Text MakeText(string name, string text, Transform parent = null)
    {
        Text label = MakeUI(name, 0f, 0f).AddComponent<Text>();
        label.text = text;
        if (parent)
        {
            label.transform.SetParent(parent);
            label.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        return label;
    }

    static Checkbox Box(string name)
    {
        Image image = MakeImage(name, "EmptyBox", 0f, 0f);
        Checkbox box = image.gameObject.AddComponent<Checkbox>();
        // The same Sprite object the image starts with, so switching back to emptyBox restores the
        // original picture.
        box.emptyBox = image.sprite;
        box.clickedBox = new Sprite("ClickedBox");
        return box;
    }

    static void Fader()
    {
        LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.fade = MakeImage("FadePanel", "Overlay", 0f, 0f);
        // Starts fully transparent, so the panel hides nothing until the colour moves toward the
        // second entry, which is opaque black.
        levelManager.fade.color = ClearBlack;
        levelManager.fadeColors = new[] { ClearBlack, Black };
    }

    /// <summary>
    /// Volume 1 and a one-clip array. The component is returned so callers can store it in their
    /// fields.
    /// </summary>
    static PlaySound Sound(GameObject go, bool music, string clip)
    {
        PlaySound sound = go.AddComponent<PlaySound>();
        sound.music = music;
        sound.volume = 1f;
        sound.soundsToPlay = new[] { new AudioClip(clip) };
        return sound;
    }

    static AttackIndicator Indicator(string name, Color color)
    {
        AttackIndicator indicator = MakeImage(name, "Indicator", 0f, 0f).gameObject.AddComponent<AttackIndicator>();
        indicator.indicatorColor = color;
        indicator.GetComponent<Image>().enabled = false;
        return indicator;
    }

    static GameObject Popup(string name, string text)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<TextMeshPro>().text = text;
        go.AddComponent<DamageText>();
        go.SetActive(false);
        return go;
    }

    static GameObject MakeParticle(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        // Each particle template has a lifetime of 1.
        go.AddComponent<Particle>().lifeTime = 1f;
        go.SetActive(false);
        return go;
    }

    static GameObject Character(string name)
    {
        GameObject go = new GameObject(name);
        // The sprite takes the object's name, e.g. "Enemy27". The caller adds the script and
        // deactivates the object.
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        go.AddComponent<Animator>();
        return go;
    }

    static Slide Panel(string name)
    {
        Slide slide = MakeUI(name, 0f, -20f).AddComponent<Slide>();
        // The panel starts at y = -20, which is SlidePos[0].
        slide.SlidePos = new[] { new Rect { position = new Vector2(0f, -20f) }, new Rect { position = new Vector2(0f, 0f) } };
        return slide;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    static void Inspect(object target, string field, object value)
    {
        // GetField looks at the runtime type only, so a private field declared on a base class
        // returns null and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
