/*
 * Holds money loaded from PlayerPrefs; callers change money directly, then call UpdateMoneyText to
 * refresh the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyManagerScript : MonoBehaviour
{
    public float money;
    public Text moneyText;

    void Start()
    {
        money = PlayerPrefs.GetFloat("Money");
        moneyText.text = money.ToString();
    }

    public void UpdateMoneyText() {
        moneyText.text = money.ToString();
    }
}
