/*
 * Drives the whole game through GameTest. Each test calls Launch with its own PlayerPrefs text,
 * which starts the host. It then sends text commands such as tap, wait, key, show and background
 * through Run. It checks either the printed lines or fields of GameRoot, the board and the GUI.
 * StartRound must come before Drop or Falling, because they need a round with a falling block.
 * Board x follows 80 + 160 * (column - 1), so columns 1 to 4 sit at 80, 240, 400 and 560; a block
 * on the floor is at y 49.5, and the one above it is at 148.5.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>One test a job, typed as a player would.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_opens_the_tutorial_first_and_the_menu_once_a_round_was_finished()
    {
        // With no PlayerModel_PlayTimes stored, the game opens the tutorial; Launch's default
        // prefs store 1, and the game opens the menu.
        Launch("");
        Assert.Contains("text Description1:", Run("show"));
        Launch();
        Assert.Contains("text StartLabel: START", Run("show"));
    }

    [Fact]
    public void Tutorial_runs_its_three_stages_and_opens_the_game()
    {
        Launch("");
        // After stage one's taps, the block sits high in column 2 (x 240, y 900) while the hint
        // still asks for column 3.
        Run("tap Go", "tap Column3", "wait 0.6", "tap Column2");
        var hint = Run("show");
        Assert.Contains("text Hint1: Tap column 3", hint);
        Assert.Contains("sprite ActiveBlock: theme3-NumberBlock1 at (240, 900)", hint);
        Run("tap Column3", "wait 1.7");
        var cleared = Run("show");
        Assert.Contains("text WellDone: Well done!", cleared);
        // The substring also matches ActiveBlock, so no block of any kind may remain after the
        // clear.
        Assert.DoesNotContain("Block", cleared);

        // In stage two the block dropped in column 2 merges, leaving one NumberBlock2 on that
        // column's floor and no CombineBlock sprite.
        Run("wait 1.5", "tap Go", "wait 0.6", "tap Column2", "wait 1.7");
        var merged = Run("show");
        Assert.Contains("sprite ActiveBlock: theme3-NumberBlock2 at (240, 49.5)", merged);
        Assert.DoesNotContain("CombineBlock", merged);
        Run("wait 0.7");
        Assert.Contains("text WellDone: Well done!", Run("show"));

        // Stage three ends on Description3, and Play reports the HelpFinished event and loads the
        // Entry scene.
        Run("wait 1.6", "tap Column1");
        Assert.Contains("text Description3:", Run("show"));
        Assert.Contains("Player:HelpFinished", Run("tap Play"));
        Assert.Contains("scene Entry", Run("show"));
    }

    [Fact]
    public void Start_plays_the_menu_clip_which_starts_a_round()
    {
        // The prefs text is read line by line as key=value, so the \n puts the best score in its
        // own entry.
        Launch("PlayerModel_PlayTimes=1\nPlayerModel_HighesetScore=120");
        var menu = Run("show");
        Assert.Contains("text MenuBestScore: 120", menu);
        Assert.Contains("sprite ColorfulMenu: theme3-Menu", menu);
        // The state is still Menu 0.4 s after the tap and Playing by 0.9 s, so the round starts
        // between the two, not on the tap itself.
        Run("tap Start", "wait 0.4");
        Assert.Equal(GameRootState.Menu, GameRoot.Instance._State);
        Run("wait 0.5");
        var round = Run("show");
        Assert.Equal(GameRootState.Playing, GameRoot.Instance._State);
        Assert.DoesNotContain("ColorfulMenu", round);
        Assert.Contains("text ScoreHUD: 0", round);
        Assert.Contains("text LevelHUD: LV 1", round);
        Assert.Contains("sprite Block: theme3-NumberBlock1", round);
    }

    [Fact]
    public void Themes_switch_sprites_colours_fonts_menu_and_the_blocks_on_the_board()
    {
        Launch();
        Run("tap Diamond");
        var diamond = Run("show");
        foreach (var sprite in new[] { "Background: theme2-Background", "PauseButton: theme2-PauseButton", "UIBlock: DiamondUIBlock", "DiamondMenu: theme2-Menu", "DiamondDecoration: theme2-Decoration" })
            Assert.Contains("sprite " + sprite, diamond);
        Assert.DoesNotContain("ColorfulMenu", diamond);
        var gui = GameRoot.Instance._GUIManager;
        Assert.Equal(Color.white, gui._ScoreHUD.color);
        // StartLabel is kept so the gray switch below can be checked against the same label's
        // font.
        var startLabel = Engine.ActiveObjects().Single(o => o.name == "StartLabel").GetComponent<tk2dTextMesh>();
        Assert.Equal("DiamondFont", startLabel.font.name);

        StartRound();
        // This leaves a 2 on the floor of column 1 at (80, 49.5), so the gray switch must re-skin
        // a block already on the board as theme4.
        Drop(1, 2);
        gui.ChangeThemeToGray();
        Assert.Contains("sprite Block: theme4-NumberBlock2 at (80, 49.5)", Run("show"));
        Assert.Equal("GreyScaleFont", startLabel.font.name);
    }

    [Fact]
    public void Column_taps_steer_the_falling_block_or_drop_it()
    {
        Launch();
        StartRound();
        var block = Falling;
        // This always gives a different column in 1..4: 4 gives 1, 1 gives 2, 2 gives 3 and 3
        // gives 4.
        int other = block._Column % 4 + 1;
        Run("tap Column" + other);
        Assert.Equal(other, block._Column);
        Assert.False(block._IsSettleDown);
        // A second tap on the block's own column drops it; 0.3 s later it rests on the floor, for
        // example at x 80 + 160 * 2 = 400 for column 3.
        Run("tap Column" + other, "wait 0.3");
        Assert.Contains($"sprite Block: theme3-NumberBlock{block._Number} at ({80 + 160 * (other - 1)}, 49.5)", Run("show"));
        WaitForBlock();
        Assert.Equal(GameRoot.Instance._GUIManager._NextNumberHUD.text, "NEXT " + Falling._Number);
        // n % 2 + 1 is 1 or 2 and never equals n (1 gives 2, 2 gives 1, 3 gives 2), so the new
        // block does not merge and stacks at y 148.5.
        Drop(other, block._Number % 2 + 1);
        Assert.Contains($"at ({80 + 160 * (other - 1)}, 148.5)", Run("show"));
    }

    [Fact]
    public void Equal_numbers_merge_into_the_next_and_score()
    {
        Launch();
        StartRound();
        // Two 1s in one column merge into a single 2 on the floor, worth 10 points.
        Drop(1, 1);
        Drop(1, 1);
        var board = Run("show");
        Assert.Contains("sprite Block: theme3-NumberBlock2 at (80, 49.5)", board);
        Assert.Single(Board._RectangleList, r => r._IsSettleDown);
        Assert.Contains("text ScoreHUD: 10", board);
    }

    [Fact]
    public void A_full_row_of_one_number_clears_and_scores()
    {
        Launch();
        StartRound();
        // Four 2s fill the bottom row, which clears, leaves no settled block and scores 80.
        for (int column = 1; column <= 4; column++) Drop(column, 2);
        Assert.DoesNotContain(Board._RectangleList, r => r._IsSettleDown);
        Assert.Contains("text ScoreHUD: 80", Run("show"));
    }

    [Fact]
    public void Score_raises_the_level_and_the_speed_and_NEXT_waits_for_the_block_to_enter()
    {
        Launch();
        StartRound();
        // AddScore(3) shows as 30 in RuleTests, so 21 here makes 210; that is above 200, which
        // unlocks MaxNumber 3.
        GameRoot.Instance.AddScore(21);
        Assert.Contains("text LevelHUD: LV 2", Run("show"));
        Assert.Equal(3, Board._MaxNumber);
        Drop(1, 1);
        // The block spawned after the level change falls at 410, while RuleTests times a level-1
        // fall at 400 per second.
        Assert.Equal(410, Falling._Speed);
        string next = GameRoot.Instance._GUIManager._NextNumberHUD.text;
        // This picks a number that differs from the one shown, and both candidates are within
        // MaxNumber 3, so a HUD change can be seen.
        Board._NextNumber = next == "NEXT 3" ? 2 : 3;
        // The HUD does not follow _NextNumber at once; it shows the new value only after the 0.6 s
        // wait.
        Assert.Equal(next, GameRoot.Instance._GUIManager._NextNumberHUD.text);
        Run("wait 0.6");
        Assert.Equal("NEXT " + Board._NextNumber, GameRoot.Instance._GUIManager._NextNumberHUD.text);
    }

    [Fact]
    public void Pause_stops_the_round_and_Resume_goes_on()
    {
        Launch();
        StartRound();
        float y = Falling.transform.position.y;
        Run("tap Pause", "wait 0.3");
        var paused = Run("show");
        Assert.Contains("text PausedLabel: PAUSED", paused);
        Assert.Contains("text Dots: .", paused);
        Assert.Equal(y, Falling.transform.position.y);
        Run("tap Resume", "wait 0.1");
        Assert.True(Falling.transform.position.y < y);
        // Sending the app to the background pauses a running round, and coming back keeps the
        // pause screen up.
        Run("background");
        Assert.Equal(GameRootState.Pause, GameRoot.Instance._State);
        Run("foreground");
        Assert.Contains("PAUSED", Run("show"));
    }

    [Fact]
    public void A_full_column_ends_the_round_and_saves_the_best_score()
    {
        Launch();
        StartRound();
        // The two 1s in column 2 merge into a 2 and score the round's only 10 points.
        Drop(2, 1);
        Drop(2, 1);
        // row % 2 + 1 alternates 2, 1, 2, so neighbours in column 1 never merge and the column
        // fills until the round ends.
        for (int row = 1; row <= 10; row++) Drop(1, row % 2 + 1);
        var output = Run("show");
        Assert.Equal(GameRootState.GameOver, GameRoot.Instance._State);
        Assert.Contains("text GameOverLabel: GAME OVER", output);
        Assert.Contains("text GameOverScore: 10", output);
        Assert.Contains("text BestScore: 10", output);
        // Printed is used because the event is printed during the drops, before this Run began.
        Assert.Contains("GA design event: Player:OneTurnFinished", Printed);
        var prefs = File.ReadAllText(PrefsFile);
        Assert.Contains("PlayerModel_HighesetScore=10", prefs);
        Assert.Contains("PlayerModel_PlayTimes=2", prefs);
    }

    [Fact]
    public void Restart_goes_back_to_the_menu_with_the_board_cleared()
    {
        Launch();
        StartRound();
        Drop(1, 1);
        Run("tap Pause", "tap Restart");
        var menu = Run("show");
        Assert.Contains("text StartLabel: START", menu);
        Assert.DoesNotContain("sprite Block", menu);
        Assert.Contains("text ScoreHUD: 0", menu);
    }

    [Fact]
    public void Rate_Share_and_LeaderBoard_answer()
    {
        Launch();
        // Application.OpenURL prints the URL, and that printed line is what this checks.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=info.calbetor.pro12345", Run("tap Rate"));
        var share = Run("tap Share", "wait 0.1");
        Assert.Contains("OpenURL", share);
        // Within 0.1 s, Share captures the screen in exactly one OnPostRender.
        Assert.Single(share.Split('\n'), l => l.Contains("OnPostRender Capture"));
        Assert.Contains("Leaderboard is not available yet", Run("tap LeaderBoard"));
    }

    [Fact]
    public void Escape_quits_from_the_menu_and_reloads_the_game_elsewhere_once_a_press()
    {
        Launch("");
        // Escape held for 0.3 s in the tutorial goes back to the Entry scene.
        Run("key escape 0.3");
        Assert.Contains("scene Entry", Run("show"));
        StartRound();
        // In a round, Escape returns to the menu with the board emptied; since neither held press
        // quits, each acted once.
        Run("key escape 0.3");
        Assert.Equal(GameRootState.Menu, GameRoot.Instance._State);
        Assert.Empty(Board._RectangleList);
        Assert.DoesNotContain("Application quits", Printed);
        // This reads the private OnHighestScoreReported delegate by reflection; after the reloads
        // it must hold one GUIManager handler, not one per reload.
        var bestScoreReported = (System.Action)typeof(PlayerModel).GetField("OnHighestScoreReported", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlayerModel.GetInstance());
        Assert.Single(bestScoreReported.GetInvocationList(), handler => handler.Target is GUIManager);
        // At the menu, Escape quits, and Execute returns false.
        Assert.False(Host.Execute("key escape"));
        Assert.Contains("Application quits", Printed);
    }

    [Fact]
    public void Help_opens_the_tutorial()
    {
        Launch();
        Run("tap Help");
        Assert.Contains("text Description1:", Run("show"));
    }

    [Fact]
    public void One_interstitial_is_requested_at_launch_and_shown_at_game_over_when_loaded()
    {
        // This is called before Launch redirects the console, so whatever it prints stays out of
        // Printed; the two launches must then print one request line.
        AdmobController.ShowInterstitial();
        Launch();
        Launch();
        Assert.Single(Printed.Split('\n'), l => l.Contains("requested"));
        // The first game over shows the loaded interstitial, and the second finds none loaded.
        GameRoot.Instance.GameOver();
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shows", Printed);
        GameRoot.Instance.GameOver();
        Assert.Contains("Interstitial Ad Not Loaded.", Printed);
    }

    [Fact]
    public void The_camera_gizmo_draws_the_native_frame()
    {
        Launch();
        Assert.Contains("Gizmo: wire cube at (320, 568,", Run("gizmos"));
    }

    [Fact]
    public void DebugUtil_prints_its_formatted_text()
    {
        Launch();
        DebugUtil.Print("{0} of {1}", 3, 4);
        Assert.Contains("3 of 4", Printed);
    }
}
