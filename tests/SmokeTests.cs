using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void FirstRunReachesDressing()
	{
		ToDressing("card2");
		Assert.True(Loaded("GameScene"));
		Assert.Equal("Mina Park", Label("Label_Name"));
		Do("click item0");
		Assert.Equal("3_hair_2", Outfit("University", "Hair"));
	}
}
