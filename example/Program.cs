/*
 * Drives the two menu scenes without a renderer. Main builds WorldSelect, runs a second of frames
 * and prints the screen. Then, for each input line, it performs one action (a click on the active
 * object of that name, a key release, a scroll position or opening a scene), runs frames and
 * prints again. Open clears the engine and rebuilds the scene in code, keeping the loader in a
 * static field that Print and the scroll command read. Wait reopens whatever scene
 * Application.LoadLevel asked for, and PlayerPrefs reach the file only once input ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for WorldSelect and LevelSelect: builds the scenes, runs frames and
/// delivers the clicks, keys and scrolls read from standard input, one a line.
/// </summary>
public class Program {

    private const float FRAME = 1f / 60f;
    public static string m_sScene;
    public static WorldLoader m_pWorldLoader;
    public static LevelLoader m_pLevelLoader;

    static void Main() {
        Open("WorldSelect");
        Wait(1f);
        Print();
        string sLine;
        while ((sLine = Console.ReadLine()) != null) {
            // Splitting into at most two parts keeps spaces in the argument, so "click World 1"
            // gives the name "World 1".
            string[] arrayWords = sLine.Trim().Split(' ', 2);
            if (arrayWords[0] == "click") {
                // A name with no active object matching it is ignored; duplicate names resolve to
                // the first active object created.
                GameObject.Find(arrayWords[1])?.GetComponent<Button>().onClick.Invoke();
            } else if (arrayWords[0] == "key") {
                // The release is only recorded here; Input.GetKeyUp sees it during the frame run
                // by Wait below, and that frame clears it.
                Engine.ReleaseKey(Enum.Parse<KeyCode>(arrayWords[1]));
            } else if (arrayWords[0] == "scroll") {
                // Acts on the loader of the last LevelSelect opened; the scroll rect rebinds its
                // cells at once if the first shown row changes.
                m_pLevelLoader.m_objScrollLevel.verticalNormalizedPosition = float.Parse(arrayWords[1], CultureInfo.InvariantCulture);
            } else if (arrayWords[0] == "open") {
                Open(arrayWords[1]);
            }
            // Every command runs at least one frame, not just wait: "wait 0.5" gives round(0.5 *
            // 60) = 30 frames, anything else one.
            Wait(arrayWords[0] == "wait" ? float.Parse(arrayWords[1], CultureInfo.InvariantCulture) : 0f);
            Print();
        }
        PlayerPrefs.Save();
    }

    // Runs frames, at least one, and loads the scene the code asks for.
    public static void Wait(float fSeconds) {
        // One second is 60 frames and 0.1 s is 6; 0.001 s rounds to 0, which Max lifts to 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(fSeconds / FRAME)); i++) {
            Engine.Frame(FRAME);
            // Checked after each frame, so a scene asked for mid-wait is built before the next
            // frame runs and the remaining frames run on it.
            if (Application.sLevelAsked != null) {
                Open(Application.sLevelAsked);
            }
        }
    }

    // Destroys the old scene and builds the new one; scenes outside this code stay empty.
    public static void Open(string sScene) {
        // Cleared first so the request that led here is not opened again by Wait.
        Application.sLevelAsked = null;
        Engine.Clear();
        m_sScene = sScene;
        if (sScene == "WorldSelect") {
            m_pWorldLoader = BuildWorldSelect();
        } else if (sScene == "LevelSelect") {
            m_pLevelLoader = BuildLevelSelect();
        }
        // One frame lets the new scene's Awake and Start run before any input reaches it.
        Engine.Frame(FRAME);
    }

    /// <summary>
    /// The three worlds stack at y 200, 0 and -200 with their lock images hidden; texts and images
    /// sit on objects of their own and reach WorldUI only through its fields.
    /// </summary>
    public static WorldLoader BuildWorldSelect() {
        AddSoundController();
        WorldLoader pLoader = Add<WorldLoader>("WorldLoader");
        pLoader.m_listWorldUIs = new List<WorldUI>();
        for (int i = 0; i < 3; i++) {
            GameObject objWorld = new GameObject("World " + (i + 1));
            objWorld.AddComponent<Button>();
            objWorld.AddComponent<CanvasGroup>();
            objWorld.transform.position = new Vector3(0f, 200f - 200f * i, 0f);
            WorldUI pWorldUI = objWorld.AddComponent<WorldUI>();
            pWorldUI.m_pTxtWorldName = Add<Text>("Name");
            pWorldUI.m_pTxtNumberOfStars = Add<Text>("Stars");
            pWorldUI.m_pImgLock = Add<Image>("Lock");
            pWorldUI.m_pImgLock.gameObject.SetActive(false);
            pLoader.m_listWorldUIs.Add(pWorldUI);
        }
        pLoader.m_pBtnBackButton = Add<Button>("Back");
        // The cover carries a DOTweenAnimation, so a flip can be read back from m_bIsBackwards.
        pLoader.m_objImgCover = Add<DOTweenAnimation>("Cover").gameObject;
        return pLoader;
    }

    /// <summary>
    /// Six cells form the pool the scroll rect reuses for all rows of the world, binding each to a
    /// row by ScrollCellIndex.
    /// </summary>
    public static LevelLoader BuildLevelSelect() {
        AddSoundController();
        LevelLoader pLoader = Add<LevelLoader>("LevelLoader");
        pLoader.m_pBtnBackButton = Add<Button>("Back");
        pLoader.m_objScrollLevel = Add<LoopVerticalScrollRect>("ScrollLevel");
        for (int i = 0; i < 6; i++) {
            GameObject objCell = new GameObject("Cell " + i);
            objCell.AddComponent<Button>();
            objCell.AddComponent<CanvasGroup>();
            LevelUI pLevelUI = objCell.AddComponent<LevelUI>();
            pLevelUI.m_pTxtLevelName = Add<Text>("Name");
            pLevelUI.m_pTxtBestScore = Add<Text>("Score");
            // Print and the tests count the stars shown as the active images among these three.
            pLevelUI.m_arrayImgStars = new Image[] { Add<Image>("Star"), Add<Image>("Star"), Add<Image>("Star") };
            pLevelUI.m_pImgNew = Add<Image>("New");
            pLoader.m_objScrollLevel.m_listCells.Add(objCell);
        }
        return pLoader;
    }

    // In the game the home scene brings the sound controller.
    static void AddSoundController() {
        // Its Awake on the next frame sets SoundController.Sound, and a click plays the clip named
        // "click", which AudioSource prints.
        SoundController pSound = Add<SoundController>("SoundController");
        pSound.m_pAudioSource = pSound.gameObject.AddComponent<AudioSource>();
        pSound.m_pClipClick = new AudioClip { name = "click" };
    }

    /// <summary>
    /// Each call makes a new GameObject that the engine tracks, so it is destroyed with the scene
    /// by Engine.Clear.
    /// </summary>
    static T Add<T>(string sName) where T : Component, new() {
        return new GameObject(sName).AddComponent<T>();
    }

    static void Print() {
        Console.WriteLine("== " + m_sScene);
        if (m_sScene == "WorldSelect") {
            foreach (WorldUI p in m_pWorldLoader.m_listWorldUIs) {
                Console.WriteLine(p.gameObject.name + " | " + p.m_pTxtWorldName.text + " | " + p.m_pTxtNumberOfStars.text
                    + " | lock " + p.m_pImgLock.gameObject.activeSelf + " | alpha " + p.GetComponent<CanvasGroup>().alpha + " | x " + p.transform.position.x);
            }
        } else if (m_sScene == "LevelSelect") {
            // Cells for rows beyond the level count are deactivated by the scroll rect and left
            // out.
            foreach (GameObject objCell in m_pLevelLoader.m_objScrollLevel.m_listCells.Where(p => p.activeSelf)) {
                LevelUI p = objCell.GetComponent<LevelUI>();
                Console.WriteLine(objCell.name + " | " + p.m_pTxtLevelName.text + " | score " + p.m_pTxtBestScore.text
                    + " | stars " + p.m_arrayImgStars.Count(s => s.gameObject.activeSelf) + " | new " + p.m_pImgNew.gameObject.activeSelf
                    + " | alpha " + p.GetComponent<CanvasGroup>().alpha);
            }
        } else {
            // PLayerInfo.MapPlayer is set when a level is picked, so its level is shown here after
            // LevelSelect starts one.
            Console.WriteLine("not part of this code" + (PLayerInfo.MapPlayer != null ? "; level " + PLayerInfo.MapPlayer.Level : "") + "; waiting for open");
        }
    }
}
