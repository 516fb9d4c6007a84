using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as example/ does, with a save file of the tests' own.</summary>
public abstract class Play
{
    protected Play()
    {
        Host.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "healer-tests-prefs.txt");
        File.Delete(PlayerPrefs.path);
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    /// <summary>A new run of the program: everything goes, the save file stays.</summary>
    protected static void Restart()
    {
        Host.Reset();
        Program.Start();
    }

    /// <summary>Taps play in the menu and waits for the Game scene.</summary>
    protected static GameManager StartGame()
    {
        Find<LevelManager>().LoadLevel("Game");
        Wait(2.7f);
        return Find<GameManager>();
    }

    /// <summary>Stops the enemies, so only what a test does touches the party.</summary>
    protected static void PauseEnemies(GameManager gm)
    {
        gm.enemies.ForEach(e => e.Pause());
    }

    protected static void KillEnemies(GameManager gm)
    {
        foreach (Enemy e in gm.enemies.ToArray())
        {
            e.ModifyHealth(-100000);
        }
        // One frame for the next wave to spawn, one for its Start.
        Wait(2f / 30f);
    }

    /// <summary>Plays on to the next boss wave.</summary>
    protected static Boss ReachBoss(GameManager gm)
    {
        gm.wave = 5 * (gm.wave / 5) + 4;
        KillEnemies(gm);
        return gm.boss;
    }

    protected static int Active(string name)
    {
        int count = 0;
        foreach (GameObject go in Host.Objects)
        {
            count += go.activeInHierarchy && go.name == name ? 1 : 0;
        }
        return count;
    }
}
