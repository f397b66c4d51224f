using Finetuner.Views;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTheWelcomePage()
    {
        var run = AppRun.Start();
        run.WaitFor<WelcomePage>();
        // Only one navigation happens: the welcome page, with an empty title.
        Assert.Equal(new[] { "page: Finetuner.Views.WelcomePage \"\"" }, run.Log);
    }
}
