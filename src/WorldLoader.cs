/*
 * Runs the world-select screen over three world records in PlayerPrefs, World_0 to World_2, each
 * stored as unlocked,stars,levels. Start seeds defaults on first run, parses each record into a
 * WorldData, binds it to its WorldUI button with a slide-in, and dims locked worlds. Picking an
 * unlocked world sets GameVariables.nCurrentWorld for LevelLoader. The static helpers rewrite one
 * record in place for star totals and unlocking, and the U key completes the current world in the
 * DATA string.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class WorldData {
    public int m_nIndex;
    public int m_nNumberOfStars; //Count
    public bool m_bIsUnlocked;
    public int m_nNumberOfLevels;
}

public class WorldLoader : MonoBehaviour {

    public List<WorldUI> m_listWorldUIs;
    public Button m_pBtnBackButton;
    public GameObject m_objImgCover;
    public List<WorldData> m_listWorldDatas = new List<WorldData>();
    private string m_sPrefixWorldData = "World_";

    private const string KEY_DATA = "DATA";
    private const string KEY_FIRSTTIME = "one";

    void Start() {
        // Runs only while the flag is unset, so progress stored in DATA is not overwritten on
        // later visits.
        if (PlayerPrefs.GetInt(KEY_FIRSTTIME, 0) == 0) {
            PlayerPrefs.SetString(KEY_DATA, DataLoader.sDataDefault);
            PlayerPrefs.SetInt(KEY_FIRSTTIME, 1);
        }

        // World_1 acts as the marker that all three records exist. Level counts come out as 100,
        // 100 and 97, 297 in total, and only world 0 starts unlocked.
        if (!PlayerPrefs.HasKey("World_1")) {
            for (int i = 0; i < 3; i++) {
                bool bUnlock = false;
                if (i == 0) {
                    bUnlock = true;
                }
                int nStar = 0;
//این داده‌هایی هست که در ابتدا در فایل ایجاد میشود و نشان می‌دهد کدام و چند مرحله تکمیل شده انداند
                int nLevel = Mathf.Min(100, 297 - 100 * i);
                string sDefaultWorldData = string.Format(m_sDefaultDataFormat, bUnlock, nStar, nLevel);
                PlayerPrefs.SetString("World_" + i, sDefaultWorldData);
                Debug.Log("Save Playerprefs: " + i);
            }
            PlayerPrefs.Save();
        }

        for (int i = 0; i < 3; i++) {
            WorldData pWorldData = new WorldData();
            
            string sData = PlayerPrefs.GetString("World_" + i);
            string[] arrayData = sData.Split(',');
            bool bUnlock = bool.Parse(arrayData[0]);
            int nStar = int.Parse(arrayData[1]);
            int nLevel = int.Parse(arrayData[2]);            
            pWorldData.m_bIsUnlocked = bUnlock;
            pWorldData.m_nIndex = i;
            pWorldData.m_nNumberOfStars = nStar;
            pWorldData.m_nNumberOfLevels = nLevel;
            m_listWorldDatas.Add(pWorldData);
            
            // When any WorldUI is assigned, the list is indexed by world, so it needs at least
            // three entries.
            if (m_listWorldUIs.Count > 0) {
                m_listWorldUIs[i].SetWorldData(pWorldData);
                Button pWorldButton = m_listWorldUIs[i].GetComponent<Button>();
                pWorldButton.onClick.AddListener(delegate { OnWorldButtonClick(pWorldButton); });
                // Even worlds start 100 units left and slide right, odd ones the reverse, so each
                // tween ends where the button was placed.
                if (i % 2 == 0) {
                    pWorldButton.transform.position = pWorldButton.transform.position + new Vector3(-100f, 0, 0);
                    m_listWorldUIs[i].MoveRight();
                } else {
                    pWorldButton.transform.position = pWorldButton.transform.position + new Vector3(100f, 0, 0);
                    m_listWorldUIs[i].MoveLeft();
                }

                if (!pWorldData.m_bIsUnlocked) {
                    pWorldButton.GetComponent<WorldUI>().SetLocked();
                }
            }
        }
        m_pBtnBackButton.onClick.AddListener(delegate { OnButtonClick(m_pBtnBackButton); });
    }

    public void OnWorldButtonClick(Button pButton) {
        if (SoundController.Sound != null) {
            SoundController.Sound.Click();
        }
        WorldUI pWorldUI = pButton.GetComponent<WorldUI>();
        if (pWorldUI.m_pWorldData.m_bIsUnlocked) {
            Debug.Log("Select world: " + pWorldUI.m_pWorldData.m_nIndex);
            // LevelLoader reads this to choose the world's levels and its saved scroll key.
            GameVariables.nCurrentWorld = pWorldUI.m_pWorldData.m_nIndex;
            FadeIn();
            Application.LoadLevel("LevelSelect");
        }
    }

    public void OnButtonClick(Button pButton) {
        SoundController.Sound.Click();
        if (pButton == m_pBtnBackButton) {
            FadeIn();
            Application.LoadLevel("HomeScene");
        }
    }

    public WorldData GetWorldData(int nWorld) {
        return m_listWorldDatas[nWorld];
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            FadeIn();
            Application.LoadLevel("HomeScene");
        }
        if (Input.GetKeyUp(KeyCode.U)) {
            Debug.Log("CHEAT: !Run cheat unlock current world!");
            int whichWorld = GameVariables.nCurrentWorld;
            int nFirstLevel = whichWorld * 100;
            int nLastLevel = nFirstLevel + Mathf.Min(100, 297 - 100 * whichWorld);
            string sSource = PlayerPrefs.GetString(KEY_DATA, string.Empty);
            string[] arrayLevelData = sSource.Split(',');
            // DATA holds four comma-separated fields per level, so level i uses fields i*4 to
            // i*4+3. For world 1 this rewrites levels 100 to 199, setting the first field to
            // False, the second to 1 and the third to 1000, and leaves the fourth as it is.
            for (int i = nFirstLevel; i < nLastLevel; i++) {
                arrayLevelData[i*4] = false.ToString();
                arrayLevelData[i*4 + 1] = 1.ToString();
                arrayLevelData[i*4 + 2] = 1000.ToString();
            }
            // For worlds 0 and 1, the first field of the next world's first level is also set to
            // False, for example level 200 for world 1.
            if (whichWorld < 2) {
                arrayLevelData[nLastLevel * 4] = false.ToString();
            }
            // Adds one star per rewritten level: 100, or 97 for world 2.
            UpdateTotalStar(nLastLevel - nFirstLevel);
            sSource = string.Empty;
            for (int i = 0; i < 297; i++) {
                sSource += arrayLevelData[i*4] + "," + arrayLevelData[i*4 + 1] + "," + arrayLevelData[i*4 + 2] + "," + arrayLevelData[i*4 + 3] + ",";
            }
            Debug.Log("Save data: " + sSource);
            PlayerPrefs.SetString(KEY_DATA, sSource);
            PlayerPrefs.Save();
            // With nCurrentLevel at the world's end, CheckUnlockWorld unlocks the next world: for
            // world 1, 200 + 1 ≥ 200.
            GameVariables.nCurrentLevel = nLastLevel;
            CheckUnlockWorld();
        }
    }

    public void FadeIn() {
        m_objImgCover.GetComponent<DOTweenAnimation>().DOFlip();
    }

    /// <summary>
    /// Adds nStars to the current world's star count and writes the record back without calling
    /// PlayerPrefs.Save.
    /// </summary>
    public static void UpdateTotalStar(int nStars) {
        int whichWorld = GameVariables.nCurrentWorld;
        string sData = PlayerPrefs.GetString("World_" + whichWorld);
        string[] arrayData = sData.Split(',');
        bool bUnlock = bool.Parse(arrayData[0]);
        int nStar = int.Parse(arrayData[1]);
        int nLevel = int.Parse(arrayData[2]);
                

        nStar += nStars;

        string sDefaultWorldData = string.Format(m_sDefaultDataFormat, bUnlock, nStar, nLevel);
        PlayerPrefs.SetString("World_" + whichWorld, sDefaultWorldData);
    }

    public static void CheckUnlockWorld() {
        int whichWorld = GameVariables.nCurrentWorld;
        int nLevel = GameVariables.nCurrentLevel;
        // World 2 is the last, so it unlocks nothing. Otherwise the next world unlocks once the
        // level reaches the current world's last one: in world 0, level 99 gives 100 ≥ 100.
        if (whichWorld == 2) {
            return;
        }
        if (nLevel + 1 >= (whichWorld + 1) * 100) {
            Debug.Log("UNLOCK WORLD!! Level: " + nLevel + ", world: " + whichWorld);
            UnlockWorld(whichWorld + 1);
        }
    }

    /// <summary>
    /// Shared by every writer of a World_ record; bool fields format as True or False, which the
    /// readers parse back with bool.Parse.
    /// </summary>
    private static string m_sDefaultDataFormat = "{0},{1},{2}";
    public static void UnlockWorld(int nIndex) {
        string sData = PlayerPrefs.GetString("World_" + nIndex);
        string[] arrayData = sData.Split(',');
        bool bUnlock = bool.Parse(arrayData[0]);
        int nStar = int.Parse(arrayData[1]);
        int nLevel = int.Parse(arrayData[2]);
        
        bUnlock = true;
        string sDefaultWorldData = string.Format(m_sDefaultDataFormat, bUnlock, nStar, nLevel);
        PlayerPrefs.SetString("World_" + nIndex, sDefaultWorldData);
    }

    public void SaveWorldData(WorldData pWorldData) {
        string sDefaultWorldData = string.Format(m_sDefaultDataFormat, 
            pWorldData.m_bIsUnlocked , pWorldData.m_nNumberOfStars, pWorldData.m_nNumberOfLevels);

        // Uses the same World_ key as the readers and, like UnlockWorld, leaves PlayerPrefs.Save
        // to the caller.
        PlayerPrefs.SetString(m_sPrefixWorldData + pWorldData.m_nIndex, sDefaultWorldData);
        Debug.Log("Save Playerprefs: " + pWorldData.m_nIndex);
    }
}
