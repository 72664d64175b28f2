/*
 * Instantiates the step-based progress bar prefab and passes it the queue of step names; the bar
 * copies the queue, so the caller's queue is left untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.Services.GUI
{
    public class ProgressBarManager : MonoBehaviour
    {
        #region Outlets
        [SerializeField]
        private GameObject _progressBarPrefab;
        #endregion
        public void ShowProgressBar(Queue<string> chunks)
        {            
            GameObject progressBar = Instantiate(_progressBarPrefab);

            progressBar.GetComponent<SimpleProgressBar>().Initialize(chunks);
        }
    }
}
