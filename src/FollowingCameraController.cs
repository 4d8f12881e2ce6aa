/*
 * Makes the camera follow the player vertically: Start records the vertical offset between player
 * and camera, and each Moving call starts a one-second linear glide that restores that offset at
 * the new height.
 */
using UnityEngine;

public class FollowingCameraController : MonoBehaviour
{
    	
	private float startPosY;
	private float distinationPosY;
	private float timer;
    private float offsetY;
    public GameObject player;

    private bool moving;
    
    void Start () {
        offsetY = player.transform.position.y - transform.position.y;
        Moving(player.transform.position.y);
	}
	
	void LateUpdate () {
        if (moving)
        {
            timer += Time.deltaTime;
            // The timer is clamped at 1, so the last frame lands exactly on the target minus the
            // offset.
            if (timer >= 1f)
            {
                timer = 1f;
                moving = false;
            }
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(startPosY, distinationPosY - offsetY, timer), transform.position.z);
        }
    }

	public void Moving(float distY)
	{
        timer = 0f;
        moving = true;
        startPosY = transform.position.y;
        distinationPosY = distY;
    }
}
