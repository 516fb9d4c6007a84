/*
 * Plain data for one purchasable upgrade. The constructor starts the current cost at the base
 * cost. SetLevel and SetCost overwrite the level and cost without any checks.
 */
using UnityEngine;

public class Upgrade
{
    public int upgradeID;
    public int upgradeLevel;
    public float upgradeModifier;
    public string upgradeName;
    public string upgradeDescription;
    public int upgradeBaseCost;
    public int upgradeCost;
    public Upgrade(int upgradeID_, string upgradeName_, string upgradeDescription_, int upgradeBaseCost_)
    {
        upgradeID = upgradeID_;
        upgradeName = upgradeName_;
        upgradeDescription = upgradeDescription_;
        upgradeBaseCost = upgradeBaseCost_;
        upgradeCost = upgradeBaseCost;
    }
    public void SetLevel(int level)
    {
        upgradeLevel = level;
    }
    public void SetCost(int newCost)
    {
        upgradeCost = newCost;
    }
}
