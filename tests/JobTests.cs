/*
 * Runs the menu scenes through Program.Open and Program.Wait and checks what their loaders write
 * to PlayerPrefs, show in their UI and ask Application.LoadLevel for. The constructor resets
 * static state that all tests share, so the assembly turns test parallelization off. Helpers open
 * a scene, seed the DATA string field by field, read a cell as one pipe-joined string, click a
 * button directly and release a key for a single frame.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of shared/JOBS.md, run on the scenes the example builds, then the rules they rest on.
/// </summary>
public class JobTests {

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before each one; DeleteAll leaves
    /// the dictionary non-null, so a PlayerPrefs.txt in the working folder is never read during
    /// tests.
    /// </summary>
    public JobTests() {
        PlayerPrefs.DeleteAll();
        Engine.Clear();
        Application.sLevelAsked = null;
        Time.timeScale = 1f;
        GameVariables.nCurrentWorld = 0;
        PLayerInfo.MapPlayer = null;
    }

    /// <summary>
    /// The second of frames lets the worlds finish sliding in.
    /// </summary>
    static WorldLoader OpenWorlds() {
        Program.Open("WorldSelect");
        Program.Wait(1f);
        return Program.m_pWorldLoader;
    }

    // DATA as the play scene leaves it, with the given fields changed.
    static void OpenLevels(int nWorld, params (int, string)[] arrayFields) {
        // The trailing comma leaves an empty last entry, which Join puts back, so the string keeps
        // its shape.
        string[] arrayData = DataLoader.sDataDefault.Split(',');
        foreach ((int nIndex, string sValue) in arrayFields) {
            arrayData[nIndex] = sValue;
        }
        PlayerPrefs.SetString("DATA", string.Join(",", arrayData));
        GameVariables.nCurrentWorld = nWorld;
        Program.Open("LevelSelect");
    }

    static LoopVerticalScrollRect Scroll() {
        return Program.m_pLevelLoader.m_objScrollLevel;
    }

    /// <summary>
    /// Gives object name, level name, best score, active stars, new flag and alpha, joined by "|".
    /// </summary>
    static string Cell(int nCell) {
        LevelUI p = Scroll().m_listCells[nCell].GetComponent<LevelUI>();
        return string.Join("|", p.gameObject.name, p.m_pTxtLevelName.text, p.m_pTxtBestScore.text,
            p.m_arrayImgStars.Count(s => s.gameObject.activeSelf), p.m_pImgNew.gameObject.activeSelf, p.GetComponent<CanvasGroup>().alpha);
    }

    /// <summary>
    /// Calls the listeners directly, without GameObject.Find, so the object need not be active.
    /// </summary>
    static void Click(GameObject objButton) {
        objButton.GetComponent<Button>().onClick.Invoke();
    }

    static void ReleaseKey(KeyCode eKey) {
        Engine.ReleaseKey(eKey);
        // A single frame lets one Update see the key before Frame clears it.
        Engine.Frame(0.02f);
    }

    [Fact]
    public void WorldScreenSeedsProgressOnceAndSlidesWorldsIn() {
        Program.Open("WorldSelect");
        Program.Wait(0.1f);
        WorldUI[] arrayWorlds = Program.m_pWorldLoader.m_listWorldUIs.ToArray();
        // After 6 frames the worlds are mid-slide: world 1 still left of 0, world 2 right of it.
        Assert.True(arrayWorlds[0].transform.position.x < 0f && arrayWorlds[1].transform.position.x > 0f);
        Program.Wait(1f);
        Assert.Equal(DataLoader.sDataDefault, PlayerPrefs.GetString("DATA"));
        Assert.Equal(1, PlayerPrefs.GetInt("one"));
        Assert.Equal(new[] { "True,0,100", "False,0,100", "False,0,97" }, new[] { 0, 1, 2 }.Select(i => PlayerPrefs.GetString("World_" + i)));
        // The last world has 297 - 200 = 97 levels, hence 97 * 3 = 291 stars.
        Assert.Equal(new[] { "World 1 0/300 False 1 0", "World 2 0/300 True 0.6 0", "World 3 0/291 True 0.6 0" },
            arrayWorlds.Select(p => string.Join(" ", p.m_pTxtWorldName.text, p.m_pTxtNumberOfStars.text,
                p.m_pImgLock.gameObject.activeSelf, p.GetComponent<CanvasGroup>().alpha, p.transform.position.x)));

        // A second open with DATA already present must keep it and read stars back from World_1.
        PlayerPrefs.SetString("DATA", "kept");
        PlayerPrefs.SetString("World_1", "True,5,100");
        Assert.Equal("5/300", OpenWorlds().m_listWorldUIs[1].m_pTxtNumberOfStars.text);
        Assert.Equal("kept", PlayerPrefs.GetString("DATA"));
    }

    [Fact]
    public void PickingAWorldOpensItsLevelsOnlyWhenUnlocked() {
        WorldLoader pLoader = OpenWorlds();
        // Set to 2 first so the test can see the click on world 1 set it back to 0.
        GameVariables.nCurrentWorld = 2;
        Click(pLoader.m_listWorldUIs[1].gameObject);
        Assert.Null(Application.sLevelAsked);
        Click(pLoader.m_listWorldUIs[0].gameObject);
        Assert.Equal("LevelSelect", Application.sLevelAsked);
        Assert.Equal(0, GameVariables.nCurrentWorld);
        Assert.True(pLoader.m_objImgCover.GetComponent<DOTweenAnimation>().m_bIsBackwards);
    }

    [Fact]
    public void BackOrEscapeLeavesWorldScreenForHome() {
        Click(OpenWorlds().m_pBtnBackButton.gameObject);
        Assert.Equal("HomeScene", Application.sLevelAsked);
        Application.sLevelAsked = null;
        ReleaseKey(KeyCode.Escape);
        Assert.Equal("HomeScene", Application.sLevelAsked);
    }

    [Fact]
    public void DebugKeyUCompletesLastWorldPickedAndUnlocksNext() {
        OpenWorlds();
        GameVariables.nCurrentWorld = 1;
        ReleaseKey(KeyCode.U);
        string[] arrayData = PlayerPrefs.GetString("DATA").Split(',');
        // Indexes 100 to 199 are levels 101 to 200, all of world 1; level 100 (index 99) stays
        // locked, level 201 (index 200) opens.
        Assert.All(Enumerable.Range(100, 100), i => Assert.Equal("False,1,1000,0", string.Join(",", arrayData.Skip(i * 4).Take(4))));
        Assert.Equal(new[] { "true", "False", "true" }, new[] { 99, 200, 201 }.Select(i => arrayData[i * 4]));
        Assert.Equal("False,100,100", PlayerPrefs.GetString("World_1"));
        Assert.Equal("True,0,97", PlayerPrefs.GetString("World_2"));
    }

    [Fact]
    public void PlaySceneProgressCallsUpdateStoredWorlds() {
        WorldLoader pLoader = OpenWorlds();
        WorldData pWorldData = pLoader.GetWorldData(2);
        pWorldData.m_nNumberOfStars = 7;
        pLoader.SaveWorldData(pWorldData);
        GameVariables.nCurrentWorld = 2;
        // The stored 7 stars plus 3 give the 10 expected below.
        WorldLoader.UpdateTotalStar(3);
        Assert.Equal("False,10,97", PlayerPrefs.GetString("World_2"));
        WorldLoader.UnlockWorld(2);
        Assert.Equal("True,10,97", PlayerPrefs.GetString("World_2"));
    }

    [Fact]
    public void LevelScreenShowsWorldLevelsAndScrollsToSavedPosition() {
        PlayerPrefs.SetFloat("LastPos_1", 0f);
        // Level 101 gets unlocked, 3 stars and 900 points; 404 unlocks level 102; level 103 stays
        // locked, expected at alpha 0.5.
        OpenLevels(1, (400, "False"), (401, "3"), (402, "900"), (404, "false"));
        Assert.Equal(new[] { "Level 0|Level 1|900|3|False|1", "Level 1|Level 2|0|0|True|1", "Level 2|Level 3|0|0|False|0.5" },
            new[] { 0, 1, 2 }.Select(Cell));
        Program.Wait(0.1f);
        // After 0.1 s the list still shows the top; the move to the saved 0 finishes within the
        // next second.
        Assert.Equal(1f, Scroll().verticalNormalizedPosition);
        Program.Wait(1f);
        Assert.InRange(Scroll().verticalNormalizedPosition, 0f, 0.011f);
    }

    [Fact]
    public void PickingAnUnlockedLevelStartsIt() {
        OpenLevels(0, (4, "false"));
        Program.Wait(0.5f);
        // A zero time scale shows that picking a level sets it back to 1.
        Time.timeScale = 0f;
        // Cell 2 holds level 3, still locked, so the click asks no scene and sets no player.
        Click(Scroll().m_listCells[2]);
        Assert.Null(Application.sLevelAsked);
        Assert.Null(PLayerInfo.MapPlayer);
        Click(Scroll().m_listCells[1]);
        Assert.Equal("PlayScene", Application.sLevelAsked);
        // The later request overwrites the earlier one in Application.sLevelAsked.
        Click(Scroll().m_listCells[0]);
        Assert.Equal("GuiScene", Application.sLevelAsked);
        Assert.Equal(1, PLayerInfo.MapPlayer.Level);
        Assert.Equal(1, PLayerInfo.MODE);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, PlayerPrefs.GetFloat("LastPos_0", -1f));
    }

    [Fact]
    public void BackOrEscapeLeavesLevelScreenForWorlds() {
        OpenLevels(0);
        Click(Program.m_pLevelLoader.m_pBtnBackButton.gameObject);
        Assert.Equal("WorldSelect", Application.sLevelAsked);
        Application.sLevelAsked = null;
        ReleaseKey(KeyCode.Escape);
        Assert.Equal("WorldSelect", Application.sLevelAsked);
    }

    [Fact]
    public void WorldUnlocksAtThresholdAndLastWorldUnlocksNone() {
        OpenWorlds();
        // 98 leaves world 2 locked and 99 unlocks it; from the last world no World_3 is written.
        GameVariables.nCurrentLevel = 98;
        WorldLoader.CheckUnlockWorld();
        Assert.Equal("False,0,100", PlayerPrefs.GetString("World_1"));
        GameVariables.nCurrentLevel = 99;
        WorldLoader.CheckUnlockWorld();
        Assert.Equal("True,0,100", PlayerPrefs.GetString("World_1"));
        GameVariables.nCurrentWorld = 2;
        GameVariables.nCurrentLevel = 299;
        WorldLoader.CheckUnlockWorld();
        Assert.False(PlayerPrefs.HasKey("World_3"));
    }

    [Fact]
    public void LastWorldReadsItsLevelsFromLevel201() {
        // Index 800 = 4 * 200 is level 201's locked flag, the first field read for world 2.
        OpenLevels(2, (800, "False"), (801, "2"));
        Assert.Equal(97, LevelLoader.m_listLevelData.Count);
        Assert.Equal("Level 0|Level 1|0|2|False|1", Cell(0));
    }

    [Fact]
    public void ReusedCellShowsOnlyItsOwnLevel() {
        OpenLevels(0, (1, "3"), (4, "false"));
        // At 0 the first row is round(1 * (100 - 6)) = 94, so cell 0 shows level 95; back at 1 it
        // must show level 1's three stars and nothing left from row 94.
        Scroll().verticalNormalizedPosition = 0f;
        Assert.Equal(new[] { "Level 94|Level 95|0|0|False|0.5", "Level 95|Level 96|0|0|False|0.5" }, new[] { 0, 1 }.Select(Cell));
        Scroll().verticalNormalizedPosition = 1f;
        Assert.Equal(new[] { "Level 0|Level 1|0|3|False|1", "Level 1|Level 2|0|0|True|1" }, new[] { 0, 1 }.Select(Cell));
    }

    [Fact]
    public void ScrollPositionIsKeptForEachWorld() {
        OpenLevels(0);
        Program.Wait(0.5f);
        // 0.4 puts the first row at round(0.6 * 94) = 56 before the position is saved.
        Scroll().verticalNormalizedPosition = 0.4f;
        LevelLoader.Instance.SaveTrackingScroll();
        OpenLevels(1);
        Program.Wait(1f);
        Assert.Equal(1f, Scroll().verticalNormalizedPosition);
        OpenLevels(0);
        Program.Wait(1f);
        // World 1 opening at the top in between shows that each world keeps its own position.
        Assert.InRange(Scroll().verticalNormalizedPosition, 0.39f, 0.41f);
    }
}
