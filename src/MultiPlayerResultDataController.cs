/*
 * Only holds editor-assigned references to three text sprites and a star object.
 */
using UnityEngine;

public class MultiPlayerResultDataController : MonoBehaviour {

    public SpriteText SlNoText;
    public SpriteText NameText;
    public SpriteText RaceTimeText;

    public GameObject Star;
}
