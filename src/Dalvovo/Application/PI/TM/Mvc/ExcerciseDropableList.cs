/*
 * Fills the category drop-down with action categories, turning each category and its actions into
 * a labelled element built from their enum names.
 */
using System.Collections.Generic;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Utils;

namespace Dalvovo.Application.PI.TM.Mvc
{
    public class ExcerciseDropableList : DropableCategoryList<TMActionCategoryEnum, TMActionEnum>
    {
        /// <summary>
        /// Turns one category entry into a display element, keeping the action order; an empty
        /// action list yields a category with no items.
        /// </summary>
        protected override CategoryDropableElement CreateCategoryDropableElement(
            KeyValuePair<TMActionCategoryEnum, List<TMActionEnum>> keyValue)
        {
            List<string> items = new List<string>();

            foreach (TMActionEnum item in keyValue.Value)
            {
                items.Add(item.ToString());
            }

            return new CategoryDropableElement(keyValue.Key.ToString(), items);
        }

        public void InitializeDropableList(ElementActionCategoriesDictionary categoriesDictionary)
        {
            _categoryDictionary = categoriesDictionary.CategoryDictionary;
            InitializeDropableList();
        }
    }
}
