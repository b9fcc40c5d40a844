/*
 * Wraps either a single-line analyser or a combined analyser behind one interface, chosen by the
 * constructor's isCombine argument, and forwards every property and call to whichever one was
 * built. Only one of the two fields is ever set, and isCombine is read back from which one is
 * null, so the choice made at construction decides every later branch.
 */
using System;
using Analize.Single;

namespace Analize.Combine
{
    /// <summary>
    /// 一つのラインを解析するクラス
    /// </summary>
    public class AnalizeLine
    {
        Analize.Single.AnalizeLine m_single;
        AnalizeCombineLine m_combine;

	    /// <summary>
	    /// Builds from hint data: the single analyser uses only hintLines[0], while the combined
	    /// one takes all hint lines and their combine flags.
	    /// </summary>
	    public AnalizeLine( int lineLength, bool isCombine, byte[][] hintLines, bool[] hintCombine, int maxNumberNum )
        {
            if (isCombine)
            {
                m_combine = new AnalizeCombineLine(lineLength, hintLines, hintCombine, maxNumberNum);
            }
            else
            {
                m_single = new Analize.Single.AnalizeLine(lineLength, hintLines[0], maxNumberNum, new AnalizeMode());
            }
        }
        /// <summary>
        /// Builds from painted cells instead of hints; here too the single analyser takes only the
        /// first row.
        /// </summary>
        public AnalizeLine(bool[][] lines, bool isCombine, int maxNumberNum)
        {
            if (isCombine)
            {
                m_combine = new AnalizeCombineLine(lines, maxNumberNum);
            }
            else
            {
                m_single = new Analize.Single.AnalizeLine(lines[0], maxNumberNum, new AnalizeMode());
            }
        }


        public bool isCombine
        {
            get
            {
                // True whenever the single analyser was not built, i.e. the combined one is in
                // use.
                return m_single == null;
            }
        }

        public Analize.Single.AnalizeLine single
        {
            get
            {
                return m_single;
            }
        }

        public AnalizeCombineLine combine
        {
            get
            {
                return m_combine;
            }
        }

        public bool isComplete
        {
            get
            {
                if (isCombine) { return m_combine.isComplete; }
                else { return m_single.isComplete; }
            }
        }

        public bool isNuriable
        {
            get
            {
                if (isCombine) { return m_combine.isNuriable; }
                else { return m_single.isNuriable; }
            }
        }

        public eAnalizeState[][] lines
        {
            get
            {
                // Both branches return one array per line, so callers index rows the same way; the
                // single case wraps its line in a one-element array.
                if (isCombine) { return m_combine.lines.ToArrays(); }
                else { return new eAnalizeState[][] { m_single.line }; }
            }
        }

        public bool isHintCorrect
        {
            get
            {
                if (isCombine) { return m_combine.hints.isCorrect; }
                else { return m_single.hints.isCorrect; }
            }
        }

        public eLineAnalizeResult analizeResult
        {
            get
            {
                if (isCombine) { return m_combine.analizeResult; }
                else { return m_single.analizeResult; }
            }
        }

        public eAnalizeState[][] fixStateLines
        {
            get
            {
                // Same shape as lines: the single analyser's fixed states are wrapped as the only
                // row.
                if (isCombine) { return m_combine.fixStateLines.ToArrays(); }
                else { return new eAnalizeState[][] { m_single.fixState }; }
            }
        }

        /// <summary>
        /// ラインの難しさ
        /// </summary>
        public eLineLevel level
        {
            get
            {
                if (isCombine) { return m_combine.level; }
                else { return m_single.level; }
            }
        }

        public int levelScore
        {
            get
            {
                if (isCombine) { return m_combine.levelScore; }
                else { return m_single.levelScore; }
            }
        }

        public bool levelIsDifficult
        {
            get
            {
                if (isCombine) { return m_combine.levelIsDifficult; }
                else { return m_single.levelIsDifficult; }
            }
        }


        /// <summary>
        /// 解析内容を削除する
        /// </summary>
        public void ClearAnalize()
        {
            if (isCombine)
            {
                m_combine.ClearAnalize();
            }
            else
            {
                m_single.ClearAnalize();
            }
        }

        /// <summary>
        /// 解析結果を削除する
        /// </summary>
        public void ClearAnalizeResult()
        {
            if (isCombine)
            {
                m_combine.ClearAnalizeResult();
            }
            else
            {
                m_single.ClearAnalizeResult();
            }
        }

        // 整数を更新する 
        public void Inc(ref int value)
        {
            // Advances a counter by 2 for a combined line and by 1 for a single one, e.g. 4
            // becomes 6 or 5.
            if (isCombine)
            {
                value += 2;
            }
            else
            {
                value += 1;
            }
        }

        public void ExecAnalizeHint(bool isAnalizeLevel)
        {
            // isAnalizeLevel only reaches the combined analyser; the single one's ExecAnalizeHint
            // takes no argument.
            if (isCombine)
            {
                m_combine.ExecAnalizeHint(isAnalizeLevel);
            }
            else
            {
                m_single.ExecAnalizeHint();
            }
        }
    }
}
