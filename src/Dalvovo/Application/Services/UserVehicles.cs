/*
 * Lists the user vehicles; Visual comes first, so it is the default value 0.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dalvovo.Application.Services
{
    public enum UserVehicles
    {
        Visual,
        Dragon8x8,
        CitroenC4
    }
}
