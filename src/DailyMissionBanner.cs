/*
 * Shows one daily mission's progress on a banner and opens the daily mission screen when the
 * banner is chosen. Initialize stores the mission and sets the balloon, its label text, the
 * completion sprite, the completion animation, the enable manager and the collider to match the
 * mission's State. selectItem plays a sound, copies the stored mission's Difficulty into the
 * static Menu_DailyMission.displayMissionDifficulty and switches the body menu, asking it to call
 * "startCheck". Initialize must run before selectItem, because selectItem reads Mission.
 */
using UnityEngine;

public class DailyMissionBanner : MonoBehaviour
{
    public UISprite Balloon;
    public UILabel BalloonLabel;
    public UISprite Complete;
    public ItemTemplateEnabledManager EnableManager;
    public GameObject CompleteAnim;
    /// <summary>
    /// Set only by Initialize; selectItem reads its Difficulty.
    /// </summary>
    private u_daily_mission Mission;

    void Awake()
    {
    }

    public void Initialize(u_daily_mission mission)
    {
        Mission = mission;

        gameObject.SetActive(true);

        // Each case below sets all four widgets, the enable manager and the collider, so calling
        // Initialize again for another mission needs no reset. A State outside the five cases
        // changes none of them, but Mission is still stored and the banner is still activated.
        switch (mission.State)
        {
            case u_daily_mission.Status.None:
                Balloon.gameObject.SetActive(false);
                BalloonLabel.gameObject.SetActive(false);
                Complete.gameObject.SetActive(false);
                CompleteAnim.SetActive(false);
                // None is the only state other than Done with the enable manager off, yet its
                // collider stays on, unlike Done.
                EnableManager.setEnabled(false);
                transform.GetComponent<Collider>().enabled = true;
                break;

            case u_daily_mission.Status.Issue:
                Balloon.gameObject.SetActive(false);
                BalloonLabel.gameObject.SetActive(false);
                Complete.gameObject.SetActive(false);
                CompleteAnim.SetActive(false);
                EnableManager.setEnabled(true);
                transform.GetComponent<Collider>().enabled = true;
                break;

            case u_daily_mission.Status.Accept:
                Balloon.gameObject.SetActive(true);
                BalloonLabel.gameObject.SetActive(true);
                BalloonLabel.text = "ミッション進行中";
                Complete.gameObject.SetActive(false);
                CompleteAnim.SetActive(false);
                EnableManager.setEnabled(true);
                transform.GetComponent<Collider>().enabled = true;
                break;

            case u_daily_mission.Status.Clear:
                Balloon.gameObject.SetActive(true);
                BalloonLabel.gameObject.SetActive(true);
                BalloonLabel.text = "報酬受取可能";
                Complete.gameObject.SetActive(false);
                // Clear is the only state that shows CompleteAnim.
                CompleteAnim.SetActive(true);
                EnableManager.setEnabled(true);
                transform.GetComponent<Collider>().enabled = true;
                break;

            case u_daily_mission.Status.Done:
                Balloon.gameObject.SetActive(true);
                BalloonLabel.gameObject.SetActive(true);

                BalloonLabel.text = "ミッション達成済";

                Complete.gameObject.SetActive(true);
                CompleteAnim.SetActive(false);
                EnableManager.setEnabled(false);
                // Done is the only state that turns the banner's collider off.
                transform.GetComponent<Collider>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// 選択時処理.
    /// </summary>
    void selectItem()
    {
        SoundDrv.PlaySe("se1001");

        // バナー押したら難易度決めて、ミッションのバーの同期チェックに行く
        Menu_DailyMission.displayMissionDifficulty = Mission.Difficulty;
        // The difficulty is written to the static field before the menu change, so it is already
        // in place when the target menu's "startCheck" is called.
        MainMenuScript.changeBodyMenu("Menu_DailyQuest", Menu_DailyMission.MenuDailyMissionScriptObject,
                                                "startCheck",
                                                null, false, true, false, false);
    }
}
