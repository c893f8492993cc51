/*
 * Spawns a copy of the box prefab under the spawn point, 2.6 seconds after activation.
 */
using UnityEngine;

public class BoxSpawn : MonoBehaviour
{
    public GameObject box;
    public Transform boxSpawn;

    public void activateSpauwn()
    {
        Invoke("spauwnBox", 2.6f);
    }

    public void spauwnBox()
    {
        Instantiate(box, boxSpawn);
    }
}
