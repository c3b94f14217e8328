/*
 * Converts between field-of-view angles in degrees and unit focal lengths, wraps perspective
 * matrix creation, and detects the editor scene camera by name.
 */
using UnityEngine;

public static class CameraUtils
{	
	/// <summary>
	/// Example: a 90 degree fov gives 1 / tan(45°) = 1.
	/// </summary>
	public static float Fov2Focal(float p_f_Fov) {return 1.0f / Mathf.Tan(p_f_Fov * Mathf.Deg2Rad / 2.0f);}
	public static float Focal2Fov(float p_f_Focal) {return Mathf.Atan(1.0f / p_f_Focal) * 2.0f * Mathf.Rad2Deg;}	
	public static Matrix4x4 ProjMatrix(float p_f_Fov, float p_f_Aspect, float p_f_zNear, float p_f_zFar) {return Matrix4x4.Perspective(p_f_Fov, p_f_Aspect, p_f_zNear, p_f_zFar);}
	
	public static bool IsUnitySceneCam(this Camera p_Cam) {return p_Cam.name == "SceneCamera";}
}
