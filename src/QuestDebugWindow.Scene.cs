using UnityEngine;

/// <summary>
/// デバッグパネルの部品: 場面に無い欄 (敵の HP/ID 表示、操作履歴、デバフ確認、FPS 表示) を組む
/// </summary>
public partial class QuestDebugWindow : MonoBehaviour
{
	void Awake()
	{
		Transform root = gameObject.transform;

		// 敵 1 体ごとの HP と ID の表示
		if( gobjEnemyHpList == null || gobjEnemyIDList == null )
		{
			gobjEnemyHpList = new GameObject[EnemyController.ENEMY_MAX];
			gobjEnemyIDList = new GameObject[EnemyController.ENEMY_MAX];
			for( int i = 0; i < EnemyController.ENEMY_MAX; ++i )
			{
				gobjEnemyHpList[i] = DebugSceneParts.Child( root, "EnemyHp" + i, typeof(UILabel) );
				gobjEnemyIDList[i] = DebugSceneParts.Child( root, "EnemyID" + i, typeof(UILabel) );
			}
		}

		// 操作履歴 (行の元 2 つと、ワーク値の表示)
		if( IsBlank( gobjOperation ) )
		{
			GameObject op = DebugSceneParts.Hidden( root, "Operation", typeof(QuestDebugOperation) );
			QuestDebugOperation ope = op.GetComponent<QuestDebugOperation>();
			ope.gobjEntryBase = DebugSceneParts.Child( op.transform, "Entry", typeof(UILabel) );
			ope.gobjRunBase = DebugSceneParts.Child( op.transform, "Run", typeof(UILabel) );
			ope.txtWorkList = new UILabel[ResumeData.OPERATION_WORK_MAX];
			for( int i = 0; i < ope.txtWorkList.Length; ++i )
			{
				ope.txtWorkList[i] = DebugSceneParts.Child( op.transform, "Work" + i, typeof(UILabel) ).GetComponent<UILabel>();
			}
			Replace( ref gobjOperation, op );
		}

		// デバフ確認 (ラベルは部品の欄に付く)
		if( IsBlank( gobjDebuff ) )
		{
			Replace( ref gobjDebuff, DebugSceneParts.Hidden( root, "Debuff", typeof(QuestDebugDebuff) ) );
		}

		// FPS 表示
		if( IsBlank( gobjFps ) )
		{
			Replace( ref gobjFps, DebugSceneParts.Hidden( root, "Fps", typeof(UILabel), typeof(FF_FpsScirpt) ) );
		}
	}

	/// <summary>
	/// The panel made beside the quest's main object (a scene object in the editor), driving that
	/// object's OnDebug* handlers; answers the panel's window.
	/// </summary>
	public static GameObject Create( GameObject picrossMain )
	{
		QuestDebugWindow panel = new GameObject( "QuestDebugWindow" ).AddComponent<QuestDebugWindow>();
		panel.transform.parent = picrossMain.transform.parent;
		panel.gobjPicrossMain = picrossMain;
		return panel.gobjWindow;
	}

	private static bool IsBlank( GameObject obj )
	{
		return obj == null || obj.isPlaceholder;
	}

	// 仮の欄を作った部品に替えて、部品を動かし始める
	private static void Replace( ref GameObject field, GameObject obj )
	{
		if( field != null ) Destroy( field );
		field = obj;
		obj.SetActive( true );
	}
}
