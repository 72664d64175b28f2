/*
 * Popup box filled from IPopUpData. It sets the title and message, shows the buttons the data's
 * button type asks for, and wires each shown button to invoke the data's matching signal. Closing
 * destroys the GameObject, either through the destroy handlers added to those signals or after a
 * delay when autoClose is set.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Dalvovo.Application.Services.GUI
{
    public class PopUp : MonoBehaviour
    {
        #region Outlets

        public TMP_Text title;
        public TMP_Text message;
        public GameObject accept;
        public GameObject cancel;

        #endregion

        public void Show(IPopUpData data)
        {
            Configure(data);
        }

        private void Configure(IPopUpData _data)
        {
            //Título y Mensaje
            title.SetText(_data.title);
            message.SetText(_data.message);
            // These handlers join the data's signals, so invoking either signal from anywhere
            // destroys this popup after the handlers already attached have run.
            _data.acceptButtonSignal += () => { Destroy(gameObject); };
            _data.cancelButtonSignal += () => { Destroy(gameObject); };

            //Configurar Botones
            switch (_data.buttonsType)
            {
                // With no buttons, the popup only goes away through autoClose or an outside
                // signal.
                case BUTTON_FLAGS.NONE:
                    accept.gameObject.SetActive(false);
                    cancel.gameObject.SetActive(false);
                    break;

                // Only accept is shown. The click listener reads the signal when clicked, so
                // handlers added to it later still run.
                case BUTTON_FLAGS.ACCEPT:
                    accept.gameObject.SetActive(true);
                    cancel.gameObject.SetActive(false);

                    if (_data.acceptButtonSignal == null)
                        OnClose();
                    else
                        accept.GetComponent<Button>().onClick.AddListener(() => { _data.acceptButtonSignal(); });
                    break;

                // Both buttons are shown, each tied to its own signal.
                case BUTTON_FLAGS.CANCEL:
                    accept.gameObject.SetActive(true);
                    cancel.gameObject.SetActive(true);

                    if (_data.acceptButtonSignal == null)
                        OnClose();
                    else
                        accept.GetComponent<Button>().onClick.AddListener(() => { _data.acceptButtonSignal(); });

                    if (_data.cancelButtonSignal == null)
                        OnClose();
                    else
                        cancel.GetComponent<Button>().onClick.AddListener(() => { _data.cancelButtonSignal(); });

                    break;

                // Any other value leaves both buttons as the prefab has them.
                default:
                    break;
            }

            if (_data.autoClose)
                StartCoroutine(AutoClose(_data));
        }

        private IEnumerator AutoClose(IPopUpData data)
        {
            // Waits closeAtTime seconds of scaled time; if a button has already destroyed the
            // popup, the coroutine stops with it.
            yield return new WaitForSeconds(data.closeAtTime);
            OnClose();
        }

        private void OnClose()
        {
            Destroy(gameObject);
        }
    }
}
