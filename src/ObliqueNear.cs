/*
 * Before each cull, replaces the camera's near clip plane with a plane through the plane
 * Transform's position, its normal pointing world down, by building an oblique projection matrix.
 */
using System;
using UnityEngine;

[Serializable]
public class ObliqueNear : MonoBehaviour
{
	public Transform plane;

	public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
	{
		// Maps the clip-space corner chosen by the plane normal's signs back to camera space,
		// which sets the plane's scale.
		Vector4 corner = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1f, 1f);
		Vector4 scaled = clipPlane * (2f / Vector4.Dot(clipPlane, corner));
		// Indices 2, 6, 10 and 14 form the third row in column-major order. Rewriting them as the
		// scaled plane minus the fourth row makes that plane the near clip.
		projection[2] = scaled.x - projection[3];
		projection[6] = scaled.y - projection[7];
		projection[10] = scaled.z - projection[11];
		projection[14] = scaled.w - projection[15];
		return projection;
	}

	public virtual void OnPreCull()
	{
		Matrix4x4 projectionMatrix = camera.projectionMatrix;
		Matrix4x4 worldToCameraMatrix = camera.worldToCameraMatrix;
		Vector3 planePosition = worldToCameraMatrix.MultiplyPoint(plane.position);
		Vector3 planeNormal = worldToCameraMatrix.MultiplyVector(-Vector3.up);
		planeNormal.Normalize();
		Vector4 clipPlane = planeNormal;
		// With this w, points lying on the plane evaluate to zero.
		clipPlane.w = -Vector3.Dot(planeNormal, planePosition);
		camera.projectionMatrix = CalculateObliqueMatrix(projectionMatrix, clipPlane);
	}
}
