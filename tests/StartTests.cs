/*
 * Checks one fresh launch: it must land on the Title scene, list every app from Util.GetMyApps by
 * quoted name and cloned icon, log no exception, and set EngineHost.quit on the quit command.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGamePassesTheSplashShowsTheTitleWithTheAppsAndQuits()
    {
        Launch.Fresh(() =>
        {
            Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var title = Launch.Do("look");
            foreach (var app in Util.GetMyApps())
            {
                Assert.Contains("\"" + app.Name + "\"", title);
                Assert.Contains("[" + app.IconName + "(Clone)]", title);
            }
            Assert.DoesNotContain("Exception", Launch.StartLog + title);
            Launch.Do("quit");
            Assert.True(EngineHost.quit);
        });
    }
}
