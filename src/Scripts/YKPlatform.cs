/*
 * Gives each platform its random content and its motion effects. On Start it rolls chances, based
 * on the platform's type and the game manager's state, points and flags, to start a fire device
 * and to spawn an ads gift, a prop collection, flowers, monsters and hurt grass. Per-platform Has*
 * flags are copied onto matching YKGameManager flags, so a monster kind already present blocks
 * further spawns of that kind. flowerStandPos records which flower stands under child 2 are taken,
 * and several spawners share it. The coroutines move the platform: a bob up or down, a looping
 * vertical path, or a shake followed by a physics fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKPlatform : MonoBehaviour
{
    /// <summary>
    /// Each motion coroutine below sets this to true, and nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool hasAnimation { get; set; }//是否播放过动画
    /// <summary>
    /// Only StopPos and breakPlatform, once the platform has dropped 2 units, set this back to
    /// false. UpOrDownPlatform and PathPlatform leave it true.
    /// </summary>
    public bool inAnimation { get; set; }//动画是否在播放
    /// <summary>
    /// CreateMonsterBaDa returns early while this is true. Start calls CreateAdsGift first, so a
    /// gift placed there rules out BaDa on the same platform.
    /// </summary>
    public bool HasAdsGift { get; set; }//是否有广告礼物
    /// <summary>
    /// Several spawners compare this with &lt;= or &gt;=, so the declared order of the enum values
    /// decides which types qualify.
    /// </summary>
    public YKEnum.PlatformType PlatformType;
    public Sprite sunSprite;
    public Sprite snowSprite;
    /// <summary>
    /// true shows sunSprite and false shows snowSprite. The SpriteRenderer is fetched on each call.
    /// </summary>
    public void ChangeSprite(bool sun) {
        if (sun) {
            GetComponent<SpriteRenderer>().sprite = sunSprite;
        }
        else {
            GetComponent<SpriteRenderer>().sprite = snowSprite;
        }
    }
    public int score = 0;
    /// <summary>
    /// FindChildIndex matches platforms by this value. If two platforms share a value, the one with
    /// the lower sibling index is found.
    /// </summary>
    public int indexForSearch = 0;
    /// <summary>
    /// Scans the children of PlatformCollection in order and returns the sibling position of the
    /// first one whose indexForSearch equals this one. If none matches it logs and returns -1. It
    /// assumes every child carries a YKPlatform.
    /// </summary>
    public int FindChildIndex() {
        for (int i = 0; i < YKGameManager.Instance.PlatformCollection.childCount; i++) {
            YKPlatform child = YKGameManager.Instance.PlatformCollection.GetChild(i).GetComponent<YKPlatform>();
            if (child.indexForSearch == this.indexForSearch) {
                return i;
            }
        }
        Debug.Log("not find");
        return -1;
    }
    /// <summary>
    /// Children 0 and 1 act as the two edge markers. Abs makes their order irrelevant: markers at
    /// x=-1.5 and x=2 give 3.5.
    /// </summary>
    public float GetPlatformWidth() {
        Vector3 pos1 = transform.GetChild(0).position;
        Vector3 pos2 = transform.GetChild(1).position;
        return Mathf.Abs(pos1.x - pos2.x);
    }
    /// <summary>
    /// Midpoint of the two edge markers in all three axes. The spawners take their height reference
    /// from its y value.
    /// </summary>
    public Vector3 GetPlatformCenter() {
        Vector3 pos1 = transform.GetChild(0).position;
        Vector3 pos2 = transform.GetChild(1).position;
        return (pos1 + pos2) / 2;
    }
    //------------------------平台宽度------------------------//
    /// <summary>左边书架宽度</summary>
    public float conerLeftWidth;
    public float conerRightWidth;

    //field-----
    private YKFire LeftFire;
    private YKFire RightFire;
    YKCactus LeftCactus;
    YKCactus RightCactus;

    /// <summary>
    /// Awake runs before Start, so both fire references are resolved by the time Start calls
    /// OpenFireDevice.
    /// </summary>
    void Awake() {
        Transform L = transform.Find("LeftFire");
        if (L != null) {
            LeftFire = L.GetComponent<YKFire>();
        }
        Transform R = transform.Find("RightFire");
        if (R != null) {
            RightFire = R.GetComponent<YKFire>();
        }
    }
    /// <summary>
    /// OpenCactusDevice sets this flag. Nothing in this class clears it.
    /// </summary>
    [HideInInspector]
    public bool openCactus = false;

    /// <summary>
    /// Call order matters. The gift comes before BaDa, which skips when a gift exists. The prop
    /// collection comes before flowers, so stand 0 is already taken. Mosquito comes before BaDa and
    /// snow, whose HasMonster check then sees it. BaDa comes before hurt grass, which skips when
    /// BaDa spawned.
    /// </summary>
    public void Start() {
        OpenFireDevice();
        //------------------------生成codelab------------------------//
        flowerStandPos = new List<bool>() { false, false, false, false, false };

        CreateAdsGift();
        CreateGrassCollection();
        CreatePlatformFlower();
        CreateMonsterMosquito();
        CreateMonsterBaDa();
        CreateHurtGrass();
        CreateMonsterSnow();
    }
    public void CreateAdsGift() {
        // True for every type up to type2 in enum order.
        bool BookShelf = (int)this.PlatformType <= (int)YKEnum.PlatformType.type2;
        // The gift needs more than 100 points and a 2% roll, and appears 1.3 units above the
        // platform center.
        if (YKGameManager.Instance.GamePoints > 100 && BookShelf && YKMath.Chance(0.02f) && !HasAdsGift) {
            HasAdsGift = true;
            Vector3 adsPos = GetPlatformCenter();
            adsPos = new Vector3(adsPos.x, adsPos.y + 1.3f, adsPos.z);
            YKGameManager.Instance.CreateAdsGift(adsPos);
        }

    }

    /// <summary>
    /// The 30% roll happens first, so it uses a random number even on platforms that fail the type
    /// check. For type5 or type6 at hard or later, about 12% of platforms get the left fire (0.3 ×
    /// 0.4) and 18% the right fire (0.3 × 0.6).
    /// </summary>
    public void OpenFireDevice() {
        if (YKMath.Chance(0.3f)) {
            if (this.PlatformType == YKEnum.PlatformType.type5 ||
            this.PlatformType == YKEnum.PlatformType.type6) {
                if (YKGameManager.Instance.GameState >= YKEnum.GameState.hard) {
                    if (YKMath.Chance(0.4f)) {
                        if (LeftFire != null) {
                            LeftFire.gameObject.SetActive(true);
                            LeftFire.StartFire();
                        }
                    }
                    else {
                        if (RightFire != null) {
                            RightFire.gameObject.SetActive(true);
                            RightFire.StartFire();
                        }
                    }

                }
            }
        }
    }
    /// <summary>
    /// Walks two levels below child 2 and destroys every grandchild that has a YKHurt.
    /// flowerStandPos is left unchanged.
    /// </summary>
    public void ClearHurtGrass() {
        Transform flowerStands = this.transform.GetChild(2);
        for (int i = 0; i < flowerStands.childCount; i++) {
            for (int j = 0; j < flowerStands.GetChild(i).childCount; j++) {
                if (flowerStands.GetChild(i).GetChild(j).GetComponent<YKHurt>() != null) {
                    Destroy(flowerStands.GetChild(i).GetChild(j).gameObject);
                }
            }
        }
    }
    /// <summary>
    /// Stops each cactus before deactivating it. Either one may be null and is then skipped.
    /// </summary>
    public void HiddenCactusDevice() {
        if (LeftCactus != null) {
            LeftCactus.StopFire();
            LeftCactus.gameObject.SetActive(false);

        }
        if (RightCactus != null) {
            RightCactus.StopFire();
            RightCactus.gameObject.SetActive(false);
        }
    }
    //打开加特林,注意优先级
    public void OpenCactusDevice() {
        // openCactus is set before the type check, so type4 and type6 platforms receive the flag
        // without starting a device. The other listed types choose left or right with even odds.
        if (this != null && this.gameObject!=null && YKMath.Chance(1f)
            && YKGameManager.Instance.GamePoints >= 0
            ) {
            openCactus = true;
            if (this.PlatformType == YKEnum.PlatformType.type1 ||
            this.PlatformType == YKEnum.PlatformType.type2 ||
            this.PlatformType == YKEnum.PlatformType.type3 ||
            this.PlatformType == YKEnum.PlatformType.type5
            ) {
                if (YKMath.Chance(0.5f)) {
                    if (LeftCactus != null) {
                        LeftCactus.gameObject.SetActive(true);
                        LeftCactus.StartFire();
                    }
                }
                else {
                    if (RightCactus != null) {
                        RightCactus.gameObject.SetActive(true);
                        RightCactus.StartFire();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Runs the flower placement again without resetting flowerStandPos, so stands already marked
    /// stay excluded.
    /// </summary>
    public void RefreshPlatform() {
        CreatePlatformFlower();
    }

    /// <summary>
    /// Destroys only the first child of each stand. flowerStandPos and HasFlower keep their values.
    /// </summary>
    public void ClearPlatform() {
        Transform flowerStands = this.transform.GetChild(2);
        for (int i = 0; i < flowerStands.childCount; i++) {
            if (flowerStands.GetChild(i).childCount > 0) {
                Destroy(flowerStands.GetChild(i).GetChild(0).gameObject);
            }
        }
    }
    //field------
    public YKMonsterCrab CurrentCrab { get; set; }
    /// <summary>
    /// Every monster spawner in this class returns early when this is true, so each platform gets
    /// at most one monster from them. The manager's IsFly also counts, so no monster spawns during
    /// flight.
    /// </summary>
    public bool HasMonster {
        get { return HasCrab || HasSnow || HasSnail || HasMonsterFly || HasMonsterMosquito || HasMonsterGrass || HasMonsterBaDa || YKGameManager.Instance.IsFly; }
    }
    public bool HasCrab { get; set; }
    public bool HasSnow { get; set; }
    public bool HasSnail { get; set; }
    public bool HasMonsterFly { get; set; }
    public bool HasMonsterMosquito { get; set; }
    public bool HasMonsterGrass { get; set; }
    public bool HasMonsterBaDa { get; set; }

    public void CreateMonsterSnail() {
        // UseSnail on the manager blocks spawning just as an existing snail does.
        if (HasMonster || YKGameManager.Instance.HasSnail || YKGameManager.Instance.UseSnail) {
            return;
        }

        // The snail is placed at the platform's x, 0.2 above the center height, with z = 0.
        if (YKMath.Chance(0.4f) && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKGameManager.Instance.GameState >= YKEnum.GameState.hard) {
            HasSnail = true;
            YKGameManager.Instance.HasSnail = true;
            YKMonsterSnail snail = Object.Instantiate(YKGameManager.Instance.MonsterSnailPerfab);
            snail.transform.position = new Vector3(this.transform.position.x, GetPlatformCenter().y + 0.2f, 0);

        }

    }
    public void CreateMonsterSnow() {
        if (HasMonster || YKGameManager.Instance.HasSnow || YKGameManager.Instance.UseSnow) {
            return;
        }
        // At normal state or below, only type1 and type2 qualify, at 8%. Above normal, any type up
        // to type6 qualifies at 12%. The roll comes last in each condition, so it only happens
        // when the other tests pass.
        bool condition1 = YKGameManager.Instance.GameState <= YKEnum.GameState.normal && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKMath.Chance(0.08f);
        bool condition2 = YKGameManager.Instance.GameState > YKEnum.GameState.normal && this.PlatformType <= YKEnum.PlatformType.type6 && YKMath.Chance(0.12f);
        if (condition1 || condition2) {
            YKGameManager.Instance.HasSnow = true;
            HasSnow = true;
            YKMonsterSnow snow = Object.Instantiate(YKGameManager.Instance.MonsterSnowPerfab);
            float range = Random.Range(0f, 2f);
            // The range gives an x offset between -1 and +1 from the platform's x. For example,
            // range 0.5 places the snow at x - 0.5, 1.5 units above the center height.
            snow.transform.position = new Vector3(this.transform.position.x - 1f + range, GetPlatformCenter().y + 1.5f, 0);
        }


    }

    public void CreateMonsteCrab() {
        if (HasMonster || YKGameManager.Instance.HasCrab || YKGameManager.Instance.UseCrab) {
            return;
        }

        // No crab spawns while the current player object's name contains "MonsterCrab".
        if (YKGameManager.Instance.Player != null && YKGameManager.Instance.Player.name.Contains("MonsterCrab")) {
            return;
        }
        // The 2% roll comes first in this condition, so it is drawn on every call that gets past
        // the guards.
        if (YKMath.Chance(0.02f) && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKGameManager.Instance.GameState >= YKEnum.GameState.hard) {
            HasCrab = true;
            YKGameManager.Instance.HasCrab = true;
            // The instance is kept in CurrentCrab so other code can reach the crab on this
            // platform.
            this.CurrentCrab = Object.Instantiate(YKGameManager.Instance.MonsterGrabPerfab);
            float range = Random.Range(0f, 2f);
            this.CurrentCrab.transform.position = new Vector3(this.transform.position.x - 1f + range, GetPlatformCenter().y + 1.5f, 0);
        }

    }
    public void CreateMonsterFly() {
        if (!(HasMonster || YKGameManager.Instance.HasMonsterFly || YKGameManager.Instance.UseMonsterFly)) {
            // This needs child 3 (the hole) with at least two children. The fly appears at the
            // hole's second child.
            if (YKMath.Chance(0.1f) && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKGameManager.Instance.GameState >= YKEnum.GameState.tutorial) {
                HasMonsterFly = true;
                YKGameManager.Instance.HasMonsterFly = true;
                Transform flyHole = transform.GetChild(3);
                Transform FlyOutPoint = flyHole.GetChild(1);
                YKMonsterFly monsterFly = Object.Instantiate(YKGameManager.Instance.MonsterFlyPerfab);
                monsterFly.transform.position = FlyOutPoint.position;
                float leftPoint = this.transform.GetChild(0).position.x;
                float rightPoint = this.transform.GetChild(1).position.x;
                // The hole position and the x values of the two edge markers are passed on as the
                // fly's start point and horizontal limits.
                monsterFly.StartFlyOut(flyHole.position, leftPoint, rightPoint);
            }
        }
    }
    public void CreateMonsterMosquito() {
        if (HasMonster || YKGameManager.Instance.HasMonsterMosquito || YKGameManager.Instance.UseMonsterMosquito) {
            return;
        }

        if (YKMath.Chance(0.15f) && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKGameManager.Instance.GameState >= YKEnum.GameState.tutorial) {
            HasMonsterMosquito = true;
            YKGameManager.Instance.HasMonsterMosquito = true;
            YKMonsterMosquito monsterMosquito = Object.Instantiate(YKGameManager.Instance.MonsterMosquitoPerfab);
            float range = Random.Range(0f, 2f);
            // Links the mosquito to this platform, and it is placed up to 1 unit to either side,
            // 2.5 above center.
            monsterMosquito.currentPlatform = this.GetComponent<YKPlatform>();
            monsterMosquito.transform.position = new Vector3(this.transform.position.x - 1f + range, GetPlatformCenter().y + 2.5f, 0);

        }

    }
    public void CreateMonsterBaDa() {
        if (HasAdsGift || HasMonster || YKGameManager.Instance.HasMonsterBaDa || YKGameManager.Instance.UseMonsterBaDa) {
            return;
        }
        // Before hard, type1 or type2 can spawn BaDa at 5%. From hard on, types up to type5 except
        // type4 can spawn it at 3%. Both rolls are drawn on every call that passes the guard.
        bool condition1 = YKMath.Chance(0.05f) && (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) && YKGameManager.Instance.GameState < YKEnum.GameState.hard;
        bool condition2 = YKMath.Chance(0.03f) && this.PlatformType <= YKEnum.PlatformType.type5 && this.PlatformType != YKEnum.PlatformType.type4 && YKGameManager.Instance.GameState >= YKEnum.GameState.hard;
        if (condition1 || condition2) {
            HasMonsterBaDa = true;
            YKGameManager.Instance.HasMonsterBaDa = true;
            YKMonsterBaDa monsterBaDa = Object.Instantiate(YKGameManager.Instance.MonsterBaDaPerfab);
            float range = Random.Range(0f, 2f);
            monsterBaDa.currentPlatform = this.GetComponent<YKPlatform>();
            monsterBaDa.transform.position = new Vector3(this.transform.position.x - 1f + range, GetPlatformCenter().y + 2.5f, 0);

        }
    }
    public void CreateHurtGrass() {
        // Hurt grass skips the HasMonster check and is blocked only by flight or a BaDa on this
        // platform.
        if (YKGameManager.Instance.IsFly || HasMonsterBaDa) {
            return;
        }
        float probability = 0f;
        switch (this.PlatformType) {
            case YKEnum.PlatformType.type1:
                probability = 0.2f;
                break;
            case YKEnum.PlatformType.type2:
                probability = 0.1f;
                break;
            default:
                probability = 0f;
                break;
        }
        if (YKMath.Chance(probability) && YKGameManager.Instance.GameState >= YKEnum.GameState.tutorial) {
            if (this.PlatformType == YKEnum.PlatformType.type1 || this.PlatformType == YKEnum.PlatformType.type2) {
                Transform flowerStands = this.transform.GetChild(2);
                // trueCount counts taken slots among all five entries, and freeStandCount
                // subtracts that from the real number of stands. For example, 3 stands with slot 0
                // taken leave 2 free.
                int trueCount = 0;
                foreach (bool t in flowerStandPos) {
                    if (t) {
                        trueCount++;
                    }
                }
                int freeStandCount = flowerStands.childCount - trueCount;
                if (freeStandCount <= 0) {
                    return;
                }
                // order picks the n-th free slot. The loop steps realIndex past taken slots. For
                // [true,false,true,false,false] with order 1, the search skips slots 0 and 2,
                // counts slot 1 as free index 0, and stops at realIndex 3.
                int order = Random.Range(0, freeStandCount);
                int indexCount = 0;
                int realIndex = 0;
                foreach (bool t in flowerStandPos) {
                    if (!t) {
                        if (indexCount == order) {
                            break;
                        }
                        indexCount++;
                    }
                    realIndex++;
                }
                // The chosen slot is not marked in flowerStandPos. The grass sits 0.1 below the
                // stand's origin.
                Transform result = flowerStands.GetChild(realIndex);
                int type = Random.Range(0, YKGameManager.Instance.HurtPerfab.Length);
                YKHurt hurt = Object.Instantiate(YKGameManager.Instance.HurtPerfab[type]);
                hurt.transform.SetParent(result);
                hurt.transform.localPosition = new Vector3(0, -0.1f, 0);
            }

        }
    }
    public bool HasFlower { get; set; }
    /// <summary>
    /// 遵循游戏筹码，决定出现书草类型
    /// </summary>
    public int RandomFlowerType() {
        // The chance of drawing from the first group falls as the state rises: 0.97 up to normal,
        // 0.75 up to hard, 0.15 up to veryHard, and 1 for any state above veryHard.
        float normalFlowerProbability = 1;
        if ((int)YKGameManager.Instance.GameState <= (int)YKEnum.GameState.normal) {
            normalFlowerProbability = 0.97f;
        }
        else if ((int)YKGameManager.Instance.GameState <= (int)YKEnum.GameState.hard) {
            normalFlowerProbability = 0.75f;
        }
        else if ((int)YKGameManager.Instance.GameState <= (int)YKEnum.GameState.veryHard) {
            normalFlowerProbability = 0.15f;
        }
        int type = 0;
        if (YKMath.Chance(normalFlowerProbability)) {
            // Random.Range excludes its int maximum, so the last three prefabs form a separate
            // group. With 10 prefabs, the first branch returns 0–6 and the else branch returns
            // 7–9.
            type = Random.Range(0, YKGameManager.Instance.FlowerPerfab.Length - 3);
        }
        else {
            type = Random.Range(YKGameManager.Instance.FlowerPerfab.Length - 3, YKGameManager.Instance.FlowerPerfab.Length);
        }

        return type;
    }

    public void CreateGrassCollection() {
        // This needs type5 through type6 inclusive and a state above hard.
        if (this.PlatformType >= YKEnum.PlatformType.type5 && this.PlatformType <= YKEnum.PlatformType.type6 && YKGameManager.Instance.GameState > YKEnum.GameState.hard) {
            float CollectionProbability = 0.4f;
            if (YKGameManager.Instance.GameState == YKEnum.GameState.veryHard) {
                // Adds 0.1 for each full 5000 points above 30000. At 42000 points, floor(2.4) = 2
                // gives 0.6. Below 30000 the floor is negative: 28000 points gives -1, which
                // lowers the chance to 0.3.
                float percent = Mathf.FloorToInt((YKGameManager.Instance.GamePoints - 30000f) / 5000f) * 0.1f;
                CollectionProbability += percent;
                CollectionProbability = Mathf.Min(0.8f, CollectionProbability);
            }

            // While UseMonsterMosquito is set, the collection always appears. The same override
            // applies to flowers below.
            CollectionProbability = YKGameManager.Instance.UseMonsterMosquito ? 1 : CollectionProbability;
            if (YKMath.Chance(CollectionProbability)) {
                Transform flowerStands = this.transform.GetChild(2);
                Transform standpos = flowerStands.GetChild(0);
                int index = Random.Range(0, YKGameManager.Instance.GrassCollectionPerfab.Length);
                GameObject grassCollection = GameObject.Instantiate(YKGameManager.Instance.GrassCollectionPerfab[index]);
                grassCollection.transform.SetParent(standpos);
                // Prefab 0 sits at local y -0.3 and every other prefab at -0.36.
                grassCollection.transform.localPosition = new Vector3(0, index == 0 ? -0.3f : -0.36f, 0);
                // randomCount is 2–4, and child i for i ≥ 1 stays active only when i <
                // randomCount, so one to three of those children show. Child 0 is left as it is.
                int randomCount = Random.Range(2, 5);
                for (int i = 1; i < grassCollection.transform.childCount; i++) {
                    grassCollection.transform.GetChild(i).gameObject.SetActive(i < randomCount);
                }
                // Marking slot 0 makes the later flower and hurt-grass passes skip the stand used
                // here.
                flowerStandPos[0] = true;

            }
        }
    }
    private List<bool> flowerStandPos;
    /// <summary>
    /// The chance depends on the type, from 0.8 for type1 down to 0.5 for type5 and type6. Types
    /// past type6 never get flowers. A second roll (10%, or certain with UseMonsterMosquito)
    /// decides between filling every empty stand and placing one or two flowers.
    /// </summary>
    public void CreatePlatformFlower() {
        float flowerProbability = 0f;
        switch (this.PlatformType) {
            case YKEnum.PlatformType.type1:
                flowerProbability = 0.8f;
                break;
            case YKEnum.PlatformType.type2:
                flowerProbability = 0.7f;
                break;
            case YKEnum.PlatformType.type3:
                flowerProbability = 0.6f;
                break;
            case YKEnum.PlatformType.type4:
                flowerProbability = 0.6f;
                break;
            case YKEnum.PlatformType.type5:
                flowerProbability = 0.5f;
                break;
            case YKEnum.PlatformType.type6:
                flowerProbability = 0.5f;
                break;
            default:
                break;
        }
        flowerProbability = YKGameManager.Instance.UseMonsterMosquito ? 1 : flowerProbability;
        if (YKMath.Chance(flowerProbability) && this.PlatformType <= YKEnum.PlatformType.type6) {
            int type = 0;
            this.HasFlower = true;
            Transform flowerStands = this.transform.GetChild(2);
            flowerProbability = YKGameManager.Instance.UseMonsterMosquito ? 1 : 0.1f;
            if (YKMath.Chance(flowerProbability)) {
                for (int i = 0; i < flowerStands.childCount; i++) {
                    Transform result = flowerStands.GetChild(i);
                    //如果已经有子物体，则不赋值
                    if (result.childCount > 0) {
                        continue;
                    }
                    type = RandomFlowerType();
                    YKPlatformFlower flower = Object.Instantiate(YKGameManager.Instance.FlowerPerfab[type]);
                    flower.transform.SetParent(result);
                    flower.transform.localPosition = Vector3.zero;
                    flowerStandPos[i] = true;
                }
            }
            else {
                // 90% of the time one flower is placed, otherwise two. A platform with one stand
                // always gets one.
                int count = YKMath.Chance(0.9f) ? 1 : 2;
                if (flowerStands.childCount == 1) {
                    count = 1;
                }
                // Caps count at the number of free slots among the first childCount entries. For
                // example, 3 stands with slot 0 taken leave 2 free. When every slot is taken,
                // count is 0 and the loop below does not run.
                count = Mathf.Min(count, flowerStandPos.GetRange(0, flowerStands.childCount).FindAll(t => !t).Count);
                int index = 0;
                int lastOne = -1;
                while (index < count) {
                    // Draws random stands within the same frame, with no yield, until it finds an
                    // unmarked one, then marks it before placing a flower there.
                    int order = Random.Range(0, flowerStands.childCount);
                    if (order == lastOne || flowerStandPos[order]) {
                        continue;
                    }
                    lastOne = order;
                    flowerStandPos[lastOne] = true;
                    Transform result = flowerStands.GetChild(lastOne);
                    if (result != null) {
                        type = RandomFlowerType();
                        YKPlatformFlower flower = Object.Instantiate(YKGameManager.Instance.FlowerPerfab[type]);
                        flower.transform.SetParent(result);
                        flower.transform.localPosition = Vector3.zero;
                        index++;
                    }
                }

            }

        }
    }
    #region 平台物理动画
    /// <summary>停止动画倾斜,用于停止下面的三个函数</summary>
    public void StopPos() {
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        inAnimation = false;
    }
    /// <summary>
    /// This sets both animation flags, waits delayPlayerPhysic seconds, and then releases the
    /// player on the given controller. It does not move the platform.
    /// </summary>
    public IEnumerator balancePlatform(float delaySelfPhysics, float delayPlayerPhysic, YKPlayerController controller) {
        hasAnimation = true;
        inAnimation = true;
        yield return new WaitForSeconds(delayPlayerPhysic);
        controller.ReleasePlayerOnGround();
    }
    /// <summary>
    /// The Unity null comparison of this is true once the component is destroyed, which is why each
    /// step checks it and ends the coroutine.
    /// </summary>
    public IEnumerator UpOrDownPlatform(float duration) {
        if (this == null || this.gameObject == null) {
            yield break;
        }
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[8], this.transform.position, 1);
        hasAnimation = true;
        inAnimation = true;
        bool direction = Random.Range(0, 2) == 0;
        // Moves 0.3–1 units up or down with even odds. The two 0.1-second legs that follow add a
        // small bounce: starting at y=5 with a drop of 0.6, the platform goes to 4.4, then 4.5,
        // then back to 4.4.
        Vector3 targetPos = new Vector3(this.transform.position.x, this.transform.position.y + Random.Range(0.3f, 1f) * (direction ? 1 : -1), this.transform.position.z); // 在 y 方向上随机上移或下移
        Vector3 startPos = this.transform.position;
        // t grows by deltaTime / duration each frame, so a leg lasts about duration seconds. The
        // line after the loop snaps to the exact target, because the last frame stops short of t =
        // 1.
        for (float t = 0; t < 1f; t += Time.deltaTime / duration) {
            Vector3 result = Vector3.Lerp(startPos, targetPos, t);
            if (this == null || this.gameObject == null) {
                yield break;
            }
            this.transform.position = result;
            yield return null;
        }
        if (this == null || this.gameObject == null) {
            yield break;
        }
        this.transform.position = targetPos;
        targetPos = new Vector3(this.transform.position.x, this.transform.position.y + 0.1f, this.transform.position.z);
        startPos = this.transform.position;
        for (float t = 0; t < 1f; t += Time.deltaTime / 0.1f) { // 持续0.1f
            Vector3 result = Vector3.Lerp(startPos, targetPos, t);
            if (this.gameObject == null) {
                yield break;
            }
            this.transform.position = result;
            yield return null;
        }
        if (this.gameObject == null) {
            yield break;
        }
        this.transform.position = targetPos;
        targetPos = new Vector3(this.transform.position.x, this.transform.position.y - 0.1f, this.transform.position.z);
        startPos = this.transform.position;
        for (float t = 0; t < 1f; t += Time.deltaTime / 0.1f) { // 持续0.1f
            Vector3 result = Vector3.Lerp(startPos, targetPos, t);
            if (this == null || this.gameObject == null) {
                yield break;
            }
            this.transform.position = result;
            yield return null;
        }
        if (this.gameObject == null) {
            yield break;
        }
        this.transform.position = targetPos;
    }
    public float leftPoint { get; set; }
    public float rightPoint { get; set; }
    /// <summary>上下移动</summary>
    public IEnumerator PathPlatform(float duration, float stay) {
        hasAnimation = true;
        inAnimation = true;
        if (this.rightPoint - this.leftPoint > 1) {
            Vector3 upPos = new Vector3(this.transform.position.x, this.transform.position.y + 2, this.transform.position.z);
            Vector3 downPos = new Vector3(this.transform.position.x, this.transform.position.y - 2, this.transform.position.z);
            var posList = new List<Vector3>() { upPos, this.transform.position, downPos };
            Vector3 startPos = this.transform.position;
            Vector3 endPos = posList[0];
            int currentPosIndex = 0;
            bool loop = true;
            while (loop) {
                // Checked once per cycle: the loop ends after rightPoint has fallen 3 or more
                // units left of the camera's minimum x.
                if (rightPoint <= YKCameraController.CameraBoundsMinX - 3) {
                    loop = false;
                    yield break;
                }
                for (float t = 0; t < 1f; t += Time.deltaTime / duration) {
                    if (this == null || this.gameObject == null) {
                        yield break;
                    }
                    this.transform.position = Vector3.Lerp(startPos, endPos, t);
                    yield return null;
                }
                startPos = posList[currentPosIndex % posList.Count];
                endPos = posList[(currentPosIndex + 1) % posList.Count];
                currentPosIndex++;
                yield return new WaitForSeconds(stay);
            }
        }
        else {
            // Paths whose span is 1 or less only log the span and end.
            Debug.Log(rightPoint - leftPoint);
            yield break;
        }

    }
    public IEnumerator breakPlatform(float delay, float duration) {
        hasAnimation = true;
        inAnimation = true;
        Vector3 startPos = transform.position;  // 初始位置
        Vector3 shakeOffset = Vector3.zero;  // 抖动偏移
        float shakeTime = 0f;
        // 抖动阶段
        yield return new WaitForSeconds(delay);
        // After delay, the platform shakes for about duration seconds, within a radius of 0.02 of
        // its start. shakeTime grows by deltaTime / duration, and once it passes 0.002 a new
        // offset is drawn. At 60 fps with duration 1, each frame adds about 0.017, so the offset
        // changes on every frame after the first.
        for (float t = 0; t < 1f; t += Time.deltaTime / duration) {
            // 平台开始抖动
            if (shakeTime > 0.002f) {
                shakeTime = 0f;
                shakeOffset = Random.insideUnitCircle * 0.02f;
            }

            if (this == null || this.gameObject == null) {
                yield break;
            }
            transform.position = startPos + shakeOffset;
            shakeTime += Time.deltaTime / duration;

            yield return null;
        }
        if (this == null || this.gameObject == null) {
            yield break;
        }
        // Making the body non-kinematic hands its motion to the 2D physics engine.
        GetComponent<Rigidbody2D>().isKinematic = false;
        int index = 0;
        bool loop = true;
        while (loop) {
            if (this == null || this.gameObject == null) {
                yield break;
            }

            // Once the platform is 2 units below its start, inAnimation is cleared. This branch
            // runs again on every later frame, each time adding one extra frame of wait.
            if (transform.position.y <= startPos.y - 2) {
                inAnimation = false;

                yield return null;
            }
            if (this == null || this.gameObject == null) {
                yield break;
            }
            // Ten units below the camera's lower bound, the platform is frozen by StopPos and the
            // coroutine ends. The counter below also ends it after 100000 polls.
            if (transform.position.y <= YKCameraController.CameraBoundsMinY - 10) {
                StopPos();
                loop = false;
                yield break;
            }
            yield return null;
            if (index == 100000) {
                loop = false;
                yield break;
            }
            index++;
        }
    }
    #endregion
}
