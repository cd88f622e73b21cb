/*
 * Tests the per-animal behaviours that BundleManager attaches from a theme's script library. The
 * constructor empties the world, copies script.dll and SharedLibrary.dll into the asset folder of
 * theme 90, creates one inactive object per animal and lets LoadModelBehaviorScript attach
 * behaviours. Each test then activates only the animals it needs with Show and steps game time
 * through Frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scripts.Behavior;
using UnityEngine;
using Xunit;

public class AnimalBehaviorTests
{
    readonly Dictionary<string, GameObject> models = new Dictionary<string, GameObject>();

    /// <summary>Each model gets its behaviour from the theme's script.dll, as BundleManager attaches it.</summary>
    public AnimalBehaviorTests()
    {
        Frames.Clear();
        var themeFolder = Path.Combine(ConfigScript.AssetPath, "90");
        Directory.CreateDirectory(themeFolder);
        foreach (var dll in new[] { "script.dll", "SharedLibrary.dll" })
            File.Copy(Path.Combine(Backend.Root, "stubs", "server", "files", dll), Path.Combine(themeFolder, dll), true);
        foreach (var animal in Scenes.Animals)
        {
            var model = new GameObject(animal);
            model.SetActive(false);
            models[animal] = model;
        }
        BundleManager.LoadModelBehaviorScript(models, new Theme { themeId = 90 });
    }

    GameObject Show(string animal)
    {
        models[animal].SetActive(true);
        return models[animal];
    }

    [Fact]
    public void EachAnimalGetsItsOwnBehaviourSetUpAndWalks()
    {
        // The behaviour's type name, lower-cased, must be the animal name plus "behavior"; for
        // example, bear needs a type named BearBehavior in any casing.
        Assert.All(models, m => Assert.Equal(m.Key + "behavior", m.Value.GetComponent<AnimalBehavior>().GetType().Name.ToLower()));

        foreach (var animal in Scenes.Animals) Show(animal);
        Frames.Run(0.5f, 0.1f);
        Assert.All(models.Values, m => Assert.True(m.transform.position.magnitude > 0.01f));

        var bear = models["bear"];
        var bird = models["bird"];
        var deer = models["deer"];

        Assert.Equal((500f, true, RigidbodyConstraints.FreezeRotation), (bear.GetComponent<Rigidbody>().mass, bear.GetComponent<Rigidbody>().useGravity, bear.GetComponent<Rigidbody>().constraints));
        Assert.Equal((0.3f, 2), (bear.GetComponent<CapsuleCollider>().height, bear.GetComponent<CapsuleCollider>().direction));
        Assert.Equal(new Vector3(2.1f, 2.1f, 2.1f), bear.transform.localScale);
        Assert.False(bird.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(CollisionDetectionMode.ContinuousDynamic, deer.GetComponent<Rigidbody>().collisionDetectionMode);
        Assert.Equal("Model", deer.tag);
    }

    [Fact]
    public void AnimalWalksForwardWithinItsSpeedRange()
    {
        var tiger = Show("tiger");
        // A yaw of -90 degrees turns forward from +z to -x, which is the walking direction the
        // last check expects.
        tiger.transform.eulerAngles = new Vector3(0, -90, 0);
        // The start position is read after one 0.1 s step, so only the following 2 s of walking
        // are measured.
        Engine.Step(0.1f);
        var start = tiger.transform.position;

        Frames.Run(2f, 0.1f);

        var moved = tiger.transform.position - start;
        // Distance over 2 s gives the speed, which must lie between 0.3 and 0.4 units per second,
        // give or take 0.001.
        Assert.InRange(moved.magnitude / 2f, 0.3f - 1e-3f, 0.4f + 1e-3f);
        Assert.True(moved.x < 0 && System.MathF.Abs(moved.z) < 1e-3f);
    }

    [Fact]
    public void GroundAnimalsAreClampedUprightAndBirdsOnlyLimited()
    {
        var wolf = Show("wolf");
        var eagle = Show("eagle");
        Engine.Step();

        wolf.transform.localRotation = Quaternion.Euler(25, 40, -15);
        eagle.transform.localRotation = Quaternion.Euler(60, 40, 10);
        Engine.Step();

        // The wolf loses pitch and roll and keeps its yaw, so (25, 40, -15) becomes (0, 40, 0);
        // the eagle keeps yaw and roll, but its pitch of 60 is limited to 30.
        Assert.Equal(new Vector3(0, 40, 0), Round(wolf.transform.localEulerAngles));
        Assert.Equal(new Vector3(30, 40, 10), Round(eagle.transform.localEulerAngles));
    }

    static Vector3 Round(Vector3 v) => new Vector3(System.MathF.Round(v.x), System.MathF.Round(v.y), System.MathF.Round(v.z));

    [Fact]
    public void AnimalPushedOutByQueueLeavesAfterItsCountdownAndIsDestroyed()
    {
        var queue = new GameObject("Queue").AddComponent<QueueControl>();
        queue.InitData(3f, 2f, 1);
        var first = Show("horse");
        var second = Show("goat");

        Assert.Equal(0f, queue.AddAnimalToQueue(first.GetComponent<IAnimal>()));
        Frames.Run(1f);
        var delay = queue.AddAnimalToQueue(second.GetComponent<IAnimal>());

        // With a limit of 1, the goat pushes out the horse 1 s after the horse arrived; 4 s fits
        // the 2 s left of the first InitData value 3 plus the second value 2.
        Assert.Equal(4f, delay, 1);
        Frames.Run(1.9f);
        // Destroyed objects compare equal to null, so the horse must still exist 1.9 s after the
        // goat came and be gone by 4.1 s.
        Assert.True(first != null);
        Frames.Run(2.2f);
        Assert.True(first == null);
        Assert.True(second != null);
    }
}
