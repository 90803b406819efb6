// StartScreen, the first scene: the logo screen that fades in, waits and loads MainScreen. It holds the
// persistent object (YKFreeman, the save, and YKSoundManager) that stays for the whole run.
using UnityEngine;

namespace Hopetown.Host
{
    public static class StartScreenScene
    {
        public static void Build()
        {
            // Both singletons call DontDestroyOnLoad on their object in Awake.
            Scenes.Node(null, "Freeman", typeof(YKFreeman), typeof(YKSoundManager));
            Scenes.MainCamera();
            Transform canvas = MainScreenScene.Canvas(null);
            MainScreenScene.Ui(canvas, "Logo", 0, 200, typeof(UnityEngine.UI.Image));
            MainScreenScene.Gui(canvas, Color.black);

            YKStartScreen start = Scenes.Node(null, "StartScreen", typeof(YKStartScreen)).GetComponent<YKStartScreen>();
            start.FirstLevel = "MainScreen";
            start.CurrentLevel = "StartScreen";
            start.AutoSkipDelay = 1.5f; // MainScreen loads at 2.1 s and answers from 2.6 s on
        }
    }
}
