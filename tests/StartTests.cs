using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void J1_StartReachesHomeWithThePreloadedPagesGone()
	{
		StartHome();
		Start();
		Assert.Equal("Touch", Front);
		Assert.False(m_Host.Touch.Ready);
		Assert.Equal(1, m_Host.Touch.GetPageNum());
		Assert.Null(GameObject.Find("ReadyTouch"));
	}
}
