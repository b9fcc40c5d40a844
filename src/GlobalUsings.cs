// The user rows u_character and u_item are in namespace Master (MasterData.cs and LeaderSkill.cs
// name it in a using line, MasterData.cs as Master.u_item); every file uses them unqualified.
global using Master;
