/*
 * Holds an info label and a date label that Initialize fills with the given strings.
 */
using UnityEngine;

public class MogSeedNewsTemplate : MonoBehaviour
{
	public UILabel infoLabel;
	public UILabel dateLabel;
	
	public MogSeedNewsTemplate()
	{
	
	}

	public void Initialize( string info, string date )
	{
		infoLabel.text = info;
		dateLabel.text = date;
	}
}
