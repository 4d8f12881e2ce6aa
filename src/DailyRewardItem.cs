/*
 * Drives one slot of the daily reward strip. It shows a coin amount or a weapon sprite and
 * animates claiming through the Animator's "Get" trigger and "Got" bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour
{
    public Sprite sprite;
    public Text rewardText;
    public Animator anim;
    public AudioClip rewardClip;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetCoinReward(int remuneration)
    {
        rewardText.text = remuneration.ToString();
    }

    public void SetWeaponReward(int id)
    {
        // The sprite index is the id minus 100, so id 103 loads weapons_3.
        transform.Find("RewardImage/GetReard/WeaponImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite_Weapon/weapons_" + (id - 100));
    }

    public void Get()
    {
        anim.SetTrigger("Get");
    }

    public void IsGotten()
    {
        anim.SetBool("Got", true);
    }

    public void PlayRewardSe()
    {
        GetComponent<AudioSource>().PlayOneShot(rewardClip);
    }
}
