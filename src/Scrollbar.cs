/*
 * At start, replaces slider with this object's ScrollRect and sets its vertical scrollbar value to
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scrollbar : MonoBehaviour {
	public ScrollRect slider;
	
	void Start() {
		slider = GetComponent<ScrollRect>();
		slider.verticalScrollbar.value = 1;
	}	
		
	void Update() {
	}
}
