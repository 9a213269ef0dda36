// 通用回调委托

public delegate void ED_Void();

/// <summary>
/// Takes the new on/off state; SwitchButton.OnChange raises it.
/// </summary>
public delegate void ED_Void_B(bool value);

public delegate void ED_1Param<T>(T param);

public delegate void ED_3Param<T1, T2, T3>(T1 param1, T2 param2, T3 param3);
