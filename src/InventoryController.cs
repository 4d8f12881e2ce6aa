/*
 * Keeps owned item counts as id and count pairs and stores them as JSON under the PlayerPrefs key
 * "Inventory". Both constructors load the saved list, and each method that changes a count
 * rewrites the whole list at once. Queries that return Item objects resolve ids against the
 * catalogue given to the one-argument constructor. Counts can drop to zero without the entry being
 * removed, so the typed query and GetNoHaveItem treat zero as not owned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventoryItem {
    [SerializeField]
    public int id;
    [SerializeField]
    public int count; // 個数

    public InventoryItem(int i, int c) {
        this.id = i;
        this.count = c;
    }
}

[System.Serializable]
public class Inventory {
    [SerializeField]
    public List<InventoryItem> items = new List<InventoryItem>();
}

public class InventoryController {
    private List<InventoryItem> items;
    private List<Item> itemList;

    public InventoryController() {
        // itemList stays null here, so this instance can only use the methods that work on ids
        // alone (IncreaseItem, DecreaseItem, TakeFromWarehouse, CheckUseItem,
        // CheckHaveDefaultItem).
        items = LoadInventory().items;
    }

    // ※バグを防ぐためこっちを使ってくだされ
    public InventoryController( List<Item> il) {
        this.itemList = il;
        items = LoadInventory().items;
    }

    // カスタマイズ情報保存
    void SaveInventory() {
        Inventory i = new Inventory();
        // The live list is handed over, so the JSON reflects exactly the counts held at the moment
        // of the call.
        i.items = items;

        // JSON形式に変換
        string json = JsonUtility.ToJson(i);

        // PlayerPreferencesで保存
        PlayerPrefs.SetString("Inventory", json);
    }

    // カスタマイズ情報取得
    Inventory LoadInventory() {
        Inventory item;

        // 前回PlayerPreferenceに保存したときのKeyで取得
        string json = PlayerPrefs.GetString("Inventory", string.Empty);

        // 取得したものがあるかどうか
        if (json != string.Empty) {
            item = JsonUtility.FromJson<Inventory>(json);
        } else {
            item = new Inventory();
        }
        return item;
    }

    // アイテムを増やす
    public void IncreaseItem( Item item, int count ) {
        // Ids stay unique because an entry is only added when none exists; e.g. with {id 3, count
        // 2}, IncreaseItem(item 3, 5) gives 7, while item 4 gets a new entry.
        bool isExists = items.Exists(c => c.id == item.id);
        if (isExists) {
            items.Find(c => c.id == item.id).count += count;
        } else {
            // ここに来たらリストに存在していないので新規追加
            items.Add(new InventoryItem(item.id, count));
        }
        SaveInventory();
    }

    // アイテムを減らす
    public bool DecreaseItem(Item item, int count ) {
        bool isExists = items.Exists(c => c.id == item.id);
        // Nothing changes or saves if the id is absent or the result would be negative; e.g. count
        // 2: decreasing by 3 returns false, by 2 leaves an entry with count 0.
        if ( isExists && items.Find(c => c.id == item.id).count - count >= 0) {
            items.Find(c => c.id == item.id).count -= count;
            SaveInventory();
            return true;
        }
        return false;
    }

    // 倉庫から取り出してリストに追加
    public void TakeFromWarehouse(int itemId, int count) {
        // Same as IncreaseItem but keyed by a raw id, so no Item object is needed.
        bool isExists = items.Exists(c => c.id == itemId);
        if (isExists) {
            items.Find(c => c.id == itemId).count += count;
        } else {
            // ここに来たらリストに存在していないので新規追加
            items.Add(new InventoryItem(itemId, count));
        }
        SaveInventory();
    }

    /// <summary>
    /// Same test as DecreaseItem, without changing or saving anything.
    /// </summary>
    public bool CheckUseItem(Item item, int count) {
        bool isExists = items.Exists(c => c.id == item.id);
        if ( isExists && items.Find(c => c.id == item.id).count - count >= 0) {
            return true;
        }
        return false;
    }

    // key → Item型、 value → int型
    public Dictionary<Item, int> GetList() {
        Dictionary<Item, int> dict = new Dictionary<Item, int>();
        foreach (InventoryItem ii in items) {
            // Item does not override Equals or GetHashCode, so keys match by reference and lookups
            // must use the same instances held in itemList.
            dict.Add(itemList.Find(c => c.id == ii.id), ii.count);
        }
        return dict;
    }

    // 指定した型だけ返す
    public Dictionary<Item, int> GetList(Item.ITEM_TYPE type) {
        Dictionary<Item, int> dict = new Dictionary<Item, int>();
        foreach (InventoryItem ii in items) {
            Item item = itemList.Find(c => c.id == ii.id);
            // Entries left at zero by DecreaseItem are skipped here but kept by GetList().
            if (item.itemType == type && ii.count > 0) {
                dict.Add(item, ii.count);
            }
        }
        return dict;
    }

    // リストに無いアイテム
    public List<Item> GetNoHaveItem(Item.ITEM_TYPE type) {
        List<Item> noHaveItem = new List<Item>();
        for (int i = 0; i < itemList.Count; i++) {
            // GetItemCount rebuilds the whole dictionary on every call, so this does it once per
            // catalogue item of the requested type.
            if (itemList[i].itemType == type && GetItemCount(itemList[i]) == 0) {
                noHaveItem.Add(itemList[i]);
            }
        }
        return noHaveItem;
    }

    public int GetItemCount(Item i) {
        // Returns 0 both for an id never owned and for one stored with count 0.
        Dictionary<Item, int> dict = GetList();
        if (dict.ContainsKey(i)) {
            return dict[i];
        }
        return 0;
    }

    public bool CheckHaveDefaultItem() {
        // True once any entry exists, even when every count is zero.
        return !( items.Count == 0 );
    }
}
