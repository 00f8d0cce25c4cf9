using UnityEngine;

/// <summary>
/// Dresses the level in the local avatar's look: the background pattern and the backdrop colour.
/// It must be in the scene with its references set, because SingletonV2 would otherwise create an
/// empty one.
/// </summary>
public class EnviroManager : SingletonV2<EnviroManager>
{
    [SerializeField] private PatternManager patternManager;
    [SerializeField] private Renderer background;

    /// <summary>
    /// The obstacles need nothing here: each tile reads them from PrefabReferences.AvatarBody when
    /// it is placed.
    /// </summary>
    public void SetEnviro(MaterialProperties patternProperties, Color backgroundColor, MaterialProperties obstaclesProperties)
    {
        patternManager.AdjustPatterns(patternProperties);
        background.material.color = backgroundColor;
    }
}
