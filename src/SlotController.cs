/*
 * Builds a vertical strip of reward parts, spins it and pays the reward where it stops. Initialize
 * places six parts above endPoint and starts a spin after 0.5 s; SlotStart sets full speed, and
 * Deceleration slows it until stop is set. Each SlotParts moves itself by speed, asks for a
 * replacement above the last part when it falls past endPoint, and calls Fixed when it stops near
 * local y 0, which pays coins and counts the spin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SlotController : MonoBehaviour {
    public GameObject slotPart;
    public Transform endPoint;
    public Transform slot;
    private GameObject preObj;
    private float partsSize = 90;
    public float speed { get; set; }
    public bool isMove { get; set; }
    public bool stop { get; set; }
    public int spinCount { get; set; }
    private List<int> slotRewards = new List<int> {30, 50, 75, 120 };
    public AudioClip rewardClip;
    private int slotNo;
	// Use this for initialization
	private void Start () {
        speed = 2;
        isMove = false;
        stop = false;
	}

    public void Initialize()
    {
        for (int i = 0; i < 6; i++)
        {
            Vector2 pos = endPoint.localPosition;
            // Parts sit 90 apart, the first 90 above endPoint and the sixth 540 above.
            pos.y += (partsSize*(i+1));
            CreateSlotPart(pos);
        }
        StartCoroutine(IntervalSlotStart());
    }

    private IEnumerator IntervalSlotStart()
    {
        yield return new WaitForSeconds(0.5f);
        SlotStart();
    }
	// Update is called once per frame
	private void Update () {
		
	}

    public void SlotStart()
    {
        isMove = true;
        speed = 2;
        stop = false;
        StartCoroutine(Deceleration());
    }

    private IEnumerator Deceleration()
    {
        yield return new WaitForSeconds(1);
        WaitForSeconds wfs = new WaitForSeconds(0.1f);
        // After 1 s at full speed, the speed drops 0.05 every 0.1 s; going from 2 to 0.2 takes 36
        // steps, about 3.6 s, and then stop is set so a part can fix.
        do
        {
            speed -= 0.05f;
            yield return wfs;
            if(speed <= 0.2f)
            {
                stop = true;
            }
        } while (speed > 0.2f);
        // Floating-point steps can land just below 0.2, and such a result becomes 0.1.
        if(speed < 0.2f)
        {
            speed = 0.1f;
        }
    }

    public void CreateSlotPart()
    {
        Vector2 pos = preObj.transform.localPosition;
        pos.y += partsSize;
        CreateSlotPart(pos);
    }
    private void CreateSlotPart(Vector2 pos)
    {
        GameObject obj = Instantiate(slotPart);
        obj.name = "SlotPart_" + slotNo;
        slotNo++;
        obj.transform.SetParent(slot, false);
        SlotParts sp = obj.GetComponent<SlotParts>();
        obj.transform.localPosition = pos;
        // Random.Range with ints excludes the upper bound, so each remaining reward value is
        // equally likely.
        sp.num = slotRewards[Random.Range(0, slotRewards.Count)];
        sp.sc = this;
        preObj = obj;
    }

    public void Fixed(int num)
    {
        GetComponent<AudioSource>().PlayOneShot(rewardClip);
        isMove = false;
        FindObjectOfType<CoinMaster>().AddCoin(num);
        // Remove drops one occurrence of the won value, so parts created later cannot carry it;
        // RewardController reads spinCount.
        slotRewards.Remove(num);
        spinCount++;
    }
}
