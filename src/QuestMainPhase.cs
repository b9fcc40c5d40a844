/*
 * Declares QuestMain's private state enums: eMainResultState for the per-turn result machine in
 * Update, eChocoboStat for the Chocobo dungeon sub-machine, and eMainStat, whose value is matched
 * against Exa API result codes.
 */
using UnityEngine;


public partial class QuestMain : MonoBehaviour
{
    //Main用
    private enum eMainResultState
    {
        Start = 0,          //パズル準備
        prayerMultiSet,     //マルチプレイ:祈りとりあえずの追加
        PrayerWait,         //祈り時間
        BattleStartWait,    //バトルスタートからの戦闘開始(敵モーションスタート)まで
        ChocoboMoveWait,    // チョコボ移動中
        FirstActionStart,   //祈り終わったのでフィーバーしているか判定して先攻開始
        FirstActionWait,    //先攻演出中
        TurnNext,           //ターン管理アニメ
        BattleUpdate,       //次ターン準備中
        NextQuestion,       //次の問題
        MessageWait,        //チェーナボイス
        EndlessNext,        //エンドレスの次に進む

        Max
    }

    private enum eMainStat
    {
        /// <summary>
        /// Its value 0 is the Exa API result code on which Update returns without other action.
        /// </summary>
        questionClear = 0,
        max
    }

    private enum eChocoboStat
    {
        floorStartWait = 0,
        battleEndWait,
        expUpdate,
        expWait,
        nextWait,
        turnEndWait,
        itemWait,
        move,
        monsterCheck,
        battleStartWait,
        itemGetWait,
        revivalWait,
        gameOverCheck,
        gameOverWait,
        gameOverEnd,
        phoenixWait,
        escapeWait,
        end,
        max,
    }

}
