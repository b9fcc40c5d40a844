/*
 * Handles the end of a player character's battle animation. CheckAnimDefault waits until the
 * CharaMgr on the position object stops playing, then runs its end handling once: it restores the
 * position and either hides the character off the battlefield or finishes the premium skill or
 * normal action. SetOutHide and ResetPosition are helpers it calls, and IsPlayAction reports
 * whether an action animation is under way.
 */
using UnityEngine;

//バトルシーンで使用
// 呪文・アビリティ・スキル演出プログラムです.

public partial class PlayerChara : MonoBehaviour
{
    /// <summary>
    /// アニメーションが終了したか.
    /// </summary>
    private void CheckAnimDefault()
    {
        // The block runs only while mIsAnimDefault is set, and clearing it right away keeps the
        // end handling from repeating on later calls while the animation stays stopped.
        if (mIsAnimDefault && !gobjCharaPosition.GetComponent<CharaMgr>().IsPlaying())
        {
            mIsAnimDefault = false;
            Utility.Log("CheckAnimDefault : " + mId);

            // During a premium skill the position is left as is; otherwise ResetPosition still
            // applies its own checks because isCheck is true.
            if (!mIsPlayPremiumSkill)
            {
                ResetPosition(true);
            }

            if (!mIsBattleField)
            {
                SetOutHide();
            }
            else
            {
                if (mIsEndReqPremiumSkill)
                {
                    int jobId = GameResData.player[mId].jobId;
                    // Job ids 250 and 498 end the premium skill and set mPremiumSkillState to 4,
                    // and 498 also hides the premium gauge; 380 calls SetLastResortEnd without
                    // changing the state; any other job only calls SetTransEnd.
                    if (jobId == 250)
                    {
                        SetArousalEnd();
                        mPremiumSkillState = 4;
                    }
                    else if (jobId == 498)
                    {
                        SetTransEnd();
                        gobjPlayerController.GetComponent<PlayerCharaController>().HidePremiumGauge(mId);
                        mPremiumSkillState = 4;
                    }
                    else if (jobId == 380)
                    {
                        SetLastResortEnd();
                    }
                    else
                    {
                        SetTransEnd();
                    }
                }
                else
                {
                    // The skill effect starts and the character is hidden only when the animation
                    // state is In, no attack is running and an arithmetic request is pending.
                    if (mAnimStat == EAnim.In && !mIsAttack && mIsPlayArithmeticReq)
                    {
                        //スキルを発動する.
                        gobjJobSkill.GetComponent<JobSkillController>().
                            Set((int)GameResData.player[mId].skillData.id, "AbiStart_Com_026_Control", Vector3.zero, Vector3.zero, false, false, true);

                        HideChara();
                        mIsSkill = true;
                        mIsSkillEnd = true;
                        mIsPlayArithmetic = true;
                    }

                    if (GameResData.player[mId].skillData.id == Define.eSkill.s014_Disturbance)
                    {
                        mIsSkillAct = false;
                    }

                    mIsAttack = false;

                    mIsMoruboruSkip = false;

                    if (GameResData.questData.isMulti)
                    {
                        // In multiplayer, the current player and monster HP are sent to all
                        // clients after an attack animation or a pending result, and the pending
                        // flag is then cleared.
                        if (mAnimStat == EAnim.Attack || mIsMultiResult)
                        {
                            PffMultiPlay.PffmpManager pffmpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
                            pffmpManager.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp(), PhotonTargets.All);

                            mIsMultiResult = false;
                        }
                    }

                    // ExaSupport characters return to Stand even while down.
                    if (QuestResData.IsExaSupport(mId))
                    {
                        ChangeAnim(EAnim.Stand);
                    }
                    else if (!IsDown())
                    { //ダウン中以外なら直立に
                        ChangeAnim(EAnim.Stand);
                    }
                    else
                    {
                        ChangeAnim(EAnim.Down);
                    }

                    // ActionEnd is called last, after the next animation has been chosen.
                    gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
                }
            }
        }
    }

    /// <summary>
    /// 戦闘から退場して非表示状態にします
    /// </summary>
    public void SetOutHide()
    {
        mIsDown = false;
        mIsMissDown = false;

        // The down flags are still cleared here, but the object stays active.
        if (GameResData.questData.isChocoboDungeon)
        {
            return; //シーン開始時に設定した位置でウェイト
        }

        gameObject.SetActive(false);
        //原因不明だが SetActive(false) でスキル用 ParticleEffect のアクティブが変わる為,ここで制御する
        EnableJobSkillEffect(false);
    }

    /// <summary>
    /// 演奏中(スキル演出中)か取得します.
    /// </summary>
    public bool IsPlayAction()
    {
        // Sleep and Freeze are checked first, so they return false even if they sort after Attack;
        // any state from Attack onward on the battlefield returns true.
        if (mAnimStat == EAnim.Sleep || mAnimStat == EAnim.Freeze)
        {
            //眠りと停止中は不可
            return (false);
        }
        else if ((mAnimStat >= EAnim.Attack) && mIsBattleField)
        {
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// 位置を元に戻します(位置のチェック可)
    /// </summary>
    private void ResetPosition(bool isCheck = true)
    {
        if (isCheck)
        {
            // If either check fails, mIsResetPosition stays true, so a later call can retry the
            // move.
            if (!mIsResetPosition)
            {
                return; //キャラがスキルを発動していない場合は位置戻しなし
            }

            if (!gobjBattleController.GetComponent<BattleController>().CheckEnemyEndFastOrEndAction())
            {
                return; //敵が倒され終わるまで位置は戻さない
            }
        }

        Vector3 vec = gameObject.transform.localPosition;
        // x and y come from this character's row of charaDefaultPos, and z is kept from the
        // current local position.
        gameObject.transform.localPosition = new Vector3(PlayerCharaController.charaDefaultPos[mId, 0], PlayerCharaController.charaDefaultPos[mId, 1], vec.z);

        mIsResetPosition = false;
    }
}
