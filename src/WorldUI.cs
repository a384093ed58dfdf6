/*
 * Shows one world button: its name, a star total out of three per level, and a lock image with
 * dimming when locked, plus horizontal slide tweens used for the entrance animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WorldUI : MonoBehaviour {

    public WorldData m_pWorldData;
    public Text m_pTxtWorldName;
    public Text m_pTxtNumberOfStars;
    public Image m_pImgLock;

    private CanvasGroup m_pCanvasGroup;

    void Awake() {
        // Cached here for SetLocked, so SetLocked works only after Awake has run.
        m_pCanvasGroup = GetComponent<CanvasGroup>();
    }

    void Start() {
        if (m_pWorldData != null) {
            m_pTxtWorldName.text = "World " + (m_pWorldData.m_nIndex + 1);
            // Three stars per level gives the maximum: 100 levels shows x/300, and the 97-level
            // world shows x/291.
            m_pTxtNumberOfStars.text = m_pWorldData.m_nNumberOfStars.ToString() + "/" + (m_pWorldData.m_nNumberOfLevels * 3).ToString();
        }
    }

    public void SetWorldData(WorldData pWorldData) {
        m_pWorldData = pWorldData;
        if (m_pWorldData != null) {
            m_pTxtWorldName.text = "World " + (m_pWorldData.m_nIndex + 1);
            m_pTxtNumberOfStars.text = m_pWorldData.m_nNumberOfStars.ToString() + "/" + (m_pWorldData.m_nNumberOfLevels * 3).ToString();
        }
    }

    public void MoveRight() {
        // Moves 100 units right of the current x over 0.9 s.
        transform.DOMoveX(transform.position.x + 100f, 0.9f).SetEase(Ease.OutQuart);
    }

    public void MoveLeft() {
        transform.DOMoveX(transform.position.x - 100f, 0.9f).SetEase(Ease.OutQuart);
    }

    public void SetLocked() {
        m_pImgLock.gameObject.SetActive(true);
        m_pCanvasGroup.alpha = 0.6f;
    }

    void Update() {
    }
}
