using Xunit;

public class BootTests
{
	[Fact]
	public void StartShowsTheBootObjects ()
	{
		using (var session = new Session ()) {
			string log = session.Run ("show", "wait 1");
			Assert.Contains ("Main Camera", log);
			Assert.DoesNotContain ("Exception", log);
		}
	}
}
