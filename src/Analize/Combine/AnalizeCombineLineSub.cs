/*
 * Searches, block by block, for placements of a combined hint line's numbers over two parallel
 * state lines A and B, recursing once per analysis block. It either stops at the first complete
 * fit or, when the collector asks for all of them, records every fit. ApprovesSub is the entry and
 * recursion point: it sends each block to the separate path, which places A's and B's numbers of
 * the block inside a growing range, or to the combine path, which tries one combined number over
 * several widths. Every candidate passes its sub-result through MargeApprovesSubRet, which caches
 * it in a ResultArray keyed by stack level, edge line and last painted position and runs the
 * collection ops. Callers start at stack level 0 with a ResultArray holding a slot for each block
 * level, and that array and the collector are shared by every recursion level.
 */
using System;
using Analize.Single;

namespace Analize.Combine
{
    class AnalizeCombineLineSub
    {
        const int A = 0;
        const int B = 1;
        const int AB = 2;

        public AnalizeCombineLineSub()
        {
        }

        /// <summary>
        /// Outcome of a sub-search: Unknown marks a cache cell not yet filled, Incrrect a failed
        /// placement, Approved a full fit found in stop-at-first mode, and Collected a fit found
        /// while collecting every fit.
        /// </summary>
        public enum eApprovesSubRet
        {
            Unknown,
            Approved,
            Incrrect,
            Collected,
        }

        /// <summary>
        /// Memo of sub-search outcomes indexed by stack level, edge type and last painted position;
        /// the middle dimension has three slots, so only edge values 0 to 2 can be used as indexes.
        /// </summary>
        public class ResultArray
        {
            eApprovesSubRet[][][] m_result;

            public ResultArray(int stackNum, int lineLength)
            {
                m_result = new eApprovesSubRet[stackNum][][];
                for (int i = 0; i < stackNum; ++i)
                {
                    m_result[i] = new eApprovesSubRet[3][];
                    for (int j = 0; j < 3; ++j)
                    {
                        // New arrays hold zero, which is Unknown as the enum's first member, so
                        // every cell starts as not yet searched.
                        m_result[i][j] = new eApprovesSubRet[lineLength];
                    }
                }
            }
            public eApprovesSubRet this[int stackLevel, eEdgeType edge, int lastNuriPos]
            {
                get
                {
                    return m_result[stackLevel][(int)edge][lastNuriPos];
                }
                set
                {
                    m_result[stackLevel][(int)edge][lastNuriPos] = value;
                }
            }
        }


        /// <summary>
        /// Recursion entry: stackLevel is the index of the next analysis block and orgLineRange the
        /// still-free part of the lines. Returns Incrrect when nothing fits, otherwise Approved or
        /// Collected depending on the collector's mode.
        /// </summary>
        public static eApprovesSubRet ApprovesSub(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray)
        {
            // Clearing only at the top level lets every deeper level add to one shared set of
            // collected cells.
            if (stackLevel == 0)
            {
                collect.ClearAllApproveNuri();
            }

            // Every block is placed, so any painted cell left in the remaining range is not
            // covered by any block and the placement fails; e.g. range 7..10 with line B painted
            // at 8 gives Incrrect.
            if (stackLevel >= orgHintLine.analizeBlocks.Length) //最後の方向まで解析したか
            {
                for (int i = orgLineRange.start; i < orgLineRange.end; ++i)
                {
                    if (orgLines[(int)eLine.A][i] == eAnalizeState.Nuri) { return eApprovesSubRet.Incrrect; }
                    if (orgLines[(int)eLine.B][i] == eAnalizeState.Nuri) { return eApprovesSubRet.Incrrect; }
                }

                // Collect mode reports Collected so that MargeApprovesSubRet keeps searching
                // instead of stopping.
                if (collect.isCollectAllApproves) { return eApprovesSubRet.Collected; }
                return eApprovesSubRet.Approved;
            }

            HintLine.HintLineAnalizeBlock analizeBlock = orgHintLine.analizeBlocks[stackLevel];
            if (analizeBlock.isCombine)
            {
                return IsLineApproves_Combine(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray);
            }
            else
            {
                return IsLineApproves_Separate(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray);
            }
        }

        /// <summary>
        /// Separate path: grows a range from orgLineRange.start one cell at a time and, for each
        /// end, lets IsLineApproves_SeparateSub place A's and B's numbers of this block inside it.
        /// The end may reach orgLineRange.end minus requireForLeftNumbers, e.g. end 12 with 3
        /// reserved lets the range end reach 9.
        /// </summary>
        static eApprovesSubRet IsLineApproves_Separate(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray)
        {
            eApprovesSubRet ret = eApprovesSubRet.Incrrect;
            HintLine.HintLineAnalizeBlock analizeBlock = orgHintLine.analizeBlocks[stackLevel];

            // Working copy of line A; cells become Batu as B's painted cells enter the range, and
            // these marks stay as the range grows.
            eAnalizeState[] tmpLineA = new eAnalizeState[orgLines.LineLength];
            Array.Copy(orgLines[(int)eLine.A], tmpLineA, orgLines.LineLength);

            int requireSpace = analizeBlock.requireSpace;
            int requireForLeftNumbers = analizeBlock.requireForLeftNumbers;

            Range lineRange = new Range(orgLineRange.start, orgLineRange.start + 1);
            for (int endMax = orgLineRange.end - requireForLeftNumbers; lineRange.end <= endMax; ++lineRange.end)
            {
                // A cell painted in B cannot also be painted in A for this block.
                if (orgLines[(int)eLine.B][lineRange.end - 1] == eAnalizeState.Nuri)
                {
                    // Both lines painted at one cell: no longer range can work either, so this
                    // block's search ends, returning what the shorter ranges produced.
                    if (orgLines[(int)eLine.A][lineRange.end - 1] == eAnalizeState.Nuri) { return ret; } //ビッグ同士がJoin出来るわけがないのでErr
                    tmpLineA[lineRange.end - 1] = eAnalizeState.Batu;
                }
                // Short ranges are still walked so that the Batu marks above are made for every
                // cell before the range is long enough.
                if (lineRange.num < requireSpace) { continue; }

                // A range must end on a cell painted by A or B (enforced in the sub method), so an
                // end on a cell crossed in both lines is skipped.
                if ((orgLines[(int)eLine.A][lineRange.end - 1] == eAnalizeState.Batu) && (orgLines[(int)eLine.B][lineRange.end - 1] == eAnalizeState.Batu))
                {
                    continue;
                }

                // Stops on the first Approved; in collect mode it never stops and ret becomes
                // Collected if any range worked.
                if (MargeApprovesSubRet(ref ret, collect, IsLineApproves_SeparateSub(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray, tmpLineA, lineRange)))
                {
                    return ret;
                }
            }

            return ret;
        }
        /// <summary>
        /// For a fixed range, enumerates A's placements with AnalizeLineResume, then for each one
        /// enumerates B's placements with A's painted cells blocked, and recurses into the next
        /// block from lineRange.end.
        /// </summary>
        static eApprovesSubRet IsLineApproves_SeparateSub(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray, eAnalizeState[] tmpLineA, Range lineRange)
        {
            eApprovesSubRet ret = eApprovesSubRet.Incrrect;
            HintLine.HintLineAnalizeBlock analizeBlock = orgHintLine.analizeBlocks[stackLevel];

            Range analizeBlockNumRange = analizeBlock.numRange;

            AnalizeLineResume analizeA = new AnalizeLineResume(orgHintLine.singleNumberLines[(int)eLine.A], analizeBlockNumRange, tmpLineA, lineRange);

            int posA;
            while ((posA = analizeA.GetLineApprovedEndPos()) >= 0)
            {
                // The 1024 return becomes -1, which is below every range end, so the end tests
                // below treat it as not ending on the last cell.
                if (posA == 1024) { posA = -1; } //範囲外へのInvalidは-1

                // A run ending on the last cell must not be followed by a painted A cell, or the
                // painted run would be longer than this placement.
                if ((posA == lineRange.end - 1) && (posA + 1 < orgLineRange.end) && (orgLines[(int)eLine.A][posA + 1] == eAnalizeState.Nuri))
                {
                    continue; //変な塗りポイント
                }
                eAnalizeState[] tmpLineB = new eAnalizeState[orgLines.LineLength];
                Array.Copy(orgLines[(int)eLine.B], tmpLineB, orgLines.LineLength);
                bool[] nuris = analizeA.GetNurisApproved();
                // B may not paint where A's placement paints, so those cells become Batu in B's
                // copy.
                for (int i = lineRange.start; i < lineRange.end; ++i)
                {
                    if (nuris[i])
                    {
                        tmpLineB[i] = eAnalizeState.Batu;
                    }
                }

                AnalizeLineResume analizeB = new AnalizeLineResume(orgHintLine.singleNumberLines[(int)eLine.B], analizeBlockNumRange, tmpLineB, lineRange);

                int posB;
                while ((posB = analizeB.GetLineApprovedEndPos()) >= 0)
                {
                    if (posB == 1024) { posB = -1; } //範囲外へのInvalidは-1

                    if ((posB == lineRange.end - 1) && (posB + 1 < orgLineRange.end) && (orgLines[(int)eLine.B][posB + 1] == eAnalizeState.Nuri))
                    {
                        continue; //変な塗りポイント
                    }
                    // Requiring one line to end on the last cell ties each placement to a single
                    // range, so it is not reached again through a longer range.
                    if ((posA < lineRange.end - 1) && (posB < lineRange.end - 1))
                    {
                        continue; //AかBか何処かにNuriPosが無いということはおかしい
                    }

                    // The next block searches from right after this range, e.g. range 2..6 gives
                    // 6..orgLineRange.end.
                    AnalizeStateLines nextStateLines = new AnalizeStateLines(orgLines.ToArrays());
                    Range nextLineRange = new Range(lineRange.end, orgLineRange.end);

                    eEdgeType edge = eEdgeType.Max;

                    // A ends on the last cell, so this state is keyed under edge A and the cell
                    // after A's run must stay blank.
                    if (posA == lineRange.end - 1) //BigとSmallがJoinしてる関係で塗りポイントの外に行っている
                    {
                        eApprovesSubRet subRet = resultArray[stackLevel, eEdgeType.A, lineRange.end - 1];

                        // A stored result replaces the recursion: a Collected entry in collect
                        // mode records this placement as well, and any other entry is just
                        // skipped.
                        if (subRet != eApprovesSubRet.Unknown) //過去に同じ局面を検査しているので以下の処理は走らない
                        {
                            if (subRet == eApprovesSubRet.Collected)
                            {
                                if (collect.isCollectAllApproves)
                                {
                                    collect.CollectApproved(analizeA, analizeB);
                                    MargeApprovesSubRet(ref ret, collect, subRet);
                                }
                            }
                            continue;
                        }
                        edge = eEdgeType.A;

                        if (posA + 1 < orgLineRange.end)
                        {
                            if (nextStateLines[(int)eLine.A][posA + 1] != eAnalizeState.Batu)
                            {
                                // The line is replaced by a new array before writing, so the Batu
                                // goes into that new array rather than the one orgLines holds.
                                nextStateLines[(int)eLine.A] = new eAnalizeState[orgLines[(int)eLine.A].Length];
                                Array.Copy(orgLines[(int)eLine.A], nextStateLines[(int)eLine.A], orgLines[(int)eLine.A].Length);
                                nextStateLines[(int)eLine.A][posA + 1] = eAnalizeState.Batu;
                            }
                        }
                    }
                    // When both lines end on the last cell, A's cache entry is checked first, edge
                    // is then overwritten, and the result is stored under B with both following
                    // cells set to Batu.
                    if (posB == lineRange.end - 1) //BigとSmallがJoinしてる関係で塗りポイントの外に行っている
                    {
                        eApprovesSubRet subRet = resultArray[stackLevel, eEdgeType.B, lineRange.end - 1];

                        if (subRet != eApprovesSubRet.Unknown) //過去に同じ局面を検査しているので以下の処理は走らない
                        {
                            if (subRet == eApprovesSubRet.Collected)
                            {
                                if (collect.isCollectAllApproves)
                                {
                                    collect.CollectApproved(analizeA, analizeB);
                                    MargeApprovesSubRet(ref ret, collect, subRet);
                                }
                            }
                            continue;
                        }
                        edge = eEdgeType.B;

                        if (posB + 1 < orgLineRange.end)
                        {
                            if (nextStateLines[(int)eLine.B][posB + 1] != eAnalizeState.Batu)
                            {
                                nextStateLines[(int)eLine.B] = new eAnalizeState[orgLines[(int)eLine.B].Length];
                                Array.Copy(orgLines[(int)eLine.B], nextStateLines[(int)eLine.B], orgLines[(int)eLine.B].Length);
                                nextStateLines[(int)eLine.B][posB + 1] = eAnalizeState.Batu;
                            }
                        }
                    }
                    // Caches the recursion's result under this edge and end, and on success
                    // records the A and B placements in the collector.
                    if (MargeApprovesSubRet(ref ret, collect, new MargeApprovesSubRet_CheckedArrayOp(resultArray, stackLevel, edge, lineRange.end - 1), new MargeApprovesSubRet_SepareteOp(analizeA, analizeB), ApprovesSub(stackLevel+1, orgHintLine, nextStateLines, nextLineRange, collect, resultArray)))
                    {
                        return ret;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Combine path: slides the block's start across the free range and lets
        /// IsLineApproves_CombineSub try every width from each start.
        /// </summary>
        static eApprovesSubRet IsLineApproves_Combine(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray)
        {
            eApprovesSubRet ret = eApprovesSubRet.Incrrect;
            HintLine.HintLineAnalizeBlock analizeBlock = orgHintLine.analizeBlocks[stackLevel];

            int requireSpace = analizeBlock.requireSpace;
            int requireForLeftNumbers = analizeBlock.requireForLeftNumbers;

            // Last start that leaves room for requireSpace and requireForLeftNumbers, e.g. end 10,
            // requireSpace 3 and requireForLeftNumbers 2 give lineIMax 6, so starts run up to 5.
            int lineIMax = orgLineRange.end - (requireSpace + requireForLeftNumbers - 1);

            Range lineRange = new Range(orgLineRange);
            for (; lineRange.start < lineIMax; ++lineRange.start)
            {
                // A block cannot begin on a cell crossed in both lines.
                if ((orgLines[(int)eLine.A][lineRange.start] == eAnalizeState.Batu) && (orgLines[(int)eLine.B][lineRange.start] == eAnalizeState.Batu))
                {
                    continue;
                }

                if (MargeApprovesSubRet(ref ret, collect, IsLineApproves_CombineSub(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray, lineRange)))
                {
                    return ret; //Approved or ColelctedだったのでFinish
                }

                // A painted cell at this start must belong to this block; a later start would
                // leave it uncovered, so no later start is tried.
                if ((orgLines[(int)eLine.A][lineRange.start] == eAnalizeState.Nuri) || (orgLines[(int)eLine.B][lineRange.start] == eAnalizeState.Nuri)) { break; }
            }

            return ret;
        }
        /// <summary>
        /// Tries widths j for the combined number bit, with the block's last cell at pos = start +
        /// j - 1 painted in A only, in B only, or in both.
        /// </summary>
        static eApprovesSubRet IsLineApproves_CombineSub(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray, Range lineRange)
        {
            eApprovesSubRet ret = eApprovesSubRet.Incrrect;
            HintLine.HintLineAnalizeBlock analizeBlock = orgHintLine.analizeBlocks[stackLevel];

            Range analizeBlockNumRange = analizeBlock.numRange;

            // bit is the combined number of the block's first hint entry; widths run from (bit +
            // 1) / 2 to bit - 1, e.g. bit 5 tries widths 3 and 4.
            int bit = orgHintLine[analizeBlockNumRange.start].numA.num;
            int len = orgLines[(int)eLine.A].Length;

            NumberPatternLib lib = new NumberPatternLib(bit, orgLines, lineRange);

            for (int j = (bit + 1) / 2; j < bit; ++j) //大きい方から調べる
            {
                // A width beyond the free range ends the loop, since every later width is larger.
                if (j > lineRange.num) { break; } //座標範囲を超えてたらFinish

                bool isChecked = false;
                int pos = lineRange.start + j - 1;
                // Edge A: the last cell may be painted in A but not in B; a painted A cell right
                // after it would extend the block, so that case is left out.
                if (orgLines[(int)eLine.A][pos] != eAnalizeState.Batu && orgLines[(int)eLine.B][pos] != eAnalizeState.Nuri)
                {
                    if (pos < len - 1 && orgLines[(int)eLine.A][pos + 1] == eAnalizeState.Nuri)
                    {
                        //このパターンは念のため弾いておく
                    }
                    else
                    {
                        eEdgeType edgeType = eEdgeType.A;
                        if (IsLineApproves_CombineSub2(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray, lineRange, ref ret, ref isChecked, lib, j, edgeType)) { return ret; }
                    }
                }
                if (orgLines[(int)eLine.B][pos] != eAnalizeState.Batu && orgLines[(int)eLine.A][pos] != eAnalizeState.Nuri)
                {
                    if (pos < len - 1 && orgLines[(int)eLine.B][pos + 1] == eAnalizeState.Nuri)
                    {
                        //このパターンは念のため弾いておく
                    }
                    else
                    {
                        eEdgeType edgeType = eEdgeType.B;
                        if (IsLineApproves_CombineSub2(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray, lineRange, ref ret, ref isChecked, lib, j, edgeType)) { return ret; }
                    }
                }
                // When the library approved an A or B ending at this width, the AB ending is not
                // tried.
                if (isChecked) { continue; } //既に調べているので次に行く

                // Edge AB needs neither line crossed at the last cell and neither line painted
                // right after it.
                if (orgLines[(int)eLine.B][pos] != eAnalizeState.Batu && orgLines[(int)eLine.A][pos] != eAnalizeState.Batu)
                {
                    if (pos < len - 1 &&
                        (orgLines[(int)eLine.A][pos + 1] == eAnalizeState.Nuri || orgLines[(int)eLine.B][pos + 1] == eAnalizeState.Nuri))
                    {
                        //このパターンは念のため弾いておく
                    }
                    else
                    {
                        eEdgeType edgeType = eEdgeType.AB;
                        if (IsLineApproves_CombineSub2(stackLevel, orgHintLine, orgLines, orgLineRange, collect, resultArray, lineRange, ref ret, ref isChecked, lib, j, edgeType)) { return ret; }
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Checks one width and edge with NumberPatternLib, then reuses a cached result or recurses
        /// into the next block from targetPos + 1, returning true only when the search should stop.
        /// isChecked is set whenever the pattern is approved, even on a cache hit.
        /// </summary>
        static bool IsLineApproves_CombineSub2(int stackLevel, HintLine orgHintLine, AnalizeStateLines orgLines, Range orgLineRange, CollectApproves collect, ResultArray resultArray, Range lineRange, ref eApprovesSubRet ret, ref bool isChecked, NumberPatternLib lib, int keta, eEdgeType edgeType)
        {
            int targetPos = lineRange.start + keta - 1;

            Range analizeBlockNumRange = orgHintLine.analizeBlocks[stackLevel].numRange;
            NumberPatternLib.eCheckMode checkMode = NumberPatternLib.eCheckMode.A;

            switch (edgeType)
            {
                case eEdgeType.A: checkMode = NumberPatternLib.eCheckMode.A; break;
                case eEdgeType.B: checkMode = NumberPatternLib.eCheckMode.B; break;
                case eEdgeType.AB: checkMode = NumberPatternLib.eCheckMode.AB; break;
            }

            if (lib.IsApprove(keta, checkMode))
            {
                eApprovesSubRet subRet = resultArray[stackLevel, edgeType, targetPos];
                if (subRet != eApprovesSubRet.Unknown) //過去に同じ局面を検査しているので以下の処理は走らない
                {
                    isChecked = true;
                    // Cache hit: nothing is stored again, and the pattern is collected only when
                    // the stored result is Collected and the collector gathers all fits.
                    return MargeApprovesSubRet(ref ret, collect, null, (subRet == eApprovesSubRet.Collected && collect.isCollectAllApproves) ? new MargeApprovesSubRet_CombineOp(lib, analizeBlockNumRange.start) : null, subRet);
                }
                isChecked = true;

                AnalizeStateLines nextStateLines = new AnalizeStateLines(orgLines.ToArrays());

                // The cell just after the block on the edge line or lines must stay blank; when
                // the block ends on the line's last cell there is nothing to mark.
                if (targetPos < orgLines.LineLength - 1)
                {
                    switch (edgeType)
                    {
                        case eEdgeType.A: nextStateLines[(int) eLine.A][targetPos + 1] = eAnalizeState.Batu; break;
                        case eEdgeType.B: nextStateLines[(int) eLine.B][targetPos + 1] = eAnalizeState.Batu; break;
                        case eEdgeType.AB:
                            nextStateLines[(int) eLine.A][targetPos + 1] = eAnalizeState.Batu;
                            nextStateLines[(int) eLine.B][targetPos + 1] = eAnalizeState.Batu;
                            break;
                    }
                }

                if (MargeApprovesSubRet(ref ret, collect, new MargeApprovesSubRet_CheckedArrayOp(resultArray, stackLevel, edgeType, targetPos), new MargeApprovesSubRet_CombineOp(lib, analizeBlockNumRange.start), ApprovesSub(stackLevel + 1, orgHintLine, nextStateLines, new Range(targetPos + 1, orgLineRange.end), collect, resultArray)))
                {
                    return true; //Approved or ColelctedだったのでFinish
                }
            }
            return false;
        }


        static bool MargeApprovesSubRet(ref eApprovesSubRet ret, CollectApproves collect, eApprovesSubRet approvesSubRet)
        {
            return MargeApprovesSubRet(ref ret, collect, null, null, null, approvesSubRet);
        }
        static bool MargeApprovesSubRet(ref eApprovesSubRet ret, CollectApproves collect, MargeApprovesSubRet_CheckedArrayOp checkedArrayOp, MargeApprovesSubRet_SepareteOp separateOp, eApprovesSubRet approvesSubRet)
        {
            return MargeApprovesSubRet(ref ret, collect, checkedArrayOp, separateOp, null, approvesSubRet);
        }
        static bool MargeApprovesSubRet(ref eApprovesSubRet ret, CollectApproves collect, MargeApprovesSubRet_CheckedArrayOp checkedArrayOp, MargeApprovesSubRet_CombineOp combineOp, eApprovesSubRet approvesSubRet)
        {
            return MargeApprovesSubRet(ref ret, collect, checkedArrayOp, null, combineOp, approvesSubRet);
        }
        /// <summary>
        /// Folds a sub-result into ret: stores it in the cache when asked, runs the collect op on
        /// success, and returns true only in stop-at-first mode when the sub-result is Approved. In
        /// collect mode ret only ever moves to Collected, so one success among failures still gives
        /// Collected; otherwise ret takes each sub-result and ends as the last one.
        /// </summary>
        static bool MargeApprovesSubRet(ref eApprovesSubRet ret, CollectApproves collect, MargeApprovesSubRet_CheckedArrayOp checkedArrayOp, MargeApprovesSubRet_SepareteOp separateOp, MargeApprovesSubRet_CombineOp combineOp, eApprovesSubRet approvesSubRet)
        {
            if (checkedArrayOp != null)
            {
                // Failures are cached too, so a later visit with the same key skips the recursion.
                checkedArrayOp.Exec(approvesSubRet);
            }

            if ((approvesSubRet == eApprovesSubRet.Collected) || (approvesSubRet == eApprovesSubRet.Approved))
            {
                if (separateOp != null)
                {
                    separateOp.Exec(collect);
                }
                if (combineOp != null)
                {
                    combineOp.Exec(collect);
                }

                ret = eApprovesSubRet.Collected; //Collectedを塗り可能の証とする
            }

            if (!collect.isCollectAllApproves)
            {
                ret = approvesSubRet;
                return ret == eApprovesSubRet.Approved;
            }

            return false;
        }

        /// <summary>
        /// Deferred cache write for one stack level, edge and last painted position.
        /// </summary>
        class MargeApprovesSubRet_CheckedArrayOp
        {
            public ResultArray m_resultArray;
            public int m_stackLevel;
            public eEdgeType m_edge;
            public int m_lastNuriPos;

            public MargeApprovesSubRet_CheckedArrayOp(ResultArray resultArray, int stackLevel, eEdgeType edge, int lastNuriPos)
            {
                m_resultArray = resultArray;
                m_stackLevel = stackLevel;
                m_edge = edge;
                m_lastNuriPos = lastNuriPos;
            }

            public void Exec(eApprovesSubRet approvesSubRet)
            {
                m_resultArray[m_stackLevel, m_edge, m_lastNuriPos] = approvesSubRet;
            }
        }
        /// <summary>
        /// Deferred record of an A and B placement, run only on success.
        /// </summary>
        class MargeApprovesSubRet_SepareteOp
        {
            AnalizeLineResume m_analizeA;
            AnalizeLineResume m_analizeB;

            public MargeApprovesSubRet_SepareteOp(AnalizeLineResume analizeA, AnalizeLineResume analizeB)
            {
                m_analizeA = analizeA;
                m_analizeB = analizeB;
            }

            public void Exec(CollectApproves collect)
            {
                collect.CollectApproved(m_analizeA, m_analizeB);
            }
        }
        /// <summary>
        /// Deferred record of a combined pattern for hint index numI, run only on success.
        /// </summary>
        class MargeApprovesSubRet_CombineOp
        {
            int m_numI;
            NumberPatternLib m_lib;

            public MargeApprovesSubRet_CombineOp(NumberPatternLib lib, int numI)
            {
                m_numI = numI;
                m_lib = lib;
            }

            public void Exec(CollectApproves collect)
            {
                collect.CollectApproved(m_numI, m_lib);
            }
        }
    }
}
