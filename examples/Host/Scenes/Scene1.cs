// Scene1, the game: the camera, YKGameManager with its prefabs (player, crab player, 15 platforms,
// flowers, hurts, monsters, weather), the background shadows, the GUI with the result panel and
// YKPushAch. Only what the scripts look up: child indexes, names, tags, layers, array lengths.
using System;
using UnityEngine;
using UnityEngine.UI;
using YKEnum;

namespace Hopetown.Host
{
    /// <summary>
    /// Builds the game scene by making objects through the Scenes and Engine helpers and wiring
    /// them into the fields of YKGameManager, its weather and cloud components, YKShadowManager and
    /// YKGUIManager. Build runs top to bottom: it sets the shadow layer's collisions, makes the
    /// camera with its background and hint holders, the manager, the GUI through BuildGui, and the
    /// shadow manager, then fills every prefab field with templates from the small factories below.
    /// BuildGui hands the result panel and the first ads alert back through out parameters, so it
    /// must run before the manager fields that take them. The factories share Prefab, Sprite and
    /// Box, and Ui and Label place RectTransform children in canvas pixels.
    /// </summary>
    public static class Scene1Scene
    {
        /// <summary>
        /// Layer numbers come from LayerEnum, so these objects sit on the layers the scripts test;
        /// prefabs built with layer 0 stay on the default layer.
        /// </summary>
        const int PlayerLayer = (int)LayerEnum.player;
        const int PlatformLayer = (int)LayerEnum.platform;
        const int MonsterLayer = (int)LayerEnum.rightMonster;
        const int ShadowLayer = (int)LayerEnum.darkSeal;
        const int BodyLayer = (int)LayerEnum.prophet;
        const int ChestLayer = (int)LayerEnum.chestBox;

        public static void Build()
        {
            // The project's layer matrix: the background shadows touch only each other.
            for (int layer = 0; layer < 32; layer++)
            {
                // The loop covers all 32 layers and passes true every time but once: for layer 0
                // the call ignores shadow-versus-default contacts, and only when layer equals
                // ShadowLayer does it pass false and keep shadow-with-shadow contacts.
                Physics2D.IgnoreLayerCollision(ShadowLayer, layer, layer != ShadowLayer);
            }

            Camera cam = Scenes.MainCamera();
            cam.gameObject.AddComponent<YKCameraController>();
            // The background goes along with the view; the shadows drift slower inside it (parallax).
            Transform background = Scenes.Node(cam.transform, "Background", new Vector3(0, 0, 10)).transform;
            // Both sky sprites sit at the background's own origin, which is 10 units along z from
            // the camera.
            Sprite(Scenes.Node(background, "Sky"));
            Sprite(Scenes.Node(background, "SunSky"));
            // Hints hangs off the camera at y 2, so the hint sprites keep their place on screen
            // wherever the camera goes.
            Transform hints = Scenes.Node(cam.transform, "Hints", new Vector3(0, 2, 10)).transform;

            // The game manager first: its Start turns on the score refresh that YKGUIManager.Start runs.
            GameObject manager = Scenes.Node(null, "GameManager", typeof(AudioSource), typeof(YKRain),
                typeof(YKCloudManager), typeof(YKSnow), typeof(YKGameManager));
            YKGameManager game = manager.GetComponent<YKGameManager>();
            // BuildGui creates the canvas with YKGUIManager after the manager object already
            // exists, and fills resultPanel and adsAlert for the fields set further down.
            BuildGui(out Transform resultPanel, out Transform adsAlert);
            GameObject shadows = Scenes.Node(null, "ShadowManager", typeof(YKShadowManager));

            // One AudioSource on the manager serves the rain: it loops and waits to be played, and
            // Scenes.Silent with a count of 1 gives a one-element array, hence the [0].
            AudioSource rain = manager.GetComponent<AudioSource>();
            rain.clip = Scenes.Silent("rain", 1)[0];
            rain.loop = true;
            rain.playOnAwake = false;
            YKRain rainMaker = manager.GetComponent<YKRain>();
            // Each Point call makes its own sprite template with the point component, so three
            // rain sizes and eight snow sizes are separate prefabs.
            rainMaker.RainPointPerfabS = Point<YKRainPoint>("RainPointS");
            rainMaker.RainPointPerfabM = Point<YKRainPoint>("RainPointM");
            rainMaker.RainPointPerfabL = Point<YKRainPoint>("RainPointL");
            YKSnow snow = manager.GetComponent<YKSnow>();
            snow.SnowPointPerfabS = Point<YKSnowPoint>("SnowPointS");
            snow.SnowPointPerfabM = Point<YKSnowPoint>("SnowPointM");
            snow.SnowPointPerfabL = Point<YKSnowPoint>("SnowPointL");
            snow.SnowPointPerfabLL = Point<YKSnowPoint>("SnowPointLL");
            snow.SnowPointPerfabSB = Point<YKSnowPoint>("SnowPointSB");
            snow.SnowPointPerfabMB = Point<YKSnowPoint>("SnowPointMB");
            snow.SnowPointPerfabLB = Point<YKSnowPoint>("SnowPointLB");
            snow.SnowPointPerfabLLB = Point<YKSnowPoint>("SnowPointLLB");
            manager.GetComponent<YKCloudManager>().CloudPerfab = new[] { Prefab("Cloud0", 0, true), Prefab("Cloud1", 0, true) };

            game.GameState = GameState.easy;
            game.SoundClip = Scenes.Silent("sound", 19);
            // 21 hat sprites, the same count as PlayerAllHat on the home screen's kid.
            game.PlayerAllHat = Scenes.Blanks("hat", 21);
            game.allGiftPic = Scenes.Blanks("gift", 33);
            // These level names have to match the names given to Engine.RegisterScene in
            // Game.Boot, or the scene switch finds nothing to load.
            game.RespawnerLevel = "MainScreen";
            game.CurrentLevel = "Scene1";
            game.HomeLevel = "HomeScreen";
            game.Background = background;
            game.PlatformCollection = Scenes.Node(null, "PlatformCollection").transform;
            game.GiftBoxBornPos = Scenes.Node(null, "GiftBoxBornPos", new Vector3(0, 3, 0)).transform;
            // The result panel serves as HiddenBoxRoom; it comes from BuildGui already inactive.
            game.HiddenBoxRoom = resultPanel;
            game.FirstAdsAlertTrans = adsAlert;
            game.OpenGiftAlertTrans = Hint(hints, "OpenGiftAlert");
            // Hand is nested inside OpenGiftAlert, so it is its child 0 and goes wherever the
            // alert goes.
            Hint(game.OpenGiftAlertTrans, "Hand");
            game.FirstTapJumpTrans = Hint(hints, "FirstTapJump");
            game.FirstGetMonsterTrans = Hint(hints, "FirstGetMonster");
            game.FirstMeetGrassTrans = Hint(hints, "FirstMeetGrass");
            game.FirstFlyTeachTrans = Hint(hints, "FirstFlyTeach");

            game.PlayerPrefab = Player("Player", false);
            game.CrabPlayerPerfab = Player("MonsterCrabPlayer", true);
            // Fifteen widths: entry i becomes PlatformType i and the template "Platform" + (i +
            // 1), so the array order is the type order.
            float[] widths = { 3.8f, 3.4f, 3f, 2.8f, 3.2f, 2.6f, 2f, 1.8f, 1.6f, 2f, 1.8f, 1.6f, 2f, 1.8f, 1.6f };
            game.PlatformPerfab = new YKPlatform[widths.Length];
            for (int i = 0; i < widths.Length; i++)
            {
                game.PlatformPerfab[i] = Platform(i, widths[i]);
            }
            // Red flowers (coins) first, the three green ones (green coins) last: see YKPlatform.RandomFlowerType.
            game.FlowerPerfab = new[]
            {
                Flower(null, "FlowerRed", true, 1), Flower(null, "FlowerRedTwin", true, 2), Flower(null, "FlowerRedBig", true, 3),
                Flower(null, "FlowerGreen", false, 1), Flower(null, "FlowerGreenTwin", false, 2), Flower(null, "FlowerGreenBig", false, 3),
            };
            game.GrassCollectionPerfab = new[] { GrassCollection("GrassCollection0"), GrassCollection("GrassCollection1") };
            game.HurtPerfab = new[] { Hurt("Thorn"), Hurt("Stone") };

            game.MonsterGrassPerfab = Monster<YKMonsterGrass>("MonsterGrass", MonsterType.monsterGrass, "Body");
            game.MonsterMosquitoPerfab = Monster<YKMonsterMosquito>("MonsterMosquito", MonsterType.monsterMos, "Talk", "Wing", "Body");
            game.MonsterGrabPerfab = Monster<YKMonsterCrab>("MonsterCrab", MonsterType.monsterCrab, "body", "eye", "foot");
            game.MonsterGrabPerfab.gameObject.AddComponent<Rigidbody2D>().gravityScale = 1.5f; // YKMonsterCrab.JumpOut aims with a gravity of 15
            // Find looks the name up exactly as Monster created it, lowercase "foot"; a different
            // spelling there would make this null.
            GameObject foot = game.MonsterGrabPerfab.transform.Find("foot").gameObject;
            foot.layer = BodyLayer; // stands on platforms, the player goes through (YKPlayerController ignores prophet)
            // Not a trigger, so the foot is a solid box that rests on platforms.
            Box(foot, 0.8f, 0.4f, false);
            game.MonsterFlyPerfab = Monster<YKMonsterFly>("MonsterFly", MonsterType.monsterFly, "Body", "Wing");
            game.MonsterSnailPerfab = Monster<YKMonsterSnail>("MonsterSnail", MonsterType.monsterSnail, "Body");
            game.MonsterSnailPerfab.gameObject.AddComponent<Animator>();
            game.MonsterSnowPerfab = Monster<YKMonsterSnow>("MonsterSnow", MonsterType.monsterSnow, "Talk", "Shadow", "Body");
            // Offsets for the snow monster; the mosquito follower further down uses its own 0.7
            // and 0.8.
            game.MonsterSnowPerfab.OffsetX = -0.9f;
            game.MonsterSnowPerfab.OffsetY = 0.9f;
            game.MonsterBaDaPerfab = Monster<YKMonsterBaDa>("MonsterBaDa", MonsterType.monsterBada, "Seat", "fly", "body");
            game.MonsterBaDaPerfab.flyAniSprite = Scenes.Blanks("badaFly", 2);
            game.MonsterBaDaPerfab.flyBodySprite = Scenes.Blanks("badaBody", 2);
            // The rescue BaDa: the fallen player is carried at its child(0).
            game.BadaSavePerfab = Prefab("BadaSave", 0, true);
            Scenes.Node(game.BadaSavePerfab.transform, "Seat", new Vector3(0, 0.7f, 0));
            Sprite(Scenes.Node(game.BadaSavePerfab.transform, "fly"));
            YKMonsterMosFollow follow = Prefab("MonsterMosFollow", 0, true).AddComponent<YKMonsterMosFollow>();
            follow.InGameScene = true;
            follow.OffsetX = 0.7f;
            follow.OffsetY = 0.8f;
            game.MonsterFlowPerfab = follow;

            // The talk box: children 2.. are the words, child 0 the heart of a monster that enjoys the talk.
            game.DialoguePerfab = Prefab("Dialogue", 0, false);
            for (int i = 0; i < 6; i++)
            {
                // Six children come out of the loop: index 0 "Heart", then "Word1" to "Word5" at
                // indexes 1 to 5.
                Sprite(Scenes.Node(game.DialoguePerfab.transform, i == 0 ? "Heart" : "Word" + i));
            }
            game.LifePerfab = Prefab("Life", 0, true).AddComponent<YKLife>();
            game.DefinePerfab = Prefab("Define", 0, true).AddComponent<YKDefine>();
            game.BulletPerfab = Prefab("Bullet", 0, true).AddComponent<YKBullet>();
            GameObject gift = Prefab("AdsGift", ChestLayer, true);
            // A 1.2 by 1.2 trigger, larger than the 0.8 box of the home screen's gift.
            Box(gift, 1.2f, 1.2f, true);
            game.AdsGiftPerfab = gift.AddComponent<YKAdsGift>();

            YKShadowManager shadow = shadows.GetComponent<YKShadowManager>();
            shadow.ShadowPlatformsPerfab = new[] { ShadowPlatform(0, 3f), ShadowPlatform(1, 4f), ShadowPlatform(2, 2.5f) };
            shadow.ShadowCloudsPerfab = new[]
            {
                Prefab("ShadowCloud0", ShadowLayer, true).AddComponent<YKShadowCloud>(),
                Prefab("ShadowCloud1", ShadowLayer, true).AddComponent<YKShadowCloud>(),
            };
            GameObject shadowPlayer = Prefab("ShadowPlayer", ShadowLayer, true);
            // Rotation is frozen only, so the shadow kid can move under physics, unlike the home
            // screen's shadow player whose position is frozen.
            shadowPlayer.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            shadowPlayer.AddComponent<CircleCollider2D>().radius = 0.5f;
            shadow.ShadowPlayerPerfab = shadowPlayer.AddComponent<YKShadowPlayer>();
            // The panel is handed to Scenes.Panel only here, after every field that points at it
            // has been set.
            Scenes.Panel(resultPanel.gameObject);
        }

        // ---- the GUI ------------------------------------------------------------------------------

        static void BuildGui(out Transform resultPanel, out Transform adsAlert)
        {
            // Children made later in this method are later siblings and draw over earlier ones, so
            // the order below is also the drawing order.
            Transform canvas = Scenes.Node(null, "Canvas", typeof(RectTransform), typeof(YKGUIManager)).transform;
            YKGUIManager gui = canvas.GetComponent<YKGUIManager>();
            gui.Light = Ui(canvas, "Light", 0, 0, typeof(Image)).GetComponent<Image>();
            gui.Light.color = new Color(0, 0, 0, 0);
            gui.Point = Label(canvas, "Point", "0", 0, 800);
            gui.Coin = Label(canvas, "Coin", "0", -400, 900);
            gui.CoinGreen = Label(canvas, "CoinGreen", "0", -200, 900);
            gui.CoinGem = Label(canvas, "CoinGem", "0", 0, 900);
            GameObject coinAdd = Ui(canvas, "CoinAdd", -200, 820, typeof(CanvasGroup));
            gui.CoinAdd = coinAdd.GetComponent<CanvasGroup>();
            // The coin pop-up starts both transparent and inactive, as on the home screen.
            gui.CoinAdd.alpha = 0;
            Label(coinAdd.transform, "Text", "", 0, 0);
            coinAdd.SetActive(false);
            // Five boxes slide out of the corner, child 5 the arrow that turns.
            gui.BoxCollection = Ui(canvas, "BoxCollection", 440, -800).transform;
            for (int i = 0; i < 5; i++)
            {
                // All five boxes and the arrow start at the collection's origin, 440 and -800
                // pixels from the canvas centre.
                Ui(gui.BoxCollection, "Box" + i, 0, 0, typeof(Image));
            }
            Ui(gui.BoxCollection, "Arrow", 0, 0, typeof(Image));

            // Achievement banners rise from the bottom edge.
            YKPushAch push = Ui(canvas, "PushAch", 0, -960, typeof(YKPushAch)).GetComponent<YKPushAch>();
            push.sprites = Scenes.Blanks("ach", 29);
            // AchItem is a template with a CanvasGroup root and an Icon image at child 0.
            push.achItemPerfab = Engine.CreateTemplate("AchItem", typeof(RectTransform), typeof(CanvasGroup));
            Ui(push.achItemPerfab.transform, "Icon", 0, 0, typeof(Image));

            adsAlert = Ui(canvas, "FirstAdsAlert", 0, -300, typeof(CanvasGroup)).transform;
            adsAlert.GetComponent<CanvasGroup>().alpha = 0;
            GameObject resultFader = Ui(canvas, "ResultFader", 0, 0, typeof(Image));
            resultFader.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            resultFader.SetActive(false);
            gui.ResultFader = resultFader.GetComponent<Image>();
            // Built after ResultFader and before both faders, so the panel covers the game GUI but
            // Fader and Fader2 still cover it.
            resultPanel = BuildResultPanel(canvas);
            gui.Fader = Ui(canvas, "Fader", 0, 0, typeof(Image)).GetComponent<Image>();
            // Fader is the last sibling but one and starts opaque black, so the scene opens
            // covered.
            gui.Fader.color = Color.black;
            GameObject fader2 = Ui(canvas, "Fader2", 0, 0, typeof(Image));
            fader2.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            fader2.SetActive(false);
            gui.Fader2 = fader2.GetComponent<Image>();
        }

        // The result panel: 0 the score list (YKScoreBox), 1 the rank icons, 2 the score, 3 the buttons.
        static Transform BuildResultPanel(Transform canvas)
        {
            GameObject panel = Ui(canvas, "HiddenBoxRoom", 0, 0);
            // The score list is child 0 of the panel and sits 100 pixels below its centre.
            YKScoreBox box = Ui(panel.transform, "ScoreBox", 0, -100, typeof(YKScoreBox)).GetComponent<YKScoreBox>();
            Transform ranks = Ui(panel.transform, "RankIcons", -300, 300).transform;
            for (int i = 0; i < 3; i++)
            {
                // Rank1 to Rank3 all start hidden.
                Ui(ranks, "Rank" + (i + 1), 0, 0, typeof(Image)).SetActive(false);
            }
            Label(Ui(panel.transform, "Score", 0, 400).transform, "Text", "0", 0, 0);
            // The buttons start transparent.
            Ui(panel.transform, "Buttons", 0, -700, typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;

            // One row a rank: 0 rank, 1 score, 2 name, 3 the name field (hidden but for the new score).
            box.BoxPerfab = Engine.CreateTemplate("ScoreList", typeof(RectTransform));
            Transform rows = Ui(box.BoxPerfab.transform, "Rows", 0, 0).transform;
            for (int i = 0; i < 10; i++)
            {
                // Rows step 60 pixels down from 270: row 0 at 270, row 9 at -270, even around the
                // list's centre.
                Transform row = Ui(rows, "Row" + i, 0, 270 - 60 * i).transform;
                // The rank text is fixed at build time, "1" for row 0 up to "10" for row 9.
                Label(row, "Rank", (i + 1).ToString(), -300, 0);
                Label(row, "Score", "", 0, 0);
                Label(row, "Name", "", 300, 0);
                GameObject field = Ui(row, "NameField", 300, 0, typeof(InputField));
                Label(field.transform, "Blink", "___", 0, 0);
                // The field gets two labels, Blink at child 0 and Text at child 1, and types into
                // the second.
                field.GetComponent<InputField>().textComponent = Label(field.transform, "Text", "", 0, 0);
                field.SetActive(false);
            }
            panel.SetActive(false);
            return panel.transform;
        }

        /// <summary>
        /// Puts RectTransform first in the component list, then sets the local position after the
        /// node exists, in pixels when the parent is under the canvas.
        /// </summary>
        static GameObject Ui(Transform parent, string name, float x, float y, params Type[] components)
        {
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            components.CopyTo(all, 1);
            GameObject go = Scenes.Node(parent, name, all);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static Text Label(Transform parent, string name, string text, float x, float y)
        {
            Text label = Ui(parent, name, x, y, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        // ---- prefabs ------------------------------------------------------------------------------

        static GameObject Prefab(string name, int layer, bool sprite, string tag = "Untagged")
        {
            // The tag defaults to "Untagged"; only the player, platform and shadow platform
            // factories pass one.
            GameObject go = Scenes.Template(name);
            go.layer = layer;
            go.tag = tag;
            if (sprite)
            {
                Sprite(go);
            }
            return go;
        }

        /// <summary>
        /// Returns the renderer, so callers such as Hint can set its colour straight away.
        /// </summary>
        static SpriteRenderer Sprite(GameObject go)
        {
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Scenes.Blank(go.name);
            return sr;
        }

        /// <summary>
        /// offsetY moves the box from the object's origin; Platform passes -0.5 with a height of 1,
        /// so the box hangs just below the object's y and y is its top.
        /// </summary>
        static void Box(GameObject go, float width, float height, bool trigger, float offsetY = 0)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.offset = new Vector2(0, offsetY);
            box.isTrigger = trigger;
        }

        static T Point<T>(string name) where T : Component { return Prefab(name, 0, true).AddComponent<T>(); }

        // A first-time hint: a sprite faded in and out by YKGameManager.
        static Transform Hint(Transform parent, string name)
        {
            // Alpha 0 keeps the hint invisible until it is faded in.
            SpriteRenderer sr = Sprite(Scenes.Node(parent, name));
            sr.color = new Color(1, 1, 1, 0);
            return sr.transform;
        }

        // The kid (or the crab that stands in for him): child 0 turns in the air (PlayerRot) and holds
        // the sprites ShowFront sorts, child(0)/child(0) the body, its child(0) the hat, child(0)/child(1)
        // the cat; child 1 holds the talk box.
        static YKPlayerController Player(string name, bool crab)
        {
            // The root gets the player layer and tag but no sprite; the sprites are on the
            // children of rot.
            GameObject go = Prefab(name, PlayerLayer, false, "Player");
            Transform rot = Scenes.Node(go.transform, "Player").transform;
            GameObject body = Scenes.Node(rot, crab ? "Shell" : "Raster");
            GameObject hat = Scenes.Node(body.transform, crab ? "Eyes" : "Hat");
            Sprite(body);
            Sprite(hat);
            // The third child of rot, after the body, is the crab's legs or the kid's cat.
            Sprite(Scenes.Node(rot, crab ? "Legs" : "Cat"));
            Scenes.Node(go.transform, "TalkBox", new Vector3(0.6f, 1.6f, 0));
            if (crab)
            {
                go.AddComponent<Animator>();
            }
            else
            {
                body.AddComponent<Animator>();
                hat.AddComponent<YKHat>();
            }
            // Every player prefab carries an AudioListener.
            go.AddComponent<AudioListener>();
            Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
            rb.gravityScale = 5f; // a full press (1.5 s) tops out about 12 units up, inside the view
            rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            // This radius 0.5 is the one the platform tops allow for.
            go.AddComponent<CircleCollider2D>().radius = 0.5f;
            YKPlayerController player = go.AddComponent<YKPlayerController>();
            player.PlayerRot = rot;
            return player;
        }

        // A platform: its top at the object's y. Child 0 / 1 the left / right end, child 2 the flower
        // stands ("codelab"), child 3 the fly hole with the fly's way out at its child 1; fires on type5/6.
        static YKPlatform Platform(int type, float width)
        {
            GameObject go = Prefab("Platform" + (type + 1), PlatformLayer, true, "Platform");
            // The solid top holds the kid's centre (radius 0.5) only where CheckInPos2Pos counts a landing.
            float coner = type < 6 ? 0.2f : 0.1f;
            // The solid top is width minus twice (corner + 0.5): type 0, 3.8 - 1.4 = 2.4; type 8,
            // 1.6 - 1.2 = 0.4, the narrowest of the list.
            Box(go, width - 2 * (coner + 0.5f), 1f, false, -0.5f);
            // Kinematic, so the platform is not moved by gravity or by the kid landing on it.
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Scenes.Node(go.transform, "LeftEnd", new Vector3(-width / 2, 0, 0));
            Scenes.Node(go.transform, "RightEnd", new Vector3(width / 2, 0, 0));
            Transform flowerStands = Scenes.Node(go.transform, "codelab").transform;
            // Flower stands by type: 5 for types 0 and 1, 3 for types 2 to 5, 1 for the rest.
            int stands = type < 2 ? 5 : type < 6 ? 3 : 1;
            for (int i = 0; i < stands; i++)
            {
                // Stands are spread evenly across the width: type 0 (3.8, five stands) puts stand
                // 0 at -1.52 and stand 4 at 1.52; a single stand sits at 0.
                Scenes.Node(flowerStands, "Stand" + i, new Vector3(width * ((i + 0.5f) / stands - 0.5f), 0.4f, 0));
            }
            Transform hole = Scenes.Node(go.transform, "FlyHole", new Vector3(0, -0.5f, 0)).transform;
            Sprite(Scenes.Node(hole, "Hole"));
            // FlyOut is 2 units under the hole, child 1 of FlyHole after the Hole sprite.
            Scenes.Node(hole, "FlyOut", new Vector3(0, -2f, 0));
            // Types 4 and 5 are the ones named Platform5 and Platform6.
            if (type == 4 || type == 5)
            {
                // Each fire sits 0.4 units in from its end.
                Fire(go.transform, "LeftFire", -width / 2 + 0.4f);
                Fire(go.transform, "RightFire", width / 2 - 0.4f);
            }
            YKPlatform platform = go.AddComponent<YKPlatform>();
            platform.PlatformType = (PlatformType)type;
            platform.conerLeftWidth = platform.conerRightWidth = coner;
            platform.sunSprite = go.GetComponent<SpriteRenderer>().sprite;
            // The snow sprite is a separate blank named after the platform; the sun sprite is the
            // one it shows now.
            platform.snowSprite = Scenes.Blank(go.name + "Snow");
            return platform;
        }

        static void Fire(Transform platform, string name, float x)
        {
            GameObject fire = Scenes.Node(platform, name, new Vector3(x, 0.5f, 0));
            Sprite(fire);
            Box(fire, 0.6f, 1f, true);
            fire.AddComponent<YKFire>();
            // Fires are built inactive.
            fire.SetActive(false);
        }

        static YKPlatformFlower Flower(Transform parent, string name, bool red, int coins)
        {
            // Without a parent the flower is a layer 0 sprite template; with one it is a child
            // whose x is read from childCount before it is added: in GrassCollection, Grass is
            // child 0, so Flower1 to Flower4 sit at -0.3, 0, 0.3 and 0.6.
            GameObject go = parent == null ? Prefab(name, 0, true) : Scenes.Node(parent, name, new Vector3(0.3f * parent.childCount - 0.6f, 0.4f, 0));
            // Prefab already added a sprite in the template path, so only the child path needs one
            // here.
            if (parent != null)
            {
                Sprite(go);
            }
            Box(go, 0.6f, 0.8f, true);
            YKPlatformFlower flower = go.AddComponent<YKPlatformFlower>();
            flower.MonsterType = MonsterType.platflower;
            flower.isRedOne = red;
            flower.CoinAdd = coins;
            return flower;
        }

        // A bunch of flowers on a type5/6 platform: child 0 the grass, children 1.. the flowers.
        static GameObject GrassCollection(string name)
        {
            GameObject go = Prefab(name, 0, false);
            Sprite(Scenes.Node(go.transform, "Grass"));
            // Flowers 1 to 3 are red and flower 4 is green, each worth 1.
            for (int i = 1; i <= 4; i++)
            {
                Flower(go.transform, "Flower" + i, i != 4, 1);
            }
            return go;
        }

        static YKHurt Hurt(string name)
        {
            GameObject go = Prefab(name, 0, true);
            Box(go, 0.6f, 0.5f, true);
            return go.AddComponent<YKHurt>();
        }

        // A monster on the tap layer: its trigger on the root (the touch and the player find it there),
        // child 0 holds its talk box; the children carry the sprites its script reads.
        static T Monster<T>(string name, MonsterType type, params string[] children) where T : YKMonster
        {
            // The root takes the monster layer and no sprite; every name passed in becomes a
            // sprite child, in the order given.
            GameObject go = Prefab(name, MonsterLayer, false);
            foreach (string child in children)
            {
                Sprite(Scenes.Node(go.transform, child));
            }
            // One trigger circle on the root.
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            T monster = go.AddComponent<T>();
            monster.MonsterType = type;
            return monster;
        }

        // A background shadow platform: the shadow kid lands on its top, child 0.
        static YKShadowPlatform ShadowPlatform(int index, float width)
        {
            GameObject go = Prefab("ShadowPlatform" + index, ShadowLayer, true, "ShadowPlatform");
            // A box 6 high centred on the object, so its top edge is at y 3, where the Top node is
            // placed.
            Box(go, width, 6f, false);
            Scenes.Node(go.transform, "Top", new Vector3(0, 3f, 0));
            YKShadowPlatform platform = go.AddComponent<YKShadowPlatform>();
            platform.Width = width;
            platform.typeIndex = index;
            return platform;
        }
    }
}
