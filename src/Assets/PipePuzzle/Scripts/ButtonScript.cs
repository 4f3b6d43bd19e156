using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour
{
    public GameObject[] shopList; // Each shop to do
    private int shopIndex; // The current index

    /// <summary>
    /// Load Game Scene
    /// </summary>
    public void PlayButton() {
        SceneManager.LoadScene("Game");
    }

    public void ShopButton() // Not functional
    {

    }

    /// <summary>
    /// Quit the application
    /// </summary>
    public void QuitButton() {
        Application.Quit();
    }

    public void OptionButton() // Not Functional
    {

    }

    /// <summary>
    /// Change Shop display to the prev one
    /// </summary>
    public void ShopPrevButton() {
        // ShopNextButton lets shopIndex climb past the array length, so the modulo keeps the
        // lookup in range. An empty shopList throws here.
        shopList[shopIndex % shopList.Length].SetActive(false);
        shopIndex = shopIndex - 1;
        // Stepping back from the first shop wraps to the last one.
        if (shopIndex < 0)
        {
            shopIndex = shopList.Length - 1;
        }
        shopList[shopIndex % shopList.Length].SetActive(true);
    }

    /// <summary>
    /// Change the Shop display to the next one
    /// </summary>
    public void ShopNextButton()
    {
        shopList[shopIndex % shopList.Length].SetActive(false);
        // With 3 shops, index 4 shows shop 1.
        shopIndex++;
        shopList[shopIndex % shopList.Length].SetActive(true);
    }
}
