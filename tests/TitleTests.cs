/*
 * Checks the title links, the option and rate popups, back navigation between scenes and the
 * CommonPopup message queue, all through Launch.Do dumps and OpenURL lines. Choose makes
 * alternating dress choices and Popup dumps the shared message popup. Runs that share one
 * Launch.NewData object must keep the rated state across the restart.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// The exact line written when the app's store page opens; it is reused by every rate path.
    /// </summary>
    const string Store = "OpenURL: https://play.google.com/store/apps/details?id=com.sampledev.dollhouse\n";

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    static string Choose(int times)
    {
        // i % 2 alternates the clicks, so three choices click fh_00, fh_01, fh_00. Each call
        // starts again at fh_00.
        for (var i = 0; i < times; i++)
        {
            Launch.Do("click fh_0" + i % 2);
        }
        return Launch.Do("look");
    }

    static string Popup()
    {
        return Launch.Do("wait 0", "look CommonPopup_Instance");
    }

    [Fact]
    public void TitleAppsAndLinksOpenTheirPagesAndExitQuits()
    {
        Launch.Fresh(() =>
        {
            // Each tap must output only its OpenURL line. MyAppButton#1 opens the second listed
            // app.
            Assert.Equal("OpenURL: " + Util.GetMyApps()[1].AndroidUrl + "\n", Launch.Do("tap MyAppButton#1.OnClick"));
            Assert.Equal("OpenURL: http://appstudio.example/privacy_android\n", Launch.Do("tap TitleController.OnPrivacyPolicy"));
            Assert.Equal("OpenURL: http://appstudio.example/twitter\n", Launch.Do("tap TitleController.OnTwitter"));
            Assert.Equal("Application.Quit\n", Launch.Do("tap TitleController.OnExit"));
        });
    }

    [Fact]
    public void PlayOpensDressUpWithAConnectionAndWithoutOneShowsTheMessage()
    {
        Launch.Fresh(() =>
        {
            // Reachability is switched off only in this launch. The second launch sets nothing and
            // must still reach GamePlay.
            UnityEngine.EngineHost.internetReachable = false;
            Assert.Contains("\"Please connect to the internet to play.\"", Launch.Do("tap TitleController.OnGamePlay", "look CommonPopup_Instance"));
            Assert.Equal("Title", Scene());
        });
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            Assert.Equal("GamePlay", Scene());
        });
    }

    [Fact]
    public void OptionsOpenTheirPagesAndCloseAndRateOpensTheStore()
    {
        Launch.Fresh(() =>
        {
            Assert.Contains("OptionPopup(Clone)", Launch.Do("tap OptionButton.OnOption", "look"));
            // The rate link writes the store line first, and the three other links follow in tap
            // order.
            Assert.Equal(Store + "OpenURL: http://appstudio.example/twitter\nOpenURL: http://appstudio.example/terms_android\nOpenURL: http://appstudio.example/apps_android\n",
                Launch.Do("tap OptionPopup.Rate", "tap OptionPopup.FollowMeTwitter", "tap OptionPopup.Terms", "tap OptionPopup.MoreApps"));
            Assert.DoesNotContain("OptionPopup", Launch.Do("tap OptionPopup.OnClose", "look"));
            Assert.Equal(Store, Launch.Do("tap RateButton.OnRate"));
        });
    }

    [Fact]
    public void DressingPromptsTheRatePopupWhichOpensTheStore()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu");
            // Ten alternating choices must not bring the rate popup, but the eleventh must. That
            // eleventh choice is a click on fh_00, made after Choose(10) ended on fh_01.
            Assert.DoesNotContain("RatePopup", Choose(10));
            Assert.Contains("RatePopup(Clone)", Choose(1));
            Assert.Contains(Store, Launch.Do("tap RatePopup.OnRate"));
        });
    }

    [Fact]
    public void ThePromptComesBackUntilRatedThenNotForThisVersionEvenAfterARestart()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu");
            Choose(11);
            Launch.Do("tap RatePopup.OnClose");
            // Closing without rating does not end the prompts: the popup must come back within
            // eight more choices.
            Assert.Contains("RatePopup(Clone)", Choose(8));
            Launch.Do("tap RatePopup.OnRate", "tap RatePopup.OnClose");
            Assert.DoesNotContain("RatePopup", Choose(7));
        });
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu");
            // A new run on the same data keeps the rated state, so eleven choices bring no prompt.
            Assert.DoesNotContain("RatePopup", Choose(11));
        });
    }

    [Fact]
    public void BackGoesFromThePhotoBoothToDressUpToTheTitle()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnRoom", "tap BackButton.OnBack");
            Assert.Equal("GamePlay", Scene());
            Launch.Do("tap BackButton.OnBack");
            Assert.Equal("Title", Scene());
        });
    }

    [Fact]
    public void BackWithNothingBehindGoesToTheTitleAndTheSplashIsNeverBehind()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            // Back from GamePlay, reached straight from the title, goes to Title, and Back on
            // Title stays there. Each scene is read after a short wait.
            SceneControl.Instance.Back();
            Launch.Do("wait 0.1");
            Assert.Equal("Title", Scene());
            SceneControl.Instance.Back();
            Launch.Do("wait 0.1");
            Assert.Equal("Title", Scene());
        });
    }

    [Fact]
    public void AMessageWaitsForTheOpenOneAndItsCancelClosesIt()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnRoom", "tap PhotoBoothController.OnDeleteAll");
            // The delete-all question waits behind a popup that is already open in the booth. It
            // shows only after that popup's closeButton is clicked.
            Assert.DoesNotContain("Are you sure", Popup());
            Assert.Contains("\"Are you sure to delete all?\"", Launch.Do("click closeButton") + Popup());
            Assert.Contains("\"Cancel\"", Launch.Do("look buttons"));
            // Tapping the first popup button, expected to be Cancel, closes the question without
            // opening another popup.
            Assert.DoesNotContain("CommonPopup(Clone)", Launch.Do("tap PopupButton#0.OnClick") + Popup());
        });
    }

    [Fact]
    public void QueuedMessagesOpenInTurnWhicheverWayEachCloses()
    {
        Launch.Fresh(() =>
        {
            CommonPopup.Instance.Show("one");
            CommonPopup.Instance.Show("two");
            CommonPopup.Instance.Show("three");
            // Three messages shown at once open one at a time, and each is closed a different way:
            // by its button, by its closeButton, and by Close(). Each close must bring up the next
            // message, or no popup after the last.
            Assert.Contains("\"one\"", Popup());
            var second = Launch.Do("tap PopupButton.OnClick") + Popup();
            Assert.True(second.Contains("\"two\"") && !second.Contains("\"one\""), second);
            var third = Launch.Do("click closeButton") + Popup();
            Assert.True(third.Contains("\"three\"") && !third.Contains("\"two\""), third);
            CommonPopup.Instance.Close();
            Assert.DoesNotContain("CommonPopup(Clone)", Popup());
        });
    }
}
