using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Unpress : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Deselect()
    {
        // Clears the UI selection so the pressed button drops its selected look.
        EventSystem.current.SetSelectedGameObject(null);
    }
}
