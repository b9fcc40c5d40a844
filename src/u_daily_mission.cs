/*
 * Represents one daily mission filled from a string-keyed dictionary: difficulty, status, gid,
 * level, two texts and two lists of expansion strings. The four numeric keys are required, while
 * the text and expansion keys are optional; Reward is left for callers to assign.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class u_daily_mission {

  public enum Status : int
  {
    None  = 0, 
    Issue = 1, 
    Accept= 2,
    Clear = 3,
    Done  = 4,
  }

  public u_daily_mission() {
  }

  /// <summary>
  /// A missing difficulty, state, gid or lv key makes the indexer throw KeyNotFoundException.
  /// </summary>
  public u_daily_mission( Dictionary<string, object> data ) {
    Difficulty = System.Convert.ToInt32( data["difficulty"] );
    State = (Status)System.Convert.ToInt32( data[ "state" ] );
    Gid = System.Convert.ToInt32( data[ "gid" ] );
    Lv = System.Convert.ToInt32( data[ "lv" ] );

    // An absent text key gives an empty string, not null.
    if( data.ContainsKey( "text1" ) ) {
      Text1 = System.Convert.ToString( data[ "text1" ] );
    } else {
      Text1 = string.Empty;
    }

    if( data.ContainsKey( "text2" ) ) {
      Text2 = System.Convert.ToString( data[ "text2" ] );
    } else {
      Text2 = string.Empty;
    }

    // The list is created even when the key is absent, so readers get an empty list rather than
    // null.
    Text1_Expand = new List<string>();
    if( data.ContainsKey( "text1_expand" ) ) {
      // The stored value must be a string array, or this cast throws InvalidCastException.
      string[] mission = (string[])data[ "text1_expand" ];
      foreach( string category in mission ) {
        Text1_Expand.Add( category );
      }
    }

    Text2_Expand = new List<string>();
    if( data.ContainsKey( "text2_expand" ) ) {
      string[] mission = (string[])data[ "text2_expand" ];
      foreach( string category in mission ) {
        Text2_Expand.Add( category );
      }
    }
  }

  public int     Difficulty { get; set; }
  public Status  State      { get; set; }
  public int     Gid        { get; set; }
  public int     Lv         { get; set; }
  
  public m_daily_mission_reward Reward { get; set; }

  public string Text1 { get; set; }
  public string Text2 { get; set; }

  public List<string> Text1_Expand { get; set; }
  public List<string> Text2_Expand { get; set; }
}
