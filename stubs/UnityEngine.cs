// Stand-in for the Unity engine, not rebuilt: just the members that src/ and the example call,
// with Engine as the frame loop that a host drives. No renderer and no sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

#pragma warning disable 660, 661
    public class Object {
        public string name { get; set; }
        internal bool m_bDestroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object pA, Object pB) {
            bool bANull = pA is null || pA.m_bDestroyed;
            bool bBNull = pB is null || pB.m_bDestroyed;
            return bANull || bBNull ? bANull && bBNull : ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB) {
            return !(pA == pB);
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object {
        internal List<Component> m_listComponents = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string sName) {
            name = sName;
            transform = AddComponent<Transform>();
            Engine.m_listObjects.Add(this);
        }

        public void SetActive(bool bActive) {
            activeSelf = bActive;
        }

        public T AddComponent<T>() where T : Component, new() {
            T pComponent = new T();
            pComponent.gameObject = this;
            m_listComponents.Add(pComponent);
            return pComponent;
        }

        public T GetComponent<T>() where T : Component {
            return m_listComponents.OfType<T>().FirstOrDefault();
        }

        // Calls the method, private too, on every component that has it.
        public void SendMessage(string sMethod, object pValue) {
            // Reaches every component, Transform too, and skips silently where none has the
            // method, unlike Unity, which calls only MonoBehaviours and by default logs an error
            // when no receiver exists.
            foreach (Component pComponent in m_listComponents) {
                Engine.Call(pComponent, sMethod, pValue);
            }
        }

        public static GameObject Find(string sName) {
            return Engine.m_listObjects.Find(p => p.activeSelf && p.name == sName);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component {
        /// <summary>
        /// A field here, so position.x can be set in place; in Unity position is a property
        /// returning a copy, where such an assignment does not compile.
        /// </summary>
        public Vector3 position;
    }

    public class MonoBehaviour : Component {
        internal bool m_bAwoken;
        internal bool m_bStarted;

        public void StartCoroutine(IEnumerator pRoutine) {
            Engine.StartRoutine(pRoutine);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float fX, float fY, float fZ) {
            x = fX;
            y = fY;
            z = fZ;
        }

        public static Vector3 operator +(Vector3 pA, Vector3 pB) {
            return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        }
    }

    public class CanvasGroup : Component {
        public float alpha = 1f;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public void PlayOneShot(AudioClip pClip) {
            // Prints the clip's name instead of playing it, unlike Unity, which plays the clip
            // through the source.
            Console.WriteLine("Sound: " + pClip.name);
        }
    }

    public class WaitForSeconds {
        internal float m_fSeconds;

        public WaitForSeconds(float fSeconds) {
            m_fSeconds = fSeconds;
        }
    }

    public enum KeyCode { Escape, U }

    public static class Input {
        public static bool GetKeyUp(KeyCode eKey) {
            return Engine.m_setKeysUp.Contains(eKey);
        }
    }

    public static class Application {
        // The scene asked for last; the host loads it.
        public static string sLevelAsked;

        public static void LoadLevel(string sName) {
            // Only records the name, unlike Unity, which loads the scene itself; Program.Wait or
            // Open builds it.
            sLevelAsked = sName;
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Debug {
        public static void Log(object pMessage) {
            Console.WriteLine(pMessage);
        }
    }

    public static class Mathf {
        public static int Min(int nA, int nB) {
            return Math.Min(nA, nB);
        }

        public static float Lerp(float fA, float fB, float fT) {
            return fA + (fB - fA) * Math.Clamp(fT, 0f, 1f);
        }
    }

    /// <summary>
    /// Kept in memory; Save writes them to one file in the working folder, read at first use.
    /// </summary>
    public static class PlayerPrefs {
        private const string FILE_NAME = "PlayerPrefs.txt";
        private static Dictionary<string, string> m_dictPrefs;

        private static Dictionary<string, string> Prefs {
            get {
                if (m_dictPrefs == null) {
                    m_dictPrefs = new Dictionary<string, string>();
                    foreach (string sLine in File.Exists(FILE_NAME) ? File.ReadAllLines(FILE_NAME) : new string[0]) {
                        string[] arrayParts = sLine.Split('\t');
                        m_dictPrefs[arrayParts[0]] = arrayParts[1];
                    }
                }
                return m_dictPrefs;
            }
        }

        public static void SetInt(string sKey, int nValue) {
            Prefs[sKey] = nValue.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string sKey, float fValue) {
            Prefs[sKey] = fValue.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetString(string sKey, string sValue) {
            Prefs[sKey] = sValue;
        }

        public static int GetInt(string sKey, int nDefault = 0) {
            return HasKey(sKey) ? int.Parse(Prefs[sKey], CultureInfo.InvariantCulture) : nDefault;
        }

        public static float GetFloat(string sKey, float fDefault = 0f) {
            return HasKey(sKey) ? float.Parse(Prefs[sKey], CultureInfo.InvariantCulture) : fDefault;
        }

        public static string GetString(string sKey, string sDefault = "") {
            return HasKey(sKey) ? Prefs[sKey] : sDefault;
        }

        public static bool HasKey(string sKey) {
            return Prefs.ContainsKey(sKey);
        }

        public static void DeleteAll() {
            m_dictPrefs = new Dictionary<string, string>();
        }

        public static void Save() {
            File.WriteAllLines(FILE_NAME, Prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>
    /// The frame loop, which Unity has no public call for. The host builds a scene, runs frames,
    /// releases keys and clears the scene when another is loaded.
    /// </summary>
    public static class Engine {
        private class Routine {
            public IEnumerator m_pRoutine;
            public float m_fWait;
        }

        internal static List<GameObject> m_listObjects = new List<GameObject>();
        internal static HashSet<KeyCode> m_setKeysUp = new HashSet<KeyCode>();
        private static List<Routine> m_listRoutines = new List<Routine>();
        private static List<Routine> m_listTweens = new List<Routine>();

        public static void ReleaseKey(KeyCode eKey) {
            m_setKeysUp.Add(eKey);
        }

        // Runs one frame of fSeconds on the live behaviours, then releases the keys.
        public static void Frame(float fSeconds) {
            Time.deltaTime = fSeconds * Time.timeScale;
            // Behaviours of inactive objects are included, unlike Unity, which gives no Awake,
            // Start or Update to objects that are not active.
            List<MonoBehaviour> listBehaviours = m_listObjects.SelectMany(p => p.m_listComponents).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour pBehaviour in listBehaviours.Where(p => !p.m_bAwoken)) {
                pBehaviour.m_bAwoken = true;
                Call(pBehaviour, "Awake");
            }
            foreach (MonoBehaviour pBehaviour in listBehaviours.Where(p => !p.m_bStarted)) {
                pBehaviour.m_bStarted = true;
                Call(pBehaviour, "Start");
            }
            listBehaviours.ForEach(p => Call(p, "Update"));
            m_listRoutines.RemoveAll(p => (p.m_fWait -= Time.deltaTime) <= 0f && !Step(p));
            m_listTweens.RemoveAll(p => !Step(p));
            listBehaviours.ForEach(p => Call(p, "LateUpdate"));
            m_setKeysUp.Clear();
        }

        // Destroys every object of the scene, with its coroutines and tweens.
        public static void Clear() {
            foreach (GameObject pObject in m_listObjects) {
                pObject.m_bDestroyed = true;
                pObject.m_listComponents.ForEach(p => p.m_bDestroyed = true);
            }
            m_listObjects.Clear();
            m_listRoutines.Clear();
            m_listTweens.Clear();
        }

        internal static void StartTween(IEnumerator pTween) {
            m_listTweens.Add(new Routine { m_pRoutine = pTween });
        }

        internal static void StartRoutine(IEnumerator pRoutine) {
            Routine pNew = new Routine { m_pRoutine = pRoutine };
            if (Step(pNew)) {
                m_listRoutines.Add(pNew);
            }
        }

        // Runs a routine to its next yield: WaitForSeconds waits scaled time, anything else a frame.
        private static bool Step(Routine pRoutine) {
            if (!pRoutine.m_pRoutine.MoveNext()) {
                return false;
            }
            WaitForSeconds pWait = pRoutine.m_pRoutine.Current as WaitForSeconds;
            pRoutine.m_fWait = pWait == null ? 0f : pWait.m_fSeconds;
            return true;
        }

        internal static void Call(object pTarget, string sMethod, params object[] arrayArgs) {
            MethodInfo pMethod = pTarget.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (pMethod != null) {
                pMethod.Invoke(pTarget, arrayArgs);
            }
        }
    }
}
