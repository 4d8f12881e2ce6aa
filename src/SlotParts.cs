/*
 * Moves one slot part down while the slot spins, replaces it at the bottom and pays its reward
 * when it stops near the center.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotParts : MonoBehaviour {
    public Text numText;
    public SlotController sc { get; set; }
    public int num { get; set; }
	// Use this for initialization
	private void Start () {
        // num is assigned after instantiation but before Start runs, so the label shows the given
        // reward.
        numText.text = "+" + num;
	}
	
	// Update is called once per frame
	private void Update () {
		if(sc.isMove)
        {
            Vector2 pos = transform.localPosition;
            // Speed 2 moves a part 1000 units per second; at 0.2 it is 100, about 1.7 per frame at
            // 60 fps, which fits inside the 2-unit window checked below.
            pos.y -= (Time.deltaTime * sc.speed * 500);
            transform.localPosition = pos;
            if (pos.y < sc.endPoint.localPosition.y)
            {
                sc.CreateSlotPart();
                Destroy(gameObject);
            }
            else
            {
                if (sc.stop)
                {
                    if (transform.localPosition.y <= 1)
                    {
                        if (transform.localPosition.y >= -1)
                        {
                            sc.Fixed(this.num);
                        }
                    }
                }
            }
        }
	}
}
