using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Contain the logic of the wave and when things have been destroyed or win
/// </summary>
public class CreatorsManager : MonoBehaviour
{
    private int currentWave = 1; // Current wave
    private int timeLeft = 15; // Time left for the user to build pipes
    private int runningSpawns = 0; // Number of running creators
    public GameObject spawnPrefab; // Spawn prefab
    public Text timeLeftText;
    private List<GameObject> spawns = new List<GameObject>();
    private bool hasWin = true; // Can't LoadMenu yet
    public BonusesCalculation bonusCalc; // Script that calcul the time according to time bonus
    public ScoreManagerScript scoreManager; // Script that handle the current score

    void Start()
    {
        StartCoroutine("StartWaves");
    }

    /// <summary>
    /// Wait for the first frame to initialize the creator with there setup and set the start time of the wave so the player
    /// can build is pipe and earn money
    /// </summary>
    IEnumerator StartWaves()
    {
        yield return new WaitForSeconds(0.1f);
        // currentWave / 5 is integer division, so the bonus only counts from wave 5. With Time
        // level 2 at wave 10, timeLeft = 15 + (int)(2 × 2 + 1) = 20. Wave 1 always gets 16.
        timeLeft = 15 + (int)((bonusCalc.map["TimeEffect"](PlayerPrefs.GetInt("Time")) * (currentWave / 5)) + 1); // Equation to calculate the time so the player is more or less forced to make bonus if needed
        timeLeftText.text = "Play (" + timeLeft.ToString() + ")";
        spawns.Clear();
        if (currentWave == 1 || currentWave == 2) // Only 1 spawn
        {
            GameObject spawn = Instantiate(spawnPrefab);
            // StartCreator reads the positions that the creator's own Start fills in.
            yield return new WaitForEndOfFrame(); // Wait for the spawn startPoint and endpoint to initialize
            spawn.GetComponent<CreatorScript>().StartCreator(currentWave);
            spawns.Add(spawn);
            runningSpawns++;
        }
        else if (currentWave == 3) // 2 creators at vertical level
        {
            GameObject spawn = Instantiate(spawnPrefab);
            yield return new WaitForEndOfFrame();
            spawn.GetComponent<CreatorScript>().StartCreator(currentWave);
            spawns.Add(spawn);
            runningSpawns++;

            spawn = Instantiate(spawnPrefab);
            yield return new WaitForEndOfFrame();
            spawn.GetComponent<CreatorScript>().StartCreator(currentWave);
            spawns.Add(spawn);
            runningSpawns++;
        }
        else if (currentWave >= 4) // 2 creator 1 on each axis
        {
            GameObject spawn = Instantiate(spawnPrefab);
            yield return new WaitForEndOfFrame();
            // Set before StartCreator, because ScriptedWave branches on it from wave 4 on.
            spawn.GetComponent<CreatorScript>().isVertical = true;
            spawn.GetComponent<CreatorScript>().StartCreator(currentWave);
            spawns.Add(spawn);
            runningSpawns++;

            spawn = Instantiate(spawnPrefab);
            yield return new WaitForEndOfFrame();
            spawn.GetComponent<CreatorScript>().isVertical = false;
            spawn.GetComponent<CreatorScript>().StartCreator(currentWave);
            spawns.Add(spawn);
            runningSpawns++;
        }

        // coroutine to cancel the time on the timer
        InvokeRepeating("DelayRun", 1, 1);
    }

    /// <summary>
    /// Every 1 sec check the time left of the player to build so it can start his wave
    /// </summary>
    private void DelayRun() {
        timeLeft--;
        timeLeftText.text = "Play (" + timeLeft.ToString() + ")";
        // Because the decrement comes first, a start of 16 launches the wave on the 17th tick.
        if (timeLeft < 0) // Play right away
        {
            RunWaves();
        }
    }

    /// <summary>
    /// Play the spawn of the wave
    /// </summary>
    public void RunWaves() {
        Debug.Log("Starting");
        timeLeftText.text = "Running";
        // RunWaves is public and can run before the timer ends. Cancelling stops the timer from
        // calling it a second time.
        CancelInvoke("DelayRun"); // Cancel Timer
        foreach (GameObject s in spawns) // Iterate and play every creator
        {
            s.GetComponent<CreatorScript>().RunCreator();
        }
    }

    /// <summary>
    /// Check if things are gone if so cancel the invoque and destroend every pipe
    /// </summary>
    private void CheckThings()
    {
        if (GameObject.FindGameObjectsWithTag("Thing").Length == 0) {
            // Cancelling with no name stops every invoke on this behaviour, including this
            // CheckThings polling.
            CancelInvoke();
            GameObject[] gos = GameObject.FindGameObjectsWithTag("PlayerPipes");
            foreach (GameObject go in gos)
            {
                Destroy(go);
            }
            gos = GameObject.FindGameObjectsWithTag("Creators");
            foreach (GameObject go in gos)
            {
                Destroy(go);
            }
            gos = GameObject.FindGameObjectsWithTag("PlaceHolder");
            foreach (GameObject go in gos) {
                // Place holders go back to empty, so they can catch Things again in the next wave.
                go.GetComponent<PlaceHolderScript>().isEmpty = true;
            }
            scoreManager.SaveScore(); // UpdateScores on finish
            // Once any Thing has hit an empty place holder, the menu loads here.
            if (!hasWin) // If win true allow it to loadScene otherwise
                SceneManager.LoadScene("Menu");

            StartCoroutine("StartWaves");
        }
    }

    /// <summary>
    /// Stop creator if number of stop equal to number of creator wave complete
    /// </summary>
    public void StopSpawn()
    {
        runningSpawns--;
        // The wave advances only after every creator started for it has reported stopping.
        if (runningSpawns == 0)
        {
            currentWave++;
            // Polls every half second until no Thing remains.
            InvokeRepeating("CheckThings", 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Disable the win state
    /// </summary>
    public void ThingDestroyed() {
        hasWin = false;
    }
}
