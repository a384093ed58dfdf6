/*
 * Builds the level-select screen for GameVariables.nCurrentWorld. Awake loads that world's levels
 * into a static list that LevelUI cells read by index, and sizes the looping scroll view to match
 * it. Start wires the back button and, after a short delay, fetches the scroll position saved for
 * this world, which LateUpdate then eases toward. SaveTrackingScroll writes that position under
 * the same key before a level opens, so coming back resumes the list where it was.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {

    /// <summary>
    /// Static so that LevelUI.ScrollCellIndex can read it; it is replaced on each Awake.
    /// </summary>
    public static List<Player> m_listLevelData = new List<Player>();
    public GameObject m_prefabLevelUI;
    public GameObject m_objLevelContainer;
    public Button m_pBtnBackButton;
    public LoopVerticalScrollRect m_objScrollLevel;

    /// <summary>
    /// While true, LateUpdate does no easing; Start sets it until the saved target has been read.
    /// </summary>
    private bool m_bIsUpdatedScrollPosition = false;
    private float m_fTargetScrollPosition = 0f;
    private int m_nLastLevel = 1;
    public GameObject m_objImgCover;

    private static LevelLoader m_instance = null;
    public static LevelLoader Instance {
        get {
            return LevelLoader.m_instance;
        }
    }

    void Awake() {
        if (m_instance == null) {
            m_instance = this;
        }

        PlayerUtils playerUtils = new PlayerUtils();
        m_listLevelData = playerUtils.LoadLevelsOfWorld(GameVariables.nCurrentWorld);
        m_objScrollLevel.totalCount = m_listLevelData.Count;
    }

	// Use this for initialization
	void Start () {
        for (int i = 0; i < m_listLevelData.Count; i++) {
            Player level = m_listLevelData[i];
            if (!level.Locked && level.Stars == 0) {
                // Ends as the last unlocked zero-star level in the list, counted within the world:
                // in world 1, Level 137 gives 37.
                m_nLastLevel = level.Level - GameVariables.nCurrentWorld * 100;
            }
        }

        m_objScrollLevel.CalculateLayoutInputVertical();
        m_pBtnBackButton.onClick.AddListener(delegate { OnButtonClick(m_pBtnBackButton); });

        m_fTargetScrollPosition = m_objScrollLevel.verticalNormalizedPosition;
        m_bIsUpdatedScrollPosition = true;
        StartCoroutine(UpdateScrollPosition());
    }

    IEnumerator UpdateScrollPosition() {
        yield return new WaitForSeconds(0.2f);
        // Falls back to the current position when nothing was saved for this world; clearing the
        // flag then starts the easing.
        m_fTargetScrollPosition = PlayerPrefs.GetFloat("LastPos_" + GameVariables.nCurrentWorld, m_fTargetScrollPosition);
        m_bIsUpdatedScrollPosition = false;
    }

    void OnLevelButtonClick(Button pButton) {
        Player pPlayer = pButton.GetComponent<LevelUI>().m_pPlayerLevelData;
        if (pPlayer.Locked) {
            return;
        }
        if (SoundController.Sound != null) {
            SoundController.Sound.Click();
        }
        Time.timeScale = 1;
        PLayerInfo.MODE = 1;

        PLayerInfo.MapPlayer = pPlayer;
        if (pPlayer.Level == 1) {
            Application.LoadLevel("GuiScene");
        } else {
            Application.LoadLevel("PlayScene");
        }
    }

    public void SaveTrackingScroll() {
        PlayerPrefs.SetFloat("LastPos_" + GameVariables.nCurrentWorld, m_objScrollLevel.verticalNormalizedPosition);
        PlayerPrefs.Save();
    }

    public void OnButtonClick(Button pButton) {
        if (SoundController.Sound != null) {
            SoundController.Sound.Click();
        }
        if (pButton == m_pBtnBackButton) {
            Application.LoadLevel("WorldSelect");
        }
    }

    void LateUpdate() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Application.LoadLevel("WorldSelect");
        }

        //Smoothly scroll to the saved position
        if (!m_bIsUpdatedScrollPosition) {
            // Covers 10 × deltaTime of the remaining gap each frame, about 16% at 60 fps, and
            // stops once within 0.01 because Lerp only approaches the target.
            m_objScrollLevel.verticalNormalizedPosition = Mathf.Lerp(m_objScrollLevel.verticalNormalizedPosition, m_fTargetScrollPosition, Time.deltaTime * 10f);
            if (m_objScrollLevel.verticalNormalizedPosition >= m_fTargetScrollPosition - 0.01f
                && m_objScrollLevel.verticalNormalizedPosition <= m_fTargetScrollPosition + 0.01f) {
                m_bIsUpdatedScrollPosition = true;
            }
        }
    }
}
