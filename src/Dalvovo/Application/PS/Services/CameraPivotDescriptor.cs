/*
 * Holds an ordered pivot list on a GameObject; CameraPivotManager indexes it by position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [System.Serializable]
    public class CameraPivotDescriptor : MonoBehaviour
    {
        [SerializeField] public List<Pivot> pivots;
    }
}
