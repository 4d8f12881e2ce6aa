/*
 * Builds one floor of a stair level at runtime: SetStairs instantiates floor tiles downward and
 * stair steps upward under two parents, records every sprite renderer in one list, and derives
 * enemy and shooting positions from the last piece it created. Later calls recolor or darken that
 * list, place a single accessory, toggle the stair colliders and drive the stair parent's
 * Animator. SetStairs has to run first, because the renderer list and the derived positions are
 * empty until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorController : MonoBehaviour {

    public GameObject stairObj;
    public GameObject floorObj;

    public Transform floorParent;
    public Transform stairParent;
    
    private int floorNo;
    private SpriteRenderer floorAccessory;
    private int accessoryNo;
    private bool moveFloor = false;
    
    /// <summary>
    /// Holds the floor tiles first and then the stairs, so the last entry is the top stair whenever
    /// at least one stair was made.
    /// </summary>
    private List<SpriteRenderer> stairSrs = new List<SpriteRenderer>();

    private float stairHeight = 2.45f;
    private float colorPerStair = 40f;
    private float shootingPosX = 3f;
    private float enemysPosX = 3.75f;
    private float enemysLocalPosX = 1.25f;

    public int stairNo { get; set; }
    public Vector2 enemysPos { get; set; }
    public Vector2 enemysLocalPos { get; set; }
    public Vector2 enemysStartLocalPos { get; set; }
    public Vector2 shootingPos { get; set; }
    public int stairCount { get; set; }
    public bool leftStair { get; set; }

    public float GetShootingPos()
    {
        return shootingPosX;
    }

    public void SetStairs(int stairCount, int preStairCount, int floorNo, int stairNo, float startPos, bool leftStair, Sprite bgSprite)
    {
        this.leftStair = leftStair;
        this.floorNo = floorNo;
        this.stairNo = stairNo;
        this.name = "Floor_" + floorNo.ToString();
        // Floors are made before stairs so that MakeStairs finds the newest stair at the end of
        // the shared list.
        MakeFloors(preStairCount, bgSprite);
        MakeStairs(stairCount, startPos, bgSprite);
    }

    public void ChangeFloorColor(int bgNo, Sprite bgSprite)
    {
        foreach (SpriteRenderer stairSr in stairSrs)
            stairSr.sprite = bgSprite;
    }

    void MakeFloors(int count, Sprite bgSprite)
    {
        // The loop uses <=, so count gives count+1 tiles, each one stairHeight lower than the one
        // before: count 2 gives y 0, -2.45 and -4.9.
        for (int i = 0; i <= count; i++) {
            GameObject temp = Instantiate(floorObj);
            temp.transform.SetParent(floorParent, false);
            temp.transform.localPosition = new Vector2(0, -i * stairHeight);
            SpriteRenderer sr = temp.GetComponent<SpriteRenderer>();
            sr.sprite = bgSprite;
            // The sorting order is the negative floor number, so a higher floor draws behind a
            // lower one.
            sr.sortingOrder = -1 * floorNo;
            stairSrs.Add(sr);
        }
    }

    void MakeStairs(int count, float startPos, Sprite bgSprite)
    {
        this.stairCount = count;
        int reverse = 1;
        if (leftStair)
            reverse = -1;

        for (int i = 0; i < count; i++) {
            GameObject temp = Instantiate(stairObj);
            temp.transform.SetParent(stairParent, false);
            // Each step climbs one stairHeight and shifts 0.1 sideways, mirrored by reverse; step
            // 0 sits at y 2.45, above the top floor tile at 0.
            temp.transform.localPosition = new Vector2(reverse * i * 0.1f, (i + 1) * stairHeight);
            SpriteRenderer sr = temp.GetComponent<SpriteRenderer>();
            sr.sprite = bgSprite;
            sr.sortingOrder = -1 * floorNo;
            stairSrs.Add(sr);
        }

        // Moves the grandparent of the stairs sideways by a third of startPos, mirrored: startPos
        // 6 on a left stair gives x -2.
        stairParent.parent.localPosition = new Vector2(reverse * startPos / 3, 0);
        // If count is 0, the last entry is a floor tile and these points come from it. Example on
        // a right stair whose top step is at world (5, 10): enemysPos becomes (1.25, 10.1225).
        enemysPos = new Vector2(stairSrs[stairSrs.Count - 1].transform.position.x - reverse * enemysPosX, stairSrs[stairSrs.Count - 1].transform.position.y + stairHeight * 0.1f / 2);
        enemysLocalPos = new Vector2(stairSrs[stairSrs.Count - 1].transform.localPosition.x - reverse * enemysLocalPosX, stairSrs[stairSrs.Count - 1].transform.localPosition.y + stairHeight / 2);
        enemysStartLocalPos = new Vector2(stairSrs[stairSrs.Count - 1].transform.localPosition.x + reverse * enemysLocalPosX, stairSrs[stairSrs.Count - 1].transform.localPosition.y + stairHeight / 2);
        // The x is the midpoint of reverse*3 and enemysPos.x: with enemysPos.x at 1.25 on a right
        // stair, this gives 2.125.
        shootingPos = new Vector2((reverse * shootingPosX + enemysPos.x) / 2, stairSrs[stairSrs.Count - 1].transform.position.y + stairHeight * 0.1f / 2);
    }

    public void SetFloorAccessory(GameObject accessory)
    {
        // Only one accessory is kept, so the object above the previous accessory's renderer is
        // destroyed.
        if (floorAccessory)
            Destroy(floorAccessory.transform.parent.gameObject);
        
        // The name needs an underscore followed by an integer, or the index or int.Parse throws.
        accessoryNo = int.Parse(accessory.name.Split('_')[1]);
        floorAccessory = accessory.GetComponentInChildren<SpriteRenderer>();

        Vector2 pos = shootingPos;
        // Numbers 4 and 5 get a fixed shift toward zero instead of random jitter: with
        // shootingPos.x at 2.125, x drops by 3/3.5, about 0.857.
        if (accessoryNo != 4 && accessoryNo != 5)
            pos.x += Random.Range(-0.3f, 0.3f);
        else
            pos.x -= shootingPosX * Mathf.Sign(shootingPos.x) / 3.5f;
        accessory.transform.position = pos;
        // SetParent keeps the world position set just above.
        accessory.transform.SetParent(stairParent);
        floorAccessory.sortingOrder = -1 * floorNo;
    }

    public int GetAccessoryNo()
    {
        // Returns -1 when there is no accessory or it has been destroyed, because a destroyed
        // Unity object tests as false.
        if (!floorAccessory)
            return -1;

        return accessoryNo;
    }

    public GameObject GetAccessory()
    {
        if (!floorAccessory)
            return null;

        return floorAccessory.transform.parent.gameObject;
    }

    public void SetEnableCollider(bool enabled)
    {
        BoxCollider2D[] bcols = stairParent.GetComponentsInChildren<BoxCollider2D>();
        foreach (BoxCollider2D bc in bcols)
            bc.enabled = enabled;
    }
    
    public void SetNowPlayerStair(int nowStairNo)
    {
        // Example: with stairNo 20 and nowStairNo 20, count is 10, so colorVal is
        // 255*(1-10/40)=191.25, a 75% gray; when nowStairNo is 30, count is 0 and the result is
        // full white. Values outside the range are clamped below.
        int count = stairNo - nowStairNo + 10;
        float colorVal = 255f * (1f - count / colorPerStair);

        if (colorVal > 255f)
            colorVal = 255f;
        else if (colorVal < 0f)
            colorVal = 0f;
        Color color = new Color(colorVal / 255f, colorVal / 255f, colorVal / 255f, 1f);

        foreach (SpriteRenderer sr in stairSrs)
            sr.color = color;

        if (floorAccessory)
            floorAccessory.color = color;
    }

    public bool ExistStair(GameObject stair)
    {
        bool exist = false;

        // Compares by reference against every floor tile and stair on this floor.
        foreach (SpriteRenderer sr in stairSrs) {
            if (sr.gameObject == stair) {
                exist = true;
                break;
            }
        }

        return exist;
    }
    
    public bool GetStairMove()
    {
        return moveFloor;
    }

    public void SetStairMove(bool move, float speed)
    {
        moveFloor = move;
        // Which 0 selects the plain movement, while the overload with a height sets 1 together
        // with Height.
        stairParent.GetComponent<Animator>().SetFloat("Speed", speed);
        stairParent.GetComponent<Animator>().SetFloat("Which", 0);
    }
    
    public void SetStairMove(bool move, float speed, float height)
    {
        stairParent.GetComponent<Animator>().SetFloat("Which", 1);
        stairParent.GetComponent<Animator>().SetFloat("Height", height);

        moveFloor = move;
        stairParent.GetComponent<Animator>().SetFloat("Speed", speed);
    }

    public void EnabledStairMove(bool move)
    {
        // Does nothing unless a SetStairMove call switched moving on. Passing false only clears
        // Move and leaves the Animator enabled.
        if (!moveFloor)
            return;

        if (move)
            stairParent.GetComponent<Animator>().enabled = move;
        stairParent.GetComponent<Animator>().SetBool("Move", move);
    }

    /// <summary>
    /// Counts the floor tiles and the stairs together.
    /// </summary>
    public int TotalStairCount()
    {
        return stairSrs.Count;
    }

    public void Continue()
    {
        EnabledStairMove(true);
    }
    
    void Start () {
		
	}
    
    void Update () {
		
	}
}
