/*
 * Shows the splash screen and a loading bar while StateLoading reports progress. Awake loads the
 * splash sprite, makes the grey side panels opaque and subscribes SetLoading to the progress
 * event. SetLoading stretches and moves the bar. Once progress goes above 1, the finishing
 * coroutine hides the bar, fades and destroys the splash, unloads its sprite, unsubscribes and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;
using Gyro;

public class SplashScreen : MonoBehaviour {


    public Camera loadCamera;
        public SpriteRenderer splashGreyLeft;
        public SpriteRenderer splashGreyRight;
        public SpriteRenderer splash;
        public SpriteRenderer loading;
        public SpriteRenderer loadingBG;

        Sprite splashSprite;

        void Awake() {
            splashSprite = Resources.Load<Sprite>("Splash/Splash");
            splash.sprite = splashSprite;
            splashGreyLeft.color = new Color(splashGreyLeft.color.r, splashGreyLeft.color.g, splashGreyLeft.color.b, 1);
            splashGreyRight.color = new Color(splashGreyRight.color.r, splashGreyRight.color.g, splashGreyRight.color.b, 1);

            StateLoading.OnLoadProgressUpdate += SetLoading;
        }

        /// <summary>
        /// Makes sure the finishing coroutine starts only once, however many progress values above
        /// 1 arrive.
        /// </summary>
        bool finishLoadingStarted;

        IEnumerator finishedLoading () {
            // Waits ten frames before the bar is hidden.
            int waitFrames = 10;
            for (int i = 0; i < waitFrames; i++) {
                yield return null;
            }
            loading.gameObject.SetActive(false);
            loadingBG.gameObject.SetActive(false);

            float alpha = 1;
            // Alpha falls by three per second of scaled time, so the fade takes about a third of a
            // second at any frame rate.
            float speed = 3;

            while (alpha > 0) {
                splash.color = new Color(splash.color.r, splash.color.g, splash.color.b, alpha);
                splashGreyLeft.color = new Color(splashGreyLeft.color.r, splashGreyLeft.color.g, splashGreyLeft.color.b, alpha);
                splashGreyRight.color = new Color(splashGreyRight.color.r, splashGreyRight.color.g, splashGreyRight.color.b, alpha);
                alpha -= Time.deltaTime * speed;
                yield return null;
            }

            // The loop's last assigned alpha is still positive, so each renderer is set to exactly
            // 0 here.
            splash.color = new Color(splash.color.r, splash.color.g, splash.color.b, 0);
            splashGreyLeft.color = new Color(splashGreyLeft.color.r, splashGreyLeft.color.g, splashGreyLeft.color.b, 0);
            splashGreyRight.color = new Color(splashGreyRight.color.r, splashGreyRight.color.g, splashGreyRight.color.b, 0);

            yield return null;
            splash.sprite = null;

            DestroyImmediate(splash.gameObject);
            yield return null;

            // The sprite is unloaded only after the renderer that used it has been destroyed a
            // frame earlier.
            Resources.UnloadAsset(splashSprite);
            splashSprite = null;

            // Unsubscribes before self-destruction so that the static event no longer calls this
            // destroyed object.
            StateLoading.OnLoadProgressUpdate -= SetLoading;
            Destroy(gameObject);
        }

        void SetLoading(float value) {
            if (value > 1) {
                if (!finishLoadingStarted) {
                    finishLoadingStarted = true;
                    // Started by name, so this string must match the coroutine's method name.
                    StartCoroutine("finishedLoading");
                }
                return;
            }

            Vector3 newScale = loading.transform.localScale;
            Vector3 newPosition = loading.transform.position;
            // A value of 0.5 gives a scale x of 100 and a position x halfway between -0.26041666
            // and 0.
            newScale.x = value * 200;
            newPosition.x = Mathf.Lerp(-0.26041666f, 0, value);
            loading.transform.position = newPosition;
            loading.transform.localScale = newScale;
        }
}
