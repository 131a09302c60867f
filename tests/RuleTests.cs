/*
 * Checks single rules that the JobTests scenarios rest on. These tests often set GameRoot or board
 * fields directly and call AddScore, UpdateMaxNumber or CreateRectangle instead of playing to that
 * point. Each test launches with its own prefs and starts a round first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Speed_level_is_reached_only_above_its_threshold()
    {
        Launch();
        StartRound();
        var root = GameRoot.Instance;
        // 590 plus AddScore(1) gives speed level 2, and 600 plus AddScore(1) gives 3; the reset to
        // 1 shows that level 3 is reached straight from 1.
        root._Score = 590;
        root.AddScore(1);
        Assert.Equal(2, root._SpeedLevel);
        root._SpeedLevel = 1;
        root._Score = 600;
        root.AddScore(1);
        Assert.Equal(3, root._SpeedLevel);
    }

    [Fact]
    public void Next_numbers_unlock_with_the_score_and_a_5_never_spawns()
    {
        Launch();
        StartRound();
        var unlocked = new List<int>();
        // Scores 200, 201, 501 and 1001 give MaxNumber 2, 3, 4 and 5, so each number unlocks only
        // above 200, 500 or 1000.
        foreach (int score in new[] { 200, 201, 501, 1001 })
        {
            GameRoot.Instance._Score = score;
            Board.UpdateMaxNumber();
            unlocked.Add(Board._MaxNumber);
        }
        Assert.Equal(new[] { 2, 3, 4, 5 }, unlocked);
        var numbers = new HashSet<int>();
        // With MaxNumber 5, 200 spawns give only 1 to 4; settling the current block first keeps a
        // single unsettled block per spawn.
        for (int i = 0; i < 200; i++)
        {
            Falling._IsSettleDown = true;
            numbers.Add(Board.CreateRectangle()._Number);
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, numbers.OrderBy(n => n));
    }

    [Fact]
    public void A_column_move_is_refused_once_the_block_is_lower_than_a_block_above_that_column()
    {
        Launch();
        StartRound();
        Drop(2, 1);
        if (Falling._Column != 1) Run("tap Column1");
        // This waits until the block nears y 110 at 400 per second, for example 2.25 s from y
        // 1010; Invariant keeps a dot as the decimal separator in any culture.
        Run(FormattableString.Invariant($"wait {(Falling.transform.position.y - 110) / 400:0.00}"));
        // Column 2 holds a block, so the move is refused and the block keeps falling in column 1.
        Run("tap Column2");
        Assert.Equal(1, Falling._Column);
        Assert.False(Falling._IsSettleDown);
    }

    [Fact]
    public void Merges_chain_down_the_column_and_5s_do_not_merge()
    {
        Launch();
        StartRound();
        // The two 1s merge into a 2, which then merges with the 2 below into a 3 on the floor,
        // scoring 30 in all.
        Drop(1, 2);
        Drop(1, 1);
        Drop(1, 1);
        var board = Run("show");
        Assert.Contains("sprite Block: theme3-NumberBlock3 at (80, 49.5)", board);
        Assert.Contains("text ScoreHUD: 30", board);
        // Two 5s stacked in column 2 stay as two blocks.
        Drop(2, 5);
        Drop(2, 5);
        Assert.Equal(2, Board._RectangleList.Count(r => r._Column == 2 && r._Number == 5));
    }

    [Fact]
    public void A_row_clear_drops_the_blocks_above_a_row()
    {
        Launch();
        StartRound();
        // Column 1 gets a 1 then a 2, and columns 2 to 4 get a 1 each; the bottom row of 1s clears
        // and the 2 drops to the floor.
        Drop(1, 1);
        Drop(1, 2);
        Drop(2, 1);
        Drop(3, 1);
        Drop(4, 1);
        var board = Run("show");
        Assert.Contains("sprite Block: theme3-NumberBlock2 at (80, 49.5)", board);
        Assert.Single(Board._RectangleList, r => r._IsSettleDown);
    }

    [Fact]
    public void The_best_score_is_kept_when_a_round_scores_less()
    {
        Launch("PlayerModel_PlayTimes=1\nPlayerModel_HighesetScore=500");
        StartRound();
        // AddScore(3) makes 30, which is less than the stored 500, so the best score stays 500.
        GameRoot.Instance.AddScore(3);
        GameRoot.Instance.GameOver();
        var gameOver = Run("wait 0.1", "show");
        Assert.Contains("text GameOverScore: 30", gameOver);
        Assert.Contains("text BestScore: 500", gameOver);
    }

    [Fact]
    public void A_tap_on_a_hidden_or_unknown_button_does_nothing()
    {
        Launch();
        // In the menu, Resume is hidden and Nothing names no button; both taps only print, and the
        // state stays Menu.
        Assert.Contains("Resume is not visible", Run("tap Resume"));
        Assert.Contains("no button Nothing", Run("tap Nothing"));
        Assert.Equal(GameRootState.Menu, GameRoot.Instance._State);
    }
}
