using UnityEngine;

/// <summary>
///  Notify if mouse if over him
/// </summary>
public class PlaceHolderScript : MonoBehaviour
{
    public bool isEmpty = true;
    public CreatorsManager creatorManager;
    public PipeManager gameManager;

    /// <summary>
    /// If the mouse is over place holder notify the UIhandler
    /// </summary>
    void OnMouseOver()
    {
        // Runs every frame the pointer hovers over this place holder.
        gameManager.mouseOverPlaceHolder(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only empty place holders catch Things. A Thing hitting one marks the round as lost.
        if (!isEmpty) // The place holder is at it start default state so we ignore it if he is false
            return;
        if (other.gameObject.tag == "Thing") {
            creatorManager.ThingDestroyed(); // Lose state so the Menu loads
            Destroy(other.gameObject);
        }
    }
}
