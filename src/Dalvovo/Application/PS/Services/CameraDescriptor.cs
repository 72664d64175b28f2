/*
 * Pairs a camera with its role in a rig, plus a hidden name string used as its label.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class CameraDescriptor
    {
        [HideInInspector]
        public string name;
        public CameraRole role;
        [SerializeField] public Camera camera;
    }
}
