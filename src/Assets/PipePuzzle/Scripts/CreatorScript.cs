using UnityEngine;

/// <summary>
///  Each that generates thing toward an endpoint
/// </summary>
public class CreatorScript : MonoBehaviour
{
    public int waveScripted; // The number == waveScripted to make it happen (waveScripted must be in parameters of manager)
    public bool isVertical; // Is the creator can create vertical movement


    private int currentWave; // The current wave created
    public GameObject start; // The starting point
    public GameObject end; // The ending point

    private bool started = false; // Is the thing created when reached

    public float spawnTime;
    public GameObject thingPrefab;
    /// <summary>
    /// Indexed 0 Top, 1 Right, 2 Down, 3 Left, filled in Start from the EnterPipe tags.
    /// ScriptedWave relies on this order.
    /// </summary>
    private Vector3[][] pos = new Vector3[4][]; // All posibilty
    private int currentNumberOfSpawns;

    private CreatorsManager creatorManager;

    private bool readyToSpawn = true;
    
    /// <summary>
    /// Initialize the pos
    /// </summary>
    void Start()
    {
        GameObject[] tmp = GameObject.FindGameObjectsWithTag("EnterPipeDown");
        Vector3[] tmpVector = new Vector3[tmp.Length];
        int index = 0;
        foreach (GameObject t in tmp)
        {
            tmpVector[index] = t.transform.position;
            index++;
        }
        pos[2] = tmpVector;
        tmp = GameObject.FindGameObjectsWithTag("EnterPipeTop");
        tmpVector = new Vector3[tmp.Length];
        index = 0;
        foreach (GameObject t in tmp)
        {
            tmpVector[index] = t.transform.position;
            index++;
        }
        pos[0] = tmpVector;
        tmp = GameObject.FindGameObjectsWithTag("EnterPipeLeft");
        tmpVector = new Vector3[tmp.Length];
        index = 0;
        foreach (GameObject t in tmp)
        {
            tmpVector[index] = t.transform.position;
            index++;
        }
        pos[3] = tmpVector;
        tmp = GameObject.FindGameObjectsWithTag("EnterPipeRight");
        tmpVector = new Vector3[tmp.Length];
        index = 0;
        foreach (GameObject t in tmp)
        {
            tmpVector[index] = t.transform.position;
            index++;
        }
        pos[1] = tmpVector;

        creatorManager = FindObjectOfType<CreatorsManager>();
    }

    void Update()
    {
        if (!started) return;

        // readyToSpawn goes back to true only through the Invoke, so at most one Thing appears
        // every spawnTime seconds.
        if (readyToSpawn) {
            currentNumberOfSpawns++;
            readyToSpawn = false;
            Invoke("ResetReadyToSpawn", spawnTime);
            Instantiate(thingPrefab, start.transform.position, Quaternion.identity);
            // The threshold works out to 10 + 0.2 × wave. Wave 1 gives 10.2, so it stops at 11
            // spawns. Wave 6 gives 11.2, so it stops at 12.
            if (currentNumberOfSpawns >= currentWave * 1.2f + (10 - currentWave))
            {
                Debug.Log("STOOOOOOOOOP");
                creatorManager.StopSpawn();
                // Clearing started makes each creator report StopSpawn exactly once.
                started = false;
            }
        }
    }

    private void ResetReadyToSpawn() {
        readyToSpawn = true;
    }

    /// <summary>
    /// Change the order of the creator
    /// </summary>
    public void RunCreator() {
        // Only raises the flag, so spawning begins on the next Update.
        started = true;
    }

    /// <summary>
    /// Start the wave
    /// </summary>
    /// <param name="waveNumber">Number of the wave to set up position of start et end</param>
    public void StartCreator(int waveNumber) {
        // currentWave must be set before placement, because the spawn limit in Update reads it.
        setWave(waveNumber);
        ScriptedWave(waveNumber);
    }

    /// <summary>
    /// Placed randomly the start and the end of the creator
    /// </summary>
    /// <param name="waveNumber">Number of the wave to set up position of start and end</param>
    private void ScriptedWave(int waveNumber)
    {
        // Wave numbers below 1 leave start and end where they were.
        if (waveNumber == 1) // First Wave all the same 50% left or 50% right
        {
            if (Random.Range(0, 2) == 0) { // 0 OR 1
                start.transform.position = pos[1][Random.Range(0, pos[1].Length)];
                // The end keeps the start's height, so the path is a straight horizontal line. It
                // needs at least one Left entry.
                end.transform.position = new Vector3(pos[3][0].x, start.transform.position.y, 0);
            }
            else
            {
                start.transform.position = pos[3][Random.Range(0, pos[3].Length)];
                end.transform.position = new Vector3(pos[1][0].x, start.transform.position.y, 0);
            }
        }
        else if (waveNumber == 2 || waveNumber == 3) {
            Debug.Log("Second Wave");
            if (Random.Range(0, 2) == 0)
            {
                start.transform.position = pos[0][Random.Range(0, pos[0].Length)];
                end.transform.position = pos[2][Random.Range(0, pos[2].Length)];
            }
            else
            {
                start.transform.position = pos[2][Random.Range(0, pos[2].Length)];
                end.transform.position = pos[0][Random.Range(0, pos[0].Length)];
            }
        }
        else if (waveNumber >= 4)
        {
            // isVertical must be set before StartCreator is called, because it is read only here.
            if (isVertical)
            {
                if (Random.Range(0, 2) == 0)
                {
                    start.transform.position = pos[0][Random.Range(0, pos[0].Length)];
                    end.transform.position = pos[2][Random.Range(0, pos[2].Length)];
                }
                else
                {
                    start.transform.position = pos[2][Random.Range(0, pos[2].Length)];
                    end.transform.position = pos[0][Random.Range(0, pos[0].Length)];
                }
            }
            else
            {
                if (Random.Range(0, 2) == 0)
                {
                    start.transform.position = pos[1][Random.Range(0, pos[1].Length)];
                    end.transform.position = pos[3][Random.Range(0, pos[3].Length)];
                }
                else
                {
                    start.transform.position = pos[3][Random.Range(0, pos[3].Length-1)];
                    end.transform.position = pos[1][Random.Range(0, pos[1].Length)];
                }
            }
        }
    }

    /// <summary>
    /// Set the number of the wave
    /// </summary>
    /// <param name="wave">Current wave number</param>
    private void setWave(int wave)
    {
        currentWave = wave;
    }
}
