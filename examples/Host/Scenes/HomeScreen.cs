// HomeScreen, the family's home. Its own scripts are not in src/: here a floor and the kid
// (YKTextPlayer) who, once on the floor, hops forward with a spin on each press and release.
using UnityEngine;

namespace Hopetown.Host
{
    public static class HomeScreenScene
    {
        public static void Build()
        {
            Scenes.MainCamera();
            Transform canvas = MainScreenScene.Canvas(null);
            MainScreenScene.Gui(canvas, new Color(0, 0, 0, 0));
            // The family's hat picture (YKHat.ChangeMe, kept for this scene): its picture at child(0).
            GameObject hat = MainScreenScene.Ui(canvas, "Hat", 0, 600, typeof(YKHat));
            MainScreenScene.Ui(hat.transform, "Picture", 0, 0, typeof(UnityEngine.UI.Image))
                .GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create("hat", 160, 120);

            // The floor's top at y -7; it runs on far to the right, where the kid hops.
            GameObject floor = Scenes.Node(null, "Floor", new Vector3(40f, -7.5f, 0), typeof(BoxCollider2D));
            floor.layer = (int)YKEnum.LayerEnum.platform;
            floor.GetComponent<BoxCollider2D>().size = new Vector2(100f, 1f);
            MainScreenScene.Sprite(floor);

            // Comes in a little above the floor and lands on it; child "Body" is what spins.
            GameObject kid = Scenes.Node(null, "TextPlayer", new Vector3(-3.5f, -5.5f, 0), typeof(Rigidbody2D), typeof(BoxCollider2D));
            kid.layer = (int)YKEnum.LayerEnum.player;
            kid.tag = "Player";
            kid.GetComponent<Rigidbody2D>().gravityScale = 3f;
            kid.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            kid.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 1f);
            GameObject body = MainScreenScene.Sprite(Scenes.Node(kid.transform, "Body"));
            kid.AddComponent<YKTextPlayer>().rot = body.transform;
        }
    }
}
