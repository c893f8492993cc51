using UnityEngine;

/// <summary>
/// The scene's sound player. Each PlayAudio method plays on its own AudioSource, so a sound on one
/// channel does not cut off a sound on another (a tick of the clock leaves the fanfare playing).
/// </summary>
public class AudioManager : MonoBehaviour {
	public static AudioManager Instance{ get; private set; }
	//========== Clips the scenes play ==========
	public AudioClip readyToPlay;
	public AudioClip letsGo;
	public AudioClip confirm;
	public AudioClip buzzer;
	public AudioClip alarm;
	public AudioClip explosion;
	public AudioClip right;
	public AudioClip wrong;
	public AudioClip fanfare;
	public AudioClip gameOver;
	public AudioClip attack1;
	public AudioClip poof;
	public AudioClip brickDestroy;
	public AudioClip brickHit;
	public AudioClip objective;
	public AudioClip building1;
	public AudioClip building2;
	public AudioClip building3;
	public AudioClip building4;
	//===========================================

	private AudioSource[] channels = new AudioSource[6];

	private void Awake(){
		Instance = this;
		for (int i = 0; i < channels.Length; i++) {
			channels [i] = gameObject.AddComponent<AudioSource> ();
		}
	}

	public void PlayAudio (AudioClip clip) { Play (0, clip); }
	public void PlayAudio2 (AudioClip clip) { Play (1, clip); }
	public void PlayAudio3 (AudioClip clip) { Play (2, clip); }
	public void PlayAudio4 (AudioClip clip) { Play (3, clip); }
	public void PlayAudio5 (AudioClip clip) { Play (4, clip); }
	public void PlayAudio6 (AudioClip clip) { Play (5, clip); }

	//Play a clip on one channel, the way Global.PlayAudio does
	private void Play (int channel, AudioClip clip)
	{
		AudioSource audio = channels [channel];
		audio.clip = clip;
		audio.Play ();
	}
}
