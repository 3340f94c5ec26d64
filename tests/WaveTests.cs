/*
 * Plays waves in the running scene and also calls the scoring methods directly. Scene tests start
 * a wave, poll conditions with timeouts, then read the shared Data fields. Direct tests set those
 * fields first, because AddPoint and AddDisPoint take the wave, item flags and counts from them.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests : SceneTest
{
    /// <summary>
    /// Returns the first fish with this tag above y 0, or null while none is up. Tests poll it
    /// before swiping.
    /// </summary>
    static Fish RisingFish(string tag)
    {
        return Find<Fish>().FirstOrDefault(f => f.tag == tag && f.transform.position.y > 0);
    }

    [Fact]
    public void WaveSpawnsTheTableFishWhichLandAtTheirTargetColumnAndVanish()
    {
        StartFirstWave();
        Assert.True(WaitFor(() => Find<Fish>().Length > 0, 3));

        // Sub-waves of wave 0 hold two or three fish and no octopus.
        Assert.InRange(Data.TotalFishCount, 2, 3);
        Fish fish = Find<Fish>()[0];
        // The spawn x lies a whole number of column gaps from the first column, and the fish
        // starts at the jump height.
        Assert.Equal(0, (Fish.COLUMN_START_X - fish.transform.position.x) % Fish.COLUMN_GAP);
        Assert.Equal(GameData.START_JUMP_Y, fish.transform.position.y);

        Assert.True(WaitFor(() => fish.transform.position.y > GameData.START_FLY_Y, 3));
        // A destroyed Unity object compares equal to null, so this waits for the fish's removal,
        // allowing two seconds past GetDestTime().
        Assert.True(WaitFor(() => fish == null, fish.GetDestTime() + 2));
        Assert.Contains(Find<tk2dSpriteAnimator>(), a => a.name.StartsWith("Effect_Vanish_Fish"));
        Assert.True(WaitFor(() => Find<tk2dSpriteAnimator>().All(a => !a.name.StartsWith("Effect_Vanish_Fish")), 1));
        Assert.Equal(0, Data.CurrentWaveScore);
    }

    [Fact]
    public void SwipedPenguinCatchesAFishForPointsAndACoin()
    {
        StartFirstWave();
        Assert.True(WaitFor(() => RisingFish("Fish1") != null, 10));
        Program.Swipe();

        Assert.True(WaitFor(() => Data.GetFishCount_0 == 1, 1));
        // The score must reach at least the single-fish points, since it may hold more, and the
        // coin total must be exactly one coin's value.
        Assert.True(Data.CurrentWaveScore >= Define.FISH_SINGLE_POINT);
        Assert.Equal(Define.COIN_SINGLE_VALUE, Data.CurrentWaveCoin);
        Assert.Equal(Data.CurrentWaveScore.ToString(), GameData.UI_VIEW.CurrentPoint.text);
        Assert.NotEmpty(Find<AddScore>());
        Assert.NotEmpty(Find<Coin>());
        Assert.Equal(1, Data.PenguinCount);
        Wait(1.5f);
        Assert.Empty(Find<Penguin>());
        Assert.Empty(Find<Coin>());
    }

    [Fact]
    public void PenguinHittingTheOctopusLosesPointsAndThrowsInkOnce()
    {
        StartFirstWave();
        ClearWave();
        Tap("GameView", "OnNextWave");
        Wait(1);
        Data.CurrentWaveScore = 500;

        Assert.True(WaitFor(() => RisingFish("Fish3") != null, 15));
        Program.Swipe();

        Assert.True(WaitFor(() => Data.GetFishCount_2 == 1, 1));
        // Staying under this bound shows that points were taken. The octopus then records one
        // danger and leaves exactly one Ink effect.
        Assert.True(Data.CurrentWaveScore < 500 + 3 * Define.FISH_DOUBLE_POINT * 2);
        Assert.True(WaitFor(() => Data.CurrentWaveDangerCount == 1, 1));
        Assert.True(WaitFor(() => Data.CurrentWaveEffectList.Count == 1, 1));
        Assert.NotNull(Data.CurrentWaveEffectList[0].GetComponent<Ink>());
        Assert.True(WaitFor(() => View.Octopus.position.y > -520, 2));
    }

    [Fact]
    public void OctopusCountsEachPenguinOnce()
    {
        Fish_3 octopus = new GameObject("octopus").AddComponent<Fish_3>();

        // The first call for an index returns false and records it, and repeat calls return true.
        // Each index is tracked separately.
        Assert.False(octopus.isDuplicated(0));
        Assert.True(octopus.isDuplicated(0));
        Assert.False(octopus.isDuplicated(1));
    }

    [Fact]
    public void MotherAttacksAPenguinWithoutFish()
    {
        StartFirstWave();
        tk2dSpriteAnimator mother = GameObject.Find("Mother").GetComponent<tk2dSpriteAnimator>();
        // A swipe with no fish up sends a penguin that the mother attacks. The penguin is removed
        // without the drop sound.
        Program.Swipe();

        Assert.True(WaitFor(() => mother.IsPlaying("attack"), 1));
        Assert.True(WaitFor(() => SoundManager.Instance.Playing(GameSound.MAMA_HIT), 0.2f));
        Assert.True(WaitFor(() => mother.IsPlaying("idle"), 0.3f));
        Assert.True(WaitFor(() => Find<Penguin>().Length == 0, 1));
        Assert.False(SoundManager.Instance.Playing(GameSound.PENGUIN_DROP));
    }

    [Fact]
    public void WaveTimeAndScoreShowOnTheHud()
    {
        StartFirstWave();
        Wait(5);

        Assert.Equal("WAVE : 0", GameData.UI_VIEW.WaveCount.text);
        Assert.Equal("1000", GameData.UI_VIEW.GoalPoint.text);
        // Just under 85 s remain, which shows as 01 and 24, so the seconds are cut down rather
        // than rounded.
        Assert.Equal("01", GameData.UI_VIEW.LimitTime_Minute.text);
        // 90 s less the 5 s waited and the tap's frame.
        Assert.Equal("24", GameData.UI_VIEW.LimitTime_Second.text);
    }

    [Fact]
    public void WaveClearOpensTheNextWavePopup()
    {
        StartFirstWave();
        Key(KeyCode.Alpha9);

        // Key 9 ends the wave at once. The popup shows the next wave one-based as 02, along with
        // GetWaveClearPoint(1), which is 2000.
        Assert.False(Data.isWave);
        Assert.True(WaitFor(() => View.Popup_NextWave.activeSelf, 10));
        Assert.Equal(1, Data.CurrentWave);
        Assert.Equal("02", View.Popup_NextWave.transform.FindChild("wave_count").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("2000", View.Popup_NextWave.transform.FindChild("wave_point").GetComponent<tk2dTextMesh>().text);
    }

    [Fact]
    public void WaveBeyondTheTableUsesTheRotationWaves()
    {
        StartFirstWave();
        ClearWave();
        Data.CurrentWave = 7;
        Tap("GameView", "OnNextWave");

        Assert.True(WaitFor(() => Find<Fish>().Length > 0, 3));
        Assert.True(Data.TotalFishCount > 0);
        // The rotation list's indexes must match four table rows.
        Assert.Equal(4, ((ArrayList)TableHelper.GetTableListValueByColumns(typeof(WaveTableData), "WaveIndex", Define.FINAL_WAVE_ROTATION_INDEX_LIST)).Count);
    }

    [Fact]
    public void WaveTableRowsParseTheirColumns()
    {
        Wait(0.1f);
        WaveTableData row = (WaveTableData)TableHelper.GetTableValue(typeof(WaveTableData), 1);

        // Row key 1 holds wave index 0 and eight Data entries, each an array of floats. The third
        // entry is compared whole.
        Assert.Equal(0, row.WaveIndex);
        Assert.Equal(8, row.Data.Count);
        Assert.Equal(new float[] { 0.5f, 290, 1, 3, 1 }, row.Data[2]);
    }

    [Fact]
    public void DefineSetDataSetsConstantsByName()
    {
        try
        {
            // The input is a header line followed by tab-separated name and value lines, and a
            // comma list becomes a string array. The reload in finally restores the table
            // constants and the shop prices.
            Define.SetData("Name\tValue\nWAVE_LIMIT_SCORE\t500\nINK_MAX_TIME\t2.5\nFINAL_WAVE_ROTATION_INDEX_LIST\t1,2\n");

            Assert.Equal(500, Define.WAVE_LIMIT_SCORE);
            Assert.Equal(2.5f, Define.INK_MAX_TIME);
            Assert.Equal(new[] { "1", "2" }, Define.FINAL_WAVE_ROTATION_INDEX_LIST);
        }
        finally
        {
            GameData.LoadTables();
        }
        Assert.Equal(1000, Define.WAVE_LIMIT_SCORE);
        Assert.Equal(Define.PRICE_PACK_ITEM, GameData.SHOP_VIEW.PriceList[GameData.ITEM_PACK]);
    }

    [Fact]
    public void ClearPointGrowsWithTheSquareOfTheWave()
    {
        // The values fit 1000 × (1 + wave²), giving 1000, 2000 and 5000.
        Assert.Equal(1000, GameData.GetWaveClearPoint(0));
        Assert.Equal(2000, GameData.GetWaveClearPoint(1));
        Assert.Equal(5000, GameData.GetWaveClearPoint(2));
    }

    [Fact]
    public void CatchingTheWholeSetPaysTheBonusAndCanClearTheWave()
    {
        Wait(0.1f);
        Data.isWave = true;
        Data.CurrentWave = 1;
        Data.TotalFishCount = 2;
        Data.PenguinCount = 3;

        GameData.AddPoint(Vector3.zero, 50);
        Assert.Equal(50, Data.CurrentWaveScore);

        Data.usePointItem = true;
        GameData.AddPoint(Vector3.zero, 50);
        // 100 more for the doubled catch, and the bonus 100 * 2 / 3 = 66, doubled.
        Assert.Equal(50 + 100 + 132, Data.CurrentWaveScore);
        // The second catch completes the two-fish set and shows the bonus. A score of 282 is still
        // short of the wave-1 goal of 2000.
        Assert.True(View.ClearBonus.gameObject.activeSelf);
        Assert.True(Data.isWave);

        Data.CurrentWaveScore = 1990;
        // With the point item still on, the 5 counts double, which lifts 1990 to the 2000 goal and
        // ends the wave.
        GameData.AddPoint(Vector3.zero, 5);
        Assert.False(Data.isWave);
    }

    [Fact]
    public void OctopusPenaltyGrowsWithTheWaveIsHalvedByThePackAndCappedAtTheScore()
    {
        Wait(0.1f);
        Data.CurrentWave = 1;
        Data.CurrentWaveScore = 100;
        GameData.AddDisPoint(Vector3.zero);
        // At wave 1 the penalty is 30, taking 100 to 70. The pack halves it to 15, giving 55.
        Assert.Equal(70, Data.CurrentWaveScore);

        Data.usePackItem = true;
        GameData.AddDisPoint(Vector3.zero);
        Assert.Equal(55, Data.CurrentWaveScore);

        Data.CurrentWave = 3;
        Data.usePackItem = false;
        GameData.AddDisPoint(Vector3.zero);
        // At wave 3 the penalty exceeds 55, so the score stops at 0 and the floating text shows
        // the 55 actually taken.
        Assert.Equal(0, Data.CurrentWaveScore);
        Assert.Contains(Find<tk2dTextMesh>(), t => t.text == "55");
    }
}
