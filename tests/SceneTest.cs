/*
 * Builds a fresh game scene for each test on a reset static engine with a fixed random seed, and
 * steps simulated time in 0.05-second frames. Tests run one at a time because the engine's state
 * is static.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh game scene, the one the example builds, run through the stand-in's frame loop.
/// </summary>
public abstract class SceneTest
{
    protected const float Frame = 0.05f;
    protected readonly GameScene scene;

    protected SceneTest()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(3);
        scene = new GameScene();
    }

    protected void Run(float seconds)
    {
        // The small tolerance stops float rounding from adding an extra frame. For example, Run(1)
        // steps exactly 20 frames.
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>Steps until the condition holds; gives the seconds taken.</summary>
    protected float RunUntil(Func<bool> condition, float limit = 60f)
    {
        float t = 0;
        // The condition is checked before each step, so a condition already true returns 0. The
        // test fails once the limit is reached.
        for (; !condition(); t += Frame)
        {
            Assert.True(t < limit, "condition not reached in " + limit + " s");
            Engine.Step(Frame);
        }
        return t;
    }

    /// <summary>
    /// An inactive object drops out of Update, collider overlap and tag searches in the stub.
    /// </summary>
    protected static void Off(params Component[] parts)
    {
        foreach (Component part in parts)
        {
            part.gameObject.SetActive(false);
        }
    }

    protected GameObject OtherPlayer(Vector3 position)
    {
        GameObject other = new GameObject("Other player");
        other.tag = "Player";
        other.transform.position = position;
        other.AddComponent<PhotonView>().ownerId = 2;
        other.AddComponent<SphereCollider>();
        other.AddComponent<AudioSource>();
        other.AddComponent<PlayerController>();
        return other;
    }
}
