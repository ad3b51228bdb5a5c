/*
 * Every ten seconds, starting ten seconds after Start, picks random points in a fixed x-z area. A
 * mine is placed at the first point whose vertical capsule hits nothing in mask mk. Spawning stops
 * once maxMine mines exist.
 */
using UnityEngine;

[System.Serializable]
public class MinerScr : MonoBehaviour
{
	public Transform mine;
	public LayerMask mk;
	public int maxMine = 1;
	float xx,zz;
	RaycastHit hit;
	int tries;
	Transform mnn;
	int mines;	
	public void Start ()
	{
		InvokeRepeating("CreateMine",10f,10f);
	}
	
	public void CreateMine()
	{
    	tries = 0;
		while(true)
		{
			xx = Random.Range(66.36755f,82.60691f);
			zz = Random.Range(-65.47522f,-34.24891f);
			
			if(!(Physics.CheckCapsule(new Vector3(xx, 7, zz),new Vector3(xx, -2, zz) , 2, mk.value)))
			{
			mnn = Instantiate(mine, new Vector3(xx, -0.8315499f, zz), Quaternion.Euler(270,Random.Range(1,359),0))as Transform;
		    mnn.name = "Mine";
		    mines++;
			// The count is checked after placing, so spawning stops once mines reaches maxMine.
			if(mines >= maxMine)
			{
			CancelInvoke("CreateMine");
			}
			break;
			}
			
			tries++;
			
			// After 101 failed tries this call gives up; the next repeating call tries again.
			if(tries > 100)
			{
			return;
			}
		}
	}
}
