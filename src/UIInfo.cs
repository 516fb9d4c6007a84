/*
 * Drives the upgrade screen. It finds the Upgrades and AudioManager objects at start and keeps
 * track of the selected upgrade. It shows that upgrade's name, description and cost, every
 * upgrade's level and the gold total, and it handles buying a level. The audio settings toggles
 * are passed straight to AudioManager. Both lookups in Start must succeed before UpdateText runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfo : MonoBehaviour
{
    public Upgrades upgrades;
    public AudioManager audioManager;

    //Upgrade UI Elements
    public Text upgradeNameText; //text for the name string
    public Text upgradeDescText; //text for the description string
    public Text upgradeCostText; //text for the cost
    public Text[] upgradeLevelText; //text for the level int
    public Text goldText; //text for the gold int

    //SettingsUI Elements
    public Checkbox musicCheckbox;
    public Checkbox soundCheckbox;

    /// <summary>
    /// Serves as the index into both upgradeDatabase and upgradeLevelText, so it must be valid for
    /// both.
    /// </summary>
    private int selectedUpgradeID = 0;

    // Use this for initialization
    void Start()
    {
        upgrades = FindObjectOfType<Upgrades>();
        audioManager = FindObjectOfType<AudioManager>();
        audioManager.ChangeMusicTrack(0);
        audioManager.musicTime = 145f;

        UpdateText();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SelectUpgrade(int upgradeID)
    {
        selectedUpgradeID = upgradeID;
        print(upgradeID);
        UpdateText();
    }

    public void ToggleSounds()
    {
        audioManager.ToggleSounds();
    }

    public void ToggleMusic()
    {
        audioManager.ToggleMusic();
    }

    public void UpdateCheckboxes()
    {
        // UpdateCheckBox is called only for the channels that are disabled; the checkboxes of
        // enabled channels are left untouched.
        if(audioManager.disableSound)
        {
            soundCheckbox.UpdateCheckBox();
        }
        if (audioManager.disableMusic)
        {
            musicCheckbox.UpdateCheckBox();
        }
    }

    public void UpdateText()
    {
        upgradeNameText.text = upgrades.upgradeDatabase[selectedUpgradeID].upgradeName + " Level " + upgrades.upgradeDatabase[selectedUpgradeID].upgradeLevel + ":";
        upgradeDescText.text = upgrades.upgradeDatabase[selectedUpgradeID].upgradeDescription;
        upgradeCostText.text = "Cost: " + upgrades.upgradeDatabase[selectedUpgradeID].upgradeCost;
        upgradeLevelText[selectedUpgradeID].text = upgrades.upgradeDatabase[selectedUpgradeID].upgradeLevel.ToString();
        goldText.text = "Gold: " + upgrades.gold;

        // The loop rewrites every level label, the selected one included, so upgradeDatabase needs
        // at least as many entries as upgradeLevelText.
        for (int i = 0; i < upgradeLevelText.Length; i++)
        {
            upgradeLevelText[i].text = upgrades.upgradeDatabase[i].upgradeLevel.ToString();
        }
    }

    public void LevelupUpgrade()
    {
        // The level is raised first and the gold is charged at the old cost. The new cost is then
        // built from the new level: with a base cost of 100 and a new level of 2, it is 100 + 100
        // × 2 × (0.33 + 0.03) = 172.
        if (upgrades.gold >= upgrades.upgradeDatabase[selectedUpgradeID].upgradeCost)
        {
            upgrades.upgradeDatabase[selectedUpgradeID].SetLevel(upgrades.upgradeDatabase[selectedUpgradeID].upgradeLevel + 1);
            upgrades.gold -= upgrades.upgradeDatabase[selectedUpgradeID].upgradeCost;

            float cost = upgrades.upgradeDatabase[selectedUpgradeID].upgradeBaseCost + upgrades.upgradeDatabase[selectedUpgradeID].upgradeBaseCost * upgrades.upgradeDatabase[selectedUpgradeID].upgradeLevel * (0.33f + 0.015f * upgrades.upgradeDatabase[selectedUpgradeID].upgradeLevel);
            upgrades.upgradeDatabase[selectedUpgradeID].SetCost(Mathf.FloorToInt(cost));

            UpdateText();
        }
    }

    public void DeleteSaveData()
    {
        upgrades.WipeDatabase();
    }
}
