using UnityEngine;

/// <summary>
/// Marks a replay's ghost bird, so the debug options can show or hide every ghost.
/// </summary>
public class ReplayBirdController : MonoBehaviour
{
}
