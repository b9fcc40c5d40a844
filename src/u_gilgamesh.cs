/*
 * Holds one record of id, weapon, lerning, skill and exp, built from a dictionary, a DataRow or
 * another instance, and produces an INSERT statement for the u_gilgamesh table. The static
 * AllMasteryNum counter is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;

using UnityEngine;



public class u_gilgamesh
{
  public u_gilgamesh() { }

  /// <summary>
  /// Each key must be present and convertible, or the lookup or Convert call throws.
  /// </summary>
  public u_gilgamesh( Dictionary<string, object> data ) {
    Id       = Convert.ToString( data["id"] );
    Weapon   = Convert.ToInt32( data["weapon"] );
    Lerning  = Convert.ToInt32( data["lerning"] );
    Skill    = Convert.ToInt32( data["skill"] );
    Exp      = Convert.ToInt32( data["exp"] );
  }

  public u_gilgamesh( DataRow record ) {
    Id       = Convert.ToString( record["id"] );
    Weapon   = Convert.ToInt32( record["weapon"] );
    Lerning  = Convert.ToInt32( record["lerning"] );
    Skill    = Convert.ToInt32( record["skill"] );
    Exp      = Convert.ToInt32( record["exp"] );
  }

  /// <summary>
  /// Copies all five values one by one, so the argument must not be null.
  /// </summary>
  public u_gilgamesh( u_gilgamesh gil ) {
    Id      = gil.Id;
    Weapon  = gil.Weapon;
    Lerning = gil.Lerning;
    Skill   = gil.Skill;
    Exp     = gil.Exp;
  }

  // -------------
  static public int AllMasteryNum = 0;		// 武器マスター画面で保有している武器をすべて取得

  // -------------

  public string Id       { get; set; }
  public int Weapon      { get; set; }
  public int Lerning     { get; set; }
  public int Skill       { get; set; }
  public int Exp         { get; set; }

  
  /// <summary>
  /// Single quotes in Id are doubled and a null Id becomes empty; the numbers are also written
  /// inside quotes.
  /// </summary>
  public string genInsertQuery() {
    return string.Format( "INSERT INTO `u_gilgamesh` ( `id`,`weapon`,`lerning`,`skill`,`exp` ) "
     + "VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}' )", ( Id ?? string.Empty ).Replace( "'", "''" ), Weapon, Lerning, Skill, Exp );
  }
}
