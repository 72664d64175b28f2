/*
 * Step-based progress bar. It takes a queue of step names, advances one step each time the static
 * process-finished event fires, and destroys itself after the last step. Initialize sets the
 * slider range to the step count and starts a stopwatch. Update shows the elapsed minutes and
 * seconds, and FixedUpdate eases the slider toward the next step and updates the percentage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using TMPro;

namespace Dalvovo.Application.Services.GUI
{
    public class SimpleProgressBar : MonoBehaviour
    {
        #region Outlets
        public TMP_Text time;
        public TMP_Text chunk;
        public TMP_Text percentage;
        public Slider progressBar;

        Queue<string> _chunkList;

        #endregion

        private Stopwatch stopwatch;

        private float currentVelocity;
        private float currentProgress;
        
        public void Initialize(Queue<string> chunkList)
        {
            DontDestroyOnLoad(this);

            // A null list leaves the bar unsubscribed and without a stopwatch, which Update checks
            // for.
            if (chunkList == null) return;

            IProgressBarElement.onProcessFinished += NextChunk;
            // S'inicia amb la llista de fragments o chunks del progres actual
            _chunkList = new Queue<string>(chunkList);
            progressBar.maxValue = _chunkList.Count;
            progressBar.value = 0;
            // Peek throws InvalidOperationException on an empty queue, so at least one step is
            // expected.
            chunk.text = _chunkList.Peek();
            percentage.text = 0 + "%";

            stopwatch = new Stopwatch();
            stopwatch.Restart();
        }
        public void Update()
        {
            if (stopwatch != null)
            {
                if (stopwatch.IsRunning)
                {
                    // The minutes don't include hours: 65 min 3 s shows 05:03.
                    time.text = string.Format("{0:D2}:{1:D2}", 
                        stopwatch.Elapsed.Minutes,
                        stopwatch.Elapsed.Seconds
                        );
                }
            } 
        }

        public void FixedUpdate()
        {
            SmoothProgressBar();
        }

        private void SmoothProgressBar()
        {
            // Lerp clamps its factor to 0..1. While the slider is at or past currentProgress,
            // smoothTime is 100 times the timestep, a slow creep; when the slider lags a whole
            // step behind, it drops to 1 timestep for a quick catch-up. In FixedUpdate,
            // Time.deltaTime is the fixed timestep, so a 0.02 step gives 2 s or 0.02 s.
            var smoothTime = Mathf.Lerp(100f, 1f, currentProgress - progressBar.value);

            // The target is one step ahead of the finished count, so the bar drifts into the
            // running step; the slider clamps the value at maxValue.
            progressBar.value = Mathf.SmoothDamp(progressBar.value, currentProgress + 1, ref currentVelocity, smoothTime * Time.deltaTime);
            // E.g. with 4 steps and the slider at 1, this shows 25%.
            percentage.text = (Mathf.Round((progressBar.value / progressBar.maxValue) * 100)).ToString() + "%";
        }

        /// <summary>
        /// Each call retires the front step. The final call raises progress to the full step count
        /// and stops the bar.
        /// </summary>
        public void NextChunk(int a)
        {
            _chunkList.Dequeue();

            if (_chunkList.Count == 0)
            {
                currentProgress++;

                Stop();
                return;
            }
            
            currentProgress++;
            chunk.text = _chunkList.Peek();
        }

        public void Stop()
        {
            // Unsubscribing first keeps the static event from calling a destroyed bar.
            IProgressBarElement.onProcessFinished -= NextChunk;
            stopwatch.Stop();
            Destroy(gameObject);
        }
    }
}
