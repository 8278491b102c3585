/*
 * Component that pairs a TrackData with the scene objects that display that track.
 */
using System.Xml.Serialization;
using UnityEngine;


public class TrackDisplayData : MonoBehaviour  {

	public TrackData Track;
	public GameObject NameGameObject;
	public GameObject DescriptionGameObject;
	public GameObject TrackGameObject;
	public GameObject Loop;
	public GameObject Miles;

}
