using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// One spawn pivot as the pivot XML keeps it: its spawn point index, field of view, name and
    /// pose local to its parent.
    /// </summary>
    public class PivotDescriptor
    {
        public int id;
        public float fov;
        public string label;
        public Vector3 position;
        public Vector3 rotation;

        public PivotDescriptor() { }

        public PivotDescriptor(int id, float fov, string label, Vector3 localPosition, Vector3 localEulerRotation)
        {
            this.id = id;
            this.fov = fov;
            this.label = label;
            position = localPosition;
            rotation = localEulerRotation;
        }

        public Vector3 GetPosition() => position;

        public Vector3 GetRotationEuler() => rotation;

        public Quaternion GetRotationQuaterion() => Quaternion.Euler(rotation);
    }
}
