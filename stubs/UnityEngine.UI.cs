// Stand-in for Unity's UI: buttons that run their listeners, texts and images.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {

    public class Button : MonoBehaviour {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            private List<Action> m_listListeners = new List<Action>();

            public void AddListener(Action pListener) {
                m_listListeners.Add(pListener);
            }

            public void Invoke() {
                m_listListeners.ForEach(p => p());
            }
        }
    }

    /// <summary>
    /// Derives straight from Component here, unlike Unity, where Text is a MonoBehaviour through
    /// Graphic, so this stub's frame loop never calls methods on it.
    /// </summary>
    public class Text : Component {
        public string text;
    }

    public class Image : Component {
    }
}
