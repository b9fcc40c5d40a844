using System;
using System.Collections.Generic;
using System.Text;
using Analize;
using Analize.Single;
using PrsEditor;
using PrsRes;
using Xunit;

[Collection("engine")]
public class PicrossTests
{
	// '#' filled, 'x' crossed, '.' unknown.
	static eAnalizeState[] L(string s)
	{
		eAnalizeState[] l = new eAnalizeState[s.Length];
		for (int i = 0; i < s.Length; ++i) { l[i] = s[i] == '#' ? eAnalizeState.Nuri : s[i] == 'x' ? eAnalizeState.Batu : eAnalizeState.Non; }
		return l;
	}

	static string S(eAnalizeState[] l)
	{
		StringBuilder sb = new StringBuilder();
		foreach (eAnalizeState c in l) { sb.Append(c == eAnalizeState.Nuri ? '#' : c == eAnalizeState.Batu ? 'x' : '.'); }
		return sb.ToString();
	}

	static byte[] H(string hints)
	{
		if (hints.Length == 0) { return new byte[] { 0 }; }
		return Array.ConvertAll(hints.Split(','), byte.Parse);
	}

	static Analize.Single.AnalizeLine Single(string hints, string cells)
	{
		Analize.Single.AnalizeLine line = new Analize.Single.AnalizeLine(cells.Length, H(hints), 3, new AnalizeMode());
		Array.Copy(L(cells), line.line, cells.Length);
		line.ExecAnalizeHint();
		return line;
	}

	// ---- job 2: line analysis ----

	[Fact]
	public void SingleLineFixesTheOverlapOfItsHints()
	{
		Analize.Single.AnalizeLine line = Single("3,5", "..........");
		Assert.Equal(eLineAnalizeResult.Fix, line.analizeResult);
		Assert.Equal(".##..####.", S(line.fixState));
		Assert.Equal(eLineLevel.Single_Overlap, line.level);
		Assert.False(line.levelIsDifficult);
	}

	[Theory]
	[InlineData("", ".....", "xxxxx", eLineLevel.Single_Blank)]
	[InlineData("2,2", ".....", "##x##", eLineLevel.Single_Full)]
	[InlineData("1,1", "#.#..", "#x#xx", eLineLevel.Single_FixBatu)]
	[InlineData("3", "#....", "###xx", eLineLevel.Single_Overlap)]
	[InlineData("1,1", "..#..", ".x#x.", eLineLevel.Single_Unknown)]
	public void SingleLineLevelFollowsTheStepNeeded(string hints, string cells, string fix, eLineLevel level)
	{
		Analize.Single.AnalizeLine line = Single(hints, cells);
		Assert.Equal(fix, S(line.fixState));
		Assert.Equal(level, line.level);
		Assert.Equal(level == eLineLevel.Single_Unknown, line.levelIsDifficult);
	}

	[Fact]
	public void SingleLineErrorCompleteAndSettledNumbers()
	{
		Analize.Single.AnalizeLine wrong = Single("2", "#.#..");
		Assert.Equal(eLineAnalizeResult.Error, wrong.analizeResult);
		Assert.False(wrong.isNuriable);

		Analize.Single.AnalizeLine done = Single("1,2", "#x##x");
		Assert.Equal(eLineAnalizeResult.Complete, done.analizeResult);
		Assert.True(done.isComplete);
		Assert.True(done.hints.isCorrect);
		Assert.True(done.hints[0].isFix && done.hints[1].isFix);

		Analize.Single.AnalizeLine half = Single("1,2", "#....");
		Assert.True(half.hints[0].isFix);
		Assert.False(half.hints[1].isFix);
		Assert.False(half.hints.isCorrect);
	}

	[Fact]
	public void CombinedLineReadsTwoRowsTogether()
	{
		// Row A "##...#", row B ".##...": one group of 4 over both rows, then a 1 in A.
		bool[][] rows = { new[] { true, true, false, false, false, true }, new[] { false, true, true, false, false, false } };
		byte[][] hintLines;
		bool[] hintCombine;
		HintLine.MakeHints(rows, out hintLines, out hintCombine);
		Assert.Equal(new byte[] { 4, 1 }, hintLines[0]);
		Assert.Equal(new[] { true, false }, hintCombine);

		Analize.Combine.AnalizeLine line = new Analize.Combine.AnalizeLine(rows, true, 3);
		Assert.True(line.isCombine);
		line.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Fix, line.analizeResult);
		Assert.Equal("......", S(line.fixStateLines[0]));
		Assert.Equal(".....x", S(line.fixStateLines[1]));
		Assert.Equal(eLineLevel.Combine_Unknown, line.level);
		Assert.True(line.levelIsDifficult);
	}

	[Fact]
	public void CombinedLineFullErrorAndCorrect()
	{
		// A 4 over two rows of two cells fills them all.
		Analize.Combine.AnalizeLine full = new Analize.Combine.AnalizeLine(2, true, new byte[][] { new byte[] { 4 }, new byte[] { 0 } }, new bool[] { true }, 1);
		full.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Complete, full.analizeResult);
		Assert.Equal("##", S(full.fixStateLines[0]));
		Assert.Equal("##", S(full.fixStateLines[1]));

		// Separate 5 in A and 3 in B would touch, so no placement fits.
		Analize.Combine.AnalizeLine wrong = new Analize.Combine.AnalizeLine(5, true, new byte[][] { new byte[] { 5, 0 }, new byte[] { 0, 3 } }, new bool[] { false, false }, 3);
		wrong.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Error, wrong.analizeResult);
		Assert.False(wrong.isNuriable);

		Analize.Combine.AnalizeCombineLine line = new Analize.Combine.AnalizeCombineLine(3, new byte[][] { new byte[] { 3 }, new byte[] { 0 } }, new bool[] { true }, 2);
		Array.Copy(L("##."), line.lines[0], 3);
		Array.Copy(L(".#."), line.lines[1], 3);
		Assert.True(line.hints.isCorrect);
		line.lines[1][2] = eAnalizeState.Nuri;
		Assert.False(line.hints.isCorrect);
	}

	// ---- puzzle files and the board in play ----

	[Fact]
	public void ReaderReadsTheShippedFormatAndRejectsBadFiles()
	{
		PrsResData data = PrsResReader.Read(Encoding.UTF8.GetBytes("; heart\n3 2\n#.1\r\n0#.\n"));
		Assert.Equal(3, data.width);
		Assert.Equal(new[] { true, false, true }, data.isNuri[0]);
		Assert.Equal(new[] { false, true, false }, data.isNuri[1]);

		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3\n###\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 2\n###\n##\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 1\n#?#\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 2\n###\n")));
	}

	[Fact]
	public void BoardClearsByHintsUnlessTheAnswerIsAsked()
	{
		// Two solutions: the diagonal and the other diagonal.
		PrsResData data = PrsResReader.Read(Encoding.UTF8.GetBytes("2 2\n#.\n.#\n"));
		Prs_Play byHints = new Prs_Play(data, false);
		Prs_Play byAnswer = new Prs_Play(data, true);
		foreach (Prs_Play prs in new[] { byHints, byAnswer })
		{
			prs.SetState(1, 0, eAnalizeState.Nuri);
			prs.SetState(0, 1, eAnalizeState.Nuri);
		}
		Assert.True(byHints.isClearable);
		Assert.False(byAnswer.isClearable);
		Assert.Equal(eAnalizeState.Nuri, byHints.analizeV[0].line[1]);
	}
}
