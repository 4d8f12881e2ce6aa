/*
 * Runs an enemy or boss on PlayerController's status state machine, advanced each frame in Update.
 * Move or Fall brings it onto a floor. Moving slides the root transform along the stair to
 * nextPos, then it settles into NONE or a BACKSTEP sway of the player object. Attack enters AIM,
 * where the weapon turns toward the target over aimingTimer, and SHOOT then fires once. Damage
 * lowers hp, updates the boss gauge and requests BOSS_ESCAPE, and escapes re-enter movement
 * through DelayEscape. Death notifies GameMaster, may drop treasure and destroys the object after
 * two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : PlayerController
{
    /// <summary>
    /// SetHp overrides this default of 1. maxHp is kept only to compute the gauge ratio.
    /// </summary>
    int hp = 1;
    int maxHp = 1;
    float toPlayerAim;

    /// <summary>
    /// Set from !floor.leftStair. It chooses the side that the arrival test and back step limits
    /// check.
    /// </summary>
    bool moveLeft;

    public Transform gunPos;

    Vector3 defaultAnguler;

    /// <summary>
    /// Sway direction, +1 or -1. BackStep flips it at the far limit and flips it back at the
    /// centre.
    /// </summary>
    int backStepSign = 1;
    /// <summary>
    /// Given in world units and divided by lossyScale.x to get a local distance: a scale of 0.5
    /// gives 0.6 local.
    /// </summary>
    float backStepDist = 0.3f;
    /// <summary>
    /// The BACKSTEP state counts this up to backStepTime. It is reset only when the sway returns to
    /// centre, so once past the limit BackStep runs every frame until then.
    /// </summary>
    float backStepTimer = 0f;
    float backStepTime = 0f;
    float backStepSpeed = 0f;
    bool isReturning = false;
    /// <summary>
    /// Set by SetBackStep. On arrival it chooses BACKSTEP over NONE.
    /// </summary>
    bool backStepable = false;

    JumpEnemyController jec;

    /// <summary>
    /// Makes gm.PcMove run once per escape.
    /// </summary>
    bool escaping;

    bool haveTreasure;
    Vector2 treasurePos;
    
    void Awake()
    {
        // Awake runs during Instantiate, so jec is ready for Fall or Move called by the spawner
        // before Start.
        jec = player.GetComponent<JumpEnemyController>();
    }

    void Start()
    {
        gm = FindObjectOfType<GameMaster>();
        bc = FindObjectOfType<BgmController>();
        // SetParent(gunPos, false) keeps the prefab's local offsets under the gun mount.
        var go = Instantiate(weaponObj);
        go.transform.SetParent(gunPos, false);
        weapon = go.GetComponent<WeaponController>();
        weapon.player = this;

        // Randomised per enemy. DelayEscape later overrides moveSpeed.
        moveSpeed = Random.Range(0.5f, 2f);
        backStepTime = Random.Range(0.8f, 2f);
        backStepSpeed = Random.Range(1f, 2f);

        if(!isBoss && jec)
        {
            jec.StopAction();
        }
    }

    public void SetHp(int hp)
    {
        this.hp = hp;
        maxHp = hp;
    }

    public void SetBoss()
    {
        isBoss = true;
    }

    // 目的の階に移動
    public override void Move(FloorController floor)
    {
        moveFloor = floor;
        status = PLAYER_STATUS.MOVE;
        // moveAmountX is the signed distance to cover, so one frame moves moveAmountX * moveSpeed
        // * dt. The trip takes about 1 / moveSpeed seconds whatever its length.
        nextPos = floor.enemysLocalPos;
        moveTimer = 0f;
        startPos = transform.localPosition;
        moveAmountX = nextPos.x - startPos.x;
        moveLeft = !floor.leftStair;
        backStepSign = (moveLeft) ? 1 : -1;

        // Moving climbs in y only while stairUp is true, so this starts the trip flat.
        stairUp = false;
    }
    
    // 待避行動
    public void Escape(FloorController floor,float delay = 0f)
    {
        // Without a delay the escape starts on the next frame.
        escaping = false;
        // A negative delay starts no coroutine, so the enemy does not escape.
        if (delay >= 0f)
        {
            StartCoroutine(DelayEscape(floor, delay));
        }
    }

    IEnumerator DelayEscape(FloorController floor, float delay)
    {
        yield return new WaitForSeconds(delay);

        // SetParent keeps the world position here, so the local position is recomputed against the
        // new floor.
        transform.SetParent(floor.stairParent);
        Move(floor);
        // Reducing moveAmountX to ±1 makes the escape speed equal to moveSpeed units per second,
        // regardless of distance.
        moveAmountX = Mathf.Sign(moveAmountX);
        status = PLAYER_STATUS.ESCAPE;
        // For example, a continuousClearCount of 5 gives 1.4. From 15 clears on, the cap of 2
        // applies.
        moveSpeed = 1.1f + GameMaster.continuousClearCount * 0.06f;
        if(moveSpeed >= 2f)
        {
            moveSpeed = 2f;
        }

        moveLeft = !moveLeft;

        // Clears the sway state so the escape starts centred.
        backStepTimer = 0f;
        isReturning = false;
    }

    // 隣の階に落ちる
    public void Fall(FloorController floor)
    {
        if (jec)
        {
            jec.StopAction(true);
        }
        // Gravity drops the body. The FALL branch in Update turns it off again once stairUp
        // becomes true.
        player.GetComponent<Rigidbody2D>().gravityScale = 1f;
        moveFloor = floor;
        transform.SetParent(moveFloor.stairParent);
        nextPos = floor.enemysLocalPos;
        status = PLAYER_STATUS.FALL;
        moveLeft = !floor.leftStair;
		defaultAnguler = player.transform.localEulerAngles;
        backStepSign = (moveLeft) ? 1 : -1;
    }

    private void Update()
    {
        // AIM and ESCAPE first pull the player object back to a zero local offset. No other work
        // happens until it is there.
        if(status == PLAYER_STATUS.AIM || status == PLAYER_STATUS.ESCAPE)
        {
            // シールドの中心に移動
            if ((Vector2)player.transform.localPosition != Vector2.zero)
            {
                // Far off in x, it slides back at the fast back step speed of 5 units per second.
                // Within 0.05 it snaps to 0.
                if (Mathf.Abs(player.transform.localPosition.x) >= 0.05f)
                {
                    BackStep(true);
                }
                else
                {
                    Vector2 pos = player.transform.localPosition;
                    pos.x = 0f;
                    player.transform.localPosition = pos;
                }
                if (Mathf.Abs(player.transform.localPosition.y) <= 0.05f)
                {
                    Vector2 pos = player.transform.localPosition;
                    pos.y = 0f;
                    player.transform.localPosition = pos;
                    if (jec)
                    {
                        jec.StopAction(true);
                    }
                }
                // Returning here holds the state until both x and y are exactly zero.
                return;
            }
            else if(status == PLAYER_STATUS.ESCAPE && escaping == false)
            {
                // Once centred, an escape calls gm.PcMove a single time and then falls through to
                // Moving.
                escaping = true;
                gm.PcMove();
            }
            else if(status == PLAYER_STATUS.AIM && (Vector2)transform.localPosition != nextPos)
            {
                // Aiming while not yet at nextPos walks there without ending the move. Aiming
                // resumes once the root arrives.
                Moving(false);
                return;
            }
        }
        switch (status)
        {
            case PLAYER_STATUS.NONE:
                break;
            case PLAYER_STATUS.MOVE:
            case PLAYER_STATUS.ESCAPE:
                
                Moving();
                
                break;
            case PLAYER_STATUS.AIM:
                Aiming();
                break;
            case PLAYER_STATUS.SHOOT:
                Shooting();
                // SHOOT lasts one frame, and Shooting runs exactly once.
                status = PLAYER_STATUS.NONE;
                break;
            case PLAYER_STATUS.DEAD:
                break;
            case PLAYER_STATUS.FALL:
                if (stairUp)
                {
                    player.GetComponent<Rigidbody2D>().gravityScale = 0f;
                    player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                    stairUp = false;
                    gm.ShakeAndPlayerMove();
                    // Landing snaps the root to the floor position and clears the body offset.
                    transform.localPosition = nextPos;
                    player.transform.localPosition = Vector2.zero;
                    if (backStepable)
                    {
                        status = PLAYER_STATUS.BACKSTEP;
                    }
                    else
                    {
                        status = PLAYER_STATUS.NONE;
                    }

                    if (jec)
                    {
                        jec.StopAction();
                    }
                }
                break;

            case PLAYER_STATUS.BACKSTEP:
                backStepTimer += Time.deltaTime;
                if(backStepTimer > backStepTime)
                {
                    BackStep();
                }
                break;
        }
    }

    public void SetBackStep()
    {
        backStepable = true;
    }

    // 敵の弾をよけるために、少し移動
    void BackStep(bool fast = false)
    {
        Vector2 pos = player.transform.localPosition;
        if (fast)
        {
            // Fast mode, used while recentring, moves 5 units per second instead of the random
            // backStepSpeed.
            pos.x += backStepSign * 5f * Time.deltaTime;
        }
        else
        {
            pos.x += backStepSign * backStepSpeed * Time.deltaTime;
        }
        player.transform.localPosition = pos;

        // 引数を足すとちょっと接近する
        if ((!moveLeft && player.transform.localPosition.x < -backStepDist / player.transform.lossyScale.x) ||
            (moveLeft && player.transform.localPosition.x > backStepDist / player.transform.lossyScale.x))
        {
            // isReturning limits the flip to once per swing, even while x stays beyond the limit.
            if (!isReturning)
            {
                backStepSign *= -1;
                isReturning = true;
            }
        }

        // Crossing back through 0 ends the swing. It snaps to centre, restarts the wait timer and
        // restores the outward sign.
        if ((!moveLeft && player.transform.localPosition.x > 0f) ||
            (moveLeft && player.transform.localPosition.x < 0f))
        {
            pos.x = 0f;
            player.transform.localPosition = pos;
            backStepTimer = 0f;
            if (isReturning)
            {
                backStepSign *= -1;
                isReturning = false;
            }
        }
    }

    // 目的の階に移動
    void Moving(bool nextStatus = true)
    {
        // The climb stops at nextPos.y, even if x has not arrived yet.
        if(transform.localPosition.y >= nextPos.y)
        {
            transform.localPosition = new Vector2(transform.localPosition.x, nextPos.y);
            stairUp = false;
        }
        // Arrival counts once the root passes nextPos.x by 0.03 in the travel direction.
        if ((!moveLeft && transform.localPosition.x > nextPos.x + 0.03f) ||
            (moveLeft && transform.localPosition.x < nextPos.x - 0.03f))
        {
            transform.localPosition = nextPos;
            if (nextStatus)
            {
                // An escape ends facing the other way, with moveLeft inverted to match.
                if(status == PLAYER_STATUS.ESCAPE)
                {
                    TurnAround();
                    moveLeft = !moveLeft;
                }
                moveFloor = null;
                stairUp = false;
                player.transform.localPosition = Vector2.zero;
                if (backStepable)
                {
                    status = PLAYER_STATUS.BACKSTEP;
                }
                else
                {
                    status = PLAYER_STATUS.NONE;
                }
                defaultAnguler = player.transform.localEulerAngles;

                if (jec)
                {
                    jec.StopAction();
                }
            }
            return;
        }
        Vector2 pos = transform.localPosition;
        pos.x += moveAmountX * moveSpeed * Time.deltaTime;
        if (stairUp)
        {
            // Each y step equals |x step| * scale.y / scale.x, so with equal scales the climb is a
            // 45° slope.
            pos.y += (Mathf.Abs(moveAmountX) * moveSpeed * Time.deltaTime) * transform.localScale.y / transform.localScale.x;

        }
        transform.localPosition = pos;
    }

    // 攻撃
    public void Attack ()
    {
        status = PLAYER_STATUS.AIM;
        weapon.SetTarget(target);
        toPlayerAim = GetAim(weapon.transform.position, target.player.transform.position);
    }

    // 狙い
    void Aiming()
    {
        // The music is stopped on every aiming frame.
        bc.stopMusic();

        player.transform.localPosition = Vector2.zero;

        toPlayerAim = GetAim(weapon.transform.position, target.player.transform.position);

        // The timer goes from 0 to 1 in 1 / aimingSpeed seconds: an aimingSpeed of 2 takes 0.5 s.
        aimingTimer += Time.deltaTime * aimingSpeed;
        if (aimingTimer >= 1f)
        {
            aimingTimer = 1f;
            status = PLAYER_STATUS.SHOOT;
        }

        // Only z is turned, from 0 toward toPlayerAim. At a timer of 0.5 it sits halfway along the
        // shorter arc.
        Vector3 eulerAngles = new Vector3(
            weapon.transform.eulerAngles.x,
            weapon.transform.eulerAngles.y,
            Mathf.LerpAngle(0f, toPlayerAim, aimingTimer));

        weapon.transform.eulerAngles = eulerAngles;
    }

    // 引数:狙う場所  狙われる場所
	public float GetAim(Vector2 from, Vector2 to)
	{
        float dir_x = to.x - from.x;
        // The aim point is 0.3 above the target's position.
        float dir_y = (to.y + 0.3f) - from.y;

        //	与えられたベクトルのアークタンジェント(逆正接)を算出
        float rad = Mathf.Atan2(dir_y, dir_x);

        //	返還して度数法に変換
        if (direct == PLAYER_DIRECT.RIGHT)
        {
            return rad * Mathf.Rad2Deg;
        }
        else
        {
            // Facing left, a raw 150° gives -330°, which is 30°.
            return -(180f + rad * Mathf.Rad2Deg);
        }
	}

    // ダメージを受けたら, 引数:ダメージ量 ダメージ原点
    public override bool Damage(int attack, Vector2 pos)
    {
        // hp is not clamped and can go negative.
        hp -= attack;
        if (hp <= 0)
        {
            // Only the first fatal hit returns true. Later hits on a dead enemy return false.
            if(status != PLAYER_STATUS.DEAD)
            {
                status = PLAYER_STATUS.DEAD;
                if (isBoss)
                {
                    gm.UpdateBossGuage(0f);
                }
                Death();
                return true;
            }
        }
        else
        {
            // Every surviving hit requests BOSS_ESCAPE, for bosses and other enemies alike.
            gm.SetNextStatus(GameMaster.GAME_STATUS.BOSS_ESCAPE);
            // Catches a maxHp of 0, whose ratio would be infinite. Otherwise hp 30 of 100 sends
            // 0.3.
            if (float.IsInfinity((float)hp / maxHp))
            {
                gm.UpdateBossGuage(0f);
            }
            else
            {
                gm.UpdateBossGuage((float)hp / (float)maxHp);
            }
        }

        return false;
    }

    public override void Continue()
    {
        base.Continue();
        // Continue turns the body's collider solid again.
        player.GetComponent<BoxCollider2D>().isTrigger = false;

        if (jec)
        {
            jec.StopAction();
        }
    }

    // 死亡
    protected override void Death()
    {
        if (jec)
        {
            jec.Death();
        }
        gm.DefeatEnemy();
        // The object stays in the scene for two seconds after death.
        Destroy(this.gameObject, 2f);

        if (haveTreasure)
        {
            CreateTreasure();
        }
    }

    // お宝をばらまく
    private void CreateTreasure()
    {
        var treasure = Instantiate(Resources.Load<GameObject>("Treasure"));
        treasure.transform.position = treasurePos;
    }

    public override void Missing()
    {
    }

    // お宝を設定
    public void SetTreasure()
    {
        // The drop point sits 0.5 up and 0.5 toward the travel side of the floor. moveFloor must
        // still be set, because Moving clears it on arrival.
        if (moveLeft)
        {
            treasurePos = moveFloor.enemysPos + new Vector2(-0.5f, 0.5f);
        }
        else
        {
            treasurePos = moveFloor.enemysPos + new Vector2(0.5f, 0.5f);
        }

        haveTreasure = true;
    }
}
