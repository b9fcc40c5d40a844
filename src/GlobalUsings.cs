// The user rows u_character and u_item are in namespace Master (m_unit_weapon.cs and LeaderSkill.cs
// name it in a using line, m_unit_weapon.cs as Master.u_item); every file uses them unqualified.
global using Master;
