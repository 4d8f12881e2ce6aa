/*
 * Holds one catalogue entry. The constructor chooses the Japanese or English name and effect text
 * from the system language, stores the stats, and loads sprites from Resources by id. Weapon
 * designs load a weapon sprite; every other type loads a player sprite and body SpriteMesh.
 */
using UnityEngine;
using Anima2D;

public class Item {

    // インベントリに管理するアイテム
    public int id;
    public ITEM_TYPE itemType;
    public ITEM_EFFECT itemEffect;
    public string itemName;
    public string effectContents;
    /// <summary>
    /// Not set by the constructor, so it stays 0 unless assigned afterwards.
    /// </summary>
    public int effectValue;
    public int attack;
    public int fireCount;
    public float scopeLength;
    public float aimingSpeed;

    public Sprite sprite;
    public SpriteMesh bodyMesh; // ボディのみ使用

    // ランダム取得で使用する値
    public float probability;
    public int rank;
    public bool isDailyBonus;

    public enum ITEM_TYPE {
        USE_ITEM = 0,
        ROBO_DESIGN,
        WEAPON_DESIGN,
    }

    public enum ITEM_EFFECT {
        TURN_BACK = 0,
        NONE = 9999,
    }

    public Item(int i, ITEM_TYPE type, ITEM_EFFECT effect, string name_jp, string name_en, string contents_jp, string contents_en, float probability, int attack = 0, int fireCount = 0, float scopeLength = 0, float aimingSpeed = 0, int rank = 0, bool isDailyBonus = false ) {
        id = i;
        itemType = type;
        itemEffect = effect;
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            itemName = name_jp;
            effectContents = contents_jp;
        } else {
            itemName = name_en;
            effectContents = contents_en;
        }
        this.attack = attack;
        this.fireCount = fireCount;
        this.scopeLength = scopeLength;
        this.aimingSpeed = aimingSpeed;
        this.probability = probability;
        this.rank = rank;
        this.isDailyBonus = isDailyBonus;
        if (type == ITEM_TYPE.WEAPON_DESIGN) {
            // Weapon ids are offset by 100: id 103 loads "weapons_3".
            this.sprite = Resources.Load<Sprite>("Sprite_Weapon/weapons_" + ( id - 100 ));
        } else {
            // The id is padded to two digits: id 5 loads "player_05" and "playerMesh_05". USE_ITEM
            // entries also take this branch.
            this.sprite = Resources.Load<Sprite>("Sprite_Player/player_" + id.ToString("00"));
            this.bodyMesh = Resources.Load<SpriteMesh>("Player/playerMesh_" + id.ToString("00"));
        }
    }
}
