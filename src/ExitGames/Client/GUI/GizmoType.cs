/*
 * Names four gizmo shapes, a wire or solid sphere or cube, with WireSphere as the default value.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
