using UnityEngine;

/// <summary>
/// ステージ情報
/// </summary>
public class Stage {
    public int mobCount;   //何回で終わるか
    public int bossNo;  //ボスの種類
    public int bossHp;  //ボスの体力
    public int backGroundSpriteNo;	// 背景画像番号
    
    /// <summary>
    /// ステージ情報のコンストラクタ
    /// </summary>
    /// <param name="mobCount">ステージのモブの数</param>
    /// <param name="bossNo">ボスの種類</param>
    /// <param name="bossHp">ボスのHP</param>
    /// <param name="backGroundSpriteNo">ステージ背景画像番号</param>
    public Stage(int mobCount, int bossNo, int bossHp, int backGroundSpriteNo)
    {
        this.mobCount = mobCount;
        this.bossNo = bossNo;
        this.bossHp = bossHp;
        this.backGroundSpriteNo = backGroundSpriteNo;
    }
}
