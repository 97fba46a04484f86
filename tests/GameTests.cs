/*
 * The game is driven through Host's text commands, and the screens it prints are checked: menus,
 * the opening narration, walking, dialogue, choices and the scene each choice leads to. Each test
 * loads its own scene with Host.Start, since loading clears the previous objects. The helpers
 * build on each other: Meet walks Hamlet into the act's speaker, ClickWhile clicks through
 * dialogue while keeping every screen, and ToChoices clicks until the option buttons appear.
 * Assertions match exact screen text, so they depend on Screen's layout and on Number's
 * two-decimal format.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static string Meet(string act)
    {
        Host.Start(act);
        // Meet waits 2.2 s before walking, then holds right for 3 s; the walking test shows this
        // leaves Hamlet stopped at x 2.02 against the speaker at x 3.
        Host.Run("wait 2.2");
        return Host.Run("hold right 3");
    }

    // Clicks, and lets each click's walks end, while the screens so far say to go on.
    static string ClickWhile(string screens, Func<string, bool> goOn)
    {
        // There are at most 20 rounds of one click and a 1.2 s wait each; every screen is
        // appended, so goOn and later asserts see the whole history, not just the newest screen.
        for (int i = 0; i < 20 && goOn(screens); i++) screens += Host.Run("click") + Host.Run("wait 1.2");
        return screens;
    }

    /// <summary>
    /// This stops at the first screen that lists the Option 1 button.
    /// </summary>
    static string ToChoices(string act) => ClickWhile(Meet(act), screens => !screens.Contains("button Option 1"));

    [Fact]
    public void MainMenuButtonsPlaySelectAndQuit()
    {
        Host.Start("Main");
        Assert.StartsWith("[Act 1 - Scene 4]", Host.Run("press PlayButton"));
        Host.Start("Main");
        Assert.StartsWith("[SceneSelector]", Host.Run("press Scene select"));
        Host.Start("Main");
        Assert.EndsWith("quit\n", Host.Run("press Exit"));
        Host.Start("Main");
        // A button other than the three menu ones, on a hidden object so Screen does not list it,
        // must leave the game in Main and not quit.
        GameObject.Find("MainScene").GetComponent<MainScene>().comen(new GameObject("Other") { activeSelf = false }.AddComponent<Button>());
        Assert.StartsWith("[Main]\nAct: Hamlet, the tragedy", Host.Run("wait 0.1"));
        Assert.False(Application.quitCalled);
    }

    [Fact]
    public void SceneSelectorLoadsTheSceneOfEachButton()
    {
        foreach (var act in new[] { "Act 1 - Scene 4", "Act 3 - Scene 4", "Act 5 - Scene 2" })
        {
            Host.Start("SceneSelector");
            Assert.StartsWith($"[{act}]\nAct: {act}", Host.Run("press " + act));
        }
    }

    [Fact]
    public void NarrationFadesAfterSixSecondsAndEscapeGoesToMain()
    {
        string screen = Host.Start("Main");
        Assert.Contains("Act: Hamlet, the tragedy of the prince of Denmark", screen);
        Assert.Contains("music 0.00; panel shown, alpha 1.00", screen);
        // The panel is still fully opaque 5.92 s in (the start frame plus 5.9 s) and gone by 7.22
        // s, with the music then playing at 0.5.
        Assert.Contains("panel shown, alpha 1.00", Host.Run("wait 5.9"));
        screen = Host.Run("wait 1.3");
        Assert.DoesNotContain("Act:", screen);
        Assert.Contains("music 0.50 playing; panel hidden", screen);
        // Kill both is not an act, so it is built like a menu with its own narration; one frame of
        // escape and a 1.2 s wait must return to Main.
        Assert.Contains("Act: After escaping the castle", Host.Start("Kill both"));
        Host.Run("hold escape 0.02");
        Assert.StartsWith("[Main]", Host.Run("wait 1.2"));
    }

    [Fact]
    public void ActOpensWithItsNameThenFades()
    {
        string screen = Host.Start("Act 1 - Scene 4");
        Assert.Contains("Act: Act 1 - Scene 4", screen);
        Assert.Contains("music 0.00; panel shown, alpha 1.00", screen);
        Assert.DoesNotContain("button", screen);
        // An act's title is still shown about 1.9 s in and gone by 3.2 s, sooner than the Main
        // narration.
        Assert.Contains("Act: Act 1 - Scene 4", Host.Run("wait 1.9"));
        screen = Host.Run("wait 1.3");
        Assert.DoesNotContain("Act:", screen);
        Assert.Contains("music 0.50 playing; panel hidden", screen);
    }

    [Fact]
    public void ArrowsWalkHamletAndTheCameraFollows()
    {
        Host.Start("Act 1 - Scene 4");
        // The asserted positions imply a walk of one unit per second on either axis, with the
        // camera copying Hamlet's x and y.
        Assert.Contains("Main Camera (1.00, 0.00)\nHamlet (1.00, 0.00) WalkingR Stand", Host.Run("hold right 1"));
        Assert.Contains("Hamlet (0.50, 0.00) WalkingL Stand", Host.Run("hold left 0.5"));
        Assert.Contains("Main Camera (0.50, 0.50)\nHamlet (0.50, 0.50) Stand", Host.Run("hold up 0.5"));
        Assert.Contains("Hamlet (0.50, -0.50) Stand", Host.Run("hold down 1"));
    }

    [Fact]
    public void WalkingIntoTheSpeakerStopsHamletAndLoadsItsDialogue()
    {
        Host.Start("Act 1 - Scene 4");
        Host.Run("wait 2.2");
        Assert.Contains("Ghost (3.00, 0.00)\n", Host.Run("click"));
        Assert.Contains("Hamlet (2.02, 0.00)", Host.Run("hold right 3"));
        // Touching the Ghost must load a five-line dialogue, and after that, holding right no
        // longer moves Hamlet.
        Assert.Equal(5, GameObject.Find("DiagParOb").GetComponent<DialogueParser>().lines.Count);
        Assert.Contains("Hamlet (2.02, 0.00) Stand\n", Host.Run("hold right 1"));
    }

    [Fact]
    public void ClicksShowLinesWithTheirSpeakerAndPlayDirections()
    {
        Meet("Act 1 - Scene 4");
        // Each click advances the dialogue: the first after meeting plays the Ghost's Appear
        // trigger, and later ones show a line with its speaker.
        Assert.Contains("Ghost (3.00, 0.00) Appear", Host.Run("click"));
        Assert.StartsWith("[Act 1 - Scene 4]\nLine: I am thy father's spirit.", Host.Run("click"));
        Assert.Contains("Line: Murder!\nSpeaker: Hamlet", Host.Run("click"));
    }

    [Fact]
    public void ChoicesShowTheirLabelsAndPlayTheChosenDialogue()
    {
        string screen = ToChoices("Act 1 - Scene 4");
        Assert.Contains("button Option 1: Believe the ghost\nbutton Option 2: Ignore the ghost\nbutton Option 3: Tell everybody about the ghost", screen);
        screen = Host.Run("press Believe the ghost");
        // After a choice, no button is on screen, and the next click shows a line of the chosen
        // dialogue.
        Assert.DoesNotContain("button", screen);
        Assert.Contains("Line: O my prophetic soul!", Host.Run("click"));
    }

    [Fact]
    public void EscapeInAnActGoesToMain()
    {
        Meet("Act 5 - Scene 2");
        // The panel is back while Main is being reached, and Main arrives within 1.1 s more.
        Assert.Contains("panel shown", Host.Run("hold escape 0.1"));
        Assert.StartsWith("[Main]", Host.Run("wait 1.1"));
    }

    [Fact]
    public void LoadDiagCountsLinesAndTakesTheOptionLine()
    {
        Host.Start("Act 3 - Scene 4");
        var parser = GameObject.Find("DiagParOb").GetComponent<DialogueParser>();
        parser.loadDiag("DialogueGertrude.txt", "Act 3 - Scene 4");
        Assert.Equal(6, parser.lineLimit);
        // The last line splits into three fields, and the single final row holds four fields,
        // keeping the leading space of " Kill Polonius" that the Theory presses.
        Assert.Equal(new[] { "Hamlet", "wea", "Sword" }, parser.lines.Last());
        Assert.Equal(new[] { "asd", " Kill Polonius", "Leave", "Kill both" }, parser.final.Single());
        parser.loadDiag("DialogueNobody.txt", "Act 3 - Scene 4");
        Assert.Equal(1, parser.lineLimit);
        Assert.Equal(5, parser.lines.Count);
    }

    // Each choice file's stage directions, and the scene that End loads for the choice.
    [Theory]
    [InlineData("Act 1 - Scene 4", "Believe the ghost", "Act 3 - Scene 4", "Ghost (3.00, 0.00) Disappear", "Stand WalkingR")]
    [InlineData("Act 3 - Scene 4", " Kill Polonius", "Act 5 - Scene 2", "Hamlet (2.02, 0.00) Stand Sword Stop")]
    [InlineData("Act 3 - Scene 4", "Kill both", "Kill both", "Gertrude (3.00, 0.00) Fall", "Gertrude (3.00, 0.00) Dead")]
    [InlineData("Act 5 - Scene 2", "Fight normally", "Main", "Laertes (6.00, 0.00) Stop", "Laertes (6.00, 0.00) Fall",
        "Gertrude (4.00, 2.00) Fall", "Gertrude (4.00, 2.00) Dead", "Hamlet (5.00, 0.00) Stand Fall", "music 0.00 playing; panel shown, alpha 0.90")]
    [InlineData("Act 5 - Scene 2", "Drink the cup", "Main", "Hamlet (5.30, 2.00)", "Laertes (6.70, 2.00)", "music 0.00 playing; panel shown, alpha 0.90")]
    [InlineData("Act 5 - Scene 2", "Fight even better", "Fight even better", "Hamlet (5.00, 0.00) Stand Sword", "Laertes (6.00, 0.00) Fight", "Claudius (6.00, 2.00) Fall")]
    public void ChoicePlaysItsDirectionsAndLeadsToItsScene(string act, string choice, string scene, params string[] shown)
    {
        // Split('[').Last() is the newest screen from its scene header on. Clicking goes on while
        // that screen is still in the act; then its header must name the scene the choice loads,
        // and each fragment may come from any screen on the way.
        string screens = ClickWhile(ToChoices(act) + Host.Run("press " + choice), s => s.Split('[').Last().StartsWith(act));
        Assert.StartsWith(scene + "]", screens.Split('[').Last());
        foreach (var fragment in shown) Assert.Contains(fragment, screens);
    }
}
