/// <summary>
/// A track entry of SelectTrackScreen, made from the "GUI/Select Track Menu Item Template" prefab. The screen sets
/// index to the song's position in its list and colours the entry's label; as a SwipeMenuItem the entry is
/// scrolled by the screen's swipe menu, and a click on it brings it into focus.
/// </summary>
public class SelectTrackMenuItem : SwipeMenuItem
{
}
