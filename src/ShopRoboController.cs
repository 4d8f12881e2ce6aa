/*
 * Toggles the animator's isMove bool each time PlayMove is called.
 */
using UnityEngine;

public class ShopRoboController : MonoBehaviour
{
    public Animator anim;

    public void PlayMove()
    {
        if (anim.GetBool("isMove"))
        {
            anim.SetBool("isMove", false);
        }
        else
        {
            anim.SetBool("isMove", true);
        }
    }

}
