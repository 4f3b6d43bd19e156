/*
 * Each object tagged Thing that stays inside this trigger adds 10 to the score and is then
 * destroyed.
 */
using UnityEngine;

public class ArrivalScript : MonoBehaviour
{
    private ScoreManagerScript scoreScript;

    void Start()
    {
        scoreScript = GameObject.Find("ScoreManager").GetComponent<ScoreManagerScript>();
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Thing")
        {
            scoreScript.addScore(10);
            Destroy(other.gameObject);
        }
    }
}
