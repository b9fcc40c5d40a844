/*
 * Holds a quest's gil amount, a six-entry element array and a registration date string.
 */
using System.Xml.Serialization;

public class u_chocobo_quest {

  public u_chocobo_quest() {
    this.Element = new int[6];
  }

  public int     Gil     { get; set; }
  public int[]   Element { get; set; }
  public string  RegDate { get; set; }
}
