/*
 * Rates how hard a combined line is by testing, in enum order, whether a fixed-paint or a
 * fixed-cross deduction is available, and reports the first level whose test passes. Both tests
 * read the same inputs: the hint line, the two state lines, and an id grid giving for each cell
 * the index of the hint assigned to it, or a negative value for cells not yet analysed. Each test
 * builds a per-line, per-hint flag table and then asks whether a hint that is not yet fixed has
 * its flag set on the line or lines it spans.
 */
using Analize.Single;

namespace Analize.Combine
{
    class AnalizeLineLevel
    {
        /// <summary>
        /// Used both as line indexes and as neighbour directions.
        /// </summary>
        const int A = 0;
        const int B = 1;
        const int AB = 2;

        HintLine m_hints;
        AnalizeStateLines m_lines;
        IntLines m_approvedIdLines;

        public AnalizeLineLevel(HintLine hints, AnalizeStateLines lines, IntLines approvedIdLines)
        {
            m_hints = hints;
            m_lines = lines;
            m_approvedIdLines = approvedIdLines;
        }

        /// <summary>
        /// 難易度を返します。
        /// </summary>
        public eLineLevel GetLevel()
        {
            // Levels are tried from lowest up; Zero never matches and Combine_Unknown always does,
            // so the first available deduction decides the level.
            for (eLineLevel lv = eLineLevel.Zero; lv < eLineLevel.Max; ++lv)
            {
                bool answer = false;

                switch (lv)
                {
                    default:
                        break;
                    case eLineLevel.Zero:
                        answer = false;
                        break;
                    case eLineLevel.Combine_FixNuri:
                        answer = Analize_FixNuri();
                        break;
                    case eLineLevel.Combine_FixBatu:
                        answer = Analize_FixBatu();
                        break;
                    case eLineLevel.Combine_Unknown:
                        answer = true;
                        break;
                }

                if (answer) { return lv; }
            }

            return eLineLevel.Zero; //ここに到達したら何かおかしい...
        }


        /// <summary>
        /// 確定ぬりの解析が可能か判定します。
        /// </summary>
        /// <returns>
        /// 可能か？
        /// </returns>
        bool Analize_FixNuri()
        {
            // One flag per line and hint index; ids from the grid index into it, so they must be
            // below m_hints.Length.
            BoolLines existFix = new BoolLines(m_hints.Length);

            for (int line = 0; line < 2; line++)
            {
                for (int pos = 0; pos < m_lines.LineLength; ++pos)
                {
                    int approvedId = m_approvedIdLines[line][pos];
                    // A hint gets a candidate flag on a line when at least one of its cells there
                    // still holds the default state.
                    if (approvedId >= 0 && m_lines[line][pos] == default(eAnalizeState))
                    {
                        existFix[line][approvedId] = true;
                    }
                }
            }
            for (int line = 0; line < 2; line++)
            {
                for (int pos = 0; pos < m_lines.LineLength; ++pos)
                {
                    int approvedId = m_approvedIdLines[line][pos];

                    //未解析地点は無視
                    if (approvedId < 0) { continue; }

                    // Painted cells are not checked against their neighbours.
                    if (m_lines[line][pos] == eAnalizeState.Nuri) { continue; }


                    //近傍にバツ以外があるか
                    for (int dir = 0; dir < 3; ++dir)
                    {
                        // Looks left, right and at the same position on the other line; a
                        // neighbour outside the line or belonging to a hint is ignored, and any
                        // other neighbour that is not Batu clears the hint's flag.
                        int dirX = 0;
                        int dirY = 0;
                        switch (dir)
                        {
                            case A:
                                dirX = -1;
                                dirY = 0;
                                break;
                            case B:
                                dirX = 1;
                                dirY = 0;
                                break;
                            case AB:
                                dirX = 0;
                                dirY = 1 - line - line; //LineがAなら1、Bなら-1
                                break;
                        }

                        int nextX = pos + dirX;
                        int nextY = line + dirY;

                        if (nextX < 0 || nextX >= m_lines.LineLength) { continue; }
                        if (m_approvedIdLines[nextY][nextX] >= 0) { continue; }
                        if (m_lines[nextY][nextX] != eAnalizeState.Batu) { existFix[line][approvedId] = false; break; }
                    }
                }
            }

            // A combined hint needs the flag on both lines, a separate hint on the line of a
            // number not yet fixed; e.g. a separate hint 2 with numbers[B] unfixed and
            // existFix[B][2] true returns true.
            for (int i = 0; i < m_hints.Length; ++i)
            {
                if (m_hints[i].isCombine)
                {
                    if (!m_hints[i].numA.isFix)
                    {
                        if (existFix[A][i] && existFix[B][i])
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (!m_hints[i].numbers[A].isFix)
                    {
                        if (existFix[A][i])
                        {
                            return true;
                        }
                    }
                    if (!m_hints[i].numbers[B].isFix)
                    {
                        if (existFix[B][i])
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 確定バツの解析が可能か判定します。
        /// </summary>
        /// <returns>
        /// 可能か？
        /// </returns>
        bool Analize_FixBatu()
        {
            // Flag per line and hint: set when the hint has a cell on that line, then cleared by
            // any of its cells there that is not Nuri, so it stays true only when all of them are
            // painted.
            BoolLines exist = new BoolLines(m_hints.Length);

            for (int line = 0; line < 2; line++)
            {
                for (int pos = 0; pos < m_lines.LineLength; ++pos)
                {
                    int approvedId = m_approvedIdLines[line][pos];
                    if (approvedId >= 0)
                    {
                        exist[line][approvedId] = true;
                    }
                }
            }
            for (int line = 0; line < 2; line++)
            {
                for (int pos = 0; pos < m_lines.LineLength; ++pos)
                {
                    int approvedId = m_approvedIdLines[line][pos];
                    if (approvedId >= 0)
                    {
                        if (m_lines[line][pos] != eAnalizeState.Nuri)
                        {
                            exist[line][approvedId] = false;
                        }
                    }
                }
            }

            // Same hint test as the fixed-paint check, applied to the all-painted flags.
            for (int i = 0; i < m_hints.Length; ++i)
            {
                if (m_hints[i].isCombine)
                {
                    if (!m_hints[i].numA.isFix)
                    {
                        if (exist[A][i] && exist[B][i])
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (!m_hints[i].numbers[A].isFix)
                    {
                        if (exist[A][i])
                        {
                            return true;
                        }
                    }
                    if (!m_hints[i].numbers[B].isFix)
                    {
                        if (exist[B][i])
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
