// Stand-in for the Facebook SDK: told when a Facebook dialog would hide or show the game.
public delegate void HideUnityDelegate(bool isUnityShown);
