using System;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The panel that offers the prefabs of a kind with more than one, a button per prefab; a
    /// button asks for the kind with that prefab's index.
    /// </summary>
    public class ElementSecondaryPanelView : View
    {
        [SerializeField] private Transform _list;
        [SerializeField] private Button _buttonPrefab;

        public event Action<LocalElements, int> onCreateElement;

        public override void Initialize()
        {
            AddListeners();
        }

        /// <summary>
        /// The buttons of the kind shown before are replaced.
        /// </summary>
        public void ShowPanel(Vector3 position, MapElementData data)
        {
            RemoveListeners();
            foreach (Transform button in _list)
                Destroy(button.gameObject);

            for (int i = 0; i < data.prefabs.Length; i++)
            {
                int prefabIndex = i;
                var button = Instantiate(_buttonPrefab, _list);
                button.name = data.prefabs[i].name;
                button.GetComponentInChildren<TMP_Text>(true).text = data.prefabs[i].name;
                button.onClick.AddListener(() => onCreateElement?.Invoke(data.element, prefabIndex));
            }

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

        protected override void AddListeners()
        {
        }

        protected override void RemoveListeners()
        {
            foreach (Transform button in _list)
                button.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
