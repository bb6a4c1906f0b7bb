/*
 * Exercises how design tables load and what their managers then compute, driving everything
 * through a stepped EngineLoop. Each test begins with EngineLoop.Reset, starts a load, and pumps
 * frames with RunUntil until the awaited state holds before reading any rows. A load starts either
 * from LoadDataMgr's docs step, which reads the shipped sheets, or from LoadFrom, which hands one
 * manager exact hand-written rows. The managers are MonoSingleton instances, so a test reads the
 * same objects the loader filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElsarixFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The design tables: the docs loading step reading the shipped sheets into their managers, the
/// Loader component, and the rules the managers compute from their rows.
/// </summary>
public class TablesTests
{
    /// <summary>
    /// Loads one manager's sheets from a folder holding the given sheets instead of the shipped
    /// ones.
    /// </summary>
    static void LoadFrom(Dictionary<string, string> sheets, ILoadData table)
    {
        // A fresh GUID-named folder keeps runs from reading each other's sheets; each dictionary
        // key becomes a file name and its value that file's JSON.
        string dir = Path.Combine(Path.GetTempPath(), "tables-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (KeyValuePair<string, string> sheet in sheets)
        {
            File.WriteAllText(Path.Combine(dir, sheet.Key + ".json"), sheet.Value);
        }
        // Cleared again in the finally block, so tests that run afterwards read the shipped
        // sheets.
        Environment.SetEnvironmentVariable("GAME_TABLES", dir);
        try
        {
            table.LoadData();
            // The wait stays inside the try because the folder must survive until no entry in
            // m_DocsLoadComplete is still false.
            Assert.True(EngineLoop.RunUntil(() => !MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsValue(false), 10f));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_TABLES", null);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ASheetReachesItsReaderOnALaterFrameThanItsRequestAsAServersReplyDoes()
    {
        EngineLoop.Reset();
        // However quickly the read is done on this machine, each time.
        for (int i = 0; i < 10; i++)
        {
            // Reset to null on every round, so Assert.Null proves the callback did not run inside
            // the request call itself; ten rounds guard against a fast read slipping through
            // synchronously.
            string sheet = null;
            WWWData.RequestReadFromGoogleDrive(string.Empty, (int)DataGID.GameDataGID.Tutorial, d => sheet = d.dataString);
            Assert.Null(sheet);
            Assert.True(EngineLoop.RunUntil(() => sheet != null, 10f));
        }
    }

    [Fact]
    public void DocsStepLoadsEverySheetThenNotifiesOnceAndOnlyItsOwnCaller()
    {
        EngineLoop.Reset();
        LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
        int docsNotified = 0, soundNotified = 0;

        // One Step should move the state from Start to Loading without notifying; the notification
        // is expected only once the state reaches Complete.
        loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
        loader.notifyLoaded += () => docsNotified++;
        EngineLoop.Step();

        Assert.Equal(LoadDataMgr.enumLoadData.LoadData_Loading, loader.Load_GoogleDocs);
        Assert.Equal(0, docsNotified);
        Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
        Assert.Equal(1, docsNotified);
        Assert.Contains(DataGID.GameDataGID.TrialModeSettingInfo.ToString(), loader.m_DocsLoadComplete.Keys);
        Assert.DoesNotContain(false, loader.m_DocsLoadComplete.Values);

        // Each manager holds its rows, joined to the other sheets.
        Assert.Equal("Finn", MonoSingleton<ItemTableMgr>.instance.GetItemData(101).Name);
        // Item 10002's first ability is read from another sheet, so this checks that the sheets
        // were joined after loading, not only parsed.
        Assert.Equal("Coin Bonus", MonoSingleton<ItemTableMgr>.instance.GetItemData(10002).ListItemAbility[0].Ability.Name);
        Assert.Equal(new[] { 1, 2 }, MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(1).StageIds);
        Assert.Equal(8, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("StaminaChargingTime"));
        Assert.Equal(2, MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfobyProductId("dia_550", (int)DeviceModel.MarketClientType.GooglePlay).Id);
        Assert.Equal(new[] { 101, 104 }, MonoSingleton<TrialModeInGameSettingTableMgr>.instance.GetSettingInfos(1)[0].ItemId);
        Assert.Equal(700001, MonoSingleton<CharacterEquipmentInfoTableMgr>.instance.GetCharacterEquipData(101).EquipmentItemInfo.ItemId);

        // The next step's caller hears its own step only.
        loader.Load_Sound = LoadDataMgr.enumLoadData.LoadData_Start;
        // A second handler joins the same event; docsNotified staying at 1 shows that the sound
        // step does not call the docs caller again, and this step completes within a single Step.
        loader.notifyLoaded += () => soundNotified++;
        EngineLoop.Step();

        Assert.Equal(LoadDataMgr.enumLoadData.LoadData_Complete, loader.Load_Sound);
        Assert.Equal(1, docsNotified);
        Assert.Equal(1, soundNotified);
    }

    [Fact]
    public void LoaderReadsItsSheetAndLogsTheFirstName()
    {
        EngineLoop.Reset();
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured so the Loader's log can be searched, and it is restored in
        // finally even if the wait fails.
        Console.SetOut(log);
        try
        {
            Loader loader = new GameObject("Loader").AddComponent<Loader>();
            loader.sheetId = 0;
            Assert.True(EngineLoop.RunUntil(() => log.ToString().Contains("Pudding"), 5f));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void DropRowsGroupByRunsOfMonsterAndALaterRunReplacesTheEarlierOne()
    {
        EngineLoop.Reset();
        InGameDropItemTableMgr drops = MonoSingleton<InGameDropItemTableMgr>.instance;

        // Monster 7's rows come in two runs separated by monster 8's rows; the test expects the
        // later run to replace the earlier, so 7 maps to [4] and not to [1, 4].
        LoadFrom(new Dictionary<string, string> { { "1775114496", "[{\"MonsterItemId\":7,\"DropItemId\":1,\"Chance\":10000}," +
            "{\"MonsterItemId\":8,\"DropItemId\":2,\"Chance\":4000},{\"MonsterItemId\":8,\"DropItemId\":3,\"Chance\":6000}," +
            "{\"MonsterItemId\":7,\"DropItemId\":4,\"Chance\":10000}]" } }, drops);

        Dictionary<int, List<InGameDropItemInfo>> table = drops.GetDataForUnitTesting();
        Assert.Equal(new[] { 2, 3 }, table[8].ConvertAll(info => info.DropItemId));
        Assert.Equal(new[] { 4 }, table[7].ConvertAll(info => info.DropItemId));
    }

    [Fact]
    public void DropRollPicksTheRowWhoseCumulativeChanceCoversTheRoll()
    {
        EngineLoop.Reset();
        InGameDropItemTableMgr drops = MonoSingleton<InGameDropItemTableMgr>.instance;
        LoadFrom(new Dictionary<string, string> { { "1775114496", "[{\"MonsterItemId\":8,\"DropItemId\":2,\"Chance\":4000}," +
            "{\"MonsterItemId\":8,\"DropItemId\":3,\"Chance\":5000},{\"MonsterItemId\":9,\"DropItemId\":5,\"Chance\":0}]" } }, drops);

        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            int roll = UnityEngine.Random.Range(0, 10000);
            // Re-seeding before GetDropItem makes its draw match roll, e.g. roll 4500 is not below
            // 4000 but is below 9000, so item 3 is expected.
            UnityEngine.Random.InitState(seed);
            InGameDropItemInfo drop = drops.GetDropItem(8);
            // 4000 and 5000 add up to 9000: rolls from 9000 on drop nothing.
            Assert.Equal(roll < 4000 ? 2 : roll < 9000 ? 3 : 0, drop == null ? 0 : drop.DropItemId);
        }
        // Monster 9's only row has Chance 0, and 404 has no rows at all; both are expected to
        // return null.
        Assert.Null(drops.GetDropItem(9));
        Assert.Null(drops.GetDropItem(404));
    }

    [Fact]
    public void GoldDropGrowsWithTheMonsterLevelUpToItsMaximum()
    {
        EngineLoop.Reset();
        LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
        loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
        Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
        // The shipped cactus drops 3 to 103 dungeon money, with a factor of 1 and MaxMonsterLevel 11.
        InGameDropItemInfo money = MonoSingleton<InGameDropItemTableMgr>.instance.GetDataForUnitTesting()[600001][0];

        // The expected values are 3 at level 1, 28 at level 6 and 103 at level 11. Level 6,
        // halfway between 1 and 11, adds 25, a quarter of the 100 range, so the expected growth is
        // not linear in the level.
        money.calcDropValue(1);
        Assert.Equal(3, money.DropItemNumber);
        money.calcDropValue(6);
        Assert.Equal(28, money.DropItemNumber);
        money.calcDropValue(11);
        Assert.Equal(103, money.DropItemNumber);
    }

    [Fact]
    public void GroundWithNoPatternFallsBackOnlyToAStartMidOrGroupPatternNeverToAMapsOwn()
    {
        EngineLoop.Reset();
        // Of the four rows, only IceKingdom's Coin1 is expected to be chosen; sheet 28 is left
        // empty, and twenty draws cover the random pick.
        LoadFrom(new Dictionary<string, string> { { "27", "[{\"Name\":\"Candy02\",\"path1\":\"MagicStone\"}," +
            "{\"Name\":\"Ice01:Portal\",\"path1\":\"BattlePortal\"},{\"Name\":\"A\",\"IsBattle\":1,\"path1\":\"Cactus\"}," +
            "{\"Name\":\"IceKingdom\",\"path1\":\"Coin1\"}]" }, { "28", "[]" } }, MonoSingleton<PatternsTableMgr>.instance);

        for (int i = 0; i < 20; ++i)
        {
            Assert.Equal("Coin1", MonoSingleton<PatternsTableMgr>.instance.GetRandomNormalPattern()[0].path1);
        }
    }

    [Fact]
    public void EpisodeRowParsesItsListsAndSkipsDropEntriesThatAreNoId()
    {
        // StageIds mixes spaces and commas, and the drop JSON mixes a string pair, an empty entry,
        // a non-numeric entry and a bare number.
        EpisodeInfo episode = new EpisodeInfo(new EpisodeCSV
        {
            Id = 3,
            StageIds = "1, 2,3",
            OpenCondition = string.Empty,
            BestRewardItem = "10001",
            DropItem_Json = "{\"Items\":[[\"500020\",\"1\"],[],[\"box\"],[500001]]}",
        });

        Assert.Equal(new[] { 1, 2, 3 }, episode.StageIds);
        Assert.Empty(episode.OpenCondition);
        Assert.Equal(new[] { 10001 }, episode.BestRewardItem);
        // Only the first element of each entry is expected to become the id, from "500020" or
        // 500001; the entries [] and ["box"] are skipped.
        Assert.Equal(new List<int> { 500020, 500001 }, episode.DropItemList);
        // A default EpisodeCSV, with no drop JSON set, is expected to yield an empty list.
        Assert.Empty(new EpisodeInfo(new EpisodeCSV()).DropItemList);
    }
}
