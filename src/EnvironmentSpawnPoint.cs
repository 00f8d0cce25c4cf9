/*
 * Places one environment prefab at this point. The instance copies the point's position and
 * rotation, then moves to a z depth chosen by effect kind so the kinds layer in a fixed order. It
 * also copies the point's local scale and is parented to the point. environmentObject keeps the
 * latest instance so subclasses can adjust it after base.Spawn.
 */
using UnityEngine;

public class EnvironmentSpawnPoint : MonoBehaviour
{
    [SerializeField]
    private EnvironmentEffectEnum environmentEffect;

    protected GameObject environmentObject;

    public EnvironmentEffectEnum EnvironmentEffect
    {
        get { return environmentEffect; }
    }

    public virtual void Spawn(GameObject prefab)
    {
        environmentObject = Instantiate(prefab, this.transform.position, this.transform.rotation);
        // A kind without a case here keeps the z of the spawn point itself.
        switch (environmentEffect)
        {
            case EnvironmentEffectEnum.Falling:
                CommonMethods.SetZToTransformPosition(environmentObject.transform, GlobalSettings.ZPositions.EnviroFalling);
            break;
            case EnvironmentEffectEnum.Static:
                CommonMethods.SetZToTransformPosition(environmentObject.transform, GlobalSettings.ZPositions.EnviroStatic);
            break;
            case EnvironmentEffectEnum.Flying:
                CommonMethods.SetZToTransformPosition(environmentObject.transform, GlobalSettings.ZPositions.EnviroFlying);
            break;
            case EnvironmentEffectEnum.Hanging:
                CommonMethods.SetZToTransformPosition(environmentObject.transform, GlobalSettings.ZPositions.EnviroHanging);
            break;
        }

        environmentObject.transform.localScale = this.transform.localScale;
        environmentObject.transform.parent = this.transform;
    }
}
