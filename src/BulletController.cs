/*
 * Fires a projectile along its right axis, with an optional random vertical jitter. Each physics
 * step it records the target body's velocity, angular velocity, local position and angles. On
 * hitting its target it spawns a hit effect and applies damage through target.Damage, doubled for
 * a critical. When Damage returns false it restores the recorded state. Each path that destroys
 * the bullet first calls wc.SetDestroyedBulletStatus, passing true only after hitting a living
 * target. The spawner must assign target, player, gm and wc before the first contact.
 */
using UnityEngine;
using UnityEngine.UI;

/**************************

プレイヤーや敵が放つ

***************************/
public class BulletController : MonoBehaviour
{
    public GameObject effectObj;
    public GameObject damageCanvas;

    /// <summary>
    /// Units per second. Start applies it to the normalized right vector, so a bullet rotated to
    /// face +x starts at (25, 0).
    /// </summary>
    float speed = 25f;

    /// <summary>
    /// Damage handed to gm and target.Damage. A critical hit doubles it in place.
    /// </summary>
    public int attack { get; set; }
    public PlayerController target { get; set; }
    public PlayerController player { get; set; }
    public GameMaster gm { get; set; }
    public GameObject effectStairObj { get; set; }
    public WeaponController wc { get; set; }

    /// <summary>
    /// When set, no vertical jitter is added, even if rand is true.
    /// </summary>
    public bool longTapBullet { get; set; }

    public bool rand { get; set; }

    /// <summary>
    /// These four fields hold a snapshot of the target body, refreshed each FixedUpdate. A
    /// surviving hit uses them to undo the push from the collision.
    /// </summary>
    Vector3 preVelocity;
    float preAngularVelocity;
    Vector3 prePosition;
    Vector3 preAngles;


    bool isCritical;

    void Start ()
    {
        Vector2 speedVec = transform.right.normalized * speed;
        if (rand && !longTapBullet)
        {
            // Random.Range with floats includes both ends, so (25, 0) can become anything from
            // (25, -2) to (25, 2).
            speedVec.y += Random.Range(-2f, 2f);
            if(speedVec.y == 0f)
            {
                // 0だと上下しない
                speedVec.y = 0.01f;
            }
            Debug.Log(speedVec);
        }
        // The velocity is set only once here. Nothing in this class changes it afterwards.
        GetComponent<Rigidbody2D>().velocity = speedVec;
    }

    private void FixedUpdate()
    {
        // FixedUpdate runs before the physics step that raises OnCollisionEnter2D, so the snapshot
        // holds the state from before the impact.
        if(target)
        {
            preVelocity = target.player.GetComponent<Rigidbody2D>().velocity;
            preAngularVelocity = target.player.GetComponent<Rigidbody2D>().angularVelocity;
            prePosition = target.player.transform.localPosition;
            preAngles = target.player.transform.localEulerAngles;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // With no target, every collision is ignored and the bullet survives it.
        if (!target)
            return;

        // プレイヤーとぶつかった時
        if (collision.gameObject.tag == "Player")
        {
            // Hitting the shooter's own body is ignored, and the bullet is neither reported nor
            // destroyed.
            if (player.player == collision.gameObject)
            {
                return;
            }

            // 自分の狙っている敵がぶつかった時
            if (target.player == collision.gameObject)
            {
                var effectObject = Instantiate(effectObj);
                effectObject.transform.position = transform.position;
                effectObject.GetComponent<ParticleSystem>().Play();

                // A target that is already dead still gets the hit effect, but the bullet is
                // reported as false and deals no damage.
                if (target.status != PlayerController.PLAYER_STATUS.DEAD)
                {
                    // 死んでいない時
                    if (isCritical)
                    {
                        // The doubled value is used for gm.Critical, the boss damage text and
                        // Damage alike. A base of 10 therefore shows and deals 20.
                        attack *= 2;
                        gm.Critical(attack);
                    }
                    else
                    {
                        // This is an exact type comparison, so a subclass of EnemyController does
                        // not award points here.
                        if (target.GetType() == typeof(EnemyController))
                        {
                            // 敵の時
                            gm.GetPoint(attack);
                        }

                        // あたり音
                        gm.PlayHitSe();
                    }

                    if (target.isBoss)
                    {
                        var go = Instantiate(damageCanvas);
                        // The damage text is offset by up to 0.2 in x and y, so repeated hits do
                        // not stack exactly.
                        go.transform.position = transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), 0f);
                        go.transform.GetChild(0).GetComponent<Text>().text = "-" + attack;
                        if (isCritical)
                        {
                            go.transform.GetChild(0).GetComponent<Text>().color = new Color(255f / 255f, 164f / 255f, 0f);
                        }

                        Destroy(go, 0.5f);
                    }
                    // For an EnemyController target, Damage returns true only for the hit that
                    // kills it. Any other hit restores the snapshot.
                    if(target.Damage(attack, transform.position) == false)
                    {

                        // 死ぬ&燃やしてスコア加算するとき
                        // 慣性ではねるのでもとに戻す
                        target.player.GetComponent<Rigidbody2D>().velocity = preVelocity;
                        target.player.GetComponent<Rigidbody2D>().angularVelocity = preAngularVelocity;
                        target.player.transform.localPosition = prePosition;
                        target.player.transform.localEulerAngles = preAngles;
                    }

                    // This is the only place that reports true.
                    wc.SetDestroyedBulletStatus(true, this);
                }
                else
                {
                    wc.SetDestroyedBulletStatus(false, this);

                }
                Destroy(effectObject, 5f);
                // ぶつかったので弾を消す
                Destroy(this.gameObject);
            }
            else
            {
                // 自分の敵以外に当たった時
                wc.SetDestroyedBulletStatus(false, this);
                Destroy(this.gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Area")
        {
            wc.SetDestroyedBulletStatus(false, this);

            Destroy(this.gameObject);
        }
        else if (collision.tag == "Stair")
        {
            // A stair only counts when battleFloor knows it. Other stair-tagged triggers are
            // passed through.
            if (gm.battleFloor.ExistStair(collision.gameObject))
            {
                // Stairs end the bullet only while the shooter is in AIM or SHOOT. In any other
                // state the bullet flies on.
                if (player.status == PlayerController.PLAYER_STATUS.SHOOT || player.status == PlayerController.PLAYER_STATUS.AIM)
                {
                    // 外したとき
                    var effectObject = Instantiate(effectStairObj);
                    gm.PlayMissSe();
                    effectObject.transform.position = gameObject.transform.position;
                    effectObject.GetComponent<ParticleSystem>().Play();
                    wc.SetDestroyedBulletStatus(false, this);
                    Destroy(effectObject, 1f);
                    Destroy(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// This must be called before the hit. It affects only the damage of the first collision with a
    /// living target.
    /// </summary>
    public void SetCritical()
    {
        isCritical = true;
    }
}
