using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// Map marker that shows an instance of a scene prefab under a spawn transform and resizes its
    /// collider to fit that instance.
    /// </summary>
    public class ObjectWidgetView : ElementWidgetView
    {
        #region Temporal Intances
        
        /// <summary>
        /// Temporal transform to hold the prefab.
        /// </summary>
        [Header("Object Widget Components")]
        [SerializeField] private Transform _spawnTransform;
        private GameObject _prefabInstance; 
        
        #endregion
        
        #region Get Methods

        /// <summary>
        /// Configures the widget with its initial settings and updates its visual and functional properties.
        /// </summary>
        public override void Configure(short widgetId, LocalElements element, Vector3 currentMapPosition, Sprite[] sprites, Camera camera, Vector3[] scales, GameObject prefab)
        {
            //Reset Instance if there is already an instance
            if (_prefabInstance != null)
            {
                // Allows the same widget to be reconfigured without leaving an earlier prefab copy
                // behind.
                Destroy(_prefabInstance);
                _prefabInstance = null;
            }
            
            base.Configure(widgetId, element, currentMapPosition, sprites, camera, scales);
            
            //Force the Visuals to be the min scale always.
            VisualParent.transform.localScale = WidgetMinScale;
            
            //Force the rotation to be flat
            WidgetOrientation = Quaternion.identity;
            
            // The prefab is put on Ignore Raycast, so map picking hits the widget collider instead
            // of the model's own colliders.
            _prefabInstance = Instantiate(prefab, _spawnTransform);
            _prefabInstance.transform.localRotation = Quaternion.identity;
            var ignoreLayer = LayerMask.NameToLayer("Ignore Raycast");
            SetLayerRecursively(_prefabInstance, ignoreLayer);
            RecalculatePrefabPosition();
            ConfigureGizmo();
            // The reset has to run after the prefab exists, because the collider sizing in the
            // override bails out while _prefabInstance is null.
            OnResetWidget(); // Force the widget to release its gizmos and integrer its rotation values properly.
            OnResetWidget(); // Force the widget to release its gizmos and integrer its rotation values properly.
        }
        
        public override void OnResetWidget()
        {
            base.OnResetWidget();

            if (_prefabInstance == null || CurrentCollider == null)
            {
                return;
            }

            bool hasRenderer;
            var combinedBounds = GetCombinedRendererBounds(_prefabInstance, out hasRenderer);
            // Uses the largest world-space dimension, so the collider is square in XZ. It falls
            // back to 1 when there are no renderers.
            var objectScale = hasRenderer ? Mathf.Max(combinedBounds.size.x, combinedBounds.size.y, combinedBounds.size.z) : 1f;

            // Calculate new collider size based on the largest object dimension and the widget scale
            CurrentCollider.size = new Vector3(objectScale / WidgetMinScale.x, 1f, objectScale / WidgetMinScale.z);
            CurrentCollider.center = Vector3.zero;

            // Lays the canvas flat on the map, facing up.
            WidgetCanvas.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        }

        public override void OnScale()
        {
            base.OnScale();
        }

        ///// Scaling
        /// <summary>
        /// Scales the widget based on input, configuration, and rotation.
        /// </summary>
        public override void UpdateScale(Vector3 mousePosition, float scaleAmount, bool rightScale, bool upScale)
        {
            if (_prefabInstance == null)
                return;

            // The base method reads WidgetPrefabObjectScale, so the value is seeded from the
            // instance's actual local scale first.
            WidgetPrefabObjectScale = _prefabInstance.transform.localScale; // Store the current scale.

            base.UpdateScale(mousePosition, scaleAmount, rightScale, upScale);

            // Apply the calculated scale to the prefab instance.
            _prefabInstance.transform.localScale = WidgetPrefabObjectScale;
            
            // Re-lifts the spawn point so the scaled model still rests on the map plane.
            RecalculatePrefabPosition();
        }
        
        ///// Rotation

        /// <summary>
        /// Rotates the widget and its children towards the mouse position.
        /// </summary>
        public override void UpdateRotation(Vector3 mousePosition)
        {
            base.UpdateRotation(mousePosition);
            //Spawn transform requires to rotate for the enemies that have animations and render.
            _spawnTransform.transform.localRotation = WidgetOrientation;
        }
        
        public override void InitializeRotation(Quaternion rotation)
        {
            base.InitializeRotation(rotation);
            _spawnTransform.transform.localRotation = WidgetOrientation;
        }

        public override void InitializeScale(Vector3 scale)
        {
            base.InitializeScale(scale);
            _prefabInstance.transform.localScale = WidgetPrefabObjectScale;
            RecalculatePrefabPosition();
        }

        public override void SaveWidgetInformation()
        {
            base.SaveWidgetInformation();
        }

        #endregion

        #region Private Methods

        private void ConfigureGizmo()
        {
            InitializeWidgetScale();
        }

        private void InitializeWidgetScale()
        {
            if (_prefabInstance == null || CurrentCollider == null)
                return;

            var renderer = _prefabInstance.GetComponent<Renderer>();
            if (renderer == null)
                return;
        }

        /// <summary>
        /// Recalculates the position of the prefab relative to the widget.
        /// Is use to get the bounds of the prefab and center it on its side in a the interactablesParent.
        /// </summary>
        private void RecalculatePrefabPosition()
        {
            // Get the bounds of the prefab instance.
            var renderer = _prefabInstance.GetComponent<Renderer>();
            if (renderer != null)
            {
                // Calculate the height (or relevant axis) of the prefab.
                var height = renderer.bounds.size.y / 2f;

                // Update the position of the parent object.
                _spawnTransform.localPosition = new Vector3(0f, height, 0f);
            }
            else
            {
                // Fallback: reset position if no renderer is found.
                _spawnTransform.localPosition = Vector3.zero;
            }

            // Reset the position of the prefab instance.
            _prefabInstance.transform.localPosition = Vector3.zero;
        }
        
        private void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (obj == null)
            {
                return;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                if (child == null)
                {
                    continue;
                }

                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
        
        private Bounds GetCombinedRendererBounds(GameObject obj, out bool hasRenderer)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();
            hasRenderer = false;
            // With no renderers the result is a zero-size box at the object's position, and
            // hasRenderer reports false.
            var bounds = new Bounds(obj.transform.position, Vector3.zero);

            foreach (var renderer in renderers)
            {
                if (!hasRenderer)
                {
                    bounds = renderer.bounds;
                    hasRenderer = true;
                }
                else
                {
                    bounds.Encapsulate(renderer.bounds);
                }
            }
            return bounds;
        }
        
        #endregion
    }
}
