/*
 * Adds up the Plus stat bonuses of every material in Menu_PartyScript.TempMaterialBox and shows
 * them in the status labels, together with the gil cost of the fusion.
 */
using UnityEngine;

public class PlusFusionMatWindow : MonoBehaviour {


    public System.Collections.Generic.List<UILabel> statusLabel;
    const int StatusTypeNum = 5;

    public UIButtonMessage clearButton;
    public UIButtonMessage okButton;

    public UILabel gilLabel;

    public string noAddText =  "-";

    public void statusUpdate()
    {
        // The indices are HP, Str, Int, Agi and Luk, so statusLabel must list its labels in that
        // order.
        int[] plus = new int[StatusTypeNum]{0,0,0,0,0};
        int count = 0;

        foreach (var material in Menu_PartyScript.TempMaterialBox)
        {
            // Empty slots are skipped and are not counted toward the cost.
            if (material.Value != null)
            {
                var data = material.Value.CharacterData.getUnitData();
                plus[0] += data.PlusHp;
                plus[1] += data.PlusStr;
                plus[2] += data.PlusInt;
                plus[3] += data.PlusAgi;
                plus[4] += data.PlusLuk;
                count++;
            }
        }

        for (var i = 0; i < StatusTypeNum; i++)
        {
            // A total of zero or less shows noAddText instead of a number.
            if (plus[i] > 0)
            {
                statusLabel[i].text = string.Format("+{0}", plus[i]);
            }
            else
            {
                statusLabel[i].text = noAddText;
            }
        }

        // The cost is the per-material Gil times the number of filled slots, so three materials at
        // 100 gil show "300".
        gilLabel.text = string.Format("{0}",MasterData.PlusFusionData.Gil * count);
    }
}
