/*
 * Makes the player jump while its trigger touches a stair of the floor it is moving to.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    //自身のPlayerController
    public PlayerController pc;

    private void OnTriggerStay2D(Collider2D collision)
    {
        //ゲームスタート状態、移動させてから床に触れているかの確認
        if (pc.moveFloor == null || pc.status == PlayerController.PLAYER_STATUS.DEAD)
        {
            // Contacts are ignored before the first move and after death.
            return;
        }

        //階段の上に触れて、それが激突とかした時じゃないかの確認
        if (collision.tag == ("Stair") && pc.moveFloor.ExistStair(collision.gameObject))
        {
            pc.Jump();
        }
    }
}
