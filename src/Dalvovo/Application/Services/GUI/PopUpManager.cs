/*
 * Creates a popup from the prefab, activates it and fills it from the data, then returns it so the
 * caller can localize it.
 */
using UnityEngine;

namespace Dalvovo.Application.Services.GUI
{
    public class PopUpManager : MonoBehaviour
    {
        #region Outlets
        [SerializeField]
        private GameObject _popUpPrefab;
        #endregion
        public GameObject ShowPopUp(IPopUpData data)
        {
            GameObject popUp = Instantiate(_popUpPrefab);
            popUp.SetActive(true);
            popUp.GetComponent<PopUp>().Show(data);
            return popUp;
        }
    }
}
