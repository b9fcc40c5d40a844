using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// FFPrsデバッグ設定
/// このクラスは変数の集合体です
/// </summary>
public partial class FFPrsDebug : MonoBehaviour {

    /*
    為替などの各チェックを表示
    ここをtrueにしても、他の変数で個別制限されている場合は、そちらが優先される
    */
    public static bool isDebugMode;

    //無敵モード
    public static int invincibleMode;
    
    //ボーナスステージに問題のデッキを上から3体にセット
    public static bool isBonusQuestion;

    //デッキ変更マスクの枚数
    public static int maskNum;

    //反転モードon/off
    public static int mirrorMode;

    //ミスしてもハートが減らないように
    public static bool isPenalty;

    //★鍵生成が出来ないプレミアムメンバーになります
    public static bool isPremiumDebug;

    //固定表示の鍵を押したり押さなかったりした時の一周にかかるフレーム数付け足し
    public static int gaugeofs;

    //最大HPの影響率を上げて比較する為の数値
    public static int debugHpRate;

    //お絵かきモードの秒数
    public static float paintTime;

    //メインボタンの座参照先
    public static int mainBtnPos;

    //モンスターの行動を通常通り行うか
    // false…行わない ( クエストをクリアするのは困難なので注意！ )
    // true …行う
    public static bool isMonsterDebug;
    
    //プレイヤーの能力値を覗くかどうか
    public static bool isPlayerStatus;

    //雑魚を出現させる間隔
    public static int supportNum;

    //バグ取り用 全ての処理の呼び出し順をスタックに詰める
    public static bool isOperationList;
    /// <summary>
    /// Both lists start null, so whatever records the call order must create them before adding.
    /// </summary>
    public static List<string> operationEntryList;
    public static List<string> operationRunList;

    /// <summary>
    /// デバフ状態を表示するかどうか
    /// </summary>
    public static bool isDebuffState = false;

    /// <summary>
    /// Use NetworkSimulator for multi-play debug?
    /// </summary>
    public static bool isMultiDebug = true;

    /// <summary>
    /// Set multiMemoria to other than -1 to force it to appear (see SceneMulti.cs)
    /// </summary>
    public static int multiMemoria = -1;

}
