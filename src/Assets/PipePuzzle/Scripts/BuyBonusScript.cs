using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle a bonus shop
/// </summary>
public class BuyBonusScript : MonoBehaviour
{
    public Text costText;
    public Text levelText;
    public Text powerText;
    public string bonusName;
    private int level;
    public BonusesCalculation bonusValues;
    public MoneyManagerScript moneyManager;

    /// <summary>
    /// Get Level in Playerprefs and initialize text
    /// </summary>
    void Start()
    {
        // A level that was never saved reads as 0. bonusName must match a key prefix in the
        // bonuses map.
        level = PlayerPrefs.GetInt(bonusName);
        levelText.text = level.ToString();
        costText.text = bonusValues.map[bonusName + "Cost"](level).ToString();
        powerText.text = bonusValues.map[bonusName + "Effect"](level).ToString();
    }

    /// <summary>
    /// Buy the bonus the player as selected
    /// </summary>
    public void onBuy() {
        Debug.Log("onBuy Enter");
        // The price is checked at the current level, before the level is raised.
        if (moneyManager.money < bonusValues.map[bonusName + "Cost"](level))
            return; // Don't have enought money
        Debug.Log("onBuy Process");
        // The cost is taken at the old level. Once the level rises, the displayed cost is the
        // price of the next purchase.
        moneyManager.money -= bonusValues.map[bonusName + "Cost"](level); // Remove Cost from player
        level = level + 1; // Increase Level
        // Level and money are saved together, so they agree in the next session.
        PlayerPrefs.SetInt(bonusName, level); // Save Level 
        PlayerPrefs.SetFloat("Money", moneyManager.money); // Save Money
        moneyManager.UpdateMoneyText(); // Update UI Money
        levelText.text = level.ToString();
        costText.text = bonusValues.map[bonusName + "Cost"](level).ToString();
        powerText.text = bonusValues.map[bonusName + "Effect"](level).ToString();
    }
}
