using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class ObliqueNear : MonoBehaviour
{
	public Transform plane;

	/// <summary>
	/// Replaces the third projection row with the clip plane minus the fourth row, so the near
	/// plane becomes clipPlane.
	/// </summary>
	public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
	{
		// The clip-space frustum corner opposite the plane scales it to depth 1.
		Vector4 vector = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1f, 1f);
		Vector4 vector2 = clipPlane * (2f / Vector4.Dot(clipPlane, vector));
		projection[2] = vector2.x - projection[3];
		projection[6] = vector2.y - projection[7];
		projection[10] = vector2.z - projection[11];
		projection[14] = vector2.w - projection[15];
		return projection;
	}

	public virtual void OnPreCull()
	{
		Matrix4x4 projectionMatrix = ((Component)this).camera.projectionMatrix;
		Matrix4x4 worldToCameraMatrix = ((Component)this).camera.worldToCameraMatrix;
		// The plane passes through plane.position with a downward normal, expressed in camera
		// space.
		Vector3 planePosition = worldToCameraMatrix.MultiplyPoint(plane.position);
		Vector3 planeNormal = worldToCameraMatrix.MultiplyVector(-Vector3.up);
		planeNormal.Normalize();
		Vector4 clipPlane = planeNormal;
		clipPlane.w = -Vector3.Dot(planeNormal, planePosition);
		((Component)this).camera.projectionMatrix = CalculateObliqueMatrix(projectionMatrix, clipPlane);
	}
}
