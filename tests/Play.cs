// Test helpers: a fresh start of the game through the example's host, with its own save folder, and
// a player's taps aimed at the target.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A new save folder with the given PlayerPrefs already stored, and a fresh engine.</summary>
    public static string Fresh(params (string key, int value)[] prefs)
    {
        Engine.Reset();
        string dir = Directory.CreateTempSubdirectory("game-test").FullName;
        Application.persistentDataPath = dir;
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        return dir;
    }

    /// <summary>Starts the game from scene 0, as launching the app does.</summary>
    public static GameMaster Start(Options o = null, params (string key, int value)[] prefs)
    {
        o = o ?? new Options();
        o.DataPath = Fresh(prefs);
        Host.Start(o);
        return Gm;
    }

    public static GameMaster Gm { get { return Find<GameMaster>(); } }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
    public static void Until(Func<bool> condition, float seconds = 10f, string what = "condition")
    {
        for (float t = 0; !condition(); t += Host.FrameLength)
        {
            Assert.True(t < seconds, what + " not reached in " + seconds + " s");
            Engine.Frame(Host.FrameLength);
        }
    }

    /// <summary>Until the scene was loaded again and its scripts have started.</summary>
    public static void NextScene(GameMaster old)
    {
        Until(() => Gm != old, 10f, "the next scene");
        Host.Wait(0.1f);
    }

    public static void NoErrors() { Assert.Empty(Engine.Errors); }

    public static WeaponController Weapon { get { return Gm.pc.GetComponentInChildren<WeaponController>(); } }

    public static float Angle { get { return Weapon.transform.localEulerAngles.z; } }

    static bool Aiming { get { return Gm.GetStatus() == GameMaster.GAME_STATUS.SHOOT_START && Gm.pc.status == PlayerController.PLAYER_STATUS.AIM; } }

    /// <summary>Until the hero aims and its target stands still on its floor.</summary>
    public static void WaitToAim()
    {
        Until(() => Aiming && (Gm.ec.status == PlayerController.PLAYER_STATUS.NONE || Gm.ec.status == PlayerController.PLAYER_STATUS.BACKSTEP), 15f, "aiming");
    }

    public static float AngleToTarget() { return Host.AimAngle(Weapon, Gm.ec); }

    /// <summary>
    /// Taps when the weapon points at the target: on the first upward swing (critical) while it lasts,
    /// else on the way down.
    /// </summary>
    public static void Shoot(bool critical = true)
    {
        WaitToAim();
        if (critical) Until(() => !Gm.pc.GetCritical() || Angle >= AngleToTarget() - 1f, 3f, "the first swing");
        if (!critical || !Gm.pc.GetCritical())
        {
            Until(() => Angle > 44f, 3f, "top of the swing");
            Until(() => Angle <= AngleToTarget() + 1f, 3f, "aim at the target");
        }
        Host.Tap();
    }

    /// <summary>Taps at the start of a swing, the weapon level with the hero's feet.</summary>
    public static void Miss()
    {
        Until(() => Aiming && Angle < 2f, 15f, "a low weapon");
        Host.Tap();
    }

    /// <summary>Plays the current stage: its mobs, then the boss until it dies.</summary>
    public static void ClearStage()
    {
        Gm.GameStart();
        for (int i = 0; i < Map.GetNowStage().mobCount; i++) Shoot();
        Until(() => Gm.GetStatus() == GameMaster.GAME_STATUS.BOSS_APPEAR, 5f, "the boss");
        while (Gm.GetStatus() != GameMaster.GAME_STATUS.STAGING)
        {
            Shoot(critical: false);
            Until(() => Gm.GetStatus() != GameMaster.GAME_STATUS.SHOOT_START, 1f, "the hit");
        }
    }
}
