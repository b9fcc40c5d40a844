using Xunit;

public class BootTests
{
	[Fact]
	public void Builds()
	{
		Assert.NotNull(typeof(Program));
	}
}
