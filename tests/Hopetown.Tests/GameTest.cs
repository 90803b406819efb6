using System;
using System.Globalization;
using System.IO;
using Hopetown.Host;
using UnityEngine;
using Xunit;

namespace Hopetown.Tests
{
    /// <summary>
    /// The engine, PlayerPrefs.FilePath and UnityEngine.Random are static, so tests in this
    /// collection must run one at a time; run side by side, one test's Reset or seed would land in
    /// the middle of another.
    /// </summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    // Each test starts from a fresh engine, an empty save in its own file, and a seeded Random; it
    // fails if a script threw (the engine logs and goes on, as Unity does).
    [Collection("engine")]
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Engine.Reset();
            // A new file per test, named by a Guid, so no test reads a save that an earlier or
            // parallel run left behind.
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "hopetown-test-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.Reload();
            UnityEngine.Random.InitState(7);
        }

        public void Dispose()
        {
            // Errors are copied first and asserted last, so the engine is reset and the save file
            // deleted even when the assertion throws.
            Exception[] errors = Engine.Errors.ToArray();
            Engine.Reset();
            File.Delete(PlayerPrefs.FilePath);
            Assert.Empty(errors);
        }

        protected static YKFreeman Freeman { get { return YKPersistentSingleton<YKFreeman>.Instance; } }
        protected static YKGameManager GameManager { get { return YKGameManager.Instance; } }

        /// <summary>A host command, as typed; fails on the host's complaints.</summary>
        protected static string Do(string command)
        {
            string printed = Commands.Execute(command);
            // The host's complaints all begin with "unknown", "no " or "bad "; the printed text
            // becomes the failure message.
            Assert.False(printed.StartsWith("unknown") || printed.StartsWith("no ") || printed.StartsWith("bad "), printed);
            return printed;
        }

        /// <summary>Scene1 from the start, the player standing on the first platform.</summary>
        protected static void StartGame()
        {
            Game.Boot("Scene1");
            Do("wait 1.5");
            Assert.NotNull(GameManager.Player);
        }

        /// <summary>The hold (in seconds) that carries the standing player to the target x: the game's
        /// jump reaches (view width - 1) * hold / 1.5 units.</summary>
        protected static float HoldFor(float targetX)
        {
            float dx = targetX - GameManager.Player.transform.position.x;
            // Example: with a view width of 11 and dx = 5, hold = 5 * 1.5 / 10 = 0.75 s. The clamp
            // keeps it within the 0.05 to 1.5 s the game allows.
            return Mathf.Clamp(dx * 1.5f / (YKCameraController.CameraBoundsWidth - 1f), 0.05f, 1.5f);
        }

        /// <summary>
        /// Invariant culture, so the host always reads a '.' decimal point whatever the machine's
        /// culture is.
        /// </summary>
        protected static string F(float v) { return v.ToString("F3", CultureInfo.InvariantCulture); }

        // The hold that lands the standing player on the middle of the target's top (or dx from it): the
        // game's jump (YKPlayerController.velocityFunction) followed down to the target's height.
        protected static float HoldToLand(YKPlatform target, float dx = 0)
        {
            Vector3 from = GameManager.Player.transform.position;
            Vector3 to = target.GetPlatformCenter() + new Vector3(dx, 0, 0);
            float scale = GameManager.Player.GetComponent<Rigidbody2D>().gravityScale;
            float g = -Physics2D.gravity.y * scale;
            float lo = 0.05f, hi = 1.5f;
            // Bisection that assumes reach grows with hold. After 30 halvings the 1.45 s range is
            // far below one frame.
            for (int i = 0; i < 30; i++)
            {
                float hold = (lo + hi) / 2;
                float vy = 13.6f * (1 + hold);
                float vx = (YKCameraController.CameraBoundsWidth - 1) * hold / 1.5f * 10 * scale / 2 / vy;
                // A negative discriminant means the jump's apex never reaches the target's height.
                // Reach is then float.MinValue, which pushes the hold up.
                float disc = vy * vy - 2 * g * (to.y + 0.5f - from.y);
                // (vy + sqrt(disc)) / g is the later root, the time the player comes back down to
                // the target's height; reach is vx times that time.
                float reach = disc < 0 ? float.MinValue : vx * (vy + Mathf.Sqrt(disc)) / g;
                if (reach < to.x - from.x) lo = hold; else hi = hold;
            }
            return (lo + hi) / 2 + 1f / 60; // the press frame itself does not count
        }

        /// <summary>Jumps to the centre of the next platform and lets the landing settle.</summary>
        protected static void JumpToNext()
        {
            Do("hold " + F(HoldFor(GameManager.NextPlatform.GetPlatformCenter().x)));
            Do("wait 2");
        }
    }
}
