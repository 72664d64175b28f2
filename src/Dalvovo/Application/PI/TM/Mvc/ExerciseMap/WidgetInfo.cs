/*
 * Holds one map element's pose (position, rotation, scale) and, for an element with nodes, an
 * ordered list of node WidgetInfos whose positions are read back by index. Both constructors start
 * with identity rotation, unit scale and an empty node list; only the position differs.
 */
using System.Collections.Generic;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class WidgetInfo
    {
        public LocalElements ElementType => _elementType;
        private LocalElements _elementType;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        /// <summary>
        /// The list order is the index that GetNodePosition, InsertNode and RemoveNode use;
        /// inserting or removing shifts every later node's index by one.
        /// </summary>
        List<WidgetInfo> _nodePositions;

        public WidgetInfo(LocalElements elementType, Vector3 position)
        {
            _nodePositions = new List<WidgetInfo>();
            _elementType = elementType;
            this.position = position;
            this.rotation = Quaternion.identity;
            this.scale = Vector3.one;
        }

        public WidgetInfo(LocalElements elementType)
        {
            _nodePositions = new List<WidgetInfo>();
            _elementType = elementType;
            this.position = Vector3.zero;
            this.rotation = Quaternion.identity;
            this.scale = Vector3.one;
        }

        /// <summary>
        /// A node index that is negative or not below the node count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Vector3 GetNodePosition(short node)
        {
            return _nodePositions[node].position;
        }

        public void AddNode(WidgetInfo nodeTransform)
        {
            _nodePositions.Add(nodeTransform);
        }

        public void InsertNode(int pos, WidgetInfo nodeTransform)
        {
            _nodePositions.Insert(pos, nodeTransform);
        }

        public void RemoveNode(int pos)
        {
            _nodePositions.RemoveAt(pos);
        }


    }
}
