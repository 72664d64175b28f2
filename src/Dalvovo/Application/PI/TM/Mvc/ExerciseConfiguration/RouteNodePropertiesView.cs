/*
 * Properties panel for one node of a route, holding the node's initial speed. Panels start hidden,
 * and only the one whose element and node IDs match the selected widget is shown. Node IDs are
 * positions in the route, so when a node is inserted or removed each panel of the same route
 * shifts its own ID to stay aligned. The speed is sent to the controller under the current IDs.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using TMPro;
using VContainer;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class RouteNodePropertiesView : View
    {
        [UnityEngine.SerializeField] private TMP_Text _idText;
        [UnityEngine.SerializeField] private TMP_InputField _initialSpeed;

        private short _elementID;
        private short _nodeID;

        private ExerciseConfigurationController _controller;

        [Inject]
        public void Resolve(ExerciseConfigurationController controller)
        {
            this._controller = controller;
        }

        /// <summary>
        /// Listeners are added before the IDs are set. Only this overload sets the panel up; the
        /// parameterless Initialize does nothing.
        /// </summary>
        public void Initialize(short elementID, short nodeID)
        {
            AddListeners();
            _elementID = elementID;
            
            _nodeID = nodeID;
            _idText.text = $"{_nodeID}";
            gameObject.SetActive(false); // Los RouteNodes existen pero no son visibles hasta que lo sean  
        }

        public override void Initialize()
        {
        }

        public override void ShutDown()
        {
            RemoveListeners();
        }


        protected override void AddListeners()
        {
            _initialSpeed.onEndEdit.AddListener(OnChangeInitialSpeed);
            SignalHub.GetSignal<SelectWidgetSignal>().AddListener(SelectRouteNode);
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().AddListener(UpdateNodeID);
            SignalHub.GetSignal<RemoveVisualRouteNodeSignal>().AddListener(RemoveRouteNode);
            SignalHub.GetSignal<LoadSecondaryPropertiesFromSaveSignal>().AddListener(LoadSpeedFromSave);
        }

        protected override void RemoveListeners()
        {
            _initialSpeed.onEndEdit.RemoveAllListeners();
            SignalHub.GetSignal<SelectWidgetSignal>().RemoveListener(SelectRouteNode);
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().RemoveListener(UpdateNodeID);
            SignalHub.GetSignal<RemoveVisualRouteNodeSignal>().RemoveListener(RemoveRouteNode);
            SignalHub.GetSignal<LoadSecondaryPropertiesFromSaveSignal>().RemoveListener(LoadSpeedFromSave);
        }

        /// <summary>
        /// Funcionalidad que solo mostrara la Route que este seleccionada en el mapa. 
        /// </summary>
        private void SelectRouteNode(short elementID, short nodeID)
        {
            // Selecting another node, or any node of another element, hides this panel.
            if (elementID == _elementID && nodeID == _nodeID)
                gameObject.SetActive(true);
            else
                gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Elimina un RouteNode y los RouteNodes Superiores reajustan el ID  
        /// </summary>
        private void RemoveRouteNode(short elementID, short nodeID)
        {
            
            if(elementID == _elementID && nodeID == _nodeID)
            {
                ShutDown();
                Destroy(gameObject);
                return;
            }
                                
            // Example: with nodes 0, 1 and 2, removing node 1 destroys panel 1 and renumbers panel
            // 2 to 1, while panel 0 keeps its ID.
            if (elementID == _elementID && nodeID < _nodeID)
            {
                _nodeID--;
                _idText.text = $"{_nodeID}";
            }
        }
        
        /// <summary>
        /// Tiene en cuenta si se ha agregado un routeNode.
        /// </summary>
        private void UpdateNodeID(short elementID, short nodeID)
        {
            // Panels at or after the inserted position move up one: inserting at 1 turns 1 into 2
            // and 2 into 3, freeing ID 1 for the new node's panel.
            if (elementID == _elementID && nodeID <= _nodeID)
            {
                _nodeID++;
                _idText.text = $"{_nodeID}";
            }
        }

        /// <summary>
        /// Each node panel hears every saved node property, so it ignores those of other elements
        /// and nodes.
        /// </summary>
        private void LoadSpeedFromSave(short elementID, short nodeID, IndividualProperty property)
        {
            if (elementID != _elementID || nodeID != _nodeID)
                return;

            // The text is set without notify, and the value is then pushed once through
            // OnChangeInitialSpeed, so a loaded speed reaches the controller just as an edited one
            // does.
            _initialSpeed.SetTextWithoutNotify(property.value);
            OnChangeInitialSpeed(property.value);
        }

        /// <summary>
        /// The speed goes to the controller as the entered text, unparsed, under the node's current
        /// ID.
        /// </summary>
        private void OnChangeInitialSpeed(string value)
        {
            _controller.UpdateSecondaryProperty(_elementID, _nodeID, TMPropertyEnum.Speed, value);
        }
    }
}
