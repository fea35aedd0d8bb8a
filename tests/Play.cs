using UnityEngine;
using Xunit;

public class Smoke
{
    [Fact]
    public void TownLoads()
    {
        Scenes.Setup(1);
        GameObject.Find("Start").GetComponent<Start>().StartGame();
        Engine.Run(1);
        Assert.NotNull(PlayerController.pcSingle);
    }
}
