/*
 * Keeps one persistent object holding the player sprite for the chosen skin. The sprite is loaded
 * from Resources by id at startup and again whenever SetRoboSprites is called.
 */
using UnityEngine;

public class RoboDesignMaster : MonoBehaviour
{
    /// <summary>
    /// Static guard so scene reloads do not create a second copy.
    /// </summary>
    static bool isInstance = false;

    Sprite roboSprites;

    private void Awake()
    {
        if (!isInstance)
        {
            DontDestroyOnLoad(gameObject);
            isInstance = true;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // The same default as the shops: skin 1.
        SetRoboSprites(PlayerPrefs.GetInt("RoboDesign", 1));
    }

    /*---------------------------------------------------------------------*/
    //PUBLIC FUNCTIONS

    public void SetRoboSprites(int itemId)
    {
        // The id is zero-padded to two digits: 3 loads Player/player_03 and 12 loads
        // Player/player_12. A missing asset leaves the sprite null.
        roboSprites = Resources.Load<Sprite>("Player/player_" + itemId.ToString().PadLeft(2, char.Parse("0")));
    }

    public Sprite GetRoboSprites()
    {
        return roboSprites;
    }
}
