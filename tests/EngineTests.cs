using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void CogTurnsAtSpdWhileTimeRuns()
	{
		Play.Fresh();
		var cog = new GameObject("Cog").AddComponent<CogScr>();
		cog.spd = 90;
		Host.Frames(50);
		Assert.Equal(90, cog.transform.rotation.eulerAngles.y, 1);
		Time.timeScale = 0;
		Host.Frames(50);
		Assert.Equal(90, cog.transform.rotation.eulerAngles.y, 1);
		Assert.Empty(Host.Errors);
	}
}
