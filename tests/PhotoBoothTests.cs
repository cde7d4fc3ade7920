using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PhotoBoothTests
{
    const string Enter = "tap GamePlayController.OnRoom";
    const string Hint = "You can move, scale and rotate object";
    const string Change = "tap BackgroundControl.OnChangeBackground";

    // Enters the booth from the title, choosing "Do not show this again" on the hint.
    static string Room(params string[] more)
    {
        // The popup tap chooses "Do not show this again" on the hint.
        return Launch.Do(new[] { "tap TitleController.OnGamePlay", Enter, "tap PopupButton.OnClick" }.Concat(more).ToArray());
    }

    static string State(string name)
    {
        // First throws when no object has the name. With duplicates, only the first one is read.
        var t = EngineHost.Objects.First(o => o.name == name).transform;
        return t.position + " " + t.localEulerAngles + " " + t.localScale;
    }

    static string Bg()
    {
        var texture = EngineHost.Objects.First(o => o.name == "bg").GetComponent<RawImage>().texture;
        // A background without a texture reads as an empty string.
        return texture == null ? "" : texture.name;
    }

    [Fact]
    public void TheHintShowsOnTheFirstVisitAndDoNotShowAgainKeepsItAway()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            Assert.Contains("\"Do not show this again\"", Launch.Do("tap TitleController.OnGamePlay", Enter, "look CommonPopup_Instance"));
            Assert.DoesNotContain(Hint, Launch.Do("tap PopupButton.OnClick", "tap BackButton.OnBack", Enter, "look"));
        });
        // The hint stays away after a restart, so the choice is stored in the data folder.
        Launch.Run(data, () => Assert.DoesNotContain(Hint, Launch.Do("tap TitleController.OnGamePlay", Enter, "look")));
    }

    [Fact]
    public void TheHintClosedByItsCloseButtonComesBackOnTheNextVisit()
    {
        Launch.Fresh(() =>
        {
            // Closing the hint with its close button keeps nothing, so it shows again on the next
            // visit.
            Assert.Contains(Hint, Launch.Do("tap TitleController.OnGamePlay", Enter, "click closeButton", "tap BackButton.OnBack", Enter, "look"));
        });
    }

    [Fact]
    public void TheBackgroundGoesThroughTheUnlockedOnesAndComesBackOnEntry()
    {
        Launch.Fresh(() =>
        {
            // Entry shows bg_00, and one change moves to bg_01. With two unlocked backgrounds, the
            // next change wraps.
            Room(Change);
            Assert.Equal("bg_01", Bg());
            Launch.Do(Change);
            Assert.Equal("bg_00", Bg());
            // Leaving the booth and coming back keeps the chosen background.
            Launch.Do(Change, "tap BackButton.OnBack", Enter);
            Assert.Equal("bg_01", Bg());
        });
    }

    [Fact]
    public void AfterARestartTheRememberedBackgroundShowsAndTheCycleGoesOnFromIt()
    {
        var data = Launch.NewData();
        Launch.Run(data, () => Room(Change));
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", Enter);
            Assert.Equal("bg_01", Bg());
            Launch.Do(Change);
            Assert.Equal("bg_00", Bg());
        });
    }

    [Fact]
    public void TheAvatarListAsksForASavedAvatarThenPlacesTheSavedOneDressed()
    {
        Launch.Fresh(() =>
        {
            Assert.Contains("\"Please save at least one avatar.\"", Room("tap PhotoBoothController.ShowAvatarList", "look CommonPopup_Instance"));
            Launch.Do("tap BackButton.OnBack", "tap DressupMenuControl.OnClickDressButton HeadMenu", "click fh_01",
                "tap DressupMenuControl.OnSaveAvatar", "tap AvatarSlotButton.ChooseAvatar", Enter, "tap PhotoBoothController.ShowAvatarList");
            Assert.Contains("AvatarSlotButton(Clone) [slotOccupied(Clone)]", Launch.Do("look avatarSlotPanel"));
            var placed = Launch.Do("tap AvatarSlotButton.ChooseAvatar", "look avatarContainer");
            // The placed avatar carries the initial inner as well as the chosen hair.
            Assert.Contains("frontHair [fh_01(Clone)]", placed);
            Assert.Contains("inner [in_00(Clone)]", placed);
        });
    }

    [Fact]
    public void TheDecorationListShowsTheUnlockedOnesAndPlacesTheChosenSprite()
    {
        Launch.Fresh(() =>
        {
            var list = Room("tap PhotoBoothController.ShowDecoList", "look decoPanel");
            Assert.Contains("obj_00 [obj_00]", list);
            Assert.Contains("obj_01 [obj_01]", list);
            // obj_02 must not be listed at all.
            Assert.DoesNotContain("obj_02", list);
            Assert.Contains("DecoItem(Clone) [obj_01]", Launch.Do("click obj_01", "look avatarContainer"));
        });
    }

    [Fact]
    public void APlacedObjectIsMovedTurnedScaledLetGoAndTrashed()
    {
        Launch.Fresh(() =>
        {
            Room("tap PhotoBoothController.ShowDecoList", "click obj_01");
            var panel = Launch.Do("click DecoItem(Clone)", "look PhotoBoothController");
            Assert.Contains("avatarControl", panel);
            Assert.Contains("moveButton [moveMask(Clone)]", panel);
            // The first drag moves by (30, 10). In rotate mode a drag of (0, 100) turns the object
            // 45 degrees and leaves the position alone.
            Launch.Do("drag DecoItem(Clone) 30 10", "tap PhotoBoothController.RotateAvatar", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(30, 10, 0) (0, 0, 45) (1, 1, 1)", State("DecoItem(Clone)"));
            // The slider value scales x and y to 1.5 while z stays 1. Back in move mode, a drag of
            // (10, 10) takes the position from (30, 10) to (40, 20).
            Launch.Do("slide scaleSlider 1.5", "tap PhotoBoothController.OnScaleChange", "tap PhotoBoothController.MoveAvatar", "drag DecoItem(Clone) 10 10");
            Assert.Equal("(40, 20, 0) (0, 0, 45) (1.5, 1.5, 1)", State("DecoItem(Clone)"));
            Assert.Contains("buttonMenu", Launch.Do("tap PhotoBoothController.EndAvatarControl", "look PhotoBoothController"));
            Assert.DoesNotContain("DecoItem", Launch.Do("click DecoItem(Clone)", "tap PhotoBoothController.TrashOut", "look avatarContainer"));
        });
    }

    [Fact]
    public void OnlyTheChosenModesHandlerActs()
    {
        Launch.Fresh(() =>
        {
            Room("tap PhotoBoothController.ShowDecoList", "click obj_00", "drag DecoItem(Clone) 0 100");
            // An object that has not been chosen ignores drags.
            Assert.Equal("(0, 0, 0) (0, 0, 0) (1, 1, 1)", State("DecoItem(Clone)"));
            // Choosing an object starts in move mode.
            Launch.Do("click DecoItem(Clone)", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(0, 100, 0) (0, 0, 0) (1, 1, 1)", State("DecoItem(Clone)"));
            Launch.Do("tap PhotoBoothController.RotateAvatar", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(0, 100, 0) (0, 0, 45) (1, 1, 1)", State("DecoItem(Clone)"));
            // After control ends, drags no longer act.
            Launch.Do("tap PhotoBoothController.EndAvatarControl", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(0, 100, 0) (0, 0, 45) (1, 1, 1)", State("DecoItem(Clone)"));
            // Choosing a second object lets the first go, and the first can be chosen again.
            Launch.Do("tap PhotoBoothController.ShowDecoList", "click obj_01", "click DecoItem(Clone)", "click DecoItem(Clone)", "tap PhotoBoothController.EndAvatarControl", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(0, 100, 0) (0, 0, 45) (1, 1, 1)", State("DecoItem(Clone)"));
            Launch.Do("click DecoItem(Clone)", "drag DecoItem(Clone) 0 100");
            Assert.Equal("(0, 200, 0) (0, 0, 45) (1, 1, 1)", State("DecoItem(Clone)"));
        });
    }

    [Fact]
    public void TheTrashBoxAndDeleteAllAskBeforeRemoving()
    {
        Launch.Fresh(() =>
        {
            Room("tap PhotoBoothController.ShowDecoList", "click obj_00", "tap PhotoBoothController.ShowDecoList", "click obj_01");
            Assert.Contains("\"Do you want to delete?\"", Launch.Do("drop DecoItem(Clone) TrashBox", "look CommonPopup_Instance"));
            // The first button cancels, so obj_00 stays. Button #1 confirms.
            Assert.Contains("[obj_00]", Launch.Do("tap PopupButton.OnClick", "look avatarContainer"));
            var left = Launch.Do("drop DecoItem(Clone) TrashBox", "tap PopupButton#1.OnClick", "look avatarContainer");
            Assert.DoesNotContain("[obj_00]", left);
            Assert.Contains("[obj_01]", left);
            Assert.Contains("\"Are you sure to delete all?\"", Launch.Do("tap PhotoBoothController.OnDeleteAll", "look CommonPopup_Instance"));
            Assert.DoesNotContain("DecoItem", Launch.Do("tap PopupButton#1.OnClick", "look avatarContainer"));
        });
    }

    [Fact]
    public void TheNinthPlacementOrChangeShowsAnInterstitialAndBackReturnsToDressUp()
    {
        Launch.Fresh(() =>
        {
            var deco = new[] { "tap PhotoBoothController.ShowDecoList", "click obj_00" };
            // Four placements and four changes share one count. These eight show no interstitial,
            // and the ninth action does.
            Assert.DoesNotContain("interstitial shown", Room(deco.Concat(deco).Concat(deco).Concat(deco).Concat(Enumerable.Repeat(Change, 4)).ToArray()));
            Assert.Contains("Ads: interstitial shown", Launch.Do(Change));
            Launch.Do("tap BackButton.OnBack");
            Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        });
    }

    [Fact]
    public void TheBoothIsBehindTheConnectionGate()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            // The connection is cut after reaching GamePlay, so only entering the booth is gated.
            EngineHost.internetReachable = false;
            Assert.Contains("\"Please connect to the internet to play.\"", Launch.Do(Enter, "look"));
            Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        });
    }
}
