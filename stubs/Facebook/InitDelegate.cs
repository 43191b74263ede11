// Stand-in for the Facebook SDK: the callback of FB.Init.
public delegate void InitDelegate();
