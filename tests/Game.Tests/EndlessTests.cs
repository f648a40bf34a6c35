using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EndlessTests : GameSession
{
    readonly ITestOutputHelper o;
    public EndlessTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Scratch()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_cake", "frames 90");
        Run("click DetailItem(Clone)/_BuyBtn#2", "click DetailItem(Clone)/_BuyBtn#3", "frames 5");
        o.WriteLine(Show());
        Run("click Cav_Endless/GoBtn", "frames 90");
        o.WriteLine(host.TakeLog());
        o.WriteLine(Show());
        o.WriteLine(Application.loadedLevelName);
    }
}
