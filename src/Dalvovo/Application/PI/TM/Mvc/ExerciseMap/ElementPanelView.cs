/*
 * A view that lists the element kinds it is given as buttons, and opens at a point. Initialize
 * builds the buttons. ShowPanel records the point and moves the panel there. A click raises
 * onCreateElement with the button's kind and that recorded point. ShutDown clears the buttons'
 * listeners.
 */
using System;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The panel that opens where the map was right-clicked, with a button per kind of element;
    /// a button asks for that kind, passing the panel's position on.
    /// </summary>
    public class ElementPanelView : View
    {
        [SerializeField] private Transform _list;
        [SerializeField] private Button _buttonPrefab;

        /// <summary>
        /// Each listener reads this at click time, so buttons built once report the latest
        /// ShowPanel position.
        /// </summary>
        private Vector3 _position;

        public event Action<LocalElements, Vector3> onCreateElement;

        /// <summary>
        /// Each call adds one more button per kind under _list.
        /// </summary>
        public void Initialize(LocalElements[] elements)
        {
            foreach (var element in elements)
            {
                var button = Instantiate(_buttonPrefab, _list);
                button.name = element.ToString();
                button.GetComponentInChildren<TMP_Text>(true).text = element.ToString();
                // The foreach variable is fresh on each pass, so each button passes its own kind.
                button.onClick.AddListener(() => onCreateElement?.Invoke(element, _position));
            }
            AddListeners();
        }

        public void ShowPanel(Vector3 position)
        {
            _position = position;
            transform.position = position;
            gameObject.SetActive(true);
        }

        public void HidePanel()
        {
            gameObject.SetActive(false);
        }

        public override void ShutDown()
        {
            RemoveListeners();
        }

        /// <summary>
        /// Intentionally empty: the button listeners are attached in Initialize.
        /// </summary>
        protected override void AddListeners()
        {
        }

        protected override void RemoveListeners()
        {
            // Clears every button under _list, which holds only the buttons Initialize created.
            foreach (Transform button in _list)
                button.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
