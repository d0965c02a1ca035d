using UnityEngine;

/// <summary>
/// Host for coroutines of the songs screen.
/// </summary>
public class CoroutineRunner : MonoBehaviour {
}
