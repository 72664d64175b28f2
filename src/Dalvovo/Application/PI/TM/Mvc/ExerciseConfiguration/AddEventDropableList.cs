using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    /// <summary>
    /// Drop-down list of the events an element kind can have. The drop button shows or hides the
    /// list, and an event closes it and raises onElementClickedEvent with the event's name.
    /// </summary>
    public class AddEventDropableList : MonoBehaviour
    {
        [SerializeField] private Button _dropButton;
        [SerializeField] private Transform _list;
        [SerializeField] private Button _entryPrefab;

        public UnityEvent<string> onElementClickedEvent { get; } = new UnityEvent<string>();

        /// <summary>
        /// A kind missing from the dictionary offers no events.
        /// </summary>
        public void Initialize(LocalElements elementType, ElementEventDictionary eventDictionary)
        {
            if (eventDictionary.EventDictionary.TryGetValue(elementType, out var events))
            {
                foreach (var eventType in events)
                {
                    var entry = Instantiate(_entryPrefab, _list);
                    entry.name = eventType.ToString();
                    entry.GetComponentInChildren<TMP_Text>(true).text = eventType.ToString();
                    entry.onClick.AddListener(() =>
                    {
                        _list.gameObject.SetActive(false);
                        onElementClickedEvent.Invoke(eventType.ToString());
                    });
                }
            }

            _list.gameObject.SetActive(false);
            _dropButton.onClick.AddListener(() => _list.gameObject.SetActive(!_list.gameObject.activeSelf));
        }
    }
}
