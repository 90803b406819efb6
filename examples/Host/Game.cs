// Registers the scene builders with the engine stand-in and starts a run.
using UnityEngine;

namespace Hopetown.Host
{
    public static class Game
    {
        /// <summary>Forgets all that ran before, registers the scenes and loads the first one.</summary>
        public static void Boot(string firstScene)
        {
            Engine.Reset();
            Engine.RegisterScene("StartScreen", StartScreenScene.Build);
            Engine.RegisterScene("MainScreen", MainScreenScene.Build);
            Engine.RegisterScene("Scene1", Scene1Scene.Build);
            Engine.RegisterScene("HomeScreen", HomeScreenScene.Build);
            Engine.LoadSceneNow(firstScene);
            Engine.Step();
        }
    }
}
