using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dalvovo.Utils
{
    /// <summary>
    /// One category of a drop-down list and the labels of its items.
    /// </summary>
    public class CategoryDropableElement
    {
        public string Category { get; }
        public List<string> Items { get; }

        public CategoryDropableElement(string category, List<string> items)
        {
            Category = category;
            Items = items;
        }
    }

    /// <summary>
    /// A drop-down list of categories, each opening its items. The drop button shows or hides the
    /// categories, a category shows or hides its items, and an item closes the list (its category
    /// folded again) and raises onSubElementClickedEvent with "Category&amp;Item".
    /// </summary>
    public abstract class DropableCategoryList<TCategory, TItem> : MonoBehaviour
    {
        [SerializeField] private Button _dropButton;
        [SerializeField] private Transform _list;
        [SerializeField] private Button _entryPrefab;

        /// <summary>
        /// Must be assigned before InitializeDropableList builds the list from it.
        /// </summary>
        protected Dictionary<TCategory, List<TItem>> _categoryDictionary;

        public UnityEvent<string> onSubElementClickedEvent { get; } = new UnityEvent<string>();

        protected abstract CategoryDropableElement CreateCategoryDropableElement(KeyValuePair<TCategory, List<TItem>> keyValue);

        public void InitializeDropableList()
        {
            foreach (Transform entry in _list)
                Destroy(entry.gameObject);

            foreach (var keyValue in _categoryDictionary)
            {
                var element = CreateCategoryDropableElement(keyValue);
                var category = Entry(_list, element.Category);
                var items = new GameObject("Items");
                items.transform.SetParent(category.transform, false);
                items.SetActive(false);
                category.onClick.AddListener(() => items.SetActive(!items.activeSelf));

                foreach (var item in element.Items)
                {
                    Entry(items.transform, item).onClick.AddListener(() =>
                    {
                        items.SetActive(false);
                        _list.gameObject.SetActive(false);
                        onSubElementClickedEvent.Invoke($"{element.Category}&{item}");
                    });
                }
            }

            _list.gameObject.SetActive(false);
            _dropButton.onClick.RemoveAllListeners();
            _dropButton.onClick.AddListener(() => _list.gameObject.SetActive(!_list.gameObject.activeSelf));
        }

        private Button Entry(Transform parent, string label)
        {
            var entry = Instantiate(_entryPrefab, parent);
            entry.name = label;
            entry.GetComponentInChildren<TMP_Text>(true).text = label;
            return entry;
        }
    }
}
