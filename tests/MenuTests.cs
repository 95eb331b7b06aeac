using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void MenuShowsTranslatedTexts()
    {
        StartGame();
        Engine.Frames(2);
        string[] shown = Program.Show();
        Assert.Contains("Новая игра", shown);
        Assert.Contains("Настройки", shown);
        Assert.Contains(" Distance Driven: 0km", shown);
        Assert.Empty(Engine.Exceptions);
    }
}
