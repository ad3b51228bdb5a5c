/*
 * When a collider tagged ball or ballMain enters this trigger, spawns two mines. Each mine goes to
 * one of three fixed field centres, picked by weight, with a random offset and a random yaw.
 */
using System;
using UnityEngine;

[Serializable]
public class MineMakerScr : MonoBehaviour
{
	public Transform mine;

	private Vector3[] mineFields;

	private int mineFieldsNum;

	private Transform mnn;

	private float rr;

	public virtual void Start()
	{
		// The centres share one height, which the spawn code reuses as the mine's Y.
		mineFields = new Vector3[3];
		mineFields[0] = new Vector3(73.05786f, -0.7349637f, -52.5886f);
		mineFields[1] = new Vector3(79.13529f, -0.7349637f, -60.77099f);
		mineFields[2] = new Vector3(79.13529f, -0.7349637f, -44.08678f);
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.tag == "ball" || col.tag == "ballMain")
		{
			// Integer Range gives 0 to 99, so the checks below pick fields 0, 1 and 2 with 30, 30
			// and 40 percent chances. For example, a roll of 45 picks field 1.
			rr = UnityEngine.Random.Range(0, 100);
			if (rr < 30)
			{
				mineFieldsNum = 0;
			}
			if (rr > 29 && rr < 60)
			{
				mineFieldsNum = 1;
			}
			if (rr > 59)
			{
				mineFieldsNum = 2;
			}
			// Integer offsets run from -3 to 2 around the centre. A 270 degree X tilt and a yaw of
			// 1 to 358 degrees orient the mine.
			mnn = (Transform)UnityEngine.Object.Instantiate(mine, new Vector3(mineFields[mineFieldsNum].x + UnityEngine.Random.Range(-3, 3), -0.7349637f, mineFields[mineFieldsNum].z + UnityEngine.Random.Range(-3, 3)), Quaternion.Euler(270f, UnityEngine.Random.Range(1, 359), 0f));
			mnn.name = "Mine";
			// A second independent roll places another mine.
			rr = UnityEngine.Random.Range(0, 100);
			if (rr < 30)
			{
				mineFieldsNum = 0;
			}
			if (rr > 29 && rr < 60)
			{
				mineFieldsNum = 1;
			}
			if (rr > 59)
			{
				mineFieldsNum = 2;
			}
			mnn = (Transform)UnityEngine.Object.Instantiate(mine, new Vector3(mineFields[mineFieldsNum].x + UnityEngine.Random.Range(-3, 3), -0.7349637f, mineFields[mineFieldsNum].z + UnityEngine.Random.Range(-3, 3)), Quaternion.Euler(270f, UnityEngine.Random.Range(1, 359), 0f));
			mnn.name = "Mine";
		}
	}
}
