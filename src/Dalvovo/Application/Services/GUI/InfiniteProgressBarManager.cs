/*
 * Instantiates the infinite progress bar prefab and starts it with a title and loading text; the
 * prefab must carry an InfiniteProgressBar component.
 */
using UnityEngine;

namespace Dalvovo.Application.Services.GUI
{
    public class InfiniteProgressBarManager : MonoBehaviour
    {
        #region Outlets
        [SerializeField]
        private GameObject _progressBarPrefab;
        #endregion
        public void ShowProgressBar(string titleText, string loadingText)
        {
            GameObject progressBar = Instantiate(_progressBarPrefab);

            progressBar.GetComponent<InfiniteProgressBar>().Initialize(titleText, loadingText);
        }
    }
}
