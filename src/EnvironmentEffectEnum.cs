/*
 * Four kinds of environment effect movement: falling, static, flying and hanging.
 */
using UnityEngine;

public enum EnvironmentEffectEnum
{
    Falling,
    Static,
    Flying,
    Hanging
}
