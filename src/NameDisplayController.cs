/*
 * Shows a player's name floating above the player. Start records the label's local offset and
 * scale, detaches it from its parent, and writes NameText into PlayerNameText once, so NameText
 * must be set before Start runs. Each frame Update follows the former parent at that offset,
 * scales with distance from the main camera, turns the label to the camera's yaw, and hides its
 * child meshes beyond 100 units.
 */
using UnityEngine;

public class NameDisplayController : MonoBehaviour 
{
	#region Class Constant
	/// <summary>
	/// Names over 10 characters show their first 7 characters plus "...".
	/// </summary>
	private const int NAME_TEXT_MAXLENGTH = 10;
	#endregion
	
	#region  Public Class Members
	public SpriteText PlayerNameText;
	private string _nameText;
    #endregion
	
	#region Private Class Members
	private Vector3 _initialScale = Vector3.zero;
	private Vector3 _initialOffset = Vector3.zero;
	private float _initialCameraDistance = 10.0f;
	private Transform _cameraTransform = null;
	private Transform _targetTransform = null;
	Component[] _rendererList;
	
	private bool _isVisible = true;
	#endregion
	
	#region C# Properties
	public string NameText
	{
		get	{ return _nameText; }
	 	set { _nameText = value;}
	}
	#endregion
	#region MonoBehaviour Methods
	void Start () 
	{
		_initialScale = transform.localScale;
		_initialOffset = transform.localPosition;
		_rendererList = GetComponentsInChildren(typeof(MeshRenderer));
		
		_cameraTransform = Camera.main.transform;
		_targetTransform = transform.parent;
		// Detached so the parent's rotation and scale stop affecting the label; Update copies the
		// parent's position by hand instead.
		transform.parent = null;
		
		SetText();
	}
	
	void Update () 
	{
		transform.position = _targetTransform.position + _initialOffset;
		float cameraDistance = Vector3.Distance(transform.position,_cameraTransform.position);
		
		// Beyond 100 units the child mesh renderers are switched off once. On the first frame back
		// in range they are switched on again, and scaling resumes the frame after.
		if(cameraDistance < 100.0f)
		{
			if(_isVisible)
			{
				// The scale is distance divided by 10, clamped to 1..5. At 35 units the label is
				// 3.5 times its starting size; at 10 units or closer it keeps its starting size.
				float scale = cameraDistance/_initialCameraDistance;
				scale = Mathf.Clamp(scale,1.0f,5.0f);
				Vector3 localScale = _initialScale * scale;
				transform.localScale = localScale; 
			}
			else
			{
				for (int i = 0; i < _rendererList.Length; i ++) 
				{
					((MeshRenderer)_rendererList[i]).renderer.enabled = true;
				}
				_isVisible = true;
			}
		}
		else
		{
			if(_isVisible)
			{
				for (int i = 0; i < _rendererList.Length; i ++) 
				{
					((MeshRenderer)_rendererList[i]).renderer.enabled = false;
				}
				_isVisible = false;
			}
		}

		if(_isVisible)
		{
			Vector3 finalEulerAngles = transform.eulerAngles;
			finalEulerAngles.y = _cameraTransform.eulerAngles.y;
			transform.eulerAngles = finalEulerAngles;
		}
	}
	#endregion
	
	#region Private Method
	private void SetText()
	{
		if(_nameText.Length > NAME_TEXT_MAXLENGTH)
		{
			PlayerNameText.Text = _nameText.Substring(0,NAME_TEXT_MAXLENGTH - 3) + "...";	
		}
		else
		{		
			PlayerNameText.Text = _nameText;
		}
	}
	#endregion
}
