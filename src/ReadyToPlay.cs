/*
 * Plays a timed show-and-hide sequence on three UI objects through their Animators. Show sets
 * _playing, activates Image, fires each Show trigger and starts a coroutine. That coroutine fires
 * the Remove triggers three seconds later, deactivates Image one second after that and clears
 * _playing, so the sequence lasts about four seconds. Image2 and Text are never activated or
 * deactivated here, only animated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReadyToPlay : MonoBehaviour {

	public GameObject Image;
	public GameObject Image2;
    public GameObject Text;

	public bool _playing;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show (){
		_playing = true;
        Image.SetActive(true);
        Image.GetComponent<Animator> ().SetTrigger ("Show");
		Image2.GetComponent<Animator> ().SetTrigger ("Show");
        Text.GetComponent<Animator>().SetTrigger("Show");

        StartCoroutine (PlayAnimations ());
	}

	IEnumerator PlayAnimations () {

		yield return new WaitForSeconds (3);
		Remove ();
		yield return new WaitForSeconds (1);
        Image.SetActive(false);

        _playing = false;

	}

	void Remove () {
        Image.GetComponent<Animator> ().SetTrigger ("Remove");
		Image2.GetComponent<Animator> ().SetTrigger ("Remove");
        Text.GetComponent<Animator>().SetTrigger("Remove");

    }
}
