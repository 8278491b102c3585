/*
 * Holds vegetation placement settings edited in the Inspector: a terrain, a map texture, and for
 * each of the map's four colour channels a prefab with density, scale and minimum-distance values.
 * It also keeps a private list of tree clones, whose size TreeCount reports.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class TreeController : MonoBehaviour {

    public GameObject TerrainGameObject;
    public Texture2D VegitationMap;

    public GameObject RedChannelVegitationPrefab;    
    public float RedChannelVegitationDesnsity = 1;
    public float RedChannelVegitationScaleFactor = 1;
    public float RedChannelVegitationMinDistance = 5;

    public GameObject GreenChannelVegitationPrefab;
    public float GreenChannelVegitationDesnsity = 1;
    public float GreenChannelVegitationScaleFactor = 1;
    public float GreenChannelVegitationMinDistance = 5;

    public GameObject BlueChannelVegitationPrefab;
    public float BlueChannelVegitationDesnsity = 1;
    public float BlueChannelVegitationScaleFactor = 1;
    public float BlueChannelVegitationMinDistance = 5;

    public GameObject AlphaChannelVegitationPrefab;
    public float AlphaChannelVegitationDesnsity = 1;
    public float AlphaChannelVegitationScaleFactor = 1;
    public float AlphaChannelVegitationMinDistance = 5;

	public GameObject[] TreeGameObjects;

    // Stores all Clones Trees as elements of arrarylist
    ArrayList treeGameObjectList = new ArrayList();

    /// <summary>
    /// Counts the entries in the private clone list, not the TreeGameObjects array.
    /// </summary>
    public int TreeCount { get { return treeGameObjectList.Count; } }

    /// <summary>
    /// Returns the object this component sits on, not an element of TreeGameObjects.
    /// </summary>
    public GameObject TreeGameObject { get { return this.gameObject; } }
}
