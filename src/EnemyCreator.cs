/*
 * Spawns regular enemies and bosses onto floors for the GameMaster on the same object. Regular
 * enemies come from the "Enemy" resources, with the final six entries allowed only from stage 10.
 * Each one is sent to its floor, turned to face, given a target, and may get back stepping or
 * treasure. Bosses are loaded by number, placed 60 units above the floor and dropped with Fall.
 * Each spawn is stored in gm.ec.
 */
using UnityEngine;

public class EnemyCreator : MonoBehaviour
{
    GameMaster gm;

    GameObject[] eObjs;

    float scaleDivideParam = 80f;

    float stageEditValue = 0.5f;
    float speedDelayValue = 0.7f;
    float difficultValue;
    int stageNo;
    int jumpEnemyCount = 6;
    int jumpEnemyAppearCount;

    float treasureDropProbability = 0.1f;
    float nextTreasureTime = 10f;
    float treasureTimer = 0f;
    // Use this for initialization

    void Start()
    {
        gm = GetComponent<GameMaster>();
        eObjs = Resources.LoadAll<GameObject>("Enemy");

        stageNo = PlayerPrefs.GetInt("MapStageClear", 0);
        // The timer starts at 7.5 of 10, so treasure becomes possible after 2.5 seconds of
        // non-READY time.
        treasureTimer = nextTreasureTime * 3f / 4f;

        if (DebugModeController.isDebugMode)
        {
            stageNo = DebugModeController.stageNo;
        }
    }

    void Update()
    {
        if (gm.GetStatus() != GameMaster.GAME_STATUS.READY)
        {
            treasureTimer += Time.deltaTime;
        }
    }

    // 通常にフロアに追加するエネミー作成
    public void CreateEnemyAtFloor(FloorController floor, PlayerController player)
    {
        GameObject enemyObject;

        int ranNumber;
        if (stageNo < 10)
        {
            // The int Random.Range excludes its maximum. With 20 prefabs this picks 0 to 13.
            ranNumber = Random.Range(0, eObjs.Length - jumpEnemyCount);
        }
        else
        {
            // Draws from 0 to 2n-1. The upper half maps onto every index, and the lower half folds
            // into the first n-6. With n = 20, each of the last six has a 1/40 chance.
            ranNumber = Random.Range(0, eObjs.Length * 2);
            if(ranNumber >= eObjs.Length)
            {
                ranNumber -= eObjs.Length;
            }
            else
            {
                ranNumber %= eObjs.Length - jumpEnemyCount;
            }
        }

        enemyObject = Instantiate(eObjs[ranNumber]);
        enemyObject.transform.SetParent(floor.stairParent);
        enemyObject.transform.localPosition = floor.enemysStartLocalPos;

        EnemyController ecTmp = enemyObject.GetComponent<EnemyController>();

        ecTmp.Move(floor);

        if (!floor.leftStair)
        {
            ecTmp.TurnAround(PlayerController.PLAYER_DIRECT.LEFT);
        }
        else
        {
            ecTmp.TurnAround(PlayerController.PLAYER_DIRECT.RIGHT);
        }
        ecTmp.SetTarget(player);

        // Random.Range(0,10) > 5 means 6 to 9, a 40% chance.
        if(stageNo > 180 && Random.Range(0,10) > 5)
        {
            ecTmp.SetBackStep();
        }

        float ranForTreasure = Random.Range(0f, 1f);

        if (stageNo >= 15)
        {
            if (treasureTimer >= nextTreasureTime)
            {
                // Stage 15 always gets treasure once the timer is ready, and later stages get it
                // 10% of the time. The timer resets only when treasure is given.
                if (stageNo == 15 || ranForTreasure < treasureDropProbability)
                {
                    ecTmp.SetTreasure();
                    treasureTimer = 0f;
                }
            }
        }

        // Covers a call made before Start has assigned gm.
        if (!gm)
        {
            gm = FindObjectOfType<GameMaster>();
        }
        gm.ec = ecTmp;
    }

    // ボス用フロアに追加するエネミー作成
    public void CreateBossAtFloor(FloorController floor, PlayerController player, int bossHp, int bossNo)
    {
        // bossNo 3 loads "Boss/Boss_03".
        var go = Instantiate(Resources.Load<GameObject>("Boss/Boss_" + bossNo.ToString("00")));
        go.transform.SetParent(floor.stairParent);

        Vector2 pos = floor.enemysLocalPos;
        pos.y += 60f;
        go.transform.localPosition = pos;

        EnemyController ec = go.GetComponent<EnemyController>();

        if (!floor.leftStair)
        {
            ec.TurnAround(PlayerController.PLAYER_DIRECT.LEFT);
        }
        else
        {
            ec.TurnAround(PlayerController.PLAYER_DIRECT.RIGHT);
        }

        ec.Fall(floor);

        ec.SetHp(bossHp);
        ec.SetBoss();

        ec.SetTarget(player);
        
        // Boss back stepping starts above stage 50, while regular enemies need stage 180.
        if(stageNo > 50)
        {
            ec.SetBackStep();
        }

        if (!gm)
        {
            gm = FindObjectOfType<GameMaster>();
        }
        gm.ec = ec;
    }

    public void ChangeStageNo(int stageNo)
    {
        this.stageNo = stageNo;
    }
}
