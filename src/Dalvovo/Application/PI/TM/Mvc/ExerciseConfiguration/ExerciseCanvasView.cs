/*
 * Editor canvas that builds one container per exercise element. On the create-element signal it
 * records the element in the controller and instantiates a container, whose content prefab is
 * looked up by element kind. On the exit signal it removes its listeners, clears the controller's
 * element list and destroys itself.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class ExerciseCanvasView : View
    {
        [SerializeField] private GameObject _elementContainerPrefab;

        [SerializeField] private SerializableDictionary<LocalElements, GameObject> _prefabDictionary;

        private IObjectResolver _objectResolver;
        private ExerciseConfigurationController _controller;

        [Inject]
        public void Resolve(IObjectResolver objectResolver, ExerciseConfigurationController controller)
        {
            _controller = controller;
            _objectResolver = objectResolver;
        }

        public override void Initialize()
        {
            AddListeners();
        }

        public override void ShutDown()
        {
            RemoveListeners();
            _controller.RemoveElementList();
            Destroy(gameObject);
        }

        protected override void AddListeners()
        {
            SignalHub.GetSignal<CreateElementSignal>().AddListener(CreateElement);
            SignalHub.GetSignal<ExitTMEditorSignal>().AddListener(ShutDown);
        }

        protected override void RemoveListeners()
        {
            SignalHub.GetSignal<CreateElementSignal>().RemoveListener(CreateElement);
            SignalHub.GetSignal<ExitTMEditorSignal>().RemoveListener(ShutDown);
        }

        /// <summary>
        /// The controller is updated before the container is built. The container is instantiated
        /// through the resolver, so its injected fields are filled before Initialize, and the
        /// prefab index goes only to the controller.
        /// </summary>
        private void CreateElement(LocalElements element, short elementID, int prefabIndex)
        {
            _controller.CreateElement(element, elementID, prefabIndex);
            var elementContainer = _objectResolver.Instantiate(_elementContainerPrefab, this.transform);
            elementContainer.GetComponent<ElementContainerView>().Initialize(elementID, element,
                _prefabDictionary[element]);
        }
    }
}
