using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SecurityGameTests : GameTest
{
    [Fact]
    public void Smoke()
    {
        Scenes.Register(security: Scenes.SecurityGame);
        Host.LoadScene("Main");
        Host.Run(1f);
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Security_Game", 10f));
    }
}
