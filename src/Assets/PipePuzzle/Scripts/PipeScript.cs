using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Allow the pipe to lauch the thing
/// </summary>
public class PipeScript : MonoBehaviour
{
    public bool placed;
    public bool hasChildren;
    public bool hasParent;
    public BoxCollider2D[] colliders; // All colliders
    /// <summary>
    /// TOP, RIGHT, DOWN, LEFT run clockwise, so +1 modulo 4 is a quarter turn clockwise, matching
    /// the -90 degree rotation about z.
    /// </summary>
    public enum DIRECTION { NONE = -1, TOP, RIGHT, DOWN, LEFT};
    public DIRECTION direction; // Direction of the thing moving
    public float speed = 0; // Speed of the thing
    private bool canRotate = true; // If the user can rotate

    /// <summary>
    /// Add forces if placed and have a thing inside
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerStay2D(Collider2D other)
    {
        // Only placed pipes push. Unplaced ones also keep their colliders off until
        // ActivateCollider.
        if (!placed) // If not placed all forces should be at zero
            return;
        if (other.gameObject.tag == "Thing")
        {
            // NONE matches no case, so such a pipe never pushes. The force comes every physics
            // step while the thing overlaps, and a speed of 0 gives none.
            switch (direction)
            {
                case DIRECTION.DOWN:
                    other.attachedRigidbody.AddForce(Vector2.down * speed);
                    break;
                case DIRECTION.TOP:
                    other.attachedRigidbody.AddForce(Vector2.up * speed);
                    break;
                case DIRECTION.LEFT:
                    other.attachedRigidbody.AddForce(Vector2.left * speed);
                    break;
                case DIRECTION.RIGHT:
                    other.attachedRigidbody.AddForce(Vector2.right * speed);
                    break;
            }
        }
    }

    void Start()
    {
        // Pipes set as placed in the scene never go through PipeManager, so their colliders are
        // turned on here.
        if (placed) // if we start the game and that the pipe was already placed to work we click
            ActivateCollider();
    }

    void Update()
    {
        if (placed || !canRotate) // if placed or we are waiting don't do anything
            return;
        // The coroutine clears canRotate before it waits, so a held key turns the pipe at most
        // once per 0.1 s. With no key down it ends at once and another starts next frame.
        StartCoroutine("checkInput");
    }

    /// <summary>
    /// Change the direction of the pipe
    /// </summary>
    /// <returns></returns>
    IEnumerator checkInput() {
        if (Input.GetAxis("Right") != 0) // If the right key is pressed
        {
            canRotate = false;
            // NONE stays NONE but the sprite still turns. For example, LEFT (3) + 1 = 4, and 4 % 4
            // = 0, which is TOP.
            if (direction != DIRECTION.NONE)
                direction = (DIRECTION) (((int)direction + 1) % 4);
            // A child only changes its direction; the parent's rotation carries its transform.
            if (!hasParent) // If has parent let the parent move
                transform.Rotate(new Vector3(0, 0, -90));
            yield return new WaitForSeconds(0.1f);
            canRotate = true;
        }
        if (Input.GetAxis("Left") != 0) // If the left key is pressed
        {
            canRotate = false;
            if (direction != DIRECTION.NONE) {
                // C# % keeps the sign, so TOP (0) - 1 would give -1, which is NONE. TOP is
                // therefore mapped by hand.
                if (direction == DIRECTION.TOP)
                    direction = DIRECTION.LEFT;
                else
                    direction = (DIRECTION)(((int)direction - 1) % 4);
            }
            if (!hasParent) // if has parent let him move
                transform.Rotate(new Vector3(0, 0, 90));
            yield return new WaitForSeconds(0.1f);
            canRotate = true;
        }
    }

    /// <summary>
    /// Activate all the colliders of the pipe
    /// </summary>
    public void ActivateCollider() {
        // Setting placed also stops Update from starting turns.
        placed = true;
        foreach (BoxCollider2D bc in colliders)
        {
            bc.enabled = true;
        }
    }
}
