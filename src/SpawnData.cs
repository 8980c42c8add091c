/*
 * An empty struct that holds no data.
 */
namespace Assets.Scripts.LevelDesign
{
    public struct SpawnData {}
}
