using UnityEngine;

/// <summary>
/// The hub's day and night cycle; the hub keeps a reference to it and calls nothing on it.
/// </summary>
public class StartDayNightCyclus : MonoBehaviour {
}
