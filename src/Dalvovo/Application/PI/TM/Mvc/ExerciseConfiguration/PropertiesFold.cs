/*
 * Fold control for a block of property fields: each click of the fold button flips whether the
 * fields object is active.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class PropertiesFold : View
    {
        [SerializeField] private Button _foldButton;
        [SerializeField] private GameObject _propertyFields;

        /// <summary>
        /// The click listener is attached at injection time rather than in an Initialize method,
        /// and ShutDown removes it again.
        /// </summary>
        [Inject]
        public void Resolve()
        {
            AddListeners();
        }

        private void TogglePropertyVisibility()
        {
            _propertyFields.SetActive(!_propertyFields.activeSelf);
        }

        protected override void AddListeners()
        {
            _foldButton.onClick.AddListener(TogglePropertyVisibility);
        }

        protected override void RemoveListeners()
        {
            _foldButton.onClick.RemoveListener(TogglePropertyVisibility);
        }

        public override void ShutDown()
        {
            RemoveListeners();
        }
    }
}
