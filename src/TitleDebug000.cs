using UnityEngine;

public class TitleDebug000 : MonoBehaviour
{
	public GameObject gobjMain;
	
	int cnt = 0;
	
	// Use this for initialization
	void Start()
	{
		
		// 初期化
		this.cnt = 0;
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
		// すでにONになっている場合は無処理OK
		if( gobjMain.activeSelf == true )
		{
			return;
		}
		
		
		// 起動から画面が表示されるまでアニメーションにして誤魔化す
		this.cnt++;
		// This counts frames, not time: the main panel appears on the sixth Update while it is
		// hidden.
		if( cnt > 5 )
		{
			gobjMain.SetActive( true );
		}
		
		
	}
	
}
