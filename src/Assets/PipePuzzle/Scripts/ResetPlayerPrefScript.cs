using UnityEngine;

public class ResetPlayerPrefScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Any nonzero value on the "Reset" axis wipes all saved levels and money.
        if (Input.GetAxis("Reset") != 0)
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
