/*
 * Drives one shooter through a per-frame state machine: Move sends it toward a floor's shooting
 * position, and Moving walks it there, then switches the game to SHOOT_START and starts aiming
 * unless the game is finished or staging. While aiming, the weapon swings between 0 and 45 degrees
 * and a tap fires it; the first upswing with the angle gauge shown counts as critical time and
 * turns on the critical effects. Damage marks the player dead and ends the game through
 * GameMaster, while Shooting stores the pose that Continue later restores. ResetWeapon builds the
 * weapon, and it must exist before the critical effects are made, because they attach to its
 * scope. Move, Damage, Missing, Continue and Death are virtual so subclasses can change them.
 */
using UnityEngine;
using UnityEngine.UI;
using Anima2D;

public class PlayerController : MonoBehaviour {

    public enum PLAYER_STATUS
    {
        NONE,
        MOVE,
        AIM,
        SHOOT,
        DEAD,
        ESCAPE,
        FALL,
        BACKSTEP,
    }

    public enum PLAYER_DIRECT
    {
        LEFT,
        RIGHT,
    }

    /// <summary>
    /// Update acts only on NONE, MOVE, AIM, SHOOT and DEAD; any other status leaves the player idle
    /// apart from the animation sync at the end of Update.
    /// </summary>
    public PLAYER_STATUS status { get; set; }
    public PLAYER_DIRECT direct { get; set; }

    protected float moveTimer;
    protected Vector2 startPos;
    protected Vector2 nextPos;
    public GameObject weaponObj;
    protected WeaponController weapon;

    protected float aimingTimer;
    protected float moveSpeed = 0.8f;
    protected float aimingSpeed = 1f;
    /// <summary>
    /// True until the aim timer first reaches 1; critical time can only begin while it is true.
    /// </summary>
    protected bool aimingFirstTimeSwing;
    /// <summary>
    /// Direction of the aim timer: 1 while the weapon rises, -1 while it falls.
    /// </summary>
    protected short aimingSign = 1;

    protected GameMaster gm;
    public GameObject player;
    [SerializeField] private SpriteMeshInstance smi;
    [SerializeField] private GameObject animPlayer;
    [SerializeField] private Animator anim;
    public FloorController moveFloor { get; set; }
    protected PlayerController target;
    protected float moveAmountX;
    protected bool stairUp;
    private Vector3 diedPosition;
    private Quaternion diedRotate;
    public bool isBoss { get; set; }

    public Image scopeAngle;
    public Image criticalStringImage;
    protected BgmController bc;
    private SeController sc;
    private Item skin;
    public Animator longTapMode;
    /// <summary>
    /// Rate factor for the aim timer, chosen by Aiming from the timer's current value.
    /// </summary>
    private float adjust;
    // クリティカルタイム用変数
    private bool isCriticalTime;
    
    private ParticleSystem criticalEffect;
    private TrailRenderer criticalTrail;
    private SpriteRenderer scopeRenderer;
    private Animator scopeAnim;
    private Color criticalColor = new Color(1, 0.85f, 0);
    private Color defaultColor = new Color(1, 1, 1);

    // Use this for initialization
    private void Start () {
        this.status = PLAYER_STATUS.NONE;
        this.direct = PLAYER_DIRECT.LEFT;

        gm = FindObjectOfType<GameMaster>();
        bc = FindObjectOfType<BgmController>();
        sc = FindObjectOfType<SeController>();

        // The body mesh comes from the saved robot design, which defaults to 1 when nothing is
        // saved.
        skin = FindObjectOfType<ItemMaster>().GetItem(PlayerPrefs.GetInt("RoboDesign", 1));
        smi.spriteMesh = skin.bodyMesh;

        // ResetWeapon may already have run before Start; in that case its weapon is kept.
        if (!weapon)
        {
            ResetWeapon();
        }
        

        TurnAround(PLAYER_DIRECT.LEFT);
        anim.SetBool("isMove", false);
        // Each consecutive clear adds 0.08 to the walk speed, capped at 1.5: 5 clears give 0.8 +
        // 0.4 = 1.2, while 9 or more would pass 1.5 and are clamped.
        moveSpeed += GameMaster.continuousClearCount*0.08f;
        if(moveSpeed >= 1.5f)
        {
            moveSpeed = 1.5f;
        }

        // Must come after the weapon exists, since the effects are parented to its scope.
        MakeCriticalEff();
    }

    private void MakeCriticalEff()
    {
        // 照準のスプライトレンダラー取得
        scopeRenderer = weapon.scope.GetComponent<SpriteRenderer>();
        // 角度UIのアニメーション取得
        scopeAnim = scopeAngle.GetComponent<Animator>();

        // 光エフェクトの作成
        GameObject effect = Instantiate(Resources.Load<GameObject>("Effects/CriticalTimeEffect"));
        criticalEffect = effect.GetComponent<ParticleSystem>();

        effect.transform.SetParent(weapon.scope.gameObject.transform, false);
        // Dividing the scope's world width by its world scale gives its length in local units, and
        // half of that is the effect's x; a width of 2 under scale 0.5 gives x = 2.
        effect.transform.localPosition = new Vector2(scopeRenderer.bounds.size.x / scopeRenderer.transform.lossyScale.x / 2, 0);

        // Both child effects are stretched in x to the scope's world width, keeping their y and z
        // scale.
        effect.transform.GetChild(0).transform.localScale = new Vector3(scopeRenderer.bounds.size.x,
            effect.transform.GetChild(0).transform.localScale.y, effect.transform.GetChild(0).transform.localScale.z);
        effect.transform.GetChild(1).transform.localScale = new Vector3(scopeRenderer.bounds.size.x,
            effect.transform.GetChild(1).transform.localScale.y, effect.transform.GetChild(1).transform.localScale.z);

        // 軌跡エフェクトの作成
        effect = Instantiate(Resources.Load<GameObject>("Effects/CriticalTrail"));
        criticalTrail = effect.GetComponent<TrailRenderer>();

        criticalTrail.gameObject.transform.SetParent(weapon.scope.gameObject.transform, false);
        criticalTrail.gameObject.transform.localPosition = new Vector2(scopeRenderer.bounds.size.x / scopeRenderer.transform.lossyScale.x / 2, 0);

        criticalTrail.startWidth = scopeRenderer.bounds.size.x;
        criticalTrail.endWidth = scopeRenderer.bounds.size.x;

        // エフェクトの初期化
        SetCriticalEffect(false);
    }

    private void SetScopeAngleScale()
    {
        // The horizontal distance from the weapon to the scope tip sets the gauge's uniform scale,
        // so a longer scope gives a larger gauge.
        float length = weapon.GetEndOfScopePos().x -
                weapon.transform.position.x;
        scopeAngle.transform.localScale = new Vector2(length, length);
    }

    public int GetWeaponAttack()
    {
        return weapon.GetAttack();
    }

    public void SetTarget(PlayerController t)
    {
        this.target = t;
    }

    public virtual void Move(FloorController floor)
    {
        this.moveFloor = floor;
        this.status = PLAYER_STATUS.MOVE;
        this.nextPos = floor.shootingPos;
        // During staging the player walks slower to a fixed x of -5 or 5, chosen by the sign of
        // the floor's x; an x of exactly 0 goes to 5.
        if(gm.GetStatus() == GameMaster.GAME_STATUS.STAGING)
        {
            this.moveSpeed = 0.5f;
            if(this.nextPos.x < 0)
            {
                this.nextPos.x = -5;
            }
            else
            {
                this.nextPos.x = 5;
            }
        }
        this.moveTimer = 0f;
        this.startPos = player.transform.position;
        // Moving advances x by moveAmountX * moveSpeed per second, so a walk takes about
        // 1/moveSpeed seconds whatever its length; at 0.8 that is 1.25 s.
        this.moveAmountX = nextPos.x - startPos.x;
        // With long tap on, the weapon angle is kept here and lowered gradually in Moving instead.
        if (!weapon.GetLongTap())
        {
            this.weapon.transform.localEulerAngles = Vector3.zero;
        }
        weapon.EnabledScope(false, scopeAngle);
    }

    private void Moving()
    {
        anim.SetBool("isMove", true);
        if (gm.GetStatus() != GameMaster.GAME_STATUS.FINISHED && gm.GetStatus() != GameMaster.GAME_STATUS.STAGING)
        {
            sc.PlayStep(player.transform.localPosition.x);
        }
        player.transform.localPosition += new Vector3(moveAmountX * moveSpeed * Time.deltaTime, 0, 0);
        // Arrival is judged by facing, so direct must point toward nextPos; the 0.005 margin
        // catches the step that reaches the target.
        if ((direct == PLAYER_DIRECT.LEFT && player.transform.localPosition.x < nextPos.x + 0.005f)
            || (direct == PLAYER_DIRECT.RIGHT && player.transform.localPosition.x > nextPos.x - 0.005f))
        {
            stairUp = false;
            sc.StopStep();
            // The final spot is 0.1 back toward the center from the target, so 3 becomes 2.9 and
            // -5 becomes -4.9, with y set to 0.
            player.transform.localPosition = new Vector2(nextPos.x + Mathf.Sign(nextPos.x) * -0.1f, 0f);
            this.TurnAround();
            
            if (gm.GetStatus() == GameMaster.GAME_STATUS.FINISHED || gm.GetStatus() == GameMaster.GAME_STATUS.STAGING)
            {
                this.status = PLAYER_STATUS.NONE;
            }
            else
            {
                // Each arrival starts a fresh aim, with the timer at 0 and rising, the first-swing
                // flag set and critical time off, so the new swing can earn critical time again.
                gm.ChangeStatus(GameMaster.GAME_STATUS.SHOOT_START);
                this.status = PLAYER_STATUS.AIM;
                weapon.SetTarget(target);
                moveFloor = null;
                aimingTimer = 0;
                aimingSign = 1;
                aimingFirstTimeSwing = true;
                isCriticalTime = false;
            }
        }
        else
        {
            if (stairUp)
            {
                // A climb started by Jump raises this object at the same rate as the walk
                // advances.
                transform.position += new Vector3(0, Mathf.Abs(moveAmountX) * moveSpeed * Time.deltaTime, 0);
            }

            // Reaching the target height clamps y and ends the climb; this also puts the object at
            // x 0.
            if (transform.position.y >= nextPos.y)
            {
                transform.position = new Vector2(0, nextPos.y);
                stairUp = false;
            }
            // In long tap mode the weapon sinks at ReturnWeaponAngle's rate; otherwise it is held
            // flat.
            if (weapon.GetLongTap() && weapon.transform.localEulerAngles.z > 0)
            {
                this.ReturnWeaponAngle();
            }
            else
            {
                this.weapon.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    // Update is called once per frame
    private void Update () {
        switch (this.status)
        {
            case PLAYER_STATUS.NONE:
                break;
            case PLAYER_STATUS.MOVE:
                this.Moving();
                break;
            case PLAYER_STATUS.AIM:
                if (scopeAngle && !scopeAngle.gameObject.activeSelf)
                {
                    weapon.EnabledScope(true, scopeAngle);
                }
                // 角度UIの表示していて、かつタップしていないときの最初の往復の時にクリティカル成立
                if (scopeAngle.gameObject.activeSelf && !weapon.GetLongTap() && aimingFirstTimeSwing && !isCriticalTime)
                {
                    // The !isCriticalTime check makes this run once per swing, so the effects are
                    // not restarted every frame.
                    isCriticalTime = true;
                    SetCriticalEffect(isCriticalTime);
                }

                // While the boss appears, aiming and tapping pause and the weapon sinks back to 0.
                if (gm.GetStatus() != GameMaster.GAME_STATUS.BOSS_APPEAR)
                {
                    this.Aiming();
                    // GetMouseButtonDown is true only on the frame of the press, so holding does
                    // not fire again; taps are ignored in long tap mode.
                    if (Input.GetMouseButtonDown(0) && !weapon.GetLongTap())
                    {
                        this.status = PLAYER_STATUS.SHOOT;
                        this.Shooting();
                    }
                }
                else
                {
                    this.ReturnWeaponAngle();
                }
                break;
            case PLAYER_STATUS.SHOOT:
                if (gm.GetStatus() != GameMaster.GAME_STATUS.BOSS_APPEAR)
                {
                    this.Aiming();
                }
                else
                {
                    this.ReturnWeaponAngle();
                }

                // The critical effects are hidden every frame after the shot, but isCriticalTime
                // stays set until the swing reaches its top or a new aim starts, so GetCritical
                // can still return true after firing.
                SetCriticalEffect(false);
                break;
            case PLAYER_STATUS.DEAD:
                break;
        }

        // Writes the animator parameter only when it differs, and stops the step sound once the
        // player leaves MOVE.
        if (status == PLAYER_STATUS.MOVE)
        {
            if (!anim.GetBool("isMove"))
            {
                anim.SetBool("isMove", true);
            }
        }
        else
        {
            if (anim.GetBool("isMove"))
            {
                anim.SetBool("isMove", false);
                sc.StopStep();
            }
        }
    }

    protected virtual void Death()
    {
        gm.Finished();
    }
    protected void TurnAround()
    {
        if (direct == PLAYER_DIRECT.LEFT)
        {
            TurnAround(PLAYER_DIRECT.RIGHT);
        }
        else
        {
            TurnAround(PLAYER_DIRECT.LEFT);
        }
    }
    public void TurnAround(PLAYER_DIRECT dir)
    {
        if(dir == PLAYER_DIRECT.RIGHT)
        {
            this.direct = PLAYER_DIRECT.RIGHT;
            // Right is the unrotated model; left turns it 180 degrees about y to mirror it, and
            // the gauge is turned to match.
            this.player.transform.eulerAngles = new Vector3(0, 0, 0);
            if (scopeAngle)
            {
                scopeAngle.transform.eulerAngles = new Vector3(180, 0, -90);
            }
        }
        else
        {
            this.direct = PLAYER_DIRECT.LEFT;
            this.player.transform.eulerAngles = new Vector3(0, 180, 0);
            if (scopeAngle)
            {
                scopeAngle.transform.eulerAngles = new Vector3(180, 180, -90);
            }
        }
    }

    private void Aiming()
    {
        // 照準補正値
        if(aimingTimer < 0.15f)
        {
            // The swing is slower near the bottom: below 0.15 the timer moves at 0.45 of the rate,
            // below 0.3 at 0.7, then at full rate. At aimingSpeed 1 an upswing takes about 0.33 +
            // 0.21 + 0.7 = 1.25 s.
            adjust = 0.45f;
        }
        else if (aimingTimer < 0.3f)
        {
            adjust = 0.7f;
        }
        else
        {
            adjust = 1f;
        }

        // The bounds are checked before the step, so the timer can pass 1 or 0 for one frame
        // before it is clamped and reversed.
        if(aimingTimer >= 1)
        {
            aimingTimer = 1;
            aimingSign = -1;
            aimingFirstTimeSwing = false;
            // クリティカルタイムを終了する
            if (isCriticalTime)
            {
                isCriticalTime = false;
                SetCriticalEffect(isCriticalTime);
            }
        }else if (aimingTimer <= 0)
        {
            aimingTimer = 0;
            aimingSign = 1;
        }
        aimingTimer += Time.deltaTime * aimingSpeed * aimingSign * adjust;
        // LerpAngle from 0 to 45 makes the weapon angle 45 degrees times the timer, and the gauge
        // fill is half the timer, so it reaches 0.5 at the top.
        this.weapon.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(0, 45, aimingTimer));

        if (scopeAngle)
        {
            scopeAngle.fillAmount = 0.5f * aimingTimer;
        }

        if (criticalTrail.gameObject.activeSelf)
        {
            // The critical trail shortens as the weapon rises and reaches 0 at the top.
            criticalTrail.time = 1.0f - aimingTimer;
        }
    }
    private void ReturnWeaponAngle()
    {
        // Lowers the weapon at twice aimingSpeed, without the slow-start factor, and sets the next
        // swing to rise once it reaches 0.
        aimingTimer += Time.deltaTime * aimingSpeed * -2;
        if(aimingTimer <= 0)
        {
            aimingTimer = 0;
            aimingSign = 1;
        }
        this.weapon.transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(0, 45, aimingTimer));

        if (scopeAngle)
        {
            scopeAngle.fillAmount = 0.5f * aimingTimer;
        }
    }

    protected void Shooting()
    {
        this.weapon.Shoot();
        weapon.EnabledScope(false, scopeAngle);

        // The pose at the moment of firing is the one Continue restores.
        diedPosition = player.transform.position;
        diedRotate = player.transform.rotation;
    }

    public virtual bool Damage(int attack, Vector2 pos)
    {
        // Any hit is fatal here: the result is always true and the game is finished through Death.
        this.gm.PlayHitSe(true);
        this.status = PLAYER_STATUS.DEAD;
        this.Death();
        return true;
    }

    public virtual void Missing()
    {
        weapon.EnabledScope(false, scopeAngle);
        this.status = PLAYER_STATUS.NONE;
        // With the trigger off the body collides physically; Continue turns it back on.
        player.GetComponent<BoxCollider2D>().isTrigger = false;
    }

    public void Jump()
    {
        this.stairUp = true;
    }

    public virtual void Continue()
    {
        // Velocity is cleared before the pose is restored, so leftover physics motion does not
        // carry the body away again.
        player.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody2D>().angularVelocity = 0;
        player.GetComponent<BoxCollider2D>().isTrigger = true;
        player.transform.position = diedPosition;
        player.transform.rotation = diedRotate;
        weapon.transform.localEulerAngles = Vector3.zero;
        // Resetting the aim lets the next swing earn critical time again.
        this.aimingTimer = 0;
        aimingFirstTimeSwing = true;
        isCriticalTime = false;
    }

    public void SetAimingSpeed(float speed)
    {
        this.aimingSpeed = speed;
    }

    public void ResetWeapon()
    {
        if (weapon)
        {
            Destroy(weapon.gameObject);
        }
        ItemMaster im = FindObjectOfType<ItemMaster>();
        // The saved weapon design defaults to 101, and the prefab path uses the id minus 100, so
        // 101 loads Weapon/Weapon_1.
        Item item = im.GetItem(PlayerPrefs.GetInt("WeaponDesign", 101));
        // Before Start the skin is not set yet; it is read from the same saved design.
        if (skin == null)
        {
            skin = im.GetItem(PlayerPrefs.GetInt("RoboDesign", 1));
        }
        // Attack grows by one for each extra copy owned, so attack 10 with 3 copies gives 12; in
        // debug mode an unowned weapon counts as one copy.
        int itemCount = im.inventory.GetItemCount(item);
        if(itemCount == 0 && DebugModeController.isDebugMode)
        {
            itemCount = 1;
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Weapon/Weapon_" + (item.id - 100)));
        obj.transform.SetParent(animPlayer.transform, false);
        this.weapon = obj.GetComponent<WeaponController>();
        // Scope length and aiming speed are scaled by 1 plus the skin's bonus, so a bonus of 0.2
        // gives 1.2 times the weapon's value.
        this.weapon.SetWeaponInfo(item.attack + itemCount - 1, item.fireCount, item.scopeLength * (1 + skin.scopeLength),
            item.aimingSpeed * (1 + skin.aimingSpeed), this);
        this.weapon.EnabledScope(false, this.scopeAngle);
        this.weapon.SetLongTapMode(this.longTapMode);
        this.weapon.player = this;
        // The gauge size depends on the new scope tip, so it is recomputed once the weapon is
        // placed.
        SetScopeAngleScale();
    }

    public void SetLongTapTime(float time)
    {
        // The time is set before long tap is switched on.
        weapon.SetLongTapTime(time);
        weapon.SetLongTap(true);
    }

    public bool GetCritical()
    {
        // True from the first aimed frame with the gauge shown until the swing first reaches its
        // top; see the SHOOT case in Update.
        return isCriticalTime;
    }

    private void SetCriticalEffect(bool isCritical)
    {
        if (isCritical)
        {
            
            criticalTrail.gameObject.SetActive(true);
            // 照準部分を色変更
            scopeRenderer.color = criticalColor;
            // 光エフェクトを表示
            criticalEffect.Play();
            // 角度UIをアニメーションで変更
            scopeAnim.SetBool("isCritical", true);

            // 向きで文字の出す位置を調整
            if (direct == PLAYER_DIRECT.RIGHT)
            {
                // The critical text sits 0.5 toward the side the player faces, slightly below the
                // gauge.
                criticalStringImage.transform.position = (Vector2)scopeAngle.transform.position + new Vector2(0.5f, -0.15f);
            }
            else
            {
                criticalStringImage.transform.position = (Vector2)scopeAngle.transform.position + new Vector2(-0.5f, -0.15f);
            }
            criticalStringImage.gameObject.SetActive(true);
        }
        else
        {
            
            criticalTrail.gameObject.SetActive(false);

            // 照準部分を色をデフォルトに戻す
            scopeRenderer.color = defaultColor;
            // 光エフェクトと軌跡エフェクトをオフ
            criticalEffect.Stop();
            // 角度UIのアニメーションをオフ
            scopeAnim.SetBool("isCritical", false);

            // クリティカル表示をオフ
            criticalStringImage.gameObject.SetActive(false);
        }
    }
}
