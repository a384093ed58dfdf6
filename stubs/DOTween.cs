// Stand-in for DOTween: the x move that src/ tweens, run on the engine's frame loop, and DOTween
// Pro's DOTweenAnimation, whose DOFlip only reverses its direction (there is no renderer).
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening {

    public enum Ease { OutQuart }

    public class Tweener {
        private bool m_bOutQuart;

        public Tweener SetEase(Ease eEase) {
            m_bOutQuart = eEase == Ease.OutQuart;
            return this;
        }

        // Starts from where the object is on the first frame and ends exactly at fEnd.
        internal IEnumerator MoveX(Transform pTransform, float fEnd, float fDuration) {
            float fStart = pTransform.position.x;
            for (float fElapsed = 0f; fElapsed < fDuration; ) {
                fElapsed = Math.Min(fDuration, fElapsed + Time.deltaTime);
                float fT = fElapsed / fDuration;
                if (m_bOutQuart) {
                    fT = 1f - (float)Math.Pow(1f - fT, 4);
                }
                pTransform.position.x = fT >= 1f ? fEnd : fStart + (fEnd - fStart) * fT;
                yield return null;
            }
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOMoveX(this Transform pTransform, float fEnd, float fDuration) {
            Tweener pTweener = new Tweener();
            Engine.StartTween(pTweener.MoveX(pTransform, fEnd, fDuration));
            return pTweener;
        }
    }

    public class DOTweenAnimation : MonoBehaviour {
        public bool m_bIsBackwards;

        public void DOFlip() {
            m_bIsBackwards = !m_bIsBackwards;
        }
    }
}
