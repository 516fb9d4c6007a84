/*
 * Keeps one PlayerData object alive across scene loads and copies the gold total, plus the level
 * and cost of nine upgrade entries, between the Upgrades component and PlayerPrefs. Awake settles
 * the singleton and finds the Upgrades and AudioManager components. Start then restores saved
 * values or asks Upgrades to build a fresh database, and the R key writes the current values back.
 * SaveData and LoadData share one gold key and eighteen per-upgrade keys numbered 1 to 9 for
 * database slots 0 to 8, so the two methods must change together.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Handle to the surviving instance; a copy that wakes later finds it set and destroys its own
    /// GameObject.
    /// </summary>
    public static PlayerData Instance;
    public Upgrades upgrades;
    public AudioManager audioManager;

    /// <summary>
    /// Unity delays Destroy until the end of the frame, so the two lookups below still run on a
    /// duplicate before it disappears.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // FindObjectOfType returns the first active match or null, so both references depend on
        // those components existing in the scene when this object wakes.
        upgrades = FindObjectOfType<Upgrades>();
        audioManager = FindObjectOfType<AudioManager>();
    }

    private void Start()
    {
        LoadData();
    }

    private void Update()
    {
        // Pressing R is the only save trigger in this class; otherwise progress reaches
        // PlayerPrefs only when outside code calls SaveData.
        if (Input.GetKeyDown(KeyCode.R))
        {
            SaveData();
        }
        // Pressing L clears every PlayerPrefs key but leaves the in-memory upgrade values as they
        // are, unlike WipeData.
        if (Input.GetKeyDown(KeyCode.L))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>
    /// Writes gold, then levels, then costs, with slot i stored under key number i+1; for example,
    /// slot 8 becomes Upgrade9Level and Upgrade9Cost. The database needs at least nine entries or
    /// the indexing throws.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("goldAmount", upgrades.gold);
        PlayerPrefs.SetInt("Upgrade1Level", upgrades.upgradeDatabase[0].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade2Level", upgrades.upgradeDatabase[1].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade3Level", upgrades.upgradeDatabase[2].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade4Level", upgrades.upgradeDatabase[3].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade5Level", upgrades.upgradeDatabase[4].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade6Level", upgrades.upgradeDatabase[5].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade7Level", upgrades.upgradeDatabase[6].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade8Level", upgrades.upgradeDatabase[7].upgradeLevel);
        PlayerPrefs.SetInt("Upgrade9Level", upgrades.upgradeDatabase[8].upgradeLevel);

        PlayerPrefs.SetInt("Upgrade1Cost", upgrades.upgradeDatabase[0].upgradeCost);
        PlayerPrefs.SetInt("Upgrade2Cost", upgrades.upgradeDatabase[1].upgradeCost);
        PlayerPrefs.SetInt("Upgrade3Cost", upgrades.upgradeDatabase[2].upgradeCost);
        PlayerPrefs.SetInt("Upgrade4Cost", upgrades.upgradeDatabase[3].upgradeCost);
        PlayerPrefs.SetInt("Upgrade5Cost", upgrades.upgradeDatabase[4].upgradeCost);
        PlayerPrefs.SetInt("Upgrade6Cost", upgrades.upgradeDatabase[5].upgradeCost);
        PlayerPrefs.SetInt("Upgrade7Cost", upgrades.upgradeDatabase[6].upgradeCost);
        PlayerPrefs.SetInt("Upgrade8Cost", upgrades.upgradeDatabase[7].upgradeCost);
        PlayerPrefs.SetInt("Upgrade9Cost", upgrades.upgradeDatabase[8].upgradeCost);
    }

    public void LoadData()
    {
        // Only the gold key is checked, and its presence is taken to mean the upgrade keys exist
        // too; any missing key reads as GetInt's default of 0.
        if (PlayerPrefs.HasKey("goldAmount"))
        {
            upgrades.gold = PlayerPrefs.GetInt("goldAmount");

            // Restores levels before costs through SetLevel and SetCost, using the same
            // slot-to-key numbering as SaveData.
            upgrades.upgradeDatabase[0].SetLevel(PlayerPrefs.GetInt("Upgrade1Level"));
            upgrades.upgradeDatabase[1].SetLevel(PlayerPrefs.GetInt("Upgrade2Level"));
            upgrades.upgradeDatabase[2].SetLevel(PlayerPrefs.GetInt("Upgrade3Level"));
            upgrades.upgradeDatabase[3].SetLevel(PlayerPrefs.GetInt("Upgrade4Level"));
            upgrades.upgradeDatabase[4].SetLevel(PlayerPrefs.GetInt("Upgrade5Level"));
            upgrades.upgradeDatabase[5].SetLevel(PlayerPrefs.GetInt("Upgrade6Level"));
            upgrades.upgradeDatabase[6].SetLevel(PlayerPrefs.GetInt("Upgrade7Level"));
            upgrades.upgradeDatabase[7].SetLevel(PlayerPrefs.GetInt("Upgrade8Level"));
            upgrades.upgradeDatabase[8].SetLevel(PlayerPrefs.GetInt("Upgrade9Level"));

            upgrades.upgradeDatabase[0].SetCost(PlayerPrefs.GetInt("Upgrade1Cost"));
            upgrades.upgradeDatabase[1].SetCost(PlayerPrefs.GetInt("Upgrade2Cost"));
            upgrades.upgradeDatabase[2].SetCost(PlayerPrefs.GetInt("Upgrade3Cost"));
            upgrades.upgradeDatabase[3].SetCost(PlayerPrefs.GetInt("Upgrade4Cost"));
            upgrades.upgradeDatabase[4].SetCost(PlayerPrefs.GetInt("Upgrade5Cost"));
            upgrades.upgradeDatabase[5].SetCost(PlayerPrefs.GetInt("Upgrade6Cost"));
            upgrades.upgradeDatabase[6].SetCost(PlayerPrefs.GetInt("Upgrade7Cost"));
            upgrades.upgradeDatabase[7].SetCost(PlayerPrefs.GetInt("Upgrade8Cost"));
            upgrades.upgradeDatabase[8].SetCost(PlayerPrefs.GetInt("Upgrade9Cost"));
        }
        else
        {
            // With no saved gold, the Upgrades component builds its starting database instead.
            upgrades.CreateDatabase();
        }
    }

    public void WipeData()
    {
        PlayerPrefs.DeleteAll();
        // Resetting the upgrades too keeps the next save from writing the old values back.
        upgrades.WipeDatabase();
    }
}
