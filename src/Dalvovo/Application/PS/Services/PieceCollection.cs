using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The pieces a vehicle component adds to a vehicle: one prefab per piece type.
    /// </summary>
    [Serializable]
    public class PieceCollection
    {
        [SerializeField] private SerializableDictionary<PieceType, GameObject> _pieces = new SerializableDictionary<PieceType, GameObject>();

        public SerializableDictionary<PieceType, GameObject> Pieces => _pieces;
    }
}
