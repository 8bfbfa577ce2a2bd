using Xunit;

public class SmokeTests
{
    [Fact]
    public async Task HomePageAnswers()
    {
        var page = await new Site().GetAsync("/");
        Assert.True(page.Status < 500, $"GET / gave {page}");
    }
}
