using UnityEngine;

/// <summary>
/// Fades a mine's red material in from transparent, then removes this script.
/// </summary>
[System.Serializable]
public class MineScr : MonoBehaviour
{
	float alpha = 0;
	// Use this for initialization
	public void Start ()
	{
		renderer.material.color = new Color(1F,0F,0F,0F);
	}
	
	// Update is called once per frame
	public void Update ()
	{
		alpha+= Time.deltaTime;
		renderer.material.color = new Color(1F,0F,0F,alpha);
		// Snaps alpha to fully opaque and removes only this component, leaving the mine in place.
		if(alpha > 0.9f)
		{
			renderer.material.color = new Color(1F,0F,0F,1F);
			Destroy(this);
		}
	}
}
