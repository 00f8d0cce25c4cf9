/*
 * Holds an inspector-filled list pairing effect values with prefabs; the getter returns the list
 * itself, so any change a caller makes alters this component's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarEnvironment : MonoBehaviour
{
    [SerializeField]
    private List<EnvironmentEffect> avatarEnvironmentEffects;

    public List<EnvironmentEffect> GetEnvironmentEffets()
    {
        return avatarEnvironmentEffects;
    }

    [Serializable]
    public class EnvironmentEffect
    {
        public EnvironmentEffectEnum effectEnum;
        public GameObject prefab;
    }
}
