/// <summary>
/// Holds the enums for choosing level X music and for color grading, which pick a grading stripe
/// (column), a row (state or level) and a fill mode.
/// </summary>
public enum FxLevelXPlayMode {
    DefaultSong,
    ExclusiveMix,
    iTunes,
    AndroidSong1,
    AndroidSong2,
    AndroidSong3
}

/// <summary>
/// The sixteen stripes are numbered 0 to 15, and the eight FxGradingRow values below are numbered 0
/// to 7.
/// </summary>
public enum FxGradingStripe {
    Sky,                    //Sky is the first column
    Ground,                 //Ground is the second column
    ObjectColor1,
    ObjectColor2,
    ObjectColor3,
    ObjectColor4,
    ObjectColor5,           
    Monument1Color1,
    Monument1Color2,
    Monument1Color3,
    Stripe10,
    Stripe11,
    Stripe12,
    Stripe13,
    Stripe14,
    Stripe15
}

public enum FxGradingRow { //Different state/level. 
    Row0,
    Row1,
    Row2,
    Row3,
    Row4,
    Row5,
    Row6,
    Row7,
}

public enum FxGradingMode {
    Solid,
    YAxisGradient,
    XAxisGradient,
}
