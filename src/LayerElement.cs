/*
 * Instantiates a prefab under a parent and lays the copies out left to right, each one starting
 * where the previous one ended.
 */
using UnityEngine;

[System.Serializable]
public class LayerElement
{

    public Vector3 Size { get; set; }
    GameObject obj;

    public LayerElement(GameObject parent, GameObject prefab, ref Vector3 position)
    {
        // Extents are half-sizes, so adding extents.x before and after placement moves the
        // position by the full width; with width 4 and position 0 the copy is centred at 2 and
        // position ends at 4.
        Size = prefab.GetComponent<Renderer>().bounds.extents;
        position += new Vector3(Size.x, 0);
        obj = Object.Instantiate(prefab, position, Quaternion.identity);
        obj.transform.parent = parent.transform;
        position += new Vector3(Size.x, 0);
    }

}
