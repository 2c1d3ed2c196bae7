using Xunit;

public class StartTests
{
    [Fact]
    public void Start_shows_the_main_menu_with_the_uid()
    {
        var game = new Game();
        game.Play("screen");
        Assert.Contains("Play \"Play\" (button)", game.Screen);
        Assert.Matches("UID \"UID: \\d{8}\"", game.Screen);
    }
}
