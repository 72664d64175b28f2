// Stand-in for JBooth.MicroVerseCore.RoadSystem (MicroVerse roads): the root of the scene's road
// meshes, with the template material of the roads and the material made for each mask texture
// (filled by the road pieces; kept at run time only).
using System.Collections.Generic;
using UnityEngine;

namespace JBooth.MicroVerseCore
{
    public class RoadSystem : MonoBehaviour
    {
        public Material templateMaterial;
        public Dictionary<Texture2D, Material> materialInstances = new Dictionary<Texture2D, Material>();
    }
}
