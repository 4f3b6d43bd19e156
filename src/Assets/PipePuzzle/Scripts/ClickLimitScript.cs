/*
 * Marks the pointer as outside the build area while it hovers here.
 */
using UnityEngine;

public class ClickLimitScript : MonoBehaviour
{
    public PipeManager gameManager;

    void OnMouseOver()
    {
        gameManager.MouseQuitClickLimite();
    }
}
