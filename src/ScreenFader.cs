/*
 * Fades a full-screen image to clear when a scene begins and to black before leaving it. While
 * sceneStarting is true, Update drives the fade-in, and DelayFade can hold it back with a frame
 * countdown. EndScene clears that flag and starts a coroutine that darkens the image each frame.
 * Once the image is black, the coroutine loads a scene by number or by name, or stops there for a
 * negative number or an empty name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScreenFader :MonoBehaviour{

    public Image FadeImg;
    //Speed of fade to and from black
    public float fadeSpeed = 2.5f;   
    //true when a scene is about to begin
    public bool sceneStarting = true; 
    public bool noSceneChange;
	//auxiliary var to add a slight delay at the end of the ad video fading because cut was too fast
	public int DelayFadeWait;

    void Awake(){
       
        // Scales the image by the screen size in pixels so that it covers the whole screen.
        FadeImg.rectTransform.localScale = 
            new Vector2(Screen.width, Screen.height);
    }

    public void DontFade()
    {
		FadeImg.color = Color.clear;
        FadeImg.enabled = false;
        sceneStarting = false;
    }

	public void DelayFade()
	{
		// Holds the fade-in back for 20 Update calls, that is 20 frames.
		DelayFadeWait = 20;
	}


	void Update(){

        // Each frame spends one unit of DelayFadeWait, and the fade only advances once the counter
        // has reached 0.
        if (sceneStarting)
			if (DelayFadeWait > 0) {
				DelayFadeWait--;
			} else {
				StartScene ();
			}
				
	}

    void FadeToClear(){
        // Lerp moves a fraction fadeSpeed * deltaTime of the remaining distance each frame, so
        // alpha falls off exponentially. At 60 fps with a speed of 2.5, that is about 4.2% per
        // frame.
        FadeImg.color = Color.Lerp(FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
    }

    void FadeToBlack(){
        FadeImg.color = Color.Lerp(FadeImg.color, Color.black, fadeSpeed * Time.deltaTime);
    }

    void StartScene(){
        
		FadeToClear();
		// Once the image is faded...
		if (FadeImg.color.a <= 0.0015f){
            // ... disable the image
            FadeImg.color = Color.clear;
            // Lerp only approaches clear and never reaches it, so once alpha drops to 0.0015 the
            // colour is snapped to clear and the image is turned off, which ends the fade-in.
            FadeImg.enabled = false;

            // The scene is no longer starting
            sceneStarting = false;
           
        }
    }

    public IEnumerator EndSceneRoutine(int SceneNumber){
		FadeImg.enabled = true;

		while (true) {
            FadeToBlack();

			// Lerp never quite reaches black either, so alpha 0.999 ends the loop. Until then the
			// loop yields once per frame.
			if (FadeImg.color.a >= 0.999f){
				
				if (!noSceneChange){
                    Debug.Log("Loading the new scene, number:" + SceneNumber);
                    SceneManager.LoadScene(SceneNumber);
					yield break;
				}

				if (noSceneChange){
					yield break;
				}

            }else{
                yield return null;
            }
        }
        
    }

    public void EndScene(int SceneNumber){
		Global.Instance.OverRibbon = false;

        noSceneChange = false;

		// A negative number fades to black and stays there without loading a scene.
		if(SceneNumber<0){
			noSceneChange = true;
		}
        
		// Cleared so that Update stops fading toward clear while the coroutine fades toward black.
		sceneStarting = false;
		StartCoroutine("EndSceneRoutine", SceneNumber);
        // Only this numeric overload resets the cursor.
        GlobalMethods.Instance.ResetCursor();
       
    }

    public IEnumerator EndSceneRoutine(string SceneName){
        FadeImg.enabled = true;

        while (true){
            FadeToBlack();

			if (FadeImg.color.a >= 0.999f){
                
                if (!noSceneChange){
                    Debug.Log("Loading the new scene, name:" + SceneName);
                    SceneManager.LoadScene(SceneName);
                    yield break;
                }

                if (noSceneChange){
                    yield break;
                }

            }
            else
            {
                yield return null;
            }
        }

    }

    public void EndScene(string SceneName){

		Global.Instance.OverRibbon = false;

		Debug.Log ("EndScene..." + SceneName);

        noSceneChange = false;

        // An empty name behaves like a negative number: the screen fades to black and no scene
        // loads.
        if (SceneName == string.Empty)
        {
            noSceneChange = true;
		}

        sceneStarting = false;
        StartCoroutine("EndSceneRoutine", SceneName);
    }
}
