using UnityEngine;

/// <summary>
/// The conveyor belt: while it is on, its texture moves along.
/// </summary>
public class ConveyorScript : MonoBehaviour {
	public bool conveyorOn = false;
	public float speed = 0.5f;	//Texture offset per second

	void Update () {
		if (conveyorOn) {
			Material belt = GetComponent<Renderer> ().material;
			belt.mainTextureOffset = belt.mainTextureOffset + new Vector2 (speed * Time.deltaTime, 0f);
		}
	}
}
