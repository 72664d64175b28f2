using System;
using UnityEngine;
namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Asset that pairs a VehicleComponents id with the PieceCollection used to build that
    /// component.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "UserVehicleComponent", menuName = "ScriptableObjects/UserVehicleComponent", order = 1)]
    public class VehicleComponent : ScriptableObject
    {
        public VehicleComponents id;
        [SerializeField] private PieceCollection _pieceCollection;
        public PieceCollection PieceCollection => _pieceCollection;


    }
}
