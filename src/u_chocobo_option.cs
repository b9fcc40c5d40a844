/*
 * Holds an option ID paired with a count.
 */
using System.Xml.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class u_chocobo_option {

  public u_chocobo_option() { }

  public int OptionID { get; set; }
  public int Num { get; set; }
}
