/*
 * Generates 5x5 picture-logic puzzle boards for battles and hands them out as PrsResData.
 * Initialize picks a difficulty that indexes a tuning row, taken from
 * MasterData.BattlePictlogicaData or, when that is absent, from mEvaluationTbl. Each CreateLoop
 * call makes one attempt: it paints full lines, edge lines and random cells, can prune the shape
 * to what connects to the line starts, rejects banned or out-of-range boards, and stores an
 * accepted board in resData. QuestionCreateReq leaves a pending flag that Update retries each
 * frame, while CreateQuestion repeats attempts synchronously. Exa quests with the textbook item
 * load fixed boards, and fever turns every cell on.
 */
using System;
using UnityEngine;
using PrsRes;
using Analize;

public class QuestionCreater : MonoBehaviour
{

	/// <summary>
	/// Fallback tuning row used when master data is absent: filled-cell count, score range,
	/// straight and corner line counts, column-clear chance, fever chance in percent, and whether
	/// pruning to a connected shape applies.
	/// </summary>
	public struct EvaluationData
	{

		public	int		nuriNum;
		public	int		scoreMin;
		public	int		scoreMax;
		public	int		randomLine;
		public	int		cornerLine;
		public	int		batuLineRate;
		public	int		feverRate;
		public	bool	isStary;

		public EvaluationData(int nuri, int sMin, int sMax, int rLine, int cLine, int batu, int fever, bool stray)
		{
			nuriNum			= nuri;
			scoreMin		= sMin;
			scoreMax		= sMax;
			randomLine		= rLine;
			cornerLine		= cLine;
			batuLineRate	= batu;
			feverRate		= fever;
			isStary			= stray;
		}
	}

	private		static	GameObject	thisObj;
	private		PrsResData	resData;
	private		bool		mIsCreateReq;
	private		bool		mIsCreateCompleate;
	private		bool		mIsFeverCheck;
	private		int			mDifficulty;
	/// <summary>
	/// Capacity of the start-position arrays; each attempt records at most two starts, one from
	/// SetOneLine and one from SetCornerLine.
	/// </summary>
	const		int			c_lineStartLen = 8;
	private		int[]		mStartX;
	private		int[]		mStartY;
	/// <summary>
	/// Index of the last fixed Exa board; -1 means none has been drawn yet.
	/// </summary>
	private		int			mExaQuestion	= -1;
	private		bool		mIsFever;


	private	EvaluationData[]	mEvaluationTbl = {
		new EvaluationData(8, 0,   75, 1, 2, 3,  3, true),
		new EvaluationData(5, 0,   75, 1, 2, 10, 3, false),
		new EvaluationData(15,0,   75, 2, 0, 10, 3, false),
		new EvaluationData(22,0,  100, 0, 1, 5,  3, false),
		new EvaluationData(25,0,  1000,0, 0, 5,  2, false),
		new EvaluationData(20,100,1000,0, 0, 0,  1, false),
		new EvaluationData(15,150,1000,0, 0, 0,  1, false)
	};

	public bool IsFever()
	{
		return mIsFever;
	}

	public int GetDifficulty()
	{
		return mDifficulty;
	}

	///////////////////////////////////////////////////////////////////////////
	// public
	///////////////////////////////////////////////////////////////////////////
	public void Initialize(int difficulty)
	{
		// Exa quests with the textbook item switch to difficulty 100, which CreateLoop serves from
		// fixed boards or a fever board.
		if (GameResData.questData.isExa) {
			if (Menu_ExaBattlia.supportItem.textbook == (int)ItemData.eFlag.on) {
				mDifficulty = 100;
				return;
			}
		}

		if (MasterData.BattlePictlogicaData	== null) {
			// Without master data the level is kept as given and indexes the seven-row
			// mEvaluationTbl.
			mDifficulty		= difficulty;
			return;
		}
		int		maxDifficulty	= MasterData.BattlePictlogicaData.Count;
		// The requested level is clamped to the last master row and stored one higher: with 7
		// rows, a request of 9 becomes 6 and mDifficulty 7.
		if (difficulty >= maxDifficulty) {
			difficulty	= maxDifficulty-1;
		}
		mDifficulty	= difficulty+1;

		Utility.Log("Difficulty : " + difficulty);
	}

	public PrsResData  GetTutorialQuestion(string str)
	{
		// An empty name generates a board instead of loading a prepared one from Resources/Mondai.
		if (str == string.Empty) {
			return CreateQuestion();
		}

		TextAsset  stream	= Resources.Load("Mondai/" + str) as TextAsset;
		if (stream == null) {
			Utility.Log("question load err:" + str);
		}

		resData				= PrsResReader.Read(stream.bytes);
		return	resData;
	}

	public	PrsResData	GetExaQuestion()
	{
		int		questNum		= 35;
		// Advances by 1 to 35 modulo 35; starting from -1 a draw of 35 gives 34, and a later draw
		// of 1 wraps 34 to 0, loading Pict_Exa_Shinan_00.
		mExaQuestion			+= UnityEngine.Random.Range(0, questNum) + 1;
		if (mExaQuestion >= questNum) {
			mExaQuestion		-= questNum;
		}
		// While the pictFever ability is active, an all-filled board is generated instead of
		// reading a file.
		if (AbilityStateController.GetActiveAbilityTurn(true, Define.eAbilityEffectType.pictFever) > 0) {
			CreateLoop(true);
			return resData;
		}

		TextAsset stream		= Resources.Load("Mondai/Pict_Exa_Shinan_" + mExaQuestion.ToString("00")) as TextAsset;
		if (stream == null) {
			// A missing file draws another index and tries again.
			return GetExaQuestion();
		}
		resData					= PrsResReader.Read(stream.bytes);
		return	resData;
	}

	void Update()
	{
		// A pending request is retried every frame because each CreateLoop call makes only one
		// attempt.
		if (mIsCreateReq) {
			CreateLoop();
		}
	}

	public void QuestionCreateReq()
	{
		mIsCreateReq	= true;
		// Only a request made here arms the single fever roll in FeverCheck.
		mIsFeverCheck	= true;
		CreateLoop();
	}

	public PrsResData  CreateQuestion(bool setFever=false)
	{
		// Repeats attempts until one succeeds, then clears the completion flag so the next call
		// generates again.
		while (mIsCreateReq || !mIsCreateCompleate) {
			CreateLoop(setFever);
		}

		mIsCreateCompleate	= false;
		return resData;
	}

	public void CreateLoop(bool setFever=false)
	{
		// Exa quests with the textbook item take a fixed board unless fever is forced; that path
		// sets the completion flags itself.
		if (GameResData.questData.isExa && !setFever) {
			if (Menu_ExaBattlia.supportItem.textbook == (int)ItemData.eFlag.on) {
				GetExaQuestion();
				mIsCreateReq		= false;
				mIsCreateCompleate	= true;
				return;
			}
		}

		int							size			= 5;
		int							evalueSize		= 2;
		AnalizePrs_Edit				analize			= null;
		QuizSize					quizSize		= new QuizSize(size, size, evalueSize, evalueSize);
		AnalizeMode					analizeMode		= new AnalizeMode();

		// 評価値データ
		int		nuriNum;
		int		scoreMin;
		int		scoreMax;
		int		randomNum;
		int		cornerNum;
		int		batuLineRate;
		int		feverRate;
		bool	isStary;

		if (setFever && mDifficulty == 100) {
			// Fixed-file difficulty has no tuning row; the all-filled board needs none.
			nuriNum			= scoreMin = scoreMax = randomNum = cornerNum = 0;
			isStary			= false;
		}
		else if (MasterData.BattlePictlogicaData	== null) {
			nuriNum			= mEvaluationTbl[mDifficulty].nuriNum;
			scoreMin		= mEvaluationTbl[mDifficulty].scoreMin;
			scoreMax		= mEvaluationTbl[mDifficulty].scoreMax;
			randomNum		= mEvaluationTbl[mDifficulty].randomLine;
			cornerNum		= mEvaluationTbl[mDifficulty].cornerLine;
			isStary			= mEvaluationTbl[mDifficulty].isStary;
			// The fallback row has no ignore setting for column clears, so ignoreBatu is always on
			// there.
			analizeMode.ignoreBatu	= true;
		}
		else {
			nuriNum			= MasterData.BattlePictlogicaData[mDifficulty].NuriNum;
			scoreMin		= MasterData.BattlePictlogicaData[mDifficulty].ScoreMin;
			scoreMax		= MasterData.BattlePictlogicaData[mDifficulty].ScoreMax;
			randomNum		= MasterData.BattlePictlogicaData[mDifficulty].RandomLine;
			cornerNum		= MasterData.BattlePictlogicaData[mDifficulty].CornerLine;
			isStary			= (MasterData.BattlePictlogicaData[mDifficulty].Stary == 1 ? true : false);
			analizeMode.ignoreBatu	= (MasterData.BattlePictlogicaData[mDifficulty].IgnoreBatu == 1 ? true : false);

			// 温泉効果 ( 通過数增加で難易度増日 )
			long	breakGauge		= 0;
			breakGauge	= (long)BreakGauge.GetBreakGaugeNum();
			// QuestResData.arithmeticNum raises the score range by 5 per point, capped at 5
			// points, and the cap is written back to the shared value.
			if (QuestResData.arithmeticNum > 0) {
				if (QuestResData.arithmeticNum > 5) {
					QuestResData.arithmeticNum	= 5;
				}
				int		num	= QuestResData.arithmeticNum * 5;
				// Only rows with scoreMin of 60 or less are raised. Example: arithmeticNum 3 gives
				// num 15; with breakGauge 700, scoreMin 30 rises to 60 and scoreMax 100 to 125;
				// with breakGauge 500, 30 and 75 become 55 and 100; the final clamp keeps scoreMin
				// at most 60.
				if (scoreMin <= 60) {
					if (breakGauge > 650) {
						if (scoreMin < 45 + num) {
							scoreMin	= 45 + num;
						}
						else {
							scoreMin	+= num;
						}
						if (scoreMax < 110 + num) {
							scoreMax	= 110 + num;
						}
						else {
							scoreMax	+= num;
						}
					}
					else if (breakGauge > 400) {
						if (scoreMin < 40 + num) {
							scoreMin	= 40 + num;
						}
						else {
							scoreMin	+= num;
						}
						if (scoreMax < 85 + num) {
							scoreMax	= 85 + num;
						}
						else {
							scoreMax	+= num;
						}
					}
					else {
						scoreMin	+= num;
						scoreMax	+= num;
					}
					if (scoreMin > 60) {
						scoreMin = 60;
					}
				}
			}
			else if (breakGauge > 650) {
				// Without arithmetic points, a high break gauge only lifts scoreMax to a floor:
				// 110 above 650, 85 above 400.
				if (scoreMax < 110) {
					scoreMax	= 110;
				}
			}
			else if (breakGauge > 400) {
				if (scoreMax < 85) {
					scoreMax	= 85;
				}
			}

		}

		// Decided once per attempt; when true, the loop below fills all 25 cells and skips every
		// check.
		mIsFever			= FeverCheck(setFever);
		
		int		debugLoopCount	= 0;
		bool	isAllOk;

		do {
			analize				= new AnalizePrs_Edit(quizSize, analizeMode);

			bool[][]	isSetTbl;
			isSetTbl			= new bool[size][];
			for (int y=0; y<size; ++y) {
				isSetTbl[y]		= new bool[size];
			}

			if (mIsFever) {
				for (int x=0; x<size; ++x) {
					for (int y=0; y<size; ++y) {
						isSetTbl[y][x]	= true;
						analize.SetIsNuri(isSetTbl, quizSize, analizeMode);
					}
				}
				break;
			}

			// リセット
			mStartX	= new int[c_lineStartLen];
			mStartY	= new int[c_lineStartLen];
			// Start positions are cleared to -1 each attempt so CheckStary floods only from lines
			// painted in this attempt.
			for (int i=0; i<c_lineStartLen; ++i) {
				mStartX[i]	= -1;
				mStartY[i]	= -1;
			}

			// 一直線ライン
			SetOneLine(randomNum, ref isSetTbl);

			// 角ライン
			SetCornerLine(cornerNum, ref isSetTbl);


			// 随意塗りマス
			for (int i=0; i<nuriNum; ++i) {
				// Random cells can repeat, so nuriNum is an upper bound on the added cells, not an
				// exact count.
				int	x	= UnityEngine.Random.Range(0, size);
				int	y	= UnityEngine.Random.Range(0, size);
				isSetTbl[y][x]	= true;
			}

			// 無理矢理星を作る
			bool	isNg	= false;
			if (isStary) {
				// Pruning that removes more than 4 cells rejects the board.
				if (CheckStary(ref isSetTbl) == true) {
					isNg	= true;
				}
			}

			// 禁止パズル取得
			if (!isNg) {
				if (NgCheck(isSetTbl) == true) {
					isNg	= true;
				}
			}
			
			isAllOk		= false;
			if (!isNg) {
				// バッツラインをセット
				CheckBatu(ref isSetTbl);

				analize.SetIsNuri(isSetTbl, quizSize, analizeMode);
				int	getScore	= analize.analizeScore.score;
				// The analyzer's score must fall inside the inclusive range, e.g. 40 passes a
				// range of 40 to 85 and 86 fails it.
				if (getScore >= scoreMin && getScore <= scoreMax) {
					isAllOk		= true;
				}

				// バッットライン出現時の誤爆を防ぐ。
				if (IsAllWidthLineSet(isSetTbl)	== false) {
					isAllOk		= false;
				}
			}

			debugLoopCount++;
			// A rejected or unclearable board ends this call with mIsCreateReq still set, so the
			// body runs once per call and the caller retries.
			if (analize.isClearable == false || isAllOk == false) {
				return;
			}
		}
		while (analize.isClearable == false || isAllOk == false);

		// Accepted boards reach here, as do fever boards through the break.
		resData				= analize.ExportToPrsResData("test");

		Utility.Log(	"Success Score : " + analize.analizeScore.score +
						" NumEasy : " + analize.analizeScore.numEasy +
						" NumDifficult : " + analize.analizeScore.numDifficult +
						" LoopNum : " + debugLoopCount);

		mIsCreateReq		= false;
		mIsCreateCompleate	= true;
	}

	//***************************************************************************
	// 公開筆禁止パズル弾き
	private	bool	NgCheck(bool[][] setTbl)
	{
		if (MasterData.PictNgQuestionData == null) {
			return false;
		}
		if (MasterData.PictNgQuestionData.Count == 0) {
			return false;
		}
		
		string			str			= MasterData.PictNgQuestionData[1].Data;
		// The banned pattern is 25 comma-separated flags in row-major order, cell (x,y) at index
		// y*5+x, with line breaks removed.
		string[]		read		= str.ToString().Replace("\r", string.Empty).Replace("\n", string.Empty).Split(',');
		
		for (int y=0; y<5; y++) {
			for (int x=0; x<5; x++) {
				int		no		= y * 5 + x;
				bool	flag	= (int.Parse(read[no]) == (int)Define.eEnableFlag.on ? true : false);
				// Any differing cell means no match; only an exact copy of the pattern is banned.
				if (flag != setTbl[y][x]) {
					return false;
				}
			}
		}

		Utility.Log("NG QUESTION!!!");
		return true;
	}


	//***************************************************************************
	// 難しいラインに差し替える
	private bool IsDifficultLine()
	{
		return false;
	}

	//***************************************************************************
	// フィーバー判定
	private bool FeverCheck(bool setFever)
	{
		if (setFever == true) {
			return true;
		}
		if (AbilityStateController.GetActiveAbilityTurn(true, Define.eAbilityEffectType.pictFever) > 0) {
			return true;
		}

		if (!mIsFeverCheck) {
			return false;
		}

		mIsFeverCheck		= false;

		int				feverRate;
		if (MasterData.BattlePictlogicaData	== null) {
			feverRate		= mEvaluationTbl[mDifficulty].feverRate;
		}
		else {
			feverRate		= MasterData.BattlePictlogicaData[mDifficulty].FeverRate;
		}
		// Range(0,100) yields 0 to 99, so feverRate 3 means a 3 percent chance.
		if (UnityEngine.Random.Range(0, 100) >= feverRate) {
			return false;
		}

		return true;
	}


	//***************************************************************************
	// 無理矢理星を作る
	private bool CheckStary(ref bool[][] isSetTbl)
	{
		int		size	= 5;
		// Eight matches the start arrays; a -1 entry ends the list.
		int		loopNum	= 8;

		bool[][]	check;
		check			= new bool[size][];
		for (int x=0; x<size; ++x) {
			check[x]	= new bool[size];
		}
		for (int x=0; x<size; ++x) {
			for (int y=0; y<size; ++y) {
				check[y][x]		= false;
			}
		}
		for (int i=0; i<loopNum; ++i) {
			if (mStartX[i] == -1) {
				break;
			}
			CheckStaryLoop(isSetTbl, ref check, mStartX[i], mStartY[i]);
		}

		// 使われなかったマスをfalseにしていく
		int		num		= 0;
		// Every filled cell not reached from a start is cleared and counted; with no starts at
		// all, every filled cell is cleared.
		for (int x=0; x<size; ++x) {
			for (int y=0; y<size; ++y) {
				if (isSetTbl[y][x] != check[y][x]) {
					isSetTbl[y][x]	= false;
					num++;
				}
			}
		}

		return (num > 4 ? true : false);
	}

	private	void	CheckStaryLoop(bool[][] setNuri, ref bool[][] check, int x, int y)
	{
		int			size	= 5;

		// Four-way flood fill that stops outside the board, at visited cells and at empty cells;
		// diagonal neighbours do not connect.
		if (x < 0 || y < 0) {
			return;
		}
		if (x >= size || y >= size) {
			return;
		}
		if (check[y][x] == true) {
			return;
		}
		if (setNuri[y][x] == false) {
			return;
		}

		// 通過した場所をチェック。再度通る箇所はスルー。
		check[y][x] = true;

		CheckStaryLoop(setNuri, ref check, x+1, y);
		CheckStaryLoop(setNuri, ref check, x-1, y);
		CheckStaryLoop(setNuri, ref check, x, y-1);
		CheckStaryLoop(setNuri, ref check, x, y+1);
	}


	//***************************************************************************
	// バッツラインセット
	private void CheckBatu(ref bool[][] check)
	{
		int		size		= 5;
		int		batuLine;
		if (MasterData.BattlePictlogicaData	== null) {
			batuLine		= mEvaluationTbl[mDifficulty].batuLineRate;
		}
		else {
			batuLine		= MasterData.BattlePictlogicaData[mDifficulty].BatuLineRate;
		}

		long	breakGauge		= (long)BreakGauge.GetBreakGaugeNum();		
		// Above a break gauge of 600 no column is cleared.
		if (breakGauge > 600) {
			return;
		}

		// Clears when the 0 to 99 roll is at most batuLine, so a rate of 10 gives 11 chances in
		// 100.
		if (UnityEngine.Random.Range(0, 100) > batuLine) {
			return;
		}
		int	posX	= UnityEngine.Random.Range(0, size);

		for (int y=0; y<size; ++y) {
			check[y][posX]	= false;
		}
	}


	//***************************************************************************
	// 全横列塗られているかチェック
	private bool IsAllWidthLineSet(bool[][] isSetTbl)
	{
		int		size	= 5;

		for (int y=0; y<size; ++y) {
			bool	isWidthSet	= false;
			for (int x=0; x<size; ++x) {
				if (isSetTbl[y][x] == false) {
					continue;
				}
				isWidthSet		= true;
				break;
			}
			if (!isWidthSet) {
				return false;
			}
		}

		return true;
	}


	private void SetOneLine(int num, ref bool[][] isSet)
	{
		int	 size	= 5;

		for (int i=0; i<num; ++i) {
			int	 lineType	= UnityEngine.Random.Range(0,2);
			int	x=0,y=0;
			int	movX=0,movY=0;
			// Type 0 paints column x from the top; type 1 paints row y from the left.
			if (lineType == 0) {
				x		= UnityEngine.Random.Range(0, size);
				movY	= 1;
			}
			else {
				y		= UnityEngine.Random.Range(0, size);
				movX	= 1;
			}
			SetLineNuri(x, y, movX, movY, ref isSet);

			// スタート位置取得
			if (i == 0) {
				SetStartPos(x, y);
			}
		}
	}

	private void SetCornerLine(int num, ref bool[][] isSet)
	{
		// Each row holds start x, start y, step x, step y: top row, left column, right column,
		// bottom row.
		int[,]	look	= {
			{0, 0, 1, 0},
			{0, 0, 0, 1},
			{4, 0, 0, 1},
			{0, 4, 1, 0}
		};

		int i	= UnityEngine.Random.Range(0,4);

		for (int cnt=0; cnt<num; ++cnt) {
			int	x		= look[i,0];
			int	y		= look[i,1];
			int movX	= look[i,2];
			int movY	= look[i,3];

			SetLineNuri(x, y, movX, movY, ref isSet);

			// スタート位置取得
			if (cnt == 0) {
				SetStartPos(x, y);
			}

			// 引いた数字に近い数値を選ぶ
			if (num <= 2) {
				// For one or two edges the next index moves 1 to 3 ahead, so it always differs
				// from the last; e.g. index 3 plus 2 wraps to 1. More edges step round in order.
				i	+= UnityEngine.Random.Range(1,4);
			}
			else {
				i	+= 1;
			}
			if (i > 3) {
				i	-= 4;
			}
		}
	}

	private void SetLineNuri(int x, int y, int movX, int movY, ref bool[][] isSet)
	{
		int	 size	= 5;

		// Paints exactly 5 cells, so the start and step must keep the path inside the 5x5 board.
		for (int i=0; i<size; ++i) {
			isSet[y][x]	= true;
			x			+= movX;
			y			+= movY;
		}
	}

	// スタート位置セット
	private void SetStartPos(int x, int y)
	{
		const	int	loopNum	= 8;
		// Takes the first free slot; once all 8 are used, further starts are dropped.
		for (int i=0; i<loopNum; ++i) {
			if (mStartX[i] != -1) {
				continue;
			}
			mStartX[i]	= x;
			mStartY[i]	= y;
			break;
		}
	}

}
