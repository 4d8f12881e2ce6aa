/*
 * Gives long tap mode to a player that touches this treasure, then removes the treasure.
 */
using UnityEngine;

public class TreasureController : MonoBehaviour {
    /// <summary>
    /// Passed to the player's weapon as its long tap time.
    /// </summary>
    private float longTapTime = 7f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The tutorial shows on any trigger contact while its key is unsaved, before the player
        // check.
        if (!PlayerPrefs.HasKey("TreasureTutorial")){
            FindObjectOfType<GameMaster>().DispTreasureTutorial();
        }
        // Only Player-tagged colliders whose parent's PlayerController is not exactly an
        // EnemyController collect the treasure.
        if (collision.tag == "Player" && collision.transform.parent.GetComponent<PlayerController>().GetType() != typeof(EnemyController))
        {
            collision.transform.parent.GetComponent<PlayerController>().SetLongTapTime(longTapTime);
            Destroy(this.gameObject);
        }
    }
}
