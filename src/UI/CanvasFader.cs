/*
 * Fades a CanvasGroup's alpha with coroutines. FadeIn waits DelayBeforeFadingIn and then ramps
 * from 0 to 1 over FadeUpTime, FadeOut waits DwellTime and then ramps from 1 to 0 over
 * FadeDownTime, and FadeInAndOut does both in turn. When a fade finishes it invokes the action
 * last passed to SetCallBackAction. The group starts hidden because Start zeroes its alpha, and
 * the direct setters change the group without any animation.
 */
using System.Collections;
using UnityEngine;

namespace StellarRaider.UI {
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasFader : MonoBehaviour {
        private CanvasGroup canvas;

        [SerializeField]
        private float FadeUpTime = 3.0f;
        [SerializeField]
        [Tooltip("Applies when Fading out and when Fading in and out.")]
        private float DwellTime = 3.5f;
        [SerializeField]
        private float FadeDownTime = 3.0f;

        [SerializeField]
        [Tooltip("Applies when Fading in and when Fading in and out.")]
        private float DelayBeforeFadingIn;

        /// <summary>
        /// Kept after use, so every later fade also invokes it until it is replaced.
        /// </summary>
        private System.Action callback;

        private void Awake()
        {
            canvas = GetComponent<CanvasGroup>();
        }
        private void Start()
        {
            canvas.alpha = 0;
        }
        public void SetCallBackAction(System.Action action)
        {
            callback = action;
        }
        public void FadeIn() {
            StartCoroutine( Animate(true, false));
        }
        public void FadeInAndOut() {
            StartCoroutine(Animate(true, true));
        }
        public void FadeOut() {
            StartCoroutine(Animate(false, true));
        }

        #region Direct manipulation
        public void SetAlpha(float alpha) {
            canvas.alpha = alpha;
        }
        public void Interactable(bool i) {
            canvas.interactable = i;
        }
        public void BlocksRaycast(bool b) {
            canvas.blocksRaycasts = b;
        }
        public void IgnoreParentGroups(bool i) {
            canvas.ignoreParentGroups = i;
        }
        #endregion 

        private IEnumerator Animate(bool fadeIn, bool fadeOut) {
            if (fadeIn) {
                if (DelayBeforeFadingIn > 0) {
                    yield return new WaitForSeconds(DelayBeforeFadingIn);
                }
                float startTime = Time.time;
                float t = 0.0f;
                while (t < 1.0f) {
                    // t is elapsed time over the duration, so 1.5 s into a 3 s fade gives 0.5. The
                    // last frame can push t past 1, and Mathf.Lerp clamps that to the end value.
                    t = (Time.time - startTime) / FadeUpTime; 

                    canvas.alpha = Mathf.Lerp(0, 1.0f, t);
                    yield return null;
                }
            }
            if (fadeOut) {
                if (DwellTime > 0) {
                    yield return new WaitForSeconds(DwellTime);
                }
                // A fade-out always starts from alpha 1, whatever the current alpha is.
                float startTime = Time.time;
                float t = 0.0f;
                while (t < 1.0f) {
                    t = (Time.time - startTime) / FadeDownTime;
                    canvas.alpha = Mathf.Lerp(1.0f, 0.0f, t);
                    yield return null;
                }

            }
            callback?.Invoke();
        }
    }
}
