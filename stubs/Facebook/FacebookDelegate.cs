// Stand-in for the Facebook SDK: the callback of a Facebook call.
public delegate void FacebookDelegate(FBResult result);
