/*
 * Shows the festa bonus popup with a gem count. Start hides the panel, writes the static GemNum
 * into the label in place of "X" and shows the panel again. EndBonus and EndBonusNoSE both clear
 * MenuCommon.DispFestaBonus and return control to the main menu; only EndBonus plays a click
 * sound. GemNum must be set before Start runs.
 */
using System;
using UnityEngine;

public class Menu_FestaBonusScript : BodyMenuBase
{
    static GameObject menuFestaBonusScriptObject;
    Login_getFestaBonus getBonus;
    /// <summary>
    /// Item数表示テキスト
    /// </summary>
    public UILabel label;

    public GameObject panel;

    /// <summary>
    /// Item数
    /// </summary>
    public static int GemNum { get; set; }

    public static GameObject MenuFestaBonusScriptObject
    {
        get { return menuFestaBonusScriptObject; }
    }

    void Awake()
    {
        menuFestaBonusScriptObject = this.gameObject;
    }

    void Start()
    {
        panel.SetActive( false );
        SetText(GemNum);
    }

    public override GameObject Initialize()
    {
        return this.gameObject;
    }

    void dispFestaBonus()
    {
    }

    public void SetText (int gem)
    {
        // Replaces every "X" in the current text, so "Get X gems" with 5 becomes "Get 5 gems".
        // Once replaced, no "X" remains, and a later call leaves the number as it is.
        label.text = label.text.Replace("X", gem.ToString());
        panel.SetActive(true);
    }

    void EndBonus()
    {
        SoundDrv.PlaySe("se1001");
        // The flag is cleared before menuPriorityDispMode runs, the same order the daily bonus
        // uses.
        MenuCommon.DispFestaBonus = false;
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().menuPriorityDispMode();
    }

    void EndBonusNoSE()
    {
        MenuCommon.DispFestaBonus = false;
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().menuPriorityDispMode();
    }
}
