/*
 * Keeps one upgrade catalogue and a gold total that survive scene loads. Awake allows a single
 * instance through the static Instance field, then builds nine upgrades with ids 0 to 8 and sets
 * gold to 0. WipeDatabase rebuilds the catalogue the same way, which drops any levels or costs
 * that were changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Upgrades : MonoBehaviour
{
    public List<Upgrade> upgradeDatabase;
    public static Upgrades Instance = null;
    public int gold;
    void Awake()
    {
        // A later copy destroys its whole GameObject, so Instance and the existing list stay with
        // the first copy.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            // The list has to exist before CreateDatabase adds to it.
            upgradeDatabase = new List<Upgrade>();
            CreateDatabase();
        }
    }
    void Start()
    {
    }
    void Update()
    {
    }
    public void CreateDatabase()
    {
        // Each id equals its list position, so upgradeDatabase[id] returns that upgrade.
        upgradeDatabase.Add(new Upgrade(0, "Heal Amount", "Increases the base amount of healing you do per cast by 20%. Cost more mana per level. Affected by diminishing returns.", 100));
        upgradeDatabase.Add(new Upgrade(1, "Heal Over Time", "Increases healing over time that heals your target every second for 5 seconds after healing them by 20%. Affected by diminishing returns.", 350));
        upgradeDatabase.Add(new Upgrade(2, "Cast Speed", "Decreases the amount of time it takes to cast heal by 10%. Affected by diminishing returns.", 500));
        upgradeDatabase.Add(new Upgrade(3, "Damage Buff", "Increases the amount of damage your party will deal by 15%. Affected by diminishing returns.", 100));
        upgradeDatabase.Add(new Upgrade(4, "HP Buff", "Increases the Max HP of your party by 15%. Affected by diminishing returns.", 300));
        upgradeDatabase.Add(new Upgrade(5, "Speed Buff", "Increases the attack speed of your party by 10%. Affected by diminishing returns.", 500));
        upgradeDatabase.Add(new Upgrade(6, "Max Mana", "Increases the amount of max mana you have by 10%. Affected by diminishing returns.", 100));
        upgradeDatabase.Add(new Upgrade(7, "Mana Regen", "Increases the amount of mana you recover every second by 15%. Affected by diminishing returns.", 150));
        upgradeDatabase.Add(new Upgrade(8, "Heal Cost", "Decreases the base amount of mana it costs to cast Heal by 5%. Affected by diminishing returns.", 200));
        gold = 0;
    }
    public void WipeDatabase()
    {
        // A new list is used because adding to the old one would duplicate every id.
        upgradeDatabase = new List<Upgrade>();
        gold = 0;
        CreateDatabase();
    }
}
