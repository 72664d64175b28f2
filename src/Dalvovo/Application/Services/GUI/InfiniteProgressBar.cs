/*
 * Shows an open-ended loading panel whose text animates trailing dots under a title, until a
 * static stop event arrives and the panel destroys itself. A manager instantiates it and calls
 * Initialize, which keeps the panel across scene loads, subscribes Stop and starts the animation
 * and a stopwatch.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using TMPro;

namespace Dalvovo.Application.Services.GUI
{
    public class InfiniteProgressBar : MonoBehaviour
    {
        #region Outlets
        public TMP_Text title;
        public TMP_Text text;
        #endregion

        private Stopwatch stopwatch;

        public void Initialize(string titleText, string loadingText)
        {
            DontDestroyOnLoad(gameObject);
            // Every live bar subscribes, so a single stop event closes all of them at once.
            IInfiniteProgressBarElement.onStopInfiniteProgressBar += Stop;

            StartCoroutine(LoadingTextAnimation(titleText, loadingText));

            stopwatch = new Stopwatch();
            stopwatch.Restart();
        }        

        #region Coroutines
        private IEnumerator LoadingTextAnimation(string titleText, string loadingText)
        {
            int i = 0;

            title.text = titleText;
            text.text = loadingText;

            // This runs until the GameObject is destroyed. Each 0.5 s tick adds a dot, and the
            // fourth tick clears them, e.g. "Loading", "Loading.", "Loading..", "Loading...", then
            // back to "Loading": a 2 s cycle.
            while (true)
            {
                yield return new WaitForSeconds(.5f);  

                if(i == 3)
                {
                    i = 0;
                    this.text.text = loadingText;
                }
                else
                {
                    this.text.text += ".";
                    i++;
                }
            }
        }
        #endregion


        private void Stop()
        {
            text.text = "Finalizado";

            // Unsubscribing before Destroy keeps the static event from calling a destroyed bar.
            IInfiniteProgressBarElement.onStopInfiniteProgressBar -= Stop;

            stopwatch.Stop();

            Destroy(gameObject);
        }
    }
}
