/*
 * Contract for objects whose rendering camera can be set or read.
 */
using UnityEngine;

public interface IUseCamera
{
	void SetCamera();
	void SetCamera(Camera c);
	Camera RenderCamera { get; set; }
}
