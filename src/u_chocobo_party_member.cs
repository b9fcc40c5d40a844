/*
 * Pairs a character built from a data dictionary with five item keys and a skill value.
 * convertToMemoriaSet turns them into a menu memoria set by resolving each item key through
 * ChocoboCommon.ItemData and tagging each resolved item with its slot index.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;
//------------------------------------------------------------------------------
public class u_chocobo_party_member
{
  // コンストラクター
  public u_chocobo_party_member( Dictionary<string, object> data )
  {
    Memoria = new u_character( data );
    // Five slots, all null at first; convertToMemoriaSet reads indexes 0 to 4.
    Item = new string[5];
    Skill = 0;
  }
  // ---------------------------
  // メモリア
  public u_character Memoria { get; set; }
  public string[] Item { get; set; }
  public int Skill { get; set; }

  public MenuCommon.MemoriaSet convertToMemoriaSet()
  {
    MenuCommon.MemoriaSet memoriaSet = new MenuCommon.MemoriaSet();
    memoriaSet.Memoria = this.Memoria;
    for( int i = 0; i < 5; i++ ) {
      u_item newItem = null;

      if( !string.IsNullOrEmpty( this.Item[i] ) && ChocoboCommon.ItemData.ContainsKey( this.Item[i] ) ) {
        newItem = new u_item( ChocoboCommon.ItemData[this.Item[i]] );
        newItem.EquipSlot = i;
      }
      // A null, empty or unknown key still adds a null entry, so each list position matches its
      // slot index.
      memoriaSet.Item.Add( newItem );
    }

    return memoriaSet;
  }
}
