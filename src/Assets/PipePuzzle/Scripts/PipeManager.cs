using UnityEngine;

/// <summary>
/// Input Logic for Pipes
/// </summary>
public class PipeManager : MonoBehaviour
{
    GameObject selectedPipe;
    GameObject hoveredPlaceHolder;
    bool hasPlaced = false;
    bool isInLimite = true;

    void Start()
    {
        
    }

    /// <summary>
    /// Each Fire1 press places a copy, and selectedPipe keeps following the mouse, so one pick can
    /// fill several cells. hasPlaced ignores the held axis until resetHasPlaced runs.
    /// </summary>
    void Update()
    {
        // If there is a pipe selected 
        if (selectedPipe && !hasPlaced && Input.GetAxis("Fire1") != 0) // If we have a pipe to place  and that we aren't placing another one at the same time
        {
            // A destroyed Unity object tests false, so once destroyed the selectedPipe checks stop
            // passing.
            if (!isInLimite) { // If mouse out of build Area we destroy the selectedPipe

                Destroy(selectedPipe);
                return;
            }

            // hoveredPlaceHolder is set only by mouseOverPlaceHolder, so a pipe placed before any
            // hover would meet a null here.
            if (!hoveredPlaceHolder.GetComponent<PlaceHolderScript>().isEmpty)
                return;

            hoveredPlaceHolder.GetComponent<PlaceHolderScript>().isEmpty = false;
            // Place the pipe
            GameObject go = Instantiate(selectedPipe);
            // The copy is what gets placed; the dragged pipe stays unplaced with its colliders
            // off.
            PipeScript pipeScript = go.GetComponent<PipeScript>();
            //if someHasChildren activate all children colliders
            if (pipeScript.hasChildren)
            {
                PipeScript[] pipes = go.GetComponentsInChildren<PipeScript>();
                foreach (PipeScript p in pipes)
                {
                    p.ActivateCollider();
                }
            }
            // Setting placed stops this pipe turning and lets it push things.
            pipeScript.ActivateCollider();
            hasPlaced = true;
            // Invoke finds the method by name, so this string must match resetHasPlaced.
            Invoke("resetHasPlaced", 0.2f);
        }
        if (selectedPipe && Input.GetAxis("Cancel") != 0) { // If the player pressed the cancel key -> delete selectedPipe
            Destroy(selectedPipe );
            selectedPipe = null;
        }
    }

    private void resetHasPlaced() { // Make it possible to palce later
        hasPlaced = false;
    }


    /// <summary>
    /// If the mouse if over place holder and that we have a selectedPipe we make it move to this position
    /// </summary>
    /// <param name="placeHolder">The placeholder that we are pointing</param>
    public void mouseOverPlaceHolder(GameObject placeHolder) {
        if (!selectedPipe) // No prefabs selected
        {
            return;
        }
        // Entering a placeholder lifts the out-of-limit flag, but only while a pipe is selected.
        isInLimite = true;
        hoveredPlaceHolder = placeHolder;
        selectedPipe.transform.position = placeHolder.transform.position;
    }

    /// <summary>
    /// start the drag of a prefab
    /// </summary>
    /// <param name="selectedPrefab"></param>
    public void selectPipe(GameObject selectedPrefab) {
        Debug.Log("Bonjour tu aurais dû être plus rapide => " + selectedPrefab);
        // The pipe waits at (1, 1) until the mouse reaches a placeholder.
        selectedPipe = Instantiate(selectedPrefab, new Vector3(1, 1, 0), Quaternion.identity);
    }

    public void MouseQuitClickLimite() {
        isInLimite = false;
    }
}
