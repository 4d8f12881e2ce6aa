/*
 * Keeps an enemy part bouncing under its Rigidbody2D and relaunches it whenever it falls to its
 * base height; StopAction freezes or resumes the bounce, and Death ends it.
 */
using UnityEngine;

public class JumpEnemyController : MonoBehaviour
{
    private EnemyController ec;
    protected float basePositionY;
    protected float power = 200f;
    protected float gravity = 1.0f;
    private GameMaster gm;
    private bool stopAction;

    private Rigidbody2D rgb;

    private void Awake()
    {
        rgb = GetComponent<Rigidbody2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
        ec = this.transform.parent.GetComponent<EnemyController>();
        gm = GameObject.FindObjectOfType<GameMaster>();
    }

    // Update is called once per frame
    void Update()
    {
        if (stopAction)
        {
            return;
        }
        if (this.transform.localPosition.y <= basePositionY)
        {
            // Only a falling body is relaunched, so it is not pushed again while rising.
            if (rgb.velocity.y < 0)
            {
                rgb.velocity = Vector2.zero;
                rgb.AddForce(Vector2.up * power);
            }
        }
    }

    public void StopAction(bool stop = false)
    {
        this.stopAction = stop;
        // Stopping snaps the body to local y 0 and removes gravity; resuming restores gravity 1.
        if (stop)
        {
            Vector2 pos = this.transform.localPosition;
            pos.y = 0f;
            this.transform.localPosition = pos;
            rgb.velocity = Vector2.zero;
            rgb.gravityScale = 0;
        }
        else
        {
            rgb.gravityScale = gravity;
        }
    }

    public void Death()
    {
        // Physics is left as it is, so the body falls without bouncing.
        stopAction = true;
    }
}
