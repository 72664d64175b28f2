/*
 * Switches a traffic vehicle's lights in two places at once. One is the Light components that an
 * instantiated VehicleLightDescriptor lists per light type; the other is a shader float on the
 * renderer material that uses the vehicle lights shader, written through a MaterialPropertyBlock.
 * _lightState holds the on/off state per type, and every setter goes through SetLightState, which
 * skips unchanged states, applies both effects, stores the new state and raises
 * onUpdateLightFromNetwork. Initialize, or InitializeClient with states from elsewhere, must
 * succeed before any setter has an effect. ShutDown turns the lights off and returns the component
 * to that uninitialized state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gley.UrbanSystem.Internal;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class TrafficVehicleLightsComponent : MonoBehaviour, IVehicleLightsComponent
    {
        /// <summary>
        /// One entry per light type, pairing the shader property it drives with its current state;
        /// it is an instance field, so each vehicle keeps its own states.
        /// </summary>
        readonly Dictionary<VehicleLightType, VehicleLightState> _lightState = new()
        {
            { VehicleLightType.Position, new VehicleLightState("_Position", false) },
            { VehicleLightType.Beams, new VehicleLightState("_Beams", false) },
            { VehicleLightType.Brake, new VehicleLightState("_Brakes", false) },
            { VehicleLightType.Backward, new VehicleLightState("_Back", false) },

            { VehicleLightType.BlinkLeft, new VehicleLightState("_LBlinker", false) },
            { VehicleLightType.BlinkRight, new VehicleLightState("_RBlinker", false) },
            { VehicleLightType.Warning, new VehicleLightState("_Warning", false) },
            
        };

        private bool _isInitialized = false;
        
        const string _SHADERNAME = "Fenbeto/Vehicle/Lights";
        
        /// <summary>
        /// Index of the lights material in the renderer's material array; -1 means not found.
        /// </summary>
        int _lightsMaterialIndex = -1;
        MaterialPropertyBlock _propertyBlock;

        /// <summary>
        /// Starts at Stop, so a first SetBlinker(Stop) returns early and changes nothing.
        /// </summary>
        private BlinkType _currentBlinkType = BlinkType.Stop;
        private VehicleLightDescriptor _lightsDescriptor;

        [SerializeField] private MeshRenderer _vehicleGraphic;
        [SerializeField] private VehicleLightDescriptor _lightsDescriptorPrefab;

        public Dictionary<VehicleLightType, VehicleLightState> LightState => _lightState;

        /// <summary>
        /// Raised after each applied change, with the light type as an int and its new state.
        /// </summary>
        public Action<int, bool>onUpdateLightFromNetwork;

        [ContextMenu("Initialize")]
        public void Initialize()
        {
            // On failure the component disables itself and stays uninitialized, so every later
            // setter returns at once.
            if (!InitializeLights())
            {
                enabled = false;
                return;
            }
            
            // Pushes the stored states, all off at this point, to the lights and the shader.
            SetDefaultLights(_lightState);
            _isInitialized = true;
        }

        /// <summary>
        /// Applies states received from elsewhere and keeps them as the stored _lightState, so
        /// later changes start from them.
        /// </summary>
        public void InitializeClient(Dictionary<VehicleLightType, VehicleLightState> initialLightState)
        {
            if (!InitializeLights())
            {
                enabled = false;
                return;
            }
            
            foreach (var lightState in initialLightState)
            {
                // A stored entry must exist for each incoming type, or the indexer throws; types
                // missing from the incoming states keep their stored value and are not applied
                // below.
                _lightState[lightState.Key].State = lightState.Value.State;
            }
            SetDefaultLights(initialLightState);
            _isInitialized = true;
        }

        private bool InitializeLights()
        {
            if (!TryConfigureGraphicComponents())
            {
                Debug.LogError($"[{this}] Can not find all graphics components");
                return false;
            }
            
            if (!GetLighsDescriptor())
            {
                Debug.LogWarning($"[{this}] VehicleLightDescriptor not asigned.");
                return false;
            }

            return true;
        }

        private bool TryConfigureGraphicComponents()
        { 
            if (_vehicleGraphic == null)
            {
                Debug.LogError($"[{this}] not asigned renderer");
                return false;
            }
             
            TryFindMaterialIndex();

            if (_lightsMaterialIndex == -1)
            {
                Debug.LogError($"[{this}] Material not found in any renderer.");
                enabled = false;
                return false;
            }
            
            _propertyBlock = new MaterialPropertyBlock();
            return true;
        }

        private void TryFindMaterialIndex()
        {
            Material[]materials = _vehicleGraphic.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                Material material = materials[i];
                if(material == null) continue;
                // Matched by exact shader name; if several materials match, the last index wins.
                if (material.shader.name == _SHADERNAME)
                {
                    _lightsMaterialIndex = i;
                }
            }
        }

        private bool GetLighsDescriptor()
        {
            if (_lightsDescriptorPrefab == null)
                return false;
            // Instantiated as a child of this vehicle, so it moves and is destroyed together with
            // it.
            _lightsDescriptor = Instantiate(_lightsDescriptorPrefab, transform);
            return _lightsDescriptor != null;
        }
        
        private void SetDefaultLights(Dictionary<VehicleLightType, VehicleLightState> initialLightState)
        {
            foreach (var lightState in initialLightState)
            {
                RunLight(lightState.Key, lightState.Value.State);
                RunEmission(lightState.Value, lightState.Value.State);
            }
        }

        public void DeactivateLights()
        {
            foreach (var lightState in _lightState)
            {
                if (lightState.Value.State)
                {
                    SetLightState(lightState.Key, false);
                }
            }
        }

        public void SetBlinker(BlinkType blinkType)
        {
            // Repeating the current blink type does nothing, even if a blinker light was changed
            // directly since.
            if (_currentBlinkType == blinkType) return;

            switch (blinkType)
            {
                // Stop turns off the left and right blinkers and the hazard lights.
                case BlinkType.Stop:
                    TurnOffIfActive(VehicleLightType.BlinkLeft);
                    TurnOffIfActive(VehicleLightType.BlinkRight);
                    TurnOffIfActive(VehicleLightType.Warning);
                    break;
                // Switching directly from one side to the other turns the first side off.
                case BlinkType.Left:
                    TurnOffIfActive(VehicleLightType.BlinkRight);
                    SetLightState(VehicleLightType.BlinkLeft, true);
                    break;
                case BlinkType.Right:
                    TurnOffIfActive(VehicleLightType.BlinkLeft);
                    SetLightState(VehicleLightType.BlinkRight, true);
                    break;
                // Starting the hazard lights leaves any side blinker as it is.
                case BlinkType.StartHazard:
                    SetLightState(VehicleLightType.Warning, true);
                    break;
                case BlinkType.StopHazard:
                    TurnOffIfActive(VehicleLightType.Warning);
                    break;
            }

            _currentBlinkType = blinkType;
        }

        private void TurnOffIfActive(VehicleLightType type)
        {
            if (_lightState.TryGetValue(type, out var value) && value.State)
            {
                SetLightState(type, false);
            }
        }

        public void SetBrakeLights(bool brake)
        {
            SetLightState(VehicleLightType.Brake, brake);
        }

        /// <summary>
        /// Beams and position lights are always switched together.
        /// </summary>
        public void SetMainLights(bool mainLights)
        {
            SetLightState(VehicleLightType.Beams, mainLights);
            SetLightState(VehicleLightType.Position, mainLights);
        }

        public void SetReverseLights(bool reverse)
        {
            SetLightState(VehicleLightType.Backward, reverse);
        }

        public void UpdateLights(float realtimeSinceStartup)
        {
            
        }

        public void SetLightStateClient(VehicleLightType type, bool newState)
        {
            // Forcing reapplies the effects and raises the event even when the stored state
            // already matches.
            SetLightState(type, newState, true);
        }
        
        private void SetLightState(VehicleLightType type, bool newState, bool forceRun = false)
        {
            if (!_isInitialized) return;

            if (!_lightState.TryGetValue(type, out var lightState))
            {
                Debug.LogError($"[{this}] VehicleLightState not defined for type: {type}");
                return;
            }

            // An unchanged state is skipped, so unless forced, the event fires only on real
            // changes.
            if (!forceRun && lightState.State == newState) return;
            
            RunLight(type, newState);
            RunEmission(lightState, newState);

            lightState.State = newState;

            // Changes made through SetLightStateClient raise the event as well.
            onUpdateLightFromNetwork?.Invoke((int)type, newState);
        }

        private void RunEmission(VehicleLightState vehicleLightState, bool enable)
        {
            // Null before initialization and after ShutDown, so emission calls do nothing then.
            if (_propertyBlock == null) return;

            // Reading the block first keeps the other values already set on it, and the index
            // limits the change to the lights material.
            _vehicleGraphic.GetPropertyBlock(_propertyBlock, _lightsMaterialIndex);
            _propertyBlock.SetFloat(vehicleLightState.ShaderKey, enable ? 1f : 0f);
            _vehicleGraphic.SetPropertyBlock(_propertyBlock, _lightsMaterialIndex);
        }

        private void RunLight(VehicleLightType type,bool enable)
        {
            // A type with no entry in the descriptor changes only the shader value.
            if(!_lightsDescriptor.lightEntries.TryGetValue(type, out var value)) return;
            value.ForEach(l => l.enabled = enable);
        }

        public void ShutDown()
        {
            // Lights are switched off first, while the descriptor and property block are still
            // present; later calls are ignored until the next initialization, which makes a new
            // descriptor.
            DeactivateLights();
            _isInitialized = false;
            if (_lightsDescriptor != null) Destroy(_lightsDescriptor.gameObject);
            _lightsDescriptor = null;
            _propertyBlock?.Clear();
            _propertyBlock = null;
            _lightsMaterialIndex = -1;
        }
    }
}
