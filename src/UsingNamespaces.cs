// Namespaces that first-commit files name in a using line but take no member from.

namespace GlobalDefine { }	// Menu_ItemListScript.5
namespace ModelData { }		// Menu_ItemListScript.5
namespace PlayerData { }	// Menu_ItemListScript.5
namespace GameDataEnum { }	// Enemy
namespace DataCenterDef { }	// ChocoboMap.3
namespace GameData { }		// PlayerChara.17
namespace GameDataEditor { }	// PlayerChara.17
namespace MessageData { }	// PlayerChara.17
namespace PartyEditData { }	// PlayerChara.17
namespace Message { }		// PlayerChara.15
namespace Text { }		// Menu_PartyScript.2
namespace ObjectPromote { }	// LeaderSkill
namespace CounterSkill { }	// LeaderSkill
namespace CutScene { }		// LeaderSkill
namespace DwPartyUtility { }	// Menu_PartyScript.6
namespace ChocoboApp { }	// ChocoboMap.2
namespace Builder_Enemy { }	// ChocoboMap.2
namespace WebAPIRequest { }	// ChocoboMap.3
namespace Network { }		// PlayerChara.11, PlayerChara.19
