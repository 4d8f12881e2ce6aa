/*
 * Holds the fixed table of stage settings and picks the stage for a given number, including
 * numbers past the end of the table. GetNowStage reads the saved clear count from PlayerPrefs and
 * passes it to GetStageByStageNo, which also caches its result in nowStage. GetNowBackGround
 * reuses that cache once it is set, so the background follows whichever stage was fetched last.
 * MapStageClear and MapStageClearList are serializable holders for a clear number and a list of
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ステージ情報管理
/// </summary>
public class Map {
    /// <summary>
    /// Each entry is (mobCount, bossNo, bossHp, backGroundSpriteNo), and the array index is the
    /// stage number, so the first entry is stage 0. The 100 entries cover numbers 0 to 99; higher
    /// numbers are derived from them in GetStageByStageNo.
    /// </summary>
    public static Stage[] stages = {
        new Stage(3, 1, 8,1),//１面
		new Stage(3, 20, 8,2),	// 2面
		new Stage(3, 8, 9,3),	// 3面
		new Stage(3, 15, 9,4),//４面
		new Stage(3, 30, 10,5),
		new Stage(3, 21, 10,6),//６面
		new Stage(3, 11, 11,7),
		new Stage(3, 28, 11,0),//８面
		new Stage(3, 17, 12,1),
		new Stage(4, 36,14,2),//１０面
		new Stage(4, 35, 15,3),
		new Stage(4, 10, 16,4),
		new Stage(4, 19, 17,5),
		new Stage(4, 24, 18,6),
		new Stage(4, 16, 20,7),
		new Stage(4, 25, 21,0),//１６面
		new Stage(4, 2, 22,1),
		new Stage(4, 31, 23,2),
		new Stage(4, 6, 24,3),
		new Stage(5, 37, 26,4),
		new Stage(5, 7, 27,5),
		new Stage(5, 4, 28,6),
		new Stage(5, 34, 29,7),
		new Stage(5, 3, 30,0),
		new Stage(5, 13, 32,1),
		new Stage(5, 26, 33,2),
		new Stage(5, 23, 34,3),
		new Stage(5, 5, 35,4),
		new Stage(5, 29, 36,5),
		new Stage(6, 38, 38,6),
		new Stage(6, 22, 39,7),
		new Stage(6, 33, 40,0),
		new Stage(6, 14, 41,1),
		new Stage(6, 9, 42,2),
		new Stage(6, 32, 44,3),
		new Stage(6, 1, 45,4),
		new Stage(6, 20, 46,5),
		new Stage(6, 8, 47,6),
		new Stage(6, 15, 48,7),
		new Stage(7, 39, 50,0),
		new Stage(7, 21, 51,1),
		new Stage(7, 11, 52,2),
		new Stage(7, 28, 53,3),
		new Stage(7, 17, 54,4),
		new Stage(7, 27, 56,5),
		new Stage(7, 35, 57,6),
		new Stage(7, 10, 58,7),
		new Stage(7, 19, 59,0),
		new Stage(7, 24, 60,1),
		new Stage(8, 40, 62,2),
		new Stage(8, 25, 63,3),
		new Stage(8, 2, 64,4),
		new Stage(8, 31, 65,5),
		new Stage(8, 6, 66,6),
		new Stage(8, 12, 68,7),
		new Stage(8, 7, 69,0),
		new Stage(8, 4, 70,1),
		new Stage(8, 34, 71,2),
		new Stage(8, 3, 72,3),
		new Stage(9, 36, 74,4),
		new Stage(9, 26, 75,5),
		new Stage(9, 23, 76,6),
		new Stage(9, 5, 77,7),
		new Stage(9, 29, 78,0),
		new Stage(9, 18, 80,1),
		new Stage(9, 22, 81,2),
		new Stage(9, 33, 82,3),
		new Stage(9, 14, 83,4),
		new Stage(9, 9, 84,5),
		new Stage(10, 37, 86,6),
		new Stage(10, 1, 87,7),
		new Stage(10, 20, 88,0),
		new Stage(10, 8, 89,1),
		new Stage(10, 15, 90,2),
		new Stage(10, 30, 92,3),
		new Stage(10, 21, 93,4),
		new Stage(10, 11, 94,5),
		new Stage(10, 28, 95,6),
		new Stage(10, 17, 96,7),
		new Stage(11, 38, 98,0),
		new Stage(11, 35, 99,1),
		new Stage(11, 10, 100,2),
		new Stage(11, 19, 101,3),
		new Stage(11, 24, 102,4),
		new Stage(11, 16, 104,5),
		new Stage(11, 25, 105,6),
		new Stage(11, 2, 106,7),
		new Stage(11, 31, 107,0),
		new Stage(11, 6, 108,1),
		new Stage(12, 39, 110,2),
		new Stage(12, 7, 111,3),
		new Stage(12, 4, 112,4),
		new Stage(12, 34, 113,5),
		new Stage(12, 3, 114,6),
		new Stage(12, 13, 116,7),
		new Stage(12, 26, 117,0),
		new Stage(12, 23, 118,1),
		new Stage(12, 5, 119,2),
		new Stage(12, 29, 120,3),
		new Stage(13, 40, 122,4)		// 最終ステージ
    };

    // 現在のステージ
    private static Stage nowStage;

    /// <summary>
    /// ステージ番号を指定して、ステージを取得する
    /// </summary>
    /// <param name="stageNo">ステージ番号</param>
    /// <returns>ステージ情報</returns>
    public static Stage GetStageByStageNo(int stageNo)
    {
        // A number inside the table returns the table's own Stage object, so changing its fields
        // changes the table for later calls.
        if (stageNo < stages.Length)
        {
            nowStage = stages[stageNo];
        }
        else
        {
            // Past the end, the base entry cycles by remainder, and mob count and boss HP grow by
            // the last entry's values scaled by stageNo/100. For stageNo 105 the base is stages[5]
            // (3 mobs, HP 10): count = 3 + 13*105/100 = 16 and bossHp = 10 + 122*105/100 = 138,
            // with boss and background taken from the base.
            Stage preStage = stages[stageNo % stages.Length];
            int count = preStage.mobCount + (stages[stages.Length - 1].mobCount * stageNo / 100);
            int bossHp = preStage.bossHp + (stages[stages.Length - 1].bossHp * stageNo / 100);
            // Each call here builds a new Stage, so repeated calls for the same number give equal
            // values but distinct objects.
            nowStage = new Stage(count, preStage.bossNo, bossHp, preStage.backGroundSpriteNo);
        }
        return nowStage;
    }

    /// <summary>
    /// 現在のステージを取得する
    /// </summary>
    /// <returns>現在のステージ</returns>
    public static Stage GetNowStage()
    {
        // The saved clear count serves as the stage number; with no saved value it is 0, the first
        // entry.
        int clearNo = PlayerPrefs.GetInt("MapStageClear", 0);
        return GetStageByStageNo(clearNo);
    }

    /// <summary>
    /// 現在のステージの背景画像番号を取得する
    /// </summary>
    /// <returns>現在のステージの背景画像番号</returns>
    public static int GetNowBackGround() {
        // Debug mode replaces the stage's background entirely.
        if (DebugModeController.isDebugMode)
        {
            return DebugModeController.backGroundNo;
        }

        // nowStage is only set by GetStageByStageNo; before any call it is null, and loading the
        // saved stage also fills it.
        if (nowStage != null)
        {
            return nowStage.backGroundSpriteNo;
        }
        else
        {
            return GetNowStage().backGroundSpriteNo;
        }
    }
}

/// <summary>
/// マップのステージクリア情報
/// </summary>
[Serializable]
public class MapStageClear
{
	public int clearNo = 0;
    public MapStageClear(int clearNo)
    {
        this.clearNo = clearNo;
    }
}

/// <summary>
/// マップのステージクリア情報リスト
/// </summary>
[Serializable]
public class MapStageClearList
{
	/// <summary>
	/// Starts as an empty list, so a new instance can be added to without a null check.
	/// </summary>
	public List<MapStageClear> mapStageClear = new List<MapStageClear>();
}
