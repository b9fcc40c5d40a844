using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace MapFormat
{
    /// <summary>
    /// Values are written out by hand, so a new type needs its own number, and end has to move
    /// above it.
    /// </summary>
    public enum MapObjectType : int
    {
        non = 0,
        treasure = 1,
        boss = 2,
        transfer = 3,
        enemy = 4,
        trap = 5,
        start = 6,
        stairway = 7,
        item = 8,
        enemy_d = 9,
        item_d = 10,
        alarm = 11,
        enemy_h = 12,
        treasure_h = 13,
        end = 14,
    }
    /// <summary>
    /// Unnumbered members count up from non = 0: goal is 1, boss 2, monster_house 3 and end 4.
    /// </summary>
    public enum eBlockUseType : int
    {
        non = 0,			// なし
        goal,			// ゴール
        boss,			// ボス
        monster_house,	// モンスターハウス
        end,
    }
    /// <summary>
    /// Since non is -1, blank is 0, floor 1 and nook_right_bottom 13. Adding a member before end
    /// shifts every value after it.
    /// </summary>
    public enum eChipForm : int
    {
        non = -1,
        blank = 0,					// ブランク
        floor,						// 床
        upper,						// 上の壁
        bottom,						// 下の壁
        left,						// 左の壁
        right,						// 右の壁
        corner_left_upper,			// 左上の角の外
        corner_right_upper,			// 右上の角の外
        corner_left_bottom,			// 左下の角の外
        corner_right_bottom,		// 右下の角の外
        nook_left_upper,			// 左上の角の内
        nook_right_upper,			// 右上の角の内
        nook_left_bottom,			// 左下の角の内
        nook_right_bottom,			// 右下の角の内
        end,
    }
    /// <summary>
    /// 敵の行動タイプ
    /// </summary>
    public enum eEnemyMoveType : int
    {
        stop = 0,			// 止まっている
        following,		// 追跡
        patrol,			// 巡回
        random,			// 徘徊
        warp,				// ワープ移動。向いている方向にどこでも移動できる。
        getaway,			// 徘徊 ただし、部屋に入らない。
        initpos,			// 初期位置固定
        end,
    }

    /// <summary>
    /// エネミーワープタイプのステート
    /// </summary>
    public enum eEnemyWarpState : int
    {
        Non = 0,
        Disappear,			//  消えていく演出
        DisappearAnimEnd,
        Appear,			//   現われる演出
        AppearAnimEnd,
    }
    /// <summary>
    /// 罠の状態
    /// </summary>
    public enum eTrapStat : int
    {
        /// <summary>
        /// hidden is 0, so a field that is never assigned reads as hidden, not shown.
        /// </summary>
        hidden = 0,		// ステージ開始時は未発見状態。つまり未表示状態。        
        open,				// 発見済みで作動中。表示状態。
        closed,			// 発見済みで動作停止中。表示状態。
        end,
    }
}
