/*
 * Replays the example session script and checks that it ends on the Result scene with a full
 * score, rank SSS and no misses.
 */
using System.IO;
using Xunit;

public class SessionTests : GameTest
{
	[Fact]
	public void TheReadmeSessionPlaysTheFirstSongToItsResult()
	{
		string screen = Run(File.ReadAllLines("../../../../example/session.txt"));
		Assert.True("Result" == UnityEngine.EngineHost.SceneName, screen + Log);
		Assert.Contains("Score: 1000000", screen);
		Assert.Contains("Rank: SSS", screen);
		Assert.Contains("Miss: 0", screen);
	}
}
