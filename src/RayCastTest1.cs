/*
 * Each frame casts two rays and logs the collider each one hits: one straight down from this
 * object's position, and one from the main camera through the mouse pointer. For either ray, a
 * collider tagged kubus is logged with a Raak prefix and any other collider with just its name,
 * both followed by the hit distance. Both rays write that distance to afstand, so when the camera
 * ray hits something its distance is what afstand holds after the frame.
 */
using UnityEngine;

public class RayCastTest1 : MonoBehaviour
{

    public float lengteRay;
    private float afstand;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit info;
        Ray ray = new Ray(transform.position, Vector3.down);
        // A ray that hits nothing logs nothing.
        if (Physics.Raycast(ray, out info))
        {
            if (info.collider.tag == "kubus")
            {
                afstand = info.distance;
                string obj = info.collider.gameObject.name;
                Debug.Log("Raak " + obj + "  " + afstand);
            }
            else
            {
                afstand = info.distance; string st = info.collider.gameObject.name;
                Debug.Log(st + "  " + afstand);
            }
        }


        RaycastHit hit;
        // Input.mousePosition is in screen pixels with the origin at the bottom left, which is the
        // space ScreenPointToRay expects.
        Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.Log(Input.mousePosition);
        if (Physics.Raycast(ray1, out hit))
        {
            if (hit.collider.tag == "kubus")
            {
                afstand = hit.distance;
                string obj = hit.collider.gameObject.name;
                Debug.Log("Raak " + obj + "  " + afstand);
            }
            else
            {
                afstand = hit.distance;
                string st = hit.collider.gameObject.name;
                Debug.Log(st + "  " + afstand);

            }
        }
    }
}
