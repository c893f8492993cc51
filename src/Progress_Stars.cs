/*
 * Shows on this object's Text the sum of best stars over scenario keys 0–59, at Start and on each
 * Refresh.
 */
using UnityEngine;

using UnityEngine.UI;



public class Progress_Stars : MonoBehaviour

{

    void Start ()

	{

		Refresh();

	}



	void Update ()

	{

	}



	public void Refresh()

	{

		int stars = 0;

		for(int i = 0; i < 60; ++i)

		{

			stars += Global.Instance.GetMaxStars(i);

		}

		Text text = GetComponent<Text>();

		text.text = stars.ToString() + " Stars";

	}

}
