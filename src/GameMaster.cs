/*
 * Runs one stage of a climbing shooter: it builds floors of stairs ahead of the player, tracks
 * which floor holds the current fight, and drives play through a status machine. Floors are built
 * in batches by stair count and destroyed once they fall 20 stairs below the player, with
 * delFloorCount turning absolute floor numbers into list indices. Enemy and player scripts report
 * through DefeatEnemy, Missing and ShakeAndPlayerMove, which stage a next status that
 * ChangeStatusToNext applies later. A boss clear saves progress, carries the score over in static
 * fields and reloads the scene or opens a reward; game over may offer a continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Stages of a fight cycle; ChangeStatus acts only on PLAYER_MOVING, BOSS_APPEAR, BOSS_ESCAPE,
    /// MISSING and FINISHED, while the rest only record where play is. READY is the default value,
    /// so a new GameMaster starts in it.
    /// </summary>
    public enum GAME_STATUS
    {
        READY,
        PLAYER_MOVING,
        BOSS_APPEAR,
        BOSS_ESCAPE,
        SHOOT_START,
        SHOOTING,
        MISSING,
        STAGING,
        FINISHED
    }

    public GameObject floorObj;
    //床の高さによって、城の床まで指定の高さとする
    private int preFloorsStairCount = 20;

    /// <summary>
    /// Count of floors built so far; its parity decides which side the next floor's enemies stand
    /// on.
    /// </summary>
    private int maxFloorNo;
    /// <summary>
    /// Running stair total: it starts at 20 and grows by each new floor's stair count, and it is
    /// passed to SetStairs before being increased, so each floor receives the total from before
    /// itself.
    /// </summary>
    private int maxStairNo;
    /// <summary>
    /// Absolute number of the battle floor; it is never reduced when old floors are destroyed.
    /// </summary>
    private int nowPlayerFloorNo;
    /// <summary>
    /// Stair number the player has reached, starting at 20; SetPlayerStair measures each floor's
    /// distance from it.
    /// </summary>
    private int nowPlayerStairNo;
    /// <summary>
    /// Floors removed from the front of floors so far; nowPlayerFloorNo - delFloorCount is the
    /// battle floor's list index, e.g. floor 9 with 5 removed is floors[4].
    /// </summary>
    private int delFloorCount;
    /// <summary>
    /// Number of still floors to build before the next moving floor; 0 means no target has been
    /// drawn yet.
    /// </summary>
    private int appearMoveNum;

    //床を格納するリスト
    private List<FloorController> floors = new List<FloorController>();

    public PlayerController pc;

    private int score = 0;
    public Text scoreTxt;
    public Text titleBestScoreTxt;
    public bool isPlaying { get; set; }
    public bool isFinished { get; set; }
    public EnemyController ec { get; set; }
    public GameObject criticalPanel;
    public Text criticalPointText;
    public GameObject panelReward;
    public GameObject panelBoss;
    public Image bossGuage;
    public GameObject panelStage;
    public Image stageGuage;
    public Image continueGuage;
    public Text[] stageNoText;
    /// <summary>
    /// Score kept across scene reloads: Start adds it back, WaitStaging sets it on a clear and
    /// NewGame zeroes it.
    /// </summary>
    public static int carryOverScore = 0;

    private GAME_STATUS status { get; set; }

    public FloorController battleFloor { get; set; }    

    private float moveDelay = 0.1f;
    private float floorDelay = 0.12f;

    private int bossCoin = 35;
    private int criticalCoin = 2;

    /// <summary>
    /// The stage's mob count and the enemies spawned so far, which together fill the stage gauge.
    /// </summary>
    private int mobs;
    private int clearMobs;

    private Stage stage;
    private CoinMaster cm;

    /// <summary>
    /// While true, Update runs the continue countdown, and timeQuestion climbs from 0 to 1 over
    /// that time.
    /// </summary>
    private bool conitnueQuestion;
    private float timeQuestion;

    private RankingController rc;

    private EnemyCreator eCreator;

    public GameObject gameOverPanel;

    private int defeatEnemiesCount;

    private bool bossAppear;

    /// <summary>
    /// Status stored by SetNextStatus and applied only when ChangeStatusToNext runs.
    /// </summary>
    private GAME_STATUS nextStatus;
    public Text gameOverNowScoreTxt;
    public Text gameOverBestScoreTxt;

    public GameObject bestPanel;
    public Text newBestScoreText;

    public GameObject normalPanel;
    /// <summary>
    /// Floors advanced over the whole run; it survives scene reloads until NewGame, and game over
    /// offers a continue only at 3 or more.
    /// </summary>
    private static int carryOverFloor;

    public GameObject bossAppearObj;
    public Animator cameraAnim;

    private bool vibratable;

    private BgmController bc;
    private SeController sc;
    private AudioSource audioS;

    public AudioClip bossApearClip;
    public AudioClip criticalClip;
    public AudioClip missClip;

    public GameObject clearPanel;
    /// <summary>
    /// Set when a stage clear beat the stored best, so the game-over screen still shows the best
    /// panel even when the final score no longer exceeds the stored value.
    /// </summary>
    private static bool isHighScore;

    private Sprite backGroundSprite;
    private int backGroundNo;
    /// <summary>
    /// Floor builds in a row that placed no accessory; at 2 the random skip is bypassed.
    /// </summary>
    private int notAccessoryCount;

    public static int continuousClearCount;
    /// <summary>
    /// Still floors built since the last moving floor; compared with appearMoveNum.
    /// </summary>
    private int notMoveFloorCount;
    public GameObject treasureTutrial;

    /// <summary>
    /// Vibration is on only if the device supports it and the Vibration preference is 1, which is
    /// also the default when unset.
    /// </summary>
    public void SetVibratable()
    {
        //vibratableの指定
        if (SystemInfo.supportsVibration == true)
        {
            vibratable = (PlayerPrefs.GetInt("Vibration", 1) == 1) ? true : false;
        }
        else
        {
            vibratable = false;
        }
    }

    //自分のvibratableを取得
    public bool GetVibratable()
    {
        return this.vibratable;
    }

    private void Awake()
    {
        SetVibratable();
        bc = GameObject.FindObjectOfType<BgmController>();
        sc = GameObject.FindObjectOfType<SeController>();
        audioS = GetComponent<AudioSource>();
        eCreator = GetComponent<EnemyCreator>();

        rc = GameObject.FindObjectOfType<RankingController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The debug background is applied after the map's choice, so it replaces that choice.
        stage = Map.GetNowStage();
        backGroundNo = Map.GetNowBackGround();
        if (DebugModeController.isDebugMode)
        {
            backGroundNo = DebugModeController.backGroundNo;
        }
        // Finds the sprite named background_<n> among all sprites under Resources/background;
        // Array.Find gives null when none matches.
        Sprite[] backgrounds = Resources.LoadAll<Sprite>("background");
        backGroundSprite = Array.Find(backgrounds, sprite => sprite.name.Equals("background_" + backGroundNo));
        cm = FindObjectOfType<CoinMaster>();
        titleBestScoreTxt.text = PlayerPrefs.GetInt("HighScore", 0).ToString();
        foreach (var t in stageNoText)
        {
            // The label shows the cleared count plus one, e.g. 4 clears show STAGE 5.
            t.text = "STAGE " + (PlayerPrefs.GetInt("MapStageClear", 0) + 1).ToString();
        }

        if (DebugModeController.isDebugMode)
        {
            ChangeStage(DebugModeController.stageNo);
        }

        // The player and the stair total both start at the initial preFloorsStairCount of 20, and
        // the first floor is built from that total.
        maxStairNo = preFloorsStairCount;
        nowPlayerStairNo = preFloorsStairCount; //最初は床は一つしかないのでそのまま指定
        nowPlayerFloorNo = 0;

        // Floors must exist before SetPlayerStair can recolour them relative to the player.
        MakeInitialFloors();
        SetPlayerStair();

        pc.status = PlayerController.PLAYER_STATUS.NONE;

        // status already defaults to READY, so this call returns at its equality check.
        ChangeStatus(GAME_STATUS.READY);

        //ゲームオーバーパネルを閉じておく
        gameOverPanel.SetActive(false);

        // Restores the score carried from the previous stage, which is 0 on a new game; the
        // Continued flag set next is cleared on every scene load, so each stage may offer a
        // continue again.
        GetPoint(carryOverScore);

        //すでにコンテニューしていた時の処理
        PlayerPrefs.SetInt("Continued", 0);
        panelBoss.SetActive(false);
        scoreTxt.gameObject.SetActive(false);
        panelReward.SetActive(false);
        bossAppearObj.SetActive(false);
        clearPanel.SetActive(false);
        treasureTutrial.SetActive(false);

        stageGuage.fillAmount = 0;
    }

    public void ChangeStage(int stageNo)
    {
        this.stage = Map.GetStageByStageNo(stageNo);
        foreach (var t in this.stageNoText)
        {
            t.text = "STAGE " + (stageNo + 1).ToString();
        }
        this.eCreator.ChangeStageNo(stageNo);
    }

    public void GameStart()
    {
        pc.status = PlayerController.PLAYER_STATUS.AIM;
        //スコアテキストを出す
        scoreTxt.gameObject.SetActive(true);
        ChangeStatus(GAME_STATUS.PLAYER_MOVING);

        mobs = stage.mobCount;
        clearMobs = 0;
    }

    public GAME_STATUS GetStatus()
    {
        return status;
    }

    //最初の床
    private void MakeInitialFloors()
    {
        // Builds floors until more than 40 stairs have been added.
        MakeFloors(40);
    }

    //床を作る命令を出す
    private int MakeFloor()
    {
        GameObject floor = Instantiate(floorObj);

        int maxStairCount = PlayerPrefs.GetInt("MapStageClear", 0) / 2 + 2; //ステージ数で上限を上げる
        if (maxStairCount > 9)
        {
            maxStairCount = 9;
        }
        // The ceiling grows by one per two clears and is capped at 9, and int Random.Range
        // excludes its upper bound: 6 clears give a ceiling of 5 and floors of 2 to 4 stairs,
        // while 0 or 1 clears give both bounds 2, so every floor gets 2.
        int stairCount = UnityEngine.Random.Range(2, maxStairCount);  

        // Each stair takes 0.25, so more stairs leave less room; for example, 4 stairs limit the
        // shooting spot to 4.25.
        float maxRandomPos = 5.25f - stairCount * 0.25f;    //置かれる階段の幅から添え置き場の座標を制限。-幅/2をすると添え置ける

        FloorController floorCtrol = floor.GetComponent<FloorController>();
        //床の座標
        float shootingPosX;

        // Sides alternate: even floor numbers put the enemies on the right.
        bool existEnemysRightSide = maxFloorNo % 2 == 0;

        if (floors.Count == 0)
        {
            floor.transform.position = new Vector2(0, -3.0f);
            stairCount = 2;
            shootingPosX = 4.5f;
        }
        else
        {
            // Each floor sits on top of the last one, raised 0.25 per stair of the previous floor,
            // so a 4-stair floor lifts the next one by 1.0.
            Vector2 newPos = floors[floors.Count - 1].transform.position;
            newPos.y += floors[floors.Count - 1].stairCount * 0.25f;

            floor.transform.position = newPos;

            //前の床のくぼみと現在の床の添え置き場所が近い場合
            if (PlayerPrefs.GetInt("MapStageClear", 0) < 5)
            {
                //最初の半分のステージは間に床をおいて、遊びやすくする
                if (floors.Count == 1)
                {
                    // Below 5 clears the second floor uses a fixed spot, and later floors take the
                    // midpoint between the floor's own shooting position and maxRandomPos.
                    shootingPosX = 2.8f;
                }
                else
                {
                    shootingPosX = (floorCtrol.GetShootingPos() + maxRandomPos) / 2;
                }
            }
            else
            {
                // From 5 clears on, the spot is random, and the loop raises it by 0.25, dropping a
                // stair each time down to 2, while it lies within 4.2 of the previous floor's
                // enemy x. For example, with the enemy on the right at 1.0 and a start of 2.5, it
                // steps to 2.75, 3.0 and 3.25, where -3.25 + 4.2 = 0.95 is below 1.0 and the loop
                // stops.
                shootingPosX = UnityEngine.Random.Range(floorCtrol.GetShootingPos(), maxRandomPos);
                while (true)
                {
                    if ((existEnemysRightSide && -shootingPosX + 4f + 0.2f >= floors[floors.Count - 1].enemysPos.x) ||
                    ((!existEnemysRightSide) && shootingPosX - 4f - 0.2f <= floors[floors.Count - 1].enemysPos.x))
                    {
                        if (stairCount > 2)
                        {
                            stairCount--;
                        }
                        shootingPosX += 0.25f;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            
            if (PlayerPrefs.GetInt("MapStageClear", 0) >= 5)
            {
                if (appearMoveNum == 0)
                {
                    // The next moving floor comes after 3 to 7 still floors, because the upper
                    // bound 8 is excluded.
                    appearMoveNum = UnityEngine.Random.Range(3, 8);
                }
                // Once the run of still floors reaches the target, this floor always moves in one
                // of two ways, and both counters restart.
                if (appearMoveNum == notMoveFloorCount)
                {
                    int flg = UnityEngine.Random.Range(0, 2);
                    //3 ～ 7の場合、1/2の確率で動く
                    if (stairCount >= 3 && stairCount <= 7 && flg == 0)
                    {
                        // Stair-motion variant for 3 to 7 stairs: the start offset is drawn
                        // between (n-4)/4, floored at 0, and (n-3)/4, so 6 stairs give 0.5 to
                        // 0.75. The size is drawn from 0.5 up to clears/50, with a floor of 2, and
                        // is then divided by the stair count.
                        float startLimit = (stairCount - 4) / 4f;
                        if (startLimit <= 0f)
                        {
                            startLimit = 0f;
                        }
                        float startPos = UnityEngine.Random.Range(startLimit, (stairCount - 3) / 4f);
                        float sizeLimit = (PlayerPrefs.GetInt("MapStageClear", 0) / 50f);
                        if (sizeLimit <= 2f)
                        {
                            sizeLimit = 2f;
                        }
                        float size = UnityEngine.Random.Range(0.5f, sizeLimit) / stairCount;
                        floorCtrol.SetStairMove(true, size, startPos);
                        floorCtrol.EnabledStairMove(true);
                        notMoveFloorCount = 0;
                        appearMoveNum = UnityEngine.Random.Range(3, 8);
                    }
                    else
                    {
                        //それ以外の場合
                        float speedLimit = (PlayerPrefs.GetInt("MapStageClear", 0) / 200f);
                        if (speedLimit <= 0.15f)
                        {
                            speedLimit = 0.15f;
                        }
                        // Speed runs from 0.1 up to clears/200 with a floor of 0.15, so below 30
                        // clears it stays between 0.1 and 0.15.
                        float sp = UnityEngine.Random.Range(0.1f, speedLimit);
                        // int Random.Range(0, 2) gives 0 or 1, and 0 becomes -1, which picks the
                        // direction.
                        float direct = UnityEngine.Random.Range(0, 2);
                        if (direct == 0)
                        {
                            direct = -1;
                        }
                        sp *= direct;
                        floorCtrol.SetStairMove(true, sp);
                        floorCtrol.EnabledStairMove(true);
                        notMoveFloorCount = 0;
                        appearMoveNum = UnityEngine.Random.Range(3, 8);
                    }
                }
                else
                {
                    notMoveFloorCount++;
                }
            }
        }
        
        //前回のステージ数、合計のステージ数、
        floorCtrol.SetStairs(stairCount, preFloorsStairCount, maxFloorNo, maxStairNo, shootingPosX, existEnemysRightSide, backGroundSprite);
        // A moving floor gets its accessory at once; MakeFloorAccessory does not read the other
        // two arguments for moving floors.
        if (floorCtrol.GetStairMove() == true)
        {
            floorCtrol.SetFloorAccessory(MakeFloorAccessory(floorCtrol, null, null));
        }
        // Accessories go on the floor two entries before the new one, not on the new one. This
        // happens 4 times in 5, or always once two builds in a row placed none, but never when
        // that floor moves, because moving floors already have one.
        if (floors.Count > 2)
        {
            if (UnityEngine.Random.Range(0, 5) < 4 || notAccessoryCount >= 2)
            {
                //1個前の床が動く床だったら付属品は無し
                if (floors[floors.Count - 2].GetStairMove() == false)
                {
                    notAccessoryCount = 0;
                    
                    // floors[Count - 4] is the earlier floor whose accessory index must not
                    // repeat; with 4 or fewer floors there is none to compare.
                    if (floors.Count > 4)
                    {
                        floors[floors.Count - 2].SetFloorAccessory(MakeFloorAccessory(floors[floors.Count - 2], floorCtrol, floors[floors.Count - 4]));
                    }
                    else
                    {
                        floors[floors.Count - 2].SetFloorAccessory(MakeFloorAccessory(floors[floors.Count - 2], floorCtrol, null));
                    }
                }
                else
                {
                    //1個前の床が、動く床だったら付属品を入れない
                    notAccessoryCount++;
                }
            }
            else
            {
                //強制的に入れない
                notAccessoryCount++;
            }
        }
        else
        {
            notAccessoryCount++;
        }

        // The bookkeeping runs after SetStairs, so the floor was given the totals from before it
        // was added.
        preFloorsStairCount = stairCount;
        //合計のステージ
        maxStairNo += preFloorsStairCount;
        maxFloorNo++;
        
        floors.Add(floorCtrol);
        // MakeFloors adds up these returns to decide when to stop.
        return stairCount;
    }

    //前の床の最大の踏み場、次の床の最小の踏み場、前の前の床の最小の踏み場
    private GameObject MakeFloorAccessory(FloorController floor, FloorController nextFloor, FloorController preFloor)
    {
        //プレハブの中に画像をランダム化

        Sprite[] spriteImages = Resources.LoadAll<Sprite>("FloorAccessory/Accessory_" + backGroundNo);
        // The sprite index also selects the prefab Accessory_01_<n> and gives the object the name
        // Accessory_<n>, and index 1 is kept for moving floors. For still floors, the index steps
        // past the earlier floor's index, wrapping to 0; 4 or 5 fall back to a random 0 to 3
        // unless the passed floor has at least 7 or 6 stairs; and 1 becomes 0.
        int noClass = UnityEngine.Random.Range(0, spriteImages.Length);

        if (floor.GetStairMove() == true)
        {
            //動く床の場合
            noClass = 1;
        }
        else
        {
            //動く床ではない
            //次の床の階段サイズ
            int nextFloorStairSize = nextFloor.TotalStairCount();
            //1つ前の床とタグが同じだとダメ
            if (preFloor && preFloor.GetAccessory() && (("Accessory_" + noClass) == preFloor.GetAccessory().name))
            {
                // The comparison works because every accessory is named Accessory_<n> below.
                noClass++;
                if (noClass >= spriteImages.Length)
                {
                    noClass = 0;
                }
            }

            switch (noClass)
            {
                case 4:
                    //次の床の階段の数が７から
                    if (nextFloorStairSize < 7)
                    {
                        noClass = UnityEngine.Random.Range(0, 4);
                    }
                    break;

                case 5:
                    //次の床の階段の数が６から
                    if (nextFloorStairSize < 6)
                    {
                        noClass = UnityEngine.Random.Range(0, 4);
                    }
                    break;
                default:
                    break;
            }
            

            //2つ為にはいるから各白も入れない
            if (noClass == 1)
            {
                noClass = 0;
            }
        }

        GameObject obj = Instantiate(Resources.Load<GameObject>("FloorAccessoryObj/Accessory_01_" + noClass));
        obj.GetComponentInChildren<SpriteRenderer>().sprite = spriteImages[noClass];
        //名前にも入れる
        obj.name = "Accessory_" + noClass;

        return obj;
    }

    /// <summary>
    /// Reskins every live floor for the new background and rebuilds each accessory from the new
    /// sprite set with the same index; floors whose GetAccessoryNo is negative get none.
    /// </summary>
    public void ChangeFloorColor(int bgNo)
    {
        this.backGroundNo = bgNo;
        Sprite[] backgrounds = Resources.LoadAll<Sprite>("background");
        backGroundSprite = Array.Find(backgrounds, sprite => sprite.name.Equals("background_" + backGroundNo));
        //床の色と付属物を変える
        Sprite[] spriteImages = Resources.LoadAll<Sprite>("FloorAccessory/Accessory_" + backGroundNo);
        if (this.floors != null && this.floors.Count != 0)
        {
            foreach (var floor in this.floors)
            {
                floor.ChangeFloorColor(backGroundNo, backGroundSprite);
                int accessNo = floor.GetAccessoryNo();
                if(accessNo >= 0)
                {
                    GameObject obj = Instantiate(Resources.Load<GameObject>("FloorAccessoryObj/Accessory_01_" + accessNo));
                    obj.GetComponentInChildren<SpriteRenderer>().sprite = spriteImages[accessNo];
                    obj.name = "Accessory_" + accessNo;
                    floor.SetFloorAccessory(obj);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Adding 0.1 per second drains the continue gauge from full to empty in 10 seconds, after
        // which the continue panel is swapped for retry.
        if (conitnueQuestion)
        {
            timeQuestion += (0.1f * Time.deltaTime);
            continueGuage.fillAmount = Mathf.Lerp(1, 0, timeQuestion);
            if (timeQuestion > 1)
            {
                gameOverPanel.transform.Find("PanelContinue").gameObject.SetActive(false);
                gameOverPanel.transform.Find("PanelRetry").gameObject.SetActive(true);
                conitnueQuestion = false;
            }
        }
    }

    /// <summary>
    /// Re-entering the current status does nothing, so entry actions run once per change.
    /// </summary>
    public void ChangeStatus(GAME_STATUS st)
    {
        //同じのだったら抜ける
        if (status == st)
        {
            return;
        }

        status = st;

        switch (st)
        {
            case GAME_STATUS.READY:
                break;
            case GAME_STATUS.PLAYER_MOVING:
                // Once the boss has appeared, advancing spawns no more mobs.
                PlayerMove();
                if (!bossAppear)
                {
                    NextEnemyAppear();
                    pc.SetTarget(ec);
                }
                break;
            case GAME_STATUS.BOSS_APPEAR:
                BossAppear();
                pc.SetTarget(ec);
                break;
            case GAME_STATUS.BOSS_ESCAPE:
                // The counters advance but the player is not moved yet; PcMove is public for that
                // later move.
                PlayerMove(true);
                BossEscape();
                break;
            case GAME_STATUS.SHOOT_START:
                break;
            case GAME_STATUS.SHOOTING:
                break;
            case GAME_STATUS.MISSING:

                ec.Attack();
                pc.Missing();

                break;
            case GAME_STATUS.STAGING:
                break;
            case GAME_STATUS.FINISHED:
                DispFinish();
                break;
            default:
                break;
        }
    }


    public void DispFinish()
    {
        bc.playGameOver();
        StartCoroutine(IntervalDispFinish());
        
    }

    /// <summary>
    /// Runs 2 seconds after game over, so the game-over music starts first.
    /// </summary>
    private IEnumerator IntervalDispFinish()
    {
        yield return new WaitForSeconds(2f);
        // isHighScore keeps the best panel for a run whose record was already saved at a stage
        // clear.
        int preBestScore = PlayerPrefs.GetInt("HighScore", 0);
        //ハイスコアが更新されていたら
        if (score > preBestScore || isHighScore)
        {
            PlayerPrefs.SetInt("HighScore", score);
            bestPanel.SetActive(true);
            normalPanel.SetActive(false);
            newBestScoreText.text = score.ToString();
            //ランキングに記録
            rc.WriteLeaderBoard(PlayerPrefs.GetInt("HighScore", 0), "LEADERBOARD_ID_HIGH_SCORE");
        }
        else
        {
            bestPanel.SetActive(false);
            normalPanel.SetActive(true);
            gameOverNowScoreTxt.text = score.ToString();
            gameOverBestScoreTxt.text = preBestScore.ToString();
        }
        gameOverPanel.SetActive(true);
        // A continue is offered only when none was used since this scene loaded and at least 3
        // floors were passed in the run; setting Continued here sends a second game over straight
        // to retry.
        if (PlayerPrefs.GetInt("Continued", 0) == 1 || carryOverFloor < 3)
        {
            gameOverPanel.transform.Find("PanelContinue").gameObject.SetActive(false);
            gameOverPanel.transform.Find("PanelRetry").gameObject.SetActive(true);
        }else
        {
            PlayerPrefs.SetInt("Continued", 1);
            gameOverPanel.transform.Find("PanelRetry").gameObject.SetActive(false);
            gameOverPanel.transform.Find("PanelContinue").gameObject.SetActive(true);
            StartCoroutine(DispNoThankyou());
            conitnueQuestion = true;
        }
        FindObjectOfType<GAManager>().GaPlayStageLog(PlayerPrefs.GetInt("MapStageClear", 0) + 1, PlayerPrefs.GetInt("WeaponDesign", 101));

    }

    private IEnumerator DispNoThankyou()
    {
        yield return new WaitForSeconds(1f);
        gameOverPanel.transform.Find("PanelContinue").Find("ButtonNoThanks").gameObject.SetActive(true);
    }

    public void GetPoint(int point)
    {
        this.score += point;
        scoreTxt.text = this.score.ToString();
    }

    //次の敵を出す
    private void NextEnemyAppear()
    {
        // Spawns on the battle floor at its list index. clearMobs is counted at spawn, so the
        // gauge fills as enemies appear; with mobs at 0 the ratio is infinite and the gauge is set
        // to 0.
        eCreator.CreateEnemyAtFloor(floors[nowPlayerFloorNo - delFloorCount], pc);
        int clearGuage = ++clearMobs;
        if (float.IsInfinity((float)clearGuage / (float)mobs))
        {
            stageGuage.fillAmount = 0;
        }
        else
        {
            stageGuage.fillAmount = (float)clearGuage / (float)mobs;
        }
    }

    //ボスを出す
    private void BossAppear()
    {
        // The boss stands one floor beyond the battle floor, and that floor's stairs stop moving.
        eCreator.CreateBossAtFloor(floors[nowPlayerFloorNo - delFloorCount + 1], pc, stage.bossHp, stage.bossNo);
        panelStage.SetActive(false);
        panelBoss.SetActive(true);
        bossAppearObj.SetActive(true);
        PlayBossApearSe();
        bossAppear = true;
        floors[nowPlayerFloorNo - delFloorCount + 1].EnabledStairMove(false);
    }

    //プレイヤーを移動させる
    private void PlayerMove(bool delay = false)
    {
        // Advancing adds the stairs of the floor just left, e.g. from stair 20 over a 2-stair
        // floor to 22, then stops the old battle floor and makes the next floor the battle floor.
        nowPlayerFloorNo++;
        carryOverFloor++;
        nowPlayerStairNo = nowPlayerStairNo + floors[nowPlayerFloorNo - delFloorCount - 1].stairCount;
        if (battleFloor)
        {
            battleFloor.EnabledStairMove(false);
        }
        battleFloor = floors[nowPlayerFloorNo - delFloorCount];

        if (!delay)
        {
            PcMove();
        }
        
    }

    public void PcMove()
    {
        // The player stands on the floor just before the battle floor.
        pc.Move(floors[nowPlayerFloorNo - delFloorCount - 1]);

        float posY = floors[nowPlayerFloorNo - delFloorCount - 1].shootingPos.y;
        Camera.main.GetComponent<FollowingCameraController>().Moving(posY);

        // Old floors are trimmed before new ones are built, and the build adds more stairs than
        // the floor just stepped onto has, which keeps the stairs ahead topped up.
        SetPlayerStair();
        MakeFloors(floors[nowPlayerFloorNo - delFloorCount - 1].stairCount);
    }

    //敵を逃がす
    private void BossEscape()
    {
        ec.Escape(floors[nowPlayerFloorNo - delFloorCount], moveDelay);
    }

    //階段の色を変える
    private void SetPlayerStair()
    {
        //削除する床を保持するリスト
        List<FloorController> delFloors = new List<FloorController>();

        //床のリストをチェック
        foreach (var floor in floors)
        {
            // Floors whose stairNo is 20 or more below the player's stair are collected for
            // removal, and the rest are recoloured.
            if ((nowPlayerStairNo - floor.stairNo) >= 20)
            {
                //20段階差
                delFloors.Add(floor);
            }
            else
            {
                //階段の色を変える
                floor.SetNowPlayerStair(nowPlayerStairNo);
            }
        }

        // Removal uses a second list because a List cannot change during its own foreach.
        foreach (var floor in delFloors)
        {
            floors.Remove(floor);
            Destroy(floor.gameObject);
        }

        // This keeps absolute floor numbers mapping to the right list indices after removal.
        delFloorCount += delFloors.Count;

        //リストを解放して次が含まれるのを防ぐ
        delFloors = null;
    }

    /// <summary>
    /// Stops only once the added stairs exceed the request, so at least one floor is built. For
    /// example, a request of 4 with floors of 2, 2 and 3 stops at 7; each floor has at least 2
    /// stairs, so the loop ends.
    /// </summary>
    private void MakeFloors(int makeStairCount)
    {
        //前の床のステージ数分休憩をはさまないと・・・
        int newStairCount = 0;
        while (true)
        {
            newStairCount += MakeFloor();

            if(newStairCount > makeStairCount)
            {
                break;
            }
        }
    }

    //以下、ゲームマネージャーから状態にアクセスするメソッド

    //必ず、何かのchangeStatus()の後に呼び出す
    public void SetNextStatus(GAME_STATUS st)
    {
        // Only stores the status; nothing runs until ChangeStatusToNext.
        this.nextStatus = st;
    }

    //状態を次の状態に
    public void ChangeStatusToNext()
    {
        ChangeStatus(nextStatus);
    }

    /// <summary>
    /// With mobCount 5, defeats 1 to 4 stage PLAYER_MOVING, the 5th stages BOSS_APPEAR, and the
    /// 6th, the boss, pays coins and clears the stage.
    /// </summary>
    public void DefeatEnemy()
    {
        defeatEnemiesCount++;
        if (defeatEnemiesCount == this.stage.mobCount)
        {
            SetNextStatus(GAME_STATUS.BOSS_APPEAR);
        }
        else if (defeatEnemiesCount > this.stage.mobCount)
        {
            cm.AddCoin(bossCoin);
            Clear();
        }
        else
        {
            //次のステージへ
            SetNextStatus(GAME_STATUS.PLAYER_MOVING);
        }
    }

    /// <summary>
    /// Stops the battle floor's stair motion before the enemy's attack and the player's miss run.
    /// </summary>
    public void Missing()
    {
        battleFloor.EnabledStairMove(false);
        ChangeStatus(GAME_STATUS.MISSING);
    }

    /// <summary>
    /// STAGING is only staged here, so the current status stays and Staging can still see whether
    /// the boss escaped.
    /// </summary>
    private void Clear()
    {
        continuousClearCount++;
        bc.stopMusic();
        bc.playGameClear();
        SetNextStatus(GAME_STATUS.STAGING);
        Staging();
    }

    public void Staging()
    {
        int preBestScore = PlayerPrefs.GetInt("HighScore", 0);
        if (score > preBestScore)
        {
            isHighScore = true;
            PlayerPrefs.SetInt("HighScore", score);
            //ランキングに記録
            rc.WriteLeaderBoard(score, "LEADERBOARD_ID_HIGH_SCORE");
        }
        //プレイヤー状態をNONE指定に
        pc.status = PlayerController.PLAYER_STATUS.NONE;
        // After BOSS_ESCAPE, PlayerMove(true) has already advanced the counters, so WaitStaging
        // only moves the player; in any other status it advances in full.
        StartCoroutine(WaitStaging(!(status == GAME_STATUS.BOSS_ESCAPE)));
    }

    /// <summary>
    /// Timeline: move after 1 s, clear panel after 3 s, and the next scene or reward after 5.8 s.
    /// </summary>
    private IEnumerator WaitStaging(bool moveFloor)
    {
        yield return new WaitForSeconds(1f);

        if (moveFloor)
        {
            PlayerMove();
        }
        else
        {
            pc.Move(floors[nowPlayerFloorNo - delFloorCount - 1]);
        }

        yield return new WaitForSeconds(2f);
        clearPanel.SetActive(true);
        yield return new WaitForSeconds(2.8f);
        // The 300-coin bonus is paid only when no clear count has ever been saved.
        if (!PlayerPrefs.HasKey("MapStageClear"))
        {
            cm.AddCoin(300);
        }
        //クリアしたステージ数を加算
        PlayerPrefs.SetInt("MapStageClear", PlayerPrefs.GetInt("MapStageClear", 0) + 1);
        rc.WriteLeaderBoard(PlayerPrefs.GetInt("MapStageClear", 0), "LEADERBOARD_ID_STAGE"); //ランキングに記録
        // The next scene's Start adds this score back.
        carryOverScore = this.score;
        //リワードを呼ぶ
        if (PlayerPrefs.GetInt("MapStageClear", 0) % 5 == 0)
        {
            // Every 5th clear opens the reward panel instead of loading the next stage, and other
            // even counts also show an interstitial: 4 shows an ad, and 10 shows the reward.
            Reward();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("main");
            bc.playStageBgm();
            if (PlayerPrefs.GetInt("MapStageClear", 0) % 2 == 0)
            {
                GoogleMobileAdManager gmam = FindObjectOfType<GoogleMobileAdManager>();
                if (gmam)
                {
                    GoogleMobileAdManager.ShowInterstitial();
                }
            }
        }
    }

    public void Finished()
    {
        ChangeStatus(GAME_STATUS.FINISHED);
    }

    private void Reward()
    {
        panelReward.SetActive(true);
        bc.playCasinoBgm();
    }

    /// <summary>
    /// Run-wide statics are reset before the reload so that the next Start begins at score 0 and
    /// floor 0.
    /// </summary>
    public void NewGame()
    {
        continuousClearCount = 0;
        carryOverFloor = 0;
        carryOverScore = 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        bc.playStageBgm();
        isHighScore = false;
        GoogleMobileAdManager gmam = FindObjectOfType<GoogleMobileAdManager>();
        if (gmam) {
            GoogleMobileAdManager.ShowInterstitial();
        }
    }

    /// <summary>
    /// The continue runs only when the rewarded movie calls back ContinueExecute.
    /// </summary>
    public void Continue()
    {
        FindObjectOfType<MovieRewardController>().rewardExecute = ContinueExecute;
        FindObjectOfType<MovieRewardController>().PlayMovie();
    }

    /// <summary>
    /// Restores the player, the enemy and the battle floor and resumes at SHOOT_START, which
    /// triggers no movement or spawning; boss fights pass 1.1f to the BGM call.
    /// </summary>
    private void ContinueExecute()
    {
        //プレイヤーとモンスターとステージを引き継いだステージ
        //キャラクターの状態を戻す
        pc.Continue();
        ec.Continue();
        battleFloor.Continue();
        ChangeStatus(GAME_STATUS.SHOOT_START); //シューティング状態にする
        pc.status = PlayerController.PLAYER_STATUS.AIM;
        if (ec.isBoss)
        {
            bc.playStageBgm(1.1f);
        }
        else
        {
            bc.playStageBgm();
        }
    }

    public void DisplayCritical()
    {
        criticalPanel.SetActive(true);
        // false mirrors the pan toward the enemy's side.
        PlayCriticalSe(false);
        StartCoroutine(DisplayCriticalCoroutin());
    }

    private IEnumerator DisplayCriticalCoroutin()
    {
        yield return new WaitForSeconds(0.5f);
        criticalPanel.SetActive(false);
    }

    public void UpdateBossGuage(float f)
    {
        bossGuage.fillAmount = f;
    }

    public void Critical(int point)
    {
        GetPoint(point);
        criticalPointText.text = "+" + point.ToString();
        cm.AddCoin(criticalCoin);
        DisplayCritical();
    }

    /// <summary>
    /// Handles an enemy landing with shake, sound and vibration. PLAYER_MOVING is staged now, and
    /// the coroutine applies it after 1 second, after first restarting stair motion on the floor
    /// beyond the battle floor.
    /// </summary>
    public void ShakeAndPlayerMove()
    {
        cameraAnim.SetTrigger("Shake");
        sc.Land(ec.direct);
        bc.fast();
        StartCoroutine(PlayerMoveAfterShake());
        if (vibratable == true)
        {
            Handheld.Vibrate();
        }
        SetNextStatus(GAME_STATUS.PLAYER_MOVING);
    }

    private IEnumerator PlayerMoveAfterShake()
    {
        yield return new WaitForSeconds(1f);
        floors[nowPlayerFloorNo - delFloorCount + 1].EnabledStairMove(true);
        ChangeStatusToNext();
    }

    public void playButtonSe()
    {
        audioS.panStereo = 0;
        sc.Button();
    }

    public void PlayCriticalSe(bool isPlayer = true)
    {
        PanSetting(pc.direct, isPlayer);
        audioS.PlayOneShot(criticalClip);
    }

    public void PlayHitSe(bool isPlayer = true)
    {
        sc.Hit(pc.direct, isPlayer);
    }

    public void PlayMissSe(bool isPlayer = true)
    {
        PanSetting(pc.direct, isPlayer);
        audioS.PlayOneShot(missClip);
    }

    public void PlayBossApearSe()
    {
        audioS.panStereo = 0;
        audioS.PlayOneShot(bossApearClip);
    }

    /// <summary>
    /// A left-facing player gives a pan of 0.9, otherwise -0.9, and isPlayer false mirrors it, so
    /// LEFT with false gives -0.9.
    /// </summary>
    public void PanSetting(PlayerController.PLAYER_DIRECT dir, bool isPlayer = true)
    {
        float pan;
        if(dir == PlayerController.PLAYER_DIRECT.LEFT)
        {
            //プレイヤーが左
            pan = 0.9f;
        }else
        {
            pan = -0.9f;
        }

        audioS.panStereo = isPlayer ? pan : pan * -1;
    }

    public void DispTreasureTutorial()
    {
        // A timeScale of 0 also halts WaitForSeconds coroutines until HideTreasureTutroial sets it
        // back to 1.
        Time.timeScale = 0;
        treasureTutrial.SetActive(true);
    }

    public void HideTreasureTutroial()
    {
        Time.timeScale = 1f;
        treasureTutrial.SetActive(false);
        PlayerPrefs.SetInt("TreasureTutorial", 1);
    }
}
