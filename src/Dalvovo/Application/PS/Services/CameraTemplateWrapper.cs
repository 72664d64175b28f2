/*
 * Empty marker component; LogicCamera clones its GameObject once for each simulation camera.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class CameraTemplateWrapper : MonoBehaviour
    {
    }
}
