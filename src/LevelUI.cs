/*
 * Drives one reusable cell of the level-select scroll view. When LoopScrollRect assigns it an
 * index, ScrollCellIndex resets the cell's look and fills it from LevelLoader's static level list,
 * showing stars, a new badge or a dimmed locked state. Clicking an unlocked cell saves the scroll
 * position through LevelLoader.Instance and then opens the level.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelData {
    public int m_nIndex;
    public int m_nBestScore;
    public int m_nNumberOfStars;
    public bool m_bIsUnlocked;
}

public class LevelUI : MonoBehaviour {

    public LevelData m_pLevelData;
    public Player m_pPlayerLevelData;
    public Text m_pTxtLevelName;
    public Text m_pTxtBestScore;
    public Image[] m_arrayImgStars;
    public Image m_pImgNew;
    public float m_fDelayTime = 0f;
    public float m_fTargetAlpha = 1f;

    void Awake() {
        // Assumes at least three star images. Stars start hidden, and SetLevelData shows exactly
        // the level's stars.
        for (int i = 0; i < 3; i++) {
            m_arrayImgStars[i].gameObject.SetActive(false);
        }
    }

    void Start() {
        GetComponent<Button>().onClick.AddListener(OnLevelButtonClick);
    }

    public void Fade(float fDelayTime) {
        m_fDelayTime = fDelayTime;
        GetComponent<CanvasGroup>().alpha = 0f;
    }

    private void ScrollCellIndex(int idx) {
        //this function will be automatically called by LoopScrollRect
        string name = "Level " + idx;
        if (m_pTxtLevelName != null) {
            m_pTxtLevelName.text = name;
        }
        // Alpha and the new badge are reset here because a reused cell may still carry the locked
        // dimming or badge of its previous level; SetLevelData then replaces the text set above,
        // while the object name keeps the raw index.
        GetComponent<CanvasGroup>().alpha = 1;
        m_pImgNew.gameObject.SetActive(false);
        SetLevelData(LevelLoader.m_listLevelData[idx]);
        gameObject.name = name;
    }

    void OnLevelButtonClick() {
        if (m_pPlayerLevelData.Locked) {
            return;
        }
        if (SoundController.Sound != null) {
            SoundController.Sound.Click();
        }
        // Needs a LevelLoader in the scene, so the list position can be restored on return.
        LevelLoader.Instance.SaveTrackingScroll();
        Time.timeScale = 1;
        PLayerInfo.MODE = 1;

        PLayerInfo.MapPlayer = m_pPlayerLevelData;
        if (m_pPlayerLevelData.Level == 1) {
            Application.LoadLevel("GuiScene");
        } else {
            Application.LoadLevel("PlayScene");
        }
    }

    public void SetLevelData(LevelData pLevelData) {
        m_pLevelData = pLevelData;
        if (m_pLevelData != null) {
            // m_nIndex is zero-based, so index 4 shows Level 5.
            m_pTxtLevelName.text = "Level " + (m_pLevelData.m_nIndex + 1);
            m_pTxtBestScore.text = m_pLevelData.m_nBestScore.ToString();
        }
    }

    public void SetLevelData(Player pPlayerData) {
        m_pPlayerLevelData = pPlayerData;
        // Level numbers run across worlds: world 2 with Level 215 shows Level 15.
        int nLevel = pPlayerData.Level - GameVariables.nCurrentWorld * 100;
        m_pTxtLevelName.text = "Level " + nLevel;
        m_pTxtBestScore.text = pPlayerData.HightScore.ToString();
        // A reused cell hides the stars of the level it showed before.
        for (int i = 0; i < 3; i++) {
            // Shows the first Stars images, so 2 stars lights images 0 and 1.
            m_arrayImgStars[i].gameObject.SetActive(i < pPlayerData.Stars);
        }

        if (!pPlayerData.Locked && pPlayerData.Stars == 0) {
            m_pImgNew.gameObject.SetActive(true);
        } else if (pPlayerData.Locked) {
            SetLocked();
        }
    }

    void SetLocked() {
        m_fTargetAlpha = 0.5f;
        GetComponent<CanvasGroup>().alpha = 0.5f;
    }
}
