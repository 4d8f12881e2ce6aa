/*
 * Fires bullets from a player at a target and settles the round from what the bullets report back.
 * Shoot resets the volley state and starts Shooting, which calls Fire fireCount times; each bullet
 * gets this controller and reports through SetDestroyedBulletStatus, which asks GameMaster to miss
 * or advance. A separate long-tap mode, set up through SetLongTapMode, SetLongTap and
 * SetLongTapTime, fires from Update while the button is held until its timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponController : MonoBehaviour {

    public PlayerController player { get; set; }
    private GameObject effectStairObj;

    public GameObject bulletObj;
    public Transform injectionPoint;
    private ParticleSystem effect;

    private int attack = 3;
    private int fireCount = 1;
    private float fireInterval = 0.03f;

    private GameMaster gm;

    public GameObject scope;
    private bool isHitTarget;
    private int destroyedBulletCount;
    private PlayerController target;

    private List<BulletController> bullets = new List<BulletController>();

    private bool vibratable;

    private SeController sc;

    public GameObject fireEffectObj;
    private bool longTap;
    private float longTapShootTimer;
    private float longTapTimer;
    private float longTapTime;
    private Animator longTapMode;
    private bool nextLongTapEnd;

    void Start () {
        gm = FindObjectOfType<GameMaster>();
        sc = FindObjectOfType<SeController>();
        effectStairObj = Resources.Load<GameObject>("Effects/StairHit");

        // エフェクト用のパーティクルオブジェクトを動的に作成
        GameObject fObj = Instantiate(fireEffectObj);
        fObj.transform.SetParent(this.transform, false);
        Vector2 effectPosition = injectionPoint.localPosition;
        // The muzzle effect sits 0.2 units to the right of the injection point, in the weapon's
        // local space.
        effectPosition.x += 0.2f;
        fObj.transform.localPosition = effectPosition;
        effect = fObj.GetComponent<ParticleSystem>();

        EnabledScope(false, null);
        if( gm ) {
            vibratable = gm.GetVibratable();
        }
    }

    void Update () {
        if( longTap && IsPlayingGame() ) {
            // The long-tap timer only runs down while IsPlayingGame is true, so it pauses during
            // other states.
            longTapTimer -= Time.deltaTime;

            // 時間が限界
            if( longTapTimer <= 0.0f ) {
                // On expiry long-tap ends and the animator flag is cleared; later EnabledScope
                // calls show the scope again.
                longTap = false;
                longTapMode.SetBool("on", false);
                return;
            }

            if( Input.GetMouseButton(0) ) {
                // One shot every 0.05 s while held, about 20 per second; the timer resets to zero,
                // so at most one shot fires per frame.
                longTapShootTimer += Time.deltaTime;
                if( longTapShootTimer >= 0.05f ) {
                    Fire(false);
                    longTapShootTimer = 0.0f;
                }
            }
        }
    }

    // ゲーム中か
    bool IsPlayingGame() {
        // Any status not listed here counts as playing.
        switch (gm.GetStatus()) {
            case GameMaster.GAME_STATUS.MISSING:
            case GameMaster.GAME_STATUS.STAGING:
            case GameMaster.GAME_STATUS.FINISHED:
            case GameMaster.GAME_STATUS.READY:
            case GameMaster.GAME_STATUS.BOSS_APPEAR:
                return false;
        }
        return true;
    }

    public void SetVibratable() {
        vibratable = gm.GetVibratable();
    }

    public Vector2 GetEndOfScopePos() {
        Vector2 pos = scope.transform.position;
        pos.x += scope.GetComponent<SpriteRenderer>().bounds.size.x;
        return pos;
    }

    public void SetDestroyedBulletStatus(bool hitTarget, BulletController bullet) {

        // ロングタップで発射した弾の場合は別処理に飛ばす
        if( bullet.longTapBullet ) {
            // 敵にあたっていたら敵の全滅をBTEの後の状態に
            if( hitTarget ) {
                gm.ChangeStatusToNext();
            }
            return;
        }

        // Sticky for the volley, so a single hit among many bullets counts as a hit.
        if( !isHitTarget ) {
            isHitTarget = hitTarget;
        }

        // Each bullet is counted once, even if it reports more than once.
        if( !bullets.Exists( c => c == bullet ) ) {
            bullets.Add(bullet);
            destroyedBulletCount++;
        }

        // 上記の条件とは別に、全部の弾を撃ち終わって、着弾時に敵の場合はゲーム終了
        if( destroyedBulletCount == fireCount && target.GetType() == typeof(EnemyController) ) {
            if( isHitTarget == false ) {
                gm.Missing();
            } else {
                gm.ChangeStatusToNext();
            }
        }
    }

    public void SetWeaponInfo( int _attack, int _fireCount, float _scopeLength, float _aimingSpeed, PlayerController player ) {
        attack = _attack;
        fireCount = _fireCount;
        if( scope ) {
            Vector2 scopeScale = scope.transform.localScale;
            scopeScale.x = _scopeLength;
            scope.transform.localScale = scopeScale;
        }

        // Uses the player passed in, not the player property.
        player.SetAimingSpeed(_aimingSpeed);
    }

    public int GetAttack() {
        return attack;
    }

    // スコープの表示と照準の表示
    public void EnabledScope( bool enabled, Image scopeAngle ) {

        // 長押しモードで発射したら表示しない
        if( longTap ) {
            if( scopeAngle ) {
                scopeAngle.gameObject.SetActive(false);
            }
            scope.SetActive(false);
            return;
        }

        if( scope ) {
            if( scopeAngle ) {
                scopeAngle.gameObject.SetActive( enabled );
                // Puts the aim marker above the weapon at the scope's height, scaled by the
                // scope's world y scale.
                scopeAngle.transform.position = transform.position + Vector3.up * scope.transform.localPosition.y * scope.transform.lossyScale.y;
            }
            scope.SetActive( enabled );
        }
    }

    public void SetTarget( PlayerController p ) {
        this.target = p;
    }

    public void Shoot() {
        // Resets before each volley so reports from the previous volley do not carry over.
        destroyedBulletCount = 0;
        isHitTarget = false;
        bullets.Clear();
        StartCoroutine( Shooting() );
    }

    IEnumerator Shooting() {
        var wfs = new WaitForSeconds(fireInterval);
        for( var i = 0; i < fireCount; i = i + 1 ) {
            // With 7 or more shots, e.g. 8, shots 0, 2, 4 and 6 are plain and one frame apart,
            // while shots 1, 3, 5 and 7 are randomized and followed by fireInterval; with fewer
            // than 7, every shot is plain and 0.03 s apart.
            if( fireCount >= 7 ) {
                if( i % 2 == 1 ) {
                    Fire(true);
                    yield return wfs;
                } else {
                    Fire(false);
                    yield return null;
                }
            } else {
                Fire(false);
                yield return wfs;
            }
        }
        yield return null;
    }

    public Vector2 GetAnglePosition() {
        Vector2 anglePos = transform.position;
        // Takes x from the weapon and y from the scope.
        anglePos.y = scope.transform.position.y;
        return anglePos;
    }

    void Fire(bool rand) {
        GameObject bullet = Instantiate( bulletObj, injectionPoint.position, this.transform.rotation );
        BulletController bulletCtrl = bullet.GetComponent<BulletController>();
        bulletCtrl.rand = rand;
        bulletCtrl.target = target;
        bulletCtrl.player = player;
        bulletCtrl.attack = attack;
        bulletCtrl.wc = this;
        bulletCtrl.gm = gm;
        bulletCtrl.effectStairObj = effectStairObj;

        // 自身にクリティカルが発生したらクリティカル用に
        if( player.GetCritical() ) {
            bulletCtrl.SetCritical();
        }

        effect.Play();

        // ロングタップしてたら声をランダムで
        if( longTap ) {
            bulletCtrl.longTapBullet = true;
            sc.Gun(PlayerController.PLAYER_DIRECT.RIGHT, true);
        } else {
            bulletCtrl.longTapBullet = false;
            sc.Gun(target.direct, target.GetType() == typeof(EnemyController));
        }

        // Vibrates for 30 only on Android and only when vibration was enabled in GameMaster.
        if( vibratable && Application.platform == RuntimePlatform.Android ) {
            VibrateScript.Vibrate(30);
        }
    }

    public void SetLongTap( bool enabled ) {
        this.longTap = enabled;
    }

    public void SetLongTapTime( float time ) {
        longTapTimer = time;
        longTapTime = time;
        // SetLongTapMode must have run first, because this sets a bool on that animator.
        longTapMode.SetBool("on", true);
    }

    // ロングタップみてーな画像
    public void SetLongTapMode( Animator longTap ) {
        longTapMode = longTap;
    }

    public bool GetLongTap() {
        // Long-tap only counts as active while the game is in a playing status.
        return ( longTap && IsPlayingGame() );
    }
}
