/*
 * Drives one pooled thief: it walks by NavMeshAgent to one of three waypoints found by name,
 * attacks when its trigger meets an object tagged Vehicle, and is worn down by clicks. Every
 * enable resets speed, hp, target and markers, so a reused object starts fresh. Dead takes one hp
 * per click and, at zero, plays the poof and reports a kill; DefinitelyDead forces the same end
 * without the kill. PuffCloud disables the collider, stops the agent, and deactivates the object
 * after 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.AI;


public class ThiefScript : MonoBehaviour {
	[SerializeField]
	GameObject model;
	[SerializeField]
	Animator animator;
	[SerializeField]
	GameObject number_4;
	[SerializeField]
	GameObject number_3;
	[SerializeField]
	GameObject number_2;
	[SerializeField]
	GameObject number_1;
	[SerializeField]
	GameObject hit_effect;
	[SerializeField]
	GameObject flashlight;
    public NavMeshAgent thisnavmesh;
    /// <summary>
    /// Needs at least three slots; Awake fills slots 0 to 2 with WP0, WP1 and WP2.
    /// </summary>
    public GameObject[] target;
    public GameObject chosen_target;
    public GameObject thisgameobjectbody;
    public GameObject thisparticlesystem;

    /// <summary>
    /// Speed from the prefab, restored on each enable because PuffCloud sets it to 0. SecurityGame
    /// overrides it through SetSpeed after spawning.
    /// </summary>
    float originalSpeed;

    public int targetwaypoint;

    public bool IsAlive;
    public bool IsAttemptingToSteal;
    /// <summary>
    /// Earliest Time.time at which the next hit may start.
    /// </summary>
    public float timestamp;
    /// <summary>
    /// Awake overwrites this from the tag: 4 for strong thieves, 1 for others.
    /// </summary>
    public float maxHP;
    float hp;

	BoxCollider boxCollider;

    // Use this for initialization
    void Awake() {
		boxCollider = GetComponent<BoxCollider> ();
        originalSpeed = thisnavmesh.speed;

        // Runs once per object, so the waypoints must exist in the scene when the thief is
        // created.
        target[0] = GameObject.Find("WP0");
        target[1] = GameObject.Find("WP1");
        target[2] = GameObject.Find("WP2");



		if (this.gameObject.tag == "ThiefStrong") {
			maxHP = 4; 
		} else {
			maxHP = 1;
		}
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Runs on every activation, including reuse, after Awake the first time.
    /// </summary>
    private void OnEnable() {
		boxCollider.enabled = true;
        thisnavmesh.speed = originalSpeed;
        hp = maxHP;
        model.SetActive(true);
        thisparticlesystem.SetActive(false);

        // Integer Random.Range excludes 3, so the waypoint index is 0, 1 or 2.
        targetwaypoint = Random.Range(0, 3);
        IsAlive = true;
        chosen_target = target[targetwaypoint];
        thisnavmesh.destination = chosen_target.transform.position;

		if (this.gameObject.tag == "ThiefStrong") {
			flashlight.SetActive (true);
			number_4.SetActive (true);
			number_3.SetActive (false);
			number_2.SetActive (false);
			number_1.SetActive (false);
		}
    }

    /// <summary>
    /// Sets thief to dead, and triggers puffed-out animation
    /// </summary>
    public void Dead () {
    	// Clicks on a thief that is already puffing are ignored. A strong thief shows its
    	// remaining hp: after two clicks hp is 2, so only number_2 is visible.
    	if (IsAlive == false) {
    		return;
    	}
		hp--;

		if (this.gameObject.tag == "ThiefStrong") {
			if (hp == 4) {
				number_1.SetActive (false);
				number_2.SetActive (false);
				number_3.SetActive (false);
				number_4.SetActive (true);
			}
			if (hp == 3) {
				number_1.SetActive (false);
				number_2.SetActive (false);
				number_3.SetActive (true);
				number_4.SetActive (false);
			}
			if (hp == 2) {
				number_1.SetActive (false);
				number_2.SetActive (true);
				number_3.SetActive (false);
				number_4.SetActive (false);
			}
			if (hp == 1) {
				number_1.SetActive (true);
				number_2.SetActive (false);
				number_3.SetActive (false);
				number_4.SetActive (false);
			}
		}



		// IsAlive goes false here, which blocks later clicks and cancels pending hits in PlayHit.
		if (hp == 0) {
			if (this.gameObject.tag == "ThiefStrong") {
				number_1.SetActive (false);
				number_2.SetActive (false);
				number_3.SetActive (false);
				number_4.SetActive (false);
			}

			IsAlive = false;

			AudioManager.Instance.PlayAudio6(AudioManager.Instance.poof);

			StartCoroutine ("PuffCloud");

			GlobalMethods.Instance.SecurityGame_AddKill (1);
		}
    }
    IEnumerator PuffCloud () {
		boxCollider.enabled = false;
		thisnavmesh.speed = 0;
		model.SetActive (false);
		thisparticlesystem.SetActive (true);

		thisparticlesystem.GetComponent<ParticleSystem> ().Play ();


		if (this.gameObject.tag == "ThiefStrong") {
			flashlight.SetActive (false);
		}

        yield return new WaitForSeconds(3);
        thisparticlesystem.SetActive(false);
        this.gameObject.SetActive(false);
    }
	/// <summary>
	/// Ends the thief without a poof sound or a kill report, and without checking IsAlive.
	/// </summary>
	public void DefinitelyDead () {
		if (this.gameObject.tag == "ThiefStrong") {
			flashlight.SetActive (false);
			number_4.SetActive (false);
			number_3.SetActive (false);
			number_2.SetActive (false);
			number_1.SetActive (false);
		}
		hp = 0;
		IsAlive = false;
		StartCoroutine ("PuffCloud");
	}

    /// <summary>
    /// The Attacking trigger fires once per entry, and only while the thief is alive.
    /// </summary>
    private void OnTriggerEnter (Collider other) {
        if(other.gameObject.tag == "Vehicle" && IsAlive == true)
        {
            IsAttemptingToSteal = true;
			Debug.Log("Attacking");
            animator.SetTrigger("Attacking");
        }
    }

    private void OnTriggerStay(Collider other) {
        // Limits damage to one hit per second per thief; each hit lands 0.5 s after it starts,
        // if the thief still lives.
        if (IsAttemptingToSteal == true && IsAlive == true && Time.time >= timestamp)
        {
            timestamp = Time.time + 1.0f;
			StartCoroutine (PlayHit ());
        }
    }

	/// <summary>
	/// Because of the 0.5 s delay, a kill within that window cancels the hit.
	/// </summary>
	IEnumerator PlayHit () {
		yield return new WaitForSeconds (0.5f);
		if (!IsAlive) {
			yield break;
		}
		GlobalMethods.Instance.SecurityGame_DecreaseHP ();
		hit_effect.SetActive (true);
		hit_effect.GetComponent<ParticleSystem> ().Play ();
	}
    private void OnTriggerExit(Collider other) {
        // Only the truck leaving ends the attack.
        if (other.gameObject.tag == "Vehicle")
        {
            IsAttemptingToSteal = false;
        }

    }

    public void SetSpeed (float f) {
        thisnavmesh.speed = f;
    }
}
