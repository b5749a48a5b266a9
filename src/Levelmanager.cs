using UnityEngine;

/// <summary>
/// Counts the checkpoints the player car passes.
/// </summary>
public class Levelmanager : MonoBehaviour
{
    public int checkpoints;
    public void CheckpointUpdater()
    {
        checkpoints++;
        Debug.Log("Checkpoint " + checkpoints + " passed");
    }
}
