// MainScreen, the home screen: the kid at the foot of the steps (left: the family, right: the
// adventure), the UI camera with its canvas (buttons, menu, ranking, hat shop, achievements, buy box,
// the background shadows, the GUI and the achievement banners), the gift shelf and the mosquito friend.
// Only what the scripts look up: child indexes, names, tags, layers, array lengths.
//
// The view is 11.25 x 20 units (x from -5.625 to 5.625). The ground (step 0) has its top at y -7 and
// runs off the left edge; steps 1..4 climb to the right up to the platform on the right (top -1.5),
// which runs off the right edge. The canvas holds pixels of a 1080 x 1920 screen (96 to the unit).
using System;
using UnityEngine;
using UnityEngine.UI;
using YKEnum;

namespace Hopetown.Host
{
    public static class MainScreenScene
    {
        const int UiLayer = 5;
        const int PlayerLayer = (int)LayerEnum.player;
        const int PlatformLayer = (int)LayerEnum.platform;
        const int ShadowLayer = (int)LayerEnum.darkSeal;
        const int ChestLayer = (int)LayerEnum.chestBox;
        const float PixelsPerUnit = 96f;

        // Prices of the 17 hats (red, green, gem); King (3) and Leifen (4) come with achievements.
        static readonly int[,] HatPrices =
        {
            { 0, 0, 0 }, { 800, 80, 0 }, { 1000, 100, 0 }, { 0, 0, 0 }, { 0, 0, 0 }, { 1200, 120, 0 },
            { 600, 60, 0 }, { 1500, 150, 0 }, { 900, 90, 0 }, { 1100, 110, 0 }, { 2000, 200, 0 },
            { 0, 0, 30 }, { 1300, 130, 0 }, { 1600, 160, 0 }, { 1800, 180, 0 }, { 0, 0, 50 }, { 700, 70, 0 },
        };

        public static void Build()
        {
            // The project's layer matrix: the background shadows touch only each other.
            for (int layer = 0; layer < 32; layer++)
            {
                Physics2D.IgnoreLayerCollision(ShadowLayer, layer, layer != ShadowLayer);
            }

            Scenes.MainCamera().gameObject.AddComponent<YKCameraController>();
            GameObject uiCamera = Scenes.Node(null, "UICamera", new Vector3(0, 0, -10), typeof(Camera));
            uiCamera.GetComponent<Camera>().orthographicSize = 10f;
            uiCamera.GetComponent<Camera>().aspect = 9f / 16f;
            Transform canvas = Canvas(uiCamera.transform);
            YKGUIManager gui = Gui(canvas, Color.black);
            gui.Light = Ui(canvas, "Light", 0, 0, typeof(Image)).GetComponent<Image>();
            gui.Light.color = new Color(0, 0, 0, 0);

            YKMainScreen main = Scenes.Node(null, "MainScreen", typeof(YKMainScreen)).GetComponent<YKMainScreen>();
            main.LeftLevel = "HomeScreen";
            main.RightLevel = "Scene1";
            main.CurrentLevel = "MainScreen";
            main.SoundClip = Scenes.Silent("sound", 6);
            BuildWorld(main);
            BuildShadows(canvas);

            main.LeftButton = Ui(canvas, "LeftButton", -440, -860, typeof(Image)).transform;
            main.RightButton = Ui(canvas, "RightButton", 440, -860, typeof(Image)).transform;
            main.MenuBtn = Ui(canvas, "MenuBtn", -440, 860, typeof(Image)).transform;
            main.HighScoreBtn = Ui(canvas, "HighScoreBtn", 440, 860, typeof(Image)).transform;
            main.HatBtn = Ui(canvas, "HatBtn", 440, 720, typeof(Image)).transform;
            main.AchBtn = Ui(canvas, "AchBtn", 440, 580, typeof(Image)).transform;
            main.Title = Ui(canvas, "Title", 0, 500, typeof(Image)).transform;
            main.Title.gameObject.SetActive(false);
            main.Intro = Ui(canvas, "Intro", 0, 0, typeof(Image)).transform;
            main.Intro.gameObject.SetActive(false);
            main.AdsCoin = Ui(canvas, "AdsCoin", 0, 300, typeof(Image)).transform;
            main.OpenGiftAlertTrans = Ui(canvas, "OpenGiftAlert", 0, 200, typeof(CanvasGroup)).transform;
            main.OpenGiftAlertTrans.GetComponent<CanvasGroup>().alpha = 0;
            main.MenuPage = BuildMenuPage(canvas);
            main.RankPage = BuildRankPage(canvas);
            main.HatPage = BuildHatPage(canvas, gui);
            main.AchPage = Page(canvas, "AchPage");
            main.BuyBox = BuildBuyBox(canvas);

            GameObject coinAdd = Ui(canvas, "CoinAdd", 0, 760, typeof(CanvasGroup));
            gui.CoinAdd = coinAdd.GetComponent<CanvasGroup>();
            Label(coinAdd.transform, "Text", "", 0, 0);
            coinAdd.SetActive(false);
            YKPushAch push = Ui(canvas, "PushAch", 0, -960, typeof(YKPushAch)).GetComponent<YKPushAch>();
            push.InMain = true;
            push.sprites = Scenes.Blanks("ach", 29);
            push.achItemPerfab = Engine.CreateTemplate("AchItem", typeof(RectTransform), typeof(CanvasGroup));
            Ui(push.achItemPerfab.transform, "Icon", 0, 0, typeof(Image));

            GameObject music = Scenes.Node(null, "BgMusic", typeof(AudioSource), typeof(YKBackgroundMusic));
            music.GetComponent<AudioSource>().clip = AudioClip.Create("home", 60f);
            music.GetComponent<AudioSource>().playOnAwake = false;
            main.BgMuisc = music.GetComponent<YKBackgroundMusic>();
        }

        // ---- the world: steps, the right platform, the marks, the prefabs --------------------------

        static void BuildWorld(YKMainScreen main)
        {
            main.bg2 = Sprite(Scenes.Node(null, "bg2", new Vector3(0, 0, 5))).transform;

            // Steps: child 0 the ground, 1..4 up to the right. A step's position is where the kid stands
            // on it (YKMainPlayer.GoStep hops there), its top at the object's y, near its left end so
            // that each hop down clears the step it leaves.
            GameObject left = Scenes.Node(null, "PlatformLeft");
            left.layer = PlatformLayer;
            Step(left.transform, "Ground", new Vector3(-2.5f, -7f, 0), 11f, 0.5f, 0);
            for (int i = 1; i <= 4; i++)
            {
                Step(left.transform, "Step" + i, new Vector3(-1.8f + 1.3f * i, -7f + 1.2f * i, 0), 1.2f, 0.4f, 0.5f);
            }
            Sprite(Scenes.Node(left.transform, "House", new Vector3(-4f, -4.5f, 0)));
            Sprite(Scenes.Node(left.transform, "Fence", new Vector3(-1f, -6.5f, 0)));
            // The gift shelf: one place is shown, the gift sits at its child(0).
            Transform shelf = Scenes.Node(left.transform, "GiftShelf").transform;
            float[] shelfX = { -5f, -4.2f, 1.3f };
            for (int i = 0; i < shelfX.Length; i++)
            {
                GameObject place = Scenes.Node(shelf, "Place" + i, new Vector3(shelfX[i], -7f, 0));
                Sprite(place);
                Scenes.Node(place.transform, "Gift", new Vector3(0, 0.45f, 0));
            }
            main.PlatformLeft = left.transform;

            GameObject right = Scenes.Node(null, "PlatformRight", new Vector3(6.5f, -2f, 0), typeof(CapsuleCollider2D));
            right.layer = PlatformLayer;
            right.GetComponent<CapsuleCollider2D>().size = new Vector2(4f, 1f);
            Sprite(right);
            main.PlatformRight = right.transform;

            main.BornPlace = Scenes.Node(null, "BornPlace", new Vector3(-2.5f, -6.55f, 0)).transform;
            main.UpPoint = Scenes.Node(null, "UpPoint", new Vector3(3.4f, -1f, 0)).transform;
            main.JumpTargetPos = Scenes.Node(null, "JumpTargetPos", new Vector3(5f, -1.1f, 0)).transform;

            main.PlayerPrefab = Kid();
            GameObject mos = Scenes.Template("MosFollower");
            Sprite(mos);
            main.MosFollowerPerfab = mos.AddComponent<YKMonsterMosFollow>();
            main.MosFollowerPerfab.OffsetX = 1f;
            main.MosFollowerPerfab.OffsetY = 1.2f;
            // The mosquito friend of the home screen follows the kid.
            GameObject friend = Scenes.Node(null, "MosFollow", new Vector3(-3.5f, -5.4f, 0));
            Sprite(friend);
            YKMonsterMosFollow follow = friend.AddComponent<YKMonsterMosFollow>();
            follow.OffsetX = 1f;
            follow.OffsetY = 1.2f;

            GameObject gift = Scenes.Template("AdsGift");
            gift.layer = ChestLayer;
            Sprite(gift);
            BoxCollider2D giftBox = gift.AddComponent<BoxCollider2D>();
            giftBox.size = new Vector2(0.8f, 0.8f);
            giftBox.isTrigger = true;
            main.AdsGiftPerfab = gift.AddComponent<YKAdsGift>();
        }

        static void Step(Transform parent, string name, Vector3 top, float width, float height, float offsetX)
        {
            GameObject step = Scenes.Node(parent, name, top, typeof(BoxCollider2D));
            step.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            step.GetComponent<BoxCollider2D>().offset = new Vector2(offsetX, -height / 2);
            Sprite(step);
        }

        // The kid: body / head / hat (YKHat); 0.8 units wide. Gravity 30 as YKMainScreen.GoAdventure
        // aims with; mass 0.15 so that GoFamily's AddForce(-25, 60) is a hop of about a unit.
        static YKMainPlayer Kid()
        {
            GameObject kid = Scenes.Template("MainPlayer");
            kid.layer = PlayerLayer;
            kid.tag = "Player";
            GameObject body = Scenes.Node(kid.transform, "Body");
            GameObject head = Scenes.Node(body.transform, "Head", new Vector3(0, 0.3f, 0));
            GameObject hat = Scenes.Node(head.transform, "Hat");
            Sprite(body);
            Sprite(head);
            hat.AddComponent<SpriteRenderer>();
            hat.AddComponent<YKHat>();
            Rigidbody2D rb = kid.AddComponent<Rigidbody2D>();
            rb.gravityScale = 30f / 9.81f;
            rb.mass = 0.15f;
            rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            kid.AddComponent<CircleCollider2D>().radius = 0.4f;
            YKMainPlayer player = kid.AddComponent<YKMainPlayer>();
            player.PlayerAllHat = Scenes.Blanks("hat", 21);
            return player;
        }

        // ---- the background shadows (YKMainShadowManager: three platforms, two clouds, the player) ----

        static void BuildShadows(Transform canvas)
        {
            Transform background = Ui(canvas, "Background", 0, 0).transform;
            GameObject manager = Ui(background, "ShadowManager", 0, 0);
            manager.layer = ShadowLayer;
            float[,] platforms = { { -250, -150 }, { 60, -40 }, { 350, -120 } };
            for (int i = 0; i < 3; i++)
            {
                GameObject platform = Ui(manager.transform, "ShadowPlatform" + (i + 1), platforms[i, 0], platforms[i, 1], typeof(Image), typeof(BoxCollider2D));
                platform.tag = "ShadowPlatform";
                platform.GetComponent<BoxCollider2D>().size = new Vector2(160, 30);
                Ui(platform.transform, "Top", 0, 45);
            }
            Ui(manager.transform, "ShadowCloud1", 824, -636, typeof(Image));
            Ui(manager.transform, "ShadowCloud2", 824, -636, typeof(Image));
            GameObject player = Ui(manager.transform, "ShadowPlayer", -516, -224, typeof(Image), typeof(Rigidbody2D), typeof(CircleCollider2D));
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
            player.GetComponent<CircleCollider2D>().radius = 30;
            player.AddComponent<YKMainShadowPlayer>();
            manager.AddComponent<YKMainShadowManager>();
        }

        // ---- the pages ----------------------------------------------------------------------------

        static Transform Page(Transform canvas, string name)
        {
            GameObject page = Ui(canvas, name, 0, 0, typeof(Image));
            page.SetActive(false);
            Scenes.Panel(page);
            return page.transform;
        }

        // The page: 0 the backdrop, 1 the settings list (YKMenu; GoMenuPage shows it), 2..5 the sound
        // switch of YKMainScreen.SoundOn/SoundOff: 2 "on" lit, 3 "on" dim, 4 "off" lit, 5 "off" dim.
        // YKMenu's list: 0 the board, 1 quit, 2 makers, 3 feedback, 4 light, 5 sound; a section's
        // child(0) is the content it opens. Sound and light contents: 0 "on", 1 "off", each with its
        // check mark at child(0).
        static Transform BuildMenuPage(Transform canvas)
        {
            Transform page = Page(canvas, "MenuPage");
            Ui(page, "Backdrop", 0, 0, typeof(Image));
            Transform menu = Ui(page, "Menu", 0, 0).transform;
            string[] switches = { "SoundOnLit", "SoundOnDim", "SoundOffLit", "SoundOffDim" };
            for (int i = 0; i < switches.Length; i++)
            {
                Ui(page, switches[i], i < 2 ? -150 : 150, -700, typeof(Image)).SetActive(i == 0 || i == 3);
            }
            menu.gameObject.AddComponent<YKMenu>();
            Ui(menu, "Board", 0, 0, typeof(Image));
            Ui(menu, "Quit", 0, -215, typeof(Image));
            string[] sections = { "Maker", "FeedBack", "Light", "Sound" };
            float[] y = { -60, 101, 255, 416 };
            for (int i = 0; i < sections.Length; i++)
            {
                Transform section = Ui(menu, sections[i], 0, y[i], typeof(Image)).transform;
                GameObject content = Ui(section, "Content", 0, 0, typeof(Image));
                if (i >= 2)
                {
                    Transform on = Ui(content.transform, "On", -150, 0, typeof(Image)).transform;
                    Transform off = Ui(content.transform, "Off", 150, 0, typeof(Image)).transform;
                    Ui(on, "Check", 0, 0, typeof(Image));
                    Ui(off, "Check", 0, 0, typeof(Image)).SetActive(false);
                }
                content.SetActive(false);
            }
            return page;
        }

        // 0 ten rows with the name at child(0), 1 ten scores, 2 the swinging trophy.
        static Transform BuildRankPage(Transform canvas)
        {
            Transform page = Page(canvas, "RankPage");
            Transform rows = Ui(page, "Rows", 0, 0).transform;
            Transform scores = Ui(page, "Scores", 0, 0).transform;
            for (int i = 0; i < 10; i++)
            {
                Transform row = Ui(rows, "Row" + i, 0, 540 - 120 * i, typeof(Image)).transform;
                Label(row, "Name", "", -200, 0);
                Label(scores, "Score" + i, "", 250, 540 - 120 * i);
            }
            Ui(page, "Trophy", 0, 780, typeof(Image), typeof(YKScoreRankItem));
            return page;
        }

        // child 0 / child 0 the scrolled content, its child 0 the grid: the 17 hat boxes, the partner
        // (YKItem, at 17) and two boxes to come; child 1 the wallet (YKGUIManager's coin texts).
        static Transform BuildHatPage(Transform canvas, YKGUIManager gui)
        {
            Transform page = Page(canvas, "HatPage");
            Transform view = Ui(page, "View", 0, 0).transform;
            Transform content = Ui(view, "Content", 0, 0).transform;
            Transform grid = Ui(content, "Grid", 0, 0).transform;
            for (int i = 0; i < 20; i++)
            {
                float x = (i % 3 - 1) * 340;
                float y = 560 - (i / 3) * 400;
                if (i < 17)
                {
                    HatBox(grid, i, x, y);
                }
                else if (i == 17)
                {
                    Transform partner = Ui(grid, "Partner", x, y).transform;
                    Ui(partner, "Select", 0, 0, typeof(Image)).SetActive(false);
                    Ui(partner, "UnSelect", 0, 0, typeof(Image));
                    Ui(partner, "Crab", 0, 20, typeof(Image));
                    Ui(partner, "Lock", 0, 0, typeof(Image));
                    Prices(partner, 0, 0, 20); // sold for gems: YKMainScreen.ShowBuyBox(.., YKItem) shows the gem price
                    partner.gameObject.AddComponent<YKItem>();
                }
                else
                {
                    Ui(grid, "Soon" + i, x, y, typeof(Image));
                }
            }
            Transform wallet = Ui(page, "Wallet", 0, 860).transform;
            gui.Coin = Label(wallet, "Coin", "", -300, 0);
            gui.CoinGreen = Label(wallet, "CoinGreen", "", 0, 0);
            gui.CoinGem = Label(wallet, "CoinGem", "", 300, 0);
            return page;
        }

        // A hat box (YKHatBox): 0 selected, 1 not selected, 2 / 0 the hat pet (falls on child 7),
        // 3 lock, 4 prices, 5 the buy alert, 6 the frame, 7 the pet's floor.
        static void HatBox(Transform grid, int hat, float x, float y)
        {
            Transform box = Ui(grid, "Hat" + hat, x, y).transform;
            Ui(box, "Select", 0, 0, typeof(Image)).SetActive(false);
            Ui(box, "UnSelect", 0, 0, typeof(Image));
            Transform holder = Ui(box, "PetHolder", 0, 0).transform;
            GameObject pet = Ui(holder, "Pet", 0, 40, typeof(Image), typeof(Rigidbody2D), typeof(CircleCollider2D));
            pet.GetComponent<Rigidbody2D>().gravityScale = 1.5f;
            pet.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            pet.GetComponent<CircleCollider2D>().radius = 40;
            Ui(pet.transform, "Hat", 0, 40, typeof(Image));
            Ui(pet.transform, "HatFall", 0, 40, typeof(Image)).SetActive(false);
            // The hats that show another sprite while falling (PlayerAllHat 16..20) change on the pet too.
            PlayerHatType type = (PlayerHatType)hat;
            pet.AddComponent<YKHatPet>().canChange = type == PlayerHatType.TouKui || type == PlayerHatType.Chrisimas
                || type == PlayerHatType.Cactus || type == PlayerHatType.Snow || type == PlayerHatType.Bucket;
            Ui(box, "Lock", 0, 0, typeof(Image));
            Prices(box, HatPrices[hat, 0], HatPrices[hat, 1], HatPrices[hat, 2]);
            Ui(box, "BuyAlert", 0, 0, typeof(Image)).SetActive(false);
            Ui(box, "Frame", 0, 0, typeof(Image));
            Ui(box, "Floor", 0, -60, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(240, 20);
            box.gameObject.AddComponent<YKHatBox>();
        }

        // The price tag: a hat sold for gems shows the gem price, one for coins the red and green ones.
        static void Prices(Transform box, int red, int green, int gem)
        {
            Transform coin = Ui(box, "Price", 0, -120).transform;
            Label(coin, "RedCoinNum", red.ToString(), -80, 0).gameObject.SetActive(red > 0);
            Label(coin, "GreenCoinNum", green.ToString(), 80, 0).gameObject.SetActive(green > 0);
            Label(coin, "GemCoinNum", gem.ToString(), 0, 0).gameObject.SetActive(gem > 0);
        }

        // child 0: 0 red coins, 1 green coins, 2 gems, each with its number at child(0).
        static Transform BuildBuyBox(Transform canvas)
        {
            Transform box = Page(canvas, "BuyBox");
            Transform panel = Ui(box, "Panel", 0, 0, typeof(Image)).transform;
            string[] kinds = { "Coin", "Green", "Gem" };
            for (int i = 0; i < kinds.Length; i++)
            {
                Label(Ui(panel, kinds[i], -200 + 200 * i, 0, typeof(Image)).transform, "Num", "", 0, -60);
            }
            return box;
        }

        // ---- shapes also used by StartScreen and HomeScreen -----------------------------------------

        /// <summary>The UI root: pixels of a 1080 x 1920 screen, scaled to the view, at z 0.</summary>
        internal static Transform Canvas(Transform camera)
        {
            GameObject canvas = Scenes.Node(camera, "Canvas", typeof(RectTransform));
            canvas.layer = UiLayer;
            canvas.transform.localPosition = camera != null ? new Vector3(0, 0, 10) : Vector3.zero;
            canvas.transform.localScale = Vector3.one / PixelsPerUnit;
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
            return canvas.transform;
        }

        /// <summary>YKGUIManager on the canvas, with its full-screen Fader of that colour.</summary>
        internal static YKGUIManager Gui(Transform canvas, Color fader)
        {
            YKGUIManager gui = canvas.gameObject.AddComponent<YKGUIManager>();
            gui.Fader = Ui(canvas, "Fader", 0, 0, typeof(Image)).GetComponent<Image>();
            gui.Fader.color = fader;
            return gui;
        }

        internal static GameObject Ui(Transform parent, string name, float x, float y, params Type[] components)
        {
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            components.CopyTo(all, 1);
            return Scenes.Node(parent, name, new Vector3(x, y, 0), all);
        }

        internal static Text Label(Transform parent, string name, string text, float x, float y)
        {
            Text label = Ui(parent, name, x, y, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        internal static GameObject Sprite(GameObject go)
        {
            go.AddComponent<SpriteRenderer>().sprite = Scenes.Blank(go.name);
            return go;
        }
    }
}
