/*
 * Names the selectable sound effects, with Default as the zero value.
 */
using IxberelCommonTools;
using UnityEngine;

public enum SFXEnum
{
    Default,
    SFX_Shooting,
    SFX_Shooting2,
    SFX_8x8Dragon_Start,
    SFX_8x8Dragon_Engine,
}
