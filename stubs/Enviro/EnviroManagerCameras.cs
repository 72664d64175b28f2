// Stand-in for Enviro.EnviroManager (Enviro 3 sky and weather), its cameras: the live manager
// of the scene, the main camera it renders the sky for and the cameras added to it.
using System.Collections.Generic;
using UnityEngine;

namespace Enviro
{
    public partial class EnviroManager : MonoBehaviour
    {
        private readonly List<Camera> _additionalCameras = new List<Camera>();

        public static EnviroManager instance => FindObjectOfType<EnviroManager>();

        public Camera Camera;

        public void AddAdditionalCamera(Camera camera, bool addEffects) => _additionalCameras.Add(camera);
    }
}
