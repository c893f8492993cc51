/*
 * Shows one poster combination: a numeral for the first argument, the matching cell of a
 * three-by-three grid, and a letter for the second argument, after first hiding all fifteen parts.
 */
using UnityEngine;

public class PosterBehavior : MonoBehaviour
{
    public GameObject I;
    public GameObject II;
    public GameObject III;
    public GameObject H1_1;
    public GameObject H1_2;
    public GameObject H1_3;
    public GameObject H2_1;
    public GameObject H2_2;
    public GameObject H2_3;
    public GameObject H3_1;
    public GameObject H3_2;
    public GameObject H3_3;
    public GameObject X;
    public GameObject Y;
    public GameObject Z;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// For example, SetPoster(2, 3) shows II, H2_3 and Z. A value outside 1 to 3 shows nothing for
    /// that argument, so SetPoster(4, 1) shows only X and SetPoster(1, 0) shows only I.
    /// </summary>
    public void SetPoster(int i, int x)
    {
        // Starting with everything hidden means each call replaces the previous poster instead of
        // adding to it.
        Hide();
        if (i == 1)
        {
            I.SetActive(true);
            if (x == 1) H1_1.SetActive(true);
            if (x == 2) H1_2.SetActive(true);
            if (x == 3) H1_3.SetActive(true);
        }
        if (i == 2)
        {
            II.SetActive(true);
            if (x == 1) H2_1.SetActive(true);
            if (x == 2) H2_2.SetActive(true);
            if (x == 3) H2_3.SetActive(true);
        }
        if (i == 3)
        {
            III.SetActive(true);
            if (x == 1) H3_1.SetActive(true);
            if (x == 2) H3_2.SetActive(true);
            if (x == 3) H3_3.SetActive(true);
        }
        // The letter depends only on x, whatever i is.
        if (x == 1) X.SetActive(true);
        if (x == 2) Y.SetActive(true);
        if (x == 3) Z.SetActive(true);
    }

    public void Hide()
    {
        I.SetActive(false);
        II.SetActive(false);
        III.SetActive(false);
        H1_1.SetActive(false);
        H1_2.SetActive(false);
        H1_3.SetActive(false);
        H2_1.SetActive(false);
        H2_2.SetActive(false);
        H2_3.SetActive(false);
        H3_1.SetActive(false);
        H3_2.SetActive(false);
        H3_3.SetActive(false);
        X.SetActive(false);
        Y.SetActive(false);
        Z.SetActive(false);
    }
}
