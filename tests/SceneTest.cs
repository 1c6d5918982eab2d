using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a new level, fed and run the way the example does.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit builds one instance per test, so every test gets a new level.
    /// </summary>
    protected readonly Level level = new();
    protected Transform Player => level.Player.transform;
    protected T Of<T>(GameObject obj) where T : class => obj.GetComponent<T>();

    protected void Place(float x, float z)
    {
        // -0.05 is the height the player rests at on the floor, and three frames let the scene
        // settle.
        Player.position = new Vector3(x, -0.05f, z);
        level.Run("x3");
    }
}
