using System;
using System.Linq;

/// <summary>
/// オフラインデータの共通処理
/// </summary>
public class OfflineCommon
{
    /// <summary>
    /// クリアした盤面の数
    /// </summary>
    public static int pictClearNum() {
        // Entries without IsClear are skipped.
        return MenuCommon.PlateDataDict.Values.Where(p => p.IsClear).Count();
    }

    /// <summary>
    /// プレイ履歴のある盤面数
    /// </summary>
    public static int pictNum() {
        // Counts every entry, cleared or not, so never below pictClearNum.
        return MenuCommon.PlateDataDict.Count;
    }
}
