using Dalvovo.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    /// <summary>
    /// Asset grouping the action types into the categories the action list offers.
    /// </summary>
    [CreateAssetMenu(fileName = "ElementActionCategoriesDictionary", menuName = "Scriptable Objects/ElementActionCategoriesDictionary")]
    public class ElementActionCategoriesDictionary : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<TMActionCategoryEnum, List<TMActionEnum>> _categoryDictionary;
        public Dictionary<TMActionCategoryEnum, List<TMActionEnum>> CategoryDictionary => _categoryDictionary.Dictionary;
    }
}
