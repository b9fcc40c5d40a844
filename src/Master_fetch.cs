/*
 * Copies master tables from a server response into the static MasterData store, one coroutine step
 * per download phase. resLoadUpdate switches on downloadPhase, and each phase walks a fixed run of
 * named tables: it reads a table's rows from retData through analyzeReturnData, builds typed
 * records column by column, and stores them as MasterData dictionaries, lists or single objects. A
 * table is rebuilt only when its MasterData slot is still null or the response carries its key, so
 * tables the response leaves out keep the copy already held. After each table downloadCount grows
 * by one and the loading gauge gets downloadCount over the target count. At the end of a phase the
 * coroutine either finishes the load or hands the next phase number to downloadScript. Several
 * later tables look up entries built earlier, so the order of phases and of blocks inside a phase
 * matters.
 */
using UnityEngine;

using System.Collections;
using System.Text;

using System.Collections.Generic;

public partial class Master_fetch : API_ActionBase {
	/// <summary>
	/// Coroutine for one download phase. Unity resumes it after each yield, and a yield follows
	/// each table that produced rows, so a long phase spreads over several frames and the gauge can
	/// redraw between tables. Tables whose rows come back null do not yield, so several can run in
	/// the same frame. All work goes to static MasterData members and to the downloadCount,
	/// downloadScript, retData and isFinish members, so the caller must have filled retData before
	/// starting it. The last step either finishes the load or asks downloadScript to start the next
	/// phase, and cleanup runs in both cases.
	/// </summary>
	IEnumerator resLoadUpdate()
	{
	// Denominator for every gauge update below. With 40 target tables, after the tenth counted
	// block the gauge gets 10/40 = 0.25. When SaveTargetList is empty the value is 1, and the
	// gauge then receives the raw count, for example 3/1 = 3.0.
	int allCount = Mathf.Max( MasterData.SaveTargetList.Count, 1 );	// ゼロ除算を防止
		// Phases 0 to 4 are handled. Any other downloadPhase skips every table and goes straight
		// to the finish-or-continue step after the switch, which still bumps the phase by one or
		// finishes.
		switch(this.downloadPhase)
		{
// マスタファイル読み込み
		case 0: 
			// resData is declared in this case section but is in scope for the whole switch block.
			// Because the initializer only runs when phase 0 is taken, each later case sets it to
			// null before first use so the compiler sees it as assigned.
			string[][] resData = null;
			// Rule used by most blocks: rebuild when nothing is cached yet or when the response
			// names this table. If the key is absent and a dictionary already exists, the cached
			// rows stay untouched and only the gauge moves on.
			if( MasterData.AssetData == null || this.retData.ContainsKey( "m_asset" ) )
			{
				// The fresh dictionary is put in place before parsing. If analyzeReturnData then
				// returns null, the table stays empty rather than keeping old rows. Dictionary.Add
				// throws ArgumentException on a repeated key, so each row in the response must
				// carry a distinct Id.
				MasterData.AssetData = new Dictionary<int, m_asset>();
				if ((resData = analyzeReturnData("m_asset")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					// Column layout: 0 id, 1 os, 2 version, 3 location, 4 day, 5 name, 6
					// first-loading flag. Convert.ToInt32 on a non-numeric string throws
					// FormatException, which aborts the coroutine at that row.
					foreach(string[] data in resData)
					{
						m_asset m = new m_asset();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Os = System.Convert.ToInt32(data[1]);
						m.AssetVersion = System.Convert.ToInt32(data[2])+1;	// ミニマム版では+1
						m.AssetRocation = System.Convert.ToString(data[3]);
						m.AssetDay = System.Convert.ToString(data[4]);
						m.AssetName = System.Convert.ToString(data[5]);
						m.FirstLoading = System.Convert.ToInt32(data[6]);
						
						MasterData.AssetData.Add(m.Id, m);

						Utility.Log("--------------------------------------------->"+m.AssetName);
					}
					Utility.Log("AssetData:" + MasterData.AssetData.Count);
					yield return null;
				}
			}

			// Each counted table moves the gauge one step whether it was rebuilt, skipped or
			// empty, so progress depends only on how many blocks have run, not on how many rows
			// arrived.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// The R quest rows have a shorter layout than the S rows below; both produce m_quest
			// records, in separate dictionaries keyed by Qid.
			if( MasterData.QuestRData == null || this.retData.ContainsKey( "m_quest_r" ) )
			{
				MasterData.QuestRData = new Dictionary<int, m_quest>();
				if ((resData = analyzeReturnData("m_quest_r")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_quest m = new m_quest();
						// Columns 0 to 9 are shared with the S layout. Columns 10 to 14 differ:
						// here 10 is difficulty, 11 and 12 are the rank bounds, 13 the detail text
						// and 14 the banner id.
						m.Qid = System.Convert.ToInt32(data[0]);
						m.Gid = System.Convert.ToInt32(data[1]);
						
						m.Lv = System.Convert.ToInt32(data[2]);
						m.GTitle = System.Convert.ToString(data[3]);
						m.QTitle = System.Convert.ToString(data[4]);
						m.Script = System.Convert.ToString(data[5]);	
						m.Stamina = System.Convert.ToInt32(data[6]);
						m.UserExp = System.Convert.ToInt32(data[7]);	
						m.PicDifficulty =  System.Convert.ToInt32(data[8]);		

						m.Bgm = System.Convert.ToInt32(data[9]);	

						m.LimitedType = 0; // ミニマムマスタ用の情報なので、とりあえず0の通常クエストにする
						m.LimitedStart = null;
						m.LimitedEnd = null;
						m.FullOpen = 0;

						m.Difficulty = System.Convert.ToInt32(data[10]);

						// DetailText comes from column 13 even though it is assigned before the
						// rank bounds in columns 11 and 12; the column numbers, not the order of
						// the statements, define the layout.
						m.DetailText = System.Convert.ToString(data[13]);
						m.LowerLimitRank = System.Convert.ToInt32(data[11]); 
						m.UpperLimitRank = System.Convert.ToInt32(data[12]);

						// Round is derived from the shape of the Script string. With brackets,
						// "[1],[2],[3]" splits on "]," into "[1", "[2", "[3]", three parts, so
						// Round is 2. With parentheses, "(1,2,3),(4,5,6)" splits on "),(" and the
						// first piece "(1,2,3" gives three comma parts, so Round is 2. Otherwise
						// "1,2,3" gives three parts and Round 2. An empty or null Script gives
						// Round 1.
						if( !string.IsNullOrEmpty( m.Script ) )
						{
							// The start value 1 is always replaced by one of the three branches
							// below; it only keeps the compiler satisfied that num is assigned.
							int num = 1;
							if( m.Script.IndexOf( "[" ) != -1 ) 
							{
								num = m.Script.Split(new string[]{ "]," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}else if( m.Script.IndexOf( "(" ) != -1 )
							{
								string[] tmp = m.Script.Split(new string[]{ "),(" }, System.StringSplitOptions.RemoveEmptyEntries);
								num = tmp[0].Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}else{
								num = m.Script.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}

							m.Round = num;
						}else{
							m.Round = 1;
						}

						m.BannerID = System.Convert.ToInt32(data[14]);
						// Priority is fixed at 0 for R quests; only the S layout reads it from the
						// response, at column 26.
						m.Priority = 0; 

						MasterData.QuestRData.Add(m.Qid, m);

					}
					Utility.Log("QuestRMaster:" + MasterData.QuestRData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// S quests carry the full record: limited period, opening and closing conditions,
			// clear limits, Gil settings and multiplayer fields, in 34 columns (0 to 33).
			if( MasterData.QuestSData == null || this.retData.ContainsKey( "m_quest_s" ) )
			{
				MasterData.QuestSData = new Dictionary<int, m_quest>();
				if ((resData = analyzeReturnData("m_quest_s")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_quest m = new m_quest();
						m.Qid = System.Convert.ToInt32(data[0]);
						m.Gid = System.Convert.ToInt32(data[1]);
						
						m.Lv = System.Convert.ToInt32(data[2]);
						m.GTitle = System.Convert.ToString(data[3]);
						m.QTitle = System.Convert.ToString(data[4]);
						m.Script = System.Convert.ToString(data[5]);	
						m.Stamina = System.Convert.ToInt32(data[6]);
						m.UserExp = System.Convert.ToInt32(data[7]);	
						m.PicDifficulty =  System.Convert.ToInt32(data[8]);		

						m.Bgm = System.Convert.ToInt32(data[9]);
						// LimitedType decides whether columns 11 and 12 are read as dates. Only
						// the TimeLimited and Gil types of MasterData.SpecialQuestLimitedType fill
						// LimitedStart and LimitedEnd; for any other type both stay null even if
						// the columns hold text.
						m.LimitedType =  System.Convert.ToInt32(data[10]);
						if( m.LimitedType == (int)MasterData.SpecialQuestLimitedType.TimeLimited ||
							m.LimitedType == (int)MasterData.SpecialQuestLimitedType.Gil )
						{
							System.DateTime tmp;
							// DateTime.TryParse uses the current culture. A blank or unparsable
							// column yields null rather than throwing, so a quest can have a start
							// with no end or the reverse.
							if( System.DateTime.TryParse( System.Convert.ToString( data[11] ), out tmp ) )
							{
								m.LimitedStart = tmp;
							}else{
								m.LimitedStart = null;
							}

							if( System.DateTime.TryParse( System.Convert.ToString( data[12] ), out tmp ) )
							{
								m.LimitedEnd = tmp;
							}else{
								m.LimitedEnd = null;
							}
						}else{
							m.LimitedStart = null;
							m.LimitedEnd = null;
						}


						m.FullOpen = System.Convert.ToInt32(data[13]);
						m.Difficulty = System.Convert.ToInt32(data[14]);

						m.DetailText = System.Convert.ToString(data[15]);
						m.LowerLimitRank = System.Convert.ToInt32(data[16]); 
						m.UpperLimitRank = System.Convert.ToInt32(data[17]);

						// Same Round derivation as for R quests: brackets split on "],",
						// parentheses count commas in the first group, otherwise plain commas, and
						// an empty Script gives 1.
						if( !string.IsNullOrEmpty( m.Script ) )
						{
							int num = 1;
							if( m.Script.IndexOf( "[" ) != -1 ) 
							{
								num = m.Script.Split(new string[]{ "]," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}else if( m.Script.IndexOf( "(" ) != -1 )
							{
								string[] tmp = m.Script.Split(new string[]{ "),(" }, System.StringSplitOptions.RemoveEmptyEntries);
								num = tmp[0].Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}else{
								num = m.Script.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries).Length - 1;
							}

							
							m.Round = num;
						}else{
							m.Round = 1;
						}


						// Columns 18 to 21 are comma-separated quest id lists for the open-AND,
						// open-OR, close-AND and close-OR conditions. Empty entries are dropped,
						// so "12,,15" gives [12, 15]; an empty column leaves the list as the
						// constructor made it.
						if( !string.IsNullOrEmpty( System.Convert.ToString( data[18] )  ) )
						{
							string[] strs = System.Convert.ToString( data[18] ).Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string str in strs )
							{
								// Each piece must be an integer; a stray space-only or non-numeric
								// piece makes Convert.ToInt32 throw and stops the whole load.
								m.QuestOpenAND.Add( System.Convert.ToInt32( str ) );
							}

						}
						if( !string.IsNullOrEmpty( System.Convert.ToString( data[19] )  ) )
						{
							string[] strs = System.Convert.ToString( data[19] ).Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string str in strs )
							{
								m.QuestOpenOR.Add( System.Convert.ToInt32( str ) );
							}
						}

						if( !string.IsNullOrEmpty( System.Convert.ToString( data[20] )  ) )
						{
							string[] strs = System.Convert.ToString( data[20] ).Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string str in strs )
							{
								m.QuestCloseAND.Add( System.Convert.ToInt32( str ) );
							}

						}
						if( !string.IsNullOrEmpty( System.Convert.ToString( data[21] )  ) )
						{
							string[] strs = System.Convert.ToString( data[21] ).Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string str in strs )
							{
								m.QuestCloseOR.Add( System.Convert.ToInt32( str ) );
							}
						}

						m.ClearNumLimit = System.Convert.ToInt32(data[22]);
						// Only the exact value 1 marks a one-day quest; 0, 2 or any other value
						// gives false.
						m.OneDayQuest = System.Convert.ToInt32(data[23]) == 1;
						m.CollaboID = System.Convert.ToInt32(data[24]);

						m.BannerID = System.Convert.ToInt32(data[25]);
						m.Priority = System.Convert.ToInt32(data[26]); 

						// Columns 27 to 33 are Gil cost, minutes, Gil rank, multiplayer count,
						// hate level, detail banner id and a free-form Option string kept as text.
						m.Gil = System.Convert.ToInt32(data[27]);
						m.Minutes = System.Convert.ToInt32(data[28]);

						m.GilRank = System.Convert.ToInt32(data[29]);
						m.MultiPlayerNum = System.Convert.ToInt32(data[30]);
						m.MultiHateLv = System.Convert.ToInt32(data[31]);
						m.DetailBannerID = System.Convert.ToInt32(data[32]);
						m.Option = System.Convert.ToString(data[33]);
						
						MasterData.QuestSData.Add(m.Qid, m);

					}
					Utility.Log("QuestSMaster:" + MasterData.QuestSData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitCharacterData == null || this.retData.ContainsKey( "m_unit_character" ) )
			{
				// Character master with 57 columns (0 to 56). Column order in the response does
				// not follow the statement order below: column 36 is read near the end for Female,
				// after column 42.
				MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
				if ((resData = analyzeReturnData("m_unit_character")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_character m = new m_unit_character();
						m.Id = System.Convert.ToInt32(data[0]);
						m.DispId = System.Convert.ToInt32(data[1]);
						m.Name = System.Convert.ToString(data[2]);
						
						m.Cid = System.Convert.ToInt32(data[3]);
						m.Gid = System.Convert.ToInt32(data[4]);
						
						m.Rare = System.Convert.ToInt32(data[5]);
						m.Hp = System.Convert.ToInt32(data[6]);	
						m.Str =  System.Convert.ToInt32(data[7]);		
						m.Agi = System.Convert.ToInt32(data[8]);		

						m.Int = System.Convert.ToInt32(data[9]);	
						m.Luk = System.Convert.ToInt32(data[10]);	
						// The Up* growth values and the multiplier columns are parsed as floats
						// with Convert.ToSingle, which follows the current culture's decimal
						// separator.
						m.UpHp = System.Convert.ToSingle(data[11]);	

						m.UpStr = System.Convert.ToSingle(data[12]);	
						m.UpAgi = System.Convert.ToSingle(data[13]);	
						m.UpInt = System.Convert.ToSingle(data[14]);	

						m.UpLuk = System.Convert.ToSingle(data[15]);	
						m.MergeLv = System.Convert.ToInt32(data[16]);	
						m.LimitLv = System.Convert.ToInt32(data[17]);	

						m.ExpId = System.Convert.ToInt32(data[18]);	
						m.StrMul = System.Convert.ToSingle(data[19]);	
						m.IntMul = System.Convert.ToSingle(data[20]);	
						
						m.DefWeapon = System.Convert.ToInt32(data[21]);	
						m.BaseExp = System.Convert.ToInt32(data[22]);	

						m.IntAttackMul = System.Convert.ToSingle(data[23]);
						m.IntRecoveryMul = System.Convert.ToSingle(data[24]);
						m.IntSummonMul = System.Convert.ToSingle(data[25]);	

						m.SellPrice = System.Convert.ToInt32(data[26]);	

						// The list is emptied before filling so the record holds exactly the ids
						// from this row, whatever the constructor put in it.
						m.StrWeapon.Clear();

						// Columns 27 and 28 are split on commas without dropping empty pieces, so
						// "3,5" gives [3, 5] but "3," yields an empty piece and
						// Convert.ToInt32("") throws FormatException. An empty column adds
						// nothing.
						string strW = System.Convert.ToString(data[27]);
						if( !string.IsNullOrEmpty( strW ) )
						{
							string[] strArStrW = strW.Split(',');
							foreach(string str in strArStrW) m.StrWeapon.Add(System.Convert.ToInt32(str));
						}

						m.StrEquip.Clear();
						string strE = System.Convert.ToString(data[28]);
						if( !string.IsNullOrEmpty( strE ) )
						{
							string[] strArStrE = strE.Split(',');
							foreach(string str in strArStrE) m.StrEquip.Add(System.Convert.ToInt32(str));
						}

						m.SkillID = System.Convert.ToInt32(data[29]);	
						m.PlanSkillID = System.Convert.ToInt32(data[30]);	
				
						m.RemSkillID.Clear();
						
						string strG = System.Convert.ToString(data[31]);
						// Column 31 treats the single value "0" the same as an empty column,
						// meaning no extra skill ids; "0,4" is not caught by this test and adds
						// both 0 and 4.
						if (!string.IsNullOrEmpty(strG) && (strG != "0")) {
							string[] strArStrG = strG.Split(',');
							foreach (string str in strArStrG) m.RemSkillID.Add(System.Convert.ToInt32(str));
						}
				
						// Any nonzero value in column 32 marks the character as premium, unlike
						// the flags below that test for exactly 1.
						if(System.Convert.ToInt32(data[32]) == 0) {
							m.IsPremium = false;
						} else {
							m.IsPremium = true;
						}

						m.GradeAttack = System.Convert.ToSingle(data[33]);
						m.GradeRecovery = System.Convert.ToSingle(data[34]);
						m.GradeSummon = System.Convert.ToSingle(data[35]);
						
						m.Selease = System.Convert.ToInt32(data[37]);
						m.LeaderSkillID = System.Convert.ToInt32(data[38]);
						m.OverFusionLimit = System.Convert.ToInt32(data[39]);
						m.MaterialInfo = System.Convert.ToString(data[40]);

						m.IsOverFusionWildcard = System.Convert.ToInt32(data[41]) == 1;
						m.StateType = System.Convert.ToInt32(data[42]);
						// Female comes from column 36 and Male from column 43; both are true only
						// for the value 1, so a row can set both, one or neither.
						m.Female = System.Convert.ToInt32(data[36]) == 1;
						m.Male = System.Convert.ToInt32(data[43]) == 1;
						m.PlusHp = System.Convert.ToInt32(data[44]);
						m.PlusStr = System.Convert.ToInt32(data[45]);
						m.PlusInt = System.Convert.ToInt32(data[46]);
						m.PlusAgi = System.Convert.ToInt32(data[47]);
						m.PlusLuk = System.Convert.ToInt32(data[48]);
						m.Grade = System.Convert.ToInt32(data[49]);
						m.FusionLimits = System.Convert.ToInt32(data[50]);
						m.LvUpNoFusion = System.Convert.ToInt32(data[51]) == 1;
						m.Kind = System.Convert.ToInt32(data[52]);
						m.PlusOverFusion = System.Convert.ToInt32(data[53]);
						// MogPoint is not taken from the response; every character built here
						// starts at 0.
						m.MogPoint = 0;
						// Column 55 marks unsellable characters and column 56 marks characters
						// usable as over-limit material; both are true only for the value 1.
						m.Unsellable =  System.Convert.ToInt32(data[55]) == 1;
						m.IsPlusOverLimitMaterial =  System.Convert.ToInt32(data[56]) == 1;
						
						// The character id from column 0 is the key; later blocks look up this
						// dictionary, for example the over-limit material filter in phase 4.
						MasterData.UnitCharacterData.Add(m.Id, m);
					}

					Utility.Log("UnitCharacterData:" + MasterData.UnitCharacterData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.SeriesData == null || this.retData.ContainsKey( "m_series" ) )
			{
				// Series rows map an id to a group and a position number inside that group.
				MasterData.SeriesData = new Dictionary<int, m_series>();
				if ((resData = analyzeReturnData("m_series")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_series m = new m_series();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Group = System.Convert.ToInt32(data[1]);
						m.No = System.Convert.ToInt32(data[2]);
						
						MasterData.SeriesData.Add(m.Id, m);
					}

					Utility.Log("SeriesData:" + MasterData.SeriesData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			// End of phase 0: five tables have been counted. Control falls to the
			// finish-or-continue step after the switch.
			break;

// 武器マスタ取得
		case 1: 
			// Reset needed because the resData declaration in phase 0 does not run when this case
			// is entered directly.
			resData = null;
			if( MasterData.UnitWeaponData == null || this.retData.ContainsKey( "m_unit_weapon" ) )
			{
				// Weapon master. Later blocks in phases 2 and 4 attach extra data to these same
				// records (limit break, destroyer, bonus, kill-count flag, JS status), so
				// rebuilding this dictionary without those tables in the same response leaves the
				// new records without the extras.
				MasterData.UnitWeaponData = new Dictionary<int, m_unit_weapon>();
				if ((resData = analyzeReturnData("m_unit_weapon")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_weapon m = new m_unit_weapon();
						m.Id = System.Convert.ToInt32(data[0]);
						m.DispId = System.Convert.ToInt32(data[1]);
						m.Name = System.Convert.ToString(data[2]);
						
						m.Gid = System.Convert.ToInt32(data[3]);
						
						m.Rare = System.Convert.ToInt32(data[4]);
						m.Kind = System.Convert.ToInt32(data[5]);
						m.Hp = System.Convert.ToInt32(data[6]);
						m.Str = System.Convert.ToInt32(data[7]);
						m.Agi = System.Convert.ToInt32(data[8]);
						m.Int = System.Convert.ToInt32(data[9]);
						m.Luk = System.Convert.ToInt32(data[10]);
						m.Def = System.Convert.ToInt32(data[11]);
						// Magic defence comes from column 45, far from the other defence value in
						// column 11; the remaining stats run in order from column 6.
						m.Mdef = System.Convert.ToInt32(data[45]);
						m.Attr1 = System.Convert.ToInt32(data[12]);
						// Only logs the names of weapons whose first attribute value is positive;
						// the record itself is not changed.
						if( m.Attr1 > 0 ) 
						{
							Utility.Log(m.Name);
						}
						m.Attr2 = System.Convert.ToInt32(data[13]);
						m.Attr3 = System.Convert.ToInt32(data[14]);
						m.Attr4 = System.Convert.ToInt32(data[15]);
						m.Attr5 = System.Convert.ToInt32(data[16]);
						m.Attr6 = System.Convert.ToInt32(data[17]);
						m.AttrFly = System.Convert.ToInt32(data[18]);
						m.UpHp = System.Convert.ToSingle(data[19]);
						m.UpStr = System.Convert.ToSingle(data[20]);
						m.UpAgi = System.Convert.ToSingle(data[21]);
						m.UpInt = System.Convert.ToSingle(data[22]);
						m.UpLuk = System.Convert.ToSingle(data[23]);
						m.UpDef = System.Convert.ToSingle(data[24]);
						m.LimitLv = System.Convert.ToInt32(data[25]);
						m.ExpId = System.Convert.ToInt32(data[26]);
						m.BaseExp = System.Convert.ToInt32(data[27]);
						m.Limits = System.Convert.ToInt32(data[28]);
						m.ActGrp = System.Convert.ToInt32(data[29]);
						m.SellPrice = System.Convert.ToInt32(data[30]);
						
						// Three alchemy element slots are stored as parallel lists: index 0 uses
						// columns 31 to 33, index 1 columns 34 to 36 and index 2 columns 37 to 39,
						// each as type, level and coefficient.
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[31]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[32]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[33]) );
						
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[34]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[35]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[36]) );
						
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[37]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[38]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[39]) );
						
						m.Attr7 = System.Convert.ToInt32(data[40]);
						m.Attr8 = System.Convert.ToInt32(data[41]);
						m.AtkAddition = System.Convert.ToInt32(data[42]);
						m.DamageType = System.Convert.ToInt32(data[43]);
						// Column 44 is the magic boost flag and column 47 the treasure flag; both
						// are true only for the value 1. Column 46 holds the extra rarity.
						m.MagicBoost = System.Convert.ToInt32(data[44]) == 1;
						m.ExRare = System.Convert.ToInt32(data[46]);
						m.Treasure = System.Convert.ToInt32(data[47]) == 1 ;
						m.Info = System.Convert.ToString(data[48]);
						
						m.Critical = System.Convert.ToInt32(data[49]);
						m.Avoid = System.Convert.ToInt32(data[50]);
						m.GilgameshExp = System.Convert.ToInt32(data[51]);
						m.GilgameshExpBonus = System.Convert.ToInt32(data[52]);
						
						// SortLv from column 53 is the last field read; the record is then stored
						// under its column 0 id.
						m.SortLv = System.Convert.ToInt32(data[53]);
						
						MasterData.UnitWeaponData.Add(m.Id, m);

					}

					Utility.Log("UnitWeaponData:" + MasterData.UnitWeaponData.Count);
					yield return null;
				}
			}
// 楽器マスタ取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitInstrumentData == null || this.retData.ContainsKey( "m_unit_instrument" ) )
			{
				// Instrument rows give flat stats per weapon id and level, plus an optional
				// element table decoded from column 10.
				MasterData.UnitInstrumentData = new Dictionary<int, m_unit_instrument>();
				if ((resData = analyzeReturnData("m_unit_instrument")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_instrument m = new m_unit_instrument();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Wid = System.Convert.ToInt32(data[1]);
						m.Lv = System.Convert.ToInt32(data[2]);
						m.Str = System.Convert.ToInt32(data[3]);
						m.Intr = System.Convert.ToInt32(data[4]);
						m.Agi = System.Convert.ToInt32(data[5]);
						m.Luk = System.Convert.ToInt32(data[6]);
						m.Def = System.Convert.ToInt32(data[7]);
						m.Mdef = System.Convert.ToInt32(data[8]);
						m.Rec = System.Convert.ToInt32(data[9]);
						
						// Eight element slots, index 0 to 7. Values not named in column 10 stay 0.
						m.Element = new int[ 8 ];
						for( int i = 0 ; i < 6; i ++ )
						{
							m.Element [ i ] = 0;
						}
						
						// Column 10 holds index,value pairs. "2,30,5,10" sets Element[2] to 30 and
						// Element[5] to 10. A string with fewer than two pieces, such as "3", sets
						// nothing. The pieces must come in complete pairs and each index must be
						// between 0 and 7, since an odd count reads past the split array and a
						// larger index is outside the eight-slot array.
						string dt = System.Convert.ToString(data[10]);
						if( dt != string.Empty )
						{
							string[] eret =dt.Split(',');
							if( eret.Length >= 2 )
							{
								for( int i = 0 ; i < eret.Length; i+=2 )
								{
									int numm = int.Parse( eret[ i ] );
									m.Element[ numm ] = int.Parse( eret[ i + 1 ] );
								}
							}
						}
						
						// Column 11 is read after the element table; the instrument is keyed by
						// its column 0 id, not by the weapon id in column 1.
						m.Smn = System.Convert.ToInt32(data[11] );
						MasterData.UnitInstrumentData.Add(m.Id, m);

					}

					Utility.Log("UnitInstrumentData:" + MasterData.UnitInstrumentData.Count);
					yield return null;
				}
			}
// UnitAuraData取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitAuraData == null || this.retData.ContainsKey( "m_unit_aura" ) )
			{
				// Aura rows map an id to an aura id, a level and one parameter.
				MasterData.UnitAuraData = new Dictionary<int, m_unit_aura>();
				if ((resData = analyzeReturnData("m_unit_aura")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_aura m = new m_unit_aura();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Aid = System.Convert.ToInt32(data[1]);
						m.Lv = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						MasterData.UnitAuraData.Add(m.Id, m);
					}
					Utility.Log("UnitAuraData:" + MasterData.UnitAuraData.Count);
					yield return null;
				}
			}
// UnitAuraCurtainData取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitAuraCurtainData == null || this.retData.ContainsKey( "m_unit_aura_curtain" ) )
			{
				// The curtain table reuses the m_unit_aura record and layout but is stored in its
				// own dictionary, so ids may repeat between the two tables.
				MasterData.UnitAuraCurtainData = new Dictionary<int, m_unit_aura>();
				if ((resData = analyzeReturnData("m_unit_aura_curtain")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_aura m = new m_unit_aura();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Aid = System.Convert.ToInt32(data[1]);
						m.Lv = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						MasterData.UnitAuraCurtainData.Add(m.Id, m);
					}
					Utility.Log("UnitAuraCurtainData:" + MasterData.UnitAuraCurtainData.Count);
					yield return null;
				}
			}
// UnitThrowData取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitThrowData == null || this.retData.ContainsKey( "m_unit_throw" ) )
			{
				// Throw rows carry a name and three integer rates. Unlike most blocks this one has
				// no trailing comment on the parse line, but it follows the same null-or-key rule.
				MasterData.UnitThrowData = new Dictionary<int, m_unit_throw>();
				if ((resData = analyzeReturnData("m_unit_throw")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_throw m = new m_unit_throw();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.InvocRate = System.Convert.ToInt32(data[2]);
						m.DamageRate = System.Convert.ToInt32(data[3]);
						m.StatusRate = System.Convert.ToInt32(data[4]);
						MasterData.UnitThrowData.Add(m.Id, m);
					}
					Utility.Log("UnitThrowData:" + MasterData.UnitThrowData.Count);
					yield return null;
				}
			}
// UnitSlotData取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitSlotData == null || this.retData.ContainsKey( "m_unit_slot" ) )
			{
				// Slot rows carry a name, a rate, a parameter and two further rates. The premium
				// slot table in phase 2 reuses the same record type and column layout.
				MasterData.UnitSlotData = new Dictionary<int, m_unit_slot>();
				if ((resData = analyzeReturnData("m_unit_slot")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_slot m = new m_unit_slot();

						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.Rate = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						m.Rate2 =System.Convert.ToInt32(data[4]);
						m.Rate3 =System.Convert.ToInt32(data[5]);
						MasterData.UnitSlotData.Add(m.Id, m);
					}
					Utility.Log("UnitSlotData:" + MasterData.UnitSlotData.Count);
					yield return null;
				}
			}
// UnitPreparationData取得
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitPreparationData == null || this.retData.ContainsKey( "m_unit_preparation" ) )
			{
				// Preparation rows map an id to one integer parameter and one float coefficient.
				MasterData.UnitPreparationData = new Dictionary<int, m_unit_preparation>();
				if ((resData = analyzeReturnData("m_unit_preparation")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_preparation m = new m_unit_preparation();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Param = System.Convert.ToInt32(data[1]);
						m.Coefficient = System.Convert.ToSingle(data[2]);
						MasterData.UnitPreparationData.Add(m.Id, m);
					}

					Utility.Log("UnitPreparationData:" + MasterData.UnitPreparationData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			// End of phase 1: eight tables have been counted, and the next step is chosen after
			// the switch.
			break;

		case 2: 
			// Phase 2 holds most of the tables, from memento bonuses through ability options; its
			// blocks follow the same rebuild rule and gauge step.
			resData = null;
			
			if( MasterData.UnitAbilityMementoBonusData == null || this.retData.ContainsKey( "m_unit_ability_memento_bonus" ) )
			{
				// Memento bonus rows have 22 columns (0 to 21): id, owner id, memento, flat stats,
				// damage up/down, float multipliers for strength, white, black and summon, then
				// evasion, critical, physical and magic up, heal rate and a limit.
				MasterData.UnitAbilityMementoBonusData = new Dictionary<int, m_unit_ability_memento_bonus>();
				if ((resData = analyzeReturnData("m_unit_ability_memento_bonus")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability_memento_bonus m = new m_unit_ability_memento_bonus();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Iid = System.Convert.ToInt32(data[1]);
						m.Memento = System.Convert.ToInt32(data[2]);
						m.Str = System.Convert.ToInt32(data[3]);
						m.Agi = System.Convert.ToInt32(data[4]);
						m.Inte = System.Convert.ToInt32(data[5]);
						m.Luk = System.Convert.ToInt32(data[6]);
						m.Def = System.Convert.ToInt32(data[7]);
						m.Mdef = System.Convert.ToInt32(data[8]);
						m.DamageUp = System.Convert.ToInt32(data[9]);
						m.DamageDown = System.Convert.ToInt32(data[10]);
						m.StrMul = System.Convert.ToSingle(data[11]);
						m.WhiteMul = System.Convert.ToSingle(data[12]);
						m.WhiteStar = System.Convert.ToInt32(data[13]);
						m.BlackMul = System.Convert.ToSingle(data[14]);
						m.SummonMul = System.Convert.ToSingle(data[15]);
						m.Evasion = System.Convert.ToInt32(data[16]);
						m.Critical = System.Convert.ToInt32(data[17]);
						m.PhysicalUp = System.Convert.ToInt32(data[18]);
						m.MagicUp = System.Convert.ToInt32(data[19]);
						m.HealRate = System.Convert.ToInt32(data[20]);
						m.Limit = System.Convert.ToInt32(data[21]);
						
						MasterData.UnitAbilityMementoBonusData.Add(m.Id, m);
					}

					Utility.Log("UnitAbilityMementoBonusData:" + MasterData.UnitAbilityMementoBonusData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitWeaponMementoBonusData == null || this.retData.ContainsKey( "m_unit_weapon_memento_bonus" ) )
			{
				// The weapon memento bonus table reuses the ability memento record and the same
				// 22-column layout, stored in a separate dictionary.
				MasterData.UnitWeaponMementoBonusData = new Dictionary<int, m_unit_ability_memento_bonus>();
				if ((resData = analyzeReturnData("m_unit_weapon_memento_bonus")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability_memento_bonus m = new m_unit_ability_memento_bonus();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Iid = System.Convert.ToInt32(data[1]);
						m.Memento = System.Convert.ToInt32(data[2]);
						m.Str = System.Convert.ToInt32(data[3]);
						m.Agi = System.Convert.ToInt32(data[4]);
						m.Inte = System.Convert.ToInt32(data[5]);
						m.Luk = System.Convert.ToInt32(data[6]);
						m.Def = System.Convert.ToInt32(data[7]);
						m.Mdef = System.Convert.ToInt32(data[8]);
						m.DamageUp = System.Convert.ToInt32(data[9]);
						m.DamageDown = System.Convert.ToInt32(data[10]);
						m.StrMul = System.Convert.ToSingle(data[11]);
						m.WhiteMul = System.Convert.ToSingle(data[12]);
						m.WhiteStar = System.Convert.ToInt32(data[13]);
						m.BlackMul = System.Convert.ToSingle(data[14]);
						m.SummonMul = System.Convert.ToSingle(data[15]);
						m.Evasion = System.Convert.ToInt32(data[16]);
						m.Critical = System.Convert.ToInt32(data[17]);
						m.PhysicalUp = System.Convert.ToInt32(data[18]);
						m.MagicUp = System.Convert.ToInt32(data[19]);
						m.HealRate = System.Convert.ToInt32(data[20]);
						m.Limit = System.Convert.ToInt32(data[21]);

						MasterData.UnitWeaponMementoBonusData.Add(m.Id, m);
					}

					Utility.Log("UnitWeaponMementoBonusData:" + MasterData.UnitWeaponMementoBonusData.Count);
					yield return null;
				}
			}
//battle_monster_position
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.BattleMonsterPositionData == null || this.retData.ContainsKey( "m_battle_monster_position" ) )
			{
				// Monster positions map an id to integer X and Y values.
				MasterData.BattleMonsterPositionData = new Dictionary<int, m_battle_monster_position>();
				if ((resData = analyzeReturnData("m_battle_monster_position")) != null)
				{
					foreach(string[] data in resData)
					{
						m_battle_monster_position m = new m_battle_monster_position();
						m.Id = System.Convert.ToInt32(data[0]);
						m.PosX = System.Convert.ToInt32(data[1]);
						m.PosY = System.Convert.ToInt32(data[2]);

						MasterData.BattleMonsterPositionData.Add(m.Id, m);
					}

					Utility.Log("BattleMonsterPositionData:" + MasterData.BattleMonsterPositionData.Count);
					yield return null;
				}
			}
//battle_break_gauge
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.BattleBreakGaugeData == null || this.retData.ContainsKey( "m_battle_break_gauge" ) )
			{
				// A single object, not a dictionary. If the table is rebuilt but returns no rows,
				// an all-default object stays in place. When several rows arrive each one replaces
				// the previous object, so only the last row is kept.
				MasterData.BattleBreakGaugeData = new m_battle_break_gauge();
				if ((resData = analyzeReturnData("m_battle_break_gauge")) != null)
				{
					foreach(string[] data in resData)
					{
						m_battle_break_gauge m = new m_battle_break_gauge();
						m.Id = System.Convert.ToInt32(data[0]);
						m.StartRate = System.Convert.ToInt32(data[1]);
						m.BreakTime = System.Convert.ToSingle(data[2]);
						m.DownSpeed = System.Convert.ToSingle(data[3]);
						m.MagicBonus = System.Convert.ToInt32(data[4]);
						m.HealBonus = System.Convert.ToInt32(data[5]);
						m.SummonBonus = System.Convert.ToInt32(data[6]);
						m.SummonInt = System.Convert.ToInt32(data[7]);

						MasterData.BattleBreakGaugeData = m;
					}
					// This block and several others that store single objects or premium tables do
					// not log a count, but they still yield once after rows arrive.
					yield return null;
				}
			}
//premium_gauge
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.PremiumGaugeData == null || this.retData.ContainsKey( "m_premium_gauge" ) )
			{
				// Premium gauge rows hold four point/time steps, read from columns 1 to 8 as
				// alternating point and time values.
				MasterData.PremiumGaugeData = new Dictionary<int, m_premium_gauge>();
				if ((resData = analyzeReturnData("m_premium_gauge")) != null)
				{
					foreach(string[] data in resData)
					{
					
						m_premium_gauge m = new m_premium_gauge();
						
						// Both arrays are created per row with four slots, so step k takes point
						// from column 1+2k and time from column 2+2k; step 2, for example, uses
						// columns 5 and 6.
						m.point = new int[4];
						m.time= new int[4];
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.point[0]  = System.Convert.ToInt32(data[1]);
						m.time[0] = System.Convert.ToInt32(data[2]);

						m.point[1] = System.Convert.ToInt32(data[3]);
						m.time[1] = System.Convert.ToInt32(data[4]);
						m.point[2] = System.Convert.ToInt32(data[5]);
						m.time[2] = System.Convert.ToInt32(data[6]);

						m.point[3] = System.Convert.ToInt32(data[7]);
						m.time[3] = System.Convert.ToInt32(data[8]);
						
						MasterData.PremiumGaugeData.Add(m.Id, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitPremiumSkill == null || this.retData.ContainsKey( "m_unit_premium_skill" ) )
			{
				// Premium skill rows mix fixed columns with comma-separated lists that are always
				// expanded to five values, one per level or stage.
				MasterData.UnitPremiumSkill = new Dictionary<int, m_unit_premium_skill>();
				if ((resData = analyzeReturnData("m_unit_premium_skill")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_skill tmp = new m_unit_premium_skill();

						// Array sizes set the shape every record has: eight attribute slots, four
						// memento slots and five entries for each per-stage list.
						tmp.Attr = new int[ 8 ];
						tmp.Memento = new int [ 4 ];
						tmp.DamageNum = new int [ 5 ];
						tmp.Param0 = new int [ 5 ];
						tmp.Param1 = new int [ 5 ];
						tmp.StrRate = new float [ 5 ];
						tmp.IntRate = new float [ 5 ];
						tmp.AgiRate = new float [ 5 ];
						tmp.LukRate = new float [ 5 ];
						


						tmp.Id = System.Convert.ToInt32(data[0]);
						tmp.Cid = System.Convert.ToInt32(data[1]);
						tmp.SkillId = System.Convert.ToInt32(data[2]);
						tmp.Name = System.Convert.ToString(data[3]);
						tmp.GaugeMax = System.Convert.ToInt32(data[4]);
						
						// Any list column with fewer than five pieces fills all five slots with
						// its first piece: "10" gives [10,10,10,10,10], and "1,2" also gives five
						// 1s. With five or more pieces the first five are used and extras are
						// ignored. An empty column splits to one empty piece and int.Parse throws.
						string damageNum = System.Convert.ToString(data[5]);
						string[] dNumStr = damageNum.Split( ',' );
						if( dNumStr.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.DamageNum[ i ] = int.Parse( dNumStr [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.DamageNum[ i ] = int.Parse( dNumStr [ i ] );
							}
						}

						tmp.DamageType = System.Convert.ToInt32(data[6]);
						tmp.DamageArea = System.Convert.ToInt32(data[7]);
						
						
						// Columns 8 and 9 expand into Param0 and Param1 with the same five-slot
						// rule as the damage counts.
						string tpa0 = System.Convert.ToString(data[8]);
						string[] p0Str = tpa0.Split( ',' );
						if( p0Str.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.Param0 [ i ] = int.Parse( p0Str [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.Param0 [ i ] = int.Parse( p0Str [ i ] );
							}
						}


						string tpa1 = System.Convert.ToString(data[9]);
						string[] p1Str = tpa1.Split( ',' );
						if( p1Str.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.Param1 [ i ] = int.Parse( p1Str [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.Param1 [ i ] = int.Parse( p1Str [ i ] );
							}
						}

						
						// Columns 10 to 17 fill the eight attribute slots in order, and column 18
						// is the flying attribute.
						tmp.Attr [ 0 ] = System.Convert.ToInt32(data[10]);	
						tmp.Attr [ 1 ] = System.Convert.ToInt32(data[11]);	
						tmp.Attr [ 2 ] = System.Convert.ToInt32(data[12]);	
						tmp.Attr [ 3 ] = System.Convert.ToInt32(data[13]);	
						tmp.Attr [ 4 ] = System.Convert.ToInt32(data[14]);	
						tmp.Attr [ 5 ] = System.Convert.ToInt32(data[15]);	
						tmp.Attr [ 6 ] = System.Convert.ToInt32(data[16]);	
						tmp.Attr [ 7 ] = System.Convert.ToInt32(data[17]);	
						tmp.AttrFly = System.Convert.ToInt32(data[18]);	
						



						// Columns 19 to 22 fill the four memento slots.
						tmp.Memento [ 0 ] = System.Convert.ToInt32(data[19]);	
						tmp.Memento [ 1 ] = System.Convert.ToInt32(data[20]);	
						tmp.Memento [ 2 ] = System.Convert.ToInt32(data[21]);	
						tmp.Memento [ 3 ] = System.Convert.ToInt32(data[22]);	

						// Columns 23 to 26 are the strength, intelligence, agility and luck rate
						// lists, expanded to five slots with the same rule but parsed with
						// float.Parse, which follows the current culture.
						string srt = System.Convert.ToString(data[23]);
						string[] sStr = srt.Split( ',' );
						if( sStr.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.StrRate [ i ] = float.Parse( sStr [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.StrRate [ i ] = float.Parse( sStr [ i ] );
							}
						}


						string str = System.Convert.ToString(data[24]);
						string[] sIStr = str.Split( ',' );
						if( sIStr.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.IntRate [ i ] = float.Parse( sIStr [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.IntRate [ i ] = float.Parse( sIStr [ i ] );
							}
						}

						
						string sar = System.Convert.ToString(data[25]);
						string[] sAStr = sar.Split( ',' );
						if( sAStr.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.AgiRate [ i ] = float.Parse( sAStr [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.AgiRate [ i ] = float.Parse( sAStr [ i ] );
							}
						}

						
						string sr = System.Convert.ToString(data[26]);
						string[] sLStr = sr.Split( ',' );
						if( sLStr.Length < 5 )
						{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.LukRate [ i ] = float.Parse( sLStr [ 0 ] );
							}		
						}else{
							for( int i = 0; i < 5 ; i ++ )
							{
								tmp.LukRate [ i ] = float.Parse( sLStr [ i ] );
							}
						}

						
						// Columns 27 to 30 finish the record with the text, rate, a third
						// parameter and the damage limit.
						tmp.Text = System.Convert.ToString(data[27]);
						tmp.Rate = System.Convert.ToInt32(data[28]);
						tmp.Param2 = System.Convert.ToInt32(data[29]);
						tmp.DamageLimit = System.Convert.ToInt32(data[30]);
						
						MasterData.UnitPremiumSkill.Add(tmp.Id, tmp);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumProc == null || this.retData.ContainsKey( "m_unit_premium_proc" )	)
			{
				// The premium proc, adversity, cosmos, break, num, status and debuff tables below
				// are small fixed-column records keyed by their column 0 id.
				MasterData.UnitPremiumProc = new Dictionary<int, m_unit_premium_proc>();
				if ((resData = analyzeReturnData("m_unit_premium_proc")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_proc m = new m_unit_premium_proc();
						m.Id = System.Convert.ToInt32(data[0]);
						// HpRate and ProcRate are plain integers from columns 1 and 2.
						m.HpRate = System.Convert.ToInt32(data[1]);
						m.ProcRate = System.Convert.ToInt32(data[2]);

						MasterData.UnitPremiumProc.Add(m.Id, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitPremiumAdversity == null || this.retData.ContainsKey( "m_unit_premium_adversity" ) )
			{
				MasterData.UnitPremiumAdversity = new Dictionary<int, m_unit_premium_adversity>();
				if ((resData = analyzeReturnData("m_unit_premium_adversity")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_adversity m = new m_unit_premium_adversity();
						m.Id = System.Convert.ToInt32(data[0]);
						m.HpRate = System.Convert.ToInt32(data[1]);
						// Adversity rows carry an HP rate, a damage value and a Cid in columns 1
						// to 3.
						m.Damage = System.Convert.ToInt32(data[2]);
						m.Cid = System.Convert.ToInt32(data[3]);

						MasterData.UnitPremiumAdversity.Add(m.Id, m);
					}
					
					yield return null;
				}
			}
		
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumCosmos == null || this.retData.ContainsKey( "m_unit_premium_cosmos" ) )
			{
				MasterData.UnitPremiumCosmos = new Dictionary<int, m_unit_premium_cosmos>();
				if ((resData = analyzeReturnData("m_unit_premium_cosmos")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_cosmos m = new m_unit_premium_cosmos();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						// Cosmos rows pair a Cid with a break count and one parameter.
						m.BreakNum = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						MasterData.UnitPremiumCosmos.Add(m.Id, m);
					}
					yield return null;
				}
			}
		
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumBreak == null || this.retData.ContainsKey( "m_unit_premium_break" ) )
			{
				MasterData.UnitPremiumBreak = new Dictionary<int, m_unit_premium_break>();
				if ((resData = analyzeReturnData("m_unit_premium_break")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_break m = new m_unit_premium_break();
						// Break rows carry a break count, damage, Cid and two parameters in
						// columns 1 to 5.
						m.Id = System.Convert.ToInt32(data[0]);
						m.BreakNum = System.Convert.ToInt32(data[1]);
						m.Damage = System.Convert.ToInt32(data[2]);
						m.Cid = System.Convert.ToInt32(data[3]);
						m.Param0 = System.Convert.ToInt32(data[4]);
						m.Param1 = System.Convert.ToInt32(data[5]);
						MasterData.UnitPremiumBreak.Add(m.Id, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumNum == null || this.retData.ContainsKey( "m_unit_premium_num" ) )
			{
				MasterData.UnitPremiumNum = new Dictionary<int, m_unit_premium_num>();
				if ((resData = analyzeReturnData("m_unit_premium_num")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_num m = new m_unit_premium_num();
						m.Id = System.Convert.ToInt32(data[0]);
						// Num rows pair a play count with a rate and a Cid.
						m.PlayNum = System.Convert.ToInt32(data[1]);
						m.Rate = System.Convert.ToInt32(data[2]);
						m.Cid = System.Convert.ToInt32(data[3]);
						MasterData.UnitPremiumNum.Add(m.Id, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumStatus == null || this.retData.ContainsKey( "m_unit_premium_status" ) )
			{
				MasterData.UnitPremiumStatus = new Dictionary<int, m_unit_premium_status>();
				if ((resData = analyzeReturnData("m_unit_premium_status")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_status m = new m_unit_premium_status();
						m.Id = System.Convert.ToInt32(data[0]);
						// Status rows carry a Cid, a parameter and six stat values in columns 3 to
						// 8.
						m.Cid = System.Convert.ToInt32(data[1]);
						m.Param = System.Convert.ToInt32(data[2]);
						m.Str = System.Convert.ToInt32(data[3]);
						m.Intr = System.Convert.ToInt32(data[4]);
						m.Agi = System.Convert.ToInt32(data[5]);
						m.Luk = System.Convert.ToInt32(data[6]);
						m.Def = System.Convert.ToInt32(data[7]);
						m.Mdef = System.Convert.ToInt32(data[8]); 

						MasterData.UnitPremiumStatus.Add(m.Id, m);
					}
					yield return null;
				}
			}
		
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumDebuff == null || this.retData.ContainsKey( "m_unit_premium_debuff" ) )
			{
				MasterData.UnitPremiumDebuff = new Dictionary<int, m_unit_premium_debuff>();
				if ((resData = analyzeReturnData("m_unit_premium_debuff")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_debuff m = new m_unit_premium_debuff();
						// Debuff rows carry a Cid, a turn count, a parameter, a limit and a rate.
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.Turn = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						m.Limit = System.Convert.ToInt32(data[4]);
						m.Rate = System.Convert.ToInt32(data[5]);
						MasterData.UnitPremiumDebuff.Add(m.Id, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitPremiumOption == null || this.retData.ContainsKey( "m_unit_premium_option" ) )
			{
				// Unlike the other premium tables, option rows have no separate id: the Cid in
				// column 0 is the key, so two rows for one Cid make Add throw.
				MasterData.UnitPremiumOption = new Dictionary<int, m_unit_premium_option>();
				if ((resData = analyzeReturnData("m_unit_premium_option")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_premium_option m = new m_unit_premium_option();
						m.Cid = System.Convert.ToInt32(data[0]);
						m.Param0 = System.Convert.ToInt32(data[1]);
						m.Param1 = System.Convert.ToInt32(data[2]);
						m.Param2 = System.Convert.ToInt32(data[3]);
						m.Param3 = System.Convert.ToInt32(data[4]);
						m.Param4 = System.Convert.ToInt32(data[5]);
						m.Param5 = System.Convert.ToInt32(data[6]);

						MasterData.UnitPremiumOption.Add(m.Cid, m);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitPremiumSlotData == null || this.retData.ContainsKey( "m_unit_premium_slot" ) )
			{
				// Same record type and layout as the slot table in phase 1, kept in its own
				// dictionary for premium slots.
				MasterData.UnitPremiumSlotData = new Dictionary<int, m_unit_slot>();
				if ((resData = analyzeReturnData("m_unit_premium_slot")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						m_unit_slot m = new m_unit_slot();

						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.Rate = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						m.Rate2 =System.Convert.ToInt32(data[4]);
						m.Rate3 =System.Convert.ToInt32(data[5]);
						MasterData.UnitPremiumSlotData.Add(m.Id, m);
					}
					Utility.Log("UnitPremiumSlotData:" + MasterData.UnitPremiumSlotData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.BattleMementoData == null || this.retData.ContainsKey( "m_battle_memento" ) )
			{
				// Battle memento rows mix floats (gauge up, break count up, gauge down rate) with
				// integers for wait frames and the bonus values, in columns 1 to 12.
				MasterData.BattleMementoData = new Dictionary<int, m_battle_memento>();
				if ((resData = analyzeReturnData("m_battle_memento")) != null)
				{
					foreach(string[] data in resData)
					{
						m_battle_memento m = new m_battle_memento();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.GaugeUp = System.Convert.ToSingle(data[2]);
						m.BreakNumUp = System.Convert.ToSingle(data[3]);
						m.GaugeDownWaitFrame = System.Convert.ToInt32(data[4]);
						m.GaugeDownRate = System.Convert.ToSingle(data[5]);
						m.AtkBonus = System.Convert.ToInt32(data[6]);
						m.MgcBonus = System.Convert.ToInt32(data[7]);
						m.HealBonus = System.Convert.ToInt32(data[8]);
						m.HealRate = System.Convert.ToInt32(data[9]);
						m.DefBonus = System.Convert.ToInt32(data[10]);
						m.HealMul = System.Convert.ToInt32(data[11]);
						m.HealInt = System.Convert.ToInt32(data[12]);
						
						MasterData.BattleMementoData.Add(m.Id, m);
					}

					Utility.Log("BattleMementoData:" + MasterData.BattleMementoData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.BattlePictlogicaData == null || this.retData.ContainsKey( "m_battle_pictlogica" ) )
			{
				// Pictlogica battle rows carry fill count, score range and several line and rate
				// settings as integers in columns 1 to 9.
				MasterData.BattlePictlogicaData = new Dictionary<int, m_battle_pictlogica>();
				if ((resData = analyzeReturnData("m_battle_pictlogica")) != null)
				{
					foreach(string[] data in resData)
					{
						m_battle_pictlogica m = new m_battle_pictlogica();
						m.Id = System.Convert.ToInt32(data[0]);
						m.NuriNum = System.Convert.ToInt32(data[1]);
						m.ScoreMin = System.Convert.ToInt32(data[2]);
						m.ScoreMax= System.Convert.ToInt32(data[3]);
						m.RandomLine= System.Convert.ToInt32(data[4]);
						m.CornerLine= System.Convert.ToInt32(data[5]);
						m.BatuLineRate= System.Convert.ToInt32(data[6]);
						m.FeverRate= System.Convert.ToInt32(data[7]);
						m.Stary= System.Convert.ToInt32(data[8]);
						m.IgnoreBatu= System.Convert.ToInt32(data[9]);

						MasterData.BattlePictlogicaData.Add(m.Id, m);
					}

					Utility.Log("BattlePictlogicaData:" + MasterData.BattlePictlogicaData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.RecipeFusionData == null || this.retData.ContainsKey( "m_recipe_fusion" ) )
			{
				// Fusion recipes take one result (kind, id, parameter in columns 4 to 6) and five
				// material triples.
				MasterData.RecipeFusionData = new Dictionary<int, m_recipe_fusion>();
				if ((resData = analyzeReturnData("m_recipe_fusion")) != null)
				{
					foreach(string[] data in resData)
					{
						m_recipe_fusion m = new m_recipe_fusion();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Title = System.Convert.ToString(data[1]);
						m.Cost= System.Convert.ToInt32(data[2]);
						m.NonInitialize= System.Convert.ToInt32(data[3]);
						m.ResKind= System.Convert.ToInt32(data[4]);
						m.ResID= System.Convert.ToInt32(data[5]);
						m.ResParam= System.Convert.ToInt32(data[6]);
						// The five materials are parallel lists: material k uses columns 7+3k,
						// 8+3k and 9+3k as kind, id and parameter, so material 2 comes from
						// columns 13, 14 and 15. Every row adds exactly five entries to each list;
						// column 22 then gives NeedOF.
						m.MatKind.Add(System.Convert.ToInt32(data[7]));
						m.MatID.Add(System.Convert.ToInt32(data[8]));
						m.MatParam.Add(System.Convert.ToInt32(data[9]));
						m.MatKind.Add(System.Convert.ToInt32(data[10]));
						m.MatID.Add(System.Convert.ToInt32(data[11]));
						m.MatParam.Add(System.Convert.ToInt32(data[12]));
						m.MatKind.Add(System.Convert.ToInt32(data[13]));
						m.MatID.Add(System.Convert.ToInt32(data[14]));
						m.MatParam.Add(System.Convert.ToInt32(data[15]));
						m.MatKind.Add(System.Convert.ToInt32(data[16]));
						m.MatID.Add(System.Convert.ToInt32(data[17]));
						m.MatParam.Add(System.Convert.ToInt32(data[18]));
						m.MatKind.Add(System.Convert.ToInt32(data[19]));
						m.MatID.Add(System.Convert.ToInt32(data[20]));
						m.MatParam.Add(System.Convert.ToInt32(data[21]));
						m.NeedOF = System.Convert.ToInt32(data[22]);

						MasterData.RecipeFusionData.Add(m.Id, m);
					}

					Utility.Log("RecipeFusionData:" + MasterData.RecipeFusionData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
		
			if( MasterData.BattleMsgData == null || this.retData.ContainsKey( "m_battle_msg" ) )
			{
				// Battle message rows carry the text and four integer timing and control fields.
				MasterData.BattleMsgData = new Dictionary<int, m_battle_msg>();
				if ((resData = analyzeReturnData("m_battle_msg")) != null)
				{
					foreach(string[] data in resData)
					{
						m_battle_msg m = new m_battle_msg();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Text = System.Convert.ToString(data[1]);
						m.ProcStop = System.Convert.ToInt32(data[2]);
						m.InputWait = System.Convert.ToInt32(data[3]);
						m.DispFrame = System.Convert.ToInt32(data[4]);
						m.StartWait = System.Convert.ToInt32(data[5]);

						MasterData.BattleMsgData.Add(m.Id, m);
					}

					Utility.Log("BattleMsgData:" + MasterData.BattleMsgData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;

			if( MasterData.FusionDefineData == null || this.retData.ContainsKey( "m_fusion_define" ) )
			{
				// Like the break gauge, a single object where the last row wins and no rows leave
				// the default object. Column 0 is not read; columns 1 to 3 are decimals and 4 to 5
				// integers.
				MasterData.FusionDefineData = new m_fusion_define();
				if ((resData = analyzeReturnData("m_fusion_define")) != null)
				{
					foreach(string[] data in resData)
					{
						m_fusion_define m = new m_fusion_define();
						m.DivAccumExp = System.Convert.ToDecimal(data[1]);
						m.MulSameCharacter= System.Convert.ToDecimal(data[2]);
						m.MulGilLevel= System.Convert.ToDecimal(data[3]);
						m.TradePrismID = System.Convert.ToInt32(data[4]);
						m.TransParamGil = System.Convert.ToInt32(data[5]);

						MasterData.FusionDefineData = m;
					}

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitCharacterRecipeData == null || this.retData.ContainsKey( "m_unit_character_recipe" ) )
			{
				// Recipe lists have variable length: column 0 is the owner id and every later
				// column, however many there are, becomes one RecipeID entry. A row with only an
				// id gives an empty list.
				MasterData.UnitCharacterRecipeData = new Dictionary<int, m_unit_recipe>();
				if ((resData = analyzeReturnData("m_unit_character_recipe")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_recipe m = new m_unit_recipe();
						m.Id = System.Convert.ToInt32(data[0]);
						for( var count = 1; count < data.Length; count++ )
						{
							m.RecipeID.Add(System.Convert.ToInt32(data[count]));
						}
						MasterData.UnitCharacterRecipeData.Add(m.Id, m);
					}
					Utility.Log("UnitCharacterRecipeData:" + MasterData.UnitCharacterRecipeData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitCharacterExpData == null || this.retData.ContainsKey( "m_unit_character_exp" ) )
			{
				// The character, weapon and ability experience tables all use this
				// m_unit_character_exp record with the same three columns: id, total coefficient
				// and curve coefficient.
				MasterData.UnitCharacterExpData = new Dictionary<int, m_unit_character_exp>();
			
				if ((resData = analyzeReturnData("m_unit_character_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_character_exp m = new m_unit_character_exp();
						m.Id = System.Convert.ToInt32(data[0]);
						m.TotalCoefficient = System.Convert.ToSingle(data[1]);
						m.CurveCoefficient = System.Convert.ToSingle(data[2]);
						MasterData.UnitCharacterExpData.Add(m.Id, m);

					}
					Utility.Log("UnitCharacterExpData:" + MasterData.UnitCharacterExpData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UserDefaultData == null || this.retData.ContainsKey( "m_user_default" ) )
			{
				// The fields are written straight into the new shared object rather than a per-row
				// record, so with several rows each later row overwrites the earlier values.
				// Column 0 is not read.
				MasterData.UserDefaultData = new m_user_default();
				if ((resData = analyzeReturnData("m_user_default")) != null)
				{
					foreach(string[] data in resData)
					{
						MasterData.UserDefaultData.Exp = System.Convert.ToInt32(data[1]);
						MasterData.UserDefaultData.Rank = System.Convert.ToInt32(data[2]);
						MasterData.UserDefaultData.Gem= System.Convert.ToInt32(data[3]);
						MasterData.UserDefaultData.FriendPoint = System.Convert.ToInt32(data[4]);
						MasterData.UserDefaultData.Gil = System.Convert.ToInt32(data[5]);
						MasterData.UserDefaultData.Stamina = System.Convert.ToInt32(data[6]);
						MasterData.UserDefaultData.RankMax = System.Convert.ToInt32(data[7]);
	
						MasterData.UserDefaultData.SearchInterval = System.Convert.ToInt32(data[8]);
						MasterData.UserDefaultData.StaminaInterval = System.Convert.ToInt32(data[9]);
						MasterData.UserDefaultData.CharacterInventoryCap = System.Convert.ToInt32(data[10]);
						MasterData.UserDefaultData.ItemInventoryCap = System.Convert.ToInt32(data[11]);
						MasterData.UserDefaultData.MogSecretNeedMogPoint = System.Convert.ToInt32(data[12]);
						MasterData.UserDefaultData.MogSecretNeedGoldTicket = System.Convert.ToInt32(data[13]);
						MasterData.UserDefaultData.MogSecretNeedSilverTicket = System.Convert.ToInt32(data[14]);
						MasterData.UserDefaultData.SearchGil = System.Convert.ToInt32(data[15]);
                        // Columns 16 to 22 carry harvest interval, skill fusion cost and material,
                        // Gil chain, the two scrip trade limits and the job skill level-up cost.
                        MasterData.UserDefaultData.HarvestInterval = System.Convert.ToInt32(data[16]);
                        MasterData.UserDefaultData.SkillFusionCost = System.Convert.ToInt32(data[17]);
                        MasterData.UserDefaultData.SkillFusionMaterialID = System.Convert.ToInt32(data[18]);
                        MasterData.UserDefaultData.SearchGilChain = System.Convert.ToInt32(data[19]);

                        MasterData.UserDefaultData.MemoriaItemScripTradeLimit = System.Convert.ToInt32(data[20]);
                        MasterData.UserDefaultData.OtherScripTradeLimit = System.Convert.ToInt32(data[21]);
                        MasterData.UserDefaultData.JobSkillLvUpCost = System.Convert.ToInt32(data[22]);
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.PlayerLvData == null || this.retData.ContainsKey( "m_player_lv" ) )
			{
				// Player levels are keyed by the level number itself, from column 0.
				MasterData.PlayerLvData = new Dictionary<int, m_player_lv>();
				if ((resData = analyzeReturnData("m_player_lv")) != null)
				{
					foreach(string[] data in resData)
					{
						m_player_lv m = new m_player_lv();
						m.Lv = System.Convert.ToInt32(data[0]);
						m.Exp = System.Convert.ToInt32(data[1]);
						m.UpStamina = System.Convert.ToInt32(data[2]);
						MasterData.PlayerLvData.Add(m.Lv, m);
					}
					Utility.Log("PlayerLvData:" + MasterData.PlayerLvData.Count);

					yield return null;
				}
			}

			// ちょこぼレベル情報 (level and its total exp, keyed by level as m_player_lv)
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// This block stores rows but does not yield or log, so it and the next table can run
			// in the same frame.
			if( MasterData.ChocoboUnitExp == null || this.retData.ContainsKey( "m_unit_chocobo_lv" ) )
			{
				MasterData.ChocoboUnitExp = new Dictionary<int, m_unit_chocobo_lv>();
				if ((resData = analyzeReturnData("m_unit_chocobo_lv")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_chocobo_lv m = new m_unit_chocobo_lv();
						// Only the experience value is stored in the record; the level from column
						// 0 appears only as the key.
						m.Exp = System.Convert.ToInt32(data[1]);
						MasterData.ChocoboUnitExp.Add(System.Convert.ToInt32(data[0]), m);
					}
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.PictlogicaData == null || this.retData.ContainsKey( "m_pictlogica" ) )
			{
				MasterData.PictlogicaData = new Dictionary<int, m_pictlogica>();
				if ((resData = analyzeReturnData("m_pictlogica")) != null)
				{
					foreach(string[] data in resData)
					{
						int key = System.Convert.ToInt32(data[0]);
					
						// The column 0 value is used both as the key and as the record's Id, so
						// the two always agree.
						MasterData.PictlogicaData.Add(key, new m_pictlogica
						{
							Id = key,
							DispId = System.Convert.ToInt32(data[1]),
							Title = System.Convert.ToString(data[2]),
							Size = System.Convert.ToInt32(data[3]),
							Score = System.Convert.ToString(data[4]),	
							ItemType = System.Convert.ToInt32(data[5]),
							ItemId = System.Convert.ToInt32(data[6]),
							ItemNum = System.Convert.ToInt32(data[7]),	
							PosX = System.Convert.ToInt32(data[8]),
							PosY = System.Convert.ToInt32(data[9]),
							PerfectItemNum = System.Convert.ToInt32(data[10]),
							ElementId = System.Convert.ToInt32(data[11]),
							ElementNum = System.Convert.ToInt32(data[12]),
							PerfectElementNum = System.Convert.ToInt32(data[13]),
							GilNum = System.Convert.ToInt32(data[14]),
							PerfectGilNum = System.Convert.ToInt32(data[15]),
						});
					}
					Utility.Log("PictlogicaData:" + MasterData.PictlogicaData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitWeaponRecipeData == null || this.retData.ContainsKey( "m_unit_weapon_recipe" ) )
			{
				MasterData.UnitWeaponRecipeData = new Dictionary<int, m_unit_recipe>();
				if ((resData = analyzeReturnData("m_unit_weapon_recipe")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_recipe m = new m_unit_recipe();
						m.Id = System.Convert.ToInt32(data[0]);
						for( var count = 1; count < data.Length; count++ )
						{
							m.RecipeID.Add(System.Convert.ToInt32(data[count]));
						}
						MasterData.UnitWeaponRecipeData.Add(m.Id, m);
					}
					Utility.Log("UnitWeaponRecipeData:" + MasterData.UnitWeaponRecipeData.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.RecipeAlchemyData == null || this.retData.ContainsKey( "m_recipe_alchemy" )	)
			{
				// Alchemy recipes extend the fusion layout: result kind, id and parameter in
				// columns 2 to 4, five material triples in columns 5 to 19, six element costs and
				// a base parameter.
				MasterData.RecipeAlchemyData = new Dictionary<int, m_recipe_alchemy>();
				if ((resData = analyzeReturnData("m_recipe_alchemy")) != null)
				{
					foreach(string[] data in resData)
					{
			
						m_recipe_alchemy m = new m_recipe_alchemy();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Title = System.Convert.ToString(data[1]);
						m.ResKind = System.Convert.ToInt32(data[2]);
						m.ResID = System.Convert.ToInt32(data[3]);
						m.ResParam = System.Convert.ToInt32(data[4]);

						// Material k comes from columns 5+3k, 6+3k and 7+3k; material 4, for
						// example, uses columns 17, 18 and 19.
						m.MatKind.Add( System.Convert.ToInt32(data[5]));
						m.MatID.Add( System.Convert.ToInt32(data[6]));
						m.MatParam.Add( System.Convert.ToInt32(data[7]));
						m.MatKind.Add( System.Convert.ToInt32(data[8]));
						m.MatID.Add( System.Convert.ToInt32(data[9]));
						m.MatParam.Add( System.Convert.ToInt32(data[10]));
						m.MatKind.Add( System.Convert.ToInt32(data[11]));
						m.MatID.Add( System.Convert.ToInt32(data[12]));
						m.MatParam.Add( System.Convert.ToInt32(data[13]));
						m.MatKind.Add( System.Convert.ToInt32(data[14]));
						m.MatID.Add( System.Convert.ToInt32(data[15]));
						m.MatParam.Add( System.Convert.ToInt32(data[16]));
						m.MatKind.Add( System.Convert.ToInt32(data[17]));
						m.MatID.Add( System.Convert.ToInt32(data[18]));
						m.MatParam.Add( System.Convert.ToInt32(data[19]));

						// Columns 20 to 25 give exactly six element costs in order, so ElementCost
						// index i comes from column 20+i.
						m.ElementCost.Add( System.Convert.ToInt32(data[20]));
						m.ElementCost.Add( System.Convert.ToInt32(data[21]));
						m.ElementCost.Add( System.Convert.ToInt32(data[22]));
						m.ElementCost.Add( System.Convert.ToInt32(data[23]));
						m.ElementCost.Add( System.Convert.ToInt32(data[24]));
						m.ElementCost.Add( System.Convert.ToInt32(data[25]));

						m.BaseParam = System.Convert.ToInt32(data[26]);

						// EnableCount on these records is set later in phase 4 from the alchemy
						// kill-count table, only for ids present here.
						MasterData.RecipeAlchemyData.Add(m.Id, m);
					}
					Utility.Log("RecipeAlchemyData:" + MasterData.RecipeAlchemyData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			
			resData = null;
			if( MasterData.UnitMaterialData == null || this.retData.ContainsKey( "m_unit_material" ) )
			{
				// Material master. Later blocks filter against this dictionary (over-fusion and
				// premium skill recipes) and attach gear data to its records in phase 4, so it has
				// to be built first.
				MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>();
				if ((resData = analyzeReturnData("m_unit_material")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_material m = new m_unit_material();
	
						m.Id = System.Convert.ToInt32(data[0]);
						m.DispId = System.Convert.ToInt32(data[1]);
						m.Name = System.Convert.ToString(data[2]);
						m.Rare = System.Convert.ToInt32(data[3]);
						m.BaseExp = System.Convert.ToInt32(data[4]);
						m.SellPrice = System.Convert.ToInt32(data[5]);
						m.Info = System.Convert.ToString(data[6]);
						m.DropPlace= System.Convert.ToString(data[7]);
						// The skill fusion ratio is a decimal; Treasure is true only for the value
						// 1.
						m.SkillFusionRatio = System.Convert.ToDecimal(data[8]);
						m.ExRare = System.Convert.ToInt32(data[9]);
						m.Treasure = (System.Convert.ToInt32(data[10]) == 1);
						m.JobSkillLvUpMaterial = System.Convert.ToInt32(data[11]);
						MasterData.UnitMaterialData.Add(m.Id, m);
					}

					Utility.Log("UnitMaterialData:" + MasterData.UnitMaterialData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitWeaponExpData == null || this.retData.ContainsKey( "m_unit_weapon_exp" ) )
			{
				// Weapon experience uses the same three-column record as character experience, in
				// its own dictionary.
				MasterData.UnitWeaponExpData = new Dictionary<int, m_unit_character_exp>();
			
				if ((resData = analyzeReturnData("m_unit_weapon_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_character_exp m = new m_unit_character_exp();
						m.Id = System.Convert.ToInt32(data[0]);
						m.TotalCoefficient = System.Convert.ToSingle(data[1]);
						m.CurveCoefficient = System.Convert.ToSingle(data[2]);
						MasterData.UnitWeaponExpData.Add(m.Id, m);

					}
					Utility.Log("UnitWeaponExpData:" + MasterData.UnitWeaponExpData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			if(MasterData.UnitAbilityExpData == null || this.retData.ContainsKey( "m_unit_ability_exp" ))
			{
				// Ability experience, same record and columns as the character and weapon
				// experience tables.
				MasterData.UnitAbilityExpData = new Dictionary<int, m_unit_character_exp>();

				if((resData = analyzeReturnData("m_unit_ability_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_character_exp m = new m_unit_character_exp();
						m.Id = System.Convert.ToInt32(data[0]);
						m.TotalCoefficient = System.Convert.ToSingle(data[1]);
						m.CurveCoefficient = System.Convert.ToSingle(data[2]);
						MasterData.UnitAbilityExpData.Add(m.Id, m);
					}
					Utility.Log("UnitAbilityExpData:" + MasterData.UnitAbilityExpData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UseGemDefineData == null || this.retData.ContainsKey( "m_use_gem_define" ) )
			{
				// Keys are strings here, taken as-is from column 0, with the integer from column
				// 1; int.Parse throws on a non-numeric value and Add throws on a repeated key.
				MasterData.UseGemDefineData = new Dictionary<string, int>();
				if ((resData = analyzeReturnData("m_use_gem_define")) != null)	// レスポンスがある場合はマスタ取得完了
				{
					foreach(string[] data in resData)
					{
						MasterData.UseGemDefineData.Add(data[0].ToString(), int.Parse(data[1].ToString()));
					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.PictNgQuestionData == null || this.retData.ContainsKey( "m_pict_ng_question" ) )
			{
				// These rows keep an id and a raw data string from column 1; the string is not
				// split or parsed here.
				MasterData.PictNgQuestionData = new Dictionary<int, m_pict_ng_question>();
				if ((resData = analyzeReturnData("m_pict_ng_question")) != null)
				{
					foreach(string[] data in resData)
					{
						m_pict_ng_question m = new m_pict_ng_question();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Data = System.Convert.ToString(data[1]);
						
						MasterData.PictNgQuestionData.Add(m.Id, m);
					}

					Utility.Log("PictNgData:" + MasterData.PictNgQuestionData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitQuestBonusData == null || this.retData.ContainsKey( "m_unit_quest_bonus" ) )
			{
				// Quest bonus rows tie a quest group and level to a unit and an item, then give
				// float rates: drop, Gil, experience and element in columns 6 to 9, and seven stat
				// rates in columns 10 to 16.
				MasterData.UnitQuestBonusData = new Dictionary<int, m_unit_quest_bonus>();
				if ((resData = analyzeReturnData("m_unit_quest_bonus")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_quest_bonus m = new m_unit_quest_bonus();
						m.Id = System.Convert.ToInt32(data[0]);
						m.QuestGid = System.Convert.ToInt32(data[1]);
						m.QuestLv = System.Convert.ToInt32(data[2]);
						m.UnitId = System.Convert.ToInt32(data[3]);
						m.ItemType = System.Convert.ToInt32(data[4]);
						m.ItemId = System.Convert.ToInt32(data[5]);
						m.DropRate = System.Convert.ToSingle(data[6]);
						m.GilRate = System.Convert.ToSingle(data[7]);
						m.ExpRate = System.Convert.ToSingle(data[8]);
						m.ElementRate = System.Convert.ToSingle(data[9]);

						m.HpRate = System.Convert.ToSingle(data[10]);
						m.StrRate = System.Convert.ToSingle(data[11]);
						m.IntrRate = System.Convert.ToSingle(data[12]);
						m.AgiRate = System.Convert.ToSingle(data[13]);
						m.LukRate = System.Convert.ToSingle(data[14]);
						m.DefRate = System.Convert.ToSingle(data[15]);
						m.MdefRate = System.Convert.ToSingle(data[16]);
						
						MasterData.UnitQuestBonusData.Add(m.Id, m);
					}

					Utility.Log("PictNgData:" + MasterData.UnitQuestBonusData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitSpecialyData == null || this.retData.ContainsKey( "m_unit_specialy" ) )
			{
				// Special bonus rows tie a unit to an item and give flat stat numbers, four effect
				// parameters, an invocation count, six attributes plus flying, and critical and
				// evasion numbers.
				MasterData.UnitSpecialyData = new Dictionary<int, m_unit_specialy>();
				if ((resData = analyzeReturnData("m_unit_specialy")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_specialy m = new m_unit_specialy();
						m.Id = System.Convert.ToInt32(data[0]);
						m.UnitId = System.Convert.ToInt32(data[1]);
						m.ItemType = System.Convert.ToInt32(data[2]);
						m.ItemId = System.Convert.ToInt32(data[3]);

						m.HpNum = System.Convert.ToInt32(data[4]);
						m.StrNum = System.Convert.ToInt32(data[5]);
						m.IntNum = System.Convert.ToInt32(data[6]);
						m.AgiNum = System.Convert.ToInt32(data[7]);
						m.LukNum = System.Convert.ToInt32(data[8]);

						m.DefNum = System.Convert.ToInt32(data[9]);
						m.MdefNum = System.Convert.ToInt32(data[10]);


						m.EffectParam0 = System.Convert.ToInt32(data[11]);
						m.EffectParam1 = System.Convert.ToInt32(data[12]);
						m.EffectParam2 = System.Convert.ToInt32(data[13]);
						m.EffectParam3 = System.Convert.ToInt32(data[14]);

						m.InvocCount = System.Convert.ToInt32(data[15]);
						m.Attr1 = System.Convert.ToInt32(data[16]);
						m.Attr2 = System.Convert.ToInt32(data[17]);
						m.Attr3 = System.Convert.ToInt32(data[18]);
						m.Attr4 = System.Convert.ToInt32(data[19]);
						m.Attr5 = System.Convert.ToInt32(data[20]);
						m.Attr6 = System.Convert.ToInt32(data[21]);
						m.AttrFly = System.Convert.ToInt32(data[22]);
						m.CrtNum = System.Convert.ToInt32(data[23]);
						m.EvaNum = System.Convert.ToInt32(data[24]);
						
						MasterData.UnitSpecialyData.Add(m.Id, m);
					}

					Utility.Log("PictNgData:" + MasterData.UnitSpecialyData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitJobSkillData == null || this.retData.ContainsKey( "m_unit_job_skill" ) )
			{
				// Job skill master. The two premium inheritance blocks below keep only ability ids
				// found in this dictionary, so it has to be built before them in this phase.
				MasterData.UnitJobSkillData = new Dictionary<int, m_unit_job_skill>();
				if ((resData = analyzeReturnData("m_unit_job_skill")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_job_skill m = new m_unit_job_skill();
						m.Id = System.Convert.ToInt32(data[0]);
						m.SkillKind = System.Convert.ToInt32(data[1]);
						m.SkillLv = System.Convert.ToInt32(data[2]);
						m.Name = System.Convert.ToString(data[3]);
						m.Param0 = System.Convert.ToInt32(data[4]);
						
						m.Param1 = System.Convert.ToInt32(data[5]);
						m.Param2 = System.Convert.ToInt32(data[6]);
						m.Param3 = System.Convert.ToInt32(data[7]);
						m.Param4 = System.Convert.ToInt32(data[8]);
						m.Param5 = System.Convert.ToInt32(data[9]);
						
						m.Param6 = System.Convert.ToInt32(data[10]);
						
						m.Info = System.Convert.ToString(data[11]);
						
						// Column 12 holds the limit-break value; Info in column 11 is kept as
						// text.
						m.LimitBreak = System.Convert.ToInt32(data[12]);
						
						MasterData.UnitJobSkillData.Add(m.Id, m);
					}

					Utility.Log("jobSkill:" + MasterData.UnitJobSkillData.Count);

					yield return null;
				}
			}
			
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitJobSkillChangeData == null || this.retData.ContainsKey( "m_unit_job_skill_change" ) )
			{
				// Change rows map a base skill to the ability and skill it changes into.
				MasterData.UnitJobSkillChangeData = new Dictionary<int, m_unit_job_skill_change>();
				if ((resData = analyzeReturnData("m_unit_job_skill_change")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_job_skill_change m = new m_unit_job_skill_change();
						m.Id = System.Convert.ToInt32(data[0]);
						m.BaseSkillId = System.Convert.ToInt32(data[1]);
						m.ChangeAbiId = System.Convert.ToInt32(data[2]);
						m.ChangeSkillId = System.Convert.ToInt32(data[3]);
						
						MasterData.UnitJobSkillChangeData.Add(m.Id, m);
					}

					Utility.Log("jobSkill:" + MasterData.UnitJobSkillChangeData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitJobSkillBlueMagicData == null || this.retData.ContainsKey( "m_unit_job_skill_bluemagic" ) )
			{
				MasterData.UnitJobSkillBlueMagicData = new Dictionary<int, m_unit_job_skill_bluemagic>();
				if ((resData = analyzeReturnData("m_unit_job_skill_bluemagic")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_job_skill_bluemagic m = new m_unit_job_skill_bluemagic();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.Param = System.Convert.ToInt32(data[2]);
						m.Turn = System.Convert.ToInt32(data[3]);
						// Only the value 1 in column 4 makes Fly true.
						m.Fly  = System.Convert.ToInt32(data[4]) == 1;
						
						MasterData.UnitJobSkillBlueMagicData.Add(m.Id, m);
					}

					Utility.Log("jobSkill:" + MasterData.UnitJobSkillBlueMagicData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitJobSkillFullPowerData == null || this.retData.ContainsKey( "m_unit_job_skill_full_power" ) )
			{
				// The full-power and lightning-storm tables share one shape: id, parameter and
				// limit break.
				MasterData.UnitJobSkillFullPowerData = new Dictionary<int, m_unit_job_skill_full_power>();
				if ((resData = analyzeReturnData("m_unit_job_skill_full_power")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_job_skill_full_power m = new m_unit_job_skill_full_power();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Param = System.Convert.ToInt32(data[1]);
						m.LimitBreak = System.Convert.ToInt32(data[2]);

						MasterData.UnitJobSkillFullPowerData.Add(m.Id, m);
					}

					Utility.Log("jobSkill:" + MasterData.UnitJobSkillFullPowerData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitJobSkillLightningStormData == null || this.retData.ContainsKey( "m_unit_job_skill_lightningstorm" ) )
			{
				MasterData.UnitJobSkillLightningStormData = new Dictionary<int, m_unit_job_skill_lightningstorm>();
				if ((resData = analyzeReturnData("m_unit_job_skill_lightningstorm")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_job_skill_lightningstorm m = new m_unit_job_skill_lightningstorm();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Param = System.Convert.ToInt32(data[1]);
						m.LimitBreak = System.Convert.ToInt32(data[2]);

						MasterData.UnitJobSkillLightningStormData.Add(m.Id, m);
					}

					Utility.Log("jobSkill:" + MasterData.UnitJobSkillLightningStormData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillData == null || this.retData.ContainsKey( "m_unit_leader_skill" ) )
			{
				// Leader skill rows carry input and output parameters, a weapon, info text, an
				// output type, an experience id and an upper limit.
				MasterData.UnitLeaderSkillData = new Dictionary<int, m_unit_leader_skill>();
				if ((resData = analyzeReturnData("m_unit_leader_skill")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill m = new m_unit_leader_skill();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						m.InParam = System.Convert.ToInt32(data[2]);
						
						m.InNum = System.Convert.ToInt32(data[3]);
						m.OutParam = System.Convert.ToInt32(data[4]);
						m.Weapon = System.Convert.ToInt32(data[5]);
						m.Info = System.Convert.ToString(data[6]);
						m.OutType = System.Convert.ToInt32(data[7]);
						
						m.OutExpId = System.Convert.ToInt32(data[8]);
						m.UpLimit = System.Convert.ToInt32(data[9]);
						
						MasterData.UnitLeaderSkillData.Add(m.Id, m);
					}

					Utility.Log("leader_skill:" + MasterData.UnitLeaderSkillData.Count);

					yield return null;
				}
			}
			
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillExpData == null || this.retData.ContainsKey( "m_unit_leader_skill_exp" ) )
			{
				// Leader skill experience rows hold ten level values in columns 1 to 10, one field
				// per level.
				MasterData.UnitLeaderSkillExpData = new Dictionary<int, m_unit_leader_skill_exp>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_exp m = new m_unit_leader_skill_exp();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Lv1 = System.Convert.ToInt32(data[1]);
						m.Lv2 = System.Convert.ToInt32(data[2]);
						m.Lv3 = System.Convert.ToInt32(data[3]);
						m.Lv4 = System.Convert.ToInt32(data[4]);
						m.Lv5 = System.Convert.ToInt32(data[5]);

						m.Lv6 = System.Convert.ToInt32(data[6]);
						m.Lv7 = System.Convert.ToInt32(data[7]);
						m.Lv8 = System.Convert.ToInt32(data[8]);
						m.Lv9 = System.Convert.ToInt32(data[9]);
						m.Lv10 = System.Convert.ToInt32(data[10]);
						
						MasterData.UnitLeaderSkillExpData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_exp:" + MasterData.UnitLeaderSkillExpData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillCosmosData == null || this.retData.ContainsKey( "m_unit_leader_skill_cosmos" ) )
			{
				// The cosmos table uses the same ten-level layout as the experience table, with
				// its own record type.
				MasterData.UnitLeaderSkillCosmosData = new Dictionary<int, m_unit_leader_skill_cosmos>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_cosmos")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_cosmos m = new m_unit_leader_skill_cosmos();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Lv1 = System.Convert.ToInt32(data[1]);
						m.Lv2 = System.Convert.ToInt32(data[2]);
						m.Lv3 = System.Convert.ToInt32(data[3]);
						m.Lv4 = System.Convert.ToInt32(data[4]);
						m.Lv5 = System.Convert.ToInt32(data[5]);

						m.Lv6 = System.Convert.ToInt32(data[6]);
						m.Lv7 = System.Convert.ToInt32(data[7]);
						m.Lv8 = System.Convert.ToInt32(data[8]);
						m.Lv9 = System.Convert.ToInt32(data[9]);
						m.Lv10 = System.Convert.ToInt32(data[10]);
						
						MasterData.UnitLeaderSkillCosmosData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_cosmos:" + MasterData.UnitLeaderSkillCosmosData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillAbilityData == null || this.retData.ContainsKey( "m_unit_leader_skill_ability" ) )
			{
				// Ability rows for leader skills pair a Cid with a battle count and a parameter.
				MasterData.UnitLeaderSkillAbilityData = new Dictionary<int, m_unit_leader_skill_ability>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_ability")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_ability m = new m_unit_leader_skill_ability();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.BattleNum = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						
						MasterData.UnitLeaderSkillAbilityData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_ability:" + MasterData.UnitLeaderSkillAbilityData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillEnemyData == null || this.retData.ContainsKey( "m_unit_leader_skill_enemy" ) )
			{
				// Enemy rows pair a Cid and level with five monster values in columns 3 to 7.
				MasterData.UnitLeaderSkillEnemyData = new Dictionary<int, m_unit_leader_skill_enemy>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_enemy")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_enemy m = new m_unit_leader_skill_enemy();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.Lv = System.Convert.ToInt32(data[2]);
						
						m.Mon1 = System.Convert.ToInt32(data[3]);
						m.Mon2 = System.Convert.ToInt32(data[4]);
						m.Mon3 = System.Convert.ToInt32(data[5]);
						m.Mon4 = System.Convert.ToInt32(data[6]);
						m.Mon5 = System.Convert.ToInt32(data[7]);
						
						MasterData.UnitLeaderSkillEnemyData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_enemy:" + MasterData.UnitLeaderSkillEnemyData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillSpeedData == null || this.retData.ContainsKey( "m_unit_leader_skill_speed" ) )
			{
				// Speed rows pair a Cid and level with the Nice, Great and Excellent values.
				MasterData.UnitLeaderSkillSpeedData = new Dictionary<int, m_unit_leader_skill_speed>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_speed")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_speed m = new m_unit_leader_skill_speed();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.Lv = System.Convert.ToInt32(data[2]);
						
						m.Nice = System.Convert.ToInt32(data[3]);
						m.Great = System.Convert.ToInt32(data[4]);
						m.Excellent = System.Convert.ToInt32(data[5]);
						
						MasterData.UnitLeaderSkillSpeedData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_speed:" + MasterData.UnitLeaderSkillSpeedData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillTurnData == null || this.retData.ContainsKey( "m_unit_leader_skill_turn" ) )
			{
				// Turn rows carry a Cid, a turn count, a parameter and five values in columns 4 to
				// 8.
				MasterData.UnitLeaderSkillTurnData = new Dictionary<int, m_unit_leader_skill_turn>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_turn")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_turn m = new m_unit_leader_skill_turn();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.Turn = System.Convert.ToInt32(data[2]);
						
						m.Param = System.Convert.ToInt32(data[3]);
						
						m.Of1 = System.Convert.ToInt32(data[4]);
						m.Of2 = System.Convert.ToInt32(data[5]);
						m.Of3 = System.Convert.ToInt32(data[6]);
						m.Of4 = System.Convert.ToInt32(data[7]);
						m.Of5 = System.Convert.ToInt32(data[8]);
						
						MasterData.UnitLeaderSkillTurnData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_turn:" + MasterData.UnitLeaderSkillTurnData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillSortieData == null || this.retData.ContainsKey( "m_unit_leader_skill_sortie" ) )
			{
				// Sortie rows carry a Cid, a sortie count, a limit break, a base value and five
				// values in columns 5 to 9.
				MasterData.UnitLeaderSkillSortieData = new Dictionary<int, m_unit_leader_skill_sortie>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_sortie")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_sortie m = new m_unit_leader_skill_sortie();
						m.Id = System.Convert.ToInt32(data[0]);
						m.Cid = System.Convert.ToInt32(data[1]);
						m.SortieNum = System.Convert.ToInt32(data[2]);
						
						m.LimitBreak = System.Convert.ToInt32(data[3]);
						m.Base = System.Convert.ToInt32(data[4]);
						
						m.Of1 = System.Convert.ToInt32(data[5]);
						m.Of2 = System.Convert.ToInt32(data[6]);
						m.Of3 = System.Convert.ToInt32(data[7]);
						m.Of4 = System.Convert.ToInt32(data[8]);
						m.Of5 = System.Convert.ToInt32(data[9]);
						
						MasterData.UnitLeaderSkillSortieData.Add(m.Id, m);
					}

					Utility.Log("leader_skill_sortie:" + MasterData.UnitLeaderSkillSortieData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.UnitLeaderSkillReplaceTextData == null || this.retData.ContainsKey( "m_unit_leader_skill_replace_text" ) )
			{
				// Replace-text rows go into a list, not a dictionary, so repeated or overlapping
				// Min/Max ranges are all kept in response order.
				MasterData.UnitLeaderSkillReplaceTextData = new List<m_unit_leader_skill_replace_text>();
				if ((resData = analyzeReturnData("m_unit_leader_skill_replace_text")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_replace_text m = new m_unit_leader_skill_replace_text();
						m.Min = System.Convert.ToInt32(data[0]);
						m.Max = System.Convert.ToInt32(data[1]);
						m.Text = System.Convert.ToString(data[2]);

						MasterData.UnitLeaderSkillReplaceTextData.Add(m);
					}

					Utility.Log("leader_skill_replace_text:" + MasterData.UnitLeaderSkillReplaceTextData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitMaterialRecipeData == null || this.retData.ContainsKey( "m_unit_material_recipe" ) )
			{
				// Material, ability and stock recipes below use the same variable-length recipe
				// layout as character recipes: id, then any number of recipe ids.
				MasterData.UnitMaterialRecipeData = new Dictionary<int, m_unit_recipe>();
				if ((resData = analyzeReturnData("m_unit_material_recipe")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_recipe m = new m_unit_recipe();
						m.Id = System.Convert.ToInt32(data[0]);
						
						for( var count = 1; count < data.Length; count++ )
						{
							m.RecipeID.Add(System.Convert.ToInt32(data[count]));
						}
						
						MasterData.UnitMaterialRecipeData.Add(m.Id, m);
					}

					Utility.Log("UnitMaterialRecipeData:" + MasterData.UnitMaterialRecipeData.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitAbilityRecipeData == null || this.retData.ContainsKey( "m_unit_ability_recipe" ) )
			{
				MasterData.UnitAbilityRecipeData = new Dictionary<int, m_unit_recipe>();
				if ((resData = analyzeReturnData("m_unit_ability_recipe")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_recipe m = new m_unit_recipe();
						m.Id = System.Convert.ToInt32(data[0]);
						
						for( var count = 1; count < data.Length; count++ )
						{
							m.RecipeID.Add(System.Convert.ToInt32(data[count]));
						}
						
						MasterData.UnitAbilityRecipeData.Add(m.Id, m);
					}

					Utility.Log("UnitAbilityRecipeData:" + MasterData.UnitAbilityRecipeData.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.PremiumInheritanceData == null || this.retData.ContainsKey( "m_premium_inheritance" ) )
			{
				// Inheritance rows hold an id in column 0 followed by pairs of columns: a comma
				// list of ability ids and one decimal rate for that list.
				MasterData.PremiumInheritanceData = new Dictionary<int, m_premium_inheritance>();
				if ((resData = analyzeReturnData("m_premium_inheritance")) != null)
				{
					foreach(string[] data in resData)
					{
						m_premium_inheritance m = new m_premium_inheritance();
							
						m.Id = System.Convert.ToInt32(data[0]);
						// Pair k reads columns 2k+1 and 2k+2. For a row of five columns, pairs 0
						// and 1 use columns 1-2 and 3-4, then the test 5 > 5 fails and the loop
						// ends. Rows are expected to have an odd number of columns, since an even
						// count makes the last pair read one column past the row.
						for( int count = 0; data.Length > count * 2 + 1; count ++ )
						{
							m_premium_inheritance.skill_set skillSet = new m_premium_inheritance.skill_set();
							string skill =  System.Convert.ToString(data[count * 2 + 1]);
							decimal Rate =  System.Convert.ToDecimal(data[count * 2 + 1 + 1]);

							string[] skillAry = skill.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string ability in skillAry )
							{
								int abilityNum = System.Convert.ToInt32(ability);
                                // Ability ids with no entry in UnitJobSkillData are dropped, so an
                                // inheritance list naming an unknown skill simply loses that id
                                // instead of failing.
                                if(MasterData.UnitJobSkillData.ContainsKey(abilityNum))
                                {
                                    skillSet.SkillID = abilityNum;
                                    skillSet.Rate = Rate;
                                    m.SkillSet.Add(skillSet);
                                }
							}
						}
						
						MasterData.PremiumInheritanceData.Add(m.Id, m);
					}

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.PremiumInheritanceLegendData == null || this.retData.ContainsKey( "m_premium_inheritance_legend" ) )
			{
				// Legend inheritance is nested: ability id, then Cid, then the record, so one
				// ability can carry a different skill set per Cid.
				MasterData.PremiumInheritanceLegendData = new Dictionary<int, Dictionary<int, m_premium_inheritance>>();
				
				if ((resData = analyzeReturnData("m_premium_inheritance_legend")) != null)
				{
					foreach(string[] data in resData)
					{
						m_premium_inheritance m = new m_premium_inheritance();
							
						int abilityId = System.Convert.ToInt32(data[0]);
						int cid = System.Convert.ToInt32(data[1]);
						
						m.Id = abilityId;
						// Same pair loop shifted one column right: column 1 is the Cid, so pair k
						// uses columns 2k+2 and 2k+3, and a six-column row gives pairs from
						// columns 2-3 and 4-5.
						for( int count = 0; data.Length > count * 2 + 2; count ++ )
						{
							m_premium_inheritance.skill_set skillSet = new m_premium_inheritance.skill_set();
							string skill =  System.Convert.ToString(data[count * 2 + 2]);
							decimal Rate =  System.Convert.ToDecimal(data[count * 2 + 2 + 1]);

							string[] skillAry = skill.Split(new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							foreach( string ability in skillAry )
							{
								int abilityNum = System.Convert.ToInt32(ability);
								
                                if(MasterData.UnitJobSkillData.ContainsKey(abilityNum))
                                {
                                    skillSet.SkillID = abilityNum;
                                    skillSet.Rate = Rate;
                                    m.SkillSet.Add(skillSet);
                                }
							}
						}
						
						// The inner dictionary is created the first time an ability id appears, so
						// rows for one ability can arrive in any order.
						if( !MasterData.PremiumInheritanceLegendData.ContainsKey(abilityId))
						{
							MasterData.PremiumInheritanceLegendData.Add( 
							  abilityId,
							  new Dictionary<int, m_premium_inheritance>()
							);
						}

						// A second row with the same ability id and Cid makes the inner Add throw
						// ArgumentException.
						MasterData.PremiumInheritanceLegendData[abilityId].Add( cid, m);
					}

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitOverFusionData == null || this.retData.ContainsKey( "m_unit_over_fusion" ) )
			{
				// Over-fusion rows give five stat increases and a Gil cost, then up to three
				// material ids in columns 7 to 9.
				MasterData.UnitOverFusionData = new Dictionary<int, m_unit_over_fusion>();
				if ((resData = analyzeReturnData("m_unit_over_fusion")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_over_fusion m = new m_unit_over_fusion();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.UpHP = System.Convert.ToInt32( data[1]);
						m.UpStr = System.Convert.ToInt32( data[2]);
						m.UpAgi = System.Convert.ToInt32( data[3]);
						m.UpInt = System.Convert.ToInt32( data[4]);
						m.UpLuk = System.Convert.ToInt32( data[5]);
						m.Gil = System.Convert.ToInt32( data[6]);
						// Each of columns 7, 8 and 9 is added only if UnitMaterialData has that
						// id. With columns 101, 0 and 205 and only 101 and 205 known, Mat becomes
						// [101, 205]. The filter uses whatever material table is loaded at this
						// point.
						for( int num = 7; num < 10; num ++ )
						{
							int mat = System.Convert.ToInt32( data[num]);
							if( MasterData.UnitMaterialData.ContainsKey(mat) )
							{
								m.Mat.Add( mat );
							}
						}
						
						MasterData.UnitOverFusionData.Add( m.Id, m);
					}

					Utility.Log("UnitOverFusionData:" + MasterData.UnitOverFusionData.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitPremiumSkillReplaceTextData == null || this.retData.ContainsKey( "m_unit_premium_skill_replace_text" )	)
			{
				// Premium skill replace text reuses the leader skill replace-text record and list
				// layout.
				MasterData.UnitPremiumSkillReplaceTextData = new List<m_unit_leader_skill_replace_text>();
				if ((resData = analyzeReturnData("m_unit_premium_skill_replace_text")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_leader_skill_replace_text m = new m_unit_leader_skill_replace_text();
						m.Min = System.Convert.ToInt32(data[0]);
						m.Max = System.Convert.ToInt32(data[1]);
						m.Text = System.Convert.ToString(data[2]);

						MasterData.UnitPremiumSkillReplaceTextData.Add(m);
					}

					Utility.Log("premium_skill_replace_text:" + MasterData.UnitPremiumSkillReplaceTextData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.RecipePremiumSkillData == null || this.retData.ContainsKey( "m_recipe_premium_skill" ) )
			{
				MasterData.RecipePremiumSkillData = new Dictionary<int, m_recipe_premium_skill>();
				if ((resData = analyzeReturnData("m_recipe_premium_skill")) != null)
				{
					foreach(string[] data in resData)
					{
						m_recipe_premium_skill m = new m_recipe_premium_skill();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.Gil = System.Convert.ToInt32( data[1]);
						
						// Premium skill recipes read a Gil cost, then up to five material ids in
						// columns 2 to 6, kept only when UnitMaterialData has them.
						for( int num = 2; num < 7; num ++ )
						{
							int mat = System.Convert.ToInt32( data[num]);
							if( MasterData.UnitMaterialData.ContainsKey(mat) )
							{
								m.Mat.Add( mat );
							}
						}
						
						MasterData.RecipePremiumSkillData.Add( m.Id, m);
					}

					Utility.Log("RecipePremiumSkillData:" + MasterData.RecipePremiumSkillData.Count);
					
					yield return null;
				}
			}
			
//クエストミッション
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.QuestMissionData == null || this.retData.ContainsKey( "m_quest_mission" ) )
			{
				// Missions go into a list, and the mission Id is kept as a string; lookups by
				// quest group and level have to scan the list.
				MasterData.QuestMissionData = new List<m_quest_mission>();
				if ((resData = analyzeReturnData("m_quest_mission")) != null)
				{
					foreach(string[] data in resData)
					{
						m_quest_mission m = new m_quest_mission();

						m.Id = System.Convert.ToString(data[0]);
						m.Gid = System.Convert.ToInt32(data[1]);

						m.Lv = System.Convert.ToInt32(data[2]);
						m.IsDaily = (System.Convert.ToInt32(data[3]) == 1);
						// The reward type is cast straight from the integer to Define.eItemType
						// with no range check, so an unknown number becomes an unnamed enum value.
						m.RewardType = (Define.eItemType)System.Convert.ToInt32(data[4]);

						m.RewardId = System.Convert.ToInt32(data[5]);

						MasterData.QuestMissionData.Add(m);
					}

					Utility.Log("QuestMission:" + MasterData.QuestMissionData.Count);

					yield return null;
				}
			}
			
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.PlusFusionData == null || this.retData.ContainsKey( "m_unit_plus_fusion" ) )
			{
				// Plus fusion is a single object: last row wins, and no rows leave the default
				// object. Columns 0 to 4 are per-fusion increases, 5 to 9 the limits, 10 the Gil
				// cost.
				MasterData.PlusFusionData = new m_unit_plus_fusion();
				if ((resData = analyzeReturnData("m_unit_plus_fusion")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_plus_fusion m = new m_unit_plus_fusion();

						m.UpHp = System.Convert.ToInt32(data[0]);
						m.UpStr = System.Convert.ToInt32(data[1]);
						m.UpInt = System.Convert.ToInt32(data[2]);
						m.UpAgi = System.Convert.ToInt32(data[3]);
						m.UpLuk = System.Convert.ToInt32(data[4]);

						m.LimitHp = System.Convert.ToInt32(data[5]);
						m.LimitStr = System.Convert.ToInt32(data[6]);
						m.LimitInt = System.Convert.ToInt32(data[7]);
						m.LimitAgi = System.Convert.ToInt32(data[8]);
						m.LimitLuk = System.Convert.ToInt32(data[9]);

						m.Gil = System.Convert.ToInt32(data[10]);

						MasterData.PlusFusionData = m;

					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.MysticAdditionalData == null || this.retData.ContainsKey( "m_mystic_additional" ) )
			{
				MasterData.MysticAdditionalData = new Dictionary<int, m_mystic_additional>();
				if ((resData = analyzeReturnData("m_mystic_additional")) != null)
				{
					foreach(string[] data in resData)
					{
						m_mystic_additional m = new m_mystic_additional();

						m.Id = System.Convert.ToInt32(data[0]);
						m.Name = System.Convert.ToString(data[1]);
						// The additional type is cast from the integer in column 2 to
						// m_mystic_additional.AdditionalType without checking the value.
						m.Type = (m_mystic_additional.AdditionalType)System.Convert.ToInt32(data[2]);
						m.Lv = System.Convert.ToInt32(data[3]);
						m.Category = System.Convert.ToInt32(data[4]);

						m.Info = System.Convert.ToString(data[5]);
						m.RosettaNum = System.Convert.ToInt32(data[6]);
						m.PreAdditional = System.Convert.ToInt32(data[7]);
						m.Enable = (System.Convert.ToInt32(data[8]) == 1);
						m.Rate = System.Convert.ToInt32(data[9]);

						m.Param = System.Convert.ToSingle(data[10]);
						m.Turn = System.Convert.ToInt32(data[11]);
						m.Limit = System.Convert.ToInt32(data[12]);
						m.HighRosettaNum = System.Convert.ToInt32(data[13]);
						m.OpenMR = System.Convert.ToInt32(data[14]);

						MasterData.MysticAdditionalData.Add(m.Id, m);
					}
					Utility.Log("MysticAdditional:" + MasterData.MysticAdditionalData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.MysticStatusUpData == null || this.retData.ContainsKey( "m_mystic_status_up" ) )
			{
				// Status-up rows tie a weapon id and additional level to seven stat values in
				// columns 3 to 9.
				MasterData.MysticStatusUpData = new Dictionary<int, m_mystic_status_up>();
				if ((resData = analyzeReturnData("m_mystic_status_up")) != null)
				{
					foreach(string[] data in resData)
					{
						m_mystic_status_up m = new m_mystic_status_up();

						m.Id = System.Convert.ToInt32(data[0]);
						m.WeaponID = System.Convert.ToInt32(data[1]);
						m.AdditionalLv = System.Convert.ToInt32(data[2]);
						m.Hp = System.Convert.ToInt32(data[3]);
						m.Str = System.Convert.ToInt32(data[4]);

						m.Int = System.Convert.ToInt32(data[5]);
						m.Agi = System.Convert.ToInt32(data[6]);
						m.Luk = System.Convert.ToInt32(data[7]);
						m.Def = System.Convert.ToInt32(data[8]);
						m.Mdef = System.Convert.ToInt32(data[9]);

						MasterData.MysticStatusUpData.Add(m.Id, m);
					}
					Utility.Log("MysticStatusup:" + MasterData.MysticStatusUpData.Count);
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitStockData == null || this.retData.ContainsKey( "m_unit_stock" ) )
			{
				// Stock items carry display data, limit flags, a trade category and an optional
				// validity window.
				MasterData.UnitStockData = new Dictionary<int, m_unit_stock>();
				if ((resData = analyzeReturnData("m_unit_stock")) != null)	
				{
					foreach(string[] data in resData)
					{
						m_unit_stock m = new m_unit_stock();

						m.Id = System.Convert.ToInt32(data[0]);
						m.DispId = System.Convert.ToInt32(data[1]);
						m.Name = System.Convert.ToString(data[2]);

						m.Rare = System.Convert.ToInt32(data[3]);
						m.Info = System.Convert.ToString(data[4]);
						m.ExRare = System.Convert.ToInt32(data[5]);						
						// Limits is read as an unsigned integer, so a negative number in column 6
						// makes Convert.ToUInt32 throw OverflowException.
						m.Limits = System.Convert.ToUInt32(data[6]);
										
						m.Treasure = (System.Convert.ToUInt32(data[7]) == 1) ;						
						m.TradeCategory = System.Convert.ToInt32(data[8]);						
						
						System.DateTime tmp;
						// Validity dates use the same TryParse rule as limited quests: a blank or
						// unparsable column gives null rather than an error.
						if( System.DateTime.TryParse( System.Convert.ToString( data[9] ), out tmp ) ) 
						{
							m.ValidStart = tmp;
						}else{
							m.ValidStart = null;
						}
						if( System.DateTime.TryParse( System.Convert.ToString( data[10] ), out tmp ) ) 
						{
							m.ValidEnd = tmp;
						}else{
							m.ValidEnd = null;
						}
						
						// The flag is turned on in phase 4, only for ids listed in the stamina
						// recovery table.
						m.IsStaminaRec = false;	// デフォルトはfalse
						MasterData.UnitStockData.Add(m.Id, m);
						
					}

					Utility.Log("UnitStockData:" + MasterData.UnitStockData.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitStockRecipeData == null || this.retData.ContainsKey( "m_unit_stock_recipe" ) )
			{
				MasterData.UnitStockRecipeData = new Dictionary<int, m_unit_recipe>();
				if ((resData = analyzeReturnData("m_unit_stock_recipe")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_recipe m = new m_unit_recipe();
						m.Id = System.Convert.ToInt32(data[0]);
						
						for( var count = 1; count < data.Length; count++ )
						{
							m.RecipeID.Add(System.Convert.ToInt32(data[count]));
						}
						
						MasterData.UnitStockRecipeData.Add(m.Id, m);
					}

					Utility.Log("UnitStockRecipeData:" + MasterData.UnitStockRecipeData.Count);
					
					yield return null;
				}
			}
			
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;			
			if( MasterData.UnitMaterialUseData == null || this.retData.ContainsKey( "m_unit_material_use" ) )
			{
				// Material use rows have 32 columns: the material id, six element rewards, an eP
				// reward, then eight reward items.
				MasterData.UnitMaterialUseData = new Dictionary<int, m_unit_material_use>();
				if ((resData = analyzeReturnData("m_unit_material_use")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_material_use m = new m_unit_material_use();
						m.MatId = System.Convert.ToInt32(  data[0]);
						
						int idx = 1;
						int i = 0;
						for( i = 0; i < 6; i++ )
						{
							// Element reward i comes from column 1+i, so the six rewards use
							// columns 1 to 6.
							m.Reward_Element.Add( System.Convert.ToInt32( data[idx+i] ) );
						}
						m.Reward_eP = System.Convert.ToInt32 (data[7]);
						
						idx = 8;
						// Reward item i uses columns 8+3i, 9+3i and 10+3i as type, id and amount.
						// Item 2, for example, comes from columns 14, 15 and 16, and the last item
						// from columns 29, 30 and 31. Every row adds exactly eight items.
						for ( i = 0; i < 8; i++ )
						{
							Menu_DailyBonusScript.PrizeData rewards_Item = new Menu_DailyBonusScript.PrizeData();
							rewards_Item.type = (Define.eItemType)System.Convert.ToInt32 (data[idx+i*3]);
							rewards_Item.id = System.Convert.ToInt32 (data[idx+(i*3+1)]);
							rewards_Item.amount = System.Convert.ToInt32 (data[idx+(i*3+2)]);
							m.Reward_Item.Add (rewards_Item);
						}
						MasterData.UnitMaterialUseData.Add(m.MatId, m);
					}
					Utility.Log("UnitMaterialUseData:" + MasterData.UnitMaterialUseData.Count);
					yield return null;
				}
			}
			
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.GilgameshDefineData == null || this.retData.ContainsKey( "m_gilgamesh_define" ) )
			{
				// Gilgamesh settings form a single object; the last row wins.
				MasterData.GilgameshDefineData = new m_gilgamesh_define();
				if ((resData = analyzeReturnData("m_gilgamesh_define")) != null)
				{
					foreach(string[] data in resData)
					{
						m_gilgamesh_define m = new m_gilgamesh_define();

						m.LerningMax= System.Convert.ToInt32(data[0]);
						m.SkillMax= System.Convert.ToInt32(data[1]);
						m.RookieManage= System.Convert.ToSingle(data[2]);
						m.ExpertManage= System.Convert.ToSingle(data[3]);
						m.NormalizeSkill = System.Convert.ToInt32(data[4]);

						MasterData.GilgameshDefineData = m;

					}
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.GilgameshExpData == null || this.retData.ContainsKey( "m_gilgamesh_exp" ) )
			{
				// Experience per Gilgamesh level, keyed by the level in column 0.
				MasterData.GilgameshExpData = new Dictionary<int, m_gilgamesh_exp>();
				
				if ((resData = analyzeReturnData("m_gilgamesh_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_gilgamesh_exp m = new m_gilgamesh_exp();

						m.Lv = System.Convert.ToInt32(data[0]);
						m.Exp = System.Convert.ToInt32(data[1]);
						MasterData.GilgameshExpData.Add(m.Lv, m);


					}
					Utility.Log("GilgameshExpData:" + MasterData.GilgameshExpData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.GilgameshMasteryData == null || this.retData.ContainsKey( "m_gilgamesh_mastery" ) )
			{
				// Mastery rows are keyed by rarity, so the table holds at most one record per
				// rarity value.
				MasterData.GilgameshMasteryData = new Dictionary<int, m_gilgamesh_mastery>();
				
				if ((resData = analyzeReturnData("m_gilgamesh_mastery")) != null)
				{
					foreach(string[] data in resData)
					{
						m_gilgamesh_mastery m = new m_gilgamesh_mastery();

						m.Rare = System.Convert.ToInt32(data[0]);
						m.Point = System.Convert.ToInt32(data[1]);
						m.PointBonus = System.Convert.ToInt32(data[2]);
						MasterData.GilgameshMasteryData.Add(m.Rare, m);
					}
					Utility.Log("GilgameshMasteryData:" + MasterData.GilgameshMasteryData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitCharacterSlotData == null || this.retData.ContainsKey( "m_unit_character_slot" ) )
			{
				// Character slot rows map an id to a default weapon.
				MasterData.UnitCharacterSlotData = new Dictionary<int, m_unit_character_slot>();
				
				if ((resData = analyzeReturnData("m_unit_character_slot")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_character_slot m = new m_unit_character_slot();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.DefWeapon = System.Convert.ToInt32(data[1]);

						MasterData.UnitCharacterSlotData.Add(m.Id, m);
					}
					Utility.Log("UnitCharacterSlotData:" + MasterData.UnitCharacterSlotData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.MysticRareData == null || this.retData.ContainsKey( "m_mystic_rare" ) )
			{
				// Mystic rarity rows are keyed by rarity and give a low and a high value.
				MasterData.MysticRareData = new Dictionary<int, m_mystic_rare>();
				
				if ((resData = analyzeReturnData("m_mystic_rare")) != null)
				{
					foreach(string[] data in resData)
					{
						m_mystic_rare m = new m_mystic_rare();

						m.Rare = System.Convert.ToInt32(data[0]);
						m.Low = System.Convert.ToInt32(data[1]);
						m.High = System.Convert.ToInt32(data[2]);
						MasterData.MysticRareData.Add(m.Rare, m);
					}
					Utility.Log("MysticRareData:" + MasterData.MysticRareData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.UnitSellOfBonus == null || this.retData.ContainsKey( "m_unit_character_sell_of_bonus" ) )
			{
				// Sell bonus values are decimals keyed by the integer in column 0.
				MasterData.UnitSellOfBonus = new Dictionary<int, decimal>();
				if ((resData = analyzeReturnData("m_unit_character_sell_of_bonus")) != null)
				{
					foreach(string[] data in resData)
					{
						MasterData.UnitSellOfBonus.Add( System.Convert.ToInt32(data[0]), System.Convert.ToDecimal(data[1]) );
					}

					Utility.Log("UnitSellOfBonus:" + MasterData.UnitSellOfBonus.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			// The tag table does not follow the null-or-key rule: it is always emptied, so a
			// response without m_unit_tag leaves it empty rather than keeping earlier tags.
			if( MasterData.UnitTagData == null )
			{
				MasterData.UnitTagData = new Dictionary<string, List<MenuCommon.ItemData>>();
			}
			MasterData.UnitTagData.Clear();
			if( this.retData.ContainsKey( "m_unit_tag" ) )
			{
				UTF8Encoding u = new UTF8Encoding();
				// The tag payload is not read through analyzeReturnData. The raw value is
				// decrypted with AESCrypt.DecryptString, using a key string made by decoding the
				// bytes from Utility.getByte(1) as UTF-8, and the plain text is parsed by JsonFx
				// into a dictionary from tag name to an array of objects.
				Dictionary<string, object> jsonDict = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(AESCrypt.DecryptString(this.retData["m_unit_tag"].ToString(), u.GetString(Utility.getByte(1))));
				
				foreach( KeyValuePair<string, object> dict in jsonDict )
				{
					string tag = dict.Key;
					List<MenuCommon.ItemData> items = new List<MenuCommon.ItemData>();

					// Each tag's value must deserialize as an array of dictionaries; any other
					// shape makes this cast throw InvalidCastException.
					Dictionary<string,object>[] data = (Dictionary<string,object>[])dict.Value;
				
					foreach( Dictionary<string,object> itmData in data )
					{
						// Each object must have "kind" and "iid" entries; kind is cast to
						// Define.eItemType and the third constructor argument is always 0.
						items.Add(new MenuCommon.ItemData( (Define.eItemType)System.Convert.ToInt32(itmData[ "kind" ]), System.Convert.ToInt32(itmData[ "iid" ]), 0 ) );
					}
					
					MasterData.UnitTagData.Add(tag, items);

				}
				
				Utility.Log("UnitTagData:" + MasterData.UnitTagData.Count);
				
				yield return null;
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			// The next three blocks only patch weapons that already exist: they need
			// UnitWeaponData and the key in the response, and rows for unknown weapon ids are
			// skipped. Each row replaces the weapon's LimitBreak, Destroyer or WeaponBonus object.
			if( MasterData.UnitWeaponData != null && this.retData.ContainsKey( "m_unit_weapon_limitbreak" ) )
			{
				if ((resData = analyzeReturnData("m_unit_weapon_limitbreak")) != null)
				{
					foreach(string[] data in resData)
					{
						int key = System.Convert.ToInt32(data[0]);
						
						if( MasterData.UnitWeaponData.ContainsKey(key) )
						{
							m_unit_weapon target = MasterData.UnitWeaponData[key];
							
							m_unit_weapon_limitbreak lim = new m_unit_weapon_limitbreak();
							// Limit-break values are split into physical, magic and mystic parts
							// from columns 1 to 3.
							lim.Physic = System.Convert.ToInt32(data[1]);
							lim.Magic = System.Convert.ToInt32(data[2]);
							lim.Mystic = System.Convert.ToInt32(data[3]);
							target.LimitBreak = lim;
						}
					}
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitWeaponData != null && this.retData.ContainsKey( "m_unit_weapon_destroyer" ) )
			{
				if ((resData = analyzeReturnData("m_unit_weapon_destroyer")) != null)
				{
					foreach(string[] data in resData)
					{
						int key = System.Convert.ToInt32(data[0]);
						
						if( MasterData.UnitWeaponData.ContainsKey(key) )
						{
							m_unit_weapon target = MasterData.UnitWeaponData[key];
							
							m_unit_weapon_destroyer dest = new m_unit_weapon_destroyer();
							dest.Param = System.Convert.ToInt32(data[1]);
							target.Destroyer = dest;
						}
					}
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitWeaponData != null && this.retData.ContainsKey( "m_unit_weapon_bonus" ) )
			{
				if ((resData = analyzeReturnData("m_unit_weapon_bonus")) != null)
				{
					foreach(string[] data in resData)
					{
						int key = System.Convert.ToInt32(data[0]);
						
						if( MasterData.UnitWeaponData.ContainsKey(key) )
						{
							m_unit_weapon target = MasterData.UnitWeaponData[key];
							
							m_unit_weapon_bonus dest = new m_unit_weapon_bonus();
							dest.Summon = System.Convert.ToInt32(data[1]);
							target.WeaponBonus = dest;
						}
					}
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitSupportMemoria == null || this.retData.ContainsKey( "m_unit_support_memoria" ) )
			{
				// Support memoria rows are keyed by Cid from column 0, so two rows for one Cid
				// make Add throw.
				MasterData.UnitSupportMemoria = new Dictionary<int, m_unit_support_memoria>();
				
				if ((resData = analyzeReturnData("m_unit_support_memoria")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_support_memoria m = new m_unit_support_memoria();
						
						m.Cid = System.Convert.ToInt32(data[0]);
						m.Num = System.Convert.ToInt32(data[1]);
						m.Param0_Id = System.Convert.ToInt32(data[2]);
						m.Param1_Id = System.Convert.ToInt32(data[3]);
						m.Text = System.Convert.ToString(data[4]);
						m.SkillKind = System.Convert.ToInt32(data[5]);
						
						MasterData.UnitSupportMemoria.Add(m.Cid, m);
					}
					Utility.Log("SupportMemoria:" + MasterData.UnitSupportMemoria.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
				
			if( MasterData.UnitSupportMemoriaExp == null || this.retData.ContainsKey( "m_unit_support_memoria_exp" ) )
			{
				MasterData.UnitSupportMemoriaExp = new Dictionary<int, m_unit_support_memoria_exp>();
				
				if ((resData = analyzeReturnData("m_unit_support_memoria_exp")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_support_memoria_exp m = new m_unit_support_memoria_exp();
						
						m.Id = System.Convert.ToInt32(data[0]);
						// Every column after the id becomes one level entry, so the list length
						// follows the row length; an id-only row gives an empty list.
						for( int num = 1; num < data.Length; num ++ )
						{
							m.LvList.Add(System.Convert.ToInt32(data[num]));
						}
						
						MasterData.UnitSupportMemoriaExp.Add(m.Id, m);
					}
					Utility.Log("SupportMemoriaExp:" + MasterData.UnitSupportMemoriaExp.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitAbilityTurn == null || this.retData.ContainsKey( "m_unit_ability_turn" ) )
			{
				// Ability turn rows pair an ability id with a count and a parameter.
				MasterData.UnitAbilityTurn = new Dictionary<int, m_unit_ability_turn>();
				
				if ((resData = analyzeReturnData("m_unit_ability_turn")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability_turn m = new m_unit_ability_turn();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.AbiId = System.Convert.ToInt32(data[1]);
						m.Num = System.Convert.ToInt32(data[2]);
						m.Param = System.Convert.ToInt32(data[3]);
						
						MasterData.UnitAbilityTurn.Add(m.Id, m);
					}
					Utility.Log("AbilityTurn:" + MasterData.UnitAbilityTurn.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitAbilityOffset == null || this.retData.ContainsKey( "m_unit_ability_offset" ) )
			{
				// Offset rows give an X and Y offset per id.
				MasterData.UnitAbilityOffset = new Dictionary<int, m_unit_ability_offset>();
				
				if ((resData = analyzeReturnData("m_unit_ability_offset")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability_offset m = new m_unit_ability_offset();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.OfsX = System.Convert.ToInt32(data[1]);
						m.OfsY = System.Convert.ToInt32(data[2]);
						
						MasterData.UnitAbilityOffset.Add(m.Id, m);
					}
					Utility.Log("AbilityOffset:" + MasterData.UnitAbilityOffset.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			
			if( MasterData.UnitAbilityOption == null || this.retData.ContainsKey( "m_unit_ability_option" ) )
			{
				// Option rows carry six integer parameters per id.
				MasterData.UnitAbilityOption = new Dictionary<int, m_unit_ability_option>();
				
				if ((resData = analyzeReturnData("m_unit_ability_option")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability_option m = new m_unit_ability_option();
						
						m.Id = System.Convert.ToInt32(data[0]);
						m.param0 = System.Convert.ToInt32(data[1]);
						m.param1 = System.Convert.ToInt32(data[2]);
						m.param2 = System.Convert.ToInt32(data[3]);
						m.param3 = System.Convert.ToInt32(data[4]);
						m.param4 = System.Convert.ToInt32(data[5]);
						m.param5 = System.Convert.ToInt32(data[6]);
						
						MasterData.UnitAbilityOption.Add(m.Id, m);
					}
					Utility.Log("AbilityOffset:" + MasterData.UnitAbilityOption.Count);
					
					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			// End of phase 2. Its tables include everything later phases filter against:
			// materials, job skills and the weapon patches.
			break;

		case 3: 
			// Phase 3 loads the ability master, the largest single layout, plus the support book.
			resData = null;
			if( MasterData.UnitAbilityData == null || this.retData.ContainsKey( "m_unit_ability" ) )
			{
				// Ability master with 78 columns (0 to 77). Phase 4 resets and refills gear slots
				// on these records, so they must exist before that phase runs.
				MasterData.UnitAbilityData = new Dictionary<int, m_unit_ability>();
				if ((resData = analyzeReturnData("m_unit_ability")) != null)
				{
					foreach(string[] data in resData)
					{
						m_unit_ability m = new m_unit_ability();
						m.Id = System.Convert.ToInt32(data[0]);
						m.DispId = System.Convert.ToInt32(data[1]);
						m.Name = System.Convert.ToString(data[2]);
						m.ActName = System.Convert.ToString(data[3]);
						m.Rare = System.Convert.ToInt32(data[4]);
						m.AttackType = System.Convert.ToInt32(data[5]);
						m.SorceryType = System.Convert.ToInt32(data[6]);
						m.Kind = System.Convert.ToInt32(data[7]);
						m.EffectKind = System.Convert.ToInt32(data[8]);
						m.EffectParam0 = System.Convert.ToSingle(data[9]);
						m.EffectParam1 = System.Convert.ToSingle(data[10]);
						m.EffectParam2 = System.Convert.ToSingle(data[11]);
						m.EffectParam3 = System.Convert.ToSingle(data[12]);
						m.EffectRate = System.Convert.ToInt32(data[13]);
						m.Attr1 = System.Convert.ToInt32(data[14]);
						m.Attr2 = System.Convert.ToInt32(data[15]);
						m.Attr3 = System.Convert.ToInt32(data[16]);
						m.Attr4 = System.Convert.ToInt32(data[17]);
						m.Attr5 = System.Convert.ToInt32(data[18]);
						m.Attr6 = System.Convert.ToInt32(data[19]);
						m.AttrFly = System.Convert.ToInt32(data[20]);
						m.EffectGrp = System.Convert.ToInt32(data[21]);
						m.InvocCount = System.Convert.ToInt32(data[22]);
						m.Info = System.Convert.ToString(data[23]);
						m.ShortInfo = System.Convert.ToString(data[24]);
						m.BaseExp = System.Convert.ToInt32(data[25]);
						m.LimitLv = System.Convert.ToInt32(data[26]);
						m.ExpId = System.Convert.ToInt32(data[27]);
						m.ShortPerLevel = System.Convert.ToInt32(data[28]);
						m.SellPrice = System.Convert.ToInt32(data[29]);
						
						// Column 30 is a comma list of job class ids added to EquipJob; pieces are
						// not filtered, so an empty piece such as in "1,,2" makes Convert.ToInt32
						// throw.
						string carry1 =  System.Convert.ToString(data[30]);
						if( !string.IsNullOrEmpty( carry1 ) )
						{
							string[] carry1Array = carry1.Split(new char[]{ ',' });
							foreach(string jobClass in carry1Array) m.EquipJob.Add(System.Convert.ToInt32(jobClass));
						}
						
						// Alchemy element slots use the same three triples as the weapon master,
						// at columns 31 to 39 here.
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[31]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[32]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[33]) );
						
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[34]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[35]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[36]) );
						
						m.AlchemyElementType.Add( System.Convert.ToInt32(data[37]) );
						m.AlchemyElementLv.Add( System.Convert.ToInt32(data[38]) );
						m.AlchemyElementCoefficient.Add( System.Convert.ToSingle(data[39]) );
						
						// Columns 40 to 51 alternate a flat value and a rate for HP, strength,
						// agility, intelligence, luck and defence; magic defence and its rate come
						// later, from columns 56 and 57.
						m.Hp = System.Convert.ToInt32(data[40]);
						m.HpRate = System.Convert.ToInt32(data[41]);
						m.Str = System.Convert.ToInt32(data[42]);
						m.StrRate = System.Convert.ToInt32(data[43]);
						m.Agi = System.Convert.ToInt32(data[44]);
						m.AgiRate = System.Convert.ToInt32(data[45]);
						m.Int = System.Convert.ToInt32(data[46]);
						m.IntRate = System.Convert.ToInt32(data[47]);
						m.Luk = System.Convert.ToInt32(data[48]);
						m.LukRate = System.Convert.ToInt32(data[49]);
						m.Def = System.Convert.ToInt32(data[50]);
						m.DefRate = System.Convert.ToInt32(data[51]);
						m.Attr7 = System.Convert.ToInt32(data[52]);
						m.Attr8 = System.Convert.ToInt32(data[53]);
						m.Limits = System.Convert.ToInt32(data[54]);
						m.DamageType = System.Convert.ToInt32(data[55]);
						m.Mdef = System.Convert.ToInt32(data[56]);
						m.MdefRate = System.Convert.ToInt32(data[57]);
						
						// AtkAddition can be filled from two places. Column 58 adds one value
						// unless it is -1, then column 66 adds its comma list, skipping empty
						// pieces. With 58 = "-1" and 66 = "4,,7" the list is [4, 7]; with 58 = "2"
						// it is [2, 4, 7].
						int dt = System.Convert.ToInt32(data[58]);
						if(dt != -1)
						{
							m.AtkAddition.Add( dt );
						}

						m.IsSlot = System.Convert.ToInt32(data[59]);
						m.ExRare = System.Convert.ToInt32(data[60]);

						m.Treasure = System.Convert.ToInt32(data[61]) == 1;
						
						m.IconType = System.Convert.ToInt32(data[62]);
						
						m.Counter = System.Convert.ToInt32(data[63]);
						m.Critical = System.Convert.ToInt32(data[64]);
						m.Avoid = System.Convert.ToInt32(data[65]);
						
						string atk =  System.Convert.ToString(data[66]);
						if( atk != string.Empty )
						{
							string[] resAtk =atk.Split(',');
							for( int i = 0 ; i < resAtk.Length; i++)
							{
								if( resAtk [i ] == string.Empty ) continue;
								int num = int.Parse( resAtk[ i ] );
								m.AtkAddition.Add( num );
							}
						}

						m.Protect =  System.Convert.ToString(data[67]);

						// Column 68 is a comma list of weapon limits where negative values are
						// skipped: "3,-1,5" gives [3, 5]. Unlike column 66, empty pieces are not
						// skipped here, so "3,,5" makes int.Parse throw.
						string lm = System.Convert.ToString(data[68]);
						if( lm != string.Empty )
						{
							string[] li = lm.Split(',');
							for( int i = 0 ; i < li.Length; i ++ )
							{
								int num = int.Parse( li[ i ] );
								if( num >= 0 )
								{
									m.LimitsWeapon.Add(num);
								}
							}
						}

						// Flags from columns 69, 71 and 75 are true only for the value 1; DispName
						// and TargetJobSkill from columns 76 and 77 are the last fields read.
						m.SlotFree = System.Convert.ToInt32(data[69]) == 1;
						m.MagicSword = System.Convert.ToInt32(data[70]);
						m.Special = System.Convert.ToInt32(data[71]) == 1;
						m.DamageLimit = System.Convert.ToInt32(data[72]);
						m.CometNum = System.Convert.ToInt32(data[73]);
						m.Talisman = System.Convert.ToInt32(data[74]);
						m.LeaderStatus = System.Convert.ToInt32(data[75]) == 1;
						m.DispName = System.Convert.ToString(data[76]);
                        m.TargetJobSkill = System.Convert.ToInt32(data[77]);
						
						MasterData.UnitAbilityData.Add(m.Id, m);
					}

					Utility.Log("UnitAbilityData:" + MasterData.UnitAbilityData.Count);

					yield return null;
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// The support book table follows the same rebuild test as the others.
			if( MasterData.SupportBook == null || this.retData.ContainsKey( "m_unit_support_book" ) )
			{
				MasterData.SupportBook = new Dictionary<int, m_unit_support_memoria_book>();
				resData = analyzeReturnData("m_unit_support_book");
			}
			// End of phase 3: the break leads to the finish-or-continue step.
			break;
			
		case 4: 
			// Phase 4 applies the final tables and patches. None of its blocks yield, so the whole
			// phase runs in one frame.
			resData = null;
			// 称号情報
			if( MasterData.PlayerTitle == null || this.retData.ContainsKey( "m_player_title" ) )
			{
				// Titles are keyed by their column 0 id; rewards are attached to them by the next
				// block.
				MasterData.PlayerTitle = new Dictionary<int, m_player_title>();
				if ((resData = analyzeReturnData("m_player_title")) != null)
				{
					foreach( string[] data in resData )
                    {
						m_player_title tmp = new m_player_title();
						tmp.Id = System.Convert.ToInt32( data[ 0 ] );	
						tmp.Name = System.Convert.ToString( data[ 1 ] );
						tmp.Info = System.Convert.ToString( data[ 2 ] );
						MasterData.PlayerTitle.Add(tmp.Id, tmp);
					}
				}
			}

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// Rewards have no table of their own: each row is appended to the Reward list of the
			// title whose id is in column 1. Rows for titles not in PlayerTitle are skipped, and
			// nothing is appended when the response lacks the key.
			if( this.retData.ContainsKey( "m_player_title_reward" ) )
			{
				if ((resData = analyzeReturnData("m_player_title_reward")) != null)
				{
					foreach( string[] data in resData )
                    {
                        int id = System.Convert.ToInt32(data[1]);
                        if (MasterData.PlayerTitle.ContainsKey(id))
                        {
                            m_player_title.reward tmp = new m_player_title.reward();
                            tmp.Id = System.Convert.ToInt32(data[0]);
                            tmp.Name = System.Convert.ToString(data[2]);
                            tmp.RewardKind = System.Convert.ToInt32(data[3]);
                            tmp.RewardId = System.Convert.ToInt32(data[4]);
                            tmp.RewardAmount = System.Convert.ToInt32(data[5]);
                            MasterData.PlayerTitle[id].Reward.Add(tmp);
                        }
					}
				}
			}

			// ちょこぼ武器情報
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.ChocoboWeaponData == null || this.retData.ContainsKey( "m_unit_chocobo_default_weapon" ) )
			{
				// Nested by category, then difficulty. The inner dictionary is created on the
				// first row of a category, and two rows with the same category and difficulty make
				// Add throw.
				MasterData.ChocoboWeaponData = new Dictionary<int, Dictionary<int, m_unit_chocobo_default_weapon>>();
				if ((resData = analyzeReturnData("m_unit_chocobo_default_weapon")) != null)
				{
					foreach( string[] data in resData )
                    {
						m_unit_chocobo_default_weapon tmp = new m_unit_chocobo_default_weapon();
						tmp.Category = System.Convert.ToInt32( data[ 0 ] );	
						tmp.WeaponID = System.Convert.ToInt32( data[ 1 ] );
						tmp.Difficult = System.Convert.ToInt32( data[ 2 ] );
                        if (!MasterData.ChocoboWeaponData.ContainsKey(tmp.Category))
                        {
                            MasterData.ChocoboWeaponData.Add(tmp.Category, new Dictionary<int, m_unit_chocobo_default_weapon>());
                        }
                        MasterData.ChocoboWeaponData[tmp.Category].Add(tmp.Difficult, tmp);
					}
				}
			}

			// ユニット理想姿データ
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if( MasterData.PlusFusionOverLimitData == null || this.retData.ContainsKey( "m_unit_plus_fusion_overlimit" ) )
			{
				// Over-limit rows are keyed by their count value in column 0 and give limits per
				// stat plus a Gil cost.
				MasterData.PlusFusionOverLimitData = new Dictionary<int, m_unit_plus_fusion_overlimit>();
				if ((resData = analyzeReturnData("m_unit_plus_fusion_overlimit")) != null)
				{
					foreach( string[] data in resData )
					{
						m_unit_plus_fusion_overlimit tmp = new m_unit_plus_fusion_overlimit();
						tmp.Num = System.Convert.ToInt32( data[ 0 ] );
						tmp.LimitHp = System.Convert.ToInt32( data[ 1 ] );
						tmp.LimitStr = System.Convert.ToInt32( data[ 2 ] );
						tmp.LimitInt = System.Convert.ToInt32( data[ 3 ] );
						tmp.LimitAgi = System.Convert.ToInt32( data[ 4 ] );
						tmp.LimitLuk = System.Convert.ToInt32( data[ 5 ] );
						tmp.Gil = System.Convert.ToInt32( data[ 6 ] );
						// Every column from 7 to the end of the row is a candidate material and is
						// kept only if UnitCharacterData has that id, so the material list length
						// varies with the row and with what phase 0 loaded.
						for( int num = 7; num < data.Length; num ++ )
						{
							int mat = System.Convert.ToInt32( data[num]);
							if( MasterData.UnitCharacterData.ContainsKey(mat) )
							{
								tmp.Material.Add( mat );
							}
						}

						MasterData.PlusFusionOverLimitData.Add( tmp.Num, tmp );
					}
				}
			}


			// 召喚スタミナ回復情報
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			// Marks stock items that recover stamina. Only ids present in UnitStockData are
			// flagged, and ids absent from this table keep whatever flag they already had.
			if( this.retData.ContainsKey( "m_unit_stock_stamina_rec" ) )
			{
				if ((resData = analyzeReturnData("m_unit_stock_stamina_rec")) != null)
				{
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitStockData.ContainsKey( key ) )
						{
							MasterData.UnitStockData[ key ].IsStaminaRec = true;
						}
					}
				}
			}

			// 討伐武器情報
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			// Marks weapons counted for kill tracking, matched by weapon id in column 0; unknown
			// ids are skipped.
			if( this.retData.ContainsKey( "m_unit_weapon_kill_count" ) )
			{
				if ((resData = analyzeReturnData("m_unit_weapon_kill_count")) != null)
				{
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitWeaponData.ContainsKey( key ) )
						{
							MasterData.UnitWeaponData[ key ].isKillCountTarget = true;
						}
					}
				}
			}
			// アルケミー数制限

			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			// Sets the enable count on existing alchemy recipes from column 1; recipes not listed
			// keep their current EnableCount.
			if( this.retData.ContainsKey( "m_recipe_alchemy_kill_count" ) )
			{
				if ((resData = analyzeReturnData("m_recipe_alchemy_kill_count")) != null)
				{
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.RecipeAlchemyData.ContainsKey( key ) )
						{
							MasterData.RecipeAlchemyData[ key ].EnableCount = System.Convert.ToInt32(data[1]);
						}
					}
				}
			}

// --- アビリティギアスロット情報ダウンロード -----------------------------------
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			// ギアスロット情報をクリア.
			if (MasterData.UnitAbilityData != null)
			{
				// Every ability's gear slots are reset before this response is applied, so slots
				// from an earlier load are not carried over when the gear slot table is missing or
				// shorter.
				foreach (KeyValuePair<int, m_unit_ability> ability in MasterData.UnitAbilityData)
				{
					ability.Value.initGearSlot();
				}
			}
			resData = null;
			if ((this.retData.ContainsKey("m_unit_ability_gear_slot")) ) {
				if ((resData = analyzeReturnData("m_unit_ability_gear_slot")) != null){
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitAbilityData.ContainsKey( key ) )
						{
							// Column 1 is the slot index into GearSlot and column 2 the material
							// placed there; GearSlot must accept that index, so the slot numbers
							// have to fit whatever initGearSlot prepared.
							int slotNo = System.Convert.ToInt32(data[1]);
							int materialId = System.Convert.ToInt32(data[2]);
							MasterData.UnitAbilityData[ key ].GearSlot[slotNo] = materialId;
						}
					}
				}
			}
				
			// ギアのマスタデータを設定.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			if (MasterData.UnitAbilityData != null)
			{
				// Gear data on every material is cleared before the gear table is applied, so only
				// materials listed in m_unit_material_gear end up with gear data.
				foreach (KeyValuePair<int, m_unit_material> material in MasterData.UnitMaterialData) {
					material.Value.GearData = null;
				}
			}
			resData = null;
			if ((this.retData.ContainsKey("m_unit_material_gear")) ) {
				if ((resData = analyzeReturnData("m_unit_material_gear")) != null){
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitMaterialData.ContainsKey( key ) )
						{
							m_unit_material materialData = MasterData.UnitMaterialData[ key ];
							// A new gear record is created per listed material with its set and
							// remove costs. The element, status and support blocks that follow
							// only fill materials whose GearData was set here, so this block must
							// run first.
							m_unit_material_gear gearData = new m_unit_material_gear();
							gearData.MaterialId = key;
							gearData.SetCost = System.Convert.ToInt32(data[1]);
							gearData.RemoveCost = System.Convert.ToInt32(data[2]);
							materialData.GearData = gearData;
						}
					}
				}
			}
			// ギアの属性マスタデータを設定.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if ((this.retData.ContainsKey("m_unit_material_gear_element")) ) {
				if ((resData = analyzeReturnData("m_unit_material_gear_element")) != null){
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitMaterialData.ContainsKey( key ) )
						{
							if (MasterData.UnitMaterialData[key].GearData != null) {
								// Element k comes from column k+1, so the eight elements use
								// columns 1 to 8 and the flying value column 9.
								for (int loop = 0; loop < 8; loop ++) {
									MasterData.UnitMaterialData[key].GearData.Element[loop] = System.Convert.ToInt32(data[loop + 1]);
								}
								MasterData.UnitMaterialData[key].GearData.Fly = System.Convert.ToInt32(data[9]);
							}
						}
					}
				}
			}
			// ギアのステータスマスタデータを設定.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if ((this.retData.ContainsKey("m_unit_material_gear_status")) ) {
				if ((resData = analyzeReturnData("m_unit_material_gear_status")) != null){
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitMaterialData.ContainsKey( key ) )
						{
							if (MasterData.UnitMaterialData[key].GearData != null) {
								// Gear status columns 1 to 9 are HP, strength, intelligence,
								// agility, luck, defence, magic defence, critical and avoid.
								MasterData.UnitMaterialData[key].GearData.Hp = System.Convert.ToInt32(data[1]);
								MasterData.UnitMaterialData[key].GearData.Str = System.Convert.ToInt32(data[2]);
								MasterData.UnitMaterialData[key].GearData.Int = System.Convert.ToInt32(data[3]);
								MasterData.UnitMaterialData[key].GearData.Agi = System.Convert.ToInt32(data[4]);
								MasterData.UnitMaterialData[key].GearData.Luk = System.Convert.ToInt32(data[5]);
								MasterData.UnitMaterialData[key].GearData.Def = System.Convert.ToInt32(data[6]);
								MasterData.UnitMaterialData[key].GearData.Mdef = System.Convert.ToInt32(data[7]);
								MasterData.UnitMaterialData[key].GearData.Cri = System.Convert.ToInt32(data[8]);
								MasterData.UnitMaterialData[key].GearData.Avoid = System.Convert.ToInt32(data[9]);
							}
						}
					}
				}
			}
			// ギアのブーストマスタデータを設定.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			resData = null;
			if ((this.retData.ContainsKey("m_unit_material_gear_support")) ) {
				if ((resData = analyzeReturnData("m_unit_material_gear_support")) != null){
					foreach( string[] data in resData )
					{
						int key = System.Convert.ToInt32(data[0]);
						if( MasterData.UnitMaterialData.ContainsKey( key ) )
						{
							if (MasterData.UnitMaterialData[key].GearData != null) {
								// Support rows give row, column and additional boost values from
								// columns 1 to 3.
								MasterData.UnitMaterialData[key].GearData.RowUp = System.Convert.ToInt32(data[1]);
								MasterData.UnitMaterialData[key].GearData.ColUp = System.Convert.ToInt32(data[2]);
								MasterData.UnitMaterialData[key].GearData.AdUp = System.Convert.ToInt32(data[3]);
							}
						}
					}
				}
			}

			// 武器JSダウンロード
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( this.retData.ContainsKey( "m_unit_weapon_js" ) )
			{
				if ((resData = analyzeReturnData("m_unit_weapon_js")) != null)
				{
					// When the JS table is present, every weapon's per-level JS status is cleared
					// first, so weapons missing from the table end up with none.
					foreach (KeyValuePair<int, m_unit_weapon> emblem in MasterData.UnitWeaponData)
					{
						emblem.Value.jsStatus.Clear();
					}
					foreach(string[] data in resData)
					{
						int key = System.Convert.ToInt32(data[0]);
						if (MasterData.UnitWeaponData.ContainsKey(key))
						{
							Dictionary<int, m_unit_weapon.m_unit_weapon_js> emblem = MasterData.UnitWeaponData[key].jsStatus;
							// Each row adds one level entry to its weapon; a second row for the
							// same weapon and level makes Add throw ArgumentException.
							int lv = System.Convert.ToInt32(data[1]);
							m_unit_weapon.m_unit_weapon_js add = new m_unit_weapon.m_unit_weapon_js();
							add.Hp = System.Convert.ToInt32(data[2]);
							add.Str = System.Convert.ToInt32(data[3]);
							add.Int = System.Convert.ToInt32(data[4]);
							add.Agi = System.Convert.ToInt32(data[5]);
							add.Luk = System.Convert.ToInt32(data[6]);
							add.Def = System.Convert.ToInt32(data[7]);
							add.Mdef = System.Convert.ToInt32(data[8]);
							add.Cri = System.Convert.ToInt32(data[9]);
							add.Avoid = System.Convert.ToInt32(data[10]);
							// Damage columns are out of statement order: magic damage is column
							// 11, general damage 12 and physical damage 13, with the limit break
							// in column 14.
							add.Damage = System.Convert.ToInt32(data[12]);
							add.PhyDamage = System.Convert.ToInt32(data[13]);
							add.MgcDamage = System.Convert.ToInt32(data[11]);
							add.LimitBreak = System.Convert.ToInt32(data[14]);
							emblem.Add(lv, add);
						}
					}
				}
			}

			// 古文書スキル追加情報.
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);

			resData = null;
			if( MasterData.JobSkillMementoInfoData == null || this.retData.ContainsKey( "m_unit_job_skill_memento_info" ) )
			{
				// Memento info is grouped into one list per job skill id, keeping rows in response
				// order; the list is created on the first row for each id.
				MasterData.JobSkillMementoInfoData = new Dictionary<int, List<m_unit_job_skill_memento_info>>();
				if ((resData = analyzeReturnData("m_unit_job_skill_memento_info")) != null)
				{
					foreach( string[] data in resData )
					{
						m_unit_job_skill_memento_info tmp = new m_unit_job_skill_memento_info();
						tmp.JobSkillID = System.Convert.ToInt32( data[ 0 ] );	
						// The memento value is cast straight to Define.eMemento with no check on
						// its range.
						tmp.Memento = (Define.eMemento)System.Convert.ToInt32( data[ 1 ] );
						tmp.Info = System.Convert.ToString(data[2]);
                        if (!MasterData.JobSkillMementoInfoData.ContainsKey(tmp.JobSkillID))
                        {
                            MasterData.JobSkillMementoInfoData.Add(tmp.JobSkillID, new List<m_unit_job_skill_memento_info>());
                        }
                        MasterData.JobSkillMementoInfoData[tmp.JobSkillID].Add(tmp);
					}
				}
			}
// ----------------------------------------------------------
			this.downloadCount++;
			this.downloadScript.LoadingGaugeUpdate((float)this.downloadCount/(float)allCount);
			// End of phase 4. If downloadScript keeps asking for later phases, each one lands on
			// no case and goes straight to the step below.
			break;

		}

		// isFinish is not set in this method. When it is true the user defaults are applied
		// through MenuCommon.SetUserDefault before downloadScript is told the master load is done.
		// Otherwise the next phase is requested with the current downloadCount, so the gauge keeps
		// counting across phases instead of restarting.
		if (this.isFinish) {
			MenuCommon.SetUserDefault ();
			this.downloadScript.finishDLMaster ();
		} else {
			this.downloadScript.DLMasterContinue (this.downloadPhase + 1, this.downloadCount);
		}
		// cleanup runs after either branch, once the phase's tables are stored and the next step
		// has been requested.
		this.cleanup ();
	}
}
