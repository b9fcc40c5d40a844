/*
 * Holds inspector references to the page up and down buttons and to the page labels.
 */
using UnityEngine;

public class PageChangeButton : MonoBehaviour
{
    public UIButtonMessage pageDownButton;
    public UIButtonMessage pageUpButton;
    public UILabel nowPageLabel;
    public UILabel maxPageLabel;
}
